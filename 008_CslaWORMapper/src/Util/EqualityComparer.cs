/*
 * Equality comparers for hashed collections. One hashes business objects by their unique id; the
 * other hashes any object by its ToString text.
 */
using System;
using System.Collections.Generic;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Compares business objects by their unique id
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class EqualityComparer<T> : IEqualityComparer<T> where T : WORMapperBusinessBase<T>
    {
        #region IEqualityComparer<T> Members

        public bool Equals(T x, T y)
        {
            return object.Equals(x, y);
        }

        public int GetHashCode(T obj)
        {
            object o = obj.GetUniqueId();

            // When the unique id is null, the object's own hash is used, so every object still
            // gets a hash code.
            return (o != null) ? o.GetHashCode() : obj.GetHashCode();
        }

        #endregion
    }

    // Needed for HashCode use in delete action
    public class ObjectEqualityComparer<T> : IEqualityComparer<Object> where T : WORMapperBusinessBase<T>
    {
        #region IEqualityComparer<Object> Members
        int IEqualityComparer<Object>.GetHashCode(Object obj)
        {
            // Objects with the same ToString text share a bucket, and Equals below then decides;
            // null matches only null.
            int hash = obj.ToString().GetHashCode();

            System.Diagnostics.Debug.WriteLine(String.Format("Hash code for {0} is {1}", obj, hash));

            return hash;
        }

        bool IEqualityComparer<Object>.Equals(Object x, Object y)
        {
            if (x == null)
                return y == null;

            return x.Equals(y);
        }

        #endregion
    }
}
