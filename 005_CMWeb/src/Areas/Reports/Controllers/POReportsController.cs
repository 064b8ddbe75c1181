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
        /// The range is held in static fields, so it is shared by every request and user;
        /// POReportGrid reads whatever the last POReports call stored.
        /// </summary>
        private static int StartingPONumber = 0;
        private static int EndingPONumber = 0;

        private static string RangerKey = "POReports_lastRangerBOObject";

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult POReports()
        {
            ReportId = "42";
            // A missing parameter leaves the bound at 0; a value that is not a number throws from
            // Convert.ToInt32.
            StartingPONumber = (HttpContext.Request["StartingPONumber"] != null) ? Convert.ToInt32(HttpContext.Request["StartingPONumber"].ToString()) : 0;
            EndingPONumber = (HttpContext.Request["EndingPONumber"] != null) ? Convert.ToInt32(HttpContext.Request["EndingPONumber"].ToString()) : 0;
            SetRangerSessionData(RangerKey);
            return View();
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

            // The range filter applies only when the start is above 0; otherwise every PO the site
            // filter allows is listed. The end bound is not checked here, so an end of 0 with a
            // positive start gives no rows.
            if (StartingPONumber > 0)
                filterString.Append(string.Format("PONumber >= {0} and PONumber<={1}", StartingPONumber, EndingPONumber));

            poList = SiteFilterManager.GetList(typeof(PO), filterString, null, null);
            return poList;

        }
    }
}
