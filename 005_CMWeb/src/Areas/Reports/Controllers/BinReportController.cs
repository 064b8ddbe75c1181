/*
 * Serves the bin report page and its tab-control callback. The page action sets report id 5 and
 * loads session data under this section's key. The callback records the active tab, then reuses or
 * loads the report object before rendering the tab partial.
 */
using System.Web;
using System.Web.Mvc;

using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;

using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.NameValueLists;

namespace CMWeb.Areas.Reports.Controllers
{
    public class BinReportController : ReportController
    {

        // Used during callback event
        private static string _tabIndex = "0";
        private static string _seq1;

        // lastRangerBO
        private static string RangerKey = "BinSection_lastRangerBOObject";

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult BinReport()
        {
            ReportId = "5";
            SetRangerSessionData(RangerKey);

            return View();
        }

        public ActionResult OnCallback()
        {
            // Requires an ActiveTabIndex value among the request parameters; the field is static,
            // so the value belongs to the type rather than to one request.
            _tabIndex = Request.Params["ActiveTabIndex"].ToString();

            // The selected report is looked up by this section's key only when no active object
            // exists yet.
            if (ActiveObject == null)
                ActiveObject = GetSelectedReport(RangerKey);

            ViewData["RptFriendlyName"] = _reportname;
            ViewData["Sequence1"] = _seq1;

            return PartialView("_BinReportTabControl", ActiveObject);
        }
    }
}
