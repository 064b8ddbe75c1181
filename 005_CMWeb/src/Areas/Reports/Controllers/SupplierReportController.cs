/*
 * Shows the supplier report, with one view for the report's criteria and a callback that renders
 * the selected report's tab control, using the report name and sequence values held by the
 * controller.
 */
using System;
using System.Web;
using System.Web.Mvc;

using DevExpress.Web.Mvc;

using Csla;
using Csla.WORMapper;

using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.WxUser;

using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.Session;


namespace CMWeb.Areas.Reports.Controllers
{
    public class SupplierReportController : ReportController
    {
        private static string _seq1;
        private static string RangerKey = "SupplierReport_lastRangerBOObject";

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Index()
        {
            return View();
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult SupplierReport()
        {
            // ReportId must be set before SetRangerSessionData so the ranger data is set up for
            // this report.
            ReportId = "27";
            SetRangerSessionData(RangerKey);
            return View();
        }

        public ActionResult OnCallback()
        {
            // The selected report is loaded only on the first callback; later callbacks reuse
            // ActiveObject.
            if (ActiveObject == null)
                ActiveObject = GetSelectedReport();

            ViewData["RptFriendlyName"] = _reportname;
            ViewData["Sequence1"] = _seq1;

            return PartialView("_SupplierReportTabControl", ActiveObject);
        }

    }
}
