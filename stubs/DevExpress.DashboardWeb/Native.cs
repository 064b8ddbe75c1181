// Stand-in for the rest of DevExpress.DashboardWeb.Native: JSON and client-XML conversion, the
// DXDD.axd request handling (URLs, action dispatch to 009's adapters) and small helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.Script.Serialization;
using System.Xml.Linq;
using DevExpress.DashboardCommon;
using DevExpress.DashboardCommon.Server;
using DevExpress.DashboardCommon.Service;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native.Web;
using DevExpress.DataAccess.Sql;
using DevExpress.Web.Internal;

namespace DevExpress.DashboardWeb.Native {
    public interface IDataSessionConsumer {
        string GetDataSessionId();
    }
    /// <summary>Where the SQL wizard gets connection parameters and the custom SQL verdict from.</summary>
    public interface IServiceDataConnectionParametersProvider {
        DataConnectionParametersBase RaiseConfigureDataConnection(string dashboardId, string connectionName, string dataSourceName, DataConnectionParametersBase connectionParameters);
        DataConnectionParametersBase RaiseHandleConnectionError(string dashboardId, string dataSourceName, ConnectionErrorEventArgs args);
        void RaiseValidateCustomSql(string dashboardId, ValidateDashboardCustomSqlQueryEventArgs args);
    }

