// Stand-in for DevExpress.Web.Mvc's extension settings: each holds what the product's code sets
// on it (names, callbacks, client events, columns, fields, editor properties).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web.UI.WebControls;
using DevExpress.Utils;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.XtraPivotGrid;

namespace DevExpress.Web.Mvc {
    public abstract class SettingsBase {
        public string Name { get; set; }
        public Unit Width { get; set; }
        public Unit Height { get; set; }
        public bool ClientVisible { get; set; } = true;
        public bool EncodeHtml { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public AppearanceStyle ControlStyle { get; } = new AppearanceStyle();
        public System.Web.UI.AttributeCollection Attributes { get; } = new System.Web.UI.AttributeCollection(new System.Web.UI.StateBag());
        public EventHandler PreRender { get; set; }
        public EventHandler Init { get; set; }
    }
    public abstract class CallbackSettingsBase : SettingsBase {
        public object CallbackRouteValues { get; set; }
        public EventHandler BeforeGetCallbackResult { get; set; }
        public EventHandler AfterPerformCallback { get; set; }
        public CustomJSPropertiesEventHandler CustomJSProperties { get; set; }
    }
    public abstract class EditorSettings : SettingsBase {
        public bool ReadOnly { get; set; }
        public bool ClientEnabled { get; set; } = true;
        public bool ShowModelErrors { get; set; }
        public object Text { get; set; }
        public EditPropertiesBase Properties { get { return PropertiesBase; } }
        protected abstract EditPropertiesBase PropertiesBase { get; }
    }
    public abstract class EditorSettings<T> : EditorSettings where T : EditPropertiesBase, new() {
        readonly T properties = new T();
        public new T Properties { get { return properties; } }
        protected override EditPropertiesBase PropertiesBase { get { return properties; } }
    }
    public class TextBoxSettings : EditorSettings<TextBoxProperties> { }
    public class ButtonEditSettings : EditorSettings<ButtonEditProperties> { }
    public class ComboBoxSettings : EditorSettings<ComboBoxProperties> { }
    public class DateEditSettings : EditorSettings<DateEditProperties> { }
    public class DropDownEditSettings : EditorSettings<DropDownEditProperties> { }
    public class MemoSettings : EditorSettings<MemoProperties> { }
    public class SpinEditSettings : EditorSettings<SpinEditProperties> { }
    public class TimeEditSettings : EditorSettings<TimeEditProperties> { }
    public class CheckBoxSettings : EditorSettings<CheckBoxProperties> { }
    public class CheckBoxListSettings : EditorSettings<CheckBoxListProperties> { }
    public class RadioButtonSettings : EditorSettings<RadioButtonProperties> { }
    public class RadioButtonListSettings : EditorSettings<RadioButtonListProperties> { }
    public class ButtonSettings : SettingsBase {
        public bool ClientEnabled { get; set; } = true;
        public string Text { get; set; }
        public bool UseSubmitBehavior { get; set; }
        public EditClientSideEvents ClientSideEvents { get; } = new EditClientSideEvents();
    }

