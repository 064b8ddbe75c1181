/*
 * Maps rows of the FUNCTIONNAMES table to objects and builds one shared, lazily loaded cache that
 * gives each distinct function key a dense ordinal. Those ordinals are bit positions in BitArray
 * permission sets. The sets are built from security-group access rows and per-employee grant and
 * deny rows, and HasPermission later reads a single bit back by function name. The cache also
 * links each named function under its group entry, which forms a two-level tree. BindableList and
 * BindableObject expose that tree for data binding and pass permission reads and writes to event
 * handlers supplied by the host. A database reset drops the cache, and the next GetCache call
 * reloads it.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

using Csla;
using Wilson.ORMapper;

using Util = ValviVik.CribMaster.Util;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Debug = System.Diagnostics.Debug;

#pragma warning disable 1591

#endregion


namespace ValviVik.CribMaster.Data
{
	#region FunctionNames

	/// <summary>
    /// <pre>
    /// Object representation of database table FUNCTIONNAMES.
    /// </pre>
	/// </summary>
	[Serializable]
    [DatabaseReset("OnDatabaseReset", "", ResetPriority.Low)]
    [DataObject(true)]
    public class FunctionNames : PersistBase<FunctionNames>, IObjectHelper, IComparable<FunctionNames>
    {
        #region Cached Objects

        /// <summary>
        /// The shared cache instance. It is null until the first GetCache call and again after
        /// OnDatabaseReset. It is volatile because GetCache reads it outside the lock.
        /// </summary>
        private static volatile Cache _cache;

        /// <summary>
        /// Serializes writes to _cache in both GetCache and OnDatabaseReset.
        /// </summary>
        static object _syncLock = new object();

        #region CacheObj

        /// <summary>
        /// Binding list of cache nodes. It holds no permission data itself; every permission read
        /// or write on its nodes is answered by whoever subscribes to its two events.
        /// </summary>
        public class BindableList : BindingList<BindableObject>
        {
            #region Events

            public delegate void GetNodePermissionEventHandler(object sender, NodePermissionEventArgs e);
            public event GetNodePermissionEventHandler GetNodePermissionEvent;
            public event GetNodePermissionEventHandler SetNodePermissionEvent;

            #endregion

            #region Operations

            /// <summary>
            /// Returns fNone when nobody is subscribed. Otherwise all handlers share one args
            /// object, and the result is whatever AssignType the handlers last left on it; its
            /// default is fNone.
            /// </summary>
            internal PermissionAssignType GetNodePermission(BindableObject node, GrantType type)
            {
                if (GetNodePermissionEvent != null)
                {
                    NodePermissionEventArgs e = new NodePermissionEventArgs(node, type);
                    GetNodePermissionEvent(this, e);
                    return e.AssignType;
                }

                return PermissionAssignType.fNone;
            }

            /// <summary>
            /// Any true value is sent as fDirect and false as fNone. With no subscriber the call
            /// does nothing, so the change is silently dropped.
            /// </summary>
            internal void SetNodePermission(BindableObject node, GrantType type, bool bPermit)
            {
                if (SetNodePermissionEvent != null)
                {
                    NodePermissionEventArgs e = new NodePermissionEventArgs(node, type);
                    e.AssignType = (bPermit == false ? PermissionAssignType.fNone : PermissionAssignType.fDirect);
                    SetNodePermissionEvent(this, e);
                }
            }

            #endregion

        } // class BindableList : BindingList<BindableObject>

        #endregion

        /// <summary>
        /// Carries the node and grant kind to a permission handler. For reads, the handler answers
        /// by setting AssignType; for writes, AssignType already holds the requested value.
        /// </summary>
        public class NodePermissionEventArgs : EventArgs
        {
            #region Fields

            public readonly GrantType GrantType;
            readonly public FunctionNames.BindableObject PermissionObject;

            #endregion

            #region AssignType

            public PermissionAssignType AssignType
            {
                get { return _type; }
                set { _type = value; }
            }

            /// <summary>
            /// Defaults to fNone, so a read handler that sets nothing reports no permission.
            /// </summary>
            private PermissionAssignType _type = PermissionAssignType.fNone;

            #endregion

            #region Construction

            internal NodePermissionEventArgs(FunctionNames.BindableObject obj, GrantType grantType)
            {
                this.PermissionObject = obj;
                this.GrantType = grantType;
            }

            #endregion

        } // class NodePermissionEventArgs : EventArgs

        #region BindableObject

        /// <summary>
        /// Bindable view of one cache entry. The list it belongs to decides which permission
        /// handlers answer for it.
        /// </summary>
        public class BindableObject
        {
            #region Construction

            internal BindableObject(BindableList list, Cache.CacheObj cacheObj)
            {
                _list = list;
                _cacheObj = cacheObj;
            }

            #endregion

            #region Fields
            Cache.CacheObj _cacheObj;
            BindableList _list;
            object _tag;
            BindableList _childList;

            #endregion

            #region Properties

            public string Name
            {
                // Group entries have an empty function name, so they display their group name
                // instead. For example, the row ("Entities", "") shows "Entities".
                get { return (String.IsNullOrEmpty(_cacheObj._cacheObj.FunctionName) ? _cacheObj._cacheObj.FunctionGrpName : _cacheObj._cacheObj.FunctionName); }
            }

            public override string ToString()
            {
                return Name;
            }

            public int Id
            {
                get { return _cacheObj._cacheObj.FunctionId; }
            }

            public int ParentId
            {
                // Gives 0 for entries with no parent, which are group entries and unattached rows.
                // ChildHasAccess uses this to recognise top-level nodes.
                get { return _cacheObj._parent == null ? 0 : _cacheObj._parent._cacheObj.FunctionId; }
            }

            public int Ordinal
            {
                // The node's bit position in every permission BitArray built from the same cache.
                get { return _cacheObj._ordinal; }
            }

            public PermissionAssignType GetGrantType()
            {
                return _list.GetNodePermission(this, GrantType.Grant);
            }

            public PermissionAssignType GetDenyType()
            {
                return _list.GetNodePermission(this, GrantType.Deny);
            }

            public int SimpleGrant
            {
                get
                {
                    // Collapses the assign type to 0 or 1 for check-box style binding.
                    return Grant == 0 ? 0 : 1;
                }
                set
                {
                    // Any nonzero value becomes a direct grant through Grant; 0 clears it.
                    Grant = value;
                }
            }

            public int Grant
            {
                // Casts the handler's PermissionAssignType to int. Writes treat any nonzero value
                // as granting and 0 as clearing.
                get { return (int)_list.GetNodePermission(this, GrantType.Grant); }
                set { _list.SetNodePermission(this, GrantType.Grant, value == 0 ? false : true); }
            }

            public int Deny
            {
                get { return (int)_list.GetNodePermission(this, GrantType.Deny); }
                set { _list.SetNodePermission(this, GrantType.Deny, value == 0 ? false : true); }
            }

            public int NPgrant
            {
                get { return (int)_list.GetNodePermission(this, GrantType.NPGrant); }
                set { _list.SetNodePermission(this, GrantType.NPGrant, value == 0 ? false : true); }
            }

            public int NPdeny
            {
                get { return (int)_list.GetNodePermission(this, GrantType.NPDeny); }
                set { _list.SetNodePermission(this, GrantType.NPDeny, value == 0 ? false : true); }
            }


            public object Tag
            {
                get { return _tag; }
                set { _tag = value; }
            }

            #endregion

            #region ChildList

            /// <summary>
            /// Builds a fresh BindableList for the children. Its events start with no subscribers,
            /// so children reached this way answer fNone unless the caller also subscribes to that
            /// child list.
            /// </summary>
            BindableList GetChildList()
            {
                BindableList childList;

                if (_cacheObj.ChildList != null)
                {
                    childList = new BindableList();

                    foreach (Cache.CacheObj childObj in _cacheObj.ChildList)
                        childList.Add(new BindableObject(childList, childObj));
                }
                else
                    childList = null;

                return childList;
            }

            public BindableList ChildList
            {
                get
                {
                    // Built on first access and then reused, so handlers attached to the child
                    // list stay in place. A node without children keeps null and retries the build
                    // on each access.
                    if (_childList == null)
                        _childList = GetChildList();

                    return _childList;
                }
            }

            public bool ChildHasAccess()
            {
                bool bRet = false;

                // Only top-level nodes are checked. The query goes through this node's own list
                // rather than the child list, so the parent list's handlers answer for the
                // children. The loop stops at the first child holding a grant or a non-permission
                // grant.
                if (ParentId == 0 && ChildList != null)
                    foreach (BindableObject obj in ChildList)
                        if (_list.GetNodePermission(obj, GrantType.Grant) != 0 ||
                           _list.GetNodePermission(obj, GrantType.NPGrant) != PermissionAssignType.fNone)
                        {
                            bRet = true;
                            break;
                        }

                return bRet;
            }

            #endregion
        }

        #endregion

        // works around CA1034 - Nested Type should not be visible
        internal class Cache
        {
            #region Fields

            /// <summary>Cached entries by group name, or by GroupName:FunctionName for named functions.</summary>
            /// 
            Dictionary<String, CacheObj> _stringLookupTable;

            /// <summary>The cached function names in load order.</summary>
            /// 
            List<FunctionNames> _list;

            /// <summary>Cached entries by integer id.</summary>
            /// 
            Dictionary<int, CacheObj> _idLookupTable;

            #endregion

            #region Operations

            #region Properties

            /// <summary>Internal object representation for a Dictionary of FunctionNames by grp and name.
            /// </summary>
            /// <returns>Table containing objects</returns>
            public Dictionary<string, CacheObj> StringLookupTable
            {
                // Created on first use so Load can clear it before filling it.
                get
                {
                    if (_stringLookupTable == null)
                        _stringLookupTable = new Dictionary<string, CacheObj>();

                    return _stringLookupTable;
                }
            }

            /// <summary>
            /// Represenation of cache table as a List of FunctionNames.
            /// </summary>
            /// <returns>Table containing objects</returns>
            public List<FunctionNames> FunctionNameList
            {
                // Null until Load has run; afterwards it holds one entity per distinct key in load
                // order, so its index matches each entry's ordinal.
                get
                {
                    return _list;
                }
            }

            /// <summary>
            /// One cache node: the entity, its bit ordinal, and links to its parent and children.
            /// </summary>
            public class CacheObj
            {
                public FunctionNames _cacheObj;
                public int _ordinal;
                public CacheObj _parent;

                public CacheObj(FunctionNames obj, int ordinal)
                {
                    _cacheObj = obj;
                    _ordinal = ordinal;
                    _parent = null;
                }

                #region ChildList

                List<CacheObj> _childList;

                /// <summary>
                /// Links in both directions, so the child's ParentId then reports this node's id.
                /// </summary>
                public void AddChild(CacheObj cacheObj)
                {
                    if (_childList == null)
                        _childList = new List<CacheObj>();

                    _childList.Add(cacheObj);
                    cacheObj._parent = this;
                }

                /// <summary>
                /// Null when the node has no children; callers test for null rather than for an
                /// empty list.
                /// </summary>
                public List<CacheObj> ChildList
                {
                    get
                    {
                        return _childList;
                    }
                }

                #endregion
            }

            #endregion

            /// <summary>
            /// Internal object representation for a Dictionary of entries by function id
            /// </summary>
            /// <returns>Table containing objects</returns>
            public Dictionary<int, CacheObj> LookupTable
            {
                // Only the first row kept for each key is indexed here. Ids of skipped duplicate
                // rows are absent, so AddPermissions ignores them with a warning.
                get
                {
                    if (_idLookupTable == null)
                        _idLookupTable = new Dictionary<int, CacheObj>();

                    return _idLookupTable;
                }
            }

            /// <summary>Return the _ordinal of an integer from the cached data.</summary>
            /// 
            /// <param name="_functionID">The selected object's _functionID</param>
            /// 
            /// <returns>The selected object's _ordinal</returns>
            public int this[int _functionID]
            {
                // The dictionary indexer throws KeyNotFoundException for an id that is not cached;
                // use LookupTable.TryGetValue when the id may be unknown.
                get
                {
                    return this.LookupTable[_functionID]._ordinal;
                }
            }

            /// <summary>Return the _ordinal of a string from the cached data.</summary>
            /// 
            /// <param name="functionName">The selected object's name</param>
            /// 
            /// <returns>The selected object's _ordinal, or -1 if not found</returns>
            public int this[string functionName]
            {
                // The name must be in key form, either "Group" or "Group:Function", as built by
                // GetCacheKey.
                get
                {
                    CacheObj value;

                    if (this.StringLookupTable.TryGetValue(functionName, out value))
                        return value._ordinal;
                    else
                        return -1;  // the item was not found in the string table
                }
            }

            /// <summary>
            /// Return the number of cached items
            /// </summary>
            /// 
            public int Count
            {
                // Equals the number of ordinals handed out, because an ordinal is assigned only
                // when a new key is added. This makes it the correct BitArray length.
                get
                {
                    return this.StringLookupTable.Count;
                }
            }

            /// <summary>
            /// Load the cache data given the Wilson Objects
            /// </summary>
            public void Load()
            {
                // Next ordinal; it advances only for new keys, so ordinals run 0 to Count-1 with
                // no gaps.
                int nIndex = 0;

                IList<FunctionNames> ptrList = GetAll("FUNCTIONGRPNAME, FUNCTIONNAME, FUNCTIONID");

                // We remove any preexisting instances from the string lookup.

                this.StringLookupTable.Clear();
                // Replaced rather than cleared, so the list length matches the number of distinct
                // keys.
                this._list = new List<FunctionNames>(ptrList.Count);  // allocate only what we need

                foreach (FunctionNames obj in ptrList)
                {
                    // Worked example: the rows (Entities,""), (Entities,Customers) with id 5,
                    // (Entities,Customers) with id 9, and (Reports,"") get ordinals 0, 1, none and
                    // 2. Count is then 3, and id 9 is not indexed.
                    var key = obj.GetCacheKey();

                    // do not reinitialize an entry.  Multiple hits possible for non-named functions
                    if (!StringLookupTable.ContainsKey(key))
                    {
                        var o = new CacheObj(obj, nIndex++);

                        StringLookupTable[key] = o;
                        this.LookupTable[obj._functionId] = o;
                        this._list.Add(obj);
                    }
                }

                // The second pass runs after every key exists, so a group entry can be found
                // whatever the row order. Each named function is attached under the entry keyed by
                // its bare group name. The dictionary indexer throws KeyNotFoundException if that
                // group has no row with an empty function name.
                foreach (CacheObj o in StringLookupTable.Values)
                {
                    if (!String.IsNullOrEmpty(o._cacheObj.FunctionName))
                    {
                        var parentObj = this.StringLookupTable[o._cacheObj.FunctionGrpName];

                        parentObj.AddChild(o);
                    }
                }
            }

            #endregion

        } // class Cache


        /// <summary>
        /// Load runs outside the lock, so two threads racing on a null cache may each load one.
        /// Only the first to take the lock is stored, and the other copy is discarded. After
        /// OnDatabaseReset, the next access loads a fresh cache.
        /// </summary>
        static internal Cache GetCache
        {
            get
            {
                if (_cache == null)
                {
                    var cache = new Cache();
                    cache.Load();

                    lock (_syncLock)  // one writer at a time please...
                        if (_cache == null) _cache = cache;
                }

                return _cache;
            }
        }

        /// <summary>
        /// Returns the bare group name for a null or empty function name, and "Group:Function"
        /// otherwise. For example, ("Entities","Customers") gives "Entities:Customers".
        /// </summary>
        internal string GetCacheKey()
        {
            return String.IsNullOrEmpty(FunctionName) ? FunctionGrpName : (FunctionGrpName + ":" + FunctionName);
        }

        /// <summary>
        /// Compares each key only with the previous kept key, so only duplicates that are adjacent
        /// in the GetAll result are merged. The first row of a run stays the merge target: three
        /// equal keys in a row merge the second and third into the first, and the method returns 2.
        /// </summary>
        internal static int RemoveDuplicates()
        {
            IList<FunctionNames> ptrList = FunctionNames.GetAll("FUNCTIONGRPNAME, FUNCTIONNAME, FUNCTIONID");
            string lastCacheKey = String.Empty;
            FunctionNames lastFn = null;
            int nRemoved = 0;

            foreach (FunctionNames obj in ptrList)
            {
                string cacheKey = obj.GetCacheKey();

                // merge an entry into the previous one when both share the same key
                if (String.Equals(cacheKey, lastCacheKey))
                {
                    // Both objects are fetched again by id or refreshed before Merge, instead of
                    // reusing the list instances.
                    var moveObj = FunctionNames.Get(obj.FunctionId);
                    var moveNextObj = lastFn.Refresh();

                    moveNextObj.Merge(moveObj);
                    ++nRemoved;
                }
                else
                {
                    lastFn = obj;
                    lastCacheKey = cacheKey;
                }
            }

            return nRemoved;
        }

        #endregion

        #region Synchronization

        /// <summary>
        /// Clear the cache of function names in response to a database
        /// connection reset.
        /// </summary>
        public static void OnDatabaseReset(string databaseKey)
        {
            // Uses the same lock as GetCache's store. An already loaded cache can no longer be
            // installed over this reset, because GetCache installs only when _cache is still null.
            lock (_syncLock)
                _cache = null;
        }

        /// <summary>
        /// Insert Cache Dependencies
        /// </summary>
        static void AddClassReferentialIntegrityRules()
        {

            #region Parent Related Tables

            #endregion

            #region Child Related Tables

            // Registers the child tables that reference FunctionId. Three use DRT_REQUIRED and
            // SecAuditHistory uses DRT_DELETEREF.
            IMPLEMENT_RELATEDTABLEEX("EmployeeSecurityExt", "FunctionId", IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("ReportSecurity", "FunctionId", IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("SecurityGrpAccess", "FunctionId", IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("SecAuditHistory", "FunctionId", IntegrityRule.DRT_DELETEREF);

            #endregion
        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        #endregion

        #region Class Properties

        #region Class reserved properties...
        ///<summary>
        /// 
        ///<pre>
        /// 
        /// Native Table Name:  FUNCTIONNAMES
        ///  Native Field Name:  FUNCTIONID
        /// 
        /// </pre>
        ///</summary>
        /// 
		[ReadOnly(true)]
        [DataObjectField(true, true)]
        public int FunctionId
        {
            get
            {
                return _functionId;
            }
            internal
            set
            {
                // Change notifications fire only for a real change: the old value and field name
                // are sent before the write, and the property name after it. The other property
                // setters follow the same pattern.
                if (_functionId != value)
                {
                    OnPropertyChanging("FunctionId", _functionId, "_functionId");
                    _functionId = value;
                    OnPropertyChanged("FunctionId");
                }
            }
        }

        ///<summary>
        /// 
        ///<pre>
        /// 
        /// Native Table Name:  FUNCTIONNAMES
        ///  Native Field Name:  FUNCTIONGRPNAME
        /// 
        ///  This field represents a group name for related functions.  For example, if the system
        ///  allowed you to modify customers and suppliers, the group name might be "Entities" which
        ///  could be granted as a group.  When a menu is linked to a function name, it is
        ///  associated with a grpName and a functionName.  If the item is the only one along
        /// the path for that grpName, then functionName will be set to the empty string.
        /// 
        ///</pre>
        ///</summary>
        /// 
		[ReadOnly(true)]
        public String FunctionGrpName
        {
            get
            {
                return _functionGrpName;
            }
            internal
            set
            {
                if (_functionGrpName != value)
                {
                    OnPropertyChanging("FunctionGrpName", _functionGrpName, "_functionGrpName");
                    _functionGrpName = value;
                    OnPropertyChanged("FunctionGrpName");
                }
            }
        }

        ///<summary>
        /// 
        ///<pre>
        /// 
        /// Native Table Name:  FUNCTIONNAMES
        ///  Native Field Name:  FUNCTIONNAME
        /// 
        /// </pre>
        ///</summary>
        /// 
		[ReadOnly(true)]
        [CribMaster.Util.DisplayColumn("Security Options", 0)]
        public String FunctionName
        {
            get
            {
                return _functionName;
            }
            internal
            set
            {
                if (_functionName != value)
                {
                    OnPropertyChanging("FunctionName", _functionName, "_functionName");
                    _functionName = value;
                    OnPropertyChanged("FunctionName");
                }
            }
        }

        ///<summary>
        /// 
        ///<pre>
        /// 
        /// Native Table Name:  FUNCTIONNAMES
        ///  Native Field Name:  FUNCTIONTYPE
        /// 
        /// </pre>
        ///</summary>
        /// 
		[ReadOnly(true)]
        public Byte? FunctionType
        {
            get
            {
                return _functionType;
            }
            internal
            set
            {
                if (_functionType != value)
                {
                    OnPropertyChanging("FunctionType", _functionType, "_functionType");
                    _functionType = value;
                    OnPropertyChanged("FunctionType");
                }
            }
        }

        #endregion

        #region Class fields...
        #region Private fields...

        int _functionId;
        String _functionGrpName;
        String _functionName;
        Byte? _functionType;

        #endregion
        #endregion

        #region Construction...
        #region Protected constructors...

        protected FunctionNames() { }

        #endregion
        #region Public constructors...

        public FunctionNames(bool startTracking) : base(startTracking) { }

        #endregion
        #endregion

        #region GetPrimaryKeyValue wrapper...

        /// <summary>
        /// The key value comes straight from the field; GetPrimaryKeyMember names that same field
        /// for the mapper.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _functionId;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_functionId";
        }

        #endregion

        #region IObjectHelper implementation

        object IObjectHelper.this[string memberName]
        {
            get
            {
                // Members are addressed by field name, not property name. Any other name throws.
                switch (memberName)
                {
                    case "_functionId":
                        return _functionId;
                    case "_functionGrpName":
                        return _functionGrpName;
                    case "_functionName":
                        return _functionName;
                    case "_functionType":
                        return _functionType;
                    default:
			            throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // A null arriving during loading is ignored, so the field keeps its default, such
                // as a null string or a zero id.
                if (value == null && IsLoading)
                    return;

                switch (memberName)
                {
                    case "_functionId":
                        _functionId = (System.Int32)value;
                        break;
                    case "_functionGrpName":
                        _functionGrpName = (System.String)value;
                        break;
                    case "_functionName":
                        _functionName = (System.String)value;
                        break;
                    case "_functionType":
                        _functionType = (System.Byte?)value;
                        break;
                    default:
			            throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        #endregion

        #endregion

#region CRIBMasterSecurity

        /// <summary>
        /// Overload that always includes the function's direct children.
        /// </summary>
        protected static void AddPermissions(BitArray permissions, int functionId)
        {
            AddPermissions(permissions, functionId, true);
        }

        protected static void AddPermissions(BitArray permissions, int functionId, bool bAddChildren)
        {
            Cache.CacheObj cachedObj;

            // Sets the function's own bit and, when asked, the bits of its direct children only;
            // the tree has just two levels. An id missing from the cache only writes a debug
            // warning and changes no bit.
            if (FunctionNames.GetCache.LookupTable.TryGetValue(functionId, out cachedObj))
            {
                permissions[cachedObj._ordinal] = true;

                if (bAddChildren && cachedObj.ChildList != null)
                    foreach (Cache.CacheObj obj in cachedObj.ChildList)
                        permissions[obj._ordinal] = true;
            }
            else
                Debug.WriteLine(String.Format("WARNING! Ignoring invalid function ID {0} in AddPermissions", functionId));
        }

        public static bool FunctionExists(string functionName)
        {
            // True when the key is in the cache, because the indexer returns -1 for unknown keys.
            return FunctionNames.GetCache[functionName] >= 0;
        }

        public static BitArray GetPermissions(IList<SecurityGrpAccess> groupList)
        {
            return GetPermissions(groupList, true);
        }

        /// <summary>
        /// ORs together the bits of every access row. The array is sized from the current cache
        /// Count so each ordinal has a bit.
        /// </summary>
        public static BitArray GetPermissions(IList<SecurityGrpAccess> groupList, bool bAddChildren)
        {
            BitArray permissions = new BitArray(FunctionNames.GetCache.Count);

            foreach (SecurityGrpAccess secGrpAccess in groupList)
                AddPermissions(permissions, secGrpAccess.FunctionId, bAddChildren);

            return permissions;
        }

        /// <summary>
        /// Command whose Execute reads each group's AccessList.Count only for its side effect and
        /// throws the count away.
        /// </summary>
        [Serializable]
        private class AccessListLoadCommand : TransactionalCommand<AccessListLoadCommand, IList<SecurityGrp>>
        {
            private static int nFirst = 0;
            protected override void Execute(TransactionContext context)
            {
                int count;
                foreach (SecurityGrp group in _arg)
                    count = group.AccessList.Count;
            }
        }

        public static BitArray GetPermissions(IList<SecurityGrp> groupList)
        {
            return GetPermissions(groupList, true);
        }

        public static BitArray GetPermissions(IList<SecurityGrp> groupList, bool bAddChildren)
        {
            BitArray permissions = new BitArray(FunctionNames.GetCache.Count);

            // One pass decides whether the command must run. When any group's access list is not
            // yet loaded, the whole list is sent through AccessListLoadCommand once, and its
            // result replaces groupList.
            if (null != groupList.FirstOrDefault(x => !x.IsAccessListLoaded))
                groupList = AccessListLoadCommand.Execute(groupList);

            foreach (SecurityGrp secGrp in groupList)
            {
                BitArray temp = GetPermissions(secGrp.AccessList, bAddChildren);

                // BitArray.Or changes the left array in place and returns it, so the reassignment
                // leaves the same object in permissions.
                permissions = permissions.Or(temp);
            }

            return permissions;
        }

        /// <summary>
        /// We are using GetPermissions to generate a table of BitArray simple true/false
        /// allow/disallow values.  These are effectively preloaded grants at the start of
        /// the application.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="securityType"></param>
        /// <param name="scopeType"></param>
        /// 
        /// <returns>Bit Array for the named grants.</returns>
        public static BitArray GetPermissions(IList<EmployeeSecurityExt> list, ExtSecurityType securityType, SecurityScope scopeType)
        {
            return GetPermissions(list, securityType, scopeType, true);
        }

        /// <summary>
        /// Rows marked for deferred delete are skipped. Only rows whose stored type and scope bytes
        /// equal the requested enums add bits.
        /// </summary>
        public static BitArray GetPermissions(IList<EmployeeSecurityExt> list, ExtSecurityType securityType, SecurityScope scopeType, bool bChildren)
        {
            BitArray permissions = new BitArray(FunctionNames.GetCache.Count);
            foreach (EmployeeSecurityExt securityExt in list)
                if (!securityExt.DeferredDelete && securityExt.SecurityType == (byte)securityType && securityExt.ScopeType == (byte)scopeType)
                    AddPermissions(permissions, securityExt.FunctionId, bChildren);

            return permissions;

        }

        public static BitArray GetPermissions(EMPLOYEE employee, SecurityScope scope)
        {

            // Order matters; for example, take group Entities (ordinal 0) with children 1 and 2.
            // If the employee's groups grant nothing, a grant row on Entities sets 0, 1 and 2, a
            // deny row on Entities:Customers (1) clears 1, and the final grant pass without
            // children sets only 0 again. The result is bits 0 and 2.
            BitArray permissions = GetPermissions((scope == SecurityScope.Primary ? employee.PrimarySecurityGroupList : employee.SecondarySecurityGroupList));

            BitArray grantEmployeeSecurityExt = GetPermissions(employee.EmployeeSecurityExtList, ExtSecurityType.Grant, scope);

            permissions = permissions.Or(grantEmployeeSecurityExt);

            BitArray denyEmployeeSecurityExt = GetPermissions(employee.EmployeeSecurityExtList, ExtSecurityType.Deny, scope);

            // Deny rows, including the children of a denied group, clear bits here, after both
            // group grants and employee grants have been added.
            permissions = permissions.And(denyEmployeeSecurityExt.Not());

            // Re-applies only the exact granted functions, so a function that is both granted and
            // denied ends up granted, while children cleared by a deny stay cleared.
            grantEmployeeSecurityExt = GetPermissions(employee.EmployeeSecurityExtList, ExtSecurityType.Grant, scope, false);

            permissions = permissions.Or(grantEmployeeSecurityExt);

            return permissions;
        }

        public static bool HasPermission(EMPLOYEE employee, String functionName)
        {
            return HasPermission(employee.Permissions, functionName);
        }
        /// <summary>
        /// A name that is not a cache key returns true, so unknown functions are treated as
        /// permitted. Known names read their ordinal bit, which must fall inside the array.
        /// </summary>
        public static bool HasPermission(BitArray permissions, String functionName)
        {
            int pos = FunctionNames.GetCache[functionName];

            if (pos >= 0)
                return permissions[pos];
            else
                return true;
        }

        /// <summary>
        /// Writes one debug line per row whose function id is cached, in "Group:Function" form.
        /// Rows with unknown ids are skipped without a message.
        /// </summary>
        static public void TracePermissions(IList<EmployeeSecurityExt> list)
        {
            FunctionNames.Cache.CacheObj cachedObj;

            foreach (EmployeeSecurityExt securityExt in list)
                if (FunctionNames.GetCache.LookupTable.TryGetValue(securityExt.FunctionId, out cachedObj))
                    Debug.WriteLine(String.Format("{0}:{1}, scope {2}, type {3}", cachedObj._cacheObj.FunctionGrpName, cachedObj._cacheObj.FunctionName, securityExt.ScopeType, securityExt.SecurityType));
        }

        /// <summary>
        /// Lists only the set bits, each with its ordinal and names. The array must be at least as
        /// long as the cache Count.
        /// </summary>
        static public void TracePermissions(BitArray permissions)
        {
            foreach (Cache.CacheObj cachedObj in FunctionNames.GetCache.LookupTable.Values)
                if (permissions[cachedObj._ordinal])
                    Debug.WriteLine(String.Format("{0} - {1}:{2}", cachedObj._ordinal, cachedObj._cacheObj.FunctionGrpName, cachedObj._cacheObj.FunctionName));
        }

        /// <summary>
        /// Returns a flat list of every cached entry, groups and named functions alike, in load
        /// order. Group nodes also expose their children through ChildList, so named functions can
        /// be reached both ways.
        /// </summary>
        static public BindableList GetBindableList()
        {
            BindableList list = new BindableList();
            Cache.CacheObj cachedObj;

            foreach (FunctionNames functionObj in FunctionNames.GetCache.FunctionNameList)
            {
                cachedObj = FunctionNames.GetCache.LookupTable[functionObj._functionId];
                list.Add(new BindableObject(list, cachedObj));
            }

            return list;
        }
    
#endregion

        /// <summary>
        /// Reports the cache state without loading it, unlike GetCache.
        /// </summary>
        public static bool IsCacheLoaded { get { return !(_cache == null); } }
        
        /// <summary>
        /// Returns 0 when no cache is loaded, instead of starting a load.
        /// </summary>
        public static int LoadedCacheSize { get { return (_cache != null ? _cache.Count : 0); } }

        #region IComparable<FunctionNames> Members

        /// <summary>
        /// Orders only by function id; names play no part. A null argument throws when its field is
        /// read.
        /// </summary>
        public int CompareTo(FunctionNames other)
        {
            return _functionId == other._functionId ? 0 : (_functionId > other._functionId ? 1 : -1);
        }

        #endregion
    }

	#endregion

}

#pragma warning restore 1591
