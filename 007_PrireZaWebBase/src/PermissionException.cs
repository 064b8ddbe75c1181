/*
 * Signals denied access. The parameterless constructor uses the WebKeywords.AccessDenied text,
 * read once when the class initializes.
 */
using System;
using PrireZa.Web.Base.Resources;
namespace PrireZa.Web.Base
{
    [Serializable]
    public class PermissionException : Exception
    {
        public static readonly string accessDenied = WebKeywords.AccessDenied;

        public PermissionException()
            : base(accessDenied)
        {
        }

        public PermissionException(string message)
            : base(message)
        {
        }
    }
}
