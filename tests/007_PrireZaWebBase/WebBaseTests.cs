/*
 * Tests the web base through MVC's test seams, using a page controller over pending user-table-1
 * rows, a stub rights manager, and fake requests and contexts. WebRequest builds a request for a
 * controller, action, verb and form, optionally reusing an earlier session, and Attach hooks a
 * controller to it; Bind then runs the site's model binder over that request's values. The test
 * classes swap the static SecurityMgrProxy.SecurityMgr for a UserRights holding just the rights a
 * test needs, and each puts the captured manager back in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Csla.WORMapper;
using PrireZa.ImportManager.Data;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.Util;
using ValviVik.CribMaster.BOL.WxUser;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;
using ValviVik.Tests.ImportManagerData;
using Xunit;
using ImportUtilities = PrireZa.ImportManager.Data.Util.Utilities;

namespace ValviVik.Tests.WebBase
{
    /// <summary>A page over the pending rows of user table 1, as the Data Manager's pages are.</summary>
    public class PendingUser1Controller : PropertyBasePageController<PendingUser1Controller, pUser1>
    {
        /// <summary>
        /// Exposes the base class's GetObject to the tests; the rights test shows that key -1 gives
        /// a new record only with allowNew true and the add right, and null without allowNew.
        /// </summary>
        public pUser1 Load(string key, bool allowNew) { return GetObject(key, allowNew); }
    }

    /// <summary>The current user's rights: the names it holds.</summary>
    public class UserRights : ICurrentUserPermissions
    {
        /// <summary>
        /// The right names held, such as "User1:Edit"; lookups are exact and case-sensitive, since
        /// the set uses the default string comparer.
        /// </summary>
        readonly HashSet<string> rights;
        public UserRights(params string[] rights) { this.rights = new HashSet<string>(rights); }
        public bool CurrentUserHasAccessTo(string name) { return rights.Contains(name); }
        public bool CurrentUserHasAccessTo(string name, int nCrib) { return rights.Contains(name); }
        /// <summary>
        /// Every crib is open to this user, so crib checks never fail in these tests.
        /// </summary>
        public bool CurrentUserHasAccessToCrib(string CribOrCribBin) { return true; }
        public bool CurrentUserHasAccessToCrib(int Crib) { return true; }
        public EMPLOYEE CurrentEmployee { get { return null; } }
        public bool UserHasPermission(string employeeId, string permission) { return rights.Contains(permission); }
        public bool UserHasPermission(string employeeId, string permission, int nCrib) { return rights.Contains(permission); }
        public void AppendCribAccessFilterEx(ref string strFilter, string pFieldName, string[] PrivilegeList) { }
        public void AppendCribAccessFilterEx(SQLFilterBuilder strFilter, string pFieldName, string[] PrivilegeList) { }
        public bool IsInteractive { get { return true; } }
        public void VerifyTransactionPermission(TRANS pTrans) { }
    }

    /// <summary>
    /// The web base on MVC's test seams: model binding through the page controller, the page's
    /// session data, object rights, the licence filter and the formatting of names.
    /// </summary>
    [Collection("Import databases")]
    public class PageControllerTests : IDisposable
    {
        /// <summary>
        /// Captured when the test object is built, before the constructor body replaces it, so
        /// Dispose can put the original manager back.
        /// </summary>
        readonly ICurrentUserPermissions rights = SecurityMgrProxy.SecurityMgr;

        /// <summary>The Pending database holds the pending rows the pages work on, Base the rest.</summary>
        public PageControllerTests(ImportDatabases db)
        {
            // Full rights on user table 1; tests that need fewer rights replace this again.
            SecurityMgrProxy.SecurityMgr = new UserRights("User1:Add", "User1:Edit", "User1:View", "User1:Delete");
        }

        public void Dispose()
        {
            SecurityMgrProxy.SecurityMgr = rights;
            System.Web.HttpContext.Current = null;
        }

        /// <summary>
        /// Binds a pUser1 from the request's form the way MVC binds an action parameter: the empty
        /// model name makes form keys such as "Name" match properties directly, and the invariant
        /// culture fixes how numbers such as JobID are read.
        /// </summary>
        static pUser1 Bind(WebRequest web, ControllerBase controller)
        {
            var context = new ModelBindingContext
            {
                ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(null, typeof(pUser1)),
                ModelName = string.Empty,
                ValueProvider = new NameValueCollectionValueProvider(web.Values, CultureInfo.InvariantCulture)
            };
            // The binder is given the page's controller context; the new-record test shows it
            // leaves the bound record as the page's ActiveObject.
            return (pUser1)new CMModelBinder().BindModel(controller.ControllerContext, context);
        }

        [Fact]
        public void NewRecordIsMadeByThePageAndFilledFromTheForm()
        {
            // cmd=addnew asks for a new record, and CMModelUpdate=true lets the form's values be
            // copied into it.
            var web = new WebRequest("PendingUser1", "Save", "POST", new NameValueCollection
            {
                { "cmd", "addnew" }, { "CMModelUpdate", "true" }, { "User1ID", "D1" }, { "Name", "Drills" }, { "JobID", "7" }
            });
            var page = web.Attach(new PendingUser1Controller());

            pUser1 bound = Bind(web, page);

            Assert.True(bound.IsNew);
            Assert.Equal("D1", bound.User1ID);
            Assert.Equal("Drills", bound.Name);
            Assert.Same(bound, page.ActiveObject);
        }

        [Fact]
        public void StoredRecordIsLoadedByItsKeyAndChangedOnlyWhenThePageAsks()
        {
            pUser1 staged;
            Assert.True(ImportUtilities.CreatePendingRecord(new pUser1 { JobID = 8, User1ID = "D2", Name = "Stored" }, out staged));
            // ModelId carries the staged record's RecordID, which is how the stored row is found.
            var form = new NameValueCollection { { "ModelId", staged.RecordID.ToString() }, { "Name", "Posted" } };

            var web = new WebRequest("PendingUser1", "Save", "POST", form);
            pUser1 bound = Bind(web, web.Attach(new PendingUser1Controller()));
            Assert.False(bound.IsNew);
            Assert.Equal("Stored", bound.Name);

            // The same form, now with CMModelUpdate, in a fresh request: this time the posted Name
            // replaces the stored one.
            form["CMModelUpdate"] = "true";
            web = new WebRequest("PendingUser1", "Save", "POST", form);
            Assert.Equal("Posted", Bind(web, web.Attach(new PendingUser1Controller())).Name);
        }

        [Fact]
        public void PageDataIsKeptPerUserAndPageAndClearedWithThePage()
        {
            // Page data is kept per session and pageId; this first request stores an object for
            // p1.
            var alice = new WebRequest("PendingUser1", "Properties", "GET", new NameValueCollection { { "pageId", "p1" } });
            var alicePage = alice.Attach(new PendingUser1Controller());
            alicePage.ActiveObject = new pUser1 { User1ID = "A1" };

            var bob = new WebRequest("PendingUser1", "Properties", "GET", new NameValueCollection { { "pageId", "p1" } });
            // A request built without a session argument does not share the first request's
            // session, so it sees nothing for p1.
            Assert.Null(bob.Attach(new PendingUser1Controller()).ActiveObject);

            // Passing the earlier Session shares it, yet page p2 still has no data of its own.
            var aliceOtherPage = new WebRequest("PendingUser1", "Properties", "GET", new NameValueCollection { { "pageId", "p2" } }, alice.Session);
            Assert.Null(aliceOtherPage.Attach(new PendingUser1Controller()).ActiveObject);

            alice = new WebRequest("PendingUser1", "Properties", "GET", new NameValueCollection { { "pageId", "p1" } }, alice.Session);
            alicePage = alice.Attach(new PendingUser1Controller());
            Assert.Equal("A1", alicePage.ActiveObject.User1ID);

            // ClearSession drops the p1 data from the session, so the same page then reads null.
            alicePage.ClearSession("p1");
            Assert.Null(alicePage.ActiveObject);
        }

        [Fact]
        public void NewRecordIsRefusedToAUserWithoutTheAddRight()
        {
            var web = new WebRequest("PendingUser1", "Properties", "GET", null);
            var page = web.Attach(new PendingUser1Controller());

            // With only the view right, asking for a new record throws PermissionException.
            SecurityMgrProxy.SecurityMgr = new UserRights("User1:View");
            Assert.Throws<PermissionException>(() => page.Load("-1", true));

            SecurityMgrProxy.SecurityMgr = new UserRights("User1:Add");
            Assert.True(page.Load("-1", true).IsNew);
            Assert.Null(page.Load("-1", false));
        }

        [Fact]
        public void LicenceFilterGivesTheBrowserAnIdAndLeavesTheUnlicensedActionAsItIs()
        {
            var web = new WebRequest("PendingUser1", "Properties", "GET", null);
            var page = web.Attach(new PendingUser1Controller());
            var result = new ViewResult();
            // An executed-action context for GridProperties whose result is a plain ViewResult, so
            // the test can see whether the filter swaps it.
            var executed = new ActionExecutedContext(page.ControllerContext, new ReflectedActionDescriptor(typeof(PendingUser1Controller).GetMethod("GridProperties"), "GridProperties", new ReflectedControllerDescriptor(typeof(PendingUser1Controller))), false, null) { Result = result };

            new LicenseSecurity().OnActionExecuted(executed);

            // The filter must leave a LicenseID cookie whose value parses as a Guid; new Guid
            // throws otherwise and fails the test.
            Guid clientId = new Guid(web.Base.Response.Cookies["LicenseID"].Value);
            Assert.Same(result, executed.Result);
            Assert.False(PrireZa.Web.Base.Security.LicensingHelper.CheckLicensing(clientId));
        }

        /// <summary>A request of a script that accepts JSON only.</summary>
        class JsonRequest : FakeRequest
        {
            /// <summary>
            /// POST with an empty form; AcceptTypes is JSON only, so the permission filter sees a
            /// script's request.
            /// </summary>
            public JsonRequest() : base("POST", new NameValueCollection()) { }
            public override string[] AcceptTypes { get { return new[] { "application/json" }; } }
            public override RequestContext RequestContext { get; set; }
        }

        class JsonContext : FakeHttpContext
        {
            /// <summary>
            /// One request object for the context's whole lifetime, so the RequestContext set on it
            /// is still there when the filter reads Request.
            /// </summary>
            readonly JsonRequest request = new JsonRequest();
            public JsonContext(HttpSessionStateBase session) : base("POST", new NameValueCollection(), session) { }
            public override HttpRequestBase Request { get { return request; } }
        }

        [Fact]
        public void PermissionFilterStopsTheActionOfAUserWithoutTheRightWhateverTheRequestAccepts()
        {
            // No screen of the site is this action, so no user has the right to it.
            var web = new WebRequest("PendingUser1", "Purge", "POST", null);
            var user = new GenericPrincipal(new GenericIdentity("WB-U3", "Forms"), null);
            // The user is signed in by name with no roles, and is set on both the request's
            // current context and the JSON context the controller runs in.
            web.Current.User = user;
            var context = new JsonContext(new HttpSessionStateWrapper(web.Current.Session)) { User = user };
            var page = new PendingUser1Controller();
            page.ControllerContext = new ControllerContext(new RequestContext(context, web.RouteData), page);
            context.Request.RequestContext = page.ControllerContext.RequestContext;
            var authorization = new AuthorizationContext(page.ControllerContext, new ReflectedActionDescriptor(typeof(PendingUser1Controller).GetMethod("GridProperties"), "Purge", new ReflectedControllerDescriptor(typeof(PendingUser1Controller))));

            new CheckPermissionAttribute().OnAuthorization(authorization);

            // Even for a JSON-only request the filter answers with HttpUnauthorizedResult instead
            // of letting the action run.
            Assert.IsType<HttpUnauthorizedResult>(authorization.Result);
        }

        [Fact]
        public void EachUserOfASessionKeepsItsOwnIdentity()
        {
            new WebRequest("Account", "LogOn", "POST", null);

            var first = new UserManager.User(WxIdentity.GetUserIdentity("WB-U1", ""));
            var second = new UserManager.User(WxIdentity.GetUserIdentity("WB-U2", ""));

            // Built one after the other in the same context, each User keeps the ID it was made
            // with.
            Assert.Equal("WB-U1", first.ID);
            Assert.Equal("WB-U2", second.ID);
        }

        [DisplayName("Tool Crib")]
        class NamedType { }
        /// <summary>
        /// Has no DisplayName, so the friendly name comes from splitting the class name at its
        /// capitals: Tool Crib Bin.
        /// </summary>
        class ToolCribBin { }

        [Fact]
        public void NamesAndTabTextsAreFormattedForTheUser()
        {
            Assert.Equal("Tool Crib", FormattingHelper.GetFriendlyName(typeof(NamedType)));
            Assert.Equal("Tool Crib Bin", FormattingHelper.GetFriendlyName(typeof(ToolCribBin)));

            pUser1 staged;
            Assert.True(ImportUtilities.CreatePendingRecord(new pUser1 { JobID = 9, User1ID = "D3", Name = "Tab" }, out staged));
            // An unsaved record's tab reads "New " plus the friendly name; a stored one reads the
            // friendly name, " #" and its RecordID.
            Assert.Equal("New " + FormattingHelper.GetFriendlyName(typeof(pUser1)), FormattingHelper.GetPropertyPageTabText(new pUser1()));
            Assert.Equal(FormattingHelper.GetFriendlyName(typeof(pUser1)) + " #" + staged.RecordID, FormattingHelper.GetPropertyPageTabText(staged));
        }
    }

    /// <summary>Commands dispatched by name through the command registry.</summary>
    public class UICommandTests : IDisposable
    {
        readonly ICurrentUserPermissions rights = SecurityMgrProxy.SecurityMgr;

        public void Dispose()
        {
            SecurityMgrProxy.SecurityMgr = rights;
        }

        [Fact]
        public void CommandIsDispatchedByNameToItsServerAction()
        {
            // Arguments come as an anonymous object; ShowItemLocation builds its URL from
            // ItemNumber, so 1234 gives /FindItem/FindItem/1234.
            var location = (UICommand.InvokeEventArgs)UICommandManager.Invoke("ShowItemLocation", null, new { ItemNumber = "1234" }, null);
            Assert.Equal("/FindItem/FindItem/1234", location.Result);

            // With STATION after the colon, the CribBin value 1-A-01 leads to the CribBin
            // properties page at /CribBin/Properties/1-A-01.
            var page = (UICommand.InvokeEventArgs)UICommandManager.Invoke("PropertyPageByKey:STATION", null, new { CribBin = "1-A-01" }, null);
            Assert.Equal("/CribBin/Properties/1-A-01", page.Result);

            Assert.Null(UICommandManager.Invoke("NoSuchCommand", null, null, null));
            Assert.Null(UICommandManager.Invoke("Search", null, null, null));
        }

        [Fact]
        public void CommandIsEnabledByItsRightsAndItsOwnRule()
        {
            // ShowItemLocation is enabled only while the user holds Misc:Locate Item.
            SecurityMgrProxy.SecurityMgr = new UserRights("Misc:Locate Item");
            Assert.True(UICommandManager.IsEnabled("ShowItemLocation", null));
            SecurityMgrProxy.SecurityMgr = new UserRights();
            Assert.False(UICommandManager.IsEnabled("ShowItemLocation", null));

            // "EnabledAdd" is for an existing record only.
            Assert.False(UICommandManager.IsEnabled("EnabledAdd", null, new object()));
            Assert.False(UICommandManager.IsEnabled("NoSuchCommand", null));
        }
    }
}
