using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CPPNativeProxy;
using PrireZa.Web.Base.Security;


namespace PrireZa.Web.Base.UI.Controllers
{
    /// <summary>
    /// Filter that checks the licence for each browser after an action has run.
    /// </summary>
    public class LicenseSecurity : ActionFilterAttribute
    {
        private static string Site;

        public bool GetLicense(ActionExecutedContext  filterContext)
        {


            // For per user and per seat licensing it is necessary to have additional licenses in Session state 
            // for each connecting client as well as other executing threads. This allows us to do Gets and Releases of license that 
            // are issued on a per user or per seat basis
            Guid clientId = GetClientId(filterContext);


            try
            {
                // Licence checks are keyed by the per-browser id taken from the LicenseID cookie.
                return LicensingHelper.CheckLicensing(clientId);
            }
            catch (Exception)
            {
                // When the licence check fails, all users are logged off and forms sign-out runs,
                // except in the PocketNurseCrib role. The exception is then rethrown either way.
                if (WxSystem.ApplicationRole != ContextHelper.ApplicationRoleType.PocketNurseCrib)
                {
                    WxSystem.UserManager.LogOffAll(false);
                    FormsAuthentication.SignOut();
                }
                
                throw;
                
            }
        }

        private Guid GetClientId(ActionExecutedContext filterContext)
        {
            Guid clientid;

            // A first visit gets a new id in a cookie on the forms-auth path that lasts about 50
            // years. A cookie value that is not a Guid makes the Guid constructor throw.
            if (filterContext.HttpContext.Request.Cookies["LicenseID"] == null)
            {
                clientid = System.Guid.NewGuid();
                HttpCookie cookie = new HttpCookie("LicenseID", clientid.ToString());
                cookie.Expires = DateTime.Now.AddYears(50);
                cookie.Path = FormsAuthentication.FormsCookiePath;
                filterContext.HttpContext.Response.Cookies.Add(cookie);

                return clientid;
            }
            else
            {
                clientid = new Guid(filterContext.HttpContext.Request.Cookies["LicenseID"].Value);
                return clientid;
            }
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
        }



        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            // The licence is checked after the action has executed and before the base filter
            // runs.
            GetLicense(filterContext);
            base.OnActionExecuted(filterContext);
        }
    }
}
