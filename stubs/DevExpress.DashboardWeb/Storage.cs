// Stand-in for the rest of DevExpress.DashboardWeb: the dashboard storages (event-driven,
// single-document, folder of XML files, in-memory data sources) and the configurator that holds
// the storages and providers the application hands it and raises its events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Xml.Linq;
using DevExpress.DashboardCommon;
using DevExpress.DashboardCommon.Native;
using DevExpress.DashboardWeb.Native;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Web;

namespace DevExpress.DashboardWeb {
    public class DashboardInfo {
        public string ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// The control's storage: each request first goes to the control's events; what they leave
    /// unanswered goes to the custom storage (the one the page set).
    /// </summary>
    class EventDashboardStorage : IEditableDashboardStorage {
        readonly IEventStorageProvider events;
        public EventDashboardStorage(IEventStorageProvider events) { this.events = events; }
        public IDashboardStorage CustomDashboardStorage { get; set; }
        public IEnumerable<DashboardInfo> GetAvailableDashboardsInfo() {
            var args = new RequestDashboardIDsWebEventArgs();
            events.RaiseRequestDashboardIDs(args);
            var infos = new List<DashboardInfo>(CustomDashboardStorage != null ? CustomDashboardStorage.GetAvailableDashboardsInfo() ?? new DashboardInfo[0] : new DashboardInfo[0]);
            foreach(string id in args.DashboardIDs)
                if(!infos.Any(i => i.ID == id)) infos.Add(new DashboardInfo { ID = id, Name = id });
            return infos;
        }
        public XDocument LoadDashboard(string dashboardID) {
            var args = new DashboardLoadingWebEventArgs(dashboardID);
            events.RaiseDashboardLoading(args);
            if(!string.IsNullOrEmpty(args.DashboardXml)) return XDocument.Parse(args.DashboardXml);
            return CustomDashboardStorage != null ? CustomDashboardStorage.LoadDashboard(dashboardID) : null;
        }
        public void SaveDashboard(string dashboardID, XDocument dashboard) {
            var args = new DashboardSavingWebEventArgs(dashboardID, dashboard);
            events.RaiseDashboardSaving(args);
            if(args.Handled) return;
            if(CustomDashboardStorage == null) throw new InvalidOperationException("No dashboard storage is set to save the dashboard.");
            CustomDashboardStorage.SaveDashboard(dashboardID, dashboard);
        }
        public string AddDashboard(XDocument dashboard, string dashboardName) {
            var args = new DashboardAddingWebEventArgs(dashboardName, dashboard);
            events.RaiseDashboardAdding(args);
            if(args.Handled) return args.DashboardId;
            var editable = CustomDashboardStorage as IEditableDashboardStorage;
            if(editable == null) throw new InvalidOperationException("The dashboard storage does not allow adding dashboards.");
            return editable.AddDashboard(dashboard, dashboardName);
        }
    }

    /// <summary>Holds one dashboard document under the fixed id "DashboardID".</summary>
    class SingleDashboardStorage : IDashboardStorage {
        const string Id = "DashboardID";
        XDocument dashboard;
        public SingleDashboardStorage(XDocument dashboard) { this.dashboard = dashboard; }
        public IEnumerable<DashboardInfo> GetAvailableDashboardsInfo() { return new[] { new DashboardInfo { ID = Id, Name = Id } }; }
        public XDocument LoadDashboard(string dashboardID) { return dashboardID == Id ? new XDocument(dashboard) : null; }
        public void SaveDashboard(string dashboardID, XDocument dashboard) {
            if(dashboardID == Id) this.dashboard = new XDocument(dashboard);
        }
    }

