/*
 * Holds the filter criteria for a usage report: site, report name, item class and type,
 * transaction type, a consignment choice and a from/to date range. The constructor fills defaults
 * so a new form opens with consignment 0 and a range from Utils.FirstDayOfYear of today up to
 * today.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CMWeb.Areas.Reports.Models
{
	public class UsageReportModel
	{
		public enum ReportCategory { Bin, Transaction };
		
		private string _siteID;
		public string SiteID
		{
			get { return _siteID; }
			set { _siteID = value; }
		}

		private string _reportName;
		public string ReportName
		{
			get { return _reportName; }
			set { _reportName = value; }
		}

		private string _itemClass;
		public string ItemClass
		{
			get { return _itemClass; }
			set { _itemClass = value; }
		}


		private string _itemType;
		public string ItemType
		{
			get { return _itemType; }
			set { _itemType = value; }
		}


		private string _transType;
		public string TransType
		{
			get { return _transType; }
			set { _transType = value; }
		}


		[Range(0, 2, ErrorMessage = "Invalid Consignment - must be a 0, 1, 2")]
		private int? _consignment;
		public int? Consignment
		{
			get { return _consignment; }
			set { _consignment = value; }
		}

		public UsageReportModel()
		{
			Consignment = 0;
			ToDate = DateTime.Today;
			FromDate = Utils.FirstDayOfYear(DateTime.Today);
		}

		private DateTime? _fromDate;
		/// <summary>
		/// Required makes model validation fail when the bound value is null, which the nullable
		/// type allows; the constructor default keeps a new instance from being null here.
		/// </summary>
		[Required(ErrorMessage = "From Date field is required")]
		public DateTime? FromDate
		{
			get { return _fromDate; }
			set { _fromDate = value; }
		}


		private DateTime? _toDate;
		[Required(ErrorMessage = "To Date field is required")]
		public DateTime? ToDate
		{
			get { return _toDate; }
			set { _toDate = value; }
		}

	}
}
