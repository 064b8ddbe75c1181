/*
 * Serves a reports dashboard page and its JSON lookups. The dashboard action builds a model with
 * fixed starting values and passes the page name through ViewBag. The underscore actions return
 * partial views named after themselves, and the two GET endpoints return string lists of allowed
 * sites and of one site's cribs.
 */
namespace CMWeb.Areas.Reports.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Mvc;
    using CMWeb.Areas.Reports.Models;
    using PrireZa.Web.Base;
    using PrireZa.Web.Base.UI.Controllers;
    using PrireZa.Web.Base.UI.Attributes;
    using ValviVik.CribMaster.Data;
    using Csla.WORMapper;

    public class XDashboardController : BaseController
    {
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult XDashboard(string viewName = "InvPerformance")
        {
            var vm = new XDashboardModel();
            {
                // These values are fixed, so every request gets site 032, today's date and crib 1
                // regardless of caller.
                vm.SiteID = "032";
                vm.Month = DateTime.Today;
                vm.Crib = 1;
            }
            ViewBag.PageId = viewName;
            return View("XDashboard", vm);
        }
        public ActionResult _InventoryPerformance()
        {
            return PartialView();
        }
        public ActionResult _ATRStatus()
        {
            return PartialView();
        }
        public ActionResult _TransValue()
        {
            return PartialView();
        }
        public ActionResult _InventoryValue()
        {
            return PartialView();
        }
        public ActionResult _OpenOrders()
        {
            return PartialView();
        }
        public ActionResult _XDashboard()
        {
            return PartialView();
        }
        [HttpGet]
        public JsonResult GetAllowedSites()
        {
            List<string> sitelist;
            // Each allowed site profile becomes its SiteID as text; AllowGet is required because
            // MVC refuses JSON results on GET otherwise.
            sitelist = SessionVariables.AllowedSiteProfileList
              .Select(s => s.SiteID.ToString())
              .ToList();
            return Json(sitelist, JsonRequestBehavior.AllowGet);
        }
        [HttpGet]
        public JsonResult GetCribsForTheSite(string siteID)
        {
            // The site ID is passed as the argument for the SITEID={0} filter rather than joined
            // into the string here.
            WORMapperBusinessListBase<Crib> members = Crib.GetList("SITEID={0}", "", siteID);
            List<string> cribs = members.Select(s => s.CribMember.ToString()).ToList<string>();
            return Json(cribs, JsonRequestBehavior.AllowGet);
        }
    }
}
