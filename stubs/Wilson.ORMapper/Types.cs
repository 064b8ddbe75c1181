// Stand-in for Wilson ORMapper (Wilson.ORMapper assembly): enums, interfaces and small types.
using System;
using System.Data;

namespace Wilson.ORMapper
{
    /// <summary>
    /// Database kinds the callers name. The stand-in opens every connection on MariaDB whatever the
    /// value; the value only tells the callers which SQL they write. MSSQL is another name of MsSql;
    /// value 5 is a SQL Server kind and 6 an Oracle kind, as the callers test them.
    /// </summary>
    public enum Provider
    {
        // SqlDotNet: the SQL Server .NET provider, the one a SQL Server connection string gets.
        MsSql = 0, MSSQL = 0, SqlDotNet = 0, Access = 1, Oracle = 2, Sqlite = 3, MySQL = 4, SqlClient2005 = 5, OracleODP = 6,
        MsSql2000, Sql2000, SqlClient, SQLClient, SQLClientXml, MSSqlServer, MSSqlServerCE, MSSQLCE, MSOLAP,
        OracleManaged, OracleDirect, OracleClient, OracleDotNET, OleDbOracle, MSAccess, Jet, JetOLEDB,
        OleDb, OLEDB, Odbc, GenericOdbc, GenericOle, Postgres, SQLite
    }

    public enum InitialState { Inserted, Unchanged, Updated, Deleted }

    public enum KeyType { Auto, Guid, User, Composite, None, Primary }

    public enum PersistType { Persist, ReadOnly, Concurrent, Both }

    public enum ConcurrencyType { None, Improved, Ignore, IncludeAll }

    public enum StringParameterType { Default, VarChar, NVarChar }

    public enum DataTypeEnum { dbText, dbMemo, dbInteger, dbLong, dbByte, dbBoolean, dbDate, dbDecimal, dbDouble, dbSingle, dbCurrency, dbGUID, dbBinary }

    /// <summary>What a command sent through an interceptor does.</summary>
    public enum CommandInfo { Select, Insert, Update, Delete, BeforeSave, AfterSave, BeforeDelete, AfterDelete, Other }

    /// <summary>Reads and writes an object's mapped members by member name (instead of reflection).</summary>
    public interface IObjectHelper
    {
        object this[string memberName] { get; set; }
    }

    /// <summary>Told about the persistence of the object.</summary>
    public interface IObjectNotification
    {
        void OnCreated(Transaction transaction);
        void OnCreating(Transaction transaction);
        void OnDeleted(Transaction transaction);
        void OnDeleting(Transaction transaction);
        void OnMaterialized(IDataRecord dataRecord);
        void OnPersistError(Transaction transaction, Exception exception);
        void OnUpdated(Transaction transaction);
        void OnUpdating(Transaction transaction);
    }

    /// <summary>Gives the key an ObjectSet files the object under.</summary>
    public interface IObjectSetKey
    {
        object GetObjectKey();
    }

    /// <summary>Sees every command before it runs.</summary>
    public interface IInterceptCommand
    {
        void InterceptCommand(Guid transactionId, Type entityType, CommandInfo commandInfo, IDbCommand dbCommand);
    }

    /// <summary>Raised when a change cannot be persisted.</summary>
    [Serializable]
    public class PersistenceException : Exception
    {
        public PersistenceException(string message) : base(message) { }
        public PersistenceException(string message, Exception innerException) : base(message, innerException) { }
        protected PersistenceException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }

    /// <summary>A stored procedure call returning objects or a value.</summary>
    public class SelectProcedure
    {
        private readonly System.Collections.Generic.List<Internals.Parameter> _parameters = new System.Collections.Generic.List<Internals.Parameter>();

        public SelectProcedure(Type objectType, string procedureName)
        {
            ObjectType = objectType;
            ProcedureName = procedureName;
        }

        public Type ObjectType { get; private set; }
        public string ProcedureName { get; private set; }
        public Internals.Parameter[] Parameters { get { return _parameters.ToArray(); } }

        public void AddParameter(string name, object value)
        {
            _parameters.Add(new Internals.Parameter(name, value, null));
        }
    }


    /// <summary>Value helpers.</summary>
    public class QueryHelper
    {
        private readonly CustomProvider _provider;

        internal QueryHelper(CustomProvider provider) { _provider = provider; }

        /// <summary>A value written as an SQL literal.</summary>
        public string CleanValue(object value)
        {
            if (value == null || value == DBNull.Value)
                return "NULL";
            if (value is string s)
                return "'" + s.Replace("'", "''").Replace("\\", "\\\\") + "'";
            if (value is DateTime d)
                return "'" + d.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            if (value is bool b)
                return b ? "1" : "0";
            if (value is Guid g)
                return "'" + g + "'";
            if (value is Enum)
                return Convert.ToInt64(value).ToString();
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string CleanValue(DateTime value, CustomProvider provider)
        {
            return "'" + value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
        }

        /// <summary>Converts a database value to a member's type (nullable and enum aware).</summary>
        public static object ChangeType(object value, Type type)
        {
            if (value == null || value == DBNull.Value)
                return null;
            if (type == null || type == typeof(object) || type.IsInstanceOfType(value))
                return value;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
                return value is string es ? Enum.Parse(target, es) : Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target)));
            if (target == typeof(Guid))
                return value is byte[] bytes ? new Guid(bytes) : new Guid(value.ToString());
            if (target == typeof(bool) && value is string bs)
                return bs == "1" || bs.Equals("true", StringComparison.OrdinalIgnoreCase) || bs.Equals("Y", StringComparison.OrdinalIgnoreCase);
            if (target == typeof(string) && value is byte[] text)
                return System.Text.Encoding.UTF8.GetString(text);
            if (target == typeof(TimeSpan) && value is DateTime dt)
                return dt.TimeOfDay;
            return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
