/*
 * Holds the data for a dead-stock chart: a list of named decimal values and an optional cutoff
 * date that picks the chart title.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace CMWeb.Areas.Reports.Models
{
    public class DeadstockGlobalSummary
    {
        public DateTime? CutoffDate { get; set; }

        public List<DeadstockGlobalDetail> DetailList { get; set; }

        public string ChartTitle
        {
            get
            {
                // With a date set, the date is written as two-digit month, two-digit day and
                // four-digit year into the localized pattern; without one, the plain localized
                // title is used.
                if (CutoffDate != null)
                    return string.Format(ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("DeadStockNotActiveSince_0"), CutoffDate.Value.ToString("MM/dd/yyyy"));
                else
                    return ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("DeadStock");
            }
        }

        public DeadstockGlobalSummary()
        {
            this.DetailList = new List<DeadstockGlobalDetail>();
        }
    }
    public class DeadstockGlobalDetail
    {
        public string ValueName { get; set; }
        public decimal Value { get; set; }
    }
}
