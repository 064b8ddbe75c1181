/*
 * Serves inventory-value data for a map dashboard through four Web API actions: per-site counts of
 * cribs in three value bands, one site's cribs ranked by value, the ten highest- or lowest-valued
 * items, and the bins holding an item. Each public action calls a private helper that builds SQL
 * in Oracle or SQL Server dialect, runs it on the "Base" connection and maps each returned row
 * into a DTO. The band limits come from the Dashboard "RangeLimitsInvValue" setting, which is read
 * both when the query is built and when tooltips are labelled. When no site is given and site
 * filtering is active, the helpers add the global site filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Cors;
using Csla.WORMapper;
using System.Text;
using CMWeb.Areas.Reports.Models.Dtos;
using ValviVik.CribMaster.Data.Util;
using System.Linq.Expressions;
using ValviVik.CribMaster.BOL.Managers;

namespace CMWeb.Controllers.ApiControllers
{
    /// <summary>
    /// Allows any origin, header and method to call these actions.
    /// </summary>
    [EnableCorsAttribute("*", "*", "*")]
    public class SiteInvValueDataController : ApiController
    {
        /// <summary>
        /// Builds one map feature per site row, in SiteID order as the query sorts them. Its values
        /// array holds the crib counts in the order above, middle, below, and its tooltip holds one
        /// header line and one line per band.
        /// </summary>
        public MapFeaturesDto GetInvValueMapData()
        {
            IList<DataRow> dtSites = null;
            List<Feature> features = new List<Feature>();

            dtSites = GetInvValueBySite();

            foreach (DataRow dr in dtSites)
            {
                string[] invValueDesc = { "Value > $", " < Value < ", "Value < $" };
                string[] valueRanges = new string[4];

                // Split the same way as in GetInvValueBySite, so the labels show the bounds the
                // counts were taken with; the default "500-2000" gives ranges[0] = "500" and
                // ranges[1] = "2000". The setting needs a '-', since ranges[1] is read
                // unconditionally.
                string invValueRangeLimit = GlobalSettingsCache.Get("Dashboard", "RangeLimitsInvValue", "500-2000");
                string[] ranges = invValueRangeLimit.Split('-');
                double[] aggregatedValues = new double[invValueDesc.Count()];

                // Index 0 of the tooltip is the bold site header, and indexes 1 to 3 are the
                // bands.
                valueRanges[0] = "<b>" + dr["SiteID"].ToString() + "</b>";
                double total = 0;
                string siteID = dr["SiteID"].ToString();

                // With the default limits and counts 3, 5 and 1, the lines read "Value > $2000 : (
                // 3 cribs )", "$500 < Value < $2000: ( 5 cribs )" and "Value < $500 : ( 1 cribs
                // )".
                valueRanges[1] = invValueDesc[0] + ranges[1] + " : ( " + Convert.ToInt16(dr["num_cribs_above"]) + " cribs )";
                valueRanges[2] = "$" + ranges[0] + invValueDesc[1] + "$" + ranges[1] + ": ( " + Convert.ToInt16(dr["num_cribs_middle"]) + " cribs )";
                valueRanges[3] = invValueDesc[2] + ranges[0] + " : ( " + Convert.ToInt16(dr["num_cribs_below"]) + " cribs )";

                aggregatedValues[0] = Convert.ToInt16(dr["num_cribs_above"]);
                aggregatedValues[1] = Convert.ToInt16(dr["num_cribs_middle"]);
                aggregatedValues[2] = Convert.ToInt16(dr["num_cribs_below"]);

                // The site's crib count over all three bands, for example 3 + 5 + 1 = 9.
                total = aggregatedValues[0] + aggregatedValues[1] + aggregatedValues[2];

                string sValueRanges = string.Join("\n", valueRanges);
                // Longitude comes first, as GeoJSON orders a point; the query turns a missing
                // coordinate into 0.
                double[] coords = { Convert.ToDouble(dr["Longitude"]), Convert.ToDouble(dr["Latitude"]) };
                Feature feature = new Feature()
                {
                    geometry = new Geometry()
                    {
                        coordinates = coords
                    },
                    properties = new properties()
                    {
                        tooltip = sValueRanges,
                        total = total,
                        id = siteID,
                        values = aggregatedValues
                    }
                };

                features.Add(feature);

            }

            MapFeaturesDto dto = new MapFeaturesDto()
            {
                features = features
            };

            return dto;
        }

        /// <summary>
        /// Lists one site's cribs, or all cribs under the site filter when siteID is empty, highest
        /// value first. A crib's value is the summed TotalPrice of its stations, 0 if it has none.
        /// </summary>
        public List<CribInvDetailDto> GetInvValueCribList(string siteID)
        {
            IList<DataRow> drCribLst = null;

            drCribLst = GetInvValueCribLst(siteID);

            List<CribInvDetailDto> list = new List<CribInvDetailDto>();

            foreach (DataRow dr in drCribLst)
            {
                list.Add(new CribInvDetailDto()
                {
                    Crib = Convert.ToInt16(dr["Crib"]),
                    InvValue = Convert.ToDouble(dr["Value"]),
                    Name = dr["Name"].ToString(),
                    Type= dr["Type"].ToString()
                });
            }

            return list;
        }

        /// <summary>
        /// Returns ten items by summed station value, highest first when bTop is true and lowest
        /// first otherwise. Each row triggers a further bin query to fill Qty.
        /// </summary>
        public List<TopBottomItemDto> GetTopBottomItems(string siteID, int? crib, bool bTop)
        {
            IList<DataRow> drTopBottom = null;
            List<TopBottomItemDto> list = new List<TopBottomItemDto>();

            drTopBottom = GetTopBottomItemsData(siteID, crib, bTop);

            foreach (DataRow dr in drTopBottom)
            {
                list.Add(new TopBottomItemDto()
                {
                    Item = dr["Item"].ToString(),
                    Value = Convert.ToDouble(dr["Value"]),
                    // The item's bin quantity, as its bins' list (GetBinsByItem) gives it.
                    Qty = GetBinsByItem(siteID, crib, dr["Item"].ToString()).Sum(b => b.BinQty),
                    Name = dr["Name"].ToString()
                });
            }

            return list;
        }

        /// <summary>
        /// Lists the bins holding one item, narrowed by site and crib when they are given, sorted
        /// by CribBin.
        /// </summary>
        public List<CribBinDto> GetBinsByItem(string siteID, int? crib, string item)
        {
            IList<DataRow> drBins = null;

            drBins = GetBinListByItemData(siteID, crib, item);

            List<CribBinDto> list = new List<CribBinDto>();

            foreach (DataRow dr in drBins)
            {
                list.Add(new CribBinDto()
                {
                    CribBin = dr["CribBin"].ToString(),
                    Item = dr["Item"].ToString(),
                    ItemName = dr["Description1"].ToString(),
                    ItemType = dr["ItemTypeDesc"].ToString(),
                    BinQty = Convert.ToInt32(dr["BinQuantity"]),
                    OnOrder = Convert.ToInt32(dr["OnOrder"]),
                    TotalPrice = Convert.ToDouble(dr["TotalPrice"]),
                    Consignment = Convert.ToBoolean(dr["Consignment"])
                });
            }

            return list;
        }

        #region Private Helpers
        /// <summary>
        /// The CTE sums station TotalPrice per crib, and the left join keeps cribs without stations
        /// at 0. The outer query counts each site's cribs per band: below when the sum is at most
        /// the lower limit, middle when it is above the lower and at most the upper, above when it
        /// is over the upper. With 500-2000, crib sums of 500, 1500 and 2500 count as 1 below, 1
        /// middle and 1 above. The inner join drops sites without a SiteProfile row.
        /// </summary>
        private static IList<System.Data.DataRow> GetInvValueBySite()
        {
            SQLFilterBuilder f = new SQLFilterBuilder();
            string invValueRangeLimit = GlobalSettingsCache.Get("Dashboard", "RangeLimitsInvValue", "500-2000");
            string[] ranges = invValueRangeLimit.Split('-');

            // Slot {2} filters the outer query on alias inv and slot {3} filters the CTE on alias
            // c; both stay empty when site filtering is off.
            string sWhereSiteID = (SiteFilterManager.IsSiteFilteringActive) ? "WHERE "+ Utils.GetSiteIDFilterString("inv") : "";
            string sWhereCribSiteID = (SiteFilterManager.IsSiteFilteringActive) ? "WHERE "+ Utils.GetSiteIDFilterString("c") : "";
            StringBuilder sbSelect = new StringBuilder("");

            // The two statements differ only in NVL versus ISNULL; the range strings fill slots
            // {0} and {1} as they are.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                sbSelect.AppendFormat(@" with invdata as (
                    select c.Crib,
		                MAX(c.SiteID) as SiteID,
                        NVL(sum(TotalPrice), 0) as INV_SUM
                    from CRIB c
		                LEFT OUTER JOIN STATION s ON s.Crib = c.Crib 
                    {3} 
                    group by c.Crib
                )
                select inv.SITEID, MAX(sp.SiteName) as Name, NVL(MAX(sp.Longitude), 0) as Longitude, NVL(MAX(sp.Latitude), 0) as Latitude,
                count(case when NVL(inv.INV_SUM, 0) <= {0}
                    then 1 else NULL end) num_cribs_below,
                count(case when NVL(inv.INV_SUM, 0) > {0} and NVL(inv.INV_SUM, 0) <= {1} 
                    then 1 else NULL end) num_cribs_middle,
                count(case when NVL(inv.INV_SUM, 0) > {1}
                    then 1 else NULL end) num_cribs_above
                from invdata inv
                    inner join SiteProfile sp on sp.SiteID = inv.SiteID
                {2} 
                group by inv.SiteID
                order by 1", ranges[0], ranges[1], sWhereSiteID, sWhereCribSiteID);
            else
                sbSelect.AppendFormat(@" with invdata as (
                    select c.Crib,
		                MAX(c.SiteID) as SiteID,
                        ISNULL(sum(TotalPrice), 0) as INV_SUM
                    from CRIB c
		                LEFT OUTER JOIN STATION s ON s.Crib = c.Crib 
                    {3} 
                    group by c.Crib
                )
                select inv.SITEID, MAX(sp.SiteName) as Name, ISNULL(MAX(sp.Longitude), 0) as Longitude, ISNULL(MAX(sp.Latitude), 0) as Latitude,
                count(case when isnull(inv.INV_SUM, 0) <= {0}
                    then 1 else NULL end) num_cribs_below,
                count(case when isnull(inv.INV_SUM, 0) > {0} and isnull(inv.INV_SUM, 0) <= {1} 
                    then 1 else NULL end) num_cribs_middle,
                count(case when isnull(inv.INV_SUM, 0) > {1}
                    then 1 else NULL end) num_cribs_above
                from invdata inv
                    inner join SiteProfile sp on sp.SiteID = inv.SiteID
                {2} 
                group by inv.SiteID
                order by 1", ranges[0], ranges[1], sWhereSiteID, sWhereCribSiteID);

            f.Append(sbSelect.ToString());

            return SQLCommandDataTableParams.Execute(f.GetFilterString(), "Base", f.Parameters).AsEnumerable().ToList();
        }

        private static IList<System.Data.DataRow> GetInvValueCribLst(string siteID)
        {
            SQLFilterBuilder f = new SQLFilterBuilder();

            if (DatabaseHelper.GetProvider().IsOracleProvider)
                f.Append(@"SELECT c.Crib, MAX(c.Name) as Name, MAX(ct.Description) as Type, NVL(SUM(TotalPrice), 0) as Value
                            FROM    Crib c
                                INNER JOIN CribType ct ON c.CribType = ct.CribType
                                LEFT OUTER JOIN STATION s ON s.Crib = c.Crib ");
            else
                f.Append(@"SELECT c.Crib, MAX(c.Name) as Name, MAX(ct.Description) as Type, ISNULL(SUM(TotalPrice), 0) as Value
                            FROM    Crib c
                                INNER JOIN CribType ct ON c.CribType = ct.CribType
                                LEFT OUTER JOIN STATION s ON s.Crib = c.Crib ");


            // Gives each following condition an existing WHERE to attach its AND to.
            f.Append(" WHERE 1=1 ");

            // An explicit siteID replaces the global site filter instead of adding to it.
            if (!string.IsNullOrEmpty(siteID))
                f.AppendWhereSQL("AND", Utils.GetSiteInClause(siteID, "c"));
            else if (SiteFilterManager.IsSiteFilteringActive)
                f.AppendWhereSQL("AND", Utils.GetSiteIDFilterString("c"));

            f.Append(@"    GROUP BY c.Crib 
                                ORDER BY Value DESC ");

            return SQLCommandDataTableParams.Execute(f.GetFilterString(), "Base", f.Parameters).AsEnumerable().ToList();
        }

       
        /// <summary>
        /// SQL Server limits rows with TOP 10. Oracle wraps the query and applies ROWNUM &lt;= 10
        /// outside it, because ROWNUM is assigned before ORDER BY, and limiting inside the query
        /// would take unsorted rows.
        /// </summary>
        private static IList<System.Data.DataRow> GetTopBottomItemsData(string siteID, int? crib, bool bTop)
        {
            SQLFilterBuilder f = new SQLFilterBuilder();

            if (DatabaseHelper.GetProvider().IsOracleProvider)
                f.Append(@"SELECT * FROM (SELECT Item, 
	                            SUM(NVL(TotalPrice, 0)) as Value,
	                            MAX(Description1) as Name
                            FROM Station s
                                LEFT OUTER JOIN INVENTRY i on i.ItemNumber = s.Item
                                INNER JOIN Crib c on c.Crib = s.Crib
                            WHERE s.Item is not NULL ");
            else
                f.Append(@"SELECT TOP 10  Item, 
	                            SUM(isnull(TotalPrice, 0)) as Value,
	                            MAX(Description1) as Name
                            FROM Station s
                                LEFT OUTER JOIN INVENTRY i on i.ItemNumber = s.Item
                                INNER JOIN Crib c on c.Crib = s.Crib
                            WHERE s.Item is not NULL ");

            // Only one filter applies, by precedence: a crib above 0 wins over siteID, which wins
            // over the global site filter. A crib of null or 0 counts as no crib.
            if (crib != null && crib > 0)
                f.AppendFormat(" AND c.Crib = {0}", crib);
            else if (!String.IsNullOrEmpty(siteID))
                f.AppendFormat(" AND SiteID = '{0}'", siteID.Replace("'", "''"));
            else if (ValviVik.CribMaster.BOL.Managers.SiteFilterManager.IsSiteFilteringActive)
            {
                // The empty alias leaves the site column unqualified.
                f.AppendWhereSQL("AND", Utils.GetSiteIDFilterString(""));
            }

            f.Append(" GROUP BY Item");

            // Ascending order yields the lowest-valued items, and DESC the highest.
            f.Append(" ORDER BY Value");
            if(bTop)
                f.Append(" DESC");

            // Closes the subquery opened by the Oracle SELECT * FROM ( prefix.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                f.Append(") WHERE ROWNUM <= 10");

            return SQLCommandDataTableParams.Execute(f.GetFilterString(), "Base", f.Parameters).AsEnumerable().ToList();
        }

        /// <summary>
        /// Unlike GetTopBottomItemsData, the site condition and the crib condition can both apply
        /// together here.
        /// </summary>
        private IList<DataRow> GetBinListByItemData(string siteID, int? crib, string item)
        {
            String sIsNull = "ISNULL";
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                sIsNull = "NVL";

            string sSiteID = "";
            string sCrib = "";

            // An explicit siteID wins over the global site filter, with quotes doubled inside the
            // literal.
            if (!String.IsNullOrEmpty(siteID))
                sSiteID = String.Format(" AND c.siteID = '{0}'", siteID.Replace("'", "''"));
            else if (SiteFilterManager.IsSiteFilteringActive)
            {
                sSiteID = "AND " + Utils.GetSiteIDFilterString("");
            }

            if (crib != null && crib > 0)
                sCrib = String.Format(" AND c.Crib = {0}", crib);

            StringBuilder sb = new StringBuilder("");
            // Slot {0} is the item with quotes doubled, where null becomes an empty string; {1}
            // and {2} are the site and crib conditions; {3} is the null function. Null quantities,
            // prices and on-order counts become 0, and a null Consignment becomes 0, which
            // Convert.ToBoolean reads as false.
            sb.AppendFormat(@" SELECT 
	                CribBin,
	                Item,
	                Description1,
                    ItemTypeDesc,
	                {3}(BinQuantity, 0) as BinQuantity,
                    {3}(TotalPrice, 0.00) as TotalPrice,
	                {3}(OnOrder, 0) as OnOrder,
	                {3}(Consignment, 0) Consignment
                FROM Station s
                    INNER JOIN Crib c on s.Crib = c.Crib
	                INNER JOIN INVENTRY ON s.Item = INVENTRY.ItemNumber
                    INNER JOIN ItemType it ON it.ItemType = INVENTRY.ItemType
                WHERE item = '{0}'
                    {1}
                    {2} ", (item ?? "").Replace("'", "''"), sSiteID, sCrib, sIsNull);

            // Appended after every condition so that ORDER BY closes the statement.
            sb.Append(" ORDER BY CribBin ");

            SQLFilterBuilder f = new SQLFilterBuilder();
            f.Append(sb.ToString());

            return SQLCommandDataTableParams.Execute(f.GetFilterString(), "Base", f.Parameters).AsEnumerable().ToList();
        }
        #endregion
    }
}
