/*
 * Supplies a dashboard with display settings, crib lists, per-crib status rows, site contact text
 * and map features. GetTransValSettings turns "min-max" range settings into numeric limits and
 * legend labels. The status and map actions run SQL built in the support functions and copy each
 * row into a DTO or map feature. Those functions pick NVL or ISNULL by provider, and they filter
 * by explicit site IDs when given, otherwise by the active site filter. Smooth blends a sales
 * series toward a given average.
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
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers;

namespace CMWeb.Controllers.ApiControllers
{
    /// <summary>
    /// Any origin, header and HTTP method may call these actions cross-origin.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class SiteDataController : ApiController
    {
        public DashboardSettingsDto GetTransValSettings()
        {
            //dashboard settings
            string usage = GlobalSettingsCache.Get("Dashboard", "RangeLimitsUsage", "5-100");
            // Each range setting is a "min-max" pair; the defaults apply when no Dashboard setting
            // exists.
            string sales = GlobalSettingsCache.Get("Dashboard", "RangeLimitsSales", "10-500");
            // A value with no dash leaves a one-element array, so the later [1] index throws; a
            // non-numeric part makes int.Parse or double.Parse throw.
            string invValue = GlobalSettingsCache.Get("Dashboard", "RangeLimitsInvValue", "500-2000");
            //parse values for usage
            int[] uParts = usage.Split('-').Select(int.Parse).ToArray();
            //parse values for sales
            double[] sParts = sales.Split('-').Select(double.Parse).ToArray();
            //parse value for invValue
            int[] iParts = invValue.Split('-').Select(int.Parse).ToArray();

            // Each label array runs high, middle, low; with the usage default "5-100" the labels
            // are "Weekly Usage > 100", "5 < Weekly Usage < 100" and "Weekly Usage < 5".
            DashboardSettingsDto set_ = new DashboardSettingsDto()
            {
                minCribQtyBubble = GlobalSettingsCache.Get("Dashboard", "MinCribQtyBubble", 20),
                maxCribQtyBubble = GlobalSettingsCache.Get("Dashboard", "MaxCribQtyBubble", 60),
                orderLeadTimeAvg = GlobalSettingsCache.Get("Dashboard", "OrderLeadTimeAvg", 2),
                defaultMap = GlobalSettingsCache.Get("Dashboard", "DefaultMap", 0),
                limitsU = uParts,
                limitsS = sParts,
                limitsI = iParts,//RangeLimitsInvValue
                openOrdSeries = new string[3] { "Below Lead Time", "Due Today", "Late" },
                salesRanges = new string[3] { "Weekly Sales > $" + sParts[1], "$" + sParts[0] + " < Weekly Sales < $" + sParts[1], "Weekly Sales < $" + sParts[0] },
                usageRanges = new string[3] { "Weekly Usage > " + uParts[1], uParts[0] + " < Weekly Usage < " + uParts[1], "Weekly Usage < " + uParts[0] },
                invValueRanges = new string[3] { "Value > $" + iParts[1], "$" + iParts[0] + " < Value < $" + iParts[1], "Value < $" + iParts[0] },
                defaultSiteID = ContextHelper.SiteID
            };
            return set_;
        }


        //GET cribs for particular site
        public List<string> GetCribsForTheSite(string siteID)
        {
            // The site ID is passed as the argument for the {0} placeholder in the SITEID filter,
            // and the second argument is an empty string.
            WORMapperBusinessListBase<Crib> list = Crib.GetList("SITEID={0}", string.Empty, siteID);

            // Only each crib's CribMember value, as text, reaches the caller.
            List<string> myList = list.Select(s => s.CribMember.ToString()).ToList();
            return myList;
        }

        #region/ GET site list by site's ATR status
        /// <summary>
        /// The private overload that takes only a site ID does the query; C# tells the two apart by
        /// their number of parameters.
        /// </summary>
        public List<CribStatusDetailDto> GetATRStatusList(string siteID, bool details)
        {
            IList<DataRow> retValue = null;
            retValue = GetATRStatusList(siteID);
            List<CribStatusDetailDto> list = new List<CribStatusDetailDto>();

            foreach (DataRow row in retValue)
            {
                // Convert.ToInt16 limits crib numbers to the short range, and larger values throw
                // OverflowException; the SQL wraps InvValue in NVL or ISNULL, so that value is
                // never NULL.
                list.Add(new CribStatusDetailDto()
                {
                    Crib = Convert.ToInt16(row["Crib"]),
                    Status = row["Status"].ToString(),
                    InvValue = Convert.ToDouble(row["InvValue"]),
                    Name = row["Name"].ToString(),
                    Type = row["Type"].ToString()
                });
            }
            return list;
        }
        #endregion

        #region/ GET site information for Equip Status Map
        public string[] GetSiteInfo(string siteProfileID)
        {
            // Each filled field gets a trailing "|", and empty ones are skipped, so SiteName "A",
            // an empty SiteShipTo1 and SiteShipTo2 "B" give "A|B|".
            SiteProfile site = SiteProfile.Get(siteProfileID);
            string siteinfo =
                (!string.IsNullOrEmpty(site.SiteName) ? site.SiteName + "|" : "") +
                (!string.IsNullOrEmpty(site.SiteShipTo1) ? site.SiteShipTo1 + "|" : "") +
                (!string.IsNullOrEmpty(site.SiteShipTo2) ? site.SiteShipTo2 + "|" : "") +
                (!string.IsNullOrEmpty(site.SiteShipTo3) ? site.SiteShipTo3 + "|" : "") +
                (!string.IsNullOrEmpty(site.SiteShipTo4) ? site.SiteShipTo4 + "|" : "");

            // The second string holds the contact fields in the same format, and the fax number
            // gets a "FAX: " prefix.
            string siteinfo1 =
                (!string.IsNullOrEmpty(site.BuyerName) ? site.BuyerName + "|" : "") +
                (!string.IsNullOrEmpty(site.SitePOEMailAddress) ? site.SitePOEMailAddress + "|" : "") +
                (!string.IsNullOrEmpty(site.SitePhone) ? site.SitePhone + "|" : "") +
                (!string.IsNullOrEmpty(site.SiteFaxPhone) ? "FAX: " + site.SiteFaxPhone + "|" : "");

            // Element 0 is the name and ship-to block and element 1 is the contact block; either
            // is an empty string when all its fields are empty.
            string[] siteInfoArr = new string[2] { siteinfo, siteinfo1 };
            return siteInfoArr;
        }
        #endregion
        #region/ GET Equip Status Map data 

        public MapFeaturesDto GetATRMapData(string siteID, string mapType)
        {
            IList<DataRow> retValue = null;
            List<Feature> list = new List<Feature>();

            // Only the mapType "ATRStatus" produces features; any other value returns a
            // MapFeaturesDto with an empty feature list.
            if (mapType == "ATRStatus")
            {
                retValue = GetATRStatusMapData(siteID);
                List<ATRStatusData> data = new List<ATRStatusData>();

                foreach (DataRow row in retValue)
                {
                    data.Add(new ATRStatusData()
                    {
                        SiteID = row["SiteID"].ToString(),
                        QtyOnline = Convert.ToInt16(row["cOnline"]),
                        QtyError = Convert.ToInt16(row["cError"]),
                        QtyOffline = Convert.ToInt16(row["cOffline"]),
                        Latitude = Convert.ToDouble(row["Latitude"]),
                        Longitude = Convert.ToDouble(row["Longitude"])
                    });

                    // The values array is sized from headers, so values[0..2] line up with Online,
                    // Error and Offline.
                    string[] headers = new string[3] { "Online", "Error", "Offline" };
                    string[] texts = new string[4];
                    double[] values = new double[headers.Count()];

                    texts[0] = "<b>" + row["SiteID"].ToString() + "</b>";
                    double total = 0;
                    string siteid = row["SiteID"].ToString();

                    // Each tooltip line after the first gives a count from the same row, and
                    // texts[0] is the site ID in bold.
                    texts[1] = "Online: ( " + Convert.ToInt16(row["cOnline"]) + " cribs )";
                    texts[2] = "Error: ( " + Convert.ToInt16(row["cError"]) + " cribs )";
                    texts[3] = "Offline: ( " + Convert.ToInt16(row["cOffline"]) + " cribs )";

                    values[0] = Convert.ToInt16(row["cOnline"]);
                    values[1] = Convert.ToInt16(row["cError"]);
                    values[2] = Convert.ToInt16(row["cOffline"]);
                    // The total is the sum of the three counts; cOnline 3, cError 1 and cOffline 2
                    // give 6.
                    total = values[0] + values[1] + values[2];

                    string tooltip = string.Join("\n", texts);

                    // Coordinates are ordered longitude then latitude, as GeoJSON requires.
                    double[] geoxy = new double[2] { Convert.ToDouble(row["Longitude"]), Convert.ToDouble(row["Latitude"]) };

                    Feature ft = new Feature()
                    {
                        geometry = new Geometry() { coordinates = geoxy },
                        properties = new properties() { tooltip = tooltip, total = total, id = siteid, values = values }
                    };
                    list.Add(ft);
                }
            }

            MapFeaturesDto retList = new MapFeaturesDto() { features = list };
            return retList;
        }

        #endregion
        #region Support Functions

        //	SITE's total invValue by criteria   
        private IList<DataRow> GetATRStatusList(string siteIDs)
        {
            SQLFilterBuilder cmd = new SQLFilterBuilder();

            // MAX on Name, SiteID, Type and Status lets those per-crib columns appear alongside
            // the GROUP BY c.Crib aggregates.
            cmd.Append(@"SELECT c.Crib, MAX(c.Name) as Name, MAX(c.SiteID) as SiteID , SUM(s.BinQuantity) AS SumBinQuantity, SUM(s.Quantity)AS SumQuantity, ");

            if (DatabaseHelper.GetProvider().IsOracleProvider)
                cmd.Append(@"    SUM(NVL(s.TotalPrice, 0)) AS InvValue, ");
            else
                cmd.Append(@"    SUM(ISNULL(s.TotalPrice, 0)) AS InvValue, ");

            cmd.Append(@"        SUM(s.OnOrder) AS SumOnOrder, MAX(ct.Description) as Type, MAX(CribStatus) as Status
                FROM    Crib c
                             INNER JOIN STATION s ON c.Crib = s.Crib
                             INNER JOIN CribType ct ON c.CribType = ct.CribType
                             INNER JOIN VXATRStatus vs ON vs.Crib = c.Crib
                WHERE   s.Item IS NOT NULL ");

            // Explicit site IDs take precedence over the session's site filter; with neither,
            // cribs from every site are returned. The "c" alias qualifies the generated column
            // references.
            if (!string.IsNullOrEmpty(siteIDs))
                cmd.AppendWhereSQL("AND", Utils.GetSiteInClause(siteIDs, "c"));
            else if (SiteFilterManager.IsSiteFilteringActive)
                cmd.AppendWhereSQL("AND", Utils.GetSiteIDFilterString("c"));

            cmd.Append(@"    GROUP BY c.Crib 
                                ORDER BY c.Crib ");
            return SQLCommandDataTableParams.Execute(cmd.GetFilterString(), "Base", cmd.Parameters).AsEnumerable().ToList();
        }


        private IList<DataRow> GetATRStatusMapData(string siteIDs)
        {
            SQLFilterBuilder cmd = new SQLFilterBuilder();

            // A NULL CribStatus fails both != tests under SQL's three-valued logic, so such rows
            // count in none of the three columns.
            cmd.Append(@"SELECT SiteID,
                                Count(case when CribStatus = 'Online' then 1 else NULL end) as cOnline,
                                Count(case when CribStatus = 'Error'  then 1 else NULL end) as cError,
                                Count(case when (CribStatus != 'Online' and CribStatus != 'Error') then 1 else NULL end) as cOffline, ");

            if (DatabaseHelper.GetProvider().IsOracleProvider)
                cmd.Append(@"MAX(NVL(Latitude, 0)) as Latitude,
                                MAX(NVL(Longitude, 0)) as Longitude ");
            else
                cmd.Append(@"MAX(ISNULL(Latitude, 0)) as Latitude,
                                MAX(ISNULL(Longitude, 0)) as Longitude ");

            // WHERE 1=1 gives the appended filters a clause to attach "AND" to, even when no
            // filter is added.
            cmd.Append(@"FROM  VXATRStatus 
                            WHERE 1=1 ");

            if (!string.IsNullOrEmpty(siteIDs))
                cmd.AppendWhereSQL("AND", Utils.GetSiteInClause(siteIDs));
            else if (SiteFilterManager.IsSiteFilteringActive)
                cmd.AppendWhereSQL("AND", Utils.GetSiteIDFilterString(""));

            cmd.Append(@" GROUP BY SiteID 
                            ORDER BY SiteID ");
            return SQLCommandDataTableParams.Execute(cmd.GetFilterString(), "Base", cmd.Parameters).AsEnumerable().ToList();

        }
        #endregion

        //Sales
        //Simple smoothing algorithm using forward/backward moving average
        private List<CriteriaSalesDaysDto> Smooth(List<CriteriaSalesDaysDto> list, double average)
        {
            List<CriteriaSalesDaysDto> smoothplot = new List<CriteriaSalesDaysDto>();
            List<CriteriaSalesDaysDto> plot = new List<CriteriaSalesDaysDto>();
            // Half the supplied average is blended into every point, so each output sits halfway
            // between that term and a three-value mean.
            double forwardback = average * 0.5;
            double sum = 0;
            for (int z = 0; z < list.Count; z++)
            {
                // The first point uses its own raw value as the previous one; every later point
                // uses the previous smoothed point, so each result depends on the one before it.
                CriteriaSalesDaysDto backVal = z > 0 ? smoothplot[z - 1] : list[z];
                CriteriaSalesDaysDto forwardVal = z < list.Count ? list[z] : list[z - 1];
                // With average 10 and a first Sales value of 8, backVal and forwardVal are both
                // list[0], so the result is (5 + (8+8+8)/3)/2 = 6.5.
                smoothplot.Add(new CriteriaSalesDaysDto()
                {
                    SaleDate = list[z].SaleDate,
                    Sales = (forwardback + (backVal.Sales + (double)list[z].Sales + forwardVal.Sales) / 3) / 2
                });
                sum += smoothplot[z].Sales;
            }
            // The output has one entry per input with the same SaleDate, and an empty input gives
            // an empty list.
            return smoothplot;
        }
    }
}
