using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PrireZa.Web.Base.Extensions;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.Security;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.BOL.WxUser.SecurityManager;
using ValviVik.CribMaster.BOL.Managers;
using System.Diagnostics;
using Debug = System.Diagnostics.Debug;
using DevExpress.Web;
using PrireZa.Web.Base.Resources;
using System.Text;
using System.Web.Routing;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Util;
using Csla;
using Csla.Core;
using Csla.Validation;

#region Licensing related Imports
using ValviVik.CPPNativeProxy;

#endregion
namespace PrireZa.Web.Base.UI.Controllers
{
    [HandleError]
    public class BaseController : Controller
    {
        #region protected

        private string _action = string.Empty;

        public const string VIEWFLAGS = "ViewFlags";
        public const string SESSION_KEY = "_lastObject";

        private static ValidationSettings currencyValidationSettings;
        private static ValidationSettings modelValidationSettings;

        /// <summary>
        /// Matched without regard to case. These variables carry cookies or credentials, so they
        /// are kept out of the detail log.
        /// </summary>
        private static readonly string[] SensitiveServerVariables = { "HTTP_COOKIE", "ALL_HTTP", "ALL_RAW", "AUTH_PASSWORD", "HTTP_AUTHORIZATION" };

        protected override void OnException(ExceptionContext filterContext)
        {
            // Marked as handled up front. The DevExpress callback branch below resets this so the
            // exception carries on. What is written below is the whole answer: the result an
            // earlier [HandleError] set is not run after it.
            filterContext.ExceptionHandled = true;
            filterContext.Result = new EmptyResult();

            // An anti-forgery failure on Account/Login for a user who is already signed in, such
            // as a stale login form, goes to Home instead of the error page. This assumes the
            // controller and action route values are present.
            if (filterContext.Exception is HttpAntiForgeryException && filterContext.RouteData.Values["controller"].ToString().Equals("Account", StringComparison.CurrentCultureIgnoreCase)
                   && filterContext.RouteData.Values["action"].ToString().Equals("Login", StringComparison.CurrentCultureIgnoreCase)
                   && filterContext.RequestContext.HttpContext.Request.IsAuthenticated)
            {
                filterContext.Result = RedirectToAction("Index", "Home");
                return;
            }

            //Log the exception
            ValviVik.CribMaster.Util.WxException.LogException(filterContext.Exception);
            // The innermost exception's message is what users see. A persistence exception is
            // replaced with the update-conflict text.
            Exception ex = ValviVik.CribMaster.Util.ExceptionHelper.GetInnermostException(filterContext.Exception);
            string exceptionMessage = ex.Message;
            if (ValviVik.CribMaster.Util.ExceptionHelper.GetInnermostException(filterContext.Exception) is Wilson.ORMapper.PersistenceException)
                exceptionMessage = WebKeywords.UpdateConflictMessage;

            // pass exception to Global controller.
            filterContext.Controller.TempData["Exception"] = ex;
            filterContext.Controller.TempData["ExceptionMessage"] = exceptionMessage;
            // The stack trace comes from the outer exception, not from the innermost one stored
            // above.
            filterContext.Controller.TempData["StackTrace"] = filterContext.Exception.StackTrace;


            // Licence and permission errors are marked as error pages; the branches below write
            // the page or message.
            if (filterContext.Exception is LicenseException || filterContext.Exception is PermissionException)
            {
                // ContainsKey guards Add, which throws on a duplicate key. The flag may already
                // have been set by the branch above.
                if (!filterContext.RouteData.DataTokens.ContainsKey("IsErrorPage"))
                    filterContext.RouteData.DataTokens.Add("IsErrorPage", true);
            }

            // A child action rendered inside a parent view gets the partial error view, so a whole
            // error page is not nested in the parent.
            if (filterContext.RouteData.DataTokens["ParentActionViewContext"] != null && filterContext.RouteData.DataTokens["ParentActionViewContext"] is ViewContext)
            {
                PartialView("_Error").ExecuteResult(this.ControllerContext);
            }
            else if (Request.IsAjaxRequest())
            {
                // Ajax callers receive just the message as plain text.
                System.Web.HttpResponseBase response = filterContext.RequestContext.HttpContext.Response;
                response.Write(exceptionMessage);
                response.ContentType = "text/plain";
            }
            else  if(filterContext.RequestContext.HttpContext.Request.Form["DXCallbackName"] == null)
            {
                // Same duplicate-key guard as above.
                if (!filterContext.RouteData.DataTokens.ContainsKey("IsErrorPage"))
                    filterContext.RouteData.DataTokens.Add("IsErrorPage", true);

                View("Error").ExecuteResult(this.ControllerContext);
            }
            else // this is a Dev Ex call back request
            {
                // DevExpress callbacks are left unhandled so the exception propagates beyond this
                // method.
                filterContext.ExceptionHandled = false;
            }

            // Detail is logged only when the exception was handled here.
            if (filterContext.ExceptionHandled)
            {
                LogDetail(ex.Message, ex.Source, string.Empty);
            }
        }

