/*
 * Runs a monthly stock-usage pivot report with a drill-down into a printable detail report.
 * Properties clears old selections, and Save stores the posted filters as a model in session under
 * "StockUsageReportModel". StockUsage and DrillDown send the user back to Properties until that
 * model exists. _StockUsagePivot reads the model and gets month-grouped rows from XTransDay
 * through GetStockUsageDetailData. On a cell click it also stores that cell's drill-down rows and
 * field name in session. GetReportSnapshot needs that click first: it reads those entries to fill
 * the variables, title and filter text of a Stimulsoft report, and the last four actions pass
 * viewer requests to Stimulsoft.
 */
#region Imports

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.Mvc;
using System.Web.SessionState;
using System.Xml.Linq;
using CMWeb;
using CMWeb.Areas.Reports.Models;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using Csla.WORMapper;
using DevExpress.Web.Mvc;
using DevExpress.XtraPivotGrid;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.WxUser;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Localization;
using ItemTypeList = ValviVik.CribMaster.Data.NameValueLists.ItemTypeList;
using CMSession = PrireZa.Web.Base.Session.CMSession;
using DevExpress.Web.ASPxPivotGrid;
using ValviVik.CribMaster.Data;
using SecurityManager = ValviVik.CribMaster.BOL.WxUser.SecurityManager;

#endregion

namespace CMWeb.Areas.Reports.Controllers
{
    public class StockUsageController : DrilldownChartsController
    {
        #region Methods

