// Stand-in for Wilson ORMapper (Wilson.ORMapper assembly): the object space (mapping, object
// tracking, queries and commands) and its transactions. Every connection is a MySqlConnector
// connection to MariaDB, which stands in for the database server, whatever Provider is given.
// The SQL built here is MariaDB's and takes values as parameters; given SQL is run as it is.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using MySqlConnector;
using Wilson.ORMapper.Internals;

// The data access stand-in reads connection strings as this one does (Connection.ToMySqlConnectionString).
[assembly: InternalsVisibleTo("DevExpress.DataAccess")]

namespace Wilson.ORMapper
{
    /// <summary>The database the object space talks to and its SQL conventions.</summary>
    public class CustomProvider
    {
        internal CustomProvider(Provider provider) { Provider = provider; }

        public Provider Provider { get; private set; }

        public bool IsOracleProvider
        {
            get { return Provider == Provider.Oracle || Provider == Provider.OracleODP || Provider == Provider.OracleManaged || Provider == Provider.OracleClient || Provider == Provider.OracleDotNET || Provider == Provider.OleDbOracle || Provider == Provider.OracleDirect; }
        }

        public string PageQueryHint { get; set; }

        public string ConcatenationOperator { get { return "||"; } }

        public string ParameterPrefix { get { return "@"; } }

        /// <summary>The parameter name for a field or value name.</summary>
        public string GetParameterDefault(string name)
        {
            return "@" + name.TrimStart('_', '@').Replace(".", "_").Replace(" ", "_");
        }
    }

    /// <summary>Maps objects to rows: loads, tracks and persists them.</summary>
    public class ObjectSpace : IDisposable
    {
        private readonly Context _context;
        private readonly Dictionary<object, TrackedObject> _tracked = new Dictionary<object, TrackedObject>(ReferenceComparer.Instance);

        public ObjectSpace(Stream mappingStream, string connectionString, Provider provider)
            : this(mappingStream, connectionString, provider, 20, 5) { }

        public ObjectSpace(Stream mappingStream, string connectionString, Provider provider, int sessionMinutes, int cleanupMinutes)
        {
            _context = new Context(new Mappings(mappingStream, new CustomProvider(provider)), new CustomProvider(provider), connectionString);
        }

        private ObjectSpace(Context context)
        {
            _context = context;
        }

        public Context Context { get { return _context; } }

        public QueryHelper QueryHelper { get { return new QueryHelper(_context.Provider); } }

        public bool EnableDynamicSetter { get; set; }

        public bool CanCreateDynamicSetter { get { return true; } }

        /// <summary>An object space on the same mapping and database with its own tracking.</summary>
        public ObjectSpace IsolatedContext { get { return new ObjectSpace(_context); } }

        public void SetInterceptor(IInterceptCommand interceptor) { _context.Interceptor = interceptor; }

        #region Tracking

        internal class TrackedObject
        {
            public InitialState State;
            public Dictionary<string, object> Original;
        }

        internal static object[] Snapshot(EntityMap map, object obj, out Dictionary<string, object> values)
        {
            values = map.Fields.ToDictionary(f => f.Member, f => f.GetValue(obj));
            return null;
        }

        /// <summary>Starts tracking the object: Inserted is written by an INSERT, Unchanged by an UPDATE of what changed after now.</summary>
        public void StartTracking(object entityObject, InitialState initialState)
        {
            EntityMap map = _context.Mappings.Require(entityObject.GetType());
            Dictionary<string, object> values;
            Snapshot(map, entityObject, out values);
            _tracked[entityObject] = new TrackedObject { State = initialState, Original = values };
        }

        public void EndTracking(object entityObject)
        {
            _tracked.Remove(entityObject);
        }

        public void MarkForDeletion(object entityObject)
        {
            TrackedObject tracked;
            if (!_tracked.TryGetValue(entityObject, out tracked))
                throw new PersistenceException("Object is not tracked: " + entityObject.GetType());
            tracked.State = InitialState.Deleted;
        }

