// Stand-in for the rest of DevExpress.DashboardWeb (the assembly 009 holds part of): the event
// arguments of the dashboard's storage and data events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DevExpress.DashboardCommon;
using DevExpress.Data.Filtering;
using DevExpress.DataAccess.ConnectionParameters;

namespace DevExpress.DashboardWeb {
    public abstract class DashboardWebEventArgsBase : EventArgs {
        protected DashboardWebEventArgsBase(string dashboardId) { DashboardId = dashboardId; }
        public string DashboardId { get; set; }
    }

    /// <summary>A dashboard is asked for: a handler may supply its XML, else the storage answers.</summary>
    public class DashboardLoadingEventArgs : DashboardWebEventArgsBase {
        public DashboardLoadingEventArgs(string dashboardId) : base(dashboardId) { }
        public string DashboardXml { get; set; }
    }
    public class DashboardLoadingWebEventArgs : DashboardLoadingEventArgs {
        public DashboardLoadingWebEventArgs(string dashboardId) : base(dashboardId) { }
    }
    public class DashboardLoadedWebEventArgs : DashboardWebEventArgsBase {
        public DashboardLoadedWebEventArgs(string dashboardId, Dashboard dashboard) : base(dashboardId) { Dashboard = dashboard; }
        public Dashboard Dashboard { get; private set; }
    }
    /// <summary>A dashboard is saved: a handler that stores it itself sets Handled.</summary>
    public class DashboardSavingWebEventArgs : DashboardWebEventArgsBase {
        public DashboardSavingWebEventArgs(string dashboardId, XDocument dashboardXml) : base(dashboardId) { DashboardXml = dashboardXml; }
        public XDocument DashboardXml { get; private set; }
        public bool Handled { get; set; }
    }
    public class SaveDashboardEventArgs : DashboardSavingWebEventArgs {
        public SaveDashboardEventArgs(string dashboardId, XDocument dashboardXml) : base(dashboardId, dashboardXml) { }
    }
    /// <summary>A new dashboard is added: a handler that stores it sets Handled and the id it gave.</summary>
    public class DashboardAddingWebEventArgs : DashboardWebEventArgsBase {
        public DashboardAddingWebEventArgs(string dashboardName, XDocument dashboardXml) : base(null) { DashboardName = dashboardName; DashboardXml = dashboardXml; }
        public string DashboardName { get; private set; }
        public XDocument DashboardXml { get; private set; }
        public bool Handled { get; set; }
    }
    /// <summary>The dashboards to list: handlers add the ids they serve.</summary>
    public class RequestDashboardIDsWebEventArgs : EventArgs {
        public RequestDashboardIDsWebEventArgs() { DashboardIDs = new List<string>(); }
        public List<string> DashboardIDs { get; private set; }
    }

