/*
 * Serves an item and item-class usage dashboard. A properties form saves filter choices in
 * session, four chart partials sum transaction cost per item or item class from XTransDay, and
 * drill-down actions feed a Stimulsoft report. Session is the shared state: Save stores the model
 * under "ItemAndClassUsageReportModel", which the charts and drill actions read, and ItemDrill or
 * ItemClassDrill store one selected key that GetReportSnapshot uses and then removes. The expected
 * order is Properties, Save, the usage page or charts, a drill action, and then the report
 * snapshot. Each chart query is built as text for either Oracle or SQL Server and returns at most
 * ten rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CMWeb.Areas.Reports.Models;
using PrireZa.Web.Base.UI;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using Csla.WORMapper;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.WxUser;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Localization;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Components;
using SecurityManager = ValviVik.CribMaster.BOL.WxUser.SecurityManager;

namespace CMWeb.Areas.Reports.Controllers
{
    /// <summary>
    /// Dashboard controller whose actions share state only through session keys, so any new action
    /// must read and write the same key names.
    /// </summary>
    public class ItemAndClassUsageController : DrilldownChartsController
    {
        /// <summary>
        /// Clears the four per-filter session keys so the form opens without earlier picks. The
        /// saved report model is kept until the next successful Save overwrites it.
        /// </summary>
        [Authorize]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties()
        {
            UsageReportModel r = new UsageReportModel();

            Session.Remove("SiteID");
            Session.Remove("ItemType");
            Session.Remove("ItemClass");
            Session.Remove("TransType");

            return View(r);
        }

        /// <summary>
        /// Request validation is turned off so posted filter strings are not rejected for
        /// markup-like characters. The four lists are copied onto the model only when the model is
        /// valid, and the model is stored only then; the Dashboard_Parm keys are written either
        /// way. The client reads the returned valid flag to decide what to do next.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(UsageReportModel viewmodel, string itemtypes, string siteids, string itemclasses, string transTypes)
        {
            ViewData["OpenPage"] = false;
            ViewData["ChartName"] = "Top_ItemClass_Chart";
            ViewData["ToolbarName"] = "Top_ItemClass_Toolbar";

            if (ModelState.IsValid)
            {
                // The bound model lacks the list selections, so they are filled from the separate
                // posted strings before the model is stored.
                viewmodel.SiteID = siteids;
                viewmodel.ItemType = itemtypes;
                viewmodel.ItemClass = itemclasses;
                viewmodel.TransType = transTypes;

                Session["ItemAndClassUsageReportModel"] = viewmodel;
            }

            // These keys are set even for an invalid model, so they can hold values from a post
            // whose model was not saved.
            Session["Dashboard_Parm_SiteID"] = siteids;
            Session["Dashboard_Parm_ItemType"] = itemtypes;
            Session["Dashboard_Parm_ItemClass"] = itemclasses;
            Session["Dashboard_Parm_TransType"] = transTypes;

            return Json(new { valid = ModelState.IsValid });
        }

        /// <summary>
        /// There is nothing to chart until Save has stored a model, so a missing model sends the
        /// user back to the properties form.
        /// </summary>
        public ActionResult ItemAndClassUsage(string Id)
        {
            if (Session["ItemAndClassUsageReportModel"] == null)
                return RedirectToAction("Properties");

            return View(Session["ItemAndClassUsageReportModel"] as SiteUsageModel);
        }

        /// <summary>
        /// Uses the same guard as the usage page, so the drill view never opens without saved
        /// filters.
        /// </summary>
        public ActionResult DrillDown()
        {
            if (Session["ItemAndClassUsageReportModel"] == null)
                return RedirectToAction("Properties");

            return View("DrillDown");
        }

        /// <summary>
        /// Re-renders the top item-class chart from the list cached by _TopItemClassUsageBar
        /// instead of querying again. If that partial has not run in this session, the view gets a
        /// null model.
        /// </summary>
        public ActionResult PrintingAndExportingPartial()
        {
            var report = Session["TopItemClasses_data"] as List<ItemClassModel>;
            ViewData["Options"] = new ChartBarViewsDemoOptions();
            return PartialView("_TopItemClassUsageBar", report);
        }

        /// <summary>
        /// Records the clicked item for GetReportSnapshot. That method checks the item-class key
        /// first, so if both keys are set, the class drill wins.
        /// </summary>
        public ActionResult ItemDrill(string ItemNumber)
        {
            if (Session["ItemAndClassUsageReportModel"] == null)
                return RedirectToAction("Properties");

            Session["SelectedItemNumber_ItemAndClassUsage"] = ItemNumber;

            return View("DrillDown");
        }
        /// <summary>
        /// Records the clicked class for the report. The chart label "(None)" is sent through
        /// unchanged and is turned back into an IS NULL test in GetReportSnapshot.
        /// </summary>
        public ActionResult ItemClassDrill(string ItemClass)
        {
            if (Session["ItemAndClassUsageReportModel"] == null)
                return RedirectToAction("Properties");

            Session["SelectedItemClass_ItemAndClassUsage"] = ItemClass;

            return View("DrillDown");
        }


        /// <summary>
        /// The bound parameter is replaced at once by the saved session model, so posted values
        /// have no effect. Save must have run first, because the query builder reads the model's
        /// fields directly.
        /// </summary>
        public ActionResult _BottomItemUsageBar(UsageReportModel r)
        {
            IList<DataRow> temp = null;
            r = Session["ItemAndClassUsageReportModel"] as UsageReportModel;

            temp = GetBottomItemsData(r);
            List<ItemModel> result = new List<ItemModel>();

            foreach (var t in temp)
            {
                System.Diagnostics.Debug.WriteLine("temp.Add(new ItemModel(" + t["Item"].ToString() + ".ToString(), Convert.ToDecimal(" + t["Value"] + ")));");
                // Each row becomes a label and a decimal total for the chart. The list is also
                // cached in session, as the other three chart partials do with their own keys.
                result.Add(new ItemModel(t["Item"].ToString(), Convert.ToDecimal(t["Value"])));
            }

            ViewData["Options"] = new ChartBarViewsDemoOptions();
            Session["BottomItems_data"] = result;
            return PartialView("_BottomItemUsageBar", result);
        }

        /// <summary>
        /// Ten lowest-cost item classes, using the same flow as the bottom items chart.
        /// </summary>
        public ActionResult _BottomItemClassUsageBar(UsageReportModel r)
        {
            IList<DataRow> temp = null;
            r = Session["ItemAndClassUsageReportModel"] as UsageReportModel;

            temp = GetBottomItemClassesData(r);
            List<ItemClassModel> result = new List<ItemClassModel>();

            foreach (var t in temp)
                result.Add(new ItemClassModel(t["ItemClass"].ToString(), Convert.ToDecimal(t["Value"])));

            ViewData["Options"] = new ChartBarViewsDemoOptions();
            Session["BottomItemClasses_data"] = result;
            return PartialView("_BottomItemClassUsageBar", result);
        }

        /// <summary>
        /// Ten highest-cost item classes. This is the only partial whose cached list,
        /// TopItemClasses_data, is read back later, by PrintingAndExportingPartial.
        /// </summary>
        public ActionResult _TopItemClassUsageBar(UsageReportModel r)
        {
            IList<DataRow> temp = null;
            r = Session["ItemAndClassUsageReportModel"] as UsageReportModel;

            temp = GetTopItemClassesData(r);
            List<ItemClassModel> result = new List<ItemClassModel>();

            foreach (var t in temp)
            {
                result.Add(new ItemClassModel(t["ItemClass"].ToString(), Convert.ToDecimal(t["Value"])));
                System.Diagnostics.Debug.WriteLine("temp.Add(new ItemClassModel(" + t["ItemClass"].ToString() + ".ToString(), Convert.ToDecimal(" + t["Value"] + ")));");
            }

            ViewData["Options"] = new ChartBarViewsDemoOptions();
            Session["TopItemClasses_data"] = result;
            return PartialView("_TopItemClassUsageBar", result);
        }

        /// <summary>
        /// Ten highest-cost items, keyed by item instead of item class.
        /// </summary>
        public ActionResult _TopItemUsageBar(UsageReportModel r)
        {
            IList<DataRow> temp = null;
            r = Session["ItemAndClassUsageReportModel"] as UsageReportModel;

            temp = GetTopItemsData(r);
            List<ItemModel> result = new List<ItemModel>();

            foreach (var t in temp)
                result.Add(new ItemModel(t["Item"].ToString(), Convert.ToDecimal(t["Value"])));

            ViewData["Options"] = new ChartBarViewsDemoOptions();
            Session["TopItems_data"] = result;
            return PartialView("_TopItemUsageBar", result);
        }

        /// <summary>
        /// Thin wrappers that pick the sort direction. True sorts descending to get the largest
        /// totals; false sorts ascending to get the smallest.
        /// </summary>
        private static IList<DataRow> GetTopItemClassesData(UsageReportModel r)
        {
            return GetItemClassesData(r, true);
        }
        private static IList<DataRow> GetBottomItemClassesData(UsageReportModel r)
        {
            return GetItemClassesData(r, false);
        }
        /// <summary>
        /// Builds one statement in a fixed order: an optional site CTE, the select, the site
        /// restriction, the other filters, the date range, grouping, ordering, and on Oracle the
        /// closing wrapper. Moving a step breaks the SQL, for example a filter placed after "group
        /// by".
        /// </summary>
        private static IList<DataRow> GetItemClassesData(UsageReportModel r, bool bTop)
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();

            if (String.IsNullOrEmpty(r.SiteID) && SiteFilterManager.IsSiteFilteringActive)
            {
                // With crib security on, the sites are those linked to the current employee with a
                // nonzero access option. Otherwise they are the employee's own site plus every
                // site whose parent is that site.
                if (GlobalSettingsCache.CribSecurity)
                {
                    filter.AppendFormat(@"with selectedsites as (
                                    select SiteID
                                    FROM VEMPLOYEESITE
                                    WHERE employeeid={0} AND siteaccessoption <> 0)
                                    ", SecurityManager.Global.CurrentEmployee.Id);
                }
                else
                {
                    filter.AppendFormat(@"with selectedsites as (
                                    select SiteID
                                    FROM SiteProfile
                                    WHERE SiteID = {0} OR PARENTSITEID={0})
                                    ", SecurityManager.Global.CurrentEmployee.EmployeeSiteID);
                }
            }

            if (DatabaseHelper.GetProvider().IsOracleProvider)
                filter.Append(
@"select * from (select
	                            NVL(ITEMCLASS,'(None)') AS ItemClass, 
	                            sum(NVL(CostSum,0)) AS Value
                            FROM XTransDay ");
            else
                filter.Append(
@"select TOP 10
	                            ISNULL(ITEMCLASS,'(None)') AS ItemClass, 
	                            sum(isnull(CostSum,0)) as 'Value'
                            FROM XTransDay (nolock) ");

            // Each branch ends with "where 1=1" so every later condition can start with "and",
            // whichever branch ran.
            if (String.IsNullOrEmpty(r.SiteID) && SiteFilterManager.IsSiteFilteringActive)
            {
                filter.Append("inner JOIN selectedsites ON selectedsites.SiteID = XTransDay.SiteID ");
                filter.Append("where 1=1");
            }
            else if (!String.IsNullOrEmpty(r.SiteID))
            {
                filter.Append("where 1=1 ");
                filter.AppendWhereSQL("and", Utils.GetSiteInClause(r.SiteID));
            }
            else
                filter.Append("where 1=1 ");

            // An empty transaction type means all types; the same rule applies to the item class,
            // item type and site lists.
            if (!String.IsNullOrEmpty(r.TransType))
                filter.AppendWhereSQL("and", Utils.GetTransTypeInClause(r.TransType));

            // With no class chosen, rows with a null item class are dropped. The per-item query
            // keeps them.
            if (!String.IsNullOrEmpty(r.ItemClass))
                filter.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));
            else
                filter.Append(" and ItemClass is not null");

            if (!String.IsNullOrEmpty(r.ItemType))
                filter.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType, false));

            // A consignment value of zero applies no filter. Any positive value passes its own
            // clause from Utils.
            if (r.Consignment > 0)
                filter.AppendWhereSQL("and", Utils.GetConsignmentWhereClause(r.Consignment));

            // The end bound is moved to the last second of ToDate, so a midnight ToDate still
            // takes in that whole day. ToDate must have a value here.
            filter.AppendFormat(" AND (TransDate >= {0} and TransDate <= {1})", r.FromDate, r.ToDate.Value.AddDays(1).AddSeconds(-1));
            // Oracle has no TOP, so the sorted groups are wrapped and the ten-row cap goes in as a
            // ROWNUM condition on the outer query, after "order by".
            filter.Append(" group by ItemClass");

            // Rows are ordered by the sum expression rather than the Value alias, with the same
            // null-to-zero handling as the select.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                if (bTop)
                    filter.Append(" ORDER BY sum(NVL(CostSum,0)) desc");
                else
                    filter.Append(" ORDER BY sum(NVL(CostSum,0)) asc");
            else
                if (bTop)
                    filter.Append(" ORDER BY sum(isnull(CostSum,0)) desc");
                else
                    filter.Append(" ORDER BY sum(isnull(CostSum,0)) asc");

            if (DatabaseHelper.GetProvider().IsOracleProvider)
                filter.Append(") WHERE ROWNUM <= 10");

            // Runs against the "Base" connection with the builder's collected parameters and
            // copies the rows into a list so callers can iterate them after the table is gone.
            return SQLCommandDataTableParams.Execute(filter.GetFilterString(), "Base", filter.Parameters).AsEnumerable().ToList();
        }

        private static IList<DataRow> GetTopItemsData(UsageReportModel r)
        {
            return GetItemsData(r, true);
        }
        private static IList<DataRow> GetBottomItemsData(UsageReportModel r)
        {
            return GetItemsData(r, false);
        }
        /// <summary>
        /// Same construction as GetItemClassesData but grouped by item. It has no "(None)" label,
        /// and null item classes are not excluded when no class is chosen.
        /// </summary>
        private static IList<DataRow> GetItemsData(UsageReportModel r, bool bTop)
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();

            if (String.IsNullOrEmpty(r.SiteID) && SiteFilterManager.IsSiteFilteringActive)
            {
                if (GlobalSettingsCache.CribSecurity)
                {
                    filter.AppendFormat(@"with selectedsites as (
                                    select SiteID
                                    FROM VEMPLOYEESITE
                                    WHERE employeeid={0} AND siteaccessoption <> 0)
                                    ",SecurityManager.Global.CurrentEmployee.Id);
                }
                else
                {
                    filter.AppendFormat(@"with selectedsites as (
                                    select SiteID
                                    FROM SiteProfile
                                    WHERE SiteID = {0} OR PARENTSITEID={0})
                                    ", SecurityManager.Global.CurrentEmployee.EmployeeSiteID);
                }
            }

            if (DatabaseHelper.GetProvider().IsOracleProvider)
                filter.Append(
@"select * from (select
	                            Item, 
	                            sum(NVL(CostSum,0)) as Value
                            FROM XTransDay ");
            else
                filter.Append(
@"select TOP 10
	                            Item, 
	                            sum(isnull(CostSum,0)) as Value
                            FROM XTransDay (nolock) ");

            if (String.IsNullOrEmpty(r.SiteID) && SiteFilterManager.IsSiteFilteringActive)
            {
                filter.Append("inner JOIN selectedsites ON selectedsites.SiteID = XTransDay.SiteID ");
                filter.Append("where 1 = 1");
            }
            else if (!String.IsNullOrEmpty(r.SiteID))
            {
                filter.Append("where 1 = 1 ");
                filter.AppendWhereSQL("and", Utils.GetSiteInClause(r.SiteID));
            }
            else
                filter.Append("where 1=1 ");

            if (!String.IsNullOrEmpty(r.TransType))
                filter.AppendWhereSQL("and", Utils.GetTransTypeInClause(r.TransType));

            // Only an explicit class selection narrows this query. There is no "is not null"
            // fallback here.
            if (!String.IsNullOrEmpty(r.ItemClass))
                filter.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));

            if (!String.IsNullOrEmpty(r.ItemType))
                filter.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType, false));

            if (r.Consignment > 0)
                filter.AppendWhereSQL("and", Utils.GetConsignmentWhereClause(r.Consignment));

            // Same inclusive end-of-day bound as the class query.
            filter.AppendFormat(" AND (TransDate >= {0} and TransDate <= {1})", r.FromDate, r.ToDate.Value.AddDays(1).AddSeconds(-1));
            filter.Append(" group by Item");

            if (DatabaseHelper.GetProvider().IsOracleProvider)
                if (bTop)
                    filter.Append(" ORDER BY sum(NVL(CostSum,0)) desc");
                else
                    filter.Append(" ORDER BY sum(NVL(CostSum,0)) asc");
            else
                if (bTop)
                    filter.Append(" ORDER BY sum(isnull(CostSum,0)) desc");
                else
                    filter.Append(" ORDER BY sum(isnull(CostSum,0)) asc");

            // On Oracle the rows are already sorted inside the wrapper, so ROWNUM keeps the first
            // ten of that order.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                filter.Append(") WHERE ROWNUM <= 10");

            return SQLCommandDataTableParams.Execute(filter.GetFilterString(), "Base", filter.Parameters).AsEnumerable().ToList();
        }





        /// <summary>
        /// Builds the drill-down report from the saved model plus one drill key. The class key is
        /// checked before the item key, and each branch removes its key after use. A second
        /// snapshot request without a new drill click therefore reaches the final else and throws
        /// ArgumentOutOfRangeException. The bound parameter is not used; the model comes from
        /// session.
        /// </summary>
        public ActionResult GetReportSnapshot(UsageReportModel r)
        {
            var reportModel = Session["ItemAndClassUsageReportModel"] as UsageReportModel;

            // The consignment setting is passed when the report definition is loaded, and it also
            // picks a header label further down.
            StiReport report = Utils.LoadReport("~/Content/Reports/ItemClassUsage.mrt", reportModel.Consignment);

            string header = "";
            string headerText = "";

            if (Session["SelectedItemClass_ItemAndClassUsage"] != null)
            {
                // The report gets the same inclusive date window as the chart queries, so its
                // totals cover the same days as the bar that was clicked.
                report.Dictionary.Variables.Add("Dates", new DateTimeRange(reportModel.FromDate.Value, reportModel.ToDate.Value.AddDays(1).AddSeconds(-1)));

                // "(None)" is the label the chart query gives null classes, so it maps back to IS
                // NULL. Any other value is embedded as a quoted literal with single quotes
                // doubled, so O'Ring becomes 'O''Ring'.
                if ("(None)" == Session["SelectedItemClass_ItemAndClassUsage"].ToString())
                    report.Dictionary.Variables.Add("vItemClass", "ItemClass is NULL");
                else
                    report.Dictionary.Variables.Add("vItemClass", "ItemClass = '" + Session["SelectedItemClass_ItemAndClassUsage"].ToString().Replace("'", "''") + "'");

                // Only the class drill passes the item type filter to the report; the item drill
                // already pins a single item.
                Utils.SetItemTypeVariable(reportModel.ItemType, report, false);
                Utils.SetTransTypeVariable(reportModel.TransType, report);

                // An explicit site list wins. Otherwise, with filtering active, vSites is built by
                // filling the filter template with the quoted employee id or employee site id,
                // matching the CTE choice in the chart queries. With neither, no site variable is
                // set.
                if (!String.IsNullOrEmpty(reportModel.SiteID))
                    Utils.SetSitesVariable(reportModel.SiteID, report);
                else if (SiteFilterManager.IsSiteFilteringActive)
                {
                    if (GlobalSettingsCache.CribSecurity)
                    report.Dictionary.Variables.Add("vSites", String.Format(SiteFilterManager.CreateSiteFilter("XTransDay", "SITEID", "SITEID",
                        "", ""), "'" + SecurityManager.Global.CurrentEmployee.Id + "'"));
                    else
                        report.Dictionary.Variables.Add("vSites", String.Format(SiteFilterManager.CreateInSiteFilter("XTransDay", "SITEID", "SITEID",
                        "", "") , "'" + SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                }

                // The title shows the localized report name and the clicked class.
                headerText = MultiLanguageHelper.Localize("UsageByItemGroup") + ": " + Session["SelectedItemClass_ItemAndClassUsage"].ToString();
                ((StiSimpleText)report.GetComponentByName("ReportTitleText")).Text.Value = headerText;

                // Dates in the header show ToDate as entered, not the extended end-of-day bound
                // used in the filters.
                header = MultiLanguageHelper.Localize("Dates") + ": " +
                        reportModel.FromDate.Value.ToShortDateString() + " - " + reportModel.ToDate.Value.ToShortDateString();
                // A null or empty ItemType adds no item type part to the header.
                if (!String.IsNullOrEmpty(reportModel.ItemType))
                    header = header + " | " + MultiLanguageHelper.Localize("ItemType") + ": " + Utils.GetReportHeaderClause(ItemTypeList.GetList(), reportModel.ItemType);

                // Removing the key ends this drill, so a later item drill is not hidden by a stale
                // class selection.
                Session.Remove("SelectedItemClass_ItemAndClassUsage");
            }
            else if (Session["SelectedItemNumber_ItemAndClassUsage"] != null)
            {
                // Same inclusive date window as the class branch.
                report.Dictionary.Variables.Add("Dates", new DateTimeRange(reportModel.FromDate.Value, reportModel.ToDate.Value.AddDays(1).AddSeconds(-1)));

                // The item number is quoted the same way as the class literal, with apostrophes
                // doubled.
                report.Dictionary.Variables.Add("vItems", "Item = '" + Session["SelectedItemNumber_ItemAndClassUsage"].ToString().Replace("'", "''") + "'");

                // Same site rules as the class branch, so both drill levels see the same set of
                // sites.
                if (!String.IsNullOrEmpty(reportModel.SiteID))
                    Utils.SetSitesVariable(reportModel.SiteID, report);
                else if (SiteFilterManager.IsSiteFilteringActive)
                {
                    if (GlobalSettingsCache.CribSecurity)
                        report.Dictionary.Variables.Add("vSites", String.Format(SiteFilterManager.CreateSiteFilter("XTransDay", "SITEID", "SITEID",
                        "", ""), "'" + SecurityManager.Global.CurrentEmployee.Id + "'"));
                    else
                        report.Dictionary.Variables.Add("vSites", String.Format(SiteFilterManager.CreateInSiteFilter("XTransDay", "SITEID", "SITEID",
                        "", ""), "'" + SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                }

                Utils.SetTransTypeVariable(reportModel.TransType, report);

                // The title names the drilled item, and the header below starts with the item
                // before the dates.
                headerText = MultiLanguageHelper.Localize("UsageByItem") + ": " + Session["SelectedItemNumber_ItemAndClassUsage"].ToString();
                ((StiSimpleText)report.GetComponentByName("ReportTitleText")).Text.Value = headerText;

                header = MultiLanguageHelper.Localize("Item") + ": " + Session["SelectedItemNumber_ItemAndClassUsage"].ToString();
                header = header + " | " + MultiLanguageHelper.Localize("Dates") + ": " +
                        reportModel.FromDate.Value.ToShortDateString() + " - " + reportModel.ToDate.Value.ToShortDateString();

                // Cleared for the same reason as the class key, so the next drill starts clean.
                Session.Remove("SelectedItemNumber_ItemAndClassUsage");
            }
            else
                throw new ArgumentOutOfRangeException("Drill level not defined");

            // A null or empty TransType adds nothing. It is shown as stored, not resolved to
            // display names.
            if (!String.IsNullOrEmpty(reportModel.TransType))
                header = header + " | " + MultiLanguageHelper.Localize("TransType") + ": " + reportModel.TransType;

            // Value 1 adds the consignment-only label and 2 adds the non-consignment label. Zero
            // or any other value adds nothing, which matches the query side where only positive
            // values filter.
            switch (reportModel.Consignment)
            {
                case 0:
                default:
                    break;
                case 1:
                    header = header + " | " + MultiLanguageHelper.Localize("ConsignmentOnly");
                    break;
                case 2:
                    header = header + " | " + MultiLanguageHelper.Localize("NonConsignmentOnly");
                    break;
            }

            ((StiSimpleText)report.GetComponentByName("Text1")).Text.Value = header;
            ((StiSimpleText)report.GetComponentByName("HeaderText1")).Text.Value = MultiLanguageHelper.Localize("TransDate");
            ((StiSimpleText)report.GetComponentByName("HeaderText2")).Text.Value = MultiLanguageHelper.Localize("Item");
            ((StiSimpleText)report.GetComponentByName("HeaderText3")).Text.Value = MultiLanguageHelper.Localize("Description");
            ((StiSimpleText)report.GetComponentByName("HeaderText4")).Text.Value = MultiLanguageHelper.Localize("Type");
            ((StiSimpleText)report.GetComponentByName("HeaderText5")).Text.Value = MultiLanguageHelper.Localize("Cost");
            ((StiSimpleText)report.GetComponentByName("HeaderText6")).Text.Value = MultiLanguageHelper.Localize("Quantity");
            ((StiSimpleText)report.GetComponentByName("HeaderText7")).Text.Value = MultiLanguageHelper.Localize("AvgUnitPrice");

            // The report file must contain components with the names used above, or the lookups
            // and casts before this line fail. The snapshot is handed to the Stimulsoft MVC viewer
            // for rendering.
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportSnapshotResult(HttpContext, report);
        }

        /// <summary>
        /// Viewer callbacks pass the current HttpContext straight to Stimulsoft, which handles
        /// paging and other viewer requests for the snapshot.
        /// </summary>
        public ActionResult ViewerEvent()
        {
            return Stimulsoft.Report.Mvc.StiMvcViewer.ViewerEventResult(HttpContext);
        }

        /// <summary>
        /// Printing is handled entirely by the viewer library from the request context.
        /// </summary>
        public ActionResult PrintReport()
        {
            return Stimulsoft.Report.Mvc.StiMvcViewer.PrintReportResult(HttpContext);
        }

        /// <summary>
        /// Interactive report actions such as sorting or drill links go through the library without
        /// touching session state here.
        /// </summary>
        public ActionResult Interaction()
        {
            return Stimulsoft.Report.Mvc.StiMvcViewer.InteractionResult(HttpContext);
        }

        /// <summary>
        /// Export formats come from the viewer's request; this controller adds no options of its
        /// own.
        /// </summary>
        public ActionResult Export()
        {
            return Stimulsoft.Report.Mvc.StiMvcViewer.ExportReportResult(HttpContext);
        }
    }
}
