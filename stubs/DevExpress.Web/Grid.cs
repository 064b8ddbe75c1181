// Stand-in for DevExpress.Web's grid, menu, upload and pivot-grid types as the product's code
// sets them: styles, columns, settings groups and event arguments hold what is set on them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Utils;

namespace DevExpress.Web {
    public enum ScrollBarMode { Hidden, Visible, Auto }
    public enum ColumnFilterMode { Value, DisplayText }
    public enum AutoFilterCondition { Default, BeginsWith, EndsWith, Contains, DoesNotContain, Equals, Less, LessOrEqual, Greater, GreaterOrEqual, NotEqual, Like }
    public enum GridViewContextMenuType { Rows, Columns, Footer, GroupPanel }
    public enum GridViewVerticalScrollBarStyle { Standard, Virtual, VirtualSmooth }
    public enum GridViewSelectAllCheckBoxMode { None, Page, AllPages }
    public enum GridViewRowType { Data, Group, Filter, EmptyDataRow, Footer, Detail, InlineEdit, EditForm }
    public enum GridViewPagerMode { ShowPager, ShowAllRecords, EndlessPaging }
    public enum GridViewEditingMode { Inline, EditForm, EditFormAndDisplayRow, PopupEditForm, Batch }
    public enum GridViewCustomButtonVisibility { AllDataRows, BrowsableRow, EditableRow, FilterRow, Invisible }
    public enum ColumnResizeMode { Disabled, Control, NextColumn }
    public enum CloseAction { None, CloseButton, OuterMouseClick, MouseOut }
    public enum TabAlign { Left, Center, Right, Justify }
    public enum SpinEditNumberType { Float, Integer }
    public enum PopupVerticalAlign { NotSet, Above, TopSides, Middle, BottomSides, Below, WindowCenter }
    public enum PopupHorizontalAlign { NotSet, OutsideLeft, LeftSides, Center, RightSides, OutsideRight, WindowCenter }

    public class ImageProperties {
        public string Url { get; set; }
        public string UrlDisabled { get; set; }
    }
    public class AppearanceStyle : Style {
        public HorizontalAlign HorizontalAlign { get; set; }
        public VerticalAlign VerticalAlign { get; set; }
        public DefaultBoolean Wrap { get; set; }
        public string Cursor { get; set; }
    }
    public class AppearanceStyleEx : AppearanceStyle {
        public DefaultBoolean Enabled { get; set; }
    }
    public class GridViewStyles {
        public AppearanceStyle GroupPanel { get; } = new AppearanceStyle();
        public AppearanceStyleEx AlternatingRow { get; } = new AppearanceStyleEx();
        public AppearanceStyle Row { get; } = new AppearanceStyle();
        public AppearanceStyle Cell { get; } = new AppearanceStyle();
        public AppearanceStyle CellStyle { get; } = new AppearanceStyle();
        public AppearanceStyle Header { get; } = new AppearanceStyle();
    }
    public class GridViewImages {
        public ImageProperties CollapsedButton { get; } = new ImageProperties();
        public ImageProperties ExpandedButton { get; } = new ImageProperties();
    }

    /// <summary>Validation of an editor's value: the error display and what makes a value required.</summary>
    public class ValidationSettings {
        public ImageProperties ErrorImage { get; } = new ImageProperties();
        public ErrorDisplayMode ErrorDisplayMode { get; set; }
        public ErrorTextPosition ErrorTextPosition { get; set; }
        public bool EnableCustomValidation { get; set; }
        public Display Display { get; set; } = Display.Static;
        public string ErrorText { get; set; }
        public string ValidationGroup { get; set; }
        public RegularExpressionValidationPattern RegularExpression { get; } = new RegularExpressionValidationPattern();
        public static ValidationSettings CreateValidationSettings(object owner) { return new ValidationSettings(); }
        /// <summary>
        /// Copies only the error image's Url and six plain settings. The image's UrlDisabled and
        /// the RegularExpression pattern keep their old values, unlike DevExpress, whose Assign
        /// copies every validation setting.
        /// </summary>
        public void Assign(ValidationSettings source) {
            if(source == null) return;
            ErrorImage.Url = source.ErrorImage.Url;
            ErrorDisplayMode = source.ErrorDisplayMode;
            ErrorTextPosition = source.ErrorTextPosition;
            EnableCustomValidation = source.EnableCustomValidation;
            Display = source.Display;
            ErrorText = source.ErrorText;
            ValidationGroup = source.ValidationGroup;
        }
    }
    public class RegularExpressionValidationPattern {
        public string ValidationExpression { get; set; }
        public string ErrorText { get; set; }
    }
    public enum ErrorDisplayMode { ImageWithText, ImageWithTooltip, Text, None }
    public enum Display { None, Static, Dynamic }
    public enum ErrorTextPosition { Right, Left, Top, Bottom }

