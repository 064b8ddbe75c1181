/*
 * Copies a dynamically typed record's fields onto an IUserTableData, sending the three red-flag
 * values through a decimal helper before storing them back as text.
 */
using PrireZa.ImportManager.Data;
using Csla;
using Csla.Data;
using System.Data.SqlClient;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Csla.DataPortalClient;

namespace PrireZa.ImportManager.Data.Util
{
    public partial class Utilities
    {

        /// <summary>
        /// Because rec is dynamic, member lookups and string casts are resolved at run time, so a
        /// missing member or mismatched type fails then, not at compile time.
        /// </summary>
        public static void CopyUserXData(dynamic rec, IUserTableData s)
        {
            s.Id = (string)rec.Id;

            s.Name = (string)rec.Name;

            s.Comments = (string)rec.Comments;

            // The ?. keeps a null helper result as null instead of throwing.
            s.MonthlyRedFlag = (string)GetDecimalValueFromString(rec.MonthlyRedFlag)?.ToString();

            s.YearlyRedFlag = (string)GetDecimalValueFromString(rec.YearlyRedFlag)?.ToString();

            s.WeeklyRedFlag = (string)GetDecimalValueFromString(rec.WeeklyRedFlag)?.ToString();

            s.UserLocalID = (string)rec.UserLocalID;

            s.UserSiteID = (string)rec.UserSiteID;
        }
    }
}
