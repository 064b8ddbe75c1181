// Stand-in for DevExpress.DashboardCommon.Service and its REST models: the data service behind
// the web dashboard. Item data, field lists, filters and export are computed by DevExpress's
// data engine, which the stand-in lacks; what the application itself answers (the palette) it
// asks for through the events provider.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.DashboardCommon.Native;
using DevExpress.DashboardCommon.Native.DashboardRestfulService;
using DevExpress.XtraPivotGrid.Data;

namespace DevExpress.DashboardCommon.Service {
    public interface IExportUriResolver {
        string ResolveUri(string uriString);
    }

    public class DataService {
        readonly IDataEventsProvider eventsProvider;
        public DataService(IDataEventsProvider eventsProvider, IDataServiceConfigurator configurator) {
            this.eventsProvider = eventsProvider;
            Configurator = configurator;
        }
        public IDataServiceConfigurator Configurator { get; private set; }
        /// <summary>The application's palette for the dashboard, or no colors when it sets none.</summary>
        public IEnumerable<Color> GetDashboardPalette(string dashboardId) {
            DashboardPalette palette = eventsProvider != null ? eventsProvider.RaiseCustomPalette(dashboardId) : null;
            return palette != null ? palette.Colors : Enumerable.Empty<Color>();
        }
        /// <summary>
        /// Every data method below throws this exception before it reads any argument, so requests
        /// for item data, field lists, filter values, coloring, underlying data, map shapes or
        /// export fail in this stub. DevExpress's service computes and returns these; here only the
        /// palette is answered.
        /// </summary>
        static NotSupportedException NoEngine() { return new NotSupportedException("The DevExpress stand-in has no dashboard data engine."); }
        public XDocument GetConvertedItem(XDocument dashboard, string dashboardId, string itemId, string destinationItemTypeName) { throw NoEngine(); }
        public object GetFieldList(string dashboardId, string dataSourceId, XElement dataSource, string dataMember, IEnumerable<DashboardParameterModel> parameters, string fieldPath) { throw NoEngine(); }
        public object GetParameterValues(string dashboardId, string dataSourceId, XElement dataSource, DynamicListLookUpSettings settings, IEnumerable<DashboardParameterModel> parameters) { throw NoEngine(); }
        public object GetDimensionUniqueValues(string dashboardId, string dataSourceId, XElement dataSource, string dataMember, XElement dimension, IEnumerable<DashboardParameterModel> parameters) { throw NoEngine(); }
        public string GetDimensionFilterString(XDocument dashboard, string dashboardId, string itemId, string dimensionDataMember, StateModel state, IList<PivotGridFilterItem> previousState) { throw NoEngine(); }
        public object GetDimensionFilterItems(XDocument dashboard, string dashboardId, string itemId, string dimensionDataMember, StateModel state, IList<PivotGridFilterItem> previousState, object[] grandParentItems) { throw NoEngine(); }
        public void GetExportData(XDocument dashboard, string dashboardId, Dictionary<string, ExportModel> documentModel, ExportArgs args) { throw NoEngine(); }
        public DashboardPaneContentEx GetItemData(XDocument dashboard, string dashboardId, string itemId, StateModel state) { throw NoEngine(); }
        public ColorizationModel GetColorizationModel(XDocument dashboard, string dashboardId, string itemId, IEnumerable<DashboardParameterModel> parameters) { throw NoEngine(); }
        public object GetUnderlyingData(XDocument dashboard, string dashboardId, string itemId, StateModel state, IList<object> columnValues, IList<object> rowValues, ArrayList columnNames) { throw NoEngine(); }
        public DashboardPaneContentEx GetMapShapeFileModel(XDocument dashboard, string dashboardId, string itemId) { throw NoEngine(); }
    }
}