    public class EditClientSideEvents : ClientSideEvents {
        public string ValueChanged { get { return GetEventHandler("ValueChanged"); } set { SetEventHandler("ValueChanged", value); } }
        public string GotFocus { get { return GetEventHandler("GotFocus"); } set { SetEventHandler("GotFocus", value); } }
        public string LostFocus { get { return GetEventHandler("LostFocus"); } set { SetEventHandler("LostFocus", value); } }
        public string KeyDown { get { return GetEventHandler("KeyDown"); } set { SetEventHandler("KeyDown", value); } }
        public string SelectedIndexChanged { get { return GetEventHandler("SelectedIndexChanged"); } set { SetEventHandler("SelectedIndexChanged", value); } }
        public string ButtonClick { get { return GetEventHandler("ButtonClick"); } set { SetEventHandler("ButtonClick", value); } }
        public string CheckedChanged { get { return GetEventHandler("CheckedChanged"); } set { SetEventHandler("CheckedChanged", value); } }
    }

    /// <summary>Client-side handlers of the grid-like controls (grid, pivot grid, tree list, panels, tabs).</summary>
    public class GridViewClientSideEvents : CallbackClientSideEventsBase {
        public new string Init { get { return GetEventHandler("Init"); } set { SetEventHandler("Init", value); } }
        public string CellClick { get { return GetEventHandler("CellClick"); } set { SetEventHandler("CellClick", value); } }
        public string RowClick { get { return GetEventHandler("RowClick"); } set { SetEventHandler("RowClick", value); } }
        public string RowDblClick { get { return GetEventHandler("RowDblClick"); } set { SetEventHandler("RowDblClick", value); } }
        public string FocusedRowChanged { get { return GetEventHandler("FocusedRowChanged"); } set { SetEventHandler("FocusedRowChanged", value); } }
        public string SelectionChanged { get { return GetEventHandler("SelectionChanged"); } set { SetEventHandler("SelectionChanged", value); } }
        public string CustomButtonClick { get { return GetEventHandler("CustomButtonClick"); } set { SetEventHandler("CustomButtonClick", value); } }
        public string ContextMenu { get { return GetEventHandler("ContextMenu"); } set { SetEventHandler("ContextMenu", value); } }
        public string ContextMenuItemClick { get { return GetEventHandler("ContextMenuItemClick"); } set { SetEventHandler("ContextMenuItemClick", value); } }
        public string ActiveTabChanged { get { return GetEventHandler("ActiveTabChanged"); } set { SetEventHandler("ActiveTabChanged", value); } }
        public string PaneResized { get { return GetEventHandler("PaneResized"); } set { SetEventHandler("PaneResized", value); } }
        public string BatchEditStartEditing { get { return GetEventHandler("BatchEditStartEditing"); } set { SetEventHandler("BatchEditStartEditing", value); } }
    }

    public class GridViewColumnSettings {
        public ColumnFilterMode FilterMode { get; set; }
        public AutoFilterCondition AutoFilterCondition { get; set; }
        public DefaultBoolean AllowSort { get; set; }
        public DefaultBoolean AllowAutoFilter { get; set; }
        public DefaultBoolean AllowHeaderFilter { get; set; }
        public DefaultBoolean AllowGroup { get; set; }
        public DefaultBoolean AllowAutoFilterTextInputTimer { get; set; }
    }

