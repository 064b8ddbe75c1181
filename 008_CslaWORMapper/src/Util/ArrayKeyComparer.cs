using System;
using System.Collections.Generic;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Compares and hashes arrays of key values (query parameters) element by element, so two
    /// arrays holding equal values count as the same key.
    /// </summary>
    public class ArrayKeyComparer : IComparer<object[]>, IEqualityComparer<object[]>
    {
        /// <summary>
        /// Shorter arrays sort first; arrays of equal length compare by their first differing
        /// element, with null before any value.
        /// </summary>
        public int Compare(object[] x, object[] y)
        {
            if (ReferenceEquals(x, y))
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;
            if (x.Length != y.Length)
                return x.Length.CompareTo(y.Length);

            for (int i = 0; i < x.Length; i++)
            {
                int result = CompareValue(x[i], y[i]);
                if (result != 0)
                    return result;
            }
            return 0;
        }

        private static int CompareValue(object a, object b)
        {
            if (a == null || a == DBNull.Value)
                return (b == null || b == DBNull.Value) ? 0 : -1;
            if (b == null || b == DBNull.Value)
                return 1;
            // Values of one type compare by their own ordering, others by their text.
            if (a.GetType() == b.GetType() && a is IComparable)
                return ((IComparable)a).CompareTo(b);
            return string.CompareOrdinal(a.ToString(), b.ToString());
        }

        public bool Equals(object[] x, object[] y)
        {
            return Compare(x, y) == 0;
        }

        public int GetHashCode(object[] keys)
        {
            if (keys == null)
                return 0;
            int hashCode = keys.Length;
            foreach (object key in keys)
                hashCode = (hashCode * 31) ^ ((key == null || key == DBNull.Value) ? 0 : key.GetHashCode());
            return hashCode;
        }
    }
}
