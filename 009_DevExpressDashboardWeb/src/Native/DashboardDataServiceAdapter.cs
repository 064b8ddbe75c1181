/*
 * Turns JSON requests from the web dashboard client into calls on a DataService and serializes the
 * results back to JSON. Each public method parses the request into a hashtable, reads ids and
 * options from it, and often also parses it as XML to rebuild the dashboard or data source
 * documents the service needs. GetDashboard is shared by most methods. It uses a dashboard layout
 * sent inline in the request, and otherwise loads the dashboard by id from the storage.
 * GenerateGroupFilterItems rebuilds hierarchical filter items, with their parent links, for the
 * two dimension-filter methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DevExpress.DashboardCommon.Native.DashboardRestfulService;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Utils;
using System.Drawing;
using DevExpress.XtraPivotGrid.Data;
using DevExpress.Web.Internal;
using DevExpress.DashboardCommon;
using DevExpress.DashboardExport;
using DevExpress.DashboardCommon.Service;

namespace DevExpress.DashboardWeb.Native {
    /// <summary>
    /// Has no state of its own beyond the two collaborators, so each call depends only on its
    /// request and on what the storage and data service return.
    /// </summary>
    public class DashboardDataServiceAdapter {
        private readonly DataService dataService;
        private readonly IDashboardStorage dashboardStorage;

        /// <summary>
        /// Each construction calls UrlAccessSecurityLevelSetting.SafeSetSecurityLevel with Medium
        /// before any request is served.
        /// </summary>
        public DashboardDataServiceAdapter(IDashboardStorage dashboardStorage, DataService dataService) {
            this.dashboardStorage = dashboardStorage;
            this.dataService = dataService;
            UrlAccessSecurityLevelSetting.SafeSetSecurityLevel(UrlAccessSecurityLevel.Medium);
        }
        /// <summary>
        /// Asks the service to turn one dashboard item into another item type. The converted
        /// document's root element is patched with the dashboard id and UrlGenerator.Generate
        /// before it is turned into JSON.
        /// </summary>
        public string GetConvertedItem(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var dashboardId = (string)hashtable["dashboardId"];
            var itemId = (string)hashtable["itemId"];
            var destinationItemTypeName = (string)hashtable["destinationItemTypeName"];
            var dashboardDocument = GetDashboard(requestJson, hashtable);
            var convertedItemDocument = dataService.GetConvertedItem(dashboardDocument, dashboardId, itemId, destinationItemTypeName);
            XElement convertedItemElement = DashboardClientXmlAdapter.GetDashboardRootElement(convertedItemDocument);
            DashboardClientXmlAdapter.PatchDashboardXML(convertedItemElement, dashboardId, UrlGenerator.Generate);
            return JsonHelper.XmlToJson(convertedItemElement);
        }
        /// <summary>
        /// The request is parsed twice: as a hashtable for the scalar keys, and as XML so that the
        /// dataSourceJson subtree can be unpatched back into a data source document. A key that is
        /// absent reads as null from the Hashtable indexer.
        /// </summary>
        public string GetFieldList(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var dashboardId = (string)hashtable["dashboardId"];
            var dataSourceId = (string)hashtable["dataSourceId"];
            var dataMember = (string)hashtable["dataMember"];
            var fieldPath = (string)hashtable["fieldPath"];
            var xml = JsonHelper.JsonToXml(requestJson);
            var dataSourceDocument = DashboardClientXmlAdapter.UnpatchDataSource(xml.Element("dataSourceJson"));
            var parameters = (ArrayList)hashtable["parameters"];
            IEnumerable<DashboardParameterModel> parametersModel = QueryParametersConverter.ToParametersModel(parameters);
            var availableFields = dataService.GetFieldList(dashboardId, dataSourceId, dataSourceDocument, dataMember, parametersModel, fieldPath);
            return JsonHelper.ObjectToJson(availableFields);
        }
        /// <summary>
        /// Unlike its neighbours, this method parses the request with HtmlConvertor.FromJSON. The
        /// four member names default to an empty string when missing, so the lookup settings never
        /// hold null members.
        /// </summary>
        public string GetParameterValues(string requestJson) {
            var hashtable = (Hashtable)HtmlConvertor.FromJSON(requestJson);
            var dashboardId = (string)hashtable["dashboardId"];
            var dataSourceId = (string)hashtable["dataSourceId"];
            var dataMember = (string)hashtable["dataMember"] ?? string.Empty;
            var valueMember = (string)hashtable["valueMember"] ?? string.Empty;
            var displayMember = (string)hashtable["displayMember"] ?? string.Empty;
            var sortByMember = (string)hashtable["sortByMember"] ?? string.Empty;
            var sortOrder = (string)hashtable["sortOrder"];
            // A missing or empty sortOrder means Ascending. Any other value is parsed
            // case-insensitively, so "ascending" and "ASCENDING" both give Ascending. A name that
            // is not in the enum makes Enum.Parse throw.
            DimensionSortOrder orderEnum = string.IsNullOrEmpty(sortOrder) ? DimensionSortOrder.Ascending : (DimensionSortOrder)Enum.Parse(typeof(DimensionSortOrder), sortOrder, true);
            var parameters = (ArrayList)hashtable["parameters"];
            IEnumerable<DashboardParameterModel> parametersModel = QueryParametersConverter.ToParametersModel(parameters);
            var xml = JsonHelper.JsonToXml(requestJson);
            var dataSourceDocument = DashboardClientXmlAdapter.UnpatchDataSource(xml.Element("dataSourceJson"));
            var dynamicListLookUpSettings = new DynamicListLookUpSettings {
                DataMember = dataMember,
                ValueMember = valueMember,
                DisplayMember = displayMember,
                SortByMember = sortByMember,
                SortOrder = orderEnum
            };
            var availableFields = dataService.GetParameterValues(dashboardId, dataSourceId, dataSourceDocument, dynamicListLookUpSettings, parametersModel);
            return JsonHelper.ObjectToJson(availableFields);
        }
        /// <summary>
        /// Both the dataSourceJson and the dimension subtrees go through UnpatchDataSource before
        /// they are handed to the service.
        /// </summary>
        public string GetDimensionUniqueValues(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var dashboardId = (string)hashtable["dashboardId"];
            var dataSourceId = (string)hashtable["dataSourceId"];
            var dataMember = (string)hashtable["dataMember"] ?? string.Empty;
            var parameters = (ArrayList)hashtable["parameters"];
            var parametersModel = QueryParametersConverter.ToParametersModel(parameters);
            var xml = JsonHelper.JsonToXml(requestJson);
            var dataSourceDocument = DashboardClientXmlAdapter.UnpatchDataSource(xml.Element("dataSourceJson"));
            var dimensionDocument = DashboardClientXmlAdapter.UnpatchDataSource(xml.Element("dimension"));
            var uniqueValues = dataService.GetDimensionUniqueValues(dashboardId, dataSourceId, dataSourceDocument, dataMember, dimensionDocument, parametersModel);
            return JsonHelper.ObjectToJson(uniqueValues);
        }
        /// <summary>
        /// A missing "query" object gives an empty StateModel. previousState is rebuilt into linked
        /// filter items, or null when it is absent or empty.
        /// </summary>
        public string GetDimensionFilterString(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var hash = (Hashtable)hashtable["query"];
            string result = string.Empty;
            result = dataService.GetDimensionFilterString(GetDashboard(requestJson, hashtable),
                (string)hashtable["dashboardId"],
                (string)hashtable["itemId"],
                (string)hashtable["dimensionDataMember"],
                hash != null ? QueryParametersConverter.ToStateModel(hash) : new StateModel(),
                GenerateGroupFilterItems((ArrayList)hashtable["previousState"]));
            return JsonHelper.ObjectToJson(result);
        }
        /// <summary>
        /// The "branch" array holds integer positions into the rebuilt previousState list. Each
        /// position selects the item at that index, and the selected items are passed as
        /// grandParentItems. For example, branch [0, 3] yields { items[0], items[3] }.
        /// </summary>
        public string GetDimensionFilterItems(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var hash = (Hashtable)hashtable["query"];
            var items = GenerateGroupFilterItems((ArrayList)hashtable["previousState"]);
            var lowerHierarchyItemsInfo = (ArrayList)hashtable["branch"];
            object[] grandParentItems = null;
            if (lowerHierarchyItemsInfo != null && lowerHierarchyItemsInfo.Count > 0) {
                // The array is created as PivotGridFilterItem[] but held as object[], which array
                // covariance allows.
                grandParentItems = new PivotGridFilterItem[lowerHierarchyItemsInfo.Count];
                for (int i = 0; i < lowerHierarchyItemsInfo.Count; i++)
                    grandParentItems[i] = items[(int)lowerHierarchyItemsInfo[i]];
            }
            var returnedItems = dataService.GetDimensionFilterItems(GetDashboard(requestJson, hashtable),
                (string)hashtable["dashboardId"],
                (string)hashtable["itemId"],
                (string)hashtable["dimensionDataMember"],
                hash != null ? QueryParametersConverter.ToStateModel(hash) : new StateModel(),
                items,
                grandParentItems);
            return JsonHelper.ObjectToJson(returnedItems);
        }

        /// <summary>
        /// Rebuilds group filter items from a flat, depth-first list in which each entry carries
        /// Level, Value, Text, IsChecked and IsVisible. levelParents[k] holds the current parent
        /// for items at level k+1. It returns null when the input is null or empty.
        /// </summary>
        private IList<PivotGridFilterItem> GenerateGroupFilterItems(ArrayList items) {
            if (items == null || items.Count == 0)
                return null;
            var restoredItems = new List<PivotGridFilterItem>();
            var levelParents = new List<PivotGroupFilterItem>();
            foreach (Hashtable itemInfo in items) {
                var level = (int)itemInfo["Level"];
                var prevItem = restoredItems.Count > 0 ? (PivotGroupFilterItem)restoredItems[restoredItems.Count - 1] : null;
                // When an item goes deeper than the previous one, the previous item becomes the
                // parent for this level. It is appended if the level is new, and it replaces the
                // stored parent otherwise. Trace for the levels 0,1,2,1,2: the parents are none,
                // item0, item1, item0 (no change) and item3 (it replaces item1 at index 1).
                if ((levelParents.Count == 0) && (level > 0) || (levelParents.Count > 0) && (level > 0) && (((levelParents.Count - 1 < level) && (level != prevItem.Level)) || (level > prevItem.Level))) {
                    if (levelParents.Count < level)
                        levelParents.Add(prevItem);
                    else
                        levelParents[level - 1] = prevItem;
                }
                // Level-0 items get a null parent. IsChecked may be null, but IsVisible must be
                // present, because unboxing a missing value to bool throws.
                restoredItems.Add(new PivotGroupFilterItem(
                        (levelParents.Count == 0) || (level == 0) ? null : levelParents[level - 1],
                        level,
                        itemInfo["Value"],
                        (string)itemInfo["Text"],
                        (bool?)itemInfo["IsChecked"],
                        (bool)itemInfo["IsVisible"]
                    ));
            }
            return restoredItems;
        }
        /// <summary>
        /// Runs an export into a fresh MemoryStream, using the shared DashboardExporter and a new
        /// ExportUriResolver. Each "model" entry becomes an ExportModel keyed by its "name". A
        /// duplicate name makes Dictionary.Add throw.
        /// </summary>
        public ExportResponseInfo GetExportData(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var exportInfo = RequestArgsParser.ParseExportInfo(hashtable);
            var compositeExportLink = new ExportArgs() { ExportInfo = exportInfo, Stream = new MemoryStream(), Exporter = DashboardExporter.Instance, UriResolver = new ExportUriResolver() };
            var dashboardDocument = GetDashboard(requestJson, hashtable);
            var dashboardId = (string)hashtable["dashboardId"];
            var documentModel = (ArrayList)hashtable["model"];
            var documentModelDictionary = new Dictionary<string, ExportModel>();
            ExportModel exportModel;
            foreach (Hashtable model in documentModel) {
                exportModel = QueryParametersConverter.ToExportModel(model);
                documentModelDictionary.Add((string)model["name"], exportModel);
            }
            dataService.GetExportData(dashboardDocument, dashboardId, documentModelDictionary, compositeExportLink);
            // The service leaves the stream positioned at its end. Rewinding it lets the caller
            // read the exported bytes from the start instead of reading nothing.
            compositeExportLink.Stream.Seek(0, SeekOrigin.Begin);
            var fileFormat = RequestArgsParser.GetFileFormat(exportInfo.ExportOptions.FormatOptions);
            string contentType = RequestArgsParser.GetContentType(fileFormat, exportInfo.ExportOptions.FormatOptions.Format);
            // The stream is returned without being disposed, so the ExportResponseInfo and its
            // reader take over ownership.
            return new ExportResponseInfo(compositeExportLink.Stream, compositeExportLink.ExportInfo.ExportOptions.FileName, fileFormat, contentType); 
        }

        /// <summary>
        /// A missing "query" object gives an empty StateModel. The dashboard is either inline or
        /// loaded through GetDashboard.
        /// </summary>
        public string GetItemData(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var dashboardId = (string)hashtable["dashboardId"];
            var itemId = (string)hashtable["itemId"];
            var hash = (Hashtable)hashtable["query"];
            var state = hash != null ? QueryParametersConverter.ToStateModel(hash) : new StateModel();
            var dashboardDocument = GetDashboard(requestJson, hashtable);
            DashboardPaneContentEx result = dataService.GetItemData(dashboardDocument, dashboardId, itemId, state);
            return JsonHelper.ObjectToJson(result);
        }

        /// <summary>
        /// Each query parameter value is a separate JSON string, parsed on its own and stored under
        /// its key to form the state. The dashboard always comes from storage, never from the
        /// request.
        /// </summary>
        public string GetItemData(string dashboardId, string itemId, IDictionary<string, string> queryParamsJson) {
            var hashtable = new Hashtable();
            foreach (var param in queryParamsJson) {
                hashtable.Add((param.Key), HtmlConvertor.FromJSON(param.Value));
            }
            var state = QueryParametersConverter.ToStateModel(hashtable);
            var dashboardDocument = DashboardStorageAdapter.ValidateDashboard(dashboardStorage.LoadDashboard(dashboardId));
            DashboardPaneContentEx result = dataService.GetItemData(dashboardDocument, dashboardId, itemId, state);
            return JsonHelper.ObjectToJson(result);
        }


        /// <summary>
        /// A null colorization model gives an empty ColorScheme element, not an error. Each entry
        /// is saved as XML, and the element is patched and converted with JsonConverter.
        /// </summary>
        public string GetColoringScheme(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var dashboardId = (string)hashtable["dashboardId"];
            var itemId = (string)hashtable["itemId"];
            var parameters = (ArrayList)hashtable["parameters"];
            IEnumerable<DashboardParameterModel> parametersModel = QueryParametersConverter.ToParametersModel(parameters);
            var dashboardDocument = GetDashboard(requestJson, hashtable);
            var result = dataService.GetColorizationModel(dashboardDocument, dashboardId, itemId, parametersModel);
            var colorScheme = new XElement("ColorScheme");
            if (result != null) {
                foreach(ColorSchemeEntry colorSchemeEntry in result.GetColorSchemeEntries()) {
                    colorScheme.Add(colorSchemeEntry.SaveToXml());
                }
            }
            DashboardClientXmlAdapter.PatchElement(colorScheme);
            return JsonConverter.XmlToJson(colorScheme);
        }
        /// <summary>
        /// Needs only the dashboard id. Each colour is written as its ARGB integer; opaque red, for
        /// example, becomes -65536.
        /// </summary>
        public string GetDashboardPalette(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var dashboardId = (string)hashtable["dashboardId"];
            var result = dataService.GetDashboardPalette(dashboardId);
            var colorPalette = new XElement("ColorPalette");
            foreach (var c in result)
                colorPalette.Add(new XElement("Color", c.ToArgb()));
            DashboardClientXmlAdapter.PatchElement(colorPalette);
            return JsonConverter.XmlToJson(colorPalette);
        }
        /// <summary>
        /// columnValues and rowValues go through ParseValuesList, while columnNames is passed on as
        /// the raw ArrayList.
        /// </summary>
        public string GetUnderlyingData(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var dashboardId = (string)hashtable["dashboardId"];
            var itemId = (string)hashtable["itemId"];
            var dashboardDocument = GetDashboard(requestJson, hashtable);
            var hash = (Hashtable)hashtable["query"];
            var state = hash != null ? QueryParametersConverter.ToStateModel(hash) : new StateModel();
            var columnValues = QueryParametersConverter.ParseValuesList((ArrayList)hashtable["columnValues"]);
            var rowValues = QueryParametersConverter.ParseValuesList((ArrayList)hashtable["rowValues"]);
            var columnNames = (ArrayList)hashtable["columnNames"];
            var result = dataService.GetUnderlyingData(dashboardDocument, dashboardId, itemId, state, columnValues, rowValues, columnNames);
            return JsonHelper.ObjectToJson(result);
        }
        public string GetMapShapeFile(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var dashboardId = (string)hashtable["dashboardId"];
            var itemId = (string)hashtable["itemId"];
            var dashboardDocument = GetDashboard(requestJson, hashtable);
            DashboardPaneContentEx result = dataService.GetMapShapeFileModel(dashboardDocument, dashboardId, itemId);
            return JsonHelper.ObjectToJson(result);
        }
        /// <summary>
        /// A "dashboard" key in the request takes priority over dashboardId. The inline element is
        /// renamed to "Dashboard" and unpatched before it is wrapped in a new document. A stored
        /// dashboard is passed through ValidateDashboard.
        /// </summary>
        private XDocument GetDashboard(string requestJson, Hashtable requestHashtable) {
            if (requestHashtable.Contains("dashboard")) {
                var element = JsonHelper.JsonToXml(requestJson).Element("dashboard");
                element.Name = "Dashboard";
                DashboardClientXmlAdapter.UnpatchDashboardXML(element);
                return new XDocument(element);
            }
            else {
                var dashboardId = (string)requestHashtable["dashboardId"];
                return DashboardStorageAdapter.ValidateDashboard(dashboardStorage.LoadDashboard(dashboardId));
            }
        }
    }
}