    public abstract class WebColumnBase : CollectionItem {
        public string Name { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public int VisibleIndex { get; set; } = -1;
        public Unit Width { get; set; }
        public AppearanceStyle HeaderStyle { get; } = new AppearanceStyle();
        public AppearanceStyle CellStyle { get; } = new AppearanceStyle();
        /// <summary>
        /// Copies only the name, caption, visibility, visible index and width. The header and cell
        /// styles stay as they were, unlike DevExpress, which also copies a column's styles.
        /// </summary>
        public override void Assign(CollectionItem source) {
            var column = source as WebColumnBase;
            if(column == null) return;
            Name = column.Name; Caption = column.Caption; Visible = column.Visible; VisibleIndex = column.VisibleIndex; Width = column.Width;
        }
    }
    public class GridViewColumn : WebColumnBase {
        public int Index { get { var c = Owner as GridViewColumnCollection; return c != null ? c.IndexOf(this) : -1; } }
        public string ToolTip { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        protected internal ASPxGridView Grid { get { var c = Owner as GridViewColumnCollection; return c != null ? c.Grid : null; } }
    }
    public class GridViewDataColumn : GridViewColumn, IWebGridDataColumn {
        public GridViewDataColumn() { }
        public GridViewDataColumn(string fieldName) { FieldName = fieldName; }
        public GridViewDataColumn(string fieldName, string caption) : this(fieldName) { Caption = caption; }
        public string FieldName { get; set; }
        public GridViewColumnSettings Settings { get; } = new GridViewColumnSettings();
        public EditPropertiesBase PropertiesEdit { get; set; }
        public bool ReadOnly { get; set; }
        public DevExpress.Data.ColumnSortOrder SortOrder { get; set; }
        public int SortIndex { get; set; } = -1;
        public int GroupIndex { get; set; } = -1;
        /// <summary>
        /// The editor properties are shared by reference, and the column's Settings and ToolTip are
        /// not copied. DevExpress copies the column's settings as well.
        /// </summary>
        public override void Assign(CollectionItem source) {
            base.Assign(source);
            var column = source as GridViewDataColumn;
            if(column == null) return;
            FieldName = column.FieldName; PropertiesEdit = column.PropertiesEdit; ReadOnly = column.ReadOnly;
            SortOrder = column.SortOrder; SortIndex = column.SortIndex; GroupIndex = column.GroupIndex;
        }
    }
    public class GridViewCommandColumnCustomButton : CollectionItem {
        public string ID { get; set; }
        public string Text { get; set; }
        public GridViewCustomButtonVisibility Visibility { get; set; }
        public ImageProperties Image { get; } = new ImageProperties();
    }
    public class GridViewCommandColumn : GridViewColumn {
        public bool ShowSelectCheckbox { get; set; }
        public bool ShowUpdateButton { get; set; }
        public bool ShowCancelButton { get; set; }
        public bool ShowNewButton { get; set; }
        public bool ShowEditButton { get; set; }
        public bool ShowDeleteButton { get; set; }
        public bool ShowClearFilterButton { get; set; }
        public string HeaderTemplateContent { get; private set; }
        public void SetHeaderTemplateContent(string content) { HeaderTemplateContent = content; }
        /// <summary>A header written by the page's method (an empty method: a blank header).</summary>
        public void SetHeaderTemplateContent(Action<GridViewHeaderTemplateContainer> contentMethod) { HeaderTemplateContent = string.Empty; }
        public GridViewSelectAllCheckBoxMode SelectAllCheckboxMode { get; set; }
        public Collection<GridViewCommandColumnCustomButton> CustomButtons { get; } = new Collection<GridViewCommandColumnCustomButton>();
    }
    public class GridViewColumnCollection : Collection<GridViewColumn> {
        public GridViewColumnCollection(ASPxGridView grid) { Grid = grid; }
        public ASPxGridView Grid { get; private set; }
        protected override void InsertItem(int index, GridViewColumn item) { item.Owner = this; base.InsertItem(index, item); }
        public GridViewColumn this[string name] {
            get { return this.FirstOrDefault(c => c.Name == name || (c is GridViewDataColumn && ((GridViewDataColumn)c).FieldName == name) || c.Caption == name); }
        }
    }

