/*
 * Answers permission questions for the logged-on employee by mapping a crib to a scope (primary,
 * secondary or none) and testing comma-separated permission names against the rights granted for
 * that scope. Employees are loaded once per id and kept in a shared, lock-guarded cache until
 * ResetCurrent clears it. For the super user, the current-user checks succeed and the crib filter
 * is left unchanged before any employee is looked up. The same scope test drives the SQL crib
 * filter and the transaction check. An interface adapter forwards its calls to the static class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;

namespace ValviVik.CribMaster.BOL.WxUser.SecurityManager
{
    /// <summary>
    /// The permissions of the logged-on employee. A permission list is "Group:Function" names
    /// separated by commas; the user holds the list when it holds any of them. An employee with
    /// the global access level works with primary rights in every crib; others with the rights of
    /// their access (primary or secondary) to the crib, and none in a crib they have no access to.
    /// </summary>
    public static class Global
    {
        const byte GlobalAccessLevel = (byte)EmployeeCribAccess.Global;

        /// <summary>
        /// Keys are case-insensitive, so "abc" and "ABC" share one entry. The cache is shared by
        /// all threads, so each access takes its lock.
        /// </summary>
        static readonly Dictionary<string, EMPLOYEE> _employees = new Dictionary<string, EMPLOYEE>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The EMPLOYEE of the logged-on user; null when nobody (or the super user) is logged on.
        /// </summary>
        public static EMPLOYEE CurrentEmployee
        {
            get
            {
                string id = ContextHelper.UserID;
                // The super user has no EMPLOYEE row, so it yields null here. Checks that must let
                // it through test IsSuperUser first.
                return string.IsNullOrEmpty(id) || id == WxIdentity.SuperUserId ? null : GetCachedEmployee(id);
            }
        }

        public static bool CurrentlyLoggedIn
        {
            get { return !string.IsNullOrEmpty(ContextHelper.UserID); }
        }

        static bool IsSuperUser
        {
            get
            {
                WxIdentity identity = ContextHelper.CurrentIdentity;
                // Without a WxIdentity on the context, the bare user id decides, so a principal of
                // another type named "*" still counts as the super user.
                return identity != null ? identity.IsSuperUser : ContextHelper.UserID == WxIdentity.SuperUserId;
            }
        }

        public static EMPLOYEE GetCachedEmployee(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;
            // The lock covers only the lookup and the database read below runs outside it. Two
            // threads missing the same id may both load it, and the later CacheEmployee call keeps
            // its object.
            lock (_employees)
            {
                EMPLOYEE emp;
                if (_employees.TryGetValue(id, out emp))
                    return emp;
            }
            EMPLOYEE loaded = WORMapperBusinessBase<EMPLOYEE>.Get(id);
            if (loaded != null)
                CacheEmployee(loaded);
            return loaded;
        }

        public static void CacheEmployee(EMPLOYEE emp)
        {
            if (emp == null || string.IsNullOrEmpty(emp.Id))
                return;
            lock (_employees)
                _employees[emp.Id] = emp;
        }

        /// <summary>
        /// Forgets the cached employees (their rights are read again on next use).
        /// </summary>
        public static void ResetCurrent()
        {
            lock (_employees)
                _employees.Clear();
        }

        public static bool CurrentUserHasAccessTo(string permissions)
        {
            return CurrentUserHasAccessTo(permissions, ContextHelper.CurrentCrib);
        }

        public static bool CurrentUserHasAccessTo(string permissions, STATION station)
        {
            // A null station falls back to the context's current crib rather than failing.
            return CurrentUserHasAccessTo(permissions, station == null ? ContextHelper.CurrentCrib : (int)station.Crib);
        }

        public static bool CurrentUserHasAccessTo(string permissions, int crib)
        {
            if (IsSuperUser)
                return true;
            return UserHasPermission(CurrentEmployee, permissions, crib);
        }

        public static bool CurrentUserHasAccessToCrib(int crib)
        {
            if (IsSuperUser)
                return true;
            return GetScope(CurrentEmployee, crib).HasValue;
        }

        public static bool CurrentUserHasAccessToCrib(string cribOrCribBin)
        {
            int crib;
            // Only the text before the first dash is parsed: "12-A3" gives crib 12. A leading dash
            // is kept, so "-5" parses as -5, and null or non-numeric text gives false.
            string text = cribOrCribBin ?? string.Empty;
            int dash = text.IndexOf('-');
            if (dash > 0)
                text = text.Substring(0, dash);
            return int.TryParse(text, out crib) && CurrentUserHasAccessToCrib(crib);
        }

        internal static bool UserHasPermission(EMPLOYEE emp, string permissions, int crib)
        {
            if (emp == null)
                return false;
            // An empty permission list grants access to any non-null employee before the crib
            // scope is looked at, even in a crib the employee cannot reach.
            if (string.IsNullOrEmpty(permissions))
                return true;
            SecurityScope? scope = GetScope(emp, crib);
            if (!scope.HasValue)
                return false;
            BitArray granted = FunctionNames.GetPermissions(emp, scope.Value);
            // Holding any one name is enough, so with "Inv:Issue, Inv:Return" holding only
            // Inv:Return succeeds. Blank entries such as those from ",," are skipped.
            foreach (string name in permissions.Split(','))
            {
                string permission = name.Trim();
                if (permission.Length > 0 && FunctionNames.HasPermission(granted, permission))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The rights an employee has in a crib: primary, secondary, or none (null).
        /// </summary>
        static SecurityScope? GetScope(EMPLOYEE emp, int crib)
        {
            if (emp == null)
                return null;
            // A missing access level counts as 0. The global level is tested before per-crib
            // access is consulted.
            if (emp.EmployeeAccessLevel.GetValueOrDefault() == GlobalAccessLevel)
                return SecurityScope.Primary;
            // Any access type other than primary or secondary means no rights in that crib.
            switch (emp.GetSiteCribAccessType(crib))
            {
                case EmployeeSite.ACCESS_PRIMARY:
                    return SecurityScope.Primary;
                case EmployeeSite.ACCESS_SECONDARY:
                    return SecurityScope.Secondary;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Restricts a filter to the cribs in which the user holds one of the privileges.
        /// </summary>
        public static void AppendCribAccessFilterEx(SQLFilterBuilder filter, string fieldName, string[] privileges)
        {
            if (IsSuperUser)
                return;
            EMPLOYEE emp = CurrentEmployee;
            List<int> cribs = new List<int>();
            if (emp != null)
            {
                // Null privileges give a null list and an empty array joins to "". Either way
                // UserHasPermission returns true before testing scope, so each listed crib is
                // included.
                string permissions = privileges == null ? null : string.Join(",", privileges);
                foreach (Crib crib in WORMapperBusinessBase<Crib>.GetReadOnlyList(string.Empty, "Crib"))
                    if (UserHasPermission(emp, permissions, crib.CribMember))
                        cribs.Add(crib.CribMember);
            }
            SQLFilterBuilder cribFilter = new SQLFilterBuilder();
            // With no allowed crib, including when no employee is found, "1=0" makes the filter
            // match no rows instead of leaving it open.
            if (cribs.Count == 0)
                cribFilter.Append("1=0");
            else
            {
                cribFilter.Append(fieldName + " IN (");
                for (int i = 0; i < cribs.Count; i++)
                    cribFilter.AppendFormat(i == 0 ? "{0}" : ",{0}", cribs[i]);
                cribFilter.Append(")");
            }
            // AND joins the crib clause only when the filter already holds a condition.
            filter.AppendWhereSQL(filter.IsEmpty ? string.Empty : "AND", cribFilter);
        }

        public static void AppendCribAccessFilterEx(ref string filter, string fieldName, string[] privileges)
        {
            // A null filter starts empty, and the result replaces the caller's string.
            SQLFilterBuilder builder = new SQLFilterBuilder(filter ?? string.Empty);
            AppendCribAccessFilterEx(builder, fieldName, privileges);
            filter = builder.ToString();
        }

        /// <summary>
        /// A transaction is written only by a logged-on user (or a program without a user, such
        /// as the report agent) who may run transactions in its crib.
        /// </summary>
        internal static void VerifyTransactionPermission(TRANS trans)
        {
            // The super user and code running without a logged-on user skip the check.
            if (IsSuperUser || !CurrentlyLoggedIn)
                return;
            // A transaction without its own crib is checked against the context's current crib.
            int crib = trans.Crib.HasValue ? (int)trans.Crib.Value : ContextHelper.CurrentCrib;
            if (!CurrentUserHasAccessToCrib(crib))
                throw new System.Security.SecurityException(string.Format(
                    "Employee {0} has no access to crib {1}; the {2} transaction is refused.", ContextHelper.UserID, crib, trans.TypeDescription));
        }
    }

    /// <summary>
    /// 003's view of the current user's permissions, answered by Global.
    /// </summary>
    internal class CurrentUserPermissions : ICurrentUserPermissions
    {
        public bool CurrentUserHasAccessTo(string name) { return Global.CurrentUserHasAccessTo(name); }

        public bool CurrentUserHasAccessTo(string name, int nCrib) { return Global.CurrentUserHasAccessTo(name, nCrib); }

        public bool CurrentUserHasAccessToCrib(string CribOrCribBin) { return Global.CurrentUserHasAccessToCrib(CribOrCribBin); }

        public bool CurrentUserHasAccessToCrib(int Crib) { return Global.CurrentUserHasAccessToCrib(Crib); }

        public EMPLOYEE CurrentEmployee { get { return Global.CurrentEmployee; } }

        public bool UserHasPermission(string employeeId, string permission)
        {
            // Without a crib argument the employee is checked in the context's current crib. An
            // empty or unknown id gives a null employee and so false.
            return Global.UserHasPermission(Global.GetCachedEmployee(employeeId), permission, ContextHelper.CurrentCrib);
        }

        public bool UserHasPermission(string employeeId, string permission, int nCrib)
        {
            return Global.UserHasPermission(Global.GetCachedEmployee(employeeId), permission, nCrib);
        }

        public void AppendCribAccessFilterEx(ref string strFilter, string pFieldName, string[] PrivilegeList)
        {
            Global.AppendCribAccessFilterEx(ref strFilter, pFieldName, PrivilegeList);
        }

        public void AppendCribAccessFilterEx(SQLFilterBuilder strFilter, string pFieldName, string[] PrivilegeList)
        {
            Global.AppendCribAccessFilterEx(strFilter, pFieldName, PrivilegeList);
        }

        /// <summary>
        /// Interactive means running inside a web request.
        /// </summary>
        public bool IsInteractive { get { return System.Web.HttpContext.Current != null; } }

        public void VerifyTransactionPermission(TRANS pTrans) { Global.VerifyTransactionPermission(pTrans); }
    }
}
