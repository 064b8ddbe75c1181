/*
 * Drives an inventory value dashboard: Save stores the chosen filters in session, and the bar
 * chart and pivot partials read that stored model, query stations joined to cribs and inventory,
 * and render per-site totals or per-bin detail rows. Clicking a bar or a pivot cell puts the
 * selection in session, and GetReportSnapshot then loads a Stimulsoft report template and fills
 * its parameters from those values. Save must run before the chart, pivot and snapshot actions,
 * because they all read Session["InventoryValueReportModel"] rather than their own arguments.
 */
using CMWeb.Areas.Reports.Models;
using PrireZa.Web.Base.UI.Controllers;
using DevExpress.Web.Mvc;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Attributes;
using Csla.WORMapper;
using DevExpress.XtraPivotGrid;


namespace CMWeb.Areas.Reports.Controllers
{

    public class InventoryValueController : DrilldownChartsController
    {

        #region Main Methods

        //Dashboard Menu
        [Authorize, CheckPermissionAttribute]
        [LicenseSecurity]
        public ActionResult Properties()
        {
            InventoryValueReportModel model = new InventoryValueReportModel();
            // Clearing these keys starts a new properties page without the site, item type and
            // item class selections stored by an earlier Save.
            Session.Remove("Dashboard_Parm_SiteID");
            Session.Remove("Dashboard_Parm_ItemType");
            Session.Remove("Dashboard_Parm_ItemClass");
            return View(model);
        }

        [HttpPost, ValidateInput(false)]
        public JsonResult Save(InventoryValueReportModel viewmodel, string itemtypes, string siteids, string itemclasses)
        {
            ViewData["OpenPage"] = false;
            ViewData["ChartName"] = "chart";
            ViewData["ToolbarName"] = "toolbar";
            if (ModelState.IsValid)
            {
                // The three filter strings arrive as separate arguments and overwrite whatever
                // model binding put in these properties. The model is stored only when it
                // validates.
                viewmodel.SiteID = siteids;
                viewmodel.ItemType = itemtypes;
                viewmodel.ItemClass = itemclasses;
                Session["InventoryValueReportModel"] = viewmodel;
            }
            // These dashboard keys are written even when validation fails. Only the stored report
            // model depends on validity.
            Session["Dashboard_Parm_SiteID"] = siteids;
            Session["Dashboard_Parm_ItemType"] = itemtypes;
            Session["Dashboard_Parm_ItemClass"] = itemclasses;
            // The client receives just a validity flag and decides from it whether to continue.
            return Json(new { valid = ModelState.IsValid });
        }

        public ActionResult InventoryValue(string Id)
        {                  
            // The "as" cast yields null if Save has never stored a model, so the view then gets a
            // null model.
            return View(Session["InventoryValueReportModel"] as InventoryValueReportModel);
        }

        #endregion

        #region Charts & Pivot Methods

        public ActionResult _InventoryValueBar(InventoryValueReportModel r)
        {

            IList<DataRow> data = null;
            // The bound argument is replaced by the session model, so filters sent with this
            // request are ignored.
            r = Session["InventoryValueReportModel"] as InventoryValueReportModel;

            data = GetInventoryValueSummaryData(r);

            List<InventoryValueSummaryModel> dtModel = new List<InventoryValueSummaryModel>();
            // Value is never NULL here because the query wraps TotalPrice in ISNULL before
            // summing.
            foreach (DataRow dr in data)
                dtModel.Add(new InventoryValueSummaryModel(dr["SiteID"].ToString(), Convert.ToDecimal(dr["Value"])));

            ViewData["Options"] = new PrireZa.Web.Base.UI.ChartBarViewsDemoOptions();
            // This cached list is what PrintingAndExportingPartial renders, so printing and export
            // show the same bars without querying again.
            Session["InventoryValue_data"] = dtModel;

            return PartialView("_InventoryValueBar", dtModel);
        }

        public ActionResult InventoryValueBarDrill(string SiteID)
        {
            // A bar drill keeps the clicked site and drops any earlier pivot drill data.
            // GetReportSnapshot therefore takes its site branch, which it chooses when no drill
            // data is present.
            Session["SelectedSiteId_InventoryValue"] = SiteID;
            Session.Remove("stimulsoftdata_InventoryValue");
            return View("Drilldown");
        }