    public class ConfigureDataConnectionWebEventArgs : DashboardWebEventArgsBase {
        public ConfigureDataConnectionWebEventArgs(string dashboardId, string connectionName, string dataSourceName, DataConnectionParametersBase connectionParameters)
            : base(dashboardId) { ConnectionName = connectionName; DataSourceName = dataSourceName; ConnectionParameters = connectionParameters; }
        public string ConnectionName { get; private set; }
        public string DataSourceName { get; private set; }
        public DataConnectionParametersBase ConnectionParameters { get; set; }
    }
    public class ConnectionErrorWebEventArgs : DashboardWebEventArgsBase {
        public ConnectionErrorWebEventArgs(string dashboardId, string dataSourceName, DevExpress.DataAccess.Sql.ConnectionErrorEventArgs args) : base(dashboardId) {
            DataSourceName = dataSourceName; Args = args;
        }
        DevExpress.DataAccess.Sql.ConnectionErrorEventArgs Args { get; set; }
        public string DataSourceName { get; private set; }
        public string ConnectionName { get { return Args.ConnectionName; } }
        public Exception Exception { get { return Args.Exception; } }
        public DataConnectionParametersBase ConnectionParameters { get { return Args.ConnectionParameters; } set { Args.ConnectionParameters = value; } }
        public bool Handled { get { return Args.Handled; } set { Args.Handled = value; } }
        public bool Cancel { get { return Args.Cancel; } set { Args.Cancel = value; } }
    }
    public class DataLoadingWebEventArgs : DashboardWebEventArgsBase {
        public DataLoadingWebEventArgs(string dashboardId, string dataSourceName) : base(dashboardId) { DataSourceName = dataSourceName; }
        public string DataSourceName { get; private set; }
        public object Data { get; set; }
    }
    public class ValidateDashboardCustomSqlQueryWebEventArgs : DashboardWebEventArgsBase {
        readonly ValidateDashboardCustomSqlQueryEventArgs args;
        public ValidateDashboardCustomSqlQueryWebEventArgs(ValidateDashboardCustomSqlQueryEventArgs args) : base(args.DashboardId) { this.args = args; }
        public DataConnectionParametersBase ConnectionParameters { get { return args.ConnectionParameters; } }
        public DevExpress.DataAccess.Sql.CustomSqlQuery CustomSqlQuery { get { return args.CustomSqlQuery; } }
        public bool Valid { get { return args.Valid; } set { args.Valid = value; } }
        public string ExceptionMessage { get { return args.ExceptionMessage; } set { args.ExceptionMessage = value; } }
    }
    public class CustomParametersWebEventArgs : DashboardWebEventArgsBase {
        public CustomParametersWebEventArgs(string dashboardId) : base(dashboardId) { Parameters = new Dictionary<string, object>(); }
        public Dictionary<string, object> Parameters { get; private set; }
    }
    public class CustomAssemblyLoadingWebEventArgs : EventArgs {
        public CustomAssemblyLoadingWebEventArgs(string assemblyName) { AssemblyName = assemblyName; }
        public string AssemblyName { get; private set; }
        public bool Allow { get; set; }
    }
    /// <summary>
    /// In this stub these arguments carry only the dashboard id. DevExpress's export arguments also
    /// give the handler the document being exported and its options, so a handler here has nothing
    /// of the export to change.
    /// </summary>
    public class CustomExportWebEventArgs : DashboardWebEventArgsBase {
        public CustomExportWebEventArgs(string dashboardId) : base(dashboardId) { }
    }
    public class CustomizeExportDocumentWebEventArgs : DashboardWebEventArgsBase {
        public CustomizeExportDocumentWebEventArgs(string dashboardId, Stream stream) : base(dashboardId) { Stream = stream; }
        public Stream Stream { get; private set; }
    }
    /// <summary>The dashboard's colors: a handler sets the palette.</summary>
    public class CustomPaletteWebEventArgs : DashboardWebEventArgsBase {
        public CustomPaletteWebEventArgs(string dashboardId) : base(dashboardId) { }
        public DashboardPalette Palette { get; set; }
    }
    public class ConfigureDataReloadingTimeoutWebEventArgs : DashboardWebEventArgsBase {
        public ConfigureDataReloadingTimeoutWebEventArgs(string dashboardId, string dataSourceName) : base(dashboardId) { DataSourceName = dataSourceName; }
        public string DataSourceName { get; private set; }
        public TimeSpan DataReloadingTimeout { get; set; }
    }
    public class ConfigureItemDataCalculationWebEventArgs : DashboardWebEventArgsBase {
        public ConfigureItemDataCalculationWebEventArgs(string dashboardId, string itemName) : base(dashboardId) { ItemName = itemName; }
        public string ItemName { get; private set; }
        public bool CalculateAllTotals { get; set; }
    }
    public class CustomFilterExpressionWebEventArgs : DashboardWebEventArgsBase {
        public CustomFilterExpressionWebEventArgs(string dashboardId, string dataSourceName, string tableName) : base(dashboardId) { DataSourceName = dataSourceName; TableName = tableName; }
        public string DataSourceName { get; private set; }
        public string TableName { get; private set; }
        public CriteriaOperator FilterExpression { get; set; }
    }
    public class MasterFilterDefaultValuesWebEventArgs : DashboardWebEventArgsBase {
        public MasterFilterDefaultValuesWebEventArgs(string dashboardId, string itemName) : base(dashboardId) { ItemName = itemName; }
        public string ItemName { get; private set; }
        public CriteriaOperator FilterValue { get; set; }
    }
}
