/*
 * Serves the receipt report page, which sets report id 18 and loads session data under its key. A
 * callback renders the tab control partial for the active report object.
 */
namespace CMWeb.Areas.Reports.Controllers
{
    using PrireZa.Web.Base.UI.Attributes;
    using PrireZa.Web.Base.UI.Controllers;
    
    using System.Web.Mvc;
    using System.Web;

    public class ReceiptReportController : ReportController
    {
        // Used during callback event
        private static string _seq1;

        // lastRangerBO
        private static string RangerKey = "ReceiptReport_lastRangerBOObject";

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult ReceiptReport()
        {
            ReportId = "18";
            SetRangerSessionData(RangerKey);

            return View();
        }

        public ActionResult OnCallback()
        {
            // An existing active object is kept; otherwise the parameterless GetSelectedReport
            // supplies one.
            if (ActiveObject == null)
                ActiveObject = GetSelectedReport();

            ViewData["RptFriendlyName"] = _reportname;
            ViewData["Sequence1"] = _seq1;

            return PartialView("_ReceiptReportTabControl", ActiveObject);
        }
    }
}
