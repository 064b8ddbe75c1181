/*
 * Holds one row of the stock usage above/below average detail: a site, crib and item with its bin
 * quantity, monthly usage and over/under figure. The constructor sets every value, and the public
 * properties only expose getters. The property names match the FieldName strings that
 * StockUsageAboveBelowAveragePivot binds its pivot fields to.
 */
using System.Web;
using System.Data.SqlClient;
using Csla.Data;
using ValviVik.CribMaster.Localization;

namespace CMWeb.Areas.Reports.Models
{
    public class StockUsageAboveBelowAverageDetailModel
    {
        string _siteID;
        string _crib;
        string _item;
        int _binQty;
        int _monthlyUsage;
        int _overUnder;

        public string SiteID
        {
            get { return _siteID; }
        }
        public string Crib
        {
            get { return _crib; }
        }
        public string Item
        {
            get { return _item; }
        }
        public int BinQty
        {
            get { return _binQty; }
        }
        public int MonthlyUsage
        {
            get { return _monthlyUsage; }
        }
        public int OverUnder
        {
            get { return _overUnder; }
        }


        /// <summary>
        /// Arguments come in the order site, item, crib, so callers must pass the item before the
        /// crib even though the properties declare Crib first.
        /// </summary>
        public StockUsageAboveBelowAverageDetailModel(string siteID, string item, string crib, int binQty, int monthlyUsage, int OverUnder)
        {
            _siteID = siteID;
            _item = item;
            _binQty = binQty;
            _crib = crib;
            _binQty = binQty;
            _monthlyUsage = monthlyUsage;
            _overUnder = OverUnder;
        }
    }  
}