        public ActionResult _InventoryValuePivot(int? rowIndex, int? columnIndex, string FieldName, System.Nullable<System.Boolean> isResetGridViewPageIndex, InventoryValueReportModel r)
        {

            #region Declarations

            IList<DataRow> data = null;
            r = Session["InventoryValueReportModel"] as InventoryValueReportModel;

            // ViewBag is set only when the flag is supplied, so the view must handle it being
            // absent.
            if (isResetGridViewPageIndex.HasValue)
                ViewBag.IsResetGridViewPageIndex = isResetGridViewPageIndex.Value;

            #endregion

            #region Get data for pivot and session for stimulsoft reports

                data = GetInventoryValueDetailData(r);
                
                List<InventoryValueDetailModel> dtModel = new List<InventoryValueDetailModel>();
                // Item type comes from a left join, so it may be DBNull, and DBNull.ToString()
                // gives an empty string. Value is already ISNULL'd in SQL.
                foreach (DataRow dr in data)
                    dtModel.Add(new InventoryValueDetailModel(dr["SiteID"].ToString(), dr["ItemTypeDesc"].ToString(), dr["ItemNumber"].ToString(), dr["Crib"].ToString(), dr["CribBin"].ToString(), Convert.ToDecimal(dr["Value"])));

                //For stimulsoft
                if (rowIndex != null && columnIndex != null && FieldName != null)
                {
                    // When a pivot cell is clicked, the rows behind that cell at the given column
                    // and row index are captured. FieldName later decides which report
                    // GetReportSnapshot builds from them.
                    PivotDrillDownDataSource stimulsoftdata = InventoryValuePivot.DrillDownPivotGridSettings.CreateDrillDownDataSource(dtModel, columnIndex.Value, rowIndex.Value);
                    Session["stimulsoftdata_InventoryValue"] = stimulsoftdata;
                    Session["FieldName_InventoryValue"] = FieldName;
                }

            #endregion

            return PartialView("_InventoryValuePivot", dtModel);

        }

        public ActionResult DrillDown()
        {
            return View("Drilldown");
        }

        public ActionResult PrintingAndExportingPartial()
        {

            // This is null if _InventoryValueBar has not run in this session.
            List<InventoryValueSummaryModel> dtModel = Session["InventoryValue_data"] as List<InventoryValueSummaryModel>;

            ViewData["Options"] = new PrireZa.Web.Base.UI.ChartBarViewsDemoOptions();

            return PartialView("_InventoryValueBar", dtModel);
        }

        public ActionResult GetReportSnapshot(InventoryValueReportModel r)

