using System;
using System.Web;
using System.Text.RegularExpressions;
using PrireZa.Web.Base.Extensions;

namespace PrireZa.Web.Base.Session
{
    /// <summary>
    /// Provides the global, controller and page session storages.
    /// </summary>
    public class CMSession
    {
        /// <summary>
        /// Gets the global session page storage.
        /// </summary>
        public static SessionPage Global
        {
            get {
                // The storage is created on first use and then kept for the rest of the session.
                if (HttpContext.Current.Session["CMSession_global"] == null)
                    HttpContext.Current.Session["CMSession_global"] = new SessionPage();
                return HttpContext.Current.Session["CMSession_global"] as SessionPage;
            }
        }

        /// <summary>
        /// Gets the session page storage associated with the controller.
        /// </summary>
        public static SessionPage Controller
        {
            get
            {
                if (HttpContext.Current.Session["CMSession_controller"] == null)
                    HttpContext.Current.Session["CMSession_controller"] = new SessionPage();
                var result = HttpContext.Current.Session["CMSession_controller"] as SessionPage;
                // The type is set on every access, so this shared instance always prefixes by
                // controller when reached through this property.
                result.SessionType = SessionPage.eSessionType.Controller;
                return result;
            }
        }

        /// <summary>
        /// Gets the session page storage associated with the controller page id.
        /// </summary>
        public static SessionPage Page
        {
            get
            {
                if (HttpContext.Current.Session["CMSession_page"] == null)
                    HttpContext.Current.Session["CMSession_page"] = new SessionPage();
                var result = HttpContext.Current.Session["CMSession_page"] as SessionPage;
                result.SessionType = SessionPage.eSessionType.Page;
                return result;
            }
        }

        /// <summary>
        /// Gets the page id of the controller page id.
        /// </summary>
        public static string GetPageId()
        {
            string resource = HttpContext.Current.Request.Params["pageId"];
            // Without a pageId parameter, the id falls back to controller, action and id joined by
            // underscores. For Items/Edit/5 that gives "Items_Edit_5", and a missing id gives
            // "Items_Edit_".
            if (string.IsNullOrEmpty(resource))
                resource = string.Format("{0}_{1}_{2}",
                    HttpContext.Current.Request.RequestContext.RouteData.Values["controller"],
                    HttpContext.Current.Request.RequestContext.RouteData.Values["Action"],
                    HttpContext.Current.Request.RequestContext.RouteData.Values["Id"]);
            // Repeated pageId values arrive comma-joined, so only the first one is used.
            if (resource.IndexOf(',') > 0)
                resource = resource.Split(',')[0];
            // Convert illegal characters to empty
            resource = Regex.Replace(resource.Replace('-', '_'), @"[^0-9a-zA-Z_]+", "");
            return resource;
        }

        /// <summary>
        /// Gets controller name of the controller.
        /// </summary>
        public static string GetController()
        {
            // The trailing underscore separates the controller name from the stored key.
            string result = string.Format("{0}_",
                HttpContext.Current.Request.RequestContext.RouteData.Values["controller"]);
            // Convert illegal characters to empty
            result = Regex.Replace(result.Replace('-', '_'), @"[^0-9a-zA-Z_]+", "");
            return result;
        }
    }

    /// <summary>
    /// Subclass of HttpSessionState that prefixes the keys with a unique page id allows
    /// each page to have its own key=value.
    /// </summary>
    public class SessionPage : System.Web.HttpSessionStateBase
    {
        public enum eSessionType
        {
            None,
            Controller,
            Page
        }

        eSessionType _sessionType = eSessionType.None;
        public eSessionType SessionType { 
            get { return _sessionType; } 
            set { _sessionType = value; } 
        }

        /// <summary>
        /// This hides the base indexer rather than overriding it. Access through an
        /// HttpSessionStateBase reference skips the prefixing.
        /// </summary>
        public new object this[string key]
        {
            get
            {
                // The prefix keeps equal keys from different controllers or pages apart. With
                // controller "Items", key "filter" becomes "Items_filter". Global storage has type
                // None and uses the key unchanged.
                if (SessionType == eSessionType.Controller) key = CMSession.GetController() + key; else if (SessionType == eSessionType.Page) key = CMSession.GetPageId() + key;
                return HttpContext.Current.Session.Page<object>(key);
            }
            set
            {
                if (SessionType == eSessionType.Controller) key = CMSession.GetController() + key; else if (SessionType == eSessionType.Page) key = CMSession.GetPageId() + key;
                HttpContext.Current.Session.Page(key, value);
            }
        }

        public void Register(string[] keys, string pageId = null)
        {
            // Without an explicit pageId, keys are registered under the same prefix the indexer
            // uses.
            if (string.IsNullOrEmpty(pageId))
            {
                if (SessionType == eSessionType.Controller) pageId = CMSession.GetController(); else if (SessionType == eSessionType.Page) pageId = CMSession.GetPageId();
            }
            HttpContext.Current.Session.Register(keys, pageId);
        }
    }
}
