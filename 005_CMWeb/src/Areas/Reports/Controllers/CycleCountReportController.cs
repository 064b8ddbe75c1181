/*
 * Serves the cycle count report and a callback that renders the tab control for the active report
 * object. The report action sets report id 3 and takes its starting value from the route id. It
 * also fixes the first sort sequence.
 */
namespace CMWeb.Areas.Reports.Controllers
{
    using PrireZa.Web.Base.UI.Attributes;
    using PrireZa.Web.Base.UI.Controllers;

    using System.Web.Mvc;
    using System.Web;

    public class CycleCountReportController : ReportController
    {
        // Used during callback event
        private static string _seq1;

        // lastRangerBO
        private static string RangerKey = "CycleCountReport_lastRangerBOObject";

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Index()
        {
            return View();
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult CycleCountReport( string id )
        {
            ReportId = "3";

            SetRangerSessionData( RangerKey );

            // From takes the route id exactly as given, which is null when the route has none.
            // Sequence1 is fixed to STATION.Crib before the object becomes the view model.
            ActiveObject.From = id;
            ActiveObject.Sequence1 = "STATION.Crib";
            ViewData.Model = ActiveObject;
            
            return View();
        }

        public ActionResult OnCallback()
        {
            // An existing active object is reused; otherwise the parameterless GetSelectedReport
            // supplies one.
            if (ActiveObject == null)
                ActiveObject = GetSelectedReport();

            ViewData["RptFriendlyName"] = _reportname;
            ViewData["Sequence1"] = _seq1;

            return PartialView( "_CycleCountReportTabControl", ActiveObject );
        }
    }
}
