/*
 * Tests logging on and off, what the logged-on employee may do and what is kept for them, the
 * loading of custom fields and the limiting of lists to a site or to the user's cribs. BolSession
 * logs on the clerk. Tests log off or log on other employees through WxPrincipal and read the
 * result through ContextHelper, the Global alias of SecurityManager.Global, and SecurityMgrProxy.
 * Custom fields, site filtering and crib security are shared settings, so the tests that change
 * them restore them in finally blocks. This keeps the other tests in the "CribMaster database"
 * collection on the defaults.
 */
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.WxUser;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Util;
using ValviVik.Tests.CribMasterData;
using Xunit;
using Global = ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global;

namespace ValviVik.Tests.BOL
{
    /// <summary>
    /// Logging on and off as the web's user manager does, what the logged-on user may do and keeps, and
    /// the custom fields read at application start.
    /// </summary>
    [Collection("CribMaster database")]
    public class UserTests : System.IDisposable
    {
        readonly BolSession _session = new BolSession();

        public void Dispose()
        {
            _session.Dispose();
        }

        [Fact]
        public void EmployeeLogsOnWithItsPasswordAndOff()
        {
            // Logs off first, so the test starts with no user whatever the session did.
            WxPrincipal.Logout();
            Assert.False(Global.CurrentlyLoggedIn);

            WxIdentity identity = BolSession.Login(BolSession.ClerkId, BolSession.ClerkPassword);

            Assert.True(identity.IsAuthenticated);
            // The same user ID is visible through ContextHelper, Global and the security manager
            // proxy.
            Assert.Equal(BolSession.ClerkId, ContextHelper.UserID);
            Assert.Equal(BolSession.ClerkId, Global.CurrentEmployee.Id);
            Assert.Equal(BolSession.ClerkId, SecurityMgrProxy.SecurityMgr.CurrentEmployee.Id);
            // The CSLA principal carries the employee's rights as role strings.
            Assert.True(Csla.ApplicationContext.User.IsInRole("Transaction:Issue Items"));

            WxPrincipal.Logout();
            // After logging off, the user ID reads as an empty string rather than null.
            Assert.Equal(string.Empty, ContextHelper.UserID);
            Assert.False(Global.CurrentlyLoggedIn);
            Assert.Null(Global.CurrentEmployee);
        }

        [Fact]
        public void CredentialOfAnEmployeeLogsItOn()
        {
            EMPLOYEE employee = BolSession.Employee("BOLUSR1", "pw1", true);
            // A credential created with true has its employee loaded and can log on from it. With
            // false it carries only the ID and password, which also log on the same employee.
            WxCredential checkedCredential = WxCredential.Create(employee, true);
            WxCredential idOnly = WxCredential.Create(employee, false);

            Assert.True(checkedCredential.IsValid);
            Assert.Null(idOnly.Employee);
            WxPrincipal.Login(WxIdentity.GetUserIdentity(checkedCredential.Employee));
            Assert.Equal("BOLUSR1", ContextHelper.UserID);
            WxPrincipal.Login(WxIdentity.GetUserIdentity(idOnly.UserID, idOnly.Passwd));
            Assert.Equal("BOLUSR1", ContextHelper.UserID);
        }

        [Fact]
        public void WrongPasswordOrUnknownEmployeeIsNotLoggedOn()
        {
            BolSession.Employee("BOLUSR2", "right", true);

            // A wrong password or an unknown employee leaves the user unauthenticated, and no user
            // is set.
            Assert.False(BolSession.Login("BOLUSR2", "wrong").IsAuthenticated);
            Assert.Equal(string.Empty, ContextHelper.UserID);
            Assert.False(BolSession.Login("NOBODY", "right").IsAuthenticated);
            Assert.False(Global.CurrentlyLoggedIn);
        }

