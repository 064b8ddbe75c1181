// Shared by the CSLA and DevExpress stand-ins, compiled into each: the caption of a field that has
// none, its name split into words.
using System.Text.RegularExpressions;

namespace StandIns
{
    internal static class FieldCaption
    {
        /// <summary>The name split into words ("UnitPrice": "Unit Price", "User1": "User 1", "Bin_No": "Bin No").</summary>
        internal static string Of(string fieldName)
        {
            return fieldName == null ? null : Regex.Replace(fieldName.Replace('_', ' '), "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])|(?<=[A-Za-z])(?=[0-9])", " ").Trim();
        }
    }
}
