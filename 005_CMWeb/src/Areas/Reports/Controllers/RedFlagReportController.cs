/*
 * Serves the red flag report through two actions: a plain index view, and the report page, which
 * sets report id 19 and loads session data under its own key before rendering.
 */
namespace CMWeb.Areas.Reports.Controllers
{
    using PrireZa.Web.Base.UI.Attributes;
    using PrireZa.Web.Base.UI.Controllers;

    using System.Web.Mvc;

    public class RedFlagReportController : ReportController
    {
        // lastRangerBO
        private static string RangerKey = "RedFlagReport_lastRangerBOObject";

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Index()
        {
            return View();
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult RedFlagReport()
        {
            ReportId = "19";
            SetRangerSessionData(RangerKey);

            return View();
        }
    }
}
