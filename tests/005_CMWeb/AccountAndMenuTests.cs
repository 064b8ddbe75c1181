/*
 * Runs the site's account and home controllers in-process. WebRequest builds a request context for
 * a route, Attach ties a controller to it, and AtSiteRoot swaps in a worker-request context at the
 * application root that keeps the same session. Logging on through AccountController or
 * AccountMembershipService sets the current user. HomeController.Index builds the main menu from
 * the rights installed in SecurityMgrProxy. The constructor recreates employee WEB1 with a known
 * password. Dispose logs out, restores the rights object and clears HttpContext.Current, because
 * all three are static and would otherwise carry over into the next test.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.Mvc;
using CMWeb;
using CMWeb.Controllers;
using CMWeb.Models;
using ValviVik.CribMaster.BOL;
using PrireZa.Web.Base.UI;
using ValviVik.CribMaster.BOL.WxUser;
using SecurityManager = ValviVik.CribMaster.BOL.WxUser.SecurityManager;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Localization;
using ValviVik.Tests.ImportManagerData;
using ValviVik.Tests.WebBase;
using Xunit;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The start of the site: logging on with an employee's id and password, changing the
    /// password, and the main menu the home page shows the logged-on user.
    /// </summary>
    [Collection("Import databases")]
    public class AccountAndMenuTests : IDisposable
    {
        readonly TestDatabase live;
        /// <summary>
        /// Captured when the test class is built so that Dispose can put back the rights object
        /// that the menu tests replace.
        /// </summary>
        readonly ICurrentUserPermissions rights = SecurityMgrProxy.SecurityMgr;

        public AccountAndMenuTests(ImportDatabases dbs)
        {
            live = dbs.Base;
            // Deleting and then inserting gives every test the password Secret1, including after
            // the password-change test has stored another one.
            live.Scalar("DELETE FROM EMPLOYEE WHERE Id = 'WEB1'; INSERT INTO EMPLOYEE (Id, Name, EmployeePassword) VALUES ('WEB1', 'Wendy Web', 'Secret1')");
            // xUnit builds a new instance for each test, so the global security manager is reset
            // before every test.
            SecurityManager.Global.ResetCurrent();
            // As Application_Start sets it.
            MultiLanguageHelper.ResourceManager = PrireZa.Web.Base.Resources.WebKeywords.ResourceManager;
        }

        public void Dispose()
        {
            // The current user, the rights object and the request context are process-wide, so
            // each is undone after every test.
            WxPrincipal.Logout();
            SecurityMgrProxy.SecurityMgr = rights;
            System.Web.HttpContext.Current = null;
        }

        static AccountController Account(WebRequest web)
        {
            // The controller gets the real membership and forms-authentication services, so
            // logging on reads and writes the EMPLOYEE table.
            var controller = web.Attach(new AccountController { MembershipService = new AccountMembershipService(), FormsService = new FormsAuthenticationService() });
            controller.Url = new UrlHelper(controller.ControllerContext.RequestContext);
            return controller;
        }

        [Fact]
        public void EmployeeLogsOnWithItsPasswordAndGoesToTheMainMenuAWrongPasswordStaysOnTheForm()
        {
            var web = new WebRequest("Account", "Login", "POST", null);
            // The id is given in lower case against the employee's WEB1, with a wrong password.
            ActionResult result = Account(web).Login(new LogonModel { UserName = "web1", Password = "wrong" }, null);

            var form = Assert.IsType<ViewResult>(result);
            // A failed log-on stays on the form with a single error under the model-wide key "".
            Assert.Equal("Enter User ID Password", form.ViewData.ModelState[""].Errors.Single().ErrorMessage);
            // After the refusal no user id is set; the id is an empty string, not null.
            Assert.Equal(string.Empty, ContextHelper.UserID);

            // The second request reuses the first one's session, so the successful log-on lands in
            // the same session.
            web = new WebRequest("Account", "Login", "POST", null, web.Session);
            result = Account(web).Login(new LogonModel { UserName = "web1", Password = "Secret1" }, "/Go/IssueItems/IssueItems");

            Assert.Equal("/Go/IssueItems/IssueItems", Assert.IsType<RedirectResult>(result).Url);
            Assert.Equal("WEB1", ContextHelper.UserID);
            Assert.Equal("WEB1", WxSystem.UserManager.CurrentUser.ID);
            // A successful log-on sets the forms-authentication cookie on the response.
            Assert.NotNull(web.Current.Response.Cookies[System.Web.Security.FormsAuthentication.FormsCookieName]);
        }

        [Fact]
        public void PasswordChangesOnlyWithTheOldPasswordAndTheNewOneLogsOn()
        {
            var membership = new AccountMembershipService();
            var web = new WebRequest("Account", "ChangePassword", "POST", null);
            // ChangePassword below is given no employee id; it acts on the employee this
            // ValidateUser call has just accepted in the request's context.
            Assert.True(membership.ValidateUser("WEB1", "Secret1"));

            // A wrong old password is refused, and the stored password stays unchanged.
            Assert.False(membership.ChangePassword(new ChangePasswordModel { OldPassword = "guess", NewPassword = "Better22", ConfirmPassword = "Better22" }));
            Assert.Equal("Secret1", live.Scalar("SELECT EmployeePassword FROM EMPLOYEE WHERE Id = 'WEB1'"));

            Assert.True(membership.ChangePassword(new ChangePasswordModel { OldPassword = "Secret1", NewPassword = "Better22", ConfirmPassword = "Better22" }));
            Assert.Equal("Better22", live.Scalar("SELECT EmployeePassword FROM EMPLOYEE WHERE Id = 'WEB1'"));

            // All users are logged off and a fresh request is made, so the checks below cannot
            // rely on the earlier log-on.
            WxSystem.UserManager.LogOffAll();
            new WebRequest("Account", "Login", "POST", null);
            Assert.False(membership.ValidateUser("WEB1", "Secret1"));
            Assert.True(membership.ValidateUser("WEB1", "Better22"));
        }

        /// <summary>
        /// The request with the site's application path (a worker request), which the menu's links
        /// start with, and the session of the given request; its screens are registered before
        /// (the configuration is read through the request without one).
        /// </summary>
        static void AtSiteRoot(WebRequest web)
        {
            // A worker request with application path "/" and the test's base directory as its
            // physical root, for page Home/Index with an empty query. Its output goes to a
            // StringWriter that is never read.
            var context = new HttpContext(new SimpleWorkerRequest("/", AppDomain.CurrentDomain.BaseDirectory, "Home/Index", string.Empty, new StringWriter()));
            // The given request's session is attached to the new context, so session values such
            // as the site id carry across the switch.
            SessionStateUtility.AddHttpSessionStateToContext(context, web.Session);
            HttpContext.Current = context;
        }

        [Fact]
        public void MainMenuHoldsTheScreensTheUserMayOpenGroupedUnderItsEntries()
        {
            var web = new WebRequest("Home", "Index", "GET", null);
            Assert.True(new AccountMembershipService().ValidateUser("WEB1", "Secret1"));
            // Only two rights are granted, each in the form "group:screen"; everything the menu
            // shows must follow from these.
            SecurityMgrProxy.SecurityMgr = new UserRights("Purchasing:Review Requirements", "Reports:Kits");
            // ViewManager.Global is read while the WebRequest's context is still current, because
            // AtSiteRoot replaces that context on the next line.
            Assert.NotNull(PrireZa.Web.Base.Managers.ViewManager.Global);
            AtSiteRoot(web);

            var home = web.Attach(new HomeController());
            // Index takes the site id, and its view model is the menu collection.
            var menu = (MenuCollection)Assert.IsType<ViewResult>(home.Index("SITE2")).Model;

            // Entries and groups without a screen the user may open are left out.
            Assert.All(menu, m => Assert.True(m.HasChildren));
            // The rule that empty entries are left out holds for the sub-menu groups as well as
            // for the top entries.
            Assert.All(MenuManager.Global.GetSubMenuGroup(), g => Assert.True(g.HasChildren));
            Menu reports = menu.Single(m => m.Text == "Reports");
            var groups = reports.GetChildren().Cast<Menu>().ToList();
            // The Reports entry holds exactly one group, which is also named Reports.
            Assert.Equal(new[] { "Reports" }, groups.Select(g => g.Text));
            var screens = groups[0].GetChildren().Cast<Menu>().ToList();
            // The Kits right brings in the kit report's screen, while the red flag report, for
            // which no right was granted, is left out.
            Assert.Contains(screens, s => s.NavigateUrl == "/REPORTS/KitReport/KitReport");
            Assert.DoesNotContain(screens, s => s.NavigateUrl == "/REPORTS/RedFlagReport/RedFlagReport");
            // Each screen links back to its group as its parent.
            Assert.Same(groups[0], screens[0].GetParent());
            // Every sub-menu item reports itself enabled when both arguments are null.
            Assert.All(MenuManager.Global.GetSubMenu(), m => Assert.True(m.IsEnabled(null, null)));
            // Index stores the site id it was given in the session.
            Assert.Equal("SITE2", PrireZa.Web.Base.SessionVariables.SiteId);
        }

        [Fact]
        public void MainMenuHoldsTheItemAnalyzerAdminMenuWithTheScreensTheUserMayOpen()
        {
            var web = new WebRequest("Home", "Index", "GET", null);
            Assert.True(new AccountMembershipService().ValidateUser("WEB1", "Secret1"));
            SecurityMgrProxy.SecurityMgr = new UserRights("Reports:Kits");
            Assert.NotNull(PrireZa.Web.Base.Managers.ViewManager.Global);
            AtSiteRoot(web);

            var menu = (MenuCollection)Assert.IsType<ViewResult>(web.Attach(new HomeController()).Index("SITE2")).Model;
            // The General group is searched for under every top entry; Single requires that
            // exactly one such group exists.
            Menu general = menu.SelectMany(m => m.GetChildren().Cast<Menu>()).Single(g => g.Text == "General");
            var screens = general.GetChildren().Cast<Menu>().Select(s => s.NavigateUrl).ToList();
            // With only the Kits right, the employee grid is offered under General but the serial
            // information grid is not.
            Assert.Contains("/EMPLOYEE/GridProperties", screens);
            Assert.DoesNotContain("/SerialInformation/GRIDPROPERTIES", screens);
        }
    }
}
