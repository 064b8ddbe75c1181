/*
 * Read-only row of overstock detail: site, item class, crib bin, item and description, plus value,
 * quantity, average usage, maximum, overstock amount, crib number and on-order count. Everything
 * is supplied through one constructor and exposed through getter-only properties, so a row cannot
 * change once created.
 */
using System.Web;

namespace CMWeb.Areas.Reports.Models
{
    public class OverstockDetailModel
    {      
        private string _siteID;
        public string SiteID
        {
            get
            {
                return _siteID;
            }
        }

        private string _itemClass;
        public string ItemClass
        {
            get
            {
                return _itemClass;
            }
        }

        private string _cribBin;
        public string CribBin
        {
            get
            {
                return _cribBin;
            }
        }

        private string _item;
        public string Item
        {
            get
            {
                return _item;
            }
        }

        private decimal _value;
        public decimal Value
        {
            get
            {
                return _value;
            }
        }

        private int _quantity;
        public int Quantity
        {
            get
            {
                return _quantity;
            }
        }

        /// <summary>
        /// Average usage is the only double; quantity, maximum, overstock and on-order are whole
        /// numbers and value is a decimal.
        /// </summary>
        private double _avgUsage;
        public double AvgUsage
        {
            get
            {
                return _avgUsage;
            }
        }

        private int _maximum;
        public int Maximum
        {
            get
            {
                return _maximum;
            }
        }

        private int _Overstock;
        public int Overstock
        {
            get
            {
                return _Overstock;
            }
        }

        private string _itemDesc;
        public string ItemDesc
        {
            get
            {
                return _itemDesc;
            }
        }

        /// <summary>
        /// Unlike the other identifiers, Crib is stored as an int.
        /// </summary>
        private int _crib;
        public int Crib
        {
            get
            {
                return _crib;
            }
        }

        private int _onOrder;
        public int OnOrder
        {
            get
            {
                return _onOrder;
            }
        }

        /// <summary>
        /// Arguments are positional and many share a type, so swapping two adjacent ints such as
        /// maximum and overstock, or strings such as item and itemDesc, still compiles but fills
        /// the wrong fields; callers must match this order exactly.
        /// </summary>
        public OverstockDetailModel(string siteID, string itemClass, string cribBin, string item, decimal value, int quantity, double avgUsage, int maximum, int overstock, string itemDesc, int crib, int onorder)
        {
            this._siteID = siteID;
            this._itemClass = itemClass;
            this._cribBin = cribBin;
            this._item = item;
            this._value = value;
            this._quantity = quantity;
            this._avgUsage = avgUsage;
            this._maximum = maximum;
            this._Overstock = overstock;
            this._itemDesc = itemDesc;
            this._crib = crib;
            this._onOrder = onorder;
        }
    }
}
