/*
 * Read-only CSLA list of mapped business objects C, filled like the editable list:
 * DataPortal_Fetch accepts an ObjectQuery or the nested Criteria, opens an ObjectReader on the
 * TransactionContext for C's database key and adds each row. The list is unlocked only while being
 * filled and locked again afterwards, both in the fetch and in the Get that loads by a list of key
 * values. Key lookup and binding descriptors mirror the editable list, with a separate static
 * descriptor cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Csla.Core;
using Csla;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;

namespace Csla.WORMapper
{
    [Serializable()]
    public class WORMapperReadOnlyListBase<C>
        : ReadOnlyListBase<WORMapperReadOnlyListBase<C>, C>, ITypedList
        where C : WORMapperBusinessBase<C>
    {
        #region Methods
        /// <summary>
        /// Made with new, not through the data portal, so nothing is read.
        /// </summary>
        public static WORMapperReadOnlyListBase<C> Create()
        {
            return new WORMapperReadOnlyListBase<C>();
        }


        public static WORMapperReadOnlyListBase<C> Get(ObjectQueryCriteria criteria)
        {
            return Csla.DataPortal.Fetch<WORMapperReadOnlyListBase<C>>(criteria);

        }

        /// <summary>
        /// Utility.EnumerateKeyFilters yields filters over valueList for filterField; each filter's
        /// where string and parameters load a read-only list whose items are appended, and the
        /// result is locked again before return.
        /// </summary>
        public static WORMapperReadOnlyListBase<C> Get(System.Collections.IEnumerable valueList, string filterField)
        {
            WORMapperReadOnlyListBase<C> rol = Create();
            rol.IsReadOnly = false;
            foreach(SQLFilterBuilder filter in Utility.EnumerateKeyFilters(valueList,filterField,25))
                rol.AddRange(WORMapperBusinessBase<C>.GetReadOnlyList(filter.GetFilterString(),string.Empty,filter.Parameters));
            rol.IsReadOnly = true;
            return rol;
        }
        #endregion
        #region Criteria
        [Serializable()]
        public class Criteria : ObjectQueryCriteria
        {
            public Criteria(string whereClause, string sortClause)
                : base(whereClause, sortClause)
            { }
            public Criteria(string whereClause, string sortClause, int pageSize, int pageIndex)
                : base(whereClause, sortClause, pageSize, pageIndex)
            { }
            public Criteria(string whereClause, string sortClause, int pageSize, int pageIndex, bool skipCounts)
                : base(whereClause, sortClause, pageSize, pageIndex, skipCounts)
            { }

            /// <summary>
            /// The value is ignored; the where and sort clauses are empty.
            /// </summary>
            public Criteria(object val)
                : base("", "")
            {
            }
            public override Type DataObjectType
            {
                get { return typeof(C); }
            }
        }
        #endregion

        protected override void DataPortal_Fetch(object criteria)
        {
            try
            {
                // Events and the read-only lock are both lifted for the load and restored in the
                // finally block, so the list ends locked even if reading throws.
                this.RaiseListChangedEvents = false;
                base.IsReadOnly = false;
                TransactionContext transaction = TransactionContext.GetTransactionContext(WORMapperBusinessBase<C>.DatabaseKey);
                ObjectReader dr = null;
                if (criteria is ObjectQuery)
                {
                    dr = transaction.GetObjectReader((ObjectQuery)criteria);
                    if (dr != null)
                    {
                        using (dr)
                        {
                            this.Add(dr);
                        }
                    }
                }
                else if (criteria is Criteria)
                {
                    Parameter[] parameters = null;
                    ObjectQuery oq = ((Criteria)criteria).GetParameterizedObjectQuery(out parameters);
                    dr = transaction.GetObjectReader(oq, parameters);
                    // A null reader leaves the list empty.
                    if (dr != null)
                    {
                        using (dr)
                        {
                            this.Add(dr);
                        }
                    }
                }
                else
                {
                    throw new ArgumentException("Unsupported criteria type" + criteria.GetType());
                }
            }
            finally
            {
                base.IsReadOnly = true;
                this.RaiseListChangedEvents = true;
            }
        }
        /// <summary>
        /// Does not lift IsReadOnly itself, so a caller must do so first, as DataPortal_Fetch does.
        /// </summary>
        public void Add(IEnumerable list)
        {
            this.RaiseListChangedEvents = false;
            foreach (object value in list)
            {
                C newItem = (C)value;
                // we need to reset the obj status back to unchanged since CSLA will set the
                // status to new when we call .Add() below
                newItem.Init(true);



                // Add it to the list
                this.Add(newItem);
            }
            this.RaiseListChangedEvents = true;
        }
        #region Methods


        /// <summary>
        /// The first item whose key text equals theKey ignoring case, or null.
        /// </summary>
        public C FindKey(string theKey)
        {
            C obj = default(C);
            foreach (C businessObject in this)
            {
                if (string.Compare(businessObject.GetPrimaryKeyValue().ToString(), theKey, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    obj = businessObject;
                    break;
                }
            }
            return obj;
        }
        /// <summary>
        /// Non-string keys must be boxed ints; item keys are converted with Convert.ToInt32 for the
        /// comparison.
        /// </summary>
        public C FindKey(object key)
        {
            C obj = default(C);
            if (key is string)
            {
                obj = this.FindKey((string)key);
            }
            else
            {
                int theKey = (int)key;
                foreach (C businessObject in this)
                {
                    if (theKey == Convert.ToInt32(businessObject.GetPrimaryKeyValue()))
                    {
                        obj = businessObject;
                        break;
                    }
                }
            }
            return obj;
        }
        public bool ContainsKey(object key)
        {
            return this.FindKey(key) == null ? false : true;
        }
        #endregion
        #region Properties
        public string DatabaseKey
        {
            get {return WORMapperBusinessBase<C>.DatabaseKey;}
        }
        #endregion
        #region ITypedList Members

        /// <summary>
        /// One cache per C, shared by all read-only lists of it and separate from the editable
        /// list's cache.
        /// </summary>
        private static PropertyDescriptorCollection _properties;
        private PropertyDescriptorCollection CachedProperties
        {
            get
            {
                if (WORMapperReadOnlyListBase<C>._properties == null)
                    WORMapperReadOnlyListBase<C>._properties = TypeDescriptor.GetProperties(typeof(C), new List<Attribute> { new BrowsableAttribute(true) }.ToArray());

                return _properties;
            }
        }

        /// <summary>
        /// Unlike the editable list, a custom type descriptor on the sample item is used whatever
        /// listAccessors holds, and its properties replace the cache; accessors matter only when
        /// the item has no custom descriptor. An empty list gets its sample from CreateChild with
        /// KeyGenerateType.none.
        /// </summary>
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            C item = default(C);
            if (listAccessors == null && WORMapperReadOnlyListBase<C>._properties != null)
                return WORMapperReadOnlyListBase<C>._properties; // we already have the properties list ready to go, just return it
            else
            {
                if (this.Count == 0)
                {
                    item = WORMapperBusinessBase<C>.CreateChild(new WORMapperBusinessBase<C>.CreateCriteria(KeyGenerateType.none));
                }
                else
                    item = this[0];  // get the first item in the list so we can retrieve it's properties

                if (item is ICustomTypeDescriptor)
                {
                    WORMapperReadOnlyListBase<C>._properties = ((ICustomTypeDescriptor)item).GetProperties(new List<Attribute> { new BrowsableAttribute(true) }.ToArray());
                    return WORMapperReadOnlyListBase<C>._properties;
                }
                else
                {
                    if (listAccessors == null)  // We are not using a custom type descriptor
                        return CachedProperties;  // The object datasource could be requesting the properties more than once.
                    else
                        return Csla.WORMapper.Util.ListBindingHelper.GetListItemProperties(listAccessors[0].PropertyType);
                }
            }
        }

        /// <summary>
        /// Always C's type name, whatever the accessors.
        /// </summary>
        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return typeof(C).Name;
        }

        #endregion
    }
}
