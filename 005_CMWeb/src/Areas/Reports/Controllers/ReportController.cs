using System;
using System.Collections;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Controllers;
using ValviVik.Crystal.Interface;
using ValviVik.CribMaster.Crystal;
using ValviVik.CribMaster.BOL.Ranger;
using ValviVik.CribMaster.Data;
using SecurityManager = ValviVik.CribMaster.BOL.WxUser.SecurityManager;

namespace CMWeb.Areas.Reports.Controllers
{
    /// <summary>
    /// Base of the report pages. Each page works on the report chooser (RangerBO) of its report
    /// section (ReportId), kept in the session under the page's ranger key and, as the report last
    /// shown, under ReportScheduleController.SESSION_RANGER_KEY, where scheduling picks it up.
    /// </summary>
    public class ReportController : BaseController
    {
        /// <summary>
        /// The friendly name of the report shown, for the page's callbacks (RptFriendlyName).
        /// </summary>
        protected static string _reportname;

        /// <summary>
        /// Criteria lists the transaction, employee and inventory reports load once; a page clears
        /// them when it opens.
        /// </summary>
        protected static IList _transTypes;
        protected static IList _itemTypes;

        /// <summary>
        /// The report section of the page ("3" cycle count, "12" kits, ...).
        /// </summary>
        protected string ReportId { get; set; }

        private RangerBO _activeObject;

        protected RangerBO ActiveObject
        {
            get { return _activeObject; }
            set
            {
                _activeObject = value;
                Session[ReportScheduleController.SESSION_RANGER_KEY] = value;
            }
        }

        /// <summary>
        /// The page's chooser: the one in the session under rangerKey while it belongs to the
        /// page's section, else a new one for the section, filtered by the logged-on employee's
        /// sites. It becomes the active object and the page's model.
        /// </summary>
        protected void SetRangerSessionData(string rangerKey)
        {
            RangerBO rangerBO = Session[rangerKey] as RangerBO;

            if (rangerBO == null || rangerBO.SectionId.ToString() != ReportId)
            {
                rangerBO = RangerBO.Create();
                rangerBO.SectionId = int.Parse(ReportId);

                EMPLOYEE employee = SecurityManager.Global.CurrentEmployee;
                if (employee != null)
                    rangerBO.SetEmployeeForSiteFilter(employee.Id);
            }

            Session[rangerKey] = rangerBO;
            ActiveObject = rangerBO;
            _reportname = GetReportName(rangerBO);
            ViewData.Model = rangerBO;
        }

        /// <summary>
        /// The report last shown (on any report page).
        /// </summary>
        protected RangerBO GetSelectedReport()
        {
            return GetSelectedReport(ReportScheduleController.SESSION_RANGER_KEY);
        }

        protected RangerBO GetSelectedReport(string rangerKey)
        {
            RangerBO rangerBO = Session[rangerKey] as RangerBO;

            if (rangerBO != null)
                _reportname = GetReportName(rangerBO);

            return rangerBO;
        }

        /// <summary>
        /// The page's Preview command: the report chosen on the page (one of the section of the report
        /// last shown) runs with the selection given through the report runner, and its PDF is sent.
        /// </summary>
        [HttpPost]
        public virtual ActionResult Preview(int? reportId, string selection)
        {
            RangerBO rangerBO = GetSelectedReport();
            ValviVik.CribMaster.Data.Reports report = reportId.HasValue ? ValviVik.CribMaster.Data.Reports.Get(reportId.Value) : null;
            if (rangerBO == null || report == null || report.ReportSectionId != rangerBO.SectionId)
                throw new InvalidOperationException("Choose a report to preview.");

            rangerBO.ReportsChoosen.Clear();
            rangerBO.AddReport(report);
            rangerBO.SomeSelectionFormula = selection;
            CmReportRequest request = new CmReportRequest(report.ReportFilename, PrintCode.CrxPreview, selection) { RangerBO1 = rangerBO, RptFriendlyName = report.ReportName };
            string file = CmCrystal.ExportReportsChosen(request)[0].FileName;
            return File(System.IO.File.ReadAllBytes(file), "application/pdf", report.ReportName + ".pdf");
        }

        /// <summary>
        /// The friendly name of the chosen report, else the name of the report section.
        /// </summary>
        private static string GetReportName(RangerBO rangerBO)
        {
            if (rangerBO.ReportsChoosen.Count > 0)
                return rangerBO.ReportsChoosen[0].ReportFriendlyName;

            ReportSection section = ReportSection.Get(rangerBO.SectionId);
            return section == null ? null : section.ReportSectionName;
        }
    }
}
