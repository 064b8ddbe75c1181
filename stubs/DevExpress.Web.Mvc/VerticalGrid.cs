// Stand-in for DevExpress.Web.Mvc's vertical grid (the rest of the assembly that 010 holds three
// classes of): the MVC grid, its row collection, row types, the MVC column adapter and the batch-edit value provider.
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using DevExpress.Web.Mvc.Internal;

namespace DevExpress.Web.Mvc {
    public enum MVCxVerticalGridRowType {
        Default, BinaryImage, ButtonEdit, CheckBox, ColorEdit, ComboBox, DateEdit, DropDownEdit,
        HyperLink, Image, Memo, ProgressBar, SpinEdit, TextBox, TimeEdit, TokenBox
    }

    /// <summary>Column states a custom-operation callback reports (field, data type, sort).</summary>
    public class GridBaseViewModel {
        public List<GridBaseColumnState> Columns { get; } = new List<GridBaseColumnState>();
    }

    public class MVCxVerticalGrid : ASPxVerticalGrid {
        public MVCxVerticalGrid() {
            SettingsSearchPanel = new MVCxVerticalGridSearchPanelSettings(this);
            CustomOperationViewModel = new GridBaseViewModel();
        }
        public new MVCxVerticalGridRowCollection Rows { get { return (MVCxVerticalGridRowCollection)base.Rows; } }
        protected override VerticalGridRowCollection CreateRowCollection() { return new MVCxVerticalGridRowCollection(this); }
        public bool EnableCustomOperations { get; set; }
        public GridBaseViewModel CustomOperationViewModel { get; set; }
    }

    public class MVCxVerticalGridRowCollection : VerticalGridRowCollection {
        public MVCxVerticalGridRowCollection(object owner) : base(owner) { }
        public MVCxVerticalGridRow Add(string fieldName) {
            var row = new MVCxVerticalGridRow(fieldName);
            Add(row);
            return row;
        }
        public MVCxVerticalGridRow Add(Action<MVCxVerticalGridRow> method) {
            var row = new MVCxVerticalGridRow();
            Add(row);
            if(method != null) method(row);
            return row;
        }
    }
}

namespace DevExpress.Web.Mvc.Internal {
    /// <summary>Values of a grid's batch edit. The stand-in grid posts them as plain form fields, so the request's own values are used.</summary>
    public static class MVCxGridBatchEditHelperAdapter {
        public static IValueProvider CreateValueProvider(ModelBindingContext bindingContext) { return bindingContext.ValueProvider; }
    }
    /// <summary>The column adapter of MVC rows and columns: also keeps the model metadata of the bound field.</summary>
    public class MVCxGridDataColumnAdapter : DevExpress.Web.Internal.GridDataColumnAdapter {
        public MVCxGridDataColumnAdapter(IWebGridDataColumn column) : base(column) { }
        public ModelMetadata Metadata { get; set; }
    }
}
