/*
 * Serves the inventory-health figures for a dashboard over Web API: five concern counts, the same
 * counts as fractions of the bin count, and the bin list behind one concern. The two summary
 * actions read one aggregate row from the XInventoryHealth view through GetInvConcernsData and
 * turn each of its five columns into a localized label with a value. GetInvConcernsPercent also
 * calls GetTotalBins and divides each count by that total. GetBinsByConcern calls
 * GetBinListByConcern, which builds a provider-specific query that folds secondary bins into their
 * primary bin and then applies the chosen concern's filter. Queries run on Oracle or SQL Server,
 * and the provider check picks the NVL or ISNULL form.
 */
using System.Collections.Generic;
using System.Data;
using CMWeb.Areas.Reports.Models.Dtos;
using PrireZa.Web.Base.Util.Helper;
using Csla.WORMapper;
using System;
using System.Linq;
using System.Web.Http;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Localization;

namespace CMWeb.Controllers.ApiControllers
{
	public class InvConcernController : ApiController
	{
        /// <summary>
        /// By the Web API naming convention, actions whose names start with Get answer HTTP GET.
        /// The list order is fixed as OUT, BCS, BMS, DST, OVS, and positions 0 to 4 line up with
        /// the concern codes that GetBinListByConcern filters on.
        /// </summary>
        public IEnumerable<InventoryConcernsDto> GetInvConcerns(string siteID, string crib)
		{
            IList<DataRow> dataPoints = null;

            // The query is a SUM with no GROUP BY, so it yields exactly one row even when nothing
            // matches. The NVL/ISNULL wrappers turn those sums into 0, which is why reading row 0
            // below does not need a check.
            dataPoints = GetInvConcernsData(siteID, crib);
            
            List<InventoryConcernsDto> concerns = new List<InventoryConcernsDto>();
            // Each label is the enum member's description run through localization, so the text
            // follows the user's language while the value comes from the matching column alias.
            concerns.Add(new InventoryConcernsDto { Concern = MultiLanguageHelper.Localize(InventoryConcernsDto.ConcernType.OUT.GetEnumDescription()), val = Convert.ToInt32(dataPoints[0]["OUT"]) });
            concerns.Add(new InventoryConcernsDto { Concern = MultiLanguageHelper.Localize(InventoryConcernsDto.ConcernType.BCS.GetEnumDescription()), val = Convert.ToInt32(dataPoints[0]["BCS"]) });
            concerns.Add(new InventoryConcernsDto { Concern = MultiLanguageHelper.Localize(InventoryConcernsDto.ConcernType.BMS.GetEnumDescription()), val = Convert.ToInt32(dataPoints[0]["BMS"]) });
            concerns.Add(new InventoryConcernsDto { Concern = MultiLanguageHelper.Localize(InventoryConcernsDto.ConcernType.DST.GetEnumDescription()), val = Convert.ToInt32(dataPoints[0]["DST"]) });
            concerns.Add(new InventoryConcernsDto { Concern = MultiLanguageHelper.Localize(InventoryConcernsDto.ConcernType.OVS.GetEnumDescription()), val = Convert.ToInt32(dataPoints[0]["OVS"]) });

            return concerns;
        }

		public IEnumerable<InventoryConcernsPcntDto> GetInvConcernsPercent(string siteID, string crib, bool pcnt)
		{
		    // The count is taken before the concern row is fetched; the two queries are
		    // independent, so their order only matters for timing.
		    double TotalBins = Convert.ToDouble(GetTotalBins(siteID, crib, true));

            IList<DataRow> dataPoints = null;

            dataPoints = GetInvConcernsData(siteID, crib);

            List<InventoryConcernsPcntDto> concerns = new List<InventoryConcernsPcntDto>();
            // An int divided by a double gives a fraction, not a percent. For example, OUT = 5
            // with TotalBins = 200 gives 0.025. With a zero total the double division yields
            // Infinity, or NaN for 0/0, instead of throwing.
            concerns.Add(new InventoryConcernsPcntDto { Concern = MultiLanguageHelper.Localize(InventoryConcernsDto.ConcernType.OUT.GetEnumDescription()), val = Convert.ToInt32(dataPoints[0]["OUT"]) / TotalBins });
            concerns.Add(new InventoryConcernsPcntDto { Concern = MultiLanguageHelper.Localize(InventoryConcernsDto.ConcernType.BCS.GetEnumDescription()), val = Convert.ToInt32(dataPoints[0]["BCS"]) / TotalBins });
            concerns.Add(new InventoryConcernsPcntDto { Concern = MultiLanguageHelper.Localize(InventoryConcernsDto.ConcernType.BMS.GetEnumDescription()), val = Convert.ToInt32(dataPoints[0]["BMS"]) / TotalBins });
            concerns.Add(new InventoryConcernsPcntDto { Concern = MultiLanguageHelper.Localize(InventoryConcernsDto.ConcernType.DST.GetEnumDescription()), val = Convert.ToInt32(dataPoints[0]["DST"]) / TotalBins });
            concerns.Add(new InventoryConcernsPcntDto { Concern = MultiLanguageHelper.Localize(InventoryConcernsDto.ConcernType.OVS.GetEnumDescription()), val = Convert.ToInt32(dataPoints[0]["OVS"]) / TotalBins });

            return concerns;
		}
		