        /// <summary>
        /// Endpoint that browser script posts to with the msg, url and line of a client error.
        /// </summary>
        [HttpPost()]
        public EmptyResult JSErrorHandler()
        {
            // Missing values become empty strings before unescaping.
            string msg = System.Uri.UnescapeDataString(Request["msg"] ?? string.Empty);
            string url = System.Uri.UnescapeDataString(Request["url"] ?? string.Empty);
            string line = System.Uri.UnescapeDataString(Request["line"] ?? string.Empty);
            Debug.WriteLine(String.Format("Logging Error - {0} - {1}", DateTime.Now, msg));

            // The raw values are tested, so a report is logged only when all three fields were
            // sent.
            if (!string.IsNullOrEmpty(Request["msg"]) && !string.IsNullOrEmpty(Request["url"]) && !string.IsNullOrEmpty(Request["line"]))
            {
                LogDetail(msg, url, line);
            }
            return null;
        }

        /// <summary>
        /// Builds a multi-line diagnostic report. Any failure while building it is logged rather
        /// than thrown, so logging never breaks the response being produced.
        /// </summary>
        private void LogDetail(string msg, string url, string line)
        {
            
            try
            {
                StringBuilder _builder = new StringBuilder();
                _builder.AppendLine(String.Format("Date: {0}", DateTime.Now));
                _builder.AppendLine(String.Format("URL: {0}", Request.ServerVariables["HTTP_REFERER"]));
                _builder.AppendLine(String.Format("View: {0}", url));
                _builder.AppendLine(String.Format("Error Message: {0}", msg));
                _builder.AppendLine(String.Format("Line:{0}", line));
                _builder.AppendLine(String.Format("Current Employee:{0}", Global.CurrentEmployee));
                _builder.AppendLine(String.Format("Crib.CurrentCribNo:{0}", ValviVik.CribMaster.Data.Crib.CurrentCribNo));
                _builder.AppendLine(String.Format("ContextHelper.CurrentCrib:{0}", ContextHelper.CurrentCrib));
                _builder.AppendLine(String.Format("SecurityMgrProxy.SecurityMgr.CurrentEmployee:{0}", SecurityMgrProxy.SecurityMgr.CurrentEmployee));

                int idx;
                _builder.AppendLine("== Server Variables:");
                // Walks every server variable by index, skipping empty values and sensitive names.
                for (idx = 0; idx <= Request.ServerVariables.Count - 1; idx++)
                {
                    if (!string.IsNullOrEmpty(Request.ServerVariables[idx]) && !IsSensitiveServerVariable(Request.ServerVariables.Keys[idx]))
                        _builder.AppendLine(String.Format("{0}: {1}", Request.ServerVariables.Keys[idx], Request.ServerVariables[idx]));
                }

                _builder.AppendLine("== Session Variables:");
                //Session Variables
                if (Session != null)
                {
                    // The report tells apart an empty session ("0") from no session at all
                    // ("nothing").
                    if (Session.Count > 0)
                    {
                        foreach (string nextKey in Session.Keys)
                        {
                            // A null session value is written as an empty string.
                            _builder.AppendLine(String.Format("{0}: {1}", nextKey, Session[nextKey] == null ? "" : Session[nextKey].ToString()));

                        }
                    }
                    else
                    {
                        _builder.AppendLine("No Session values: 0");
                    }
                }
                else
                {
                    _builder.AppendLine(" No Session values: nothing>");
                }

                HttpBrowserCapabilitiesBase bc = Request.Browser;
                _builder.AppendLine("== Browser Detail:");
                _builder.AppendLine("Type = " + bc.Type);
                _builder.AppendLine("Name = " + bc.Browser);
                _builder.AppendLine("Version = " + bc.Version);
                _builder.AppendLine("Major Version = " + bc.MajorVersion);
                _builder.AppendLine("Minor Version = " + bc.MinorVersion);
                _builder.AppendLine("Javascript Version = " + bc.JScriptVersion);
                _builder.AppendLine("Platform = " + bc.Platform);
                _builder.AppendLine("Is Beta = " + bc.Beta);
                _builder.AppendLine("Is Crawler = " + bc.Crawler);
                _builder.AppendLine("Is AOL = " + bc.AOL);
                _builder.AppendLine("Is Win16 = " + bc.Win16);
                _builder.AppendLine("Is Win32 = " + bc.Win32);
                _builder.AppendLine("Is Mobile = " + bc.IsMobileDevice);
                _builder.AppendLine("Supports Frames = " + bc.Frames);
                _builder.AppendLine("Supports Tables = " + bc.Tables);
                _builder.AppendLine("Supports Cookies = " + bc.Cookies);
                _builder.AppendLine("Supports VB Script = " + bc.VBScript);
                _builder.AppendLine("Supports Java Applets = " + bc.JavaApplets);
                _builder.AppendLine("Supports ActiveX Controls = " + bc.ActiveXControls);
                _builder.AppendLine("CDF = " + bc.CDF);

                Debug.WriteLine(_builder.ToString());
                ValviVik.CribMaster.Util.WxException.LogException(_builder.ToString());
            }
            catch (Exception ex)
            {
                ValviVik.CribMaster.Util.WxException.LogException(ex);
            }
        }

