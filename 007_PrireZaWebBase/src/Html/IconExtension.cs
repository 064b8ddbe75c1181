/*
 * Renders an SVG icon file as MVC HTML wrapped in a span with class 'icon'. A value containing "~"
 * is mapped as a path, while any other value names a file in the icons folder. Library icons are
 * cut down by regex to their path tags and rebuilt inside a fixed 32x32 svg root. Any
 * htmlAttributes properties are then set on the root element. If a step throws, the exception is
 * caught and the span wraps the markup built so far, which is empty if loading failed.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;

using Csla;
namespace PrireZa.Web.Base.Html {
    public static class IconExtension {
        public static MvcHtmlString Icon(
                this HtmlHelper htmlHelper,
                string icon, object htmlAttributes = null) {
            var dictionaryAttributes = new Dictionary<string, object>();
            var path = "";
            bool isFromLibrary = false;
            // A "~" anywhere selects an app-relative path, so "home" maps to
            // ~/Content/Images/icons/home.svg and is flagged for the library rewrite.
            if(icon.Contains("~")) {
                path = HttpContext.Current.Server.MapPath(icon);
            } else {
                path = HttpContext.Current.Server.MapPath("~/Content/Images/icons/" + icon + ".svg");
                isFromLibrary = true;
            }
           
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, Load does not fetch external entities or DTDs that the file
            // references.
            xmlDoc.XmlResolver = null;
            string xmlString = "";

            try {
                xmlDoc.Load(path);
                string namespaceString = "http://www.w3.org/2001/XMLSchema-instance&#8221"; // MUST use same namespace prefix in htmlAttributes

                XmlSchema schema = new XmlSchema();
                schema.Namespaces.Add("xsi", namespaceString);

                xmlString = xmlDoc.OuterXml;

                if(isFromLibrary) {
                    string pattern = @"\<\?.*?\?\>|\b(version|xmlns:xlink)\=\'.*?\'|\<\/?\b(defs)\>";
                    string xmlReplacement = @"";
                    // Double quotes become single quotes so that the patterns below, which all
                    // match '...' values, apply to every attribute.
                    xmlString = xmlString.Replace("\"", "'");


                    string valX = "";

                    string replacement = "";
                    string pattern2 = @"\<\/?\b(path).*?\>";
                    string pattern3 = "\\b(transform)\\=\\'.*?\\'";
                    string pattern4 = " \\b(fill)\\=\\'.*?\\'";
                    string pattern5 = "\\b(sketch:type)\\=\\'.*?\\'";

                    // Every opening and closing path tag is collected, and their concatenation
                    // becomes the icon body.
                    MatchCollection myMatchCollection = Regex.Matches(xmlString, pattern2);
                    List<string> myStringArray = myMatchCollection.Cast<Match>().Select(match => match.Value).ToList();

                    foreach(string replace in myStringArray) {
                        valX += replace.ToString();
                    }
                    // Only attributes named "id" are renamed to "class".
                    valX = Regex.Replace(valX.ToString(), @"(?<=\s)id\=", "class=");
                    // pattern4 needs a leading space, so it removes " fill='...'" together with
                    // its separator.
                    valX = Regex.Replace(valX, pattern4, replacement);
                    valX = Regex.Replace(valX, pattern5, replacement);


                    // Only the first transform attribute found in the whole document is kept.
                    string values = Regex.Match(xmlString, pattern3).ToString();

                    // More than two matched tags, such as two paths with separate closing tags,
                    // are wrapped in a g element that carries the transform. Otherwise the
                    // transform is inserted before each "></", which occurs only when a path has a
                    // separate closing tag.
                    if(myStringArray.Count() > 2) {
                        if(values != "")
                            valX = string.Format("<g {1}>{0}</g>", valX, values);
                        else
                            valX = string.Format("<g>{0}</g>", valX);
                    } else {
                        if(values != "")
                            valX = valX.Replace("></", values + "></");
                    }

                    // The file's own root attributes are dropped, and every library icon gets a
                    // 32px size and a 0 0 32 32 viewBox.
                    xmlString = "<svg width='32px' height='32px' viewBox='0 0 32 32' xmlns='http://www.w3.org/2000/svg'>" + valX + "</svg>";

                }

                // The attributes are applied to xmlDoc (for library icons, reloaded from the rebuilt
                // markup) and its OuterXml is taken again afterwards. Each property value is cast
                // to string.
                if(htmlAttributes != null) {
                    // Reloading makes xmlDoc match the rewritten markup, so the attributes land on
                    // the new root and not on the original one.
                    if(isFromLibrary)
                        xmlDoc.LoadXml(xmlString);
                    var attListProperties = htmlAttributes.GetType().GetProperties();
                    foreach(var info in attListProperties) {
                        if(xmlDoc.DocumentElement.Attributes[info.Name] != null)
                            xmlDoc.DocumentElement.Attributes[info.Name].Value = (string)info.GetValue(htmlAttributes, null);
                        else {
                            XmlAttribute theAttribute = xmlDoc.CreateAttribute(info.Name, namespaceString);
                            theAttribute.Value = (string)info.GetValue(htmlAttributes, null);
                            xmlDoc.DocumentElement.Attributes.Append(theAttribute);
                        }
                    }
                    xmlString = xmlDoc.OuterXml;
                }
            } catch(Exception ex) {
            }
            var xml = new MvcHtmlString("<span class='icon'>" + xmlString + "</span>");
            return xml;
        }
    }
}