		/// <summary>
		/// The concern code selects which filter GetBinListByConcern applies: 0 bins at zero, 1
		/// below critical point, 2 below order point, 3 no issue or receipt since the dead-stock
		/// cutoff, 4 over the overstock threshold.
		/// </summary>
		public List<CribBinDto> GetBinsByConcern(string siteID, int? crib, int concern)
		{
            IList<DataRow> dataPoints = null;

            // The rows come back already ordered by CribBin, and that order is kept in the
            // returned list.
            dataPoints = GetBinListByConcern(siteID, crib, concern);

            List<CribBinDto> BinList = new List<CribBinDto>();

            foreach (DataRow item in dataPoints)
            {
                // BinQuantity, OnOrder, TotalPrice and Consignment are wrapped in NVL/ISNULL by
                // the query, so the numeric conversions never see DBNull. Text columns that are
                // null become an empty string through DBNull.ToString. A nonzero Consignment
                // converts to true.
                BinList.Add(new CribBinDto {
                    CribBin = item["CribBin"].ToString(),
                    Item = item["Item"].ToString(),
                    ItemName = item["Description1"].ToString(),
                    ItemType = item["ItemTypeDesc"].ToString(),
                    BinQty = Convert.ToInt32(item["BinQuantity"]),
                    OnOrder = Convert.ToInt32(item["OnOrder"]),
                    TotalPrice = Convert.ToDouble(item["TotalPrice"]),
                    Consignment = Convert.ToBoolean(item["Consignment"])
                });
            }

            return BinList;
		}

		/// <summary>
		/// The count covers only the site and its direct children through the sites CTE, unlike
		/// GetBinListByConcern, which matches the exact site. Item IS NOT NULL is added only
		/// together with a crib filter, so without a crib, empty bins are counted too.
		/// </summary>
		public long GetTotalBins(string siteID,  string crib, bool total)
		{
            // Both string inputs are spliced into the SQL with single quotes doubled; the numbered
            // steps below build the text in this order: CTE, SELECT, JOIN, WHERE.
            string qry = "";

            // Construct the query
            if (!String.IsNullOrEmpty(siteID))
                qry = String.Format("with sites as ( SELECT siteID from SiteProfile where siteID = '{0}' or ParentSiteID = '{0}' ) ", siteID.Replace("'", "''"));

            // Count(CribBin) skips rows whose CribBin is null.
            qry += "SELECT Count(CribBin) as totalBins FROM Station ";

            // The joins to Crib and the CTE appear only when the CTE was declared above, because
            // the sites name exists only in that case.
            if (!String.IsNullOrEmpty(siteID))
                qry += "INNER JOIN Crib ON STATION.Crib = Crib.Crib INNER JOIN sites ON sites.SiteID = Crib.SiteID ";

            // Crib filtering
            if (!String.IsNullOrEmpty(crib))
                qry += String.Format("WHERE STATION.Crib = '{0}' AND STATION.Item IS NOT NULL ", crib.Replace("'", "''"));
            
            // The scalar is read as int and widened to the long return type.
            return SQLCommandScalarParamsEx<int>.ExecuteScalar(qry);
        }

