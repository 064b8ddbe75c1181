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
        /// rec is dynamic, so each member is looked up at runtime. A record missing one throws
        /// partway through, leaving the fields before it already written to s.
        /// </summary>
        public static void CopyUserXData(dynamic rec, IUserTableData s)
        {
            IUserTableData d;
            // Every local below refers to the same object s.
            d = (IUserTableData)s;
            d.Id = (string)rec.Id;

            IUserTableData d2;
            d2 = (IUserTableData)s;
            d2.Name = (string)rec.Name;

            IUserTableData d6;
            d6 = (IUserTableData)s;
            d6.Comments = (string)rec.Comments;

            IUserTableData d7;
            d7 = (IUserTableData)s;
            // A dynamic argument makes this call bind at runtime, so the string cast is checked
            // only then.
            d7.MonthlyRedFlag = (string)GetDecimalValueFromString(rec.MonthlyRedFlag)?.ToString();

            IUserTableData d8;
            d8 = (IUserTableData)s;
            d8.YearlyRedFlag = (string)GetDecimalValueFromString(rec.YearlyRedFlag)?.ToString();

            IUserTableData d9;
            d9 = (IUserTableData)s;
            d9.WeeklyRedFlag = (string)GetDecimalValueFromString(rec.WeeklyRedFlag)?.ToString();

            IUserTableData d10;
            d10 = (IUserTableData)s;
            d10.UserLocalID = (string)rec.UserLocalID;

            IUserTableData d11;
            d11 = (IUserTableData)s;
            d11.UserSiteID = (string)rec.UserSiteID;
        }
    }
}
