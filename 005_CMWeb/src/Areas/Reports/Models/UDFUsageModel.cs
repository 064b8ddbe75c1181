/*
 * Read-only rows for usage grouped by a user-defined field value: a total per id and name, a value
 * per field value per month, and a cost line per item tagged with its site and field value. Each
 * row is filled once by its constructor and offers getters only.
 */
using System;

namespace CMWeb.Areas.Reports.Models
{
    public class UDFUsageModel
    {
        string _id;
        string _name;
        decimal _value;
        
        public string ID
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
        }

        public decimal Value
        {
            get { return _value; }
        }

        public UDFUsageModel(string id, string name, decimal value)
        {
            _id = id;
            _name = name;
            _value = value;
        }
    }

    public class UDFUsageSummaryModel
    {
        string _udfValue;
        /// <summary>
        /// Unlike the employee summary row, the month here is a DateTime rather than a string.
        /// </summary>
        DateTime _month;
        decimal _value;

        public string UDFValue
        {
            get { return _udfValue; }
        }

        public DateTime Month
        {
            get { return _month; }
        }

        public decimal Value
        {
            get { return _value; }
        }

        public UDFUsageSummaryModel(string udfValue, DateTime month, decimal value)
        {
            _udfValue = udfValue;
            _value = value;
            _month = month;
        }
    }

    /// <summary>
    /// One cost line for an item and item class at a site, under a given field value.
    /// </summary>
    public class UDFUsageDetailModel
    {
        string _siteID;
        string _itemClass;
        string _item;
        decimal _cost;
        string _udfValue;

        public string UDFValue
        {
            get { return _udfValue; }
        }

        public string SiteID
        {
            get { return _siteID; }
        }

        public string ItemClass
        {
            get { return _itemClass; }
        }

        public string Item
        {
            get { return _item; }
        }

        public decimal Cost
        {
            get { return _cost; }
        }

        /// <summary>
        /// The value argument is stored as Cost. The parameter order (site, field value, class,
        /// item, value) differs from the field order, so callers must follow the parameter list.
        /// </summary>
        public UDFUsageDetailModel(string siteID, string udfValue, string itemClass, string item, decimal value)
        {
            _udfValue = udfValue;
            _siteID = siteID;
            _itemClass = itemClass;
            _item = item;
            _cost = value;
        }
    }
}
