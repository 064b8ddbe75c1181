/*
 * Builds one shared DevExpress pivot grid configuration for the stock usage drill-down report,
 * bound to rows shaped like StockUsageMonthModel. Rows nest site, crib, a hidden item group and
 * hidden menu-enabled user-defined fields, and the data cells show cost and quantity under one
 * column per month. The settings are created lazily on first read and reused. Their handlers run
 * per grid request: PreRender and AfterPerformCallback reapply SetSortBySummary, and
 * BeforeGetCallbackResult stores the current row-field path in the session.
 */
using System;
using System.Collections.Generic;
using PrireZa.Web.Base.Session;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.Web.Mvc;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Localization;
using DevExpress.Web;
using DevExpress.XtraPivotGrid;

namespace CMWeb.Areas.Reports.Models
{
  /// <summary>
  /// Static pivot content
  /// </summary>
  /// <remarks>
  /// Code is kept in separate file </remarks>
  public class StockUsagePivot
  {

    /// <summary>
    /// Cached settings; null until DrillDownPivotGridSettings is first read.
    /// </summary>
    private static PivotGridSettings drillDownPivotGridSettings;

    /// <summary>
    /// Pivot Grid Settings - Initializer only
    /// </summary>
    public static PivotGridSettings DrillDownPivotGridSettings
    {
      get
      {
        // Built once and then shared by every caller. User-defined fields are therefore taken from
        // UserTableInfoList.GlobalList as it stood at that first read, and later changes to the
        // list do not reach this static instance.
        if (drillDownPivotGridSettings == null)
          drillDownPivotGridSettings = CreateDrillDownPivotGridSettings();
        return drillDownPivotGridSettings;
      }
    }

