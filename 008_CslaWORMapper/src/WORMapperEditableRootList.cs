#pragma warning disable 1591

namespace Csla.WORMapper
{
    using Csla;
    using Csla.Core;
    using Csla.WORMapper.Util;
    using Util;
    using System;
    using System.Collections;
    using System.Security.Principal;
    using System.ComponentModel;
    using System.Collections.Generic;
    using Wilson.ORMapper;
    using Wilson.ORMapper.Internals;
    using System.Reflection;
    using Csla.Validation;

    /// <summary>
    /// Editable root list of business objects loaded through the Wilson ORMapper.
    /// </summary>
    [Serializable()]
    public class WORMapperEditableRootList<C> : EditableRootListBase<C>, IEditableRootList<C>, ITypedList
        where C : WORMapperBusinessBase<C>
    {
        /// <summary>
        /// Creates an empty list that allows adding new items.
        /// </summary>
        public WORMapperEditableRootList()
        {
            this.AllowNew = true;
        }

        #region Data Access

        /// <summary>
        /// dataportal DataPortal_Fetch
        /// </summary>
        /// <param name="criteria">Will either be Wilson ObjectQuery or Criteria</param>
        protected override void DataPortal_Fetch(object criteria)
        {
            try
            {
                // List-changed events are suppressed while loading, and the finally block restores
                // them even if the query or read throws.
                this.RaiseListChangedEvents = false;
                string dbKey = null;
                ObjectReader reader = null;

                ObjectQuery cr;
                if (criteria is ObjectQuery)
                {
                    cr = (ObjectQuery)criteria;
                    dbKey = Cfg.GetDatabaseKey(cr.ObjectType);

                    reader = TransactionContext.GetTransactionContext(dbKey).GetObjectReader((ObjectQuery)criteria);
                }
                else if (criteria is Criteria)
                {
                    Parameter[] parms = null;
                    Criteria crit = (Criteria)criteria;

                    dbKey = Cfg.GetDatabaseKey(crit.DataObjectType);

                    var wormcrit = crit.GetParameterizedObjectQuery(out parms);
                    reader = TransactionContext.GetTransactionContext(dbKey).GetObjectReader(wormcrit, parms);
                }
                else
                {
                    // Null criteria throws a NullReferenceException here, because GetType is
                    // called on it, instead of the ArgumentException.
                    throw new System.ArgumentException("Unsupported criteria type" + criteria.GetType());
                }

                // Disposing the reader closes the underlying data reader once all rows are added.
                using (reader)
                {
                    Add((System.Collections.IEnumerable)reader);
                }
            }
            finally
            {
                this.RaiseListChangedEvents = true;
            }
        }

        public override C SaveItem(int index)
        {
            try
            {
                // A negative index saves nothing and returns null.
                if (index >= 0) base.SaveItem(index);
            }
            catch (Exception ex)
            {
                // Without a handler the exception is rethrown. With one, the handler chooses to
                // rethrow, reload or swallow the error.
                if (Csla.WORMapper.Util.SaveErrorEventProxy.HasEvents)
                {
                    Csla.WORMapper.Util.SaveErrorEventProxy.SaveErrorEventArgs ee = new Csla.WORMapper.Util.SaveErrorEventProxy.SaveErrorEventArgs(this[index], ex);
                    Csla.WORMapper.Util.SaveErrorEventProxy.Invoke(this, ee);
                    // Nothing can be handled by default (save), so we have to check what to do with it...
                    if (ee.ExceptionAction == Csla.WORMapper.Util.SaveErrorEventProxy.Action.ThrowException) 
                        throw;
                    if (ee.ExceptionAction == Csla.WORMapper.Util.SaveErrorEventProxy.Action.Reload) 
                    {
                        try
                        {
                            // Reload replaces the item with a fresh copy from the database. A
                            // failure during reload is ignored, and the unsaved item stays in the
                            // list.
                            this[index] = this[index].Refresh();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                    throw;
            }

            return (index < 0) ? null : this[index];
        }

        /// <summary>
        /// Add using IEnumerable
        /// </summary>
        /// <param name="theList"></param>
        private void Add(System.Collections.IEnumerable theList)
        {
            // This helper turns events back on when it finishes, so nested callers also end up
            // with events on.
            this.RaiseListChangedEvents = false;
            // Add each object.
            foreach (object obj in theList)
            {
                // Rows that are not of type C, and null rows, cause a FrameworkException.
                C newObj = obj as C;
                if (Object.ReferenceEquals(newObj, null))
                    throw new FrameworkException("Object of type '{0}' in WORMapperEditableRootListBase '{1}' was null.", 
                        new object[] { typeof(C).ToString(), GetType().Name });
                // Each loaded item is initialised with false before it is added.
                newObj.Init(false);
                this.Add(newObj);
            }
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Add using WORMapper ObjectSet
        /// This method is not encouraged: use IEnumerable + ObjectReader 
        /// </summary>
        /// <param name="theSet"></param>
        public void Add(ObjectSet theSet)
        {
            this.RaiseListChangedEvents = false;

            foreach (C newObj in theSet)
            {
                newObj.Init(false);
                this.Add(newObj);
            }

            this.RaiseListChangedEvents = true;
        }

        #endregion

        #region DataBinding / Static Accessors

        #region Static Factory methods

        /// <summary>
        /// Factory method. Creates a new <see cref="WORMapperEditableRootList">EditableRootListBase</see> collection.
        /// </summary>
        /// <returns>A reference to the created collection.</returns>
        public static WORMapperEditableRootList<C> Create()
        {
            return new WORMapperEditableRootList<C>();
        }

        /// <summary>
        /// Factory method. Gets a <see cref="WORMapperEditableRootList">EditableRootListBase</see> collection, which will contain all records of type C matching the selection criteria
        /// from the database into a collection.
        /// </summary>
        /// <param name="criteria">A value of type <see cref="object">criteria</see> containing criteria information.</param>
        /// <returns>A reference to the fetched collection.</returns>
        public static WORMapperEditableRootList<C> Get(ObjectQuery criteria)
        {
            return DataPortal.Fetch<WORMapperEditableRootList<C>>(criteria);
        }

        /// <summary>
        /// Factory method. Fetch list using specific criteria
        /// </summary>
        /// <param name="criteria">Strongly-typed criteria parameter includes options such as page size etc.</param>
        /// <returns>Filled list</returns>
        public static WORMapperEditableRootList<C> Get(Criteria criteria)
        {
            return DataPortal.Fetch<WORMapperEditableRootList<C>>(criteria);
        }

        /// <summary>
        /// Factory method. Gets a <see cref="WORMapperEditableRootList">EditableRootListBase</see> collection, which will contain all records of type C where the named property is the required value.
        /// from the database into a collection.
        /// </summary>
        /// <param name="property">Property name.</param>
        /// <param name="value">Value.</param>
        /// <returns>A reference to the fetched collection.</returns>
        public static WORMapperEditableRootList<C> Get(string property, string value)
        {
            return Get(new string[] { value }, property);
        }

        /// <summary>
        /// Get a list from a set of given values (may be more than 999 values, in which case multiple queries are run and the list is constructed from an aggregate of the multi-queries).
        /// This allows bypassing the 999 value limit for IN ('v1', 'v2' ... 'v999') queries which Oracle and SQLite cannot do.
        /// </summary>
        /// <param name="valueList">List of property values - test for those values</param>
        /// <param name="filterField">Field name for the property. Can be schema-based, biz obj-based or even sql</param>
        /// <returns></returns>
        public static WORMapperEditableRootList<C> Get(System.Collections.IEnumerable valueList, string filterField)
        {
            var eList = WORMapperEditableRootList<C>.Create();
            try
            {
                eList.RaiseListChangedEvents = false;
                // Values are split into batches of 25 per query, so large value lists avoid
                // IN-list limits. The results of all batches are appended.
                foreach (var filter in Csla.WORMapper.Utility.EnumerateKeyFilters(valueList, filterField, 25))
                    eList.AddRange(WORMapperBusinessBase<C>.GetEditableRootList(filter.GetFilterString(), string.Empty, filter.Parameters));
            }
            finally
            {
                eList.RaiseListChangedEvents = true;
            }
            return eList;
        }

        #endregion

        /// <summary>
        /// Wilson ORM database key this ORM type belongs to
        /// </summary>
        protected string DatabaseKey
        {
            get { return WORMapperBusinessBase<C>.DatabaseKey; }
        }

        /// <summary>
        /// Add any additional Wilson ORM where clauses or sorting and join logic here
        /// </summary>
        /// <param name="businessCriteria"></param>
        /// <param name="WORMapperCriteria"></param>
        protected virtual void SetWORMapperCriteria(object businessCriteria, OPathQuery WORMapperCriteria)
        {
        }

        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            base.OnAddingNew(e);
            // A handler may already have supplied an object; only when none did is a new one
            // created.
            if (e.NewObject == null)
                e.NewObject = WORMapperBusinessBase<C>.Create();
        }
        #endregion

        #region Databinding - IBindingList

        /// <summary>
        /// Criteria
        /// </summary>
        [Serializable]
        public class Criteria : ObjectQueryCriteria
        {
            public override Type DataObjectType { get { return typeof(C); } }

            /// <summary>
            /// Create object query
            /// </summary>
            /// <param name="whereClause"></param>
            /// <param name="sortClause"></param>
            public Criteria(string whereClause, string sortClause) : base(whereClause, sortClause) {}

            public Criteria(string whereClause, string sortClause, int pageSize, int pageIndex) : base(whereClause, sortClause, pageSize, pageIndex) { }
            
            public Criteria(string whereClause, string sortClause, int pageSize, int pageIndex, bool skipCounts) : base(whereClause, sortClause, pageSize, pageIndex, skipCounts) { }

            /// <summary>
            /// The value is ignored, so this produces empty where and sort clauses.
            /// </summary>
            public Criteria(object val) : base("", "") { }
        }
        /// <summary>
        /// The descriptor cache is static, so it is shared by every list of the same C and filled
        /// by the first caller.
        /// </summary>
        static System.ComponentModel.PropertyDescriptorCollection _properties;

        public System.ComponentModel.PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            C child = default(C);

            // The cache is used only without list accessors. With accessors the result is computed
            // again, and it may overwrite the cache.
            if (listAccessors == null && _properties != null)
                return _properties;

            if (this.Count == 0)
            {
                // An empty list creates a throwaway child with no key generation, only to read its
                // properties.
                child = WORMapperBusinessBase<C>.CreateChild(new WORMapperBusinessBase<C>.CreateCriteria(KeyGenerateType.none));
            }
            else
                child = this[0];

            if (child is ICustomTypeDescriptor)
            {
                // A custom type descriptor on the item takes precedence over reflection on C, and
                // only browsable properties are kept.
                _properties = ((ICustomTypeDescriptor)child).GetProperties(new System.Attribute[] { new BrowsableAttribute(true) });
                return _properties;
            }
            else
            {
                // If no properties have been specified, then
                // return the browsable properties of the item.
                if (listAccessors == null)
                    return CachedProperties;

                // Inspect the item properties and return results.
                return ListBindingHelper.GetListItemProperties(listAccessors[0].PropertyType);
            }
        }

        /// <summary>
        /// The list name is the class name.
        /// </summary>
        /// <param name="listAccessors"></param>
        /// <returns></returns>
        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return typeof(C).Name;
        }
        private PropertyDescriptorCollection CachedProperties
        {
            get
            {
                if (WORMapperEditableRootList<C>._properties == null)
                    WORMapperEditableRootList<C>._properties =
                        TypeDescriptor.GetProperties(typeof(C),
                            new Attribute[] { new BrowsableAttribute(true) });
                return WORMapperEditableRootList<C>._properties;
            }
        }


        C IEditableRootList<C>.SaveItem(C a)
        {
            return base.SaveItem(a);
        }
        #endregion
    }
}
