/*
 * Carries the parameters of an inventory value report request as settable properties, with data
 * annotations that validate Consignment and NotIssuedSince; the ReportCategory enum names the Bin
 * and Transaction categories.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CMWeb.Areas.Reports.Models
{
    public class InventoryValueReportModel
    {
        public enum ReportCategory
        {
            Bin,
            Transaction
        }
        int _reportId;
        string _siteID;
        string _reportName;
        string _itemClass;
        string _itemType;
        int? _consignment;
        DateTime? _notIssued;
        /// <summary>
        /// These defaults let a new instance pass both validation attributes before anything else
        /// is set.
        /// </summary>
        public InventoryValueReportModel()
        {
            Consignment = 0;
            NotIssuedSince = new DateTime(2013, 12, 31);
        }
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
        /// Accepts 0 through 2 inclusive; a null value passes this check because Range ignores null
        /// and nothing marks Consignment as required.
        /// </summary>
        [Range(0, 2,
            ErrorMessage = "Invalid Consignment - must be a 0, 1, 2")]
        public int? Consignment
        {
            get { return _consignment; }
            set { _consignment = value; }
        }

        /// <summary>
        /// Rejects null even though the property type is nullable.
        /// </summary>
        [Required(ErrorMessage = "Not issued since field is required")]
        public DateTime? NotIssuedSince
        {
            get { return _notIssued; }
            set { _notIssued = value; }
        }
        
    }
}
