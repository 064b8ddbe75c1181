/*
 * Serves the checkout report with three actions: a plain index page, the report page that sets
 * report id 6 and loads session data under its key, and a callback that renders the tab control
 * for the active report object.
 */
namespace CMWeb.Areas.Reports.Controllers
{
    using PrireZa.Web.Base.UI.Attributes;
    using PrireZa.Web.Base.UI.Controllers;

    using System.Web.Mvc;
    using System.Web;

    using ValviVik.CribMaster.BOL;
    using ValviVik.CribMaster.Data;
    using ValviVik.CribMaster.Data.NameValueLists;

    public class CheckoutReportController : ReportController
    {
        // Used during callback event
        private static string _seq1;

        // lastRangerBO
        private static string RangerKey = "CheckoutReport_lastRangerBOObject";

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Index()
        {
            return View();
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult CheckoutReport()
        {
            ReportId = "6";
            SetRangerSessionData(RangerKey);

            return View();
        }

        public ActionResult OnCallback()
        {
            // An existing active object is reused; otherwise the parameterless GetSelectedReport
            // supplies one, so no key is passed here.
            if (ActiveObject == null)
                ActiveObject = GetSelectedReport();

            // The friendly name and the Sequence1 value reach the partial through ViewData.
            ViewData["RptFriendlyName"] = _reportname;
            ViewData["Sequence1"] = _seq1;


            return PartialView("_CheckoutReportTabControl", ActiveObject);
        }
    }
}