    public class CallbackPanelSettings : CallbackSettingsBase {
        /// <summary>
        /// Here and in the popup, splitter, page control, pivot grid and tree list settings,
        /// ClientSideEvents is the grid's client-side events class. DevExpress gives each of these
        /// controls its own client-side events class instead.
        /// </summary>
        public GridViewClientSideEvents ClientSideEvents { get; } = new GridViewClientSideEvents();
        public bool ShowLoadingPanel { get; set; } = true;
    }
    public class PopupControlSettings : CallbackSettingsBase {
        public string HeaderText { get; set; }
        public bool Modal { get; set; }
        public bool AllowDragging { get; set; }
        public bool ShowHeader { get; set; } = true;
        public PopupVerticalAlign PopupVerticalAlign { get; set; }
        public PopupHorizontalAlign PopupHorizontalAlign { get; set; }
        public CloseAction CloseAction { get; set; }
        public GridViewClientSideEvents ClientSideEvents { get; } = new GridViewClientSideEvents();
    }
    public class SplitterSettings : SettingsBase {
        public System.Web.UI.WebControls.Unit SeparatorSize { get; set; }
        public GridViewClientSideEvents ClientSideEvents { get; } = new GridViewClientSideEvents();
    }
    public class MVCxTabPage : CollectionItem {
        public int Index { get { var c = Owner as MVCxTabPageCollection; return c != null ? c.IndexOf(this) : -1; } }
        public string Name { get; set; }
        public string Text { get; set; }
        public bool Visible { get; set; } = true;
        public bool ClientEnabled { get; set; } = true;
        public Action<object> ContentMethod { get; private set; }
        public void SetContent(Action content) { ContentMethod = o => content(); }
    }
    public class MVCxTabPageCollection : Collection<MVCxTabPage> {
        protected override void InsertItem(int index, MVCxTabPage item) { item.Owner = this; base.InsertItem(index, item); }
        public MVCxTabPage Add(string text, string name) { var page = new MVCxTabPage { Text = text, Name = name }; Add(page); return page; }
        public MVCxTabPage Add(string text) { return Add(text, text); }
        public MVCxTabPage FindByName(string name) { return this.FirstOrDefault(p => p.Name == name); }
    }
    public class PageControlSettings : CallbackSettingsBase {
        public MVCxTabPageCollection TabPages { get; } = new MVCxTabPageCollection();
        public TabAlign TabAlign { get; set; }
        public int ActiveTabIndex { get; set; }
        public bool EnableTabScrolling { get; set; }
        public bool SaveStateToCookies { get; set; }
        public GridViewClientSideEvents ClientSideEvents { get; } = new GridViewClientSideEvents();
    }

    public class GridViewBehaviorSettings {
        public ColumnResizeMode ColumnResizeMode { get; set; }
        public bool AllowFocusedRow { get; set; }
        public int AutoFilterRowInputDelay { get; set; } = 1200;
        public bool ConfirmDelete { get; set; }
        public bool EnableCustomizationWindow { get; set; }
        public bool AllowSelectByRowClick { get; set; }
    }
    public class GridViewSettingsOptions {
        public bool ShowGroupPanel { get; set; }
        public bool ShowFilterRow { get; set; }
        public bool ShowFooter { get; set; }
        public ScrollBarMode VerticalScrollBarMode { get; set; }
        public GridViewVerticalScrollBarStyle VerticalScrollBarStyle { get; set; }
        public ScrollBarMode HorizontalScrollBarMode { get; set; }
    }
    public class GridViewPagerSettings {
        public GridViewPagerMode Mode { get; set; }
        public int PageSize { get; set; } = 10;
    }
    public class GridViewEditingSettings {
        public GridViewEditingMode Mode { get; set; }
        public object AddNewRowRouteValues { get; set; }
        public object UpdateRowRouteValues { get; set; }
        public object DeleteRowRouteValues { get; set; }
        public object BatchUpdateRouteValues { get; set; }
    }
    public class GridViewCookiesSettings {
        public bool Enabled { get; set; }
        public bool StoreControlWidth { get; set; } = true;
        public bool StorePaging { get; set; } = true;
        public bool StoreFiltering { get; set; } = true;
        public bool StoreSearchPanelFiltering { get; set; } = true;
    }
    public class GridViewContextMenuSettings {
        public bool Enabled { get; set; }
        public DefaultBoolean EnableRowMenu { get; set; }
        public DefaultBoolean EnableColumnMenu { get; set; }
        public DefaultBoolean EnableFooterMenu { get; set; }
        public DefaultBoolean EnableGroupPanelMenu { get; set; }
    }
    public class GridViewTextSettings {
        public string GroupPanel { get; set; }
        public string EmptyDataRow { get; set; }
    }
    public class GridViewSearchPanelSettings {
        public bool Visible { get; set; }
    }

