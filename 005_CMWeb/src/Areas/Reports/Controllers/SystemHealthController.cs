/*
 * Serves a stock-health dashboard: one action buckets stations by hours since their last sync, and
 * others total dead-stock cost, low-stock bin counts and overstock value. Each Refresh action
 * parses the posted options and picks one of two paths. One path returns three fixed rows (all,
 * consigned, non-consigned); the drill path returns one row per parent site. Every query builder
 * writes raw SQL text, picks NVL on Oracle and ISNULL otherwise, and appends the current
 * employee's site restriction when site filtering is active. It then runs the query and copies
 * result rows, by position, into the model's DetailList for a partial view. The Sti actions load a
 * report template and forward report viewer requests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using DevExpress.DataAccess.ConnectionParameters;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.WxUser;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Query;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Localization;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using CMWeb.Areas.Reports.Models;
using SecurityManager = ValviVik.CribMaster.BOL.WxUser.SecurityManager;

namespace CMWeb.Areas.Reports.Controllers
{
    /// <summary>
    /// The controller holds no instance state: every query helper is static and reads only its
    /// arguments plus the static site-filter, settings and security singletons.
    /// </summary>
    public class SystemHealthController : BaseController
    {
        /// <summary>
        /// Only this full-page entry action carries the permission and license attributes; the
        /// partial-view and refresh actions below declare none of their own.
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult SystemHealth()
        {
            return View();
        }

        /// <summary>
        /// Returns the sync-age summary partial: it loads the crib list, wraps each entry in an
        /// ATRHealthModel, and counts how many fall into each of six hour ranges.
        /// </summary>
        public ActionResult ATRHealth()
        {
            // The filter string stays empty unless site filtering is active; its emptiness then
            // decides which GetList overload runs.
            string filterString = string.Empty;
            if (SiteFilterManager.IsSiteFilteringActive)
                filterString = SiteFilterManager.Global.GetSiteFilterString("Crib");

            // With no filter the two-argument overload is used; with a filter the current user's
            // id is passed as well.
            FieldSetList<NetStatXCrib> CribList =
                string.IsNullOrEmpty(filterString) ? FieldSet<NetStatXCrib>.GetList(filterString, "Crib") : FieldSet<NetStatXCrib>.GetList(filterString, "Crib", EMPLOYEE.GetCurrentUserId());

            IList<ATRHealthModel> ATRList = new List<ATRHealthModel>();
            IList<ATRSyncSummary> SyncSummaryList;
            foreach (NetStatXCrib Crib in CribList)
                ATRList.Add(new ATRHealthModel(Crib));

            // create empty syncsummary list
            SyncSummaryList = new List<ATRSyncSummary>();
            // The six buckets are created up front so every range appears in the view even when
            // its StationCount stays zero. Interval is the lookup key used by First below, so each
            // Interval value must stay unique and match the tests in the loop.
            SyncSummaryList.Add(new ATRSyncSummary() { SummaryName = MultiLanguageHelper.Localize("LessThan1Hour"), Interval = 0 });
            SyncSummaryList.Add(new ATRSyncSummary() { SummaryName = MultiLanguageHelper.Localize("_1_2Hours"), Interval = 1 });
            SyncSummaryList.Add(new ATRSyncSummary() { SummaryName = MultiLanguageHelper.Localize("_2_4Hours"), Interval = 2 });
            SyncSummaryList.Add(new ATRSyncSummary() { SummaryName = MultiLanguageHelper.Localize("_4_12Hours"), Interval = 4 });
            SyncSummaryList.Add(new ATRSyncSummary() { SummaryName = MultiLanguageHelper.Localize("_12_24Hours"), Interval = 12 });
            SyncSummaryList.Add(new ATRSyncSummary() { SummaryName = MultiLanguageHelper.Localize("GreaterThan24Hours"), Interval = 24 });

            // Thread sync interval into list
            foreach (ATRHealthModel ATR in ATRList)
            {
                // The ranges are half-open and cover every number, so each value lands in one
                // bucket; for example, 3.5 hours passes only the 2-to-4 test and increments
                // Interval 2. A negative value is counted in the under-one-hour bucket.
                if (ATR.HoursSinceLastSync < 1)
                    SyncSummaryList.First(x => x.Interval == 0).StationCount++;

                if (ATR.HoursSinceLastSync >= 1 && ATR.HoursSinceLastSync < 2)
                    SyncSummaryList.First(x => x.Interval == 1).StationCount++;

                if (ATR.HoursSinceLastSync >= 2 && ATR.HoursSinceLastSync < 4)
                    SyncSummaryList.First(x => x.Interval == 2).StationCount++;

                if (ATR.HoursSinceLastSync >= 4 && ATR.HoursSinceLastSync < 12)
                    SyncSummaryList.First(x => x.Interval == 4).StationCount++;

                if (ATR.HoursSinceLastSync >= 12 && ATR.HoursSinceLastSync < 24)
                    SyncSummaryList.First(x => x.Interval == 12).StationCount++;

                // The last range has no upper bound, so 24 hours and anything above it, such as
                // 500, lands in the Interval 24 bucket.
                if (ATR.HoursSinceLastSync >= 24)
                    SyncSummaryList.First(x => x.Interval == 24).StationCount++;
            }


            // Passing the view name explicitly renders the same ATRHealth partial whatever action
            // name the request used.
            var atrResult = PartialView("ATRHealth", SyncSummaryList);

            return atrResult;
        }

        /// <summary>
        /// Only returns the report viewer page; the report itself is loaded and filtered later by
        /// StiViewerSnapshot when the viewer requests it.
        /// </summary>
        public ActionResult ATRStatusDrillDown()
        {
            return View("StiReportViewer");
        }

        /// <summary>
        /// Initial dead-stock panel: uses a cutoff of 60 days before now, the top drill level and
        /// no consignment split.
        /// </summary>
        public ActionResult DeadstockGlobal()
        {
            // A bin counts as dead when neither its last issue nor its last receipt is later than
            // this date. A bin that has no dates at all also counts.
            DateTime deaddate = System.DateTime.Now.Subtract(TimeSpan.FromDays(60));
            DeadstockGlobalSummary deadstockModel = GetDeadStockResults(deaddate, 1, SysHealthConsignmentOption.All);
            return PartialView("DeadStockGlobal", deadstockModel);
        }

        /// <summary>
        /// Builds the dead-stock summary. Level 1 sends three UNION ALL selects for all, consigned
        /// and non-consigned bins, and reads the cost column of each. Level 2 groups cost by parent
        /// site. Any other level returns a summary holding only the cutoff date and an empty
        /// DetailList.
        /// </summary>
        private static DeadstockGlobalSummary GetDeadStockResults(DateTime? deadDate, int drillLevel, SysHealthConsignmentOption consignOption)
        {
            // The null-coalescing function name differs by database, so it is spliced into the SQL
            // text; every query here that uses it depends on this choice.
            string nullAssignment = DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL";

            DeadstockGlobalSummary deadstockModel = new DeadstockGlobalSummary() { CutoffDate = deadDate };
            SQLFilterBuilder filterBuilder = new SQLFilterBuilder();

            // Drill level 1 produces exactly three result rows, which are read back by index
            // below. The order of the three selects must match the All, Consigned, NonConsigned
            // rows added afterwards.
            if (drillLevel == 1)
            {
                // get initial totals - all/consigned/non-consigned
                filterBuilder.Append($@"
                select 
                    COUNT(STATION.CRIBBIN) AS BINS,
                    SUM(STATION.BINQUANTITY) AS QTY,
                    SUM({nullAssignment}(TotalPrice, 0)) AS COST ");
                // The doubled braces survive interpolation as a literal {0} placeholder.
                // AppendFormat then fills both occurrences from deadDate, so the date goes through
                // the builder rather than into the interpolated text.
                filterBuilder.AppendFormat($@"
                FROM STATION
                    INNER JOIN CRIB ON STATION.CRIB = CRIB.CRIB                 
                WHERE
                    (STATION.DateLastIssue IS NULL OR STATION.DateLastIssue <= {{0}})     
                    AND (STATION.DateLastReceipt IS NULL OR STATION.DateLastReceipt <= {{0}}) 
                    AND STATION.Item IS NOT NULL
                    AND BinQuantity > 0",deadDate);

                // When crib security is on, the site filter is built from the employee's Id. When
                // it is off, the in-site filter is built from the employee's site ID. In both
                // cases the quoted value fills the {0} slot of the filter text returned by
                // SiteFilterManager. Each select in the union gets its own copy, so all three rows
                // are restricted the same way.
                if (SiteFilterManager.IsSiteFilteringActive)
                {
                    if (GlobalSettingsCache.CribSecurity)
                        filterBuilder.AppendWhereSQL(" and", String.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.Id)));
                    else
                        filterBuilder.AppendWhereSQL(" and", String.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.EmployeeSiteID)));
                }

                // Second union member: same dead-stock conditions plus Consignment = 1; it
                // supplies the Consigned row.
                filterBuilder.Append($@"
                UNION ALL 
                select 
                    COUNT(STATION.CRIBBIN) AS BINS,
                    SUM(STATION.BINQUANTITY) AS QTY,
                    SUM({nullAssignment}(TotalPrice, 0)) AS COST ");
                filterBuilder.AppendFormat($@"
                FROM STATION
                    INNER JOIN CRIB ON STATION.CRIB = CRIB.CRIB                 
                WHERE
                    (STATION.DateLastIssue IS NULL OR STATION.DateLastIssue <= {{0}})     
                    AND (STATION.DateLastReceipt IS NULL OR STATION.DateLastReceipt <= {{0}}) 
                    AND STATION.Item IS NOT NULL
                    AND BinQuantity > 0
                    AND STATION.Consignment = 1", deadDate);

                if (SiteFilterManager.IsSiteFilteringActive)
                {
                    if (GlobalSettingsCache.CribSecurity)
                        filterBuilder.AppendWhereSQL(" and", String.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.Id)));
                    else
                        filterBuilder.AppendWhereSQL(" and", String.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.EmployeeSiteID)));
                }

                // Third union member: a NULL or 0 consignment flag counts as non-consigned, so
                // with site filtering off every bin in the first select falls into exactly one of
                // the other two.
                filterBuilder.Append($@"
                UNION ALL 
                select 
                    COUNT(STATION.CRIBBIN) AS BINS,
                    SUM(STATION.BINQUANTITY) AS QTY,
                    SUM({nullAssignment}(TotalPrice, 0)) AS COST ");
                filterBuilder.AppendFormat($@"
                FROM STATION
                    INNER JOIN CRIB ON STATION.CRIB = CRIB.CRIB                 
                WHERE
                    (STATION.DateLastIssue IS NULL OR STATION.DateLastIssue <= {{0}})     
                    AND (STATION.DateLastReceipt IS NULL OR STATION.DateLastReceipt <= {{0}}) 
                    AND STATION.Item IS NOT NULL
                    AND BinQuantity > 0
                    AND (STATION.Consignment IS NULL OR STATION.Consignment = 0)", deadDate);

                if (SiteFilterManager.IsSiteFilteringActive)
                {
                    if (GlobalSettingsCache.CribSecurity)
                        filterBuilder.AppendWhereSQL(" and", String.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.Id)));
                    else
                        filterBuilder.AppendWhereSQL(" and", String.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.EmployeeSiteID)));
                }

                // Parameters collected by the AppendFormat calls are passed along with the SQL
                // text to the "Base" connection.
                var results = SQLCommandDataTableParams.Execute(filterBuilder.GetFilterString(), "Base", filterBuilder.Parameters).AsEnumerable().ToList();
                // Column 2 is COST. SUM yields NULL when no bins match, and the cell's ToString is
                // then empty, so the "0" prefix turns it into "0" and the value 0. A sum such as
                // 1234.5 becomes "01234.5", which still parses as 1234.5.
                deadstockModel.DetailList.Add(new DeadstockGlobalDetail() { ValueName = MultiLanguageHelper.Localize("All"), Value = Convert.ToDecimal("0" + results[0].ItemArray[2].ToString()) });
                deadstockModel.DetailList.Add(new DeadstockGlobalDetail() { ValueName = MultiLanguageHelper.Localize("Consigned"), Value = Convert.ToDecimal("0" + results[1].ItemArray[2].ToString()) });
                deadstockModel.DetailList.Add(new DeadstockGlobalDetail() { ValueName = MultiLanguageHelper.Localize("NonConsigned"), Value = Convert.ToDecimal("0" + results[2].ItemArray[2].ToString()) });
            }

            // Drill level 2 groups dead-stock cost by parent site, falling back to the site's own
            // id when it has no parent.
            if (drillLevel == 2)
            {
                // This query is built as a plain string before going through the builder, so the
                // consignment option can be applied below by text replacement.
                string queryString = $@"
                select
                    {nullAssignment}(SITEPROFILE.ParentSiteID,SITEPROFILE.siteid) as ParentSite,
                    count(STATION.CRIBBIN) as bins,
                    SUM(STATION.QUANTITY) AS QTY,
                    SUM({nullAssignment}(TotalPrice, 0)) AS COST ";
                queryString += $@"
                FROM SITEPROFILE
                    LEFT OUTER JOIN CRIB ON SITEPROFILE.SITEID = CRIB.SITEID
                    LEFT OUTER JOIN STATION ON CRIB.CRIB = STATION.CRIB                 
                WHERE
                    (STATION.DateLastIssue IS NULL OR STATION.DateLastIssue <= {{0}})     
                    AND (STATION.DateLastReceipt IS NULL OR STATION.DateLastReceipt <= {{0}}) 
                    AND STATION.Item IS NOT NULL
                    AND BinQuantity > 0";

                // The same site restriction as level 1, but concatenated straight into the string
                // with " AND " because this path builds the SQL text itself.
                if (SiteFilterManager.IsSiteFilteringActive)
                {
                    if (GlobalSettingsCache.CribSecurity)
                        queryString += String.Format(" AND " + SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.Id));
                    else
                        queryString += String.Format(" AND " + SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.EmployeeSiteID));
                }

                // The GROUP BY repeats the same coalesce expression as the select list so that the
                // grouped column and the selected ParentSite match.
                queryString += string.Format($@" GROUP BY {nullAssignment}(SITEPROFILE.ParentSiteID,SITEPROFILE.siteid)");

                // The consignment test is added to the STATION join condition by replacing its
                // exact text. If the join's spelling changes, the replace silently does nothing
                // and the result falls back to all bins. An option value that matches neither
                // branch, such as All, leaves the query unfiltered.
                if (consignOption == SysHealthConsignmentOption.Consigned)
                    queryString = queryString.Replace("CRIB.CRIB = STATION.CRIB", "CRIB.CRIB = STATION.CRIB AND STATION.CONSIGNMENT = 1");
                if (consignOption == SysHealthConsignmentOption.NonConsigned)
                    queryString = queryString.Replace("CRIB.CRIB = STATION.CRIB", "CRIB.CRIB = STATION.CRIB AND (STATION.CONSIGNMENT IS NULL OR STATION.CONSIGNMENT = 0)");


                // The {0} placeholders are still literal here, since the string was never
                // formatted, and are filled from deadDate at this point.
                filterBuilder.AppendFormat(queryString, deadDate);
                var results = SQLCommandDataTableParams.Execute(filterBuilder.GetFilterString(), "Base", filterBuilder.Parameters).AsEnumerable().ToList();

                foreach (var item in results)
                {
                    // Column 0 is the parent-site name and column 3 is COST. Each group becomes
                    // one detail entry, and a NULL cost becomes 0 through the "0" prefix.
                    deadstockModel.DetailList.Add(new DeadstockGlobalDetail() { ValueName = item.ItemArray[0] as string, Value = Convert.ToDecimal("0" + item.ItemArray[3].ToString()) });
                }

            }

            return deadstockModel;
        }

        /// <summary>
        /// Redraws the dead-stock chart from posted strings. A non-empty category switches to the
        /// per-site drill using the posted consignment option. Otherwise the three-row totals are
        /// rebuilt and the option is ignored.
        /// </summary>
        public ActionResult RefreshDeadstock(string deaddate, string category, string consignmentOption)
        {
            var deadDate = Utils.GetDateFromString(deaddate);
            // An empty option means All. A non-numeric string makes Convert.ToInt32 throw a
            // FormatException. A number outside 0 to 2 is cast anyway, and in the drill query it
            // then matches neither replace branch, behaving like All.
            var consignOption = string.IsNullOrEmpty(consignmentOption) ? SysHealthConsignmentOption.All : (SysHealthConsignmentOption)Convert.ToInt32(consignmentOption);

            DeadstockGlobalSummary deadStockSummary;
            if (!string.IsNullOrEmpty(category))
                deadStockSummary = GetDeadStockResults(deadDate, 2, consignOption);
            else
                deadStockSummary = GetDeadStockResults(deadDate, 1, SysHealthConsignmentOption.All);

            return PartialView("_DeadstockChart", deadStockSummary);
        }

        /// <summary>
        /// Initial low-stock panel. The count conditions come from whatever Show flags a newly
        /// constructed LowStockGlobal carries.
        /// </summary>
        public ActionResult LowStockGlobal()
        {
            LowStockGlobal lowstockModel = new LowStockGlobal();

            GetLowStockTotals(lowstockModel);

            return PartialView("LowStockGlobal", lowstockModel);
        }


        /// <summary>
        /// Counts low-stock bins three ways (all, consigned, non-consigned) with UNION ALL, and
        /// appends one detail entry per row in that order.
        /// </summary>
        private static void GetLowStockTotals(LowStockGlobal lowstock)
        {
            SQLFilterBuilder filterBuilder = new SQLFilterBuilder();

            // StopOrdering <> 1 excludes bins flagged to stop ordering, and the helper's clause
            // supplies the low-stock conditions. Each union member calls the helper separately, so
            // all three share identical conditions.
            string queryString = $@"
            select
                COUNT(STATION.CRIBBIN) AS BINS
            FROM STATION
                INNER JOIN CRIB ON STATION.CRIB = CRIB.CRIB 
            WHERE
                StopOrdering <> 1                
                {GetLowstockParametersQuery(lowstock)}
                AND STATION.ITEM IS NOT NULL";

            // Site restriction for the first select; the flag and employee field used match those
            // in the dead-stock queries.
            if (SiteFilterManager.IsSiteFilteringActive)
            {
                if (GlobalSettingsCache.CribSecurity)
                    queryString += String.Format(" AND " + SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.Id));
                else
                    queryString += String.Format(" AND " + SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.EmployeeSiteID));
            }

            // Second member, limited to consigned bins. It must stay second because results[1] is
            // read as the Consigned value.
            queryString += $@" UNION ALL 
            select
                COUNT(STATION.CRIBBIN) AS BINS
            FROM STATION
                INNER JOIN CRIB ON STATION.CRIB = CRIB.CRIB 
            WHERE
                StopOrdering <> 1    
                AND STATION.Consignment = 1                        
                {GetLowstockParametersQuery(lowstock)}
                AND STATION.ITEM IS NOT NULL";

            if (SiteFilterManager.IsSiteFilteringActive)
            {
                if (GlobalSettingsCache.CribSecurity)
                    queryString += String.Format(" AND " + SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.Id));
                else
                    queryString += String.Format(" AND " + SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.EmployeeSiteID));
            }

            // Third member. A NULL consignment flag is treated as non-consigned, matching the
            // dead-stock query.
            queryString += $@" UNION ALL
            select
                COUNT(STATION.CRIBBIN) AS BINS
            FROM STATION
                INNER JOIN CRIB ON STATION.CRIB = CRIB.CRIB 
            WHERE
                StopOrdering <> 1
                AND (STATION.Consignment IS NULL OR STATION.Consignment = 0)                
                {GetLowstockParametersQuery(lowstock)}
                AND STATION.ITEM IS NOT NULL";


            if (SiteFilterManager.IsSiteFilteringActive)
            {
                if (GlobalSettingsCache.CribSecurity)
                    queryString += String.Format(" AND " + SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.Id));
                else
                    queryString += String.Format(" AND " + SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.EmployeeSiteID));
            }

            // No placeholders are used here, so Append is enough and the builder's parameter list
            // stays empty apart from anything Append itself adds.
            filterBuilder.Append(queryString);

            var results = SQLCommandDataTableParams.Execute(filterBuilder.GetFilterString(), "Base", filterBuilder.Parameters).AsEnumerable().ToList();
            // COUNT always returns a value, so these three rows are converted directly without the
            // "0" prefix used for sums elsewhere.
            lowstock.DetailList.Add(new LowStockGlobalDetail() { ValueName = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("All"), Value = Convert.ToInt32(results[0].ItemArray[0]) });
            lowstock.DetailList.Add(new LowStockGlobalDetail() { ValueName = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("Consigned"), Value = Convert.ToInt32(results[1].ItemArray[0]) });
            lowstock.DetailList.Add(new LowStockGlobalDetail() { ValueName = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("NonConsigned"), Value = Convert.ToInt32(results[2].ItemArray[0]) });
        }


        /// <summary>
        /// Per-parent-site low-stock counts for the drill view, one entry per group, with the
        /// consignment option applied by the same join-text replacement as the dead-stock drill.
        /// </summary>
        private static void GetLowstockSiteTotals(LowStockGlobal lowstock, SysHealthConsignmentOption consignOption)
        {
            string nullAssignment = DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL";
            SQLFilterBuilder filterBuilder = new SQLFilterBuilder();

            // The left outer joins start from SITEPROFILE, but the WHERE conditions on STATION
            // columns drop rows that have no station. The join text "CRIB.CRIB = STATION.CRIB"
            // must stay exactly as written for the Replace below to find it.
            string queryString = $@"
            select
                {nullAssignment}(SITEPROFILE.ParentSiteID,SITEPROFILE.siteid) as ParentSite,
                count(STATION.CRIBBIN) as bins
            FROM SITEPROFILE
               LEFT OUTER JOIN CRIB ON SITEPROFILE.SITEID = CRIB.SITEID
               LEFT OUTER JOIN STATION ON CRIB.CRIB = STATION.CRIB
            WHERE
                StopOrdering <> 1
                {GetLowstockParametersQuery(lowstock)}            
                AND STATION.ITEM IS NOT NULL";

            if (SiteFilterManager.IsSiteFilteringActive)
            {
                if (GlobalSettingsCache.CribSecurity)
                    queryString += String.Format(" AND " + SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.Id));
                else
                    queryString += String.Format(" AND " + SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.EmployeeSiteID));
            }

            // The site filter is appended before GROUP BY because it belongs to the WHERE clause;
            // appending it after the GROUP BY would produce invalid SQL.
            queryString += string.Format($@" GROUP BY {nullAssignment}(SITEPROFILE.ParentSiteID,SITEPROFILE.siteid)");

            if (consignOption == SysHealthConsignmentOption.Consigned)
                queryString = queryString.Replace("CRIB.CRIB = STATION.CRIB", "CRIB.CRIB = STATION.CRIB AND STATION.CONSIGNMENT = 1");
            if (consignOption == SysHealthConsignmentOption.NonConsigned)
                queryString = queryString.Replace("CRIB.CRIB = STATION.CRIB", "CRIB.CRIB = STATION.CRIB AND (STATION.CONSIGNMENT IS NULL OR STATION.CONSIGNMENT = 0)");

            filterBuilder.Append(queryString);

            var results = SQLCommandDataTableParams.Execute(filterBuilder.GetFilterString(), "Base", filterBuilder.Parameters).AsEnumerable().ToList();

            foreach (var item in results)
            {
                // Column 0 is the parent site and column 1 the bin count.
                lowstock.DetailList.Add(new LowStockGlobalDetail() { ValueName = item.ItemArray[0] as string, Value = Convert.ToInt32(item.ItemArray[1]) });
            }

        }

        /// <summary>
        /// Builds the low-stock condition fragment from the three Show flags, ORing the chosen
        /// tests and always excluding bins whose effective order point is -1. With no flag set it
        /// returns "AND 1=0", so every count comes back 0 instead of the query running with an
        /// empty group.
        /// </summary>
        private static string GetLowstockParametersQuery(LowStockGlobal lowstock)
        {
            string nullAssignment = DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL";

            if (!lowstock.ShowBinsAtCritical && !lowstock.ShowBinsAtZero && !lowstock.ShowBinsBelowMin)
                return "AND 1=0";

            StringBuilder whereClause = new StringBuilder();
            // Two parentheses open here: one encloses the OR group and one the whole fragment.
            // Both are closed by the final append.
            whereClause.Append("AND ((");

            if (lowstock.ShowBinsBelowMin)
                whereClause.AppendFormat($@"(STATION.binquantity < {nullAssignment}(STATION.OverrideOrderPoint, OrderPoint)) ");

            // "OR " is prefixed only when an earlier test was written, so the group never starts
            // with OR. For example, with only Critical and Zero set the group reads "(binquantity
            // < CriticalPoint)OR (BinQuantity = 0)".
            if (lowstock.ShowBinsAtCritical)
                whereClause.Append($@"{(lowstock.ShowBinsBelowMin == true ? "OR " : string.Empty)}(binquantity < CriticalPoint)");

            if (lowstock.ShowBinsAtZero)
                whereClause.Append($@"{((lowstock.ShowBinsBelowMin == true || lowstock.ShowBinsAtCritical == true) ? "OR " : string.Empty)}(BinQuantity = 0)");

            // The override order point wins when present, otherwise OrderPoint is used. For
            // example, with BelowMin and Zero set the full fragment is "AND (((STATION.binquantity
            // < ISNULL(STATION.OverrideOrderPoint, OrderPoint)) OR (BinQuantity = 0)) and
            // ISNULL(OverrideOrderPoint, OrderPoint) <> -1)" on a non-Oracle provider.
            whereClause.AppendFormat($@") and {nullAssignment}(OverrideOrderPoint, OrderPoint) <> -1)");

            return whereClause.ToString();
        }

        /// <summary>
        /// Redraws the low-stock chart. The three flags are taken from separate posted strings,
        /// overwriting the bound model's values, and drillcount chooses totals or per-site counts.
        /// </summary>
        public ActionResult RefreshLowStock(LowStockGlobal viewmodel, string BinsAtZero, string BinsCritical, string BinsBelowMin, string consignmentOption, string categoryArg, string drillcount)
        {
            // Same option parsing as RefreshDeadstock, but the option is used only on the per-site
            // path.
            var consignOption = string.IsNullOrEmpty(consignmentOption) ? SysHealthConsignmentOption.All : (SysHealthConsignmentOption)Convert.ToInt32(consignmentOption);


            // Convert.ToBoolean returns false for a null string, accepts "true" and "false" in any
            // letter case, and throws FormatException for anything else.
            viewmodel.ShowBinsAtCritical = Convert.ToBoolean(BinsCritical);
            viewmodel.ShowBinsAtZero = Convert.ToBoolean(BinsAtZero);
            viewmodel.ShowBinsBelowMin = Convert.ToBoolean(BinsBelowMin);
            
            // An empty drillcount counts as 0. Only a value of exactly 1 selects the per-site
            // counts; 0, 2 or any other number rebuilds the three totals.
            var drill = string.IsNullOrEmpty(drillcount) ? 0 : Convert.ToInt32(drillcount);

            if (drill != 1)
                GetLowStockTotals(viewmodel);
            else
                GetLowstockSiteTotals(viewmodel, consignOption);


            return PartialView("_LowStockChart", viewmodel);
        }

        /// <summary>
        /// Initial overstock panel, built from a new OverStockGlobal's default basis and
        /// replenishment cycle.
        /// </summary>
        public ActionResult OverStockGlobal()
        {
            OverStockGlobal overstockModel = new OverStockGlobal();

            GetOverstockValue(overstockModel);
            return PartialView("OverStockGlobal", overstockModel);
        }

        /// <summary>
        /// Computes overstock value three ways. A CTE first derives each station's average usage
        /// with nulls replaced by 0. Three UNION ALL selects then sum the basis-specific value for
        /// all, consigned and non-consigned rows.
        /// </summary>
        private static void GetOverstockValue(OverStockGlobal overstock)
        {
            SQLFilterBuilder filterBuilder = new SQLFilterBuilder();

            // AvgUsage adds the twelve Prev history columns, counting negative or NULL values as
            // 0, and divides the total by ReplenishmentCycle. For example, Prev1 = 10, Prev2 = -3
            // and Prev3 = 8 with the rest NULL give 18, and a cycle of 3 gives 6. A cycle of 0
            // makes the database division fail.
            string queryString = $@"
            With AverageUsage as (
                SELECT 
                    Crib.SiteID,
                    {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(STATION.Consignment, 0) AS Consignment,
	                {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(STATION.OnOrder, 0) AS OnOrder,
	                {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(STATION.Quantity, 0) AS Quantity,
                    {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(STATION.TotalPrice, 0) AS TotalPrice,
                    {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(STATION.Maximum, 0) AS Maximum,
	                ((CASE WHEN sh.prev1 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.prev1,0) END +
	                CASE WHEN sh.Prev2 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev2,0) END +
	                CASE WHEN sh.Prev3 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev3,0) END +
	                CASE WHEN sh.Prev4 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev4,0) END +
	                CASE WHEN sh.Prev5 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev5,0) END +
	                CASE WHEN sh.Prev6 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev6,0) END +
	                CASE WHEN sh.Prev7 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev7,0) END +
	                CASE WHEN sh.Prev8 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev8,0) END +
	                CASE WHEN sh.Prev9 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev9,0) END +
	                CASE WHEN sh.Prev10 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev10,0) END +
	                CASE WHEN sh.Prev11 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev11,0) END +
	                CASE WHEN sh.Prev12 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev12,0) END) / ";
            // ReplenishmentCycle is spliced in as text, so it must be an integer value by the time
            // the query is built.
            queryString += $"{overstock.ReplenishmentCycle}";
            // Only bins with an item and a positive quantity enter the CTE. The StationHistory and
            // INVENTRY joins are outer, so a station without history still appears with an average
            // of 0.
            queryString += @" ) as AvgUsage
                FROM STATION
	                inner join crib
		                on STATION.Crib = Crib.Crib
                    LEFT outer JOIN StationHistory sh
		                ON STATION.CribBin = sh.CribBin
                    LEFT outer JOIN INVENTRY
		                ON STATION.Item = INVENTRY.ItemNumber
                WHERE
	                item is not null and quantity > 0";

            // The site restriction goes inside the CTE, before its closing parenthesis, so all
            // three outer selects inherit it.
            if (SiteFilterManager.IsSiteFilteringActive)
            {
                if (GlobalSettingsCache.CribSecurity)
                    queryString += String.Format(" AND " + SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.Id));
                else
                    queryString += String.Format(" AND " + SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.EmployeeSiteID));
            }

            // The Utils helpers supply the summed expression and the filter for the chosen
            // OverstockBasis, and each select reuses them. Consignment was already coalesced to 0
            // in the CTE, so "Consignment = 0" also covers stations whose flag was NULL.
            queryString += $@")
            SELECT {Utils.GetOverstockSumValueClause(overstock.OverstockBasis)}
            FROM AverageUsage
            WHERE {(String)Utils.GetOverstockBasisWhereClause(overstock.OverstockBasis)}

            UNION ALL

            SELECT {Utils.GetOverstockSumValueClause(overstock.OverstockBasis)}
            FROM AverageUsage
            WHERE {(String)Utils.GetOverstockBasisWhereClause(overstock.OverstockBasis)} AND  Consignment = 1

            UNION ALL

            SELECT {Utils.GetOverstockSumValueClause(overstock.OverstockBasis)}
            FROM AverageUsage
            WHERE {(String)Utils.GetOverstockBasisWhereClause(overstock.OverstockBasis)} AND  Consignment = 0";

            // AppendFormat is called without arguments, so the query text should contain no brace
            // placeholders; any brace from the helpers would be read as format syntax.
            filterBuilder.AppendFormat(queryString);


            var results = SQLCommandDataTableParams.Execute(filterBuilder.GetFilterString(), "Base", filterBuilder.Parameters).AsEnumerable().ToList();
            // Rows are read by position into All, Consigned and NonConsigned. The "0" prefix turns
            // a NULL sum, which concatenates as an empty string, into 0.
            overstock.DetailList.Add(new OverStockGlobalDetail() { ValueName = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("All"), Value = Convert.ToDecimal("0" + results[0].ItemArray[0]) });
            overstock.DetailList.Add(new OverStockGlobalDetail() { ValueName = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("Consigned"), Value = Convert.ToDecimal("0" + results[1].ItemArray[0]) });
            overstock.DetailList.Add(new OverStockGlobalDetail() { ValueName = ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize("NonConsigned"), Value = Convert.ToDecimal("0" + results[2].ItemArray[0]) });
        }


        /// <summary>
        /// Builds a fresh overstock model from posted strings rather than binding one. Empty basis
        /// flags default to false and an empty cycle defaults to 1. drillcount 1 selects per-site
        /// detail; any other value selects the three totals.
        /// </summary>
        public ActionResult RefreshOverStock(string drillcount, string consignmentOption, string AvgUsage, string HardMax, string ReplCycle)
        {
            OverStockGlobal overstockModel = new OverStockGlobal();
            var consignOption = string.IsNullOrEmpty(consignmentOption) ? SysHealthConsignmentOption.All : (SysHealthConsignmentOption)Convert.ToInt32(consignmentOption);
            // The empty check runs first, so a missing value yields false; any other string still
            // has to parse as a boolean.
            overstockModel.AvgUsageBasis = !string.IsNullOrEmpty(AvgUsage) && Convert.ToBoolean(AvgUsage);
            overstockModel.HardMaxBasis = !string.IsNullOrEmpty(HardMax) && Convert.ToBoolean(HardMax);
            // Defaulting to 1 keeps the average-usage divisor non-zero when no cycle is posted; a
            // posted "0" is still accepted as is.
            overstockModel.ReplenishmentCycle = string.IsNullOrEmpty(ReplCycle) ? 1 : Convert.ToInt32(ReplCycle);

            var drill = string.IsNullOrEmpty(drillcount) ? 0 : Convert.ToInt32(drillcount);

            if (drill == 1)
                GetOverStockSiteDetail(overstockModel,consignOption);
            else
                GetOverstockValue(overstockModel);

            return PartialView("_OverStockChart", overstockModel);
        }

        /// <summary>
        /// Per-parent-site overstock value. It uses the same average-usage CTE plus a SITEPROFILE
        /// join, applies the consignment option as a CTE filter instead of a join-text replacement,
        /// and groups the basis sum by ParentSiteID.
        /// </summary>
        private static void GetOverStockSiteDetail(OverStockGlobal overstock, SysHealthConsignmentOption consignOption)
        {
            SQLFilterBuilder filterBuilder = new SQLFilterBuilder();

            // ParentSiteID falls back to the crib's own site id when the profile has no parent,
            // giving the grouping key used in the final select.
            string queryString = $@"
            With AverageUsage as (
                SELECT 
                    {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sp.ParentSiteID,sp.siteid) as ParentSiteID,
                    {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(STATION.Consignment, 0) AS Consignment,
	                {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(STATION.OnOrder, 0) AS OnOrder,
	                {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(STATION.Quantity, 0) AS Quantity,
                    {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(STATION.TotalPrice, 0) AS TotalPrice,
                    {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(STATION.Maximum, 0) AS Maximum,
	                ((CASE WHEN sh.prev1 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.prev1,0) END +
	                CASE WHEN sh.Prev2 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev2,0) END +
	                CASE WHEN sh.Prev3 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev3,0) END +
	                CASE WHEN sh.Prev4 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev4,0) END +
	                CASE WHEN sh.Prev5 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev5,0) END +
	                CASE WHEN sh.Prev6 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev6,0) END +
	                CASE WHEN sh.Prev7 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev7,0) END +
	                CASE WHEN sh.Prev8 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev8,0) END +
	                CASE WHEN sh.Prev9 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev9,0) END +
	                CASE WHEN sh.Prev10 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev10,0) END +
	                CASE WHEN sh.Prev11 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev11,0) END +
	                CASE WHEN sh.Prev12 < 0 THEN 0 ELSE {(DatabaseHelper.GetProvider().IsOracleProvider ? "NVL" : "ISNULL")}(sh.Prev12,0) END) / ";
            queryString += $"{overstock.ReplenishmentCycle}";
            queryString += @" ) as AvgUsage
                FROM STATION
	                inner join crib
		                on STATION.Crib = Crib.Crib
		            LEFT OUTER JOIN SITEPROFILE sp
			            ON sp.SiteID = Crib.SiteID
                    LEFT outer JOIN StationHistory sh
		                ON STATION.CribBin = sh.CribBin
                    LEFT outer JOIN INVENTRY
		                ON STATION.Item = INVENTRY.ItemNumber
                WHERE
	                item is not null and  quantity > 0 ";

            // The option's numeric value (0, 1 or 2) is passed to Utils, which returns the
            // consignment condition text appended here.
            queryString = queryString + " AND " + (String)Utils.GetConsignmentWhereClause(Convert.ToInt16(consignOption));

            if (SiteFilterManager.IsSiteFilteringActive)
            {
                if (GlobalSettingsCache.CribSecurity)
                    queryString += String.Format(" AND " + SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.Id));
                else
                    queryString += String.Format(" AND " + SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.EmployeeSiteID));
            }

            // Closes the CTE; the site filter must already be appended before this point.
            queryString += @" ) ";

            // The outer select is assembled piece by piece from the same Utils helpers as the
            // totals query, with ParentSiteID added as the group column.
            queryString += @"SELECT 
                ParentSiteID, ";
            queryString += Utils.GetOverstockSumValueClause(overstock.OverstockBasis);
            queryString += @" FROM AverageUsage
            WHERE ";
            queryString += (String)Utils.GetOverstockBasisWhereClause(overstock.OverstockBasis);
            queryString += @" GROUP BY ParentSiteID";


            filterBuilder.AppendFormat(queryString);


            var results = SQLCommandDataTableParams.Execute(filterBuilder.GetFilterString(), "Base", filterBuilder.Parameters).AsEnumerable().ToList();
            foreach (var item in results)
            {
                // Column 0 is the parent site id and column 1 the summed value, defaulting to 0
                // when NULL.
                overstock.DetailList.Add(new OverStockGlobalDetail() { ValueName = item.ItemArray[0] as string, Value = Convert.ToDecimal("0" + item.ItemArray[1].ToString()) });
            }
        }

        /// <summary>
        /// Loads the sync-age report template and, when site filtering is active, adds a vCrib
        /// variable holding the current employee's site filter text. The snapshot result is built
        /// from the request's HttpContext and the loaded report.
        /// </summary>
        public ActionResult StiViewerSnapshot()
        {
            StiReport stiReport = Utils.LoadReport("~/Content/Reports/ATRHoursSinceLastSync.mrt", null);

            // Adding in site restriction
            if (SiteFilterManager.IsSiteFilteringActive)
            {
                if (GlobalSettingsCache.CribSecurity)
                {
                    // The filter choice mirrors the SQL queries: employee Id under crib security,
                    // otherwise the employee's site ID, quoted into the filter's {0} slot.
                    stiReport.Dictionary.Variables.Add("vCrib", string.Format(SiteFilterManager.CreateSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.Id)));
                }
                else
                {
                    stiReport.Dictionary.Variables.Add("vCrib", string.Format(SiteFilterManager.CreateInSiteFilter("CRIB", "SITEID", "SITEID", "", ""), QuoteSqlValue(SecurityManager.Global.CurrentEmployee.EmployeeSiteID)));
                }
            }

            return StiMvcViewer.GetReportSnapshotResult(HttpContext, stiReport);
        }
        /// <summary>
        /// This action and the three after it hand the current HttpContext to the matching
        /// StiMvcViewer helper, which builds the response for the viewer's event, print, export and
        /// interaction requests.
        /// </summary>
        public ActionResult StiViewerEvent()
        {
            return StiMvcViewer.ViewerEventResult(HttpContext);
        }

        public ActionResult StiPrintReport()
        {
            return StiMvcViewer.PrintReportResult(HttpContext);
        }

        public FileResult StiExportReport()
        {
            return StiMvcViewer.ExportReportResult(HttpContext);
        }

        public ActionResult StiInteraction()
        {
            return StiMvcViewer.InteractionResult(HttpContext);
        }

        /// <summary>
        /// Builds a SQL string literal by wrapping the value in single quotes and doubling any
        /// embedded quote, so a'b becomes 'a''b'. A null value becomes an empty quoted literal.
        /// </summary>
        private static string QuoteSqlValue(object value)
        {
            return "'" + Convert.ToString(value).Replace("'", "''") + "'";
        }

        /// <summary>
        /// The numeric values are what the views post as consignmentOption, and the code casts that
        /// integer straight to this enum, so each number must keep its meaning.
        /// </summary>
        private enum SysHealthConsignmentOption
        {
            All = 0,
            Consigned = 1,
            NonConsigned = 2
        }
    }
}
