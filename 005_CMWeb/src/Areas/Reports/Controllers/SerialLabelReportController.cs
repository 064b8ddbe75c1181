/*
 * Serves the serial label report page, which sets report id 23 and loads session data under its
 * key. It also serves the grid of item serials that the page pages through.
 */
using System.Collections;
using System.Web;
using System.Web.Mvc;

using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;

using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data;

namespace CMWeb.Areas.Reports.Controllers
{
    public class SerialLabelReportController : ReportController
    {
        private static string RangerKey = "SerialLabelSection_lastRangerBOObject";

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult SerialLabelReport()
        {
            ReportId = "23";

            SetRangerSessionData(RangerKey);

            return View();
        }

        // Used during paging
        public ActionResult SerialIDList(string cmd)
        {
            // No filter argument is passed, so the grid gets whatever SiteFilterManager returns
            // for ItemSerial.
            IList list = SiteFilterManager.GetList(typeof(ItemSerial));

            return PartialView("_SerialLabelGrid", list);
        }
    }
}
