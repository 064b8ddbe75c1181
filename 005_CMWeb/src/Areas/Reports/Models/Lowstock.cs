/*
 * Models the low-stock report and configures the pivot grid that shows its rows.
 * LowstockReportModel holds the bound filter, with the bin-quantity conditions kept as an int
 * built from the eBinQtyFlag bit values. LowstockSummaryModel and LowstockDetailModel are
 * read-only result rows per site and per bin. LowstockPivot builds one shared PivotGridSettings on
 * first use. Its grid events re-sort by site, collapse the grid before rendering, and write the
 * current row-field path into the controller session after each callback. LowStockGlobal and
 * LowStockGlobalDetail carry on/off switches for the three low-stock conditions and a list of
 * named counts.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PrireZa.Web.Base.Session;
using ValviVik.CribMaster.Localization;
using DevExpress.Web;
using DevExpress.XtraPivotGrid;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.Web.Mvc;
using PrireZa.Web.Base;
using System.Web.UI;

namespace CMWeb.Areas.Reports.Models {
	public class LowstockReportModel {
		private int _reportId;
		private string _siteID;
		private string _parentSiteID;
		private string _reportName;
		private string _itemClass;
		private string _itemType;
		private string _binType;
		private int? _consignment;
		private int _binQtyFlag;

		/// <summary>
		/// Starts with consignment 0 and only the below-critical condition selected, which stores
		/// 4.
		/// </summary>
		public LowstockReportModel() {
			Consignment = 0;
			BinQtyFlag = (int)eBinQtyFlag.BelowCritical;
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

		[Range(0, 2, ErrorMessage = "Invalid Consignment - must be a 0, 1, 2")]
		public int? Consignment {
			get { return _consignment; }
			set { _consignment = value; }
		}

		/// <summary>
		/// Kept as an int so flags can be combined: AtZero plus BelowMin stores 2 | 8 = 10.
		/// </summary>
		public int BinQtyFlag {
			get { return _binQtyFlag; }
			set { _binQtyFlag = value; }
		}

		public enum ReportCategory { Bin, Transaction }

		/// <summary>
		/// Each member is a single bit, so any mix can be tested with bitwise AND. No member has
		/// value 0, so a stored 0 selects no condition.
		/// </summary>
		[Flags]
		public enum eBinQtyFlag { AtZero = 2, BelowCritical = 4, BelowMin = 8 }
	}

	/// <summary>
	/// Number of low-stock bins for one site, fixed at construction.
	/// </summary>
	public class LowstockSummaryModel {
		private string _siteID;
		private int _binCount;

		public string SiteID {
			get { return _siteID; }
		}

		public int BinCount {
			get { return _binCount; }
		}

		public LowstockSummaryModel(string siteID, int binCount) {
			_siteID = siteID;
			_binCount = binCount;
		}
	}

	/// <summary>
	/// One low-stock bin row with its stocking points; the constructor sets every value and no
	/// setters follow.
	/// </summary>
	public class LowstockDetailModel {
		private string _siteID;
		private string _cribBin;
		private string _itemClass;
		private string _item;
		private string _itemDesc;
		private int _orderPoint;
		private int _binQuantity;
		private int _overrideOrderPoint;
		private int _criticalPoint;
		private int _crib;

		public string SiteID {
			get { return _siteID; }
		}

		public string CribBin {
			get { return _cribBin; }
		}

		public string ItemClass {
			get { return _itemClass; }
		}

		public string Item {
			get { return _item; }
		}

		public string ItemDesc {
			get { return _itemDesc; }
		}

		public int OrderPoint {
			get { return _orderPoint; }
		}

		public int BinQuantity {
			get { return _binQuantity; }
		}

		public int OverrideOrderPoint {
			get { return _overrideOrderPoint; }
		}

		public int CriticalPoint {
			get { return _criticalPoint; }
		}

		public int Crib {
			get { return _crib; }
		}

		public LowstockDetailModel(string siteID, string cribBin, string itemClass, string item, int orderPoint, int binQuantity, int overrideOrderPoint, int criticalPoint, string itemDesc, int crib) {
			_siteID = siteID;
			_cribBin = cribBin;
			_itemClass = itemClass;
			_item = item;
			_orderPoint = orderPoint;
			_binQuantity = binQuantity;
			_overrideOrderPoint = overrideOrderPoint;
			_criticalPoint = criticalPoint;
			_itemDesc = itemDesc;
			_crib = crib;
		}
	}

	/// <summary>
	/// Supplies the grid configuration through a static property, so every view that reads it gets
	/// the same settings object.
	/// </summary>
	public class LowstockPivot {
		private static PivotGridSettings drillDownPivotGridSettings;
		/// <summary>
		/// Built on the first read and cached in the static field; every later read returns that
		/// instance, including any changes a caller makes to it.
		/// </summary>
		public static PivotGridSettings DrillDownPivotGridSettings {
			get {
				if (drillDownPivotGridSettings == null)
					drillDownPivotGridSettings = CreateDrillDownPivotGridSettings();
				return drillDownPivotGridSettings;
			}
		}

		private static PivotGridSettings CreateDrillDownPivotGridSettings() {
			PivotGridSettings settings = new PivotGridSettings();
			settings.Name = "pivotGrid";
			// Grid callbacks post back to the _LowstockPivot action of the Lowstock controller.
			settings.CallbackRouteValues = new { Controller = "Lowstock", Action = "_LowstockPivot" };
			settings.ClientSideEvents.CellClick = "OnPivotGridCellClick"; ;
			settings.ClientSideEvents.BeginCallback = "OnGridViewBeginCallback";
			settings.ClientSideEvents.EndCallback = "OnGridViewEndCallback";
			settings.OptionsView.HorizontalScrollBarMode = ScrollBarMode.Auto;
			settings.OptionsView.ShowColumnHeaders = false;
			settings.OptionsView.ShowDataHeaders = false;
			settings.Groups.Add("Item - Description");
			settings.OptionsPager.FirstPageButton.Image.Url = "~/dist/img/editors/FirstPage.svg";
			settings.OptionsPager.FirstPageButton.Image.UrlDisabled = "~/dist/img/editors/FirstPage_disabled.svg";
			settings.OptionsPager.LastPageButton.Image.Url = "~/dist/img/editors/LastPage.svg";
			settings.OptionsPager.LastPageButton.Image.UrlDisabled = "~/dist/img/editors/LastPage_disabled.svg";
			settings.OptionsPager.NextPageButton.Image.Url = "~/dist/img/editors/NextPage.svg";
			settings.OptionsPager.NextPageButton.Image.UrlDisabled = "~/dist/img/editors/NextPage_disabled.svg";
			settings.OptionsPager.PrevPageButton.Image.Url = "~/dist/img/editors/PreviousPage.svg";
			settings.OptionsPager.PrevPageButton.Image.UrlDisabled = "~/dist/img/editors/PreviousPage_disabled.svg";
			// Each page shows five rows.
			settings.OptionsPager.RowsPerPage = 5;
			// Before each callback result, the row-area field names are joined in grid order with
			// "|". A grid with SiteID then CribBin in the row area gives "SiteID|CribBin".
			settings.BeforeGetCallbackResult = (sender, e) => {
				List<PivotGridField> gridFields = ((MVCxPivotGrid)sender).GetFieldsByArea(PivotArea.RowArea);
				string drillDownPath = "";
				foreach (var field in gridFields) {
					drillDownPath += field.FieldName + "|";
				}
				// Removes the trailing separator. With no row fields, the path stays empty and no
				// removal is tried.
				if (drillDownPath.Length > 0)
					drillDownPath = drillDownPath.Remove(drillDownPath.Length - 1);
				// The path goes into the controller session under this key, replacing any earlier
				// path, so other code can read the user's current drill-down.
				CMSession.Controller["LowstockDrillDownPath"] = drillDownPath;
			};
			// On each render, the site sort and bold styling are reapplied, and then every row is
			// collapsed, so the grid always renders with its groups closed.
			settings.PreRender = (sender, e) => {
				SetSortBySummary(sender);
				MVCxPivotGrid pivot = (MVCxPivotGrid)sender;
				pivot.CollapseAll(); ;
			};
			// A callback can change the fields, so the same sort and styling are applied again
			// afterwards.
			settings.AfterPerformCallback = (sender, e) => {
				SetSortBySummary(sender);
			};
			settings.Init = (sender, e) => {
				MVCxPivotGrid pivot = (MVCxPivotGrid)sender;

				pivot.Images.FieldValueCollapsed.Url = "~/dist/img/editors/Collapsed.svg";
				pivot.Images.FieldValueExpanded.Url = "~/dist/img/editors/Expanded.svg";
				pivot.Images.HeaderActiveFilter.Url = "~/dist/img/editors/Filter.svg";
				pivot.Images.HeaderFilter.Url = "~/dist/img/editors/Filter.svg";
				pivot.Images.HeaderSortDown.Url = "~/dist/img/editors/SortDown.svg";
				pivot.Images.HeaderSortUp.Url = "~/dist/img/editors/SortUp.svg";
				pivot.Images.SortByColumn.Url = "~/dist/img/editors/Sort.svg";
				pivot.ImagesPrefilterControl.AddButton.Url = "~/dist/img/editors/AddButton.svg";
				pivot.ImagesPrefilterControl.AddButtonHot.Url = "~/dist/img/editors/AddButtonHot.svg";
				pivot.ImagesPrefilterControl.RemoveButton.Url = "~/dist/img/editors/RemoveButton.svg";
				pivot.ImagesPrefilterControl.RemoveButtonHot.Url = "~/dist/img/editors/RemoveButtonHot.svg";
			};
			// Routes display text through the handler below, which replaces blank cells with zero.
			settings.CustomCellDisplayText = (sender, e) => { pivotGrid_CustomCellDisplayText(sender, e); };
			// Passes the grid's column and row index to client script as cpColumnGT and cpRowGT.
			settings.CustomJsProperties = (sender, e) => {
				MVCxPivotGrid mvc = (MVCxPivotGrid)sender;
				e.Properties.Add("cpColumnGT", mvc.GetColumnIndex());
				e.Properties.Add("cpRowGT", mvc.GetRowIndex());
			};
			// Row fields nest in AreaIndex order: site, then bin, then item and description.
			settings.Fields.Add(field => {
				field.Area = PivotArea.RowArea;
				field.AreaIndex = 0;
				field.Caption = MultiLanguageHelper.Localize("SiteID");
				field.FieldName = "SiteID";
				field.HeaderStyle.Font.Bold = true;
				// Sites sort descending; the fields nested under them sort ascending.
				field.SortOrder = PivotSortOrder.Descending;
			});
			settings.Fields.Add(field => {
				field.Area = PivotArea.RowArea;
				field.AreaIndex = 1;
				field.Caption = MultiLanguageHelper.Localize("CribBin");
				field.FieldName = "CribBin";
				field.SortOrder = PivotSortOrder.Ascending;
				field.HeaderStyle.Font.Bold = true;
			});
			settings.Fields.Add(field => {
				field.Area = PivotArea.RowArea;
				field.AreaIndex = 2;
				field.Caption = MultiLanguageHelper.Localize("Item");
				field.FieldName = "Item";
				field.SortOrder = PivotSortOrder.Ascending;
				field.HeaderStyle.Font.Bold = true;
				// Item and ItemDesc share GroupIndex 0, forming the "Item - Description" group
				// added above, with Item first by InnerGroupIndex.
				field.GroupIndex = 0;
				field.InnerGroupIndex = 0;
			});
			settings.Fields.Add(field => {
				field.Area = PivotArea.RowArea;
				field.AreaIndex = 3;
				field.Caption = MultiLanguageHelper.Localize("Description");
				field.FieldName = "ItemDesc";
				field.SortOrder = PivotSortOrder.Ascending;
				field.HeaderStyle.Font.Bold = true;
				field.GroupIndex = 0;
				field.InnerGroupIndex = 1;
			});
			// Crib and ItemClass sit in the row area but are hidden, so they do not appear as
			// levels unless a user shows them.
			settings.Fields.Add(field => {
				field.Area = PivotArea.RowArea;
				field.AreaIndex = 4;
				field.Caption = MultiLanguageHelper.Localize("Crib");
				field.FieldName = "Crib";
				field.HeaderStyle.Font.Bold = true;
				field.SortOrder = PivotSortOrder.Ascending;
				field.Visible = false;
			});
			settings.Fields.Add(field => {
				field.Area = PivotArea.RowArea;
				field.AreaIndex = 5;
				field.Caption = MultiLanguageHelper.Localize("ItemGroup");
				field.FieldName = "ItemClass";
				field.SortOrder = PivotSortOrder.Ascending;
				field.HeaderStyle.Font.Bold = true;
				field.Visible = false;
			});
			// The four stock figures are data fields, summarised for each row combination.
			settings.Fields.Add(field => {
				field.Area = PivotArea.DataArea;
				field.AreaIndex = 0;
				field.Caption = MultiLanguageHelper.Localize("BinQty");
				field.FieldName = "BinQuantity";
				field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
				// Under this .NET pattern a zero formats as empty text, and 1234 shows as "1,234".
				field.CellFormat.FormatString = "#,###.##";
				// This sets the cursor on the grid-wide cell style, not just this field, so every
				// data cell shows a pointer; the later fields repeat the same setting.
				settings.Styles.CellStyle.Cursor = "pointer";
			});
			settings.Fields.Add(field => {
				field.Area = PivotArea.DataArea;
				field.AreaIndex = 2;
				field.Caption = MultiLanguageHelper.Localize("CriticalPoint");
				field.FieldName = "CriticalPoint";
				field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
				field.CellFormat.FormatString = "#,###.##";
				settings.Styles.CellStyle.Cursor = "pointer";
			});
			settings.Fields.Add(field => {
				field.Area = PivotArea.DataArea;
				field.AreaIndex = 2;
				field.Caption = MultiLanguageHelper.Localize("OverrideOrderPoint");
				field.FieldName = "OverrideOrderPoint";
				field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
				field.CellFormat.FormatString = "#,###.##";
				settings.Styles.CellStyle.Cursor = "pointer";
			});
			settings.Fields.Add(field => {
				field.Area = PivotArea.DataArea;
				field.AreaIndex = 3;
				field.Caption = MultiLanguageHelper.Localize("OrderPoint");
				field.FieldName = "OrderPoint";
				field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
				field.CellFormat.FormatString = "#,###.##";
				settings.Styles.CellStyle.Cursor = "pointer";
			});

			return settings;
		}

		/// <summary>
		/// First clears bold from every data-area field, then bolds the SiteID cells. It also
		/// points SiteID's summary sort at SiteID's own field name and summary type.
		/// </summary>
		static void SetSortBySummary(object sender) {
			MVCxPivotGrid pivot = (MVCxPivotGrid)sender;
			foreach (PivotGridField field in pivot.Fields) {
				if (field.Area == PivotArea.DataArea) {
					field.CellStyle.Font.Bold = false;
				}
			}
			PivotGridField measureField = pivot.Fields["SiteID"];
			// Skips the site styling and sort when no field named SiteID exists.
			if (measureField != null) {
				measureField.CellStyle.Font.Bold = true;
				pivot.Fields["SiteID"].SortBySummaryInfo.FieldName = measureField.FieldName;
				pivot.Fields["SiteID"].SortBySummaryInfo.SummaryType = measureField.SummaryType;
			}
		}

		/// <summary>
		/// Shows "0" for any cell whose display text is null or empty, such as a zero emptied by
		/// the format pattern.
		/// </summary>
		static void pivotGrid_CustomCellDisplayText(object sender, DevExpress.Web.ASPxPivotGrid.PivotCellDisplayTextEventArgs e) {
			if (String.IsNullOrEmpty(e.DisplayText))
				e.DisplayText = "0";
		}
	}


	/// <summary>
	/// All three conditions start switched on, and the list starts empty rather than null, so
	/// callers can add to it at once.
	/// </summary>
	public class LowStockGlobal {
		public bool ShowBinsAtZero { get; set; }
		public bool ShowBinsAtCritical { get; set; }
		public bool ShowBinsBelowMin { get; set; }
		public List<LowStockGlobalDetail> DetailList { get; set; }

		public LowStockGlobal() {
			ShowBinsAtCritical = true;
			ShowBinsAtZero = true;
			ShowBinsBelowMin = true;
			DetailList = new List<LowStockGlobalDetail>();
		}
	}

	/// <summary>
	/// One named count for the global view.
	/// </summary>
	public class LowStockGlobalDetail {
		public string ValueName { get; set; }
		public int Value { get; set; }
	}
}
