/*
 * Drives a stockout usage pivot by site and crib, with a drill-down report whose layout depends on
 * the clicked field. The POST Properties saves the chosen sites, item types and classes as a
 * session model. StockoutUsage and the pivot partial read that model back, so the POST must come
 * first. A pivot request with a cell and field name stores that cell's drill-down rows and the
 * field name in session. GetReportSnapshot uses both to pick and fill a Stimulsoft report, and the
 * remaining actions hand viewer requests to StiMvcViewer.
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
using ValviVik.CribMaster.BOL.Managers;
using Csla.WORMapper;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using ValviVik.CribMaster.Data;

namespace CMWeb.Areas.Reports.Controllers
{
    public class StockoutUsageController : ReportController
    {
        [System.Web.Mvc.Authorize]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties()
        {
            // Starts from an empty model. The earlier report model stays in session until the next
            // valid POST replaces it.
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
            // OpenPage becomes true only after the model validates and is saved under
            // StockoutUsageReportModel.
            ViewData["OpenPage"] = false;
            ViewData["ChartName"] = "chart";
            ViewData["ToolbarName"] = "toolbar";

            if (ModelState.IsValid)
            {
                // The posted comma-separated site, type and class lists overwrite the model's own
                // fields before it is saved.
                r.SiteID = siteids;
                r.ItemType = itemtypes;
                r.ItemClass = itemclasses;
                Session["StockoutUsageReportModel"] = r;
                ViewData["OpenPage"] = true;
            }
            // Stored even when validation fails, so these keys may hold a selection that the
            // report model never got.
            Session["Dashboard_Parm_SiteID"] = siteids;
            Session["Dashboard_Parm_ItemType"] = itemtypes;
            Session["Dashboard_Parm_ItemClass"] = itemclasses;

           return View(r);
        }
        
        public ActionResult StockoutUsage(string Id)
        {
            var r = Session["StockoutUsageReportModel"] as UsageReportMonthlyModel;
            
            return View(r);
        }

        public ActionResult _StockoutUsagePivot(int? rowIndex, int? columnIndex, string fieldName, bool? isResetGridViewPageIndex,UsageReportMonthlyModel r)
        {
            if (isResetGridViewPageIndex != null)
                ViewBag.IsResetGridViewPageIndex = isResetGridViewPageIndex.Value;

            IList<DataRow> dataReader = null;

            // The bound parameter is overwritten by the session model. If no valid POST saved one,
            // r is null and Split throws.
            r = Session["StockoutUsageReportModel"] as UsageReportMonthlyModel;            
            var sitenames = r.SiteID.Split(',');
            dataReader = GetStockoutUsageDetailData(r);

            var detailData = new List<StockoutUsageMonthModel>();
            //convert to strOngly type data to pass to PartialView
            foreach (DataRow dr in dataReader)
            {
                // Crib goes through Convert.ToInt16, so a value outside -32768 to 32767 throws
                // OverflowException. A DBNull SiteID becomes an empty string, while a DBNull
                // month, crib or count throws.
                detailData.Add(new StockoutUsageMonthModel(Convert.ToDateTime(dr["TransMonth"]), dr["SiteID"].ToString(), Convert.ToInt16(dr["Crib"]), Convert.ToInt32(dr["Count"])));
            }

            // All three values are needed, because the field name tells GetReportSnapshot which
            // report to build. A request without them keeps the previous cell's rows and field
            // name.
            if (rowIndex != null && columnIndex != null && fieldName != null)
            {
                PivotDrillDownDataSource dataSource = PivotGridExtension.CreateDrillDownDataSource(StockoutUsagePivot.DrillDownPivotGridSettings, detailData, columnIndex.Value, rowIndex.Value);
                Session["stimulsoftdata_Stockoutusage"] = dataSource;
                Session["FieldName_StockoutUsage"] = fieldName;
            }

            return PartialView("_StockoutUsagePivot", detailData);
        }
        public ActionResult DrillDown()
        {
            return View("DrillDown", null);
        }

        private static System.Collections.Generic.IList<System.Data.DataRow> GetStockoutUsageDetailData( UsageReportMonthlyModel r)
        {
            // No conditions are appended, so the builder's filter text and parameters are executed
            // unchanged and every returned row is listed.
            var filterString = new SQLFilterBuilder();
            
            var dt = SQLCommandDataTableParams.Execute(filterString.GetFilterString(), "Base", (object[])filterString.Parameters);

            return dt.AsEnumerable().ToList();
        }
        public ActionResult GetReportSnapshot(UsageReportModel r)
        {
            var dataSource = Session["stimulsoftdata_Stockoutusage"] as PivotDrillDownDataSource;

            // This throws if no drill-down has ever set the field name. Like the rows, the field
            // name is kept, so the viewer asking again (a refresh) gets the same cell's report.
            var fieldName = Session["FieldName_StockoutUsage"].ToString();
            
                var modelSave = Session["StockoutUsageReportModel"] as UsageReportMonthlyModel;
                StiReport report = null;
                DateTime startDate;
                // A crib cell gives the site-and-crib report and a site cell gives the site
                // report. Any other field name throws.
                switch (fieldName)
                {
                    case(("fieldCrib")):
                         report = Utils.LoadReport("~/Content/Reports/StockoutUsageBySiteByCrib.mrt",modelSave.Consignment);
                         // The first drill-down row supplies month, crib and site, so the stored
                         // drill-down needs at least one row. Dates span from that Month to one
                         // second before the next, so a Month on the 1st at midnight covers the
                         // whole month and ends at 23:59:59 on its last day.
                         startDate = Convert.ToDateTime(dataSource[0]["Month"]);
                         report.Dictionary.Variables.Add("Dates", new DateTimeRange(startDate, startDate.AddMonths(1).AddSeconds(-1)));
                         // Parameter values are wrapped in double quotes, so crib 3 at site S1
                         // become "3" and "S1".
                         report.Dictionary.DataSources["StockoutUsage"].Parameters["pCrib"].Value = string.Format("\"{0}\"", dataSource[0]["Crib"]);
                         report.Dictionary.DataSources["StockoutUsage"].Parameters["pSiteID"].Value = string.Format("\"{0}\"", dataSource[0]["SiteID"]);  
                         // Item filters and consignment come from the session model, which also
                         // supplied the consignment used to load the report.
                         Utils.SetItemClassVariable(modelSave.ItemClass, report);
                         Utils.SetItemTypeVariable(modelSave.ItemType, report, false);
                         Utils.SetConsignmentVariable(modelSave.Consignment, report);
                        break;
                    case(("fieldSiteID")):
                         report = Utils.LoadReport("~/Content/Reports/StockoutUsageBySite.mrt",modelSave.Consignment);
                         startDate = Convert.ToDateTime(dataSource[0]["Month"]);
                         report.Dictionary.Variables.Add("Dates", new DateTimeRange(startDate, startDate.AddMonths(1).AddSeconds(-1)));
                         // Only the site parameter is set here. The month variable and item
                         // filters match the crib case.
                         report.Dictionary.DataSources["StockoutUsage"].Parameters["pSiteID"].Value = string.Format("\"{0}\"", dataSource[0]["SiteID"]);  
                         Utils.SetItemClassVariable(modelSave.ItemClass, report);
                         Utils.SetItemTypeVariable(modelSave.ItemType, report, false);
                         Utils.SetConsignmentVariable(modelSave.Consignment, report);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("Drill level not defined");

                }                    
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
