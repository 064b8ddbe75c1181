/*
 * Static accessors over the current request's session, plus one value kept in application state.
 * UserId, SiteId, SiteProfileList and AllowedSiteProfileList are filled lazily: when the session
 * has no usable value, the getter asks the business layer and stores the answer, so later reads in
 * the same session come from the session. Setters write straight to the session and skip the
 * business layer. Every member reads HttpContext.Current, so it needs an active request with
 * session state enabled.
 */
using PrireZa.Web.Base.Session;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ValviVik.CribMaster.Data;

namespace PrireZa.Web.Base
{
    public static class SessionVariables
    {
        #region Property ID Strings

        private const string SessionID_SessionManager = "SessionManager";
        private const string SessionID_ErrorMessage = "ErrorMessage";
        private const string Session_UserId = "Session_UserId";
        private const string Session_SiteId = "Session_SiteId";
        private const string Session_SiteProfileList = "Session_SiteProfileList";
        private const string SessionID_LoginErrorCode = "LoginErrorCode";

        #endregion Property ID Strings

        /// <summary>
        /// Reads application state, not the user's session, so all users share one instance. It
        /// returns null when nothing is stored under the key or the stored object does not
        /// implement IWebSession.
        /// </summary>
        public static IWebSession SessionManager
        {
            get
            {
                IWebSession sessionMgr = HttpContext.Current.Application[SessionID_SessionManager] as IWebSession;
                return sessionMgr;
            }
        }

        public static string ErrorMessage
        {
            get { return HttpContext.Current.Session[SessionID_ErrorMessage] as string; }
            set { HttpContext.Current.Session[SessionID_ErrorMessage] = value; }
        }

        public static string UserId
        {
            get
            {
                var userId = HttpContext.Current.Session[Session_UserId] as string;
                // Both null and an empty string trigger a reload. If ContextHelper also returns
                // empty, the empty value is stored and the helper is asked again on every read.
                if (string.IsNullOrEmpty(userId))
                {
                    userId = ValviVik.CribMaster.BOL.ContextHelper.UserID;
                    HttpContext.Current.Session[Session_UserId] = userId;
                }

                return userId;
            }
            set { HttpContext.Current.Session[Session_UserId] = value; }
        }

        public static string SiteId
        {
            get {
                var siteId = HttpContext.Current.Session[Session_SiteId] as string;
                // If the session no longer holds the Site Id (e.g. it expired),
                // obtain it again and store it in the session.
                if(string.IsNullOrEmpty(siteId)){
                    siteId = ValviVik.CribMaster.BOL.ContextHelper.SiteID;
                    // Once site Id is obtained then reset the Session to avoid this intervention
                    HttpContext.Current.Session[Session_SiteId] = siteId;
                }
                return siteId;
            }
            // The literal text "null" is stored as a real null. The next read then finds nothing
            // and reloads the site id from ContextHelper.
            set { HttpContext.Current.Session[Session_SiteId] = value == "null" ? null : value ; }
        }

        public static IList<SiteProfile> SiteProfileList
        {
            get
            {
                IList<SiteProfile> siteProfileList = HttpContext.Current.Session[Session_SiteProfileList] as IList<SiteProfile>;
                // Only null triggers the load. An empty list that is already cached is kept and
                // returned as is.
                if (siteProfileList == null) //first time it is called
                {
                    siteProfileList = ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.GetSiteProfileList();
                    HttpContext.Current.Session[Session_SiteProfileList] = siteProfileList;
                }
                return siteProfileList;
            }
            set
            {
                HttpContext.Current.Session[Session_SiteProfileList] = value;
            }
        }

        /// <summary>
        /// Uses an inline session key rather than one of the constants above.
        /// </summary>
        public static IList<SiteProfile> AllowedSiteProfileList {
            get {
                var allowedSiteProfileList = HttpContext.Current.Session["AllowedSiteProfileList"] as IList<SiteProfile>;
                if (allowedSiteProfileList == null)
                {

                    var securityManger = ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeAccessLevel;
                    // Access level 3 or higher loads every SiteProfile. Otherwise, with the crib
                    // security setting on, the site filter manager's list is used. Failing both,
                    // the read-only list is filtered by the site filter string and the employee's
                    // site id.
                    if (securityManger >= 3 && securityManger != null)
                    {
                        allowedSiteProfileList = Csla.WORMapper.WORMapperBusinessBase<SiteProfile>.GetAll();
                    }
                    else if(ValviVik.CribMaster.Data.Util.GlobalSettingsCache.CribSecurity)
                    {
                        // The as-cast yields null when the result is not an IList<SiteProfile>.
                        // That null is then stored, so the next read runs the whole lookup again.
                        allowedSiteProfileList = ValviVik.CribMaster.BOL.Managers.SiteFilterManager.GetList(typeof(SiteProfile),null, null, null) as IList<SiteProfile>;

                    }
                    else
                    {
                        allowedSiteProfileList = Csla.WORMapper.WORMapperBusinessBase<SiteProfile>.GetReadOnlyList(
                            ValviVik.CribMaster.BOL.Managers.SiteFilterManager.Global.GetSiteFilter(typeof(SiteProfile)).InFilterString, string.Empty,
                            ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID
                            );
                    }

                    // ToList copies the result into a new List<SiteProfile>, and that copy is what
                    // the session caches.
                    if (allowedSiteProfileList != null)
                        allowedSiteProfileList = allowedSiteProfileList.ToList();

                    HttpContext.Current.Session["AllowedSiteProfileList"] = allowedSiteProfileList;
                }



                return allowedSiteProfileList;
            }

            set
            {
                HttpContext.Current.Session["AllowedSiteProfileList"] = value;
            }
        }


        /// <summary>
        /// Uses the same session key as SessionManager.LoginErrorCode, so both properties read and
        /// write one entry.
        /// </summary>
        public static string LoginErrorCode
        {
            get { return HttpContext.Current.Session[SessionID_LoginErrorCode] as string; }
            set { HttpContext.Current.Session[SessionID_LoginErrorCode] = value; }
        }
    }
}