    /// <summary>An ASPxGridView: its columns and bound rows.</summary>
    public class ASPxGridView : ASPxDataWebControlBase {
        GridViewColumnCollection columns;
        public GridViewColumnCollection Columns { get { return columns ?? (columns = new GridViewColumnCollection(this)); } }
        public string KeyFieldName { get; set; }
        /// <summary>
        /// Counts every item of DataSource, reading it again on each call, with no DataBind and
        /// with no filter, sort or group rows applied. ASPxGridView's count follows the filtered
        /// and grouped rows instead.
        /// </summary>
        public int VisibleRowCount { get { return DataItems.Count; } }
        public object GetRow(int visibleIndex) { return visibleIndex >= 0 && visibleIndex < DataItems.Count ? DataItems[visibleIndex] : null; }
        public object GetRowValues(int visibleIndex, string fieldName) {
            object row = GetRow(visibleIndex);
            return row == null ? null : Internal.DataItemType.GetValue(row, fieldName);
        }
        /// <summary>
        /// Builds a fresh list from DataSource on each access, and a data source that is not
        /// enumerable gives no rows. For example, GetRow(2) on a three-item list returns the third
        /// item, whatever SortIndex or GroupIndex the columns hold.
        /// </summary>
        protected List<object> DataItems {
            get { var list = DataSource as System.Collections.IEnumerable; return list == null ? new List<object>() : list.Cast<object>().ToList(); }
        }
    }

    public class GridViewTableRow : TableRow { }
    public class ASPxGridViewTableRowEventArgs : EventArgs {
        public ASPxGridViewTableRowEventArgs(TableRow row, GridViewRowType rowType, int visibleIndex, object keyValue, Func<string, object> getValue) {
            Row = row; RowType = rowType; VisibleIndex = visibleIndex; KeyValue = keyValue; this.getValue = getValue;
        }
        readonly Func<string, object> getValue;
        public TableRow Row { get; private set; }
        public GridViewRowType RowType { get; private set; }
        public int VisibleIndex { get; private set; }
        public object KeyValue { get; private set; }
        public object GetValue(string fieldName) { return getValue != null ? getValue(fieldName) : null; }
    }
    public class ASPxGridViewTableDataCellEventArgs : EventArgs {
        public ASPxGridViewTableDataCellEventArgs(TableCell cell, GridViewDataColumn column, int visibleIndex, object keyValue, object cellValue, Func<string, object> getValue) {
            Cell = cell; DataColumn = column; VisibleIndex = visibleIndex; KeyValue = keyValue; CellValue = cellValue; this.getValue = getValue;
        }
        readonly Func<string, object> getValue;
        public TableCell Cell { get; private set; }
        public GridViewDataColumn DataColumn { get; private set; }
        public int VisibleIndex { get; private set; }
        public object KeyValue { get; private set; }
        public object CellValue { get; private set; }
        public object GetValue(string fieldName) { return getValue != null ? getValue(fieldName) : null; }
    }
    public class ASPxGridViewEditorCreateEventArgs : EventArgs {
        public ASPxGridViewEditorCreateEventArgs(GridViewDataColumn column, int visibleIndex, EditPropertiesBase properties, object keyValue, object value) {
            Column = column; VisibleIndex = visibleIndex; EditorProperties = properties; KeyValue = keyValue; Value = value;
        }
        public GridViewDataColumn Column { get; private set; }
        public int VisibleIndex { get; private set; }
        public EditPropertiesBase EditorProperties { get; set; }
        public object KeyValue { get; private set; }
        public object Value { get; set; }
    }
    public class ASPxGridViewAutoFilterEventArgs : EventArgs {
        public ASPxGridViewAutoFilterEventArgs(GridViewDataColumn column, DevExpress.Data.Filtering.CriteriaOperator criteria, GridViewAutoFilterEventKind kind, string value) {
            Column = column; Criteria = criteria; Kind = kind; Value = value;
        }
        public GridViewDataColumn Column { get; private set; }
        public DevExpress.Data.Filtering.CriteriaOperator Criteria { get; set; }
        public GridViewAutoFilterEventKind Kind { get; private set; }
        public string Value { get; set; }
    }
    public enum GridViewAutoFilterEventKind { CreateCriteria, ExtractDisplayText }
    public delegate void ASPxGridViewTableRowEventHandler(object sender, ASPxGridViewTableRowEventArgs e);
    public delegate void ASPxGridViewTableDataCellEventHandler(object sender, ASPxGridViewTableDataCellEventArgs e);
    public delegate void ASPxGridViewEditorCreateEventHandler(object sender, ASPxGridViewEditorCreateEventArgs e);
    public delegate void ASPxGridViewClientJSPropertiesEventHandler(object sender, ASPxGridViewClientJSPropertiesEventArgs e);
    public delegate void ASPxGridViewContextMenuEventHandler(object sender, ASPxGridViewContextMenuEventArgs e);
    public delegate void ASPxGridViewAutoFilterEventHandler(object sender, ASPxGridViewAutoFilterEventArgs e);
    public class ASPxGridViewClientJSPropertiesEventArgs : CustomJSPropertiesEventArgs {
        public ASPxGridViewClientJSPropertiesEventArgs(Dictionary<string, object> properties) : base(properties) { }
    }
    public class GridViewContextMenuItem : MenuItem {
        public int VisibleIndex { get; set; } = -1;
        public GridViewContextMenuItem() { }
        public GridViewContextMenuItem(string text, string name) : base(text, name) { }
        public new GridViewContextMenuItemCollection Items { get { return (GridViewContextMenuItemCollection)base.Items; } }
        protected override MenuItemCollection CreateItems() { return new GridViewContextMenuItemCollection(); }
    }
    public class GridViewContextMenuItemCollection : MenuItemCollection {
        public new GridViewContextMenuItem Add(string text, string name) { var item = new GridViewContextMenuItem(text, name); Add(item); return item; }
    }
    public class ASPxGridViewContextMenuEventArgs : EventArgs {
        public ASPxGridViewContextMenuEventArgs(GridViewContextMenuType menuType, ASPxMenu menu, int elementIndex) {
            MenuType = menuType; Menu = menu; ElementIndex = elementIndex;
        }
        public GridViewContextMenuType MenuType { get; private set; }
        public ASPxMenu Menu { get; private set; }
        public GridViewContextMenuItemCollection Items { get { return (GridViewContextMenuItemCollection)Menu.Items; } }
        public int ElementIndex { get; private set; }
    }
    public class GridViewDataItemTemplateContainer : TemplateContainerBase {
        public GridViewDataItemTemplateContainer(GridViewDataColumn column, int visibleIndex, object dataItem) : base(column) {
            Column = column; VisibleIndex = visibleIndex; DataItem = dataItem;
        }
        public GridViewDataColumn Column { get; private set; }
        public int VisibleIndex { get; private set; }
        public int ItemIndex { get { return VisibleIndex; } }
        public object DataItem { get; private set; }
        public ASPxGridView Grid { get { return Column.Grid; } }
        /// <summary>
        /// Gives the raw field value as text, with no display format or null text applied. In
        /// DevExpress, this is the cell's display text.
        /// </summary>
        public string Text { get { return Convert.ToString(Internal.DataItemType.GetValue(DataItem, Column.FieldName)); } }
    }