        public InitialState GetObjectState(object entityObject)
        {
            TrackedObject tracked;
            if (!_tracked.TryGetValue(entityObject, out tracked))
                throw new PersistenceException("Object is not tracked: " + entityObject.GetType());
            return tracked.State;
        }

        internal TrackedObject GetTracked(object entityObject)
        {
            TrackedObject tracked;
            _tracked.TryGetValue(entityObject, out tracked);
            return tracked;
        }

        /// <summary>Writes the object's tracked changes in its own transaction.</summary>
        public void PersistChanges(object entityObject)
        {
            using (Transaction tx = BeginTransaction())
            {
                tx.PersistChanges(entityObject);
                tx.Commit();
            }
        }

        #endregion

        #region Transactions

        public Transaction BeginTransaction()
        {
            return BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public Transaction BeginTransaction(IsolationLevel isolationLevel)
        {
            return new Transaction(this, isolationLevel);
        }

        #endregion

        #region Reading

        public T GetObject<T>(object objectKey)
        {
            return (T)GetObject(typeof(T), objectKey);
        }

        public object GetObject(Type objectType, object objectKey)
        {
            return _context.GetObject(null, objectType, objectKey);
        }

        public ObjectReader GetObjectReader(ObjectQuery query)
        {
            return _context.GetObjectReader(null, query, true);
        }

        public ObjectReader GetObjectReader(ObjectQuery query, Parameter[] parameters)
        {
            return _context.GetObjectReader(null, query, true, parameters);
        }

        public ObjectReader GetObjectReader(Type objectType, string whereClause)
        {
            return _context.GetObjectReader(null, new ObjectQuery(objectType, whereClause, null), true);
        }

        public ObjectSet GetObjectSet(ObjectQuery query)
        {
            return _context.GetObjectSet(_context.GetObjectReader(null, query, true));
        }

        public DataSet GetDataSet(string sql) { return _context.Connection.GetDataSet(null, sql, null); }

        public DataSet GetDataSet(string sql, Parameter[] parameters) { return _context.Connection.GetDataSet(null, sql, parameters); }

        public DataSet GetDataSet(ObjectQuery query, Parameter[] parameters) { return _context.GetDataSet(null, query, null, parameters); }

        public DataSet GetDataSet(ObjectQuery query, string[] selectFields, Parameter[] parameters) { return _context.GetDataSet(null, query, selectFields, parameters); }

        public object ExecuteScalar(string sql) { return _context.Connection.GetScalarValue(null, CommandInfo.Other, sql); }

        public object ExecuteScalar(Type objectType, string sql, Parameter[] parameters) { return _context.Connection.GetScalarValue(null, objectType, CommandInfo.Other, sql, parameters); }

        #endregion

        #region Commands

        public int ExecuteCommand(string sql) { return _context.Connection.ExecuteCommand(null, null, CommandInfo.Other, sql, null); }

        public int ExecuteCommand(string sql, Parameter[] parameters) { return _context.Connection.ExecuteCommand(null, null, CommandInfo.Other, sql, parameters); }

        public int ExecuteDelete(Type objectType, string whereClause) { return _context.ExecuteDelete(null, objectType, whereClause, null); }

        public int ExecuteDelete(Type objectType, string whereClause, Parameter[] parameters) { return _context.ExecuteDelete(null, objectType, whereClause, parameters); }

        public int ExecuteUpdate(Type objectType, string whereClause, string updateClause, Parameter[] parameters)
        {
            return _context.ExecuteUpdate(null, objectType, whereClause, updateClause, parameters);
        }

        public object ExecuteProcedure(SelectProcedure procedure) { return _context.ExecuteProcedure(null, procedure); }

        #endregion

        public void Dispose()
        {
            _tracked.Clear();
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
        }
    }

