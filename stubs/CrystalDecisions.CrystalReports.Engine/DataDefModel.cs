// Stand-in for Crystal Reports' report application server data model
// (CrystalDecisions.ReportAppServer.DataDefModel): tables, fields, formulas, groups, sorts and
// connection info of a report, as the report file (see ReportClientDocument) describes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CrystalDecisions.ReportAppServer.DataDefModel
{
    /// <summary>
    /// This stub has only six value types, while the RAS enumeration has more, such as currency and
    /// time. A report file that names any other type fails to load.
    /// </summary>
    public enum CrFieldValueTypeEnum
    {
        crFieldValueTypeStringField, crFieldValueTypeNumberField, crFieldValueTypeBooleanField,
        crFieldValueTypeDateField, crFieldValueTypeDateTimeField, crFieldValueTypeBlobField
    }

    /// <summary>
    /// This enumeration and the ones after it hold only the members shown, while the RAS ones have
    /// more, such as summary and running-total field kinds.
    /// </summary>
    public enum CrFieldKindEnum { crFieldKindDBField, crFieldKindFormulaField, crFieldKindParameterField }

    public enum CrSortDirectionEnum { crSortDirectionAscendingOrder, crSortDirectionDescendingOrder }

    public enum CrDateConditionEnum { crDateConditionDaily }

    public enum CrFieldDisplayNameTypeEnum { crFieldDisplayNameFormula }

    public enum CeLocale { ceLocaleEnglishUS }

    public enum CrConnectionInfoKindEnum { crConnectionInfoKindCRQE }

    public interface ISCRField
    {
        string Name { get; }
        /// <summary>The field as a formula names it: {table.field}, {@formula} or {?parameter}.</summary>
        string FormulaForm { get; }
        CrFieldValueTypeEnum Type { get; }
        CrFieldKindEnum Kind { get; }
        string Description { get; set; }
        string HeadingText { get; set; }
    }

    public class Field : ISCRField
    {
        internal Table Table;
        public string Name { get; set; }
        public CrFieldValueTypeEnum Type { get; set; }
        public CrFieldKindEnum Kind { get; set; }
        public string Description { get; set; }
        public string HeadingText { get; set; }

        public string FormulaForm
        {
            get
            {
                if (Kind == CrFieldKindEnum.crFieldKindFormulaField) return "{@" + Name + "}";
                if (Kind == CrFieldKindEnum.crFieldKindParameterField) return "{?" + Name + "}";
                return "{" + Table.Alias + "." + Name + "}";
            }
        }
    }

    public class FieldList<T> : IEnumerable<T> where T : class
    {
        internal readonly List<T> Items = new List<T>();
        internal FieldList() { }
        internal FieldList(IEnumerable<T> items) { Items.AddRange(items); }
        public int Count { get { return Items.Count; } }
        public T this[int index] { get { return Items[index]; } }
        public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return Items.GetEnumerator(); }
    }

    public interface ISCRFields : IEnumerable<ISCRField>
    {
        int Count { get; }
        ISCRField this[int index] { get; }
        ISCRField FindField(string name, CrFieldDisplayNameTypeEnum displayNameType, CeLocale locale);
    }

    public class Fields : FieldList<ISCRField>, ISCRFields
    {
        internal Fields(IEnumerable<ISCRField> items) : base(items) { }

        /// <summary>Finds a field by its formula form or its bare name, ignoring case; null if none.</summary>
        public ISCRField FindField(string name, CrFieldDisplayNameTypeEnum displayNameType, CeLocale locale)
        {
            // The displayNameType and locale arguments are ignored here. A miss on the formula
            // form falls back to the bare name, so "Cost" finds {ITEM.Cost}; in the RAS,
            // displayNameType chooses which form of the name is compared.
            return Items.FirstOrDefault(f => string.Equals(f.FormulaForm, name, StringComparison.OrdinalIgnoreCase))
                ?? Items.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public interface ISCRTable
    {
        string Name { get; set; }
        string Alias { get; set; }
        string QualifiedName { get; set; }
        ConnectionInfo ConnectionInfo { get; set; }
        ISCRFields DataFields { get; }
        ISCRTable Clone(bool deep);
    }

    public class Table : ISCRTable
    {
        internal readonly List<Field> FieldItems = new List<Field>();
        public string Name { get; set; }
        public string Alias { get; set; }
        public string QualifiedName { get; set; }
        public ConnectionInfo ConnectionInfo { get; set; }
        public ISCRFields DataFields { get { return new Fields(FieldItems); } }

        /// <summary>A copy of the table's location and connection; the fields stay with the original.</summary>
        public ISCRTable Clone(bool deep)
        {
            // The deep flag is ignored: the copy shares the ConnectionInfo object and has no
            // fields, whereas a deep clone in the RAS also copies the sub-objects.
            return new Table { Name = Name, Alias = Alias, QualifiedName = QualifiedName, ConnectionInfo = ConnectionInfo };
        }
    }

    public interface ISCRTables : IEnumerable<ISCRTable>
    {
        int Count { get; }
        ISCRTable this[int index] { get; }
    }

    public class Tables : FieldList<ISCRTable>, ISCRTables
    {
        internal Tables(IEnumerable<ISCRTable> items) : base(items) { }
    }

    public class Database
    {
        internal readonly List<Table> TableItems = new List<Table>();
        public ISCRTables Tables { get { return new Tables(TableItems); } }
    }

    public interface ISCRStrings : IEnumerable<string> { }

    public class Strings : List<string>, ISCRStrings { }

    public interface ISCRFormulaField : ISCRField
    {
        string Syntax { get; set; }
        string Text { get; set; }
    }

    public class FormulaField : Field, ISCRFormulaField
    {
        public FormulaField() { Kind = CrFieldKindEnum.crFieldKindFormulaField; }
        public string Syntax { get; set; }
        public string Text { get; set; }
    }

    public interface ISCRSort
    {
        ISCRField SortField { get; set; }
        CrSortDirectionEnum Direction { get; set; }
        Sort Clone(bool deep);
    }

    public class Sort : ISCRSort
    {
        public ISCRField SortField { get; set; }
        public CrSortDirectionEnum Direction { get; set; }
        public Sort Clone(bool deep) { return new Sort { SortField = SortField, Direction = Direction }; }
    }

    public class Sorts : FieldList<ISCRSort>
    {
    }

    public class GroupOptions { }

    public class DateGroupOptions : GroupOptions
    {
        public CrDateConditionEnum DateCondition { get; set; }
    }

    public class Group
    {
        /// <summary>The entry in Sorts that orders the rows by this group.</summary>
        internal Sort GroupSort;
        public ISCRField ConditionField { get; set; }
        public GroupOptions Options { get; set; } = new GroupOptions();
        /// <summary>
        /// The deep flag is ignored here too: the copy shares ConditionField and Options and has no
        /// GroupSort.
        /// </summary>
        public Group Clone(bool deep) { return new Group { ConditionField = ConditionField, Options = Options }; }
    }

    public class Groups : FieldList<Group>
    {
    }

    public class PropertyBag : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public void Add(string name, object value) { _items.Add(name, value); }
        public object this[string name] { get { object v; return _items.TryGetValue(name, out v) ? v : null; } }
        public int Count { get { return _items.Count; } }
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }
    }

    public class ConnectionInfo
    {
        public PropertyBag Attributes { get; set; } = new PropertyBag();
        public string UserName { get; set; }
        public string Password { get; set; }
        public CrConnectionInfoKindEnum Kind { get; set; }
    }

    /// <summary>
    /// What the report shows and how: its fields (in column order), formulas, parameters, groups,
    /// sorts and record-selection formula.
    /// </summary>
    public class DataDefinition
    {
        internal readonly List<ISCRField> ResultFieldItems = new List<ISCRField>();
        internal readonly List<FormulaField> FormulaItems = new List<FormulaField>();
        internal readonly List<Field> ParameterItems = new List<Field>();
        public Groups Groups { get; } = new Groups();
        public Sorts Sorts { get; } = new Sorts();
        public ISCRFields ResultFields { get { return new Fields(ResultFieldItems); } }
        public FieldList<ISCRFormulaField> FormulaFields { get { return new FieldList<ISCRFormulaField>(FormulaItems); } }
        public string RecordSelectionFormula { get; internal set; }
    }
}
