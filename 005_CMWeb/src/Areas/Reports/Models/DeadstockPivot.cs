/*
 * Builds one shared set of DevExpress pivot-grid settings for the dead-stock drill-down report.
 * Rows nest site, item with description, crib bin and crib, with Value and Quantity as data, and
 * an ItemGroup field that is defined but hidden. Event handlers bold the Value column, rank sites
 * by their Value summary, start the grid collapsed and give client script the grand-total indexes.
 * On each callback they also save the current row-field path in the session controller store under
 * "DeadstockDrillDownPath". Callbacks go to the _DeadstockPivot action of the Deadstock
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.XtraPivotGrid;
using DevExpress.Web.Mvc;
using ValviVik.CribMaster.Localization;
using DevExpress.Utils;
using System.Web.UI.WebControls;
using DevExpress.Web;

namespace CMWeb.Areas.Reports.Models
{
    public class DeadstockPivot
    {
        /// <summary>
        /// Cached instance; it stays null until DrillDownPivotGridSettings is first read.
        /// </summary>
        private static PivotGridSettings drillDownPivotGridSettings;
        public static PivotGridSettings DrillDownPivotGridSettings
        {
            get
            {
                // Built on first use and then reused, so every later caller gets the same object
                // and any change made to it is seen by all of them.
                if (drillDownPivotGridSettings == null)
                    drillDownPivotGridSettings = CreateDrillDownPivotGridSettings();
                return drillDownPivotGridSettings;
            }
        }

        static PivotGridSettings CreateDrillDownPivotGridSettings()
        {
            PivotGridSettings settings = new PivotGridSettings();
            settings.Name = "pivotGrid";



            settings.CallbackRouteValues = new { Controller = "Deadstock", Action = "_DeadstockPivot" };

            // These name client-side JavaScript functions that the page must define.
            settings.ClientSideEvents.CellClick = "OnPivotGridCellClick";
            settings.ClientSideEvents.BeginCallback = "OnGridViewBeginCallback";
            settings.ClientSideEvents.EndCallback = "OnGridViewEndCallback";

            settings.OptionsView.ShowColumnHeaders = false;
            settings.OptionsView.ShowDataHeaders = false;
            settings.OptionsView.HorizontalScrollBarMode = ScrollBarMode.Auto;
            // Item and ItemDesc join this group through GroupIndex 0, so the two fields move and
            // expand together, with InnerGroupIndex putting Item outside ItemDesc.
            settings.Groups.Add("Item - Description");

            settings.OptionsPager.FirstPageButton.Image.Url = "~/dist/img/editors/FirstPage.svg";
            settings.OptionsPager.FirstPageButton.Image.UrlDisabled = "~/dist/img/editors/FirstPage_disabled.svg";
            settings.OptionsPager.LastPageButton.Image.Url = "~/dist/img/editors/LastPage.svg";
            settings.OptionsPager.LastPageButton.Image.UrlDisabled = "~/dist/img/editors/LastPage_disabled.svg";
            settings.OptionsPager.NextPageButton.Image.Url = "~/dist/img/editors/NextPage.svg";
            settings.OptionsPager.NextPageButton.Image.UrlDisabled = "~/dist/img/editors/NextPage_disabled.svg";
            settings.OptionsPager.PrevPageButton.Image.Url = "~/dist/img/editors/PreviousPage.svg";
            settings.OptionsPager.PrevPageButton.Image.UrlDisabled = "~/dist/img/editors/PreviousPage_disabled.svg";
            // The pager shows five rows per page.
            settings.OptionsPager.RowsPerPage = 5;


            // Joins the names of the fields now in the row area with "|" and stores the result in
            // the session for other code to read; for example SiteID, Item and ItemDesc give
            // "SiteID|Item|ItemDesc".
            settings.BeforeGetCallbackResult = (sender, e) =>
            {
                var pivot = (MVCxPivotGrid)sender;
                var fields = pivot.GetFieldsByArea(PivotArea.RowArea);
                string fieldPath = "";
                foreach (var field in fields)
                {
                    fieldPath += field.FieldName + "|";
                }
                // Strips the trailing separator; with no row fields the path stays an empty
                // string.
                if (fieldPath.Length > 0)
                    fieldPath = fieldPath.Remove(fieldPath.Length - 1);
                PrireZa.Web.Base.Session.CMSession.Controller["DeadstockDrillDownPath"] = fieldPath;
            };

            settings.CustomJsProperties = (sender, e) =>
            {
                var pivot = (MVCxPivotGrid)sender;

                // The indexes returned for an empty field-value array are handed to client script
                // as cpColumnGT and cpRowGT.
                e.Properties.Add("cpColumnGT", pivot.GetColumnIndex(new object[0]));
                e.Properties.Add("cpRowGT", pivot.GetRowIndex(new object[0]));
            };

            settings.PreRender = (sender, e) =>
            {
                // The sort is set before CollapseAll, so the grid first renders ordered by value
                // with every group closed.
                SetSortBySummary(sender);

                var pivot = (MVCxPivotGrid)sender;
                pivot.CollapseAll();
            };
            // Applied again after each callback, so the Value styling and site ordering hold on
            // every refresh.
            settings.AfterPerformCallback = (sender, e) => { SetSortBySummary(sender); };

            settings.Init = (sender, e) =>
            {
                var pivot = (MVCxPivotGrid)sender;
                // Replaces the built-in icons with the application's SVG images.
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

            // Outermost row field; Descending is the sort direction, and SetSortBySummary makes
            // the sort key the Value summary rather than the site ID itself.
            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.RowArea;
                field.AreaIndex = 0;
                field.Caption = MultiLanguageHelper.Localize("SiteID");
                field.FieldName = "SiteID";
                field.HeaderStyle.Font.Bold = true;
                field.SortOrder = PivotSortOrder.Descending;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.RowArea;
                field.AreaIndex = 4;
                field.Caption = MultiLanguageHelper.Localize("Crib");
                field.FieldName = "Crib";
                field.HeaderStyle.Font.Bold = true;
                field.SortOrder = PivotSortOrder.Ascending;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.RowArea;
                field.AreaIndex = 2;
                field.Caption = MultiLanguageHelper.Localize("Item");
                field.FieldName = "Item";
                field.SortOrder = PivotSortOrder.Ascending;
                field.HeaderStyle.Font.Bold = true;
                field.GroupIndex = 0;
                field.InnerGroupIndex = 0;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.RowArea;
                field.AreaIndex = 3;
                field.Caption = MultiLanguageHelper.Localize("Description");
                field.FieldName = "ItemDesc";
                field.SortOrder = PivotSortOrder.Ascending;
                field.HeaderStyle.Font.Bold = true;
                field.GroupIndex = 0;
                field.InnerGroupIndex = 1;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.RowArea;
                field.AreaIndex = 4;
                field.Caption = MultiLanguageHelper.Localize("CribBin");
                field.FieldName = "CribBin";
                field.SortOrder = PivotSortOrder.Ascending;
                field.HeaderStyle.Font.Bold = true;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.RowArea;
                field.AreaIndex = 5;
                field.Caption = MultiLanguageHelper.Localize("ItemGroup");
                // Bound to the ItemClass column but not visible in the grid.
                field.FieldName = "ItemClass";
                field.SortOrder = PivotSortOrder.Ascending;
                field.HeaderStyle.Font.Bold = true;
                field.Visible = false;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.DataArea;
                field.AreaIndex = 0;
                field.Caption = MultiLanguageHelper.Localize("Value");
                field.FieldName = "Value";
                // Currency pattern: 1234.5 shows as "$1,234.50".
                field.CellFormat.FormatString = "$#,##0.00";
                field.CellFormat.FormatType = FormatType.Numeric;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.DataArea;
                field.AreaIndex = 1;
                field.Caption = MultiLanguageHelper.Localize("Quantity");
                field.FieldName = "Quantity";
                // With only # placeholders, 1234.5 shows as "1,234.5" and 0 shows as an empty
                // cell.
                field.CellFormat.FormatString = "#,###.##";
                field.CellFormat.FormatType = FormatType.Numeric;
                // Although set inside this field's initializer, the style belongs to the whole
                // grid, giving every cell a pointer cursor.
                settings.Styles.CellStyle.Cursor = "pointer";
            });

            return settings;
        }

        /// <summary>
        /// Clears bold on all data-area fields, then bolds Value and makes SiteID sort by Value's
        /// summary using the same summary type, so sites are ranked by value. If no Value field
        /// exists, nothing is bolded and the sort is left unchanged.
        /// </summary>
        private static void SetSortBySummary(object sender)
        {
            var pivot = (MVCxPivotGrid)sender;
            foreach (PivotGridField field in pivot.Fields)
            {
                if (field.Area == PivotArea.DataArea)
                {
                    field.CellStyle.Font.Bold = false;
                }
            }
            PivotGridField valueField = pivot.Fields["Value"];
            if (valueField != null)
            {
                valueField.CellStyle.Font.Bold = true;

                pivot.Fields["SiteID"].SortBySummaryInfo.FieldName = valueField.FieldName;
                pivot.Fields["SiteID"].SortBySummaryInfo.SummaryType = valueField.SummaryType;
            }
        }
    }
}