    /// <summary>A database transaction of an object space: queries and commands run in it, and PersistChanges writes tracked objects.</summary>
    public class Transaction : IDisposable
    {
        private readonly ObjectSpace _objectSpace;
        private MySqlConnection _connection;
        private MySqlTransaction _transaction;

        internal Transaction(ObjectSpace objectSpace, IsolationLevel isolationLevel)
        {
            _objectSpace = objectSpace;
            Id = Guid.NewGuid();
            _connection = objectSpace.Context.Connection.Open();
            _transaction = _connection.BeginTransaction(isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : isolationLevel);
        }

        public Guid Id { get; private set; }

        public bool IsValid { get { return _transaction != null; } }

        internal MySqlTransaction DbTransaction
        {
            get
            {
                if (_transaction == null)
                    throw new InvalidOperationException("The transaction has been committed or rolled back");
                return _transaction;
            }
        }

        private Context Context { get { return _objectSpace.Context; } }

        public T GetObject<T>(object objectKey) { return (T)GetObject(typeof(T), objectKey); }

        public object GetObject(Type objectType, object objectKey) { return Context.GetObject(this, objectType, objectKey); }

        public ObjectReader GetObjectReader(ObjectQuery query) { return Context.GetObjectReader(this, query, true); }

        public DataSet GetDataSet(string sql) { return Context.Connection.GetDataSet(this, sql, null); }

        public DataSet GetDataSet(string sql, Parameter[] parameters) { return Context.Connection.GetDataSet(this, sql, parameters); }

        public DataSet GetDataSet(ObjectQuery query, Parameter[] parameters) { return Context.GetDataSet(this, query, null, parameters); }

        public DataSet GetDataSet(ObjectQuery query, string[] selectFields, Parameter[] parameters) { return Context.GetDataSet(this, query, selectFields, parameters); }

        public IDataReader GetDataReader(Type objectType, CommandInfo commandInfo, string sql, params Parameter[] parameters)
        {
            return Context.Connection.GetDataReader(this, objectType, commandInfo, sql, parameters);
        }

        public object ExecuteScalar(string sql) { return Context.Connection.GetScalarValue(this, null, CommandInfo.Other, sql, null); }

        public object ExecuteScalar(Type objectType, string sql, Parameter[] parameters) { return Context.Connection.GetScalarValue(this, objectType, CommandInfo.Other, sql, parameters); }

        public int ExecuteCommand(string sql) { return Context.Connection.ExecuteCommand(this, null, CommandInfo.Other, sql, null); }

        public int ExecuteCommand(string sql, Parameter[] parameters) { return Context.Connection.ExecuteCommand(this, null, CommandInfo.Other, sql, parameters); }

        public int ExecuteDelete(Type objectType, string whereClause) { return Context.ExecuteDelete(this, objectType, whereClause, null); }

        public int ExecuteDelete(Type objectType, string whereClause, Parameter[] parameters) { return Context.ExecuteDelete(this, objectType, whereClause, parameters); }

        public int ExecuteUpdate(Type objectType, string whereClause, string updateClause, Parameter[] parameters)
        {
            return Context.ExecuteUpdate(this, objectType, whereClause, updateClause, parameters);
        }

        public object ExecuteProcedure(SelectProcedure procedure) { return Context.ExecuteProcedure(this, procedure); }

        /// <summary>Writes the tracked object: INSERT, UPDATE of the changed members (by its original key) or DELETE.</summary>
        public void PersistChanges(object entityObject)
        {
            ObjectSpace.TrackedObject tracked = _objectSpace.GetTracked(entityObject);
            if (tracked == null)
                throw new PersistenceException("Object is not tracked: " + entityObject.GetType());
            var notify = entityObject as IObjectNotification;
            try
            {
                switch (tracked.State)
                {
                    case InitialState.Inserted:
                        notify?.OnCreating(this);
                        Context.Insert(this, entityObject);
                        notify?.OnCreated(this);
                        break;
                    case InitialState.Deleted:
                        notify?.OnDeleting(this);
                        Context.Delete(this, entityObject, tracked.Original);
                        notify?.OnDeleted(this);
                        _objectSpace.EndTracking(entityObject);
                        return;
                    default:
                        notify?.OnUpdating(this);
                        Context.Update(this, entityObject, tracked.Original);
                        notify?.OnUpdated(this);
                        break;
                }
            }
            catch (Exception ex)
            {
                notify?.OnPersistError(this, ex);
                throw;
            }
            _objectSpace.StartTracking(entityObject, InitialState.Unchanged);
        }

