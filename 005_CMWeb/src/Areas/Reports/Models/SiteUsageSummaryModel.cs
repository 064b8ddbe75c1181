/*
 * Immutable row that pairs a site with a month label and a decimal value, all set only by the
 * constructor.
 */
using System.Web;

namespace CMWeb.Areas.Reports.Models
{
    public class SiteUsageSummaryModel
    {
        private string siteID;
        public string SiteID
        {
            get
            {
                return siteID;
            }
        }

        /// <summary>
        /// Month is held as a string, so any sort on it compares text instead of dates.
        /// </summary>
        private string month;
        public string Month
        {
            get { return month; }
        }

        private decimal value;
        public decimal Value
        {
            get
            {
                return value;
            }
        }

        public SiteUsageSummaryModel(string siteID, string month, decimal value)
        {
            this.siteID = siteID;
            this.value = value;
            this.month = month;
        }
    }
}
