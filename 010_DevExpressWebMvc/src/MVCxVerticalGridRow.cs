/*
 * Defines an MVC vertical grid data row whose row type, metadata and editor properties are kept on
 * the MVC adapter returned by CreateColumnAdapter. Each template slot (header, header caption,
 * data item, edit item) takes either a string or a callback; the Set methods store them, and
 * Assign copies all eight before the base copy. When the base reports object as the data type, the
 * grid's custom-operation view model can supply a better one.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Web.Internal;
using DevExpress.Web.Mvc.Internal;

namespace DevExpress.Web.Mvc {
	public class MVCxVerticalGridRow : VerticalGridEditDataRow {
		GridColumnEditorPropertiesFactory editorProperties;
		public MVCxVerticalGridRow()
			: base() {
		}
		public MVCxVerticalGridRow(string fieldName)
			: base(fieldName) {
		}
		/// <summary>
		/// Chains to the field-name constructor so base setup finishes before RowType is written to
		/// the adapter.
		/// </summary>
		public MVCxVerticalGridRow(string fieldName, MVCxVerticalGridRowType rowType)
			: this(fieldName) {
			RowType = rowType;
		}
		public MVCxVerticalGridRow(string fieldName, string caption)
			: base(fieldName, caption) {
		}
		public MVCxVerticalGridRow(string fieldName, string caption, MVCxVerticalGridRowType rowType)
			: this(fieldName, caption) {
			RowType = rowType;
		}
		/// <summary>
		/// Typed view of the base Rows; the cast holds because CreateRowCollection supplies an
		/// MVCxVerticalGridRowCollection.
		/// </summary>
		public new MVCxVerticalGridRowCollection Rows { get { return (MVCxVerticalGridRowCollection)base.Rows; } }
		[
		EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false)
		]
		string FilterExpression { get; set; }
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		bool ShowInFilterControl { get; set; }
		/// <summary>
		/// Typed as the MVC grid so GetDataType can reach the custom-operation settings.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		MVCxVerticalGrid Grid { get { return (MVCxVerticalGrid)base.Grid; } }
		/// <summary>
		/// Builds a row from MVC model metadata, storing it on the adapter instead of taking a
		/// field name.
		/// </summary>
		protected internal MVCxVerticalGridRow(System.Web.Mvc.ModelMetadata metadata) {
			ColumnAdapter.Metadata = metadata;
		}
		/// <summary>
		/// Kept on the adapter as an int and cast back, so the enum's numeric values are what the
		/// adapter stores.
		/// </summary>
		public MVCxVerticalGridRowType RowType {
			get { return (MVCxVerticalGridRowType)ColumnAdapter.ColumnType; }
			set { ColumnAdapter.ColumnType = (int)value; }
		}
		/// <summary>
		/// Lazily creates one factory bound to the adapter and returns that same instance
		/// afterwards, so settings made through repeated calls accumulate.
		/// </summary>
		public GridColumnEditorPropertiesFactory EditorProperties() {
			if(editorProperties == null) {
				editorProperties = new GridColumnEditorPropertiesFactory(ColumnAdapter);
			}
			return editorProperties;
		}
		protected internal string HeaderTemplateContent { get; set; }
		protected internal Action<VerticalGridHeaderTemplateContainer> HeaderTemplateContentMethod { get; set; }
		protected internal string HeaderCaptionTemplateContent { get; set; }
		protected internal Action<VerticalGridHeaderTemplateContainer> HeaderCaptionTemplateContentMethod { get; set; }
		protected internal string DataItemTemplateContent { get; set; }
		protected internal Action<VerticalGridDataItemTemplateContainer> DataItemTemplateContentMethod { get; set; }
		protected internal string EditItemTemplateContent { get; set; }
		protected internal Action<VerticalGridBatchEditItemTemplateContainer> EditItemTemplateContentMethod { get; set; }
		/// <summary>
		/// Template strings and callbacks are copied only from another MVC row; any other source
		/// skips them, and the base copy runs either way.
		/// </summary>
		public override void Assign(CollectionItem source) {
			MVCxVerticalGridRow row = source as MVCxVerticalGridRow;
			if(row != null) {
				HeaderTemplateContent = row.HeaderTemplateContent;
				HeaderTemplateContentMethod = row.HeaderTemplateContentMethod;
				HeaderCaptionTemplateContent = row.HeaderCaptionTemplateContent;
				HeaderCaptionTemplateContentMethod = row.HeaderCaptionTemplateContentMethod;
				DataItemTemplateContent = row.DataItemTemplateContent;
				DataItemTemplateContentMethod = row.DataItemTemplateContentMethod;
				EditItemTemplateContent = row.EditItemTemplateContent;
				EditItemTemplateContentMethod = row.EditItemTemplateContentMethod;
			}
			base.Assign(source);
		}
		/// <summary>
		/// String and callback forms are stored separately; setting one leaves the other as it was.
		/// </summary>
		public void SetHeaderTemplateContent(Action<VerticalGridHeaderTemplateContainer> contentMethod) {
			HeaderTemplateContentMethod = contentMethod;
		}
		public void SetHeaderTemplateContent(string content) {
			HeaderTemplateContent = content;
		}
		public void SetHeaderCaptionTemplateContent(Action<VerticalGridHeaderTemplateContainer> contentMethod) {
			HeaderCaptionTemplateContentMethod = contentMethod;
		}
		public void SetHeaderCaptionTemplateContent(string content) {
			HeaderCaptionTemplateContent = content;
		}
		public void SetDataItemTemplateContent(Action<VerticalGridDataItemTemplateContainer> contentMethod) {
			DataItemTemplateContentMethod = contentMethod;
		}
		public void SetDataItemTemplateContent(string content) {
			DataItemTemplateContent = content;
		}
		public void SetEditItemTemplateContent(Action<VerticalGridBatchEditItemTemplateContainer> contentMethod) {
			EditItemTemplateContentMethod = contentMethod;
		}
		public void SetEditItemTemplateContent(string content) {
			EditItemTemplateContent = content;
		}
		/// <summary>
		/// The cast holds because CreateColumnAdapter returns the MVC adapter.
		/// </summary>
		protected internal new MVCxGridDataColumnAdapter ColumnAdapter {
			get { return (MVCxGridDataColumnAdapter)base.ColumnAdapter; }
		}
		protected override GridDataColumnAdapter CreateColumnAdapter() {
			return new MVCxGridDataColumnAdapter(this);
		}
		protected override VerticalGridRowCollection CreateRowCollection() {
			return new MVCxVerticalGridRowCollection(this);
		}
		/// <summary>
		/// Restores sort order, sort index and search-panel filtering from saved column state; a
		/// null state leaves the row unchanged.
		/// </summary>
		protected internal virtual void AssignState(GridBaseColumnState source) {
			if(source == null) return;
			SortOrder = source.SortOrder;
			SortIndex = source.SortIndex;
			Settings.AllowFilterBySearchPanel = source.AllowFilterBySearchPanel;
		}
		protected internal override Type GetDataType() {
			Type type = base.GetDataType();
			// Only an object result is refined, and only when the row belongs to a grid with
			// custom operations enabled.
			if(type == typeof(object) && Grid != null && Grid.EnableCustomOperations) {
				// SingleOrDefault gives null when no column matches the field name and throws if
				// more than one does.
				var colSt = Grid.CustomOperationViewModel.Columns.Where(c => c.FieldName == FieldName).SingleOrDefault();
				// A match without a data type keeps object; a FieldName "Price" matched to a
				// column typed decimal returns decimal.
				if(colSt != null && colSt.DataType != null)
					type = colSt.DataType;
			}
			return type;
		}
	}
}
