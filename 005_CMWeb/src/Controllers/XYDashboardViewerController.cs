/*
 * Shows and exports a DevExpress dashboard whose layout comes from an XML file. Both the partial
 * and the export action use DashboardViewerSettings.Model. Each access builds a new source model
 * with id SalesDashboard and a loading handler that reads Inventory Health.xml from
 * Content/XYDashboards when that id loads.
 */
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using DevExpress.DashboardCommon;
using DevExpress.DashboardWeb;
using DevExpress.DashboardWeb.Mvc;

namespace CMWeb.Controllers
{
    public class XYDashboardViewerController : BaseController
    {
        [LicenseSecurity]
        [CheckPermission]
        public ActionResult XYDashboardViewer()
        {
            return View();
        }

        [ValidateInput(false)]
        public ActionResult DashboardViewerPartial()
        {
            return PartialView("_DashboardViewerPartial", DashboardViewerSettings.Model);
        }
        public FileStreamResult DashboardViewerPartialExport()
        {
            return DashboardViewerExtension.Export("DashboardViewer", DashboardViewerSettings.Model);
        }
    }
    
    class DashboardViewerSettings
    {
        public static DashboardSourceModel Model
        {
            get {
                DashboardSourceModel dummySourceModel = new DashboardSourceModel {
                    DashboardId = "SalesDashboard"
                };
                dummySourceModel.DashboardLoading = (sender, e) => {
                    // Only the SalesDashboard id gets XML; any other id leaves DashboardXml unset.
                    if(e.DashboardId == "SalesDashboard") {
                        string dashboardXml = System.IO.File.ReadAllText(HostingEnvironment.MapPath("~/Content/XYDashboards/Inventory Health.xml"));
                        e.DashboardXml = dashboardXml;
                    }
                };
                return dummySourceModel;
            }
        }
    }

}
