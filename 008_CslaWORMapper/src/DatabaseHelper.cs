using System;
using System.Data;
using Wilson.ORMapper;
using System.Collections.Specialized;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Csla.WORMapper
{
	/// <summary>
	/// Database provider and column information helpers
	/// </summary>
    [Csla.WORMapper.Util.DatabaseReset("OnDatabaseReset", "", ResetPriority.Critical)]
	public static class DatabaseHelper {
        /// <summary>
        /// Database Column information is cached in a singleton.
        /// </summary>
        static Object _syncLock = new Object();
        /// <summary>
        /// The nested class holds the per-database cache, keyed by database key. ListDictionary
        /// searches linearly, which suits a handful of keys.
        /// </summary>
        class Singleton
        {
            internal static readonly ListDictionary _LookupTable = new ListDictionary();
        }
        static ListDictionary LookupTable
        {
            get { return Singleton._LookupTable; }
        }
        /// <summary>
        /// Never returns null. It creates an empty DatabaseInfo on first request. The check and the
        /// Add share one lock so two threads cannot add the same key, which would make Add throw.
        /// </summary>
        static DatabaseInfo GetDatabaseInfo(string index) {
            // Get the database information from the store by key
            lock (_syncLock)
            {
                if (!LookupTable.Contains(index))
                {
                    LookupTable.Add(index, new DatabaseInfo());
                }
                return (DatabaseInfo)LookupTable[index];
            }
        }
		/// <summary>
		/// Returns a string that can be part of a WHERE clause referencing a DateTime column.
		/// </summary>
		/// <param name="date">The DateTime value to be included in the string.</param>
		/// <returns>String containing the DateTime value in a format the database will accept. Enclosing quotations included.</returns>
		public static string GetDateTimeString(DateTime date)
		{
            return GetDateTimeString(date, "Base");
		}
		/// <summary>
		/// Returns a string that can be part of a WHERE clause referencing a DateTime column.
		/// </summary>
		/// <param name="date">The DateTime value to be included in the string.</param>
		/// <returns>String containing the DateTime value in a format the database will accept. Enclosing quotations included.</returns>
		public static string GetDateTimeString(DateTime date, string databaseKey)
		{
			CustomProvider provider = GetProvider(databaseKey);
			string dateTimeString = QueryHelper.CleanValue(date, provider);
			// Oracle needs the quoted literal wrapped in TO_DATE with a matching mask. Every other
			// provider gets the CleanValue output unchanged.
			if (provider.Provider == Provider.Oracle || provider.Provider == Provider.OracleODP) {
				// Oracle format is 01-JAN-2001 HH24:MI:SS
				dateTimeString = String.Format("TO_DATE({0}, 'DD-MON-YYYY HH24:MI:SS')", dateTimeString);
			}
			return dateTimeString;
		}
		/// <summary>
		/// Always '%', whatever the provider.
		/// </summary>
		public static char LikeCharacter {
            get { return '%';  }
		}

		/// <summary>
		/// The column and field maps are static and shared by every DatabaseInfo, so the first loop
		/// pass already empties them for all keys. Clearing LookupTable also drops cached providers
		/// and replication flags.
		/// </summary>
		public static void Reset()
		{
            // Clear the lookup table
            lock (_syncLock)
            {
                foreach (DatabaseInfo info in LookupTable.Values)
                {
                    info.ColumnInfoCollectionMap.Clear();
                    info.MappedFieldLookupTable.Clear();
                }
                LookupTable.Clear();
            }
		}

        /// <summary>
        /// The databaseKey argument is ignored, so a reset for any key clears every key.
        /// </summary>
        public static void OnDatabaseReset(string databaseKey) {
            Reset();
        }

        /// <summary>
        /// Returns true if the database supports replication
        /// </summary>
		public static bool IsReplicable(string DatabaseKey) {
			CustomProvider provider = GetProvider(DatabaseKey);
			bool replicable = false;

            // Only SQL Server providers can report true. For any other provider the answer is
            // false without touching the replication check.
            if ((provider.Provider == Provider.MsSql || provider.Provider == Provider.MsSql2000))
			{
                DatabaseInfo info = GetDatabaseInfo(DatabaseKey);
                replicable = info.IsReplicable;
			}

            return replicable;
        }

        public static CustomProvider GetProvider() { return GetProvider("Base"); }
		/// <summary>
		/// The null check is outside any lock, so concurrent first calls may each run the command.
		/// Each stores a provider, and the last one stays.
		/// </summary>
		public static CustomProvider GetProvider(string schema) {
            DatabaseInfo info = GetDatabaseInfo(schema);
			
			// No cached provider for this database yet
            if (info.CustomProvider == null)
            {
                // Runs through the data portal and takes the provider from the ObjectSpace
                // configured for this key.
                CustomProvider provider = Command<CustomProvider, CustomProviderCommand>.Execute(schema);
                // Add it to the store
                lock (info)
                {
                    info.CustomProvider = provider;
                }
			}
			// Return database type from lookup table
            return info.CustomProvider;
		}

        public static List<string> GetMappedEntityTypes(string databaseKey)
        {
            return Command<List<string>, MappedTypeListCommand>.Execute(databaseKey);
        }
        public static List<string> GetMappedEntityTypes()
        {
            return Command<List<string>, MappedTypeListCommand>.Execute();
        }

        /// <summary>
        /// Looks up under the lock, then fetches outside it so the portal call does not block other
        /// callers. It re-checks before storing, so a list stored first by another thread wins and
        /// all callers share it. The cache is keyed by type alone.
        /// </summary>
        public static List<string> GetMappedFieldList(Type type)
        {
            List<string> list = null;
            string databaseKey = Cfg.GetDatabaseKey(type);
            DatabaseInfo databaseInfo = GetDatabaseInfo(databaseKey);

            bool bCached;
            lock (_syncLock)
            {
                bCached = databaseInfo.MappedFieldLookupTable.TryGetValue(type, out list);
            }

            if (!bCached)
            {
                // CheckForceLocal returns false while DynamicDataPortal is disabled. Otherwise a
                // ForceLocal type builds the list in-process, skipping the portal.
                if (DynamicDataPortal.CheckForceLocal(type)) {
                    list = MappedFieldListCommand.GetFieldList(type, databaseKey);
                } else {
                    list = CommandWithArg<List<string>, MappedFieldListCommand, Type>.Execute(databaseKey, type);
                }
                
                lock (_syncLock)
                {
                    List<string> reply;
                    bCached = databaseInfo.MappedFieldLookupTable.TryGetValue(type, out reply);
                    if (bCached)
                        list = reply;
                    else
                        databaseInfo.MappedFieldLookupTable[type] = list;
                }
            }
            return list;
        }

		/// <summary>
		/// Returns the column names and column size for the specified entity type
		/// </summary>
		/// <param name="type">The entity type</param>
		/// <returns>DataColumnInfoCollection</returns>
        public static DataColumnInfoCollection GetColumnInfoCollection(Type type) {
			string schema = string.Empty;
			string databaseKey = Cfg.GetDatabaseKey(type);
			
			// A null or empty key becomes string.Empty, not "Base", so GetDatabaseInfo never
			// receives a null key.
			if (!string.IsNullOrEmpty(databaseKey))
                schema = databaseKey;
            return GetColumnInfoCollection(schema, type);
		}

        /// <summary>
        /// Returns the column names and column size for the specified entity type
        /// </summary>
        /// <param name="schema">The database schema name</param>
        /// <param name="type">The entity type</param>
        /// <returns>DataColumnInfoCollection</returns>
        public static DataColumnInfoCollection GetColumnInfoCollection(string schema, Type type) {
            // Same lookup, fetch and re-check pattern as GetMappedFieldList.
            DatabaseInfo info = GetDatabaseInfo(schema);

            // Try to get the datacolumninfocollection from the dictionary
            DataColumnInfoCollection localDC;
            bool blnExist = false;

            lock (_syncLock)
            {
                blnExist = info.ColumnInfoCollectionMap.TryGetValue(type, out localDC);
            }

            // If the information doesn't exist in the dictionary then...
            if (!blnExist)
            {
                // Retrieve the datacolumninfocollection from the database
                DataColumnInfoCollection reply = null;
                // Fetched through the portal unless it is enabled and the type is ForceLocal. The
                // local command carries [ForceLocal], so the portal hook keeps it in-process.
                if (!DynamicDataPortal.IsEnabled || !DynamicDataPortal.IsForceLocal(type)) {
					reply = CommandWithArg<DataColumnInfoCollection, DataColumnInfoCollectionCommand, Type>.Execute(schema, type);
                } else {
					reply = CommandWithArg<DataColumnInfoCollection, LocalDataColumnInfoCollectionCommand, Type>.Execute(schema, type);
                }

                // lock and add the column information to the store
                lock (_syncLock)
                {
                    // A null reply is cached as well, so callers must handle a null collection, as
                    // ResolveProperty does.
                    if (!info.ColumnInfoCollectionMap.TryGetValue(type, out localDC)) {
						info.ColumnInfoCollectionMap.Add(type, reply);
						localDC = reply;
                    }
                }
            }

            return localDC;
        }

        /// <summary>
        /// Evicts the cached collection for the type when the column is not in it, so the next
        /// GetColumnInfoCollection reloads from the database. "Base" still reaches the map shared
        /// by every key.
        /// </summary>
        public static void CheckColumnInfo(Type type, string columnName)
        {
            DatabaseInfo info = GetDatabaseInfo("Base");
            // Try to get the datacolumninfocollection from the dictionary
            DataColumnInfoCollection dc;
            if (info.ColumnInfoCollectionMap.TryGetValue(type, out dc))
            {
                if (null == dc.FindColumn(columnName))
                {
                    info.ColumnInfoCollectionMap.Remove(type);
                }
            }
        }
        public static DataColumnInfo GetColumnInfo(Type type, string columnName)
        {
            DataColumnInfoCollection   dc = GetColumnInfoCollection(type);
            return dc[columnName];
        }

        public static string ResolveProperty(string tableName, string columnName)
        {
            return ResolveProperty(DataHelper.Global.GetEntityType(tableName), columnName);
        }
        public static string ResolveProperty(Type type, string columnName)
        {
            string mappedName = string.Empty;
            DataColumnInfoCollection columnInfoCollection = DatabaseHelper.GetColumnInfoCollection(type);

            if (columnInfoCollection != null)
            {
                DataColumnInfo columnInfo = columnInfoCollection[columnName];
                if (columnInfo != null)
                    mappedName = columnInfo.MappedPropertyName;
            }
            return mappedName;
        }

        /// <summary>
        /// Retrieves the columnsize for the specified column name and entity type
        /// </summary>
        /// <param name="type">Entity type to search colum for</param>
        /// <param name="columnName">Column name</param>
        public static int GetColumnSize(Type type, string columnName)
        {
            // A null column info means the column is unknown for the type, and that is reported as
            // ArgumentException.
            DataColumnInfo columnInfo = GetColumnInfo(type, columnName);
            if (columnInfo != null)
                return columnInfo.ColumnSize;

            throw new ArgumentException(string.Format("Invalid column name '{0}' for type '{1}'", columnName, type.Name));
        }

        /// <summary>
        /// Restricts the length of the specified string to the size of the database column
        /// </summary>
        /// <param name="type">Entity type</param>
        /// <param name="column">Column Name</param>
        /// <param name="strValue">String value to restrict length of</param>
        public static string LimitTextToColumnSize(Type type, string column, string strValue)
        {
            // Null or empty input is returned as is, with no column lookup. Longer text is cut
            // silently: for size 10, a 12-character value keeps its first 10 characters.
            if (!string.IsNullOrEmpty(strValue))
            {
                int columnSize = GetColumnSize(type, column);
                if (strValue.Length > columnSize)
                    strValue = strValue.Substring(0, columnSize);
            }
            return strValue;
        }

        /// <summary>
        /// Adds a ValidationRule for Maximum Length to the specified rules object; length based on the information for the specified column in the entity type
        /// </summary>
        /// <param name="rules">Validation rules object to alter</param>
        /// <param name="sourceType">Entity type to base length on</param>
        /// <param name="property">Property info of the property</param>
        /// <param name="column">Column in the specified entity type referenced by the property</param>
        public static bool AddTextLimitValidationRule(Csla.Validation.ValidationRules rules, Type sourceType, Csla.Core.IPropertyInfo property, string column)
        {
            return AddTextLimitValidationRule(rules, sourceType, property.Name, column);
        }
        public static bool AddTextLimitValidationRule(Csla.Validation.ValidationRules rules, Type sourceType, string propertyName, string column)
        {
            DataColumnInfo columnInfo = GetColumnInfo(sourceType, column);
            // When no column info is found, no rule is added and false is returned.
            if (columnInfo != null)
            {
                rules.AddRule(Csla.Validation.CommonRules.StringMaxLength, new Csla.Validation.CommonRules.MaxLengthRuleArgs(propertyName, columnInfo.ColumnSize));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Oracle has no read-uncommitted level, so ReadCommitted is its floor. SQLite gets
        /// Unspecified. Every other provider gets ReadUncommitted.
        /// </summary>
        internal static System.Data.IsolationLevel MinTransactionIsolationLevel(ObjectSpace session) {
            if (session.Context.Provider.Provider == Provider.OracleODP || session.Context.Provider.Provider == Provider.Oracle)
                return IsolationLevel.ReadCommitted;
            else if (session.Context.Provider.Provider == Provider.SQLite)
                return IsolationLevel.Unspecified;
            else
                return IsolationLevel.ReadUncommitted;
        }

        /// <summary>
        /// The command classes are serializable because the data portal may carry them to a server.
        /// </summary>
        [Serializable]
        private class CustomProviderCommand : Command<CustomProvider, CustomProviderCommand>
        {
            protected override void DataPortal_Execute()
            {
                ObjectSpace objectSpace = Cfg.GetObjectSpace(_databaseKey);
                _result = objectSpace.Context.Provider;
            }
        }

        [Serializable]
        private class MappedTypeListCommand : Command<List<string>, MappedTypeListCommand>
        {
            protected override void DataPortal_Execute()
            {
                Cfg.Logger.DebugFormat("MappedTypeListCommand: DatabaseKey - {0}", _databaseKey);
                // An empty key collects the types of every configured database key.
                if (!string.IsNullOrEmpty(_databaseKey))
                    AddTypes(_databaseKey);
                else
                {
                    foreach (string databaseKey in Cfg.GetDatabaseKeys())
                    {
                        Cfg.Logger.DebugFormat("Adding types for key: {0}", databaseKey);
                        AddTypes(databaseKey);
                    }
                }
                // The result is never null. With no mapped types it is an empty list.
                if (_result == null)
                    _result = new List<string>(1);
            }

            private void AddTypes(string databaseKey)
            {
                ObjectSpace objectSpace = null;
                DatabaseConfiguration configuration = Cfg.GetDatabaseConfiguration(databaseKey);
                // An unknown key throws. A configuration whose ObjectSpace is null is skipped with
                // a log entry.
                if (configuration != null)
                    objectSpace = configuration.ObjectSpace;
                else
                    throw new InvalidOperationException(string.Format("No connection defined for database key '{0}'", databaseKey));

                if (objectSpace != null)
                {
                    if (_result == null)
                        _result = new List<string>(objectSpace.Context.Mappings.Types.Count);
                    else
                        _result.Capacity = _result.Count + objectSpace.Context.Mappings.Types.Count;

                    foreach (object mappedType in objectSpace.Context.Mappings.Types)
                    {
                        _result.Add(mappedType.ToString());
                    }
                }
                else
                    Cfg.Logger.DebugFormat("MappedTypeListCommand: Ignoring types for empty database configuration - {0}", _databaseKey);
            }
        }

        [Serializable]
        private class MappedFieldListCommand : CommandWithArg<List<string>, MappedFieldListCommand, Type>
        {
            protected override void DataPortal_Execute()
            {
                _result = GetFieldList(_arg, _databaseKey);
            }

            /// <summary>
            /// Internal static so GetMappedFieldList can build the list without the portal. The
            /// order follows entityMap.Fields.
            /// </summary>
            internal static List<string> GetFieldList(Type entityType, string databaseKey)
            {
                ObjectSpace objectSpace = Cfg.GetObjectSpace(databaseKey);
                Wilson.ORMapper.Internals.EntityMap entityMap = DataHelper.Global.GetEntityMap(entityType, objectSpace);
                List<string> fieldList = new List<string>(entityMap.FieldCount);
                foreach (Wilson.ORMapper.Internals.FieldMap fieldMap in entityMap.Fields)
                {
                    fieldList.Add(fieldMap.Member);
                }
                return fieldList;
            }
        }

        [Serializable]
        private class DataColumnInfoCollectionCommand : CommandWithArg<DataColumnInfoCollection, DataColumnInfoCollectionCommand, Type>
        {
            protected override void DataPortal_Execute()
            {
                TransactionContext context = TransactionContext.GetTransactionContext(_databaseKey);
                _result = DataColumnInfoCollection.GetColumnInfo(context, _arg);
            }

            public override string ToString()
            {
                return GetType().Name + " - " + _arg.Name;
            }
        }

        [Serializable]
        [ForceLocal]
        private class LocalDataColumnInfoCollectionCommand : CommandWithArg<DataColumnInfoCollection, LocalDataColumnInfoCollectionCommand, Type>
        {
            protected override void DataPortal_Execute()
            {
                TransactionContext context = TransactionContext.GetTransactionContext(_databaseKey);
                _result = DataColumnInfoCollection.GetColumnInfo(context, _arg);
            }
        }
    }

    /// <summary>
    /// Holds one key's provider and replication flag. The two maps are static, so every instance
    /// returns the same dictionaries.
    /// </summary>
    sealed class DatabaseInfo
    {
        Wilson.ORMapper.CustomProvider _customProvider;
        public Wilson.ORMapper.CustomProvider CustomProvider
        {
            get { return _customProvider; }
            set { _customProvider = value; }
        }

        bool? _replicable;
        internal bool IsReplicable {
            get {
                // Computed once per instance. It reads CustomProvider, which
                // DatabaseHelper.IsReplicable fills by calling GetProvider first.
                if (!_replicable.HasValue) {
                    Wilson.ORMapper.CustomProvider _customProvider = this.CustomProvider;
                    _replicable = false;
                    if ((_customProvider.Provider == Wilson.ORMapper.Provider.MsSql || _customProvider.Provider == Wilson.ORMapper.Provider.MsSql2000)) {
                        _replicable = Csla.WORMapper.DataHelper.Global.IsExistentTable("MSMERGE_CONTENTS");
                    }
                }

                return _replicable.Value;
            }
        }

        object _syncLock = new object();
        class SingletonColumnInfoCollectionMap
        {
            internal static readonly Dictionary<Type, DataColumnInfoCollection> _LookupTable = new Dictionary<Type, DataColumnInfoCollection>();
        }
        public Dictionary<Type, DataColumnInfoCollection> ColumnInfoCollectionMap
        {
            get { return SingletonColumnInfoCollectionMap._LookupTable; }
        }

        class SingletonMemberList
        {
            internal static readonly Dictionary<Type, List<string>> _LookupTable = new Dictionary<Type, List<string>>();
        }
        public Dictionary<Type, List<string>> MappedFieldLookupTable
        {
            get { return SingletonMemberList._LookupTable; }
        }
    }
}
