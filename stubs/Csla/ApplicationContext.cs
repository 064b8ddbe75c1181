// Stand-in for CSLA .NET (Csla assembly): ApplicationContext, the per-call contexts and settings
// that the data portal and the business objects read.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Security.Principal;
using System.Threading;
using System.Web;

namespace Csla
{
    /// <summary>
    /// Context of the running code: user, local/client contexts, where the code runs and the
    /// data portal settings (appSettings CslaDataPortalProxy, CslaAuthentication, CslaAutoCloneOnUpdate).
    /// The contexts live in the current HttpContext under ASP.NET, otherwise per thread.
    /// </summary>
    public static class ApplicationContext
    {
        public enum ExecutionLocations { Client, Server }

        public enum LogicalExecutionLocations { Client, Server }

        [ThreadStatic] private static HybridDictionary _localContext;
        [ThreadStatic] private static HybridDictionary _clientContext;
        /// <summary>
        /// Kept in a thread-static field in this stub, so under ASP.NET it follows the thread
        /// rather than the request. CSLA keeps the logical location in LocalContext, which lives in
        /// HttpContext.Items there.
        /// </summary>
        [ThreadStatic] private static LogicalExecutionLocations _logicalLocation;
        private static ExecutionLocations _executionLocation = ExecutionLocations.Client;

        private static HybridDictionary GetContext(string key, ref HybridDictionary threadValue)
        {
            HttpContext http = HttpContext.Current;
            if (http != null)
            {
                var ctx = (HybridDictionary)http.Items[key];
                if (ctx == null)
                    http.Items[key] = ctx = new HybridDictionary();
                return ctx;
            }
            if (threadValue == null)
                threadValue = new HybridDictionary();
            return threadValue;
        }

        public static HybridDictionary LocalContext
        {
            get { return GetContext("Csla.LocalContext", ref _localContext); }
        }

        public static HybridDictionary ClientContext
        {
            get { return GetContext("Csla.ClientContext", ref _clientContext); }
        }

        public static IPrincipal User
        {
            get
            {
                HttpContext http = HttpContext.Current;
                return http != null ? http.User : Thread.CurrentPrincipal;
            }
            set
            {
                HttpContext http = HttpContext.Current;
                if (http != null)
                    http.User = value;
                Thread.CurrentPrincipal = value;
            }
        }

        /// <summary>Physical location; the local data portal keeps the client location.</summary>
        public static ExecutionLocations ExecutionLocation
        {
            get { return _executionLocation; }
        }

        internal static void SetExecutionLocation(ExecutionLocations location)
        {
            _executionLocation = location;
        }

        /// <summary>Server while code runs inside a data portal call.</summary>
        public static LogicalExecutionLocations LogicalExecutionLocation
        {
            get { return _logicalLocation; }
        }

        internal static void SetLogicalExecutionLocation(LogicalExecutionLocations location)
        {
            _logicalLocation = location;
        }

        public static string DataPortalProxy
        {
            get
            {
                string result = ConfigurationManager.AppSettings["CslaDataPortalProxy"];
                return string.IsNullOrEmpty(result) ? "Local" : result;
            }
        }

        public static Uri DataPortalUrl
        {
            get
            {
                string url = ConfigurationManager.AppSettings["CslaDataPortalUrl"];
                return string.IsNullOrEmpty(url) ? null : new Uri(url);
            }
        }

        public static string AuthenticationType
        {
            get
            {
                string result = ConfigurationManager.AppSettings["CslaAuthentication"];
                return result ?? "Csla";
            }
        }

        public static bool AutoCloneOnUpdate
        {
            get
            {
                string result = ConfigurationManager.AppSettings["CslaAutoCloneOnUpdate"];
                return string.IsNullOrEmpty(result) || bool.Parse(result);
            }
        }
    }
}
