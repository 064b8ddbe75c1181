/*
 * Builds the DevExpress pivot grid settings for the overstock drill-down report once and shares
 * them through a lazily created static property. The settings send callbacks to the Overstock
 * controller's _OverstockPivot action and wire client handlers by name. They also define six row
 * fields and six data fields with localized captions. Server events keep state in step: before
 * each callback result, the current order of row fields is saved to the session as a pipe-joined
 * path. Before render and after each callback, the SiteID rows are sorted again by the Value
 * summary, whose cells are shown in bold.
 */
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.Web.Mvc;
using DevExpress.XtraPivotGrid;
using System;
using System.Collections.Generic;
using System.Web;
using ValviVik.CribMaster.Localization;
using PrireZa.Web.Base.Session;

namespace CMWeb.Areas.Reports.Models
{
    //grid view settings
    public class OverstockPivot
    {

        /// <summary>
        /// Cached settings, null until DrillDownPivotGridSettings is first read.
        /// </summary>
        static PivotGridSettings drillDownPivotGridSettings;
        public static PivotGridSettings DrillDownPivotGridSettings
        {
            get
            {
                // Built on first access and then reused, so the field definitions and event
                // handlers below belong to one shared object, not to each request.
                if (drillDownPivotGridSettings == null)
                {
                    drillDownPivotGridSettings = CreateDrillDownPivotGridSettings();
                }
                return drillDownPivotGridSettings;
            }
        }


        /// <summary>
        /// Controls the layout and general behavior of the Overstock pivot grid
        /// </summary>
        static PivotGridSettings CreateDrillDownPivotGridSettings()
        {
            var settings = new PivotGridSettings();
            settings.Name = "pivotGrid";
            // Paging, expanding and sorting callbacks post to this controller action, which
            // renders the grid again with these same settings.
            settings.CallbackRouteValues = new { Controller = "Overstock", Action = "_OverstockPivot" };

            // These are JavaScript function names, resolved on the page that hosts the grid.
            settings.ClientSideEvents.CellClick = "OnPivotGridCellClick";

            // Status panel settings.
            settings.ClientSideEvents.BeginCallback = "OnGridViewBeginCallback";
            settings.ClientSideEvents.EndCallback = "OnGridViewEndCallback";

            settings.OptionsView.HorizontalScrollBarMode = DevExpress.Web.ScrollBarMode.Auto;
            settings.OptionsView.ShowColumnHeaders = false;
            settings.OptionsView.ShowDataHeaders = false;
            // Named group that the Item and ItemDesc fields join below through GroupIndex 0 and
            // InnerGroupIndex 0 and 1, so the two fields act as one Item - Description unit.
            settings.Groups.Add("Item - Description");

            settings.OptionsPager.FirstPageButton.Image.Url = "~/dist/img/editors/FirstPage.svg";
            settings.OptionsPager.FirstPageButton.Image.UrlDisabled = "~/dist/img/editors/FirstPage_disabled.svg";
            settings.OptionsPager.LastPageButton.Image.Url = "~/dist/img/editors/LastPage.svg";
            settings.OptionsPager.LastPageButton.Image.UrlDisabled = "~/dist/img/editors/LastPage_disabled.svg";
            settings.OptionsPager.NextPageButton.Image.Url = "~/dist/img/editors/NextPage.svg";
            settings.OptionsPager.NextPageButton.Image.UrlDisabled = "~/dist/img/editors/NextPage_disabled.svg";
            settings.OptionsPager.PrevPageButton.Image.Url = "~/dist/img/editors/PreviousPage.svg";
            settings.OptionsPager.PrevPageButton.Image.UrlDisabled = "~/dist/img/editors/PreviousPage_disabled.svg";

            settings.OptionsPager.RowsPerPage = 5;

            // Records the current order of row-area fields, for example SiteID, CribBin and Item
            // give "SiteID|CribBin|Item". The trailing pipe left by the loop is removed, and an
            // empty row area stores an empty string.
            settings.BeforeGetCallbackResult = (sender, e) =>
            {
                List<PivotGridField> allFields = ((MVCxPivotGrid)sender).GetFieldsByArea(PivotArea.RowArea);
                string path = "";
                foreach (PivotGridField f in allFields)
                {
                    path += f.FieldName + "|";
                }
                if (path.Length > 0)
                    path = path.Remove(path.Length - 1);

                // Kept in the controller session under OverstockDrillDownPath so that the path
                // outlives this callback.
                CMSession.Controller["OverstockDrillDownPath"] = path;
            };

            
            // Applies the summary sort again, then collapses every row, so the grid renders
            // showing only the outermost SiteID values.
            settings.PreRender = (sender, e) =>
            {
                SetSortBySummary(sender);

                MVCxPivotGrid pivot = (MVCxPivotGrid)sender;
                pivot.CollapseAll();

            };

            // Applies the summary sort again after each callback; unlike PreRender, this handler
            // does not collapse rows.
            settings.AfterPerformCallback = (sender, e) => { SetSortBySummary(sender); };


            // Image URLs are set on each grid instance when it initializes, because they belong to
            // the control and not to the shared settings.
            settings.Init = (sender, e) =>
            {
                var pivotGrid = (MVCxPivotGrid)sender;
                pivotGrid.Images.FieldValueCollapsed.Url = "~/dist/img/editors/Collapsed.svg";
                pivotGrid.Images.FieldValueExpanded.Url = "~/dist/img/editors/Expanded.svg";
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

            // Passes the values from GetColumnIndex and GetRowIndex to the client as cpColumnGT
            // and cpRowGT, where client handlers such as OnPivotGridCellClick can read them.
            settings.CustomJsProperties = (sender, e) =>
            {
                var pivotGridView = (MVCxPivotGrid)sender;
                e.Properties.Add("cpColumnGT", pivotGridView.GetColumnIndex());
                e.Properties.Add("cpRowGT", pivotGridView.GetRowIndex());

            };

            // Row fields nest by AreaIndex: SiteID is outermost, then CribBin, Item and
            // Description. SiteID starts in descending order, and the rest sort ascending.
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
                field.AreaIndex = 1;
                field.Caption = MultiLanguageHelper.Localize("CribBin");
                field.FieldName = "CribBin";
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


            // Crib and ItemGroup are defined in the row area at indexes 4 and 5 but are hidden, so
            // they take part in no visible nesting.
            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.RowArea;
                field.AreaIndex = 4;
                field.Caption = MultiLanguageHelper.Localize("Crib");
                field.FieldName = "Crib";
                field.HeaderStyle.Font.Bold = true;
                field.SortOrder = PivotSortOrder.Ascending;
                field.Visible = false;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.RowArea;
                field.AreaIndex = 5;
                field.Caption = MultiLanguageHelper.Localize("ItemGroup");
                field.FieldName = "ItemClass";
                field.SortOrder = PivotSortOrder.Ascending;
                field.HeaderStyle.Font.Bold = true;
                field.Visible = false;
            });

