using System;
using System.Collections.Generic;
using System.Reflection;
using Wilson.ORMapper;
using Csla;
using ValviVik.CribMaster.Util;

namespace Csla.WORMapper
{
    /// <summary>
    /// Cached lookup list that is loaded once per closed type L and shared until it is reset.
    /// </summary>
    [Serializable()]
    public class WORMapperNameValueListBase<K, V, T, L>
        : NameValueListBase<K, V>
        where T : INameValueBase<K, V>
        where L : WORMapperNameValueListBase<K, V,T, L>
    {
        /// <summary>
        /// Static per closed generic type, so each L keeps its own cached instance.
        /// </summary>
        private static L _list = default(L);   // This is a singleton type structure. This is the instance pointer.

        /// <summary>
        /// Without an ObjectQuery, all T rows are read. On Oracle a table-mapped T is sorted by its
        /// primary key, and otherwise no sort clause is given.
        /// </summary>
        protected override void DataPortal_Fetch(object criteria)
        {
            ObjectQuery oq = criteria as ObjectQuery;
            TransactionContext transaction = TransactionContext.GetTransactionContext(this.DatabaseKey);
            if (oq == null)
            {
                string sortClause = null;
                if(transaction.IsOracleDatabase())
                {
                    if(typeof(ITableMappedClass).IsAssignableFrom(typeof(T)))
                        sortClause = DataHelper.GetPrimaryKey(typeof(T));
                }
                oq = new ObjectQuery<T>(null, sortClause);
            }
            using (ObjectReader reader = transaction.GetObjectReader(oq))
            {
                this.Add(reader);
            }
        }

        /// <summary>
        /// Unlocks the list for loading and locks it again afterwards. A null item throws
        /// FrameworkException.
        /// </summary>
        protected void Add(System.Collections.IEnumerable theList)
        {
            this.RaiseListChangedEvents = false;
            base.IsReadOnly = false;
            foreach(object o in theList)
            {
                T obj = (T)o;
                if (object.ReferenceEquals(obj, null))
                    throw new FrameworkException("Object of type '{0}' in WORMapperNameValueListBase was null.", typeof(T).ToString());
                // Convert to T to a NameValuePair

                NameValuePair nv = obj.ToNameValuePair();
                this.Add(nv);

            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Builds a new list on every call, in list order, so changing it does not affect this
        /// list.
        /// </summary>
        public System.Collections.Generic.ICollection<K> Keys
        {
            get
            {
                System.Collections.Generic.ICollection<K> theKeys = new System.Collections.Generic.List<K>();
                foreach (NameValuePair nv in this)
                {
                    theKeys.Add(nv.Key);
                }

                return theKeys;
            }
        }

        public System.Collections.Generic.ICollection<V> Values
        {
            get
            {
                System.Collections.Generic.ICollection<V> theValues = new System.Collections.Generic.List<V>();
                foreach (NameValuePair nv in this)
                {
                    theValues.Add(nv.Value);
                }

                return theValues;
            }
        }
        #region Properties
        /// <summary>
        /// Override to read from a different configured database.
        /// </summary>
        protected virtual string DatabaseKey
        {
            get {return "Base";}
        }
        #endregion

        protected virtual void SetWORMapperCriteria(object selectionCriteria, OPathQuery WORMapperCriteria)
        {
            
        }

        #region Public Methods

        /// <summary>
        /// Returns the value (the description) of the key in the list, or the default when absent.
        /// </summary>
        public static V GetDescription(K key)
        {
            return GetList().Value(key);
        }

        /// <summary>
        /// Returns the singleton list, reading the entire list if necessary. Returns a new list on the dataportal if necessary.
        /// </summary>
        /// <returns>A populated singleton NameValueListBase-derived list object.</returns>
        public static L GetList()
        {
            // Loads on the first call. Later calls return the same instance until ResetList,
            // RefreshList or InvalidateCache runs.
            if (_list == null)
            {
                _list = DataPortal.Fetch<L>(new NameValueListBase<K,V>.Criteria(typeof(L)));
            }
            return _list;
        }

        /// <summary>
        /// Resets the singleton to the null state, indicating that the list should be re-created on the next attempt to get it.
        /// </summary>
        public static void ResetList()
        {
            _list = default(L);
        }

        /// <summary>
        /// Forces a refresh of the singleton instance by readinf new data from the database.
        /// </summary>
        /// <returns>A populated singleton NameValueListBase-derived list object.</returns>
        public static L RefreshList()
        {
            // Always fetches again and replaces the cached instance, while earlier references keep
            // the old data.
            _list = DataPortal.Fetch<L>(new NameValueListBase<K, V>.Criteria(typeof(L)));
            return _list;
        }
        #region Static cache validation

        public static void InvalidateCache()
        {
            _list = default(L);
        }

        /// <summary>
        /// databaseKey is not checked, so any database reset clears this cache.
        /// </summary>
        public static void OnDatabaseReset(string databaseKey)
        {
            InvalidateCache();
        }


        #endregion

        #endregion
    }
}
