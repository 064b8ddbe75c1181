using System;
using System.IO;
using System.Linq;
using System.Web.Mvc;

namespace CMWeb.Util
{
    /// <summary>
    /// Razor engine that finds a view whatever the case of its controller and action in the address
    /// (the menu names screens such as "/REPORTS/EMPLOYEEREPORT/EMPLOYEEREPORT"): the file system
    /// the site runs on here tells case apart, Windows' does not.
    /// </summary>
    internal class CaseInsensitiveViewEngine : RazorViewEngine
    {
        protected override bool FileExists(ControllerContext controllerContext, string virtualPath)
        {
            return Resolve(controllerContext, virtualPath) != null;
        }

        protected override IView CreateView(ControllerContext controllerContext, string viewPath, string masterPath)
        {
            return base.CreateView(controllerContext, Resolve(controllerContext, viewPath) ?? viewPath, masterPath);
        }

        protected override IView CreatePartialView(ControllerContext controllerContext, string partialPath)
        {
            return base.CreatePartialView(controllerContext, Resolve(controllerContext, partialPath) ?? partialPath);
        }

        /// <summary>The view's virtual path in the case of the files, null when there is no such file.</summary>
        static string Resolve(ControllerContext controllerContext, string virtualPath)
        {
            string[] parts = virtualPath.Split('/');
            string dir = controllerContext.HttpContext.Server.MapPath(parts[0] + "/");
            for (int i = 1; i < parts.Length; i++)
            {
                if (!Directory.Exists(dir))
                    return null;
                string entry = Directory.GetFileSystemEntries(dir).FirstOrDefault(e => string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase));
                if (entry == null)
                    return null;
                parts[i] = Path.GetFileName(entry);
                dir = entry;
            }
            return File.Exists(dir) ? string.Join("/", parts) : null;
        }
    }
}
