/*
 * Serves the dashboard options page and switches the user's current crib. Properties fills a
 * ConfigOptionsModel from the "CurrentCrib" cookie, from "Dashboard" global settings with literal
 * fallbacks, and from the user's default dashboard. Save checks the posted crib against the user's
 * access and, if allowed, switches to it through ChangeCurrentCrib. It then writes every setting
 * back, using the same fallbacks for null fields. The crib state lives in two places: the cookie
 * with a 30-day expiry and ContextHelper.CurrentCrib/SiteID. ChangeCurrentCrib updates both, while
 * SetCurrentCrib updates only ContextHelper.
 */
using PrireZa.Web.Base.UI.Controllers;
using System;
using System.Web;
using System.Web.Mvc;

using CMWeb.Models;
using ValviVik.CribMaster.BOL;
using PrireZa.Web.Base.UI.Attributes;
using Csla.WORMapper;



namespace CMWeb.Controllers
{
   public  class ConfigController : PropertyBasePageController<ConfigController, ValviVik.CribMaster.Data.Crib>
   {

       [CheckPermissionAttribute]
       [LicenseSecurity]
       public ActionResult Properties()
       {
           var viewModel = new ConfigOptionsModel();
           // With no cookie, the page falls back to crib "1".
           if (Request.Cookies["CurrentCrib"] != null)

               viewModel.Crib = Request.Cookies["CurrentCrib"].Value.ToString();
           else
               viewModel.Crib = "1"; 

           // Each fallback literal here matches the value Save substitutes with ?? for a null
           // posted field, so an unset option reads and saves as the same number.
           viewModel.LastRunDate = ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Dashboard", "LastSummaryDate", "");
           viewModel.DeadStockNotIssuedOffset = ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Dashboard", "DeadStockNotIssuedOffset", 90);
           viewModel.OverstockCriteria = ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Dashboard", "OverstockCriteria", 0);
           
           viewModel.DashboardLeatTimeForPODetailsSum = ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Dashboard", "LeadTimeForPODetailsSum", 3);
           viewModel.DashboardProcessUsageMonths = ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Dashboard", "ProcessUsageMonths", 24);
           viewModel.DashboardKeepHistInvConcernsMonths = ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Dashboard", "KeepHistInvConcernsMonths", 12);
           viewModel.DashboardATRSyncOffset = ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Dashboard", "ATRSyncOffset", 2);

           bool startPage;
           // GetDefaultDashboard returns the dashboard and also reports through the out flag
           // whether it is used as the start page.
           viewModel.DefaultDashboard = ValviVik.CribMaster.BOL.Managers.DashboardManager.DashboardManager.GetDefaultDashboard(ValviVik.CribMaster.Data.EMPLOYEE.GetCurrentUserId(), out startPage);
           viewModel.UseDashboardAsStartPage = startPage;

           viewModel.DefaultMap = ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Dashboard", "DefaultMap", 0);

           // Ranges are stored as "lower-upper": the fallback "10-500" splits into "10" and "500",
           // giving 10 and 500. A stored value with no '-' yields one element, so reading index 1
           // throws.
           var limitSalesRanges = ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Dashboard", "RangeLimitsSales", "10-500").Split('-');
           viewModel.LimitSalesLower = Convert.ToInt32(limitSalesRanges[0]);
           viewModel.LimitSalesUpper = Convert.ToInt32(limitSalesRanges[1]);
           
           var limitUsageRanges = ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Dashboard", "RangeLimitsUsage", "5-100").Split('-');
           viewModel.LimitUsageLower = Convert.ToInt32(limitUsageRanges[0]);
           viewModel.LimitUsageUpper = Convert.ToInt32(limitUsageRanges[1]);
           
           return View(viewModel);
       }

       /// <summary>
       /// It is static and takes an HttpContext, so callers need no controller instance, as Save
       /// shows by passing HttpContext.Current.
       /// </summary>
       public static void ChangeCurrentCrib(HttpContext context, string newcrib)
       {
           var cookie = context.Request.Cookies["CurrentCrib"];

           // A missing request cookie is created new. An existing one is updated and re-sent with
           // Set, so either way the 30-day expiry restarts from now.
           if (cookie == null)
           {
               context.Response.Cookies.Add(new HttpCookie("CurrentCrib") { Expires = DateTime.Now.AddDays(30), Value = newcrib });
           }
           else
           {
               cookie.Value = newcrib;
               cookie.Expires = DateTime.Now.AddDays(30);
               context.Response.Cookies.Set(cookie);
           }

           // The cookie is already written at this point, so a non-numeric crib makes
           // Convert.ToInt32 throw only after the cookie holds the new value.
           ContextHelper.CurrentCrib = Convert.ToInt32(newcrib);
           var temp = WORMapperBusinessBase<ValviVik.CribMaster.Data.Crib>.Get(newcrib);

           string siteid = temp.SiteID;
           // A crib with an empty or null SiteID maps to site "DEFAULT".
           ContextHelper.SiteID = string.IsNullOrEmpty(siteid) ? "DEFAULT" :  siteid;
       }