namespace DevExpress.DashboardCommon.Native.DashboardRestfulService {
    public class DashboardParameterModel {
        public string Name { get; set; }
        public object Value { get; set; }
    }
    /// <summary>A client query's state (master filters, drill-down...), as the client sent it.</summary>
    public class StateModel {
        public StateModel() { Values = new Hashtable(); }
        public Hashtable Values { get; private set; }
    }
    public class ExportModel {
        public string Name { get; set; }
        public Hashtable Values { get; set; }
    }
    public class DashboardPaneContentEx { }
    public class ColorizationModel {
        readonly List<ColorSchemeEntry> entries = new List<ColorSchemeEntry>();
        public IEnumerable<ColorSchemeEntry> GetColorSchemeEntries() { return entries; }
    }

    /// <summary>Turns the client's request parts into models.</summary>
    public static class QueryParametersConverter {
        public static IEnumerable<DashboardParameterModel> ToParametersModel(ArrayList parameters) {
            return (parameters ?? new ArrayList()).OfType<Hashtable>()
                .Select(p => new DashboardParameterModel { Name = (string)p["Name"], Value = p["Value"] }).ToList();
        }
        public static StateModel ToStateModel(Hashtable query) {
            var state = new StateModel();
            foreach(DictionaryEntry e in query) state.Values[e.Key] = e.Value;
            return state;
        }
        public static IList<object> ParseValuesList(ArrayList values) {
            return values == null ? new List<object>() : values.Cast<object>().ToList();
        }
        public static ExportModel ToExportModel(Hashtable model) {
            return new ExportModel { Name = (string)model["name"], Values = model };
        }
    }

    public class ExportFormatOptions {
        public string Format { get; set; }
        public string ImageFormat { get; set; }
        public string ExcelFormat { get; set; }
    }
    public class ExportOptionsModel {
        public string FileName { get; set; }
        public ExportFormatOptions FormatOptions { get; set; }
    }
    public class ExportInfo {
        public ExportOptionsModel ExportOptions { get; set; }
    }
    public class ExportArgs {
        public ExportInfo ExportInfo { get; set; }
        public Stream Stream { get; set; }
        public DevExpress.DashboardExport.DashboardExporter Exporter { get; set; }
        public DevExpress.DashboardCommon.Service.IExportUriResolver UriResolver { get; set; }
    }

    /// <summary>Reads the export request: file name and format; the file extension and MIME type follow from the format.</summary>
    public static class RequestArgsParser {
        public static ExportInfo ParseExportInfo(Hashtable request) {
            var options = request["ExportOptions"] as Hashtable ?? new Hashtable();
            var format = options["FormatOptions"] as Hashtable ?? new Hashtable();
            return new ExportInfo {
                ExportOptions = new ExportOptionsModel {
                    FileName = (string)options["FileName"] ?? "Dashboard",
                    FormatOptions = new ExportFormatOptions { Format = (string)format["Format"] ?? "PDF", ImageFormat = (string)format["ImageFormat"], ExcelFormat = (string)format["ExcelFormat"] }
                }
            };
        }
        public static string GetFileFormat(ExportFormatOptions options) {
            switch((options.Format ?? string.Empty).ToUpperInvariant()) {
                case "IMAGE": return (options.ImageFormat ?? "png").ToLowerInvariant();
                case "EXCEL": return (options.ExcelFormat ?? "xlsx").ToLowerInvariant();
                default: return "pdf";
            }
        }
        public static string GetContentType(string fileFormat, string format) {
            switch(fileFormat) {
                case "png": return "image/png";
                case "gif": return "image/gif";
                case "jpg": return "image/jpeg";
                case "csv": return "text/csv";
                case "xls": return "application/vnd.ms-excel";
                case "xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                default: return "application/pdf";
            }
        }
    }
}

namespace DevExpress.DashboardExport {
    /// <summary>Writes dashboards to PDF, image or Excel files; the stand-in has no document renderer.</summary>
    public class DashboardExporter {
        public static readonly DashboardExporter Instance = new DashboardExporter();
    }
}