    /// <summary>
    /// Build Pivot Grid Settings
    /// </summary>
    /// <returns></returns>
    private static PivotGridSettings CreateDrillDownPivotGridSettings()
    {
      UserTableInfoList userTables = UserTableInfoList.GlobalList;

      PivotGridSettings settings = new PivotGridSettings();
      settings.Name = "pivotGrid";
      // Grid callbacks are routed to the _StockUsagePivot action of the StockUsage controller.
      settings.CallbackRouteValues = new { Controller = "StockUsage", Action = "_StockUsagePivot" };
      // These strings name client-side JavaScript functions, so renaming either side breaks the
      // link.
      settings.ClientSideEvents.CellClick = "OnPivotGridCellClick";
      settings.ClientSideEvents.BeginCallback = "OnGridViewBeginCallback";
      settings.ClientSideEvents.EndCallback = "OnGridViewEndCallback";

      settings.OptionsView.HorizontalScrollBarMode = DevExpress.Web.ScrollBarMode.Auto;
      settings.OptionsView.ShowColumnHeaders = false;
      settings.OptionsView.ShowDataHeaders = false;

      settings.OptionsPager.RowsPerPage = 20;
      settings.OptionsPager.FirstPageButton.Image.Url = "~/dist/img/editors/FirstPage.svg";
      settings.OptionsPager.FirstPageButton.Image.UrlDisabled = "~/dist/img/editors/FirstPage_disabled.svg";
      settings.OptionsPager.LastPageButton.Image.Url = "~/dist/img/editors/LastPage.svg";
      settings.OptionsPager.LastPageButton.Image.UrlDisabled = "~/dist/img/editors/LastPage_disabled.svg";
      settings.OptionsPager.NextPageButton.Image.Url = "~/dist/img/editors/NextPage.svg";
      settings.OptionsPager.NextPageButton.Image.UrlDisabled = "~/dist/img/editors/NextPage_disabled.svg";
      settings.OptionsPager.PrevPageButton.Image.Url = "~/dist/img/editors/PreviousPage.svg";
      settings.OptionsPager.PrevPageButton.Image.UrlDisabled = "~/dist/img/editors/PreviousPage_disabled.svg";

      // Before each callback response, joins the names of the fields now in the row area with
      // pipes, for example SiteID|Crib|ItemClass, and stores the result in the controller session
      // under StockUsageDrillDownPath. With no row fields the stored value is an empty string.
      settings.BeforeGetCallbackResult = (sender, e) =>
      {
        var pivotGrid = (MVCxPivotGrid)sender;
        List<PivotGridField> fields = pivotGrid.GetFieldsByArea(PivotArea.RowArea);
        String drillDownPathString = "";
        foreach (PivotGridField field in fields)
          drillDownPathString += field.FieldName + "|";
        // Drops the trailing pipe left by the loop; the guard matters because Remove(-1) would
        // throw on an empty string.
        if (drillDownPathString.Length > 0)
          drillDownPathString = drillDownPathString.Remove(drillDownPathString.Length - 1);
        CMSession.Controller["StockUsageDrillDownPath"] = drillDownPathString;

      };

      // The fixed row fields take area indexes 0 to 2, nesting site, then crib, then item group.
      // Each FieldName must match a property name on the bound rows.
      settings.Fields.Add(field =>
		  {
		    field.Area = PivotArea.RowArea;
		    field.AreaIndex = 0;
		    field.Caption = MultiLanguageHelper.Localize("SiteID");
		    field.FieldName = "SiteID";
		    field.HeaderStyle.Font.Bold = true;
		    field.SortOrder = PivotSortOrder.Ascending;
		  });
      settings.Fields.Add(field =>
		  {
		    field.Area = PivotArea.RowArea;
		    field.AreaIndex = 1;
		    field.Caption = MultiLanguageHelper.Localize("Crib");
		    field.FieldName = "Crib";
		    field.HeaderStyle.Font.Bold = true;
		    field.SortOrder = PivotSortOrder.Ascending;
		  });

      settings.Fields.Add(field =>
		  {
		    field.Area = PivotArea.RowArea;
		    field.AreaIndex = 2;
		    field.Caption = MultiLanguageHelper.Localize("ItemGroup");
		    field.FieldName = "ItemClass";
		    field.SortOrder = PivotSortOrder.Ascending;
		    field.HeaderStyle.Font.Bold = true;
		    field.Visible = false;
		  });
      // For User Defined Fields
      int cnt = 0;
      // Only tables flagged IsMenuItem become fields, and cnt advances only for them, so their
      // area indexes follow the fixed ones without gaps: the first flagged table gets 3 and the
      // second gets 4.
      foreach (var userInfo in userTables)
      {
        if (userInfo.IsMenuItem)
        {
          settings.Fields.Add(field =>
		{
		  field.Area = PivotArea.RowArea;
		  field.AreaIndex = 3 + cnt;
		  // The caption is the table's localized menu text, while FieldName binds the column.
		  field.Caption = MultiLanguageHelper.Localize(userInfo.MenuItemText);
		  field.FieldName = userInfo.FieldName;
		  field.SortOrder = PivotSortOrder.Ascending;
		  field.HeaderStyle.Font.Bold = true;
		  field.Visible = false;
		 
		});
          cnt++;
        }
      }
     
      settings.Fields.Add(field =>
		{
		  field.Area = PivotArea.DataArea;
		  field.AreaIndex = 0;
		  field.Caption = MultiLanguageHelper.Localize("Cost");
		  field.FieldName = "Value";
		  
		  // Shows cost as currency with thousands separators and two decimals, for example 1234.5
		  // as $1,234.50.
		  field.CellFormat.FormatString = "$#,##0.00";

		  field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
		});

	    settings.Fields.Add(field =>
		{
		  field.Area = PivotArea.DataArea;
		  field.AreaIndex = 1;
		  field.Caption = MultiLanguageHelper.Localize("Qty");
		  field.FieldName = "Qty";
		  
		  // Uses optional digits only, so 1234.5 shows as 1,234.5 and 0 shows as an empty cell.
		  field.CellFormat.FormatString = "#,###.##";

		  field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
		});
      settings.Fields.Add(field =>
		{
		  // Month is the only column field, so columns run one per Month value in ascending order,
		  // labelled year then abbreviated month name.
		  field.Area = PivotArea.ColumnArea;
		  field.AreaIndex = 0;
		  field.Caption = MultiLanguageHelper.Localize("Period");
		  field.FieldName = "Month";
		  field.ValueFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
		  field.ValueFormat.FormatString = "yyyy-MMM";
		  field.CellFormat.FormatString = "yyyy-MMM";
		  field.SortOrder = PivotSortOrder.Ascending;
		  field.HeaderStyle.Font.Bold = true;
		});
      
      // Before rendering, reapplies the sort and styling, then collapses every row so the grid
      // opens at the site level.
      settings.PreRender = (sender, e) =>
      {
        SetSortBySummary(sender);
        var pivotGrid = (MVCxPivotGrid) sender;
        pivotGrid.CollapseAll();
        

      };

      // Reapplies the sort and styling without collapsing, so rows the user expanded stay open.
      settings.AfterPerformCallback = (sender, e) =>
      {
        SetSortBySummary(sender);
      };
      settings.Init = (sender, e) =>
      {
        var pivot = (MVCxPivotGrid)sender;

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
      // Passes cpColumnGT and cpRowGT to the client grid object, holding what GetColumnIndex and
      // GetRowIndex return.
      settings.CustomJsProperties = (sender, e) =>
      {
        var pivot = (MVCxPivotGrid)sender;
        e.Properties.Add("cpColumnGT", pivot.GetColumnIndex());
        e.Properties.Add("cpRowGT", pivot.GetRowIndex());
      };

      return settings;
    }

  
    /// <summary>
    /// Clears bold from every data-area cell style. If a SiteID field exists, it then bolds that
    /// field's cells and sets its summary sort to its own field name and summary type; otherwise
    /// only the clearing happens.
    /// </summary>
    private static void SetSortBySummary(object sender)
    {
      MVCxPivotGrid pivot = (MVCxPivotGrid)sender;
      foreach (PivotGridField field in pivot.Fields)
      {
        if (field.Area == PivotArea.DataArea)
        {
          field.CellStyle.Font.Bold = false;
        }
      }
      var siteField = pivot.Fields["SiteID"];
      if (siteField != null)
      {
        siteField.CellStyle.Font.Bold = true;
        pivot.Fields["SiteID"].SortBySummaryInfo.FieldName = siteField.FieldName;
        pivot.Fields["SiteID"].SortBySummaryInfo.SummaryType = siteField.SummaryType;
      }
      	
    }
  }
}
