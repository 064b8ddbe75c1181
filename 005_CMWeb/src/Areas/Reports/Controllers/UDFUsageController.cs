/*
 * Builds a monthly UDF usage chart and its drill-down through actions that share state through
 * Session, so they must run in order. The posted Properties form stores the filter model under
 * "UDFUsageReportModel". _UDFUsageLine reads it, sums CostSum from XUDFMonth per month, site and
 * UDF value, and caches the rows for printing. _UDFUsageLineDrill saves a chosen month and UDF
 * value, which _UDFUsagePivot uses to query per-site, item class and item detail. A pivot cell
 * click stores a drill-down source and field name, from which GetReportSnapshot fills a Stimulsoft
 * report.
 */
using CMWeb.Areas.Reports.Models;
using Csla.WORMapper;
using PrireZa.Web.Base.UI;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;

namespace CMWeb.Areas.Reports.Controllers
{
    public class UDFUsageController : ReportController
    {
        /// <summary>
        /// Clears filter selections left in Session by an earlier visit and shows the form with a
        /// fresh model.
        /// </summary>
        [Authorize]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties()
        {
            UDFUsageReportMonthlyModel r = new UDFUsageReportMonthlyModel();
            Session.Remove("Dashboard_Parm_SiteID");
            Session.Remove("Dashboard_Parm_ItemClass");
            Session.Remove("Dashboard_Parm_ItemType");
            Session.Remove("gvTransUserValue");
            return View(r);
        }

        /// <summary>
        /// The four filter strings arrive as separate form fields and are copied onto the bound
        /// model. OpenPage tells the view whether to show the chart and is true only when the model
        /// validated.
        /// </summary>
        [Authorize]
        [HttpPost]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string siteids, string itemclasses, string itemtypes, string transuservalues, UDFUsageReportMonthlyModel r)
        {
            ViewData["OpenPage"] = false;
            ViewData["ChartName"] = "chart";
            ViewData["ToolbarName"] = "toolbar";
            if (ModelState.IsValid)
            {
                r.SiteID = siteids;
                r.ItemType = itemtypes;
                r.ItemClass = itemclasses;
                r.UserValues = transuservalues;
                Session["UDFUsageReportModel"] = r;
                ViewData["OpenPage"] = true;
            }
            // These session values are written whether or not validation passed; only the stored
            // model depends on it.
            Session["Dashboard_Parm_SiteID"] = siteids;
            Session["Dashboard_Parm_ItemType"] = itemtypes;
            Session["Dashboard_Parm_ItemClass"] = itemclasses;
            Session["Dashboard_Parm_TransUserValue"] = transuservalues;
            return View(r);
        }

        /// <summary>
        /// Renders with the model saved by the POST; if none is stored, the `as` cast hands the
        /// view null.
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult UDFUsage(string Id)
        {
            return View(Session["UDFUsageReportModel"] as UDFUsageReportMonthlyModel);
        }

        public ActionResult UDFUsageSummaryPartialPivot(string udfValue)
        {
            return null;
        }

        /// <summary>
        /// The bound parameter is replaced by the session model, so posted values are ignored. Each
        /// returned row becomes one UDFUsageSummaryModel of UDF value, month and summed cost.
        /// </summary>
        public ActionResult _UDFUsageLine(UDFUsageReportMonthlyModel r)
        {
            IList<DataRow> providers = null;
            r = Session["UDFUsageReportModel"] as UDFUsageReportMonthlyModel;
            providers = GetUDFUsageMonthlyData(r);
            List<UDFUsageSummaryModel> viewData = new List<UDFUsageSummaryModel>();
            foreach (DataRow row in providers)
            {
                viewData.Add(new UDFUsageSummaryModel(row["UDFValue"].ToString(), Convert.ToDateTime(row["Month"]), Convert.ToDecimal(row["Value"])));
            }
            // Cached for PrintingAndExportingPartial, which re-renders the same chart without
            // querying again.
            Session["UDFUsage_data"] = viewData;
            return PartialView("_UDFUsageLine", viewData);
        }

