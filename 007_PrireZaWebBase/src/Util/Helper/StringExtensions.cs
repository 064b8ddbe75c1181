using System;

namespace PrireZa.Web.Base.Util.Helper
{
    public static class StringExtensions
    {
        /// <summary>
        /// StartsWith under the invariant culture, ignoring case; false for a null string.
        /// </summary>
        public static bool StartsWithInvariantCultureIgnoreCase(this string s, string value)
        {
            return s != null && s.StartsWith(value, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
