/*
 * Copies one imported employee record, read through dynamic member access, onto an EMPLOYEE
 * entity. The password goes onto the entity as an attached password changer, and the access level
 * passes through TranslateAccessCode, which turns a level name into its numeric key.
 */
using System;
using System.Linq;
using ValviVik.CribMaster.Data.NameValueLists;

namespace PrireZa.ImportManager.Data.Util
{
    public partial class Utilities
    {
        /// <summary>
        /// Null, empty or integer text comes back unchanged. Other text is matched
        /// case-insensitively against the access level list's values, and the match's key is
        /// returned as text, so a name whose entry has key 2 yields "2". Unmatched text is returned
        /// as is.
        /// </summary>
        public static string TranslateAccessCode(string value)
        {
            int val;
            bool result;

            if (string.IsNullOrEmpty(value)) return value;

            result = int.TryParse(value, out val);
            if (result) return value;

            var nameValueList = EmployeeAccessLevelList.GetList();
            var matchedRecord = nameValueList.Where(p => p.Value.Equals(value, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            if (matchedRecord != null) return matchedRecord.Key.ToString();
            else return value;
        }

        /// <summary>
        /// The members of rec are bound at runtime, so the names read here must exist on whatever
        /// object the caller passes.
        /// </summary>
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
            // The same imported password fills both the new and the verification fields, so the
            // two always agree. The changer is only attached to e here, not run.
            PwdChanger.NewPasswd = rec.EmployeePassword;
            PwdChanger.VerificationPasswd = rec.EmployeePassword;
            PwdChanger.Credential = ValviVik.CribMaster.BOL.WxUser.WxCredential.Create(e, false);
            e.PasswordChanger = PwdChanger;
            byte al;
            // A null or empty access level leaves the existing level untouched; a level name is
            // translated to its key, and any other text that is not a byte from 0 to 255 stores 4.
            if (!string.IsNullOrEmpty(rec.EmployeeAccessLevel))
            {
                if (!byte.TryParse(TranslateAccessCode(rec.EmployeeAccessLevel), out al)) al = 4;
                e.EmployeeAccessLevel = al;
            }
        }
    }
}