        public void Commit()
        {
            DbTransaction.Commit();
            Close();
        }

        public void Rollback()
        {
            DbTransaction.Rollback();
            Close();
        }

        private void Close()
        {
            _transaction?.Dispose();
            _transaction = null;
            _connection?.Dispose();
            _connection = null;
        }

        public void Dispose()
        {
            if (_transaction != null)
            {
                try { _transaction.Rollback(); } catch (Exception) { }
            }
            Close();
        }
    }
}

namespace Wilson.ORMapper.Internals
{
    /// <summary>A named command parameter.</summary>
    [Serializable]
    public class Parameter
    {
        public Parameter(string name, object value, object dbType)
        {
            Name = name;
            Value = value;
            DbType = dbType;
        }

        public string Name { get; private set; }
        public object Value { get; set; }
        public object DbType { get; private set; }

        public override string ToString() { return Name + "=" + Value; }
    }

    /// <summary>The key of a mapped object (one value, or an object[] for a composite key).</summary>
    public class EntityKey
    {
        private static int lastTemporaryKey;

        /// <summary>A new object with an auto key and none yet is given a temporary key, negative and one less each time, until its insert reads the database's.</summary>
        public EntityKey(Context context, object entityObject, bool isPersisted)
        {
            EntityMap map = context.Mappings.Require(entityObject.GetType());
            Type = entityObject.GetType();
            FieldMap[] keys = map.KeyFields;
            if (keys.Length == 1 && !isPersisted && map.KeyType == KeyType.Auto && IsNull(keys[0].GetValue(entityObject), false))
                keys[0].SetValue(entityObject, System.Threading.Interlocked.Decrement(ref lastTemporaryKey));
            if (keys.Length == 1)
                Value = keys[0].GetValue(entityObject);
            else
                Value = keys.Select(k => k.GetValue(entityObject)).ToArray();
        }

        public Type Type { get; private set; }

        public object Value { get; private set; }

        /// <summary>A key that is null, DBNull, empty, zero or Guid.Empty (with checkEmpty: zero/empty count as null only for new keys).</summary>
        public static bool IsNull(object keyValue, bool isInitialized)
        {
            if (keyValue == null || keyValue == DBNull.Value)
                return true;
            if (keyValue is string s)
                return s.Length == 0;
            if (keyValue is Guid g)
                return g == Guid.Empty;
            if (!isInitialized && (keyValue is int || keyValue is long || keyValue is short || keyValue is decimal))
                return Convert.ToDecimal(keyValue) == 0;
            return false;
        }

        public override bool Equals(object obj)
        {
            var other = obj as EntityKey;
            if (other == null || other.Type != Type)
                return false;
            if (Value is object[] a && other.Value is object[] b)
                return a.SequenceEqual(b);
            return Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            return Value is object[] a ? a.Aggregate(17, (h, v) => h * 31 + (v?.GetHashCode() ?? 0)) : (Value?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return Value is object[] a ? string.Join(",", a) : Convert.ToString(Value);
        }
    }

    /// <summary>Opens connections and runs commands (all on MariaDB through MySqlConnector).</summary>
    public class Connection
    {
        private readonly Context _context;
        private readonly string _connectionString;

        internal Connection(Context context, string connectionString)
        {
            _context = context;
            _connectionString = ToMySqlConnectionString(connectionString);
            CommandTimeout = 30;
        }

