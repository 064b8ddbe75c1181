/*
 * Tests the MVC vertical grid row. It covers its type and caption, how editor settings build up,
 * and what Assign copies. It also covers how column state applies, how a row finds its data type
 * through its grid, and how nested rows behave. TestRow exposes protected members, and Part
 * supplies the data model. Tests that need a grid add rows to it first, since a row's data type is
 * read through the grid it belongs to.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Web;
using DevExpress.Web.Mvc;
using Xunit;

namespace ValviVik.Tests.DevExpressWebMvc
{
    /// <summary>Opens the row's protected steps to the tests.</summary>
    public class TestRow : MVCxVerticalGridRow
    {
        public TestRow(string fieldName) : base(fieldName) { }
        public void Apply(GridBaseColumnState state) { AssignState(state); }
        /// <summary>
        /// Read anew on each access, so later changes to the grid show up in the result.
        /// </summary>
        public Type DataType { get { return GetDataType(); } }
        public string Header { get { return HeaderTemplateContent; } }
        public Action<VerticalGridDataItemTemplateContainer> DataItem { get { return DataItemTemplateContentMethod; } }
    }

    /// <summary>
    /// Quantity is declared object, so the list alone reports object for it, while Name reports
    /// string.
    /// </summary>
    public class Part { public object Quantity { get; set; } public string Name { get; set; } }

    public class MVCxVerticalGridRowTests
    {
        [Fact]
        public void RowTypeIsKeptOnTheColumnAdapter()
        {
            var row = new MVCxVerticalGridRow("Bin", "Bin", MVCxVerticalGridRowType.ComboBox);
            Assert.Equal(MVCxVerticalGridRowType.ComboBox, row.RowType);
            Assert.Equal("Bin", row.Caption);
            row.RowType = MVCxVerticalGridRowType.SpinEdit;
            Assert.Equal(MVCxVerticalGridRowType.SpinEdit, row.RowType);
        }

        [Fact]
        public void EditorSettingsBuildUpOnOneEditor()
        {
            var row = new MVCxVerticalGridRow("Crib");
            // The same editor object comes back on every call, so two ComboBox calls set TextField
            // and ValueField on one ComboBoxProperties.
            Assert.Same(row.EditorProperties(), row.EditorProperties());
            row.EditorProperties().ComboBox(p => p.TextField = "Name");
            row.EditorProperties().ComboBox(p => p.ValueField = "ID");
            var combo = Assert.IsType<ComboBoxProperties>(row.PropertiesEdit);
            Assert.Equal("Name", combo.TextField);
            Assert.Equal("ID", combo.ValueField);
        }

        [Fact]
        public void AssignCopiesTemplatesOnlyFromMvcRows()
        {
            Action<VerticalGridDataItemTemplateContainer> template = c => { };
            var source = new TestRow("Qty") { Caption = "Quantity" };
            source.SetDataItemTemplateContent(template);
            source.SetHeaderTemplateContent("<b>Qty</b>");

            var copy = new TestRow(null);
            // Assign from an MVC row copies field name, caption and both templates; the copy's
            // null field name is replaced.
            copy.Assign(source);
            Assert.Equal("Qty", copy.FieldName);
            Assert.Equal("Quantity", copy.Caption);
            Assert.Same(template, copy.DataItem);
            Assert.Equal("<b>Qty</b>", copy.Header);

            var plain = new TestRow("X");
            plain.SetHeaderTemplateContent("<i>kept</i>");
            // From a plain grid row only field name and caption are taken, and the header template
            // already set is kept.
            plain.Assign(new VerticalGridEditDataRow("Other", "Other caption"));
            Assert.Equal("Other", plain.FieldName);
            Assert.Equal("Other caption", plain.Caption);
            Assert.Equal("<i>kept</i>", plain.Header);
        }

        [Fact]
        public void SortAndSearchStateIsTakenOnlyWhenGiven()
        {
            var row = new TestRow("Qty") { SortOrder = ColumnSortOrder.Descending, SortIndex = 2 };
            // A null state leaves the sort order and index as they were.
            row.Apply(null);
            Assert.Equal(ColumnSortOrder.Descending, row.SortOrder);
            Assert.Equal(2, row.SortIndex);

            // A given state replaces sort order, sort index and the search-panel setting together.
            row.Apply(new GridBaseColumnState { SortOrder = ColumnSortOrder.Ascending, SortIndex = 0, AllowFilterBySearchPanel = DefaultBoolean.False });
            Assert.Equal(ColumnSortOrder.Ascending, row.SortOrder);
            Assert.Equal(0, row.SortIndex);
            Assert.Equal(DefaultBoolean.False, row.Settings.AllowFilterBySearchPanel);
        }

        [Fact]
        public void UntypedFieldTakesItsTypeFromTheCustomOperationModel()
        {
            var grid = new MVCxVerticalGrid { DataSource = new List<Part>() };
            var quantity = new TestRow("Quantity");
            var name = new TestRow("Name");
            grid.Rows.Add(quantity);
            grid.Rows.Add(name);
            Assert.Equal(typeof(object), quantity.DataType);
            Assert.Equal(typeof(string), name.DataType);

            // The model entry is ignored until EnableCustomOperations is set; then Quantity
            // becomes decimal and Name, which has no entry, stays string.
            grid.CustomOperationViewModel.Columns.Add(new GridBaseColumnState { FieldName = "Quantity", DataType = typeof(decimal) });
            Assert.Equal(typeof(object), quantity.DataType);
            grid.EnableCustomOperations = true;
            Assert.Equal(typeof(decimal), quantity.DataType);
            Assert.Equal(typeof(string), name.DataType);

            // Two entries for the same field make reading the type throw
            // InvalidOperationException.
            grid.CustomOperationViewModel.Columns.Add(new GridBaseColumnState { FieldName = "Quantity", DataType = typeof(int) });
            Assert.Throws<InvalidOperationException>(() => quantity.DataType);
        }

        [Fact]
        public void NestedRowsAreMvcRowsOfTheSameGrid()
        {
            var grid = new MVCxVerticalGrid { DataSource = new List<Part>(), EnableCustomOperations = true };
            grid.CustomOperationViewModel.Columns.Add(new GridBaseColumnState { FieldName = "Quantity", DataType = typeof(int) });
            var category = new MVCxVerticalGridRow("Stock");
            grid.Rows.Add(category);
            var child = new TestRow("Quantity");
            category.Rows.Add(child);
            // Adding by name under a category yields an MVC row, and a nested row reads its type
            // from the same grid's model, here int.
            Assert.IsType<MVCxVerticalGridRow>(category.Rows.Add("Name"));
            Assert.Equal(typeof(int), child.DataType);
        }

        [Fact]
        public void SearchPanelEditorNameIsTheEditorId()
        {
            var settings = new MVCxVerticalGridSearchPanelSettings { CustomEditorName = "txtSearch" };
            // CustomEditorName and CustomEditorID hold one value, whichever side sets it.
            Assert.Equal("txtSearch", ((ASPxVerticalGridSearchPanelSettings)settings).CustomEditorID);
            ((ASPxVerticalGridSearchPanelSettings)settings).CustomEditorID = "other";
            Assert.Equal("other", settings.CustomEditorName);
        }
    }
}
