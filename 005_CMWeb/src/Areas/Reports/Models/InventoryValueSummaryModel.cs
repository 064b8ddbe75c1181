/*
 * Immutable per-site total: the constructor stores a site ID and a decimal value, exposed through
 * read-only SiteID and Value properties.
 */
namespace CMWeb.Areas.Reports.Models
{
    public class InventoryValueSummaryModel
    {
        string siteID;
        decimal value;
        public string SiteID
        {
            get { return siteID; }
        }
        public decimal Value
        {
            get { return value; }
        }
        public InventoryValueSummaryModel(string siteID, decimal value)
        {
            this.siteID = siteID;
            this.value = value;
        }
    }
}
