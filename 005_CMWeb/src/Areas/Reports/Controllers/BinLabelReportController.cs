/*
 * Serves the bin label report page and the grid of stations it pages through, filtered to the
 * current crib or widened to every crib. The report action sets report id 4 and loads session data
 * under this section's key. The list action reads and updates a per-session flag that picks the
 * filter on each paging request.
 */
using System.Collections;
using System.Web;
using System.Web.Mvc;

using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;

using Csla.WORMapper;

using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data;

namespace CMWeb.Areas.Reports.Controllers
{
    public class BinLabelReportController : ReportController
    {
        /// <summary>
        /// Kept in session so the choice carries across paging requests; it reads false when the
        /// entry is missing or is not a bool.
        /// </summary>
        private bool ShowAllCribs
        {
            get { return (Session["BinLabelSection_ShowAllCribs"] as bool?) ?? false; }
            set { Session["BinLabelSection_ShowAllCribs"] = value; }
        }

        // lastRangerBO
        private static string RangerKey = "BinLabelSection_lastRangerBOObject";

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult BinLabelReport()
        {
            ReportId = "4";

            SetRangerSessionData(RangerKey);

            return View();
        }

        // Used during paging
        public ActionResult BinLabelList(string cmd)
        {
            // Any other cmd, including null, leaves the stored choice unchanged.
            if (cmd == "showall") ShowAllCribs = true;
            if (cmd == "showone") ShowAllCribs = false;

            // With crib 7 current the filter is CRIB = 7; when all cribs are shown an empty filter
            // is passed.
            string filter = ShowAllCribs
                ? string.Empty
                : string.Format("CRIB = {0}", Crib.CurrentCribNo);

            IList list = SiteFilterManager.GetList(typeof(STATION), string.Empty, filter);

            return PartialView("_BinLabelGrid", list);
        }
    }
}