        public int CommandTimeout { get; set; }

        public StringParameterType StringParameterType { get; set; }

        /// <summary>
        /// Reads a connection string written for SQL Server (Data Source=host[,port];Initial Catalog=db;
        /// User ID=..;Password=..) or for MySQL, keeping the keywords MariaDB takes.
        /// </summary>
        internal static string ToMySqlConnectionString(string connectionString)
        {
            var source = new DbConnectionStringBuilder { ConnectionString = connectionString ?? string.Empty };
            var target = new MySqlConnectionStringBuilder();
            foreach (string key in source.Keys)
            {
                string value = Convert.ToString(source[key]);
                switch (key.ToLowerInvariant())
                {
                    case "data source":
                    case "server":
                    case "host":
                        string[] parts = value.Split(',');
                        target.Server = parts[0];
                        if (parts.Length > 1)
                            target.Port = uint.Parse(parts[1]);
                        break;
                    case "port": target.Port = uint.Parse(value); break;
                    case "initial catalog":
                    case "database": target.Database = value; break;
                    case "user id":
                    case "uid":
                    case "user": target.UserID = value; break;
                    case "password":
                    case "pwd": target.Password = value; break;
                    case "connect timeout":
                    case "connection timeout": target.ConnectionTimeout = uint.Parse(value); break;
                }
            }
            target.AllowUserVariables = true;
            return target.ConnectionString;
        }

        internal MySqlConnection Open()
        {
            var connection = new MySqlConnection(_connectionString);
            connection.Open();
            return connection;
        }

        private MySqlCommand CreateCommand(Transaction transaction, MySqlConnection connection, Type objectType, CommandInfo info, string sql, Parameter[] parameters)
        {
            var command = new MySqlCommand(SqlServerDialect.ToMariaDb(sql), connection, transaction?.DbTransaction) { CommandTimeout = CommandTimeout };
            if (parameters != null)
            {
                foreach (Parameter p in parameters.Where(p => p != null))
                {
                    object value = p.Value;
                    if (value == null)
                        value = DBNull.Value;
                    else if (value is Enum)
                        value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
                    command.Parameters.AddWithValue(p.Name, value);
                }
            }
            _context.Interceptor?.InterceptCommand(transaction?.Id ?? Guid.Empty, objectType, info, command);
            return command;
        }

        private T Run<T>(Transaction transaction, Func<MySqlConnection, T> work)
        {
            if (transaction != null)
                return work(transaction.DbTransaction.Connection);
            using (MySqlConnection connection = Open())
                return work(connection);
        }

        internal DataTable GetDataTable(Transaction transaction, Type objectType, CommandInfo info, string sql, Parameter[] parameters)
        {
            return Run(transaction, connection =>
            {
                using (MySqlCommand command = CreateCommand(transaction, connection, objectType, info, sql, parameters))
                using (MySqlDataReader reader = command.ExecuteReader())
                {
                    var table = new DataTable("Table");
                    table.Load(reader);
                    return table;
                }
            });
        }

        /// <summary>Runs the query and hands back its rows (read in full, so the connection is free again).</summary>
        public IDataReader GetDataReader(Type objectType, CommandInfo commandInfo, string sql, params Parameter[] parameters)
        {
            return GetDataReader(null, objectType, commandInfo, sql, parameters);
        }

        internal IDataReader GetDataReader(Transaction transaction, Type objectType, CommandInfo commandInfo, string sql, Parameter[] parameters)
        {
            return GetDataTable(transaction, objectType, commandInfo, sql, parameters).CreateDataReader();
        }

        public object GetScalarValue(Type objectType, CommandInfo commandInfo, string sql, params Parameter[] parameters)
        {
            return GetScalarValue(null, objectType, commandInfo, sql, parameters);
        }

