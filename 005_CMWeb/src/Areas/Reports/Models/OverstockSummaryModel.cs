/*
 * Read-only pair of a site ID and its decimal value, set once by the constructor with no setters,
 * so each instance keeps the values it was built with.
 */
using System.Web;

namespace CMWeb.Areas.Reports.Models
{
    public class OverstockSummaryModel
    {
        private string siteID;
        public string SiteID
        {
            get
            {
                return siteID;
            }
        }

        private decimal value;
        public decimal Value
        {
            get
            {
                return value;
            }
        }

        public OverstockSummaryModel(string siteID, decimal value)
        {
            this.siteID = siteID;
            this.value = value;
        }
    }
}
