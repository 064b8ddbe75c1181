using System.Linq;
using DevExpress.XtraReports.UI;
using PrireZa.ImportManager.Data;

namespace CMWeb.Areas.DataManager.Reports
{
    /// <summary>
    /// The layout of a Toolbox machine: per row (1..RowCount) the coils placed at their desired
    /// slot; a Large or Dual coil (CoilType above 0) takes the next slot too.
    /// </summary>
    public class ToolboxReport : XtraReport
    {
        public ToolboxReport(Machine machine)
        {
            machine.GetExistingToolboxConfiguration();

            DisplayName = string.Format("Toolbox {0}", machine.MachineName);

            ReportHeaderBand header = new ReportHeaderBand();
            header.Controls.Add(new XRLabel { Text = string.Format("Toolbox layout: {0} (crib {1})", machine.MachineName, machine.CribNumber) });
            Bands.Add(header);

            DetailBand detail = new DetailBand();
            for (int row = 1; row <= machine.RowCount; row++)
            {
                detail.Controls.Add(new XRLabel { Text = string.Format("Row {0}", row) });
                foreach (Machine.Placement placement in machine.Placements.Where(p => p.DrawerNo == row).OrderBy(p => p.Slot))
                    detail.Controls.Add(new XRLabel
                    {
                        Text = placement.Item.CoilType > 0
                            ? string.Format("  Slots {0}-{1}: {2}", placement.Slot, placement.Slot + 1, placement.Item.ItemNumber)
                            : string.Format("  Slot {0}: {1}", placement.Slot, placement.Item.ItemNumber)
                    });
            }
            Bands.Add(detail);
        }
    }
}