    public class MenuItem : CollectionItem {
        public object DataItem { get; set; }
        public string ToolTip { get; set; }
        public string Target { get; set; }
        public string GroupName { get; set; }
        public bool Checked { get; set; }
        public bool ClientEnabled { get; set; } = true;
        MenuItemCollection items;
        public MenuItem() { }
        public MenuItem(string text, string name) { Text = text; Name = name; }
        public string Text { get; set; }
        public string Name { get; set; }
        public string NavigateUrl { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public bool BeginGroup { get; set; }
        public ImageProperties Image { get; } = new ImageProperties();
        public MenuItemCollection Items { get { return items ?? (items = CreateItems()); } }
        protected virtual MenuItemCollection CreateItems() { return new MenuItemCollection(); }
    }
    public class MenuItemCollection : Collection<MenuItem> {
        public MenuItem Add(string text, string name) { var item = new MenuItem(text, name); Add(item); return item; }
        public MenuItem FindByName(string name) { return this.FirstOrDefault(i => i.Name == name); }
    }
    public class GridViewHeaderTemplateContainer {
    }
    public class ASPxMenu : ASPxDataWebControlBase {
        readonly MenuItemCollection items;
        public ASPxMenu() : this(new MenuItemCollection()) { }
        public ASPxMenu(MenuItemCollection items) { this.items = items; }
        public MenuItemCollection Items { get { return items; } }
    }

