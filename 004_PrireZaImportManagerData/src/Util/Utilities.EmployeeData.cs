namespace PrireZa.ImportManager.Data.Util
{
    public partial class Utilities
    {
        public static void CopyEmployeeData(dynamic rec, ValviVik.CribMaster.Data.EMPLOYEE e)
        {
            e.Id = rec.EmpId;
            e.LastName = rec.LastName;
            e.FirstName = rec.FirstName;
            e.Name = rec.Name;
            e.User1 = rec.User1;
            e.User2 = rec.User2;
            e.User3 = rec.User3;
            e.User4 = rec.User4;
            e.User5 = rec.User5;
            e.User6 = rec.User6;

            e.EmployeeSiteID = rec.EmployeeSiteID;
            e.EmployeeLocalID = rec.EmployeeLocalID;
            var PwdChanger = ValviVik.CribMaster.BOL.WxUser.PasswordChanger.Create();
            // The same imported value fills both fields so the verification always matches.
            PwdChanger.NewPasswd = rec.EmployeePassword;
            PwdChanger.VerificationPasswd = rec.EmployeePassword;
            // The credential is built from e after Id and names are copied, so it sees the
            // imported identity.
            PwdChanger.Credential = ValviVik.CribMaster.BOL.WxUser.WxCredential.Create(e, false);
            e.PasswordChanger = PwdChanger;
            byte al;
            // A null or empty access level leaves the existing level untouched; a level name is
            // translated to its key, and any other text that is not a byte from 0 to 255 stores 4.
            if (!string.IsNullOrEmpty(rec.EmployeeAccessLevel))
            {
                string level = rec.EmployeeAccessLevel;
                if (!byte.TryParse(level, out al))
                {
                    var named = System.Linq.Enumerable.FirstOrDefault(ValviVik.CribMaster.Data.NameValueLists.EmployeeAccessLevelList.GetList(), p => p.Value.Equals(level, System.StringComparison.InvariantCultureIgnoreCase));
                    if (named == null || !byte.TryParse(named.Key.ToString(), out al))
                        al = 4;
                }
                e.EmployeeAccessLevel = al;
            }
        }
    }
}
