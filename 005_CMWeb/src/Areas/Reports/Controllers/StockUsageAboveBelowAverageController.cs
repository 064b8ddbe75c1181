/*
 * Serves a stock usage above/below average report through session state shared across requests.
 * The GET Properties action clears dashboard filters, and the POST action saves the chosen sites,
 * item types and item classes into the session. The pivot partial queries bin quantity against
 * monthly usage per item and crib, and saves the clicked pivot cell. GetReportSnapshot then loads
 * a Stimulsoft template and fills its parameters from whichever drill-down state the session
 * holds. Properties must be posted first, because the pivot and snapshot actions read the stored
 * report model from the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using DevExpress.Web.Mvc;
using DevExpress.XtraPivotGrid;
using System.Data;
using Stimulsoft.Report.Mvc;
using Stimulsoft.Report;
using Csla.WORMapper;
using CMWeb.Areas.Reports.Models;

namespace CMWeb.Areas.Reports.Controllers
{
    public class StockUsageAboveBelowAverageController : ReportController
    {
        [PrireZa.Web.Base.UI.Attributes.CheckPermission]
        [Authorize]
        [PrireZa.Web.Base.UI.Controllers.LicenseSecurity]
        public ActionResult Properties()
        {
            // A fresh model is shown, so the form opens with the model's defaults rather than the
            // last submitted filters.
            StockUsageAboveBelowAverageReportModel rpt = new StockUsageAboveBelowAverageReportModel();

            //this is for the dashboard to clear the values 

            Session.Remove("Dashboard_Parm_SiteID");
            Session.Remove("Dashboard_Parm_ItemType");
            Session.Remove("Dashboard_Parm_ItemClass");


            return View(rpt);
        }

        [HttpPost()]
        [PrireZa.Web.Base.UI.Attributes.CheckPermission]
        [PrireZa.Web.Base.UI.Controllers.LicenseSecurity]
        public ActionResult Properties(string itemtypes, string siteids, string itemclasses, StockUsageAboveBelowAverageReportModel r)
        {
            // this is for the dashboards
            ViewData["OpenPage"] = false;
            ViewData["ChartName"] = "chart";
            ViewData["ToolbarName"] = "toolbar";

            // The report model is stored only when binding succeeded, but the dashboard filter
            // keys below are overwritten on every post, valid or not.
            if (ModelState.IsValid)
            {
                // The three filters arrive as separate form fields and replace whatever the model
                // binder put into these properties.
                r.SiteID = siteids;
                r.ItemType = itemtypes;
                r.ItemClass = itemclasses;

                Session["StockUsageAboveBelowAverageReportModel"] = r;
                //for the dashboard
                ViewData["OpenPage"] = true;
            }
            //this is for the dashboard
            Session["Dashboard_Parm_SiteID"] = siteids;
            Session["Dashboard_Parm_ItemType"] = itemtypes;
            Session["Dashboard_Parm_ItemClass"] = itemclasses;
            
            
            return View(r);
        }

        public ActionResult StockUsageAboveBelowAverage(string Id)
        {
           // The `as` cast hands the view null when no valid Properties post has stored a model in
           // this session.
           return View(Session["StockUsageAboveBelowAverageReportModel"] as StockUsageAboveBelowAverageReportModel);
        }

        public ActionResult StockUsageAboveBelowAverageBarDrill(string SiteID)
        {
            // Read and then removed by GetReportSnapshot when no pivot cell drill-down is pending.
            Session["SelectedSiteId_StockUsageAboveBelowAverage"] = SiteID;

            return View("Drilldown");
        }

        public ActionResult _StockUsageAboveBelowAveragePivot(int? rowIndex, int? columnIndex, string FieldName, bool? isResetGridViewPageIndex, StockUsageAboveBelowAverageReportModel r)
        {
            // The flag is passed to the view only when the caller supplied it.
            if (isResetGridViewPageIndex.HasValue)
            {
                ViewBag.IsResetGridViewPageIndex = isResetGridViewPageIndex.Value;
            }

            IList<DataRow> detailRows = null;

            // Pivot callbacks that do not post the filters fall back to the model saved by the
            // Properties post.
            if (r.SiteID == null)
                r = Session["StockUsageAboveBelowAverageReportModel"] as StockUsageAboveBelowAverageReportModel;

            detailRows = GetStockUsageAboveBelowAverageDetailData(r);

            List<StockUsageAboveBelowAverageDetailModel> dataSource = new List<StockUsageAboveBelowAverageDetailModel>();
            // Each query row becomes a detail model, with quantities converted to int in the
            // column order the constructor expects.
            foreach (DataRow row in detailRows)
            {
                dataSource.Add(new StockUsageAboveBelowAverageDetailModel(
                    row["SiteID"].ToString(),
                    row["ItemNumber"].ToString(),
                    row["Crib"].ToString(),
                    Convert.ToInt32(row["BinQty"]),
                    Convert.ToInt32(row["MonthlyUsage"]),
                    Convert.ToInt32(row["OverUnder"])));
            }

            // A drill-down is recorded only when a cell and its field are all given. The cell's
            // underlying records and the field name are what GetReportSnapshot later uses to pick
            // a template.
            if (rowIndex.HasValue && columnIndex.HasValue && FieldName != null)
            {
                PivotDrillDownDataSource drillDownDataSource = PivotGridExtension.CreateDrillDownDataSource(StockUsageAboveBelowAveragePivot.DrillDownPivotGridSettings, dataSource, columnIndex.Value, rowIndex.Value);
                Session["stimulsoftdata_StockUsageAboveBelowAverage"] = drillDownDataSource;
                Session["FieldName_StockUsageAboveBelowAverage"] = FieldName;
            }

            return PartialView("_StockUsageAboveBelowAveragePivot", dataSource);
        }

        public ActionResult DrillDown()
        {
            return View("Drilldown");
        }

        public ActionResult GetReportSnapshot(StockUsageAboveBelowAverageReportModel r)
        {
            PivotDrillDownDataSource data = Session["stimulsoftdata_StockUsageAboveBelowAverage"] as PivotDrillDownDataSource;
            // Removing the drill-down data right after reading it makes each pivot click drive a
            // single snapshot. A later snapshot with no new click takes the site drill path
            // instead.
            Session.Remove("stimulsoftdata_StockUsageAboveBelowAverage");

            StockUsageAboveBelowAverageReportModel r1 = Session["StockUsageAboveBelowAverageReportModel"] as StockUsageAboveBelowAverageReportModel;

            StiReport report = null;
            // No pivot drill-down is pending, so the report is built for the site chosen through
            // the bar drill action.
            if (data == null)
            {
                // Parameter values are wrapped in double quotes. The last-issue date is moved to
                // the end of its day, so a date at midnight becomes 23:59:59 of the same day and
                // includes that whole day.
                report = Utils.LoadReport("~/Content/Reports/StockUsageAboveBelowAverageBySite.mrt", r1.Consignment);

                // pass drill downs
                report.Dictionary.DataSources[@"StockUsageAboveBelowAverageDetail"].Parameters["pSiteID"].Value = string.Format(@"""{0}""", Session["SelectedSiteId_StockUsageAboveBelowAverage"].ToString());
                // pass filters
                report.Dictionary.DataSources[@"StockUsageAboveBelowAverageDetail"].Parameters["pLastIssue"].Value = string.Format(@"""{0}""", r1.NotIssuedSince.Value.AddHours(23).AddMinutes(59).AddSeconds(59).ToString());

                Utils.SetItemClassVariable(r1.ItemClass, report);
                Utils.SetItemTypeVariable(r1.ItemType, report, false);

                // The site selection is consumed here so it does not leak into a later report
                // request.
                Session.Remove("SelectedSiteId_StockUsageAboveBelowAverage");
            }
            else
            {
                // The pivot field that was clicked selects the template. The filter values come
                // from the first record behind the clicked cell.
                switch (Session["FieldName_StockUsageAboveBelowAverage"].ToString())
                {
                    case "fieldItem":
                        report = Utils.LoadReport("~/Content/Reports/StockUsageAboveBelowAverageByItem.mrt", r1.Consignment);
                        report.Dictionary.DataSources[@"StockUsageAboveBelowAverage"].Parameters["pItemNumber"].Value = string.Format(@"""{0}""", data[0]["Item"]);
                        report.Dictionary.DataSources[@"StockUsageAboveBelowAverage"].Parameters["pSiteID"].Value = string.Format(@"""{0}""", data[0]["SiteID"]);
                        break;
                    case "fieldItemClass":
                        report = Utils.LoadReport("~/Content/Reports/StockUsageAboveBelowAverageByItemClass.mrt", r1.Consignment);
                        report.Dictionary.DataSources[@"StockUsageAboveBelowAverage"].Parameters["pItemClass"].Value = string.Format(@"""{0}""", data[0]["ItemClass"]);
                        report.Dictionary.DataSources[@"StockUsageAboveBelowAverage"].Parameters["pSiteID"].Value = string.Format(@"""{0}""", data[0]["SiteID"]);
                        Utils.SetItemTypeVariable(r1.ItemType, report, false);
                        break;
                    case "fieldSiteID":
                        report = Utils.LoadReport("~/Content/Reports/StockUsageAboveBelowAverageBySite.mrt", r1.Consignment);
                        report.Dictionary.DataSources[@"StockUsageAboveBelowAverage"].Parameters["pSiteID"].Value = string.Format(@"""{0}""", data[0]["SiteID"]);
                        Utils.SetItemClassVariable(r1.ItemClass, report);
                        Utils.SetItemTypeVariable(r1.ItemType, report, false);
                        break;
                    // An empty field name loads the summary template, which takes every stored
                    // filter, including the site list, as report variables.
                    case "":
                        report = Utils.LoadReport("~/Content/Reports/StockUsageAboveBelowAverage.mrt", r1.Consignment);
                        Utils.SetItemClassVariable(r1.ItemClass, report);
                        Utils.SetItemTypeVariable(r1.ItemType, report, true);
                        Utils.SetSitesVariable(r1.SiteID, report);
                        break;
                    default:
                        // Any other field name has no matching template and ends the request with
                        // an exception.
                        throw new ArgumentOutOfRangeException("Drill level not defined");
                }
            }
            return StiMvcViewer.GetReportSnapshotResult(HttpContext, report);
        }

        /// <summary>
        /// These four actions hand the Stimulsoft viewer's paging, printing, interaction and export
        /// requests to the library using the current HTTP context.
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

        /// <summary>
        /// Builds the detail query from the report model's filters and returns every matching row
        /// as a list.
        /// </summary>
        static IList<DataRow> GetStockUsageAboveBelowAverageDetailData(StockUsageAboveBelowAverageReportModel r)
        {
            SQLFilterBuilder sql = new SQLFilterBuilder();

            // OverUnder is bin quantity minus monthly usage; for example, a bin of 10 with a usage
            // of 4 gives 6. Rows where the two are equal are left out. Because the WHERE clause
            // repeats the Crib join condition, stations without a matching crib are dropped even
            // though the join is a LEFT JOIN.
            sql.Append(@"SELECT 
	Crib.SiteID,
	Crib.Crib,
    INVENTRY.ItemNumber,
    BinQuantity as BinQty,
    MonthlyUsage,
	BinQuantity - MonthlyUsage as 'OverUnder'
FROM
	(((STATION LEFT 
	JOIN INVENTRY ON (STATION.Item = INVENTRY.ItemNumber)) 
	LEFT JOIN Crib ON (STATION.Crib = Crib.Crib)))
WHERE (STATION.Crib = Crib.Crib)
and (BinQuantity - MonthlyUsage <> 0)");

            // Each filter adds an AND condition only when it has a value, so empty filters leave
            // that dimension unrestricted.
            if (!String.IsNullOrEmpty(r.SiteID))
            {
                sql.AppendWhereSQL("and", Utils.GetSiteInClause(r.SiteID));
            }
            if (!String.IsNullOrEmpty(r.ItemClass))
            {
                sql.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));
            }
            if (!String.IsNullOrEmpty(r.ItemType))
            {
                sql.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType, false));
            }
            // Consignment narrows the rows only when it is greater than zero.
            if (r.Consignment > 0)
            {
                sql.AppendWhereSQL("and", Utils.GetConsignmentWhereClause(r.Consignment));
            }

            // The built filter string runs against the "Base" connection together with the
            // parameters the builder collected.
            return SQLCommandDataTableParams.Execute(sql.GetFilterString(), "Base", (object[])sql.Parameters).AsEnumerable().ToList();
        }
    }
}
