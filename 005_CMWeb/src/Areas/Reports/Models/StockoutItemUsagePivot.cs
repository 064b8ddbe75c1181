/*
 * Builds the DevExpress pivot grid settings for the stockout item usage report and caches one
 * shared instance, created on the first read of DrillDownPivotGridSettings. Rows nest Item over
 * Description1, columns are Month periods shown as year and abbreviated month, and cells show
 * Count. PreRender applies SetSortBySummary and then collapses all rows; AfterPerformCallback
 * reapplies SetSortBySummary without collapsing. Each render also hands two values, cpColumnGT and
 * cpRowGT, to the grid's client-side object.
 */
using DevExpress.Web.Mvc;
using DevExpress.Web.ASPxPivotGrid;
using ValviVik.CribMaster.Localization;

namespace CMWeb.Areas.Reports.Models
{
    public class StockoutItemUsagePivot
    {
        /// <summary>
        /// Static, so every request shares it; it stays null until the getter first runs.
        /// </summary>
        static PivotGridSettings drillDownPivotGridSettings;
        public static PivotGridSettings DrillDownPivotGridSettings
        {
            get
            {
                // Built once; later reads return the same object, so a change to it affects every
                // later render.
                if (drillDownPivotGridSettings == null) drillDownPivotGridSettings = CreateDrillDownPivotGridSettings();
                return drillDownPivotGridSettings;
            }
        }