        [Fact]
        public void EmployeeWithoutAccessToACribHasNoRightsThere()
        {
            // The employee can log on, but gets no access to the session's crib or to issuing
            // items there.
            BolSession.Employee("BOLUSR3", "pw3", false);
            BolSession.Login("BOLUSR3", "pw3");

            Assert.True(Global.CurrentlyLoggedIn);
            Assert.False(Global.CurrentUserHasAccessToCrib(BolSession.CribNo));
            Assert.False(SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Transaction:Issue Items", BolSession.CribNo));
        }

        [Fact]
        public void LoggedOnEmployeeKeepsItsDefaultDashboard()
        {
            // The dashboard is set for the current user, the clerk logged on by the session.
            ValviVik.CribMaster.BOL.Managers.DashboardManager.DashboardManager.SetDefaultDashboard(EMPLOYEE.GetCurrentUserId(), "Stock levels", true);

            bool startPage;
            Assert.Equal("Stock levels", ValviVik.CribMaster.BOL.Managers.DashboardManager.DashboardManager.GetDefaultDashboard(BolSession.ClerkId, out startPage));
            Assert.True(startPage);
            // An employee with no saved dashboard gets null.
            Assert.Null(ValviVik.CribMaster.BOL.Managers.DashboardManager.DashboardManager.GetDefaultDashboard("BOLUSR1", out startPage));
            WxPrincipal.Logout();
            // Once logged off there is no current user ID, and setting a dashboard throws
            // ArgumentException.
            Assert.Throws<System.ArgumentException>(() => ValviVik.CribMaster.BOL.Managers.DashboardManager.DashboardManager.SetDefaultDashboard(EMPLOYEE.GetCurrentUserId(), "Stock levels", true));
        }

        [Fact]
        public void CustomFieldsOfATableAreReadAtStart()
        {
            // Creates the BADGE field on CRAFTCODE, expected to show up as column UDFBADGE after
            // the reload.
            DataDictionary field = DataDictionary.CreateCustomField("CRAFTCODE", "BADGE", "Badge", 20, false, true, DataDictionary.DEFAULT_CATEGORY);
            try
            {
                ContextHelper.CustomFieldManager.ReloadCustomFields("Base");
                Assert.Contains(ContextHelper.CustomFieldManager.GetFieldList("CRAFTCODE"), f => f.ColumnName == "UDFBADGE");
                // An unknown table gives an empty list rather than an exception.
                Assert.Empty(ContextHelper.CustomFieldManager.GetFieldList("NOSUCHTABLE"));
            }
            finally
            {
                // The field is deleted and the fields reloaded, so later tests do not see it.
                field.Delete();
                field.Save();
                ContextHelper.CustomFieldManager.ReloadCustomFields("Base");
            }
        }

        [Fact]
        public void ListsAreLimitedToASiteOrToTheUsersCribs()
        {
            BolStock.Item("BU1");
            BolStock.Bin("30-BU1", "BU1", 1);
            WxPrincipal.Logout();
            // Site S2 is created only when missing, so later runs reuse it.
            if (SiteProfile.Get("S2") == null)
            {
                SiteProfile site = SiteProfile.Create();
                site.SiteID = "S2";
                site.SiteName = "Second site";
                site.Save();
            }
            // Crib 33 is moved into site S2 and given a bin of BU1.
            ValviVik.Tests.CribMasterData.Stock.Crib(33);
            Crib crib = Crib.Get(33);
            crib.SiteID = "S2";
            crib.Save();
            BolStock.Bin("33-BU1", "BU1", 1);
            BolSession.Login(BolSession.ClerkId, BolSession.ClerkPassword);
            Crib refused = Crib.Create();
            refused.CribMember = 34;
            refused.SiteID = "S2";
            // The clerk has no access to site S2, so a new crib in that site breaks a rule.
            Assert.Contains("Access to site S2 is required", refused.BrokenRulesCollection.ToString());

            // Filtering by site S2 returns only the bin in crib 33, although 30-BU1 also holds the
            // item.
            var inSite = ValviVik.CribMaster.BOL.Managers.SiteFilterManager.GetList(typeof(STATION), "S2", "ITEM='BU1'");
            Assert.Equal("33-BU1", Assert.Single(System.Linq.Enumerable.Cast<STATION>(inSite)).CribBin);
            // With site filtering and crib security on, the list keeps only bins in the clerk's
            // cribs, here 30-BU1.
            GlobalSettingsCache.Write("Options", "SiteFiltering", true);
            GlobalSettingsCache.CribSecurity = true;
            try
            {
                var mine = ValviVik.CribMaster.BOL.Managers.SiteFilterManager.GetList(typeof(STATION), new Csla.WORMapper.SQLFilterBuilder("ITEM='BU1'"));
                Assert.Equal("30-BU1", Assert.Single(System.Linq.Enumerable.Cast<STATION>(mine)).CribBin);
            }
            finally
            {
                // Both settings are switched back off even when the assertion fails.
                GlobalSettingsCache.Write("Options", "SiteFiltering", false);
                GlobalSettingsCache.CribSecurity = false;
            }
        }
    }
}
