// Stand-in for DevExpress.XtraPivotGrid: pivot fields (area, order, sort) and the drill-down
// data source, computed for real from the bound records and the pivot's field layout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.XtraPivotGrid {
    public enum PivotArea { RowArea, ColumnArea, FilterArea, DataArea }
    public enum PivotSortOrder { Ascending, Descending }
    public enum PivotSummaryType { Count, Sum, Min, Max, Average }

    public class PivotGridFieldBase {
        public string Name { get; set; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public PivotArea Area { get; set; }
        public int AreaIndex { get; set; }
        public bool Visible { get; set; } = true;
        public PivotSortOrder SortOrder { get; set; }
        public PivotSummaryType SummaryType { get; set; }
    }

    /// <summary>One bound record behind a pivot cell; its fields are read by name.</summary>
    public class PivotDrillDownDataRow {
        readonly object record;
        internal PivotDrillDownDataRow(object record, int index) { this.record = record; ListSourceRowIndex = index; }
        public int ListSourceRowIndex { get; private set; }
        public object this[string fieldName] { get { return PivotDrillDown.GetValue(record, fieldName); } }
    }

    /// <summary>The bound records that make up one pivot cell.</summary>
    public class PivotDrillDownDataSource : IEnumerable<PivotDrillDownDataRow> {
        readonly List<PivotDrillDownDataRow> rows;
        internal PivotDrillDownDataSource(List<PivotDrillDownDataRow> rows) { this.rows = rows; }
        public int RowCount { get { return rows.Count; } }
        public PivotDrillDownDataRow this[int index] { get { return rows[index]; } }
        public object GetValue(int rowIndex, string fieldName) { return rows[rowIndex][fieldName]; }
        public IEnumerator<PivotDrillDownDataRow> GetEnumerator() { return rows.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// Finds the records of a pivot cell. The rows (and columns) of the pivot are the distinct
    /// value combinations of the visible row-area (column-area) fields, in area order, each field
    /// sorted by its own sort order; the index one past the last combination is the grand total.
    /// A cell's records are those whose values match both its row and its column combination.
    /// </summary>
    public static class PivotDrillDown {
        public static PivotDrillDownDataSource Create(IEnumerable<PivotGridFieldBase> fields, object dataSource, int columnIndex, int rowIndex) {
            var records = ToList(dataSource);
            var all = fields.Where(f => f.Visible).ToList();
            Func<object, bool> row = Matcher(all, PivotArea.RowArea, records, rowIndex);
            Func<object, bool> column = Matcher(all, PivotArea.ColumnArea, records, columnIndex);
            var result = new List<PivotDrillDownDataRow>();
            for(int i = 0; i < records.Count; i++)
                if(row(records[i]) && column(records[i])) result.Add(new PivotDrillDownDataRow(records[i], i));
            return new PivotDrillDownDataSource(result);
        }
        /// <summary>The index of a value combination of an area's fields; no values give the grand total's index, unknown ones -1.</summary>
        public static int GetIndex(IEnumerable<PivotGridFieldBase> fields, object dataSource, PivotArea area, object[] values) {
            List<object[]> combinations = Combinations(fields.Where(f => f.Visible && f.Area == area).OrderBy(f => f.AreaIndex).ToList(), ToList(dataSource));
            if(values == null || values.Length == 0) return combinations.Count;
            return combinations.FindIndex(c => c.SequenceEqual(values));
        }
        static Func<object, bool> Matcher(List<PivotGridFieldBase> fields, PivotArea area, List<object> records, int index) {
            var areaFields = fields.Where(f => f.Area == area).OrderBy(f => f.AreaIndex).ToList();
            if(areaFields.Count == 0) return r => true;
            List<object[]> distinct = Combinations(areaFields, records);
            if(index == distinct.Count) return r => true;
            if(index < 0 || index > distinct.Count) throw new ArgumentOutOfRangeException("index");
            object[] wanted = distinct[index];
            return r => areaFields.Select(f => GetValue(r, f.FieldName)).SequenceEqual(wanted);
        }
        static List<object[]> Combinations(List<PivotGridFieldBase> areaFields, List<object> records) {
            IEnumerable<object[]> keys = records.Select(r => areaFields.Select(f => GetValue(r, f.FieldName)).ToArray());
            var comparer = Comparer<object>.Create(CompareValues);
            IOrderedEnumerable<object[]> ordered = null;
            for(int i = 0; i < areaFields.Count; i++) {
                int k = i;
                bool descending = areaFields[k].SortOrder == PivotSortOrder.Descending;
                ordered = ordered == null
                    ? (descending ? keys.OrderByDescending(x => x[k], comparer) : keys.OrderBy(x => x[k], comparer))
                    : (descending ? ordered.ThenByDescending(x => x[k], comparer) : ordered.ThenBy(x => x[k], comparer));
            }
            var distinct = new List<object[]>();
            foreach(object[] key in ordered)
                if(distinct.Count == 0 || !distinct[distinct.Count - 1].SequenceEqual(key)) distinct.Add(key);
            return distinct;
        }
        static int CompareValues(object a, object b) {
            if(a == null || a is DBNull) return b == null || b is DBNull ? 0 : -1;
            if(b == null || b is DBNull) return 1;
            var comparable = a as IComparable;
            return comparable != null && a.GetType() == b.GetType() ? comparable.CompareTo(b) : string.CompareOrdinal(a.ToString(), b.ToString());
        }
        static List<object> ToList(object dataSource) {
            var table = dataSource as System.Data.DataTable;
            if(table != null) return table.Rows.Cast<object>().ToList();
            var listSource = dataSource as IListSource;
            if(listSource != null) return listSource.GetList().Cast<object>().ToList();
            var list = dataSource as IEnumerable;
            return list != null ? list.Cast<object>().ToList() : new List<object>();
        }
        internal static object GetValue(object record, string fieldName) {
            var dataRow = record as System.Data.DataRow;
            if(dataRow != null) return dataRow.Table.Columns.Contains(fieldName) ? dataRow[fieldName] : null;
            var dict = record as IDictionary;
            if(dict != null) return dict[fieldName];
            PropertyDescriptor p = TypeDescriptor.GetProperties(record).Find(fieldName, true);
            return p != null ? p.GetValue(record) : null;
        }
    }
}
