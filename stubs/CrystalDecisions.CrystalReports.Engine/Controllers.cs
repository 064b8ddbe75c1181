// Stand-in for Crystal Reports' report application server controllers
// (CrystalDecisions.ReportAppServer.Controllers): the calls that change a report's tables, formulas,
// record selection, groups and sorts. They change the report's definition in place.
using System;
using System.Linq;
using CrystalDecisions.ReportAppServer.ClientDoc;
using CrystalDecisions.ReportAppServer.DataDefModel;

namespace CrystalDecisions.ReportAppServer.Controllers
{
    public class DatabaseController
    {
        private readonly Database _database;
        internal DatabaseController(Database database) { _database = database; }

        /// <summary>Points the report's table at the new table's name, alias and connection.</summary>
        public void SetTableLocation(ISCRTable curTable, ISCRTable newTable)
        {
            Table table = _database.TableItems.FirstOrDefault(t => ReferenceEquals(t, curTable) || t.Alias == curTable.Alias);
            if (table == null)
                throw new ArgumentException("The table is not in the report: " + curTable.Name);
            table.Name = newTable.Name;
            table.Alias = newTable.Alias;
            table.QualifiedName = newTable.QualifiedName;
            table.ConnectionInfo = newTable.ConnectionInfo;
        }
    }

    public class SubreportController
    {
        private readonly ReportClientDocument _doc;
        internal SubreportController(ReportClientDocument doc) { _doc = doc; }

        public ISCRStrings GetSubreportNames()
        {
            Strings names = new Strings();
            names.AddRange(_doc.Subreports.Keys);
            return names;
        }

        public Database GetSubreportDatabase(string name) { return _doc.Subreports[name]; }

        public void SetTableLocation(string name, ISCRTable curTable, ISCRTable newTable)
        {
            new DatabaseController(_doc.Subreports[name]).SetTableLocation(curTable, newTable);
        }
    }

    public class FormulaFieldController
    {
        private readonly DataDefinition _def;
        internal FormulaFieldController(DataDefinition def) { _def = def; }

        public void Modify(ISCRFormulaField oldField, FormulaField newField)
        {
            int i = _def.FormulaItems.FindIndex(f => ReferenceEquals(f, oldField));
            if (i < 0)
                throw new ArgumentException("The formula is not in the report: " + oldField.Name);
            _def.FormulaItems[i] = newField;
        }
    }

    public interface ISCRFilterController
    {
        void SetFormulaText(string text);
    }

    /// <summary>
    /// Keeps the record-selection formula. The formula is not run against the rows; a formula that
    /// names a field the report does not have is refused, as the engine refuses it.
    /// </summary>
    public class RecordFilterController : ISCRFilterController
    {
        private readonly ReportClientDocument _doc;
        internal RecordFilterController(ReportClientDocument doc) { _doc = doc; }

        public void SetFormulaText(string text)
        {
            // Only the braced names are checked, and only against the main report's table fields,
            // formulas and parameters. The rest of the text is stored as given, whereas the
            // Crystal engine parses the formula as a whole.
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(text ?? "", @"\{[^{}]*\}"))
                if (_doc.FindField(m.Value) == null)
                    throw new ArgumentException("This field name is not known: " + m.Value);
            _doc.DataDefinition.RecordSelectionFormula = text;
        }
    }

    public class GroupController
    {
        private readonly DataDefinition _def;
        internal GroupController(DataDefinition def) { _def = def; }

        /// <summary>Replaces the group at index; its sort entry follows the new condition field, ascending.</summary>
        public void Modify(int index, Group newGroup)
        {
            if (newGroup.ConditionField == null || newGroup.ConditionField.Type == CrFieldValueTypeEnum.crFieldValueTypeBlobField)
                throw new ArgumentException("A group needs a field that can be grouped on.");
            Group old = _def.Groups.Items[index];
            newGroup.GroupSort = old.GroupSort;
            newGroup.GroupSort.SortField = newGroup.ConditionField;
            newGroup.GroupSort.Direction = CrSortDirectionEnum.crSortDirectionAscendingOrder;
            _def.Groups.Items[index] = newGroup;
        }
    }

    public class SortController
    {
        private readonly DataDefinition _def;
        internal SortController(DataDefinition def) { _def = def; }

        public bool CanSortOn(ISCRField field)
        {
            return field != null && field.Type != CrFieldValueTypeEnum.crFieldValueTypeBlobField;
        }

        public void Add(int index, ISCRSort sort)
        {
            if (!CanSortOn(sort.SortField))
                throw new ArgumentException("The report cannot sort on this field.");
            _def.Sorts.Items.Insert(Math.Min(Math.Max(index, 0), _def.Sorts.Count), sort);
        }

        public void Move(ISCRSort sort, int index)
        {
            _def.Sorts.Items.Remove(sort);
            _def.Sorts.Items.Insert(Math.Min(Math.Max(index, 0), _def.Sorts.Count), sort);
        }

        public void Remove(ISCRSort sort)
        {
            if (_def.Groups.Any(g => ReferenceEquals(g.GroupSort, sort)))
                throw new InvalidOperationException("A group's sort is removed with its group.");
            _def.Sorts.Items.Remove(sort);
        }

        public void ModifySortDirection(ISCRSort sort, CrSortDirectionEnum direction)
        {
            sort.Direction = direction;
        }
    }

    public class DataDefController
    {
        private readonly ReportClientDocument _doc;
        internal DataDefController(ReportClientDocument doc) { _doc = doc; }

        public DataDefinition DataDefinition { get { return _doc.DataDefinition; } }
        public Database Database { get { return _doc.Database; } }
        public FormulaFieldController FormulaFieldController { get { return new FormulaFieldController(_doc.DataDefinition); } }
        public ISCRFilterController RecordFilterController { get { return new RecordFilterController(_doc); } }
        public GroupController GroupController { get { return new GroupController(_doc.DataDefinition); } }
        public SortController SortController { get { return new SortController(_doc.DataDefinition); } }
    }
}