        internal object GetScalarValue(Transaction transaction, Type objectType, CommandInfo commandInfo, string sql, Parameter[] parameters)
        {
            return Run(transaction, connection =>
            {
                using (MySqlCommand command = CreateCommand(transaction, connection, objectType, commandInfo, sql, parameters))
                    return command.ExecuteScalar();
            });
        }

        internal int ExecuteCommand(Transaction transaction, Type objectType, CommandInfo commandInfo, string sql, Parameter[] parameters)
        {
            return Run(transaction, connection =>
            {
                using (MySqlCommand command = CreateCommand(transaction, connection, objectType, commandInfo, sql, parameters))
                    return command.ExecuteNonQuery();
            });
        }

        internal DataSet GetDataSet(Transaction transaction, string sql, Parameter[] parameters)
        {
            var set = new DataSet();
            set.Tables.Add(GetDataTable(transaction, null, CommandInfo.Select, sql, parameters));
            return set;
        }
    }

    /// <summary>The mapping, provider and connection shared by an object space and its isolated contexts.</summary>
    public class Context
    {
        internal Context(Mappings mappings, CustomProvider provider, string connectionString)
        {
            Mappings = mappings;
            Provider = provider;
            Connection = new Connection(this, connectionString);
        }

        public Mappings Mappings { get; private set; }
        public CustomProvider Provider { get; private set; }
        public Connection Connection { get; private set; }
        internal IInterceptCommand Interceptor { get; set; }

        #region Loading objects

        private object Materialize(EntityMap map, Type type, DataRow row)
        {
            object obj = Activator.CreateInstance(type, true);
            List<FieldMap> fields = map.Fields;
            for (int i = 0; i < fields.Count; i++)
                fields[i].SetValue(obj, row[i]);
            (obj as IObjectNotification)?.OnMaterialized(new DataRowRecord(row));
            return obj;
        }

        internal object GetObject(Transaction transaction, Type type, object key)
        {
            EntityMap map = Mappings.Require(type);
            Commands commands = Mappings.Commands(type);
            FieldMap[] keys = map.KeyFields;
            object[] values = keys.Length == 1 ? new[] { key } : (object[])key;
            Parameter[] parameters = keys.Select((k, i) => new Parameter(k.Parameter, values[i], null)).ToArray();
            DataTable table = Connection.GetDataTable(transaction, type, CommandInfo.Select, commands.Select(commands.KeyWhere(string.Empty), null), parameters);
            return table.Rows.Count == 0 ? null : Materialize(map, type, table.Rows[0]);
        }

        public ObjectReader GetObjectReader(Transaction transaction, ObjectQuery query, bool firstLevel, params Parameter[] parameters)
        {
            EntityMap map = Mappings.Require(query.ObjectType);
            Commands commands = Mappings.Commands(query.ObjectType);
            DataTable table = Connection.GetDataTable(transaction, query.ObjectType, CommandInfo.Select, commands.Select(query), parameters);
            var objects = new List<object>(table.Rows.Count);
            foreach (DataRow row in table.Rows)
                objects.Add(Materialize(map, query.ObjectType, row));
            int total = objects.Count;
            if (query.PageSize > 0 && !query.SkipCounts)
                total = Convert.ToInt32(Connection.GetScalarValue(transaction, query.ObjectType, CommandInfo.Select, commands.RecordCount(query.WhereClause), parameters));
            int pageCount = query.PageSize > 0 ? (total + query.PageSize - 1) / query.PageSize : 1;
            return new ObjectReader(query.ObjectType, objects, query.PageIndex, pageCount, total);
        }

        /// <summary>An OPath query with positional values.</summary>
        public ObjectReader GetObjectReader(Transaction transaction, ObjectQuery query, bool firstLevel, params object[] values)
        {
            Parameter[] parameters = (values ?? new object[0]).Select((v, i) => v as Parameter ?? new Parameter("@P" + i, v, null)).ToArray();
            return GetObjectReader(transaction, query, firstLevel, parameters);
        }