        [AuthorizeAttribute]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties()
        {
            var viewmodel = new UsageReportMonthlyModel();

            // Clears any site, item type, item class and transaction type selections kept in
            // session under these keys before the parameter page is shown.
            Session.Remove("SiteID");
            Session.Remove("ItemType");
            Session.Remove("ItemClass");
            Session.Remove("TransType");

            return View(viewmodel);
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(UsageReportMonthlyModel viewmodel, string itemtypes, string siteids, string itemclasses, string transtypes)
        {
            ViewData["OpenPage"] = false;
            ViewData["ChartName"] = "chart";
            ViewData["ToolbarName"] = "toolbar";

            if (ModelState.IsValid)
            {
                // The posted strings replace whatever model binding put in these four properties,
                // so the stored model always carries the lists sent by the page.
                viewmodel.SiteID = siteids;
                viewmodel.ItemType = itemtypes;
                viewmodel.ItemClass = itemclasses;
                viewmodel.TransType = transtypes;

                // A post that fails validation leaves the earlier stored model in place, so the
                // report keeps running on the last valid parameters.
                Session["StockUsageReportModel"] = viewmodel;
            }

            // The dashboard keys are written whether or not the model is valid; the JSON flag
            // below tells the client which case occurred.
            Session["Dashboard_Parm_SiteID"] = siteids;
            Session["Dashboard_Parm_ItemType"] = itemtypes;
            Session["Dashboard_Parm_ItemClass"] = itemclasses;
            Session["Dashboard_Parm_TransType"] = transtypes;

            return Json(new { success = ModelState.IsValid });
        }

        [LicenseSecurity]
        public ActionResult StockUsage(string Id)
        {
            // A direct visit before any successful Save has no parameters to run on, so it goes
            // back to the parameter page.
            if (Session["StockUsageReportModel"] == null)
            {
                return RedirectToAction("Properties");
            }
            return View(Session["StockUsageReportModel"] as UsageReportMonthlyModel);
        }

        /// <summary>
        /// Any posted value for r is discarded, because r is replaced with the session model on the
        /// first lines of the method.
        /// </summary>
        public ActionResult _StockUsagePivot(int? rowIndex, int? columnIndex, string fieldName, bool? isResetGridViewPageIndex, UsageReportMonthlyModel r)
        {
            // The flag reaches the view only when the caller supplies it.
            if (isResetGridViewPageIndex != null)
                ViewBag.IsResetGridViewPageIndex = (bool)isResetGridViewPageIndex;

            IList<DataRow> transdetailrows = null;
            r = Session["StockUsageReportModel"] as UsageReportMonthlyModel;
            var sites = r.SiteID?.Split(new Char[] { ',' });

            transdetailrows = GetStockUsageDetailData(r);

            List<StockUsageMonthModel> list = new List<StockUsageMonthModel>();
            // Each grouped row becomes one month record; TransDate is already the first day of its
            // month. Convert.ToInt32 rounds a fractional quantity to the nearest integer and
            // throws OverflowException outside the int range, and the crib value must fit in a
            // 16-bit integer.
            foreach (DataRow dr in transdetailrows)
                list.Add(new StockUsageMonthModel(
                    dr["SiteID"].ToString(),
                    dr["ItemClass"].ToString(),
                    Convert.ToDateTime(dr["TransDate"]),
                    Convert.ToDecimal(dr["Cost"]),
                    Convert.ToInt32(dr["Qty"]),
                    dr["User1"].ToString(),
                    dr["User2"].ToString(),
                    dr["User3"].ToString(),
                    dr["User4"].ToString(),
                    dr["User5"].ToString(),
                    dr["User6"].ToString(),
                    Convert.ToInt16(dr["Crib"])
                    ));

            // All three values are present only when a pivot cell was clicked. The drill-down rows
            // are rebuilt from the same list with the shared drill-down settings; note that
            // columnIndex comes before rowIndex. Both session entries are what GetReportSnapshot
            // reads later.
            if (rowIndex != null && columnIndex != null && fieldName != null)
            {
                var ds = DevExpress.Web.Mvc.PivotGridExtension.CreateDrillDownDataSource(StockUsagePivot.DrillDownPivotGridSettings, list, columnIndex.Value, rowIndex.Value);

                Session["stimulsoftdata_Stockusage"] = ds;
                Session["FieldName_StockUsage"] = fieldName;
            }

            // The whole month list goes back to the pivot whether or not a drill-down was made.
            return PartialView("_StockUsagePivot", list);
        }

        [LicenseSecurity]
        public ActionResult DrillDown()
        {
            if (Session["StockUsageReportModel"] == null)
            {
                return RedirectToAction("Properties");
            }
            return View("DrillDown");
        }

        #endregion Methods
        #region Methods

        /// <summary>
        /// Builds one query whose SQL dialect follows the provider, adds the optional filters, and
        /// groups by month. Both dialects turn a null item class or user field into '(None)' so
        /// those rows still form their own group. The upper bound is ToDate plus one day minus one
        /// second, so a ToDate at midnight covers the whole day through 23:59:59. ToDate must have
        /// a value, or .Value throws InvalidOperationException.
        /// </summary>
        private static IList<DataRow> GetStockUsageDetailData(UsageReportMonthlyModel r)
        {
            var sb = new SQLFilterBuilder();

            // Oracle uses NVL and TRUNC(…, 'MM'); the other branch uses ISNULL and
            // DATEADD/DATEDIFF to get the same first-of-month value.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
            {
                sb.AppendFormat(@"select
	                    SiteID,
                        Crib,
	                    NVL(ITEMCLASS,'(None)') AS ITEMCLASS,
                        TO_DATE(TRUNC(TRANSDATE, 'MM'))	as TransDate,
                        SUM(CostSum) as Cost,
                        SUM(QtySum) as Qty,
                        NVL(User1,'(None)') AS User1,
                        NVL(User2,'(None)') AS User2,
                        NVL(User3,'(None)') AS User3,
                        NVL(User4,'(None)') AS User4,
                        NVL(User5,'(None)') AS User5,
                        NVL(User6,'(None)') AS User6
                    FROM XTransDay
                    WHERE (transdate between {0} and {1})",
                       r.FromDate,
                       r.ToDate.Value.AddDays(1).AddSeconds(-1));
            }
            else
            {
                // DATEDIFF(MONTH, 0, TransDate) counts whole months from the base date 0, and
                // DATEADD adds them back to it. A transaction on the 17th at 14:30 therefore maps
                // to the 1st of that month at 00:00.
                sb.AppendFormat(@"select
	                    SiteID,
                        Crib,
	                    ISNULL(ITEMCLASS,'(None)') AS ITEMCLASS,
                        DATEADD(MONTH, DATEDIFF(MONTH, 0, TransDate), 0) as TransDate,
                        SUM(CostSum) as Cost,
                        SUM(QtySum) as Qty,
                        ISNULL(User1,'(None)') AS User1,
                        ISNULL(User2,'(None)') AS User2,
                        ISNULL(User3,'(None)') AS User3,
                        ISNULL(User4,'(None)') AS User4,
                        ISNULL(User5,'(None)') AS User5,
                        ISNULL(User6,'(None)') AS User6
                    FROM XTransDay (nolock)
                    WHERE (transdate between {0} and {1})",
                   r.FromDate,
                   r.ToDate.Value.AddDays(1).AddSeconds(-1));
            }

            // Site rule: an explicit site list wins. With no list and site filtering active, rows
            // are limited by the current employee's Id when crib security is on, or otherwise by
            // the employee's site. When neither applies, there is no site restriction.
            if (!String.IsNullOrEmpty(r.SiteID))
                sb.AppendWhereSQL("and", Utils.GetSiteInClause(r.SiteID));
            else
                if (SiteFilterManager.IsSiteFilteringActive)
            {
                if (GlobalSettingsCache.CribSecurity)
                    sb.AppendWhereSQL(" and", SiteFilterManager.CreateSiteFilter("XTransDay", "SITEID", "SITEID", "", ""),
                        SecurityManager.Global.CurrentEmployee.Id);
                else
                {
                    sb.AppendWhereSQL(" and", string.Format(SiteFilterManager.CreateInSiteFilter("XTransDay", "SITEID", "SITEID", "", ""),
                        "'" + SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                }
            }
            // Each remaining filter is added only when its list is non-empty; an empty string
            // means all values.
            if (!String.IsNullOrEmpty(r.TransType))
                sb.AppendWhereSQL("and", Utils.GetTransTypeInClause(r.TransType));

            if (!String.IsNullOrEmpty(r.ItemClass))
                sb.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));

            if (!String.IsNullOrEmpty(r.ItemType))
                sb.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType, false));

