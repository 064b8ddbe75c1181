/*
 * Immutable row holding a count for one site, crib and month, set once by the constructor and read
 * through getters.
 */
using System;
using System.Web;

namespace CMWeb.Areas.Reports.Models
{
    public class StockoutUsageMonthModel
    {
        private string _siteID;
        /// <summary>
        /// Crib is a short here, narrower than the int crib in SiteUsageDetailModel.
        /// </summary>
        private short _crib;
        /// <summary>
        /// Month is a DateTime, unlike the string month in SiteUsageSummaryModel.
        /// </summary>
        private DateTime _month;
        private int _count;

        public DateTime Month
        {
            get { return _month; }
        }

        public string SiteID
        {
            get { return _siteID; }
        }

        public short Crib
        {
            get { return _crib; }
        }

        public int Count
        {
            get { return _count; }
        }

        public StockoutUsageMonthModel(DateTime month, string siteID, short crib, int count)
        {
            _siteID = siteID;
            _month = month;
            _crib = crib;
            _count = count;
            _month = month;

        }
    }
}
