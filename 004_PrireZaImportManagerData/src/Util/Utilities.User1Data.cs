/*
 * Copies a User1 record's ID onto the target object, then hands both objects to
 * SetUserXProperties.
 */
using System.Data.SqlClient;
using System.Net.Mail;
using Csla.Security;

namespace PrireZa.ImportManager.Data.Util
{
    public partial class Utilities
    {
        /// <summary>
        /// Both arguments are dynamic, so a missing User1ID or Id member fails only at runtime.
        /// </summary>
        internal static void CopyUser1InfoData(dynamic rec, dynamic s)
        {
            s.Id = rec.User1ID;
            SetUserXProperties(rec, s);
        }
    }
}
