/*
 * Drives a site usage report in four steps: a filter page stores its choices in session, a stacked
 * bar chart shows cost per site per month, clicking a bar opens a pivot of that site's
 * transactions in that month, and clicking a pivot cell renders a Stimulsoft report of the
 * matching detail. The chart, pivot and report steps read UsageReportMonthlyModel from the session
 * key SiteUsageReportModel, which only Save writes, so Save must run first. SiteUsage, DrillDown
 * and SiteUsageStackedBarDrill redirect to Properties when their session data is missing.
 * SiteUsageStackedBarDrill stores the month and site that _SiteUsagePivot and GetReportSnapshot
 * read, and _SiteUsagePivot stores the drill-down rows, clicked field and drill path that
 * GetReportSnapshot reads. Queries are built with SQLFilterBuilder in either an Oracle or a SQL
 * Server dialect.
 */
using System;
using System.Web.Mvc;
using CMWeb.Areas.Reports.Models;
using PrireZa.Web.Base.UI;
using Csla.WORMapper;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using PrireZa.Web.Base.UI.Attributes;
using DevExpress.Web.Mvc;
using DevExpress.XtraPivotGrid;
using PrireZa.Web.Base.UI.Controllers;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Mvc;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.BOL.WxUser;
using ValviVik.CribMaster.BOL.WxUser.SecurityManager;
using ValviVik.CribMaster.Localization;



namespace CMWeb.Areas.Reports.Controllers
{
    #region SiteUsageController
    /// <summary>
    /// Actions pass state to each other only through fixed session keys, so every step of one run
    /// in a browser session reads what the previous step stored under those keys.
    /// </summary>
    public class SiteUsageController : DrilldownChartsController
    {
        /// <summary>
        /// Opens the filter page with an empty model and removes the four per-filter session keys,
        /// so values stored under them by an earlier run are cleared. SiteUsageReportModel itself
        /// stays in session.
        /// </summary>
        [AuthorizeAttribute]
        [CheckPermissionAttribute]
        [LicenseSecurity]
        public ActionResult Properties()
        {
            UsageReportMonthlyModel model = new UsageReportMonthlyModel();
            Session.Remove("SiteID");
            Session.Remove("ItemType");
            Session.Remove("ItemClass");
            Session.Remove("TransType");
            return View(model);
        }

        /// <summary>
        /// The four filter strings arrive as separate parameters rather than bound to the model, so
        /// they are copied into it here. The model is stored only when it is valid, which leaves
        /// any earlier saved model in place after an invalid post. The JSON flag tells the caller
        /// whether the model was stored.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(UsageReportMonthlyModel viewmodel, string itemtypes, string siteids, string itemclasses, string transtypes)
        {
            ViewData["OpenPage"] = false;
            ViewData["ChartName"] = "chart";
            ViewData["ToolbarName"] = "toolbar";

            if (ModelState.IsValid)
            {
                viewmodel.SiteID = siteids;
                viewmodel.ItemType = itemtypes;
                viewmodel.ItemClass = itemclasses;
                viewmodel.TransType = transtypes;
                Session["SiteUsageReportModel"] = viewmodel;
            }

            // Written on every post, valid or not, so the dashboard parameters always follow the
            // latest selection.
            Session["Dashboard_Parm_SiteID"] = siteids;
            Session["Dashboard_Parm_ItemType"] = itemtypes;
            Session["Dashboard_Parm_ItemClass"] = itemclasses;
            Session["Dashboard_Parm_TransType"] = transtypes;

            return Json(new { success = ModelState.IsValid });
        }