        public ObjectReader<T> GetObjectReader<T>(Transaction transaction, ObjectQuery query, bool firstLevel, params Parameter[] parameters)
        {
            return new ObjectReader<T>(GetObjectReader(transaction, query, firstLevel, parameters));
        }

        /// <summary>The reader's objects as a set filed under their keys.</summary>
        public ObjectSet GetObjectSet(ObjectReader reader)
        {
            var set = new ObjectSet(reader.ObjectType, reader.PageIndex, reader.PageCount, reader.TotalCount);
            foreach (object obj in reader)
            {
                object key = obj is IObjectSetKey k ? k.GetObjectKey() : new EntityKey(this, obj, true).Value;
                set.Add(key, obj);
            }
            return set;
        }

        internal DataSet GetDataSet(Transaction transaction, ObjectQuery query, string[] selectFields, Parameter[] parameters)
        {
            Commands commands = Mappings.Commands(query.ObjectType);
            string sql = commands.Select(query);
            if (selectFields != null && selectFields.Length > 0)
                sql = "SELECT " + string.Join(", ", selectFields) + sql.Substring(sql.IndexOf(" FROM ", StringComparison.Ordinal));
            var set = new DataSet();
            DataTable table = Connection.GetDataTable(transaction, query.ObjectType, CommandInfo.Select, sql, parameters);
            table.TableName = query.ObjectType.Name;
            set.Tables.Add(table);
            return set;
        }

        #endregion

        #region Writing

        internal int ExecuteDelete(Transaction transaction, Type type, string whereClause, Parameter[] parameters)
        {
            Commands commands = Mappings.Commands(type) ?? throw new MappingException("Type not mapped: " + type);
            string sql = "DELETE FROM " + commands.TableName + (string.IsNullOrEmpty(whereClause) ? string.Empty : " WHERE " + whereClause);
            return Connection.ExecuteCommand(transaction, type, CommandInfo.Delete, sql, parameters);
        }

        internal int ExecuteUpdate(Transaction transaction, Type type, string whereClause, string updateClause, Parameter[] parameters)
        {
            Commands commands = Mappings.Commands(type) ?? throw new MappingException("Type not mapped: " + type);
            string sql = "UPDATE " + commands.TableName + " SET " + updateClause + (string.IsNullOrEmpty(whereClause) ? string.Empty : " WHERE " + whereClause);
            return Connection.ExecuteCommand(transaction, type, CommandInfo.Update, sql, parameters);
        }

        internal object ExecuteProcedure(Transaction transaction, SelectProcedure procedure)
        {
            Parameter[] parameters = procedure.Parameters;
            string sql = "CALL " + procedure.ProcedureName + "(" + string.Join(", ", parameters.Select(p => p.Name)) + ")";
            return Connection.GetScalarValue(transaction, procedure.ObjectType, CommandInfo.Other, sql, parameters);
        }

        internal void Insert(Transaction transaction, object obj)
        {
            EntityMap map = Mappings.Require(obj.GetType());
            Commands commands = Mappings.Commands(obj.GetType());
            var fields = map.WriteFields.Where(f => !(map.KeyType == KeyType.Auto && map.KeyFields.Contains(f))).ToList();
            string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", commands.TableName,
                string.Join(", ", fields.Select(f => commands.GetDelimited(f.Field))),
                string.Join(", ", fields.Select(f => f.Parameter)));
            Connection.ExecuteCommand(transaction, obj.GetType(), CommandInfo.Insert, sql,
                fields.Select(f => new Parameter(f.Parameter, f.GetValue(obj), null)).ToArray());
            if (map.KeyType == KeyType.Auto)
            {
                object id = Connection.GetScalarValue(transaction, obj.GetType(), CommandInfo.Insert, "SELECT LAST_INSERT_ID()", null);
                map.KeyFields[0].SetValue(obj, id);
            }
        }

