/*
 * Serves dashboard data about open purchase order lines: a site map, per-crib open counts within a
 * site, counts by lead-time status, and the individual lines in one status. Each public action
 * calls a private query builder, which composes SQL text for either SQL Server or Oracle, runs it
 * on the "Base" connection through SQLCommandDataTableParams, and maps the returned DataRows to
 * DTOs. An open line is one not yet received and not sent to inspection, on a PO whose status is 0
 * or 2. Age is measured in days since DateOrdered against the
 * "Dashboard"/"LeadTimeForPODetailsSum" global setting, default 3. The narrower queries filter by
 * crib first, then by siteID, then by the global site filter.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System;
using System.Web.Http;
using PrireZa.Web.Base.Util.Helper;

using Csla.WORMapper;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Localization;
using static CMWeb.Areas.Reports.Models.Dtos.OpenPODetailsDto;
using CMWeb.Areas.Reports.Models.Dtos;
using static Utils;

namespace CMWeb.Controllers.ApiControllers
{
	/// <summary>
	/// Lets callers from any origin use this controller with any header and any HTTP method.
	/// </summary>
	[System.Web.Http.Cors.EnableCors("*", "*", "*")]    
    public class SiteOrderingDataController : System.Web.Http.ApiController
    {
        /// <summary>
        /// Builds one map feature per site row, keeping the query's order of most open lines first.
        /// The values array holds the counts in the order below lead time, due today, late, and
        /// total is their sum. For example, counts 2, 1 and 4 give total 7 and a tooltip of the
        /// bold site ID followed by three lines, the first reading "Below LT  : ( 2 Order LI )".
        /// The label keeps its trailing space, so two spaces come before the colon.
        /// </summary>
        public MapFeaturesDto GetOpenOrdersMapData()
        {
            IList<DataRow> results = null;

            List<Feature> _Features = new List<Feature>();

            results = GetOpenOrdersBySite();

            foreach (DataRow item in results)
            {
                string[] _PoText = { "Below LT ", "Due Today ", "Late " };

                string[] tooltipArray = new string[4];
                // Sized from the label array, so it holds exactly three counts in the same order
                // as the labels.
                double[] poArray = new double[_PoText.Count()];

                tooltipArray[0] = "<b>" + item["SiteID"].ToString() + "</b>";
                double _total = 0;
                string _site = item["SiteID"].ToString();

                tooltipArray[1] = _PoText[0] + " : ( " + Convert.ToInt16(item["num_cribs_below"]) + " Order LI )";
                tooltipArray[2] = _PoText[1] + " : ( " + Convert.ToInt16(item["num_cribs_middle"]) + " Order LI )";
                tooltipArray[3] = _PoText[2] + " : ( " + Convert.ToInt16(item["num_cribs_above"]) + " Order LI )";
                poArray[0] = Convert.ToInt16(item["num_cribs_below"]);
                poArray[1] = Convert.ToInt16(item["num_cribs_middle"]);
                poArray[2] = Convert.ToInt16(item["num_cribs_above"]);
                _total = poArray[0] + poArray[1] + poArray[2];
                string _tooltip = string.Join("\n", tooltipArray);

                // Longitude comes before latitude, as in GeoJSON positions. A site without
                // coordinates arrives as 0,0 because the query wraps both values in ISNULL or NVL.
                double[] _coordinates = { Convert.ToDouble(item["Longitude"]), Convert.ToDouble(item["Latitude"]) };

                Feature _feature = new Feature()
                {
                    geometry = new Geometry()
                    {
                        coordinates = _coordinates
                    },

                    properties = new properties()
                    {
                        tooltip = _tooltip,
                        total = _total,
                        id = _site,
                        values = poArray
                    }
                };

                _Features.Add(_feature);
            }

            MapFeaturesDto _returnMapData = new MapFeaturesDto()
            {
                features = _Features
            };

            return _returnMapData;
        }

        /// <summary>
        /// Returns one entry per crib with open order lines, ordered by descending OpenTotal.
        /// OpenTotal is a count of lines, not a value. When siteID is null or empty, the cribs come
        /// from every site the global site filter allows.
        /// </summary>
        public List<CribOrdDetailDto> GetInvValueCribList(string siteID)
        {
            IList<DataRow> results = null;
            results = GetOpenOrdersByCrib(siteID);

            List<CribOrdDetailDto> cribOrdDetailList = new List<CribOrdDetailDto>();
            foreach (DataRow cribOrderRow in results)
            {
                cribOrdDetailList.Add(new CribOrdDetailDto()
                {
                    Crib = Convert.ToInt16(cribOrderRow["Crib"]),
                    OpenTotal = Convert.ToInt32(cribOrderRow["OpenTotal"]),
                    Name = cribOrderRow["Name"].ToString(),
                    Type = cribOrderRow["Type"].ToString()
                });
            }

            return cribOrdDetailList;
        }

        /// <summary>
        /// Returns three entries in the fixed order Late, DueToday, BelowLT, each with a localized
        /// label and a count. A status missing from the query gets 0. For example, rows (Late, 5)
        /// and (BelowLT, 2) become [Late 5, DueToday 0, BelowLT 2]. Matching compares the enum name
        /// with the literal status that GetPODetailsData writes in SQL, so the two spellings must
        /// stay equal. A row with a null status is never matched and is dropped.
        /// </summary>
        public List<OpenPODetailsDto> GetPODetails(string siteID, int? crib)
        {
            IList<DataRow> results = null;
            results = GetPODetailsData(siteID, crib);
            List<OpenPODetailsDto> _podetailList = new List<OpenPODetailsDto>();
            List<OpenPODetailsDto> _returnList = new List<OpenPODetailsDto>();
            foreach (DataRow cribOrderRow in results)
            {
                _podetailList.Add(new OpenPODetailsDto()
                {
                    LTStatus = cribOrderRow["LTStatus"].ToString(),
                    val = Convert.ToInt32(cribOrderRow["val"])
                });
            }
            // When the query returns nothing, the caller gets an empty list rather than three zero
            // entries.
            if (_podetailList.Count >0)
            {
                _returnList.Add(new OpenPODetailsDto()
                {
                    LTStatus = MultiLanguageHelper.Localize(LeadTimeStatus.Late.GetEnumDescription()),
                    val = (_podetailList.FirstOrDefault(x => x.LTStatus == LeadTimeStatus.Late.ToString()) == null ? 0
                    : _podetailList.FirstOrDefault(x => x.LTStatus == LeadTimeStatus.Late.ToString()).val)
                });

                _returnList.Add(new OpenPODetailsDto()
                {
                    LTStatus = MultiLanguageHelper.Localize(LeadTimeStatus.DueToday.GetEnumDescription()),
                    val = (_podetailList.FirstOrDefault(x => x.LTStatus == LeadTimeStatus.DueToday.ToString()) == null ? 0
                    : _podetailList.FirstOrDefault(x => x.LTStatus == LeadTimeStatus.DueToday.ToString()).val)
                });

                _returnList.Add(new OpenPODetailsDto()
                {
                    LTStatus = MultiLanguageHelper.Localize(LeadTimeStatus.BelowLT.GetEnumDescription()),
                    val = (_podetailList.FirstOrDefault(x => x.LTStatus == LeadTimeStatus.BelowLT.ToString()) == null ? 0
                    : _podetailList.FirstOrDefault(x => x.LTStatus == LeadTimeStatus.BelowLT.ToString()).val)
                });
            }

            return _returnList;
        }

        /// <summary>
        /// Returns the open lines in one lead-time status, oldest first, and skips lines without
        /// DateOrdered. DaysDue is the lead time minus the elapsed days, with the elapsed days
        /// rounded to the nearest whole number. With lead time 3, an order placed 1.2 days ago
        /// gives 3 − 1 = 2, and one placed 4.6 days ago gives 3 − 5 = −2.
        /// </summary>
        public List<OpenPODetailDto> GetPODetailList(string siteID, int? crib, string ltStatus)
        {
            IList<DataRow> results = null;
            results = GetPODetailListData(siteID, crib, ltStatus);
            List<OpenPODetailDto> cribOrdDetailList = new List<OpenPODetailDto>();
            // Elapsed time here uses the web server's local clock, while the status filter in SQL
            // uses the database's date functions.
            DateTime _today = DateTime.Now;
            // Uses the same setting key and default as the SQL queries, so DaysDue is measured
            // against the same lead time.
            int _LeadTimeForPODetailsSum = GlobalSettingsCache.Get("Dashboard", "LeadTimeForPODetailsSum", 3);
            foreach (DataRow poRow in results)
            {
                if (poRow["DateOrdered"] == DBNull.Value)
                    continue;
                cribOrdDetailList.Add(new OpenPODetailDto()
                {
                    ID = Convert.ToInt32(poRow["ID"]),
                    Item = poRow["Item"].ToString(),
                    Qty = Convert.ToInt32(poRow["Quantity"]),
                    DateOrdered = Convert.ToDateTime(poRow["DateOrdered"]),
                    VendorPONumber = poRow["VendorPONumber"].ToString(),
                    DaysDue = _LeadTimeForPODetailsSum - Convert.ToInt32((_today - Convert.ToDateTime(poRow["DateOrdered"])).TotalDays)
                });
            }
            return cribOrdDetailList;
        }

        #region Private Methods

        /// <summary>
        /// Counts open lines per site in one grouped query, using only the global site filter. The
        /// placeholders are {0} for the lead time, {1} for the site filter, {2} for the null
        /// function and {3} for the age expression. Each CASE yields 1 or NULL, and COUNT ignores
        /// NULLs, so every line falls into exactly one of the below, equal or above buckets. Lines
        /// with a null pod.Type are excluded here.
        /// </summary>
        private static IList<DataRow> GetOpenOrdersBySite()
        {
            string daysLogic = "DATEDIFF(day, DateOrdered, GETDATE())";
            string _isnull = "ISNULL";
            // SQL Server's DATEDIFF counts the day boundaries crossed. Oracle subtracts the dates
            // directly and uses NVL instead of ISNULL.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
            {
                daysLogic = "(CURRENT_DATE - DateOrdered)";
                _isnull = "NVL";
            }

            SQLFilterBuilder _sql = new SQLFilterBuilder();
            // When site filtering is off, this is an empty string, so {1} adds nothing to the
            // WHERE clause.
            string _siteFilterQuery = !SiteFilterManager.IsSiteFilteringActive ? "" : "AND " + GetSiteIDFilterString("pod");
            StringBuilder _cmd = new StringBuilder("");

            // Each site with open order lines, counted by age against the lead time
            _cmd.AppendFormat(@"SELECT c.SiteID,
	                MAX(sp.SiteName) as Name,
	                {2}(MAX(sp.Longitude), 0) as Longitude,
	                {2}(MAX(sp.Latitude), 0) as Latitude,                    
                    count(case when {3} < {0}
                        then 1 else NULL end) num_cribs_below,
                    count(case when {3} = {0}
                        then 1 else NULL end) num_cribs_middle,
                    count(case when {3} > {0}
                        then 1 else NULL end) num_cribs_above,
                    count(pod.ID) tot
                FROM PODetail pod
                    inner join PO on PO.PONumber = pod.PONumber
                    inner join Crib c on pod.crib = c.Crib
                    inner join SiteProfile sp on sp.SiteID = c.SiteID
                WHERE Received is NULL AND ToInspectionDate IS NULL
                    AND(pod.Type = 0 or pod.Type = 1)
                    AND(PO.POStatusNo = 0 or PO.POStatusNo = 2)
                    {1}
                GROUP BY c.SiteID
                HAVING count(pod.ID) > 0
                ORDER BY count(pod.ID) desc", GlobalSettingsCache.Get("Dashboard", "LeadTimeForPODetailsSum", 3)
                                        , _siteFilterQuery, _isnull, daysLogic);
            _sql.Append(_cmd.ToString());

            // The result DataTable is turned into a list of rows that the public methods iterate.
            return SQLCommandDataTableParams.Execute(_sql.GetFilterString(), "Base", _sql.Parameters).AsEnumerable().ToList();
        }
        /// <summary>
        /// Unlike the other queries, this one also counts lines whose pod.Type is NULL, so its
        /// totals can exceed the site and status counts for the same scope. It does not use the
        /// lead time.
        /// </summary>
        private static IList<DataRow> GetOpenOrdersByCrib(string siteID)
        {
            string _isnull = "ISNULL";
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                _isnull = "NVL";

            SQLFilterBuilder _sql = new SQLFilterBuilder();
            // For one Site each crib would have total open orders count
            _sql.Append($@"SELECT pod.Crib,
	                            MAX(c.Name) as Name,
	                            MAX(ct.Description) as Type,
	                            {_isnull}(count(pod.ID), 0) as OpenTotal
                            FROM PODetail pod
	                            inner join PO on PO.PONumber = pod.PONumber
                                INNER JOIN Crib c on c.Crib = pod.Crib 
                                INNER JOIN CribType ct ON c.CribType = ct.CribType
                            WHERE Received is NULL AND ToInspectionDate IS NULL
		                            AND (pod.Type IS NULL OR pod.Type = 0 OR pod.Type = 1)
		                            AND (PO.POStatusNo = 0 OR PO.POStatusNo = 2) ");

            // A null or empty siteID falls back to the global site filter, when it is active.
            if (!string.IsNullOrEmpty(siteID))
                _sql.AppendWhereSQL("AND", GetSiteInClause(siteID, "c"));
            else if (SiteFilterManager.IsSiteFilteringActive)
                _sql.AppendWhereSQL("AND", GetSiteIDFilterString("c"));

            _sql.Append(@" GROUP BY pod.Crib
                            HAVING count(pod.ID) > 0
                            ORDER BY OpenTotal DESC ");

            return SQLCommandDataTableParams.Execute(_sql.GetFilterString(), "Base", _sql.Parameters).AsEnumerable().ToList();
        }
        /// <summary>
        /// The CTE labels each open line BelowLT, DueToday or Late against the lead time. The outer
        /// query then counts the lines per label. A line with a null DateOrdered matches no CASE
        /// branch, gets a NULL label, and is counted in its own group.
        /// </summary>
        private static IList<DataRow> GetPODetailsData(string siteID, int? crib)
        {
            string _daysLogic = "DATEDIFF(day, DateOrdered, GETDATE())";
            if (DatabaseHelper.GetProvider().IsOracleProvider)
            {
                _daysLogic = "(CURRENT_DATE - DateOrdered)";
            }

            SQLFilterBuilder _sql = new SQLFilterBuilder();
            _sql.Append($@"with details as (
	                                SELECT pod.ID,
		                                case when {_daysLogic} < {GlobalSettingsCache.Get("Dashboard", "LeadTimeForPODetailsSum", 3)} then 'BelowLT'
			                                 when {_daysLogic} = {GlobalSettingsCache.Get("Dashboard", "LeadTimeForPODetailsSum", 3)} then 'DueToday' 
			                                 when {_daysLogic} > {GlobalSettingsCache.Get("Dashboard", "LeadTimeForPODetailsSum", 3)} then 'Late' end as LTStatus  
	                                FROM PODetail pod
		                                inner join PO on PO.PONumber = pod.PONumber
                                        inner join Crib c on pod.Crib = c.Crib
	                                WHERE Received is NULL AND ToInspectionDate IS NULL
		                                AND (pod.Type = 0 or pod.Type = 1)
		                                AND (PO.POStatusNo = 0 or PO.POStatusNo = 2)");

            // A null crib makes this comparison false, just like 0, so either value falls through
            // to the site filters. A positive crib overrides siteID entirely.
            if (crib > 0)
                _sql.AppendFormat(@" AND pod.Crib = {0}", crib);
            else if (!string.IsNullOrEmpty(siteID))
                _sql.AppendWhereSQL("AND", GetSiteInClause(siteID, "c"));
            else if (SiteFilterManager.IsSiteFilteringActive)
                _sql.AppendWhereSQL("AND", GetSiteIDFilterString("c"));
            
            // Closes the CTE. Grouping happens after all filters, so the counts cover only the
            // chosen crib or site.
            _sql.Append(@"    )
                                select Count (ID) as val,
	                                LTStatus
                                from details
                                GROUP BY LTStatus");

            return SQLCommandDataTableParams.Execute(_sql.GetFilterString(), "Base", _sql.Parameters).AsEnumerable().ToList();
        }
        /// <summary>
        /// Builds the list query for one status. The scope rules are the same as in
        /// GetPODetailsData, so the list matches the count shown for that status.
        /// </summary>
        private static IList<DataRow> GetPODetailListData(string siteID, int? crib, string ltStatus)
        {
            SQLFilterBuilder _sql = new SQLFilterBuilder();
            // Remove the white spaces from string (ex) Below LT > BelowLT)
            ltStatus = Regex.Replace(ltStatus, @"\s", "");
            _sql.Append(@"SELECT pod.ID, Item, Quantity, pod.VendorPONumber, DateOrdered
                            FROM PODetail pod
	                            inner join PO on PO.PONumber = pod.PONumber
                                inner join Crib c on c.Crib = pod.Crib
                            WHERE Received is NULL AND ToInspectionDate IS NULL
                                AND (pod.Type = 0 or pod.Type = 1) 
                                AND (PO.POStatusNo = 0 or PO.POStatusNo = 2)");

            if (crib > 0)
                _sql.AppendFormat(@" AND pod.Crib = {0}", crib);
            else if (!string.IsNullOrEmpty(siteID))
                _sql.AppendWhereSQL("AND", GetSiteInClause(siteID, "c"));
            else if (SiteFilterManager.IsSiteFilteringActive)
                _sql.AppendWhereSQL("AND", GetSiteIDFilterString("c"));

            // Uses the same three comparisons as the CASE in GetPODetailsData. With lead time 3,
            // an age of 2 days is BelowLT, 3 is DueToday and 4 is Late. A status that matches none
            // of the three adds no age condition, and then every open line in scope is returned.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
            {
                if (ltStatus == "BelowLT")
                    _sql.AppendFormat(@" AND (CURRENT_DATE - DateOrdered) < {0}",
                        GlobalSettingsCache.Get("Dashboard", "LeadTimeForPODetailsSum", 3));
                else if (ltStatus == "DueToday")
                    _sql.AppendFormat(@" AND (CURRENT_DATE - DateOrdered) = {0}",
                        GlobalSettingsCache.Get("Dashboard", "LeadTimeForPODetailsSum", 3));
                else if (ltStatus == "Late")
                    _sql.AppendFormat(@" AND (CURRENT_DATE - DateOrdered) > {0}",
                        GlobalSettingsCache.Get("Dashboard", "LeadTimeForPODetailsSum", 3));
            }
            else
            {
                if (ltStatus == "BelowLT")
                    _sql.AppendFormat(@" AND DATEDIFF(day,DateOrdered,GETDATE()) < {0}",
                        GlobalSettingsCache.Get("Dashboard", "LeadTimeForPODetailsSum", 3));
                else if (ltStatus == "DueToday")
                    _sql.AppendFormat(@" AND DATEDIFF(day,DateOrdered,GETDATE()) = {0}",
                        GlobalSettingsCache.Get("Dashboard", "LeadTimeForPODetailsSum", 3));
                else if (ltStatus == "Late")
                    _sql.AppendFormat(@" AND DATEDIFF(day,DateOrdered,GETDATE()) > {0}",
                        GlobalSettingsCache.Get("Dashboard", "LeadTimeForPODetailsSum", 3));
            }

            // Oldest orders come first, so the most overdue lines lead the list.
            _sql.Append(@" ORDER BY DateOrdered");

            return SQLCommandDataTableParams.Execute(_sql.GetFilterString(), "Base", _sql.Parameters).AsEnumerable().ToList();
        }

        #endregion
    }
}
