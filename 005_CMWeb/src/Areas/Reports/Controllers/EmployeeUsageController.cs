/*
 * Drives an employee usage report through three levels, each held together by session state.
 * Properties clears earlier selections, and Save stores the chosen filters as a model. The stacked
 * bar chart then groups cost by employee and month, and picking a bar records a month and an
 * employee. The pivot lists that employee's rows for the month, and picking a pivot cell caches
 * the drilled rows, the field name and the row-field path. GetReportSnapshot reads all of these to
 * fill the variables, title and subtitle of a Stimulsoft report, so the steps must run in this
 * order within one session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using DevExpress.Web.Mvc;
using DevExpress.XtraPivotGrid;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.WxUser.SecurityManager;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Localization;
using CMWeb.Areas.Reports.Models;
using PrireZa.Web.Base.UI;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.Session;
using Csla.WORMapper;
using PrireZa.Web.Base.UI.Attributes;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using Stimulsoft.Report.Components;


namespace CMWeb.Areas.Reports.Controllers
{
	/// <summary>
	/// Every view and data action after Save reads the model stored under the
	/// EmployeeUsageReportModel session key, and most of them send the user back to Properties when
	/// that key is missing.
	/// </summary>
	public class EmployeeUsageController : DrilldownChartsController
	{
        /// <summary>
        /// Summary report webpage properties section
        /// </summary>
        [AuthorizeAttribute]
        [CheckPermissionAttribute]
        [LicenseSecurity]
        public ActionResult Properties()
        {
            // A new, empty model feeds the filter form, so the page never shows values from a
            // model already in session.
            EmployeeUsageReportMonthlyModel viewmodel = new EmployeeUsageReportMonthlyModel();

            // These four keys are cleared each time the properties page opens, so later reads of
            // them find nothing left from an earlier visit.
            Session.Remove("EmployeeID");
            Session.Remove("ItemType");
            Session.Remove("ItemClass");
            Session.Remove("TransType");

            return View(viewmodel);
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(EmployeeUsageReportMonthlyModel viewmodel, string itemtypes, string employees, string itemclasses, string transtypes)
        {
            ViewData["OpenPage"] = false;
            ViewData["ChartName"] = "chart";
            ViewData["ToolbarName"] = "toolbar";

            // The model is stored for the chart and report actions only when it passes validation.
            // The Dashboard_Parm keys below are written in either case.
            if (ModelState.IsValid)
            {
                // The multi-select lists arrive as separate strings, not bound into the model, so
                // they are copied onto it before it is stored.
                viewmodel.EmployeeID = employees;
                viewmodel.ItemType = itemtypes;
                viewmodel.ItemClass = itemclasses;
                viewmodel.TransType = transtypes;


                Session["EmployeeUsageReportModel"] = viewmodel;
            }


            Session["Dashboard_Parm_Employee"] = employees;
            Session["Dashboard_Parm_ItemType"] = itemtypes;
            Session["Dashboard_Parm_ItemClass"] = itemclasses;
            Session["Dashboard_Parm_TransType"] = transtypes;
            
            // The client gets only the validity flag and uses it to decide whether to move on to
            // the chart.
            return Json(new { viewmodel = ModelState.IsValid });
        }

        public ActionResult EmployeeUsage(string Id)
        {

            // Without a saved model there is nothing to chart, so the user is sent back to set the
            // filters.
            if (Session["EmployeeUsageReportModel"] == null)
                return RedirectToAction("Properties");

            EmployeeUsageReportMonthlyModel model = (Session["EmployeeUsageReportModel"] as EmployeeUsageReportMonthlyModel);

            return View(model);
        }
        public ActionResult EmployeeUsageSummaryPartialPivot(string employee)
        {

            return null;
        }
        public ActionResult _EmployeeUsageStackedBar(EmployeeUsageReportMonthlyModel r)
        {
            IList<DataRow> data = null;

            // When model binding supplies no EmployeeID, as on a chart callback that posts no
            // filters, the model saved by Save is used.
            if (r.EmployeeID == null)
                r = (Session["EmployeeUsageReportModel"] as EmployeeUsageReportMonthlyModel);

            data = GetEmployeeUsageMonthlyData(r);
            List<EmployeeUsageSummaryModel> chartData = new List<EmployeeUsageSummaryModel>();

            foreach (DataRow dr in data)
            {
                // Each row becomes one bar segment. The month start is shown as a label such as
                // Jan-2024, and Value is the summed cost for that employee and month.
                chartData.Add(new EmployeeUsageSummaryModel(dr["EmployeeID"].ToString(), Convert.ToDateTime(dr["Month"]).ToString("MMM-yyyy"), Convert.ToDecimal(dr["Value"])));
            }

            // These rows are cached so that PrintingAndExportingPartial can render the same chart
            // again without another query.
            Session["EmployeeUsage_data"] = chartData;

            return PartialView("_EmployeeUsageStackedBar", chartData);
        }

        /// <summary>
        /// Employee Usage Summary Report- OWC Pivot Grid Control
        /// </summary>
        public ActionResult _EmployeeUsagePivot(int? rowIndex, int? columnIndex, string FieldName, bool? isResetGridViewPageIndex, EmployeeUsageReportMonthlyModel r)
        {
            var data = new List<EmployeeUsageDetailModel>();
            IList<DataRow> data1 = null;
            // The bound parameter is always replaced by the session model. The pivot is filtered
            // by the saved report settings and not by anything posted with the callback.
            r = (Session["EmployeeUsageReportModel"] as EmployeeUsageReportMonthlyModel);
            // Both session values come from EmployeeUsageLineDrill, which must run before this
            // pivot is requested. The query covers only the selected employee and month.
            data1 = GetEmployeeUsageSummaryData(Convert.ToDateTime(Session["SelectedMonth_Employeeusage"].ToString()), Session["SelectedEmployee_Employeeusage"].ToString(),r);

            foreach (DataRow dr in data1)
            {
                data.Add(new EmployeeUsageDetailModel(dr["EmployeeID"].ToString(), dr["EmployeeName"].ToString(), dr["ItemClass"].ToString(), dr["Item"].ToString(),
                    Convert.ToDecimal(dr["Cost"]), Convert.ToInt32(dr["QtySum"]),Convert.ToInt16(dr["Crib"]), dr["ItemDesc"].ToString(), dr["User1"].ToString(), dr["User2"].ToString(), 
                    dr["User3"].ToString(), dr["User4"].ToString(), dr["User5"].ToString(), dr["User6"].ToString()));
            }
            //******** Drill Down Event - used for stimulsoft reports
            if (rowIndex.HasValue && columnIndex.HasValue)
            {
                // Builds the drill-down rows under the clicked cell from the in-memory list, using
                // the pivot layout in DeadstockPivot.DrillDownPivotGridSettings and the cell's
                // column and row indexes.
                PivotDrillDownDataSource drillDownDataSource = PivotGridExtension.CreateDrillDownDataSource(DeadstockPivot.DrillDownPivotGridSettings, data, columnIndex.Value, rowIndex.Value);
                Session["stimulsoftdata_EmployeeUsage"] = drillDownDataSource;
                // A drill on the description field is treated as a drill on the item, so the
                // report filters and titles it by item code.
                if (FieldName != null && FieldName.Contains("ItemDesc"))
                    FieldName = "fieldItem";
                Session["FieldName_EmployeeUsage"] = FieldName;
                // The drill path of the pivot the cell is drilled on: its row fields, as a pivot's callback keeps them.
                CMSession.Controller["EmployeeUsageDrillDownPath"] = string.Join("|", DeadstockPivot.DrillDownPivotGridSettings.Fields.Where(f => f.Visible && f.Area == PivotArea.RowArea).OrderBy(f => f.AreaIndex).Select(f => f.FieldName));
            }

            return PartialView("_EmployeeUsagePivot", data);
        }
        public ActionResult DrillDown()
        {
            // The drill-down page also depends on the saved filters and falls back to Properties
            // without them.
            if (Session["EmployeeUsageReportModel"] == null)
                return RedirectToAction("Properties");

            return View("DrillDown");
        }
        public ActionResult PrintingAndExportingPartial()
        {
            // Reads the rows cached by _EmployeeUsageStackedBar. The result is null if the chart
            // has not been drawn in this session.
            List<EmployeeUsageSummaryModel> chartData = Session["EmployeeUsage_data"] as List<EmployeeUsageSummaryModel>;
            ViewData["Options"] = new ChartBarViewsDemoOptions();
            return PartialView("_EmployeeUsageStackedBar", chartData);
        }

        public ActionResult EmployeeUsageLineDrill(string month, string employeeID)
        {
            if (Session["EmployeeUsageReportModel"] == null)
                return RedirectToAction("Properties");

            // The clicked bar's month label becomes a DateTime, and it serves as the start of the
            // month for the pivot query and the report.
            DateTime start = Convert.ToDateTime(month);
            Session["SelectedMonth_Employeeusage"] = start;
            Session["SelectedEmployee_Employeeusage"] = employeeID;
            // Shows the year and the month number with no padding. For a March bar the month part
            // is 3.
            ViewData["SelectedPeriod"] = string.Format("{0} - {1}", start.Year, start.Month);

            return View("EmployeeUsagePivot");
            
        }

        /// <summary>
        /// Wraps the value in single quotes and doubles any quote inside it, so ab'c becomes
        /// 'ab''c'. Convert.ToString lets numbers and other objects pass through as well.
        /// </summary>
        private static string QuoteSqlLiteral(object value)
        {
            // Used wherever an id or a drilled value is placed straight into SQL text or into a
            // report variable.
            return "'" + Convert.ToString(value).Replace("'", "''") + "'";
        }

        private static IList<DataRow> GetEmployeeUsageSummaryData(DateTime month, string employeeID, EmployeeUsageReportMonthlyModel r)
        {
            // Both provider branches below produce the same column names and aliases, so the row
            // reads in _EmployeeUsagePivot work on either database.
            SQLFilterBuilder filter = new SQLFilterBuilder();

            // Oracle uses NVL, while the other branch uses ISNULL with a nolock hint. Missing
            // class and user fields show as (None), so they still form pivot groups.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                filter.AppendFormat(@"
                select
		            EmployeeID,
                    Crib,
                    EmployeeName,
	                NVL(ITEMCLASS,'(None)') AS ItemClass,
                    Item,
                    Description1 as ItemDesc,
	                CostSum AS Cost,
	                QtySum as QtySum,
                    NVL(User1,'(None)') AS User1,
                    NVL(User2,'(None)') AS User2,
                    NVL(User3,'(None)') AS User3,
                    NVL(User4,'(None)') AS User4,
                    NVL(User5,'(None)') AS User5,
                    NVL(User6,'(None)') AS User6
                FROM XEmployeeDay
                WHERE (EmployeeID = {0}) 
	                AND (transdate >= {1} and transdate <= {2})", employeeID, (r.FromDate > month ? r.FromDate : month), (r.ToDate < month.AddMonths(1).AddSeconds(-1) ? r.ToDate : month.AddMonths(1).AddSeconds(-1)));
            else
                filter.AppendFormat(@"
                select
		            EmployeeID,
                    Crib,
                    EmployeeName,
	                ISNULL(ITEMCLASS,'(None)') AS ItemClass,
                    Item,
                    Description1 as ItemDesc,
	                CostSum AS Cost,
	                QtySum as QtySum,
                    ISNULL(User1,'(None)') AS User1,
                    ISNULL(User2,'(None)') AS User2,
                    ISNULL(User3,'(None)') AS User3,
                    ISNULL(User4,'(None)') AS User4,
                    ISNULL(User5,'(None)') AS User5,
                    ISNULL(User6,'(None)') AS User6
                FROM XEmployeeDay (nolock)
                WHERE (EmployeeID = {0}) 
	                AND (transdate >= {1} and transdate <= {2})", employeeID, (r.FromDate > month ? r.FromDate : month), (r.ToDate < month.AddMonths(1).AddSeconds(-1) ? r.ToDate : month.AddMonths(1).AddSeconds(-1)));


            // When site filtering is on, crib security limits rows to employees whose site the
            // current user can reach. Without crib security, rows are limited to the user's site
            // and its child sites.
            if (SiteFilterManager.IsSiteFilteringActive)
            {
                if(GlobalSettingsCache.CribSecurity)
                    filter.AppendWhereSQL("and", string.Format("Exists (select e.ID from vemployeesite ves inner join employee e on e.EmployeeSiteID = ves.SITEID where XEmployeeDay.EmployeeID = e.ID and ves.EMPLOYEEID = {0} and ves.SITEACCESSOPTION <> 0)", QuoteSqlLiteral(Global.CurrentEmployee.Id)));
                else
                    filter.AppendWhereSQL("and", string.Format("(XEmployeeDay.SiteID={0} OR EXISTS (SELECT * FROM SITEPROFILE sp WHERE sp.SITEID = XEmployeeDay.SiteID AND sp.PARENTSITEID={0})) ", QuoteSqlLiteral(Global.CurrentEmployee.EmployeeSiteID)));
            }

            // Each optional filter adds its AND clause only when the saved model holds a value.
            // Consignment 0 adds nothing.
            if (!string.IsNullOrEmpty(r.TransType))
                filter.AppendWhereSQL("and", Utils.GetTransTypeInClause(r.TransType));

            if (!string.IsNullOrEmpty(r.ItemClass))
                filter.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));

            if (!string.IsNullOrEmpty(r.ItemType))
                filter.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType, false));
            if (r.Consignment > 0)
                filter.AppendWhereSQL("and", Utils.GetConsignmentWhereClause(r.Consignment));
                

            // The built text and the builder's collected parameters are run together, and the
            // result rows are turned into a list so they can be walked more than once.
            return SQLCommandDataTableParams.Execute(filter.GetFilterString(), "Base", filter.Parameters).AsEnumerable().ToList();
        }
        private static IList<DataRow> GetEmployeeUsageMonthlyData(EmployeeUsageReportMonthlyModel r)
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();
            
            
            
            // With a null model nothing is appended, and the builder's text runs as it stands.
            if (r != null)
            {
                // Each branch groups transactions by month start. Oracle uses TRUNC to the month,
                // and SQL Server uses the DATEADD/DATEDIFF-from-zero pattern, which strips the day
                // and time.
                if (DatabaseHelper.GetProvider().IsOracleProvider)
                    filter.Append(@"
                        select * from (select
                            TO_DATE(TRUNC(TRANSDATE, 'MM')) as Month,	
		                    EmployeeID,
		                    SUM(CostSum) as Value
                        from XEmployeeDay
                        where");

                else
                    filter.Append(@"
                        select top 10
                            DATEADD(MONTH, DATEDIFF(MONTH, 0, TransDate), 0) as Month,	
		                    EmployeeID,
		                    SUM(CostSum) as Value
                        from XEmployeeDay (nolock)
                        where");


                // At least one employee is required. An empty selection throws with a localized
                // message and no query runs.
                if (!string.IsNullOrEmpty(r.EmployeeID))
                    filter.AppendWhereSQL(string.Empty, Utils.GetEmployeeInClause(r.EmployeeID));
                else
                    throw new Exception(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_EMPLOYEEIDREQUIRED);


                // These are the same site and optional filters as in the summary query, so the
                // chart and the pivot agree on which rows count.
                if (SiteFilterManager.IsSiteFilteringActive)
                {
                    if(GlobalSettingsCache.CribSecurity)
                        filter.AppendWhereSQL("and", string.Format("Exists (select e.ID from vemployeesite ves inner join employee e on e.EmployeeSiteID = ves.SITEID where XEmployeeDay.EmployeeID = e.ID and ves.EMPLOYEEID = {0} and ves.SITEACCESSOPTION <> 0)", QuoteSqlLiteral(Global.CurrentEmployee.Id)));
                    else
                        filter.AppendWhereSQL("and", string.Format("(XEmployeeDay.SiteID={0} OR EXISTS (SELECT * FROM SITEPROFILE sp WHERE sp.SITEID = XEmployeeDay.SiteID AND sp.PARENTSITEID={0})) ", QuoteSqlLiteral(Global.CurrentEmployee.EmployeeSiteID)));
                }

                if (!string.IsNullOrEmpty(r.TransType))
                    filter.AppendWhereSQL("and", Utils.GetTransTypeInClause(r.TransType));

                if (!string.IsNullOrEmpty(r.ItemClass))
                    filter.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));

                if (!string.IsNullOrEmpty(r.ItemType))
                    filter.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType, false));
                if (r.Consignment > 0)
                    filter.AppendWhereSQL("and", Utils.GetConsignmentWhereClause(r.Consignment));

                // FromDate is used as given, while ToDate is stretched to the last second of its
                // day, so a ToDate at midnight still takes in that whole day. ToDate must have a
                // value, or .Value throws.
                filter.AppendFormat(" AND (TransDate >= {0} and TransDate <= {1})" ,r.FromDate, r.ToDate.Value.AddDays(1).AddSeconds(-1));
                if (DatabaseHelper.GetProvider().IsOracleProvider)
                {
                    // The ten-row cap goes on an outer query, so it applies after grouping and
                    // ordering, as SQL Server's TOP 10 does.
                    filter.Append(" group by EmployeeID, TO_DATE(TRUNC(TRANSDATE, 'MM')) order by Month");
                    // The ten-row limit covers employee-month groups ordered by month, not
                    // employees.
                    filter.Append(") WHERE ROWNUM <= 10");
                }
                else
                    filter.Append(" group by EmployeeID, DATEADD(MONTH, DATEDIFF(MONTH, 0, TransDate), 0) order by Month");
            }

            return SQLCommandDataTableParams.Execute(filter.GetFilterString(), "Base", filter.Parameters).AsEnumerable().ToList();
        }

        public ActionResult GetReportSnapshot(EmployeeUsageReportMonthlyModel r)
        {
            // This holds the rows under the clicked pivot cell, stored by _EmployeeUsagePivot. The
            // employee, crib, item and user values below come from its first row.
            var data = Session["stimulsoftdata_EmployeeUsage"] as PivotDrillDownDataSource;
            EmployeeUsageReportMonthlyModel re = (Session["EmployeeUsageReportModel"] as EmployeeUsageReportMonthlyModel);
            // The report template is loaded with the saved consignment setting.
            StiReport report = Utils.LoadReport("~/Content/Reports/ItemUsageByEmployee.mrt",re.Consignment);

            DateTime month = Convert.ToDateTime(Session["SelectedMonth_Employeeusage"]);
            // The date window repeats the clamp in GetEmployeeUsageSummaryData, so the report
            // covers the same period as the pivot cell.
            DateTime sDate = re.FromDate > month ? (DateTime)re.FromDate : month;
            DateTime eDate = re.ToDate < month.AddMonths(1).AddSeconds(-1) ? (DateTime)re.ToDate : month.AddMonths(1).AddSeconds(-1);
            string fieldName = Session["FieldName_EmployeeUsage"].ToString();
            GridTotals gridTotals = GridTotals.NT;
            // A field name ending in an asterisk carries a three-character totals suffix. CT* and
            // GT* both set GridTotals.GT. RT* is stripped, so the name is handled as a normal
            // field.
            if (fieldName.Contains("*"))
            {
                switch (fieldName.Substring(fieldName.Length - 3))
                {
                    case "CT*":
                    case "GT*":
                        gridTotals = GridTotals.GT;

                        break;
                    case "RT*":
                        fieldName = fieldName.Substring(0, fieldName.Length - 3);
                        break;
                    default:
                        gridTotals = GridTotals.NT;
                        break;

                }
            }
           

            // User fields end in their number. For example, fieldUser3 gives 3, which later picks
            // globalList[2] for the field's label.
            int userIdx = -1;
            if (fieldName.Contains("User") && !fieldName.EndsWith("*"))
                userIdx = Convert.ToInt16(fieldName.Substring(fieldName.Length - 1));

            string drillDownPath = (string)CMSession.Controller["EmployeeUsageDrillDownPath"];
            // The path order matters: the positions of the fields are compared with the drill
            // level of the clicked field to decide which values become filters.
            string[] DDPath = drillDownPath.Split('|');
            
                int dlevel = 0;
                int idx = 0;
            
          
            
                // The end of the range is pushed to the last second of eDate's day, so the
                // report's date test includes that whole day.
                report.Dictionary.Variables.Add("Dates", new DateTimeRange(sDate, eDate.Date.AddDays(1).AddSeconds(-1)));
                report.Dictionary.Variables.Add("vEmployeeIDs", string.Format("EmployeeID = {0}", QuoteSqlLiteral(data[0]["EmployeeID"])));
                // For GridTotals.GT the report is filtered only by the saved model settings and
                // the site rule, as for a whole-grid total.
                if (gridTotals == GridTotals.GT || data == null)
                {
                    Utils.SetItemClassVariable(re.ItemClass,report);
                    Utils.SetItemTypeVariable(re.ItemType,report, false);
                    Utils.SetTransTypeVariable(re.TransType,report);
                    Utils.SetConsignmentVariable(re.Consignment, report);
                    if (SiteFilterManager.IsSiteFilteringActive)
                    {
                        if(GlobalSettingsCache.CribSecurity)
                            report.Dictionary.Variables.Add("vSites", string.Format("Exists (select e.ID from vemployeesite ves inner join employee e on e.EmployeeSiteID = ves.SITEID where XEmployeeDay.EmployeeID = e.ID and ves.EMPLOYEEID = {0} and ves.SITEACCESSOPTION <> 0)", QuoteSqlLiteral(Global.CurrentEmployee.Id)));
                        else
                            report.Dictionary.Variables.Add("vSites", string.Format("(XEmployeeDay.SiteID={0} OR EXISTS (SELECT * FROM SITEPROFILE sp WHERE sp.SITEID = XEmployeeDay.SiteID AND sp.PARENTSITEID={0})) ", QuoteSqlLiteral(Global.CurrentEmployee.EmployeeSiteID)));
                    }
                }
                else
                {
                    // Substring(5) drops the five-character field prefix, so fieldCrib gives Crib,
                    // the name looked up in the path.
                    dlevel = Utils.GetDrillDownlevel(fieldName.Substring(5), DDPath);
                    // Crib becomes a filter when it is in the path and its level is not deeper
                    // than the clicked field's level. Otherwise the user's site rule applies
                    // instead.
                    if (drillDownPath.Contains("Crib") && !(dlevel < Utils.GetDrillDownlevel("Crib", DDPath)))
                        report.Dictionary.Variables.Add("vCrib", string.Format("Crib = {0}", data[0]["Crib"]));
                    else if (SiteFilterManager.IsSiteFilteringActive)
                    {
                        if(GlobalSettingsCache.CribSecurity)
                            report.Dictionary.Variables.Add("vSites", string.Format("Exists (select e.ID from vemployeesite ves inner join employee e on e.EmployeeSiteID = ves.SITEID where XEmployeeDay.EmployeeID = e.ID and ves.EMPLOYEEID = {0} and ves.SITEACCESSOPTION <> 0)", QuoteSqlLiteral(Global.CurrentEmployee.Id)));
                        else
                            report.Dictionary.Variables.Add("vSites", string.Format("(XEmployeeDay.SiteID={0} OR EXISTS (SELECT * FROM SITEPROFILE sp WHERE sp.SITEID = XEmployeeDay.SiteID AND sp.PARENTSITEID={0})) ", QuoteSqlLiteral(Global.CurrentEmployee.EmployeeSiteID)));
                    }

                    if (drillDownPath.Contains("Item") && !(dlevel < Utils.GetDrillDownlevel("Item", DDPath)))
                        report.Dictionary.Variables.Add("vItem", string.Format("Item = {0}", QuoteSqlLiteral(data[0]["Item"])));

                    // A drilled item class takes the place of the saved class selection. Otherwise
                    // the saved selection is applied as it was in the pivot.
                    if (drillDownPath.Contains("ItemClass") && !(dlevel < Utils.GetDrillDownlevel("ItemClass", DDPath)))
                    {
                        Utils.SetItemClassVariable(data[0]["ItemClass"].ToString(), report);
                    }
                    else
                        Utils.SetItemClassVariable(re.ItemClass, report);
                    Utils.SetItemTypeVariable(re.ItemType, report, false);
                    Utils.SetTransTypeVariable(re.TransType, report);
                    Utils.SetConsignmentVariable(re.Consignment, report);

                    string udfNameValues = "";
                    // Builds the UDF filters from the user fields whose path position is at or
                    // before the drill level. A path EmployeeID|User1|User2 with dlevel 1 gives
                    // User1 = 'value'.
                    foreach (string fieldKey in DDPath)
                    {
                        if (fieldKey.Contains("User") && !(idx > dlevel))
                        {
                            udfNameValues += string.Format("{0} = {1}|", fieldKey, QuoteSqlLiteral(data[0][fieldKey]));
                        }
                        idx++;
                    }

                    // The trailing separator is removed before the pipe-joined list is passed to
                    // SetDrillDownUDFsVariables.
                    if (udfNameValues.Length > 0)
                        udfNameValues = udfNameValues.Remove(udfNameValues.Length - 1);

                    Utils.SetDrillDownUDFsVariables(udfNameValues, report);
                }

            // This list is indexed by user-field number minus one to get each field's configured
            // menu text as its label.
            UserTableInfoList globalList = UserTableInfoList.GlobalList;

            string stimi = "";
            // Totals use the plain title. Otherwise the title names the clicked field and its
            // drilled value, and user fields are checked first because their labels come from the
            // global list.
            if (gridTotals == GridTotals.GT || gridTotals == GridTotals.CT)
                stimi = MultiLanguageHelper.Localize("EmployeeUsage");
            else
            {
                stimi = MultiLanguageHelper.Localize("EmployeeUsageBy");
                if (fieldName.Contains("User"))
                    stimi += " " + MultiLanguageHelper.Localize(globalList[userIdx - 1].MenuItemText) + ": " + data[0][fieldName.Substring(5)];
                else if (fieldName.Contains("Employee"))
                    stimi += " " + MultiLanguageHelper.Localize("Employee") + ": " + data[0][fieldName.Substring(5)];
                else if (fieldName.Contains("Crib"))
                    stimi += " " + MultiLanguageHelper.Localize("Crib") + ": " + data[0]["Crib"];
                else if (fieldName.Contains("Class"))
                    stimi += " " + MultiLanguageHelper.Localize("ItemGroup") + ": " + data[0][fieldName.Substring(5)];
                else if (fieldName.Contains("Item"))
                    stimi +=  " " + MultiLanguageHelper.Localize("Item") + ": " + data[0]["Item"];
            }

            (report.GetComponentByName("ReportTitleText") as StiSimpleText).Text.Value = stimi;
          

            // The subtitle always shows the employee and the date window, then adds drilled path
            // values above the clicked level that the title does not already show.
            string stimi2 = MultiLanguageHelper.Localize("Employee") + ": " + data[0]["EmployeeID"];
            stimi2 += " | " +  MultiLanguageHelper.Localize("Dates") +": " +sDate.ToShortDateString() + " - " + eDate.ToShortDateString();
            if (drillDownPath.Contains("Crib") && Utils.GetDrillDownlevel("Crib", DDPath) < dlevel && !fieldName.Contains("Crib"))
                stimi2 += " | " + MultiLanguageHelper.Localize("Crib") + ": " + data[0]["Crib"];

            if (drillDownPath.Contains("Item") && Utils.GetDrillDownlevel("Item", DDPath) < dlevel && !fieldName.Contains("Item"))
                stimi2 += " | " +  MultiLanguageHelper.Localize("Item") + ": " + data[0]["Item"];

            // A drilled item class is listed when it sits above the clicked level. Otherwise any
            // saved class selection is listed, unless the clicked field is the class itself.
            if (drillDownPath.Contains("ItemClass") && Utils.GetDrillDownlevel("ItemClass", DDPath) < dlevel && !fieldName.Contains("ItemClass"))
                stimi2 += " | " +  MultiLanguageHelper.Localize("ItemGroup") + ": " + data[0]["ItemClass"].ToString() ;
            else if (!string.IsNullOrEmpty(re.ItemClass) && !fieldName.Contains("ItemClass"))
                stimi2 += " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + re.ItemClass;
            if (!string.IsNullOrEmpty(re.ItemType))
                stimi2 += " | " + MultiLanguageHelper.Localize("ItemType") + ": " + Utils.GetReportHeaderClause(ItemTypeList.GetList(),re.ItemType);
            if (!string.IsNullOrEmpty(re.TransType))
                stimi2 += " | " + MultiLanguageHelper.Localize("TransType") + ": " + re.TransType;

            // Consignment 0 adds nothing to the subtitle. Codes 1 and 2 add the localized
            // consignment-only or non-consignment-only label.
            switch (re.Consignment)
            {
                #region consignment (all)
                case 0: break;
                #endregion consignment (all)
                #region consignment (a)
                case 1:
                    stimi2 += " | " + MultiLanguageHelper.Localize("ConsignmentOnly");
                    break;
                #endregion consignment (a)
                #region consignment (n)
                case 2:
                    stimi2 += " | " + MultiLanguageHelper.Localize("NonConsignmentOnly");
                    break;
                #endregion consignment (n)
                default: break;
            }
            
                idx = 0;
                // Drilled user-field values are listed only for path positions strictly before the
                // drill level. The clicked field's own value is already in the title.
                foreach (string fieldKey in DDPath)
                {
                    if (fieldKey.Contains("User") && idx < dlevel)
                    {
                            int userIndex = Convert.ToInt16(fieldKey.Substring(fieldKey.Length - 1));
                            stimi2 += " | " + MultiLanguageHelper.Localize(globalList[userIndex - 1].MenuItemText) + ": " + data[0][fieldKey];

                    }
                    idx++;
                }


            (report.GetComponentByName("Text1") as StiSimpleText).Text.Value = stimi2;

            (report.GetComponentByName("HeaderText1") as StiSimpleText).Text.Value = MultiLanguageHelper.Localize("TransDate");
            (report.GetComponentByName("HeaderText2") as StiSimpleText).Text.Value = MultiLanguageHelper.Localize("Item");
            (report.GetComponentByName("HeaderText3") as StiSimpleText).Text.Value = MultiLanguageHelper.Localize("Description");
            (report.GetComponentByName("HeaderText4") as StiSimpleText).Text.Value = MultiLanguageHelper.Localize("TransType");
            (report.GetComponentByName("HeaderText5") as StiSimpleText).Text.Value = MultiLanguageHelper.Localize("Cost");
            (report.GetComponentByName("HeaderText6") as StiSimpleText).Text.Value = MultiLanguageHelper.Localize("Quantity");
            (report.GetComponentByName("HeaderText7") as StiSimpleText).Text.Value = MultiLanguageHelper.Localize("AvgUnitPrice");




            // The configured report is returned to the Stimulsoft MVC viewer as a snapshot.
            return StiMvcViewer.GetReportSnapshotResult(HttpContext, report);
        }
        /// <summary>
        /// This action and the three after it hand the viewer's event, print, interaction and
        /// export requests straight to Stimulsoft, which works with the snapshot already built.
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
