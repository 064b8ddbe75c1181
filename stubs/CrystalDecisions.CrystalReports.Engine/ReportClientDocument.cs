// Stand-in for Crystal Reports' report client document (CrystalDecisions.ReportAppServer.ClientDoc).
// A .rpt file of the real engine cannot be read here; this stand-in reads and writes a report as
// plain XML:
//   <Report>
//     <Table Name="ITEM" QualifiedName="dbo.ITEM"><Field Name="ItemNumber" Type="String" /></Table>
//     <Subreport Name="Bins"><Table ...>...</Table></Subreport>
//     <Formula Name="Title" Type="String">"Items"</Formula>
//     <Parameter Name="Crib" Type="Number" />
//     <Group Field="{ITEM.ItemNumber}" />
//     <Sort Field="{ITEM.Cost}" Direction="Descending" />
//     <Selection>{ITEM.Cost} &gt; 0</Selection>
//     <Data><Row><Value>A1</Value>...</Row></Data>       (saved data, one Value per field of the tables)
//   </Report>
// The report's columns are the fields of its tables, in order. Its rows are the saved data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.ReportAppServer.DataDefModel;

namespace CrystalDecisions.ReportAppServer.ClientDoc
{
    public class ReportClientDocument
    {
        internal readonly Dictionary<string, Database> Subreports = new Dictionary<string, Database>();
        internal DataDefinition DataDefinition = new DataDefinition();
        internal List<string[]> Rows;

        public Database Database { get; private set; } = new Database();
        public DatabaseController DatabaseController { get { return new DatabaseController(Database); } }
        public SubreportController SubreportController { get { return new SubreportController(this); } }
        public DataDefController DataDefController { get { return new DataDefController(this); } }

        internal bool HasSavedData { get { return Rows != null; } }

        internal ISCRField FindField(string formulaForm)
        {
            return Database.TableItems.SelectMany(t => t.FieldItems).Cast<ISCRField>()
                .Concat(DataDefinition.FormulaItems).Concat(DataDefinition.ParameterItems)
                .FirstOrDefault(f => string.Equals(f.FormulaForm, formulaForm, StringComparison.OrdinalIgnoreCase));
        }

        internal void Load(string path)
        {
            XElement root = XDocument.Load(path).Root;
            if (root.Name != "Report")
                throw new InvalidDataException("Not a report file: " + path);
            Database = ReadTables(root);
            Subreports.Clear();
            foreach (XElement sub in root.Elements("Subreport"))
                Subreports[(string)sub.Attribute("Name")] = ReadTables(sub);
            DataDefinition = new DataDefinition();
            DataDefinition.ResultFieldItems.AddRange(Database.TableItems.SelectMany(t => t.FieldItems));
            foreach (XElement f in root.Elements("Formula"))
                DataDefinition.FormulaItems.Add(new FormulaField { Name = (string)f.Attribute("Name"), Type = ParseType(f), Syntax = (string)f.Attribute("Syntax") ?? "Crystal", Text = f.Value });
            foreach (XElement p in root.Elements("Parameter"))
                DataDefinition.ParameterItems.Add(new Field { Name = (string)p.Attribute("Name"), Type = ParseType(p), Kind = CrFieldKindEnum.crFieldKindParameterField });
            foreach (XElement g in root.Elements("Group"))
            {
                Sort s = ReadSort(g, path);
                DataDefinition.Groups.Items.Add(new Group { ConditionField = s.SortField, GroupSort = s });
                DataDefinition.Sorts.Items.Add(s);
            }
            foreach (XElement s in root.Elements("Sort"))
                DataDefinition.Sorts.Items.Add(ReadSort(s, path));
            DataDefinition.RecordSelectionFormula = (string)root.Element("Selection") ?? "";
            XElement data = root.Element("Data");
            Rows = data == null ? null : data.Elements("Row").Select(r => r.Elements("Value").Select(v => v.Value).ToArray()).ToList();
        }

        private static Database ReadTables(XElement parent)
        {
            Database db = new Database();
            foreach (XElement t in parent.Elements("Table"))
            {
                string name = (string)t.Attribute("Name");
                Table table = new Table { Name = name, Alias = (string)t.Attribute("Alias") ?? name, QualifiedName = (string)t.Attribute("QualifiedName") ?? name };
                foreach (XElement f in t.Elements("Field"))
                    table.FieldItems.Add(new Field { Table = table, Name = (string)f.Attribute("Name"), Type = ParseType(f) });
                db.TableItems.Add(table);
            }
            return db;
        }

        private Sort ReadSort(XElement e, string path)
        {
            ISCRField field = FindField((string)e.Attribute("Field"));
            if (field == null)
                throw new InvalidDataException(string.Format("{0}: no field {1}", path, (string)e.Attribute("Field")));
            bool descending = string.Equals((string)e.Attribute("Direction"), "Descending", StringComparison.OrdinalIgnoreCase);
            return new Sort { SortField = field, Direction = descending ? CrSortDirectionEnum.crSortDirectionDescendingOrder : CrSortDirectionEnum.crSortDirectionAscendingOrder };
        }

