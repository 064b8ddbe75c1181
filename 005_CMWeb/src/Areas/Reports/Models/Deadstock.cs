/*
 * Holds the inputs and results of the deadstock report. DeadstockReportModel carries the filter
 * values a request binds, with defaults and validation rules. DeadstockDetailModel is one item row
 * with its value and quantity. DeadstockSummaryModel is one value total per site. The two result
 * types take every value through their constructors and expose getters only, so a built row stays
 * as it was made.
 */
using PrireZa.Web.Base.Session;
using System;
using System.ComponentModel.DataAnnotations;

namespace CMWeb.Areas.Reports.Models {
	public class DeadstockReportModel {
		private int _reportId;
		private string _siteID;
		private string _parentSiteID;
		private string _reportName;
		private string _itemClass;
		private string _itemType;
		private string _binType;
		private int? _consignment;
		private DateTime? _notIssued;

		/// <summary>
		/// Defaults are set before any binding: consignment 0, and a cutoff one calendar month
		/// before today at midnight. Built on 31 March, AddMonths clamps the cutoff to the last day
		/// of February.
		/// </summary>
		public DeadstockReportModel() {
			Consignment = 0;
			NotIssuedSince = DateTime.Today.AddMonths(-1);
		}

		public int ReportId {
			get { return _reportId; }
			set { _reportId = value; }
		}

		public string SiteID {
			get { return _siteID; }
			set { _siteID = value; }
		}

		public string ParentSiteID {
			get { return _parentSiteID; }
			set { _parentSiteID = value; }
		}

		public string ReportName {
			get { return _reportName; }
			set { _reportName = value; }
		}

		public string ItemClass {
			get { return _itemClass; }
			set { _itemClass = value; }
		}

		public string ItemType {
			get { return _itemType; }
			set { _itemType = value; }
		}

		public string BinType {
			get { return _binType; }
			set { _binType = value; }
		}

		/// <summary>
		/// RangeAttribute lets null through, so only a non-null value outside 0 to 2 fails; the
		/// constructor starts it at 0.
		/// </summary>
		[Range(0, 2, ErrorMessage = "Invalid Consignment - must be a 0, 1, 2")]
		public int? Consignment {
			get { return _consignment; }
			set { _consignment = value; }
		}

		/// <summary>
		/// When the field is null, the getter falls back to 60 days before the current moment, time
		/// of day included. The property therefore never reads as null, and Required is met
		/// whenever validation reads through the getter.
		/// </summary>
		[Required(ErrorMessage = "Not issued since field is required")]
		public DateTime? NotIssuedSince {
			get { if (!_notIssued.HasValue) return DateTime.Now.Subtract(TimeSpan.FromDays(60)); else return _notIssued; }
			set { _notIssued = value; }
		}

		public enum ReportCategory { Bin, Transaction }
	}

	/// <summary>
	/// One deadstock result row; its values are fixed by the constructor and have no setters.
	/// </summary>
	public class DeadstockDetailModel {
		private string _siteID;
		private string _itemClass;
		private string _cribBin;
		private string _item;
		private decimal _value;
		private int _quantity;
		private string _itemDesc;
		private int _crib;

		public string SiteID {
			get { return _siteID; }
		}

		public string ItemClass {
			get { return _itemClass; }
		}

		public string CribBin {
			get { return _cribBin; }
		}

		public string Item {
			get { return _item; }
		}

		public decimal Value {
			get { return _value; }
		}

		public int Quantity {
			get { return _quantity; }
		}

		public string ItemDesc {
			get { return _itemDesc; }
		}

		public int Crib {
			get { return _crib; }
		}

		public DeadstockDetailModel(string siteID, string itemClass, string cribBin, string item, decimal value, int quantity, string itemDesc, int crib) {
			_siteID = siteID;
			_itemClass = itemClass;
			_cribBin = cribBin;
			_item = item;
			_value = value;
			_quantity = quantity;
			_itemDesc = itemDesc;
			_crib = crib;
		}
	}

	/// <summary>
	/// Total deadstock value for one site, read-only after construction.
	/// </summary>
	public class DeadstockSummaryModel {
		private string siteID;
		private decimal value;

		public string SiteID {
			get { return siteID; }
		}
		public decimal Value {
			get { return value; }
		}

		public DeadstockSummaryModel(string siteID, decimal value) {
			this.siteID = siteID;
			this.value = value;

		}
	}
}