        /// <summary>
        /// Returns the single aggregate row of the five concern sums for the given site and crib
        /// filters, and the summary actions index it by the aliases OUT, BCS, BMS, DST and OVS.
        /// </summary>
        private static IList<DataRow> GetInvConcernsData(string siteID, string crib)
		{
		    SQLFilterBuilder builder = new SQLFilterBuilder();

            // Column names containing spaces need double quotes on Oracle and square brackets on
            // SQL Server. The null-to-zero function also differs: NVL versus ISNULL.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
		    {
                // WHERE 1=1 lets every later filter be appended with a leading AND, whether or not
                // any earlier filter was added.
                builder.Append(@"SELECT  NVL(Sum(Overstock),0) as OVS,
		                        NVL(Sum(""Dead Stock""),0) as DST,
		                        NVL(Sum(""Below Min""),0) as BMS,
		                        NVL(Sum(""Below Critical""),0) as BCS,
		                        NVL(Sum(""Out Of Stock""),0) as OUT
                          FROM XInventoryHealth
                          WHERE 1=1");
            }
            else
		    {
                builder.Append(@"SELECT  ISNULL(Sum(Overstock),0) as OVS,
		                        ISNULL(Sum([Dead Stock]),0) as DST,
		                        ISNULL(Sum([Below Min]),0) as BMS,
		                        ISNULL(Sum([Below Critical]),0) as BCS,
		                        ISNULL(Sum([Out Of Stock]),0) as OUT
                          FROM XInventoryHealth
                          WHERE 1=1");
            }

            // An explicit siteID takes precedence. Only when none is given does the global site
            // filter apply, and only while it is active.
            if (!String.IsNullOrEmpty(siteID))
                builder.AppendWhereSQL("AND", Utils.GetSiteInClause(siteID));
            else if (SiteFilterManager.IsSiteFilteringActive)
                builder.AppendWhereSQL("AND", Utils.GetSiteIDFilterString(""));
            
            // The crib filter is added on top of whichever site filter applied.
            if (!string.IsNullOrEmpty(crib))
		        builder.AppendWhereSQL("AND", Utils.GetCribInClause(crib));
		    
		    // The builder's parameters go along with the filter string, so any values the appended
		    // clauses bound are supplied with the query.
		    return SQLCommandDataTableParams.Execute(builder.GetFilterString(), "Base", builder.Parameters).AsEnumerable().ToList();
		}

        /// <summary>
        /// Builds a two-part query. First, a StationAggregated CTE holds one row per standalone bin
        /// plus one row per grouped bin key. Second, a final SELECT joins that CTE to crib, item
        /// and item-type data and keeps the rows that meet the concern's condition. Both providers
        /// share this layout and differ only in the null function.
        /// </summary>
        private IList<DataRow> GetBinListByConcern(string siteID, int? crib, int concern)
        {
            // These fragments are inserted by position into the CTE template: {0} and {1} are the
            // usage columns for each half, {2} is the history join, {3} is the site filter and {4}
            // is the crib filter.
            string siteWhere = "";
            string cribWhere = "";
            string selectUsageColumn = "";
            string selectUsageColumnAggregated = "";
            string joinUsageTable = "";

            // The explicit site filter matches only that SiteID and uses the alias c, which both
            // CTE halves join as crib. When no site is given, the global site filter is used if
            // active; otherwise no site filter is applied.
            if (!String.IsNullOrEmpty(siteID))
                siteWhere = string.Format(" AND c.siteID = '{0}'", siteID.Replace("'", "''"));
            else
                siteWhere = SiteFilterManager.IsSiteFilteringActive ? "AND " + Utils.GetSiteIDFilterString("") : "";

            // The crib is an int, so it is inserted without quotes. A null or non-positive value
            // means all cribs.
            if (crib != null && crib > 0)
                cribWhere = string.Format(" AND c.Crib = {0}", crib);

            // With the default of 150, dead stock means a bin that still holds stock and has had
            // no issue and no receipt in the last 150 days, or none ever.
            int deadstockOffsetDays = GlobalSettingsCache.Get("Dashboard", "DeadStockNotIssuedOffset", 150);
            // This value is written into the overstock SQL as a literal. 1 compares against
            // AvgUsage; 0 or any other value compares against Maximum.
            int overstockCriteria = GlobalSettingsCache.Get("Dashboard", "OverstockCriteria", 0); // 0 = Max; 1 = Avg use 12 months;

            // DateTime.Now is the web server's local clock, not the database clock.
            DateTime deadStockDate = DateTime.Now.AddDays(-deadstockOffsetDays);
            SQLFilterBuilder builder = new SQLFilterBuilder();

            if (DatabaseHelper.GetProvider().IsOracleProvider)
            {
                // The AvgUsage column and the StationHistory join are added only for concern 4,
                // because only that final SELECT refers to AvgUsage. The other concerns skip the
                // extra join.
                if (concern == 4)
                {
                    // Averages the twelve Prev monthly values, counting negative or null values as
                    // 0. For example, Prev1 = 24, Prev2 = -6 and the rest null gives (24 + 0) / 12
                    // = 2.
                    selectUsageColumn = @",((CASE WHEN sh.prev1 < 0 THEN 0 ELSE NVL(sh.prev1,0) END +
                        CASE WHEN sh.Prev2 < 0 THEN 0 ELSE NVL(sh.Prev2, 0) END +
                        CASE WHEN sh.Prev3 < 0 THEN 0 ELSE NVL(sh.Prev3, 0) END +
                        CASE WHEN sh.Prev4 < 0 THEN 0 ELSE NVL(sh.Prev4, 0) END +
                        CASE WHEN sh.Prev5 < 0 THEN 0 ELSE NVL(sh.Prev5, 0) END +
                        CASE WHEN sh.Prev6 < 0 THEN 0 ELSE NVL(sh.Prev6, 0) END +
                        CASE WHEN sh.Prev7 < 0 THEN 0 ELSE NVL(sh.Prev7, 0) END +
                        CASE WHEN sh.Prev8 < 0 THEN 0 ELSE NVL(sh.Prev8, 0) END +
                        CASE WHEN sh.Prev9 < 0 THEN 0 ELSE NVL(sh.Prev9, 0) END +
                        CASE WHEN sh.Prev10 < 0 THEN 0 ELSE NVL(sh.Prev10, 0) END +
                        CASE WHEN sh.Prev11 < 0 THEN 0 ELSE NVL(sh.Prev11, 0) END +
                        CASE WHEN sh.Prev12 < 0 THEN 0 ELSE NVL(sh.Prev12, 0) END) / 12 ) AS AvgUsage";

                    // In the grouped half, each member bin's average is summed, so a bin key built
                    // from several stations gets the combined usage of all of them.
                    selectUsageColumnAggregated = @",SUM(((CASE WHEN sh.prev1 < 0 THEN 0 ELSE NVL(sh.prev1,0) END +
                        CASE WHEN sh.Prev2 < 0 THEN 0 ELSE NVL(sh.Prev2, 0) END +
                        CASE WHEN sh.Prev3 < 0 THEN 0 ELSE NVL(sh.Prev3, 0) END +
                        CASE WHEN sh.Prev4 < 0 THEN 0 ELSE NVL(sh.Prev4, 0) END +
                        CASE WHEN sh.Prev5 < 0 THEN 0 ELSE NVL(sh.Prev5, 0) END +
                        CASE WHEN sh.Prev6 < 0 THEN 0 ELSE NVL(sh.Prev6, 0) END +
                        CASE WHEN sh.Prev7 < 0 THEN 0 ELSE NVL(sh.Prev7, 0) END +
                        CASE WHEN sh.Prev8 < 0 THEN 0 ELSE NVL(sh.Prev8, 0) END +
                        CASE WHEN sh.Prev9 < 0 THEN 0 ELSE NVL(sh.Prev9, 0) END +
                        CASE WHEN sh.Prev10 < 0 THEN 0 ELSE NVL(sh.Prev10, 0) END +
                        CASE WHEN sh.Prev11 < 0 THEN 0 ELSE NVL(sh.Prev11, 0) END +
                        CASE WHEN sh.Prev12 < 0 THEN 0 ELSE NVL(sh.Prev12, 0) END) / 12 )) AS AvgUsage";