    public class MVCxGridViewColumn : GridViewDataColumn {
        public MVCxGridViewColumn() { }
        public MVCxGridViewColumn(string fieldName) : base(fieldName) { }
        public MVCxGridViewColumn(string fieldName, string caption) : base(fieldName, caption) { }
        public MVCxGridViewColumn(string fieldName, MVCxGridViewColumnType columnType) : base(fieldName) { ColumnType = columnType; }
        public MVCxGridViewColumn(string fieldName, string caption, MVCxGridViewColumnType columnType) : base(fieldName, caption) { ColumnType = columnType; }
        MVCxGridViewColumnType columnType;
        /// <summary>Setting the type gives the column that type's editor properties.</summary>
        public MVCxGridViewColumnType ColumnType {
            get { return columnType; }
            set { columnType = value; PropertiesEdit = NewProperties(value); }
        }
        static EditPropertiesBase NewProperties(MVCxGridViewColumnType type) {
            switch(type) {
                case MVCxGridViewColumnType.ButtonEdit: return new ButtonEditProperties();
                case MVCxGridViewColumnType.CheckBox: return new CheckBoxProperties();
                case MVCxGridViewColumnType.ComboBox: return new ComboBoxProperties();
                case MVCxGridViewColumnType.DateEdit: return new DateEditProperties();
                case MVCxGridViewColumnType.DropDownEdit: return new DropDownEditProperties();
                case MVCxGridViewColumnType.HyperLink: return new HyperLinkProperties();
                case MVCxGridViewColumnType.Memo: return new MemoProperties();
                case MVCxGridViewColumnType.SpinEdit: return new SpinEditProperties();
                case MVCxGridViewColumnType.TextBox: return new TextBoxProperties();
                case MVCxGridViewColumnType.TimeEdit: return new TimeEditProperties();
                // Default, BinaryImage, ColorEdit, Image, ProgressBar and TokenBox all fall
                // through to here, so PropertiesEdit becomes null. DevExpress instead gives the
                // image, color, progress bar and token box types their own editor properties.
                default: return null;
            }
        }
        internal Action<GridViewDataItemTemplateContainer> DataItemTemplateContentMethod { get; private set; }
        public void SetDataItemTemplateContent(Action<GridViewDataItemTemplateContainer> contentMethod) { DataItemTemplateContentMethod = contentMethod; }
        public override void Assign(CollectionItem source) {
            base.Assign(source);
            var column = source as MVCxGridViewColumn;
            if(column != null) { columnType = column.ColumnType; DataItemTemplateContentMethod = column.DataItemTemplateContentMethod; }
        }
    }
    public enum MVCxGridViewColumnType { Default, BinaryImage, ButtonEdit, CheckBox, ColorEdit, ComboBox, DateEdit, DropDownEdit, HyperLink, Image, Memo, ProgressBar, SpinEdit, TextBox, TimeEdit, TokenBox }

    public class MVCxGridViewColumnCollection : GridViewColumnCollection {
        public MVCxGridViewColumnCollection() : base(null) { }
        public MVCxGridViewColumn Add(string fieldName) { var c = new MVCxGridViewColumn(fieldName); Add(c); return c; }
        public MVCxGridViewColumn Add(string fieldName, string caption) { var c = new MVCxGridViewColumn(fieldName, caption); Add(c); return c; }
        public MVCxGridViewColumn Add(string fieldName, MVCxGridViewColumnType columnType) { var c = new MVCxGridViewColumn(fieldName, columnType); Add(c); return c; }
        public MVCxGridViewColumn Add(Action<MVCxGridViewColumn> method) { var c = new MVCxGridViewColumn(); Add(c); method(c); return c; }
        public void Assign(IEnumerable<GridViewColumn> source) {
            Clear();
            foreach(GridViewColumn column in source) {
                var copy = (GridViewColumn)Activator.CreateInstance(column.GetType());
                copy.Assign(column);
                Add(copy);
            }
        }
    }

