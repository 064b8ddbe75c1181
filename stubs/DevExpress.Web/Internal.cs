// Stand-in for DevExpress.Web.Internal and DevExpress.Web.Resources: JSON conversion for client
// objects, the client-UI control base and its (empty) resource registration, the MVC binder flag
// and setting a non-public field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace DevExpress.Web.Internal {
    /// <summary>State of the MVC extensions: set while a model binder runs.</summary>
    public static class MvcUtils {
        [ThreadStatic] static bool modelBinderProcessing;
        public static bool ModelBinderProcessing { get { return modelBinderProcessing; } set { modelBinderProcessing = value; } }
    }
    public static class ReflectionUtils {
        /// <summary>Sets a non-public instance field, declared on the object's type or a base type.</summary>
        public static void SetNonPublicInstanceFieldValue(object obj, string fieldName, object value) {
            for(Type t = obj.GetType(); t != null; t = t.BaseType) {
                FieldInfo field = t.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if(field != null) { field.SetValue(obj, value); return; }
            }
            throw new MissingFieldException(obj.GetType().FullName, fieldName);
        }
    }
    /// <summary>An object that lists its own JSON properties for the client.</summary>
    public interface IJSONCustomObject {
        int PropertiesCount { get; }
        string GetPropertyName(int index);
        object GetPropertyValue(int index);
    }
    public class JSONPropertyInfo {
        public JSONPropertyInfo(string name, Func<object> getter) { Name = name; Getter = getter; }
        public string Name { get; private set; }
        public Func<object> Getter { get; private set; }
    }

    /// <summary>JSON text to Hashtable/ArrayList/values and back.</summary>
    public static class HtmlConvertor {
        public static object FromJSON(string json) {
            if(string.IsNullOrEmpty(json)) return null;
            return ToLegacy(new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.DeserializeObject(json));
        }
        static object ToLegacy(object value) {
            var dict = value as IDictionary<string, object>;
            if(dict != null) {
                var table = new Hashtable();
                foreach(var p in dict) table[p.Key] = ToLegacy(p.Value);
                return table;
            }
            var array = value as object[];
            if(array != null) {
                var list = new ArrayList();
                foreach(object item in array) list.Add(ToLegacy(item));
                return list;
            }
            return value;
        }
        public static string ToJSON(object value) {
            var sb = new StringBuilder();
            Write(sb, value);
            return sb.ToString();
        }
        static void Write(StringBuilder sb, object value) {
            if(value == null || value is DBNull) { sb.Append("null"); return; }
            if(value is string || value is char || value is Guid) { WriteString(sb, value.ToString()); return; }
            if(value is bool) { sb.Append((bool)value ? "true" : "false"); return; }
            if(value is Enum) { WriteString(sb, value.ToString()); return; }
            if(value is DateTime) { WriteString(sb, ((DateTime)value).ToString("o", CultureInfo.InvariantCulture)); return; }
            if(value is IConvertible) { sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture)); return; }
            var custom = value as IJSONCustomObject;
            if(custom != null) {
                sb.Append('{');
                for(int i = 0; i < custom.PropertiesCount; i++) {
                    if(i > 0) sb.Append(',');
                    WriteString(sb, custom.GetPropertyName(i));
                    sb.Append(':');
                    Write(sb, custom.GetPropertyValue(i));
                }
                sb.Append('}');
                return;
            }
            var dict = value as IDictionary;
            if(dict != null) {
                sb.Append('{');
                bool first = true;
                foreach(DictionaryEntry e in dict) {
                    if(!first) sb.Append(',');
                    first = false;
                    WriteString(sb, Convert.ToString(e.Key, CultureInfo.InvariantCulture));
                    sb.Append(':');
                    Write(sb, e.Value);
                }
                sb.Append('}');
                return;
            }
            var list = value as IEnumerable;
            if(list != null) {
                sb.Append('[');
                bool first = true;
                foreach(object item in list) {
                    if(!first) sb.Append(',');
                    first = false;
                    Write(sb, item);
                }
                sb.Append(']');
                return;
            }
            sb.Append('{');
            bool firstProp = true;
            foreach(PropertyInfo p in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                if(p.GetIndexParameters().Length > 0) continue;
                if(!firstProp) sb.Append(',');
                firstProp = false;
                WriteString(sb, p.Name);
                sb.Append(':');
                Write(sb, p.GetValue(value, null));
            }
            sb.Append('}');
        }
        static void WriteString(StringBuilder sb, string s) {
            sb.Append(new JavaScriptSerializer().Serialize(s));
        }
    }

    /// <summary>The list of web themes a site offers.</summary>
    public class ThemesProvider {
    }

    /// <summary>Serves the DevExtreme icon font when asked for; the stand-in has no font to serve.</summary>
    public class DevExtremeFontProviderSubscriber : IHttpModuleSubscriber {
        readonly Func<bool> enabled;
        public DevExtremeFontProviderSubscriber(Func<bool> enabled) { this.enabled = enabled; }
        /// <summary>
        /// The enabled delegate is never called, and every request is declined with false, so
        /// nothing reaches ProcessRequest. The DevExpress subscriber instead claims the requests
        /// for the DevExtreme icon font and writes the font in ProcessRequest.
        /// </summary>
        public bool RequestRecipient(System.Web.HttpRequest request, RequestEvent requestEvent) { return false; }
        public void ProcessRequest() { }
    }
}

