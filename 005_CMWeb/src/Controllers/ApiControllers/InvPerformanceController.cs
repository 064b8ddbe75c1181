/*
 * Serves two GET endpoints that return up to ten items ranked by one month's issue activity, each
 * paired with the same item's total for the month before. Each public action calls a private
 * builder, which writes a two-step SQL query for the active provider, runs it and returns the
 * rows; the action then maps every row onto a CriteriaPerformanceDto. One pair ranks by summed
 * CostSum and the other by summed ItemCount. Both count only ISSUE and ISSRT transactions, and the
 * top flag picks the highest or the lowest items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Data;

using CMWeb.Areas.Reports.Models.Dtos;
using ValviVik.CribMaster.Data;
using Csla.WORMapper;


namespace CMWeb.Controllers.ApiControllers
{
    /// <summary>
    /// Any origin, header and HTTP method may call these actions cross-origin.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class InvPerformanceController : ApiController
    {
        // GET api/<controller>
        public List<CriteriaPerformanceDto> GetTwoMonthTopItemsValue(DateTime twoMonthD, string siteID, string crib, bool top)
        {
            // Web API binds these simple parameters from the query string by name, so callers send
            // twoMonthD, siteID, crib and top; the date is handed on unchanged as the month to
            // rank.
            IList<DataRow> top10 = null;
            top10 = GetTopBottomItemsValue(twoMonthD, siteID, crib, top);
            List<CriteriaPerformanceDto> list = new List<CriteriaPerformanceDto>();
            foreach (DataRow row in top10)
            {
                list.Add(new CriteriaPerformanceDto()
                {
                    Item = row["Item"].ToString(),
                    ThisMonth = Convert.ToDouble(row["TMValue"]),
                    LastMonth = Convert.ToDouble(row["LMValue"])
                });
            }
            return list;
        }

        // GET api/<controller>
        public List<CriteriaPerformanceDto> GetTwoMonthTopItemsIssued(DateTime twoMonthI, string siteID, string crib, bool top)
        {
            // This action takes twoMonthI rather than twoMonthD, and the values it returns are
            // summed item counts, not cost.
            IList<DataRow> top10 = null;
            top10 = GetTopBottomItemsIssues(twoMonthI, siteID, crib, top);
            List<CriteriaPerformanceDto> list = new List<CriteriaPerformanceDto>();
            // TMIssues and LMIssues are counts from ItemCount, but they are returned through the
            // same ThisMonth and LastMonth double fields as the cost figures.
            foreach (DataRow row in top10)
            {
                list.Add(new CriteriaPerformanceDto()
                {
                    Item = row["Item"].ToString(),
                    ThisMonth = Convert.ToDouble(row["TMIssues"]),
                    LastMonth = Convert.ToDouble(row["LMIssues"])
                });
            }
            return list;
        }

        //		TOP 10 ITEM Data
        private static IList<DataRow> GetTopBottomItemsValue(DateTime month, string siteIDs, string cribs, bool bTop = true)
        {
            // The provider-specific SQL text goes into one builder, and its text and
            // cmd.Parameters are executed together at the end.
            SQLFilterBuilder cmd = new SQLFilterBuilder();
            // Oracle has no TOP, so the grouped and sorted rows sit in an inline view and ROWNUM
            // <= 10 is applied outside it; ROWNUM is assigned before ORDER BY, so filtering at the
            // same level would keep ten unsorted rows.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
            {
                cmd.Append(@"WITH ThisMonthUsage AS (
                        SELECT o.*
                        FROM (  SELECT
		                            Item, 
		                            SUM(NVL(CostSum,0)) as TMValue
	                            FROM XTransMonth
	                            WHERE (TypeDescription = 'ISSUE' OR TypeDescription = 'ISSRT') ");

                // Site and crib filters apply to this month here and to last month in
                // LastMonthUsage, so both totals cover the same sites and cribs.
                if (!string.IsNullOrEmpty(siteIDs))
                    cmd.AppendWhereSQL("AND", Utils.GetSiteInClause(siteIDs));

                if (!string.IsNullOrEmpty(cribs))
                    cmd.AppendWhereSQL("AND", Utils.GetCribInClause(cribs));

                // Only rows whose TransDate equals the supplied value exactly are summed, with no
                // date range, so the caller's DateTime must match the stored value, time part
                // included.
                cmd.AppendFormat(" AND TransDate = {0}", month);

                cmd.Append(@"    GROUP BY Item 
                                    ORDER BY TMValue ");
                // With bTop false the sort stays ascending, so the ten lowest-valued items are
                // kept instead of the ten highest.
                if (bTop)
                    cmd.Append("DESC");

                cmd.Append(" ) o WHERE ROWNUM <= 10 ");
                // LastMonthUsage joins back to the ranked items, so previous-month totals are
                // summed only for those ten items and not for the whole table.
                cmd.Append(@")
                        , LastMonthUsage AS(
                            SELECT  XTransMonth.Item,
                                    sum(NVL(CostSum,0)) AS LMValue
                            FROM  ThisMonthUsage
                                	INNER JOIN XTransMonth ON ThisMonthUsage.Item = XTransMonth.Item
                            WHERE (TypeDescription = 'ISSUE' OR TypeDescription = 'ISSRT')");

                if (!string.IsNullOrEmpty(siteIDs))
                    cmd.AppendWhereSQL("AND", Utils.GetSiteInClause(siteIDs));

                if (!string.IsNullOrEmpty(cribs))
                    cmd.AppendWhereSQL("AND", Utils.GetCribInClause(cribs));

                // AddMonths(-1) steps back one calendar month and clamps the day to the end of a
                // shorter month, and that derived value must equal TransDate exactly for a row to
                // count.
                cmd.AppendFormat(" AND TransDate = {0}", month.AddMonths(-1));
                // The LEFT OUTER JOIN keeps every ranked item even when it had no issues last
                // month, and NVL turns that missing LMValue into 0.
                cmd.Append(@"    GROUP BY XTransMonth.Item )
                            SELECT ThisMonthUsage.Item,
                                ThisMonthUsage.TMValue,
                                NVL(LastMonthUsage.LMValue,0) as LMValue
                            FROM  ThisMonthUsage
                            LEFT OUTER JOIN LastMonthUsage ON ThisMonthUsage.Item = LastMonthUsage.Item");

            }
            else
            {
                // Outside Oracle, TOP 10 together with ORDER BY inside the CTE does the ranking in
                // one step; the (nolock) hint reads XTransMonth without taking shared locks.
                cmd.Append(@"WITH ThisMonthUsage AS (
	                            SELECT TOP 10
		                            Item, 
		                            SUM(isnull(CostSum,0)) as TMValue
	                            FROM XTransMonth (nolock)
	                            WHERE (TypeDescription = 'ISSUE' OR TypeDescription = 'ISSRT') ");

                if (!string.IsNullOrEmpty(siteIDs))
                    cmd.AppendWhereSQL("AND", Utils.GetSiteInClause(siteIDs));

                if (!string.IsNullOrEmpty(cribs))
                    cmd.AppendWhereSQL("AND", Utils.GetCribInClause(cribs));

                cmd.AppendFormat(" AND TransDate = {0}", month);

                cmd.Append(@"    GROUP BY Item 
                                    ORDER BY TMValue ");
                if (bTop)
                    cmd.Append("DESC");

                cmd.Append(@")
                                , LastMonthUsage AS(
                                SELECT  XTransMonth.Item,
                                        sum(isnull(CostSum,0)) AS LMValue
                                FROM  ThisMonthUsage
                                	    INNER JOIN XTransMonth ON ThisMonthUsage.Item = XTransMonth.Item
                                WHERE (TypeDescription = 'ISSUE' OR TypeDescription = 'ISSRT')");

                if (!string.IsNullOrEmpty(siteIDs))
                    cmd.AppendWhereSQL("AND", Utils.GetSiteInClause(siteIDs));

                if (!string.IsNullOrEmpty(cribs))
                    cmd.AppendWhereSQL("AND", Utils.GetCribInClause(cribs));

                // This is the same one-month-back value as in the Oracle branch, so both providers
                // compare the same pair of months.
                cmd.AppendFormat(" AND TransDate = {0}", month.AddMonths(-1));
                // isnull does the job that NVL does in the Oracle branch: an item absent from last
                // month reports 0.
                cmd.Append(@"    GROUP BY XTransMonth.Item )
                                SELECT ThisMonthUsage.Item,
                                    ThisMonthUsage.TMValue,
                                    isnull(LastMonthUsage.LMValue,0) as LMValue
                                FROM  ThisMonthUsage
                                LEFT OUTER JOIN LastMonthUsage ON ThisMonthUsage.Item = LastMonthUsage.Item");
            }

            // AsEnumerable().ToList() copies the result rows into a list the calling action can
            // iterate after the query has run.
            return SQLCommandDataTableParams.Execute(cmd.GetFilterString(), "Base", cmd.Parameters).AsEnumerable().ToList();
        }

        //		TOP 10 ITEM Data
        private static IList<DataRow> GetTopBottomItemsIssues(DateTime month, string siteIDs, string cribs, bool bTop = true)
        {
            // The query has the same shape as GetTopBottomItemsValue, but it ranks and sums
            // ItemCount, so the TMIssues and LMIssues columns hold quantities issued, not cost.
            SQLFilterBuilder cmd = new SQLFilterBuilder();
            if (DatabaseHelper.GetProvider().IsOracleProvider)
            {
                cmd.Append(@"WITH ThisMonthUsage AS (
                        SELECT o.*
                        FROM (  SELECT
		                            Item, 
		                            SUM(NVL(ItemCount,0)) AS TMIssues
	                            FROM XTransMonth
	                            WHERE (TypeDescription = 'ISSUE' OR TypeDescription = 'ISSRT') ");

                if (!string.IsNullOrEmpty(siteIDs))
                    cmd.AppendWhereSQL("AND", Utils.GetSiteInClause(siteIDs));

                if (!string.IsNullOrEmpty(cribs))
                    cmd.AppendWhereSQL("AND", Utils.GetCribInClause(cribs));

                cmd.AppendFormat(" AND TransDate = {0}", month);

                cmd.Append(@"    GROUP BY Item 
                                ORDER BY TMIssues ");
                if (bTop)
                    cmd.Append("DESC");

                // The ten-row cut comes after the inner ORDER BY here too, so ascending or
                // descending order decides which ten items survive.
                cmd.Append(" ) o WHERE ROWNUM <= 10 ");
                cmd.Append(@")
                            , LastMonthUsage AS(
                                SELECT  XTransMonth.Item,
                                        sum(NVL(ItemCount,0)) AS LMIssues
                                FROM  ThisMonthUsage
                                		INNER JOIN XTransMonth ON ThisMonthUsage.Item = XTransMonth.Item
                                WHERE (TypeDescription = 'ISSUE' OR TypeDescription = 'ISSRT')");

                if (!string.IsNullOrEmpty(siteIDs))
                    cmd.AppendWhereSQL("AND", Utils.GetSiteInClause(siteIDs));

                if (!string.IsNullOrEmpty(cribs))
                    cmd.AppendWhereSQL("AND", Utils.GetCribInClause(cribs));

                // Site and crib filters are repeated for the previous month, so both counts cover
                // the same sites and cribs.
                cmd.AppendFormat(" AND TransDate = {0}", month.AddMonths(-1));
                cmd.Append(@"    GROUP BY XTransMonth.Item )
                            SELECT ThisMonthUsage.Item,
                                ThisMonthUsage.TMIssues,
	                            NVL(LastMonthUsage.LMIssues,0) as LMIssues
                            FROM  ThisMonthUsage
                                LEFT OUTER JOIN LastMonthUsage ON ThisMonthUsage.Item = LastMonthUsage.Item");

            }
            else
            {
                cmd.AppendFormat(@"WITH ThisMonthUsage AS (
	                            SELECT TOP 10
		                            Item, 
		                            sum(isnull(ItemCount,0)) as TMIssues
	                            FROM XTransMonth (nolock)
	                            WHERE (TypeDescription = 'ISSUE' OR TypeDescription = 'ISSRT') ");

                if (!string.IsNullOrEmpty(siteIDs))
                    cmd.AppendWhereSQL("AND", Utils.GetSiteInClause(siteIDs));

                if (!string.IsNullOrEmpty(cribs))
                    cmd.AppendWhereSQL("AND", Utils.GetCribInClause(cribs));

                cmd.AppendFormat(" AND TransDate = {0}", month);

                cmd.Append(@"    GROUP BY Item 
                                ORDER BY TMIssues ");
                if (bTop)
                    cmd.Append("DESC");

                cmd.Append(@")
                            , LastMonthUsage AS(
                                SELECT  XTransMonth.Item,
                                        sum(isnull(ItemCount,0)) AS LMIssues
                                FROM  ThisMonthUsage
                                		INNER JOIN XTransMonth ON ThisMonthUsage.Item = XTransMonth.Item
                                WHERE (TypeDescription = 'ISSUE' OR TypeDescription = 'ISSRT')");

                if (!string.IsNullOrEmpty(siteIDs))
                    cmd.AppendWhereSQL("AND", Utils.GetSiteInClause(siteIDs));

                if (!string.IsNullOrEmpty(cribs))
                    cmd.AppendWhereSQL("AND", Utils.GetCribInClause(cribs));

                cmd.AppendFormat(" AND TransDate = {0}", month.AddMonths(-1));
                cmd.Append(@"    GROUP BY XTransMonth.Item )
                            SELECT ThisMonthUsage.Item,
                                ThisMonthUsage.TMIssues,
	                            isnull(LastMonthUsage.LMIssues,0) as LMIssues
                            FROM  ThisMonthUsage
                                LEFT OUTER JOIN LastMonthUsage ON ThisMonthUsage.Item = LastMonthUsage.Item");

            }
            // The returned rows carry Item, TMIssues and LMIssues, and those are the exact column
            // names GetTwoMonthTopItemsIssued reads.
            return SQLCommandDataTableParams.Execute(cmd.GetFilterString(), "Base", cmd.Parameters).AsEnumerable().ToList();
        }
    }
}