       [HttpPost]
       [ValidateInput(false)]
       public JsonResult Save(ConfigOptionsModel viewmodel)
       {
           var siteid = string.Empty;
           var errmsg = string.Empty;
           var c = WORMapperBusinessBase<ValviVik.CribMaster.Data.Crib>.Get(viewmodel.Crib);

           // A null lookup result sets the "Invalid_Crib_Number" message. A crib the employee has
           // AccessType.None for sets "AccessDenied" and leaves the current crib unchanged.
           if (c != null)
           {
               var emp = WORMapperBusinessBase<ValviVik.CribMaster.Data.EMPLOYEE>.Get(ContextHelper.UserID);
               if (emp.GetSiteCribAccessType(c.CribMember) == (byte)ValviVik.CribMaster.BOL.ReferenceData.AccessType.None)
               {
                   errmsg = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("AccessDenied");
               }
               else
               {
                   siteid = c.SiteID;

                   ChangeCurrentCrib(System.Web.HttpContext.Current, viewmodel.Crib);
               }
           }
           else 
               errmsg = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("Invalid_Crib_Number");
       
           
               // The dashboard settings below are written whatever the crib check decided.
               ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Write("Dashboard", "DeadStockNotIssuedOffset", viewmodel.DeadStockNotIssuedOffset ?? 90);
               ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Write("Dashboard", "OverstockCriteria", viewmodel.OverstockCriteria ?? 0);
               
               ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Write("Dashboard", "LeadTimeForPODetailsSum", viewmodel.DashboardLeatTimeForPODetailsSum ?? 3);
               ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Write("Dashboard", "ProcessUsageMonths", viewmodel.DashboardProcessUsageMonths ?? 24);
               ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Write("Dashboard", "KeepHistInvConcernsMonths", viewmodel.DashboardKeepHistInvConcernsMonths ?? 12);
               ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Write("Dashboard", "ATRSyncOffset", viewmodel.DashboardATRSyncOffset ?? 2);
               ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Write("Dashboard", "DefaultMap", viewmodel.DefaultMap ?? 0);

               ValviVik.CribMaster.BOL.Managers.DashboardManager.DashboardManager.SetDefaultDashboard(ValviVik.CribMaster.Data.EMPLOYEE.GetCurrentUserId(), viewmodel.DefaultDashboard, viewmodel.UseDashboardAsStartPage ?? false);

               // The ranges are re-joined in the "lower-upper" form that Properties splits, e.g. 5
               // and 100 become "5-100".
               var demandUserRanges = string.Format("{0}-{1}", viewmodel.LimitUsageLower, viewmodel.LimitUsageUpper);
               ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Write("Dashboard", "RangeLimitsUsage", demandUserRanges);
               var salesLeadUserRanges = string.Format("{0}-{1}", viewmodel.LimitSalesLower, viewmodel.LimitSalesUpper);
               ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Write("Dashboard", "RangeLimitsSales", salesLeadUserRanges);

               // success is always true here. Any crib problem is reported only through errmsg,
               // and siteid stays empty unless the crib was switched.
               return Json(new { success = true, siteid = siteid, errmsg = errmsg });

           
       }

       public ActionResult _OptionsTreeControl()
       {
           return PartialView();
       }

       /// <summary>
       /// Switches the crib in ContextHelper only and writes no cookie. Any exception from the
       /// lookup, the access check or the int conversion is caught, and its message is returned as
       /// err.
       /// </summary>
       public JsonResult SetCurrentCrib(string crib)
       {
           string err = string.Empty;
           string siteid = string.Empty;
            

            try
            {
                var c = WORMapperBusinessBase<ValviVik.CribMaster.Data.Crib>.Get(crib);
                var cribSiteId = c.SiteID;

                var emp = WORMapperBusinessBase<ValviVik.CribMaster.Data.EMPLOYEE>.Get(ContextHelper.UserID);
                if (emp.GetSiteCribAccessType(c.CribMember) == (byte)ValviVik.CribMaster.BOL.ReferenceData.AccessType.None)
                {
                    err = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("AccessDenied");
                }
                else
                {
                    siteid = cribSiteId;

                    ContextHelper.CurrentCrib = Convert.ToInt32(crib);

                    ContextHelper.SiteID = string.IsNullOrEmpty(siteid) ? "DEFAULT" : siteid;
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
           // success is derived from err, so it is false exactly when access was denied or an
           // exception occurred.
           return Json(new { success = string.IsNullOrEmpty(err), err = err, crib = crib, siteid = siteid });
       }

    }
}
