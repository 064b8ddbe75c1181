/*
 * Builds the DevExpress pivot grid settings for the inventory value drill-down and shares one
 * instance across all callers. The DrillDownPivotGridSettings getter creates the settings through
 * CreateDrillDownPivotGridSettings on first use and returns the cached object afterwards. The
 * settings route grid callbacks to the InventoryValue controller, nest rows as SiteID, Crib,
 * ItemTypeDesc and Item, and show the Value field as currency. Before each render and after each
 * callback, SetSortBySummary clears bold on data cells and bolds SiteID cells. The render handler
 * then collapses every row group.
 */
using DevExpress.Web.Mvc;
using System;
using DevExpress.Web;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.XtraPivotGrid;
using ValviVik.CribMaster.Localization;

namespace CMWeb.Areas.Reports.Models
{
    public class InventoryValuePivot
    {
        /// <summary>
        /// Static, so it is shared by every request in the application domain; it stays null until
        /// the getter first runs.
        /// </summary>
        static PivotGridSettings drillDownPivotGridSettings;
        public static PivotGridSettings DrillDownPivotGridSettings
        {
            get
            {
                // Built once; later reads return the same object, so any change made to it reaches
                // every grid rendered with these settings.
                if (drillDownPivotGridSettings == null) drillDownPivotGridSettings = CreateDrillDownPivotGridSettings();
                return drillDownPivotGridSettings;
            }
        }

        static PivotGridSettings CreateDrillDownPivotGridSettings()
        {
            PivotGridSettings settings = new PivotGridSettings();
            settings.Name = "pivotGrid";
            settings.CallbackRouteValues = new { Controller = "InventoryValue", Action = "_InventoryValuePivot" };
            // These strings are JavaScript function names, so the page hosting the grid must
            // define functions with exactly these names.
            settings.ClientSideEvents.CellClick = "OnPivotGridCellClick";
            settings.ClientSideEvents.BeginCallback = "OnGridViewBeginCallback";
            settings.ClientSideEvents.EndCallback = "OnGridViewEndCallback";

            // Hiding the column, data and filter headers and turning off filtering leaves users no
            // way to move or filter fields, so the layout stays as defined in Fields below.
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


            // Runs before each render: styling first, then CollapseAll, so the grid opens showing
            // only the outermost SiteID rows and the user expands down to crib, item type and
            // item.
            settings.PreRender += (sender, e) =>
            {
                SetSortBySummary(sender);
                // Collapse all fields 
                MVCxPivotGrid pivot = (MVCxPivotGrid)sender;
                pivot.CollapseAll();
            };

            // Unlike PreRender, this does not collapse, so rows the user expanded stay expanded
            // after the callback.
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


            // Row fields nest by AreaIndex, with 0 outermost; each FieldName must match a public
            // property of the bound rows, such as those of InventoryValueDetailModel.
            settings.Fields.Add(field =>
            {
                field.Area = DevExpress.XtraPivotGrid.PivotArea.RowArea;
                field.AreaIndex = 0;
                // SiteID gets no explicit SortOrder or bold header here; its cells are bolded and
                // its summary sort is set in SetSortBySummary.
                field.Caption = MultiLanguageHelper.Localize("SiteID");
                field.FieldName = "SiteID";
            });
            settings.Fields.Add(field =>
            {
                field.Area = DevExpress.XtraPivotGrid.PivotArea.RowArea;
                field.AreaIndex = 1;
                field.Caption = MultiLanguageHelper.Localize("Crib");
                field.FieldName = "Crib";
                field.SortOrder = DevExpress.XtraPivotGrid.PivotSortOrder.Ascending;
                field.HeaderStyle.Font.Bold = true;
            });
            settings.Fields.Add(field =>
            {
                field.Area = DevExpress.XtraPivotGrid.PivotArea.RowArea;
                field.AreaIndex = 2;
                field.Caption = MultiLanguageHelper.Localize("ItemType");
                field.FieldName = "ItemTypeDesc";
                field.SortOrder = DevExpress.XtraPivotGrid.PivotSortOrder.Ascending;
                field.HeaderStyle.Font.Bold = true;
            });
            settings.Fields.Add(field =>
            {
                field.Area = DevExpress.XtraPivotGrid.PivotArea.RowArea;
                field.AreaIndex = 3;
                field.Caption = MultiLanguageHelper.Localize("Item"); ;
                field.FieldName = "Item";
                field.SortOrder = DevExpress.XtraPivotGrid.PivotSortOrder.Ascending;
                field.HeaderStyle.Font.Bold = true;
            });
            settings.Fields.Add(field =>
            {
                field.Area = DevExpress.XtraPivotGrid.PivotArea.DataArea;
                field.AreaIndex = 0;
                field.Caption = MultiLanguageHelper.Localize("Item Cost"); ;
                field.FieldName = "Value";
                // Shows two decimals with thousands grouping and a literal dollar sign; for
                // example, a total of 1234.5 shows as $1,234.50.
                field.CellFormat.FormatString = "$#,##0.00";
                field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                // This sets the cursor for the whole grid's cell style, not only for the Value
                // field, even though it sits inside this field's setup.
                settings.Styles.CellStyle.Cursor = "pointer";
            });
            return settings;
        }

        /// <summary>
        /// Expects sender to be the MVCxPivotGrid raising PreRender or AfterPerformCallback,
        /// because the cast throws for anything else. First every data-area field loses bold, then
        /// the SiteID field, if present, gets bold cells and its SortBySummaryInfo set to its own
        /// field name and summary type.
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
            // The null check skips the bold and sort steps when the grid has no field named
            // SiteID.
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