    /// <summary>A file the upload control received.</summary>
    public class UploadedFile {
        readonly byte[] bytes;
        public UploadedFile(string fileName, byte[] bytes, string contentType) { FileName = fileName; this.bytes = bytes ?? new byte[0]; ContentType = contentType; IsValid = true; }
        public string FileName { get; private set; }
        public string ContentType { get; private set; }
        public long ContentLength { get { return bytes.Length; } }
        public bool IsValid { get; set; }
        public byte[] FileBytes { get { return bytes; } }
        public Stream FileContent { get { return new MemoryStream(bytes, false); } }
        public void SaveAs(string fileName) { File.WriteAllBytes(fileName, bytes); }
    }
    /// <summary>What files the upload control takes: extensions and size.</summary>
    public class UploadControlValidationSettings {
        public string[] AllowedFileExtensions { get; set; } = new string[0];
        public long MaxFileSize { get; set; }
        public string NotAllowedFileExtensionErrorText { get; set; } = "This file extension isn't allowed";
        public string MaxFileSizeErrorText { get; set; } = "File size exceeds the maximum allowed size";
        public bool ShowErrors { get; set; } = true;
        /// <summary>Null when the file is accepted, else the reason it is not.</summary>
        public string Validate(UploadedFile file) {
            if(AllowedFileExtensions != null && AllowedFileExtensions.Length > 0 &&
                !AllowedFileExtensions.Any(ext => string.Equals(ext, Path.GetExtension(file.FileName), StringComparison.OrdinalIgnoreCase)))
                return NotAllowedFileExtensionErrorText;
            if(MaxFileSize > 0 && file.ContentLength > MaxFileSize) return MaxFileSizeErrorText;
            return null;
        }
    }
    public class FileUploadCompleteEventArgs : EventArgs {
        public FileUploadCompleteEventArgs(UploadedFile file) { UploadedFile = file; IsValid = file.IsValid; }
        public UploadedFile UploadedFile { get; private set; }
        public bool IsValid { get; set; }
        public string ErrorText { get; set; }
        public string CallbackData { get; set; }
    }
    public delegate void FileUploadCompleteEventHandler(object sender, FileUploadCompleteEventArgs e);

    public abstract class ASPxEdit : ASPxWebControl {
        public ValidationSettings ValidationSettings { get; } = new ValidationSettings();
        public object Value { get; set; }
        public bool ReadOnly { get; set; }
        public bool IsValid { get; set; } = true;
        public string ErrorText { get; set; }
    }
    public class ASPxTextBox : ASPxEdit {
        public string Text { get { return Value == null ? null : Value.ToString(); } set { Value = value; } }
    }

    public enum ClientLayoutMode { Loading, Saving }
    /// <summary>A grid's client layout (column order, widths, sorting, filter) being saved or restored.</summary>
    public class ASPxClientLayoutArgs : EventArgs {
        public ASPxClientLayoutArgs(ClientLayoutMode layoutMode, string layoutData) { LayoutMode = layoutMode; LayoutData = layoutData; }
        public ClientLayoutMode LayoutMode { get; private set; }
        public string LayoutData { get; set; }
    }
    public delegate void ASPxClientLayoutHandler(object sender, ASPxClientLayoutArgs e);

