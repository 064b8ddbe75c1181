// Stand-in for ASP.NET Web Optimization (System.Web.Optimization); not served by any registry here.
// A bundle is a list of site files (virtual paths; "{version}" and "*" in a file name match the files
// of the site folder). With optimizations off, Scripts.Render/Styles.Render write one tag per file;
// with them on, one tag for the bundle's own path, which BundleModule answers with the files joined
// and the bundle's transforms applied. Nothing is cached and no minifier but CssMinify's is run.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Hosting;

[assembly: System.Web.PreApplicationStartMethod(typeof(System.Web.Optimization.BundleModule), "Start")]

namespace System.Web.Optimization
{
    public interface IBundleTransform
    {
        void Process(BundleContext context, BundleResponse response);
    }

    public class BundleContext
    {
        public BundleContext(HttpContextBase context, BundleCollection collection, string bundleVirtualPath)
        {
            HttpContext = context;
            BundleCollection = collection;
            BundleVirtualPath = bundleVirtualPath;
        }

        public HttpContextBase HttpContext { get; private set; }
        public BundleCollection BundleCollection { get; private set; }
        public string BundleVirtualPath { get; private set; }
    }

    public class BundleResponse
    {
        public string Content { get; set; }
        public string ContentType { get; set; }
        /// <summary>The virtual paths of the files joined in Content.</summary>
        public IList<string> Files { get; set; }
    }

    public class Bundle
    {
        private readonly List<string> includes = new List<string>();

        public Bundle(string virtualPath) { Path = virtualPath; }

        public string Path { get; private set; }
        public IList<IBundleTransform> Transforms { get; } = new List<IBundleTransform>();

        public Bundle Include(params string[] virtualPaths)
        {
            includes.AddRange(virtualPaths);
            return this;
        }

        /// <summary>The virtual paths of the bundle's files that exist, in the order included; wildcards expanded in name order.</summary>
        public IList<string> EnumerateFiles()
        {
            List<string> files = new List<string>();
            foreach (string include in includes)
            {
                int slash = include.LastIndexOf('/');
                string dir = include.Substring(0, slash + 1), name = include.Substring(slash + 1);
                string physicalDir = BundleTable.MapPath(dir);
                if (!Directory.Exists(physicalDir))
                    continue;
                if (name.IndexOf('*') < 0 && name.IndexOf("{version}", StringComparison.Ordinal) < 0)
                {
                    if (File.Exists(System.IO.Path.Combine(physicalDir, name)))
                        files.Add(include);
                    continue;
                }
                Regex pattern = new Regex("^" + Regex.Escape(name).Replace(@"\{version}", @"\d+(?:\.\d+)*(?:-[A-Za-z][\w-]*)?").Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase);
                files.AddRange(Directory.GetFiles(physicalDir).Select(f => System.IO.Path.GetFileName(f)).Where(f => pattern.IsMatch(f))
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).Select(f => dir + f));
            }
            return files.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>The bundle's files joined, then passed through its transforms in order.</summary>
        public BundleResponse GenerateBundleResponse(BundleContext context)
        {
            IList<string> files = EnumerateFiles();
            string ext = files.Count == 0 ? "" : System.IO.Path.GetExtension(files[0]).ToLowerInvariant();
            BundleResponse response = new BundleResponse
            {
                Files = files,
                Content = string.Join("\n", files.Select(f => File.ReadAllText(BundleTable.MapPath(f)))),
                ContentType = ext == ".js" ? "text/javascript" : ext == ".css" ? "text/css" : "text/plain"
            };
            foreach (IBundleTransform t in Transforms)
                t.Process(context, response);
            return response;
        }
    }

    public class BundleCollection : IEnumerable<Bundle>
    {
        private readonly List<Bundle> bundles = new List<Bundle>();

        public void Add(Bundle bundle)
        {
            bundles.RemoveAll(b => string.Equals(b.Path, bundle.Path, StringComparison.OrdinalIgnoreCase));
            bundles.Add(bundle);
        }

        public Bundle GetBundleFor(string bundleVirtualPath)
        {
            return bundles.FirstOrDefault(b => string.Equals(b.Path, bundleVirtualPath, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<Bundle> GetEnumerator() { return bundles.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return bundles.GetEnumerator(); }
    }

    public static class BundleTable
    {
        private static bool? enableOptimizations;

        public static BundleCollection Bundles { get; } = new BundleCollection();

        /// <summary>Set, or else on where the site is not compiled for debugging.</summary>
        public static bool EnableOptimizations
        {
            get { return enableOptimizations ?? (HttpContext.Current != null && !HttpContext.Current.IsDebuggingEnabled); }
            set { enableOptimizations = value; }
        }

        /// <summary>The file of a "~/" path in the site folder (the program's folder outside a web host).</summary>
        internal static string MapPath(string virtualPath)
        {
            string root = HostingEnvironment.ApplicationPhysicalPath ?? AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(root, virtualPath.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>The URL of a "~/" path.</summary>
        internal static string Url(string virtualPath)
        {
            return HttpRuntime.AppDomainAppVirtualPath != null ? VirtualPathUtility.ToAbsolute(virtualPath) : virtualPath.TrimStart('~');
        }

        /// <summary>The tags for the paths: a bundle's own path or its files, a path that is no bundle as it is.</summary>
        internal static IHtmlString Render(string tagFormat, string[] paths)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string path in paths)
            {
                Bundle bundle = Bundles.GetBundleFor(path);
                IEnumerable<string> urls = bundle == null || EnableOptimizations ? new[] { path } : bundle.EnumerateFiles();
                foreach (string url in urls)
                    sb.AppendFormat(tagFormat, HttpUtility.HtmlAttributeEncode(Url(url))).Append("\r\n");
            }
            return new HtmlString(sb.ToString());
        }
    }

    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths) { return BundleTable.Render("<script src=\"{0}\"></script>", paths); }
    }

    public static class Styles
    {
        public static IHtmlString Render(params string[] paths) { return BundleTable.Render("<link href=\"{0}\" rel=\"stylesheet\"/>", paths); }
    }

    /// <summary>Drops comments and the white space CSS does not need.</summary>
    public class CssMinify : IBundleTransform
    {
        public void Process(BundleContext context, BundleResponse response)
        {
            string css = Regex.Replace(response.Content ?? "", @"/\*.*?\*/", "", RegexOptions.Singleline);
            css = Regex.Replace(css, @"\s+", " ");
            css = Regex.Replace(css, @"\s*([{};,>])\s*", "$1");
            css = Regex.Replace(css, @":\s+", ":");
            response.Content = css.Replace(";}", "}").Trim();
            response.ContentType = "text/css";
        }
    }

    /// <summary>Answers a request for a bundle's path with the bundle's response; registered when the site starts.</summary>
    public class BundleModule : IHttpModule
    {
        public static void Start() { HttpApplication.RegisterModule(typeof(BundleModule)); }

        public void Init(HttpApplication application)
        {
            application.PostResolveRequestCache += (sender, e) =>
            {
                HttpContext context = ((HttpApplication)sender).Context;
                Bundle bundle = BundleTable.Bundles.GetBundleFor(context.Request.AppRelativeCurrentExecutionFilePath);
                if (bundle == null)
                    return;
                BundleResponse response = bundle.GenerateBundleResponse(new BundleContext(new HttpContextWrapper(context), BundleTable.Bundles, bundle.Path));
                context.Response.ContentType = response.ContentType;
                context.Response.Write(response.Content);
                ((HttpApplication)sender).CompleteRequest();
            };
        }

        public void Dispose() { }
    }
}
