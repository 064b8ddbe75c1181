/*
 * Adapts dashboard XML for the client and back, adding handling of the UserData element and of
 * resolved URLs to the base XmlToJsonAdapter. Patch turns the first child of UserData into text
 * and runs the base patch. If a URL resolver was given, it then adds URL elements to a Dashboard
 * root and a RequestUrl attribute to items and groups. UnPatch undoes these steps in reverse
 * order: it strips the URLs, runs the base unpatch, and parses the UserData text back into an
 * element. Every URL uses the dashboard id and resolver passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DevExpress.DataAccess.Native.Web;

namespace DevExpress.DashboardWeb.Native
{
    public class DashboardXmlToJsonAdapter : XmlToJsonAdapter
    {
        public const string Items = "Items";
        public const string ComponentNameAttribute = "ComponentName";

        private Func<string, IDictionary<string, object>, string> urlResolverCallback;
        private string dashboardId;

        public DashboardXmlToJsonAdapter(string[] collectionNames, IEnumerable<ArrayElementInfo> arrayElementNames, string dashboardId, Func<string, IDictionary<string, object>, string> urlResolverCallback) : base(collectionNames, arrayElementNames)
        {
            this.urlResolverCallback = urlResolverCallback;
            this.dashboardId = dashboardId;
        }

        public override void Patch(XElement itemsElement)
        {
            // Only the first child of UserData is kept. For example, <UserData><a/><b/></UserData>
            // becomes a UserData whose text is "<a />", and b is dropped.
            XElement userDataElement = itemsElement.Element("UserData");
            if(userDataElement != null && userDataElement.Elements().Count() > 0)
            {
                string value = userDataElement.Elements().FirstOrDefault().ToString();
                userDataElement.RemoveAll();
                userDataElement.Value = value;
            }
            // By this point UserData holds text only, so the base patch never sees its former
            // child elements.
            base.Patch(itemsElement);
            if(urlResolverCallback != null)
                AddUrls(itemsElement, dashboardId, urlResolverCallback);
        }

        public override void UnPatch(XElement itemsElement)
        {
            // URLs are removed before the base unpatch, mirroring Patch, which adds them after the
            // base patch.
            RemoveUrls(itemsElement);
            base.UnPatch(itemsElement);
            XElement userDataElement = itemsElement.Element("UserData");
            if (userDataElement != null)
            {
                // Text that is not well-formed XML, for example an empty UserData value, is what
                // Patch left untouched, so it is kept as it is.
                XElement element;
                try
                {
                    element = XElement.Parse(userDataElement.Value);
                }
                catch (System.Xml.XmlException)
                {
                    return;
                }
                // Replaces the text with the parsed element, restoring the child that Patch
                // serialized.
                userDataElement.RemoveAll();
                userDataElement.Add(element);
            }

        }

        private void AddUrls(XElement element, string dashboardId, Func<string, IDictionary<string, object>, string> urlResolverCallback)
        {
            // The page-level URLs are added only when the patched element itself is the Dashboard
            // root, while item URLs are added at any depth below it.
            if (element.Name == "Dashboard")
            {
                element.Add(new XElement("SelfUrl", urlResolverCallback("DashboardAction", new Dictionary<string, object>() { { "dashboardId", dashboardId } })));
                element.Add(new XElement("ItemDataUrl", urlResolverCallback("DashboardItemPostAction", null)));
                element.Add(new XElement("ColorSchemesUrl", urlResolverCallback("GetColoringSchemeAction", null)));
                element.Add(new XElement("DashboardPaletteUrl", urlResolverCallback("GetDashboardPaletteAction", null)));
                element.Add(new XElement("ConvertItemUrl", urlResolverCallback("ConvertItemAction", null)));
                element.Add(new XElement("FieldListUrl", urlResolverCallback("FieldListAction", null)));
                element.Add(new XElement("ParameterValuesUrl", urlResolverCallback("ParameterValuesAction", null)));
                element.Add(new XElement("DimensionUniqueValuesUrl", urlResolverCallback("DimensionUniqueValuesAction", null)));
                element.Add(new XElement("DimensionFilterItemsUrl", urlResolverCallback("DimensionFilterItemsAction", null)));
                element.Add(new XElement("DimensionFilterStringUrl", urlResolverCallback("DimensionFilterStringAction", null)));
                element.Add(new XElement("PerformExportUrl", urlResolverCallback("PerformExportAction", null)));
                element.Add(new XElement("GetDBSchemaUrl", urlResolverCallback("GetDBSchemaAction", null)));
                element.Add(new XElement("GetSelectStatementUrl", urlResolverCallback("GetSelectStatementAction", null)));
                element.Add(new XElement("GetDataPreviewUrl", urlResolverCallback("GetDataPreviewAction", null)));
                element.Add(new XElement("GetUnderlyingDataUrl", urlResolverCallback("GetUnderlyingDataAction", null)));
                element.Add(new XElement("GetMapShapeFileUrl", urlResolverCallback("GetMapShapeFileAction", null)));
            }
            // Each child of every Items element, at any depth, gets a RequestUrl naming this
            // dashboard and the item's ComponentName. An item without ComponentName gets a null
            // itemId.
            foreach (XElement itemElement in element.Descendants(Items).Elements())
            {
                itemElement.Add(new XAttribute("RequestUrl", urlResolverCallback("DashboardItemGetAction", new Dictionary<string, object>() { { "dashboardId", dashboardId },{ "itemId", (string)itemElement.Attribute(ComponentNameAttribute) } })));
            }
            // Children of Groups elements get the same kind of RequestUrl as items.
            foreach (XElement itemElement in element.Descendants("Groups").Elements())
            {
                itemElement.Add(new XAttribute("RequestUrl", urlResolverCallback("DashboardItemGetAction", new Dictionary<string, object>() { { "dashboardId", dashboardId }, { "itemId", (string)itemElement.Attribute(ComponentNameAttribute) } })));
            }
        }

        private void RemoveUrls(XElement element)
        {
            // Only the direct Items and Groups children of the element are searched here, not
            // deeper descendants.
            var itemNodes = element.Element(Items);
            if (itemNodes != null)
            {
                foreach (var xElement in itemNodes.Elements())
                    if (xElement.Attribute("RequestUrl") != null)
                        xElement.Attribute("RequestUrl").Remove();
            }
            var groupNodes = element.Element("Groups");
            if (groupNodes != null)
            {
                foreach (var xElement in groupNodes.Elements())
                    if (xElement.Attribute("RequestUrl") != null)
                        xElement.Attribute("RequestUrl").Remove();
            }
            
            // Names the same 16 elements that AddUrls adds to a Dashboard root, so each added URL
            // element is removed.
            CleanRemoveFromElement(element, "SelfUrl", "FieldListUrl", "ConvertItemUrl",
                "ParameterValuesUrl", "DimensionUniqueValuesUrl", "DimensionFilterItemsUrl", "DimensionFilterStringUrl",
                "PerformExportUrl", "ItemDataUrl", "ColorSchemesUrl", "DashboardPaletteUrl", "GetDBSchemaUrl", "GetSelectStatementUrl",
                "GetDataPreviewUrl", "GetUnderlyingDataUrl", "GetMapShapeFileUrl");
        }

        private void CleanRemoveFromElement(XElement element, params string[] tagsToRemove)
        {
            // Matching is by local name and ignores namespace.
            var copyElements = element.Elements().Where(x => !tagsToRemove.Contains(x.Name.LocalName)).ToList();
            // All child nodes are cleared and only the kept elements are added back, in their
            // original order. Text or comment nodes directly under the element are dropped with
            // the listed tags.
            element.RemoveNodes();
            element.Add(copyElements);
        }

    }
}