    public class RibbonTab : CollectionItem {
        public string Name { get; set; }
        public string Text { get; set; }
        public bool Visible { get; set; } = true;
    }
}

namespace DevExpress.Web.Rendering {
    public class GridViewTableDataCell : TableCell {
        public GridViewDataColumn DataColumn { get; set; }
    }
}

namespace DevExpress.Web.ASPxPivotGrid {
    using DevExpress.XtraPivotGrid;
    public class PivotCellDisplayTextEventArgs : EventArgs {
        public PivotCellDisplayTextEventArgs(object value, string displayText) { Value = value; DisplayText = displayText; }
        public object Value { get; private set; }
        public string DisplayText { get; set; }
    }
    public delegate void PivotCellDisplayTextEventHandler(object sender, PivotCellDisplayTextEventArgs e);
    public class PivotGridSortBySummaryInfo {
        public string FieldName { get; set; }
        public PivotSummaryType SummaryType { get; set; }
    }
    public class PivotGridImages {
        public ImageProperties FieldValueCollapsed { get; } = new ImageProperties();
        public ImageProperties FieldValueExpanded { get; } = new ImageProperties();
        public ImageProperties HeaderActiveFilter { get; } = new ImageProperties();
        public ImageProperties HeaderFilter { get; } = new ImageProperties();
        public ImageProperties HeaderSortDown { get; } = new ImageProperties();
        public ImageProperties HeaderSortUp { get; } = new ImageProperties();
        public ImageProperties SortByColumn { get; } = new ImageProperties();
    }
    public class PrefilterControlImages {
        public ImageProperties AddButton { get; } = new ImageProperties();
        public ImageProperties AddButtonHot { get; } = new ImageProperties();
        public ImageProperties RemoveButton { get; } = new ImageProperties();
        public ImageProperties RemoveButtonHot { get; } = new ImageProperties();
    }
    public class PivotGridField : PivotGridFieldBase {
        public DevExpress.Utils.FormatInfo CellFormat { get; } = new DevExpress.Utils.FormatInfo();
        public DevExpress.Utils.FormatInfo ValueFormat { get; } = new DevExpress.Utils.FormatInfo();
        public PivotGridSortBySummaryInfo SortBySummaryInfo { get; } = new PivotGridSortBySummaryInfo();
        public int GroupIndex { get; set; } = -1;
        public int InnerGroupIndex { get; set; } = -1;
        public PivotGridField() { }
        public PivotGridField(string fieldName, PivotArea area) { FieldName = fieldName; Area = area; }
        public AppearanceStyle HeaderStyle { get; } = new AppearanceStyle();
        public AppearanceStyle CellStyle { get; } = new AppearanceStyle();
        public AppearanceStyle ValueStyle { get; } = new AppearanceStyle();
        public bool ExpandedInFieldsGroup { get; set; } = true;
    }
    public class PivotGridFieldCollection : Collection<PivotGridField> {
        public PivotGridField Add(string fieldName, PivotArea area) { var f = new PivotGridField(fieldName, area); Add(f); return f; }
        public PivotGridField this[string name] { get { return this.FirstOrDefault(f => f.Name == name || f.FieldName == name); } }
    }
    public class PivotGridWebGroup : CollectionItem {
        public string Caption { get; set; }
        public List<PivotGridField> Fields { get; } = new List<PivotGridField>();
    }
    public class PivotGridWebGroupCollection : Collection<PivotGridWebGroup> {
        public PivotGridWebGroup Add(string caption) { var g = new PivotGridWebGroup { Caption = caption }; Add(g); return g; }
    }
    /// <summary>The pivot grid: its fields, laid out by area.</summary>
    public class ASPxPivotGrid : ASPxDataWebControlBase {
        public PivotGridFieldCollection Fields { get; } = new PivotGridFieldCollection();
        public PivotGridWebGroupCollection Groups { get; } = new PivotGridWebGroupCollection();
        public PivotGridImages Images { get; } = new PivotGridImages();
        public PrefilterControlImages ImagesPrefilterControl { get; } = new PrefilterControlImages();
        public bool Expanded { get; private set; } = true;
        /// <summary>
        /// CollapseAll and ExpandAll only switch the Expanded flag in this stub, and no field value
        /// changes. ASPxPivotGrid instead collapses or expands every row and column field value.
        /// </summary>
        public void CollapseAll() { Expanded = false; }
        public void ExpandAll() { Expanded = true; }
        /// <summary>The row (column) of these field values in the drill-down layout; no values give the grand total's index, unknown values -1.</summary>
        public int GetRowIndex(params object[] values) { return PivotDrillDown.GetIndex(Fields, DataSource, PivotArea.RowArea, values); }
        public int GetColumnIndex(params object[] values) { return PivotDrillDown.GetIndex(Fields, DataSource, PivotArea.ColumnArea, values); }
        public List<PivotGridField> GetFieldsByArea(PivotArea area) {
            return Fields.Where(f => f.Visible && f.Area == area).OrderBy(f => f.AreaIndex).ToList();
        }
        public PivotDrillDownDataSource CreateDrillDownDataSource(int columnIndex, int rowIndex) {
            return PivotDrillDown.Create(Fields, DataSource, columnIndex, rowIndex);
        }
    }
}