        private static CrFieldValueTypeEnum ParseType(XElement e)
        {
            return (CrFieldValueTypeEnum)Enum.Parse(typeof(CrFieldValueTypeEnum), "crFieldValueType" + ((string)e.Attribute("Type") ?? "String") + "Field", true);
        }

        private static string TypeName(ISCRField f)
        {
            string s = f.Type.ToString();
            return s.Substring(16, s.Length - 21);
        }

        /// <summary>Writes the report as it now stands, with its rows as saved data.</summary>
        internal void Save(Stream stream)
        {
            // The Crystal document saves .rpt files through SaveAs, but this stub writes the XML
            // form that Load reads. The rows are written in OrderedRows order, so a saved file
            // carries its sorts already applied to the data.
            Func<Database, IEnumerable<XElement>> tables = db => db.TableItems.Select(t => new XElement("Table",
                new XAttribute("Name", t.Name), new XAttribute("Alias", t.Alias), new XAttribute("QualifiedName", t.QualifiedName),
                t.FieldItems.Select(f => new XElement("Field", new XAttribute("Name", f.Name), new XAttribute("Type", TypeName(f))))));
            DataDefinition d = DataDefinition;
            new XElement("Report",
                tables(Database),
                Subreports.Select(s => new XElement("Subreport", new XAttribute("Name", s.Key), tables(s.Value))),
                d.FormulaItems.Select(f => new XElement("Formula", new XAttribute("Name", f.Name), new XAttribute("Type", TypeName(f)), new XAttribute("Syntax", f.Syntax ?? "Crystal"), f.Text)),
                d.ParameterItems.Select(p => new XElement("Parameter", new XAttribute("Name", p.Name), new XAttribute("Type", TypeName(p)))),
                d.Groups.Select(g => new XElement("Group", new XAttribute("Field", g.ConditionField.FormulaForm), Direction(g.GroupSort))),
                d.Sorts.Where(s => !d.Groups.Any(g => g.GroupSort == s)).Select(s => new XElement("Sort", new XAttribute("Field", s.SortField.FormulaForm), Direction(s))),
                new XElement("Selection", d.RecordSelectionFormula),
                new XElement("Data", Rows == null ? null : OrderedRows().Select(r => new XElement("Row", r.Select(v => new XElement("Value", v))))))
                .Save(stream);
        }

        private static XAttribute Direction(ISCRSort s)
        {
            return new XAttribute("Direction", s.Direction == CrSortDirectionEnum.crSortDirectionDescendingOrder ? "Descending" : "Ascending");
        }

        /// <summary>The report's columns (the fields of its tables).</summary>
        internal List<ISCRField> Columns { get { return DataDefinition.ResultFieldItems; } }

        /// <summary>The rows in the order the report's sorts (group sorts among them) ask for.</summary>
        internal List<string[]> OrderedRows()
        {
            List<string[]> rows = Rows ?? new List<string[]>();
            IOrderedEnumerable<string[]> ordered = null;
            foreach (ISCRSort sort in DataDefinition.Sorts)
            {
                // A sort or group on a formula or parameter matches no table column, so it is
                // skipped here because formulas are never evaluated. The Crystal engine also sorts
                // on formula values.
                int c = Columns.IndexOf(sort.SortField);
                if (c < 0) continue;
                CrFieldValueTypeEnum type = sort.SortField.Type;
                Func<string[], IComparable> key = r => SortKey(c < r.Length ? r[c] : null, type);
                bool desc = sort.Direction == CrSortDirectionEnum.crSortDirectionDescendingOrder;
                ordered = ordered == null
                    ? (desc ? rows.OrderByDescending(key) : rows.OrderBy(key))
                    : (desc ? ordered.ThenByDescending(key) : ordered.ThenBy(key));
            }
            return (ordered ?? rows.AsEnumerable()).ToList();
        }

        private static IComparable SortKey(string value, CrFieldValueTypeEnum type)
        {
            double number;
            DateTime date;
            // Cells are text here and are compared by the sort field's type. A number or date that
            // does not parse takes the lowest value and comes first in ascending order, and text
            // is compared upper-cased, whereas the Crystal engine sorts typed field values rather
            // than text.
            if (type == CrFieldValueTypeEnum.crFieldValueTypeNumberField)
                return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? number : double.MinValue;
            if (type == CrFieldValueTypeEnum.crFieldValueTypeDateField || type == CrFieldValueTypeEnum.crFieldValueTypeDateTimeField)
                return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
            return (value ?? "").ToUpperInvariant();
        }
    }
}