        static PivotGridSettings CreateDrillDownPivotGridSettings()
        {
            PivotGridSettings settings = new PivotGridSettings();
            settings.Name = "pivotGrid";
            settings.CallbackRouteValues = new { Controller = "StockoutItemUsage", Action = "_StockoutItemUsagePivot" };
            // These strings name JavaScript functions that the hosting page must define;
            // InventoryValuePivot uses the same three names.
            settings.ClientSideEvents.CellClick = "OnPivotGridCellClick";
            settings.ClientSideEvents.BeginCallback = "OnGridViewBeginCallback";
            settings.ClientSideEvents.EndCallback = "OnGridViewEndCallback";

            // With headers hidden and filtering off, users cannot move or filter fields, so the
            // layout is the one built in Fields below.
            settings.OptionsView.HorizontalScrollBarMode = DevExpress.Web.ScrollBarMode.Hidden;
            settings.OptionsView.ShowColumnHeaders = false;
            settings.OptionsView.ShowDataHeaders = false;
            settings.OptionsView.ShowFilterHeaders = false;
            settings.OptionsCustomization.AllowFilter = false;
            settings.OptionsPager.FirstPageButton.Image.Url = "~/dist/img/editors/FirstPage.svg";
            settings.OptionsPager.FirstPageButton.Image.UrlDisabled = "~/dist/img/editors/FirstPage_disabled.svg";
            settings.OptionsPager.LastPageButton.Image.Url = "~/dist/img/editors/LastPage.svg";
            settings.OptionsPager.LastPageButton.Image.UrlDisabled = "~/dist/img/editors/LastPage_disabled.svg";
            settings.OptionsPager.NextPageButton.Image.Url = "~/dist/img/editors/NextPage.svg";
            settings.OptionsPager.NextPageButton.Image.UrlDisabled = "~/dist/img/editors/NextPage_disabled.svg";
            settings.OptionsPager.PrevPageButton.Image.Url = "~/dist/img/editors/PreviousPage.svg";
            settings.OptionsPager.PrevPageButton.Image.UrlDisabled = "~/dist/img/editors/PreviousPage_disabled.svg";

            // Item is the outer row level and Description1 the inner one; the FieldName values
            // Item, Description1, Month and Count must match properties of the bound rows.
            settings.Fields.Add(field =>
            {
                field.Area = DevExpress.XtraPivotGrid.PivotArea.RowArea;
                field.AreaIndex = 0;
                field.Caption = MultiLanguageHelper.Localize("Item");
                field.FieldName = "Item";
                field.SortOrder = DevExpress.XtraPivotGrid.PivotSortOrder.Ascending;
                field.HeaderStyle.Font.Bold = true;
            });
            settings.Fields.Add(field =>
            {
                field.Area = DevExpress.XtraPivotGrid.PivotArea.RowArea;
                field.AreaIndex = 1;
                field.Caption = MultiLanguageHelper.Localize("Description1");
                field.FieldName = "Description1";
                // FormatType None shows the description values without numeric or date formatting.
                field.ValueFormat.FormatType = DevExpress.Utils.FormatType.None;
                field.SortOrder = DevExpress.XtraPivotGrid.PivotSortOrder.Ascending;
                field.HeaderStyle.Font.Bold = true;
            });
            settings.Fields.Add(field =>
            {
                field.Area = DevExpress.XtraPivotGrid.PivotArea.ColumnArea;
                field.AreaIndex = 0;
                field.Caption = MultiLanguageHelper.Localize("Period");
                field.FieldName = "Month";
                // The header text is the four-digit year, a dash and the abbreviated month name in
                // the current culture, which applies only when Month values are dates.
                field.ValueFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
                field.ValueFormat.FormatString = "yyyy-MMM";
                field.CellFormat.FormatString = "yyyy-MMM";
                field.SortOrder = DevExpress.XtraPivotGrid.PivotSortOrder.Ascending;
                field.HeaderStyle.Font.Bold = true;
            });
            settings.Fields.Add(field =>
            {
                field.Area = DevExpress.XtraPivotGrid.PivotArea.DataArea;
                field.AreaIndex = 0;
                // This caption is a literal, not passed through MultiLanguageHelper.Localize like
                // the other captions.
                field.Caption = "Count";
                field.FieldName = "Count";
                field.ValueFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                field.HeaderStyle.Font.Bold = true;
            });

            // Runs before each render; CollapseAll means the grid first shows only Item rows, and
            // Description1 rows appear when the user expands one.
            settings.PreRender += (sender, e) =>
            {
                SetSortBySummary(sender);
                // Collapse all fields 
                MVCxPivotGrid pivot = (MVCxPivotGrid)sender;
                pivot.CollapseAll();
            };

            // No CollapseAll here, so rows the user expanded stay open after the callback.
            settings.AfterPerformCallback = (sender, e) =>
            {
                // This is needed after callback for
                // bold measure when sorting by specific month
                SetSortBySummary(sender);
            };

            settings.Init = (sender, e) =>
            {
                MVCxPivotGrid pivotGrid = (MVCxPivotGrid)sender;
                pivotGrid.Images.FieldValueCollapsed.Url = "~/dist/img/editors/Collapsed.svg";
                pivotGrid.Images.FieldValueExpanded.Url = "~/dist/img/editors/Expanded.svg"; ;
                pivotGrid.Images.HeaderActiveFilter.Url = "~/dist/img/editors/Filter.svg";
                pivotGrid.Images.HeaderFilter.Url = "~/dist/img/editors/Filter.svg";
                pivotGrid.Images.HeaderSortDown.Url = "~/dist/img/editors/SortDown.svg";
                pivotGrid.Images.HeaderSortUp.Url = "~/dist/img/editors/SortUp.svg";
                pivotGrid.Images.SortByColumn.Url = "~/dist/img/editors/Sort.svg";
                pivotGrid.ImagesPrefilterControl.AddButton.Url = "~/dist/img/editors/AddButton.svg";
                pivotGrid.ImagesPrefilterControl.AddButtonHot.Url = "~/dist/img/editors/AddButtonHot.svg";
                pivotGrid.ImagesPrefilterControl.RemoveButton.Url = "~/dist/img/editors/RemoveButton.svg";
                pivotGrid.ImagesPrefilterControl.RemoveButtonHot.Url = "~/dist/img/editors/RemoveButtonHot.svg";
            };

            // Runs on each render and adds two properties to the grid's client-side object.
            // DevExpress requires custom property names to start with cp, and client script reads
            // them as cpColumnGT and cpRowGT.
            settings.CustomJsProperties = (sender, e) =>
            {
                MVCxPivotGrid grid = (MVCxPivotGrid) sender;
                e.Properties.Add("cpColumnGT", grid.GetColumnIndex());
                e.Properties.Add("cpRowGT", grid.GetRowIndex());
            };


            settings.ClientSideEvents.BeginCallback = "OnGridViewBeginCallback";
            return settings;
        }

        /// <summary>
        /// Casts sender to MVCxPivotGrid, so it works only when called from the grid's own
        /// PreRender and AfterPerformCallback handlers. It clears bold on every data-area field,
        /// here Count, before the optional SiteID step.
        /// </summary>
        static void SetSortBySummary(object sender)
        {
            MVCxPivotGrid pivot = (MVCxPivotGrid)sender;
            // Reset bold field Value
            foreach (PivotGridField field in pivot.Fields)
            {
                if (field.Area == DevExpress.XtraPivotGrid.PivotArea.DataArea)
                {
                    field.CellStyle.Font.Bold = false;
                }
            }
            // The guarded block acts only when the grid has a field named SiteID; the fields added
            // above are Item, Description1, Month and Count.
            var fieldBold = pivot.Fields["SiteID"];
            if (fieldBold != null)
            {
                fieldBold.CellStyle.Font.Bold = true;
                pivot.Fields["SiteID"].SortBySummaryInfo.FieldName = fieldBold.FieldName;
                pivot.Fields["SiteID"].SortBySummaryInfo.SummaryType = fieldBold.SummaryType;
            }
        }
    }
}
