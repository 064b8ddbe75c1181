// Stand-in for DevExpress.Web's ASPxVerticalGrid rows: a row tree with field, caption, sort
// state and editor properties; the grid resolves a row's data type from its bound items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Web.Internal;

namespace DevExpress.Web {
    public abstract class CollectionItem {
        protected internal object Owner { get; internal set; }
        public virtual void Assign(CollectionItem source) { }
    }

    /// <summary>A column or row bound to a field of the data items.</summary>
    public interface IWebGridDataColumn {
        string FieldName { get; }
    }

    public class GridBaseColumnState {
        public string FieldName { get; set; }
        public Type DataType { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
        public int SortIndex { get; set; } = -1;
        public DefaultBoolean AllowFilterBySearchPanel { get; set; }
    }

    /// <summary>
    /// This stub builds no rows or records when it renders, because it overrides no part of the
    /// control hierarchy. The real ASPxVerticalGrid draws one row per field and one column per
    /// record.
    /// </summary>
    public class ASPxVerticalGrid : ASPxDataWebControlBase {
        VerticalGridRowCollection rows;
        public ASPxVerticalGrid() { SettingsSearchPanel = new ASPxVerticalGridSearchPanelSettings(this); }
        public VerticalGridRowCollection Rows { get { return rows ?? (rows = CreateRowCollection()); } }
        protected virtual VerticalGridRowCollection CreateRowCollection() { return new VerticalGridRowCollection(this); }
        public ASPxVerticalGridSearchPanelSettings SettingsSearchPanel { get; protected set; }
        /// <summary>The type of a field of the bound items, or null when nothing is bound or the field is unknown.</summary>
        protected internal Type GetFieldType(string fieldName) {
            return DataItemType.GetFieldType(DataSource, fieldName);
        }
    }

    public class ASPxVerticalGridSearchPanelSettings {
        public ASPxVerticalGridSearchPanelSettings(ASPxVerticalGrid grid) { Grid = grid; }
        protected internal ASPxVerticalGrid Grid { get; private set; }
        public bool Visible { get; set; }
        public string CustomEditorID { get; set; }
    }

    public class VerticalGridRowCollection : Collection<VerticalGridRow> {
        public VerticalGridRowCollection(object owner) { Owner = owner; }
        public object Owner { get; private set; }
        protected override void InsertItem(int index, VerticalGridRow item) {
            item.Owner = this;
            base.InsertItem(index, item);
        }
        protected override void SetItem(int index, VerticalGridRow item) {
            item.Owner = this;
            base.SetItem(index, item);
        }
        /// <summary>The grid at the top of the row tree, or null while the rows are not in a grid.</summary>
        internal ASPxVerticalGrid Grid {
            get {
                var grid = Owner as ASPxVerticalGrid;
                if(grid != null) return grid;
                var row = Owner as VerticalGridRow;
                return row != null ? row.Grid : null;
            }
        }
    }

    public abstract class VerticalGridRow : CollectionItem {
        VerticalGridRowCollection rows;
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public VerticalGridRowCollection Rows { get { return rows ?? (rows = CreateRowCollection()); } }
        protected virtual VerticalGridRowCollection CreateRowCollection() { return new VerticalGridRowCollection(this); }
        protected internal ASPxVerticalGrid Grid {
            get { var collection = Owner as VerticalGridRowCollection; return collection != null ? collection.Grid : null; }
        }
        public override void Assign(CollectionItem source) {
            base.Assign(source);
            var row = source as VerticalGridRow;
            if(row != null) {
                Caption = row.Caption;
                Visible = row.Visible;
            }
        }
    }

    public class VerticalGridDataRowSettings {
        public DefaultBoolean AllowFilterBySearchPanel { get; set; }
        public DefaultBoolean AllowSort { get; set; }
    }

    public class VerticalGridDataRow : VerticalGridRow, IWebGridDataColumn {
        GridDataColumnAdapter columnAdapter;
        public VerticalGridDataRow() { Settings = new VerticalGridDataRowSettings(); SortIndex = -1; }
        public VerticalGridDataRow(string fieldName) : this() { FieldName = fieldName; }
        public VerticalGridDataRow(string fieldName, string caption) : this(fieldName) { Caption = caption; }
        public string FieldName { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
        public int SortIndex { get; set; }
        public VerticalGridDataRowSettings Settings { get; private set; }
        protected GridDataColumnAdapter ColumnAdapter { get { return columnAdapter ?? (columnAdapter = CreateColumnAdapter()); } }
        protected virtual GridDataColumnAdapter CreateColumnAdapter() { return new GridDataColumnAdapter(this); }
        public EditPropertiesBase PropertiesEdit {
            get { return ColumnAdapter.PropertiesEdit; }
            set { ColumnAdapter.PropertiesEdit = value; }
        }
        /// <summary>The field's type in the grid's bound items; object while that is unknown.</summary>
        protected internal virtual Type GetDataType() {
            ASPxVerticalGrid grid = Grid;
            return (grid != null ? grid.GetFieldType(FieldName) : null) ?? typeof(object);
        }
        public override void Assign(CollectionItem source) {
            base.Assign(source);
            var row = source as VerticalGridDataRow;
            if(row != null) {
                FieldName = row.FieldName;
                SortOrder = row.SortOrder;
                SortIndex = row.SortIndex;
                Settings.AllowFilterBySearchPanel = row.Settings.AllowFilterBySearchPanel;
                Settings.AllowSort = row.Settings.AllowSort;
                ColumnAdapter.ColumnType = row.ColumnAdapter.ColumnType;
                ColumnAdapter.PropertiesEdit = row.ColumnAdapter.PropertiesEdit;
            }
        }
    }

