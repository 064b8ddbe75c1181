using System;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// A simple string extension for string manipulation methods
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Extension Method similar to VB's Mid to Mid(this string arg, int nStart)
        /// </summary>
        /// <param name="arg">String to Get Substring Of</param>
        /// <param name="nStart">Index of Start for Retrieval</param>
        /// <returns>Retrived Substring based on Start Index</returns>
        public static string Mid(this string arg, int nStart)
        {
            return arg.Substring(nStart);
        }

        /// <summary>
        /// Extension Method similar to VB's Mid to Mid(this string arg, int nStart, int nCount)
        /// </summary>
        /// <param name="arg">String to Get Substring Of</param>
        /// <param name="nStart">Index of Start for Retrieval</param>
        /// <param name="nCount">Number of Characters to Retrieve</param>
        /// <returns>Retrieved Substring</returns>
        public static string Mid(this string arg, int nStart, int nCount)
        {
            // A zero or negative count yields an empty string instead of the exception Substring
            // would raise.
            if (nCount <= 0) // no chars
                return string.Empty;

            // A count running past the end is clipped to the rest of the string, so "abc".Mid(1,
            // 5) gives "bc"; a start outside the string still throws.
            if (nStart + nCount > arg.Length)
                return arg.Substring(nStart);

            return arg.Substring(nStart, nCount);
        }
    }
}
