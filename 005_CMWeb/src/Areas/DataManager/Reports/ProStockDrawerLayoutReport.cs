using System.Linq;
using DevExpress.XtraReports.UI;
using PrireZa.ImportManager.Data;

namespace CMWeb.Areas.DataManager.Reports
{
    /// <summary>
    /// The drawer layout of a ProStock machine: per drawer its slots in use, then each bin placed
    /// in it (first slot, item, slots taken). A machine not yet laid out gets the drawers its
    /// items need, laid out in item order.
    /// </summary>
    public class ProStockDrawerLayoutReport : XtraReport
    {
        public ProStockDrawerLayoutReport(Machine machine)
        {
            if (machine.DrawerList == null)
                machine.GetDrawers();
            else if (machine.Placements.Count == 0)
                machine.DoTotals();

            DisplayName = string.Format("ProStock {0}", machine.MachineName);

            ReportHeaderBand header = new ReportHeaderBand();
            header.Controls.Add(new XRLabel { Text = string.Format("ProStock drawer layout: {0} (crib {1})", machine.MachineName, machine.CribNumber) });
            Bands.Add(header);

            DetailBand detail = new DetailBand();
            foreach (Machine.Drawer drawer in machine.DrawerList)
            {
                detail.Controls.Add(new XRLabel { Text = string.Format("Drawer {0}: {1} of {2} slots used", drawer.drawerNo, drawer.UsedSlots, drawer.SlotCount) });
                foreach (Machine.Placement placement in machine.Placements.Where(p => p.DrawerNo == drawer.drawerNo).OrderBy(p => p.Slot))
                    detail.Controls.Add(new XRLabel { Text = string.Format("  Slot {0}: {1} ({2} slots)", placement.Slot, placement.Item.ItemNumber, placement.Item.SlotSize) });
            }
            Bands.Add(detail);
        }
    }
}
