/*
 * Copies fields from one dynamic record onto another, converting the monthly, yearly and weekly
 * red-flag strings into decimals.
 */
namespace PrireZa.ImportManager.Data.Util
{
    public partial class Utilities
    {
        private static void SetUserXProperties(dynamic rec, dynamic s)
        {
            s.Name = rec.Name;
            s.Comments = rec.Comments;
            // A null flag stays null instead of reaching GetDecimalValueFromString; since both
            // objects are dynamic, a missing member fails only at run time.
            s.MonthlyRedFlag = (rec.MonthlyRedFlag == null ? null : GetDecimalValueFromString(rec.MonthlyRedFlag));
            s.YearlyRedFlag = (rec.YearlyRedFlag == null ? null : GetDecimalValueFromString(rec.YearlyRedFlag));
            s.WeeklyRedFlag = (rec.WeeklyRedFlag == null ? null : GetDecimalValueFromString(rec.WeeklyRedFlag));
            s.UserLocalID = rec.UserLocalID;
            s.UserSiteID = rec.UserSiteID;
        }
    }
}
