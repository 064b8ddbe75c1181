/*
 * Defines two read-only row models for site usage. One is a per-site total. The other is a detail
 * row per site and item with cost, quantity, crib, description and six user fields. Every value is
 * set once through a constructor and exposed only through getters, so instances can't change after
 * creation.
 */
using System.Web;

namespace CMWeb.Areas.Reports.Models
{
    /// <summary>
    /// Pairs a site with one decimal value; there is no setter, so binders and views can read it
    /// but never write it.
    /// </summary>
    public class SiteUsageModel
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

        public SiteUsageModel(string siteID, decimal value)
        {
            this.siteID = siteID;
            this.value = value;
        }
    }

    /// <summary>
    /// Detail row for one item at one site, carrying its class, cost, quantity, crib, description
    /// and user fields.
    /// </summary>
    public class SiteUsageDetailModel
    {
        private string _item;
        private string _itemClass;
        /// <summary>
        /// Filled from the constructor's value parameter and exposed as Cost.
        /// </summary>
        private decimal _cost;
        private int _quantity;
        private string _siteID;

        /// <summary>
        /// Six free text fields passed through unchanged; nothing here reads or checks them.
        /// </summary>
        private string user1;
        private string user2;
        private string user3;
        private string user4;
        private string user5;
        private string user6;
        /// <summary>
        /// Crib is an int here, while StockoutUsageMonthModel stores it as a short.
        /// </summary>
        private int crib;
        private string itemDesc;

        public string SiteID
        {
            get { return _siteID; }
        }

        public string Item
        {
            get { return _item; }
        }

        public string ItemClass
        {
            get { return _itemClass; }
        }

        public decimal Cost
        {
            get { return _cost; }
        }

        public int Quantity
        {
            get { return _quantity; }
        }


        public string User1
        {
            get
            {
                return user1;
            }
        }
        public string User2
        {
            get
            {
                return user2;
            }
        }
        public string User3
        {
            get
            {
                return user3;
            }
        }
        public string User4
        {
            get
            {
                return user4;
            }
        }
        public string User5
        {
            get
            {
                return user5;
            }
        }
        public string User6
        {
            get
            {
                return user6;
            }
        }
        public int Crib
        {
            get
            {
                return crib;
            }
        }

        public string ItemDesc
        {
            get
            {
                return itemDesc;
            }
        }

        /// <summary>
        /// Parameter order differs from field order: itemClass comes before item, and the decimal
        /// named value becomes Cost. Arguments passed by position must follow this exact order, or
        /// two string fields can be swapped with no compile error.
        /// </summary>
        public SiteUsageDetailModel(string siteID, string itemClass, string item, decimal value, int quantity, string user1, string user2, string user3, string user4, string user5, string user6, int crib, string itemDesc)
        {
            _siteID = siteID;
            _item = item;
            _itemClass = itemClass;
            _cost = value;
            _quantity = quantity;
            this.user1 = user1;
            this.user2 = user2;
            this.user3 = user3;
            this.user4 = user4;
            this.user5 = user5;
            this.user6 = user6;
            this.crib = crib;
            this.itemDesc = itemDesc;
        }
    }
}
