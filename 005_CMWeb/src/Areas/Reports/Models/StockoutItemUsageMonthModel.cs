/*
 * Immutable row giving how many times an item, with its first description, was counted in one
 * month. All four values are set once through the constructor.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CMWeb.Areas.Reports.Models
{
    public class StockoutItemUsageMonthModel
    {
        string _item;
        string _description1;
        DateTime _month;
        Int32 _count;

        public DateTime Month
        {
            get { return _month; }
        }

        public string Item
        {
            get { return _item; }
        }

        public string Description1
        {
            get { return _description1; }
        }

        /// <summary>
        /// Count is the 32-bit integer passed in, unchanged; the class does no totalling of its
        /// own.
        /// </summary>
        public Int32 Count
        {
            get { return _count; }
        }

        public StockoutItemUsageMonthModel(DateTime month, string item, string description1, Int32 count)
        {
            _count = count;
            _month = month;
            _item = item;
            _description1 = description1;
        }
    }
}