    /// <summary>The grid extension's settings.</summary>
    public class GridViewSettings : CallbackSettingsBase {
        public GridViewSettingsOptions Settings { get; } = new GridViewSettingsOptions();
        public GridViewStyles Styles { get; } = new GridViewStyles();
        public GridViewTextSettings SettingsText { get; } = new GridViewTextSettings();
        public GridViewImages Images { get; } = new GridViewImages();
        public GridViewPagerSettings SettingsPager { get; } = new GridViewPagerSettings();
        public GridViewBehaviorSettings SettingsBehavior { get; } = new GridViewBehaviorSettings();
        public GridViewCookiesSettings SettingsCookies { get; } = new GridViewCookiesSettings();
        public GridViewEditingSettings SettingsEditing { get; } = new GridViewEditingSettings();
        public GridViewContextMenuSettings SettingsContextMenu { get; } = new GridViewContextMenuSettings();
        public GridViewSearchPanelSettings SettingsSearchPanel { get; } = new GridViewSearchPanelSettings();
        public GridViewClientSideEvents ClientSideEvents { get; } = new GridViewClientSideEvents();
        public GridViewCommandColumn CommandColumn { get; } = new GridViewCommandColumn();
        public MVCxGridViewColumnCollection Columns { get; } = new MVCxGridViewColumnCollection();
        public string KeyFieldName { get; set; }
        public ASPxClientLayoutHandler ClientLayout { get; set; }
        public ASPxGridViewTableDataCellEventHandler HtmlDataCellPrepared { get; set; }
        public ASPxGridViewTableRowEventHandler HtmlRowPrepared { get; set; }
        public ASPxGridViewEditorCreateEventHandler AutoFilterCellEditorCreate { get; set; }
        public new ASPxGridViewClientJSPropertiesEventHandler CustomJSProperties { get; set; }
        public ASPxGridViewContextMenuEventHandler FillContextMenuItems { get; set; }
    }

    public class MVCxGridView : ASPxGridView {
        public event ASPxGridViewAutoFilterEventHandler ProcessColumnAutoFilter;
        protected internal void RaiseProcessColumnAutoFilter(ASPxGridViewAutoFilterEventArgs e) {
            var handler = ProcessColumnAutoFilter;
            if(handler != null) handler(this, e);
        }
    }

    /// <summary>Rows the batch editor sends back: inserted and updated items, deleted keys.</summary>
    public class MVCxGridViewBatchUpdateValues<T, S> {
        /// <summary>The model state of the action, set by the binder; item errors are added to it too.</summary>
        System.Web.Mvc.ModelStateDictionary modelState;
        public List<T> Insert { get; } = new List<T>();
        public List<T> Update { get; } = new List<T>();
        public List<S> DeleteKeys { get; } = new List<S>();
        public Dictionary<T, string> ErrorMessages { get; } = new Dictionary<T, string>();
        public void SetErrorText(T item, string message) {
            ErrorMessages[item] = message;
            if(modelState != null) modelState.AddModelError(string.Empty, message);
        }
    }