    public class VerticalGridEditDataRow : VerticalGridDataRow {
        public VerticalGridEditDataRow() { }
        public VerticalGridEditDataRow(string fieldName) : base(fieldName) { }
        public VerticalGridEditDataRow(string fieldName, string caption) : base(fieldName, caption) { }
    }

    public class VerticalGridExportStyles {
        public VerticalGridExportStyles(object owner) { Owner = owner; }
        public object Owner { get; private set; }
    }

    public class VerticalGridHeaderTemplateContainer : TemplateContainerBase {
        public VerticalGridHeaderTemplateContainer(VerticalGridRow row) : base(row) { }
    }
    public class VerticalGridDataItemTemplateContainer : TemplateContainerBase {
        public VerticalGridDataItemTemplateContainer(VerticalGridRow row, object dataItem) : base(row) { DataItem = dataItem; }
        public object DataItem { get; private set; }
    }
    public class VerticalGridBatchEditItemTemplateContainer : TemplateContainerBase {
        public VerticalGridBatchEditItemTemplateContainer(VerticalGridRow row) : base(row) { }
    }
    public abstract class TemplateContainerBase : System.Web.UI.Control, System.Web.UI.INamingContainer {
        protected TemplateContainerBase(object owner) { OwnerItem = owner; }
        public object OwnerItem { get; private set; }
    }
}

namespace DevExpress.Web.Internal {
    /// <summary>What a data column or row holds about its editor: the editor kind and its properties.</summary>
    public class GridDataColumnAdapter {
        public GridDataColumnAdapter(IWebGridDataColumn column) { Column = column; }
        public IWebGridDataColumn Column { get; private set; }
        public int ColumnType { get; set; }
        public EditPropertiesBase PropertiesEdit { get; set; }
    }

    /// <summary>Sets a column's editor properties to one editor kind and lets the caller configure them.</summary>
    public class GridColumnEditorPropertiesFactory {
        readonly GridDataColumnAdapter adapter;
        public GridColumnEditorPropertiesFactory(GridDataColumnAdapter adapter) { this.adapter = adapter; }
        T Set<T>(Action<T> method) where T : EditPropertiesBase, new() {
            var properties = adapter.PropertiesEdit as T ?? new T();
            adapter.PropertiesEdit = properties;
            if(method != null) method(properties);
            return properties;
        }
        public void TextBox(Action<TextBoxProperties> method) { Set(method); }
        public void ComboBox(Action<ComboBoxProperties> method) { Set(method); }
        public void SpinEdit(Action<SpinEditProperties> method) { Set(method); }
        public void DateEdit(Action<DateEditProperties> method) { Set(method); }
        public void CheckBox(Action<CheckBoxProperties> method) { Set(method); }
        public void Memo(Action<MemoProperties> method) { Set(method); }
        public void HyperLink(Action<HyperLinkProperties> method) { Set(method); }
    }

    /// <summary>Field types of bound data items, read through their property descriptors.</summary>
    public static class DataItemType {
        public static Type GetFieldType(object dataSource, string fieldName) {
            if(dataSource == null || string.IsNullOrEmpty(fieldName)) return null;
            PropertyDescriptor descriptor = GetProperties(dataSource).Find(fieldName, false);
            return descriptor != null ? descriptor.PropertyType : null;
        }
        /// <summary>A field's value in one data item (a DataRow's column, a dictionary's key or a property).</summary>
        public static object GetValue(object item, string fieldName) {
            if(item == null || string.IsNullOrEmpty(fieldName)) return null;
            var row = item as System.Data.DataRow;
            if(row != null) return row.Table.Columns.Contains(fieldName) ? row[fieldName] : null;
            var dict = item as IDictionary;
            if(dict != null) return dict[fieldName];
            PropertyDescriptor p = TypeDescriptor.GetProperties(item).Find(fieldName, false);
            return p != null ? p.GetValue(item) : null;
        }
        public static PropertyDescriptorCollection GetProperties(object dataSource) {
            var typed = dataSource as ITypedList;
            if(typed != null) return typed.GetItemProperties(null);
            var listSource = dataSource as IListSource;
            if(listSource != null) return GetProperties(listSource.GetList());
            Type itemType = dataSource.GetType().GetInterfaces().Concat(new[] { dataSource.GetType() })
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                .Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
            if(itemType != null && itemType != typeof(object)) return TypeDescriptor.GetProperties(itemType);
            var list = dataSource as IEnumerable;
            if(list != null) {
                foreach(object item in list)
                    if(item != null) return TypeDescriptor.GetProperties(item);
                return PropertyDescriptorCollection.Empty;
            }
            return TypeDescriptor.GetProperties(dataSource);
        }
    }
}