        /// <summary>
        /// Shows the chart page for the saved model; without one there is nothing to chart, so the
        /// user goes back to the filter page.
        /// </summary>
        [LicenseSecurity]
        public ActionResult SiteUsage(string Id)
        {
            if (Session["SiteUsageReportModel"] == null)
            {
                return RedirectToAction("Properties");
            }

            var r = Session["SiteUsageReportModel"] as UsageReportMonthlyModel;
            return View(r);
        }
        public ActionResult SiteUsageSummaryPartialPivot(string site)
        {
            return null;
        }
        /// <summary>
        /// The bound argument is replaced by the model from session before querying. Each monthly
        /// row becomes a chart point of site, month label and summed cost; the MMM-yyyy format
        /// turns a row for the first day of March into Mar followed by the four-digit year.
        /// </summary>
        public ActionResult _SiteUsageStackedBar(UsageReportMonthlyModel r)
        {
            IList<DataRow> data = null;
            r = Session["SiteUsageReportModel"] as UsageReportMonthlyModel;
            data = GetSiteUsageMonthlyData(r);

            List<SiteUsageSummaryModel> siteUsageSummaryList = new List<SiteUsageSummaryModel>();

            foreach (DataRow row in data)
            {
                siteUsageSummaryList.Add(new SiteUsageSummaryModel(row["SiteID"].ToString(), Convert.ToDateTime(row["Month"]).ToString("MMM-yyyy"), Convert.ToDecimal(row["Value"])));
            }
            // Cached so PrintingAndExportingPartial can redraw the same chart without running the
            // query again.
            this.Session["SiteUsage_data"] = siteUsageSummaryList;
            return PartialView("_SiteUsageStackedBar", siteUsageSummaryList);
        }
        /// <summary>
        /// Loads the transactions of the site and month picked on the chart, bounded by the
        /// report's own date range, and maps each row to a SiteUsageDetailModel.
        /// SelectedMonth_Siteusage and SelectedSite_Siteusage must already be set by
        /// SiteUsageStackedBarDrill; if either is missing, calling ToString on it throws.
        /// </summary>
        public ActionResult _SiteUsagePivot(int? rowIndex, int? columnIndex, string FieldName, bool? isResetGridViewPageIndex, UsageReportMonthlyModel r)
        {
            List<SiteUsageDetailModel> siteusageList = new List<SiteUsageDetailModel>();
            IList<DataRow> data = null;
            r = Session["SiteUsageReportModel"] as UsageReportMonthlyModel;
            data = GetSiteUsageSummaryData(Convert.ToDateTime(Session["SelectedMonth_Siteusage"].ToString()), Session["SelectedSite_Siteusage"].ToString(), r);

            foreach (DataRow row in data)
                siteusageList.Add(new SiteUsageDetailModel(row["SiteID"].ToString(), row["ItemClass"].ToString(), row["Item"].ToString(), Convert.ToDecimal(row["Cost"]), Convert.ToInt32(row["QtySum"]), row["User1"].ToString(), row["User2"].ToString(), row["User3"].ToString(), row["User4"].ToString(), row["User5"].ToString(), row["User6"].ToString(), Convert.ToInt16(row["Crib"]), row["ItemDesc"].ToString()));

            // Only a cell click supplies both indexes. Then the rows behind that cell are computed
            // with the drill-down pivot settings and kept for GetReportSnapshot, together with the
            // clicked field name and the drill path. Other callbacks skip this and leave the
            // earlier drill-down state in session.
            if (rowIndex != null && columnIndex != null)
            {
                PivotDrillDownDataSource ds = DevExpress.Web.Mvc.PivotGridExtension.CreateDrillDownDataSource(DeadstockPivot.DrillDownPivotGridSettings, siteusageList, (int)columnIndex, (int)rowIndex);
                Session["stimulsoftdata_SiteUsage"] = ds;

                // A click on the description column is recorded as fieldItem, so the report
                // filters by item; any other name, including null, passes through unchanged.
                FieldName = FieldName != null && FieldName == "fieldItemDesc" ? "fieldItem" : FieldName;

                Session["FieldName_SiteUsage"] = FieldName;
                // The drill path of the pivot the cell is drilled on: its row fields, as a pivot's callback keeps them.
                PrireZa.Web.Base.Session.CMSession.Controller["SiteUsageDrillDownPath"] = string.Join("|", DeadstockPivot.DrillDownPivotGridSettings.Fields.Where(f => f.Visible && f.Area == PivotArea.RowArea).OrderBy(f => f.AreaIndex).Select(f => f.FieldName));
            }

            return PartialView("_SiteUsagePivot", siteusageList);
        }

