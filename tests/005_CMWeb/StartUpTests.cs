/*
 * Runs the web application's start in this process with chosen appSettings values and checks what
 * it configures: the dashboard storage folder and the tables the dashboard designer offers, and,
 * when the database cannot be reached, the start-up error the login form then shows. Start records
 * a setting's earlier value before changing it, empties the routes and global filters, and calls
 * the non-public Application_Start on a new MvcApplication. Dispose puts back the recorded
 * settings, empties routes and filters, restores the default model binder and clears
 * HttpContext.Current, so tests of the collection don't inherit another test's start.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using System.Web.Routing;
using Csla.WORMapper;
using CMWeb;
using CMWeb.Controllers;
using CMWeb.Util;
using DevExpress.DashboardWeb;
using DevExpress.DataAccess.Sql;
using ValviVik.Tests.ImportManagerData;
using ValviVik.Tests.WebBase;
using Xunit;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The application start (Global.asax.cs) in this process, as the web host calls it on the
    /// first request, with the settings of Web.config set for the test.
    /// </summary>
    [Collection("Import databases")]
    public class StartUpTests : IDisposable
    {
        /// <summary>
        /// Taken when the test object is built, before any Start, so Dispose can put back this
        /// binder whatever a start leaves in its place.
        /// </summary>
        readonly IModelBinder binder = ModelBinders.Binders.DefaultBinder;
        /// <summary>
        /// Setting name to its value before this test first changed it; Dispose writes these back.
        /// </summary>
        readonly Dictionary<string, string> previous = new Dictionary<string, string>();

        public StartUpTests(ImportDatabases dbs)
        {
        }

        public void Dispose()
        {
            foreach (var setting in previous)
                ConfigurationManager.AppSettings.Set(setting.Key, setting.Value);
            RouteTable.Routes.Clear();
            GlobalFilters.Filters.Clear();
            ModelBinders.Binders.DefaultBinder = binder;
            System.Web.HttpContext.Current = null;
        }

        /// <summary>
        /// Runs Application_Start with the settings ("name", value, ...), which stay set until
        /// the test ends; its start-up error.
        /// </summary>
        string Start(WebRequest web, params string[] settings)
        {
            for (int i = 0; i < settings.Length; i += 2)
            {
                // Only the first change of a name is recorded: the dashboard test calls Start
                // twice with DashboardsPath, and recording again would keep "~/App_Data/Boards" as
                // the value to restore.
                if (!previous.ContainsKey(settings[i]))
                    previous[settings[i]] = ConfigurationManager.AppSettings[settings[i]];
                ConfigurationManager.AppSettings.Set(settings[i], settings[i + 1]);
            }
            // Emptied before each start, so a second Start in one test registers into empty
            // collections instead of beside the first start's routes and filters.
            RouteTable.Routes.Clear();
            GlobalFilters.Filters.Clear();
            // Application_Start is an instance method that isn't public, hence reflection and a
            // fresh MvcApplication on each call.
            typeof(MvcApplication).GetMethod("Application_Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new MvcApplication(), null);
            // The start leaves its error in the items of the request's current context; null here
            // means the start reported none.
            return web.Current.Items["AppStartError"] as string;
        }

        static string[] DesignerTables()
        {
            // The designer's tables for the "Base" connection, upper-cased and sorted so the
            // assertions depend neither on the schema provider's case nor its order.
            var connection = new SqlDataConnection("Base", new DashboardConnectionStringsProvider().GetDataConnectionParameters("Base"));
            return DashboardConfigurator.Default.DBSchemaProvider.GetTables(connection).Select(t => t.Name.ToUpperInvariant()).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void DashboardsComeFromTheSettingsFolderAndTheDesignerOffersTheListedTables()
        {
            var web = new WebRequest("Account", "Login", "GET", null);
            // The table list is split on commas, trimmed, and blank entries dropped: " CRIB,
            // ,INVENTRY " leaves exactly CRIB and INVENTRY.
            Assert.Null(Start(web, "DashboardsPath", "~/App_Data/Boards", "DashboardDefaultTables", " CRIB, ,INVENTRY "));
            Assert.Equal("~/App_Data/Boards", ((DashboardFileStorage)DashboardConfigurator.Default.DashboardStorage).WorkingDirectory);
            Assert.Equal(new[] { "CRIB", "INVENTRY" }, DesignerTables());

            // Empty settings: the site's dashboards folder, every table of the database.
            Assert.Null(Start(web, "DashboardsPath", "", "DashboardDefaultTables", ""));
            Assert.Equal("~/Content/XYDashboards", ((DashboardFileStorage)DashboardConfigurator.Default.DashboardStorage).WorkingDirectory);
            Assert.Contains("EMPLOYEE", DesignerTables());
            // A count above 100 shows no table list was applied.
            Assert.True(DesignerTables().Length > 100);
        }

        [Fact]
        public void StartWithTheDatabaseUnreachableKeepsRunningAndShowsItsErrorAboveTheLoginForm()
        {
            Cfg.MissingDatabaseKeyEventHandler unreachable = (sender, args) =>
            {
                // Only the "Base" key is answered, with a server on port 1 of the loopback
                // address, so the start's connection attempt fails with "Unable to connect".
                if (args.DatabaseKey == "Base")
                    args.Connectionstring = "Data Source=127.0.0.1,1;Initial Catalog=cm_data_tests;User ID=cribmaster;Password=cribmaster";
            };
            Cfg.MissingDatabaseKey += unreachable;
            try
            {
                var web = new WebRequest("Account", "Login", "GET", null);
                string error = Start(web);
                Assert.Contains("Unable to connect", error);

                // The host's request has one set of items (the test's controller context another).
                web.Base.Items["AppStartError"] = web.Current.Items["AppStartError"];
                // The controller gets the test's own context, which is why the error was copied
                // into its items first; Login then passes it on in its view data.
                var login = web.Attach(new AccountController());
                var form = Assert.IsType<ViewResult>(login.Login((string)null));
                Assert.Equal(error, form.ViewData["AppStartError"]);
            }
            finally
            {
                // Removed in finally so later tests don't resolve "Base" to the unreachable
                // server, even when an assertion above fails.
                Cfg.MissingDatabaseKey -= unreachable;
                Cfg.Reset();
            }
        }
    }
}
