using System;
using System.Collections.Specialized;
using PrireZa.Web.Base;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data;

namespace ValviVik.CribMaster.UI.Commands
{
    /// <summary>
    /// Adjusts a bin's quantity from the bin quantity popup. Invoked with the bin (STATION) as
    /// target, status "Yes" and the posted form (Request.Params): the posted values go into the
    /// bin's changer, which comes back in Result with its broken rules; Status "9" when it is
    /// valid. Nothing is saved here; the caller saves the bin.
    /// </summary>
    public class BinQuantityChangeCommand : UICommand
    {
        public BinQuantityChangeCommand()
            : base("BinQuantityChangeCommand", "adjust", "Adjust")
        {
        }

        public override object Invoke(object sender, object target, string status, params object[] parameters)
        {
            STATION station = target as STATION;
            if (station == null)
                return null;

            InvokeEventArgs e = new InvokeEventArgs(this, target, status, parameters);
            BinQuantityChanger changer = station.BinQuantityChanger as BinQuantityChanger ?? BinQuantityChanger.Create(station);
            NameValueCollection values = parameters != null && parameters.Length > 0 ? parameters[0] as NameValueCollection : null;

            if (values != null && "Yes".Equals(status, StringComparison.OrdinalIgnoreCase))
            {
                changer.AdjustmentAmount = Convert.ToInt32(values["AdjustmentAmount"]);
                changer.Comment = values["Comment"];
                changer.ConsignmentOption = Convert.ToInt32(values["BinQtyConsignmentOption"]);
                changer.IncludeAdjustment = Convert.ToBoolean(values["IncludeAdjustment"]);
                changer.LotNumber = values["LotNumber"];
                changer.NewBinQuantity = Convert.ToInt32(values["NewBinQuantity"]);
                changer.ReasonCode = values["ReasonCode"];
                decimal unitCost;
                if (decimal.TryParse(values["UnitCost"], out unitCost))
                    changer.UnitCost = unitCost;
                changer.UpdateLastCount = Convert.ToBoolean(values["UpdateLastCount"]);
            }

            e.Result = changer;
            e.BrokenRules = changer.BrokenRulesCollection;
            e.Status = changer.IsValid ? "9" : "0";
            return e;
        }
    }
}