    /// <summary>Dashboards as XML files in a folder (a "~/" path is mapped to the site): the file name without ".xml" is the id.</summary>
    public class DashboardFileStorage : IEditableDashboardStorage {
        public DashboardFileStorage(string workingDirectory) { WorkingDirectory = workingDirectory; }
        public string WorkingDirectory { get; private set; }
        protected string ResolvedDirectory {
            get { return WorkingDirectory.StartsWith("~") && HostingEnvironment.IsHosted ? HostingEnvironment.MapPath(WorkingDirectory) : WorkingDirectory; }
        }
        protected virtual string GetFilePath(string dashboardID) { return Path.Combine(ResolvedDirectory, dashboardID + ".xml"); }
        public virtual IEnumerable<DashboardInfo> GetAvailableDashboardsInfo() {
            if(!Directory.Exists(ResolvedDirectory)) return new DashboardInfo[0];
            return Directory.GetFiles(ResolvedDirectory, "*.xml").OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                .Select(f => Path.GetFileNameWithoutExtension(f)).Select(id => new DashboardInfo { ID = id, Name = id }).ToList();
        }
        public virtual XDocument LoadDashboard(string dashboardID) {
            string path = GetFilePath(dashboardID);
            return File.Exists(path) ? XDocument.Load(path) : null;
        }
        public virtual void SaveDashboard(string dashboardID, XDocument dashboard) {
            Directory.CreateDirectory(ResolvedDirectory);
            dashboard.Save(GetFilePath(dashboardID));
        }
        /// <summary>The new id is the name made safe for a file name, numbered when taken.</summary>
        public virtual string AddDashboard(XDocument dashboard, string dashboardName) {
            string baseId = string.Concat((string.IsNullOrEmpty(dashboardName) ? "Dashboard" : dashboardName).Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            string id = baseId;
            for(int i = 1; File.Exists(GetFilePath(id)); i++) id = baseId + i;
            SaveDashboard(id, dashboard);
            return id;
        }
    }

    public class DataSourceInMemoryStorage : IDataSourceStorage {
        readonly Dictionary<string, XDocument> dataSources = new Dictionary<string, XDocument>();
        public void RegisterDataSource(string dataSourceID, XDocument dataSource) { dataSources[dataSourceID] = dataSource; }
        public IEnumerable<string> GetDataSourcesID() { return dataSources.Keys.ToList(); }
        public XDocument GetDataSource(string dataSourceID) {
            XDocument dataSource;
            return dataSources.TryGetValue(dataSourceID, out dataSource) ? dataSource : null;
        }
    }

    /// <summary>
    /// The web dashboard's service settings: the storages, schema provider and connection strings
    /// the application hands it, and its events. Default serves the DXDD.axd handler and MVC.
    /// </summary>
    public class DashboardConfigurator : IDashboardServiceProvider, IDataEventsProvider, IDataServiceConfigurator, IServiceDataConnectionParametersProvider {
        static readonly DashboardConfigurator defaultConfigurator = new DashboardConfigurator();
        public static DashboardConfigurator Default { get { return defaultConfigurator; } }
        /// <summary>Whether dashboards may hand data-source connection parameters (credentials) to the client.</summary>
        public static bool PassCredentials { get; set; }

        public DashboardConfigurator() {
            DataSourceStorage = new DataSourceInMemoryStorage();
            DBSchemaProvider = new DBSchemaProviderEx();
        }
        internal DashboardConfigurator(IDataSessionConsumer owner) : this() { Owner = owner; }
        internal IDataSessionConsumer Owner { get; private set; }

        public IDashboardStorage DashboardStorage { get; private set; }
        public IDataSourceStorage DataSourceStorage { get; private set; }
        public IDBSchemaProviderEx DBSchemaProvider { get; private set; }
        public IDataSourceWizardConnectionStringsProvider ConnectionStringsProvider { get; private set; }
        public IObjectDataSourceCustomFillService ObjectDataSourceCustomFillService { get; private set; }
        IDataEventsProvider IDashboardServiceProvider.DataEventsProvider { get { return this; } }
        IDataServiceConfigurator IDashboardServiceProvider.DataServiceConfigurator { get { return this; } }

        public void SetDashboardStorage(IDashboardStorage dashboardStorage) { DashboardStorage = dashboardStorage; }
        public void SetDataSourceStorage(IDataSourceStorage dataSourceStorage) { DataSourceStorage = dataSourceStorage; }
        public void SetConnectionStringsProvider(IDataSourceWizardConnectionStringsProvider provider) { ConnectionStringsProvider = provider; }
        public void SetDBSchemaProvider(IDBSchemaProviderEx provider) { DBSchemaProvider = provider; }
        public void SetDBSchemaProvider(IDBSchemaProvider provider) { DBSchemaProvider = new DBSchemaProviderAdapter(provider); }
        public void SetObjectDataSourceCustomFillService(IObjectDataSourceCustomFillService service) { ObjectDataSourceCustomFillService = service; }

