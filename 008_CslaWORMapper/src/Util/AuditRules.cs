using System;
using System.Collections.Generic;
using System.Linq;
using Csla;

namespace Csla.WORMapper.Util
{
    public class AuditFieldRule : IComparable<AuditFieldRule>
    {
        #region Members
        private string _columnName = null;
        private DataAuditType _auditType = DataAuditType.None;
        private string _mappedFieldName = null;
        #endregion

        #region Properties
        public string ColumnName
        {
            get { return _columnName; }
            set { _columnName = value; }
        }

        public DataAuditType AuditType
        {
            get { return _auditType; }
            set { _auditType = value; }
        }


        public string MappedFieldName
        {
            get { return _mappedFieldName; }
            set { _mappedFieldName = value; }
        }

        #endregion
        #region IComparable<AuditFieldRule> Members

        /// <summary>
        /// Compares the ColumnName property of both objects.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(AuditFieldRule other)
        {
            // Throws if this rule's ColumnName is null, and also when other is null.
            return ColumnName.CompareTo(other.ColumnName);
        }

        #endregion
    }
    /// <summary>
    /// Manages audit rules for business object types.
    /// </summary>
    public class AuditRules
    {
        #region Constants

        public const string AUDIT_DISABLED_KEY = "AuditDisabled";
        #endregion

        #region Members

        private static Dictionary<Type, bool> _auditEnabledCache;
        private static Dictionary<Type, AuditTableRules> _managers = new Dictionary<Type, AuditTableRules>();
        #endregion

        #region Var Accessors
        private static Dictionary<Type, bool> AuditEnabledCache
        {
            get
            {
                // Double-checked creation ensures that only one dictionary is ever assigned.
                if (_auditEnabledCache == null)
                {
                    lock (_syncLockCache)
                    {
                        if (_auditEnabledCache == null)
                            _auditEnabledCache = new Dictionary<Type, bool>();
                    }
                }
                return _auditEnabledCache;
            }
        }

        #endregion
        #region Commands
        [Serializable]
        class AuditingEnabledCommand : CommandWithArg<bool, AuditingEnabledCommand, Type>
        {
            protected override void DataPortal_Execute()
            {
                bool bEnabled = false;
                // Looks up without creating, so checking a type never registers empty rules for
                // it.
                AuditTableRules rules = GetRules(_arg, false);
                if (rules != null)
                {
                    // Auditing is on when either a table rule or any field rule is above None.
                    if (rules.MaxAuditLevel > DataAuditType.None)
                        bEnabled = true;
                }
                _result = bEnabled;
            }
        }
        #endregion
        #region Public Methods
        #region Accessors
        /// <summary>
        /// Return the rules for a type, creating 
        /// a new set if necessary
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="create"></param>
        /// <returns></returns>
        internal static AuditTableRules GetRules(Type objectType, bool create)
        {
            AuditTableRules rules = null;
            // This lock guards lookup and insertion only; RulesExistFor, Clear and
            // GetRegisteredTypes read _managers without it.
            lock (_managers)
            {
                if (!_managers.TryGetValue(objectType, out rules))
                {
                    if (create)
                    {
                        rules = new AuditTableRules();
                        _managers.Add(objectType, rules);
                    }
                }
            }
            return rules;
        }

        /// <summary>
        /// Return the rules for a type, return null
        /// if not found
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public static AuditTableRules GetRules(Type objectType)
        {
            return GetRules(objectType, false);
        }

        /// <summary>
        /// Retrive all objects that had their rules registered.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<Type> GetRegisteredTypes()
        {
            if (_managers != null)
                return _managers.Keys;
            else
                return new List<Type>(0);
        }
        public static bool RulesExistFor(Type objectType)
        {
            return _managers.ContainsKey(objectType);
        }
        #endregion

        /// <summary>
        /// Clears all the rules for a specific database key.
        /// </summary>
        /// <param name="databaseKey"></param>
        public static void Clear(string databaseKey)
        {
            if (_managers != null && _managers.Count > 0)
            {
                // The keys are copied so that entries can be removed while iterating.
                List<Type> objectList = new List<Type>(_managers.Keys);
                foreach (Type objectKey in objectList)
                {
                    if (string.Equals(databaseKey, Cfg.GetDatabaseKey(objectKey)))
                        _managers.Remove(objectKey);
                }
            }
        }

        /// <summary>
        /// Clears all the rules.
        /// </summary>
        public static void Clear()
        {
            _managers.Clear();
        }

            #region Rules Accessors

        /// <summary>
        /// Add an Audit Rule that applies to an entire table.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="nAuditType"></param>
        /// <returns></returns>
        public static AuditTableRules AddRule(Type objectType, DataAuditType nAuditType)
        {
            AuditTableRules rules = GetRules(objectType, true);
            rules.TableAuditType = nAuditType;
            return rules;
        }

        /// <summary>
        /// Adds a field rule to be used by the auditing.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="ColumnName"></param>
        /// <param name="nAuditType"></param>
        /// <returns></returns>
        public static AuditFieldRule AddRule(Type objectType, string ColumnName, DataAuditType nAuditType)
        {
            // A table rule must be added before any field rules; otherwise this throws.
            AuditTableRules rules = GetRules(objectType, false);
            if (rules == null)
                throw new System.InvalidOperationException(string.Format("Table audit rules not found for table '{0}', column '{1}'", objectType.Name, ColumnName));
            DataColumnInfo info = DatabaseHelper.GetColumnInfo(objectType, ColumnName);
            AuditFieldRule fieldrule = new AuditFieldRule();
            if (info != null)
            {
                fieldrule.ColumnName = ColumnName;
                fieldrule.MappedFieldName = info.MappedFieldName;
                fieldrule.AuditType = nAuditType;
                // Field rules are keyed by the mapped field name, so a second rule for the same
                // field replaces the first.
                rules[info.MappedFieldName] = fieldrule;
                return fieldrule;
            }
            else
            {
                string message =string.Format("AddRule: Invalid column name {0} for type {1}", ColumnName, objectType);
                System.Diagnostics.Debug.Assert(false, message);
                Cfg.Logger.Error(message);
                // An unknown column yields a blank rule that is not registered, so callers always
                // get a non-null result.
                return fieldrule;
            }
        }
        #endregion

        static readonly object _syncLockCache = new object();

        /// <summary>
        /// Returns whether auditing is enabled for the given object type.
        /// 
        /// NOTE: the decision is cached, so it assumed that the audit configuration
        /// for a given type will not change from one moment to the next.
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public static bool AuditingEnabled(Type objectType)
        {
            bool bEnabled = false;
            // The result is computed once per type and never invalidated, so rules added later do
            // not change an answer already cached. Two threads may both run the command, and the
            // last write wins.
            bool bCached;
            lock (_syncLockCache)
            {
                bCached = AuditEnabledCache.TryGetValue(objectType, out bEnabled);
            }
            if (!bCached)
            {
                // Runs through the data portal, so the decision is made where the rules are
                // registered.
                bEnabled = AuditingEnabledCommand.Execute(objectType);
                lock (_syncLockCache)
                {
                    AuditEnabledCache[objectType] = bEnabled;
                }
            }
            return bEnabled;
        }
        #endregion
    }

}
