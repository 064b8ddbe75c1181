/*
 * Carries the filter choices for a monthly employee usage report: employee, report name, item
 * class and type, transaction type, consignment and a date range. The parameterless constructor
 * sets a default range from the start of the current year through today, with consignment 0. The
 * data annotation attributes carry the validation messages for missing dates and an out-of-range
 * consignment.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CMWeb.Areas.Reports.Models
{
    public class EmployeeUsageReportMonthlyModel
    {
        /// <summary>
        /// Bin is explicitly 0 and Transaction is 1, so casting either number to this enum keeps
        /// its meaning.
        /// </summary>
        public enum ReportCategory
        {
            Bin = 0,
            Transaction = 1
        }

        string _employeeID;
        string _reportName;
        string _itemClass;
        string _itemType;
        string _transType;
        [Range(0, 2, ErrorMessage = "Invalid Consignment must be a 0, 1, 2")]
        Int32? _consignment;
        DateTime? _fromDate;
        DateTime? _toDate;

        public EmployeeUsageReportMonthlyModel()
        {
            ToDate = DateTime.Today;
            // FromDate comes from Utils.FirstDayOfYear applied to today. Because both dates are
            // set here, a new instance starts with both Required dates filled.
            FromDate = Utils.FirstDayOfYear(DateTime.Today);
            Consignment = 0;
        }

        public string EmployeeID
        {
            get { return _employeeID; }
            set { _employeeID = value; }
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

        public string ItemType
        {
            get { return _itemType; }
            set { _itemType = value; }
        }

        public string TransType
        {
            get { return _transType; }
            set { _transType = value; }
        }

        public Int32? Consignment
        {
            get { return _consignment; }
            set { _consignment = value; }
        }

        [Required(ErrorMessage = "From Date field is required")]
        public DateTime? FromDate
        {
            get { return _fromDate; }
            set { _fromDate = value; }
        }

        [Required(ErrorMessage = "To Date field is required")]
        public DateTime? ToDate
        {
            get { return _toDate; }
            set { _toDate = value; }
        }
    }
}