            // Data fields follow in column order. The format "#,###" drops zeros that carry no
            // value, so a quantity of 0 renders as blank text, while AvgUsage and Overstock show
            // up to two decimals.
            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.DataArea;
                field.AreaIndex = 0;
                field.Caption = MultiLanguageHelper.Localize("Qty");
                field.FieldName = "Quantity";
                field.CellFormat.FormatString = "#,###";
                field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.DataArea;
                field.AreaIndex = 1;
                field.Caption = MultiLanguageHelper.Localize("OnOrder");
                field.FieldName = "OnOrder";
                field.CellFormat.FormatString = "#,###";
                field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.DataArea;
                field.AreaIndex = 2;
                field.Caption = MultiLanguageHelper.Localize("AvgUsage");
                field.FieldName = "AvgUsage";
                field.CellFormat.FormatString = "#,###.##";
                field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.DataArea;
                field.AreaIndex = 3;
                field.Caption = MultiLanguageHelper.Localize("Max");
                field.FieldName = "Maximum";
                field.CellFormat.FormatString = "#,###";
                field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.DataArea;
                field.AreaIndex = 4;
                field.Caption = MultiLanguageHelper.Localize("Overstock");
                field.FieldName = "Overstock";
                field.CellFormat.FormatString = "#,###.##";
                field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            });

            settings.Fields.Add(field =>
            {
                field.Area = PivotArea.DataArea;
                field.AreaIndex = 5;
                field.Caption = MultiLanguageHelper.Localize("OvrValue");
                // SetSortBySummary looks up this field by name to bold it and to sort SiteID.
                // "$#,##0.00" always keeps two decimals and a leading zero, so 1234.5 shows as
                // $1,234.50 and 0 as $0.00.
                field.FieldName = "Value";
                field.CellFormat.FormatString = "$#,##0.00";
                field.CellFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            });

            return settings;
        }

        /// <summary>
        /// Resets every data-field cell to normal weight first, so only Value stays bold. It then
        /// points SiteID's summary sort at Value, using the same summary type. Both PreRender and
        /// AfterPerformCallback call it, because each pass simply sets the same state again.
        /// </summary>
        private static void SetSortBySummary(object sender)
        {
            var pivotGridView = (MVCxPivotGrid)sender;

            foreach (PivotGridField field in pivotGridView.Fields)
            {
                if (field.Area == PivotArea.DataArea)
                    field.CellStyle.Font.Bold = false;
            }

            // Sort the sites by the Value summary and bold its values
            PivotGridField GTField = pivotGridView.Fields["Value"];
            // With no Value field, every data cell stays unbolded and SiteID keeps its configured
            // descending order.
            if (GTField != null)
            {
                GTField.CellStyle.Font.Bold = true;
                pivotGridView.Fields["SiteID"].SortBySummaryInfo.FieldName = GTField.FieldName;
                pivotGridView.Fields["SiteID"].SortBySummaryInfo.SummaryType = GTField.SummaryType;
            }

        }
    }
}
