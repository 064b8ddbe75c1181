/*
 * Drives a stockout item usage pivot with a drill-down report. The GET Properties clears earlier
 * selection keys. The POST saves the chosen sites, item types and classes as a session model,
 * which StockoutItemUsage and the pivot partial read back, so that POST must come first. The pivot
 * turns the loaded rows into month models and, when a cell is clicked, keeps that cell's
 * drill-down rows in session. GetReportSnapshot builds a Stimulsoft report for the month of the
 * first drill-down row, and the remaining actions hand viewer requests to StiMvcViewer.
 */
using CMWeb.Areas.Reports.Models;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using DevExpress.Web.Mvc;
using DevExpress.XtraPivotGrid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using Csla.WORMapper;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;

namespace CMWeb.Areas.Reports.Controllers
{
    public class StockoutItemUsageController : ReportController
    {
        [System.Web.Mvc.Authorize]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties()
        {
            UsageReportMonthlyModel rmodel = new UsageReportMonthlyModel();

            //session state is common between the mvc pages.  we are relly on session state to flip between would reports are actually print. reset the flag
            Session.Remove("SiteID");
            Session.Remove("ItemType");
            Session.Remove("ItemClass");
            //do not save data to session .. hitting the page should cleanup any prior content
            return View(rmodel);
        }

        [System.Web.Mvc.Authorize]
        [HttpPost]
        [CheckPermission]
        public ActionResult Properties(string itemtypes, string siteids, string itemclasses, UsageReportMonthlyModel r)
        {
            // OpenPage becomes true only when validation passes and the model is saved to session.
            ViewData["OpenPage"] = false;
            ViewData["ChartName"] = "chart";
            ViewData["ToolbarName"] = "toolbar";

            if (ModelState.IsValid)
            {
                // The posted comma-separated lists overwrite the model's own fields before it is
                // saved.
                r.SiteID = siteids;
                r.ItemType = itemtypes;
                r.ItemClass = itemclasses;
                Session["StockoutItemUsageReportModel"] = r;
                ViewData["OpenPage"] = true;
            }
            // Written whether or not validation passed, so these keys can hold a selection that
            // never reached the report model.
            Session["Dashboard_Parm_SiteID"] = siteids;
            Session["Dashboard_Parm_ItemType"] = itemtypes;
            Session["Dashboard_Parm_ItemClass"] = itemclasses;

           return View(r);
        }
        
        public ActionResult StockoutItemUsage(string Id)
        {
            var r = Session["StockoutItemUsageReportModel"] as UsageReportMonthlyModel;
            
            return View(r);
        }

        public ActionResult _StockoutItemUsagePivot(int? rowIndex, int? columnIndex, bool? isResetGridViewPageIndex,UsageReportMonthlyModel r)
        {
            if (isResetGridViewPageIndex != null)
                ViewBag.IsResetGridViewPageIndex = isResetGridViewPageIndex.Value;

            IList<DataRow> dataReader = null;

            // The bound parameter is replaced by the session model. If no valid POST saved one, r
            // is null and the Split throws.
            r = Session["StockoutItemUsageReportModel"] as UsageReportMonthlyModel;            
            var sitenames = r.SiteID.Split(',');
            dataReader = GetStockoutItemUsageDetailData(r);

            var detailData = new List<StockoutItemUsageMonthModel>();
            //convert to strOngly type data to pass to PartialView
            foreach (DataRow dr in dataReader)
            {
                // A DBNull Item or Description1 becomes an empty string, while a DBNull TransMonth
                // or Count makes Convert throw.
                detailData.Add(new StockoutItemUsageMonthModel(Convert.ToDateTime(dr["TransMonth"]), dr["Item"].ToString(), dr["Description1"].ToString(), Convert.ToInt32(dr["Count"])));
            }

            // Only a request carrying both indexes replaces the stored drill-down rows. A request
            // without them leaves the last cell's rows in session for GetReportSnapshot.
            if (rowIndex != null && columnIndex != null)
            {
                PivotDrillDownDataSource dataSource = PivotGridExtension.CreateDrillDownDataSource(StockoutItemUsagePivot.DrillDownPivotGridSettings, detailData, columnIndex.Value, rowIndex.Value);
                Session["stimulsoftdata_StockoutItemusage"] = dataSource;
            }

            return PartialView("_StockoutItemUsagePivot", detailData);
        }
        public ActionResult DrillDown()
        {
            return View("DrillDown", null);
        }

        private static System.Collections.Generic.IList<System.Data.DataRow> GetStockoutItemUsageDetailData( UsageReportMonthlyModel r)
        {
            // No conditions are appended, so the builder's filter text and parameters are executed
            // as they stand and every returned row is listed.
            var filterString = new SQLFilterBuilder();
            
            var dt = SQLCommandDataTableParams.Execute(filterString.GetFilterString(), "Base", (object[])filterString.Parameters);

            return dt.AsEnumerable().ToList();
        }
        public ActionResult GetReportSnapshot(UsageReportModel r)
        {

            // The drill-down rows stay in session, so the viewer asking for the snapshot again (a
            // refresh) gets the same cell's report.
            var dataSource = Session["stimulsoftdata_StockoutItemusage"] as PivotDrillDownDataSource;
            
                var modelSave = Session["StockoutItemUsageReportModel"] as UsageReportMonthlyModel;
                StiReport report = Utils.LoadReport("~/Content/Reports/StockoutItemUsage.mrt", r.Consignment);

                // Needs a stored drill-down with at least one row. Dates run from that Month to
                // one second before the next month, so a Month on the 1st at midnight covers the
                // whole month and ends at 23:59:59 on its last day.
                var startDate = Convert.ToDateTime(dataSource[0]["Month"]);

                report.Dictionary.Variables.Add("Dates", new DateTimeRange(startDate, startDate.AddMonths(1).AddSeconds(-1)));
                // Item class, type and consignment variables come from the session model, not from
                // the bound parameter.
                Utils.SetItemClassVariable(modelSave.ItemClass, report);
                Utils.SetItemTypeVariable(modelSave.ItemType, report, false);
                Utils.SetConsignmentVariable(modelSave.Consignment, report);
                    
                return StiMvcViewer.GetReportSnapshotResult(HttpContext, report);
        }
        /// <summary>
        /// These actions pass the viewer's event, print, interaction and export requests to
        /// StiMvcViewer with the current HttpContext.
        /// </summary>
        public ActionResult ViewerEvent()
        {
            return StiMvcViewer.ViewerEventResult(HttpContext);

        }
        public ActionResult PrintReport()
        {
            return StiMvcViewer.PrintReportResult(HttpContext);
        }
        public ActionResult Interaction()
        {
            return StiMvcViewer.InteractionResult(HttpContext);
        }
        public ActionResult Export()
        {
            return StiMvcViewer.ExportReportResult(HttpContext);
        }

    }
}
