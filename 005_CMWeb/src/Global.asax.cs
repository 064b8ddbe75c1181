/*
 * Wires up the web application's lifetime and per-request behaviour. Application_Start registers
 * areas, Web API and MVC routes, filters, bundles, dashboard storage, schema and connection
 * providers, the model binder, the view engine and themes, and it runs database initialization.
 * Session_Start signs out any leftover login and resets database and menu state for the new
 * session. On each request the theme is set before the handler runs, and the thread culture is
 * taken from session. Startup and session failures put a message into the request items under
 * "AppStartError", while request errors are stored in session and the browser is redirected to an
 * error page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Routing;
using System.Globalization;
using System.Threading;
using System.Web.Mvc;
using System.Web.Security;
using PrireZa.Web.Base;
using PrireZa.Web.Base.Resources;
using ValviVik.CribMaster.Localization;
using PrireZa.Web.Base.UI;
using System.Web.Optimization;
using System.Web.Http;
using System.Configuration;
using DevExpress.DashboardWeb;
using DevExpress.DashboardCommon;
using DevExpress.DataAccess.Sql;
using CMWeb.Util;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Util;
using CMWeb.App_Start;
using DevExpress.DataAccess.Web;
using CalleNex;
using DevExpress.Web.Mvc;



namespace CMWeb
{
    public class MvcApplication : System.Web.HttpApplication
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }

        public static void RegisterRoutes(RouteCollection routes)
        {
            // Requests for .axd and .ashx handlers skip MVC routing and go straight to their
            // handlers.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            routes.IgnoreRoute("{resource}.ashx/{*pathInfo}");
            routes.Ignore("favicon.ico");

            // Registered before Default, so URLs beginning with Go/ match here first; the
            // catch-all {*id} lets the id contain slashes.
            routes.MapRoute(
                "Go",
                "Go/{controller}/{action}/{*id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional },
                new[] { "CMWeb.Controllers" }
                );

            // Any other path falls back to Account/Login, and the DevExpress dashboard namespace
            // lets its controllers be resolved through this route.
            routes.MapRoute(
                "Default",  // Route name
                "{controller}/{action}/{*id}", // URL with parameters
                new { controller = "Account", action = "Login", id = UrlParameter.Optional },  // Parameter defaults
                new[] { "CMWeb.Controllers", "DevExpress.DashboardWeb.Mvc" }
                );
        }

        /// <summary>
        /// Enables CORS and maps api/{controller}/{id} with an optional id.
        /// </summary>
        public static void RegisterApiRoutes(HttpConfiguration config)
        {
            config.EnableCors();
            config.Routes.MapHttpRoute(
                "DefaultApi",
                "api/{controller}/{id}",
                new { id = RouteParameter.Optional }
                );
        }

        protected void Application_Start()
        {
            try
            {
                AreaRegistration.RegisterAllAreas();
                // Under ASP.NET hosting Web API routes share RouteTable.Routes, so adding them
                // before RegisterRoutes lets api/ URLs match before the Default pattern.
                RegisterApiRoutes(GlobalConfiguration.Configuration);
                RegisterGlobalFilters(GlobalFilters.Filters);
                BundleConfig.RegisterBundles(BundleTable.Bundles);

                RegisterRoutes(RouteTable.Routes);

                #region BI settings

                // Oracle databases get their own dashboard folder.
                string dashboardPath = DatabaseHelper.GetProvider().IsOracleProvider ? "~/Content/XYDashboards/Oracle" : "~/Content/XYDashboards";

                // A non-empty DashboardsPath app setting overrides both built-in folders.
                dashboardPath = string.IsNullOrEmpty(ConfigurationManager.AppSettings["DashboardsPath"]) ? dashboardPath : ConfigurationManager.AppSettings["DashboardsPath"];
                var storage = new CustomDashboardStorage(dashboardPath);

                // Created in every case, but installed only when the default-table setting below
                // yields at least one name.
                var schemaProvider = new CustomDBSchemaProvider();
                DashboardConfigurator.Default.SetDashboardStorage(storage);

                // injecting custom DB schema need only when default table value in config are not empty
                string defaultTablesStr = DatabaseHelper.GetProvider().IsOracleProvider
                    ? ConfigurationManager.AppSettings["DashboardDefaultTablesOracle"]
                    : ConfigurationManager.AppSettings["DashboardDefaultTables"];

                // Splits on commas, trims, and drops blanks, so " Orders, ,Items " gives
                // ["Orders","Items"], while a missing setting gives an empty array.
                string[] defaultTables = (defaultTablesStr ?? string.Empty).Split(',').Select(sValue => sValue.Trim()).Where(sValue => sValue.Length > 0).ToArray();
                if (defaultTables.Count() > 0)
                    DashboardConfigurator.Default.SetDBSchemaProvider(schemaProvider);

                DashboardConfigurator.Default.SetConnectionStringsProvider(new DashboardConnectionStringsProvider());
                // Each dashboard request that asks for a palette receives the fixed colour list
                // from Default_CustomPalette.
                DevExpress.DashboardWeb.DashboardConfigurator.Default.CustomPalette += Default_CustomPalette;

                #endregion

                
                // Every MVC action parameter is bound through CMModelBinder.
                ModelBinders.Binders.DefaultBinder = new CMModelBinder();

                // Must run after route registration; it removes every built-in view engine,
                // leaving only the case-insensitive one.
                RegisterCustomViewLocations();

                MultiLanguageHelper.ResourceManager = WebKeywords.ResourceManager;

                ThemesProviderEx.Register();
                System.Web.Helpers.AntiForgeryConfig.SuppressIdentityHeuristicChecks = true;
                GlobalSettings.ForceDatabaseInitialization();

                ContextHelper.CustomFieldManager.ReloadCustomFields("Base");

            }
            catch (Exception ex)
            {
                // No exception leaves Application_Start, so the application keeps running and the
                // message is passed on to the request through HttpContext items.
                string s = ex.Message;

                // A failure raised from the schema upgrade proxy is replaced by readable text; the
                // <br> shows that the text is meant to be rendered as HTML.
                if (s.Contains("ValviVik.CribMaster.Data.Schema.SchemaChangeProxy.Update"))
                    s = "Database Upgrade Required <br>Typically this must be done with the client software. Please contact your administrator.";

                HttpContext.Current.Items.Add("AppStartError", s);
                WxException.LogException(ex);
            }
        }

        /// <summary>
        /// Runs once for each new session, before any of its requests reach a handler.
        /// </summary>
        protected void Session_Start(object sender, EventArgs e)
        {
            try
            {
                // sign out... prevent security vulnerability in case for some weird reason, the .ASPXAUTH token was not destroyed
                if (User.Identity.IsAuthenticated)
                    FormsAuthentication.SignOut();

                GlobalSettings.ForceDatabaseInitialization(false);
                PrireZa.ImportManager.Data.Util.GlobalSettings.ForceDatabaseInitialization(false);

                MenuManager.Global.Reset();

                // The session starts with transaction licensing turned off.
                ContextHelper.DisableTransactionLicensing();

                ContextHelper.ApplicationRoleType roleType = WxSystem.ApplicationRole;

                // filter manager
                FilterProvider.RegisterChildFilterEventHandler(SiteFilterManager.ChildFilterEventHandler);
            }
            catch (Exception ex)
            {
                string s = ex.Message;

                // Same message substitution and reporting as in Application_Start.
                if (s.Contains("ValviVik.CribMaster.Data.Schema.SchemaChangeProxy.Update"))
                    s = "Database Upgrade Required <br>Typically this must be done with the client software. Please contact your administrator.";

                HttpContext.Current.Items.Add("AppStartError", s);
                WxException.LogException(ex);
            }
        }

        private static void RegisterCustomViewLocations()
        {
            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(new CaseInsensitiveViewEngine());
        }

        /// <summary>
        /// The theme is set on every request before the handler executes, so DevExpress controls
        /// render with the current system theme.
        /// </summary>
        protected void Application_PreRequestHandlerExecute(object sender, EventArgs e)
        {
            // DevExpress theme
            DevExpressHelper.Theme = WxSystem.CurrentTheme;
        }

        protected void Application_AcquireRequestState(object sender, EventArgs e)
        {
            // Requests without session state leave the thread culture unchanged.
            if (HttpContext.Current.Session != null)
            {
                CultureInfo ci = Session["Culture"] as CultureInfo;
                // With no culture stored in session, "en" is used.
                if (ci == null) ci = new CultureInfo("en");

                Thread.CurrentThread.CurrentUICulture = ci;
                // CreateSpecificCulture turns a neutral culture such as "en" into a specific one
                // such as en-US for number and date formatting, while the UI culture keeps the
                // neutral value.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(ci.Name);

            }
        }

        /// <summary>
        /// Non-HTTP exceptions count as 500; codes other than 404 (a forbidden or bad request, say)
        /// go to the error page too, as the path asked for would only fail again.
        /// </summary>
        protected void Application_Error(object sender, EventArgs e)
        {
            var rawException = Server.GetLastError();
            var code = (rawException is HttpException) ? (rawException as HttpException).GetHttpCode() : 500;

            // Attept to stop the current error with a blank page.
            try
            {
                // Discards any output already written, so only the redirect reaches the browser;
                // failures here are ignored so the redirect is still attempted.
                Response.Clear();
                Server.ClearError();
            }
            catch (Exception) { }

            var targetPath = string.Empty;
            // Only 404 gets the not-found page; every other code, 500 included, ends on
            // Home/Error.
            if (code == 404)
            {
                targetPath = "~/Home/PageNotFound";
            }
            else if (code == 500)
            {
                targetPath = "~/Home/Error";
            }
            else
            {
                targetPath = "~/Home/Error";
            }

            // Before the session is acquired (a path refused by request validation) there is no
            // session to leave the error in.
            if (rawException != null && Context.Session != null)
            {
                // The innermost exception carries the message that is tested and shown, while the
                // stack trace below is taken from the outer exception.
                Exception ex = ExceptionHelper.GetInnermostException(rawException);

                if (ex.Message.Contains("ValviVik.CribMaster.Data.Schema.SchemaChangeProxy.Update"))
                {
                    Session["ErrorTitle"] = "Database Upgrade Required!";
                    Session["ExceptionMessage"] = "Typically this must be done with the client software. Please contact your administrator.";
                }
                else
                {
                    Session["ErrorTitle"] = ex.GetBaseException().Message;
                    Session["ExceptionMessage"] = ex.Message;
                }

                Session["StackTrace"] = rawException.StackTrace;
            }

            // The true argument ends the current response right after the redirect header is sent.
            Response.Redirect(targetPath, true);
        }

        private void Default_CustomPalette(object sender, CustomPaletteWebEventArgs e)
        {
            // Ten colours, used in this fixed order for dashboard series.
            e.Palette = new DashboardPalette(new List<System.Drawing.Color>() {
                System.Drawing.Color.FromArgb(147, 24, 25),
                System.Drawing.Color.FromArgb(247, 148, 30),
                System.Drawing.Color.FromArgb(253, 183, 20),
                System.Drawing.Color.FromArgb(88, 119, 122),
                System.Drawing.Color.FromArgb(55, 159, 187),
                System.Drawing.Color.FromArgb(115, 156, 58),
                System.Drawing.Color.Black,
                System.Drawing.Color.FromArgb(71, 70, 63),
                System.Drawing.Color.FromArgb(125, 123, 111),
                System.Drawing.Color.FromArgb(174, 172, 157) });
        }

    }
}
