using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using ValviVik.CribMaster.Util;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Use this class for all referential integrity rule management.
    /// This is a utility class with all static members.
    /// </summary>
    [DatabaseReset("OnDatabaseReset", "", ResetPriority.Critical)]
    public class ReferentialIntegrityRules
    {
        private const int LOCK_TIMEOUT = 5000;
        private static Dictionary<string, ReferentialIntegrityRulesManager> _managers = new Dictionary<string, ReferentialIntegrityRulesManager>();
        private static volatile bool _allManagersLoaded = false;

        /// <summary>
        /// Get the manager for a specific object type.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="create"></param>
        /// <returns></returns>
        static public ReferentialIntegrityRulesManager GetManager(Type objectType, Boolean create)
        {
            return GetManager(objectType.Name, create);
        }

        /// <summary>
        /// Get the manager for a specific entity table.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="create"></param>
        /// <returns></returns>
        static public ReferentialIntegrityRulesManager GetManager(string objectType, Boolean create)
        {
            ReferentialIntegrityRulesManager manager = null;
            // The wait is bounded at LOCK_TIMEOUT milliseconds so a stuck initializer surfaces as
            // a WxException instead of a hang.
            if (!Monitor.TryEnter(_managers, LOCK_TIMEOUT)) throw new WxException(String.Format("Could not acquire lock to access referential integrity rules for type {0}", objectType));
            try
            {
                // With create false an unknown key returns null, so callers must test the result;
                // with create true the same manager instance is returned on every later call for
                // that name.
                if (!_managers.TryGetValue(objectType, out manager) && create)
                {
                    manager = new ReferentialIntegrityRulesManager();
                    _managers.Add(objectType, manager);
                }
            }
            finally
            {
                Monitor.Exit(_managers);
            }
            return manager;
        }

        /// <summary>
        /// Returns true if there are rules with the specified type being the primary key table
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        static public bool RulesExistFor(Type objectType)
        {
            bool lockTaken = false;
            Dictionary<string, ReferentialIntegrityRulesManager> dic = null;
            try
            {
                // Monitor is reentrant, so these lookups can run while CheckManagersLoaded already
                // holds the lock on this thread.
                Monitor.Enter(dic = _managers, ref lockTaken);
                return _managers.ContainsKey(objectType.Name);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(dic);
            }
        }

        /// <summary>
        /// Returns true if there are rules with the specified type being the primary key table
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        static public bool RulesExistFor(String tableName)
        {
            bool lockTaken = false;
            Dictionary<string, ReferentialIntegrityRulesManager> dic = null;
            try
            {
                Monitor.Enter(dic = _managers, ref lockTaken);
                return _managers.ContainsKey(tableName);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(dic);
            }
        }

        /// <summary>
        /// Get rules for a specific type - internal use only.
        /// </summary>
        /// <param name="primaryType"></param>
        /// <returns></returns>
        static public List<ReferentialIntegrityRule> GetRules(String primaryType)
        {
            return GetRules(primaryType, false);
        }

        /// <summary>
        /// Get rules for a specific type - internal use only.
        /// </summary>
        /// <param name="primaryType"></param>
        /// <param name="bForceLoad">force gathering of exhaustive set of rules</param>
        /// <returns></returns>
        static public List<ReferentialIntegrityRule> GetRules(String primaryType, Boolean bForceLoad)
        {
            bool lockTaken = false;
            Dictionary<string, ReferentialIntegrityRulesManager> dic = null;
            try
            {
                Monitor.Enter(dic = _managers, ref lockTaken);
                // The full load happens while this lock is held; that is allowed because
                // CheckManagersLoaded re-enters the same monitor on this thread.
                if (bForceLoad) CheckManagersLoaded();
                if (ReferentialIntegrityRules.RulesExistFor(primaryType))
                {
                    // The manager's live list is returned, not a copy, so callers that change it
                    // change the stored rules.
                    return _managers[primaryType].RulesList;
                }
                return new List<ReferentialIntegrityRule>();

            }
            finally
            {
                if (lockTaken) Monitor.Exit(dic);
            }
        }

        /// <summary>
        /// Get rules for a specific type - internal use only.
        /// </summary>
        /// <param name="primaryType"></param>
        /// <returns></returns>
        static public List<ReferentialIntegrityRule> GetRules(Type primaryType)
        {
            return GetRules(primaryType.Name);
        }

        /// <summary>
        /// Return all rules with a foreign key matching a specific type - internal use only.
        /// </summary>
        /// <param name="foreignType"></param>
        /// <returns></returns>
        static public List<ReferentialIntegrityRule> GetForeignKeyRules(Type foreignType)
        {
            List<ReferentialIntegrityRule> result = new List<ReferentialIntegrityRule>();
            // Loading runs before taking the lock so that every class has registered its rules
            // before they are scanned.
            CheckManagersLoaded();
            bool lockTaken = false;
            Dictionary<string, ReferentialIntegrityRulesManager> dic = null;
            try
            {
                Monitor.Enter(dic = _managers, ref lockTaken);
                // Rules for one foreign table can come from several primary-table managers, so
                // every manager is searched.
                foreach (ReferentialIntegrityRulesManager manager in _managers.Values)
                {
                    result.AddRange(manager.GetRulesForForeignTable(foreignType));
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(dic);
            }

            return result;
        }

        /// <summary>
        /// Return all rules with a foreign key matching a specific type - internal use only.
        /// </summary>
        /// <param name="foreignTableName"></param>
        /// <returns></returns>
        static public List<ReferentialIntegrityRule> GetForeignKeyRules(string foreignTableName)
        {
            List<ReferentialIntegrityRule> result = new List<ReferentialIntegrityRule>();
            CheckManagersLoaded();
            bool lockTaken = false;
            Dictionary<string, ReferentialIntegrityRulesManager> dic = null;
            try
            {
                Monitor.Enter(dic = _managers, ref lockTaken);
                foreach (ReferentialIntegrityRulesManager manager in _managers.Values)
                {
                    result.AddRange(manager.GetRulesForForeignTable(foreignTableName));
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(dic);
            }

            return result;
        }

        class TypeComparer : IComparer<Type>
        {
            public int Compare(Type x, Type y)
            {
                // Ordering is by short type name, ignoring case, so types with the same name in
                // different namespaces compare equal.
                return String.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// This dictionary lives only while a load is running; it records types already handled so
        /// a nested call skips them instead of recursing without end.
        /// </summary>
        static Dictionary<String, int> _reentrancyCheck = null;
        static int _reentrancyStack = 0; // reentrancy counter

        /// <summary>
        /// Invokes the AddClassReferentialIntegrityRules static method for all types having this method.
        /// </summary>
        static void CheckManagersLoaded()
        {
            // The double check on the volatile flag lets the common already-loaded case return
            // without taking the lock.
            if (!_allManagersLoaded)
            {
                if (!Monitor.TryEnter(_managers, LOCK_TIMEOUT))
                    throw new WxException("Could not acquire lock to complete referential integrity rule initialiation");
                try
                {
                    _reentrancyStack++; // increment count on nesting
                    if (!_allManagersLoaded)
                    {
                        Cfg.Logger.Debug("ReferentialIntegrityRules: CheckManagersLoaded()");
                        List<String> types = DatabaseHelper.GetMappedEntityTypes(String.Empty);
                        // Sorting gives a stable order of registration, which fixes the Sequence
                        // numbers rules receive.
                        types.Sort();

                        // Allocate structures to track re-entrancy - avoids false negative results from foreach loop below
                        Debug.Assert((_reentrancyStack == 1) || (_reentrancyCheck != null));
                        if (_reentrancyCheck == null)
                        {
                            Debug.Assert(_reentrancyStack == 1);
                            _reentrancyCheck = new Dictionary<string, int>(types.Count);  // allocates the Hashtable
                        }

                        foreach (String typeName in types)
                        {
                            // A type handled by an outer call is skipped here, and its rules still
                            // come from that outer call.
                            if (!_reentrancyCheck.ContainsKey(typeName)) // handles recursive references, but no results are lost
                            {
                                String FullTypeName;
                                // Names ending in CMDATA, or naming their assembly (the types of
                                // another key's mapping assembly), are used as they stand; other
                                // names are qualified with the Base mapping assembly so
                                // Type.GetType can find them.
                                if (typeName.EndsWith("CMDATA") || typeName.Contains(","))
                                    FullTypeName = typeName;
                                else
                                {
                                    Csla.WORMapper.Config.MappingAssembly assy = Cfg.AssemblyTable["Base"];
                                    FullTypeName = typeName + "," + assy.ShortName;
                                }
                                // Note: the assembly with FullTypeName is already loaded,
                                // it was loaded by GetMappedEntityTypes to find all possible types
                                Type type = Type.GetType(FullTypeName, false, true);
                                // A type that already has a manager has registered its rules, so
                                // it is not called again.
                                if (type != null && !RulesExistFor(type))
                                {
                                    try
                                    {
                                        // Calling the AddClassReferentialIntegrityRules method can add rules for other types,
                                        // so we must reset the cached rules manager property.
                                        PropertyInfo prop = type.GetProperty("RefIntRulesManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
                                        // Failure to clear the cached property is ignored, so a
                                        // type without that property still gets its rules
                                        // registered.
                                        if (prop != null)
                                            prop.SetValue(null, null, null);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    // The type is marked before its method runs, so a nested load
                                    // started from inside that method skips it.
                                    _reentrancyCheck.Add(typeName, 1);  // prevents redundancy and recursion
                                    AddClassReferentialIntegrityRules(type);
                                }
                            }
                        }

                        // Must be last because it is the flag used to exit this function -
                        // Nested calls to this function will return instead of regressing infinitely.
                        _allManagersLoaded = true;
                    }
                }
                finally
                {
                    // This runs in every case, even when the flag was already set by another
                    // thread, so the counter and the lock always stay balanced.
                    _reentrancyStack--; // restore count on unnesting
                    if (_reentrancyStack == 0) _reentrancyCheck = null; // free the hashtable
                    Monitor.Exit(_managers);
                }
            }
        }

        /// <summary>
        /// Call AddClassReferentialIntegrityRules in a specific business class - internal use only.
        /// </summary>
        /// <param name="aType"></param>
        public static void AddClassReferentialIntegrityRules(Type aType)
        {
            Cfg.Logger.DebugFormat("ReferentialIntegrityRules: Calling AddClassReferentialIntegrityRules() for type '{0}'", aType.Name);
            // Types with no static AddClassReferentialIntegrityRules method are passed over
            // without error.
            MethodCaller.CallMethodIfImplemented(aType, "AddClassReferentialIntegrityRules", BindingFlags.Static);
        }

        /// <summary>
        /// Any rules associated with the primary key side of the relationship will be erased
        /// to ensure that if any new tables are added they will trigger a reload of the referential
        /// integrity rules. Rules associated with the foreign key side will still apply until
        /// the containing assembly is reloaded.
        /// </summary>
        /// <param name="databaseKey">The database key that has just changed</param>
        public static void OnDatabaseReset(string databaseKey)
        {
            // Only a reset of the Base database clears the rules; a reset of any other key leaves
            // them in place.
            if (String.Compare(databaseKey, "Base", StringComparison.OrdinalIgnoreCase) == 0)
            {
                bool lockTaken = false;
                Dictionary<string, ReferentialIntegrityRulesManager> dic = null;
                try
                {
                    Monitor.Enter(dic = _managers, ref lockTaken);
                    _managers.Clear();  // discard all rules as database has changed
                    // Clearing the flag makes the next rule query run the full load again.
                    _allManagersLoaded = false;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(dic);
                }
            }
        }

        /// <summary>
        /// Returns all rules defined in application.
        /// </summary>
        /// <returns></returns>
        static public List<ReferentialIntegrityRule> AllRules
        {
            get
            {
                CheckManagersLoaded();
                List<ReferentialIntegrityRule> rules = new List<ReferentialIntegrityRule>();
                {
                    bool lockTaken = false;
                    Dictionary<string, ReferentialIntegrityRulesManager> dic = null;
                    try
                    {
                        Monitor.Enter(dic = _managers, ref lockTaken);
                        foreach (ReferentialIntegrityRulesManager manager in _managers.Values)
                        {
                            rules.AddRange(manager.RulesList);
                        }
                    }
                    finally
                    {
                        if (lockTaken) Monitor.Exit(dic);
                    }
                }
                // Sort relies on ReferentialIntegrityRule's own comparison, which must be
                // implemented or this throws.
                rules.Sort();
                return rules;
            }
        }

        /// <summary>
        /// Returns the list of tables (or types) that have foreign keys from other tables mapped.
        /// To determine if a table (or type) has primary keys mapped to it, use RulesExistFor(<typeName>)
        /// </summary>
        /// <returns></returns>
        static public List<String> TablesWithForeignKeys
        {
            get
            {
                CheckManagersLoaded();
                List<String> result;
                bool lockTaken = false;
                Dictionary<string, ReferentialIntegrityRulesManager> dic = null;
                try
                {
                    Monitor.Enter(dic = _managers, ref lockTaken);
                    result = new List<String>(_managers.Count); // allocate list

                    // find types having foreign key rules
                    foreach (String type in _managers.Keys)
                    {
                        // Every key in the dictionary passes this test, so the result holds all
                        // manager keys, including those with no rules.
                        if (RulesExistFor(type))
                            result.Add(type);
                    }
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(dic);
                }

                result.Sort();
                return result;
            }
        }
    }
}
