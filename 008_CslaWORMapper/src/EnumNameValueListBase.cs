using System;
using System.Collections;
using Csla;

namespace Csla.WORMapper
{
    /// <summary>
    /// EnumNameValueListBase lets you turn a C# enumeration into a CSLA NVL.
    /// It creates a magic NVL where the keys correspond to the named constants,
    /// and the values come from the KeyDescription, which is by default the same as the key name.
    /// You can override the KeyDescription function to turn keys into more user-friendly values.
    /// </summary>
    /// <typeparam name="K">The Enum</typeparam>
    /// <typeparam name="T">System.Int32</typeparam>
    /// <typeparam name="L">The class derived from EnumNameValueListBase</typeparam>
    [Serializable()]
    public abstract class EnumNameValueListBase<K, T, L> : NameValueListBase<T, string>
        where L : EnumNameValueListBase<K, T, L>
    {
        #region Business Methods

        ///<summary>
        ///Gets the Keys collection for this value list object.
        ///</summary>
        public System.Collections.Generic.ICollection<T> Keys
        {
            // Builds a new list on every call, so changes to it do not reach this object.
            get
            {
                System.Collections.Generic.ICollection<T> retval = new System.Collections.Generic.List<T>();
                foreach (NameValuePair pair in this)
                    retval.Add(pair.Key);
                return retval;
            }
        }

        ///<summary>
        ///Gets the Values collection for this value list object.
        ///Each value in the collection is the description of the matching key.
        ///</summary>
        public System.Collections.Generic.ICollection<string> Values
        {
            get
            {
                System.Collections.Generic.ICollection<string> retval = new System.Collections.Generic.List<string>();
                foreach (NameValuePair pair in this)
                    retval.Add(pair.Value);
                return retval;
            }
        }
        #endregion

        #region Server-side code

        /// <summary>
        /// RunLocal keeps the fetch on the caller's side, since the items come from the enum and
        /// not from a database.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Fetch(object criteria)
        {
            AddItems();
        }
        #endregion

        #region Static

        /// <summary>
        /// One cached list per closed type L. It is fetched on the first GetList call and reused
        /// for the rest of the process.
        /// </summary>
        private static L _list;

        public static L GetList()
        {
            if (_list == null)
            {
                _list = DataPortal.Fetch<L>(null);
            }
            return _list;
        }
        #endregion

        #region Common Helper Methods

        protected void AddItems()
        {
            // Turning off change events avoids one ListChanged notification per added item.
            // IsReadOnly must be false or Add would be rejected.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // Enum.GetValues lists the constants sorted by their underlying value, so the list
            // follows that order. Each boxed value is unboxed to T, which works only when T is the
            // enum's underlying type; anything else throws InvalidCastException.
            Array enumValues = Enum.GetValues(typeof(K));
            foreach (var item in enumValues)
            {
                this.Add(new NameValuePair((T)item,
                    GetKeyDescription((K)item)));
            }

            RaiseListChangedEvents = true;
            IsReadOnly = false;
        }

        /// <summary>
        /// AddItems calls this K overload, and its result becomes the pair's value.
        /// </summary>
        protected virtual string GetKeyDescription(K key)
        {
            return Enum.GetName(typeof(K), key);
        }

        /// <summary>
        /// Derived class can override this to display more glamorous names for enumerations.
        /// </summary>
        protected virtual string GetKeyDescription(T key)
        {
            return Enum.GetName(typeof(K), key);
        }

        #endregion
    }
}