        /// <summary>
        /// Opens the report viewer page only after a pivot cell has been drilled, since
        /// GetReportSnapshot needs the stored drill-down rows.
        /// </summary>
        [LicenseSecurity]
        public ActionResult DrillDown()
        {
            if (Session["stimulsoftdata_SiteUsage"] == null)
            {
                return RedirectToAction("Properties");
            }

            return View("DrillDown");
        }
        /// <summary>
        /// Redraws the stacked bar from the list cached by _SiteUsageStackedBar, adding chart
        /// options in ViewData.
        /// </summary>
        public ActionResult PrintingAndExportingPartial()
        {
            List<SiteUsageSummaryModel> model = this.Session["SiteUsage_data"] as List<SiteUsageSummaryModel>;
            ViewData["Options"] = new ChartBarViewsDemoOptions();
            return PartialView("_SiteUsageStackedBar", model);
        }

        /// <summary>
        /// Called from a chart bar with the bar's month, parsed by Convert.ToDateTime, and site,
        /// which the pivot page then reads from session. The model check comes first so the pivot
        /// is never opened without a saved model.
        /// </summary>
        [LicenseSecurity]
        public ActionResult SiteUsageStackedBarDrill(string month, string siteID)
        {
            if (Session["SiteUsageReportModel"] == null)
            {
                return RedirectToAction("Properties");
            }

            this.Session["SelectedMonth_Siteusage"] = Convert.ToDateTime(month);
            this.Session["SelectedSite_Siteusage"] = siteID;

            return View("SiteUsagePivot");
        }

        /// <summary>
        /// Returns one row per XTransDay record for one site, limited to the overlap of the
        /// selected month and the report range. The start is the later of FromDate and month; the
        /// end is the earlier of ToDate and month.AddMonths(1).AddSeconds(-1), so a month starting
        /// at midnight on the first ends at 23:59:59 on its last day. A null FromDate or ToDate
        /// makes the lifted comparison false, and the month bound is used.
        /// </summary>
        private static IList<DataRow> GetSiteUsageSummaryData(DateTime month, string siteID, UsageReportMonthlyModel r)
        {
            SQLFilterBuilder f = new SQLFilterBuilder();
            // The two branches select the same columns and turn null item classes and user fields
            // into '(None)'; they differ in the null-replacing function and the SQL Server nolock
            // hint, which reads without taking shared locks.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
            {
                f.AppendFormat(@"
                select
                    SiteID,
                    Crib,
	                NVL(ITEMCLASS,'(None)') AS ITEMCLASS,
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
                FROM XTransDay
                WHERE (SiteID = {0}) 
	                AND (transdate >= {1} and transdate <= {2})", siteID, r.FromDate > month ? r.FromDate : month, r.ToDate < (month.AddMonths(1).AddSeconds(-1)) ? r.ToDate : (month.AddMonths(1).AddSeconds(-1)));
            }
            else //SQL
            {
                f.AppendFormat(@"
                select
                    SiteID,
                    Crib,
	                ISNULL(ITEMCLASS,'(None)') AS ITEMCLASS,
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
                FROM XTransDay (nolock)
                WHERE (SiteID = {0}) 
	                AND (transdate >= {1} and transdate <= {2})", siteID, r.FromDate > month ? r.FromDate : month, r.ToDate < (month.AddMonths(1).AddSeconds(-1)) ? r.ToDate : (month.AddMonths(1).AddSeconds(-1)));
            }

            // Each optional filter is added only when set, so an empty string means no
            // restriction; a Consignment of zero or below adds no clause.
            if (!string.IsNullOrEmpty(r.TransType))
                f.AppendWhereSQL("and", Utils.GetTransTypeInClause(r.TransType));

            if (!string.IsNullOrEmpty(r.ItemClass))
                f.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));

            if (!string.IsNullOrEmpty(r.ItemType))
                f.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType, false));

            if (r.Consignment > 0)
                f.AppendWhereSQL("and", Utils.GetConsignmentWhereClause(r.Consignment));