        {
            PivotDrillDownDataSource stimulsoftdata = Session["stimulsoftdata_InventoryValue"] as PivotDrillDownDataSource;

            InventoryValueReportModel pm = Session["InventoryValueReportModel"] as InventoryValueReportModel;

            StiReport report = null;

            // No pivot drill data means the request came from a bar drill, so the site stored by
            // InventoryValueBarDrill is used.
            if (stimulsoftdata == null)
            {
                report = Utils.LoadReport(@"~/Content/Reports/InventoryValueBySite.mrt", pm.Consignment);
                // Each parameter value is written as a quoted literal; for example, site S1
                // becomes "S1" with its quotes.
                report.Dictionary.DataSources["InventoryValueDetail"].Parameters["pSiteID"].Value = string.Format("\"{0}\"", Session["SelectedSiteId_InventoryValue"].ToString());
                // The stored date plus 23:59:59 is the last second of the chosen day, the same
                // cutoff the SQL queries reach with AddDays(1).AddSeconds(-1). It is formatted
                // with the current culture.
                report.Dictionary.DataSources["InventoryValueDetail"].Parameters["pLastIssue"].Value = string.Format("\"{0}\"", pm.NotIssuedSince.Value.AddHours(23).AddMinutes(59).AddSeconds(59).ToString());
                Utils.SetItemClassVariable(pm.ItemClass, report);
                Utils.SetItemTypeVariable(pm.ItemType, report, false);
                // The site is removed after use, so each bar drill feeds one report.
                Session.Remove("SelectedSiteId_InventoryValue");
            }
            else
            {
                // The pivot field name selects the template. Every case reads its parameter values
                // from the first captured drill-down row only.
                switch (Session["FieldName_InventoryValue"].ToString())
                {
                    case "fieldItem":
                        report = Utils.LoadReport(@"~/Content/Reports/InventoryValueByItem.mrt", pm.Consignment);
                        report.Dictionary.DataSources["InventoryValue"].Parameters["pSiteID"].Value = string.Format("\"{0}\"", stimulsoftdata[0]["SiteID"]);
                            report.Dictionary.DataSources["InventoryValue"].Parameters["pCrib"].Value = string.Format("\"{0}\"", stimulsoftdata[0]["Crib"]);
                            report.Dictionary.DataSources["InventoryValue"].Parameters["pItemNumber"].Value = string.Format("\"{0}\"", stimulsoftdata[0]["Item"]);
                        Utils.SetItemClassVariable(pm.ItemClass, report);
                        break;
                    case "fieldItemTypeDesc":
                        report = Utils.LoadReport(@"~/Content/Reports/InventoryValueByItemTypeDesc.mrt", pm.Consignment);
                        report.Dictionary.DataSources["InventoryValue"].Parameters["pSiteID"].Value = string.Format("\"{0}\"", stimulsoftdata[0]["SiteID"]);
                            report.Dictionary.DataSources["InventoryValue"].Parameters["pCrib"].Value = string.Format("\"{0}\"", stimulsoftdata[0]["Crib"]);
                            report.Dictionary.DataSources["InventoryValue"].Parameters["pItemTypeDesc"].Value = string.Format("\"{0}\"", stimulsoftdata[0]["ItemTypeDesc"]);
                        Utils.SetItemClassVariable(pm.ItemClass, report);
                        break;
                    case "fieldCrib":
                        report = Utils.LoadReport(@"~/Content/Reports/InventoryValueByCrib.mrt", pm.Consignment);
                            report.Dictionary.DataSources["InventoryValue"].Parameters["pCrib"].Value = string.Format("\"{0}\"", stimulsoftdata[0]["Crib"]);
                            report.Dictionary.DataSources["InventoryValue"].Parameters["pSiteID"].Value = string.Format("\"{0}\"", stimulsoftdata[0]["SiteID"]);
                        Utils.SetItemClassVariable(pm.ItemClass, report);
                        // The pivot-based reports pass true here, as the detail query does, while
                        // the bar-site report above passes false, as the summary query does.
                        Utils.SetItemTypeVariable(pm.ItemType, report, true);
                        break;
                    case "fieldSiteID":
                        report = Utils.LoadReport(@"~/Content/Reports/InventoryValueBySite.mrt", pm.Consignment);
                        report.Dictionary.DataSources["InventoryValue"].Parameters["pSiteID"].Value = string.Format("\"{0}\"", stimulsoftdata[0]["SiteID"]);
                        Utils.SetItemClassVariable(pm.ItemClass, report);
                        Utils.SetItemTypeVariable(pm.ItemType, report, true);
                        break;
                    // An empty field name loads the overall report, filtered by the whole site
                    // selection instead of a single site.
                    case "":
                        report = Utils.LoadReport(@"~/Content/Reports/InventoryValue.mrt", pm.Consignment);
                        Utils.SetSitesVariable(pm.SiteID, report);
                        Utils.SetItemClassVariable(pm.ItemClass, report);
                        Utils.SetItemTypeVariable(pm.ItemType, report, true);
                        break;
                    default:
                        // Any other field name stops the request instead of producing a report
                        // without parameters.
                        throw new ArgumentOutOfRangeException("Drill level not defined");
                }
            }

            return StiMvcViewer.GetReportSnapshotResult(HttpContext, report);
        }

        /// <summary>
        /// This and the three actions below hand viewer, print, interaction and export requests
        /// straight to the Stimulsoft MVC viewer handlers.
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
        
