
/*
 * Copies an imported employee record onto an employee object field by field, attaching a password
 * changer and parsing the red-flag, cost and begin-time values from strings.
 */
namespace PrireZa.ImportManager.Data.Util
{
    public partial class Utilities
    {
        /// <summary>
        /// Both arguments are dynamic, so a missing member or mismatched type fails only at
        /// runtime.
        /// </summary>
        internal static void CopyEmployeeData(dynamic rec, dynamic e)
        {
            e.Id = rec.EmpId;
            e.LastName = rec.LastName;
            e.FirstName = rec.FirstName;
            e.Name = rec.Name;

            ValviVik.CribMaster.BOL.WxUser.PasswordChanger pc = ValviVik.CribMaster.BOL.WxUser.PasswordChanger.Create();
            pc.NewPasswd = rec.EmployeePassword;
            // The credential is built from the target employee, after its Id and names are copied.
            pc.Credential = ValviVik.CribMaster.BOL.WxUser.WxCredential.Create(e, false);
            e.PasswordChanger = pc;

            e.User1 = rec.User1;
            e.User2 = rec.User2;
            e.User3 = rec.User3;
            e.User4 = rec.User4;
            e.User5 = rec.User5;
            e.User6 = rec.User6;
            e.EmployeeSiteID = rec.EmployeeSiteID;
            e.EmployeeLocalID = rec.EmployeeLocalID;
            
            // These values go through the shared string-parsing helpers instead of being assigned
            // directly.
            e.MonthlyRedFlag = GetDecimalValueFromString(rec.MonthlyRedFlag);
            e.YearlyRedFlag = GetDecimalValueFromString(rec.YearlyRedFlag);
            e.WeeklyRedFlag = GetDecimalValueFromString(rec.WeeklyRedFlag);
            e.CostPerIssue = GetDecimalValueFromString(rec.CostPerIssue);
            e.CostLimit = GetDecimalValueFromString(rec.CostLimit);
            e.BeginTime = GetShortValueFromString(rec.BeginTime);

            e.AccessCode = rec.AccessCode;
            e.Supervisor = rec.Supervisor;


        }

    }


}
