/*
 * Static helpers for the web application's shared setup. Initialize copies the upper-case search
 * option from the cached desktop settings into SQLHelper. The other members build objects or types
 * from name strings, expose shared DataHelper and UserManager instances, and resolve the theme and
 * the application role. Theme members read and write a per-user cookie through
 * HttpContext.Current, so they work only while a request is being handled. GetSiteProfileTheme
 * looks up the user's site profile and stores the result through the CurrentTheme setter.
 * ApplicationRole derives a role from the APPID app setting and keeps it in
 * ContextHelper.ApplicationRole, where later reads find it.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Web;
using Microsoft.Win32;
using Csla.WORMapper;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace PrireZa.Web.Base.UI
{
    public class WxSystem
    {
        #region "Member Fields"

        private const string CurrentThemeCookieKeyPrefix = "theme";
        /// <summary>
        /// Shared by every caller in the AppDomain once the UserManager property has created it.
        /// </summary>
        private static UserManager _userManager = null;

        #endregion "Member Fields"

        #region "Public Methods"

        /// <summary>
        /// Initialize
        /// </summary>
        public static void Initialize()
        {
            /* Set ForceUpperCaseSearch based on whatever were cached for desktop use since WebApp do not have the GUI options interface */
            SQLHelper.ForceUpperCaseSearch = LocalSettingsCache.Get(@"Options\Performance", "ForceUpperCase", false);
        }

        /// <summary>
        /// CreateClassByName, instantiate a class by name
        /// </summary>
        /// <param name="PartialAssemblyName"></param>
        /// <param name="QualifiedClassName"></param>
        /// <returns></returns>
        public static object CreateClassByName(string PartialAssemblyName, string QualifiedClassName)
        {
            // Loads the assembly by partial name, finds the type by its full name and calls its
            // public parameterless constructor; if the assembly or the type is not found, a null
            // reaches the next call and ends in an exception rather than a null result.
            return Activator.CreateInstance(Assembly.LoadWithPartialName(PartialAssemblyName).GetType(QualifiedClassName));
        }

        public static object CreateClassByName(string QualifiedClassName)
        {
            // Type.GetType without an assembly name searches only the calling assembly and
            // mscorlib, so a name such as "Grid" resolves only as CribMaster.Web.UI.Grid within
            // this assembly.
            Type type = Type.GetType("CribMaster.Web.UI." + QualifiedClassName);
            if (type != null)
                return Activator.CreateInstance(type);
            else
                throw new Exception("Cannot create instance of type " + QualifiedClassName);
        }

        public static Type GetDataType(string EntityName)
        {
            string name = EntityName;
            // Example: "EMPLOYEE" becomes "ValviVik.CribMaster.Data.EMPLOYEE,ValviVik.CribMaster.Data".
            // A dotted name gets the BOL assembly if it contains the BOL namespace, and the data
            // assembly otherwise. A name that already has a comma is used unchanged.
            if (!EntityName.Contains("."))
                name = "ValviVik.CribMaster.Data." + EntityName + ",ValviVik.CribMaster.Data";
            else if (!EntityName.Contains(","))
                name = string.Format("{0},{1}", EntityName, EntityName.Contains("ValviVik.CribMaster.BOL") ? "ValviVik.CribMaster.BOL" : "ValviVik.CribMaster.Data");

            // The lookup ignores letter case and returns null instead of throwing when the type or
            // its assembly cannot be found.
            return Type.GetType(name, false, true);

        }
        #endregion "Public Methods"

        #region "Public Properties"

        public static DataHelper DataHelper
        {
            get
            {
                return DataHelper.Global;
            }
        }

        public static UserManager UserManager
        {
            get
            {
                // Created on first read and kept in the static field, so later reads get the same
                // instance.
                if (_userManager == null)
                    _userManager = new UserManager();

                return _userManager;
            }
        }

        #endregion "Public Properties"

        #region "Protected or Private Properties"

        /// <summary>
        /// Request and Response below go through this property; HttpContext.Current is null outside
        /// an HTTP request, so none of them can be used then.
        /// </summary>
        private static HttpContext Context
        {
            get
            {
                return HttpContext.Current;
            }
        }

        private static HttpRequest Request
        {
            get
            {
                return Context.Request;
            }
        }

        private static HttpResponse Response
        {
            get
            {
                return Context.Response;
            }
        }

        #endregion "Protected or Private Properties"

        #region Theme Load/Persist

        private static string DefaultTheme
        {
            get
            {
                // A missing WebTheme setting, or one equal to "CribMaster" in any letter case,
                // gives "CMTheme2016"; any other value, even an empty one, is returned as
                // configured.
                if (ConfigurationManager.AppSettings["WebTheme"] == null || ConfigurationManager.AppSettings["WebTheme"].ToString().Equals("CribMaster", StringComparison.CurrentCultureIgnoreCase))
                    return "CMTheme2016";
                else
                    return ConfigurationManager.AppSettings["WebTheme"].ToString();
            }
        }

        public static string CurrentThemeCookieKey
        {
            get
            {
                // Each user id gets its own cookie name, e.g. user id "42" gives "theme42".
                return CurrentThemeCookieKeyPrefix + ContextHelper.UserID;
            }
        }

        public static string CurrentTheme
        {
            get
            {
                // The theme the setter wrote in the user's cookie, else DefaultTheme.
                HttpCookie cookie = Request.Cookies[CurrentThemeCookieKey];
                string currentTheme = cookie == null ? string.Empty : cookie.Value;
                return string.IsNullOrEmpty(currentTheme) ? DefaultTheme : currentTheme;
            }
            set
            {
                // Indexing Response.Cookies adds the cookie to the response if it is not there
                // yet; it expires one day from now, after which the getter falls back to
                // DefaultTheme.
                Response.Cookies[CurrentThemeCookieKey].Value = value;
                Response.Cookies[CurrentThemeCookieKey].Expires = DateTime.Now.AddDays(1);
            }
        }

        public static string GetSiteProfileTheme()
        {
            string siteProfileTheme = DefaultTheme;
            // With no user id, nothing is looked up, the cookie is left as it is, and DefaultTheme
            // is returned.
            if (!string.IsNullOrEmpty(ContextHelper.UserID))
            {
                EMPLOYEE employee = EMPLOYEE.Get(ContextHelper.UserID);
                var siteProfile = SiteProfile.Get(employee.EmployeeSiteID);
                if (siteProfile != null)
                {
                    // When the site's own profile has no theme, its parent site's profile is used;
                    // only one parent level is checked.
                    if (string.IsNullOrEmpty(siteProfile.DefaultTheme) && !string.IsNullOrEmpty(siteProfile.ParentSiteID))
                        siteProfile = SiteProfile.Get(siteProfile.ParentSiteID);

                    siteProfileTheme = siteProfile.DefaultTheme;
                }
                // The cookie gets DefaultTheme when the profile gives no theme, while the method
                // returns the profile's value as found.
                CurrentTheme = string.IsNullOrEmpty(siteProfileTheme) ? DefaultTheme : siteProfileTheme;
            }
            return siteProfileTheme;
        }

        #endregion Theme Load/Persist

        public static ContextHelper.ApplicationRoleType ApplicationRole
        {
            get
            {
                // None means no role is set yet; the first read picks one from APPID and stores it
                // in ContextHelper, so later reads skip this block.
                if (ContextHelper.ApplicationRole == ContextHelper.ApplicationRoleType.None)
                {
                    string appID = ConfigurationManager.AppSettings["APPID"];
                    if (string.IsNullOrEmpty(appID))
                        appID = "CRIBMASTER";

                    // WEB is tested before ADMIN, so an APPID such as "WEBADMIN" gives WxUser; a
                    // missing APPID defaults to "CRIBMASTER" and gives CribMasterUser.
                    if (appID.IndexOf("WEB", StringComparison.OrdinalIgnoreCase) >= 0)
                        ContextHelper.ApplicationRole = ContextHelper.ApplicationRoleType.WxUser;
                    else if (appID.IndexOf("ADMIN", StringComparison.OrdinalIgnoreCase) >= 0)
                        ContextHelper.ApplicationRole = ContextHelper.ApplicationRoleType.CribMasterAdmin;
                    else
                        ContextHelper.ApplicationRole = ContextHelper.ApplicationRoleType.CribMasterUser;
                }

                return ContextHelper.ApplicationRole;
            }
            set
            {
                string appID = ConfigurationManager.AppSettings["APPID"];
                if (string.IsNullOrEmpty(appID))
                    appID = "CRIBMASTER";

                // Assignments are ignored when APPID contains WEB, so the role of such an app
                // cannot be changed through this setter.
                if (appID.IndexOf("WEB", StringComparison.OrdinalIgnoreCase) < 0)
                    ContextHelper.ApplicationRole = value;
            }
        }

    }   //end of class WxSystem

}
