// Stand-in for DevExpress.Utils (DevExpress's shared utility types): only the members the
// product's files call.
using System;
using System.IO;

namespace DevExpress.Utils {
    public enum DefaultBoolean { True = 0, False = 1, Default = 2 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ToolboxTabNameAttribute : Attribute {
        public ToolboxTabNameAttribute(string tabName) { TabName = tabName; }
        public string TabName { get; private set; }
    }

    public enum FormatType { None, Numeric, DateTime, Custom }
    /// <summary>How a value is shown: its kind and .NET format string.</summary>
    public class FormatInfo {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; }
        public string GetDisplayText(object value) {
            if(value == null) return string.Empty;
            var formattable = value as IFormattable;
            return FormatType != FormatType.None && formattable != null && !string.IsNullOrEmpty(FormatString)
                ? formattable.ToString(FormatString, null) : value.ToString();
        }
    }

    public static class Guard {
        public static void ArgumentNotNull(object value, string name) {
            if(value == null) throw new ArgumentNullException(name);
        }
    }

    public enum UrlAccessSecurityLevel { Unrestricted = 0, Medium = 1, High = 2 }

    /// <summary>Which URLs an exported document may pull resources from; one setting per process.</summary>
    public static class UrlAccessSecurityLevelSetting {
        public static UrlAccessSecurityLevel SecurityLevel { get; private set; }
        public static void SafeSetSecurityLevel(UrlAccessSecurityLevel level) { SecurityLevel = level; }
    }

    /// <summary>Turns a URL or path text into a Uri: absolute URLs as they are, the rest against a base path.</summary>
    public class UrlResolver {
        public static readonly UrlResolver Instance = new UrlResolver();
        public virtual Uri Resolve(string text, string basePath) {
            Uri uri;
            if(string.IsNullOrEmpty(text)) return null;
            if(Uri.TryCreate(text, UriKind.Absolute, out uri)) return uri;
            if(string.IsNullOrEmpty(basePath)) return null;
            return Uri.TryCreate(Path.Combine(basePath, text), UriKind.Absolute, out uri) ? uri : null;
        }
        public static Uri CreateUri(string text, string basePath, UrlResolver resolver) {
            return (resolver ?? Instance).Resolve(text, basePath);
        }
    }
}

namespace DevExpress.Utils.Design {
    [AttributeUsage(AttributeTargets.Class)]
    public class DXDocumentationProviderAttribute : Attribute {
        public DXDocumentationProviderAttribute(string name, string url) { Name = name; Url = url; }
        public string Name { get; private set; }
        public string Url { get; private set; }
    }
}

namespace DevExpress.Utils.Serializing {
    [AttributeUsage(AttributeTargets.Property)]
    public class XtraSerializablePropertyAttribute : Attribute { }
}