namespace DevExpress.Web.Resources {
    /// <summary>Base of the DevExtreme-based controls (dashboard, report designer).</summary>
    public abstract class ASPxWebClientUIControl : ASPxWebControl {
        public static void StaticInitialize() { }
        protected static bool UseDevExtremeFontHandler { get { return true; } }
        public string ColorScheme {
            get { return GetStringProperty("ColorScheme", "light"); }
            set { SetStringProperty("ColorScheme", "light", value); }
        }
        protected string UsefulColorScheme { get { return string.IsNullOrEmpty(ColorScheme) ? "light" : ColorScheme; } }
    }

    /// <summary>Client markup and script registration of the DevExtreme controls; no client resources ship here.</summary>
    public static class RegistrationUtils {
        public static string GetDxDesignerHtml() { return string.Empty; }
        public static string GetDxQueryBuilderHtml() { return string.Empty; }
        /// <summary>The text of an HTML resource embedded in the type's assembly, or empty when it has none.</summary>
        public static string GetHtmlResource(Type type, string resourceName) {
            using(Stream stream = type.Assembly.GetManifestResourceStream(resourceName)) {
                if(stream == null) return string.Empty;
                using(var reader = new StreamReader(stream)) return reader.ReadToEnd();
            }
        }
        /// <summary>
        /// Each Register method here has an empty body and adds no script or style sheet to the
        /// page. The DevExpress methods register the named DevExtreme and designer scripts and CSS
        /// with the page.
        /// </summary>
        public static void RegisterGlobalizeScript(Page page) { }
        public static void RegisterDevExtremeBaseScript(Page page, Type type) { }
        public static void RegisterDevExtremeWebWidgetsScript(Page page, Type type) { }
        public static void RegisterDevExtremeVizWidgetsScript(Page page, Type type) { }
        public static void RegisterDxDesignerScripts(Page page) { }
        public static void RegisterDxQueryBuilderScripts(Page page) { }
        public static void RegisterDevExtremeCss(Page page, Type type, string colorScheme) { }
        public static void RegisterDxDesignerCss(Page page, string colorScheme) { }
        public static void RegisterDxQueryBuilderCss(Page page, string colorScheme) { }
    }
    /// <summary>Culture data for the client's Globalize library; the stand-in has none, so empty objects.</summary>
    public static class CldrDataUtils {
        public static string GetSupplementalJson() { return "{}"; }
        public static string GetCldrDataJson(string cultureName, string twoLetterName) { return "{}"; }
    }
}