        private static Parameter[] KeyParameters(EntityMap map, Dictionary<string, object> original, object obj)
        {
            return map.KeyFields.Select(k => new Parameter(k.Parameter + "_Key",
                original != null && original.ContainsKey(k.Member) ? original[k.Member] : k.GetValue(obj), null)).ToArray();
        }

        internal void Update(Transaction transaction, object obj, Dictionary<string, object> original)
        {
            EntityMap map = Mappings.Require(obj.GetType());
            Commands commands = Mappings.Commands(obj.GetType());
            var changed = map.WriteFields.Where(f => original == null || !Equals(f.GetValue(obj), original[f.Member])).ToList();
            if (changed.Count == 0)
                return;
            string sql = string.Format("UPDATE {0} SET {1} WHERE {2}", commands.TableName,
                string.Join(", ", changed.Select(f => commands.GetDelimited(f.Field) + " = " + f.Parameter)),
                commands.KeyWhere("_Key"));
            var parameters = changed.Select(f => new Parameter(f.Parameter, f.GetValue(obj), null)).Concat(KeyParameters(map, original, obj)).ToArray();
            if (Connection.ExecuteCommand(transaction, obj.GetType(), CommandInfo.Update, sql, parameters) == 0)
                throw new PersistenceException(string.Format("Update of {0} failed: the row was not found (changed or deleted by another user)", obj.GetType().Name));
        }

        internal void Delete(Transaction transaction, object obj, Dictionary<string, object> original)
        {
            EntityMap map = Mappings.Require(obj.GetType());
            Commands commands = Mappings.Commands(obj.GetType());
            string sql = string.Format("DELETE FROM {0} WHERE {1}", commands.TableName, commands.KeyWhere("_Key"));
            Connection.ExecuteCommand(transaction, obj.GetType(), CommandInfo.Delete, sql, KeyParameters(map, original, obj));
        }

        #endregion

        /// <summary>A DataRow seen as an IDataRecord.</summary>
        private sealed class DataRowRecord : IDataRecord
        {
            private readonly DataRow _row;
            public DataRowRecord(DataRow row) { _row = row; }
            public int FieldCount { get { return _row.Table.Columns.Count; } }
            public object this[int i] { get { return _row[i]; } }
            public object this[string name] { get { return _row[name]; } }
            public string GetName(int i) { return _row.Table.Columns[i].ColumnName; }
            public int GetOrdinal(string name) { return _row.Table.Columns.IndexOf(name); }
            public object GetValue(int i) { return _row[i]; }
            public bool IsDBNull(int i) { return _row.IsNull(i); }
            public Type GetFieldType(int i) { return _row.Table.Columns[i].DataType; }
            public string GetDataTypeName(int i) { return GetFieldType(i).Name; }
            public int GetValues(object[] values) { int n = Math.Min(values.Length, FieldCount); Array.Copy(_row.ItemArray, values, n); return n; }
            public bool GetBoolean(int i) { return Convert.ToBoolean(_row[i]); }
            public byte GetByte(int i) { return Convert.ToByte(_row[i]); }
            public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
            public char GetChar(int i) { return Convert.ToChar(_row[i]); }
            public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
            public IDataReader GetData(int i) { throw new NotSupportedException(); }
            public DateTime GetDateTime(int i) { return Convert.ToDateTime(_row[i]); }
            public decimal GetDecimal(int i) { return Convert.ToDecimal(_row[i]); }
            public double GetDouble(int i) { return Convert.ToDouble(_row[i]); }
            public float GetFloat(int i) { return Convert.ToSingle(_row[i]); }
            public Guid GetGuid(int i) { return (Guid)_row[i]; }
            public short GetInt16(int i) { return Convert.ToInt16(_row[i]); }
            public int GetInt32(int i) { return Convert.ToInt32(_row[i]); }
            public long GetInt64(int i) { return Convert.ToInt64(_row[i]); }
            public string GetString(int i) { return Convert.ToString(_row[i]); }
        }
    }
}
