/*
 * Restricts purchase-order reports and their grid to a PO number range read from the request.
 * POReports parses the two bounds into static fields and stores ranger data in session. Preview
 * and POReportGrid run afterwards and read those fields, so the range from the latest POReports
 * call applies to both.
 */
using CMWeb.Areas.Reports.Models;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using DevExpress.Data.Filtering;
using DevExpress.XtraPivotGrid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using ValviVik.CribMaster.BOL.Managers;
using Csla.WORMapper;
using DevExpress.Web.Mvc;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using ValviVik.CribMaster.Data;

namespace CMWeb.Areas.Reports.Controllers
{
    public class POReportsController : ReportController
    {
        /// <summary>
        /// Static, so the bounds set by POReports remain for later Preview and grid requests. Only
        /// a start above 0 turns the range on.
        /// </summary>
        private static int StartingPONumber = 0;
        private static int EndingPONumber = 0;

        private static string RangerKey = "POReports_lastRangerBOObject";

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult POReports()
        {
            ReportId = "42";
            // A missing or empty parameter leaves the bound at 0; a value that is not a number is refused.
            StartingPONumber = PONumber("StartingPONumber");
            EndingPONumber = PONumber("EndingPONumber");
            SetRangerSessionData(RangerKey);
            return View();
        }

        /// <summary>
        /// Reads the field through the HttpRequest indexer, so the value may come from the query
        /// string or the posted form.
        /// </summary>
        private int PONumber(string field)
        {
            int number = 0;
            if (!string.IsNullOrEmpty(HttpContext.Request[field]) && !int.TryParse(HttpContext.Request[field], out number))
                throw new InvalidOperationException("The PO range must be PO numbers.");
            return number;
        }

        /// <summary>
        /// Preview of the chosen report for the POs of the range (as the grid lists them) and the selection.
        /// </summary>
        [HttpPost]
        public override ActionResult Preview(int? reportId, string selection)
        {
            // The range goes first and the selection is wrapped in parentheses, so its own
            // or-clauses stay inside the range. Start 100, end 200 and selection Status=1 give
            // PONumber >= 100 and PONumber<=200 and (Status=1).
            if (StartingPONumber > 0)
                selection = string.Format("PONumber >= {0} and PONumber<={1}", StartingPONumber, EndingPONumber) + (string.IsNullOrEmpty(selection) ? "" : " and (" + selection + ")");
            return base.Preview(reportId, selection);
        }

        public ActionResult POReportGrid()
        {
            
            IList poList  = GetPOList();
            return PartialView("_POReportGrid", poList);
        }

        private static IList GetPOList()
        {
            IList poList = null;
            var filterString = new SQLFilterBuilder();

            // Uses the same range text as Preview, so the grid lists the POs the report covers.
            // With no start, the builder carries no condition.
            if (StartingPONumber > 0)
                filterString.Append(string.Format("PONumber >= {0} and PONumber<={1}", StartingPONumber, EndingPONumber));

            poList = SiteFilterManager.GetList(typeof(PO), filterString, null, null);
            return poList;

        }
    }
}
