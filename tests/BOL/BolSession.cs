using System;
using System.Reflection;
using System.Security.Principal;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.WxUser;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;
using ValviVik.Tests.CribMasterData;

namespace ValviVik.Tests.BOL
{
    /// <summary>
    /// The program's context for a business layer job, on 003's test database: the application
    /// starts as Global.asax does (the context helper first, which installs the layer's hooks, then
    /// the custom fields), the layer's security manager answers 003's permission checks, and a clerk
    /// (global access level, primary access to site S1 of cribs 30-32) is logged on as the web's
    /// user manager does it. Disposing logs off and gives 003's tests their own security and
    /// current crib back.
    /// </summary>
    internal sealed class BolSession : IDisposable
    {
        public const short CribNo = 30;
        public const short OtherCribNo = 31;
        public const string ClerkId = "BOLCLERK";
        public const string ClerkPassword = "clerk-pw";

        static bool _seeded;
        readonly ICurrentUserPermissions _testSecurity;
        readonly IPrincipal _user;
        readonly int _crib;

        public BolSession()
        {
            CribMasterDatabase.EnsureBase();
            ContextHelper.CustomFieldManager.ReloadCustomFields("Base");
            // 003's tests installed their own security manager first; the layer installs its own
            // only where none is (as at Application_Start), so it is asked to install it again.
            _testSecurity = SecurityMgrProxy.SecurityMgr;
            _user = Csla.ApplicationContext.User;
            _crib = Crib.Provider.CurrentCrib;
            SecurityMgrProxy.SecurityMgr = null;
            typeof(ContextHelper).GetMethod("InstallHooks", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Seed();
            ContextHelper.CurrentCrib = CribNo;
            Login(ClerkId, ClerkPassword);
        }

        static void Seed()
        {
            if (_seeded)
                return;
            Stock.Crib(CribNo);
            Stock.Crib(OtherCribNo);
            Stock.Crib(32);
            foreach (string type in new[] { "ISSUE", "RETN", "RETNW", "ADJUS", "COUNT", "TROUT", "TRIN", "RECVE", "REWRK", "SCRAP", "SCRPR", "CANCL", "XTRAN" })
                Stock.TransType(type);
            CribMasterDatabase.Scalar("INSERT IGNORE INTO ITEMTYPE (ItemType) VALUES (0), (1), (2), (3), (4);" +
                "INSERT IGNORE INTO TRANSREASON (TransReasonCode) VALUES ('FOUND'), ('DAMAGED');" +
                "INSERT IGNORE INTO PENDINGORDERTYPE (PendingOrderTypeNo) VALUES (0), (1), (2), (3), (4), (5), (6)");
            foreach (GaugeStatuses status in Enum.GetValues(typeof(GaugeStatuses)))
                if (status != GaugeStatuses.NULL)
                    CribMasterDatabase.Scalar(string.Format("INSERT IGNORE INTO SERIALSTATUS (SerialStatusNo, SerialStatusDescription) VALUES ({0}, '{1}')", (int)status, status));
            ValviVik.CribMaster.Data.NameValueLists.SerialStatusList.ResetList();
            Employee(ClerkId, ClerkPassword, true);
            CribMasterDatabase.Scalar("INSERT INTO EMPLOYEESITE (EmployeeID, SiteID, SiteAccessOption) VALUES ('" + ClerkId + "', 'S1', " + EmployeeSite.ACCESS_PRIMARY + ")");
            _seeded = true;
        }

        /// <summary>An employee (made once); with global access it works in every crib.</summary>
        public static EMPLOYEE Employee(string id, string password, bool global)
        {
            EMPLOYEE employee = EMPLOYEE.Get(id);
            if (employee != null)
                return employee;
            employee = EMPLOYEE.Create();
            employee.Id = id;
            employee.Name = "Employee " + id;
            employee.EmployeePassword = password;
            if (global)
                employee.EmployeeAccessLevel = (byte)EmployeeCribAccess.Global;
            return employee.Save();
        }

        /// <summary>Logs on as the web's user manager does: the identity checked, then made current.</summary>
        public static WxIdentity Login(string id, string password)
        {
            WxIdentity identity = WxIdentity.GetUserIdentity(id, password);
            WxPrincipal.Login(identity);
            return identity;
        }

        public void Dispose()
        {
            WxPrincipal.Logout();
            Csla.ApplicationContext.User = _user;
            ContextHelper.CurrentCrib = _crib;
            SecurityMgrProxy.SecurityMgr = _testSecurity;
        }
    }
}