                    // This is a left join, so a bin without a history row is kept, and its Prev
                    // values count as 0.
                    joinUsageTable = @"LEFT outer JOIN StationHistory sh ON s.CribBin = sh.CribBin";
                }

                // The first half takes bins with BinType 0 or null as they are. The second half
                // drops BinType 0 and 1. It files BinType 3 rows under their primary bin, which is
                // the BinType 2 station named by PrimaryCribBin, while other types keep their own
                // CribBin. It sums quantities and price across the group and takes order settings
                // and dates from the primary or the latest value through MAX. A BinType 3 row with
                // no matching primary has a null key and is dropped. OrderPoint uses
                // OverrideOrderPoint when that is not null. The site and crib filters appear in
                // both halves so that UNION ALL sees the same scope.
                builder.Append(string.Format(@" With StationAggregated AS (
	            SELECT 
		            c.SiteID,
		            s.Item,
		            s.Crib,
		            s.CribBin,
		            NVL(OnOrder, 0) AS OnOrder,
		            NVL(Quantity, 0) AS Quantity,
		            NVL(BinQuantity, 0) AS BinQuantity,
		            NVL(TotalPrice, 0) AS TotalPrice,
		            NVL(Maximum, 0) AS Maximum,
		            NVL(OverrideOrderPoint, OrderPoint) AS OrderPoint,
		            DateLastIssue,
		            DateLastReceipt,
		            StopOrdering,
		            CriticalPoint,
		            NVL(s.Consignment, 0) Consignment
                    {0}
                    
	            FROM STATION s
		            inner join crib c on s.Crib = c.Crib
                    {2}
	            WHERE
	                item is not null and (BinType = 0 or BinType is NULL)
		            {3} {4}

                UNION ALL

	            SELECT 
		            c.SiteID,
		            s.Item,
		            s.Crib,
		            CASE WHEN s.BinType = 3 THEN ss.CribBin ELSE s.CribBin END AS CribBin,
		            MAX(NVL(ss.OnOrder, 0)) AS OnOrder,
		            SUM(NVL(s.Quantity, 0)) AS Quantity,
		            SUM(NVL(s.BinQuantity, 0)) AS BinQuantity,
		            SUM(NVL(s.TotalPrice, 0)) AS TotalPrice,
		            MAX(NVL(ss.Maximum, 0)) AS Maximum,
		            MAX(NVL(ss.OverrideOrderPoint, ss.OrderPoint)) as OrderPoint,
		            MAX(s.DateLastIssue) AS DateLastIssue,
		            MAX(s.DateLastReceipt) AS DateLastReceipt,
		            MAX(CAST(ss.StopOrdering AS INT)) AS StopOrdering,
		            MAX(ss.CriticalPoint) AS CriticalPoint,
		            MAX(NVL(s.Consignment, 0)) Consignment
                    {1}
	            FROM STATION s
		            left outer join STATION ss on ss.CribBin = s.PrimaryCribBin AND ss.BinType = 2
		            inner join crib c on s.Crib = c.Crib
                    {2}
	            WHERE
		            s.item is not null and  s.BinType <> 0 and s.BinType <> 1 and s.BinType is NOT NULL
		            and CASE WHEN s.BinType = 3 THEN ss.CribBin ELSE s.CribBin END is not null
		            {3} {4}
	            GROUP BY c.SiteID, s.Item, s.Crib, CASE WHEN s.BinType = 3 THEN ss.CribBin ELSE s.CribBin END
                )", selectUsageColumn, selectUsageColumnAggregated, joinUsageTable, siteWhere, cribWhere));
                // Overstock requires stock on hand and stock plus incoming above the threshold.
                // For example, Quantity 30 and OnOrder 10 against Maximum 35 gives 40 > 35, so the
                // bin is listed.
                if (concern == 4)
                    builder.Append(string.Format(@"SELECT 
	                CribBin,
	                Item,
	                Description1,
                    ItemTypeDesc,
	                BinQuantity,
                    TotalPrice,
	                OnOrder,
	                NVL(Consignment, 0) Consignment
                FROM StationAggregated sa
	                inner join crib	on sa.Crib = Crib.Crib
	                INNER JOIN INVENTRY ON sa.Item = INVENTRY.ItemNumber
                    INNER JOIN ItemType it ON it.ItemType = INVENTRY.ItemType
                WHERE 
	                Quantity > 0 AND
	                (Quantity + OnOrder) >	CASE WHEN {0} = 0 THEN  Maximum
								                WHEN {0} = 1 THEN AvgUsage 
								                ELSE Maximum 
							                END", overstockCriteria));
                else if (concern == 3)
                    builder.AppendFormat(@"SELECT 
	                CribBin,
	                Item,
	                Description1,
                    ItemTypeDesc,
	                BinQuantity,
                    TotalPrice,
	                OnOrder,
	                NVL(Consignment, 0) Consignment
                FROM StationAggregated sa
                    INNER JOIN Crib c on sa.Crib = c.Crib
	                INNER JOIN INVENTRY ON sa.Item = INVENTRY.ItemNumber
                    INNER JOIN ItemType it ON it.ItemType = INVENTRY.ItemType
                WHERE
	                (sa.DateLastIssue IS NULL OR sa.DateLastIssue <= {0})     
	                AND (sa.DateLastReceipt IS NULL OR sa.DateLastReceipt <= {0}) 
	                AND sa.BinQuantity > 0", deadStockDate);
                else if (concern == 2)
                    builder.Append(@"	SELECT 
		                CribBin,
		                Item,
		                Description1,
                        ItemTypeDesc,
		                BinQuantity,
                        TotalPrice,
		                OnOrder,
		                NVL(Consignment, 0) Consignment
	            FROM StationAggregated sa
                    INNER JOIN Crib c ON sa.Crib = c.Crib
		            INNER JOIN INVENTRY ON sa.Item = INVENTRY.ItemNumber
                    INNER JOIN ItemType it ON it.ItemType = INVENTRY.ItemType
	            WHERE StopOrdering <> 1 
		            AND sa.Item is not null
		            AND ((sa.BinQuantity < sa.OrderPoint) AND sa.OrderPoint <> -1)");
                else if (concern == 1)
                    builder.Append(@"	SELECT 
		                CribBin,
		                Item,
		                Description1,
                        ItemTypeDesc,
		                BinQuantity,
                        TotalPrice,
		                OnOrder,
		                NVL(Consignment, 0) Consignment
	            FROM StationAggregated sa
                    INNER JOIN Crib c ON sa.Crib = c.Crib
		            INNER JOIN INVENTRY ON sa.Item = INVENTRY.ItemNumber
                    INNER JOIN ItemType it ON it.ItemType = INVENTRY.ItemType
	            WHERE StopOrdering <> 1 
		            AND ((sa.BinQuantity < CriticalPoint) AND sa.OrderPoint <> -1)");
                else if (concern == 0)
                    builder.Append(@"SELECT 
	                CribBin,
	                Item,
	                Description1,
                    ItemTypeDesc,
	                BinQuantity,
                    TotalPrice,
	                OnOrder,
	                NVL(Consignment, 0) Consignment
                FROM StationAggregated sa
                    INNER JOIN INVENTRY ON sa.Item = INVENTRY.ItemNumber
	                INNER JOIN Crib c ON sa.Crib = c.Crib
                    INNER JOIN ItemType it ON it.ItemType = INVENTRY.ItemType
                WHERE StopOrdering <> 1 
	                AND ((sa.BinQuantity = 0) AND sa.OrderPoint <> -1)");

                // The ordering applies to whichever final SELECT was appended, and
                // GetBinsByConcern keeps it.
                builder.Append(" ORDER BY CribBin ");
            }
            else { 
            
                // This branch mirrors the Oracle one above step for step, using ISNULL and SQL
                // Server syntax. A change to one concern's rule has to be made in both branches to
                // keep the providers consistent.
                if (concern == 4)
                {
                    // This is the same twelve-month average as the Oracle form: negative or null
                    // months count as 0, and the total is divided by 12.
                    selectUsageColumn = @",((CASE WHEN sh.prev1 < 0 THEN 0 ELSE ISNULL(sh.prev1,0) END +
                        CASE WHEN sh.Prev2 < 0 THEN 0 ELSE ISNULL(sh.Prev2, 0) END +
                        CASE WHEN sh.Prev3 < 0 THEN 0 ELSE ISNULL(sh.Prev3, 0) END +
                        CASE WHEN sh.Prev4 < 0 THEN 0 ELSE ISNULL(sh.Prev4, 0) END +
                        CASE WHEN sh.Prev5 < 0 THEN 0 ELSE ISNULL(sh.Prev5, 0) END +
                        CASE WHEN sh.Prev6 < 0 THEN 0 ELSE ISNULL(sh.Prev6, 0) END +
                        CASE WHEN sh.Prev7 < 0 THEN 0 ELSE ISNULL(sh.Prev7, 0) END +
                        CASE WHEN sh.Prev8 < 0 THEN 0 ELSE ISNULL(sh.Prev8, 0) END +
                        CASE WHEN sh.Prev9 < 0 THEN 0 ELSE ISNULL(sh.Prev9, 0) END +
                        CASE WHEN sh.Prev10 < 0 THEN 0 ELSE ISNULL(sh.Prev10, 0) END +
                        CASE WHEN sh.Prev11 < 0 THEN 0 ELSE ISNULL(sh.Prev11, 0) END +
                        CASE WHEN sh.Prev12 < 0 THEN 0 ELSE ISNULL(sh.Prev12, 0) END) / 12 ) AS AvgUsage";

                    // This is the grouped-half counterpart, summing each member station's average
                    // per bin key.
                    selectUsageColumnAggregated = @",SUM(((CASE WHEN sh.prev1 < 0 THEN 0 ELSE ISNULL(sh.prev1,0) END +
                        CASE WHEN sh.Prev2 < 0 THEN 0 ELSE ISNULL(sh.Prev2, 0) END +
                        CASE WHEN sh.Prev3 < 0 THEN 0 ELSE ISNULL(sh.Prev3, 0) END +
                        CASE WHEN sh.Prev4 < 0 THEN 0 ELSE ISNULL(sh.Prev4, 0) END +
                        CASE WHEN sh.Prev5 < 0 THEN 0 ELSE ISNULL(sh.Prev5, 0) END +
                        CASE WHEN sh.Prev6 < 0 THEN 0 ELSE ISNULL(sh.Prev6, 0) END +
                        CASE WHEN sh.Prev7 < 0 THEN 0 ELSE ISNULL(sh.Prev7, 0) END +
                        CASE WHEN sh.Prev8 < 0 THEN 0 ELSE ISNULL(sh.Prev8, 0) END +
                        CASE WHEN sh.Prev9 < 0 THEN 0 ELSE ISNULL(sh.Prev9, 0) END +
                        CASE WHEN sh.Prev10 < 0 THEN 0 ELSE ISNULL(sh.Prev10, 0) END +
                        CASE WHEN sh.Prev11 < 0 THEN 0 ELSE ISNULL(sh.Prev11, 0) END +
                        CASE WHEN sh.Prev12 < 0 THEN 0 ELSE ISNULL(sh.Prev12, 0) END) / 12 )) AS AvgUsage";


                    // Only concern 4 adds this join, matching the Oracle branch.
                    joinUsageTable = @"LEFT outer JOIN StationHistory sh ON s.CribBin = sh.CribBin";
                }
                // This is the same CTE as the Oracle branch: standalone bins, then BinType 3
                // stations folded under their BinType 2 primary. The site and crib filters repeat
                // in both halves.
                builder.Append(string.Format(@" With StationAggregated AS (
	            SELECT 
		            c.SiteID,
		            s.Item,
		            s.Crib,
		            s.CribBin,
		            ISNULL(OnOrder, 0) AS OnOrder,
		            ISNULL(Quantity, 0) AS Quantity,
		            ISNULL(BinQuantity, 0) AS BinQuantity,
		            ISNULL(TotalPrice, 0) AS TotalPrice,
		            ISNULL(Maximum, 0) AS Maximum,
		            ISNULL(OverrideOrderPoint, OrderPoint) AS OrderPoint,
		            DateLastIssue,
		            DateLastReceipt,
		            StopOrdering,
		            CriticalPoint,
		            ISNULL(s.Consignment, 0) Consignment
                    {0}
                    
	            FROM STATION s
		            inner join crib c on s.Crib = c.Crib
                    {2}
	            WHERE
	                item is not null and (BinType = 0 or BinType is NULL)
		            {3} {4}

            UNION ALL

	            SELECT 
		            c.SiteID,
		            s.Item,
		            s.Crib,
		            CASE WHEN s.BinType = 3 THEN ss.CribBin ELSE s.CribBin END AS CribBin,
		            MAX(ISNULL(ss.OnOrder, 0)) AS OnOrder,
		            SUM(ISNULL(s.Quantity, 0)) AS Quantity,
		            SUM(ISNULL(s.BinQuantity, 0)) AS BinQuantity,
		            SUM(ISNULL(s.TotalPrice, 0)) AS TotalPrice,
		            MAX(ISNULL(ss.Maximum, 0)) AS Maximum,
		            MAX(ISNULL(ss.OverrideOrderPoint, ss.OrderPoint)) as OrderPoint,
		            MAX(s.DateLastIssue) AS DateLastIssue,
		            MAX(s.DateLastReceipt) AS DateLastReceipt,
		            MAX(CAST(ss.StopOrdering AS INT)) AS StopOrdering,
		            MAX(ss.CriticalPoint) AS CriticalPoint,
		            MAX(ISNULL(s.Consignment, 0)) Consignment
                    {1}
	            FROM STATION s
		            left outer join STATION ss on ss.CribBin = s.PrimaryCribBin AND ss.BinType = 2
		            inner join crib c on s.Crib = c.Crib
                    {2}
	            WHERE
		            s.item is not null and  s.BinType <> 0 and s.BinType <> 1 and s.BinType is NOT NULL
		            and CASE WHEN s.BinType = 3 THEN ss.CribBin ELSE s.CribBin END is not null
		            {3} {4}
	            GROUP BY c.SiteID, s.Item, s.Crib, CASE WHEN s.BinType = 3 THEN ss.CribBin ELSE s.CribBin END
            )", selectUsageColumn, selectUsageColumnAggregated, joinUsageTable, siteWhere, cribWhere));
                // For concerns 0 to 2, a null StopOrdering makes StopOrdering <> 1 unknown in SQL,
                // so such rows are excluded. Rows whose OrderPoint is -1 are also left out, and
                // concern 1 drops rows with a null CriticalPoint, because the comparison is then
                // unknown.
                if (concern == 4)
                    builder.Append(string.Format(@"SELECT 
	                CribBin,
	                Item,
	                Description1,
                    ItemTypeDesc,
	                BinQuantity,
                    TotalPrice,
	                OnOrder,
	                ISNULL(Consignment, 0) Consignment
                FROM StationAggregated sa
	                inner join crib	on sa.Crib = Crib.Crib
	                INNER JOIN INVENTRY ON sa.Item = INVENTRY.ItemNumber
                    INNER JOIN ItemType it ON it.ItemType = INVENTRY.ItemType
                WHERE 
	                Quantity > 0 AND
	                (Quantity + OnOrder) >	CASE WHEN {0} = 0 THEN  Maximum
								                WHEN {0} = 1 THEN AvgUsage 
								                ELSE Maximum 
							                END", overstockCriteria));
                else if (concern == 3)
                    builder.AppendFormat(@"SELECT 
	                CribBin,
	                Item,
	                Description1,
                    ItemTypeDesc,
	                BinQuantity,
                    TotalPrice,
	                OnOrder,
	                ISNULL(Consignment, 0) Consignment
                FROM StationAggregated sa
                    INNER JOIN Crib c on sa.Crib = c.Crib
	                INNER JOIN INVENTRY ON sa.Item = INVENTRY.ItemNumber
                    INNER JOIN ItemType it ON it.ItemType = INVENTRY.ItemType
                WHERE
	                (sa.DateLastIssue IS NULL OR sa.DateLastIssue <= {0})     
	                AND (sa.DateLastReceipt IS NULL OR sa.DateLastReceipt <= {0}) 
	                AND sa.BinQuantity > 0", deadStockDate);
                else if (concern == 2)
                    builder.Append(@"	SELECT 
		                CribBin,
		                Item,
		                Description1,
                        ItemTypeDesc,
		                BinQuantity,
                        TotalPrice,
		                OnOrder,
		                ISNULL(Consignment, 0) Consignment
	            FROM StationAggregated sa
                    INNER JOIN Crib c ON sa.Crib = c.Crib
		            INNER JOIN INVENTRY ON sa.Item = INVENTRY.ItemNumber
                    INNER JOIN ItemType it ON it.ItemType = INVENTRY.ItemType
	            WHERE StopOrdering <> 1 
		            AND sa.Item is not null
		            AND ((sa.BinQuantity < sa.OrderPoint) AND sa.OrderPoint <> -1)");
                else if (concern == 1)
                    builder.Append(@"	SELECT 
		                CribBin,
		                Item,
		                Description1,
                        ItemTypeDesc,
		                BinQuantity,
                        TotalPrice,
		                OnOrder,
		                ISNULL(Consignment, 0) Consignment
	            FROM StationAggregated sa
                    INNER JOIN Crib c ON sa.Crib = c.Crib
		            INNER JOIN INVENTRY ON sa.Item = INVENTRY.ItemNumber
                    INNER JOIN ItemType it ON it.ItemType = INVENTRY.ItemType
	            WHERE StopOrdering <> 1 
		            AND ((sa.BinQuantity < CriticalPoint) AND sa.OrderPoint <> -1)");
                else if (concern == 0)
                    builder.Append(@"SELECT 
	                CribBin,
	                Item,
	                Description1,
                    ItemTypeDesc,
	                BinQuantity,
                    TotalPrice,
	                OnOrder,
	                ISNULL(Consignment, 0) Consignment
                FROM StationAggregated sa
                    INNER JOIN INVENTRY ON sa.Item = INVENTRY.ItemNumber
	                INNER JOIN Crib c ON sa.Crib = c.Crib
                    INNER JOIN ItemType it ON it.ItemType = INVENTRY.ItemType
                WHERE StopOrdering <> 1 
	                AND ((sa.BinQuantity = 0) AND sa.OrderPoint <> -1)");

                // The result is sorted by bin key, so the dashboard list reads in bin order.
                builder.Append(" ORDER BY CribBin ");
            }

            // Each returned DataRow carries the columns CribBin, Item, Description1, ItemTypeDesc,
            // BinQuantity, TotalPrice, OnOrder and Consignment, which GetBinsByConcern maps by
            // name.
            return SQLCommandDataTableParams.Execute(builder.GetFilterString(), "Base", builder.Parameters).AsEnumerable().ToList();
        }
    }
}
