/*
 * Builds and caches one DevExpress MVC pivot grid configuration for the stock usage above/below
 * average report. Rows nest by SiteID, Crib and Item, and BinQty, MonthlyUsage and OverUnder are
 * shown as numeric data cells. The configuration hides all headers and turns off filtering. It
 * hooks Init, PreRender and AfterPerformCallback so the grid's icons, bold styling and SiteID
 * summary sort are reapplied on every render and callback. The grid posts callbacks back to a
 * controller action, and the same static settings object serves every request.
 */
using DevExpress.Web.Mvc;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.XtraPivotGrid;
using System;
using System.Web;
using ValviVik.CribMaster.Localization;

namespace CMWeb.Areas.Reports.Models
{
    public class StockUsageAboveBelowAveragePivot
    {
        /// <summary>
        /// Built on the first read of DrillDownPivotGridSettings and reused by every later caller,
        /// so any change made to the returned object affects all grids that use it.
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
            // Paging and expand/collapse callbacks post to the Stockout controller's
            // _StockUsageAboveBelowAveragePivot action, so renaming that action or controller
            // breaks the grid's callbacks.
            settings.CallbackRouteValues = new { Controller = "Stockout", Action = "_StockUsageAboveBelowAveragePivot" };

            settings.OptionsView.HorizontalScrollBarMode = DevExpress.Web.ScrollBarMode.Visible;
            // With the column, data and filter headers hidden and filtering turned off, users
            // cannot drag or filter fields, so the layout stays exactly as the Fields list below
            // defines it.
            settings.OptionsView.ShowColumnHeaders = false;
            settings.OptionsView.ShowDataHeaders = false;
            settings.OptionsView.ShowFilterHeaders = false;
            settings.OptionsCustomization.AllowFilter = false;

            // Pager icons use app-relative paths under ~/dist/img/editors, which are resolved
            // against the site root when the page renders.
            settings.OptionsPager.FirstPageButton.Image.Url = "~/dist/img/editors/FirstPage.svg";
            settings.OptionsPager.FirstPageButton.Image.UrlDisabled = "~/dist/img/editors/FirstPage_disabled.svg";
            settings.OptionsPager.LastPageButton.Image.Url = "~/dist/img/editors/LastPage.svg";
            settings.OptionsPager.LastPageButton.Image.UrlDisabled = "~/dist/img/editors/LastPage_disabled.svg";
            settings.OptionsPager.NextPageButton.Image.Url = "~/dist/img/editors/NextPage.svg";
            settings.OptionsPager.NextPageButton.Image.UrlDisabled = "~/dist/img/editors/NextPage_disabled.svg";
            settings.OptionsPager.PrevPageButton.Image.Url = "~/dist/img/editors/PreviousPage.svg";
            settings.OptionsPager.PrevPageButton.Image.UrlDisabled = "~/dist/img/editors/PreviousPage_disabled.svg";

            // PreRender runs on a full page render: it resets the cell styling and SiteID sort,
            // then collapses every row so the first view shows only the outer SiteID groups.
            settings.PreRender = (sender, e) =>
            {
                SetSortBySummary(sender);
                MVCxPivotGrid grd = (MVCxPivotGrid)sender;
                grd.CollapseAll();
            };

            // After a callback only the styling and sort are reapplied, with no collapse, so rows
            // the user expanded stay expanded.
            settings.AfterPerformCallback = (sender, e) =>
            {
                SetSortBySummary(sender);
            };

            //  Sets Pivot icons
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

            // Row fields nest by AreaIndex: SiteID at 0 is the outermost group, then Crib, with
            // Item at 2 innermost. Each FieldName must match a property name on the bound detail
            // rows.
            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.RowArea;
                field.AreaIndex = 0;
                field.Caption = MultiLanguageHelper.Localize("SiteID");
                field.FieldName = "SiteID";
            });

            // Crib and Item sort ascending within their parent group; SiteID sets no SortOrder
            // here and relies on SetSortBySummary.
            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.RowArea;
                field.AreaIndex = 1;
                field.Caption = MultiLanguageHelper.Localize("Crib");
                field.FieldName = "Crib";
                field.SortOrder = PivotSortOrder.Ascending;
                field.HeaderStyle.Font.Bold = true;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.RowArea;
                field.AreaIndex = 2;
                field.Caption = MultiLanguageHelper.Localize("Item");
                field.FieldName = "Item";
                field.SortOrder = PivotSortOrder.Ascending;
                field.HeaderStyle.Font.Bold = true;
            });

            // No SummaryType is set on the data fields, so collapsed rows show each field's
            // default summary of the underlying rows.
            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.DataArea;
                field.AreaIndex = 0;
                field.Caption = MultiLanguageHelper.Localize("BinQty");
                field.FieldName = "BinQty";
                field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;

            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.DataArea;
                field.AreaIndex = 1;
                // The column is captioned from the "AvgUsage" key but bound to the MonthlyUsage
                // property.
                field.Caption = MultiLanguageHelper.Localize("AvgUsage");
                field.FieldName = "MonthlyUsage";
                field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.DataArea;
                field.AreaIndex = 2;
                field.Caption = MultiLanguageHelper.Localize("OverUnder");
                field.FieldName = "OverUnder";
                field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            });
            return settings;
        }

        /// <summary>
        /// Sets every data-area field's cell font to regular, then makes the SiteID field's cell
        /// font bold and points SiteID's sort-by-summary at its own field and summary type. If no
        /// SiteID field exists, only the reset of the data fields happens.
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
                // grid.Fields["SiteID"] returns the same field held in field, so the sort summary
                // uses SiteID's own name and its current SummaryType.
                grid.Fields["SiteID"].SortBySummaryInfo.FieldName = field.FieldName;
                grid.Fields["SiteID"].SortBySummaryInfo.SummaryType = field.SummaryType;
            }
        }
    }
}
