/*
 * Carries the user's filter choices for the stock usage above/below average report: report id and
 * name, site, item class and type, a consignment choice and a not-issued-since date. Data
 * annotations validate the last two when the model is bound.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace CMWeb.Areas.Reports.Models
{
    public class StockUsageAboveBelowAverageReportModel
    {
        public enum ReportCategory
        {
            Bin,
            Transaction,
        }

        int _reportId;
        string _siteID;
        string _reportName;
        string _itemClass;
        string _itemType;
        int? _consignment;
        DateTime? _notIssued;

        /// <summary>
        /// A new model starts with Consignment and NotIssuedSince already filled, so a blank form
        /// posts valid values for both validated fields.
        /// </summary>
        public StockUsageAboveBelowAverageReportModel()
        {
            Consignment = 0; //Set to exclude consignment in the report;
            NotIssuedSince = new DateTime(2013, 12, 31); // Set as default value for the report
        }

        // Report Model is a template driving teh user input field selection
        public int ReportId
        {
            get { return _reportId; }
            set { _reportId = value; }
        }

        public string SiteID
        {
            get { return _siteID; }
            set { _siteID = value; }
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
        /// <summary>
        /// RangeAttribute treats null as valid, so only a non-null consignment outside 0 to 2, such
        /// as 3, fails with this message.
        /// </summary>
        [Range(0, 2, ErrorMessage = "Invalid Consignment - must be a 0, 1, 2")]
        public int? Consignment
        {
            get { return _consignment; }
            set { _consignment = value; }
        }
        /// <summary>
        /// Required rejects a null date, which happens when the user clears the field, even though
        /// the constructor supplies a default.
        /// </summary>
        [Required(ErrorMessage = "Not issued since field is required")]
        public DateTime? NotIssuedSince
        {
            get { return _notIssued; }
            set { _notIssued = value; }
        }
    }
}
