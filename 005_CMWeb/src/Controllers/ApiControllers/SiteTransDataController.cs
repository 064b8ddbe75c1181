/*
 * Serves transaction dashboard data as DTO lists: per-day totals for a date range, per-site map
 * features that count cribs in three weekly-rate bands, per-crib totals, the ten highest or lowest
 * items, and one item's transaction history. Each public action calls one private query method.
 * That method builds provider-specific SQL (Oracle or SQL Server) in a SQLFilterBuilder, runs it
 * against "Base" with the builder's collected parameters, and returns DataRows, which the action
 * maps column by column. Boolean flags switch between CostSum and ItemCount. Queries narrow by an
 * explicit site or crib when one is given, otherwise by the user's active site filter.
 */
using CMWeb.Areas.Reports.Models;
using CMWeb.Areas.Reports.Models.Dtos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using Csla.WORMapper;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data.Util;

namespace CMWeb.Controllers.ApiControllers
{
    /// <summary>
    /// Cross-origin requests are accepted from any origin, with any header and any HTTP method.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class SiteTransDataController : ApiController
    {
        /// <summary>
        /// Returns one entry per day that has rows, ordered by day. Sales holds either the summed
        /// CostSum or the summed ItemCount, depending on bValue. Both branches fill the same DTO
        /// shape, so callers read SaleDate/Sales in either mode.
        /// </summary>
        public List<CriteriaSalesDaysDto> GetDaySalesForDateRange(DateTime startDate, DateTime endDate, string siteID,
            bool bValue)
        {
            IList<DataRow> rows = null;
            var salesResults = new List<CriteriaSalesDaysDto>();
            double totalSales = 0;

            if (bValue) //request sales-dollars
            {
                rows = GetSalesForDateRange(startDate, endDate, siteID);

                foreach (var row in rows)
                {
                    salesResults.Add(new CriteriaSalesDaysDto
                    {
                        SaleDate = row["SaleDate"].ToString(),
                        Sales = Convert.ToDouble(row["Sales"])
                    });
                    totalSales += Convert.ToDouble(row["Sales"]);
                }
            }
            else //request usage-counts
            {
                rows = GetUsageForDateRange(startDate, endDate, siteID);

                foreach (var row in rows)
                {
                    salesResults.Add(new CriteriaSalesDaysDto
                    {
                        SaleDate = row["UsageDate"].ToString(),
                        Sales = Convert.ToDouble(row["Usage"])
                    });
                    totalSales += Convert.ToDouble(row["Usage"]);
                }
            }

            // The comparison is between two ToString outputs: the row's date value and startDate.
            // Padding therefore happens whenever the first returned day differs from startDate,
            // including when startDate carries a time of day. An empty result is returned empty,
            // and days missing later in the range are not filled in.
            if (salesResults.Count > 0)
            {
                // fill a 0 for a missing start day
                if (salesResults[0].SaleDate != startDate.ToString())
                    salesResults.Insert(0, new CriteriaSalesDaysDto {SaleDate = startDate.ToString(), Sales = 0});
            }

            return salesResults;
        }


        /// <summary>
        /// Produces one map feature per site. Each feature carries counts of the site's cribs whose
        /// weekly issue rate falls above, between or below the two configured limits. The counts
        /// come from GetCribsSalePerformanceBySite with the same bValue.
        /// </summary>
        public MapFeaturesDto GetTransValueMapData(DateTime startDate, DateTime endDate, bool bValue)
        {
            IList<DataRow> rows = null;
            var features = new List<Feature>();

            rows = GetCribsSalePerformanceBySite(startDate, endDate, bValue);

            foreach (var row in rows)
            {
                var valuesLabels = bValue
                    ? new[] {"Sales > $", " < Sales < ", "Sales < $"}
                    : new[] {"Usage > ", " < Usage < ", "Usage < "};

                var tooltipLines = new string[valuesLabels.Length+1];
                var values = new double[valuesLabels.Length];
                double total = 0;

                // This reads the same setting and default that GetCribsSalePerformanceBySite uses
                // for its thresholds, so the tooltip labels match the bands counted in SQL. The
                // value must contain a '-' so that ranges has two parts; ranges[0] is the lower
                // limit and ranges[1] the upper.
                var rangesString = bValue
                    ? GlobalSettingsCache.Get("Dashboard", "RangeLimitsSales", "10-500")
                    : GlobalSettingsCache.Get("Dashboard", "RangeLimitsUsage", "5-100");
                var ranges = rangesString.Split('-');

                string siteID = row["SiteID"].ToString();
                // With "10-500" in value mode, the lines after the bold site ID read "Sales > $500
                // : ( 3 cribs )", "$10 < Sales < $500: ( 2 cribs )" and "Sales < $10 : ( 1 cribs
                // )". In usage mode with "5-100", the same lines appear without "$". All lines are
                // joined with "\n".
                tooltipLines[0] = "<b>" + row["SiteID"].ToString() + "</b>";
                if (bValue)
                {
                    tooltipLines[1] = valuesLabels[0] + ranges[1] + " : ( " + Convert.ToInt16(row["num_cribs_above"]) + " cribs )";
                    tooltipLines[2] = "$" + ranges[0] + valuesLabels[1] + "$" + ranges[1] + ": ( " +
                                      Convert.ToInt16(row["num_cribs_middle"]) + " cribs )";
                    tooltipLines[3] = valuesLabels[2] + ranges[0] + " : ( " + Convert.ToInt16(row["num_cribs_below"]) + " cribs )";
                }
                else
                {
                    tooltipLines[1] = valuesLabels[0] + ranges[1] + " : ( " + Convert.ToInt16(row["num_cribs_above"]) + " cribs )";
                    tooltipLines[2] = ranges[0] + valuesLabels[1] + ranges[1] + ": ( " +
                                      Convert.ToInt16(row["num_cribs_middle"]) + " cribs )";
                    tooltipLines[3] = valuesLabels[2] + ranges[0] + " : ( " + Convert.ToInt16(row["num_cribs_below"]) + " cribs )";
                }
                // values keeps the above, middle, below order of the tooltip lines. total is their
                // sum, which is the number of cribs counted for the site; counts of 3, 2 and 1
                // give 6. Convert.ToInt16 throws on counts above 32767.
                values[0] = Convert.ToInt16(row["num_cribs_above"]);
                values[1] = Convert.ToInt16(row["num_cribs_middle"]);
                values[2] = Convert.ToInt16(row["num_cribs_below"]);
                total = values[0] + values[1] + values[2];

                var tooltip = string.Join("\n", tooltipLines);
                // Longitude comes first and latitude second. The query returns 0 for sites with no
                // stored coordinates.
                var coordinates = new double[]
                {
                    Convert.ToDouble(row["Longitude"]),
                    Convert.ToDouble(row["Latitude"])
                };

                var feature = new Feature
                {
                    geometry = new Geometry
                    {
                        coordinates = coordinates
                    },
                    properties = new properties
                    {
                        tooltip = tooltip,
                        total = total,
                        id = siteID,
                        values = values
                    }
                };
                features.Add(feature);
            }

            var mapDto = new MapFeaturesDto
            {
                features = features
            };

            return mapDto;
        }

        /// <summary>
        /// Maps each per-crib row to a DTO: crib number, name, crib type description, summed value
        /// and quantity. Row order is kept from the query, largest first by value or by quantity
        /// according to bTrnValue. Convert.ToInt16 throws on crib numbers above 32767.
        /// </summary>
        public List<CribTransDetailDto> GetATRTransList(DateTime startDate, DateTime endDate, string siteID,
            bool bTrnValue)
        {
            IList<DataRow> rows = null;

            rows = GetCribTransList(startDate, endDate, siteID, bTrnValue);

            var cribTransList = new List<CribTransDetailDto>();
            foreach (var row in rows)
                cribTransList.Add(new CribTransDetailDto
                {
                    Crib = Convert.ToInt16(row["Crib"]),
                    TrnValue = Convert.ToDouble(row["Value"]),
                    TrnQty = Convert.ToInt32(row["Qty"]),
                    Name = row["Name"].ToString(),
                    Type = row["Type"].ToString()
                });

            return cribTransList;
        }

        /// <summary>
        /// Returns up to ten items ranked by summed value or quantity, highest first when bTop is
        /// true and lowest first otherwise. A positive crib narrows the ranking to that crib;
        /// otherwise siteID narrows it when given.
        /// </summary>
        public List<TopBottomItemDto> GetTopBottomItems(string siteID, int? crib, DateTime startDate, DateTime endDate, bool bTop, bool bValue)
        {
            IList<DataRow> rows = null;
            var topBottomList = new List<TopBottomItemDto>();
            
            rows = GetTopBottomItemsData(siteID, crib, startDate, endDate, bTop, bValue);
            
            foreach (var row in rows)
                topBottomList.Add(new TopBottomItemDto
                {
                    Item = row["Item"].ToString(),
                    Value = Convert.ToDouble(row["Value"]),
                    Qty = Convert.ToInt32(row["Qty"]),
                    Name = row["Name"].ToString()
                });

            return topBottomList;
        }

        /// <summary>
        /// Returns one DTO per TRANS row for the item, newest transaction number first. Type comes
        /// from TypeDescription and Price from the Cost column, with nulls already turned into 0 by
        /// the query.
        /// </summary>
        public List<TransDto> GetItemTransactions(string siteID, int? crib, string item)
        {
            IList<DataRow> rows = null;
            var transList = new List<TransDto>();

            rows = GetItemTransData(siteID, crib, item);

            foreach (var row in rows)
            {
                transList.Add(new TransDto
                {
                    TransDate = Convert.ToDateTime(row["TransDate"]),
                    CribBin = row["CribBin"].ToString(),
                    Employee = row["Employee"].ToString(),
                    IssuedTo = row["IssuedTo"].ToString(),
                    Item = row["Item"].ToString(),
                    Quantity = Convert.ToInt32(row["Quantity"]),
                    BinQty = Convert.ToInt32(row["BinQty"]),
                    Type = row["TypeDescription"].ToString(),
                    Price = Convert.ToDouble(row["Cost"])
                });
            }

            return transList;
        }

        /// <summary>
        /// Sums CostSum per calendar day across the chosen site or sites, ordered by day ascending.
        /// GetDaySalesForDateRange relies on that order, since it treats the first row as the
        /// earliest day.
        /// </summary>
        private static IList<DataRow> GetSalesForDateRange(DateTime startDate, DateTime endDate, string siteID)
        {
            var sb = new SQLFilterBuilder();

            // Both branches strip the time of day so that all rows of one day group together:
            // TRUNC on Oracle, and DATEADD/DATEDIFF from day zero on SQL Server. WHERE (1=1) lets
            // every later condition start with AND.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                sb.Append(@"SELECT 
	                                TO_DATE(TRUNC(TransDate)) as SaleDate,
	                                SUM(NVL(CostSum,0)) as Sales
	                            FROM XTransDay
	                            WHERE (1=1) ");
            else
                sb.Append(@"SELECT 
	                                DATEADD(DAY, DATEDIFF(DAY, 0, TransDate), 0) as SaleDate,
	                                SUM(isnull(CostSum,0)) as Sales
	                            FROM XTransDay (nolock)
	                            WHERE (1=1) ");

            // An explicit siteID becomes an IN clause built by Utils. Without one, the user's site
            // filter applies only while site filtering is active; otherwise all sites are summed.
            if (!string.IsNullOrEmpty(siteID))
                sb.AppendWhereSQL("AND", Utils.GetSiteInClause(siteID));
            else if (SiteFilterManager.IsSiteFilteringActive)
                sb.AppendWhereSQL("AND", Utils.GetSiteIDFilterString(""));

            // The dates go through AppendFormat, and the builder's Parameters are passed to
            // Execute with the text. Both bounds are inclusive.
            sb.AppendFormat(" AND TransDate >= {0} AND TransDate <= {1}", startDate, endDate);

            // The GROUP BY repeats the day expression of the SELECT for the same provider; the two
            // must stay identical for grouping by day to work.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                sb.Append(@" GROUP BY TO_DATE(TRUNC(TransDate)) 
                                ORDER BY SaleDate ");
            else
                sb.Append(@" GROUP BY DATEADD(DAY, DATEDIFF(DAY, 0, TransDate), 0) 
                                ORDER BY SaleDate ");

            return SQLCommandDataTableParams.Execute(sb.GetFilterString(), "Base", sb.Parameters).AsEnumerable()
                .ToList();
        }

        /// <summary>
        /// Mirrors GetSalesForDateRange, but sums ItemCount and names the columns UsageDate and
        /// Usage, which GetDaySalesForDateRange reads in usage mode.
        /// </summary>
        private static IList<DataRow> GetUsageForDateRange(DateTime startDate, DateTime endDate, string siteID)
        {
            var sb = new SQLFilterBuilder();

            if (DatabaseHelper.GetProvider().IsOracleProvider)
                sb.Append(@"SELECT 
	                                TO_DATE(TRUNC(TransDate)) as UsageDate,
	                                SUM(NVL(ItemCount,0)) as Usage
	                            FROM XTransDay
	                            WHERE (1=1) ");
            else
                sb.Append(@"SELECT 
	                                DATEADD(DAY, DATEDIFF(DAY, 0, TransDate), 0) as UsageDate,
	                                SUM(isnull(ItemCount,0)) as Usage
	                            FROM XTransDay (nolock)
	                            WHERE (1=1) ");

            if (!string.IsNullOrEmpty(siteID))
                sb.AppendWhereSQL("AND", Utils.GetSiteInClause(siteID));
            else if (SiteFilterManager.IsSiteFilteringActive)
                sb.AppendWhereSQL("AND", Utils.GetSiteIDFilterString(""));

            sb.AppendFormat(" AND TransDate >= {0} AND TransDate <= {1}", startDate, endDate);

            if (DatabaseHelper.GetProvider().IsOracleProvider)
                sb.Append(@" GROUP BY TO_DATE(TRUNC(TransDate)) 
                                ORDER BY UsageDate ");
            else
                sb.Append(@" GROUP BY DATEADD(DAY, DATEDIFF(DAY, 0, TransDate), 0) 
                                ORDER BY UsageDate ");

            return SQLCommandDataTableParams.Execute(sb.GetFilterString(), "Base", sb.Parameters).AsEnumerable()
                .ToList();
        }

        /// <summary>
        /// Returns one row per site with its name, longitude, latitude and three crib counts. A CTE
        /// first computes each crib's weekly rate over ISSUE and ISSRT transactions in the range.
        /// The outer query then counts every crib of the site into one band by that rate. bValue
        /// picks COSTSUM or ItemCount as the summed column.
        /// </summary>
        private static IList<DataRow> GetCribsSalePerformanceBySite(DateTime startDate, DateTime endDate, bool bValue)
        {
            var sb = new SQLFilterBuilder();

            // The sum is divided by totalDays / 7 to give a weekly rate. A 14-day range divides by
            // 2, so a sum of 300 becomes 150. A zero-length range divides by 1, and a 3.5-day
            // range divides by 0.5, doubling the sum.
            var totalDays = (endDate - startDate).TotalDays;
            var transValueColumn = bValue ? "COSTSUM" : "ItemCount";

            var rangesString = bValue
                ? GlobalSettingsCache.Get("Dashboard", "RangeLimitsSales", "10-500")
                : GlobalSettingsCache.Get("Dashboard", "RangeLimitsUsage", "5-100");
            var ranges = rangesString.Split('-');

            // Two forms of the user's site filter are needed. The first is unaliased and joins the
            // CTE's conditions with AND. The second uses the crib alias "c" and opens the outer
            // query's WHERE. Both are empty when site filtering is inactive.
            var filterSiteWhere = !SiteFilterManager.IsSiteFilteringActive
                ? ""
                : "AND " + Utils.GetSiteIDFilterString("");

            var filterSiteWhere2 = !SiteFilterManager.IsSiteFilteringActive
                ? ""
                : "WHERE " + Utils.GetSiteIDFilterString("c");

            if (DatabaseHelper.GetProvider().IsOracleProvider)
            {
                // In the Oracle text, {0} is the summed column and {1} is totalDays. The SQL
                // Server branch swaps the placeholder numbers but produces the same expression.
                sb.Append(string.Format(@"with transdata as (
                    select SITEID, CRIB,
                        sum({0}) / (case when {1} = 0 then 1 else {1} / CAST(7 AS float) end) as WEEKLY_COST_SUM
                    from XTRANSDAY ", transValueColumn, totalDays));

                sb.AppendFormat(
                    " where TRANSDATE >= {0} and TRANSDATE <= {1} ", startDate, endDate);
                // Bands with limits "10-500": a weekly rate of 10 or less counts as below, more
                // than 10 up to 500 as middle, and more than 500 as above. Cribs with no matching
                // transactions get a null rate through the left join, and NVL makes that 0, so
                // they count as below. Only cribs whose site has a SiteProfile row are counted.
                sb.Append(string.Format(
                    @" AND (XTRANSDAY.TypeDescription = 'ISSUE' OR XTRANSDAY.TypeDescription = 'ISSRT') {0} 
                        group by SITEID, CRIB
                    )
                    select c.SITEID, MAX(sp.SITENAME) as Name, NVL(MAX(sp.LONGITUDE), 0) as longitude, NVL(MAX(sp.LATITUDE), 0) as latitude,
                    count(case when NVL(td.WEEKLY_COST_SUM, 0) <= {1}
                        then 1 else NULL end) num_cribs_below,
                    count(case when NVL(td.WEEKLY_COST_SUM, 0) > {1} and NVL(td.WEEKLY_COST_SUM, 0) <= {2} 
                        then 1 else NULL end) num_cribs_middle,
                    count(case when NVL(td.WEEKLY_COST_SUM, 0) > {2}
                        then 1 else NULL end) num_cribs_above
                    from crib c
                        inner join SiteProfile sp on sp.siteid = c.siteid
                        left outer join transdata td on  td.crib = c.crib
                    {3}
                    group by c.SITEID
                    order by 1",
                    filterSiteWhere, ranges[0], ranges[1], filterSiteWhere2));
            }
            else
            {
                // This is the same query as the Oracle branch, with ISNULL in place of NVL.
                sb.Append(string.Format(@"with transdata as (
                    select SITEID, CRIB,
                        sum({1}) / (case when {0} = 0 then 1 else {0} / CAST(7 AS float) end) as WEEKLY_COST_SUM
                    from XTRANSDAY ", totalDays, transValueColumn));

                sb.AppendFormat(
                    " where TRANSDATE >= {0} and TRANSDATE <= {1} ", startDate, endDate);
                sb.Append(string.Format(
                    @" AND (XTRANSDAY.TypeDescription = 'ISSUE' OR XTRANSDAY.TypeDescription = 'ISSRT') {0} 
                    group by SITEID, CRIB
                )
                select c.SITEID, MAX(sp.SITENAME) as Name, ISNULL(MAX(sp.LONGITUDE), 0) as longitude, ISNULL(MAX(sp.LATITUDE), 0) as latitude,
                count(case when isnull(td.WEEKLY_COST_SUM, 0) <= {1}
                    then 1 else NULL end) num_cribs_below,
                count(case when isnull(td.WEEKLY_COST_SUM, 0) > {1} and isnull(td.WEEKLY_COST_SUM, 0) <= {2} 
                    then 1 else NULL end) num_cribs_middle,
                count(case when isnull(td.WEEKLY_COST_SUM, 0) > {2}
                    then 1 else NULL end) num_cribs_above
                from crib c
                    inner join SiteProfile sp on sp.siteid = c.siteid
                    left outer join transdata td on  td.crib = c.crib
                {3}
                group by c.SITEID
                order by 1",
                    filterSiteWhere, ranges[0], ranges[1], filterSiteWhere2));
            }

            return SQLCommandDataTableParams.Execute(sb.GetFilterString(), "Base", sb.Parameters).AsEnumerable()
                .ToList();
        }

        /// <summary>
        /// Returns one row per crib that passes the site narrowing. Each row has the crib's name,
        /// type description, summed CostSum as Value and summed ItemCount as Qty, with 0 when
        /// nothing matched.
        /// </summary>
        private static IList<DataRow> GetCribTransList(DateTime startDate, DateTime endDate, string siteIDs,
            bool bTrnValue)
        {
            var sb = new SQLFilterBuilder();

            if (DatabaseHelper.GetProvider().IsOracleProvider)
                sb.Append(@"SELECT c.Crib,
                                    MAX(c.Name) as Name,
                                    MAX(ct.Description) as Type,
                                    NVL(SUM(CostSum), 0) as Value,
                                    NVL(SUM(ItemCount), 0) as Qty ");
            else
                sb.Append(@"SELECT c.Crib,
                                    MAX(c.Name) as Name,
                                    MAX(ct.Description) as Type,
                                    ISNULL(SUM(CostSum), 0) as Value,
                                    ISNULL(SUM(ItemCount), 0) as Qty ");

            // The type and date conditions sit in the LEFT JOIN's ON clause, because the date text
            // is appended before WHERE. They therefore limit which transactions join, not which
            // cribs appear. The inner join keeps only cribs with a matching CribType.
            sb.Append(@"    FROM    Crib c
                                    INNER JOIN CribType ct ON c.CribType = ct.CribType
                                    LEFT OUTER JOIN XTRANSDAY xt ON xt.Crib = c.Crib 
                                        AND (xt.TypeDescription = 'ISSUE' OR xt.TypeDescription = 'ISSRT') ");

            sb.AppendFormat(" AND TransDate >= {0} AND TransDate <= {1}", startDate, endDate);

            // The site filter here is on the crib alias; the user's general site filter is added
            // only when no site is given.
            sb.Append(" WHERE 1=1 ");
            if (!string.IsNullOrEmpty(siteIDs))
                sb.AppendWhereSQL("AND", Utils.GetSiteInClause(siteIDs, "c"));
            else if (SiteFilterManager.IsSiteFilteringActive)
                sb.AppendWhereSQL("AND", Utils.GetSiteIDFilterString("c"));

            sb.Append(@"    GROUP BY c.Crib ");
            // Ties on the first sum fall to the other sum, then to crib number. ORDER BY uses the
            // raw sums, which are NULL for cribs with no joined rows. SQL Server sorts those after
            // all values in DESC order; Oracle sorts them first by default.
            if (bTrnValue)
                sb.Append(@" ORDER BY SUM(CostSum) DESC, SUM(ItemCount) DESC, c.Crib ");
            else
                sb.Append(@" ORDER BY SUM(ItemCount) DESC, SUM(CostSum) DESC, c.Crib ");

            return SQLCommandDataTableParams.Execute(sb.GetFilterString(), "Base", sb.Parameters).AsEnumerable()
                .ToList();
        }

        /// <summary>
        /// Ranks items by summed issue value or quantity over ISSUE and ISSRT transactions in the
        /// date range, and keeps ten.
        /// </summary>
        private static IList<DataRow> GetTopBottomItemsData(string siteID, int? crib, DateTime startDate, DateTime endDate, bool bTop, bool bValue)
        {
            var sb = new SQLFilterBuilder();

            // In the Oracle branch ROWNUM is applied in an outer query after grouping and ordering,
            // so it picks the ten ranked items; the SQL Server TOP 10 applies after ordering.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                sb.Append(@"SELECT * FROM (SELECT Item, 
	                            SUM(NVL(CostSum, 0)) as Value,
	                            SUM(NVL(ItemCount, 0)) as Qty,
	                            MAX(Description1) as Name 
                            FROM XTRANSDAY
                            WHERE (TypeDescription = 'ISSUE' OR TypeDescription = 'ISSRT')");
            else
                sb.Append(@"SELECT TOP 10  Item, 
	                            SUM(isnull(CostSum, 0)) as Value,
	                            SUM(isnull(ItemCount, 0)) as Qty,
	                            MAX(Description1) as Name 
                            FROM XTRANSDAY (nolock)
                            WHERE (TypeDescription = 'ISSUE' OR TypeDescription = 'ISSRT')");

            // A positive crib takes precedence, and siteID is then ignored. A null or non-positive
            // crib falls back to a single SiteID equality rather than the IN clause used
            // elsewhere.
            if (crib != null && crib > 0)
                sb.AppendFormat(" AND Crib = {0}", crib);
            else if (!string.IsNullOrEmpty(siteID))
                sb.AppendFormat(" AND SiteID = {0}", siteID);
            
            // Unlike the other queries, the user's active site filter is added even when a crib or
            // site was given, so both conditions narrow the result.
            if (SiteFilterManager.IsSiteFilteringActive)
                sb.AppendWhereSQL("AND", Utils.GetSiteIDFilterString(""));

            sb.AppendFormat(" AND TransDate >= {0} AND TransDate <= {1}", startDate, endDate);
            sb.Append(@" GROUP BY Item");

            var orderBySB = new StringBuilder("");
            // An empty direction sorts ascending, so bTop false ranks the lowest totals first. The
            // second sum breaks ties, then the item number ascending.
            if (bValue)
                orderBySB.AppendFormat(" ORDER BY Value {0}, Qty {0}, Item", bTop ? "DESC" : "");
            else
                orderBySB.AppendFormat(" ORDER BY Qty {0}, Value {0}, Item", bTop ? "DESC" : "");

            sb.Append(orderBySB.ToString());

            // This closes the subquery opened by the Oracle SELECT. The two provider checks must
            // agree, or the parentheses will not match.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                sb.Append(") WHERE ROWNUM <= 10");

            return SQLCommandDataTableParams.Execute(sb.GetFilterString(), "Base", sb.Parameters).AsEnumerable()
                .ToList();
        }

        /// <summary>
        /// Reads individual TRANS rows for one item, joined to Crib and SiteProfile so that only
        /// transactions whose crib and site exist are returned. Inventry is left-joined, so items
        /// without an inventory record still appear.
        /// </summary>
        private IList<DataRow> GetItemTransData(string siteID, int? crib, string item)
        {
            string cribSB = "";

            // The crib number is written into the text, and only when it is positive; it is
            // appended after the site condition.
            if (crib != null && crib > 0)
                cribSB = $" AND c.Crib = {crib}";

            var sqlText = new StringBuilder("");

            if (DatabaseHelper.GetProvider().IsOracleProvider)
                sqlText.Append(@"SELECT Item, Employee, NVL(Cost, 0) AS Cost,  NVL(Quantity, 0) AS Quantity, Transdate, TypeDescription, NVL(BinQty, 0) AS BinQty, CribBin, IssuedTo");
            else
                sqlText.Append(@"SELECT Item, Employee, ISNULL(Cost, 0) AS Cost, ISNULL(Quantity, 0) AS Quantity, Transdate, TypeDescription, ISNULL(BinQty, 0) AS BinQty, CribBin, IssuedTo");

            sqlText.Append(@"
                FROM TRANS
	                INNER JOIN Crib c ON c.Crib=TRANS.CRIB
	                INNER JOIN SiteProfile sp ON c.SiteID=sp.SITEID 
	                LEFT JOIN Inventry i ON Item = i.ItemNumber
                WHERE ");

            var rowsSB = new SQLFilterBuilder();
            rowsSB.Append(sqlText.ToString());
            // A null item is passed as an empty string value, so the condition always has an
            // argument.
            rowsSB.AppendFormat("ITEM={0}", item ?? "");

            // An explicit siteID is matched by equality on the crib's site. The user's filter is
            // used only when no site is given and filtering is active.
            if (!string.IsNullOrEmpty(siteID))
                rowsSB.AppendFormat(" AND c.siteID = {0}", siteID);
            else if (SiteFilterManager.IsSiteFilteringActive)
                rowsSB.Append(" AND " + Utils.GetSiteIDFilterString(""));

            rowsSB.Append(cribSB);
            // The highest transaction number comes first.
            rowsSB.Append(" ORDER BY transnumber DESC");

            return SQLCommandDataTableParams.Execute(rowsSB.GetFilterString(), "Base", rowsSB.Parameters).AsEnumerable()
                .ToList();
        }
    }
}
