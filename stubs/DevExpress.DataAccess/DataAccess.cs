// Stand-in for DevExpress.DataAccess: connection parameters, SQL data sources and queries, the
// schema-provider and wizard-service contracts, and the SQL wizard's service core. The service
// core reads schemas through the given schema provider; it has no query builder or query runner.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Xml.Linq;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native.Sql;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Web;
using DevExpress.Xpo.DB;

namespace DevExpress.DataAccess.ConnectionParameters {
    /// <summary>
    /// Holds connection parameters, schema tables and columns, XML-loaded data sources and the SQL
    /// wizard's server core. GetDBSchema builds the data source from Base64 when given, else from
    /// the connection name, and lets the connection service replace its parameters. It then reads
    /// tables and views from a newly created schema provider, loading columns only when one table
    /// name is asked for, and returns them as JSON, or logs any exception and gives null. Without a
    /// ConnectionString attribute, LoadFromXml joins Parameter elements as Name=Value with
    /// semicolons. The validator accepts text starting with "select" that holds no semicolon once
    /// trailing ones are trimmed.
    /// </summary>
    public abstract class DataConnectionParametersBase { }
    /// <summary>A connection given by its full connection string.</summary>
    public class CustomStringConnectionParameters : DataConnectionParametersBase {
        public CustomStringConnectionParameters() { }
        public CustomStringConnectionParameters(string connectionString) { ConnectionString = connectionString; }
        public string ConnectionString { get; set; }
    }
    public class OlapConnectionParameters : DataConnectionParametersBase {
        public OlapConnectionParameters() { }
        public OlapConnectionParameters(string connectionString) { ConnectionString = connectionString; }
        public string ConnectionString { get; set; }
    }
}

namespace DevExpress.Xpo.DB {
    public enum DBColumnType { Unknown, Boolean, Byte, SByte, Char, Decimal, Double, Single, Int32, UInt32, Int16, UInt16, Int64, UInt64, String, DateTime, Guid, TimeSpan, ByteArray }
    public class DBColumn {
        public DBColumn() { }
        public DBColumn(string name, bool isKey, string dbTypeName, int size, DBColumnType type) {
            Name = name; IsKey = isKey; DBTypeName = dbTypeName; Size = size; ColumnType = type;
        }
        public string Name { get; set; }
        public bool IsKey { get; set; }
        public string DBTypeName { get; set; }
        public int Size { get; set; }
        public DBColumnType ColumnType { get; set; }
    }
    public class DBTable {
        public DBTable() { Columns = new List<DBColumn>(); }
        public DBTable(string name) : this() { Name = name; }
        public string Name { get; set; }
        public bool IsView { get; set; }
        public List<DBColumn> Columns { get; private set; }
    }
}

namespace DevExpress.DataAccess.Sql {
    /// <summary>A named connection and the parameters it opens with.</summary>
    public class SqlDataConnection {
        public SqlDataConnection(string name, DataConnectionParametersBase parameters) { Name = name; ConnectionParameters = parameters; }
        public string Name { get; private set; }
        public DataConnectionParametersBase ConnectionParameters { get; private set; }
    }
    public abstract class SqlQuery {
        public string Name { get; set; }
    }
    public class CustomSqlQuery : SqlQuery {
        public CustomSqlQuery() { }
        public CustomSqlQuery(string name, string sql) { Name = name; Sql = sql; }
        public string Sql { get; set; }
    }
    public class SelectQuery : SqlQuery { }

    /// <summary>A SQL data source: a connection name (or its own parameters) and its queries, read from its XML.</summary>
    public class SqlDataSource {
        public SqlDataSource() { Queries = new List<SqlQuery>(); }
        public string Name { get; set; }
        public string ConnectionName { get; set; }
        /// <summary>Parameters the data source carries itself (credentials); null when it only names a connection.</summary>
        public DataConnectionParametersBase ConnectionParameters { get; set; }
        public List<SqlQuery> Queries { get; private set; }
        public virtual void LoadFromXml(XElement element) {
            Name = (string)element.Attribute("Name") ?? Name;
            XElement connection = element.Element("Connection");
            if(connection != null) {
                ConnectionName = (string)connection.Attribute("Name");
                string connectionString = (string)connection.Attribute("ConnectionString");
                if(connectionString != null || connection.Elements("Parameter").Any())
                    ConnectionParameters = new CustomStringConnectionParameters(connectionString ??
                        string.Join(";", connection.Elements("Parameter").Select(p => (string)p.Attribute("Name") + "=" + (string)p.Attribute("Value"))));
            }
            Queries.Clear();
            foreach(XElement query in element.Elements("Query"))
                Queries.Add(new CustomSqlQuery((string)query.Attribute("Name"), (string)query.Element("Sql")));
        }
    }

