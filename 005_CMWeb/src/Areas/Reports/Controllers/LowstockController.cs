/*
 * Builds a low-stock report over bins, with bar and pivot views and a Stimulsoft printout. Filter
 * choices are posted to Save or set by LowstockFromDrill, then kept in session as a
 * LowstockReportModel. The chart and pivot actions read that model and query STATION rows joined
 * to INVENTRY and Crib. _LowstockBar caches its rows for printing, and _LowstockPivot stores the
 * clicked cell's drill-down rows and field name. GetReportSnapshot uses those values, or a site
 * chosen from the bar chart, to fill report variables and headings. So Save or LowstockFromDrill
 * must run before every other action.
 */
using CMWeb.Areas.Reports.Models;
using Csla.WORMapper;
using PrireZa.Web.Base.Session;
using DevExpress.Data;
using DevExpress.Web.Mvc;
using DevExpress.XtraPivotGrid;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Mvc;
using System.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.WxUser;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data.Util;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.UI;
using ValviVik.CribMaster.Localization;

namespace CMWeb.Areas.Reports.Controllers
{
    /// <summary>
    /// Report controller whose actions share state only through session keys. LowstockReportModel
    /// holds the filters; the other keys pass chart, pivot and drill results from one request to
    /// the next.
    /// </summary>
    public class LowstockController : DrilldownChartsController
    {
        #region Parameters.