        public event ConfigureDataConnectionWebEventHandler ConfigureDataConnection;
        public event ConnectionErrorWebEventHandler ConnectionError;
        /// <summary>
        /// This event and the events declared after ValidateCustomSqlQuery are never raised in this
        /// stub, because the class never invokes them, so their handlers never run. The DevExpress
        /// DashboardConfigurator raises them while it serves dashboard data and exports.
        /// </summary>
        public event DataLoadingWebEventHandler DataLoading;
        public event ValidateDashboardCustomSqlQueryWebEventHandler ValidateCustomSqlQuery;
        public event CustomParametersWebEventHandler CustomParameters;
        public event CustomAssemblyLoadingWebEventHandler CustomAssemblyLoading;
        public event CustomExportWebEventHandler CustomExport;
        public event CustomizeExportDocumentWebEventHandler CustomizeExportDocument;
        public event CustomPaletteWebEventHandler CustomPalette;
        public event ConfigureDataReloadingTimeoutWebEventHandler ConfigureDataReloadingTimeout;
        public event ConfigureItemDataCalculationWebEventHandler ConfigureItemDataCalculation;
        public event CustomFilterExpressionWebEventHandler CustomFilterExpression;

        DashboardPalette IDataEventsProvider.RaiseCustomPalette(string dashboardId) {
            var args = new CustomPaletteWebEventArgs(dashboardId);
            var handler = CustomPalette;
            if(handler != null) handler(this, args);
            return args.Palette;
        }
        /// <summary>
        /// A connection's parameters: those given, else the connection-strings provider's for that
        /// name; then the ConfigureDataConnection handlers may change them.
        /// </summary>
        public DataConnectionParametersBase RaiseConfigureDataConnection(string dashboardId, string connectionName, string dataSourceName, DataConnectionParametersBase connectionParameters) {
            IDataSourceWizardConnectionStringsProvider provider = ConnectionStringsProvider;
            if(connectionParameters == null && provider != null && connectionName != null && provider.GetConnectionDescriptions().ContainsKey(connectionName))
                connectionParameters = provider.GetDataConnectionParameters(connectionName);
            var args = new ConfigureDataConnectionWebEventArgs(dashboardId, connectionName, dataSourceName, connectionParameters);
            var handler = ConfigureDataConnection;
            if(handler != null) handler(this, args);
            return args.ConnectionParameters;
        }
        public DataConnectionParametersBase RaiseHandleConnectionError(string dashboardId, string dataSourceName, ConnectionErrorEventArgs args) {
            var webArgs = new ConnectionErrorWebEventArgs(dashboardId, dataSourceName, args);
            var handler = ConnectionError;
            if(handler != null) handler(this, webArgs);
            return args.Cancel ? null : args.ConnectionParameters;
        }
        public void RaiseValidateCustomSql(string dashboardId, ValidateDashboardCustomSqlQueryEventArgs args) {
            args.DashboardId = dashboardId;
            var handler = ValidateCustomSqlQuery;
            if(handler != null) handler(this, new ValidateDashboardCustomSqlQueryWebEventArgs(args));
        }

        /// <summary>Serves a whole-schema provider through the by-name schema interface.</summary>
        class DBSchemaProviderAdapter : IDBSchemaProviderEx {
            readonly IDBSchemaProvider provider;
            public DBSchemaProviderAdapter(IDBSchemaProvider provider) { this.provider = provider; }
            static DevExpress.Xpo.DB.DBTable[] Pick(DevExpress.Xpo.DB.DBTable[] tables, string[] names) {
                return names == null || names.Length == 0 ? tables : tables.Where(t => names.Contains(t.Name)).ToArray();
            }
            public DevExpress.Xpo.DB.DBTable[] GetTables(SqlDataConnection connection, params string[] tableList) { return Pick(provider.GetSchema(connection).Tables, tableList); }
            public DevExpress.Xpo.DB.DBTable[] GetViews(SqlDataConnection connection, params string[] viewList) { return Pick(provider.GetSchema(connection).Views, viewList); }
            public void LoadColumns(SqlDataConnection connection, params DevExpress.Xpo.DB.DBTable[] tables) { provider.LoadColumns(connection, tables); }
        }
    }
}
