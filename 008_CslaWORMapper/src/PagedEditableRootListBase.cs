using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Data;
using Csla.Core;
using Csla.WORMapper.Util;
using Csla.WORMapper.Internals;
using QueryHelper = Csla.WORMapper.Internals.QueryHelper;
using Csla.Server;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Diagnostics;
using Debug = System.Diagnostics.Debug;

namespace Csla.WORMapper
{
    /// <summary>
    /// Represent a set of objects (one per row) loaded from a database. This is a root type.
    ///  A PagedEditableRootListBase returns the following information about the server data:
    /// The type of data objects that are elements in the object set.
    /// The name of the primary key column of the database table.
    /// The name of the database table.
    /// The names of the database table columns plus the foreign columns.
    /// The expression associated with each database column name, for building a SQL query string to load and save the data.
    /// The property sort expressions.
    /// The loaded data objects and the count of database records matching the preset criteria.    
    ///  </summary>
    /// <typeparam name="T">Type type of data object that is loaded into the object set.</typeparam>
    [Serializable()]
    public partial class PagedEditableRootListBase<T> : IListServer, IBindingList, Core.IParent, IDataPortalTarget, IEditableRootList<T>, IPagedEditableRootListBase, ITypedList
        where T : WORMapperBusinessBase<T>
    {
        #region Criteria
        [Serializable]
        public class Criteria : ObjectQueryCriteria
        {
            /// <summary>
            /// Criteria for PagedEditableRootListBase
            /// </summary>
            /// <param name="whereClause">WHERE clause used to query for the set of objects.</param>
            /// <param name="sortClause">Sort clause used to order the results returned from the query</param>
            public Criteria(string whereClause, string sortClause) :
                base(whereClause, sortClause)
            {
            }

            /// <summary>
            /// Criteria for PagedEditableRootListBase
            /// </summary>
            /// <param name="whereClause">WHERE clause used to query for the set of objects.</param>
            /// <param name="sortClause">Sort clause used to order the results returned from the query</param>
            /// <param name="pageSize">The number of objects to load</param>
            /// <param name="pageIndex">The index of the first object to load</param>
            public Criteria(string whereClause, string sortClause, int pageSize, int pageIndex) :
                base(whereClause, sortClause, pageSize, pageIndex)
            {
            }

            /// <summary>
            /// Criteria for PagedEditableRootListBase
            /// </summary>
            /// <param name="whereClause">WHERE clause used to query for the set of objects.</param>
            /// <param name="sortClause">Sort clause used to order the results returned from the query</param>
            /// <param name="pageSize">The number of objects to load</param>
            /// <param name="pageIndex">The index of the first object to load</param>
            /// <param name="skipCounts">Skip the full counts of table rows matching the criteria</param>
            public Criteria(string whereClause, string sortClause, int pageSize, int pageIndex, bool skipCounts) :
                base(whereClause, sortClause, pageSize, pageIndex, skipCounts)
            {
            }

            /// <summary>
            /// Copy the non-field content of the criteria object
            /// </summary>
            /// <param name="source">The ObjectQueryCriteria copied from</param>
            public Criteria(ObjectQueryCriteria source) :
                base(source.WhereClause, source.SortClause, source.PageSize, source.PageIndex, source.SkipCounts)
            {
                Parameters = source.Parameters;
            }

            /// <inheritdoc />
            /// <summary>
            /// Type of associated data object that is loaded into the paged editable list
            /// </summary>
            public override Type DataObjectType { get { return typeof(T); } }
        }
        #endregion

        #region Paging Support
        private const int PAGESIZE = 100;

        private const int PAGECOUNT = 50;

        private const int MAXKEYS = 250000;
        private const int MAXUNIQUEVALUES = 5000;
        private const int MAXGROUPS = 5000;
        private const int MAXRESTRICTEDPAGE = 5000;

        #endregion
        #region Internals

        private bool _activelySaving;
        private bool _raiseListChangedEvents;
        private bool _suspendListChangedEvents;
        private static PropertyDescriptorCollection _properties;
        private string _fromTables;
        private Criteria _fixedCriteria;

        private Dictionary<object, int> _KeyToRowIndexMap;
        private LinkedList<int> _pageList;

        [field: NonSerialized, NotUndoable()]
        private List<ListSourceGroupInfo> _groups;
        [field: NonSerialized, NotUndoable()]
        private ICollection<ServerModeSummaryDescriptor> _summaryInfo;
        [field: NonSerialized, NotUndoable()]
        private ICollection<ServerModeSummaryDescriptor> _totalSummaryInfo;
        private object[] _FilterParameters;

        [field: NonSerialized]
        private ListChangedEventArgs _resetEvent;

        [NonSerialized, NotUndoable]
        private ListChangedEventHandler _nonSerializableListChangedHandlers;
        [NotUndoable]
        private ListChangedEventHandler _serializableListChangedHandlers;

        private ObjectSet _Cache = null;
        private int currentPageIndex = -1;
        private Dictionary<int, ObjectSet> _LookupCache = new Dictionary<int, ObjectSet>();
        private int _updateable = 0;
        private string _SortOrder = string.Empty;
        private int _groupCount = 0;
        [NonSerialized, NotUndoable]
        private List<ServerModeOrderDescriptor> _sortInfo = null;
        private CriteriaOperator criteriaOperator = null;
        private string _Filter = string.Empty;
        #endregion
        #region SystemObject

        /// <summary>
        /// Create a paged editable collection
        /// </summary>
        public PagedEditableRootListBase()
        {

        }

        /// <summary>
        /// Gets or sets a value indicating whether list change events are raised.
        /// </summary>
        public bool RaiseListChangedEvents
        {
            get { return _raiseListChangedEvents; }
            set { _raiseListChangedEvents = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether list change events are suppressed.
        /// </summary>
        public bool SuspendListChangedEvents
        {
            get { return _suspendListChangedEvents; }
            set { _suspendListChangedEvents = value; }
        }

        /// <summary>
        /// Called by the server-side DataPortal to load the object set.
        /// </summary>
        protected virtual void DataPortal_Fetch(object criteria)
        {
            try
            {
                RaiseListChangedEvents = false;
                if (criteria is ObjectQueryCriteria)
                {
                    TransactionContext agent = TransactionContext.GetTransactionContext(this.DatabaseKey);
                    if (agent.IsAccessDatabase() || agent.Provider == Provider.MSAccess || !IsKeyPageable())
                        this.PagingMode = PagingModeType.restricted;
                    else
                        this.PagingMode = PagingModeType.full;
                    // The incoming criteria is copied into this list's own Criteria type,
                    // parameters included, so later grid filters combine with it without changing
                    // the caller's object.
                    _fixedCriteria = new Criteria((ObjectQueryCriteria)criteria);
                    // Must run after _fixedCriteria is set, because ParseCombinedCriteria reads
                    // its WHERE clause and parameters to build _Filter and _FilterParameters.
                    ParseCombinedCriteria();
                    Commands command = WORMapperBusinessBase<T>.DefaultObjectSpace.Context.Mappings.Commands(typeof(T));
                    _fromTables = command.GetTableNames();
                }
                else
                    throw new ArgumentException("Unsupported criteria type" + criteria.GetType());
            }
            finally
            {
                // Events are turned back on even when the criteria type is rejected, so a failed
                // fetch never leaves the list silent.
                this.RaiseListChangedEvents = true;
            }
        }

        private bool IsKeyPageable()
        {
            return DataHelper.IsKeyPageable(typeof(T), WORMapperBusinessBase<T>.EntityMap);
        }

        private bool IsOracle()
        {
            CustomProvider iProvider = DatabaseHelper.GetProvider(this.DatabaseKey);
            return iProvider.IsOracleProvider;
        }

        /// <summary>
        /// Allows the object to perform additional actions
        /// before the server-side DataPortal starts executing.
        /// </summary>
        /// <param name="e">
        /// Contains a reference to the DataPortalContext object
        /// passed to the server-side DataPortal.
        /// </param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void DataPortal_OnDataPortalInvoke(DataPortalEventArgs e)
        {
        }

        /// <summary>
        /// Allows the object to perform additional actions
        /// after the server-side DataPortal completes its work.
        /// </summary>
        /// <param name="e">
        /// Contains a reference to the DataPortalContext object
        /// passed to the server-side DataPortal.
        /// </param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e)
        {
        }

        /// <summary>
        /// Allows the object to perform additional actions
        /// when an exception occurs during a server-side
        /// DataPortal operation.
        /// </summary>
        /// <param name="e">
        /// Contains a reference to the DataPortalContext object
        /// passed to the server-side DataPortal.
        /// </param>
        /// <param name="ex">Exception that occurred.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex)
        {
        }

        /// <summary>
        /// Finds a row by reference in every cached page. It returns -1 when the object's page has
        /// been evicted or was never loaded.
        /// </summary>
        private int GetRowIndexByObjectReference(object obj)
        {
            int retVal = -1;
            if (_LookupCache != null)
            {
                foreach (ObjectSet page in _LookupCache.Values)
                {
                    for (int index = 0; index < page.Count; index++)
                    {
                        if (object.ReferenceEquals(obj, page[index]))
                        {
                            retVal = ((page.PageIndex - 1) * this.PageSize) + index;
                            break;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Save a specified item in the list
        /// </summary>
        public virtual T SaveItem(int index)
        {
            try
            {
                if (index >= 0)
                    SaveItemCore(index);
            }
            catch (Exception ex)
            {
                // A save error goes to SaveErrorEventProxy handlers, which can rethrow it, reload
                // the item from the database, or swallow it. If there is no handler, the error is
                // thrown.
                if (Csla.WORMapper.Util.SaveErrorEventProxy.HasEvents)
                {
                    Csla.WORMapper.Util.SaveErrorEventProxy.SaveErrorEventArgs e =
                            new Csla.WORMapper.Util.SaveErrorEventProxy.SaveErrorEventArgs(this[index], ex);
                    Csla.WORMapper.Util.SaveErrorEventProxy.Invoke(this, e);
                    if (e.ExceptionAction == Csla.WORMapper.Util.SaveErrorEventProxy.Action.ThrowException)
                        throw;
                    if (e.ExceptionAction == Csla.WORMapper.Util.SaveErrorEventProxy.Action.Reload)
                    {
                        try
                        {
                            // A failed reload is ignored, so the caller sees the handler's chosen
                            // outcome and not a second error.
                            this[index] = this[index].Refresh();
                        }
                        catch (Exception)
                        {
                            // Do not overwrite original exception
                        }
                    }
                }
                else
                    throw;
            }
            return (index < 0) ? default(T) : this[index];
        }

        protected virtual T SaveItemCore(int index)
        {
            bool originalRaiseListChangedEvents = this.RaiseListChangedEvents;
            // Events are muted for the whole save. InternalSave restores the original setting,
            // then one ItemChanged is raised for the saved row.
            this.RaiseListChangedEvents = false;
            this._activelySaving = true;
            IUndoableObject savedObject = null; 
            savedObject = InternalSave(index, originalRaiseListChangedEvents, (IUndoableObject)this[index]);
            DoListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
            return this[index];
        }

        private IUndoableObject InternalSave(
            int index, bool raisingEvents, IUndoableObject item)
        {
            T result = default(T);
            // this will make the object state to be based on n-1 level
            int level = item.EditLevel;
            for (int i = 1; i <= level; i++)
                item.AcceptChanges(level - i, false);

            try
            {
                T savetarg = (T)item;
                // Without CSLA auto-clone, a clone is saved, so a failed save leaves the bound
                // item unchanged. The original then receives SaveComplete with the result.
                if (!Csla.ApplicationContext.AutoCloneOnUpdate)
                {
                    ICloneable cloneObject = (savetarg as ICloneable);
                    if (cloneObject != null)
                        savetarg = (T)cloneObject.Clone();
                }
                result = savetarg.Save();
                if (index >= 0)
                    this[index] = result;
                if (!ReferenceEquals(savetarg, item) && !Csla.ApplicationContext.AutoCloneOnUpdate)
                {
                    ISavable obj = item as Csla.Core.ISavable;
                    if (obj != null)
                        obj.SaveComplete(result);
                }
            }
            finally
            {
                // this will restore the object state to what it was before
                for (int i = 1; i <= level; i++)
                    item.CopyState(i, false);

                this._activelySaving = false;
                this.RaiseListChangedEvents = raisingEvents;
            }

            return (IUndoableObject)result;
        }

        #region Fetch

        /// <summary>
        /// Loads a new instance with the objects having the WHERE clause specified loaded from the database.
        /// </summary>
        /// <param name="whereClause">WHERE clause for the set of objects to be loaded from the database.</param>
        public static PagedEditableRootListBase<T> Get(string whereClause)
        {
            return PagedEditableRootListBase<T>.Get(whereClause, string.Empty);
        }

        /// <summary>
        /// Loads a new instance with the objects having the WHERE clause and sort order specified 
        /// loaded from the database.
        /// </summary>
        /// <param name="whereClause">WHERE clause for the set of objects to be loaded from the database.</param>
        /// <param name="sortClause">Sort clauses for controlling the sorting of the results</param>
        public static PagedEditableRootListBase<T> Get(string whereClause, string sortClause)
        {
            Criteria criteria = new Criteria(whereClause, sortClause);
            return Get(criteria);
        }

        /// <summary>
        /// Loads a new instance with the objects having the WHERE clause, sort order and 
        /// parameter array for the WHERE clause specified loaded from the database.
        /// </summary>
        /// <param name="whereClause">WHERE clause for the set of objects to be loaded from the database.</param>
        /// <param name="sortClause">Sort clauses for controlling the sorting of the results</param>
        /// <param name="parameters">Array of parameters that are used to resolve the parameter representations found in the WHERE clause</param>
        public static PagedEditableRootListBase<T> Get(
            string whereClause, string sortClause, params object[] parameters)
        {
            Criteria criteria = new Criteria(whereClause, sortClause);
            criteria.Parameters = parameters;
            return Get(criteria);
        }

        /// <summary>
        /// Loads a new instance with the objects having the WHERE clause, sort order and 
        /// parameter array for the WHERE clause specified loaded from the database.
        /// </summary>
        /// <param name="criteria">Object string to be loaded containing the WHERE, PARAMETERS, and SORT CLAUSES </param>
        public static PagedEditableRootListBase<T> Get(ObjectQueryCriteria criteria)
        {
            return DataPortal.Fetch<PagedEditableRootListBase<T>>(criteria);
        }

        #endregion

        /// <summary>
        /// Uniquely identifies the database server associated with the data for the object.
        /// If there is only one database, then this can be left empty.
        /// </summary>
        protected string DatabaseKey
        {
            get { return WORMapperBusinessBase<T>.DatabaseKey; }
        }

        private PropertyDescriptorCollection CachedProperties
        {
            get
            {
                if (_properties == null)
                    // Make only browsable properties appear in the bound grids.
                    _properties = TypeDescriptor.GetProperties(typeof(T), new Attribute[] { new BrowsableAttribute(true) });
                return _properties;
            }
        }

        /// <summary>
        /// Necessary to support the ITypedList
        /// </summary>
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            T child = null;

            if (listAccessors == null)
            {
                if (_properties != null)
                    return _properties;
            }

            // Without any rows, a blank child is created only to read its property descriptors.
            if (Count == 0)
            {
                WORMapperBusinessBase<T>.CreateCriteria criteria =
                        new WORMapperBusinessBase<T>.CreateCriteria(KeyGenerateType.none);
                child = WORMapperBusinessBase<T>.CreateChild(criteria);
            }
            else
                child = this[0];

            if (child is ICustomTypeDescriptor)
            {
                // A custom descriptor's properties are cached in the static _properties field,
                // which is shared by every list of this T.
                _properties = ((ICustomTypeDescriptor)child).GetProperties(new Attribute[] { new BrowsableAttribute(true) });
                return _properties;
            }
            else
            {
                if (listAccessors == null)
                    return this.CachedProperties;
                else
                    return ListBindingHelper.GetListItemProperties(listAccessors[0].PropertyType);
            }
        }

        /// <summary>
        /// Necessary to support the ITypedList
        /// </summary>
        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return typeof(T).Name;
        }
        #endregion

        /// <summary>
        /// The criteria that is set when the object is fetched
        /// </summary>
        public Criteria FixedCriteria
        {
            get
            {
                return _fixedCriteria;
            }
            set
            {
                if (!object.Equals(FixedCriteria, value))
                {
                    _fixedCriteria = value;
                    ParseCombinedCriteria();
                    Reset();
                }
            }
        }

        /// <summary>
        /// Reset the data
        /// </summary>
        public void Reset()
        {
            InvalidateCache(true);
            OnListChanged(resetEvent);
        }

        /// <summary>
        /// The Paging Mode
        /// </summary>
        public PagingModeType PagingMode { get; protected set; }

        /// <summary>
        /// True if in restricted paging mode + 5000 restricted count reached
        /// </summary>
        public bool IsPagingRestricted
        {
            get
            {
                if (this.PagingMode == PagingModeType.restricted)
                    return this._internalCount >= 5000;
                return false;
            }
        }

        /// <summary>
        /// Size of the page block to read and keep in local cache
        /// </summary>
        public int PageSize
        {
            get { return this.PagingMode == PagingModeType.full ? PAGESIZE : 5000; }
        }

        private bool Updateable
        {
            get
            {
                // 0 means not yet computed, 1 means T is table-mapped, and -1 means it is not.
                if (_updateable == 0)
                    _updateable = typeof(ITableMappedClass)
                                .IsAssignableFrom(typeof(T)) ? 1 : -1;
                return _updateable == 1;
            }
        }

        #region Internal Methods

        private void ListBroken()
        {
            try
            {
                RaiseListChangedEvents = false;
                // erase the cache, including the count
                InvalidateCache();
                // After a failure the count becomes 0, not unknown, so the grid shows an empty
                // list instead of querying again at once.
                _internalCount = 0;
            }
            finally
            {
                RaiseListChangedEvents = true;
                DoListChanged(resetEvent);
            }
        }

        #region static
        /// <summary>
        /// Get the where clause with supported criteria and a list of mapped parameters
        /// </summary>
        public static string GetWhereClause(CriteriaOperator O, SQLHelper.PropertyNameProvider provider)
        {
            return SQLHelper.GetWhereClause(O, provider);
        }

        /// <summary>
        /// Get the where clause with supported criteria and a list of mapped parameters
        /// </summary>
        public static string GetWhereClause(CriteriaOperator O)
        {
            return SQLHelper.GetWhereClause(O);
        }

        #endregion

        private void InvalidateCache()
        {
            InvalidateCache(false);
        }
        private void InvalidateCache(bool bResetCount)
        {
            // Unhooks only this list's own handler. The handlers on items in pages being dropped
            // stay attached until those items are replaced.
            UnHookPropertyChanged(this);
            _Cache = null;
            _LookupCache = new Dictionary<int, Wilson.ORMapper.ObjectSet>();
            currentPageIndex = -1;
            _pageList = null;
            _KeyToRowIndexMap = null;

            if (bResetCount)
                _internalCount = -1;

            if (bResetCount)
                DoListChanged(resetEvent);

        }

        private string GetSortDirection(ListSortDescription sort)
        {
            if (sort == null)
                return string.Empty;
            else if (sort.SortDirection == ListSortDirection.Ascending)
                return "ASC";
            else
                return "DESC";
        }

        private Dictionary<object, int> KeyToRowIndexMap
        {
            get
            {
                if (_KeyToRowIndexMap == null)
                {
                    _KeyToRowIndexMap = new Dictionary<object, int>(this.Count);
                    LoadKeys();
                }
                return _KeyToRowIndexMap;
            }
        }

        private void LoadKeys()
        {
            System.Diagnostics.Debug.WriteLine(string.Format("Paging List[{0}]: Loading all keys", typeof(T).Name));

            DataColumnInfo columnInfo = DatabaseHelper.GetColumnInfo(typeof(T),
                  PrimaryKey);
            if (columnInfo == null)
                throw new ArgumentException("Cannot resolve column information for primary key " + PrimaryKey);

            string fqPrimaryKey = GetFullyQualifiedColumnName(columnInfo);
            // Loads every matching primary key in the current sort order, so a key maps to its
            // absolute row index. At most MAXKEYS (250000) are read; -1 means no limit when the
            // count is smaller.
            Criteria criteria = GetCombinedCriteria((MAXKEYS < Count) ? MAXKEYS : -1, 1, true);
            string[] selected = { fqPrimaryKey };
            DataTable data = QueryCommandDataSetFields.Execute(criteria, selected);
            int index = 0;
            try
            {
                if (data.Rows.Count > 0)
                {
                    // The type of the first key decides the dictionary key type. Non-string keys
                    // are stored as Int32 so that integer keys passed in by the grid match them. A
                    // duplicate key makes Add throw, and the list is then reset.
                    if (data.Rows[0][0].GetType() == typeof(string))
                    {
                        foreach (DataRow row in data.Rows)
                            _KeyToRowIndexMap.Add(row[0], index++);
                    }
                    else
                    {
                        foreach (DataRow row in data.Rows)
                            _KeyToRowIndexMap.Add(Convert.ToInt32(row[0]), index++);
                    }

                }
            }
            catch (Exception)
            {
                // On failure the caches and count are cleared and a reset is raised before
                // rethrowing, so the grid reloads instead of showing partial keys.
                ListBroken();
                throw;
            }
        }

        protected LinkedList<int> PageList
        {
            get
            {
                if (_pageList == null)
                {
                    _pageList = new LinkedList<int>();
                }
                return _pageList;
            }
        }

        /// <summary>
        /// Read and return a page of data objects for the object set.
        /// </summary>
        protected ObjectSet ReadPage(int pageIndex)
        {
            System.Diagnostics.Debug.WriteLine(string.Format("Paging List [{1}]: Reading page {0}",
                    pageIndex,
                    typeof(T).Name));

            Criteria criteria = GetCombinedCriteria(PageSize, pageIndex);

            ObjectSet page = CommandWithArg<ObjectSet, ReadPageCommand, Criteria>.Execute(
                        WORMapperBusinessBase<T>.DatabaseKey, criteria);

            foreach (T item in page)
            {
                item.Init(false);
                ((IEditableBusinessObject)item).SetParent(this);
                HookPropertyChanged((IEditableBusinessObject)item);
            }
            return page;
        }

        private void UpdateCache(int index)
        {
            int itemIndexDelta = index % PageSize;

            // this adds 1 because it is expected that 
            // an ObjectSet.PageIndex is a 1 based value
            int pageIndex = index / PageSize + 1;

            // The page is only swapped when the requested row lies outside the current page;
            // otherwise row reads within one page never touch the lookup cache.
            if (pageIndex == -1 || this._Cache == null || pageIndex != currentPageIndex)
            {
                if (_LookupCache.ContainsKey(pageIndex))
                {
                    this._Cache = _LookupCache[pageIndex];
                    // A page read from the lookup cache is moved to the front of the recency list,
                    // so pages that keep being read are not evicted.
                    UpdateFIFOList(pageIndex);
                }
                else
                {

                    string sortSpecification = GetSortSpecification();
                    // Reading a page hooks PropertyChanged on every item and makes this list their
                    // parent, so edits to loaded items are reported as ItemChanged.
                    this._Cache = ReadPage(pageIndex);
                    _LookupCache.Add(pageIndex, this._Cache);

                    UpdateFIFOList(pageIndex);
                }
                currentPageIndex = pageIndex;
            }
        }

        /// <summary>
        /// Logic for the MRU and FIFO list
        /// </summary>
        protected void UpdateFIFOList(int key)
        {
            lock (PageList)
            {
                LinkedListNode<int> node = PageList.Find(key);
                if (node != null)
                {
                    PageList.Remove(node);
                    PageList.AddFirst(node);
                }
                else
                {
                    PageList.AddFirst(key);
                    if (PageList.Count > PAGECOUNT)
                    {
                        int removedKey = PageList.Last.Value;
                        System.Diagnostics.Debug.WriteLine(string.Format("Paging List [{1}]: Removing page {0} from cache",
                            removedKey, typeof(T).Name));
                        PageList.RemoveLast();
                        ObjectSet removedObject;
                        lock (_LookupCache)
                        {
                            if (_LookupCache.TryGetValue(removedKey, out removedObject))
                            {
                                UnHookPropertyChanged(removedObject);
                            }
                            // The key is removed even when no page was stored for it, keeping
                            // _LookupCache and the recency list in step.
                            _LookupCache.Remove(removedKey);
                        }
                    }
                }
            }
        }

        private string GetSortSpecification()
        {
            string sortSpec = string.Empty;
            if (_sortInfo == null || _sortInfo.Count == 0)
            {
                // Without grid sort descriptors, the fixed sort clause is used. Page boundaries
                // are only stable when the order is unique, so the primary key is appended unless
                // the clause already mentions it (a plain case-insensitive substring test).
                if (!string.IsNullOrEmpty(_fixedCriteria.SortClause))
                {
                    sortSpec = _fixedCriteria.SortClause;
                    // If the fixed sort order does not include the unique field, the sort order would
                    // be ambiguous. We must append the primary key to the sort order explicitly.
                    if (!sortSpec.ToUpperInvariant().Contains(PrimaryKey.ToUpperInvariant()))
                    {
                        sortSpec += ',' + GetFullyQualifiedPrimaryKey();
                    }
                }
                else
                    sortSpec = GetFullyQualifiedPrimaryKey();
            }
            else
            {
                StringBuilder sort = new StringBuilder();
                bool bHasPrimary = false;
                string primary = GetFullyQualifiedPrimaryKey();
                foreach (ServerModeOrderDescriptor sortInfo in _sortInfo)
                {
                    string colName = GetPropertyName(sortInfo.SortExpression);
                    DataColumnInfo columnInfo = GetColumnInfo(colName);
                    // Sort expressions that do not map to a column are skipped silently rather
                    // than failing the page query.
                    if (columnInfo != null)
                    {
                        colName = columnInfo.ColumnName;
                        sort.Append(GetFullyQualifiedColumnName(columnInfo));
                        if (sortInfo.IsDesc)
                            sort.Append(" DESC");
                        if (!bHasPrimary && string.Equals(PrimaryKey, colName, StringComparison.OrdinalIgnoreCase))
                            bHasPrimary = true;

                        // Every column is followed by a comma. The primary key tiebreaker then
                        // takes the place after the last comma, or the trailing comma is removed
                        // when the key is already in the sort.
                        sort.Append(',');
                    }
                }

                // If there is no primary key and no sort column mapped, the builder is empty at
                // this point, and removing a character from it would throw.
                if (!bHasPrimary && !string.IsNullOrEmpty(PrimaryKey))
                    sort.Append(primary);
                else
                    sort.Remove(sort.Length - 1, 1);    // remove trailing comma

                sortSpec = sort.ToString();
            }
            return sortSpec;
        }

        #endregion

        /// <summary>
        /// The number of grouping levels applied by the browser
        /// </summary>
        public int GroupCount
        {
            get { return _groupCount; }
        }

        /// <summary>
        /// The sort descriptors applied by the browser
        /// </summary>
        public List<ServerModeOrderDescriptor> SortInfo
        {
            get
            {
                if (_sortInfo == null)
                    _sortInfo = new List<ServerModeOrderDescriptor>();
                return _sortInfo;
            }
        }

        /// <summary>
        /// The group summary descriptors applied by the browser
        /// </summary>
        public ICollection<ServerModeSummaryDescriptor> SummaryInfo
        {
            get { return _summaryInfo; }
        }

#region IListServer Members

        /// <summary>
        /// Impelement as required for IListServer
        /// </summary>
        void IListServer.Apply(
            CriteriaOperator filterCriteria,
            ICollection<ServerModeOrderDescriptor> sortInfo,
            int groupCount,
            ICollection<ServerModeSummaryDescriptor> summaryInfo,
            ICollection<ServerModeSummaryDescriptor> totalSummaryInfo)
        {
            if (sortInfo == null)
                sortInfo = new List<ServerModeOrderDescriptor>();

            // Only changes to grouping, sort, filter, or the first appearance of summaries force a
            // reload. A call that changes nothing keeps the loaded pages.
            bool bChanged = GroupCount != groupCount
                || (summaryInfo.Count > 0 && this._summaryInfo == null)
                || (totalSummaryInfo.Count > 0 && _totalSummaryInfo == null)
                || SortInfo.Count != sortInfo.Count
                || !object.Equals(filterCriteria, this.FilterCriteria);

            if (!bChanged)
            {
                int index = 0;
                foreach (ServerModeOrderDescriptor order in sortInfo)
                {
                    if (SortInfo[index].IsDesc != order.IsDesc
                        || !object.Equals(SortInfo[index].SortExpression, order.SortExpression))
                        bChanged = true;
                    index++;
                }
            }

            // Summary descriptors are always stored, even without a reload, so the next totals
            // request uses the latest set.
            _summaryInfo = summaryInfo;
            _totalSummaryInfo = totalSummaryInfo;

            if (bChanged)
            {
                // Setting the filter rebuilds _Filter from the fixed criteria plus this operator,
                // and must come before the cache is cleared.
                this.FilterCriteria = filterCriteria;
                // reset the count
                if (_internalCount == 0)
                    _internalCount = -1;
                this.SortInfo.Clear();
                this.SortInfo.AddRange(sortInfo);
                this._groupCount = groupCount;
                this._groups = new List<ListSourceGroupInfo>(this._groupCount);

                System.Diagnostics.Debug.WriteLine(string.Format("Paging List [{0}]: ApplySort {1}, reset detected",
                    typeof(T).Name, GetSortSpecification()));
                try
                {
                    // Events stay off while the cache is cleared, so only the single reset in
                    // finally reaches the grid, and it is sent even after a failure.
                    RaiseListChangedEvents = false;
                    InvalidateCache();
                }
                catch (Exception)
                {
                    ListBroken();
                    throw;
                }
                finally
                {

                    RaiseListChangedEvents = true;
                    OnListChanged(resetEvent);
                }

            }
        }

        /// <summary>
        /// Combined criteria sent from the browser itself.
        /// </summary>
        protected Criteria GetCombinedCriteria()
        {
            // A page size of -1 asks for all rows, starting at page 1.
            return GetCombinedCriteria(-1, 1);
        }

        protected Criteria GetCombinedCriteria(int nPageSize, int nPageIndex)
        {
            return GetCombinedCriteria(nPageSize, nPageIndex, true);
        }

        protected Criteria GetCombinedCriteria(int nPageSize, int nPageIndex, bool bIncludeGridFilter)
        {
            return GetCombinedCriteria(nPageSize, nPageIndex, bIncludeGridFilter, GetSortSpecification());
        }

        /// <summary>
        /// The parameters go with the WHERE clause they were built for. The grid-filtered clause
        /// uses combined parameters, whose placeholders are numbered after the fixed ones. Counts
        /// are always skipped here, because Count is queried separately.
        /// </summary>
        protected Criteria GetCombinedCriteria(int nPageSize, int nPageIndex, bool bIncludeGridFilter, string sort)
        {
            string where;
            object[] parameters;

            if (bIncludeGridFilter)
            {
                where = this._Filter;
                parameters = this._FilterParameters;
            }
            else
            {
                where = _fixedCriteria.WhereClause;
                parameters = _fixedCriteria.Parameters;
            }
            return new Criteria(where, sort, nPageSize, nPageIndex, true)
            {
                Parameters = parameters
            };
        }

        protected string GetSafeFixedCriteriaWhereClause()
        {
            return GetSafeCriteriaWhereClause(_fixedCriteria);
        }

        /// <summary>
        /// Wraps a clause holding " OR" in parentheses so an ANDed filter cannot bind to only one
        /// side. For example, "a=1 OR b=2" becomes "(a=1 OR b=2)". A clause that already starts
        /// with '(' is left unchanged.
        /// </summary>
        protected static string GetSafeCriteriaWhereClause(Criteria criteria)
        {
            if(!string.IsNullOrEmpty(criteria.WhereClause) && criteria.WhereClause[0] != '(' && criteria.WhereClause.Contains(" OR"))
                return "(" + criteria.WhereClause + ")";
            return criteria.WhereClause;
        }
        /// <summary>
        /// Parses the fixed criteria and then combines
        /// it together with the criteria passed from the browser.
        /// </summary>
        protected void ParseCombinedCriteria()
        {
            // We should make sure that any fixed criteria set as pattern 'a OR b' is put
            // into parentheses if followed by further criteria.
            string where = GetSafeFixedCriteriaWhereClause();
            object[] parameters = _fixedCriteria.Parameters;
            if (parameters == null)
                parameters = new object[0];

            object[] externalParameters;

            SQLHelper.PropertyNameProvider provider;
            // When upper-case search is forced, string columns are wrapped in UPPER() and string
            // parameter values are upper-cased below, so comparisons ignore case on both sides.
            if (SQLHelper.ForceUpperCaseSearch)
                provider = new SQLHelper.PropertyNameProvider(GetFullyQualifiedColumnNameUPPER);
            else
                provider = new SQLHelper.PropertyNameProvider(GetFullyQualifiedColumnName);
            string externalWhere = SQLHelper.SQLLegacyToStringWithParametersProcessor.ToString(
                this.FilterCriteria, provider, parameters.Length, out externalParameters);
            if (SQLHelper.ForceUpperCaseSearch)
            {
                for (int i = 0; i < externalParameters.Length; i++)
                {
                    if (externalParameters[i] != null && externalParameters[i].GetType() == typeof(string))
                        externalParameters[i] = ((string)externalParameters[i]).ToUpperInvariant();
                }
            }

            if (!string.IsNullOrEmpty(externalWhere))
            {

                // The grid filter is wrapped in parentheses only when it follows a fixed clause,
                // so its OR terms stay inside the AND.
                if (!string.IsNullOrEmpty(where) && externalWhere.IndexOf(" OR", StringComparison.OrdinalIgnoreCase) > 0)
                    externalWhere = "(" + externalWhere + ")";
                SQLHelper.AppendWhereSQL(ref where, "AND", externalWhere);

                if (externalParameters.Length > 0)
                {
                    object[] combinedParameters = new object[parameters.Length + externalParameters.Length];
                    parameters.CopyTo(combinedParameters, 0);
                    externalParameters.CopyTo(combinedParameters, parameters.Length);
                    parameters = combinedParameters;
                }
            }
            this._Filter = where;
            this._FilterParameters = parameters;
        }

        public Type DataType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// Returns primary key value based on the primary key attribute
        /// in the object.
        /// </summary>
        public static string PrimaryKey
        {
            get { return WORMapperBusinessBase<T>.PrimaryKey; }
        }

        /// <summary>
        /// Returns whether the primary key of a target object has changed
        /// </summary>
        /// <param name="target">The object in question</param>
        public static bool ObjectKeyChanged(T target)
        {
            // Without a primary key name, a key is never treated as changed.
            return !string.IsNullOrEmpty(PrimaryKey) ?
                target.IsDirtyProperty(WORMapperBusinessBase<T>.ResolveProperty(PrimaryKey)) : false;
        }

        public string GetBaseTable()
        {
            return DataType.Name;
        }

        public string GetTableNames()
        {
            return _fromTables;
        }

        /// <summary>
        /// Returns a property criterion for the given key expression, or null if it is empty.
        /// </summary>
        public static CriteriaOperator ExtractExpression(string keyExpression)
        {
            if (keyExpression == null || keyExpression.Length == 0)
                return null;
            return new OperandProperty(keyExpression);
        }

        /// <summary>
        /// Returns a property criterion for the given property, or null if there is none.
        /// </summary>
        public static CriteriaOperator ExtractExpression(PropertyDescriptor d)
        {
            if (d == null)
                return null;
            return ExtractExpression(d.Name);
        }

        /// <summary>
        /// Returns a new criterion for the component's key - if it hasn't been calculated, the criterion will be null.
        /// </summary>
        protected CriteriaOperator KeyCriterion
        {
            get { return ExtractExpression(PrimaryKey); }
        }

        internal string GetPropertyName(CriteriaOperator expression)
        {
            OperandProperty operand = expression as OperandProperty;
            // Anything other than a property or a function gives its legacy text. A function is
            // resolved through its first operand.
            if (object.ReferenceEquals(operand, null) && !(expression is FunctionOperator))
                return expression.LegacyToString();

            if (object.ReferenceEquals(operand, null))
                operand = ((FunctionOperator)expression).Operands[0] as OperandProperty;

            return (operand != null) ? operand.PropertyName : expression.LegacyToString();
        }

        internal string GetFullyQualifiedColumnName(CriteriaOperator expression)
        {
            OperandProperty operand = expression as OperandProperty;
            if (object.ReferenceEquals(operand, null) && !(expression is FunctionOperator))
                return expression.LegacyToString();

            if (object.ReferenceEquals(operand, null))
                operand = ((FunctionOperator)expression).Operands[0] as OperandProperty;

            return (operand != null) ? GetFullyQualifiedColumnName(operand.PropertyName) : expression.LegacyToString();
        }

        public string GetFullyQualifiedColumnName(string propertyName)
        {
            DataColumnInfo info = GetColumnInfo(propertyName);
            if (info != null)
                return GetFullyQualifiedColumnName(info);
            else
                throw new ArgumentException("Cannot resolve column name for property " + propertyName);
        }

        public string GetFullyQualifiedColumnName(PropertyDescriptor p)
        {
            return GetFullyQualifiedColumnName(p.Name);
        }

        private string GetFullyQualifiedColumnName(DataColumnInfo info)
        {
            string fqName = string.Empty;
            if (!string.IsNullOrEmpty(info.ForeignColumnName))
                fqName = info.ForeignTableName + "." + info.ForeignColumnName;
            else
                fqName = GetBaseTable() + "." + info.ColumnName;
            return fqName;
        }

        private string GetFullyQualifiedPrimaryKey()
        {
            string primary = string.Empty;
            if (!string.IsNullOrEmpty(PrimaryKey))
                primary = GetBaseTable() + "." + PrimaryKey;
            return primary;
        }

        public string GetFullyQualifiedColumnNameUPPER(string propertyName)
        {
            DataColumnInfo info = GetColumnInfo(propertyName);
            string fqName = string.Empty;
            if (info != null)
            {
                if (!string.IsNullOrEmpty(info.ForeignColumnName))
                    fqName = info.ForeignTableName + "." + info.ForeignColumnName;
                else
                    fqName = GetBaseTable() + "." + info.ColumnName;
                if (info.IsString)
                {
                    fqName = "UPPER(" + fqName + ")";
                }
            }
            else
            {
                throw new ArgumentException("Cannot resolve column name for property " + propertyName);
            }
            return fqName;
        }

        private static DataColumnInfo GetColumnInfo(PropertyDescriptor p)
        {
            return PagedEditableRootListBase<T>.GetColumnInfo(p.Name);
        }

        private static DataColumnInfo GetColumnInfo(string name)
        {
            DataColumnInfoCollection theCollection = DatabaseHelper.GetColumnInfoCollection(typeof(T));
            DataColumnInfo info = theCollection.FindMappedProperty(name);
            return info;
        }

        #endregion

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (T)value; }
        }

        int IList.IndexOf(object item)
        {
            return IndexOf((T)item);
        }

        /// <summary>
        /// This seems to be used in a lot of situations. A more
        /// performanct optimal approach might be possible, but
        /// it will require more research and testing.
        /// </summary>
        /// <param name="item">T item to match</param>
        public int IndexOf(T item)
        {
            return ((IListServer)this).GetRowIndexByKey(item.GetPrimaryKeyValue());
        }

        public T this[int index]
        {
            get
            {
                // The offset is worked out before UpdateCache, which may swap _Cache for another
                // page.
                int indexModuloPageSize = (index % PageSize);
                try
                {
                    UpdateCache(index);
                }
                catch (Exception)
                {
                    ListBroken();
                    throw;
                }
                // An index past the end of the last partial page returns null instead of throwing.
                if (_Cache == null || indexModuloPageSize >= _Cache.Count)
                {
                    return default(T);
                }
                return (T)_Cache[indexModuloPageSize];
            }
            set
            {
                // Setting an item first reads the old object at that index, which loads its page,
                // so _Cache holds the right page when it is written.
                int pageIndex = (index / this.PageSize) + 1;
                int itemIndexDelta = index % this.PageSize;

                T oldObject = this[index];
                T newObject = value;

                if (!object.ReferenceEquals(oldObject, newObject))
                {
                    UnHookPropertyChanged((IEditableBusinessObject)oldObject);
                    ((IEditableBusinessObject)value).SetParent(this);
                    HookPropertyChanged((IEditableBusinessObject)newObject);

                    // If the primary key changed, for example when an insert assigns a key on
                    // save, the ObjectSet entry is replaced by key so its key index stays correct.
                    // Otherwise the slot is overwritten by position.
                    if (!Object.Equals(oldObject.GetPrimaryKeyValue(), newObject.GetPrimaryKeyValue()))
                    {
                        _Cache.Replace(oldObject.GetPrimaryKeyValue(),
                            newObject.GetPrimaryKeyValue(),
                            newObject);
                    }
                    else
                        _Cache[itemIndexDelta] = newObject;
                }
            }
        }

        int _internalCount = -1;

        /// <summary>
        /// Return the count of objects
        /// </summary>
        public int Count
        {
            get
            {
                // -1 means the count is unknown. Any failure while counting becomes 0, so binding
                // never throws here. In restricted mode the count is capped at 5000, matching the
                // page size, so the whole list is one page.
                if (_internalCount == -1)
                {
                    try
                    {
                        _internalCount = WORMapperBusinessBase<T>.Count(GetCombinedCriteria());
                        if (this.PagingMode == PagingModeType.restricted)
                        {
                            if (_internalCount > 5000)
                                _internalCount = 5000;
                        }
                    }
                    catch
                    {
                        _internalCount = 0;
                    }
                }
                return _internalCount;
            }
        }

        /// <summary>
        /// Return the internal ObjectSet that is the underlying 
        /// array of Wilson.ORMapper objects.
        /// </summary>
        public ObjectSet Cache
        {
            get
            {
                return _Cache;
            }
        }

        /// <summary>
        /// The criteria for events.
        /// </summary>
        public CriteriaOperator FilterCriteria
        {
            get
            {
                return criteriaOperator;
            }
            set
            {
                if (!Object.Equals(criteriaOperator, value))
                {
                    criteriaOperator = value;
                    this._internalCount = -1;
                    ParseCombinedCriteria();
                    System.Diagnostics.Debug.WriteLine(string.Format("Paging List [{0}]: New criteria received: {1}",
                        typeof(T).Name, object.ReferenceEquals(criteriaOperator, null) ?
                             "(none)" : criteriaOperator.LegacyToString()));
                    // Resetting the count raises a reset event, so the grid asks for Count again
                    // and requeries the server.
                    InvalidateCache(true);
                }
            }
        }

        int IListServer.FindIncremental(CriteriaOperator expression, string value, int startIndex, bool searchUp, bool ignoreStartRow, bool allowLoop)
        {
            return ((IListServer)this).GetRowIndexByKey(this.FindKeyByCriteriaOperator(
                new FunctionOperator(FunctionOperatorType.StartsWith, expression, new OperandValue(value))));
        }

        private object FindKeyByCriteriaOperator(CriteriaOperator filterCriteria)
        {
            T found = default(T);
            try
            {
                string sortSpecification = GetSortSpecification();
                // The search runs inside the grid's current filter, and the first match in the
                // grid's sort order is returned. Any error results in null, which the key lookup
                // maps to row -1.
                CriteriaOperator binarySearchOperator = criteriaOperator & filterCriteria;
                string whereClause = GetWhereClause(binarySearchOperator, new SQLHelper.PropertyNameProvider(GetFullyQualifiedColumnName));
                string where = GetSafeFixedCriteriaWhereClause();
                if (!string.IsNullOrEmpty(whereClause))
                    SQLHelper.AppendWhereSQL(ref where, "AND", whereClause);
                found = WORMapperBusinessBase<T>.GetFirst(where, sortSpecification, _fixedCriteria.Parameters);
            }
            catch
            {
            }
            return found == null ? null : found.GetPrimaryKeyValue();
        }

        List<ListSourceGroupInfo> IListServer.GetGroupInfo(ListSourceGroupInfo parentGroup)
        {
            List<ListSourceGroupInfo> result = new List<ListSourceGroupInfo>();

            int groupLevel = object.ReferenceEquals(parentGroup, null) ? 0 : parentGroup.Level + 1;

            // _groups holds the last parent group seen at each level, so a child query can go back
            // up through its ancestors. Parents must be asked for level by level, from the top
            // down.
            if (parentGroup != null)
            {
                if (_groups.Count <= parentGroup.Level)
                {
                    Debug.Assert(_groups.Count == parentGroup.Level);
                    _groups.Add(parentGroup);
                }
                else
                    _groups[parentGroup.Level] = parentGroup;
            }

            // Group levels match the leading sort descriptors. A level past the number of sort
            // descriptors returns no groups.
            if (groupLevel < _sortInfo.Count)
            {
                CriteriaOperator groupProperty = _sortInfo[groupLevel].SortExpression;
                string currentValue = string.Empty;

                string fqName = GetFullyQualifiedColumnName(groupProperty);

                // start with fixed criteria
                Criteria criteria = GetCombinedCriteria();
                string where = PagedEditableRootListBase<T>.GetSafeCriteriaWhereClause(criteria);

                // make this a hierarhical restriction
                while (parentGroup != null)
                {
                    {
                        // Each ancestor adds an equality filter, or IS NULL for a null or DBNull
                        // value, so this query counts only rows inside the parent chain.
                        if (parentGroup.GroupValue == null || parentGroup.GroupValue == DBNull.Value)
                            SQLHelper.AppendWhereSQL(ref where, "AND", "{0} IS NULL",
                                GetFullyQualifiedColumnName(_sortInfo[parentGroup.Level].SortExpression));
                        else
                            SQLHelper.AppendWhereSQL(ref where, "AND", "{0} = {1}",
                                GetFullyQualifiedColumnName(_sortInfo[parentGroup.Level].SortExpression),
                                QueryHelper.FormatEscape(parentGroup.GroupValue));
                    }

                    int next = parentGroup.Level - 1;
                    if (next >= 0)
                        parentGroup = _groups[next];
                    else
                        parentGroup = null;
                }

                Criteria grpCriteria = new Criteria(
                        where, fqName + ' ' + (_sortInfo[groupLevel].IsDesc ? "DESC" : "ASC"),
                        MAXGROUPS, 1)
                {
                    GroupClause = fqName,
                    Parameters = criteria.Parameters
                };

                string[] selected = { fqName, "COUNT(*)" };
                DataTable data = QueryCommandDataSetFields.Execute(grpCriteria, selected);
                int nActualCount = 0;
                int nActualTotalCount = 0;
                foreach (DataRow row in data.Rows)
                {
                    ListSourceGroupInfo info = new ListSourceGroupInfo();
                    info.GroupValue = row[0];
                    info.Level = groupLevel;
                    info.ChildDataRowCount = Convert.ToInt32(row[1]);
                    result.Add(info);
                    nActualCount++;
                    nActualTotalCount += info.ChildDataRowCount;
                }
                // At most MAXGROUPS (5000) groups are read. When the top level hits that limit, a
                // null-valued group is added to hold the rows not covered by those groups, so the
                // group counts still add up to Count.
                if (result.Count == MAXGROUPS && groupLevel == 0)
                {
                    ListSourceGroupInfo info = new ListSourceGroupInfo();
                    info.GroupValue = null;
                    info.Level = groupLevel;
                    info.ChildDataRowCount = Count - nActualTotalCount;
                    result.Add(info);
                }
            }
            return result;
        }

        int IListServer.GetRowIndexByKey(object key)
        {
            // Pages already loaded are searched first. The full key map is only loaded on a miss,
            // because it queries every key.
            int rowIndex = GetRowIndexFromPageCacheByKey(key);
            if (rowIndex < 0)
            {
                Dictionary<object, int> primaryKeyMap = this.KeyToRowIndexMap;
                if (key == null || !primaryKeyMap.TryGetValue(key, out rowIndex))
                    rowIndex = -1;
            }
            return rowIndex;
        }

        private int GetRowIndexFromPageCacheByKey(object key)
        {
            int rowIndex = GetRowIndexFromPageCacheByKey(_Cache, key);
            if (rowIndex < 0)
            {
                foreach (ObjectSet page in _LookupCache.Values)
                {
                    // _Cache was already searched above, so it is skipped. rowIndex stays negative
                    // until a page holds the key.
                    if (!object.ReferenceEquals(page, _Cache))
                        rowIndex = GetRowIndexFromPageCacheByKey(page, key);
                    if (rowIndex >= 0)
                        break;
                }
            }
            return rowIndex;
        }

        private int GetRowIndexFromPageCacheByKey(ObjectSet page, object key)
        {
            int rowIndex = (page == null) ? -1 : page.IndexOfKey(key);
            if (rowIndex >= 0)
                rowIndex += (page.PageIndex - 1) * PageSize;
            return rowIndex;
        }

        /// <summary>
        /// Locate value as if it's the result of the .GetRowKey(GetRowIndexByFilter(criteriaOperator))
        /// call but incrementally, to not creat a too big buffer of values
        /// </summary>
        /// <param name="expression">The CriteriaOperator to locate the row by</param>
        /// <param name="value">The value to locate the row by</param>
        /// <param name="startIndex">The RowIndex execution should start from</param>
        /// <param name="searchUp">Direction of search</param>
        int IListServer.LocateByValue(CriteriaOperator expression, object value, int startIndex, bool searchUp)
        {
            IListServer _this = this;
            CriteriaOperator criteriaOperator = expression;
            // A search on the key column needs no query: the value is already a key.
            if(criteriaOperator.ToString().Equals(this.KeyCriterion.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return _this.GetRowIndexByKey(value);
            }
            else
            {
                CriteriaOperator filterCriteria = criteriaOperator == new OperandValue(value);
                // A null value gives row 0 without a query.
                if(value == null)
                    return 0;
                return _this.GetRowIndexByKey(this.FindKeyByCriteriaOperator(filterCriteria));
            }
        }

        /// <summary>
        /// Locate value as if it's the result of the GetRowIndexByFilter
        /// call but incrementally, to not creat a too big buffer of values
        /// </summary>
        /// <param name="expression">The CriteriaOperator to locate the row by</param>
        /// <param name="startIndex">The RowIndex execution should start from</param>
        /// <param name="searchUp">Direction of search</param>
        int IListServer.LocateByExpression(CriteriaOperator expression, int startIndex, bool searchUp)
        {
            IListServer _this = this;

            return _this.GetRowIndexByKey(this.FindKeyByCriteriaOperator(expression));
        }

        object IListServer.GetRowKey(int index)
        {
            int itemIndexDelta = (index % PageSize);
            try
            {
                UpdateCache(index);
            }
            catch (Exception)
            {
                ListBroken();
                throw;
            }
            if (_Cache == null || itemIndexDelta >= _Cache.Count)
                return null;
            else
            {
                T item = (T)_Cache[itemIndexDelta];
                return item.GetPrimaryKeyValue();
            }
        }

        private object CalculateTotalSummary(ServerModeSummaryDescriptor item)
        {
            object result = null;
            string function = string.Empty;
            bool bCoerce = true;
            switch (item.SummaryType)
            {
                case Aggregate.Count:
                    // Count is answered from the cached row count, with no SUM or COUNT query.
                    return this.Count;
                case Aggregate.Avg:
                    {
                        function = "AVG";
                        // AVG results are not converted to the property type, so a fractional
                        // average keeps its fraction.
                        bCoerce = false;
                        break;
                    }
                case Aggregate.Max:
                    {
                        function = "MAX";
                        break;
                    }
                case Aggregate.Min:
                    {
                        function = "MIN";
                        break;
                    }
                case Aggregate.Sum:
                    {
                        function = "SUM";
                        break;
                    }
            }

            if (!string.IsNullOrEmpty(function))
                result = CalculateTotalSummary(item.SummaryExpression, function, bCoerce);

            return result;
        }

        private object CalculateTotalSummary(CriteriaOperator descriptor, string function, bool bCoerce)
        {
            string columnName = GetFullyQualifiedColumnName(descriptor);
            Criteria criteria = GetCombinedCriteria();
            string sql;
            if (string.IsNullOrEmpty(criteria.WhereClause))
                sql = string.Format("SELECT {0}({1}) FROM {2}",
                    function, columnName,
                    GetTableNames());
            else
                sql = string.Format("SELECT {0}({1}) FROM {2} WHERE {3}",
                    function, columnName,
                    GetTableNames(), criteria.WhereClause);
            object scalar = null;

            try
            {
                scalar = SQLCommandScalarParams<T>.Execute(sql, WORMapperBusinessBase<T>.DatabaseKey, criteria.Parameters);
                if (bCoerce)
                    scalar = PagedEditableRootListBase<T>
                                .CoerceValue(GetPropertyDescriptor(descriptor), scalar);
            }
            catch (System.Data.SqlClient.SqlException)
            {
                // This will have a number of cases for summary functions given the wrong data type
            }
            catch (DataPortalException ex)
            {
                if (ex.BusinessException is System.Data.SqlClient.SqlException)
                {
                    // This will have a number of cases for summary functions given the wrong data type
                }
                else
                    throw;
            }
            return scalar;
        }

        object[] IListServer.GetUniqueColumnValues(CriteriaOperator descriptor, int maxCount, CriteriaOperator filter, bool includeFilteredOut)
        {
            string fqName = GetFullyQualifiedColumnName(descriptor);
            // A negative maxCount means no limit in the grid contract. Here it is capped at
            // MAXUNIQUEVALUES (5000).
            if (maxCount < 0)
            {
                // follow interface contract
                maxCount = MAXUNIQUEVALUES;
            }

            // The results are sorted on the column itself. includeFilteredOut drops the grid
            // filter but keeps the fixed criteria.
            Criteria criteria = GetCombinedCriteria(maxCount, 1, !includeFilteredOut, fqName);

            string[] selected = { "DISTINCT " + fqName };
            DataTable data = QueryCommandDataSetFields.Execute(criteria, selected);

            try
            {
                return ExtractObjectsArray(descriptor, data, true);
            }
            catch (Exception)
            {
                ListBroken();
                throw;
            }
        }

        private object[] ExtractObjectsArray(CriteriaOperator p, DataTable selected, bool roundDataTime)
        {
            PropertyDescriptor descriptor = this.GetPropertyDescriptor(p);
            return ExtractObjectsArray(descriptor, selected, roundDataTime);
        }

        private object[] ExtractObjectsArray(PropertyDescriptor p, DataTable selected, bool roundDataTime)
        {
            if (selected.Rows.Count == 0)
                return new object[0];

            ArrayList list = new ArrayList(selected.Rows.Count);

            // Special handling to avoid trying to perform numerous distint
            // DateTime selection clauses difference by only seconds or milliseconds
            if (roundDataTime && (p.PropertyType == typeof(DateTime) || p.PropertyType == typeof(DateTime?)))
            {
                // Trucate the datetime value and work down the rows that are sorted decending
                DateTime? d = null;
                foreach (DataRow row in selected.Rows)
                {
                    DateTime? next = row[0] as DateTime?;
                    if (!next.HasValue)
                        continue;

                    DateTime test = next.Value.Date;
                    if (d.HasValue && test == d)
                        continue;
                    
                    d = next.Value.Date;
                    list.Add(d);
                }
            }
            else
            {
                foreach (DataRow row in selected.Rows)
                {
                    object value = row[0];
                    value = CoerceValue(p, value);
                    if (value != null)
                        list.Add(value);
                }
            }
            return list.ToArray();
        }

        private static object CoerceValue(PropertyDescriptor descriptor, object o)
        {
            // Values the converter cannot handle become null, and nulls are left out of the
            // distinct list.
            if (o == DBNull.Value)
                o = null;
            else if (descriptor.Converter.CanConvertFrom(o.GetType()))
                o = descriptor.Converter.ConvertFrom(o);
            else
            {
                try
                {
                    o = Utilities.CoerceValue(descriptor.PropertyType, o.GetType(), o, o);
                }
                catch (Exception)
                {
                    o = null;
                }
            }
            return o;
        }

        #region IBindingList members

        private ListChangedEventArgs resetEvent
        {
            get
            {
                if (_resetEvent == null)
                    _resetEvent = new ListChangedEventArgs(ListChangedType.Reset, -1);
                return _resetEvent;
            }
        }

        /// <summary>
        /// Hook list property changed events
        /// </summary>
        private void HookPropertyChanged(IList list)
        {
            foreach (Csla.Core.IEditableBusinessObject item in list)
            {
                HookPropertyChanged(item);
            }
        }

        /// <summary>
        /// Hook child property changed events
        /// </summary>
        private void HookPropertyChanged(IEditableBusinessObject child)
        {
            INotifyPropertyChanged c = child as INotifyPropertyChanged;
            if (c != null)
            {
                c.PropertyChanged += Child_PropertyChanged;
            }
        }

        /// <summary>
        /// Unhook list property changed events
        /// </summary>
        private void UnHookPropertyChanged(IList list)
        {
            foreach (Csla.Core.IEditableBusinessObject item in list)
            {
                UnHookPropertyChanged(item);
            }
        }

        /// <summary>
        /// Unhook child property changed events
        /// </summary>
        private void UnHookPropertyChanged(IEditableBusinessObject child)
        {
            INotifyPropertyChanged c = child as INotifyPropertyChanged;
            if (c != null)
            {
                c.PropertyChanged -= Child_PropertyChanged;
            }
        }

        public void AddIndex(PropertyDescriptor property)
        {
        }

        public object AddNew()
        {
            throw new NotSupportedException();
        }

        bool _allowEdit = true;
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set { _allowEdit = value; }
        }

        public bool AllowNew
        {
            get { return false; }
        }

        bool _allowRemove = true;

        public bool AllowRemove
        {
            get { return _allowRemove; }
            set { _allowRemove = value; }
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }

        public int Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }

        public bool IsSorted
        {
            get { return true; }
        }

        public void RemoveIndex(PropertyDescriptor property)
        {
        }

        public void RemoveSort()
        {
            throw new NotSupportedException();
        }

        public ListSortDirection SortDirection
        {
            get { throw new NotSupportedException(); }
        }

        public PropertyDescriptor SortProperty
        {
            get { throw new NotSupportedException(); }
        }

        public bool SupportsChangeNotification
        {
            get { return !SuspendListChangedEvents; }
        }

        public bool SupportsSearching
        {
            get { return false; }
        }

        public bool SupportsSorting
        {
            get { return false; }
        }

        /// <summary>
        /// Handlers are split by whether they can be serialized with the list. Public methods on
        /// serializable or static types go to the serializable field; others, such as handlers on a
        /// form, go to the non-serialized one.
        /// </summary>
        public event ListChangedEventHandler ListChanged
        {
            add
            {
                if ((value.Method.IsPublic) && (value.Method.DeclaringType.IsSerializable || value.Method.IsStatic))
                    _serializableListChangedHandlers = (ListChangedEventHandler)Delegate.Combine(_serializableListChangedHandlers, value);
                else
                    _nonSerializableListChangedHandlers = (ListChangedEventHandler)Delegate.Combine(_nonSerializableListChangedHandlers, value);
            }
            remove
            {
                if ((value.Method.IsPublic) && (value.Method.DeclaringType.IsSerializable || value.Method.IsStatic))
                    _serializableListChangedHandlers = (ListChangedEventHandler)Delegate.Remove(_serializableListChangedHandlers, value);
                else
                    _nonSerializableListChangedHandlers = (ListChangedEventHandler)Delegate.Remove(_nonSerializableListChangedHandlers, value);
            }
        }

        /// <summary>
        /// Raises the ListChanged event.
        /// </summary>
        /// <param name="args">Object containing event arguments.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnListChanged(ListChangedEventArgs args)
        {
            if (this.RaiseListChangedEvents)
            {
                // invoke non-serializable handlers
                if (_nonSerializableListChangedHandlers != null)
                    _nonSerializableListChangedHandlers(this, args);

                // invoke serializable handlers
                if (_serializableListChangedHandlers != null)
                    _serializableListChangedHandlers(this, args);
            }
        }

        /// <summary>
        /// Raises the ListChanged event if SuspendListChangedEvents is not set.
        /// </summary>
        /// <param name="args">Event argument</param>
        protected void DoListChanged(ListChangedEventArgs args)
        {
            // While events are suspended, the change is not raised. The cache is dropped instead,
            // so the grid rereads rows later.
            if (!SuspendListChangedEvents)
                OnListChanged(args);
            else
                InvalidateCache(false);
        }

        #endregion

        public int Add(object value)
        {
            // Ignore new objects -- the browser will bind to the IBindingList interface
            // when in complex data-bound environments and the additional of new objects
            // depends on the how the new object is created.
            throw new NotSupportedException();
        }

        public void Clear()
        {
            InvalidateCache();
        }

        public bool Contains(object value)
        {
            bool contains = false;
            if (value is T)
            {
                contains = ((IList)this).IndexOf(value) >= 0;
            }
            return contains;

        }

        public void Insert(int index, object value)
        {
            // Ignore new objects -- the browser will bind to the IBindingList interface
            // when in complex data-bound environments and the additional of new objects
            // depends on the how the new object is created.
            throw new NotSupportedException();
        }

        public bool IsFixedSize
        {
            get { return !AllowNew && !AllowRemove; }
        }

        public bool IsReadOnly
        {
            get { return !AllowEdit; }
        }

        public void Remove(object value)
        {
            int currentIndex = GetRowIndexByObjectReference(value);
            if (currentIndex >= 0)
                this.RemoveAt(currentIndex);
        }

        void System.Collections.Generic.IList<T>.Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        void System.Collections.Generic.ICollection<T>.Add(T item)
        {
            throw new NotSupportedException();
        }

        bool System.Collections.Generic.ICollection<T>.Remove(T item)
        {
            int currentIndex = GetRowIndexByObjectReference(item);
            if (currentIndex >= 0)
            {
                RemoveAt(currentIndex);
                return true;
            }
            return false;
        }

        void System.Collections.Generic.ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        bool System.Collections.Generic.ICollection<T>.Contains(T item)
        {
            // A key lookup over cached pages, then a reference scan. Rows whose page is not loaded
            // are reported as absent.
            return GetRowIndexFromCache(item) >= 0;
        }

        public void CopyTo(Array array, int index)
        {
            for (int i = 0; i < Count; i++)
            {
                array.SetValue(this[i], index);
                index++;
            }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Return this object.
        /// </summary>
        public object SyncRoot
        {
            get { return this; }
        }

        /// <summary>
        /// Gets an enumerator to enumerate the objects in the Csla.WORMapper.List.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new CacheEnumerator(this);
        }

        IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
        {
            return new CacheEnumerator(this);
        }

        void Core.IParent.RemoveChild(Core.IEditableBusinessObject child)
        {
            throw new NotSupportedException();
        }

        void Core.IParent.ApplyEditChild(Core.IEditableBusinessObject child)
        {
            // only save if this call wasn't initiated by a child being saved
            if (!_activelySaving && child.EditLevel == 0)
                SaveItem((T)child);
        }

        void IDataPortalTarget.MarkAsChild()
        {
        }

        void IDataPortalTarget.MarkNew()
        {
        }

        void IDataPortalTarget.MarkOld()
        {
        }

        void IDataPortalTarget.DataPortal_OnDataPortalInvoke(DataPortalEventArgs e)
        {
            this.DataPortal_OnDataPortalInvoke(e);
        }

        void IDataPortalTarget.DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e)
        {
            this.DataPortal_OnDataPortalInvokeComplete(e);
        }

        void IDataPortalTarget.DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex)
        {
            this.DataPortal_OnDataPortalException(e, ex);
        }

        void IDataPortalTarget.Child_OnDataPortalInvoke(DataPortalEventArgs e)
        {
        }

        void IDataPortalTarget.Child_OnDataPortalInvokeComplete(DataPortalEventArgs e)
        {
        }

        void IDataPortalTarget.Child_OnDataPortalException(DataPortalEventArgs e, Exception ex)
        {
        }

        private void Child_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes from items that are no longer in a cached page go to OnChildPropertyChanged
            // instead of raising ItemChanged.
            int index = GetRowIndexFromCache(sender);
            if (index >= 0)
            {
                PropertyDescriptor pd = GetPropertyDescriptor(e.PropertyName);
                if (pd != null)
                    DoListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index, GetPropertyDescriptor(e.PropertyName)));
                else
                    DoListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
            }
            else
                OnChildPropertyChanged(sender, e);
        }

        private int GetRowIndexFromCache(object sender)
        {
            int index = GetRowIndexFromPageCacheByKey(sender);
            if (index < 0)
                index = GetRowIndexByObjectReference(sender);
            return index;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private PropertyDescriptor GetPropertyDescriptor(string propertyName)
        {
            PropertyDescriptor result = null;
            foreach (PropertyDescriptor descriptor in this.CachedProperties)
                if (descriptor.Name == propertyName)
                {
                    result = descriptor;
                    break;
                }
            return result;
        }

        private PropertyDescriptor GetPropertyDescriptor(CriteriaOperator op)
        {
            return GetPropertyDescriptor(this.GetPropertyName(op));
        }

        ObjectQueryCriteria IPagedEditableRootListBase.FixedCriteria
        {
            get
            {
                return FixedCriteria;
            }
            set
            {
                FixedCriteria = new Criteria(value);
            }
        }

        event EventHandler<ServerModeExceptionThrownEventArgs> IListServer.ExceptionThrown
        {
            add { throw new NotSupportedException(); }
            remove { throw new NotSupportedException(); }
        }

        IList IListServer.GetAllFilteredAndSortedRows()
        {
            Criteria combinedCriteria = GetCombinedCriteria();

            string where = SQLFilterBuilder.GetNativeSQLString(combinedCriteria.WhereClause, combinedCriteria.Parameters);

            // Returns up to 100000 rows with parameters written into the SQL text. The list is
            // read-only, detached from this list's cache.
            return WORMapperReadOnlyListBase<T>.Get(
                    new WORMapperReadOnlyListBase<T>.Criteria(
                        where, combinedCriteria.SortClause, 100000, 1, true)
                    {
                        GroupClause = combinedCriteria.GroupClause
                    }
                );
        }

        event EventHandler<ServerModeInconsistencyDetectedEventArgs> IListServer.InconsistencyDetected
        {
            add { throw new NotSupportedException(); }
            remove { throw new NotSupportedException(); }
        }

        void IListServer.Refresh()
        {
            Reset();
        }

        public bool PrefetchRows(ListSourceGroupInfo[] groupsToPrefetch, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        List<object> IListServer.GetTotalSummary()
        {
            List<object> values = new List<object>();
            if (_totalSummaryInfo != null)
            {
                foreach (ServerModeSummaryDescriptor info in _totalSummaryInfo)
                {
                    object val = this.CalculateTotalSummary(info);
                    values.Add(val);
                }
            }
            return values;
        }

        #region Implementation of support for specification paging
        /// <summary>
        /// Command that executes the case where object set is very large and 
        /// query use the predefined block size to load a page at a time into
        /// the object set.
        /// </summary>
        [Serializable]
        private class ReadPageCommand : CommandWithArg<ObjectSet, ReadPageCommand, Criteria>
        {
            /// <summary>
            /// Execute test and sets the _result member which will be sent
            /// back to the client.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                TransactionContext transactionContext = TransactionContext.GetTransactionContext(_databaseKey);
                _result = transactionContext.GetObjectSet(_arg);
            }

            #region singleton
            public override string ToString()
            {
                return _arg.ToString();
            }
            #endregion
        }

        private class CacheEnumerator : IEnumerator<T>
        {
            List<ObjectSet> _list = null;
            ObjectSet _currentPage = null;
            int _index;
            int _pageIndex;

            public CacheEnumerator(PagedEditableRootListBase<T> list)
            {
                // Enumerates only the pages cached right now, in dictionary order, not row order.
                // Rows in pages that were never read are skipped.
                _list = new List<ObjectSet>(list._LookupCache.Values);
                Reset();
            }

            #region IEnumerator Members

            public T Current
            {
                get
                {
                    return (T)_currentPage[_index];
                }
            }

            object IEnumerator.Current
            {
                get { return _currentPage[_index]; }
            }

            public bool MoveNext()
            {
                bool retVal = false;

                if (_currentPage != null)
                {
                    if (_index < _currentPage.Count - 1)
                    {
                        _index++;
                        retVal = true;
                    }
                    else
                    {
                        // An empty page is skipped by moving on to the next page.
                        if (AdvanceToNextPage())
                            return MoveNext();
                    }
                }
                return retVal;
            }

            public void Reset()
            {
                _index = -1;
                _pageIndex = -1;
                AdvanceToNextPage();
            }

            private bool AdvanceToNextPage()
            {
                bool retVal = false;
                if (_pageIndex < _list.Count - 1)
                {
                    _pageIndex++;
                    _currentPage = _list[_pageIndex];
                    _index = -1;
                    retVal = true;
                }
                else
                {
                    _currentPage = null;
                    // After the last page, MoveNext keeps returning false until Reset is called.
                    _pageIndex = -1;
                    retVal = false;
                }           
                return retVal;
            }

            #endregion
            #region IDispose

            #region IDisposable Members

            #region IDisposable Members

            bool _disposedValue = false;

            protected virtual void Dispose(bool disposing)
            {
                if (!this._disposedValue)
                {
                    if (disposing)
                    {
                    }
                }
                _disposedValue = true;
            }

            /// <summary>
            /// Supports the .NET Framework infrastructure and is not intended to be used directly from your code. 
            /// </summary>
            public void Dispose()
            {
                // do not change this code.  Put cleanup code in Dispose(bool disposing) above.
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            #region ~Destructor CacheEnumerator

            /// <summary>
            /// Destructor, in which we dispose unmanaged resources
            /// </summary>
            ~CacheEnumerator()
            {
                Dispose(false);
            }

            #endregion
            #endregion

            #endregion
            #endregion
        }

        /// <summary>
        /// Paging mode types for restricted or full object set read behaviors
        /// </summary>
        public enum PagingModeType
        {
            /// <summary>
            /// Standard paging for all objects
            /// </summary>
            full = 0,

            /// <summary>
            /// Restricted (not supported by all database servers) - limits results to the first N number of
            /// </summary>
            restricted = 1,
        }
        #endregion
    }
}
