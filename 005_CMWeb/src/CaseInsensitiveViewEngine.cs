using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Web.Hosting;
using System.Web.Mvc;

namespace CMWeb
{
    /// <summary>
    /// Razor engine that finds a view whatever the case of its folder and file name, as the
    /// Windows file system does: the menu and the pages name screens in any case
    /// ("/SUPPLIER/GRIDPROPERTIES") and Mono's file system tells the cases apart.
    /// </summary>
    internal class CaseInsensitiveViewEngine : RazorViewEngine
    {
        static readonly ConcurrentDictionary<string, string> paths = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        protected override bool FileExists(ControllerContext controllerContext, string virtualPath)
        {
            return ActualPath(virtualPath) != null;
        }

        protected override IView CreateView(ControllerContext controllerContext, string viewPath, string masterPath)
        {
            return base.CreateView(controllerContext, ActualPath(viewPath) ?? viewPath, masterPath);
        }

        protected override IView CreatePartialView(ControllerContext controllerContext, string partialPath)
        {
            return base.CreatePartialView(controllerContext, ActualPath(partialPath) ?? partialPath);
        }

        /// <summary>The virtual path of the file as it is spelled on disk; null when there is none.</summary>
        static string ActualPath(string virtualPath)
        {
            string found;
            if (paths.TryGetValue(virtualPath, out found))
                return found;
            string dir = HostingEnvironment.MapPath("~/");
            string actual = "~";
            foreach (string part in virtualPath.TrimStart('~', '/').Split('/'))
            {
                if (part == "..")
                {
                    dir = Path.GetDirectoryName(dir);
                    actual = actual.Substring(0, actual.LastIndexOf('/'));
                    continue;
                }
                string entry = Directory.Exists(dir) ? Directory.GetFileSystemEntries(dir).Select(Path.GetFileName)
                    .FirstOrDefault(e => e.Equals(part, StringComparison.OrdinalIgnoreCase)) : null;
                if (entry == null)
                    return null;
                dir = Path.Combine(dir, entry);
                actual += "/" + entry;
            }
            return File.Exists(dir) ? paths[virtualPath] = actual : null;
        }
    }
}
