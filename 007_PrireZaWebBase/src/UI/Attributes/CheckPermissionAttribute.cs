using PrireZa.Web.Base.Security;
using System.Web;
using System.Web.Mvc;

namespace PrireZa.Web.Base.UI.Attributes
{
    /// <summary>
    /// AllowMultiple lets several instances apply to one action, and each one must authorise the
    /// request.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
    public class CheckPermissionAttribute : AuthorizeAttribute
    {
        /// <summary>
        /// Localized once, when the attribute is created, in the culture current at that moment.
        /// </summary>
        private string _errorMsg = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("AuthorizationDenied");

        public CheckPermissionAttribute()
        {
        }
        private AuthorizationActions _action;
        private System.Type _objectType;

        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            bool isAuthorized = false;

            // Uses the CSLA principal rather than httpContext.User for the authentication check.
            if (!Csla.ApplicationContext.User.Identity.IsAuthenticated)  //if not authenticated, go straight to Login Page
                return isAuthorized;
            HttpRequestBase request = httpContext.Request;
            string userName = httpContext.User.Identity.Name;

            var view = PrireZa.Web.Base.Managers.ViewManager.Global.GetView(request.RequestContext.RouteData);

            // When no view resolves for the route, the request is denied.
            if (view != null)
                isAuthorized = view.IsEnabled(this, null);
            return isAuthorized;
        }

        /// <summary>
        /// Authenticated users get an error result instead of the base handling, which would send
        /// them back to login.
        /// </summary>
        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            //This check is to fix an bug, where MVC tries to redirect to login if user is not authorized
            if (filterContext.HttpContext.User.Identity.IsAuthenticated)
            {
                // Guarded because adding an existing key throws, and several instances of this
                // attribute can reject the same request.
                if (!filterContext.RouteData.DataTokens.ContainsKey("IsErrorPage"))
                    filterContext.RouteData.DataTokens.Add("IsErrorPage", true);

                filterContext.HttpContext.Session["ExceptionMessage"] = _errorMsg;
                
                // The first html or javascript type ends the loop. An xml type sets a 401 but the
                // loop goes on, so a later html or javascript type replaces it.
                // A request without an Accept header accepts any type (HTTP), so it gets the page.
                foreach (string type in filterContext.HttpContext.Request.AcceptTypes ?? new[] { "*/*" })
                {
                    if (type.Contains("html") || type.Contains("*/*"))
                    {
                        // Ajax requests get the "_Error" view; other requests get the full "Error"
                        // view.
                        if (filterContext.HttpContext.Request.IsAjaxRequest())
                            filterContext.Result = new ViewResult
                                {
                                    ViewName = "_Error"
                                };
                        else
                            filterContext.Result = new ViewResult
                                {
                                    ViewName = "Error"
                                };
                        break;
                    }
                    else if (type.Contains("javascript"))
                    {
                        filterContext.Result = new JsonResult
                            {
                                Data = new
                                    {
                                        Success = false,
                                        Message = "Access denied."
                                    }
                            };
                        break;
                    }
                    else if (type.Contains("xml"))
                    {
                        // This is for list requests, not much benefit on showing 
                        // the error as a toast
                        filterContext.Result = new HttpUnauthorizedResult();
                    }
                } //foreach (string type in filterContext.HttpContext.Request.AcceptTypes)   
                if (filterContext.Result == null)
                    filterContext.Result = new HttpUnauthorizedResult();
            } //if (filterContext.HttpContext.User.Identity.IsAuthenticated)
            else
            {
                // Otherwise redirect to login page to get
                // authenticated
                base.HandleUnauthorizedRequest(filterContext);
            }
        }
    }
}