        /// <summary>
        /// rowIndex and columnIndex identify a clicked pivot cell; without both, only the detail
        /// grid is returned and the stored drill-down state is left unchanged.
        /// </summary>
        public ActionResult _UDFUsagePivot(int? rowIndex, int? columnIndex, string FieldName, bool? isResetGridViewPageIndex, UDFUsageReportMonthlyModel r)
        {
            List<UDFUsageDetailModel> viewData = new List<UDFUsageDetailModel>();
            IList<DataRow> providers = null;
            r = Session["UDFUsageReportModel"] as UDFUsageReportMonthlyModel;
            // Both session keys are set by _UDFUsageLineDrill, so that action must run first;
            // ToString fails if either key is missing.
            providers = GetUDFUsageSummaryData(Convert.ToDateTime(Session["SelectedMonth_UDFUsage"].ToString()), Session["SelectedUDF_UDFusageValue"].ToString(), r);
            foreach (DataRow row in providers)
            {
                viewData.Add(new UDFUsageDetailModel(row["SiteID"].ToString(), row["UDFValue"].ToString(), row["ItemClass"].ToString(), row["Item"].ToString(), Convert.ToDecimal(row["Value"])));
            }

            if (rowIndex.HasValue && columnIndex.HasValue)
            {
                // DevExpress collects the detail rows behind the clicked cell using the pivot
                // settings from DeadstockPivot. FieldName records which field the cell belongs to,
                // and GetReportSnapshot picks its template from it.
                DevExpress.XtraPivotGrid.PivotDrillDownDataSource data = DevExpress.Web.Mvc.PivotGridExtension.CreateDrillDownDataSource(DeadstockPivot.DrillDownPivotGridSettings, viewData, columnIndex.Value, rowIndex.Value);
                Session["stimulsoftdata_udfUsage"] = data;
                Session["FieldName_UDFUsage"] = FieldName;

            }
            return PartialView("_UDFUsagePivot", viewData);
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult DrillDown()
        {
            return View("DrillDown");
        }

        public ActionResult PrintingAndExportingPartial()
        {
            List<UDFUsageSummaryModel> viewData = Session["UDFUsage_data"] as List<UDFUsageSummaryModel>;
            ViewData["Options"] = new ChartBarViewsDemoOptions();
            return PartialView("_UDFUsageLine", viewData);
        }

        /// <summary>
        /// Starts the drill-down by storing the clicked month and UDF value for _UDFUsagePivot and
        /// GetReportSnapshot. Convert.ToDateTime turns a null month into DateTime.MinValue and
        /// throws FormatException on unparseable text.
        /// </summary>
        [CheckPermission]
        public ActionResult _UDFUsageLineDrill(string month, string udfUsageValue)
        {
            Session["SelectedMonth_UDFUsage"] = Convert.ToDateTime(month);
            Session["SelectedUDF_UDFusageValue"] = udfUsageValue;
            return View("UDFUsagePivot");
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. it's
        /// becomes it''s; null stays null.
        /// </summary>
        static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, so the backslash added for a quote is
        /// not doubled again; a"b becomes a\"b.
        /// </summary>
        static string EscapeExpressionLiteral(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Returns detail rows for one UDF value in one month, with CostSum as Value. The site,
        /// item class, item type and consignment filters are added only when set on the model.
        /// </summary>
        static IList<DataRow> GetUDFUsageSummaryData(DateTime month, string udfValue, UDFUsageReportMonthlyModel r)
        {
            SQLFilterBuilder strSQL = new SQLFilterBuilder();
            strSQL.AppendFormat(String.Format(@"
                select
                    SiteID,
		            UDFValue,
	                ItemClass,
                    Item,
	                CostSum AS Value,
	                QtySum as QtySum
                FROM XUDFMonth (nolock)
                WHERE (UDFValue = '{0}') 
	                AND (UserField = '{1}')", EscapeSqlLiteral(udfValue), EscapeSqlLiteral(r.TransUserField)), new object[0]);
            if (!string.IsNullOrEmpty(r.SiteID)) strSQL.AppendWhereSQL(" and", Utils.GetSiteInClause(r.SiteID));
            if (!string.IsNullOrEmpty(r.ItemClass)) strSQL.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));
            if (!string.IsNullOrEmpty(r.ItemType)) strSQL.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType, false));
            if (r.Consignment > 0) strSQL.AppendWhereSQL("and", Utils.GetConsignmentWhereClause(r.Consignment));

            // The range runs from the month start to one second before the next month begins, so
            // it ends at 23:59:59 on the last day. The DateTime values are inserted as text
            // through string.Format.
            strSQL.AppendWhereSQL("and", string.Format("(TransDate >= '{0}' and TransDate <= '{1}')", month, month.AddMonths(1).AddSeconds(-1)));

            IList<DataRow> providers = SQLCommandDataTableParams.Execute(strSQL.GetFilterString(), "Base", strSQL.Parameters).AsEnumerable().ToList();
            return providers;
        }

        /// <summary>
        /// The SELECT text is appended only when UserValues is non-empty, so with no selected
        /// values the builder holds no statement.
        /// </summary>
        static IList<DataRow> GetUDFUsageMonthlyData(UDFUsageReportMonthlyModel r)
        {
            SQLFilterBuilder strSQL = new SQLFilterBuilder();
            if (!string.IsNullOrEmpty(r.UserValues))
            {
                GetUDFFieldValues(r, strSQL, r.TransUserField, r.UserValues);
            }
            IList<DataRow> providers = SQLCommandDataTableParams.Execute(strSQL.GetFilterString(), "Base", strSQL.Parameters).AsEnumerable().ToList();
            return providers;
        }

        /// <summary>
        /// r.UserValues decides whether the value filter is added, while the values themselves come
        /// from userFieldValues; the only caller passes the same string for both.
        /// </summary>
        static void GetUDFFieldValues(UDFUsageReportMonthlyModel r, SQLFilterBuilder strSQL, string userField, string userFieldValues)
        {
            // The fixed 1=1 condition gives the statement a WHERE clause before any optional
            // filter is appended.
            strSQL.Append(@"
                SELECT TransDate as Month,
                    SiteID,
	                UDFValue, 
	                SUM(CostSum) as Value
                FROM XUDFMonth
                WHERE 1=1 ");
            if (!string.IsNullOrEmpty(r.SiteID))
                strSQL.AppendWhereSQL("AND", Utils.GetSiteInClause(r.SiteID));
            if (!string.IsNullOrEmpty(r.TransUserField))
                strSQL.AppendWhereSQL("AND", string.Format("UserField = '{0}'", EscapeSqlLiteral(r.TransUserField)));
            if (!string.IsNullOrEmpty(r.UserValues))
                strSQL.AppendWhereSQL("AND", Utils.GetUDFFielValueInClause(userFieldValues));
            if (!string.IsNullOrEmpty(r.ItemClass))
                strSQL.AppendWhereSQL("AND", Utils.GetItemClassInClause(r.ItemClass));
            if (!string.IsNullOrEmpty(r.ItemType))
                strSQL.AppendWhereSQL("AND", Utils.GetItemTypeInClause(r.ItemType, false));
            if (r.Consignment > 0) strSQL.AppendWhereSQL("and", Utils.GetConsignmentWhereClause(r.Consignment));

            // Whole months are covered: FromMonth 3 to ToMonth 5 in one year runs from the first
            // of month 3 to the last second of month 5, found by adding one month to the first of
            // month 5 and subtracting one second.
            strSQL.AppendWhereSQL("and", string.Format("(TransDate >= '{0}' and TransDate <= '{1}')", new DateTime(r.FromYear, r.FromMonth, 1), new DateTime(r.ToYear, r.ToMonth, 1).AddMonths(1).AddSeconds(-1)));
            strSQL.Append(@"GROUP BY TransDate, SiteID, UDFValue, UDFValue");
        }

        /// <summary>
        /// Builds the Stimulsoft snapshot for the clicked pivot cell, or returns null when
        /// _UDFUsagePivot has not stored a drill-down source.
        /// </summary>
        public ActionResult GetReportSnapshot(UDFUsageReportMonthlyModel r)
        {
            DevExpress.XtraPivotGrid.PivotDrillDownDataSource data = Session["stimulsoftdata_udfUsage"] as DevExpress.XtraPivotGrid.PivotDrillDownDataSource;
            UDFUsageReportMonthlyModel rangerSessionData = Session["UDFUsageReportModel"] as UDFUsageReportMonthlyModel;
            StiReport report = null;
            if (data == null)
                return null;

            // The field name from the pivot click selects the template: item, item class or site.
            // Each template is narrowed to the selected month and UDF value; any other name throws
            // ArgumentOutOfRangeException.
            switch (Session["FieldName_UDFUsage"].ToString())
            {
                case "fieldItem":
                    report = Utils.LoadReport("~/Content/Reports/UDFUsageByItem.mrt", rangerSessionData.Consignment);
                    DateTime date = Convert.ToDateTime(Session["SelectedMonth_UDFUsage"]);
                    report.Dictionary.Variables.Add("Dates", new DateTimeRange(date, date.AddMonths(1).AddSeconds(-1)));
                    // Parameter values are written as double-quoted literals. Site and item come
                    // from the first drill-down row only, and only the UDF value passes through
                    // EscapeExpressionLiteral.
                    report.Dictionary.DataSources["UDFUsage"].Parameters["pSiteID"].Value = string.Format("\"{0}\"", data[0]["SiteID"]);
                    report.Dictionary.DataSources["UDFUsage"].Parameters["pUserField"].Value = string.Format("\"{0}\"", rangerSessionData.TransUserField);
                    report.Dictionary.DataSources["UDFUsage"].Parameters["pUDFValue"].Value = string.Format("\"{0}\"", EscapeExpressionLiteral(Session["SelectedUDF_UDFusageValue"].ToString()));
                    report.Dictionary.DataSources["UDFUsage"].Parameters["pItem"].Value = string.Format("\"{0}\"", data[0]["Item"]);
                    break;
                case "fieldItemClass":
                    report = Utils.LoadReport("~/Content/Reports/UDFUsageByItemClass.mrt", rangerSessionData.Consignment);
                    DateTime dateic = Convert.ToDateTime(Session["SelectedMonth_UDFUsage"]);
                    report.Dictionary.Variables.Add("Dates", new DateTimeRange(dateic, dateic.AddMonths(1).AddSeconds(-1)));
                    report.Dictionary.DataSources["UDFUsage"].Parameters["pSiteID"].Value = string.Format("\"{0}\"", data[0]["SiteID"]);
                    report.Dictionary.DataSources["UDFUsage"].Parameters["pUserField"].Value = string.Format("\"{0}\"", rangerSessionData.TransUserField);
                    report.Dictionary.DataSources["UDFUsage"].Parameters["pUDFValue"].Value = string.Format("\"{0}\"", EscapeExpressionLiteral(Session["SelectedUDF_UDFusageValue"].ToString()));
                    report.Dictionary.DataSources["UDFUsage"].Parameters["pItemClass"].Value = string.Format("\"{0}\"", data[0]["ItemClass"]);
                    // The item class template also receives the item type and consignment filters
                    // from the stored model.
                    Utils.SetItemTypeVariable(rangerSessionData.ItemType, report);
                    Utils.SetConsignmentVariable(rangerSessionData.Consignment, report);
                    break;
                case "fieldSiteID":
                    report = Utils.LoadReport("~/Content/Reports/UDFUsageBySite.mrt", rangerSessionData.Consignment);
                    DateTime dates = Convert.ToDateTime(Session["SelectedMonth_UDFUsage"]);
                    report.Dictionary.Variables.Add("Dates", new DateTimeRange(dates, dates.AddMonths(1).AddSeconds(-1)));
                    report.Dictionary.DataSources["UDFUsage"].Parameters["pSiteID"].Value = string.Format("\"{0}\"", data[0]["SiteID"]);
                    report.Dictionary.DataSources["UDFUsage"].Parameters["pUserField"].Value = string.Format("\"{0}\"", rangerSessionData.TransUserField);
                    report.Dictionary.DataSources["UDFUsage"].Parameters["pUDFValue"].Value = string.Format("\"{0}\"", EscapeExpressionLiteral(Session["SelectedUDF_UDFusageValue"].ToString()));
                    // At site level the item class filter is passed as a report variable as well.
                    Utils.SetItemClassVariable(rangerSessionData.ItemClass, report);
                    Utils.SetItemTypeVariable(rangerSessionData.ItemType, report);
                    Utils.SetConsignmentVariable(rangerSessionData.Consignment, report);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Drill level not defined");
            }

            try
            {
                return StiMvcViewer.GetReportSnapshotResult(HttpContext, report);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// These four actions hand the viewer's event, print, interaction and export requests to
        /// StiMvcViewer with the current HttpContext.
        /// </summary>
        public ActionResult ViewerEvent()
        {
            return StiMvcViewer.ViewerEventResult(this.HttpContext);
        }

        public ActionResult PrintReport()
        {
            return StiMvcViewer.PrintReportResult(this.HttpContext);
        }

        public ActionResult Interaction()
        {
            return StiMvcViewer.InteractionResult(this.HttpContext);
        }

        public ActionResult Export()
        {
            return StiMvcViewer.ExportReportResult(this.HttpContext);
        }
    }
}
