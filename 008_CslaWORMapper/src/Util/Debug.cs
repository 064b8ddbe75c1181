/*
 * Diagnostics helpers: two format objects as log text, and two forward to
 * System.Diagnostics.Debug.
 */
using System;
using System.Collections;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Helper functions for debug strings during low-level SQL debugging...
    /// </summary>
    public static class Debug
    {
        public static string TypeToString(Object o)
        {
            var type = o.GetType();
            // For a generic type, the name of its first type argument is reported instead, so a
            // List<Customer> shows as Customer.
            if (type.GetGenericArguments().Length > 0)
                type = type.GetGenericArguments()[0];
            return type.Name;
        }

        public static string ToString(Object o)
        {
            if (o is IList)
                return
                    String.Format("list type {0}, count {1}",
                                  TypeToString(o), ((IList) o).Count);
            return String.Format("object type {0}, value {1}",
                                 TypeToString(o), o.ToString());
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls are dropped entirely when the calling code is
        /// compiled without the DEBUG symbol.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void Assert(bool condition)
        {
            System.Diagnostics.Debug.Assert(condition);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void WriteLine(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }
    }
}
