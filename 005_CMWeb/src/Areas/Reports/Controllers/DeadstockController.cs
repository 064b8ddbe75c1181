/*
 * Builds the dead-stock report: stock bins that still hold quantity and whose last issue and last
 * receipt are both empty or no later than a cutoff date. Properties opens the filter form, Save
 * puts the chosen filters into a session model, and Deadstock shows the page whose bar chart and
 * pivot partials each re-query the database from that model. DeadstockBarDrill records a chosen
 * site in session, and a pivot cell click stores a drill-down row set with its field name.
 * GetReportSnapshot reads those session values to fill and filter a Stimulsoft report, and the
 * remaining viewer actions hand paging, printing and export to the Stimulsoft MVC viewer.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Collections.Generic;
using System.Text;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.UI.Attributes;
using CMWeb.Areas.Reports.Models;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Localization;
using Csla.WORMapper;
using System.Data;
using DevExpress.XtraPivotGrid;
using DevExpress.Web.Mvc;
using System.Drawing.Imaging;
using System.Linq;
using PrireZa.Web.Base.UI;
using DevExpress.XtraCharts;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Mvc;

namespace CMWeb.Areas.Reports.Controllers
{
    /// <summary>
    /// Actions share state only through session keys: DeadstockReportModel holds the filters,
    /// Deadstock_data the last chart rows, and stimulsoftdata_Deadstock with FieldName_Deadstock
    /// the last clicked pivot cell, so every action after Save depends on that model being present.
    /// </summary>
    public class DeadstockController :DrilldownChartsController
    {
        [Authorize]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties()
        {
            // A fresh model, so the form opens without filter values from an earlier run.
            DeadstockReportModel r = new DeadstockReportModel();

            // Clear all Session variables to prevent preselection
            Session.Remove("Dashboard_Parm_SiteID");
            Session.Remove("Dashboard_Parm_ItemType");
            Session.Remove("Dashboard_Parm_ItemClass");
            Session.Remove("Dashboard_Parm_BinType");

            return View(r);
        }

        /// <summary>
        /// Posted by the filter form; the four multi-select choices arrive as separate strings and
        /// are copied onto the model before it is stored.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(DeadstockReportModel viewmodel, string itemtypes, string siteids, string itemclasses, string bintypes)
        {
            // These view entries are set here but no view is rendered; the action answers with
            // JSON only.
            ViewData["OpenPage"] = false;
            ViewData["ChartName"] = "chart";
            ViewData["ToolbarName"] = "toolbar";
            // The session model is replaced only when binding succeeded, so an invalid post leaves
            // the previous report settings in effect.
            if (ModelState.IsValid)
            {
                viewmodel.SiteID = siteids;
                viewmodel.ItemType = itemtypes;
                viewmodel.ItemClass = itemclasses;
                viewmodel.BinType = bintypes;

                Session["DeadstockReportModel"] = viewmodel;
            }
            // The dashboard parameters are written whether or not the model is valid, so they
            // always mirror the user's latest selection.
            Session["Dashboard_Parm_SiteID"] = siteids;
            Session["Dashboard_Parm_ItemType"] = itemtypes;
            Session["Dashboard_Parm_ItemClass"] = itemclasses;
            Session["Dashboard_Parm_BinType"] = bintypes;
            // The client reads isValid to decide whether to move on to the report page.
            return Json(new { isValid = ModelState.IsValid });
        }

        /// <summary>
        /// Without a saved model there is nothing to query, so the user is sent back to the filter
        /// form; the Id argument is not used.
        /// </summary>
        public ActionResult Deadstock(string Id)
        {
            if (Session["DeadstockReportModel"] == null)
                return RedirectToAction("Properties");
            return View(Session["DeadstockReportModel"] as DeadstockReportModel);
        }

        /// <summary>
        /// Returns the per-site summary bar chart.
        /// </summary>
        public ActionResult _DeadstockBar(DeadstockReportModel r)
        {
            IList<DataRow> dataEnumerable = null;
            // The bound argument is replaced by the session model, so the filters always come from
            // the last valid Save or DeadstockFromDrill.
            r = Session["DeadstockReportModel"] as DeadstockReportModel;
            dataEnumerable = GetDeadstockSummaryData(r);
            // Each summary row becomes one bar: its site id and the summed stock value, already
            // sorted by value in descending order by the query.
            List<DeadstockSummaryModel> data = new List<DeadstockSummaryModel>();
            foreach (DataRow dataRow in dataEnumerable)
                data.Add(new DeadstockSummaryModel(dataRow["SiteID"].ToString(), Convert.ToDecimal(dataRow["Value"])));

            ViewData["Options"] = new ChartBarViewsDemoOptions();
            // Kept so PrintingAndExportingPartial can redraw the same chart without another
            // database query.
            Session["Deadstock_data"] = data;
            // The cutoff date is shown in a fixed month/day/year pattern, not the user's culture.
            ViewBag.ChartTitle = string.Format(MultiLanguageHelper.Localize("DeadStock") + " ( " + MultiLanguageHelper.Localize("NotActiveSince") + " - {0} )", r.NotIssuedSince.Value.ToString("MM/dd/yyyy"));
            return PartialView("_DeadstockBar", data);
        }

        /// <summary>
        /// Entry from a chart bar: the site is stored for GetReportSnapshot, which uses it to limit
        /// the snapshot to that site.
        /// </summary>
        public ActionResult DeadstockBarDrill(string SiteID)
        {
            if (Session["DeadstockReportModel"] == null)
                return RedirectToAction("Properties");
            Session["SelectedSiteId_DeadStock"] = SiteID;
            return View("Drilldown");
        }

        /// <summary>
        /// Returns the detail pivot grid; when called with a row index, column index and field name
        /// it also captures the rows behind that cell for the printable report.
        /// </summary>
        public ActionResult _DeadstockPivot(int? rowIndex, int? columnIndex, string FieldName, bool? isResetGridViewPageIndex, DeadstockReportModel r)
        {
            // Passed to the view only when the client supplied it.
            if (isResetGridViewPageIndex.HasValue)
                ViewBag.IsResetGridViewPageIndex = isResetGridViewPageIndex.Value;
            IList<DataRow> dataEnumerable = null;
            // As in the bar chart, filters come from the session model rather than the bound
            // argument.
            r = Session["DeadstockReportModel"] as DeadstockReportModel;
            dataEnumerable = GetDeadstockDetailData(r);
            List<DeadstockDetailModel> data = new List<DeadstockDetailModel>();
            foreach (DataRow dataRow in dataEnumerable)
            {
                // The query aliases ITEMCLASS and ITEMDESC in upper case; DataRow lookups by
                // column name fall back to a case-insensitive match, so these names still resolve.
                // Crib is converted to a 16-bit integer and Quantity to a 32-bit integer, so
                // values outside those ranges throw.
                data.Add(new DeadstockDetailModel(dataRow["SiteID"].ToString(),
                dataRow["ItemClass"].ToString(),
                dataRow["CribBin"].ToString(),
                dataRow["ItemNumber"].ToString(),
                Convert.ToDecimal(dataRow["Value"]),
                Convert.ToInt32(dataRow["Quantity"]),
                dataRow["ItemDesc"].ToString(),
                Convert.ToInt16(dataRow["Crib"]))
                );
            }
            // A drill-down is captured only when all three cell arguments are present; an ordinary
            // refresh leaves the previous session values untouched.
            if (rowIndex.HasValue && columnIndex.HasValue && FieldName != null)
            {
                // Uses the same pivot settings as the view, so the column and row indexes refer to
                // the grid the user clicked.
                PivotDrillDownDataSource drillDownDataSource = PivotGridExtension.CreateDrillDownDataSource(DeadstockPivot.DrillDownPivotGridSettings, data, columnIndex.Value, rowIndex.Value);
                Session["stimulsoftdata_Deadstock"] = drillDownDataSource;
                // Any field containing ItemDesc is mapped to fieldItem, so a description cell
                // drills like an item cell; GetReportSnapshot later strips the first five
                // characters, giving Item.
                FieldName = FieldName != null && FieldName.Contains("ItemDesc") ? "fieldItem" : FieldName;
                Session["FieldName_Deadstock"] = FieldName;
            }
            return PartialView("_DeadstockPivot", data);
        }

        /// <summary>
        /// Shows the drill-down page, but only while a report model exists in session.
        /// </summary>
        public ActionResult DrillDown()
        {
            if (Session["DeadstockReportModel"] == null)
                return RedirectToAction("Properties");
            return View("Drilldown");
        }

        /// <summary>
        /// Redraws the bar chart from the rows cached by _DeadstockBar for print or export; if no
        /// chart was drawn in this session, the list is null.
        /// </summary>
        public ActionResult PrintingAndExportingPartial()
        {
            List<DeadstockSummaryModel> deadstockdata = Session["Deadstock_data"] as List<DeadstockSummaryModel>;
            ViewData["Options"] = new ChartBarViewsDemoOptions();
            return PartialView("_DeadstockBar", deadstockdata);
        }

        /// <summary>
        /// Builds a report model straight from query-string values, bypassing the filter form, and
        /// makes it the session model.
        /// </summary>
        public ActionResult DeadstockFromDrill(string siteid, string deaddate, string consignmentOption)
        {
            DeadstockReportModel r = new DeadstockReportModel();
            // The date arrives as text and is parsed by the shared helper.
            r.NotIssuedSince = Utils.GetDateFromString(deaddate);

            // Empty or missing means 0, no consignment filter; any other text must be an integer
            // or Convert throws.
            int consignmentValue = string.IsNullOrEmpty(consignmentOption) ? 0 : Convert.ToInt32(consignmentOption);
            r.Consignment = consignmentValue;


            // The site id given is expanded by the site filter manager into a list of site
            // profiles, which then become the report's site filter.
            IList<SiteProfile> siteList = (IList<SiteProfile>)SiteFilterManager.GetList(typeof(SiteProfile), siteid, null);
            if (siteList != null)
            {
                // Joins the ids with a trailing comma that is then removed, e.g. sites A and B
                // give "A,B," and then "A,B".
                StringBuilder sbReportSites = new StringBuilder();
                foreach (SiteProfile profile in siteList)
                    sbReportSites.Append(string.Format("{0},", profile.SiteID));
                r.SiteID = sbReportSites.ToString().Remove(sbReportSites.Length - 1, 1);
            }
            // Keeping the requested id lets the report header show it as the parent site instead
            // of the expanded list.
            r.ParentSiteID = siteid;
            Session["DeadstockReportModel"] = r;
            return View("Deadstock", r);
        }
        /// <summary>
        /// Builds the printable report for the viewer. With no stored pivot cell it reports on the
        /// saved filters plus any site chosen from the bar chart; otherwise it narrows the report
        /// to the clicked pivot cell.
        /// </summary>
        public ActionResult GetReportSnapshot(DeadstockReportModel r)
        {
            // The stored cell data is removed right after it is read, so it drives only one
            // snapshot and later snapshots fall back to the filter-only branch.
            PivotDrillDownDataSource drillDownDataSource = Session["stimulsoftdata_Deadstock"] as PivotDrillDownDataSource;
            Session.Remove("stimulsoftdata_Deadstock");
            DeadstockReportModel deadReport = Session["DeadstockReportModel"] as DeadstockReportModel;
            // The template is loaded with the consignment option passed to the shared loader.
            StiReport report = Utils.LoadReport("~/Content/Reports/Deadstock.mrt", deadReport.Consignment);

            // Filter-only branch: report variables come from the saved model, and the group bands
            // are switched off because the report is not grouped by a drill path.
            if (drillDownDataSource == null)
            {
                // Example: a cutoff at midnight of a chosen day becomes 23:59:59 of that same day,
                // so bins last touched at any time that day still qualify.
                report.Dictionary.DataSources["DeadstockDetail"].Parameters["pNotIssuedSince"].Value = String.Format("\"{0}\"", deadReport.NotIssuedSince.Value.AddDays(1).AddSeconds(-1).ToString());//add 1day and subtract a 1 sec,because report sql use <=
                // A site chosen in the bar chart takes priority; otherwise the user's site
                // restriction applies when site filtering is active.
                if (!string.IsNullOrEmpty(Convert.ToString(Session["SelectedSiteId_Deadstock"])))
                    Utils.SetSiteIDsVariable(Convert.ToString(Session["SelectedSiteId_Deadstock"]), report);
                else if (SiteFilterManager.IsSiteFilteringActive)
                {
                    // With crib security the filter is keyed on the employee id, otherwise on the
                    // employee's own site id; the id is quoted and placed into the filter's {0}
                    // slot.
                    if (GlobalSettingsCache.CribSecurity)
                        report.Dictionary.Variables.Add("vSiteIDs", String.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                    else
                        report.Dictionary.Variables.Add("vSiteIDs", String.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                }

                // Each helper turns the model's value into a report variable, so the report
                // applies the same filters as the chart and pivot queries.
                Utils.SetItemClassVariable(deadReport.ItemClass, report);
                Utils.SetItemTypeVariable(deadReport.ItemType, report, false);
                Utils.SetBinTypeVariable(deadReport.BinType, report);
                Utils.SetConsignmentVariable(deadReport.Consignment, report);

                // The title names the selected site from the session key, which may be empty when
                // no bar was chosen.
                string reportTitle = MultiLanguageHelper.Localize("DeadstockBy");
                reportTitle = reportTitle + " " + MultiLanguageHelper.Localize("Site") + ": " + Convert.ToString(Session["SelectedSiteId_Deadstock"]);
                ((StiText)report.GetComponentByName("ReportTitleText")).Text.Value = reportTitle;

                // The header repeats the adjusted cutoff, which still shows the chosen day,
                // followed by each non-empty filter in its raw stored form.
                string reportHeader = MultiLanguageHelper.Localize("NotIssuedSince") + ": " + deadReport.NotIssuedSince.Value.AddDays(1).AddSeconds(-1).ToShortDateString();
                if (deadReport.ItemClass != null && deadReport.ItemClass.Length > 0)
                    reportHeader += " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + deadReport.ItemClass;
                if (deadReport.ItemType != null && deadReport.ItemType.Length > 0)
                    reportHeader += " | " + MultiLanguageHelper.Localize("ItemType") + ": " + deadReport.ItemType;
                if (deadReport.BinType != null && deadReport.BinType.Length > 0)
                    reportHeader += " | " + MultiLanguageHelper.Localize("BinType") + ": " + deadReport.BinType;
                // Consignment 1 and 2 add a label to the header; 0 and any other value add
                // nothing.
                switch (deadReport.Consignment)
                {
                    case 0:
                        break;
                    case 1:
                        reportHeader += " | " + MultiLanguageHelper.Localize("ConsignmentOnly");
                        break;
                    case 2:
                        reportHeader += " | " + MultiLanguageHelper.Localize("NonConsignmentOnly");
                        break;
                    default:
                        break;
                }
                ((StiSimpleText)(StiText)report.GetComponentByName("HeaderText")).Text.Value = reportHeader;

                // Both bands are disabled in this branch; in the drill branch SetGroupBands sets
                // them instead.
                StiGroupHeaderBand groupHeader = report.GetComponentByName("GroupHeaderBand1") as StiGroupHeaderBand;
                StiGroupFooterBand groupFooter = report.GetComponentByName("GroupFooterBand1") as StiGroupFooterBand;
                groupHeader.Enabled = false;
                groupFooter.Enabled = false;
                LocalizeColumnHeaders(report);
                // The bar-chart site is cleared so the next snapshot does not keep that site
                // restriction.
                Session.Remove("SelectedSiteId_Deadstock");
                return StiMvcViewer.GetReportSnapshotResult(HttpContext, report);

            }
            else
            {
                // Drill branch: the field name saved with the clicked cell decides both the totals
                // mode and the drill level.
                string fieldname = Session["FieldName_Deadstock"].ToString();
                GridTotals totals = GridTotals.NT;
                // A trailing marker of three characters ending in * identifies a totals cell: CT*
                // and GT* both mean grand totals, RT* is removed so the rest names the field, and
                // any other ending means no totals.
                if (fieldname.Contains("*"))
                {
                    switch (fieldname.Substring(fieldname.Length - 3))
                    {
                        case "CT*":
                        case "GT*":
                            totals = GridTotals.GT;
                            break;
                        case "RT*":
                            fieldname = fieldname.Substring(0, fieldname.Length - 3);
                            break;
                        default:
                            totals = GridTotals.NT;
                            break;
                    }
                }

                // The drill path is the pipe-separated list of pivot fields held in the controller
                // session; ItemDesc entries are dropped so positions match the field mapping done
                // in _DeadstockPivot.
                string drillDownPath = (string)CMSession.Controller["DeadstockDrillDownPath"];
                string[] drillDownFields = drillDownPath.Split('|').Where(s => !s.Contains("ItemDesc")).ToArray<string>();
                int drill_down_level = 0;

                // Same adjusted cutoff as in the filter-only branch.
                report.Dictionary.DataSources["DeadstockDetail"].Parameters["pNotIssuedSince"].Value = String.Format("\"{0}\"", deadReport.NotIssuedSince.Value.AddDays(1).AddSeconds(-1).ToString());//add 1day and subtract a 1 sec,because report sql use <=
                // A grand-totals cell covers every row, so only the saved filters are applied and
                // no cell value narrows the report.
                if (totals == GridTotals.GT || drillDownDataSource == null)
                {
                    if (!string.IsNullOrEmpty(deadReport.SiteID))
                        Utils.SetSiteIDsVariable(deadReport.SiteID, report);
                    else if (SiteFilterManager.IsSiteFilteringActive)
                    {
                        if (GlobalSettingsCache.CribSecurity)
                            report.Dictionary.Variables.Add("vSiteIDs", String.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                        else
                            report.Dictionary.Variables.Add("vSiteIDs", String.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                    }

                    Utils.SetItemClassVariable(deadReport.ItemClass, report);
                    Utils.SetItemTypeVariable(deadReport.ItemType, report, false);
                    Utils.SetBinTypeVariable(deadReport.BinType, report);
                    Utils.SetConsignmentVariable(deadReport.Consignment, report);
                }
                else
                {
                    // The level of the clicked field, from its name without the five-character
                    // prefix, e.g. fieldItem gives Item; every dimension at or above this level is
                    // fixed by the clicked cell.
                    drill_down_level = Utils.GetDrillDownlevel(fieldname.Substring(5), drillDownFields);

                    // When the site lies at or above the clicked level, the cell's own site
                    // overrides the saved site filter; the value is read from the first drill-down
                    // row, since every row of the cell shares it.
                    if (drillDownPath.Contains("SiteID") && !(drill_down_level < Utils.GetDrillDownlevel("SiteID", drillDownFields)))
                    {
                        Utils.SetSiteIDsVariable(drillDownDataSource[0]["SiteID"].ToString(), report);
                    }
                    else if (!string.IsNullOrEmpty(deadReport.SiteID))
                        Utils.SetSiteIDsVariable(deadReport.SiteID, report);
                    else if (SiteFilterManager.IsSiteFilteringActive)
                    {
                        if (GlobalSettingsCache.CribSecurity)
                            report.Dictionary.Variables.Add("vSiteIDs", String.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                        else
                            report.Dictionary.Variables.Add("vSiteIDs", String.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                    }

                    // Single quotes in the value are doubled so it stays one SQL string literal,
                    // e.g. AB'C becomes AB''C.
                    if (drillDownPath.Contains("CribBin") && !(drill_down_level < Utils.GetDrillDownlevel("CribBin", drillDownFields)))
                        report.Dictionary.Variables.Add("vCribBins", String.Format("CribBin = '{0}'", Convert.ToString(drillDownDataSource[0]["CribBin"]).Replace("'", "''")));

                    // Crib is tested by level rather than by Contains, since "Crib" is also a
                    // substring of "CribBin"; a level of -1 means it is not in the path.
                    if ((Utils.GetDrillDownlevel("Crib", drillDownFields)) != -1 && !(drill_down_level < Utils.GetDrillDownlevel("Crib", drillDownFields)))
                        report.Dictionary.Variables.Add("vCrib", String.Format("Station.Crib = {0}", drillDownDataSource[0]["Crib"]));

                    // Contains("Item") is also true when the path holds only ItemClass, so this
                    // test depends on GetDrillDownlevel to rule Item in or out.
                    if (drillDownPath.Contains("Item") && !(drill_down_level < Utils.GetDrillDownlevel("Item", drillDownFields)))
                        report.Dictionary.Variables.Add("vItem", String.Format("Item = '{0}'", Convert.ToString(drillDownDataSource[0]["Item"]).Replace("'", "''")));

                    // The cell's item class replaces the saved one only when the class sits at or
                    // above the clicked level.
                    if (drillDownPath.Contains("ItemClass") && !(drill_down_level < Utils.GetDrillDownlevel("ItemClass", drillDownFields)))
                    {
                        Utils.SetItemClassVariable(drillDownDataSource[0]["ItemClass"].ToString(), report);
                    }
                    else
                        Utils.SetItemClassVariable(deadReport.ItemClass, report);

                    // Item type, bin type and consignment are never drill dimensions here, so they
                    // always come from the saved model.
                    Utils.SetItemTypeVariable(deadReport.ItemType, report, false);
                    Utils.SetBinTypeVariable(deadReport.BinType, report);
                    Utils.SetConsignmentVariable(deadReport.Consignment, report);
                }

                // Grand-totals cells get the plain title; other cells name the clicked dimension
                // and its value.
                string reportTitle = string.Empty;
                if (totals == GridTotals.GT || totals == GridTotals.CT)
                    reportTitle = MultiLanguageHelper.Localize("Deadstock");
                else
                {
                    reportTitle = MultiLanguageHelper.Localize("DeadstockBy");
                    // The checks run in this order because names overlap: CribBin must be tested
                    // before Crib, and ItemClass (matched by Class) before Item.
                    if (fieldname.Contains("Site"))
                        reportTitle = reportTitle + " " + MultiLanguageHelper.Localize("Site") + ": " + drillDownDataSource[0][fieldname.Substring(5)];
                    else if (fieldname.Contains("CribBin"))
                        reportTitle = reportTitle + " " + MultiLanguageHelper.Localize("CribBin") + ": " + drillDownDataSource[0]["CribBin"];
                    else if (fieldname.Contains("Crib"))
                        reportTitle = reportTitle + " " + MultiLanguageHelper.Localize("Crib") + ": " + drillDownDataSource[0]["Crib"];
                    else if (fieldname.Contains("Class"))
                        reportTitle = reportTitle + " " + MultiLanguageHelper.Localize("ItemGroup") + ": " + drillDownDataSource[0][fieldname.Substring(5)];
                    else if (fieldname.Contains("Item"))
                        reportTitle = reportTitle + " " + MultiLanguageHelper.Localize("Item") + ": " + drillDownDataSource[0]["Item"];
                }
                ((StiSimpleText)(StiText)report.GetComponentByName("ReportTitleText")).Text.Value = reportTitle;

                // The header lists the context above the clicked field: drill values at strictly
                // lower levels, otherwise the saved filters, skipping the clicked field itself.
                string reportHeader = MultiLanguageHelper.Localize("NotIssuedSince") + ": " + deadReport.NotIssuedSince.Value.AddDays(1).AddSeconds(-1).ToShortDateString();
                if (drillDownPath.Contains("SiteID") && Utils.GetDrillDownlevel("SiteID", drillDownFields) < drill_down_level && !fieldname.Contains("SiteID"))
                    reportHeader += " | " + MultiLanguageHelper.Localize("Site") + ": " + drillDownDataSource[0]["SiteID"];
                else if (!string.IsNullOrEmpty(deadReport.SiteID) && !fieldname.Contains("Site"))
                {
                    // When the model came from DeadstockFromDrill, the parent site is shown
                    // instead of its expanded site list.
                    if (!string.IsNullOrEmpty(deadReport.ParentSiteID))
                        reportHeader += " | " + MultiLanguageHelper.Localize("ParentSite") + ": " + deadReport.ParentSiteID;
                    else
                        reportHeader += " | " + MultiLanguageHelper.Localize("Site") + ": " + deadReport.SiteID;
                }
                if (drillDownPath.Contains("CribBin") && Utils.GetDrillDownlevel("CribBin", drillDownFields) < drill_down_level && !fieldname.Contains("CribBin"))
                    reportHeader += " | " + MultiLanguageHelper.Localize("CribBin") + ": " + drillDownDataSource[0]["CribBin"];
                if (Utils.GetDrillDownlevel("Crib", drillDownFields) != -1 && Utils.GetDrillDownlevel("Crib", drillDownFields) < drill_down_level && !fieldname.Contains("Crib"))
                    reportHeader += " | " + MultiLanguageHelper.Localize("Crib") + ": " + drillDownDataSource[0]["Crib"];
                if (drillDownPath.Contains("Item") && Utils.GetDrillDownlevel("Item", drillDownFields) < drill_down_level && !fieldname.Contains("Item"))
                    reportHeader += " | " + MultiLanguageHelper.Localize("Item") + ": " + drillDownDataSource[0]["Item"];
                // A drill value for item class wins; otherwise the saved class is shown unless the
                // clicked field is the class.
                if (drillDownPath.Contains("ItemClass") && Utils.GetDrillDownlevel("ItemClass", drillDownFields) < drill_down_level && !fieldname.Contains("ItemClass"))
                    reportHeader += " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + drillDownDataSource[0]["ItemClass"].ToString();
                else if (deadReport.ItemClass != null && deadReport.ItemClass.Length > 0 && !fieldname.Contains("ItemClass"))
                    reportHeader += " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + deadReport.ItemClass;
                // Unlike the filter-only branch, item and bin types are written through
                // GetReportHeaderClause using their name-value lists rather than as raw stored
                // values.
                if (deadReport.ItemType != null && deadReport.ItemType.Length > 0)
                    reportHeader += " | " + MultiLanguageHelper.Localize("ItemType") + ": " + Utils.GetReportHeaderClause(ItemTypeList.GetList(), deadReport.ItemType);
                if (deadReport.BinType != null && deadReport.BinType.Length > 0)
                    reportHeader += " | " + MultiLanguageHelper.Localize("BinType") + ": " + Utils.GetReportHeaderClause(BinTypeList.GetList(), deadReport.BinType);
                switch (deadReport.Consignment)
                {
                    case 0:
                        break;
                    case 1:
                        reportHeader += " | " + MultiLanguageHelper.Localize("ConsignmentOnly");
                        break;
                    case 2:
                        reportHeader += " | " + MultiLanguageHelper.Localize("NonConsignmentOnly");
                        break;
                    default:
                        break;
                }
                ((StiSimpleText)(StiText)report.GetComponentByName("HeaderText")).Text.Value = reportHeader;

                // Group bands are enabled or hidden to match the drill path, the clicked level and
                // the totals mode.
                Utils.SetGroupBands(drillDownFields, drill_down_level, fieldname, totals, report, "DeadstockDetail");
                LocalizeColumnHeaders(report);
                return StiMvcViewer.GetReportSnapshotResult(HttpContext, report);
            }
        }

        /// <summary>
        /// Column captions are set by component name, so the template must contain ColumnText1 to
        /// ColumnText9 as text components.
        /// </summary>
        private void LocalizeColumnHeaders(StiReport report)
        {
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText1")).Text.Value = MultiLanguageHelper.Localize("CribBin");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText2")).Text.Value = MultiLanguageHelper.Localize("Item");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText3")).Text.Value = MultiLanguageHelper.Localize("Description");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText4")).Text.Value = MultiLanguageHelper.Localize("LastReceipt");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText5")).Text.Value = MultiLanguageHelper.Localize("LastIssue");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText6")).Text.Value = MultiLanguageHelper.Localize("OnOrder");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText7")).Text.Value = MultiLanguageHelper.Localize("Value");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText8")).Text.Value = MultiLanguageHelper.Localize("BinQty");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText9")).Text.Value = MultiLanguageHelper.Localize("AvgItemPrice");
        }

        /// <summary>
        /// This action and the three after it pass viewer requests (events, printing, interaction
        /// and export) to the Stimulsoft MVC viewer helpers.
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
        /// One row per site: the summed value and quantity of dead bins, ordered by value from
        /// highest to lowest.
        /// </summary>
        private static IList<DataRow> GetDeadstockSummaryData(DeadstockReportModel r)
        {
            SQLFilterBuilder sqlFilter = new SQLFilterBuilder();
            // Oracle uses NVL and other providers ISNULL, so a missing price counts as zero in the
            // sum.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
            {
                sqlFilter.Append(@"
                SELECT 
	                Crib.SiteID,
	                sum(NVL(TotalPrice, 0)) AS Value,
                    sum(BinQuantity) as Quantity ");
            }
            else
            {
                sqlFilter.Append(@"
                SELECT 
	                Crib.SiteID,
	                sum(ISNULL(TotalPrice, 0)) AS Value,
                    sum(BinQuantity) as Quantity ");
            }
            // A bin counts as dead only when both its last issue and its last receipt are empty or
            // on or before the cutoff, it has an item, and its quantity is above zero.
            sqlFilter.AppendFormat(@"
            FROM

                STATION 
	             LEFT OUTER JOIN INVENTRY INVENTRY ON STATION.ITEM=INVENTRY.ITEMNUMBER
	             INNER JOIN Crib on STATION.Crib = Crib.Crib
            WHERE
	            (STATION.DateLastIssue IS NULL OR STATION.DateLastIssue <= {0})     
                AND (STATION.DateLastReceipt IS NULL OR STATION.DateLastReceipt <= {0}) 
                AND STATION.Item IS NOT NULL
                AND BinQuantity > 0", r.NotIssuedSince);
            // Explicit sites win; otherwise the user's site restriction is added when site
            // filtering is active, the same rule as in the report variables.
            if (!string.IsNullOrEmpty(r.SiteID))
                sqlFilter.AppendWhereSQL(" and", Utils.GetSiteInClause(r.SiteID, "CRIB"));
            else if (SiteFilterManager.IsSiteFilteringActive)
            {
                if (GlobalSettingsCache.CribSecurity)
                    sqlFilter.AppendWhereSQL(" and", String.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                else
                    sqlFilter.AppendWhereSQL(" and", String.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
            }

            // Each optional filter is added only when set, so empty values widen rather than
            // narrow the result.
            if (!string.IsNullOrEmpty(r.ItemClass))
                sqlFilter.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));

            if (!string.IsNullOrEmpty(r.ItemType))
                sqlFilter.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType, false));

            if (!string.IsNullOrEmpty(r.BinType))
                sqlFilter.AppendWhereSQL("and", Utils.GetBinTypeInClause(r.BinType));

            // Consignment 0 adds no clause; positive values are turned into a where clause by the
            // shared helper.
            if (r.Consignment > 0)
                sqlFilter.AppendWhereSQL(" and", Utils.GetConsignmentWhereClause(r.Consignment));

            // Grouping by site gives one bar per site.
            sqlFilter.Append(" group by Crib.SITEID");
            sqlFilter.Append(" ORDER BY Value desc");
            // The filter string and its collected parameters are executed against the Base
            // connection, and the rows are returned as a list.
            return SQLCommandDataTableParams.Execute(sqlFilter.GetFilterString(), "Base", sqlFilter.Parameters).AsEnumerable().ToList<DataRow>();
        }

        /// <summary>
        /// One row per qualifying bin with its site, crib, bin, item class, item and description;
        /// the filters match the summary query, so the pivot totals agree with the chart.
        /// </summary>
        private static IList<DataRow> GetDeadstockDetailData(DeadstockReportModel r)
        {
            SQLFilterBuilder sqlFilter = new SQLFilterBuilder();
            if (DatabaseHelper.GetProvider().IsOracleProvider)
            {
                // A missing item class is reported as (None), and a missing price or quantity as
                // zero.
                sqlFilter.AppendFormat(@"
                SELECT 
	                Crib.SiteID,
                    STATION.Crib,
                    CribBin,
	                NVL(ITEMCLASS,'(None)') AS ITEMCLASS,
                    INVENTRY.ItemNumber,
                    INVENTRY.Description1 AS ITEMDESC,
	                NVL(TotalPrice, 0) AS Value,
	                NVL(BinQuantity, 0) AS Quantity ");
            }
            else
            {
                sqlFilter.AppendFormat(@"
                SELECT 
	                Crib.SiteID,
                    STATION.Crib,
                    CribBin,
	                ISNULL(ITEMCLASS,'(None)') AS ITEMCLASS,
                    INVENTRY.ItemNumber,
                    INVENTRY.Description1 AS ITEMDESC,
	                ISNULL(TotalPrice, 0) AS Value,
	                ISNULL(BinQuantity, 0) AS Quantity ");
            }
            // Same dead-stock conditions as the summary query.
            sqlFilter.AppendFormat(@"
            FROM   
	            STATION 
	             LEFT OUTER JOIN INVENTRY INVENTRY ON STATION.ITEM=INVENTRY.ITEMNUMBER
	             INNER JOIN Crib on STATION.Crib = Crib.Crib
            WHERE
	            (STATION.DateLastIssue IS NULL OR STATION.DateLastIssue <= {0})     
                AND (STATION.DateLastReceipt IS NULL OR STATION.DateLastReceipt <= {0})
                AND STATION.Item IS NOT NULL
                AND BinQuantity > 0", r.NotIssuedSince);

            // Site and user restrictions follow the same order of precedence as in the summary
            // query.
            if (!string.IsNullOrEmpty(r.SiteID))
                sqlFilter.AppendWhereSQL(" and", Utils.GetSiteInClause(r.SiteID, "CRIB"));
            else if (SiteFilterManager.IsSiteFilteringActive)
            {
                if (GlobalSettingsCache.CribSecurity)
                    sqlFilter.AppendWhereSQL(" and", String.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                else
                    sqlFilter.AppendWhereSQL(" and", String.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
            }

            if (!string.IsNullOrEmpty(r.ItemClass))
                sqlFilter.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));

            if (!string.IsNullOrEmpty(r.ItemType))
                sqlFilter.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType, false));

            if (!string.IsNullOrEmpty(r.BinType))
                sqlFilter.AppendWhereSQL("and", Utils.GetBinTypeInClause(r.BinType));

            if (r.Consignment > 0)
                sqlFilter.AppendWhereSQL(" and", Utils.GetConsignmentWhereClause(r.Consignment));

            // No grouping here; the pivot grid builds its own totals from these rows.
            sqlFilter.Append(" ORDER BY Value desc");
            return SQLCommandDataTableParams.Execute(sqlFilter.GetFilterString(), "Base", sqlFilter.Parameters).AsEnumerable().ToList<DataRow>();
        }

    }
}