    /// <summary>DevExpress's own licence check of the dashboard control: the stand-in holds no licence, so it grants none.</summary>
    public class DXDashboardLicenseProvider : LicenseProvider {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
            if(allowExceptions) throw new LicenseException(type, instance, "No DevExpress dashboard licence is available.");
            return null;
        }
    }

    /// <summary>
    /// JSON text to and from Hashtables, objects and XML. In the XML form, "@name" keys are
    /// attributes, other keys child elements (an array gives one element per value), "#text" the
    /// element's own text; JsonToXml puts the top-level keys under a "Root" element.
    /// </summary>
    public static class JsonHelper {
        const string TextKey = "#text";
        public static Hashtable JsonToHashtable(string json) { return (Hashtable)HtmlConvertor.FromJSON(json); }
        public static string ObjectToJson(object value) { return HtmlConvertor.ToJSON(value); }
        public static string XmlToJson(XElement element) { return new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(ToObject(element)); }
        public static XElement JsonToXml(string json) {
            return ToElement("Root", new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.DeserializeObject(json));
        }
        static object ToObject(XElement element) {
            if(!element.HasAttributes && !element.HasElements) return element.Value;
            var result = new Dictionary<string, object>();
            foreach(XAttribute a in element.Attributes()) result["@" + a.Name.LocalName] = a.Value;
            foreach(var group in element.Elements().GroupBy(e => e.Name.LocalName)) {
                List<XElement> items = group.ToList();
                result[group.Key] = items.Count == 1 ? ToObject(items[0]) : (object)items.Select(ToObject).ToList();
            }
            string text = string.Concat(element.Nodes().OfType<XText>().Select(t => t.Value));
            if(text.Trim().Length > 0) result[TextKey] = text;
            return result;
        }
        static XElement ToElement(string name, object value) {
            var element = new XElement(name);
            var dict = value as IDictionary<string, object>;
            if(dict == null) {
                if(value != null) element.Value = ToText(value);
                return element;
            }
            foreach(var p in dict) {
                if(p.Key == TextKey) element.Add(new XText(ToText(p.Value)));
                else if(p.Key.StartsWith("@")) element.SetAttributeValue(p.Key.Substring(1), ToText(p.Value));
                else if(p.Value is object[]) { foreach(object item in (object[])p.Value) element.Add(ToElement(p.Key, item)); }
                else element.Add(ToElement(p.Key, p.Value));
            }
            return element;
        }
        static string ToText(object value) {
            if(value == null) return string.Empty;
            if(value is bool) return (bool)value ? "true" : "false";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
    public static class JsonConverter {
        public static string XmlToJson(XElement element) { return JsonHelper.XmlToJson(element); }
    }

    /// <summary>Dashboard XML in the client's shape (collections as Item1.., service links) and back.</summary>
    public static class DashboardClientXmlAdapter {
        static readonly string[] CollectionNames = { "Items", "Groups", "DataSources", "Parameters", "Queries", "CalculatedFields" };
        static DashboardXmlToJsonAdapter Create(string dashboardId, Func<string, IDictionary<string, object>, string> urlResolverCallback) {
            return new DashboardXmlToJsonAdapter(CollectionNames, new ArrayElementInfo[0], dashboardId, urlResolverCallback);
        }
        public static XElement GetDashboardRootElement(XDocument document) { return document.Root; }
        public static void PatchDashboardXML(XElement element, string dashboardId, Func<string, IDictionary<string, object>, string> urlResolverCallback) {
            Create(dashboardId, urlResolverCallback).Patch(element);
        }
        public static void UnpatchDashboardXML(XElement element) { Create(null, null).UnPatch(element); }
        public static void PatchElement(XElement element) { Create(null, null).Patch(element); }
        /// <summary>A data source sent alone: its kind comes back from its ItemType, its collections are restored.</summary>
        public static XElement UnpatchDataSource(XElement element) {
            var copy = new XElement(element);
            XAttribute type = copy.Attribute("ItemType");
            if(type != null) {
                copy.Name = type.Value;
                type.Remove();
            }
            new XmlToJsonAdapter(CollectionNames, null).UnPatch(copy);
            return copy;
        }
    }

    public static class DataSourceStorageAdapter {
        /// <summary>A SQL data source that carries its own connection parameters (credentials), not just a connection name.</summary>
        public static bool DataSourceHasSensitiveInfo(IDashboardDataSource dataSource) {
            var sql = dataSource as SqlDataSource;
            return sql != null && sql.ConnectionParameters != null;
        }
    }

    public static class FileHelper {
        public static string GetResolvedXmlPath(string path) {
            return path.StartsWith("~") && HostingEnvironment.IsHosted ? HostingEnvironment.MapPath(path) : Path.GetFullPath(path);
        }
        public static string LoadFromFile(string path) { return File.ReadAllText(path); }
    }

    /// <summary>The client's UI strings per two-letter language; no DevExpress client strings ship here, so each language has none.</summary>
    public static class LocalizationInitializer {
        public class LocalizationTable {
            public Dictionary<string, string> this[string twoLetterLanguageName] { get { return new Dictionary<string, string>(); } }
        }
        public static LocalizationTable GetLocalization() { return new LocalizationTable(); }
    }

    /// <summary>URLs of the dashboard handler's actions: "{app}/DXDD.axd?action=...&amp;name=value".</summary>
    public static class UrlGenerator {
        public static string Generate(string actionName) { return Generate(actionName, null); }
        public static string Generate(string actionName, IDictionary<string, object> parameters) {
            string root = HttpRuntime.AppDomainAppVirtualPath ?? "/";
            if(!root.EndsWith("/")) root += "/";
            var url = new StringBuilder(root + ASPxDashboard.DefaultHandlerUri + "?action=" + Uri.EscapeDataString(actionName));
            if(parameters != null)
                foreach(var p in parameters)
                    url.Append("&" + Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture) ?? string.Empty));
            return url.ToString();
        }
    }

    /// <summary>Runs the dashboard client's actions on the adapters over one service provider (storage, data, SQL wizard).</summary>
    public class ActionExecutor {
        readonly IDashboardServiceProvider provider;
        DashboardStorageAdapter storage;
        DashboardDataServiceAdapter data;
        DataSourceWizardAdapter wizard;
        public ActionExecutor(IDashboardServiceProvider provider) { this.provider = provider; }
        public void EnsureAdapters(IDataSessionConsumer consumer) {
            if(storage == null) storage = new DashboardStorageAdapter(provider.DashboardStorage, UrlGenerator.Generate);
            if(data == null) data = new DashboardDataServiceAdapter(provider.DashboardStorage, new DataService(provider.DataEventsProvider, provider.DataServiceConfigurator));
            if(wizard == null) wizard = new DataSourceWizardAdapter((IServiceDataConnectionParametersProvider)provider, provider.DBSchemaProvider);
        }
        public string Execute(string action, string method, NameValueCollection query, Func<string> body) {
            EnsureAdapters(null);
            switch(action) {
                case "GetDashboardsAction": return storage.GetDashboards();
                case "DashboardAction": return method == "POST" ? storage.SaveDashboard(query["dashboardId"], body()) : storage.LoadDashboard(query["dashboardId"]);
                case "CreateDashboardAction": return storage.CreateNewDashboard(body());
                case "GetDataSourcesAction":
                    return JsonHelper.ObjectToJson(provider.DataSourceStorage.GetDataSourcesID().Select(id => new ServerResourceInfo { id = id, name = id }));
                case "GetDBSchemaAction": return wizard.GetDBSchema(body());
                case "GetSelectStatementAction": return wizard.GetSelectStatement(body());
                case "GetDataPreviewAction": return wizard.GetDataPreview(body());
                case "DashboardItemGetAction":
                    var queryJson = query.AllKeys.Where(k => k != "action" && k != "dashboardId" && k != "itemId").ToDictionary(k => k, k => query[k]);
                    return data.GetItemData(query["dashboardId"], query["itemId"], queryJson);
                case "DashboardItemPostAction": return data.GetItemData(body());
                case "GetColoringSchemeAction": return data.GetColoringScheme(body());
                case "GetDashboardPaletteAction": return data.GetDashboardPalette(body());
                case "ConvertItemAction": return data.GetConvertedItem(body());
                case "FieldListAction": return data.GetFieldList(body());
                case "ParameterValuesAction": return data.GetParameterValues(body());
                case "DimensionUniqueValuesAction": return data.GetDimensionUniqueValues(body());
                case "DimensionFilterItemsAction": return data.GetDimensionFilterItems(body());
                case "DimensionFilterStringAction": return data.GetDimensionFilterString(body());
                case "GetUnderlyingDataAction": return data.GetUnderlyingData(body());
                case "GetMapShapeFileAction": return data.GetMapShapeFile(body());
                default: throw new HttpException(404, string.Format("The dashboard action \"{0}\" is unknown.", action));
            }
        }
        public ExportResponseInfo Export(string requestJson) {
            EnsureAdapters(null);
            return data.GetExportData(requestJson);
        }
        /// <summary>Exports as the postback asks and sends the file as the response.</summary>
        public void PreformExport(string eventArgument) {
            WriteFile(Export(eventArgument), HttpContext.Current.Response);
        }
        internal static void WriteFile(ExportResponseInfo info, HttpResponse response) {
            response.Clear();
            response.ContentType = info.ContentType;
            response.AddHeader("Content-Disposition", "attachment; filename=\"" + info.FileName + "." + info.FileFormat + "\"");
            info.Stream.CopyTo(response.OutputStream);
            response.End();
        }
    }

    /// <summary>Answers DXDD.axd requests: the query's action with the request body; failures as JSON errors.</summary>
    public class RequestManager {
        readonly ActionExecutor executor;
        public RequestManager(ActionExecutor executor) { this.executor = executor; }
        public void ProcessRequest(HttpContext context) {
            try {
                string body;
                using(var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
                if(context.Request.QueryString["action"] == "PerformExportAction") {
                    ActionExecutor.WriteFile(executor.Export(body), context.Response);
                    return;
                }
                string result = executor.Execute(context.Request.QueryString["action"], context.Request.HttpMethod, context.Request.QueryString, () => body);
                context.Response.ContentType = "application/json";
                context.Response.Write(result);
            } catch(Exception e) {
                DashboardExceptionHelper.HandleException(e, new HttpResponseWrapper(context.Response));
            }
        }
    }
}
