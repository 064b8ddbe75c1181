/*
 * Converts dashboards between the storage's XML form and the JSON sent to the client, validating
 * each document on the way. Loading validates the stored XML and patches a copy with client URLs
 * before converting it to JSON. Saving and creating go the other way: JSON becomes XML, the client
 * patch is removed, and the result is validated before the storage receives it. Bad input becomes
 * an HttpException with status 400 or 404. Creation works only when the storage also implements
 * IEditableDashboardStorage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using DevExpress.DashboardCommon;
using DevExpress.DashboardCommon.Server;

namespace DevExpress.DashboardWeb.Native {
    public class DashboardStorageAdapter   {
        readonly IDashboardStorage storage;
        /// <summary>
        /// Maps an action name and route values to a URL, both for each listed dashboard and for
        /// the links patched into loaded dashboards.
        /// </summary>
        readonly Func<string, IDictionary<string, object>, string> urlResolverCallback;
        IEditableDashboardStorage EditableStorage { get { return storage as IEditableDashboardStorage; } }
        public DashboardStorageAdapter(IDashboardStorage storage, Func<string, IDictionary<string, object>, string> urlResolverCallback) {
            if(storage == null) {
                throw new HttpException(500, "Dashboard storage is can`t be null");
            }
            this.storage = storage;
            this.urlResolverCallback = urlResolverCallback;
        }
        public string GetDashboards() {
            if(storage == null) {
                throw new HttpException(400, "Operation is not allowed.");
            }
            // A null list from the storage counts as empty, so the result is an empty JSON array.
            // A dashboard without a name is listed under its ID.
            IEnumerable<DashboardInfo> dashboardInfo = storage.GetAvailableDashboardsInfo() ?? new DashboardInfo[0];
            var dashboards = dashboardInfo.Select(info => new ServerResourceInfo() { id = info.ID, name = info.Name ?? info.ID, url = urlResolverCallback("DashboardAction", new Dictionary<string, object> { { "dashboardId", info.ID } }) });
            return JsonHelper.ObjectToJson(dashboards);
        }
        public string LoadDashboard(string id) {
            var dashboard = storage.LoadDashboard(id);
            if(dashboard == null) {
                throw new HttpException(404, string.Format("The dashboard \"{0}\" is not found.", id));
            }
            // Validation round-trips the XML through a Dashboard object, so the JSON is built from
            // the re-serialized document rather than from the stored one.
            dashboard = ValidateDashboard(dashboard);
            if(dashboard == null) {
                throw new HttpException(404, string.Format("The dashboard \"{0}\" is broken.", id));
            }
            return ConvertDashboardXmlToJson(id, dashboard);
        }
        public string SaveDashboard(string id, string json) {
            XDocument dashboardForStorage;
            try {
                XElement dashboardXml = JsonHelper.JsonToXml(json);
                DashboardClientXmlAdapter.UnpatchDashboardXML(dashboardXml);
                dashboardXml.Name = "Dashboard";
                dashboardForStorage = new XDocument(dashboardXml);
            } catch {
                throw new HttpException(400, string.Format("The dashboard \"{0}\" JSON is broken.", id));
            }
            dashboardForStorage = ValidateDashboard(dashboardForStorage);
            if (dashboardForStorage == null) {
                throw new HttpException(400, string.Format("The dashboard \"{0}\" is broken.", id));
            }
            // Only the validated, re-serialized document is stored, and the response is built from
            // that same document rather than from the incoming JSON.
            storage.SaveDashboard(id, dashboardForStorage);
            return ConvertDashboardXmlToJson(id, dashboardForStorage);
        }
        public string CreateNewDashboard(string requestJson) {
            if(EditableStorage != null) {
                Hashtable hashtable = JsonHelper.JsonToHashtable(requestJson);
                string name = (string)hashtable["name"];
                XElement element = JsonHelper.JsonToXml(requestJson).Element("dashboard");
                element.Name = "Dashboard";
                DashboardClientXmlAdapter.UnpatchDashboardXML(element);
                XDocument doc = ValidateDashboard(new XDocument(element));
                if(doc == null) {
                    throw new HttpException(400, string.Format("The dashboard \"{0}\" is broken.", name));
                }
                // The storage chooses the new id. The dashboard is then reloaded by that id, so
                // the client receives it exactly as a later load would return it.
                string id = EditableStorage.AddDashboard(doc, name);
                string dashboardJson = LoadDashboard(id);
                return string.Format("{{ \"dashboardId\": \"{0}\", \"dashboard\": {1} }}", id, dashboardJson);
            }
            throw new HttpException(400, "The dashboard creation is not allowed.");
        }
        string ConvertDashboardXmlToJson(string id, XDocument dashboard) {
            // Patching works on a copy, so the caller's document, such as the one just saved,
            // stays in storage form.
            var dashboardCopy = new XDocument(dashboard);
            XElement dashboardRootElement = DashboardClientXmlAdapter.GetDashboardRootElement(dashboardCopy);
            DashboardClientXmlAdapter.PatchDashboardXML(dashboardRootElement, id, urlResolverCallback);
            return JsonHelper.XmlToJson(dashboardRootElement);
        }
        /// <summary>
        /// Returns null for any document that cannot be loaded into a Dashboard.
        /// DashboardUnsafeConnectionException passes through, so callers see that case as an
        /// exception rather than as a broken dashboard.
        /// </summary>
        public static XDocument ValidateDashboard(XDocument document) {
            Dashboard dashboard = null;
            DataSourceConversionManager conversionManager = new DataSourceConversionManager();
            try {
                dashboard = new Dashboard();
                dashboard.LoadFromXDocument(document);
                conversionManager.Initialize(null, dashboard);
                // Unless PassCredentials is set, any data source that DataSourceStorageAdapter
                // reports as holding sensitive information rejects the whole dashboard.
                if(!DashboardConfigurator.PassCredentials)
                    foreach(IDashboardDataSource ds in dashboard.DataSources) {
                        if(DataSourceStorageAdapter.DataSourceHasSensitiveInfo(ds)) {
                            throw new DashboardUnsafeConnectionException(ds.Name);
                        }
                    }
                return dashboard.SaveToXDocument();
            } catch(DashboardUnsafeConnectionException unsafeEx) {
                throw unsafeEx;
            } catch {
                return null;
            } finally {
                // Both objects are disposed whether the method returns a document, returns null or
                // rethrows.
                conversionManager.Dispose();
                if (dashboard != null)
                    dashboard.Dispose();
            }
        }
    }
}
