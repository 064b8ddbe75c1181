/*
 * Serves the transfer report page and its tab-control callback. The page action sets report id 32
 * and loads session data under this section's key. The callback records the active tab, then
 * reuses or loads the report object before rendering the tab partial.
 */
using System.Web;
using System.Web.Mvc;

using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;

namespace CMWeb.Areas.Reports.Controllers
{
    public class TransferReportController : ReportController
    {
        // Used during callback event
        private static string _tabIndex = "0";
        private static string _seq1;

        // lastRangerBO
        private static string RangerKey = "TransferSection_lastRangerBOObject";
       
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult TransferReport()
        {
            ReportId = "32";
            SetRangerSessionData(RangerKey);

            return View();
        }

        public ActionResult OnCallback()
        {
            // Requires an ActiveTabIndex value among the request parameters; the field is static
            // and keeps the last value written.
            _tabIndex = Request.Params["ActiveTabIndex"].ToString();

            // The lookup goes by this section's key and happens only when no active object is
            // present.
            if (ActiveObject == null)
                ActiveObject = GetSelectedReport(RangerKey);

            ViewData["RptFriendlyName"] = _reportname;
            ViewData["Sequence1"] = _seq1;

            return PartialView("_TransferReportTabControl", ActiveObject);
        }
    }
}
