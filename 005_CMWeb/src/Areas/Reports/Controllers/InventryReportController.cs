/*
 * Serves the inventory report page and its tab-control callback. The page action sets report id
 * 11, loads session data under its key and then clears the transaction and item type values. The
 * callback reuses or loads the active report object and renders the tab partial.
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

    public class InventryReportController : ReportController
    {
        // Used during callback event
        private static string _seq1;

        // lastRangerBO
        private static string RangerKey = "InventoryReport_lastRangerBOObject";
       
        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult InventryReport()
        {
            ReportId = "11";
            SetRangerSessionData(RangerKey);

            // These are cleared after the session data call, so both values are null when the view
            // renders.
            _transTypes = null;
            _itemTypes = null;

            return View();
        }

        public ActionResult OnCallback()
        {
            // The parameterless GetSelectedReport runs only when no active object exists.
            if (ActiveObject == null)
                ActiveObject = GetSelectedReport();
            
            ViewData["RptFriendlyName"] = _reportname;
            ViewData["Sequence1"] = _seq1;

            return PartialView("_InventryReportTabControl", ActiveObject);
        }
    }
}