        #endregion

        #region Data Methods

        static IList<DataRow> GetInventoryValueSummaryData(InventoryValueReportModel r)
        {

            SQLFilterBuilder filterBuilder = new SQLFilterBuilder();
            // Totals TotalPrice per site over stations whose last issue falls on or before the end
            // of the chosen day, or that were never issued. A station with no inventory match
            // contributes 0 through the left join and ISNULL.
            filterBuilder.AppendFormat(
                @"SELECT 
	            Crib.SiteID, 
	            sum(ISNULL(TotalPrice, 0)) AS 'Value'
            FROM STATION 
	            INNER JOIN Crib ON STATION.Crib = Crib.Crib 
	            LEFT JOIN INVENTRY ON STATION.Item = INVENTRY.ItemNumber 
            WHERE (Station.DateLastIssue <= {0} or Station.DateLastIssue IS NULL)", r.NotIssuedSince.Value.AddDays(1).AddSeconds(-1));

            // Each filter is appended only when it is set, and consignment only when it is
            // positive. Leaving all of them empty keeps just the date condition.
            if (!string.IsNullOrEmpty(r.SiteID)) filterBuilder.AppendWhereSQL(" and", Utils.GetSiteInClause(r.SiteID));
            if (!string.IsNullOrEmpty(r.ItemClass)) filterBuilder.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));
            if (!string.IsNullOrEmpty(r.ItemType)) filterBuilder.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType, false));
            if (r.Consignment > 0) filterBuilder.AppendWhereSQL(" and", Utils.GetConsignmentWhereClause(r.Consignment));

            // Stations without an item are excluded. Grouping and ordering by site give one bar
            // per site in site order.
            filterBuilder.Append(" AND STATION.Item IS NOT NULL group by Crib.siteid order by Crib.siteid");

            // The built text runs with the parameters the builder collected, and the resulting
            // rows are returned as a list.
            return SQLCommandDataTableParams.Execute(filterBuilder.GetFilterString(), "Base", filterBuilder.Parameters).AsEnumerable().ToList();
        }

        static IList<DataRow> GetInventoryValueDetailData(InventoryValueReportModel r)
        {

            SQLFilterBuilder filterBuilder = new SQLFilterBuilder();
            // Returns one unaggregated row per station. The item check comes first in the WHERE
            // clause so the appended " and" filters extend it, and a missing item type leaves the
            // description NULL.
            filterBuilder.AppendFormat(
            @"SELECT 
	            Crib.SiteID,
                Crib.Crib,
                CribBin,
                ISNULL(ITEMCLASS,'(None)') AS ITEMCLASS, 
                INVENTRY.ItemNumber,
                ItemType.ItemTypeDesc,
	            ISNULL(TotalPrice, 0) AS 'Value',
                station.quantity
            FROM
	            STATION 
	            INNER JOIN Crib ON STATION.Crib = Crib.Crib
                LEFT OUTER JOIN INVENTRY ON STATION.Item = INVENTRY.ItemNumber 
	            LEFT OUTER JOIN ItemType ON INVENTRY.ItemType = ItemType.ItemType

            WHERE STATION.Item IS NOT NULL AND (Station.DateLastIssue <= {0} or Station.DateLastIssue IS NULL)", r.NotIssuedSince.Value.AddDays(1).AddSeconds(-1));

            if (!string.IsNullOrEmpty(r.SiteID)) filterBuilder.AppendWhereSQL(" and", Utils.GetSiteInClause(r.SiteID));
            if (!string.IsNullOrEmpty(r.ItemClass)) filterBuilder.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));
            // Detail rows pass true to the item type clause, while the summary query passes false.
            if (!string.IsNullOrEmpty(r.ItemType)) filterBuilder.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType, true));
            if (r.Consignment > 0) filterBuilder.AppendWhereSQL(" and", Utils.GetConsignmentWhereClause(r.Consignment));

            return SQLCommandDataTableParams.Execute(filterBuilder.GetFilterString(), "Base", filterBuilder.Parameters).AsEnumerable().ToList();
        }

        #endregion

    }
}
