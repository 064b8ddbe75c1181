/*
 * Drives the employee report (report id "8"): the GET action sets up the base report state under
 * RangerKey and clears the transaction and item type selections. OnCallback then re-renders the
 * tab control partial for the selected report.
 */
using System.Web;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;

namespace CMWeb.Areas.Reports.Controllers
{
    public class EmployeeReportController : ReportController
    {
        private static string RangerKey = "EmployeeSection_lastRangerBOObject";
        private static string _tabIndex = "0";
        private static string _seq1;

        [AcceptVerbs(HttpVerbs.Get)]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult EmployeeReport()
        {
            ReportId = "8";
            SetRangerSessionData(RangerKey);
            _transTypes = null;
            _itemTypes = null;
            return View();
        }

        public ActionResult OnCallback()
        {
            _tabIndex = Request.Params["ActiveTabIndex"].ToString();
            // The selected report is looked up by RangerKey only while ActiveObject is unset;
            // otherwise the existing object is rendered.
            if (ActiveObject == null)
                ActiveObject = GetSelectedReport(RangerKey);
            ViewData["RptFriendlyName"] = _reportname;
            ViewData["Sequence1"] = _seq1;
            return PartialView("_EmployeeReportTabControl", ActiveObject);
        }
    }
}
