/*
 * Reads designer report files, repoints a report's database, and describes the table and columns a
 * new report can start from. GetStiReportCommand returns a report file's bytes.
 * SetupStimulsoftConnection replaces the report's named database with one built from the "Base"
 * connection string. ReportDataDefinition turns a template name into at most one DataObject,
 * through the constructor or SetTemplate. GetReportSQL builds a SELECT from that object's shown
 * fields, so Show flags changed after SetTemplate change the query.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;

namespace ValviVik.CribMaster.BOL.Managers.ReportDesigner
{
    /// <summary>
    /// Designer (.mrt) reports: their file and their database connection.
    /// </summary>
    public class CMReport
    {
        /// <summary>
        /// Name of the database entry that SetupStimulsoftConnection removes and re-adds; matching
        /// against existing entries ignores case.
        /// </summary>
        public const string ConnectionName = "CribMaster";

        /// <summary>
        /// Reads the report file (from the custom or standard reports folder).
        /// </summary>
        [Serializable]
        public class GetStiReportCommand : CommandWithArg<byte[], GetStiReportCommand, string>
        {
            public GetStiReportCommand()
            {
            }

            /// <summary>
            /// _arg is resolved to a full path by Ranger.RangerBO.MakeFullReportName. An empty or
            /// missing path throws FileNotFoundException, which carries the requested name in its
            /// message and the resolved path as its file name. Otherwise the whole file becomes the
            /// result.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                string file = Ranger.RangerBO.MakeFullReportName(_arg);
                if (string.IsNullOrEmpty(file) || !File.Exists(file))
                    throw new FileNotFoundException(string.Format("Report '{0}' was not found.", _arg), file);
                _result = File.ReadAllBytes(file);
            }
        }

        /// <summary>
        /// Points the report's database at the main database.
        /// </summary>
        public static void SetupStimulsoftConnection(Stimulsoft.Report.StiReport report)
        {
            string connection = Cfg.GetConnectionString("Base");
            // Every entry with this name is removed before the add, so the report ends with
            // exactly one database under the name rather than a duplicate.
            report.Dictionary.Databases.RemoveAll(d => string.Equals(d.Name, ConnectionName, StringComparison.OrdinalIgnoreCase));
            report.Dictionary.Databases.Add(new Stimulsoft.Report.Dictionary.StiSqlDatabase(ConnectionName, connection));
        }
    }

    [Serializable]
    public class DataFieldInfo
    {
        public Type DataType { get; internal set; }
    }

    [Serializable]
    public class DataField
    {
        public string DataFieldName { get; internal set; }
        public string Alias { get; internal set; }
        public bool Show { get; set; }
        public DataFieldInfo FieldInfo { get; internal set; }
    }

    [Serializable]
    public class DataObject
    {
        public string TableName { get; internal set; }
        public List<DataField> DataFields { get; } = new List<DataField>();
    }

    /// <summary>
    /// The data a new designer report starts from: a template names a table (Transactions,
    /// Inventory, Bins, ...) whose columns may be shown.
    /// </summary>
    [Serializable]
    public class ReportDataDefinition
    {
        /// <summary>
        /// Keys ignore case. Bins and BinLabels both map to STATION, so they give the same table
        /// and columns.
        /// </summary>
        static readonly Dictionary<string, Type> Templates = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "Transactions", typeof(TRANS) },
            { "Inventory", typeof(INVENTRY) },
            { "Bins", typeof(STATION) },
            { "Checkouts", typeof(CHECKOUT) },
            { "Employee", typeof(EMPLOYEE) },
            { "Purchasing", typeof(PODETAIL) },
            { "BinLabels", typeof(STATION) },
            { "SerialItems", typeof(ItemSerial) },
            { "Transfers", typeof(Transfers) },
        };

        readonly List<DataObject> _dataObjects = new List<DataObject>();

        public ReportDataDefinition(string template)
        {
            SetTemplate(template);
        }

        public string DefinitionName { get; private set; }

        public List<DataObject> DataObjects { get { return _dataObjects; } }

        /// <summary>
        /// The list is cleared and the name recorded before the lookup. An empty or unknown
        /// template therefore leaves no data objects, and GetReportSQL then returns an empty
        /// string.
        /// </summary>
        public void SetTemplate(string template)
        {
            _dataObjects.Clear();
            DefinitionName = template;
            Type entity;
            if (string.IsNullOrEmpty(template) || !Templates.TryGetValue(template, out entity))
                return;
            // The table and columns are the mapping's (a property and its column may be named apart).
            Wilson.ORMapper.Internals.EntityMap map = DataHelper.Global.GetEntityMap(entity, DataHelper.Global.GetDefaultObjectSpace(entity));
            DataObject obj = new DataObject { TableName = map.Table };
            // DeclaredOnly keeps only properties declared on the entity type itself, not inherited
            // ones.
            foreach (PropertyInfo p in entity.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                // Nullable types are unwrapped, so an int? property counts as a primitive int and
                // DataType records int.
                Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                Wilson.ORMapper.Internals.FieldMap field = map.GetFieldMap(p.Name, true);
                // Skipped are non-simple types, read-only properties, properties without a field
                // map and lookup fields. For example, a writable DateTime? property mapped to a
                // column is kept with DataType DateTime.
                if (!(t.IsPrimitive || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)) || !p.CanWrite || field == null || field.IsLookup)
                    continue;
                // DataFieldName holds the column name used in the query, and Alias holds the
                // property name used by GetDataFieldFromAlias. Every field starts shown.
                obj.DataFields.Add(new DataField { DataFieldName = field.Field, Alias = p.Name, Show = true, FieldInfo = new DataFieldInfo { DataType = t } });
            }
            _dataObjects.Add(obj);
        }

        /// <summary>
        /// The query of the fields shown.
        /// </summary>
        public string GetReportSQL()
        {
            // Only the first data object is used; SetTemplate adds at most one.
            DataObject obj = _dataObjects.FirstOrDefault();
            if (obj == null)
                return string.Empty;
            string[] fields = obj.DataFields.Where(f => f.Show).Select(f => f.DataFieldName).ToArray();
            // If columns A and B of table T are shown, the result is "SELECT A, B FROM T". If none
            // are shown, it is "SELECT * FROM T".
            return string.Format("SELECT {0} FROM {1}", fields.Length == 0 ? "*" : string.Join(", ", fields), obj.TableName);
        }

        public DataField GetDataFieldFromAlias(string alias)
        {
            // Matches the property name, ignoring case, across all data objects. Returns the first
            // match, or null.
            return _dataObjects.SelectMany(o => o.DataFields).FirstOrDefault(f => string.Equals(f.Alias, alias, StringComparison.OrdinalIgnoreCase));
        }
    }
}