        private static bool IsSensitiveServerVariable(string name)
        {
            // A null name is never treated as sensitive.
            return name != null && SensitiveServerVariables.Contains(name, StringComparer.OrdinalIgnoreCase);
        }

        [LicenseSecurity, CheckPermission]
        protected override ViewResult View(IView view, object model)
        {
            return base.View(view, model);
        }

        [LicenseSecurity, CheckPermission]
        protected override ViewResult View(string viewName, string masterName, object model)
        {
            return base.View(viewName, masterName, model);
        }

        protected override void Execute(System.Web.Routing.RequestContext requestContext)
        {
            base.Execute(requestContext);
        }

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
        }

        /// <summary>
        /// Null unless a derived controller overrides it.
        /// </summary>
        protected virtual Type ObjectType
        {
            get { return null; }
        }

        /// <summary>
        /// Gets or sets the action for what will be loaded when selecting an item in the grid.
        /// </summary>
        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }

        public String UserID
        {
            get { return ContextHelper.UserID; }
        }

        public String SiteID
        {
            get { return ContextHelper.SiteID; }
            set { ContextHelper.SiteID = value; }
        }

        public String UserDefaultSiteID
        {
            get { return ContextHelper.SiteID; }
        }

        /// <summary>
        /// Either View or Edit permission in the current crib is enough.
        /// </summary>
        protected virtual Boolean HasViewOrEditPermission(Type type)
        {        
            int nCrib = GetDefaultCrib();

            return SecurityMgrProxy.HasObjectPermission(type, PermissionType.View, nCrib)
                                || SecurityMgrProxy.HasObjectPermission(type, PermissionType.Edit, nCrib);
        }

        private int GetDefaultCrib()
        {
            int nCribPerm = ValviVik.CribMaster.Data.Crib.CurrentCribNo;
            
            return nCribPerm;
        }
        #endregion

        #region Routines for Storing and retrieving data object from session
      
        /// <summary>
        /// Remove the object from the active user's session.
        /// </summary>
        [HttpPost(), ValidateInput(false)]
        public virtual JsonResult ClearSession(string id)
        {
            // Both the id-scoped key and the plain key are removed.
            Session.Remove(SESSION_KEY + id);
            Session.Remove(SESSION_KEY);
            Session.ClearPage(id);
            return null;
        }
        #endregion

   
        #region Properties

        /// <summary>
        /// Gets ValidationSettings to be used with currency fields.
        /// </summary>
        public static ValidationSettings CurrencyValidationSettings
        {
            get
            {
                // Built lazily once and then shared as a static across all requests and
                // controllers. There is no lock, so concurrent first calls may each build an
                // instance, and the last one assigned is kept.
                if (currencyValidationSettings == null)
                {
                    //Create the initial validation rules.  All currency fields use these same validators
                    currencyValidationSettings = DevExpress.Web.ValidationSettings.CreateValidationSettings(new DevExpress.Web.ASPxTextBox());
                    currencyValidationSettings.Display = DevExpress.Web.Display.Dynamic;
                    currencyValidationSettings.ErrorDisplayMode = DevExpress.Web.ErrorDisplayMode.ImageWithText;
                    // Optional leading minus, then digits with at most one dot, ending in a digit.
                    // For example, "-12.5", ".5" and "3" match; "1.", "+3", "1,000" and "" do not.
                    currencyValidationSettings.RegularExpression.ValidationExpression = @"^-{0,1}\d*\.{0,1}\d+$";
                    currencyValidationSettings.RegularExpression.ErrorText = "Invalid Value";
                    currencyValidationSettings.ErrorTextPosition = DevExpress.Web.ErrorTextPosition.Right;
                }
                return currencyValidationSettings;
            }
        }

        /// <summary>
        /// Gets ValidationSettings for fields connected to a model
        /// </summary>
        public static ValidationSettings ModelValidationSettings
        {
            get
            {
                if (modelValidationSettings == null)
                {
                    modelValidationSettings = DevExpress.Web.ValidationSettings.CreateValidationSettings(new DevExpress.Web.ASPxTextBox());
                    modelValidationSettings.Display = DevExpress.Web.Display.Dynamic;
                    modelValidationSettings.ErrorDisplayMode = DevExpress.Web.ErrorDisplayMode.ImageWithText;
                    modelValidationSettings.ErrorTextPosition = DevExpress.Web.ErrorTextPosition.Right;
                }
                return modelValidationSettings;
            }
        }

        /// <summary>
        /// Replaces the shared static field, so ModelValidationSettings afterwards returns this
        /// last per-field instance.
        /// </summary>
        public static ValidationSettings ModelValidationSettingsNew(string PropertyName, BrokenRulesCollection brokenRulesCollection)
        {
            modelValidationSettings = DevExpress.Web.ValidationSettings.CreateValidationSettings(new DevExpress.Web.ASPxTextBox());
            modelValidationSettings.Display = DevExpress.Web.Display.Dynamic;
            modelValidationSettings.ErrorDisplayMode = DevExpress.Web.ErrorDisplayMode.ImageWithText;
            modelValidationSettings.ErrorTextPosition = DevExpress.Web.ErrorTextPosition.Right;

            if (brokenRulesCollection.WarningCount > 0)
            {
                foreach (BrokenRule brokenRule in brokenRulesCollection)
                {
                    // When several rules name the same property, the last one in the collection
                    // sets the text and icon.
                    if (brokenRule.Property == PropertyName)
                    {
                        if (brokenRule.Severity == RuleSeverity.Warning)
                        {
                            modelValidationSettings.ErrorText = brokenRule.Description;
                            modelValidationSettings.ErrorImage.Url = "~/App_Themes/WebCompanion/Images/warning.png";
                        }
                        else if (brokenRule.Severity == RuleSeverity.Error)
                        {
                            modelValidationSettings.ErrorText = brokenRule.Description;
                            modelValidationSettings.ErrorImage.Url = "~/App_Themes/WebCompanion/Images/critical.png";
                        }
                        else
                        { 
                            modelValidationSettings.ErrorText = brokenRule.Description;
                            modelValidationSettings.ErrorImage.Url = "~/App_Themes/WebCompanion/Images/info.png";
                        }
                    }
                }
            }
            return modelValidationSettings;            
        }

        #endregion

        #region Role Based Security Filtering      
        /// <summary>
        /// Event that is fired after the standard visibility rules have been applied to the controller.
        /// This allows us to add additional rules to hide/show a View or control.
        /// </summary>
        public event VisibilyRuleEventHandler GetVisibilityRule;

        /// <summary>
        /// Delegate for the OnVisibilityRule event. This allows us to customize how controller views are displayed for a specific user.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void VisibilyRuleEventHandler(object sender, VisibilityRuleEventArgs e);

        /// <summary>
        /// Event handlers run first, then the ControlPermission attributes on the controller. The
        /// result is true when neither applies.
        /// </summary>
        public virtual bool VisibilityRule(object currentDataObject)
        {
            bool bRetVal = true;

            // Let derived classes do their thing first.
            // If the derived class implements this method and wants to ignore the rule that this base class is implementing whhow the link
            // then the derived class needs to not call the base class' implementation and return true;

            // If processing is to stop make sure we're returning the correct value because it won't check for other rules after the next non-null check
            if (this.GetVisibilityRule != null)
            {
                VisibilityRuleEventArgs e = new VisibilityRuleEventArgs(currentDataObject);
                GetVisibilityRule(this, e);

                // If a handler hides the view or sets StopProcessing, its result is final and no
                // attribute rules run.
                bRetVal = e.Visible;

                // If the event user wants to "Take Over" moving or what not, they'll set visible and bStopProcessing.  Stop all other processing here
                // Example: we are moving past it and we want to make sure they don't null out the date.
                // Also if the result is false, we don't want to bother reprocessing here. Return false 
                if (e.StopProcessing || bRetVal == false)
                    return bRetVal;
            }


            // With inherit set to false, only attributes declared on the concrete controller class
            // count.
            object[] controlPermissions = this.GetType().GetCustomAttributes(typeof(ControlPermissionAttribute), false);
            if (controlPermissions != null && controlPermissions.Length > 0)
            {
                foreach (object obj in controlPermissions)
                {
                    ControlPermissionAttribute permissionRule = (ControlPermissionAttribute)obj;
                    //If this is a new object, and it is saying it can't be new, make sure we return false.
                    if (!permissionRule.AllowIfNew)
                    {
                        // A new business object is hidden when the rule does not allow new
                        // objects.
                        if (((currentDataObject as Csla.Core.BusinessBase) != null) && (((Csla.Core.BusinessBase)currentDataObject).IsNew))
                        {
                            bRetVal = false;
                            break;
                        }
                    }

                    // for Limit Dispensing, we allow Crib Access users in the Free Vending Crib
                    if (currentDataObject is ICribContext)
                    {
                        int cribNo = ((ICribContext)currentDataObject).GetCrib();
                        // For an object with crib context, access is checked against that object's
                        // crib rather than the current one.
                        bRetVal = Global.CurrentUserHasAccessTo(permissionRule.Permissions, cribNo);
                    }
                    else
                    {
                        bRetVal = Global.CurrentUserHasAccessTo(permissionRule.Permissions);
                    }
                    
                    

                    // Every attribute must grant access, and the first refusal ends the loop.
                    if (!bRetVal)
                    {
                        break;
                    }
                }

            }

            return bRetVal;
        }


        public class VisibilityRuleEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or Sets the DataObject that we want to test the visibility for
            /// </summary>
            public Object DataObject { get; protected set; }
            public Boolean Visible { get; set; }

            /// <summary>
            /// Make sure that we aren't to continue processing down the inheritance chain. 
            /// Example: If we don't want the button to be hidden for Preview mode.
            /// </summary>
            public Boolean StopProcessing { get; set; }

            /// <summary>
            /// Constructor for the VisibilityRuleEventArgs object
            /// </summary>
            /// <param name="dataObject">The dataObject that we want to know about.</param>
            public VisibilityRuleEventArgs(Object dataObject)
            {
                this.DataObject = dataObject;
                // Defaults are visible with processing continuing, so a handler that changes
                // nothing leaves the outcome unchanged.
                this.Visible = true;
                this.StopProcessing = false;
            }
        }

        public virtual int VisibilityIndex { get; set; }
        #endregion
    }
}
