/*
 * Hosts a web dashboard designer and viewer as a web-forms control. It renders the client markup,
 * scripts and styles, and answers the client's requests. The constructor gives each control its
 * own DashboardConfigurator, backed by an event-driven dashboard storage and an in-memory data
 * source storage. OnLoad applies URL overrides and then calls InitializeControlMode. That method
 * picks the dashboard source, forwards the configurator's events to this control's events, and
 * creates the ActionExecutor that later serves callbacks and export postbacks. The client object
 * receives this control as "initOptions", serialized through IJSONCustomObject from the
 * JSonPropertyInfo list. When UseDashboardConfigurator is true, the per-control setup is skipped
 * and callbacks and postbacks throw. In that mode, requests go through the shared RequestManager
 * that the static constructor builds over DashboardConfigurator.Default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Resources;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using DevExpress.DataAccess;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native.Web;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Web;
using DevExpress.DashboardCommon;
using DevExpress.DashboardCommon.Native;
using DevExpress.DashboardCommon.Native.DashboardRestfulService;
using DevExpress.DashboardWeb.Native;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.Web;
using DevExpress.Web.Internal;
using System.Xml.Linq;
using DevExpress.Web.Resources;
using System.Text;
using System.Web;
using System.Collections.Specialized;
using System.Threading;
using System.Web.Compilation;
using System.Web.SessionState;
namespace DevExpress.DashboardWeb {
    [ToolboxTabName("DX.16.2: Data & Analytics"), DXWebToolboxItem(true), System.Drawing.ToolboxBitmap(typeof(ResFinder), "Bitmaps256.ASPxDashboardDesigner.bmp"),
    Designer("DevExpress.DashboardWeb.Design.ASPxDashboardControlDesigner, DevExpress.Dashboard.v16.2.Web.Design, Version=16.2.6.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a"),
    DXDocumentationProvider("Getting Started", "#Dashboard/CustomDocument115782"),
    LicenseProvider(typeof(DXDashboardLicenseProvider)), Description("A Web Dashboard control, which allows you to create new dashboards from scratch and display them to end-users.")]
    public class ASPxDashboard : ASPxWebClientUIControl, IJSONCustomObject, IDataSessionConsumer, IEventStorageProvider {
        /// <summary>
        /// Prefix for the embedded client resources; the next four constants append a folder to it,
        /// so ClientResourcesImagesPath is "DevExpress.DashboardWeb.src.img.".
        /// </summary>
        internal const string ClientResourcesPath = "DevExpress.DashboardWeb.src.";
        internal const string ClientResourcesImagesPath = ClientResourcesPath + "img.";
        internal const string ClientResourcesStylesPath = ClientResourcesPath + "css.";
        internal const string ClientResourcesJsPath = ClientResourcesPath + "js.";
        internal const string ClientResourcesHtmlPath = ClientResourcesPath + "html.";

        internal const string DefaultHandlerUri = "DXDD.axd";

        /// <summary>
        /// RegisterIncludeScripts registers this script last, after every library and designer
        /// script it registers.
        /// </summary>
        internal const string DashboarDesignerScriptResourceName = "DevExpress.DashboardWeb.Scripts.DashboardDesigner.js";

        internal const string DashboardDesignerScriptsName = "DevExpress.DashboardWeb.Scripts.dx-dashboard-designer.min.js";
        internal const string DashboardDesignerLightCssName = "DevExpress.DashboardWeb.Css.dx-dashboard-designer.light.min.css";
        internal const string DashboardDesignerDarkCssName = "DevExpress.DashboardWeb.Css.dx-dashboard-designer.dark.min.css";
        /// <summary>
        /// Formatted with UsefulColorScheme in RegisterDefaultRenderCssFile; a scheme of "dark"
        /// gives "DevExpress.DashboardWeb.Css.dx-dashboard-designer.dark.min.css".
        /// </summary>
        internal const string DashboardDesignerThemeCssResourcePattern = "DevExpress.DashboardWeb.Css.dx-dashboard-designer.{0}.min.css";
        /// <summary>
        /// CreateControlHierarchy writes this template markup and the SVG image sheet below into
        /// the page as literal text.
        /// </summary>
        internal const string DashboardDesignerHtmlName = "DevExpress.DashboardWeb.Html.dx-dashboard-designer.html";
        internal const string DashboardDesignerImagesName = "DevExpress.DashboardWeb.Images.dx-dashboard-designer.svg";

        /// <summary>
        /// Keys into the control's property storage, read and written through the Get/Set*Property
        /// helpers. The DashboardId and DashboardState keys also serve as the query-string
        /// parameter names that OnLoad reads, so renaming them changes the URL format.
        /// </summary>
        const string PropertyDashboardId = "DashboardId";
        /// <summary>
        /// The WorkingMode enum is stored under this key even though the key's text differs from
        /// the property name.
        /// </summary>
        const string PropertyWorkingMode = "IsDesignMode";
        const string PropertyDashboardState = "DashboardState";
        const string PropertyIncludeDashboardIdToUrl = "IncludeDashboardIdToUrl";
        const string PropertyIncludeDashboardStateToUrl = "IncludeDashboardStateToUrl";
        const string PropertyAllowCreateNewDashboard = "AllowCreateNewDashboard";
        const string PropertyAllowOpenDashboard = "AllowOpenDashboard";
        const string PropertyEnableCustomSql = "EnableCustomSql";
        const string PropertyShowConfirmationOnBrowserClosing = "ShowConfirmDialogOnClose";
        const string PropertyLoadDefaultDashboard = "LoadDefaultDashboard";

        /// <summary>
        /// Protected so that derived controls can refer to the same storage key as the virtual
        /// UseDashboardConfigurator property.
        /// </summary>
        protected const string PropertyUseDashboardConfigurator = "UseDashboardConfigurator";
        const bool DefaultUseDashboardConfigurator = false;

        /// <summary>
        /// These constants also serve as arguments to the DefaultValue attributes on the properties
        /// below, so changing one also changes what the designer treats as the default.
        /// </summary>
        internal const WorkingMode DefaultWorkingMode = WorkingMode.Designer;
        internal const bool DefaultIncludeDashboardIdToUrl = false;
        internal const bool DefaultIncludeDashboardStateToUrl = false;
        internal const bool DefaultAllowCreateNewDashboard = true;
        internal const bool DefaultAllowOpenDashboard = true;
        internal const bool DefaultEnableCustomSql = false;
        internal const bool DefaultShowConfirmationOnBrowserClosing = true;
        internal const string DefaultDashboardId = "";
        internal const string DefaultDashboardXmlPath = "";
        internal const string DefaultDashboardStorageFolder = "";
        internal const bool DefaultLoadDefaultDashboard = true;

        /// <summary>
        /// Identity keys for the control's Events list; each event stores and looks up its handlers
        /// under its own static object, so the keys are shared by all instances but never collide.
        /// </summary>
        static readonly object dashboardLoading = new object();
        static readonly object dashboardSaving = new object();
        static readonly object requestDashboardIDs = new object();
        static readonly object dashboardAdding = new object();
        static readonly object validateDashboardCustomSqlQuery = new object();
        static readonly object dataLoading = new object();
        static readonly object connectionError = new object();
        static readonly object configureDataConnection = new object();
        static readonly object customExport = new object();
        static readonly object customizeExportDocument = new object();
        static readonly object customPalette = new object();
        static readonly object customParameters = new object();
        static readonly object customAssemblyLoading = new object();
        static readonly object configureDataReloadingTimeout = new object();
        static readonly object configureItemDataCalculation = new object();
        static readonly object customFilterExpression = new object();

        /// <summary>
        /// Applied by the constructor; a dashboard fills its container's width and starts 850
        /// pixels tall.
        /// </summary>
        internal static readonly Unit DefaultWidth = Unit.Percentage(100);
        internal static readonly Unit DefaultHeight = Unit.Pixel(850);

        /// <summary>
        /// Built lazily on first access by JSonPropertyInfo and kept for the control's lifetime.
        /// </summary>
        List<JSONPropertyInfo> jsonPropertyInfo;
        /// <summary>
        /// Exposed through ExportOptions and serialized to the client under "exportOptions".
        /// </summary>
        DashboardExportOptions exportOptions = new DashboardExportOptions();
        /// <summary>
        /// Per-control configurator, created in the constructor; it is used only when
        /// UseDashboardConfigurator is false and the control is not rendered through MVC.
        /// </summary>
        readonly DashboardConfigurator dashboardConfigurator;
        /// <summary>
        /// These two paths and dashboardDocument are the three dashboard sources that
        /// InitializeControlMode checks in order.
        /// </summary>
        string dashboardXmlPath;
        string dashboardStorageFolder;
        XDocument dashboardDocument;
        /// <summary>
        /// Stays null until InitializeControlMode runs in per-control mode; RaisePostBackEvent and
        /// RaiseCallbackEvent dereference it.
        /// </summary>
        ActionExecutor actionExecutor;
        /// <summary>
        /// InitializeControlMode asks this container for an IObjectDataSourceCustomFillService and
        /// hands the result to the configurator.
        /// </summary>
        ServiceContainer serviceContainer = new ServiceContainer();
        /// <summary>
        /// Holds the result of the last RaiseCallbackEvent until the page asks for it through
        /// GetCallbackResult.
        /// </summary>
        string response;

        /// <summary>
        /// Empty on purpose: because the class declares a static constructor, calling any static
        /// member such as this one forces that constructor to run.
        /// </summary>
        public static void StaticInitialize() {
        }
        /// <summary>
        /// Runs once per application domain. It builds one RequestManager over the shared
        /// DashboardConfigurator.Default for configurator-mode requests, and registers a font
        /// subscriber whose lambda reads UseDevExtremeFontHandler at call time rather than now.
        /// </summary>
        static ASPxDashboard() {
            ASPxWebClientUIControl.StaticInitialize();
            var requestManager = new RequestManager(new ActionExecutor(DashboardConfigurator.Default));
            ASPxHttpHandlerModule.Subscribe(new DevExtremeFontProviderSubscriber(() => UseDevExtremeFontHandler), true);
            // The session-state behavior chosen in DashboardBootstrapper decides the route: with
            // session state disabled, the request manager is registered as a module subscriber,
            // otherwise as a handler subscriber.
            if(DashboardBootstrapper.SessionState == SessionStateBehavior.Disabled) {
                ASPxHttpHandlerModule.Subscribe(new DashboardControlModuleSubscriber(requestManager));
            } else {
                ASPxHttpHandlerModule.Subscribe(new DashboardControlHandlerSubscriber(requestManager));
            }
            // Runs once here together with the handler registration, not once per control.
            ExtractCacheOptionsInitializer.InitializePersistenceCache();
        }

        /// <summary>
        /// Renders the control's root element as a div.
        /// </summary>
        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        /// <summary>
        /// Each endpoint URL comes from the virtual GetUrl with a fixed action name and goes to the
        /// client in the JSON options; a subclass can override GetUrl to route all five elsewhere.
        /// </summary>
        string DashboardEndpoint {
            get { return GetUrl("GetDashboardsAction"); }
        }
        string DataSourceEndpoint {
            get { return GetUrl("GetDataSourcesAction"); }
        }
        string GetDBSchemaUrl {
            get { return GetUrl("GetDBSchemaAction"); }
        }
        string GetSelectStatementUrl {
            get { return GetUrl("GetSelectStatementAction"); }
        }
        string GetDataPreviewUrl {
            get { return GetUrl("GetDataPreviewAction"); }
        }

        /// <summary>
        /// The casts hold because the constructor installs an EventDashboardStorage; the value put
        /// here is the user-selected storage that InitializeControlMode and
        /// ValidateDashboardStorage check.
        /// </summary>
        IDashboardStorage CustomDashboardStorage {
            get { return ((EventDashboardStorage)dashboardConfigurator.DashboardStorage).CustomDashboardStorage; }
            set { ((EventDashboardStorage)dashboardConfigurator.DashboardStorage).CustomDashboardStorage = value; }
        }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IServiceContainer ServiceContainer { get { return serviceContainer; } }
        /// <summary>
        /// Returns the per-control configurator only in WebForms per-control mode. Otherwise it
        /// returns the shared DashboardConfigurator.Default, so the connection list sent to the
        /// client comes from whichever service will actually answer the requests.
        /// </summary>
        protected virtual IDashboardServiceProvider ActualDashboardService {
            get { return !UseDashboardConfigurator && !IsMvcRender() ? (IDashboardServiceProvider)dashboardConfigurator : DashboardConfigurator.Default; }
        }
        protected ActionExecutor ActionExecutor { get { return actionExecutor; } }

        /// <summary>
        /// The getters are lambdas, so most values are read when the control is serialized, not
        /// when the list is built. The list order fixes the indexes used by the IJSONCustomObject
        /// members.
        /// </summary>
        List<JSONPropertyInfo> JSonPropertyInfo {
            get {
                if(jsonPropertyInfo == null) {
                    jsonPropertyInfo = new List<JSONPropertyInfo>();
                    jsonPropertyInfo.Add(new JSONPropertyInfo("dashboardEndpoint", () => DashboardEndpoint));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("dataSourcesEndpoint", () => DataSourceEndpoint));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("getDBSchemaUrl", () => GetDBSchemaUrl));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("getSelectStatementUrl", () => GetSelectStatementUrl));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("getDataPreviewUrl", () => GetDataPreviewUrl));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("dashboardId", () => DashboardId));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("dashboardState", () => DashboardState));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("workingMode", () => WorkingMode));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("includeDashboardIdToUrl", () => IncludeDashboardIdToUrl));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("includeDashboardStateToUrl", () => IncludeDashboardStateToUrl));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("allowCreateNewDashboard", () => AllowCreateNewDashboard));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("allowOpenDashboard", () => AllowOpenDashboard));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("loadDefaultDashboard", () => LoadDefaultDashboard));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("enableCustomSql", () => EnableCustomSql));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("encodeHtml", () => EncodeHtml));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("allowExportDashboard", () => AllowExportDashboard));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("allowExportDashboardItems", () => AllowExportDashboardItems));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("exportOptions", () => ExportOptions));
                    jsonPropertyInfo.Add(new JSONPropertyInfo("showConfirmDialogOnClose", () => ShowConfirmationOnBrowserClosing));
                    // A missing provider yields an empty array. Otherwise each description becomes
                    // an object whose Kind is "Olap" or "Sql", judged from that connection's
                    // parameters. For example, the pair ("Sales", "Sales DB") for a non-OLAP
                    // connection gives { ConnectionName = "Sales", DisplayName = "Sales DB", Kind
                    // = "Sql" }.
                    jsonPropertyInfo.Add(new JSONPropertyInfo("connectionStrings", () => 
                    {
                        var connectionStringProvider = ActualDashboardService.ConnectionStringsProvider;
                        return connectionStringProvider != null ? 
                            (object)connectionStringProvider.GetConnectionDescriptions().Select(info => new { 
                                ConnectionName = info.Key, 
                                DisplayName = info.Value, 
                                Kind = DataSourceHelper.IsOlapConnection(connectionStringProvider.GetDataConnectionParameters(info.Key)) ? "Olap" : "Sql"  
                            }) : new object[0]; 
                    }));
                    // Looks up the localization table by the current thread culture's two-letter
                    // code, so a thread running as "de-DE" reads the entry keyed "de".
                    jsonPropertyInfo.Add(new JSONPropertyInfo("localization", () => LocalizationInitializer.GetLocalization()[Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName]));
                    // Unlike the other entries, this one is decided when the list is first built;
                    // changing UseDashboardConfigurator afterwards does not add or remove it for
                    // this instance.
                    if(!UseDashboardConfigurator && !IsMvcRender())
                        jsonPropertyInfo.Add(new JSONPropertyInfo("isCallbackMode", () => true));
                }
                return jsonPropertyInfo;
            }
        }

        /// <summary>
        /// Sets the defaults and builds the per-control configurator. The control passes itself, an
        /// IEventStorageProvider, to EventDashboardStorage, whose storage then reaches this
        /// control's dashboard events through the RaiseDashboard... members below.
        /// </summary>
        public ASPxDashboard() {
            Width = DefaultWidth;
            Height = DefaultHeight;
            DashboardId = DefaultDashboardId;
            DashboardXmlPath = DefaultDashboardXmlPath;
            DashboardStorageFolder = DefaultDashboardStorageFolder;
            LoadDefaultDashboard = DefaultLoadDefaultDashboard;
            dashboardConfigurator = new DashboardConfigurator(this);
            dashboardConfigurator.SetDashboardStorage(new EventDashboardStorage(this));
            dashboardConfigurator.SetDataSourceStorage(new DataSourceInMemoryStorage());
        }
        /// <summary>
        /// Resolves the configured path first and then reads the file text; it is virtual so that
        /// derived controls can load the XML some other way.
        /// </summary>
        protected virtual string LoadDashboardFromFile(string filePath) {
            return FileHelper.LoadFromFile(FileHelper.GetResolvedXmlPath(filePath));
        }
        /// <summary>
        /// Query-string values override the properties only when the matching Include... flag is
        /// true and the value is non-empty. For example, "?DashboardId=sales" sets DashboardId to
        /// "sales", while "?DashboardId=" leaves it unchanged.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            if (IncludeDashboardIdToUrl) {
                string dashboardId = Request.QueryString[PropertyDashboardId];
                if (!string.IsNullOrEmpty(dashboardId))
                    DashboardId = dashboardId;
            }
            if (IncludeDashboardStateToUrl) {
                string dashboardState = Request.QueryString[PropertyDashboardState];
                if (!string.IsNullOrEmpty(dashboardState))
                    DashboardState = dashboardState;
            }
                // Runs after the URL overrides, so a single-dashboard source set up here replaces
                // any DashboardId taken from the query string with its fixed id.
                InitializeControlMode();

        }
        /// <summary>
        /// Does nothing in configurator mode. Otherwise the opened document, the XML file and the
        /// storage folder are applied in that order, and each first calls ValidateDashboardStorage.
        /// Once one source has set CustomDashboardStorage, a second one throws. For example,
        /// calling OpenDashboard and also setting DashboardXmlPath fails at the XML path, as does
        /// combining SetDashboardStorage with any of the three.
        /// </summary>
        internal void InitializeControlMode() {
            if(!UseDashboardConfigurator) {
                if(dashboardDocument != null) {
                    ValidateDashboardStorage();
                    InitializeSingleDashboardStorage(dashboardDocument);
                }
                if(!string.IsNullOrEmpty(dashboardXmlPath)) {
                    ValidateDashboardStorage();
                    // The file is read and parsed on every call, so a missing file or malformed
                    // XML surfaces here during page load.
                    InitializeSingleDashboardStorage(XDocument.Parse(LoadDashboardFromFile(dashboardXmlPath)));
                }
                if(!string.IsNullOrEmpty(dashboardStorageFolder)) {
                    ValidateDashboardStorage();
                    SetDashboardStorage(new DashboardFileStorage(dashboardStorageFolder));
                }

                // The service may be absent from the container; whatever GetService returns, null
                // included, is passed on as is.
                dashboardConfigurator.SetObjectDataSourceCustomFillService(
                            (IObjectDataSourceCustomFillService)ServiceContainer.GetService(typeof(IObjectDataSourceCustomFillService)));

                // Forwards the configurator's events to the On... methods below, which raise this
                // control's own events with the control as sender; Dispose removes these same
                // subscriptions.
                dashboardConfigurator.ConfigureDataConnection += OnConfigureDataConnection;
                dashboardConfigurator.ConnectionError += OnConnectionError;
                dashboardConfigurator.DataLoading += OnDataLoading;
                dashboardConfigurator.ValidateCustomSqlQuery += OnValidateCustomSqlQuery;
                dashboardConfigurator.CustomParameters += OnCustomParameters;
                dashboardConfigurator.CustomAssemblyLoading += OnCustomAssemblyLoading;
                dashboardConfigurator.CustomExport += OnCustomExport;
                dashboardConfigurator.CustomizeExportDocument += OnCustomizeExportDocument;
                dashboardConfigurator.CustomPalette += OnCustomPalette;
                dashboardConfigurator.ConfigureDataReloadingTimeout += OnConfigureDataReloadingTimeout;
                dashboardConfigurator.ConfigureItemDataCalculation += OnConfigureItemDataCalculation;
                dashboardConfigurator.CustomFilterExpression += OnCustomFilterExpression;
                
               
                // Created last, after storage and event wiring are complete, and kept for the
                // postback and callback handlers.
                actionExecutor = new ActionExecutor(dashboardConfigurator);
                actionExecutor.EnsureAdapters(this);
            }
        }
        /// <summary>
        /// Names the client-side class that the page script instantiates for this control.
        /// </summary>
        protected override string GetClientObjectClassName() {
            return "ASPxClientDashboard";
        }
        /// <summary>
        /// Passes the control itself as "initOptions"; because it implements IJSONCustomObject, the
        /// client receives the name/value pairs from JSonPropertyInfo.
        /// </summary>
        protected override void GetCreateClientObjectProperties(IDictionary properties) {
            base.GetCreateClientObjectProperties(properties);
            properties.Add("initOptions", this);
        }
        /// <summary>
        /// At design time only the base hierarchy is built. At run time one literal holds the
        /// designer and query-builder templates, the dashboard template, the SVG images inside a
        /// hidden div, and a Knockout container comment that binds the "dx-dashboard-designer"
        /// template to the client's designer object.
        /// </summary>
        protected override void CreateControlHierarchy() {
            base.CreateControlHierarchy();
            if(!DesignMode) {
                StringBuilder result = new StringBuilder();
                result.AppendLine(DevExpress.Web.Resources.RegistrationUtils.GetDxDesignerHtml());
                result.AppendLine(DevExpress.Web.Resources.RegistrationUtils.GetDxQueryBuilderHtml());
                result.AppendLine(GetHtmlResource(DashboardDesignerHtmlName));
                result.AppendFormat("<div style=\"display: none\">{0}</div>", GetHtmlResource(DashboardDesignerImagesName));
                result.AppendLine("<!-- ko template: { name: \"dx-dashboard-designer\", data: designer } -->");
                result.AppendLine("<!-- /ko -->");
                Controls.Add(new LiteralControl(result.ToString()));
            }
        }
        protected override void PrepareControlHierarchy() {
        }
        /// <summary>
        /// Registers the libraries first (jQuery, jQuery UI, Knockout, Globalize and the widget
        /// scripts), then the designer and query-builder scripts, and finally the dashboard's own
        /// embedded scripts.
        /// </summary>
        protected override void RegisterIncludeScripts() {
            base.RegisterIncludeScripts();
            RegisterJQueryScript(Page);
            RegisterJQueryUIScript(Page);
            RegisterKnockoutScript(Page);
            RegistrationUtils.RegisterGlobalizeScript(Page);
            RegistrationUtils.RegisterDevExtremeBaseScript(Page, GetType());
            RegistrationUtils.RegisterDevExtremeWebWidgetsScript(Page, GetType());
            RegistrationUtils.RegisterDevExtremeVizWidgetsScript(Page, GetType());
            RegistrationUtils.RegisterDxDesignerScripts(Page);
            RegistrationUtils.RegisterDxQueryBuilderScripts(Page);
            RegisterIncludeScript(typeof(ASPxDashboard), "DevExpress.DashboardWeb.Scripts.dx.module-dashboard.js");
            RegisterIncludeScript(typeof(ASPxDashboard), DashboardDesignerScriptsName);
            RegisterIncludeScript(typeof(ASPxDashboard), "DevExpress.DashboardWeb.Scripts.ClientDataAPI.js");
            RegisterIncludeScript(typeof(ASPxDashboard), "DevExpress.DashboardWeb.Scripts.Common.js");
            RegisterIncludeScript(typeof(ASPxDashboard), DashboarDesignerScriptResourceName);
        }
        /// <summary>
        /// Skipped at design time. UsefulColorScheme picks the theme files: a scheme of "light"
        /// registers "dx.dashboard.light.css" and the matching designer CSS. The chart theme script
        /// strips ".compact", so "light.compact" becomes currentTheme('generic', 'light').
        /// </summary>
        protected override void RegisterDefaultRenderCssFile() {
            if(DesignMode)
                return;

            RegisterJQueryUICss(Page);
            RegistrationUtils.RegisterDevExtremeCss(Page, typeof(ASPxDashboard), UsefulColorScheme);
            RegistrationUtils.RegisterDxDesignerCss(Page, UsefulColorScheme);
            RegistrationUtils.RegisterDxQueryBuilderCss(Page, UsefulColorScheme);
            ResourceManager.RegisterCssResource(Page, typeof(ASPxDashboard), "DevExpress.DashboardWeb.Css.dx.dashboard.common.css");
            ResourceManager.RegisterCssResource(Page, typeof(ASPxDashboard), string.Format("DevExpress.DashboardWeb.Css.dx.dashboard.{0}.css", UsefulColorScheme));
            ResourceManager.RegisterCssResource(Page, typeof(ASPxDashboard), string.Format(DashboardDesignerThemeCssResourcePattern, UsefulColorScheme));
            ResourceManager.RegisterScriptBlock(Page, "DashboardColorScheme", string.Format("<script>DevExpress.viz.currentTheme('generic', '{0}')</script>", UsefulColorScheme.Replace(".compact", string.Empty)));
        }
        /// <summary>
        /// Both overrides return true unconditionally, so the base always renders the root tag and
        /// the functionality scripts.
        /// </summary>
        protected override bool HasRootTag() {
            return true;
        }
        protected override bool HasFunctionalityScripts() {
            return true;
        }
        /// <summary>
        /// Export arrives as a postback whose argument goes unchanged to the action executor; in
        /// configurator mode ValidateControlMode throws first.
        /// </summary>
        protected override void RaisePostBackEvent(string eventArgument) {
            ValidateControlMode();
            this.actionExecutor.PreformExport(eventArgument);
        }       
        /// <summary>
        /// The argument is JSON with "url", "method" and "data" keys, and the url must contain '?'
        /// because everything before it is cut off. For example,
        /// "/x?action=GetDashboardsAction&amp;id=1" becomes "?action=GetDashboardsAction&amp;id=1",
        /// ParseQueryString drops the leading '?', and action is "GetDashboardsAction". The body is
        /// passed as a lambda, and the result is kept in response.
        /// </summary>
        protected override void RaiseCallbackEvent(string eventArgument) {
            ValidateControlMode();
            Hashtable data = JsonHelper.JsonToHashtable(eventArgument);
            var url = data["url"].ToString();
            var method = data["method"].ToString();
            var body = data["data"].ToString();
            url = url.Substring(url.IndexOf("?"));
            NameValueCollection queryParams = HttpUtility.ParseQueryString(url);
            var action = queryParams["action"];
            response = actionExecutor.Execute(action, method, queryParams, () => body);
        }
        /// <summary>
        /// Returns the text stored by the preceding RaiseCallbackEvent; it is null if no callback
        /// ran during this request.
        /// </summary>
        protected override object GetCallbackResult() {
            return response;
        }
        /// <summary>
        /// The base class creates the client-side events through this factory, and ClientSideEvents
        /// casts back to this type.
        /// </summary>
        protected override ClientSideEventsBase CreateClientSideEvents() {
            return new DashboardDesignerClientSideEvents();
        }
        /// <summary>
        /// Appends to the base script in three steps: load CLDR supplemental data, load the current
        /// culture's data, then select that locale. For a thread culture of "fr-FR", the script
        /// ends with Globalize.locale('fr-FR'); the data must load before the locale is set.
        /// </summary>
        protected override string GetStartupScript() {
            StringBuilder startupScript = new StringBuilder();
            startupScript.Append(base.GetStartupScript());
            startupScript.Append("Globalize.load(");
            startupScript.Append(DevExpress.Web.Resources.CldrDataUtils.GetSupplementalJson());
            startupScript.Append(");");
            startupScript.Append("\n");
            startupScript.Append("Globalize.load(");
            startupScript.Append(DevExpress.Web.Resources.CldrDataUtils.GetCldrDataJson(
                Thread.CurrentThread.CurrentCulture.Name, Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName));
            startupScript.Append(");");
            startupScript.Append("\n");
            startupScript.Append("Globalize.locale('");
            startupScript.Append(Thread.CurrentThread.CurrentCulture.Name);
            startupScript.Append("');");
            return startupScript.ToString();
        }
        /// <summary>
        /// Callbacks are always enabled, because every designer request in per-control mode arrives
        /// through RaiseCallbackEvent.
        /// </summary>
        protected internal override bool IsCallBacksEnabled() {
            return true;
        }
        /// <summary>
        /// Default implementation of the endpoint URLs; derived controls override it to point the
        /// client at other routes.
        /// </summary>
        protected virtual string GetUrl(string actionName) {
            return UrlGenerator.Generate(actionName);
        }
        /// <summary>
        /// Removes the subscriptions made in InitializeControlMode, so the configurator keeps no
        /// delegates pointing back to this control.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            if(dashboardConfigurator != null) {
                dashboardConfigurator.ConfigureDataConnection -= OnConfigureDataConnection;
                dashboardConfigurator.ConnectionError -= OnConnectionError;
                dashboardConfigurator.DataLoading -= OnDataLoading;
                dashboardConfigurator.ValidateCustomSqlQuery -= OnValidateCustomSqlQuery;
                dashboardConfigurator.CustomParameters -= OnCustomParameters;
                dashboardConfigurator.CustomAssemblyLoading -= OnCustomAssemblyLoading;
                dashboardConfigurator.CustomExport -= OnCustomExport;
                dashboardConfigurator.CustomizeExportDocument -= OnCustomizeExportDocument;
                dashboardConfigurator.CustomPalette -= OnCustomPalette;
                dashboardConfigurator.ConfigureDataReloadingTimeout -= OnConfigureDataReloadingTimeout;
                dashboardConfigurator.ConfigureItemDataCalculation -= OnConfigureItemDataCalculation;
                dashboardConfigurator.CustomFilterExpression -= OnCustomFilterExpression;
            }
        }

        /// <summary>
        /// Guards the callback and postback paths, which rely on the per-control actionExecutor
        /// that configurator mode never creates.
        /// </summary>
        void ValidateControlMode() {
            if(UseDashboardConfigurator) {
                throw new InvalidOperationException("This operation is not supported if the UseDashboardService mode is used.");
            }
        }
        /// <summary>
        /// Throws as soon as a dashboard source has already been chosen, listing the four ways to
        /// load a dashboard, so that only one source can be active per control.
        /// </summary>
        void ValidateDashboardStorage() {
            if(CustomDashboardStorage != null) {
                var sb = new StringBuilder();
                sb.AppendLine("Dashboard loading settings conflict. Use one of the following approaches to load a dashboard:");
                sb.AppendLine("- Specify a path to the dashboard XML file using the DashboardXmlPath property.");
                sb.AppendLine("- Call the OpenDashboard method.");
                sb.AppendLine("- Provide a path to a folder containing dashboards using DashboardStorageFolder.");
                sb.AppendLine("- Use the SetDashboardStorage to specify a custom dashboard storage.");
                throw new Exception(sb.ToString());
            }
        }
        /// <summary>
        /// Uses a fixed id and turns off the create and open flags sent to the client, then
        /// installs a storage holding just the given document.
        /// </summary>
        void InitializeSingleDashboardStorage(XDocument dashboard) {
            DashboardId = "DashboardID";
            AllowCreateNewDashboard = false;
            AllowOpenDashboard = false;
            CustomDashboardStorage = new SingleDashboardStorage(dashboard);
        }
        /// <summary>
        /// Reads an HTML or SVG resource embedded in the assembly of this control's type.
        /// </summary>
        string GetHtmlResource(string resourceName) {
            return RegistrationUtils.GetHtmlResource(typeof(ASPxDashboard), resourceName);
        }

        #region IJSONCustomObject Members

        /// <summary>
        /// The serializer walks the properties by index from zero to PropertiesCount minus one;
        /// each value is fetched by calling the stored getter at that moment.
        /// </summary>
        int IJSONCustomObject.PropertiesCount { get { return JSonPropertyInfo.Count; } }
        string IJSONCustomObject.GetPropertyName(int index) { return JSonPropertyInfo[index].Name; }
        object IJSONCustomObject.GetPropertyValue(int index) { return JSonPropertyInfo[index].Getter(); }

        #endregion

        /// <summary>
        /// Joins the page type's full name, the control's UniqueID and a suffix. A page of type
        /// "ASP.default_aspx" with UniqueID "Dash1" gives "ASP.default_aspx_Dash1_DX", and with no
        /// page the result starts with "_". The data session id below uses this value.
        /// </summary>
        protected virtual string GetUniqueID() {
            return (Page != null ? Page.GetType().FullName : string.Empty) + "_" + UniqueID + "_DX";
        }

        #region IDataSessionConsumer Members
        string IDataSessionConsumer.GetDataSessionId() {
            return GetUniqueID();
        }

        #endregion

        /// <summary>
        /// Called by the EventDashboardStorage that the constructor installs; each Raise method
        /// looks up its handler by key and does nothing when no handler is attached.
        /// </summary>
        void IEventStorageProvider.RaiseDashboardLoading(DashboardLoadingWebEventArgs args) {
            var handler = (DashboardLoadingWebEventHandler)Events[dashboardLoading];
            if(handler != null) {
                handler(this, args);
            }
        }
        void IEventStorageProvider.RaiseDashboardAdding(DashboardAddingWebEventArgs args) {
            var handler = (DashboardAddingWebEventHandler)Events[dashboardAdding];
            if(handler != null) {
                handler(this, args);
            }
        }
        void IEventStorageProvider.RaiseDashboardSaving(DashboardSavingWebEventArgs args) {
            var handler = (DashboardSavingWebEventHandler)Events[dashboardSaving];
            if(handler != null) {
                handler(this, args);
            }
        }
        void IEventStorageProvider.RaiseRequestDashboardIDs(RequestDashboardIDsWebEventArgs args) {
            var handler = (RequestDashboardIDsWebEventHandler)Events[requestDashboardIDs];
            if(handler != null) {
                handler(this, args);
            }
        }

        /// <summary>
        /// Reports this control's own type as the licensed type.
        /// </summary>
        protected override Type GetLicenseType() {
            return typeof(ASPxDashboard);
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardHandleServerErrors")]
        public static bool HandleServerErrors { get; set; } = false;

        #region Properties
        /// <summary>
        /// Kept in the property storage; OnLoad may replace it from the query string, and
        /// InitializeSingleDashboardStorage sets it to a fixed id.
        /// </summary>
        [Category("Dashboard Storage"), DefaultValue(DefaultDashboardId), DevExpressDashboardWebLocalizedDescription("ASPxDashboardDashboardId")]
        public string DashboardId {
            get { return GetStringProperty(PropertyDashboardId, DefaultDashboardId); }
            set { SetStringProperty(PropertyDashboardId, DefaultDashboardId, value); }
        }

        [Category("Dashboard Storage"), DefaultValue(DefaultLoadDefaultDashboard)]
        public bool LoadDefaultDashboard {
            get { return GetBoolProperty(PropertyLoadDefaultDashboard, DefaultLoadDefaultDashboard); }
            set { SetBoolProperty(PropertyLoadDefaultDashboard, DefaultLoadDefaultDashboard, value); }
        }
        /// <summary>
        /// Kept in a plain field rather than in the property storage the flag properties use;
        /// InitializeControlMode loads the file it names when the value is non-empty.
        /// </summary>
        [AutoFormatUrlProperty, AutoFormatEnable, DefaultValue(DefaultDashboardXmlPath), UrlProperty]
        [Editor("System.Web.UI.Design.XmlUrlEditor", typeof(UITypeEditor)), DevExpressDashboardWebLocalizedDescription("ASPxDashboardDashboardXmlPath")]
        [Category("Dashboard Storage"), Localizable(false)]
        public string DashboardXmlPath {
            get { return dashboardXmlPath; }
            set { dashboardXmlPath = value; }
        }

        /// <summary>
        /// A non-empty folder makes InitializeControlMode install a DashboardFileStorage over it,
        /// subject to the one-source check.
        /// </summary>
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardDashboardStorageFolder")]
        [Editor("System.Windows.Forms.Design.FolderNameEditor, System.Design", typeof(UITypeEditor))]
        [DefaultValue(DefaultDashboardStorageFolder), Category("Dashboard Storage")]
        public string DashboardStorageFolder {
            get { return dashboardStorageFolder; }
            set { dashboardStorageFolder = value; }
        }

        /// <summary>
        /// Stored under the "IsDesignMode" key and sent to the client as "workingMode".
        /// </summary>
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardWorkingMode")]
        [DefaultValue(DefaultWorkingMode), Category(SRCategories.Behavior)]
        public WorkingMode WorkingMode {
            get { return (WorkingMode)GetEnumProperty(PropertyWorkingMode, DefaultWorkingMode); }
            set { SetEnumProperty(PropertyWorkingMode, DefaultWorkingMode, value); }
        }

        /// <summary>
        /// May be replaced from the query string when IncludeDashboardStateToUrl is true; sent to
        /// the client as "dashboardState".
        /// </summary>
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardDashboardState")]
        [DefaultValue(""), Category(SRCategories.Behavior)]
        public string DashboardState{
            get { return GetStringProperty(PropertyDashboardState, string.Empty); }
            set { SetStringProperty(PropertyDashboardState, string.Empty, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardIncludeDashboardIdToUrl")]
        [DefaultValue(DefaultIncludeDashboardIdToUrl), Category(SRCategories.Behavior)]
        public bool IncludeDashboardIdToUrl {
            get { return GetBoolProperty(PropertyIncludeDashboardIdToUrl, DefaultIncludeDashboardIdToUrl); }
            set { SetBoolProperty(PropertyIncludeDashboardIdToUrl, DefaultIncludeDashboardIdToUrl, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardIncludeDashboardStateToUrl")]
        [DefaultValue(DefaultIncludeDashboardStateToUrl), Category(SRCategories.Behavior)]
        public bool IncludeDashboardStateToUrl {
            get { return GetBoolProperty(PropertyIncludeDashboardStateToUrl, DefaultIncludeDashboardStateToUrl); }
            set { SetBoolProperty(PropertyIncludeDashboardStateToUrl, DefaultIncludeDashboardStateToUrl, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardAllowCreateNewDashboard")]
        [DefaultValue(DefaultAllowCreateNewDashboard), Category(SRCategories.Behavior)]
        public bool AllowCreateNewDashboard {
            get { return GetBoolProperty(PropertyAllowCreateNewDashboard, DefaultAllowCreateNewDashboard); }
            set { SetBoolProperty(PropertyAllowCreateNewDashboard, DefaultAllowCreateNewDashboard, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardAllowOpenDashboard")]
        [DefaultValue(DefaultAllowOpenDashboard), Category(SRCategories.Behavior)]
        public bool AllowOpenDashboard {
            get { return GetBoolProperty(PropertyAllowOpenDashboard, DefaultAllowOpenDashboard); }
            set { SetBoolProperty(PropertyAllowOpenDashboard, DefaultAllowOpenDashboard, value); }
        }

        /// <summary>
        /// The setter writes only when the value changes; the string key and the default of true
        /// appear inline instead of as named constants.
        /// </summary>
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardAllowExportDashboard")]
        [DefaultValue(true), Category(SRCategories.Behavior)]
        public bool AllowExportDashboard {
            get { return GetBoolProperty("AllowExportDashboard", true); }
            set { if(value != AllowExportDashboard) SetBoolProperty("AllowExportDashboard", true, value); }
        }

        /// <summary>
        /// Same pattern as AllowExportDashboard, but the default is false.
        /// </summary>
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardAllowExportDashboardItems")]
        [DefaultValue(false), Category(SRCategories.Behavior)]
        public bool AllowExportDashboardItems {
            get { return GetBoolProperty("AllowExportDashboardItems", false); }
            set { if(value != AllowExportDashboardItems) SetBoolProperty("AllowExportDashboardItems", false, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardEnableCustomSql")]
        [DefaultValue(DefaultEnableCustomSql), Category(SRCategories.Behavior)]
        public bool EnableCustomSql {
            get { return GetBoolProperty(PropertyEnableCustomSql, DefaultEnableCustomSql); }
            set { SetBoolProperty(PropertyEnableCustomSql, DefaultEnableCustomSql, value); }
        }

        /// <summary>
        /// Read-only: the instance is created with the control, and its contents are persisted as
        /// inner markup and sent to the client.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter)), Category(SRCategories.Behavior)]
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardExportOptions"), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DashboardExportOptions ExportOptions {
            get { return exportOptions; }
        }
        [Category(SRCategories.Behavior)]
        [DefaultValue(DefaultShowConfirmationOnBrowserClosing)]
        public bool ShowConfirmationOnBrowserClosing {
            get { return GetBoolProperty(PropertyShowConfirmationOnBrowserClosing, DefaultShowConfirmationOnBrowserClosing); }
            set { SetBoolProperty(PropertyShowConfirmationOnBrowserClosing, DefaultShowConfirmationOnBrowserClosing, value); }
        }

        /// <summary>
        /// Passes through to the base class's storage of the client instance name.
        /// </summary>
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardClientInstanceName"), Category(SRCategories.ClientSide)]
        [DefaultValue(""), AutoFormatDisable]
        public string ClientInstanceName {
            get { return ClientInstanceNameInternal; }
            set { ClientInstanceNameInternal = value; }
        }
        [AutoFormatDisable, Category(SRCategories.ClientSide), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, object> JSProperties {
            get { return JSPropertiesInternal; }
        }
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardCustomJSProperties")]
        [Category(SRCategories.ClientSide)]
        public event CustomJSPropertiesEventHandler CustomJSProperties {
            add { Events.AddHandler(EventCustomJsProperties, value); }
            remove { Events.RemoveHandler(EventCustomJsProperties, value); }
        }
 
        /// <summary>
        /// Virtual, so a derived control can force either mode. When it is true,
        /// InitializeControlMode does nothing, and callbacks and postbacks throw.
        /// </summary>
        [DefaultValue(DefaultUseDashboardConfigurator)]
        [Category(SRCategories.Behavior)]
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardUseDashboardConfigurator")]
        public virtual bool UseDashboardConfigurator {
            get { return GetBoolProperty(PropertyUseDashboardConfigurator, DefaultUseDashboardConfigurator); }
            set { SetBoolProperty(PropertyUseDashboardConfigurator, DefaultUseDashboardConfigurator, value); }
        }

        [MergableProperty(false), AutoFormatDisable, PersistenceMode(PersistenceMode.InnerProperty), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DevExpressDashboardWebLocalizedDescription("ASPxDashboardClientSideEvents")]
        public DashboardDesignerClientSideEvents ClientSideEvents {
            get { return (DashboardDesignerClientSideEvents)ClientSideEventsInternal; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Each event stores its handlers in the Events list under its static key; the Raise... and
        /// On... methods read them back from the same key.
        /// </summary>
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardDashboardLoading"), Category("Dashboard Storage")]
        public event DashboardLoadingWebEventHandler DashboardLoading {
            add { Events.AddHandler(dashboardLoading, value); }
            remove { Events.RemoveHandler(dashboardLoading, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardDashboardSaving"), Category("Dashboard Storage")]
        public event DashboardSavingWebEventHandler DashboardSaving {
            add { Events.AddHandler(dashboardSaving, value); }
            remove { Events.RemoveHandler(dashboardSaving, value); }
        }

        [Category("Dashboard Storage")]
        public event RequestDashboardIDsWebEventHandler RequestDashboardIDs {
            add { Events.AddHandler(requestDashboardIDs, value); }
            remove { Events.RemoveHandler(requestDashboardIDs, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardDashboardAdding"), Category("Dashboard Storage")]
        public event DashboardAddingWebEventHandler DashboardAdding {
            add { Events.AddHandler(dashboardAdding, value); }
            remove { Events.RemoveHandler(dashboardAdding, value); }
        }
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardValidateDashboardCustomSqlQuery")]
        public event ValidateDashboardCustomSqlQueryWebEventHandler ValidateDashboardCustomSqlQuery {
            add { Events.AddHandler(validateDashboardCustomSqlQuery, value); }
            remove { Events.RemoveHandler(validateDashboardCustomSqlQuery, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardDataLoading")]
        public event DataLoadingWebEventHandler DataLoading {
            add { Events.AddHandler(dataLoading, value); }
            remove { Events.RemoveHandler(dataLoading, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardConnectionError")]
        public event ConnectionErrorWebEventHandler ConnectionError {
            add { Events.AddHandler(connectionError, value); }
            remove { Events.RemoveHandler(connectionError, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardConfigureDataConnection")]
        public event ConfigureDataConnectionWebEventHandler ConfigureDataConnection {
            add { Events.AddHandler(configureDataConnection, value); }
            remove { Events.RemoveHandler(configureDataConnection, value); }
        }

        /// <summary>
        /// Uses a key inherited from the base class instead of one of the static keys declared
        /// here.
        /// </summary>
        public event CustomDataCallbackEventHandler CustomDataCallback {
            add { Events.AddHandler(EventCustomDataCallback, value); }
            remove { Events.RemoveHandler(EventCustomDataCallback, value); }
        }
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardCustomExport")]
        public event CustomExportWebEventHandler CustomExport {
            add { Events.AddHandler(customExport, value); }
            remove { Events.RemoveHandler(customExport, value); }
        }

        public event CustomizeExportDocumentWebEventHandler CustomizeExportDocument {
            add { Events.AddHandler(customizeExportDocument, value); }
            remove { Events.RemoveHandler(customizeExportDocument, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardCustomPalette")]
        public event CustomPaletteWebEventHandler CustomPalette {
            add { Events.AddHandler(customPalette, value); }
            remove { Events.RemoveHandler(customPalette, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardCustomParameters")]
        public event CustomParametersWebEventHandler CustomParameters {
            add { Events.AddHandler(customParameters, value); }
            remove { Events.RemoveHandler(customParameters, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardCustomAssemblyLoading")]
        public event CustomAssemblyLoadingWebEventHandler CustomAssemblyLoading {
            add { Events.AddHandler(customAssemblyLoading, value); }
            remove { Events.RemoveHandler(customAssemblyLoading, value); }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardConfigureDataReloadingTimeout")]
        public event ConfigureDataReloadingTimeoutWebEventHandler ConfigureDataReloadingTimeout {
            add { Events.AddHandler(configureDataReloadingTimeout, value); }
            remove { Events.RemoveHandler(configureDataReloadingTimeout, value); }
        }

        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardConfigureItemDataCalculation")]
        public event ConfigureItemDataCalculationWebEventHandler ConfigureItemDataCalculation {
            add { Events.AddHandler(configureItemDataCalculation, value); }
            remove { Events.RemoveHandler(configureItemDataCalculation, value); }
        }
        [DevExpressDashboardWebLocalizedDescription("ASPxDashboardCustomFilterExpression")]
        public event CustomFilterExpressionWebEventHandler CustomFilterExpression {
            add { Events.AddHandler(customFilterExpression, value); }
            remove { Events.RemoveHandler(customFilterExpression, value); }
        }
        #endregion

        /// <summary>
        /// Only records the storage; InitializeControlMode later throws if an opened document, XML
        /// path or storage folder is also configured.
        /// </summary>
        public void SetDashboardStorage(IDashboardStorage dashboardStorage) {
            CustomDashboardStorage = dashboardStorage;
        }
        public void SetDataSourceStorage(IDataSourceStorage dataSourceStorage) {
            dashboardConfigurator.SetDataSourceStorage(dataSourceStorage);
        }
        public void SetConnectionStringsProvider(IDataSourceWizardConnectionStringsProvider provider) {
            dashboardConfigurator.SetConnectionStringsProvider(provider);
        }
        /// <summary>
        /// The string is parsed immediately, so malformed XML throws here rather than during load.
        /// </summary>
        public void OpenDashboard(string xml) {
            OpenDashboard(XDocument.Parse(xml));
        }
        /// <summary>
        /// Only stores the document; InitializeControlMode, which OnLoad calls, turns it into a
        /// single-dashboard storage.
        /// </summary>
        public void OpenDashboard(XDocument document) {
            dashboardDocument = document;
        }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public void SetDBSchemaProvider(IDBSchemaProvider provider) {
            dashboardConfigurator.SetDBSchemaProvider(provider);
        }
        public void SetDBSchemaProvider(IDBSchemaProviderEx provider) {
            dashboardConfigurator.SetDBSchemaProvider(provider);
        }
        void OnDashboardSaving(object sender, DashboardSavingWebEventArgs e) {
            var handler = (DashboardSavingWebEventHandler)Events[dashboardSaving];
            if(handler != null) {
                handler(this, e);
            }
        }
        void OnDashboardLoading(object sender, DashboardLoadingWebEventArgs e) {
            var handler = (DashboardLoadingWebEventHandler)Events[dashboardLoading];
            if(handler != null) {
                handler(this, e);
            }
        }
        void OnRequestDashboards(object sender, RequestDashboardIDsWebEventArgs e) {
            var handler = (RequestDashboardIDsWebEventHandler)Events[requestDashboardIDs];
            if(handler != null) {
                handler(this, e);
            }
        }
        /// <summary>
        /// Each of these handlers is subscribed to the configurator in InitializeControlMode and
        /// re-raises the event to this control's handlers, passing the control as sender instead of
        /// the configurator.
        /// </summary>
        void OnValidateCustomSqlQuery(object sender, ValidateDashboardCustomSqlQueryWebEventArgs e) {
            var handler = (ValidateDashboardCustomSqlQueryWebEventHandler)Events[validateDashboardCustomSqlQuery];
            if(handler != null) {
                handler(this, e);
            }
        }
        void OnDataLoading(object sender, DataLoadingWebEventArgs e) {
            var handler = (DataLoadingWebEventHandler)Events[dataLoading];
            if(handler != null) {
                handler(this, e);
            }
        }
        void OnConnectionError(object sender, ConnectionErrorWebEventArgs e) {
            var handler = (ConnectionErrorWebEventHandler)Events[connectionError];
            if(handler != null) {
                handler(this, e);
            }
        }
        /// <summary>
        /// Handlers of this event receive the connection arguments from the configurator before it
        /// connects.
        /// </summary>
        void OnConfigureDataConnection(object sender, ConfigureDataConnectionWebEventArgs e) {
            var handler = (ConfigureDataConnectionWebEventHandler)Events[configureDataConnection];
            if(handler != null) {
                handler(this, e);
            }
        }
        void OnCustomParameters(object sender, CustomParametersWebEventArgs e) {
            var handler = (CustomParametersWebEventHandler)Events[customParameters];
            if(handler != null) {
                handler(this, e);
            }
        }
        void OnCustomAssemblyLoading(object sender, CustomAssemblyLoadingWebEventArgs e) {
            var handler = (CustomAssemblyLoadingWebEventHandler)Events[customAssemblyLoading];
            if(handler != null) {
                handler(this, e);
            }
        }
        /// <summary>
        /// Export handlers see the same argument object the configurator passed, so changes they
        /// make to it are visible to the configurator.
        /// </summary>
        void OnCustomExport(object sender, CustomExportWebEventArgs e) {
            var handler = (CustomExportWebEventHandler)Events[customExport];
            if(handler != null) {
                handler(this, e);
            }
        }
        void OnCustomizeExportDocument(object sender, CustomizeExportDocumentWebEventArgs e) {
            var handler = (CustomizeExportDocumentWebEventHandler)Events[customizeExportDocument];
            if(handler != null) {
                handler(this, e);
            }
        }
        void OnCustomPalette(object sender, CustomPaletteWebEventArgs e) {
            var handler = (CustomPaletteWebEventHandler)Events[customPalette];
            if(handler != null) {
                handler(this, e);
            }
        }
        void OnConfigureDataReloadingTimeout(object sender, ConfigureDataReloadingTimeoutWebEventArgs e) {
            var handler = (ConfigureDataReloadingTimeoutWebEventHandler)Events[configureDataReloadingTimeout];
            if(handler != null) {
                handler(this, e);
            }
        }
        void OnConfigureItemDataCalculation(object sender, ConfigureItemDataCalculationWebEventArgs e) {
            var handler = (ConfigureItemDataCalculationWebEventHandler)Events[configureItemDataCalculation];
            if(handler != null) {
                handler(this, e);
            }
        }
        /// <summary>
        /// Like the other forwarders, this does nothing when no handler is attached to the
        /// control's event.
        /// </summary>
        void OnCustomFilterExpression(object sender, CustomFilterExpressionWebEventArgs e) {
            var handler = (CustomFilterExpressionWebEventHandler)Events[customFilterExpression];
            if(handler != null) {
                handler(this, e);
            }
        }
    }
}
