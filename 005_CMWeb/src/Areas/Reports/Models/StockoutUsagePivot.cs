/*
 * Builds and caches one DevExpress MVC pivot grid configuration for the stockout usage report.
 * Rows group by SiteID and then Crib, columns show a Month period formatted as year and short
 * month name, and a Count data field fills the cells. Browser-side handlers are wired by name for
 * cell clicks and callback start and end. Each render and callback also sends two custom client
 * properties. Init sets the icons, PreRender resets styling and collapses the rows, and
 * AfterPerformCallback reapplies the styling, just as in StockUsageAboveBelowAveragePivot.
 */
using DevExpress.Web.Mvc;
using System;
using System.Web;
using DevExpress.XtraPivotGrid;
using DevExpress.Web.ASPxPivotGrid;
using ValviVik.CribMaster.Localization;

namespace CMWeb.Areas.Reports.Models
{
    public class StockoutUsagePivot
    {
        /// <summary>
        /// Created on the first read of DrillDownPivotGridSettings and shared by every later
        /// caller, so any change to the returned settings affects all grids that use it.
        /// </summary>
        static PivotGridSettings drillDownPivotGridSettings;
        public static PivotGridSettings DrillDownPivotGridSettings
        {
            get
            {
                if (drillDownPivotGridSettings == null)
                    drillDownPivotGridSettings = CreateDrillDownPivotGridSettings();
                return drillDownPivotGridSettings;
            }
        }
        static PivotGridSettings CreateDrillDownPivotGridSettings()
        {
            PivotGridSettings settings = new PivotGridSettings();
            settings.Name = "pivotGrid";
            // Callbacks post to the StockoutUsage controller's _StockoutUsagePivot action, so
            // renaming that action or controller breaks the grid's callbacks.
            settings.CallbackRouteValues = new { Controller = "StockoutUsage", Action = "_StockoutUsagePivot" };

            // These strings name JavaScript functions the grid calls on the client, so the page
            // must define OnPivotGridCellClick, OnGridViewBeginCallback and OnGridViewEndCallback
            // globally or the events fail in the browser.
            settings.ClientSideEvents.CellClick = "OnPivotGridCellClick";
            settings.ClientSideEvents.BeginCallback = "OnGridViewBeginCallback";
            settings.ClientSideEvents.EndCallback = "OnGridViewEndCallback";

            // Hiding the headers and turning off filtering keeps users from moving or filtering
            // fields, so the layout is fixed by the Fields below.
            settings.OptionsView.HorizontalScrollBarMode = DevExpress.Web.ScrollBarMode.Visible;
            settings.OptionsView.ShowColumnHeaders = false;
            settings.OptionsView.ShowDataHeaders = false;
            settings.OptionsView.ShowFilterHeaders = false;
            settings.OptionsCustomization.AllowFilter = false;

            // Pager icon paths are app-relative under ~/dist/img/editors and are resolved when the
            // page renders.
            settings.OptionsPager.FirstPageButton.Image.Url = "~/dist/img/editors/FirstPage.svg";
            settings.OptionsPager.FirstPageButton.Image.UrlDisabled = "~/dist/img/editors/FirstPage_disabled.svg";
            settings.OptionsPager.LastPageButton.Image.Url = "~/dist/img/editors/LastPage.svg";
            settings.OptionsPager.LastPageButton.Image.UrlDisabled = "~/dist/img/editors/LastPage_disabled.svg";
            settings.OptionsPager.NextPageButton.Image.Url = "~/dist/img/editors/NextPage.svg";
            settings.OptionsPager.NextPageButton.Image.UrlDisabled = "~/dist/img/editors/NextPage_disabled.svg";
            settings.OptionsPager.PrevPageButton.Image.Url = "~/dist/img/editors/PreviousPage.svg";
            settings.OptionsPager.PrevPageButton.Image.UrlDisabled = "~/dist/img/editors/PreviousPage_disabled.svg";

            
                // SiteID is the outer row group at AreaIndex 0 and Crib sits inside it at 1, both
                // sorted ascending.
                settings.Fields.Add(field =>
                {
                    field.Area = PivotArea.RowArea;
                    field.AreaIndex = 0;
                    field.Caption = MultiLanguageHelper.Localize("SiteID");
                    field.FieldName = "SiteID";
                    field.SortOrder = PivotSortOrder.Ascending;
                    field.HeaderStyle.Font.Bold = true;
                });

                settings.Fields.Add(field =>
                {
                    field.Area = PivotArea.RowArea;
                    field.AreaIndex = 1;
                    field.Caption = MultiLanguageHelper.Localize("Crib");
                    field.FieldName = "Crib";
                    // FormatType None shows crib values as they are, with no numeric or date
                    // formatting applied.
                    field.ValueFormat.FormatType = DevExpress.Utils.FormatType.None;
                    field.SortOrder = PivotSortOrder.Ascending;
                    field.HeaderStyle.Font.Bold = true;
                });

                // Month is the only column field, so each distinct period becomes a column, sorted
                // ascending. The bound value must be a DateTime for the yyyy-MMM pattern to apply,
                // giving a four-digit year, a dash and the culture's abbreviated month name.
                settings.Fields.Add(field =>
                {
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

                // Count is the only data field, so every cell shows the Count summary for its site
                // or crib and month. Its caption is a fixed string, not a localized one like the
                // other fields.
                settings.Fields.Add(field =>
                {
                    field.Area = PivotArea.DataArea;
                    field.AreaIndex = 0;
                    field.Caption = "Count";
                    field.FieldName = "Count";
                    field.ValueFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                    field.HeaderStyle.Font.Bold = true;
                });

            // On a full render the sort and bold styling are set up first, and then all rows
            // collapse so only the SiteID groups show at first.
            settings.PreRender = (sender, e) =>
            {
                SetSortBySummary(sender);
                MVCxPivotGrid grd = (MVCxPivotGrid)sender;
                grd.CollapseAll();
            };

            // Callbacks reapply the styling and sort without collapsing, so expanded rows stay
            // open.
            settings.AfterPerformCallback = (sender, e) =>
            {
                SetSortBySummary(sender);
            };

            // Init sets the expand, collapse, filter, sort and prefilter button icons, all from
            // the same ~/dist/img/editors folder as the pager icons.
            settings.Init = (sender, e) =>
            {
                MVCxPivotGrid grid = (MVCxPivotGrid)sender;
                grid.Images.FieldValueCollapsed.Url = "~/dist/img/editors/Collapsed.svg";
                grid.Images.FieldValueExpanded.Url = "~/dist/img/editors/Expanded.svg";
                grid.Images.HeaderActiveFilter.Url = "~/dist/img/editors/Filter.svg";
                grid.Images.HeaderFilter.Url = "~/dist/img/editors/Filter.svg";
                grid.Images.HeaderSortDown.Url = "~/dist/img/editors/SortDown.svg";
                grid.Images.HeaderSortUp.Url = "~/dist/img/editors/SortUp.svg";
                grid.Images.SortByColumn.Url = "~/dist/img/editors/Sort.svg";
                grid.ImagesPrefilterControl.AddButton.Url = "~/dist/img/editors/AddButton.svg";
                grid.ImagesPrefilterControl.AddButtonHot.Url = "~/dist/img/editors/AddButtonHot.svg";
                grid.ImagesPrefilterControl.RemoveButton.Url = "~/dist/img/editors/RemoveButton.svg";
                grid.ImagesPrefilterControl.RemoveButtonHot.Url = "~/dist/img/editors/RemoveButtonHot.svg";

            };

            // On each render and callback, the values of grid.GetColumnIndex() and
            // grid.GetRowIndex() are sent to the browser as the client grid properties cpColumnGT
            // and cpRowGT, where the script handlers can read them. The cp prefix is the naming
            // DevExpress uses for custom client properties.
            settings.CustomJsProperties = (sender, e) =>
            {
                MVCxPivotGrid grid = (MVCxPivotGrid)sender;
                e.Properties.Add("cpColumnGT", grid.GetColumnIndex());
                e.Properties.Add("cpRowGT", grid.GetRowIndex());
            };

            settings.ClientSideEvents.BeginCallback = "OnGridViewBeginCallback";

            return settings;
        }

        /// <summary>
        /// Sets every data-area field, here only Count, to a regular cell font, then makes the
        /// SiteID field's cells bold and sets its sort-by-summary to its own field name and summary
        /// type. If no SiteID field exists, only the font reset happens.
        /// </summary>
        private static void SetSortBySummary(object sender)
        {
            MVCxPivotGrid grid = (MVCxPivotGrid)sender;
            foreach (PivotGridField pivotGridField in grid.Fields)
            {
                if (pivotGridField.Area == PivotArea.DataArea)
                {
                    pivotGridField.CellStyle.Font.Bold = false;
                }
            }

            // This is a temporary fix to get both bold - server and client level sorting by site
            var field = grid.Fields["SiteID"];
            if (field != null)
            {
                field.CellStyle.Font.Bold = true;  //This makes the SiteID field bold in the 'Details' column
                // grid.Fields["SiteID"] is the same field already held in field, so SiteID's sort
                // summary refers to itself.
                grid.Fields["SiteID"].SortBySummaryInfo.FieldName = field.FieldName;
                grid.Fields["SiteID"].SortBySummaryInfo.SummaryType = field.SummaryType;
            }
        }
    }
}