    public class PivotGridOptionsView {
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ShowDataHeaders { get; set; } = true;
        public bool ShowFilterHeaders { get; set; } = true;
        public bool ShowRowHeaders { get; set; } = true;
        public ScrollBarMode HorizontalScrollBarMode { get; set; }
        public ScrollBarMode VerticalScrollBarMode { get; set; }
    }
    public class PagerButton {
        public ImageProperties Image { get; } = new ImageProperties();
        public bool Visible { get; set; } = true;
    }
    public class PivotGridOptionsPager {
        public PagerButton FirstPageButton { get; } = new PagerButton();
        public PagerButton LastPageButton { get; } = new PagerButton();
        public PagerButton NextPageButton { get; } = new PagerButton();
        public PagerButton PrevPageButton { get; } = new PagerButton();
        public int RowsPerPage { get; set; }
    }
    public class PivotGridOptionsCustomization {
        public bool AllowFilter { get; set; } = true;
        public bool AllowDrag { get; set; } = true;
    }
    public class PivotGridStyles {
        public AppearanceStyle CellStyle { get; } = new AppearanceStyle();
        public AppearanceStyle HeaderStyle { get; } = new AppearanceStyle();
    }
    public class MVCxPivotGridField : PivotGridField { }
    public class MVCxPivotGridFieldCollection : Collection<PivotGridField> {
        public MVCxPivotGridField Add(Action<MVCxPivotGridField> method) { var f = new MVCxPivotGridField(); Add(f); method(f); return f; }
        public MVCxPivotGridField Add(string fieldName, PivotArea area) { var f = new MVCxPivotGridField { FieldName = fieldName, Area = area }; Add(f); return f; }
    }

    /// <summary>The pivot grid extension's settings; CreateDrillDownDataSource finds the records of one cell.</summary>
    public class PivotGridSettings : CallbackSettingsBase {
        public MVCxPivotGridFieldCollection Fields { get; } = new MVCxPivotGridFieldCollection();
        public PivotGridWebGroupCollection Groups { get; } = new PivotGridWebGroupCollection();
        public PivotGridOptionsView OptionsView { get; } = new PivotGridOptionsView();
        public PivotGridOptionsPager OptionsPager { get; } = new PivotGridOptionsPager();
        public PivotGridOptionsCustomization OptionsCustomization { get; } = new PivotGridOptionsCustomization();
        public PivotGridStyles Styles { get; } = new PivotGridStyles();
        public GridViewClientSideEvents ClientSideEvents { get; } = new GridViewClientSideEvents();
        public CustomJSPropertiesEventHandler CustomJsProperties { get; set; }
        public PivotCellDisplayTextEventHandler CustomCellDisplayText { get; set; }
        public PivotDrillDownDataSource CreateDrillDownDataSource(object dataObject, int columnIndex, int rowIndex) {
            // PivotDrillDown matches records only on the visible row- and column-area fields'
            // values and their sort orders. Groups, filter-area fields and any field filter play
            // no part. DevExpress draws a cell's records from the pivot's filtered data.
            return PivotDrillDown.Create(Fields, dataObject, columnIndex, rowIndex);
        }
    }
    public class MVCxPivotGrid : DevExpress.Web.ASPxPivotGrid.ASPxPivotGrid { }

    public class TreeListSettings : CallbackSettingsBase {
        public string KeyFieldName { get; set; }
        public string ParentFieldName { get; set; }
        public MVCxGridViewColumnCollection Columns { get; } = new MVCxGridViewColumnCollection();
        public GridViewClientSideEvents ClientSideEvents { get; } = new GridViewClientSideEvents();
    }
    public class SpreadsheetSettings : CallbackSettingsBase { }
    public class MVCxSpreadsheet : ASPxWebControl {
        public List<RibbonTab> RibbonTabs { get; } = new List<RibbonTab>();
        /// <summary>Puts the standard ribbon tabs (File, Home, Insert, Page Layout, Formulas, Data, Review, View) in place.</summary>
        public void CreateDefaultRibbonTabs(bool clearExistingTabs) {
            if(clearExistingTabs) RibbonTabs.Clear();
            // Each tab gets its name as its Text, so the page layout tab reads "PageLayout", and
            // only Name and Text are set. DevExpress's default tabs carry captions with spaces and
            // are filled with their command groups.
            foreach(string name in new[] { "File", "Home", "Insert", "PageLayout", "Formulas", "Data", "Review", "View" })
                RibbonTabs.Add(new RibbonTab { Name = name, Text = name });
        }
    }
}