    public class ConnectionErrorEventArgs : EventArgs {
        public ConnectionErrorEventArgs(string connectionName, DataConnectionParametersBase connectionParameters, Exception exception) {
            ConnectionName = connectionName; ConnectionParameters = connectionParameters; Exception = exception;
        }
        public string ConnectionName { get; private set; }
        public DataConnectionParametersBase ConnectionParameters { get; set; }
        public Exception Exception { get; private set; }
        public bool Cancel { get; set; }
        public bool Handled { get; set; }
    }

    public class DBSchema {
        public DBSchema(DBTable[] tables, DBTable[] views) { Tables = tables; Views = views; }
        public DBTable[] Tables { get; private set; }
        public DBTable[] Views { get; private set; }
    }
    /// <summary>Gives the whole schema of a connection.</summary>
    public interface IDBSchemaProvider {
        DBSchema GetSchema(SqlDataConnection connection);
        void LoadColumns(SqlDataConnection connection, params DBTable[] tables);
    }
    /// <summary>Gives tables and views of a connection by name (all of them for an empty list) and their columns.</summary>
    public interface IDBSchemaProviderEx {
        DBTable[] GetTables(SqlDataConnection connection, params string[] tableList);
        DBTable[] GetViews(SqlDataConnection connection, params string[] viewList);
        void LoadColumns(SqlDataConnection connection, params DBTable[] tables);
    }
}

namespace DevExpress.DataAccess {
    public class ValidateCustomSqlQueryEventArgs : EventArgs {
        public ValidateCustomSqlQueryEventArgs(CustomSqlQuery customSqlQuery, bool valid) { CustomSqlQuery = customSqlQuery; Valid = valid; }
        public CustomSqlQuery CustomSqlQuery { get; private set; }
        public bool Valid { get; set; }
        public string ExceptionMessage { get; set; }
    }
}

namespace DevExpress.DataAccess.Web {
    /// <summary>The named connections the data source wizard offers.</summary>
    public interface IDataSourceWizardConnectionStringsProvider {
        Dictionary<string, string> GetConnectionDescriptions();
        DataConnectionParametersBase GetDataConnectionParameters(string name);
    }
    public interface IDataSourceWizardDBSchemaProviderExFactory {
        IDBSchemaProviderEx Create();
    }
    public interface ISqlDataSourceWizardCustomizationService {
        bool IsCustomSqlDisabled { get; }
        DevExpress.DataAccess.Wizard.Services.ICustomQueryValidator CustomQueryValidator { get; }
    }
    /// <summary>Fills an object data source with the application's own objects.</summary>
    public interface IObjectDataSourceCustomFillService {
        object GetData(string dataSourceName, string dataMember);
    }
}

namespace DevExpress.DataAccess.Wizard.Services {
    public interface ICustomQueryValidator {
        bool Validate(DataConnectionParametersBase connectionParameters, string sql, ref string message);
    }
    /// <summary>The default check of custom SQL: one SELECT statement only.</summary>
    public class CustomQueryValidator : ICustomQueryValidator {
        public virtual bool Validate(DataConnectionParametersBase connectionParameters, string sql, ref string message) {
            string text = (sql ?? string.Empty).Trim().TrimEnd(';').Trim();
            if(!text.StartsWith("select", StringComparison.OrdinalIgnoreCase) || text.Contains(";")) {
                message = "A custom SQL query should contain only one SELECT statement.";
                return false;
            }
            return true;
        }
    }
}

namespace DevExpress.DataAccess.Native.Sql {
    public interface IDataConnectionParametersService {
        DataConnectionParametersBase RaiseConfigureDataConnection(string connectionName, DataConnectionParametersBase connectionParameters);
        DataConnectionParametersBase RaiseHandleConnectionError(ConnectionErrorEventArgs args);
    }
}

namespace DevExpress.DataAccess.Native.Web {
    /// <summary>An XML element of a collection that the client reads as one array element.</summary>
    public class ArrayElementInfo {
        public ArrayElementInfo(string collectionName, string elementName) { CollectionName = collectionName; ElementName = elementName; }
        public string CollectionName { get; private set; }
        public string ElementName { get; private set; }
    }

