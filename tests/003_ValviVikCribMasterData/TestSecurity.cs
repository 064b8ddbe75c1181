using System;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>
    /// The current user's permissions as the business layer gives them to 003 (its security manager
    /// is not part of 003): with no employee signed in everything is allowed; with one, the
    /// employee's own grants (security groups and functions) decide.
    /// </summary>
    public class TestSecurity : ICurrentUserPermissions
    {
        public EMPLOYEE CurrentEmployee { get; set; }

        public bool CurrentUserHasAccessTo(string name)
        {
            return CurrentUserHasAccessTo(name, Crib.CurrentCribNo);
        }

        public bool CurrentUserHasAccessTo(string name, int nCrib)
        {
            return CurrentEmployee == null || CurrentEmployee.HasAllPermissions(name, nCrib);
        }

        public bool CurrentUserHasAccessToCrib(string CribOrCribBin)
        {
            return CurrentUserHasAccessToCrib(int.Parse(CribOrCribBin.Split('-')[0]));
        }

        public bool CurrentUserHasAccessToCrib(int Crib)
        {
            return CurrentEmployee == null || CurrentEmployee.GetSiteCribAccessType(Crib) != EmployeeSite.ACCESS_DENY;
        }

        public bool UserHasPermission(string employeeId, string permission)
        {
            return UserHasPermission(employeeId, permission, Crib.CurrentCribNo);
        }

        public bool UserHasPermission(string employeeId, string permission, int nCrib)
        {
            return EMPLOYEE.Get(employeeId).HasAllPermissions(permission, nCrib);
        }

        public void AppendCribAccessFilterEx(ref string strFilter, string pFieldName, string[] PrivilegeList)
        {
        }

        public void AppendCribAccessFilterEx(SQLFilterBuilder strFilter, string pFieldName, string[] PrivilegeList)
        {
        }

        public bool IsInteractive
        {
            get { return false; }
        }

        public void VerifyTransactionPermission(TRANS pTrans)
        {
        }
    }
}
