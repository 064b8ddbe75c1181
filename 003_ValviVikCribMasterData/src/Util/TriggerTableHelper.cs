/*
 * Decides, per table name, whether data should be reloaded pessimistically, based on the
 * Advanced/TriggerMode global setting and a set of trigger-enabled table names. The set is built
 * lazily on first need and then kept for the life of the process. It comes either from the
 * comma-separated TriggerTableList setting or from a data-portal command that asks the database
 * which tables have enabled triggers. IsEnterprise can only be set from the same assembly, and
 * while it is false every table reports false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Used to determine if a table is enabled for pessimistic reload.
    /// </summary>
    public static class TriggerTableHelper
    {
        /// <summary>
        /// TriggerMode values: 0 is off, 1 selects tables reported by the database, 2 applies to
        /// every table, 3 selects tables from the settings list.
        /// </summary>
        private const int MODE_OFF = 0;
        private const int MODE_SELECT = 1;
        private const int MODE_ON = 2;
        private const int MODE_LIST = 3;

        private static bool _IsEnterprise;

        public static bool IsEnterprise
        {
            get
            {
                return _IsEnterprise;
            }
            internal set
            {
                _IsEnterprise = value;
            }
        }

        public static bool IsPessimisticReload(string tableName)
        {
            bool retVal = false;

            if (IsEnterprise)
            {                
                int mode = GlobalSettingsCache.Get("Advanced", "TriggerMode", 0);
                // Mode 2 answers true for every table without building the set. Modes 1 and 3 look
                // up the upper-cased name, and a name not in the set leaves retVal false. Mode 0
                // or any other value stays false.
                if (mode == MODE_ON)
                    retVal = true;
                else if (mode == MODE_SELECT || mode == MODE_LIST)
                    TriggerTables.TryGetValue(tableName.ToUpperInvariant(), out retVal);
            }

            return retVal;
        }

        private static Dictionary<string, bool> _triggerTables;
        /// <summary>
        /// Built on first access and never rebuilt, so a later change to TriggerMode or
        /// TriggerTableList does not change this set.
        /// </summary>
        private static Dictionary<string, bool> TriggerTables
        { 
            get 
            {
                if (_triggerTables == null)
                    _triggerTables = LoadTriggerTables();

                return _triggerTables;
            }
        }

        private static Dictionary<string, bool> LoadTriggerTables()
        {
            var mode = GlobalSettingsCache.Get("Advanced", "TriggerMode", 0);

            IEnumerable<string> tables;

            // The list is upper-cased and split on commas, so 'part,bin' yields keys PART and BIN,
            // matching the upper-cased lookup in IsPessimisticReload.
            if (mode == MODE_LIST)            
                tables = ValviVik.CribMaster.Util.StringUtility.RemoveWhitespace(GlobalSettingsCache.Get("Advanced", "TriggerTableList", string.Empty)).ToUpperInvariant().Split(',');            
            else                            
                tables = Command<List<string>, TriggerTableListCommand>.Execute();

            var result = new Dictionary<string, bool>();

            foreach (var table in tables)
            {
                // Indexer assignment instead of Add, so a table named twice in the list or the
                // query results does not throw.
                result[table] = true;
            }

            // Always reload EachOrderData (allocation data) on PendingOrders (batch build) reload.
            // This causes PENDINGORDER saves to update the allocation rows without reloading the entire table.
            if (result.ContainsKey("PENDINGORDER"))
                result["EACHORDERDATA"] = true;

            return result;
        }

        /// <summary>
        /// Gets a list of tables that have enabled triggers audit mode.
        /// </summary>
        [Serializable]
        private class TriggerTableListCommand : Command<List<string>, TriggerTableListCommand>
        {
            protected override void DataPortal_Execute()
            {
                // Chooses the query by the database type of the transaction context for
                // _databaseKey.
                var context = TransactionContext.GetTransactionContext(_databaseKey);
                if (context.IsOracleDatabase())                
                    GetOracleTriggerTables(context);                
                else
                    GetSQLTriggerTables(context);
            }

            private void GetSQLTriggerTables(TransactionContext context)
            {
                // This one works everywhere, but has a deprecation warning.
                var tablesDataSet = context.GetDataSet("SELECT DISTINCT(OBJECT_NAME(parent_obj)) FROM SYSOBJECTS WHERE OBJECTPROPERTY(id, 'ExecIsTriggerDisabled') = 0 AND TYPE='TR'");

                AddTableNames(tablesDataSet);
            }

            private void GetOracleTriggerTables(TransactionContext context)
            {
                // In Oracle, there is no separate in/out conditional trigger.

                var schemaOwner = DataDictionary.GetOracleDefaultTableOwner(context);

                // Only enabled triggers owned by the default table owner count, and a trigger
                // named TRG_ followed by its own table name is excluded; schemaOwner is passed to
                // GetDataSet for the {0} placeholder.
                const string commandText = "SELECT DISTINCT table_name FROM ALL_TRIGGERS WHERE STATUS = 'ENABLED' AND OWNER={0} AND TRIGGER_NAME<>'TRG_'||TABLE_NAME";

                var tablesDataSet = context.GetDataSet(commandText, schemaOwner);

                AddTableNames(tablesDataSet);
            }

            private void AddTableNames( DataSet tables)
            {
                var tableCount = tables.Tables[0].Rows.Count;

                _result = new List<string>(tableCount);

                foreach (DataRow row in tables.Tables[0].Rows)
                {
                    // Reads only the first column of the first result table and upper-cases each
                    // name so the keys match the upper-cased lookups.
                    _result.Add(row[0].ToString().ToUpperInvariant());
                }
            }            
        }
    }
}