            // Zero means no consignment filter; the filter text in GetReportSnapshot names 1 as
            // consignment only and 2 as non-consignment only.
            if (r.Consignment > 0)
                sb.AppendWhereSQL("and", Utils.GetConsignmentWhereClause(r.Consignment));


            // The GROUP BY must repeat the exact month expression from the SELECT list. That way,
            // transactions on different days of one month collapse into a single row with summed
            // cost and quantity.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                sb.Append(" group by SiteID, Crib, ItemClass, TO_DATE(TRUNC(TRANSDATE, 'MM')), User1, User2, User3, User4, User5, User6");
            else
                sb.Append(" group by SiteID, Crib, ItemClass, DATEADD(MONTH, DATEDIFF(MONTH, 0, TransDate), 0), User1, User2, User3, User4, User5, User6");

             
            // Runs against the "Base" connection with the parameters the builder collected, and
            // materializes the rows into a list.
            return SQLCommandDataTableParams.Execute(sb.GetFilterString(), "Base", sb.Parameters).AsEnumerable().ToList(); 
        }
        /// <summary>
        /// Builds the detail report for the last clicked pivot cell. ds[0], the first row under
        /// that cell, supplies the month and every drill-down value used below. The report's date
        /// range, filters, title and filter line all depend on which total type the clicked field
        /// marks.
        /// </summary>
        public ActionResult GetReportSnapshot(UsageReportModel r)
        {
            var ds = Session["stimulsoftdata_Stockusage"] as PivotDrillDownDataSource;
            var model = Session["StockUsageReportModel"] as UsageReportMonthlyModel;

            var report = Utils.LoadReport("~/Content/Reports/ItemUsageByUDF.mrt", model.Consignment);

            // The report range is the overlap of the clicked month and the saved range. For a
            // saved range from the 10th of one month to the 20th of the next, a click on the first
            // month gives the 10th through that month's last second. A null saved date compares
            // false, so the month bound is used.
            DateTime date = Convert.ToDateTime(ds[0]["Month"]);
            DateTime fromDate = (model.FromDate > date) ? model.FromDate.Value : date;
            DateTime toDate = (model.ToDate < date.AddMonths(1).AddSeconds(-1)) ? model.ToDate.Value : date.AddMonths(1).AddSeconds(-1);

            UserTableInfoList userTableInfoList = UserTableInfoList.GlobalList;
            int userColumn = -1;
            string udfWhereClause = "";
            int i = 0;

            string fieldName = Session["FieldName_StockUsage"].ToString();

            GridTotals gridTotal = GridTotals.NT;


            // A trailing "GT*", "CT*" or "RT*" marks a grand, column or row total, and any other
            // ending falls back to NT. Only RT drops its three-character marker, because a row
            // total still needs its field name to find its drill-down level.
            if (fieldName.Contains("*"))
            {
                switch (fieldName.Substring(fieldName.Length - 3))
                {
                    case "GT*":
                        gridTotal = GridTotals.GT;
                        break;
                    case "CT*":
                        gridTotal = GridTotals.CT;
                        break;
                    case "RT*":
                        gridTotal = GridTotals.RT;
                        fieldName = fieldName.Substring(0, fieldName.Length - 3);
                        break;
                    default:
                        gridTotal = GridTotals.NT;
                        break;
                }
            }

            // User field names end in a single digit from 1 to 6, which is used later as a 1-based
            // index into the user table list. A total's field still ends in its marker and names
            // no user column.
            if (fieldName.Contains("User") && !fieldName.EndsWith("*"))
                userColumn = Convert.ToInt16(fieldName.Substring(fieldName.Length - 1));

            // The drill-down path is a '|'-separated list of field names in drill order; a field's
            // position in that list is its level.
            var drillDownStr = (string)CMSession.Controller["StockUsageDrillDownPath"];
            var splitDrilldown = drillDownStr.Split('|');
            int siteLevel = 0;

            // Grand and column totals carry no row values, so only the saved filters apply. GT
            // uses the full saved range and CT the clamped month range.
            if (gridTotal == GridTotals.GT || gridTotal == GridTotals.CT)
            {
                if (!String.IsNullOrEmpty(model.SiteID))
                    Utils.SetSiteIDsVariable(model.SiteID, report);
                else
                                        if (SiteFilterManager.IsSiteFilteringActive)
                {
                    // With crib security, the filter is built from the employee Id, with single
                    // quotes doubled before it is wrapped in quotes.
                    if (GlobalSettingsCache.CribSecurity)
                        report.Dictionary.Variables.Add("vSiteIDs", string.Format(SiteFilterManager.CreateSiteFilter("XTransDay", "SITEID", "SITEID", "", ""),
                            "'" + SecurityManager.Global.CurrentEmployee.Id.Replace("'", "''") + "'"));
                    else
                    {
                        report.Dictionary.Variables.Add("vSiteIDs", string.Format(SiteFilterManager.CreateInSiteFilter("XTransDay", "SITEID", "SITEID", "", ""),
                            "'" + SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                    }
                }

                Utils.SetItemClassVariable(model.ItemClass, report);
                Utils.SetItemTypeVariable(model.ItemType, report, false);
                Utils.SetTransTypeVariable(model.TransType, report);
                Utils.SetConsignmentVariable(model.Consignment, report);

                if (gridTotal == GridTotals.GT)
                    report.Dictionary.Variables.Add("Dates", new Stimulsoft.Report.DateTimeRange(model.FromDate.Value, model.ToDate.Value.AddDays(1).AddSeconds(-1)));
                else
                    report.Dictionary.Variables.Add("Dates", new Stimulsoft.Report.DateTimeRange(fromDate, toDate.Date.AddDays(1).AddSeconds(-1)));
            }
            else if (gridTotal == GridTotals.RT || gridTotal == GridTotals.NT)
            {
                // siteLevel is the level of the clicked row field, found from the field name after
                // its first five characters. Fields at or before this level are fixed to the
                // clicked row's values below.
                siteLevel = Utils.GetDrillDownlevel(fieldName.Substring(5), splitDrilldown);


                // A row total spans the full saved range; a plain cell spans only its clamped
                // month.
                if (gridTotal == GridTotals.RT)
                    report.Dictionary.Variables.Add("Dates", new Stimulsoft.Report.DateTimeRange(model.FromDate.Value, model.ToDate.Value.AddDays(1).AddSeconds(-1)));
                else
                    report.Dictionary.Variables.Add("Dates", new Stimulsoft.Report.DateTimeRange(fromDate, toDate.Date.AddDays(1).AddSeconds(-1)));

                // Site choice for a cell: the clicked row's site when SiteID sits at or before the
                // clicked level. Otherwise the saved site list is used, and failing that, the same
                // employee-based filter as for totals.
                if ((drillDownStr.Contains("SiteID")) && (Utils.GetDrillDownlevel("SiteID", splitDrilldown) <= siteLevel))
                {
                    Utils.SetSiteIDsVariable(ds[0]["SiteID"].ToString(), report);
                }
                else
                    if (!String.IsNullOrEmpty(model.SiteID))
                    Utils.SetSiteIDsVariable(model.SiteID, report);
                else
                        if (SiteFilterManager.IsSiteFilteringActive)
                {
                    if (GlobalSettingsCache.CribSecurity)
                        report.Dictionary.Variables.Add("vSiteIDs", string.Format(SiteFilterManager.CreateSiteFilter("XTransDay", "SITEID", "SITEID", "", ""),
                            "'" + SecurityManager.Global.CurrentEmployee.Id.Replace("'", "''") + "'"));
                    else
                    {
                        report.Dictionary.Variables.Add("vSiteIDs", string.Format(SiteFilterManager.CreateInSiteFilter("XTransDay", "SITEID", "SITEID", "", ""),
                            "'" + SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                    }
                }

                if (drillDownStr.Contains("Crib") && (Utils.GetDrillDownlevel("Crib", splitDrilldown) <= siteLevel))
                    report.Dictionary.Variables.Add("vCrib", string.Format("Crib = {0}", ds[0]["Crib"]));

                // Item class follows the clicked row when it is at or before the clicked level,
                // otherwise the saved list.
                if ((drillDownStr.Contains("ItemClass")) && (Utils.GetDrillDownlevel("ItemClass", splitDrilldown) <= siteLevel))
                {
                    Utils.SetItemClassVariable(ds[0]["ItemClass"].ToString(), report);
                }
                else
                    Utils.SetItemClassVariable(model.ItemClass, report);

                Utils.SetItemTypeVariable(model.ItemType, report, false);
                Utils.SetTransTypeVariable(model.TransType, report);
                Utils.SetConsignmentVariable(model.Consignment, report);

                // Collects "UserN = 'value'" terms, joined with '|', for user fields whose
                // position i (counting from 0) is at most siteLevel. For the path
                // "SiteID|User2|User5" with siteLevel 1, only User2 at i = 1 is kept, giving
                // "User2 = 'A'". Quotes in values are doubled.
                foreach (var drilldown in splitDrilldown)
                {
                    if (drilldown.Contains("User") && (i <= siteLevel))
                    {
                        udfWhereClause += String.Format("{0} = '{1}'|", drilldown, ds[0][drilldown].ToString().Replace("'", "''"));
                    }
                    i++;
                }

                // Drops the trailing '|' left by the last term.
                if (udfWhereClause.Length > 0)
                    udfWhereClause = udfWhereClause.Remove(udfWhereClause.Length - 1);

                Utils.SetDrillDownUDFsVariables(udfWhereClause, report);
            }

            string Caption = String.Empty;

            // Totals get the plain title. Cells get "by" plus the clicked field's label and value;
            // a user field's label comes from the user table list at index userColumn - 1.
            if (gridTotal == GridTotals.GT || gridTotal == GridTotals.CT)
                Caption = MultiLanguageHelper.Localize("StockUsage");
            else
            {
                Caption = MultiLanguageHelper.Localize("StockUsageBy");

                if (fieldName.Contains("User"))
                    Caption = Caption + " " + MultiLanguageHelper.Localize(userTableInfoList[userColumn - 1].MenuItemText) + ": " + ds[0][fieldName.Substring(5)];
                else
                        if (fieldName.Contains("Site"))
                    Caption = Caption + " " + MultiLanguageHelper.Localize("Site") + ": " + ds[0][fieldName.Substring(5)];
                else
                            if (fieldName.Contains("Crib"))
                    Caption = Caption + " " + MultiLanguageHelper.Localize("Crib") + ": " + ds[0]["Crib"];
                else
                                if (fieldName.Contains("Class"))
                    Caption = Caption + " " + MultiLanguageHelper.Localize("ItemGroup") + ": " + ds[0][fieldName.Substring(5)];
            }

            ((Stimulsoft.Report.Components.StiText)report.GetComponentByName("ReportTitleText")).Text.Value = Caption;

            //Filter
            string Filter = String.Empty;

            // Only a plain cell shows its clamped month in the filter line; every total type shows
            // the full saved range.
            if (gridTotal == GridTotals.NT)
                Filter = MultiLanguageHelper.Localize("Dates") + ": " + fromDate.ToShortDateString() + " - " + toDate.ToShortDateString();
            else
                Filter = MultiLanguageHelper.Localize("Dates") + ": " + model.FromDate.Value.ToShortDateString() + " - " + model.ToDate.Value.ToShortDateString();

            // These checks use a strict < so the clicked field's own value, already in the title,
            // is not repeated. The explicit !fieldName checks give the same guarantee.
            if (drillDownStr.Contains("SiteID") && Utils.GetDrillDownlevel("SiteID", splitDrilldown) < siteLevel && (!fieldName.Contains("SiteID")))
                Filter = Filter + " | " + MultiLanguageHelper.Localize("Site") + ": " + ds[0]["SiteID"];
            else
                if (!string.IsNullOrEmpty(model.SiteID) && (!fieldName.Contains("Site")))
                Filter = Filter + " | " + MultiLanguageHelper.Localize("Sites") + ": " + model.SiteID;

            if (drillDownStr.Contains("Crib") && (Utils.GetDrillDownlevel("Crib", splitDrilldown) < siteLevel) && (!fieldName.Contains("Crib")))
                Filter = Filter + " | " + MultiLanguageHelper.Localize("Crib") + ": " + ds[0]["Crib"];

            if (drillDownStr.Contains("ItemClass") && (Utils.GetDrillDownlevel("ItemClass", splitDrilldown) < siteLevel) && (!fieldName.Contains("ItemClass")))
                Filter = Filter + " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + ds[0]["ItemClass"];
            else
                if (!string.IsNullOrEmpty(model.ItemClass) && (!fieldName.Contains("ItemClass")))
                Filter = Filter + " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + model.ItemClass;

            if (!string.IsNullOrEmpty(model.ItemType))
                Filter = Filter + " | " + MultiLanguageHelper.Localize("ItemType") + ": " + Utils.GetReportHeaderClause(ItemTypeList.GetList(), model.ItemType);

            if (!string.IsNullOrEmpty(model.TransType))
                Filter = Filter + " | " + MultiLanguageHelper.Localize("TransType") + ": " + model.TransType;
            // Values other than 1 and 2 add nothing to the filter line.
            switch (model.Consignment)
            {
                case 0: break;
                case 1: Filter = Filter + " | " + MultiLanguageHelper.Localize("ConsignmentOnly"); break;
                case 2: Filter = Filter + " | " + MultiLanguageHelper.Localize("NonConsignmentOnly"); break;
            }

            // Lists user-field values strictly before the clicked level, each under its menu label
            // from the user table list.
            i = 0;
            foreach (var drilldown in splitDrilldown)
            {
                if (drilldown.Contains("User") && i < siteLevel)
                {
                    int userColumnFilter = Convert.ToInt16(drilldown.Substring(drilldown.Length - 1));
                    Filter = Filter + " | " + MultiLanguageHelper.Localize(userTableInfoList[userColumnFilter - 1].MenuItemText) + ": " + ds[0][drilldown];
                }
                i++;
            }
            ((Stimulsoft.Report.Components.StiText)report.GetComponentByName("Text1")).Text.Value = Filter;
            //Header
            ((Stimulsoft.Report.Components.StiText)report.GetComponentByName("HeaderText1")).Text.Value = MultiLanguageHelper.Localize("TransDate");
            ((Stimulsoft.Report.Components.StiText)report.GetComponentByName("HeaderText2")).Text.Value = MultiLanguageHelper.Localize("Item");
            ((Stimulsoft.Report.Components.StiText)report.GetComponentByName("HeaderText3")).Text.Value = MultiLanguageHelper.Localize("Description");
            ((Stimulsoft.Report.Components.StiText)report.GetComponentByName("HeaderText4")).Text.Value = MultiLanguageHelper.Localize("Type");
            ((Stimulsoft.Report.Components.StiText)report.GetComponentByName("HeaderText5")).Text.Value = MultiLanguageHelper.Localize("Cost");
            ((Stimulsoft.Report.Components.StiText)report.GetComponentByName("HeaderText6")).Text.Value = MultiLanguageHelper.Localize("Quantity");
            ((Stimulsoft.Report.Components.StiText)report.GetComponentByName("HeaderText7")).Text.Value = MultiLanguageHelper.Localize("AvgUnitPrice");

            // Hands the filled report to the Stimulsoft MVC viewer for rendering.
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportSnapshotResult(this.HttpContext, report);
        }

        /// <summary>
        /// This action and the next three pass viewer events, printing, interaction and export
        /// straight to the Stimulsoft viewer for the current HTTP context.
        /// </summary>
        public ActionResult ViewerEvent()
        {
            return Stimulsoft.Report.Mvc.StiMvcViewer.ViewerEventResult(this.HttpContext);
        }

        public ActionResult PrintReport()
        {
            return Stimulsoft.Report.Mvc.StiMvcViewer.PrintReportResult(this.HttpContext);
        }

        public ActionResult Interaction()
        {
            return Stimulsoft.Report.Mvc.StiMvcViewer.InteractionResult(this.HttpContext);
        }

        public ActionResult Export()
        {
            return Stimulsoft.Report.Mvc.StiMvcViewer.ExportReportResult(this.HttpContext);
        }


        #endregion Methods
    }
}