        [Authorize]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties()
        {
            // The page opens with an empty model, and the dashboard filter keys are removed so
            // values from an earlier run do not carry into this one.
            var model = new LowstockReportModel();
            Session.Remove("Dashboard_Parm_SiteID");
            Session.Remove("Dashboard_Parm_ItemType");
            Session.Remove("Dashboard_Parm_ItemClass");
            Session.Remove("Dashboard_Parm_BinType");

            return View(model);
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(LowstockReportModel viewmodel, string itemtypes, string siteids, string itemclasses, int binQtyFlag, string bintypes)
        {
            // Chart and toolbar names are placed in ViewData for the views; Save only returns JSON
            // to the caller.
            ViewData["OpenPage"] = false;
            ViewData["ChartName"] = "chart";
            ViewData["ToolbarName"] = "toolbar";

            // The model is stored only when binding succeeded, so an invalid post leaves any
            // earlier session model in place. The lists arrive as separate strings and are copied
            // onto the model here.
            if (ModelState.IsValid)
            {
                viewmodel.SiteID = siteids;
                viewmodel.ItemType = itemtypes;
                viewmodel.ItemClass = itemclasses;
                viewmodel.BinQtyFlag = binQtyFlag;
                viewmodel.BinType = bintypes;
                Session["LowstockReportModel"] = viewmodel;
            }

            // The dashboard keys are written even when the model is invalid, so they can differ
            // from the stored LowstockReportModel.
            Session["Dashboard_Parm_SiteID"] = siteids;
            Session["Dashboard_Parm_ItemType"] = itemtypes;
            Session["Dashboard_Parm_ItemClass"] = itemclasses;
            Session["Dashboard_Parm_BinType"] = bintypes;

            return Json(new { Success = ModelState.IsValid });
        }

        /// <summary>
        /// Id is not used; the report is rebuilt only from the session model.
        /// </summary>
        public ActionResult Lowstock(string Id)
        {
            // Sends the user back to the filter page when no model was saved, for example after
            // the session expired.
            if (Session["LowstockReportModel"] == null)
                return RedirectToAction("Properties");

            var r = Session["LowstockReportModel"] as LowstockReportModel;
            return View(r);
        }

        #endregion

        #region BarChart

        public ActionResult _LowstockBar(LowstockReportModel r)
        {
            IList<DataRow> list = null;

            // The bound parameter is replaced by the session copy written by Save or
            // LowstockFromDrill, so the posted values of r are never used.
            r = Session["LowstockReportModel"] as LowstockReportModel;

            list = GetLowstockSummaryData(r);

            var objectList = new List<LowstockSummaryModel>();

            // Each summary row holds one site and its low-stock bin count, as produced by the
            // grouped query in GetLowstockSummaryData.
            foreach (var _object in list)
                objectList.Add(new LowstockSummaryModel(_object["SiteID"].ToString(), Convert.ToInt32(_object["BinCount"])));

            ViewData["Options"] = new ChartBarViewsDemoOptions();
            // Cached so PrintingAndExportingPartial can draw the same chart without running the
            // query again.
            Session["Lowstock_data"] = objectList;

            return PartialView("_LowstockBar", objectList);
        }

        /// <summary>
        /// Handles a click on a site bar. The chosen site is kept for GetReportSnapshot, where a
        /// null pivot data source means the report should cover this site.
        /// </summary>
        public ActionResult LowstockBarDrill(string SiteID)
        {
            if (Session["LowstockReportModel"] == null)
                return RedirectToAction("Properties");

            Session["SelectedSiteId_LowStock"] = SiteID;
            return View("Drilldown");
        }
        #endregion

        #region Pivot
        public ActionResult _LowstockPivot(int? rowIndex, int? columnIndex, String FieldName, bool? isResetGridViewPageIndex, LowstockReportModel r )
        {

            // The flag reaches the view only when the caller sent it; when it is missing, ViewBag
            // is left unset.
            if (isResetGridViewPageIndex != null)
                ViewBag.IsResetGridViewPageIndex = isResetGridViewPageIndex.Value;

            IList<DataRow> list = null;

            // Like _LowstockBar, the bound model is swapped for the session model before querying.
            r = Session["LowstockReportModel"] as LowstockReportModel;

            list = GetLowstockDetailData(r);

            var objectList = new List<LowstockDetailModel>();

            // Column names follow the aliases in GetLowstockDetailData. ISNULL/NVL there turns
            // null quantities into 0, so the Convert.ToInt32 calls get numbers for those columns.
            foreach (var _object in list)
                objectList.Add(new LowstockDetailModel(_object["SiteID"].ToString(), _object["CribBin"].ToString(), _object["ItemClass"].ToString(), _object["Item"].ToString(),
                    Convert.ToInt32(_object["OrderPoint"]), Convert.ToInt32(_object["BinQuantity"]),
                     Convert.ToInt32(_object["OverrideOrderPoint"]), Convert.ToInt32(_object["CriticalPoint"]),  _object["ItemDesc"].ToString(),Convert.ToInt16(_object["Crib"])));

            // All three values are present only when a pivot cell was clicked; plain refreshes and
            // paging skip the drill step.
            if (rowIndex != null && columnIndex != null && FieldName != null)
            {
                // Gets the source rows behind the clicked cell, using the pivot settings from
                // LowstockPivot, and hands them to GetReportSnapshot through session.
                PivotDrillDownDataSource ds = PivotGridExtension.CreateDrillDownDataSource(LowstockPivot.DrillDownPivotGridSettings, objectList, columnIndex.Value, rowIndex.Value);
                Session["stimulsoftdata_Lowstock"] = ds;
                // A click on a description field is treated as a click on the item field, because
                // ItemDesc levels are dropped from the drill path in GetReportSnapshot.
                FieldName = FieldName != null && FieldName.Contains("ItemDesc") ? "fieldItem" : FieldName;
                Session["FieldName_Lowstock"] = FieldName;
            }

            return PartialView("_LowstockPivot", objectList);

        }

        #endregion

        #region  DrillDown

        public ActionResult DrillDown()
        {
            if (Session["LowstockReportModel"] == null)
                return RedirectToAction("Properties");

            return View("Drilldown");

        }

        #endregion

        # region PnE
        
        /// <summary>
        /// Redraws the chart from the list cached by _LowstockBar. It gets no data if that action
        /// has not run in this session.
        /// </summary>
        public ActionResult PrintingAndExportingPartial()
        {
            var list = Session["Lowstock_data"] as List<LowstockSummaryModel>;
            ViewData["Options"] = new ChartBarViewsDemoOptions();

            return PartialView("_LowstockBar", list);
        }

        #endregion

        /// <summary>
        /// Builds a new model from a drill link on another page. The three checkbox strings are
        /// read with Convert.ToBoolean, so null or "false" adds nothing and "true" sets that flag.
        /// </summary>
        public ActionResult LowstockFromDrill(string siteid, string consignmentOption, string BinsAtZero, string BinsCritical, string BinsBelowMin)
        {
            LowstockReportModel p = new LowstockReportModel();
            // An empty option means 0, which adds no consignment filter in the queries or headers;
            // 1 and 2 give the consignment-only and non-consignment-only headers.
            int consignment = string.IsNullOrEmpty(consignmentOption) ? 0 : System.Convert.ToInt32(consignmentOption);
            p.Consignment = consignment;

            // Each checked box adds its own bit, so the flags combine. For example, BinsAtZero and
            // BinsBelowMin checked give 2 + 8 = 10.
            int BinQtyType = 0;
            if (Convert.ToBoolean(BinsAtZero))
                BinQtyType = BinQtyType + 2;
            if (Convert.ToBoolean(BinsCritical))
                BinQtyType = BinQtyType + 4;
            if (Convert.ToBoolean(BinsBelowMin))
                BinQtyType = BinQtyType + 8;

            p.BinQtyFlag = BinQtyType;
            //settting related information to the siteid setting in report model..
            var methodInvoke = (ValviVik.CribMaster.BOL.Managers.SiteFilterManager.GetList(typeof(SiteProfile), siteid, null));
            // The site passed in is treated as a parent, and the profiles returned for it become
            // the comma-separated site list used by every query.
            if (methodInvoke != null)
            {
                var siteProfiles = (IList<SiteProfile>)methodInvoke;
                var sitelistbuilder = new System.Text.StringBuilder();
                foreach (var _object in siteProfiles)
                    sitelistbuilder.Append(string.Format("{0},", _object.SiteID));
                // Drops the trailing comma. For profiles A and B the builder holds "A,B," and
                // SiteID becomes "A,B".
                p.SiteID = sitelistbuilder.ToString().Remove(sitelistbuilder.Length - 1, 1);
            }
            // ParentSiteID is kept so the report subtitle can show the parent site instead of the
            // expanded list.
            p.ParentSiteID = siteid;
            Session["LowstockReportModel"] = p;

            return View("Lowstock", p);
        }

        #region Stimulsoft                - Called from Drill Down

        /// <summary>
        /// Builds the printable report. A pivot data source in session means a pivot cell was
        /// clicked; without one, the report comes from a bar-chart site pick. The data source is
        /// removed right after reading, so each pivot click gives one snapshot.
        /// </summary>
        public ActionResult GetReportSnapshot(LowstockReportModel r)
        {
            var ds = Session["stimulsoftdata_Lowstock"] as PivotDrillDownDataSource;
            Session.Remove("stimulsoftdata_Lowstock");
            var r1 = Session["LowstockReportModel"] as LowstockReportModel;
            // The template is loaded with the consignment mode, and the variables set below narrow
            // its query the same way the screen queries were narrowed.
            StiReport report = Utils.LoadReport("~/Content/Reports/Lowstock.mrt", r1.Consignment);

            if (ds == null)
            {
                // The site from the bar chart is used first. Without it, the user's own site
                // filter applies when filtering is active.
                if (!string.IsNullOrEmpty(Convert.ToString(Session["SelectedSiteId_Lowstock"])))
                    Utils.SetSiteIDsVariable(Session["SelectedSiteId_Lowstock"].ToString(), report);
                else if (SiteFilterManager.IsSiteFilteringActive)
                {
                    // With crib security on, the filter is built from the employee id; otherwise
                    // it is built from the employee's site id. In both cases the quoted value is
                    // placed into {0} of the filter text.
                    if (GlobalSettingsCache.CribSecurity) report.Dictionary.Variables.Add("vSiteIDs",
        string.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                    else report.Dictionary.Variables.Add("vSiteIDs",
           string.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                }
                Utils.SetItemClassVariable(r1.ItemClass, report);
                Utils.SetItemTypeVariable(r1.ItemType, report,false);
                Utils.SetBinTypeVariable(r1.BinType, report);
                Utils.SetConsignmentVariable(r1.Consignment, report);
                Utils.SetBinQtyFlagVariable(r1.BinQtyFlag, report);

                string title = MultiLanguageHelper.Localize("LowstockBy");
                title = title + " " + MultiLanguageHelper.Localize("Site") + ": " + Convert.ToString(Session["SelectedSiteId_Lowstock"]);
                ((StiSimpleText)(StiText)report.GetComponentByName("ReportTitleText")).Text.Value = title;

                //report header
                //SiteID is set up as a variable.
                string headerText = "";

                // Each non-empty filter is added as " | label: value", so an item class and a bin
                // type give " | ItemGroup: x | BinType: y".
                if (r1.ItemClass != null && r1.ItemClass.Length > 0)
                    headerText = headerText + " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + r1.ItemClass;
                if (r1.ItemType != null && r1.ItemType.Length > 0)
                    headerText = headerText + " | " + MultiLanguageHelper.Localize("ItemType") + ": " + r1.ItemType;
                if (r1.BinType != null && r1.BinType.Length > 0)
                    headerText = headerText + " | " + MultiLanguageHelper.Localize("BinType") + ": " + r1.BinType;

                // Consignment 1 and 2 add a label; 0 or other values add nothing.
                switch (r1.Consignment)
                {
                    case 1:
                        headerText = headerText + " | " + MultiLanguageHelper.Localize("ConsignmentOnly");
                        break;
                    case 2:
                        headerText = headerText + " | " + MultiLanguageHelper.Localize("NonConsignmentOnly");
                        break;
                }
             
               ((StiSimpleText)(StiText)report.GetComponentByName("HeaderText")).Text.Value = headerText;

                // Grouping bands are turned off here because this path shows one flat site list.
                // The pivot path sets them through Utils.SetGroupBands.
                var band1 = (report.GetComponentByName("GroupHeaderBand1") as StiGroupHeaderBand);
                var bandF1 = (report.GetComponentByName("GroupFooterBand1") as StiGroupFooterBand);
                band1.Enabled = false;
                bandF1.Enabled = false;

                LocalizeColumnHeaders(report);

                //clear the session.
                Session.Remove("SelectedSiteId_Lowstock");

                return StiMvcViewer.GetReportSnapshotResult(HttpContext, report);

            }
            else
            {
                // Written by _LowstockPivot in the same request chain as the data source, so it is
                // expected to be present whenever ds is not null.
                var fieldName = Session["FieldName_Lowstock"].ToString();

                // a trailing 'GT*' or 'CT*' on the field name represents a grid total in the dataset.
                var gridTotal = GridTotals.NT;
                // Total cells carry a three-character suffix. GT* or CT* marks a grand total. RT*
                // is cut off so the name reads like a plain field; for example "fieldSiteIDRT*"
                // becomes "fieldSiteID".
                if (fieldName.Contains("*"))
                {
                    switch (fieldName.Substring(fieldName.Length - 3))
                    {
                        case "GT*":
                        case "CT*":
                            gridTotal = GridTotals.GT;
                            break;
                        case "RT*":
                            fieldName = fieldName.Substring(0, fieldName.Length - 3);
                            break;
                        default:
                            gridTotal = GridTotals.NT;
                            break;
                    }
                }

                //get drilldown path
                var path = (string)CMSession.Controller["LowstockDrillDownPath"];
                // The drill path is a pipe-separated list of pivot field names, ordered by drill
                // level. ItemDesc entries are dropped so level numbers match the fields that
                // filter the report.
                var dp = path.Split('|');

                var p2 = dp.Where(s => !s.Contains("ItemDesc")).ToArray();  //ignore the item description fields
                var drilldownlevel = 0;
                // Drill down logic to create the appendix and variables
                if (gridTotal == GridTotals.GT || ds == null)
                {
                    // A grand total ignores the clicked cell and applies only the saved filters,
                    // the same way the bar-chart path does.
                    if (!string.IsNullOrEmpty(r1.SiteID))
                        Utils.SetSiteIDsVariable(r1.SiteID, report);
                    else if (SiteFilterManager.IsSiteFilteringActive)
                    {
                        if (ValviVik.CribMaster.Data.Util.GlobalSettingsCache.CribSecurity) report.Dictionary.Variables.Add("vSiteIDs",
            string.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                        else report.Dictionary.Variables.Add("vSiteIDs",
             string.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                    }

                    Utils.SetItemClassVariable(r1.ItemClass, report);
                    Utils.SetItemTypeVariable(r1.ItemType, report,false);
                    Utils.SetBinTypeVariable(r1.BinType, report);
                    Utils.SetConsignmentVariable(r1.Consignment, report);
                    Utils.SetBinQtyFlagVariable(r1.BinQtyFlag, report);
                }
                else
                {
                    // Substring(5) drops the five-character prefix, so "fieldItem" becomes "Item".
                    // Its position in p2 is the clicked level, and every field at or above that
                    // level is then filtered to the first drilled row's value.
                    drilldownlevel = Utils.GetDrillDownlevel(fieldName.Substring(5), p2);
                    if (path.Contains("SiteID") && (drilldownlevel >= (Utils.GetDrillDownlevel("SiteID", p2))))
                    {
                        // Once the click is at or below the site level, every drilled row belongs
                        // to one site, so the first row's SiteID gives the report's site.
                        Utils.SetSiteIDsVariable(ds[0]["SiteID"].ToString(), report);
                    }
                    else if (!string.IsNullOrEmpty(r1.SiteID))
                        Utils.SetSiteIDsVariable(r1.SiteID, report);
                    else if (SiteFilterManager.IsSiteFilteringActive)
                    {
                        if (ValviVik.CribMaster.Data.Util.GlobalSettingsCache.CribSecurity) report.Dictionary.Variables.Add("vSiteIDs",
            string.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                        else report.Dictionary.Variables.Add("vSiteIDs",
             string.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
                    }

                    if (path.Contains("CribBin") && (drilldownlevel >= Utils.GetDrillDownlevel("CribBin", p2)))
                        report.Dictionary.Variables.Add("vCribBins", string.Format("CribBin = '{0}'", Convert.ToString(ds[0]["CribBin"]).Replace("'", "''")));
                    // Crib is checked with the level lookup and its -1 result instead of
                    // path.Contains, because "Crib" is also part of "CribBin".
                    if (Utils.GetDrillDownlevel("Crib", p2) != -1 && (drilldownlevel >= Utils.GetDrillDownlevel("Crib", p2)))
                        report.Dictionary.Variables.Add("vCrib", string.Format("Station.Crib = {0}", ds[0]["Crib"]));
                    if (path.Contains("Item") && (drilldownlevel >= Utils.GetDrillDownlevel("Item", p2)))
                        report.Dictionary.Variables.Add("vItem", string.Format("Item = '{0}'", Convert.ToString(ds[0]["Item"]).Replace("'", "''")));

                    // The clicked row's item class replaces the saved list only when the drill has
                    // reached the class level.
                    if (path.Contains("ItemClass") && (drilldownlevel >= (Utils.GetDrillDownlevel("ItemClass", p2))))
                    {
                        Utils.SetItemClassVariable(ds[0]["ItemClass"].ToString(), report);
                    }
                    else
                        Utils.SetItemClassVariable(r1.ItemClass, report);
                    // Item type, bin type, consignment and quantity flags cannot be drilled in the
                    // pivot, so they always come from the saved model.
                    Utils.SetItemTypeVariable(r1.ItemType, report,false);
                    Utils.SetBinTypeVariable(r1.BinType, report);
                    Utils.SetConsignmentVariable(r1.Consignment, report);
                    Utils.SetBinQtyFlagVariable(r1.BinQtyFlag, report);

                }


                // report title & header
                var title = string.Empty;

                // Totals get the plain title. Other clicks name the clicked field and its value
                // from the first drilled row.
                if (gridTotal == GridTotals.GT || gridTotal == GridTotals.CT)
                    title = MultiLanguageHelper.Localize("Lowstock");
                else
                {
                    title = MultiLanguageHelper.Localize("LowstockBy");
                    // Order matters: "CribBin" is checked before "Crib" and "Class" before "Item",
                    // because "fieldCribBin" contains "Crib" and "fieldItemClass" contains "Item".
                    if (fieldName.Contains("Site"))
                        title = title + " " + MultiLanguageHelper.Localize("Site") + ": " + ds[0][fieldName.Substring(5)].ToString();
                    else if (fieldName.Contains("CribBin"))
                        title = title + " " + MultiLanguageHelper.Localize("CribBin") + ": " + ds[0]["CribBin"].ToString();
                    else if (fieldName.Contains("Crib"))
                        title = title + " " + MultiLanguageHelper.Localize("Crib") + ": " + ds[0]["Crib"].ToString();
                    else if (fieldName.Contains("Class"))
                        title = title + " " + MultiLanguageHelper.Localize("ItemGroup") + ": " + ds[0][fieldName.Substring(5)].ToString();
                    else if (fieldName.Contains("Item"))
                        title = title + " " + MultiLanguageHelper.Localize("Item") + ": " + ds[0]["Item"].ToString();

                }
                ((StiSimpleText)(StiText)report.GetComponentByName("ReportTitleText")).Text.Value = title;

                // report header
                var subtitle = MultiLanguageHelper.Localize("BinQty") + ": " + Utils.GetBinQtyReportHeaderClause(r1.BinQtyFlag);

                // The subtitle lists fields drilled above the clicked level (strictly less),
                // leaving out the clicked field because the title already names it.
                if (path.Contains("SiteID") && (Utils.GetDrillDownlevel("SiteID", p2) < drilldownlevel) && !(fieldName.Contains("SiteID")))
                    subtitle = subtitle + " | " + MultiLanguageHelper.Localize("Site") + ": " + ds[0]["SiteID"];
                else if (!string.IsNullOrEmpty(r1.SiteID) && !fieldName.Contains("Site"))
                {
                    // A model built by LowstockFromDrill shows its parent site instead of the
                    // expanded site list.
                    if (!string.IsNullOrEmpty(r1.ParentSiteID))
                        subtitle = subtitle + " | " + MultiLanguageHelper.Localize("ParentSite") + ": " + r1.ParentSiteID;
                    else
                        subtitle = subtitle + " | " + MultiLanguageHelper.Localize("Site") + ": " + r1.SiteID;
                }
                if (path.Contains("CribBin") && (Utils.GetDrillDownlevel("CribBin", p2) < drilldownlevel) && !(fieldName.Contains("CribBin")))
                    subtitle = subtitle + " | " + MultiLanguageHelper.Localize("CribBin") + ": " + ds[0]["CribBin"];
                if (Utils.GetDrillDownlevel("Crib", p2) != -1 && (Utils.GetDrillDownlevel("Crib", p2) < drilldownlevel) && !(fieldName.Contains("Crib")))
                    subtitle = subtitle + " | " + MultiLanguageHelper.Localize("Crib") + ": " + ds[0]["Crib"];
                if (path.Contains("Item") && (Utils.GetDrillDownlevel("Item", p2) < drilldownlevel) && !(fieldName.Contains("Item")))
                    subtitle = subtitle + " | " + MultiLanguageHelper.Localize("Item") + ": " + ds[0]["Item"];
                if (path.Contains("ItemClass") && (Utils.GetDrillDownlevel("ItemClass", p2) < drilldownlevel) && !(fieldName.Contains("ItemClass")))
                    subtitle = subtitle + " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + ds[0]["ItemClass"].ToString();
                else if (r1.ItemClass != null && r1.ItemClass.Length > 0 && !(fieldName.Contains("ItemClass")))
                    subtitle = subtitle + " | " + MultiLanguageHelper.Localize("ItemGroup") + ": " + r1.ItemClass;
                // Type and bin-type codes are turned into readable names through their name-value
                // lists before display.
                if (r1.ItemType != null && r1.ItemType.Length > 0)
                    subtitle = subtitle + " | " + MultiLanguageHelper.Localize("ItemType") + ": " + Utils.GetReportHeaderClause(ItemTypeList.GetList(), r1.ItemType);
                if (r1.BinType != null && r1.BinType.Length > 0)
                    subtitle = subtitle + " | " + MultiLanguageHelper.Localize("BinType") + ": " + Utils.GetReportHeaderClause(BinTypeList.GetList(), r1.BinType);

                switch (r1.Consignment)
                {

                    case 1:
                        subtitle = subtitle + " | " + MultiLanguageHelper.Localize("ConsignmentOnly");
                        break;
                    case 2:
                        subtitle = subtitle + " | " + MultiLanguageHelper.Localize("NonConsignmentOnly");
                        break;
                }
                ((StiSimpleText)(StiText)report.GetComponentByName("HeaderText")).Text.Value = subtitle;

                // fields options
                Utils.SetGroupBands(p2, drilldownlevel, fieldName, gridTotal, report, "LowstockDetail");

                // columnheaders options  Localize
                LocalizeColumnHeaders(report);

                return StiMvcViewer.GetReportSnapshotResult(HttpContext, report);
            }
        }
                
        /// <summary>
        /// Puts localized captions on the seven column headers. Each component name must exist in
        /// Lowstock.mrt as a text component, or the lookup and casts fail.
        /// </summary>
        private void LocalizeColumnHeaders(StiReport report)
        {
            
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText1")).Text.Value = MultiLanguageHelper.Localize("CribBin");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText2")).Text.Value = MultiLanguageHelper.Localize("Item");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText3")).Text.Value = MultiLanguageHelper.Localize("Description");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText4")).Text.Value = MultiLanguageHelper.Localize("BinQty");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText5")).Text.Value = MultiLanguageHelper.Localize("OrderPoint");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText6")).Text.Value = MultiLanguageHelper.Localize("CriticalPoint");
            ((StiSimpleText)(StiText)report.GetComponentByName("ColumnText7")).Text.Value = MultiLanguageHelper.Localize("OvrOrderPoint");
            

        }

        /// <summary>
        /// These four actions pass viewer requests to Stimulsoft, which works on the report from
        /// GetReportSnapshot.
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

        #region helper

        /// <summary>
        /// Counts low-stock bins per site for the bar chart. Stations with no item, or whose item
        /// has StopOrdering set to 1, are excluded before the user filters are applied.
        /// </summary>
        private static IList<DataRow> GetLowstockSummaryData(LowstockReportModel r)
        {
            SQLFilterBuilder builder = new SQLFilterBuilder();

            builder.AppendFormat
                (
                "SELECT \r\n                SiteID, \r\n                count(cribbin) as BinCount\r\n            FROM\r\n\t            STATION\r\n                    LEFT JOIN INVENTRY ON STATION.Item = INVENTRY.ItemNumber\r\n\t                LEFT JOIN Crib ON STATION.Crib = Crib.Crib\r\n            WHERE StopOrdering <> 1  AND STATION.Item is not null "
                );
            // An explicit site list wins; otherwise the user's site filter applies when filtering
            // is active, the same rule GetReportSnapshot uses.
            if (!string.IsNullOrEmpty(r.SiteID))
                builder.AppendWhereSQL(" and", Utils.GetSiteInClause(r.SiteID));
            else if (SiteFilterManager.IsSiteFilteringActive)
            {
                if (GlobalSettingsCache.CribSecurity) builder.AppendWhereSQL(" and",
          string.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", "")
          , "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                else builder.AppendWhereSQL(" and",
             string.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", "")
             , "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
            }
            if (!string.IsNullOrEmpty(r.ItemClass))
                builder.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));
            if (!string.IsNullOrEmpty(r.ItemType))
                builder.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType,false));
            if (!string.IsNullOrEmpty(r.BinType))
                builder.AppendWhereSQL("and", Utils.GetBinTypeInClause(r.BinType));
            // Consignment 0 adds no clause, so stock of both kinds is counted.
            if (r.Consignment > 0)
                builder.AppendWhereSQL(" and", Utils.GetConsignmentWhereClause(r.Consignment));
            // Always added: the quantity flag chooses which bins count as low, using the 2/4/8
            // bits built in LowstockFromDrill.
            builder.AppendWhereSQL(" and", Utils.GetLowstockWhereClause(r.BinQtyFlag));

