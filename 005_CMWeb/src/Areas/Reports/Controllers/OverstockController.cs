/*
 * Serves an overstock report. A properties page saves filter choices into session. Chart and pivot
 * partials then query stock stations whose quantity exceeds a limit based on maximum, average
 * usage or both, and a Stimulsoft viewer renders a printable report for either the whole filtered
 * set or one drilled pivot cell. Session is the shared state: Save or OverStockFromDrill must
 * store "OverstockReportModel" before the pages, partials or report can run. _OverstockPivot must
 * store the drill-down rows and the clicked field name before GetReportSnapshot can build a
 * drilled report. Both query methods build Oracle or non-Oracle SQL with the same average-usage
 * calculation and the same filter set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Controllers;
using CMWeb.Areas.Reports.Models;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.Session;
using DevExpress.Web.Mvc;
using DevExpress.XtraPivotGrid;
using System.Collections;
using PrireZa.Web.Base.UI;
using System.Data;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.BOL.Managers;
using Csla.WORMapper;
using DevExpress.XtraCharts;
using System.Text;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using ValviVik.CribMaster.Localization;

namespace CMWeb.Areas.Reports.Controllers {
    /// <summary>
    /// Actions pass state through session keys rather than request data. "OverstockReportModel"
    /// holds the chosen filters, "Overstock_data" holds the bar-chart rows,
    /// "stimulsoftdata_Overstock" and "FieldName_Overstock" hold the last pivot drill,
    /// "SelectedSiteId_Overstock" holds a site chosen from the chart or pivot, and the
    /// "Dashboard_Parm_*" keys hold the raw filter strings from Save.
    /// </summary>
    public class OverstockController : DrilldownChartsController {
        /// <summary>
        /// Entry point for the filter form. It always starts from an empty model and clears the
        /// four dashboard parameter keys, so filter strings kept by an earlier Save do not carry
        /// over into a new report setup.
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        [AuthorizeAttribute]
        public ActionResult Properties()
        {
            var viewmodel = new OverstockReportModel();
            Session.Remove("Dashboard_Parm_SiteID");
            Session.Remove("Dashboard_Parm_ItemType");
            Session.Remove("Dashboard_Parm_ItemClass");
            Session.Remove("Dashboard_Parm_BinType");
            return View(viewmodel);
        }

        /// <summary>
        /// Receives the form post as JSON-style data with input validation turned off. The filter
        /// lists arrive as separate strings, which overwrite the bound model's fields, and
        /// overstockBasis is the combined basis code (2 average usage, 4 hard max, 6 both, as built
        /// in OverStockFromDrill).
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateInput(false)]
        public JsonResult Save(OverstockReportModel viewmodel, string itemtypes
            , string siteids, string itemclasses
            , string bintypes, int overstockBasis) {

            ViewData["OpenPage"] = false;
            ViewData["ChartName"] = "chart";
            ViewData["ToolbarName"] = "toolbar";

            // Only a valid model replaces the session copy. After an invalid post, the page and
            // partials keep using the previously saved model, or redirect to Properties if none
            // exists.
            if (ModelState.IsValid)
            {
                viewmodel.SiteID = siteids;
                viewmodel.ItemType = itemtypes;
                viewmodel.ItemClass = itemclasses;
                viewmodel.BinType = bintypes;

                viewmodel.OverstockBasis = overstockBasis;

                Session["OverstockReportModel"] = viewmodel;
            }

            // The raw filter strings are stored even when validation fails, so these keys can
            // differ from the saved model after a rejected post.
            Session["Dashboard_Parm_SiteID"] = siteids;
            Session["Dashboard_Parm_ItemType"] = itemtypes;
            Session["Dashboard_Parm_ItemClass"] = itemclasses;
            Session["Dashboard_Parm_BinType"] = bintypes;

            // The client decides from this flag whether to move on to the report page; nothing is
            // rendered server side here.
            return Json(new { success = ModelState.IsValid });
        }

        /// <summary>
        /// Shows the report page for the model saved in session; the Id argument is not read.
        /// Without a saved model there is nothing to query, so the user is sent back to the
        /// properties form.
        /// </summary>
        public ActionResult Overstock(string Id) {

            if (Session["OverstockReportModel"] == null)
            {
                return RedirectToAction("Properties");
            }

            return View(Session["OverstockReportModel"] as OverstockReportModel);
        }

        /// <summary>
        /// Reached from a bar in the chart. It records the clicked site so that GetReportSnapshot,
        /// on its non-drill path, restricts the report to that site and shows it in the title.
        /// </summary>
        public ActionResult OverstockBarDrill(string SiteID)
        {
            if (Session["OverstockReportModel"] == null)
            {
                return RedirectToAction("Properties");
            }
            // GetReportSnapshot removes this key after rendering, so a site choice only lasts for
            // one report.
            Session["SelectedSiteId_Overstock"]= SiteID;
            return View("Drilldown");
        }

        /// <summary>
        /// Same as OverstockBarDrill but reached from the pivot. Both write the same session key,
        /// so whichever ran last decides the site used by the next report.
        /// </summary>
        public ActionResult OverstockPivotDrill(string SiteID)
        {

            if (Session["OverstockReportModel"] == null)
            {
                return RedirectToAction("Properties");
            }
            Session["SelectedSiteId_Overstock"] = SiteID;
            return View("Drilldown");
        }

        /// <summary>
        /// Builds the site-level bar chart. The bound parameter is replaced by the session model,
        /// so the chart always reflects the filters saved by Save or OverStockFromDrill.
        /// </summary>
        public ActionResult _OverstockBar(OverstockReportModel r) {
            IList<DataRow> data_results = null;
            r = Session["OverstockReportModel"] as OverstockReportModel;
            data_results = GetOverstockSummaryData(r);

            List<OverstockSummaryModel> data = new List<OverstockSummaryModel>();
            foreach (var dr in data_results) {
                // Each row is expected to carry SiteID and Value columns, matching the SiteID and
                // summed-value alias selected by GetOverstockSummaryData.
                data.Add(new OverstockSummaryModel(dr["SiteID"].ToString(), Convert.ToDecimal(dr["Value"])));
            }
            // Gives the view a readable description of the basis, built from the basis code and
            // the replenishment cycle, to label the chart.
            ViewData["OverstockBasis"] = Utils.GetOverstockBasisCriteriaString(r.OverstockBasis, r.ReplenishmentCycle);
            // Caches the chart rows so PrintingAndExportingPartial can redraw the same chart
            // without querying again.
            Session["Overstock_data"] = data;
            return PartialView("_OverstockBar", data);
        }

        /// <summary>
        /// Renders the detail pivot and, when a cell is clicked, records what was drilled.
        /// rowIndex, columnIndex and FieldName all come from the pivot callback; a plain refresh
        /// sends none of them and only rebuilds the grid.
        /// </summary>
        public ActionResult _OverstockPivot(int? rowIndex, int? columnIndex, string FieldName, bool? isResetGridViewPageIndex, OverstockReportModel r) {
            if (isResetGridViewPageIndex.HasValue)
                ViewBag.IsResetGridViewPageIndex = isResetGridViewPageIndex.Value;

            IList<DataRow> data_results = null;
            // As in _OverstockBar, the session model replaces the bound one, so the pivot and the
            // chart always share one filter set.
            r = Session["OverstockReportModel"] as OverstockReportModel;
            data_results = GetOverstockDetailData(r);

            List<OverstockDetailModel> data = new List<OverstockDetailModel>();
            foreach (var dr in data_results) {
                // The Value and Overstock columns read here are not in the detail query's explicit
                // column list; they come from the value and quantity clauses appended for the
                // chosen basis, so those clauses must keep these aliases. Crib and OnOrder are
                // narrowed to 16-bit integers.
                data.Add(new OverstockDetailModel(dr["SiteID"].ToString(), dr["ItemClass"].ToString(), dr["CribBin"].ToString(), dr["Item"].ToString(),
                    Convert.ToDecimal(dr["Value"]), Convert.ToInt32(dr["Quantity"]), Convert.ToDouble(dr["AvgUsage"]), 
                    Convert.ToInt32(dr["Maximum"]), Convert.ToInt32(dr["Overstock"]), dr["ItemDesc"].ToString(), Convert.ToInt16(dr["Crib"]),
                    Convert.ToInt16(dr["OnOrder"])));
            }

            // A drill requires all three values. Without them, the session keys from the last
            // drill stay as they were.
            if (rowIndex.HasValue && columnIndex.HasValue && FieldName != null) {
                // Asks the DevExpress pivot for the source rows behind the clicked cell, using the
                // same pivot settings the view uses. GetReportSnapshot later reads its first row
                // to get the concrete site, bin, crib, item or item class of the drilled cell.
                PivotDrillDownDataSource ds = PivotGridExtension.CreateDrillDownDataSource(OverstockPivot.DrillDownPivotGridSettings, data, columnIndex.Value, rowIndex.Value);           
                Session["stimulsoftdata_Overstock"] = ds;

                //For stimulsoft
                FieldName = (FieldName != null && FieldName.Contains("ItemDesc")) ? "fieldItem" : FieldName;
                // Stored after the ItemDesc rewrite. GetReportSnapshot drops the first five
                // characters, so "fieldItem" becomes "Item" there and an item-description click
                // drills by item.
                Session["FieldName_Overstock"] = FieldName;
            }

            return PartialView("_OverstockPivot", data);
        }

        /// <summary>
        /// Opens the drill-down view without changing the selected site or the stored pivot drill.
        /// Like the other pages, it needs a saved model.
        /// </summary>
        public ActionResult DrillDown()
        {
            if (Session["OverstockReportModel"] == null)
            {
                return RedirectToAction("Properties");
            }
            return View("Drilldown");

        }

        /// <summary>
        /// Redraws the bar chart from the rows cached by _OverstockBar, so it shows whatever the
        /// chart last loaded, with the bar chart options object the view expects for printing and
        /// export.
        /// </summary>
        public ActionResult PrintingAndExportingPartial() {

            // The list is null if _OverstockBar has not run in this session; no query is made
            // here.
            List<OverstockSummaryModel> data = Session["Overstock_data"] as List<OverstockSummaryModel>;

            ViewData["Options"] = new ChartBarViewsDemoOptions();
            return PartialView("_OverstockBar", data);
        }

        /// <summary>
        /// Opens the overstock page straight from a dashboard drill, building a new model from
        /// query-string values instead of from the properties form. The values are strings, so
        /// empty consignment becomes 0 and the two basis flags are parsed as booleans.
        /// </summary>
        public ActionResult OverStockFromDrill(string siteid, string consignmentOption, string ReplenishmentCycle, string AvgUsage, string HardMax) {
            OverstockReportModel report = new OverstockReportModel();
            // An empty or missing option becomes 0. In GetOverstockSummaryData and
            // GetOverstockDetailData a value of 0 adds no consignment filter, because only values
            // above zero do.
            report.Consignment = new int?(String.IsNullOrEmpty(consignmentOption) ? 0 : Convert.ToInt32(consignmentOption));

            // Expands the clicked site into the list of site profiles the site filter returns for
            // it. The report then covers every site in that list, not just the clicked one.
            var execlists = ValviVik.CribMaster.BOL.Managers.SiteFilterManager.GetList(typeof(ValviVik.CribMaster.Data.SiteProfile), siteid, null);
            if (execlists != null) {
                var newSiteIds = new StringBuilder();
                foreach (ValviVik.CribMaster.Data.SiteProfile siteprofile in execlists)
                    newSiteIds.Append(string.Format("{0},", siteprofile.SiteID));

                // The loop leaves a trailing comma, which this removes. For example, profiles A
                // and B give "A,B," and then "A,B".
                report.SiteID = newSiteIds.ToString().Remove(newSiteIds.Length - 1, 1);
            }

            //Site list is chosen here
            //We are overwriting this so it saves the drilled site to the session.
            report.ParentSiteID = siteid;

            // Builds the basis code as flags. Average usage alone gives 2, hard max alone gives 4,
            // and both give 6, which the report header calls "Hybrid". Neither flag gives 0, which
            // the header code labels as average usage.
            int typeOfQuery = 0;
            if (Convert.ToBoolean(AvgUsage)) typeOfQuery += 2;
            if (Convert.ToBoolean(HardMax)) typeOfQuery += 4;
            // A string that is neither "true" nor "false" makes Convert.ToBoolean throw, so the
            // dashboard must pass those literal values.
            report.OverstockBasis = typeOfQuery;

            //Replenishment cycle chosen
            report.ReplenishmentCycle = Convert.ToInt16(ReplenishmentCycle);
            // Replaces any model saved by Save, so the chart, pivot and report that follow use the
            // drilled settings.
            Session["OverstockReportModel"] = report;
            return View("Overstock", report);
        }   

        #region Stimulsoft Methods

        /// <summary>
        /// Builds the Stimulsoft report. There are two paths: a plain report from the saved model
        /// when no pivot drill is stored, and a drilled report narrowed to the clicked cell. It
        /// passes values into the report only through dictionary variables and sets the title and
        /// header texts by component name.
        /// </summary>
        public ActionResult GetReportSnapshot(OverstockReportModel r) {
            PivotDrillDownDataSource ds = Session["stimulsoftdata_Overstock"] as PivotDrillDownDataSource;
            // The drill rows are used once. Removing them means the next report request falls back
            // to the plain path unless the pivot is clicked again.
            Session.Remove("stimulsoftdata_Overstock");

            OverstockReportModel spr = Session["OverstockReportModel"] as OverstockReportModel;
            // Loads the report template. The consignment setting is passed in, so the helper can
            // choose or adjust the layout from it before any variables are set.
            var report = Utils.LoadReport("~/Content/Reports/Overstock.mrt", spr.Consignment);

            // The plain path. A site chosen from the chart or pivot takes priority over the
            // employee's site restriction. The model's own SiteID list is not used on this path.
            if (ds == null) //main page. not drilldown form dashboard
            {
                if (!string.IsNullOrEmpty(Convert.ToString(Session["SelectedSiteId_Overstock"])))
                    Utils.SetSiteIDsVariable(Session["SelectedSiteId_Overstock"].ToString(), report);
                else if (SiteFilterManager.IsSiteFilteringActive) {
                    // When no site was picked and site filtering is on, the site restriction
                    // depends on crib security. With it on, the filter is built around the
                    // employee Id; with it off, around the employee's site. Each value is quoted
                    // and placed into the filter template's {0}.
                    if (GlobalSettingsCache.CribSecurity)
                        report.Dictionary.Variables.Add("vSiteIDs", string.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                    else
                        report.Dictionary.Variables.Add("vSiteIDs", string.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                }
                // Each helper writes its own report variable from the saved filter, so the
                // report's data query sees the same item class, item type, bin type and
                // consignment limits as the chart and pivot.
                Utils.SetItemClassVariable(spr.ItemClass, report);
                Utils.SetItemTypeVariable(spr.ItemType, report);
                Utils.SetBinTypeVariable(spr.BinType, report);
                Utils.SetConsignmentVariable(spr.Consignment, report);

                // These four variables carry the basis-specific SQL pieces: the replenishment
                // cycle divisor, the overstock quantity and value expressions, and the WHERE
                // condition. They let the report compute overstock the same way the pivot query
                // does.
                report.Dictionary.Variables.Add("vReplCycle", string.Format("{0}", spr.ReplenishmentCycle));
                report.Dictionary.Variables.Add("vOverstockQtyColumn", Utils.GetOverstockQtyClause(spr.OverstockBasis));
                report.Dictionary.Variables.Add("vOverstockValueColumn", Utils.GetOverstockValueClause(spr.OverstockBasis));
                report.Dictionary.Variables.Add("vOverstockBasis", Utils.GetOverstockBasisWhereClause(spr.OverstockBasis).ToString());

                // Title
                var title = MultiLanguageHelper.Localize("OverstockBy");
                // If no site was selected the title ends with an empty value after the colon,
                // because the missing key converts to an empty string.
                title = title + " " + MultiLanguageHelper.Localize("Site") + ": " + Convert.ToString(Session["SelectedSiteId_Overstock"]);
                ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("ReportTitleText")).Text.Value = title;

                // Quick header
                var header = "";
                // Basis code 4 (hard max only) has no usage window. Codes 6 and every other value,
                // including 2 and 0, name the averaging option taken from the replenishment cycle.
                if (spr.OverstockBasis == 4)
                    header = header + "Basis: Hard Max";
                else if (spr.OverstockBasis == 6)
                    header = header + "Basis: Hybrid - " + Utils.GetAverageUsageOptionName(spr.ReplenishmentCycle);
                else
                    header = header + "Basis: Avg Usage - " + Utils.GetAverageUsageOptionName(spr.ReplenishmentCycle);
                // Filter parts are appended only when set, each separated by " | ". For example,
                // item class "A" and item type "T" add " | ItemGroup: A | ItemType: T" after the
                // basis text, with the labels localized.
                if (spr.ItemClass != null && spr.ItemClass != null && spr.ItemClass.Length > 0)
                    header = header + " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + spr.ItemClass;
                if (spr.ItemType != null && spr.ItemType != null && spr.ItemType.Length > 0)
                    header = header + " | " + MultiLanguageHelper.Localize("ItemType") + ": " + spr.ItemType;
                if (spr.BinType != null && spr.BinType != null && spr.BinType.Length > 0)
                    header = header + " | " + MultiLanguageHelper.Localize("BinType") + ": " + spr.BinType;
                // Consignment 1 and 2 add a label; 0 and any other value mean no consignment
                // filter and add nothing.
                switch (spr.Consignment) {
                    case 1:
                        header = header + " | " + MultiLanguageHelper.Localize("ConsignmentOnly");
                        break;
                    case 2:
                        header = header + " | " + MultiLanguageHelper.Localize("NonConsignmentOnly");
                        break;
                }

                ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("HeaderText")).Text.Value = header;

                //hide all group bands
                var group1header = report.GetComponentByName("GroupHeaderBand1") as Stimulsoft.Report.Components.StiGroupHeaderBand;
                var group1footer = report.GetComponentByName("GroupFooterBand1") as Stimulsoft.Report.Components.StiGroupFooterBand;
                // The plain report is not grouped. Both group bands are switched off, so rows are
                // listed without the grouping the drilled report sets up through SetGroupBands.
                group1header.Enabled = false;
                group1footer.Enabled = false;

                LocalizeColumnHeaders(report);

                // Clears the chart or pivot site choice after use, so a later report without a new
                // click is not narrowed to it.
                Session.Remove("SelectedSiteId_Overstock");
                return StiMvcViewer.GetReportSnapshotResult(HttpContext, report);

            }
            else //drilldown from dashboard, drilldown pivot
            {
                // The stored field name marks what was clicked. A trailing marker of three
                // characters ending in "*" flags a total cell; otherwise the name is a field
                // prefixed with five characters, such as "fieldSiteID".
                var epath_str = Session["FieldName_Overstock"].ToString();
                // NT is the default and stays unless a grand-total style marker is found.
                GridTotals gridTotals = GridTotals.NT;
                if (epath_str.Contains("*")) {
                    // "GT*" and "CT*" both map to GT, which makes the report ignore the drilled
                    // row and use the saved filters only. "RT*" only strips the marker, so a row
                    // total drills by its field like a normal cell.
                    switch (epath_str.Substring(epath_str.Length - 3)) {
                        case "GT*":
                        case "CT*":
                            gridTotals = GridTotals.GT;
                            break;
                        case "RT*":
                            // For example, a value ending in "RT*" loses those three characters,
                            // so the later Substring(5) yields the bare field name.
                            epath_str = epath_str.Substring(0, epath_str.Length - 3);
                            break;
                        default:
                            gridTotals = GridTotals.NT;
                            break;
                    }
                }
                // The pipe-separated order of pivot fields used for drilling. It is read from the
                // controller session, not from this controller's session keys.
                var drillPath = (string)CMSession.Controller["OverstockDrillDownPath"];
                // ItemDesc entries are dropped so they take no level in the path. A click on the
                // description was already rewritten to the item field in _OverstockPivot.
                var drillPathArray = drillPath.Split('|').Where(s => !s.Contains("ItemDesc")).ToArray();
                var drillLevel = 0; // records where in the drilldown process we currently are
                                
                // Total cells describe the whole filtered set, so this branch applies only the
                // saved filters and never reads the drilled row.
                if (gridTotals == GridTotals.GT || ds == null) {
                    if (!string.IsNullOrEmpty(spr.SiteID))
                        Utils.SetSiteIDsVariable(spr.SiteID, report);
                    else if (SiteFilterManager.IsSiteFilteringActive) {
                        if (GlobalSettingsCache.CribSecurity)
                            report.Dictionary.Variables.Add("vSiteIDs", string.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                        else
                            report.Dictionary.Variables.Add("vSiteIDs", string.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                    }
                    Utils.SetItemClassVariable(spr.ItemClass, report);
                    Utils.SetItemTypeVariable(spr.ItemType, report);
                    Utils.SetBinTypeVariable(spr.BinType, report);
                    Utils.SetConsignmentVariable(spr.Consignment, report);
                    report.Dictionary.Variables.Add("vOverstockBasis", Utils.GetOverstockBasisWhereClause(spr.OverstockBasis).ToString());
                    report.Dictionary.Variables.Add("vReplCycle", string.Format("{0}", spr.ReplenishmentCycle));
                    report.Dictionary.Variables.Add("vOverstockQtyColumn", Utils.GetOverstockQtyClause(spr.OverstockBasis));
                    report.Dictionary.Variables.Add("vOverstockValueColumn", Utils.GetOverstockValueClause(spr.OverstockBasis));

                }
                else {
                    // Finds how deep the clicked field sits in the drill path; for example,
                    // "fieldCribBin" is looked up as "CribBin". Each check below gives a field at
                    // the same or a shallower level than the click its value from the first
                    // drilled row, ds[0].
                    drillLevel = Utils.GetDrillDownlevel(epath_str.Substring(5), drillPathArray);
                    // A drilled site narrows the report to that row's site. Otherwise the saved
                    // site list or the employee's site restriction applies, as on the other paths.
                    if (drillPath.Contains("SiteID") && !(drillLevel < Utils.GetDrillDownlevel("SiteID", drillPathArray))) {
                        Utils.SetSiteIDsVariable(ds[0]["SiteID"].ToString(), report);
                    }
                    else if (!string.IsNullOrEmpty(spr.SiteID))
                        Utils.SetSiteIDsVariable(spr.SiteID, report);
                    else if (SiteFilterManager.IsSiteFilteringActive) {
                        if (GlobalSettingsCache.CribSecurity)
                            report.Dictionary.Variables.Add("vSiteIDs", string.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                        else
                            report.Dictionary.Variables.Add("vSiteIDs", string.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                    }
                    // Single quotes in the bin and item values are doubled before they are
                    // embedded in the quoted SQL text, so a value such as O'Neil stays one
                    // literal.
                    if (drillPath.Contains("CribBin") && !(drillLevel < Utils.GetDrillDownlevel("CribBin", drillPathArray)))
                        report.Dictionary.Variables.Add("vCribBins", string.Format("STATION.CribBin = '{0}'", Convert.ToString(ds[0]["CribBin"]).Replace("'", "''")));
                    // Crib is checked by level (-1 when absent) rather than by Contains, because
                    // "Crib" is also part of "CribBin" and a text match would find it in any path
                    // that holds CribBin.
                    if (Utils.GetDrillDownlevel("Crib", drillPathArray) != -1 && !(drillLevel < Utils.GetDrillDownlevel("Crib", drillPathArray)))
                        report.Dictionary.Variables.Add("vCrib", string.Format("STATION.Crib = {0}", ds[0]["Crib"]));
                    if (drillPath.Contains("Item") && !(drillLevel < Utils.GetDrillDownlevel("Item", drillPathArray)))
                        report.Dictionary.Variables.Add("vItem", string.Format("Item = '{0}'", Convert.ToString(ds[0]["Item"]).Replace("'", "''")));
                    // A drilled item class replaces the saved item class filter. Item type, bin
                    // type and consignment always come from the saved model, since the pivot does
                    // not drill on them.
                    if (drillPath.Contains("ItemClass") && !(drillLevel < Utils.GetDrillDownlevel("ItemClass", drillPathArray))) {
                        Utils.SetItemClassVariable(ds[0]["ItemClass"].ToString(), report);
                    }
                    else
                        Utils.SetItemClassVariable(spr.ItemClass, report);
                    // The basis and cycle variables are added after the drill filters. The report
                    // gets the same overstock expressions here as on the other two paths.
                    Utils.SetItemTypeVariable(spr.ItemType, report);
                    Utils.SetBinTypeVariable(spr.BinType, report);
                    Utils.SetConsignmentVariable(spr.Consignment, report);
                    report.Dictionary.Variables.Add("vReplCycle", string.Format("{0}", spr.ReplenishmentCycle));
                    report.Dictionary.Variables.Add("vOverstockBasis", Utils.GetOverstockBasisWhereClause(spr.OverstockBasis).ToString());
                    report.Dictionary.Variables.Add("vReplCycle", string.Format("{0}", spr.ReplenishmentCycle));
                    report.Dictionary.Variables.Add("vOverstockQtyColumn", Utils.GetOverstockQtyClause(spr.OverstockBasis));
                    report.Dictionary.Variables.Add("vOverstockValueColumn", Utils.GetOverstockValueClause(spr.OverstockBasis));

                }

                // Title
                var title = string.Empty;
                // Total cells get the plain report title. Otherwise the title names the clicked
                // field and its value from the drilled row.
                if (gridTotals == GridTotals.GT || gridTotals == GridTotals.CT)
                    title = MultiLanguageHelper.Localize("Overstock");
                else {
                    title = MultiLanguageHelper.Localize("OverstockBy");
                    // The order matters because the checks use substring matching. CribBin is
                    // tested before Crib, and Class before Item, since "CribBin" contains "Crib"
                    // and "ItemClass" contains "Item". Site and Class take their value through the
                    // stripped field name.
                    if (epath_str.Contains("Site"))
                        title = title + " " + MultiLanguageHelper.Localize("Site") + ": " + ds[0][epath_str.Substring(5)];
                    else if (epath_str.Contains("CribBin"))
                        title = title + " " + MultiLanguageHelper.Localize("CribBin") + ": " + ds[0]["CribBin"];
                    else if (epath_str.Contains("Crib"))
                        title = title + " " + MultiLanguageHelper.Localize("Crib") + ": " + ds[0]["Crib"];
                    else if (epath_str.Contains("Class"))
                        title = title + " " + MultiLanguageHelper.Localize("ItemGroup") + ": " + ds[0][epath_str.Substring(5)];
                    else if (epath_str.Contains("Item"))
                        title = title + " " + MultiLanguageHelper.Localize("Item") + ": " + ds[0]["Item"];
                }
                ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("ReportTitleText")).Text.Value = title;

                // Quick header
                var header = "";
                // Same basis labels as the plain path: 4 is hard max, 6 is hybrid, and anything
                // else is average usage with the averaging option.
                if (spr.OverstockBasis == 4)
                    header = header + "Basis: Hard Max";
                else if (spr.OverstockBasis == 6)
                    header = header + "Basis: Hybrid - " + Utils.GetAverageUsageOptionName(spr.ReplenishmentCycle);
                else
                    header = header + "Basis: Avg Usage - " + Utils.GetAverageUsageOptionName(spr.ReplenishmentCycle);
                // A drilled site shallower than the click is shown in the header. If none was
                // drilled and the clicked field is not the site, the header shows the saved site
                // filter instead. The site in the title is not repeated here.
                if (drillPath.Contains("SiteID") && Utils.GetDrillDownlevel("SiteID", drillPathArray) < drillLevel && !epath_str.Contains("SiteID"))
                    header = header + " | " + MultiLanguageHelper.Localize("Site") + ": " + ds[0]["SiteID"];
                else if (!string.IsNullOrEmpty(spr.SiteID) && !epath_str.Contains("Site")) {
                    // A model built by OverStockFromDrill carries the clicked parent site. The
                    // header shows that single site instead of the expanded list of site IDs.
                    if (!string.IsNullOrEmpty(spr.ParentSiteID))
                        header = header + " | " + MultiLanguageHelper.Localize("ParentSite") + ": " + spr.ParentSiteID;
                    else
                        header = header + " | " + MultiLanguageHelper.Localize("Site") + ": " + spr.SiteID;
                }
                // Each drilled field shallower than the clicked one is listed with its value from
                // ds[0], so the header shows the path that led to the clicked cell. The clicked
                // field itself appears only in the title.
                if (drillPath.Contains("CribBin") && Utils.GetDrillDownlevel("CribBin", drillPathArray) < drillLevel && !epath_str.Contains("CribBin"))
                    header = header + " | " + MultiLanguageHelper.Localize("CribBin") + ": " + ds[0]["CribBin"];
                // Crib again uses the level test rather than Contains, to avoid matching CribBin.
                if (Utils.GetDrillDownlevel("Crib", drillPathArray) != -1 && Utils.GetDrillDownlevel("Crib", drillPathArray) < drillLevel && !epath_str.Contains("Crib"))
                    header = header + " | " + MultiLanguageHelper.Localize("Crib") + ": " + ds[0]["Crib"];
                if (drillPath.Contains("Item") && Utils.GetDrillDownlevel("Item", drillPathArray) < drillLevel && !epath_str.Contains("Item"))
                    header = header + " | " + MultiLanguageHelper.Localize("Item") + ": " + ds[0]["Item"];
                // A drilled item class wins; otherwise a saved item class filter is shown, unless
                // the click was on item class and the title already names it.
                if (drillPath.Contains("ItemClass") && Utils.GetDrillDownlevel("ItemClass", drillPathArray) < drillLevel && !epath_str.Contains("ItemClass"))
                    header = header + " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + ds[0]["ItemClass"];
                else if (spr.ItemClass != null && spr.ItemClass.Length > 0 && !epath_str.Contains("ItemClass"))
                    header = header + " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + spr.ItemClass;
                // Item type and bin type are shown through their lists, so the header can show
                // list text for the stored codes rather than the raw comma-separated values.
                if (spr.ItemType != null && spr.ItemType.Length > 0)
                    header = header + " | " + MultiLanguageHelper.Localize("ItemType") + ": " + Utils.GetReportHeaderClause(ItemTypeList.GetList(), spr.ItemType);
                if (spr.BinType != null && spr.BinType.Length > 0)
                    header = header + " | " + MultiLanguageHelper.Localize("BinType") + ": " + Utils.GetReportHeaderClause(BinTypeList.GetList(), spr.BinType);
                switch (spr.Consignment) {
                    case 1:
                        header = header + " | " + MultiLanguageHelper.Localize("ConsignmentOnly");
                        break;
                    case 2:
                        header = header + " | " + MultiLanguageHelper.Localize("NonConsignmentOnly");
                        break;
                }
                ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("HeaderText")).Text.Value = header;

                // Turns group bands on or off from the drill path, the current level, the clicked
                // field and the total kind, for the band set named "OverstockDetail".
                Utils.SetGroupBands(drillPathArray, drillLevel, epath_str, gridTotals, report, "OverstockDetail");
                LocalizeColumnHeaders(report);
                // Both paths end by localizing the column captions and returning a snapshot for
                // the Stimulsoft MVC viewer.
                return StiMvcViewer.GetReportSnapshotResult(HttpContext, report);
            }
        }

        /// <summary>
        /// Sets the ten detail column captions by component name, so the template must keep
        /// components ColumnText1 to ColumnText10 in this order: bin, item, description, quantity,
        /// on order, average usage, maximum, overstock, unit price and overstock value.
        /// </summary>
        private void LocalizeColumnHeaders(StiReport report) {
            // localize column headers for report
            ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("ColumnText1")).Text.Value = MultiLanguageHelper.Localize("CribBin");
            ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("ColumnText2")).Text.Value = MultiLanguageHelper.Localize("Item");
            ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("ColumnText3")).Text.Value = MultiLanguageHelper.Localize("Description");
            ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("ColumnText4")).Text.Value = MultiLanguageHelper.Localize("Quantity");
            ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("ColumnText5")).Text.Value = MultiLanguageHelper.Localize("OnOrder");
            ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("ColumnText6")).Text.Value = MultiLanguageHelper.Localize("AvgUsage");
            ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("ColumnText7")).Text.Value = MultiLanguageHelper.Localize("Maximum");
            ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("ColumnText8")).Text.Value = MultiLanguageHelper.Localize("Overstock");
            ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("ColumnText9")).Text.Value = MultiLanguageHelper.Localize("UnitPrice");
            ((Stimulsoft.Report.Components.StiSimpleText)report.GetComponentByName("ColumnText10")).Text.Value = MultiLanguageHelper.Localize("Overstock Value");
        }

        /// <summary>
        /// The four viewer endpoints hand the current request to the Stimulsoft MVC viewer for
        /// paging, printing, interactive actions and export of the report it is already showing.
        /// </summary>
        public ActionResult ViewerEvent() {
            return StiMvcViewer.ViewerEventResult(HttpContext);
        }

        public ActionResult PrintReport() {
            return StiMvcViewer.PrintReportResult(HttpContext);
        }

        public ActionResult Interaction() {
            return StiMvcViewer.InteractionResult(HttpContext);
        }

        public ActionResult Export() {
            return StiMvcViewer.ExportReportResult(HttpContext);
        }
        #endregion

        #region queries
        /// <summary>
        /// Returns one row per site with the total overstock value, for the bar chart. It computes
        /// each station's average usage in a common table expression, filters the stations there,
        /// and then sums the value of those that meet the chosen basis.
        /// </summary>
        private static IList<DataRow> GetOverstockSummaryData(OverstockReportModel r) {
            // The builder collects both the SQL text and any parameters the clause helpers add;
            // the final call passes both on.
            var query = new SQLFilterBuilder();

            //query for above max
            if (DatabaseHelper.GetProvider().IsOracleProvider) {
                // The Oracle text uses NVL and bare aliases, while the other provider uses ISNULL
                // with quoted aliases; otherwise the two texts match. Average usage adds twelve
                // history periods, each counted as zero when negative or null.
                query.Append(@"
                With AverageUsage as (
                    SELECT 
                        Crib.SiteID,
	                    STATION.Item,
	                    STATION.CribBin,
	                    NVL(STATION.OnOrder, 0) AS OnOrder,
	                    NVL(STATION.Quantity, 0) AS Quantity,
                        NVL(STATION.TotalPrice, 0) AS TotalPrice,
                        NVL(STATION.Maximum, 0) AS Maximum,
	                    ((CASE WHEN sh.prev1 < 0 THEN 0 ELSE NVL(sh.prev1,0) END +
	                    CASE WHEN sh.Prev2 < 0 THEN 0 ELSE NVL(sh.Prev2,0) END +
	                    CASE WHEN sh.Prev3 < 0 THEN 0 ELSE NVL(sh.Prev3,0) END +
	                    CASE WHEN sh.Prev4 < 0 THEN 0 ELSE NVL(sh.Prev4,0) END +
	                    CASE WHEN sh.Prev5 < 0 THEN 0 ELSE NVL(sh.Prev5,0) END +
	                    CASE WHEN sh.Prev6 < 0 THEN 0 ELSE NVL(sh.Prev6,0) END +
	                    CASE WHEN sh.Prev7 < 0 THEN 0 ELSE NVL(sh.Prev7,0) END +
	                    CASE WHEN sh.Prev8 < 0 THEN 0 ELSE NVL(sh.Prev8,0) END +
	                    CASE WHEN sh.Prev9 < 0 THEN 0 ELSE NVL(sh.Prev9,0) END +
	                    CASE WHEN sh.Prev10 < 0 THEN 0 ELSE NVL(sh.Prev10,0) END +
	                    CASE WHEN sh.Prev11 < 0 THEN 0 ELSE NVL(sh.Prev11,0) END +
	                    CASE WHEN sh.Prev12 < 0 THEN 0 ELSE NVL(sh.Prev12,0) END) / ");
            } else {
                query.Append(@"
                With AverageUsage as (
                    SELECT 
                        Crib.SiteID,
	                    STATION.Item,
	                    STATION.CribBin,
	                    ISNULL(STATION.OnOrder, 0) AS 'OnOrder',
	                    ISNULL(STATION.Quantity, 0) AS 'Quantity',
                        ISNULL(STATION.TotalPrice, 0) AS 'TotalPrice',
                        ISNULL(STATION.Maximum, 0) AS 'Maximum',
	                    ((CASE WHEN sh.prev1 < 0 THEN 0 ELSE ISNULL(sh.prev1,0) END +
	                    CASE WHEN sh.Prev2 < 0 THEN 0 ELSE ISNULL(sh.Prev2,0) END +
	                    CASE WHEN sh.Prev3 < 0 THEN 0 ELSE ISNULL(sh.Prev3,0) END +
	                    CASE WHEN sh.Prev4 < 0 THEN 0 ELSE ISNULL(sh.Prev4,0) END +
	                    CASE WHEN sh.Prev5 < 0 THEN 0 ELSE ISNULL(sh.Prev5,0) END +
	                    CASE WHEN sh.Prev6 < 0 THEN 0 ELSE ISNULL(sh.Prev6,0) END +
	                    CASE WHEN sh.Prev7 < 0 THEN 0 ELSE ISNULL(sh.Prev7,0) END +
	                    CASE WHEN sh.Prev8 < 0 THEN 0 ELSE ISNULL(sh.Prev8,0) END +
	                    CASE WHEN sh.Prev9 < 0 THEN 0 ELSE ISNULL(sh.Prev9,0) END +
	                    CASE WHEN sh.Prev10 < 0 THEN 0 ELSE ISNULL(sh.Prev10,0) END +
	                    CASE WHEN sh.Prev11 < 0 THEN 0 ELSE ISNULL(sh.Prev11,0) END +
	                    CASE WHEN sh.Prev12 < 0 THEN 0 ELSE ISNULL(sh.Prev12,0) END) / ");
            }
            // The replenishment cycle is the divisor of the twelve-period sum. For example, a sum
            // of 120 with a cycle of 12 gives an average usage of 10, and with a cycle of 6 gives
            // 20.
            query.Append(string.Format("{0}", r.ReplenishmentCycle));
            // Stations always need an item and a positive quantity. The history and inventory
            // joins are outer joins, so a station with no history row still appears, with zero
            // usage.
            query.Append(@" ) as AvgUsage
                FROM STATION
	                inner join crib
		                on STATION.Crib = Crib.Crib
                    LEFT outer JOIN StationHistory sh
		                ON STATION.CribBin = sh.CribBin
                    LEFT outer JOIN INVENTRY
		                ON STATION.Item = INVENTRY.ItemNumber
                WHERE
	                item is not null and  quantity > 0");

            // An explicit site list wins. Only when none was chosen does the site restriction
            // apply, chosen by crib security, as in the report.
            if (!string.IsNullOrEmpty(r.SiteID))
                query.AppendWhereSQL("and", Utils.GetSiteInClause(r.SiteID));
            else if (SiteFilterManager.IsSiteFilteringActive) {
                if (GlobalSettingsCache.CribSecurity)
                    query.AppendWhereSQL(" and", string.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                else
                    query.AppendWhereSQL(" and", string.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
            }
            // Each optional filter is added only when set, so an empty string, or a consignment of
            // 0, leaves that dimension open.
            if (!string.IsNullOrEmpty(r.ItemClass))
                query.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));
            if (!string.IsNullOrEmpty(r.ItemType))
                query.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType));
            if (!string.IsNullOrEmpty(r.BinType))
                query.AppendWhereSQL("and", Utils.GetBinTypeInClause(r.BinType));
            if (r.Consignment > 0)
                query.AppendWhereSQL("and", Utils.GetConsignmentWhereClause(r.Consignment));
            // Closes the common table expression. The outer select adds the basis-specific summed
            // value next to SiteID.
            query.Append(@") 
                SELECT 
                    SiteID, ");
            // Must yield a column named Value, because _OverstockBar reads it and this query
            // orders by it.
            query.Append(Utils.GetOverstockSumValueClause(r.OverstockBasis));
            query.Append(@" FROM AverageUsage
                WHERE ");
            // The basis condition is applied to the averaged rows outside the expression, since it
            // needs the computed AvgUsage column.
            query.Append(Utils.GetOverstockBasisWhereClause(r.OverstockBasis));
            // Sorted from highest to lowest total value, so the chart lists the sites with the
            // most overstock first.
            query.Append(@"
                group by SiteID order by Value desc ");


            // Runs against the "Base" connection and returns the rows as a list of DataRow.
            return SQLCommandDataTableParams.Execute(query.GetFilterString(), "Base", query.Parameters).AsEnumerable().ToList();
        }

        /// <summary>
        /// Returns one row per qualifying station, for the pivot. It uses the same expression and
        /// filters as the summary query but adds the item description, item class (shown as
        /// "(None)" when missing), crib and the per-row overstock quantity and value.
        /// </summary>
        private static IList<DataRow> GetOverstockDetailData(OverstockReportModel r) {
            var query = new SQLFilterBuilder();
            //query for above max
            if (DatabaseHelper.GetProvider().IsOracleProvider) {
                // Apart from the extra columns, this text must stay in step with the summary
                // query, so that the chart totals and the pivot rows count the same stations.
                query.Append(@" 
                With AverageUsage as (
                    SELECT 
                        Crib.SiteID,
	                    STATION.Item,
                        INVENTRY.Description1 AS ITEMDESC,
                        NVL(INVENTRY.ItemClass,'(None)') AS ITEMCLASS,
                        STATION.Crib,
	                    STATION.CribBin,
	                    NVL(STATION.OnOrder, 0) AS OnOrder,
	                    NVL(STATION.Quantity, 0) AS Quantity,
                        NVL(STATION.TotalPrice, 0) AS TotalPrice,
                        NVL(STATION.Maximum, 0) AS Maximum,
	                    ((CASE WHEN sh.prev1 < 0 THEN 0 ELSE NVL(sh.prev1,0) END +
	                    CASE WHEN sh.Prev2 < 0 THEN 0 ELSE NVL(sh.Prev2,0) END +
	                    CASE WHEN sh.Prev3 < 0 THEN 0 ELSE NVL(sh.Prev3,0) END +
	                    CASE WHEN sh.Prev4 < 0 THEN 0 ELSE NVL(sh.Prev4,0) END +
	                    CASE WHEN sh.Prev5 < 0 THEN 0 ELSE NVL(sh.Prev5,0) END +
	                    CASE WHEN sh.Prev6 < 0 THEN 0 ELSE NVL(sh.Prev6,0) END +
	                    CASE WHEN sh.Prev7 < 0 THEN 0 ELSE NVL(sh.Prev7,0) END +
	                    CASE WHEN sh.Prev8 < 0 THEN 0 ELSE NVL(sh.Prev8,0) END +
	                    CASE WHEN sh.Prev9 < 0 THEN 0 ELSE NVL(sh.Prev9,0) END +
	                    CASE WHEN sh.Prev10 < 0 THEN 0 ELSE NVL(sh.Prev10,0) END +
	                    CASE WHEN sh.Prev11 < 0 THEN 0 ELSE NVL(sh.Prev11,0) END +
	                    CASE WHEN sh.Prev12 < 0 THEN 0 ELSE NVL(sh.Prev12,0) END) / ");
            } else {
                query.Append(@" 
                With AverageUsage as (
                    SELECT 
                        Crib.SiteID,
	                    STATION.Item,
                        INVENTRY.Description1 AS ITEMDESC,
                        ISNULL(INVENTRY.ItemClass,'(None)') AS ITEMCLASS,
                        STATION.Crib,
	                    STATION.CribBin,
	                    ISNULL(STATION.OnOrder, 0) AS 'OnOrder',
	                    ISNULL(STATION.Quantity, 0) AS 'Quantity',
                        ISNULL(STATION.TotalPrice, 0) AS 'TotalPrice',
                        ISNULL(STATION.Maximum, 0) AS 'Maximum',
	                    ((CASE WHEN sh.prev1 < 0 THEN 0 ELSE ISNULL(sh.prev1,0) END +
	                    CASE WHEN sh.Prev2 < 0 THEN 0 ELSE ISNULL(sh.Prev2,0) END +
	                    CASE WHEN sh.Prev3 < 0 THEN 0 ELSE ISNULL(sh.Prev3,0) END +
	                    CASE WHEN sh.Prev4 < 0 THEN 0 ELSE ISNULL(sh.Prev4,0) END +
	                    CASE WHEN sh.Prev5 < 0 THEN 0 ELSE ISNULL(sh.Prev5,0) END +
	                    CASE WHEN sh.Prev6 < 0 THEN 0 ELSE ISNULL(sh.Prev6,0) END +
	                    CASE WHEN sh.Prev7 < 0 THEN 0 ELSE ISNULL(sh.Prev7,0) END +
	                    CASE WHEN sh.Prev8 < 0 THEN 0 ELSE ISNULL(sh.Prev8,0) END +
	                    CASE WHEN sh.Prev9 < 0 THEN 0 ELSE ISNULL(sh.Prev9,0) END +
	                    CASE WHEN sh.Prev10 < 0 THEN 0 ELSE ISNULL(sh.Prev10,0) END +
	                    CASE WHEN sh.Prev11 < 0 THEN 0 ELSE ISNULL(sh.Prev11,0) END +
	                    CASE WHEN sh.Prev12 < 0 THEN 0 ELSE ISNULL(sh.Prev12,0) END) / ");
            }
            // The same replenishment-cycle divisor as in the summary, so AvgUsage means the same
            // thing in both queries.
            query.Append(string.Format("{0}", r.ReplenishmentCycle));
            query.Append(@" ) as AvgUsage
                FROM STATION
	                inner join crib
		                on STATION.Crib = Crib.Crib
                    LEFT outer JOIN StationHistory sh
		                ON STATION.CribBin = sh.CribBin
                    LEFT outer JOIN INVENTRY
		                ON STATION.Item = INVENTRY.ItemNumber
                WHERE
	                item is not null and  quantity > 0");


            // The filter order and the site-restriction rule repeat those of
            // GetOverstockSummaryData.
            if (!string.IsNullOrEmpty(r.SiteID))
                query.AppendWhereSQL("and", Utils.GetSiteInClause(r.SiteID));
            else if (SiteFilterManager.IsSiteFilteringActive) {
                if (GlobalSettingsCache.CribSecurity)
                    query.AppendWhereSQL(" and", string.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                else
                    query.AppendWhereSQL(" and", string.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
            }
            if (!string.IsNullOrEmpty(r.ItemClass))
                query.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));
            if (!string.IsNullOrEmpty(r.ItemType))
                query.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType));
            if (!string.IsNullOrEmpty(r.BinType))
                query.AppendWhereSQL("and", Utils.GetBinTypeInClause(r.BinType));
            if (r.Consignment > 0)
                query.AppendWhereSQL("and", Utils.GetConsignmentWhereClause(r.Consignment));
            // The explicit column names here are the keys that _OverstockPivot reads; renaming one
            // breaks the row mapping there.
            query.Append(@") 
                SELECT 
	                SiteID, 
                    Crib, 
                    CribBin,
	                Item, 
                    ITEMDESC,
	                ITEMCLASS, 
                    Maximum,
	                Quantity,
                    AvgUsage,
                    OnOrder, ");
            // These two appended clauses supply the Overstock and Value columns, which depend on
            // the basis code.
            query.Append(Utils.GetOverstockQtyClause(r.OverstockBasis));
            query.Append(", ");
            query.Append(Utils.GetOverstockValueClause(r.OverstockBasis));
            query.Append(@" FROM AverageUsage 
                WHERE ");
            // Unlike the summary query, this one has no grouping or ordering, so the pivot control
            // does its own grouping and sorting.
            query.Append(Utils.GetOverstockBasisWhereClause(r.OverstockBasis));

            // Executed like the summary query, with the builder's text and parameters on the
            // "Base" connection.
            return SQLCommandDataTableParams.Execute(query.GetFilterString(), "Base", query.Parameters).AsEnumerable().ToList();
        }
        #endregion
    }
}