    /// <summary>
    /// Reshapes XML for the client's JSON: the children of each collection element become Item1,
    /// Item2... with their own name kept in an ItemType attribute, so order and kind survive the
    /// JSON object; UnPatch restores them.
    /// </summary>
    public class XmlToJsonAdapter {
        const string ItemPrefix = "Item";
        const string ItemTypeAttribute = "ItemType";
        readonly HashSet<string> collectionNames;
        public XmlToJsonAdapter(string[] collectionNames, IEnumerable<ArrayElementInfo> arrayElementNames) {
            this.collectionNames = new HashSet<string>(collectionNames ?? new string[0]);
            ArrayElements = (arrayElementNames ?? Enumerable.Empty<ArrayElementInfo>()).ToList();
        }
        public IList<ArrayElementInfo> ArrayElements { get; private set; }
        public virtual void Patch(XElement itemsElement) {
            foreach(XElement collection in CollectionsOf(itemsElement)) {
                int index = 1;
                foreach(XElement child in collection.Elements().ToList()) {
                    child.SetAttributeValue(ItemTypeAttribute, child.Name.LocalName);
                    child.Name = ItemPrefix + index++;
                }
            }
        }
        public virtual void UnPatch(XElement itemsElement) {
            foreach(XElement collection in CollectionsOf(itemsElement)) {
                List<XElement> children = collection.Elements().ToList();
                foreach(XElement child in children) {
                    XAttribute type = child.Attribute(ItemTypeAttribute);
                    if(type == null) continue;
                    child.Name = type.Value;
                    type.Remove();
                }
            }
        }
        IEnumerable<XElement> CollectionsOf(XElement element) {
            return element.DescendantsAndSelf().Where(e => collectionNames.Contains(e.Name.LocalName)).ToList();
        }
    }

    public class DataSourceParameters {
        public string ConnectionString { get; set; }
        public string DataSourceBase64 { get; set; }
    }
    public interface ISqlDataSourceFactory {
        SqlDataSource CreateFromConnectionName(string connectionName);
        SqlDataSource CreateFromBase64(string dataSourceBase64);
    }
    public interface ISqlDataSourceLogger {
        void LogException(Exception exception);
    }
    public interface ISqlDataSourceServiceCore {
        string GetDBSchema(DataSourceParameters parameters, string tableName, bool includeProcedures);
        string GetSelectStatement(DataSourceParameters parameters, string sqlQueryJson, out SelectQuery resultQuery, bool validate);
        object GetDataPreview(DataSourceParameters parameters, string sqlQueryJson);
    }
    public class SqlDataSourceServiceCoreContext {
        public ISqlDataSourceFactory DataSourceFactory { get; set; }
        public IDataSourceWizardDBSchemaProviderExFactory DBSchemaProviderExFactory { get; set; }
        public IDataConnectionParametersService DataConnectionService { get; set; }
        public ISqlDataSourceWizardCustomizationService DataSourceWizardCustomizationService { get; set; }
        public ISqlDataSourceLogger Logger { get; set; }
    }

    /// <summary>
    /// The SQL wizard's server side. The schema comes from the context's schema provider, for the
    /// data source's connection as the connection service configures it; errors go to the logger.
    /// Building and running queries needs DevExpress's query engine, which the stand-in lacks.
    /// </summary>
    public class SqlDataSourceServiceCore : ISqlDataSourceServiceCore {
        readonly SqlDataSourceServiceCoreContext context;
        public SqlDataSourceServiceCore(SqlDataSourceServiceCoreContext context) { this.context = context; }
        public string GetDBSchema(DataSourceParameters parameters, string tableName, bool includeProcedures) {
            try {
                SqlDataConnection connection = GetConnection(parameters);
                IDBSchemaProviderEx provider = context.DBSchemaProviderExFactory.Create();
                string[] names = string.IsNullOrEmpty(tableName) ? new string[0] : new[] { tableName };
                DBTable[] tables = provider.GetTables(connection, names);
                DBTable[] views = provider.GetViews(connection, names);
                if(!string.IsNullOrEmpty(tableName))
                    provider.LoadColumns(connection, tables.Concat(views).ToArray());
                return new JavaScriptSerializer().Serialize(new {
                    tables = tables.Concat(views).Select(t => new {
                        name = t.Name, isView = t.IsView,
                        columns = t.Columns.Select(c => new { name = c.Name, type = c.ColumnType.ToString(), size = c.Size })
                    })
                });
            } catch(Exception e) {
                context.Logger.LogException(e);
                return null;
            }
        }
        public string GetSelectStatement(DataSourceParameters parameters, string sqlQueryJson, out SelectQuery resultQuery, bool validate) {
            throw new NotSupportedException("The DevExpress stand-in has no query builder.");
        }
        public object GetDataPreview(DataSourceParameters parameters, string sqlQueryJson) {
            throw new NotSupportedException("The DevExpress stand-in has no query runner.");
        }
        SqlDataConnection GetConnection(DataSourceParameters parameters) {
            SqlDataSource dataSource = !string.IsNullOrEmpty(parameters.DataSourceBase64)
                ? context.DataSourceFactory.CreateFromBase64(parameters.DataSourceBase64)
                : context.DataSourceFactory.CreateFromConnectionName(parameters.ConnectionString);
            DataConnectionParametersBase connectionParameters = context.DataConnectionService.RaiseConfigureDataConnection(dataSource.ConnectionName, dataSource.ConnectionParameters);
            return new SqlDataConnection(dataSource.ConnectionName, connectionParameters);
        }
    }
}
