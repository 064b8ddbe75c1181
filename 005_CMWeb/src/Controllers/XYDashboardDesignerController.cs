/*
 * Serves the dashboard designer page through one action, marked with the LicenseSecurity and
 * CheckPermission attributes, that returns its default view with no model.
 */
using System.Web;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using DevExpress.DashboardWeb.Mvc;
using DevExpress.DashboardWeb;
using CMWeb.Areas.Reports.Models;
using DevExpress.DashboardCommon;
using DevExpress.Web.Mvc;
using DevExpress.Data.Filtering;

namespace CMWeb.Controllers
{
    public class XYDashboardDesignerController : BaseController
    {
        [LicenseSecurity]
        [CheckPermission]
        public ActionResult XYDashboardDesigner()
        {
            return View();
        }
    }
}
