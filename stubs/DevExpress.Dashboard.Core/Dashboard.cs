// Stand-in for DevExpress.DashboardCommon: the dashboard document (its XML and data sources),
// palettes, lookup settings and the service-side event arguments.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DevExpress.DataAccess;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Sql;

namespace DevExpress.DashboardCommon {
    public interface IDashboardDataSource {
        string Name { get; }
        string ComponentName { get; }
    }
    public class DashboardSqlDataSource : SqlDataSource, IDashboardDataSource {
        public string ComponentName { get; set; }
        public override void LoadFromXml(XElement element) {
            base.LoadFromXml(element);
            ComponentName = (string)element.Attribute("ComponentName");
        }
    }
    /// <summary>Any data source other than SQL (object, OLAP, Excel...), known by its names.</summary>
    public class DashboardObjectDataSource : IDashboardDataSource {
        public string Name { get; set; }
        public string ComponentName { get; set; }
    }

    /// <summary>
    /// A dashboard loaded from its XML. Only the data sources are read into objects; the rest of
    /// the document (items, layout, parameters) is kept as it is and saved back unchanged.
    /// </summary>
    public class Dashboard : IDisposable {
        XElement root = new XElement("Dashboard");
        public Dashboard() { DataSources = new List<IDashboardDataSource>(); }
        public string Title { get; set; }
        public List<IDashboardDataSource> DataSources { get; private set; }
        public void LoadFromXDocument(XDocument document) {
            XElement element = document != null ? document.Root : null;
            if(element == null || element.Name.LocalName != "Dashboard")
                throw new XmlException("The document is not a dashboard: its root element must be Dashboard.");
            root = new XElement(element);
            XElement title = root.Element("Title");
            Title = title != null ? (string)title.Attribute("Text") : null;
            DataSources.Clear();
            XElement dataSources = root.Element("DataSources");
            if(dataSources == null) return;
            foreach(XElement source in dataSources.Elements()) {
                if(source.Name.LocalName == "SqlDataSource") {
                    var sql = new DashboardSqlDataSource();
                    sql.LoadFromXml(source);
                    DataSources.Add(sql);
                } else {
                    DataSources.Add(new DashboardObjectDataSource { Name = (string)source.Attribute("Name"), ComponentName = (string)source.Attribute("ComponentName") });
                }
            }
        }
        public XDocument SaveToXDocument() { return new XDocument(new XElement(root)); }
        public void Dispose() { DataSources.Clear(); }
    }

    /// <summary>The colors the dashboard's items take, in order.</summary>
    public class DashboardPalette {
        public DashboardPalette(IEnumerable<Color> colors) { Colors = new List<Color>(colors ?? Enumerable.Empty<Color>()); }
        public IList<Color> Colors { get; private set; }
    }

    /// <summary>Options of a dashboard's printed or image export, sent to the client as they are.</summary>
    public class DashboardExportOptions { }

    public class DashboardUnsafeConnectionException : Exception {
        public DashboardUnsafeConnectionException(string dataSourceName)
            : base(string.Format("The data source \"{0}\" holds connection parameters; passing them to the client is not allowed.", dataSourceName)) {
            DataSourceName = dataSourceName;
        }
        public string DataSourceName { get; private set; }
    }

    public enum DimensionSortOrder { None, Ascending, Descending }
    public class DynamicListLookUpSettings {
        public string DataMember { get; set; }
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }
        public string SortByMember { get; set; }
        public DimensionSortOrder SortOrder { get; set; }
    }

    public class ColorSchemeEntry {
        public string DataMember { get; set; }
        public string Value { get; set; }
        public Color Color { get; set; }
        public XElement SaveToXml() {
            return new XElement("Entry", new XAttribute("DataMember", DataMember ?? string.Empty),
                new XAttribute("Value", Value ?? string.Empty), new XAttribute("Color", Color.ToArgb()));
        }
    }

    /// <summary>A dashboard's custom SQL check: the verdict starts as the wizard's own and handlers may change it.</summary>
    public class ValidateDashboardCustomSqlQueryEventArgs : EventArgs {
        readonly ValidateCustomSqlQueryEventArgs inner;
        public ValidateDashboardCustomSqlQueryEventArgs(DataConnectionParametersBase connectionParameters, ValidateCustomSqlQueryEventArgs args) {
            ConnectionParameters = connectionParameters;
            inner = args;
        }
        public string DashboardId { get; set; }
        public DataConnectionParametersBase ConnectionParameters { get; private set; }
        public CustomSqlQuery CustomSqlQuery { get { return inner.CustomSqlQuery; } }
        public bool Valid { get { return inner.Valid; } set { inner.Valid = value; } }
        public string ExceptionMessage { get { return inner.ExceptionMessage; } set { inner.ExceptionMessage = value; } }
    }

    public abstract class ServiceEventArgsBase : EventArgs {
        public string DashboardId { get; set; }
    }
    public class ServiceConfigureDataConnectionEventArgs : ServiceEventArgsBase { }
    public class ServiceValidateDashboardCustomSqlQueryEventArgs : ServiceEventArgsBase { }
    public class ServiceDataLoadingEventArgs : ServiceEventArgsBase { }
    public class ServiceConnectionErrorEventArgs : ServiceEventArgsBase { }
    public class ServiceCustomAssemblyLoadingEventArgs : ServiceEventArgsBase { }
    public class ServiceCustomParametersEventArgs : ServiceEventArgsBase { }
}

namespace DevExpress.DashboardCommon.Native {
    /// <summary>Answers the data service's questions to the application (its events).</summary>
    public interface IDataEventsProvider {
        DashboardPalette RaiseCustomPalette(string dashboardId);
    }
    /// <summary>The data service's settings holder.</summary>
    public interface IDataServiceConfigurator { }

    public static class DataSourceHelper {
        public static bool IsOlapConnection(DataConnectionParametersBase parameters) { return parameters is OlapConnectionParameters; }
    }
    /// <summary>Sets up the cache of data extracts; the stand-in keeps no extracts.</summary>
    public static class ExtractCacheOptionsInitializer {
        public static void InitializePersistenceCache() { }
    }
}

namespace DevExpress.DashboardCommon.Server {
    /// <summary>Converts a loaded dashboard's legacy data sources; the stand-in reads only current ones.</summary>
    public class DataSourceConversionManager : IDisposable {
        public Dashboard Dashboard { get; private set; }
        public void Initialize(object owner, Dashboard dashboard) { Dashboard = dashboard; }
        public void Dispose() { Dashboard = null; }
    }
    /// <summary>A server resource as the client lists it (lower-case names are the client's).</summary>
    public class ServerResourceInfo {
        public string id { get; set; }
        public string name { get; set; }
        public string url { get; set; }
    }
}
