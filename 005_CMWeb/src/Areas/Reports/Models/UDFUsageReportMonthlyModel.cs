/*
 * Carries the filter choices for a monthly report grouped by a user-defined transaction field.
 * These are the field to group by, which of its values to include, report name, item class, site,
 * item type, consignment and a month and year range. The range is held as four separate integers
 * rather than dates, so whatever builds the query must combine each month with its year. The
 * constructor presets every part of the range and selects User1 as the field. The attributes
 * supply the validation messages used when the model is bound.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CMWeb.Areas.Reports.Models
{
    public class UDFUsageReportMonthlyModel
    {
        /// <summary>
        /// Bin is explicitly 0 and Transaction is 1, so stored numbers keep their meaning.
        /// </summary>
        public enum ReportCategory
        {
            Bin = 0, 
            Transaction = 1
        }

        string _transUserField;
        string _userValues;
        string _reportName;
        string _itemClass;
        string _siteID;
        string _itemType;
        [Range( 0, 2, ErrorMessage = "Invalid Consignment must be a 0, 1, 2" )]
        Int32? _consignment;
        Int32 _fromMonth;
        Int32 _toMonth;
        Int32 _fromYear;
        Int32 _toYear;

        public UDFUsageReportMonthlyModel()
        {
            // These defaults give a model that already meets its Required and Range checks before
            // any input is bound: consignment 0, field User1, and months 10 through 12.
            this.Consignment	= 0;
            this.TransUserField	= "User1";
            this.FromMonth		= 10;
            this.ToMonth		= 12;
            this.FromYear		= 2010;
            this.ToYear			= 2013;
        }

        [Required(ErrorMessage = "User field is required")]
        public string TransUserField
        {
            get { return _transUserField; }
            set { _transUserField = value; }
        }

        public string UserValues
        {
            get { return _userValues; }
            set { _userValues = value; }
        }

        public string ReportName
        {
            get { return _reportName; }
            set { _reportName = value; }
        }

        public string ItemClass
        {
            get { return _itemClass; }
            set { _itemClass = value; }
        }

        public string SiteID
        {
            get { return _siteID; }
            set { _siteID = value; }
        }

        public string ItemType
        {
            get { return _itemType; }
            set { _itemType = value; }
        }

        public Int32? Consignment
        {
            get { return _consignment; }
            set { _consignment = value; }
        }

        [Range(1, 12, ErrorMessage = "Invalid From Month - must be a 1 - 12")]
        public Int32 FromMonth
        {
            get { return _fromMonth; }
            set { _fromMonth = value; }
        }

        [Range(1, 12, ErrorMessage = "Invalid To Month - must be a 1 - 12")]
        public Int32 ToMonth
        {
            get { return _toMonth; }
            set { _toMonth = value; }
        }

        /// <summary>
        /// FromYear and ToYear have no Range check, so any integer year is accepted.
        /// </summary>
        [Required(ErrorMessage = "From Month field is required")]
        public Int32 FromYear
        {
            get { return _fromYear; }
            set { _fromYear = value; }
        }

        [Required(ErrorMessage = "To Year field is required")]
        public Int32 ToYear
        {
            get { return _toYear; }
            set { _toYear = value; }
        }
    }
}
