using System;
using System.Linq;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;
using Csla.WORMapper.Util;

namespace Csla.WORMapper
{
    /// <summary>
    /// Mapping look-ups (entity type and map, keys, tables) and column checks against the database.
    /// </summary>
    public class DataHelper
    {
        private static readonly DataHelper _global = new DataHelper("Base");
        private readonly string _databaseKey;

        private DataHelper(string databaseKey)
        {
            _databaseKey = databaseKey;
        }

        /// <summary>
        /// The helper of the default ("Base") database key.
        /// </summary>
        public static DataHelper Global
        {
            get { return _global; }
        }

        /// <summary>
        /// The object space of the database key the type belongs to (the default key when it names none).
        /// </summary>
        public ObjectSpace GetDefaultObjectSpace(Type type)
        {
            string key = type == null ? null : Cfg.GetDatabaseKey(type);
            return Cfg.GetObjectSpace(string.IsNullOrEmpty(key) ? _databaseKey : key);
        }

        public EntityMap GetEntityMap(Type type, ObjectSpace objectSpace)
        {
            return objectSpace.Context.Mappings[type];
        }

        /// <summary>
        /// The entity type mapped to the table (by table name, else by type name), or null.
        /// </summary>
        public Type GetEntityType(string tableName)
        {
            Mappings mappings = Cfg.GetObjectSpace(_databaseKey).Context.Mappings;
            Type byName = null;
            foreach (string typeName in mappings.Types)
            {
                Type type = FindType(typeName);
                if (type == null)
                    continue;
                EntityMap map = mappings[type];
                if (string.Equals(map.Table, tableName, StringComparison.OrdinalIgnoreCase))
                    return type;
                if (byName == null && string.Equals(type.Name, tableName, StringComparison.OrdinalIgnoreCase))
                    byName = type;
            }
            return byName;
        }

        private static Type FindType(string typeName)
        {
            Type type = Type.GetType(typeName);
            if (type != null)
                return type;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null)
                    return type;
            }
            return null;
        }

        /// <summary>
        /// The key columns of the type's table.
        /// </summary>
        public string[] GetPrimaryKeys(Type type)
        {
            return GetPrimaryKey(GetEntityMap(type, GetDefaultObjectSpace(type)));
        }

        /// <summary>
        /// The key column of the entity named by the type or table name.
        /// </summary>
        public string GetPrimaryKey(string entityName)
        {
            Type type = GetEntityType(entityName);
            return type == null ? null : GetPrimaryKeys(type)[0];
        }

        /// <summary>
        /// The key columns of the map.
        /// </summary>
        public string[] GetPrimaryKey(EntityMap map)
        {
            return map.KeyFields.Select(k => k.Field).ToArray();
        }

        /// <summary>
        /// Whether the key's database has the table (asked on the server side of the data portal,
        /// so rules on the client can call it).
        /// </summary>
        public bool IsExistentTable(string tableName)
        {
            return CommandWithArg<bool, TableExistsCommand, string>.Execute(_databaseKey, tableName);
        }

        [Serializable]
        private class TableExistsCommand : CommandWithArg<bool, TableExistsCommand, string>
        {
            protected override void DataPortal_Execute()
            {
                _result = IsExistentTable(TransactionContext.GetTransactionContext(_databaseKey), _arg);
            }
        }

        /// <summary>
        /// The (first) key column of the type's table.
        /// </summary>
        public static string GetPrimaryKey(Type type)
        {
            return Global.GetPrimaryKeys(type)[0];
        }

        public static bool IsExistentTable(TransactionContext context, string tableName)
        {
            return Convert.ToInt32(context.GetScalar<int>(
                "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = {0}", tableName) ?? 0) > 0;
        }

        /// <summary>
        /// Whether the table has the column, mapped or not (a user-defined field's column is not).
        /// </summary>
        public static bool IsExistentField(TransactionContext context, string tableName, string fieldName)
        {
            return Convert.ToInt32(context.GetScalar<int>(
                "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = {0} AND COLUMN_NAME = {1}", tableName, fieldName) ?? 0) > 0;
        }

        /// <summary>
        /// The column's information, or null when the table has no such column.
        /// </summary>
        public static DataColumnInfo GetDataColumnInfo(TransactionContext context, string tableName, string fieldName)
        {
            DataColumnInfoCollection columns = DataColumnInfoCollection.GetColumnInfo(context, tableName);
            return columns == null ? null : columns.FindColumn(fieldName);
        }

        /// <summary>
        /// True when a change only swaps null for an empty value or the reverse (nothing to audit).
        /// </summary>
        public static bool IsNullUpdate(FieldMap fieldMap, string previousValue, string currentValue)
        {
            return string.IsNullOrEmpty(previousValue) && string.IsNullOrEmpty(currentValue);
        }

        /// <summary>
        /// A list can be paged by key when its type has a single key column.
        /// </summary>
        public static bool IsKeyPageable(Type type, EntityMap entityMap)
        {
            return entityMap != null && entityMap.KeyFields.Length == 1;
        }

        /// <summary>
        /// The value converted to V; null and DBNull give V's default.
        /// </summary>
        public static V GetValueOrDefault<V>(object value)
        {
            if (value == null || value == DBNull.Value)
                return default(V);
            Type target = Nullable.GetUnderlyingType(typeof(V)) ?? typeof(V);
            return (V)(target.IsEnum ? Enum.ToObject(target, value) : Convert.ChangeType(value, target));
        }
    }
}
