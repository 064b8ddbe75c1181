/*
 * Holds the settings of one numbered user table and provides static helpers that apply every
 * configured table to business objects. An instance is read from a global settings record named
 * Database_User{N} by DataPortal_Fetch and written back by Save as one semicolon-separated string,
 * after Save blanks fields that do not apply. Edits go through property setters that call
 * PropertyHasChanged, which triggers the validation rules set up in AddBusinessRules. The static
 * helpers loop over UserTableInfoList.GlobalList and use reflection on properties named prefix +
 * "User{N}" to build SQL filters, copy values, load description caches and register
 * referential-integrity rules. The prefix for each business type comes from the static
 * reference-table array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using Csla.WORMapper;
using Csla.Validation;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Settings for one user table, identified by its zero-based index and persisted under the
    /// one-based key Database_User{TableIndex + 1}.
    /// </summary>
    [Serializable]
    public class UserTableInfo : TransactionableObject<UserTableInfo>, IDebuggable
    {
        /// <summary>
        /// Highest user-table number; the XREF type IDs 1 through 6 below line up with these
        /// tables.
        /// </summary>
        public const int MAX_USER_TABLE = 6;
        /// <summary>
        /// One past the last user table, so that a table filtered by employee gets its own
        /// FromIDType value in the same numbering as the user tables; GetFromIDType returns it when
        /// the dependant table is EMPLOYEE.
        /// </summary>
        public const int DEPENDENT_TABLE_EMPLOYEE = 7;

        /// <summary>
        /// The values of GetFromIDType: the user table (index + 1) or the employees a table depends on.
        /// </summary>
        public static class XREF_FromIDTYPE
        {
            /// <summary>
            /// Each ID equals a table's TableNumber (TableIndex + 1), which is also the value
            /// GetToIDType returns.
            /// </summary>
            public const int User1s = 1, User2s = 2, User3s = 3, User4s = 4, User5s = 5, User6s = 6;
            public const int Employees = DEPENDENT_TABLE_EMPLOYEE;
        }

        /// <summary>
        /// Links a table that holds User{N} columns to the prefix of those columns and to the
        /// integrity rule applied when a user-table row is removed. A null prefix means the columns
        /// are named plainly, such as "User3".
        /// </summary>
        private struct UserReferenceTable
        {
            /// <summary>
            /// Entries built with this constructor get the IntegrityRule whose numeric value is 64,
            /// instead of one of the named rules used elsewhere in the array.
            /// </summary>
            public UserReferenceTable(string table, string field) : this(table, field, (IntegrityRule)64)
            {
            }
            /// <summary>
            /// Chaining to this() sets the struct's backing fields to their defaults first; without
            /// it, older C# versions will not compile a struct constructor that assigns
            /// auto-properties.
            /// </summary>
            public UserReferenceTable(string table, string field, IntegrityRule rule)
                : this()
            {
                Table = table; Prefix = field; Rule = rule;
            }
            public string Table { get; private set; }
            public string Prefix { get; private set; }
            public IntegrityRule Rule { get; private set; }
        }

        /// <summary>
        /// AppendRefIntRules reads this array to add one rule per entry for each user table, and
        /// GetUserFieldPrefix reads it to map a type name to its column prefix. For table 3, WODEF
        /// gives the column "WODEFUser3", REQUEST gives "REQUser3" and TRANS gives "User3".
        /// </summary>
        private static UserReferenceTable[] _aReferenceTables = new UserReferenceTable[] 
        { 
            new UserReferenceTable("TRANS", null, IntegrityRule.DRT_DELETEREF),
            new UserReferenceTable("EMPLOYEE", null, IntegrityRule.DRT_NULLIFYREF),
            new UserReferenceTable("CHECKOUT", null, IntegrityRule.DRT_NULLIFYREF),
            new UserReferenceTable("WODEF", "WODEF", IntegrityRule.DRT_NULLIFYREF),
            new UserReferenceTable("WO", "WO"),
            new UserReferenceTable("WOLABOR", "WOLABOR"),
            new UserReferenceTable("ASSET", "ASSET"),
            new UserReferenceTable("PODETAIL", null, IntegrityRule.DRT_DELETEREF),
            new UserReferenceTable("PENDINGORDER", null, IntegrityRule.DRT_NULLIFYREF),
            new UserReferenceTable("RESERVATION", "RESERVATION"),
            new UserReferenceTable("REQUEST", "REQ"),
            new UserReferenceTable("USEROVERRIDE", "DEFAULT", IntegrityRule.DRT_NULLIFYREF),
            new UserReferenceTable("TOOLBAG", null, IntegrityRule.DRT_DELETEREF),
        };

        /// <summary>
        /// Zero-based position of this table; TableNumber and FieldName add one to it.
        /// </summary>
        private int _nIndex;
        private string _strName;
        private string _strMenu;
        private string _strTable;
        private char _chBarCode;
        private bool _bRestricted;
        private bool _bExcludeUnrestricted;
        /// <summary>
        /// _bUsed and _bRequired together store the issue-transaction option that IssueTransOption
        /// reads and writes as a UsageType.
        /// </summary>
        private bool _bUsed;
        private bool _bRequired;
        /// <summary>
        /// Work-order transaction option, kept apart from the issue option; IsUsed and IsRequired
        /// consult one or both, depending on the context.
        /// </summary>
        private UsageType _nWOTransOption;
        /// <summary>
        /// Name of the table whose selection filters this one (for example "Employee" or "User2");
        /// an empty string means no dependency.
        /// </summary>
        private string _strOtherTable;
        /// <summary>
        /// Not part of the string that Save writes or that DataPortal_Fetch reads.
        /// </summary>
        private string _defaultValue;

        /// <summary>
        /// Fetch criteria; the index is zero-based, so index 0 loads the setting Database_User1.
        /// </summary>
        public class Criteria
        {
            private int _nTableIndex;
            public Criteria(int nTableIndex) { _nTableIndex = nTableIndex; }
            public int TableIndex { get { return _nTableIndex; } }
        }
        /// <summary>
        /// These numeric values are what Save writes for the work-order option, what
        /// DataPortal_Fetch parses, and what the int properties WOTransOption and IssueTransOption
        /// pass in and out.
        /// </summary>
        public enum UsageType
        {
            None = 0,
            Optional = 1,
            Required = 2
        }

        /// <summary>
        /// Picks which option IsUsed and IsRequired check: fIssue checks the issue flags, fWO
        /// checks the work-order option, and fAny accepts either one.
        /// </summary>
        public enum context
        {
            fIssue = 1,
            fWO = 2,
            fAny = 3,
        }

        /// <summary>
        /// Starts with every usage flag off, so a newly created entry counts as unused in all
        /// contexts until it is configured or fetched.
        /// </summary>
        protected UserTableInfo()
        {
            _nIndex = 0;
            _bRestricted = false;
            _bExcludeUnrestricted = false;
            _bUsed = false;
            _bRequired = false;
            _nWOTransOption = UsageType.None;
            DisableIEditableObject = true;
        }

        #region Main Properties

        /// <summary>
        /// Zero-based; used to index UserTableInfoList.GlobalList and the data caches.
        /// </summary>
        public int TableIndex { get { return _nIndex; } }
        /// <summary>
        /// One-based number used in field names, setting keys and XREF type IDs; index 2 gives
        /// TableNumber 3 and the field "User3".
        /// </summary>
        public int TableNumber { get { return _nIndex + 1; } }
        public string Name
        {
            get { return _strName; }
            set
            {
                // PropertyHasChanged runs only on a real change, so assigning the same value
                // neither marks the object dirty nor reruns its rules; the other setters follow
                // the same pattern.
                if (_strName != value)
                {
                    _strName = value;
                    PropertyHasChanged("Name");
                }
            }
        }
        public string Table
        {
            get { return _strTable; }
            set
            {
                if (_strTable != value)
                {
                    _strTable = value;
                    PropertyHasChanged("Table");
                }
            }
        }
        public string MenuItemText
        {
            get { return _strMenu; }
            set
            {
                if (_strMenu != value)
                {
                    _strMenu = value;
                    PropertyHasChanged("MenuItemText");
                }
            }
        }

        /// <summary>
        /// Falls back to Name when the menu text is null or empty.
        /// </summary>
        public string MenuOrNameText
        {
            get { return string.IsNullOrEmpty(_strMenu) ? _strName : _strMenu; }
        }

        public char BarCodeCharacter
        {
            get { return _chBarCode; }
            set
            {
                // The comparison uses the raw argument, not its normalised form, so SetBarCodeChar
                // decides what is actually stored.
                if (_chBarCode != value)
                {
                    SetBarCodeChar(value);
                    PropertyHasChanged("BarCodeCharacter");
                }
            }
        }
        /// <summary>
        /// Whitespace becomes '\0', which means no bar-code character; anything else is
        /// upper-cased, so GetBarCodeAssociation can match input without regard to case.
        /// </summary>
        private void SetBarCodeChar(char value)
        {
            if (char.IsWhiteSpace(value))
                _chBarCode = '\0';
            else
                _chBarCode = char.ToUpper(value);
        }
        public bool Restricted
        {
            get { return _bRestricted; }
            set
            {
                if (_bRestricted != value)
                {
                    _bRestricted = value;
                    PropertyHasChanged("Restricted");
                }
            }
        }
        public bool ExcludeUnrestricted
        {
            get { return _bExcludeUnrestricted; }
            set
            {
                if (_bExcludeUnrestricted != value)
                {
                    _bExcludeUnrestricted = value;
                    PropertyHasChanged("ExcludeUnrestricted");
                }
            }
        }
        /// <summary>
        /// Shows an empty table as "&lt;None&gt;" and turns that text back into an empty string.
        /// Both notifications are raised because Table and TableNameDisplayed read the same field,
        /// and the rules that depend on either one need to rerun.
        /// </summary>
        public string TableNameDisplayed
        {
            get { return string.IsNullOrEmpty(_strTable) ? "<None>" : _strTable; }
            set
            {
                string value1 = value;
                if (value1 == "<None>")
                    value1 = string.Empty;
                if (_strTable != value1)
                {
                    _strTable = value1;
                    PropertyHasChanged("TableNameDisplayed");
                    PropertyHasChanged("Table");
                }
            }
        }
        /// <summary>
        /// Uses the same "&lt;None&gt;" convention as TableNameDisplayed; GetOtherTable returns the
        /// raw value without the placeholder.
        /// </summary>
        public string DependantTable
        {
            get { return string.IsNullOrEmpty(_strOtherTable) ? "<None>" : _strOtherTable; }
            set
            {
                string value1 = value;
                if (value1 == "<None>")
                    value1 = string.Empty;
                if (_strOtherTable != value1)
                {
                    _strOtherTable = value1;
                    PropertyHasChanged("DependantTable");
                }
            }
        }
        public int WOTransOption
        {
            get { return (int)_nWOTransOption; }
            set
            {
                if (value != (int)_nWOTransOption)
                {
                    // The int is cast directly to UsageType.
                    _nWOTransOption = (UsageType)value;
                    PropertyHasChanged("WOTransOption");
                }
            }
        }
        /// <summary>
        /// Maps two flags to one value: not used gives None, used but not required gives Optional,
        /// and used and required gives Required. If _bUsed is false, the result is None whatever
        /// _bRequired holds.
        /// </summary>
        public int IssueTransOption
        {
            get
            {
                if (_bUsed)
                {
                    if (_bRequired)
                        return (int)UsageType.Required;
                    return (int)UsageType.Optional;
                }
                return (int)UsageType.None;
            }
            set
            {
                // A value outside 0 to 2 matches no case, so both flags stay as they were, but the
                // change notification is still raised.
                switch ((UsageType)value)
                {
                    case UsageType.None:
                        _bUsed = false;
                        _bRequired = false;
                        break;
                    case UsageType.Optional:
                        _bUsed = true;
                        _bRequired = false;
                        break;
                    case UsageType.Required:
                        _bUsed = true;
                        _bRequired = true;
                        break;
                }
                PropertyHasChanged("IssueTransOption");
            }
        }

        /// <summary>
        /// Does not call PropertyHasChanged, so assigning a value neither marks the object changed
        /// nor reruns its rules.
        /// </summary>
        public string DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
            }
        }

        /// <summary>
        /// Case-insensitive match against "Employee"; a null table does not match.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsEmployeeTable { get { return string.Compare(_strTable, "Employee", StringComparison.OrdinalIgnoreCase) == 0; } }
        /// <summary>
        /// Both a usage in some context and a table name are needed; IsMenuItem, IsRestrictedItem
        /// and IsDependentItem all start from this condition.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsTableEntry { get { return IsUsed(context.fAny) && !string.IsNullOrEmpty(_strTable); } }
        [System.ComponentModel.Browsable(false)]
        public bool IsMenuItem { get { return IsTableEntry && !string.IsNullOrEmpty(_strMenu) && !IsEmployeeTable; } }
        /// <summary>
        /// The employee table never counts as restricted, whatever the Restricted flag holds.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsRestrictedItem { get { return IsTableEntry && !IsEmployeeTable && _bRestricted; } }
        [System.ComponentModel.Browsable(false)]
        public bool ExcludeUnrestrictedItems { get { return IsRestrictedItem && _bExcludeUnrestricted; } }
        [System.ComponentModel.Browsable(false)]
        public bool IsDependentItem { get { return IsTableEntry && !string.IsNullOrEmpty(_strOtherTable); } }
        [System.ComponentModel.Browsable(false)]
        public string GetOtherTable { get { return _strOtherTable; } }
        /// <summary>
        /// Returns -1 when there is no dependant table or no table in GlobalList matches its name.
        /// It returns 7 for EMPLOYEE and otherwise the matching table's number; a dependant table
        /// "User2" found at index 1 gives 2.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int GetFromIDType
        {
            get
            {
                int nFromIDType = -1;
                if (!string.IsNullOrEmpty(_strOtherTable))
                {
                    if (string.Compare(_strOtherTable, "EMPLOYEE", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        nFromIDType = DEPENDENT_TABLE_EMPLOYEE;
                    }
                    else
                    {
                        UserTableInfo userTable = UserTableInfoList.GlobalList[_strOtherTable];
                        if (userTable != null)
                            nFromIDType = userTable.TableIndex + 1;
                    }
                }
                return nFromIDType;
            }
        }
        /// <summary>
        /// Equal to TableNumber; it is the ToIDType under which this table's rows appear in
        /// USERXREF.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int GetToIDType { get { return _nIndex + 1; } }

        /// <summary>
        /// Returns the inverse of IsActiveRecord. An object that does not implement IActiveRecord,
        /// including null, throws ArgumentException.
        /// </summary>
        public static bool IsInactive(object r)
        {
            var iObject = r as IActiveRecord;
            if (iObject != null)
            {
                return !iObject.IsActiveRecord;
            }

            throw new ArgumentException("Object does not implement IActiveRecord");
        }
        public bool IsUsed() { return IsUsed(context.fAny); }
        /// <summary>
        /// Any context value other than the three named ones falls through the switch and gives
        /// false.
        /// </summary>
        public bool IsUsed(context nContext)
        {
            bool bUsed = false;
            switch (nContext)
            {
                case context.fIssue:
                    bUsed = _bUsed;
                    break;
                case context.fWO:
                    bUsed = _nWOTransOption != UsageType.None;
                    break;
                case context.fAny:
                    bUsed = _bUsed || _nWOTransOption != UsageType.None;
                    break;
            }
            return bUsed;
        }
        /// <summary>
        /// Follows the same switch as IsUsed, checking Required instead of a usage other than None.
        /// </summary>
        public bool IsRequired(context nContext)
        {
            bool bRequired = false;
            switch (nContext)
            {
                case context.fIssue:
                    bRequired = _bRequired;
                    break;
                case context.fWO:
                    bRequired = _nWOTransOption == UsageType.Required;
                    break;
                case context.fAny:
                    bRequired = _bRequired || _nWOTransOption == UsageType.Required;
                    break;
            }
            return bRequired;
        }

        /// <summary>
        /// Null when no table is set; otherwise the entity type that DataHelper.Global resolves for
        /// the table name.
        /// </summary>
        public Type TableObjectType
        {
            get
            {
                if (!string.IsNullOrEmpty(Table))
                    return DataHelper.Global.GetEntityType(Table);
                return null;
            }
        }
        /// <summary>
        /// Reads only the last character of the type name as the table number, so "User3" maps to
        /// GlobalList[2]. A name that does not end in a digit returns null, and only table numbers
        /// 1 to 9 can be expressed.
        /// </summary>
        public static UserTableInfo FromType(Type type)
        {
            string type_name = type.Name;
            int nTableNumber;
            if (int.TryParse(type_name.Substring(type.Name.Length - 1), out nTableNumber))
            {
                return UserTableInfoList.GlobalList[nTableNumber - 1];
            }
            else
                return null;

        }

        /// <summary>
        /// Property and column name for this table on business objects, before any prefix is added:
        /// index 0 gives "User1".
        /// </summary>
        public string FieldName { get { return string.Format("User{0}", _nIndex + 1); } }

        /// <summary>
        /// For each configured table whose Table matches the type name (ignoring case), adds a rule
        /// from that type to every reference table's prefix + FieldName column. For table numbers 1
        /// to 6 it also adds two rules against USERXREF: one on ToID, limited to rows with ToIDType
        /// equal to the table number, and one on FromID, limited to rows with FromIDType equal to
        /// it.
        /// </summary>
        internal static void AppendRefIntRules(Type type)
        {
            foreach (UserTableInfo userTable in UserTableInfoList.GlobalList)
            {
                if (string.Compare(userTable.Table, type.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    ReferentialIntegrityRulesManager manager = ReferentialIntegrityRules.GetManager(type, true);
                    for (int n = 0; n < _aReferenceTables.Length; n++)
                    {
                        Type targetType = DataHelper.Global.GetEntityType(_aReferenceTables[n].Table);
                        // A null or empty prefix leaves the plain field name, as in TRANS.User3;
                        // otherwise the prefix is joined to it, as in WO.WOUser3.
                        string fieldName = string.IsNullOrEmpty(_aReferenceTables[n].Prefix)
                                            ? userTable.FieldName
                                            : _aReferenceTables[n].Prefix + userTable.FieldName;
                        manager.AddRule(type,
                                            targetType,
                                            fieldName,
                                            _aReferenceTables[n].Rule);
                    }
                    int toIDType = userTable.GetToIDType;
                    if (toIDType >= 1 && toIDType <= 6) // don't verify user7
                    {
                        Type targetType = DataHelper.Global.GetEntityType("USERXREF");
                        ReferentialIntegrityRule rule = manager.AddRule(type, targetType, "ToID", (IntegrityRule)2, 
                            string.Format("ToIDType={0}", toIDType));
                        rule = manager.AddRule(type, targetType, "FromID", (IntegrityRule)6, 
                            string.Format("FromIDType={0}", toIDType));
                    }

                }
            }
        }

        /// <summary>
        /// Adds one EXISTS test for each restricted table that is used in the source's context and
        /// has a non-empty ID on the source, joins the tests with AND and wraps the whole in
        /// parentheses. With tables 2 and 4 set and pszField "T.ITEMNUMBER", the result is "(EXISTS
        /// (SELECT * FROM UserItem2 WHERE UserItem2.ITEMNUMBER = T.ITEMNUMBER AND UserItem2.ID = …)
        /// AND EXISTS (… UserItem4 …))". When no table qualifies, the builder is returned empty.
        /// </summary>
        public static SQLFilterBuilder BuildExistenceClause(IUserValuePrefix source, string pszField)
        {
            SQLFilterBuilder sql = new SQLFilterBuilder();
            string prefix = GetUserFieldPrefix(source);
            context eContext = context.fAny;
            // A source that implements IUserTableContext narrows the check to its own context; any
            // other source is checked against fAny.
            if (source is IUserTableContext)
            {
                eContext = ((IUserTableContext)source).UserTableContext;
            }
            foreach (var userTable in UserTableInfoList.GlobalList)
            {
                if (userTable.IsUsed(eContext))
                {
                    if (userTable.IsRestrictedItem)
                    {
                        // The property is read by name as prefix + "User{N}" and cast to string,
                        // so the source must expose a string property with that name.
                        string id = (string)ReflectHelper.GetPropertyValue(source, prefix + userTable.FieldName);
                        if (string.IsNullOrEmpty(id))
                        {
                            continue;
                        }
                        if (sql.Length == 0)
                            sql.Append('(');
                        else
                            sql.Append(" AND ");
                        string szAlias = string.Format("UserItem{0}", userTable.TableNumber);

                        // The doubled braces survive this first string.Format as "{0}", so the
                        // AppendFormat call below inserts the ID as its argument.
                        string szFormat = string.Format("EXISTS (SELECT * FROM {0} WHERE {0}.ITEMNUMBER = {1} AND {0}.ID = {{0}})", 
                            szAlias,
                            pszField);
                        sql.AppendFormat(szFormat, id);
                    }
                }
            }
            if (sql.Length > 0)
                sql.Append(')');
            return sql;
        }

        /// <summary>
        /// Builds "(UserN = id AND …)" from every table that is used in the source's context and
        /// has a non-empty value; tables 1 and 3 give "(User1 = {id1} AND User3 = {id3})". When no
        /// table has a value, the builder is returned empty.
        /// </summary>
        public static SQLFilterBuilder BuildWhereClause(IUserValuePrefix source)
        {
            SQLFilterBuilder sql = new SQLFilterBuilder();
            string prefix = GetUserFieldPrefix(source);
            context eContext = context.fAny;
            if (source is IUserTableContext)
            {
                eContext = ((IUserTableContext)source).UserTableContext;
            }
            foreach (var userTable in UserTableInfoList.GlobalList)
            {
                if (userTable.IsUsed(eContext))
                {
                    string id = (string)ReflectHelper.GetPropertyValue(source, prefix + userTable.FieldName);
                    if (string.IsNullOrEmpty(id))
                        continue;

                    if (sql.Length == 0)
                        sql.Append('(');
                    else
                        sql.Append(" AND ");
                    sql.Append("User");
                    sql.Append(userTable.TableNumber.ToString());
                    sql.AppendFormat(" = {0}", id);
                }
            }
            if (sql.Length > 0)
                sql.Append(')');
            return sql;
        }

        /// <summary>
        /// Produces exactly what BuildWhereClause produces for the same source.
        /// </summary>
        public static SQLFilterBuilder BuildTransactionClause(IUserValuePrefix source)
        {
            SQLFilterBuilder sql = BuildWhereClause(source);
            return sql;
        }

        /// <summary>
        /// Limits ID to the TOID values that USERXREF links to fromId. fromIdType follows the
        /// GetFromIDType numbering (1 to 6, or 7 for employee) and toIdType follows GetToIDType.
        /// </summary>
        public static void AppendUserDependencyFilter(SQLFilterBuilder filter, string fromId, int fromIdType, int toIdType)
        {
            filter.AppendWhereSQL("AND", "ID IN (SELECT TOID FROM USERXREF WHERE FROMID={0} AND FROMIDTYPE={1} AND TOIDTYPE={2})", fromId, fromIdType, toIdType);
        }

        /// <summary>
        /// Calls the entity type's public static Exists(key) through MethodCaller; a null return
        /// and a false return both give false.
        /// </summary>
        public bool ValueExists(string key)
        {
            System.Type type = DataHelper.Global.GetEntityType(Table);

            Object returnValue = MethodCaller.CallMethodIfImplemented(type, "Exists", 
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static,
                key);
            if (returnValue == null || !(bool)returnValue)
                return false;
            return true;
        }

        /// <summary>
        /// Returns whatever the entity type's public static Get(key) returns, as an object.
        /// </summary>
        public object GetObject(string key)
        {
            System.Type type = DataHelper.Global.GetEntityType(Table);

            return MethodCaller.CallMethodIfImplemented(type, "Get", 
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static,
                key);
        }
        public object GetFirst(string whereClause, string sort, params Object[] args)
        {
            System.Type type = DataHelper.Global.GetEntityType(Table);

            return MethodCaller.CallMethodIfImplemented(type, "GetFirst",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static,
                whereClause, sort, args);
        }

        public object GetList(string whereClause, string sort, params Object[] args)
        {
            System.Type type = DataHelper.Global.GetEntityType(Table);

            // The argument array is passed only when it has items, so an unparameterised query
            // calls a two-parameter GetList(whereClause, sort) on the entity type.
            if (args != null && args.Length > 0)
            {
                return MethodCaller.CallMethodIfImplemented(type, "GetList",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static,
                whereClause, sort, args);
            }
            else
            {
                return MethodCaller.CallMethodIfImplemented(type, "GetList",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static,
                whereClause, sort);
            }
        }

        /// <summary>
        /// FlattenHierarchy lets InvokeMember find a static GetAll declared on a base class. Unlike
        /// the MethodCaller calls above, InvokeMember throws MissingMethodException when the method
        /// is absent, and the result is null if it is not an IList.
        /// </summary>
        public System.Collections.IList GetAll()
        {
            System.Type type = DataHelper.Global.GetEntityType(Table);

            return type.InvokeMember("GetAll",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.InvokeMethod,
                null, null, new object[0]) as System.Collections.IList;
        }

        /// <summary>
        /// An object that implements IUserValuePrefix supplies its own prefix; any other object is
        /// looked up by its type name.
        /// </summary>
        public static string GetUserFieldPrefix(object o)
        {
            if (o is IUserValuePrefix)
                return ((IUserValuePrefix)o).UserValuePrefix;
            return GetUserFieldPrefix(o.GetType().Name);
        }
        /// <summary>
        /// Matches the upper-cased name against the reference-table array: "Request" gives "REQ",
        /// while "Trans" and any name not in the array give null. Callers concatenate the result
        /// with a field name, and null concatenates as empty, so "User3" stays "User3".
        /// </summary>
        public static string GetUserFieldPrefix(string name)
        {
            string prefix = name.ToUpperInvariant();
            for (int n = 0; n < _aReferenceTables.Length; n++)
            {
                if (string.Compare(_aReferenceTables[n].Table, prefix, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return _aReferenceTables[n].Prefix;
                }
            }
            return null;
        }


        /// <summary>
        /// The overloads without bIncludeEmpty copy empty values too, and by default the target
        /// field is the target prefix plus "User{N}".
        /// </summary>
        public static void CopyUserFields(object source, object target, context context)
        {
            CopyUserFields(source, target, context, true);
        }

        public static void CopyUserFields(object source, object target, context context, bool bIncludeEmpty)
        {
            CopyUserFields(source, target, context, (x, u) => x + u.FieldName, bIncludeEmpty);
        }

        /// <summary>
        /// Copies the user fields, then, for each table used in any context, writes the
        /// PrimaryDescription of the source's cached item to the target property prefix + "User{N}"
        /// + descSuffix. An empty cache slot writes null, and the descriptions come from whatever
        /// LoadUserTableDataCache last stored.
        /// </summary>
        public static void CopyUserFieldsAndDescription(IUserTableDataCache source, object target, string descSuffix)
        {
            CopyUserFields(source, target, context.fAny, true);
            string prefix = GetUserFieldPrefix(target);
            foreach (var userTable in UserTableInfoList.GlobalList)
            {
                if (userTable.IsUsed(context.fAny))
                {
                    var cacheItem = source.UserTableDataCache[userTable.TableIndex];
                    string value = cacheItem != null ? cacheItem.PrimaryDescription : null;
                    ReflectHelper.SetPropertyValue(target, prefix + userTable.FieldName + descSuffix, value);
                }
            }
        }

        /// <summary>
        /// Source and target prefixes are worked out separately, so values can move between types
        /// whose columns are named differently; for example, REQUser2 on a request goes to User2 on
        /// a TRANS object. GetTargetFieldName receives the target prefix and the table and returns
        /// the property to set.
        /// </summary>
        public static void CopyUserFields(object source, object target, context context, Func<string, UserTableInfo, string> GetTargetFieldName, bool bIncludeEmpty)
        {
            string source_prefix = GetUserFieldPrefix(source);
            string target_prefix = GetUserFieldPrefix(target);
            foreach (var userTable in UserTableInfoList.GlobalList)
            {
                if (userTable.IsUsed(context))
                {
                    var value = (string)ReflectHelper.GetPropertyValue(source, source_prefix + userTable.FieldName);
                    // With bIncludeEmpty false, a null or empty source value leaves the target
                    // property unchanged instead of clearing it.
                    if (bIncludeEmpty || !string.IsNullOrEmpty(value))
                        ReflectHelper.SetPropertyValue(target, GetTargetFieldName(target_prefix, userTable), value);
                }
            }
        }

        /// <summary>
        /// Reruns validation on every User{N} property of the source, whether or not the table is
        /// used.
        /// </summary>
        public static void CheckRules(IUserValuePrefix source, ValidationRules rules)
        {
            var target_prefix = GetUserFieldPrefix(source);
            foreach (var userTable in UserTableInfoList.GlobalList)
            {
                rules.CheckRules(target_prefix + userTable.FieldName);
            }
        }


        public static void CopyUserFields(object source, object target)
        {
            CopyUserFields(source, target, context.fAny);
        }

        /// <summary>
        /// Returns true as soon as a used, restricted table with a non-empty value on the source
        /// either is itself set to exclude unrestricted items or has a cached entry whose Id equals
        /// the value and whose ExcludeUnrestricted is 1. Otherwise it returns false.
        /// </summary>
        internal static bool IsExcludeUnrestricted(IUserTableDataCache source)
        {
            string source_prefix = GetUserFieldPrefix(source);
            context eContext = context.fAny;
            if (source is IUserTableContext)
            {
                eContext = ((IUserTableContext)source).UserTableContext;
            }
            foreach (var userTable in UserTableInfoList.GlobalList)
            {
                if (userTable.IsUsed(eContext))
                {
                    if (userTable.IsRestrictedItem)
                    {
                        var id = (string)ReflectHelper.GetPropertyValue(source, source_prefix + userTable.FieldName);
                        // Note that if an item is not exclusive, it is still valid to use an exclusive restricted
                        // However, it is invalid to select an unrestricted item if one or more restricted items are exclusive
                        //  and those restrictions do not include this item.
                        if (userTable.ExcludeUnrestrictedItems)
                        {
                            if (!string.IsNullOrEmpty(id))
                                return true;
                        }
                        else if (!string.IsNullOrEmpty(id))
                        {
                            // if user table doesn't require an employee to match a restricted user table
                            // employee still might have a non-empty user table.
                            // if that table and value match the value in the user table for this employee,
                            // then it functions as an exception and allows selection of unrestricted employee
                            IUserTableData user = source.UserTableDataCache[userTable.TableIndex] as IUserTableData;
                            if (user != null && user.Id.Equals(id) && user.ExcludeUnrestricted == 1)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// For each table entry with a non-empty value on the source, loads that row through the
        /// transaction context and adds totalCost to it with UpdateTotals. The prefix here comes
        /// straight from source.UserValuePrefix, not from GetUserFieldPrefix.
        /// </summary>
        public static void UpdateUserFieldTotals(TransactionContext context, IUserValuePrefix source, decimal totalCost)
        {
            foreach (var userTable in UserTableInfoList.GlobalList)
            {
                if (userTable.IsTableEntry)
                {
                    var id = (string)ReflectHelper.GetPropertyValue(source, source.UserValuePrefix + userTable.FieldName);
                    if (!string.IsNullOrEmpty(id))
                    {
                        IRedFlagTotals obj = context.GetObject(userTable.TableObjectType, id) as IRedFlagTotals;
                        // In debug builds this flags a row that was not found or does not
                        // implement IRedFlagTotals; in release builds such rows are skipped by the
                        // check that follows.
                        System.Diagnostics.Debug.Assert(obj != null);
                        if (obj != null)
                        {
                            obj.UpdateTotals(context, totalCost);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Returns the first table, in GlobalList order, that is used in any context and whose
        /// stored bar-code character equals the upper-cased input; returns null if none does.
        /// </summary>
        public static UserTableInfo GetBarCodeAssociation(char ch)
        {
            foreach (UserTableInfo userTable in UserTableInfoList.GlobalList)
            {
                if (userTable.IsUsed() && char.ToUpper(ch) == userTable.BarCodeCharacter)
                    return userTable;
            }
            return null;
        }

        /// <summary>
        /// Uses the object's own prefix, or an empty string if it has none; unlike
        /// GetUserFieldPrefix, it does not fall back to the type-name lookup.
        /// </summary>
        public static void LoadUserTableDataCache(IUserTableDataCache target)
        {
            string prefix;
            if (target is IUserValuePrefix)
                prefix = ((IUserValuePrefix)target).UserValuePrefix;
            else
                prefix = string.Empty;
            foreach (UserTableInfo userTable in UserTableInfoList.GlobalList)
            {
                if (userTable.IsTableEntry)
                {
                    var id = (string)ReflectHelper.GetPropertyValue(target, prefix + userTable.FieldName);
                    // An empty value leaves the existing cache slot unchanged instead of clearing
                    // it.
                    if (!string.IsNullOrEmpty(id))
                    {
                        var existingCacheItem = target.UserTableDataCache[userTable.TableIndex] as IPrimaryKey;
                        // The object is fetched again only when the slot is empty or holds a
                        // different primary key, so repeated loads with unchanged IDs cost no
                        // lookups.
                        if (existingCacheItem == null || !id.Equals(existingCacheItem.GetPrimaryKeyValue()))
                        {
                            // If Get returns something that is not an IPrimaryDescription, the
                            // slot is set to null.
                            var result = userTable.GetObject(id) as IPrimaryDescription;
                            target.UserTableDataCache[userTable.TableIndex] = result;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// The zero-based index identifies the object, so two entries for the same table number
        /// compare as the same object.
        /// </summary>
        protected override object GetIdValue()
        {
            return _nIndex;
        }
        /// <summary>
        /// Each AddDependentProperty makes a change to the first property rerun the rules of the
        /// second, because those rules read usage, table or menu state that the other properties
        /// set.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            ValidationRules.AddRule<UserTableInfo>(LabelRequired, "Name");
            ValidationRules.AddDependentProperty("WOTransOption", "Name");
            ValidationRules.AddDependentProperty("IssueTransOption", "Name");

            ValidationRules.AddRule<UserTableInfo>(MenuItemTextRequired, "MenuItemText");
            ValidationRules.AddRule<UserTableInfo>(MenuItemTextIgnoredIfNoTable, "MenuItemText");
            ValidationRules.AddDependentProperty("WOTransOption", "MenuItemText");
            ValidationRules.AddDependentProperty("IssueTransOption", "MenuItemText");
            ValidationRules.AddDependentProperty("Table", "MenuItemText");

            ValidationRules.AddRule<UserTableInfo>(AllowedDynamicFilterTable, "DependantTable");
            ValidationRules.AddDependentProperty("WOTransOption", "DependantTable");
            ValidationRules.AddDependentProperty("IssueTransOption", "DependantTable");
            ValidationRules.AddDependentProperty("Table", "DependantTable");

            ValidationRules.AddRule<UserTableInfo>(WarnTableNumberMismatch, "TableNameDisplayed");
            ValidationRules.AddDependentProperty("WOTransOption", "TableNameDisplayed");
            ValidationRules.AddDependentProperty("IssueTransOption", "TableNameDisplayed");
        }

        /// <summary>
        /// A name is required only when the table is used in some context; an unused table passes
        /// with any name.
        /// </summary>
        protected static bool LabelRequired(UserTableInfo target, RuleArgs e)
        {
            bool bResult = true;
            if (target.IsUsed())
            {
                bResult = CommonRules.StringRequired(target, e);
            }
            return bResult;
        }
        /// <summary>
        /// Menu text is required only once the table is used and has a table name.
        /// </summary>
        protected static bool MenuItemTextRequired(UserTableInfo target, RuleArgs e)
        {
            bool bResult = true;
            if (target.IsUsed() && target.IsTableEntry)
            {
                bResult = CommonRules.StringRequired(target, e);
            }
            return bResult;
        }
        /// <summary>
        /// A warning, not an error: menu text on a used table with no table name is blanked by
        /// ClearDatabaseFields when the object is saved.
        /// </summary>
        protected static bool MenuItemTextIgnoredIfNoTable(UserTableInfo target, RuleArgs e)
        {
            bool bResult = true;
            if (!string.IsNullOrEmpty(target.MenuItemText) && target.IsUsed() && !target.IsTableEntry)
            {
                e.Description = "Menu item text will not be saved unless a table is specified";
                e.Severity = RuleSeverity.Warning;
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Allows no dependant table or "Employee" (ignoring case). Any other name must end in a
        /// digit lower than this table's number: table 4 accepts "User2" but rejects "User5", and
        /// rejects "Tools" because its last character is not a digit.
        /// </summary>
        protected static bool AllowedDynamicFilterTable(UserTableInfo target, RuleArgs e)
        {
            bool bResult = true;
            if (!string.IsNullOrEmpty(target._strOtherTable))
            {
                if ("Employee".Equals(target._strOtherTable, StringComparison.OrdinalIgnoreCase))
                    bResult = true;
                else
                {
                    int n;
                    // The assignment inside the condition keeps false when the last character does
                    // not parse, and that false falls through to the error text below.
                    if (bResult = int.TryParse(target._strOtherTable.Substring(target._strOtherTable.Length - 1), out n))
                    {
                        bResult = n < target.TableNumber;
                    }
                    if (!bResult)
                    {
                        e.Description = string.Format("Table '{0}' cannot be used to filter table '{1}'", target._strOtherTable, target.Table);
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Warns when the last character of a used table's name is not this table's number: table 3
        /// passes with "User3" and warns with "User2" or "Employee".
        /// </summary>
        protected static bool WarnTableNumberMismatch(UserTableInfo target, RuleArgs e)
        {
            bool bResult = true;
            if (target.IsUsed() && target.IsTableEntry)
            {
                int n;
                if (bResult = int.TryParse(target.Table.Substring(target.Table.Length - 1), out n))
                {
                    bResult = n == target.TableNumber;
                }
                if (!bResult)
                {
                    e.Description = string.Format("Use of table other than 'User{0}' for table number {1} may have unexpected results and is not recommended", target.TableNumber, target.TableNumber);
                    e.Severity = RuleSeverity.Warning;
                }
            }
            return bResult;
        }



        /// <summary>
        /// When the entry is not a table entry, blanks every field that only matters for one, so
        /// Save does not write stale table settings.
        /// </summary>
        protected void ClearDatabaseFields()
        {
            if (!IsTableEntry)
            {
                _strTable = string.Empty;
                _strMenu = string.Empty;

                _bRestricted = false;
                _bExcludeUnrestricted = false;
                _strOtherTable = string.Empty;
            }
        }

        /// <summary>
        /// Runs ClearDatabaseFields first. If the table is then unused in every context, it also
        /// drops the name, the required flag and the bar-code character.
        /// </summary>
        protected void ClearUnusedFields()
        {
            ClearDatabaseFields();
            if (!IsUsed())
            {
                _bRequired = false;
                _strName = string.Empty;
                _chBarCode = '\0';
            }
        }
        /// <summary>
        /// Writes name;menu;used;required;table;barcode;restricted;exclude;WO option;dependant
        /// table. Name "Dept", menu "Departments", issue Optional, table "User1", bar code D, WO
        /// Optional and no dependant table give "Dept ;Departments ;1;0;User1 ;D;0;0;1;". The
        /// spaces after the name, menu and table are removed again by TrimEnd in DataPortal_Fetch.
        /// </summary>
        internal void Save(TransactionContext transaction)
        {
            ClearUnusedFields();

            string strKeyName = string.Format("Database_User{0}", TableNumber);
            string strValue = string.Format("{0} ;{1} ;{2};{3};{4} ;{5};{6};{7};{8};{9}",
                _strName,
                _strMenu,
                _bUsed ? '1' : '0',
                _bRequired ? '1' : '0',
                _strTable,
                _chBarCode == 0 ? ' ' : _chBarCode,
                _bRestricted ? '1' : '0',
                _bExcludeUnrestricted ? '1' : '0',
                (int)_nWOTransOption,
                _strOtherTable);

            // An existing setting is updated in place; if none exists, one is created under the
            // same key.
            GlobalSettings obj = GlobalSettings.Get(strKeyName);
            if (obj == null)
            {
                obj = GlobalSettings.Create();
                obj.KeyName = strKeyName;
            }
            obj.String = strValue;
            obj.Update(transaction);
            // Marks the object as no longer new or dirty once the setting has been written within
            // the transaction.
            MarkOld();
        }
        /// <summary>
        /// Parses the string that Save writes. At least four fields are needed before anything is
        /// read, and when the setting is missing only the index is set. A non-Criteria argument
        /// throws ArgumentException.
        /// </summary>
        protected override void DataPortal_Fetch(object criteria)
        {
            if (criteria is Criteria)
            {
                int nIndex = ((Criteria)criteria).TableIndex;
                GlobalSettings obj = GlobalSettings.Get(string.Format("Database_User{0}", nIndex + 1));
                if (obj != null)
                {
                    string[] values = obj.String.Split(';');
                    int n = 0;
                    if (values.Length >= 4)
                    {
                        _nIndex = nIndex;
                        _strName = values[0].TrimEnd();
                        _strMenu = values[1].TrimEnd();
                        // An empty flag field, or one that does not start with '0', reads as true;
                        // the restricted and exclude flags below follow the same rule.
                        _bUsed = string.IsNullOrEmpty(values[2]) || values[2][0] != '0';
                        _bRequired = string.IsNullOrEmpty(values[3]) || values[3][0] != '0';
                        n = 4;
                        // optional data
                        if (values.Length > n)
                        {
                            _strTable = values[n++].TrimEnd();
                        }
                        if (values.Length > n)
                        {
                            string value = values[n++];
                            // An empty field becomes a space, which SetBarCodeChar stores as '\0',
                            // matching the space that Save writes when there is no character.
                            SetBarCodeChar(string.IsNullOrEmpty(value) ? ' ' : value[0]);
                        }
                        if (values.Length > n)
                        {
                            string value = values[n++];
                            _bRestricted = string.IsNullOrEmpty(value) || value[0] != '0';
                        }
                        if (values.Length > n)
                        {
                            string value = values[n++];
                            _bExcludeUnrestricted = string.IsNullOrEmpty(value) || value[0] != '0';
                        }
                        if (values.Length > n)
                        {
                            string value = values[n++];
                            if (!string.IsNullOrEmpty(value))
                            {
                                // '0', '1' and '2' map to the three UsageType values, and any
                                // other character maps to None; an empty field leaves the default.
                                switch (value[0])
                                {
                                    case '0':
                                        _nWOTransOption = UsageType.None;
                                        break;
                                    case '1':
                                        _nWOTransOption = UsageType.Optional;
                                        break;
                                    case '2':
                                        _nWOTransOption = UsageType.Required;
                                        break;
                                    default:
                                        _nWOTransOption = UsageType.None;
                                        break;
                                }
                            }
                        }
                        if (values.Length > n)
                        {
                            _strOtherTable = values[n++].TrimEnd();
                        }
                    }
                }
                else
                    _nIndex = nIndex;
            }
            else
                throw new ArgumentException("Invalid criteria type for UserTableInfo");
        }

        /// <summary>
        /// Does nothing, so a created instance keeps the values set by the constructor.
        /// </summary>
        protected override void DataPortal_Create()
        {
        }

        /// <summary>
        /// Creates a new instance through the CSLA data portal, which calls DataPortal_Create.
        /// </summary>
        public static UserTableInfo Create()
        {
            return DataPortal.Create<UserTableInfo>();
        }
        public void DebugOutputEditLevel()
        {
            DebugOutputEditLevel(true);
        }

        public void DebugOutputEditLevel(bool bShowChildren)
        {
            // Writes the type, the CSLA edit level and the table index to the debug output.
            System.Diagnostics.Debug.WriteLine(string.Format("Edit Level is {1} for {0} [{2}]", Debug.TypeToString(this), EditLevel, TableIndex));
        }

        public bool DebugParentEditLevelMatchesChildren()
        {
            bool result = true;
            return result;
        }

        /// <summary>
        /// Exposes the CSLA EditLevel for debugging.
        /// </summary>
        public int DebugGetEditLevel { get { return EditLevel; } }

        #endregion
    }
}