            // Grouping and ordering by site give one sorted bar per site.
            builder.Append(" group by siteid order by siteid");

            return SQLCommandDataTableParams.Execute(builder.GetFilterString(), "Base", builder.Parameters).AsEnumerable().ToList();
        }

        /// <summary>
        /// Returns one row per low-stock bin for the pivot, using the same filters as the summary
        /// query so totals and bars agree.
        /// </summary>
        private static IList<DataRow> GetLowstockDetailData(LowstockReportModel r)
        {
            SQLFilterBuilder builder = new SQLFilterBuilder();
            // Only the null function differs between providers: NVL for Oracle, ISNULL otherwise.
            // Both turn a missing class into '(None)' and missing quantities into 0.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                builder.AppendFormat
                (
                    "SELECT \r\n\t                Crib.SiteID,\r\n                    STATION.Crib, \r\n                    CribBin, Item, \r\n                    INVENTRY.Description1 AS ITEMDESC, \r\n                    NVL(ITEMCLASS,'(None)') AS ITEMCLASS,\r\n                    NVL(BinQuantity,0) as BinQuantity, \r\n                    NVL(OrderPoint,0) as OrderPoint, \r\n                    NVL(OverrideOrderPoint,0) as OverrideOrderPoint, \r\n                    NVL(CriticalPoint,0) as CriticalPoint\r\n                FROM\r\n\t                STATION\r\n                        LEFT JOIN INVENTRY ON STATION.Item = INVENTRY.ItemNumber \r\n\t                    INNER JOIN Crib ON STATION.Crib = Crib.Crib \r\n                WHERE StopOrdering <> 1 AND STATION.Item is not null "
                );
            else
                builder.AppendFormat
                (
                    "SELECT \r\n\t                Crib.SiteID,\r\n                    STATION.Crib, \r\n                    CribBin, Item, \r\n                    INVENTRY.Description1 AS ITEMDESC, \r\n                    ISNULL(ITEMCLASS,'(None)') AS ITEMCLASS,\r\n                    ISNULL(BinQuantity,0) as BinQuantity, \r\n                    ISNULL(OrderPoint,0) as OrderPoint, \r\n                    ISNULL(OverrideOrderPoint,0) as OverrideOrderPoint, \r\n                    ISNULL(CriticalPoint,0) as CriticalPoint\r\n                FROM\r\n\t                STATION\r\n                        LEFT JOIN INVENTRY ON STATION.Item = INVENTRY.ItemNumber \r\n\t                    INNER JOIN Crib ON STATION.Crib = Crib.Crib \r\n                WHERE StopOrdering <> 1 AND STATION.Item is not null "
                );
            if (!string.IsNullOrEmpty(r.SiteID))
                builder.AppendWhereSQL(" and", Utils.GetSiteInClause(r.SiteID));
            else if (SiteFilterManager.IsSiteFilteringActive)
            {
                if (GlobalSettingsCache.CribSecurity) builder.AppendWhereSQL(" and",
          string.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", "")
          , "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id + "'"));
                else builder.AppendWhereSQL(" and",
             string.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", "")
             , "'" + ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.EmployeeSiteID + "'"));
            }
            if (!string.IsNullOrEmpty(r.ItemClass))
                builder.AppendWhereSQL("and", Utils.GetItemClassInClause(r.ItemClass));
            if (!string.IsNullOrEmpty(r.ItemType))
                builder.AppendWhereSQL("and", Utils.GetItemTypeInClause(r.ItemType,false));
            if (!string.IsNullOrEmpty(r.BinType))
                builder.AppendWhereSQL("and", Utils.GetBinTypeInClause(r.BinType));
            if (r.Consignment > 0)
                builder.AppendWhereSQL(" and", Utils.GetConsignmentWhereClause(r.Consignment));
            builder.AppendWhereSQL(" and", Utils.GetLowstockWhereClause(r.BinQtyFlag));

            // No ORDER BY is added because the pivot groups and sorts the rows itself.
            return SQLCommandDataTableParams.Execute(builder.GetFilterString(), "Base", builder.Parameters).AsEnumerable().ToList();
        }

        #endregion
    }
}