            // Runs the built text with the parameters the builder collected and returns the rows
            // as a list.
            DataTable data = SQLCommandDataTableParams.Execute(f.GetFilterString(), "Base", f.Parameters);
            return data.AsEnumerable().ToList();
        }

        /// <summary>
        /// Returns total CostSum per site per calendar month over the whole report range, ordered
        /// by month, for the stacked bar chart. A chosen site list filters through an IN clause;
        /// with no site chosen and site filtering active, only sites from the selectedsites common
        /// table expression count; otherwise all sites are included.
        /// </summary>
        private static IList<DataRow> GetSiteUsageMonthlyData(UsageReportMonthlyModel r)
        {
            SQLFilterBuilder f = new SQLFilterBuilder();

            // A WITH clause must precede the SELECT, so it is written first and the same test is
            // repeated below to add the matching join. With crib security on, the sites are those
            // the current employee has a non-zero access option for; otherwise the employee's own
            // site and the sites whose parent it is.
            if (string.IsNullOrEmpty(r.SiteID) && SiteFilterManager.IsSiteFilteringActive)
            {
                if (ValviVik.CribMaster.Data.Util.GlobalSettingsCache.CribSecurity)
                {
                    f.AppendFormat(@"with selectedsites as (
                                    select SiteID
                                    FROM VEMPLOYEESITE
                                    WHERE employeeid={0} AND siteaccessoption <> 0)
                                    ", Global.CurrentEmployee.Id);
                }
                else
                {
                    f.AppendFormat(@"with selectedsites as (
                                    select SiteID
                                    FROM SiteProfile
                                    WHERE SiteID = {0} OR PARENTSITEID={0})
                                    ", Global.CurrentEmployee.EmployeeSiteID);
                }
            }

            // Both forms round TransDate down to its month: Oracle truncates to 'MM', and SQL
            // Server counts whole months since day zero and adds them back, so any time in a month
            // maps to that month's first day at midnight.
            if (DatabaseHelper.GetProvider().IsOracleProvider) //Turns out this is fairly vendor specific
                f.Append(@"
                select
                    TO_DATE(TRUNC(TRANSDATE, 'MM'))	as Month,
		            XTransDay.SiteID,
		            SUM(CostSum) as Value
                from XTransDay
                ");
            else
                f.Append(@"
                select
                    DATEADD(MONTH, DATEDIFF(MONTH, 0, TransDate), 0) as Month,	
		            XTransDay.SiteID,
		            SUM(CostSum) as Value
                from XTransDay
                ");

            // Every branch ends with a WHERE clause so the later filters can always be attached
            // with 'and'.
            if (string.IsNullOrEmpty(r.SiteID) && SiteFilterManager.IsSiteFilteringActive)
            {
                f.Append("inner JOIN selectedsites ON selectedsites.SiteID = XTransDay.SiteID ");
                f.Append("where 1=1");
            }
            else if (!string.IsNullOrEmpty(r.SiteID))
            {
                f.Append("where 1=1 ");
                f.AppendWhereSQL("and", Utils.GetSiteInClause(r.SiteID));
            }
            else
                f.Append("where 1=1 ");

            if (!string.IsNullOrEmpty(r.TransType))
                f.AppendWhereSQL("and", Utils.GetTransTypeInClause(r.TransType));

            if (!string.IsNullOrEmpty(r.ItemClass))
                f.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));

            if (!string.IsNullOrEmpty(r.ItemType))
                f.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType, false));

            if (r.Consignment > 0)
                f.AppendWhereSQL("and", Utils.GetConsignmentWhereClause(r.Consignment));

            // The end bound runs to the last second of ToDate's day, so a ToDate at midnight still
            // includes that whole day. ToDate must have a value here, because .Value throws on
            // null.
            f.AppendFormat(" AND (TransDate >= {0} and TransDate <= {1})", r.FromDate, r.ToDate.Value.AddDays(1).AddSeconds(-1));

            // Grouping by site and month gives one chart point per site per month, and ordering by
            // month keeps the bars in time order.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                f.Append(" group by XTransDay.SiteID, TO_DATE(TRUNC(TRANSDATE, 'MM')) order by Month");
            else
                f.Append(" group by XTransDay.SiteID, DATEADD(MONTH, DATEDIFF(MONTH, 0, TransDate), 0) order by Month");

            DataTable data = SQLCommandDataTableParams.Execute(f.GetFilterString(), "Base", f.Parameters);
            return data.AsEnumerable().ToList();
        }

        /// <summary>
        /// Builds the ItemUsageByUDF report for the clicked pivot cell from session values set by
        /// the earlier steps: the saved model, the selected month, the drill-down rows, the clicked
        /// field and the drill path. Cell values are read from the first drill-down row. Filters go
        /// into report dictionary variables, and a title and subtitle are composed from the same
        /// values.
        /// </summary>
        public ActionResult GetReportSnapshot(UsageReportModel r)
        {
            var data = this.Session["stimulsoftdata_SiteUsage"] as PivotDrillDownDataSource;
            var rc = Session["SiteUsageReportModel"] as UsageReportMonthlyModel;
            var report = Utils.LoadReport("~/Content/Reports/ItemUsageByUDF.mrt", rc.Consignment);
            var headleveldate = Convert.ToDateTime(Session["SelectedMonth_Siteusage"]);

            DateTime start;
            DateTime end;

            // Same clamping as GetSiteUsageSummaryData, so the report covers the pivot's period.
            // Each cast runs only when its comparison is true, which needs a non-null value.
            start = rc.FromDate > headleveldate ? (DateTime)rc.FromDate : headleveldate;
            end = rc.ToDate < (headleveldate.AddMonths(1).AddSeconds(-1)) ? (DateTime)rc.ToDate : (headleveldate.AddMonths(1).AddSeconds(-1));

            string field = Session["FieldName_SiteUsage"].ToString();
            GridTotals datatype = GridTotals.NT;

            // A field containing * is a total cell and its last three characters decide the mode:
            // CT* and GT* both select grand totals, RT* is cut off so the cell is treated like its
            // plain field, and any other ending keeps NT.
            if (field.Contains("*"))
            {
                string fieldtype = field.Substring(field.Length - 3);
                switch (fieldtype)
                {
                    case "CT*":
                    case "GT*":
                        datatype = GridTotals.GT;
                        break;
                    case "RT*":
                        field = field.Substring(0, field.Length - 3);
                        break;
                    default:
                        datatype = GridTotals.NT;
                        break;
                }
            }

            int UserIndex = -1;
            // User fields end in a single digit that is later used as a one-based index into
            // UserTableInfoList, so only User1..User9 can be parsed here. A total's field still
            // ends in its marker and names no user column.
            if (field.Contains("User") && !field.EndsWith("*")) UserIndex = Convert.ToInt16(field.Substring(field.Length - 1));

            string DrillDownSearchPath = (string)PrireZa.Web.Base.Session.CMSession.Controller["SiteUsageDrillDownPath"];
            string[] DrillDownpath = DrillDownSearchPath.Split('|');

            int Level = 0;
            int nIndex = 0;

            // The Dates range ends at the last second of the end date's day. Single quotes in the
            // site ID are doubled so a quote cannot end the SQL literal early.
            report.Dictionary.Variables.Add("Dates", new DateTimeRange(start, end.Date.AddDays(1).AddSeconds(-1)));
            report.Dictionary.Variables.Add("vSiteIDs", string.Format("SiteID = '{0}'", data[0]["SiteID"].ToString().Replace("'", "''")));

            // Grand-total cells filter the report only by the saved model's choices; other cells
            // also narrow it by the drill path up to the clicked field.
            if (datatype == GridTotals.GT || data == null)
            {
                Utils.SetItemClassVariable(rc.ItemClass, report);
                Utils.SetItemTypeVariable(rc.ItemType, report, false);
                Utils.SetTransTypeVariable(rc.TransType, report);
                Utils.SetConsignmentVariable(rc.Consignment, report);
            }
            else
            {
                // Substring(5) drops the five-character field prefix, so fieldCrib becomes Crib,
                // the column and path name used below.
                Level = Utils.GetDrillDownlevel(field.Substring(5), DrillDownpath);

                // Crib and Item become exact-match filters only when the path holds them at a
                // level no greater than the clicked field's.
                if (DrillDownSearchPath.Contains("Crib") && Level >= Utils.GetDrillDownlevel("Crib", DrillDownpath))
                    report.Dictionary.Variables.Add("vCrib", string.Format("Crib = {0}", data[0]["Crib"]));

                if (DrillDownSearchPath.Contains("Item") && Level >= Utils.GetDrillDownlevel("Item", DrillDownpath))
                    report.Dictionary.Variables.Add("vItem", string.Format("Item = '{0}'", data[0]["Item"].ToString().Replace("'", "''")));

                // A drilled item class overrides the saved item-class filter; otherwise the saved
                // one is used.
                if (DrillDownSearchPath.Contains("ItemClass") && Level >= Utils.GetDrillDownlevel("ItemClass", DrillDownpath))
                {
                    Utils.SetItemClassVariable(data[0]["ItemClass"].ToString(), report);
                }
                else
                    Utils.SetItemClassVariable(rc.ItemClass, report);

                Utils.SetItemTypeVariable(rc.ItemType, report, false);
                Utils.SetTransTypeVariable(rc.TransType, report);
                Utils.SetConsignmentVariable(rc.Consignment, report);

                // Collects each User column at path positions 0 through Level as UserN = 'value',
                // joined by '|' with the trailing '|' removed. With path SiteID|User1|User2 and
                // Level 1, only User1 is taken, giving User1 = 'A' when its value is A.
                string pathstructure = "";
                foreach (string dpath in DrillDownpath)
                {
                    if (dpath.Contains("User") && nIndex <= Level)
                    {
                        pathstructure += string.Format("{0} = '{1}'|", dpath, data[0][dpath].ToString().Replace("'", "''"));
                    }
                    nIndex++;
                }
                if (pathstructure.Length > 0) pathstructure = pathstructure.Remove(pathstructure.Length - 1);
                Utils.SetDrillDownUDFsVariables(pathstructure, report);
            }

            // Supplies the display labels for user columns; column UserN uses entry N-1.
            UserTableInfoList list = UserTableInfoList.GlobalList;
            var txt = "";
            // Grand-total cells get the plain title; other cells name the clicked dimension and
            // its value. Class is tested before Item so an ItemClass field gets the item-group
            // label rather than the item label.
            if (datatype == GridTotals.GT || datatype == GridTotals.CT)
                txt = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("SiteUsage");
            else
            {
                txt = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("SiteUsageBy");
                if (field.Contains("User")) txt += " " + ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize(list[UserIndex - 1].MenuItemText) + ": " + data[0][field.Substring(5)];
                else if (field.Contains("Site")) txt += " " + MultiLanguageHelper.Localize("Site") + ": " + data[0][field.Substring(5)];
                else if (field.Contains("Crib")) txt += " " + MultiLanguageHelper.Localize("Crib") + ": " + data[0]["Crib"];
                else if (field.Contains("Class")) txt += " " + MultiLanguageHelper.Localize("ItemGroup") + ": " + data[0][field.Substring(5)];
                else if (field.Contains("Item")) txt += " " + MultiLanguageHelper.Localize("Item") + ": " + data[0]["Item"];
            }


            ((StiText)report.GetComponentByName("ReportTitleText")).Text.Value = txt;

            // The subtitle lists the site and the clamped dates, then each drilled Crib, Item or
            // ItemClass at a lower level than the clicked one, skipping the clicked field since
            // the title already shows it. Without a drilled item class, the saved item-class
            // filter is shown instead.
            string ttext = MultiLanguageHelper.Localize("Site") + ": " + data[0]["SiteID"];
            ttext += " | " + MultiLanguageHelper.Localize("Dates") + ": " + start.ToShortDateString() + " - " + end.ToShortDateString() + "";
            if (DrillDownSearchPath.Contains("Crib") && Utils.GetDrillDownlevel("Crib", DrillDownpath) < Level && !field.Contains("Crib"))
                ttext += " | " + MultiLanguageHelper.Localize("Crib") + ": " + data[0]["Crib"];
            if (DrillDownSearchPath.Contains("Item") && Utils.GetDrillDownlevel("Item", DrillDownpath) < Level && !field.Contains("Item"))
                ttext += " | " + MultiLanguageHelper.Localize("Item") + ": " + data[0]["Item"];
            if (DrillDownSearchPath.Contains("ItemClass") && Utils.GetDrillDownlevel("ItemClass", DrillDownpath) < Level && !field.Contains("ItemClass"))
                ttext += " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + data[0]["ItemClass"].ToString();
            else if (!string.IsNullOrEmpty(rc.ItemClass) && !field.Contains("ItemClass"))
                ttext += " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + rc.ItemClass;

            // Item type codes are shown as display text looked up in the item type list; the trans
            // type string is shown as saved.
            if (!string.IsNullOrEmpty(rc.ItemType)) ttext += " | " + MultiLanguageHelper.Localize("ItemType") + ": " + Utils.GetReportHeaderClause(ValviVik.CribMaster.Data.NameValueLists.ItemTypeList.GetList(), rc.ItemType);

            if (!string.IsNullOrEmpty(rc.TransType)) ttext += " | " + MultiLanguageHelper.Localize("TransType") + ": " + rc.TransType;

            // Consignment values 1 and 2 add a label; any other value adds nothing.
            switch (rc.Consignment)
            {
                case 1:
                    ttext += " | " + ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("ConsignmentOnly");
                    break;
                case 2:
                    ttext += " | " + ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("NonConsignmentOnly");
                    break;
            }
            // User columns before the clicked level are added with their labels; each label index
            // is the last digit of the column name.
            nIndex = 0;
            foreach (string dpath in DrillDownpath)
            {
                if (dpath.Contains("User") && nIndex < Level)
                {
                    int UIndex = Convert.ToInt16(dpath.Substring(dpath.Length - 1));
                    ttext += " | " + ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize(list[UIndex - 1].MenuItemText) + ": " + data[0][dpath];
                }
                nIndex++;
            }

            ((StiText)report.GetComponentByName("Text1")).Text.Value = ttext;
            ((StiText)report.GetComponentByName("HeaderText1")).Text.Value = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("TransDate");
            ((StiText)report.GetComponentByName("HeaderText2")).Text.Value = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("Item");
            ((StiText)report.GetComponentByName("HeaderText3")).Text.Value = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("Description");
            ((StiText)report.GetComponentByName("HeaderText4")).Text.Value = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("Type");
            ((StiText)report.GetComponentByName("HeaderText5")).Text.Value = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("Cost");
            ((StiText)report.GetComponentByName("HeaderText6")).Text.Value = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("Quantity");
            ((StiText)report.GetComponentByName("HeaderText7")).Text.Value = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("AvgUnitPrice");

            // Hands the filled report to the Stimulsoft MVC viewer, which builds the response for
            // the current request.
            return StiMvcViewer.GetReportSnapshotResult(HttpContext, report);
        }

        /// <summary>
        /// Passes viewer event requests to the matching StiMvcViewer handler for the current
        /// HttpContext.
        /// </summary>
        public ActionResult ViewerEvent()
        {
            return StiMvcViewer.ViewerEventResult(HttpContext);
        }

        /// <summary>
        /// Passes print requests to StiMvcViewer.
        /// </summary>
        public ActionResult PrintReport()
        {
            return StiMvcViewer.PrintReportResult(HttpContext);
        }

        /// <summary>
        /// Passes interaction requests to StiMvcViewer.
        /// </summary>
        public ActionResult Interaction()
        {
            return StiMvcViewer.InteractionResult(HttpContext);
        }

        /// <summary>
        /// Passes export requests to StiMvcViewer.
        /// </summary>
        public ActionResult Export()
        {
            return StiMvcViewer.ExportReportResult(HttpContext);
        }
    }
    #endregion SiteUsageController
}
