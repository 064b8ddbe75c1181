using System.Data.SqlClient;
using System.Net.Mail;
using Csla.Security;
using CMBusinessObject;
using CMData;
using CMUtilities.StringUtilities;
using CMUtilities;
using CMUtilities.Encryption;
using CMData.SqlServer;
using CMLocalization.ICLocal;

namespace PrireZa.ImportManager.Data.Util
{
    public partial class Utilities
    {
        /// <summary>
        /// Both parameters are dynamic, so member names resolve only at run time; a missing User1ID
        /// or Id throws then, not at compile.
        /// </summary>
        internal static void CopyUser1InfoData(dynamic rec, dynamic s)
        {
            // The Id is assigned before SetUserXProperties runs, so that routine sees it already
            // set.
            s.Id = rec.User1ID;
            SetUserXProperties(rec, s);
        }
    }
}
