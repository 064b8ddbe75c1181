/*
 * Builds SQL WHERE fragments that limit cribs and craft codes to a site. When the global
 * CribSecurity setting is on, they also limit cribs to those the given employee is assigned to
 * through EMPLOYEECRIB. GetCribListFilter runs the GetCribFilter condition against the CRIB table
 * and turns the returned crib members into an IN list for filtering other tables. The site and
 * user values are written directly into the fragment text by AppendFormat.
 */
using Csla.WORMapper;
using ValviVik.CribMaster.Data.Util;

namespace PrireZa.Web.Base.UI
{
    public class SiteFilterHelper
    {
        public static SQLFilterBuilder GetCribListFilter(string SiteID, string UserID)
        {
            return GetCribListFilter(SiteID, UserID, string.Empty);
        }
        public static SQLFilterBuilder GetCribListFilter(string SiteID, string UserID, string filterField)
        {
            var filter = new SQLFilterBuilder();
            var cribFilter = GetCribFilter(SiteID, UserID);
            // The permitted cribs are loaded at this point, so the IN list is a fixed snapshot of
            // the cribs this site and user may see.
            var dt = ValviVik.CribMaster.Data.Crib.GetReadOnlyList(cribFilter.GetFilterString(), "CRIB", cribFilter.Parameters);
            // With no permitted cribs the builder is returned empty rather than as " IN ()".
            if (dt.Count > 0)
            {
                // Without a field name the result starts at " IN (", so the caller must put the
                // column in front.
                if (!string.IsNullOrEmpty(filterField))
                    filter.Append(filterField);
                filter.Append(" IN (");
                foreach (var item in dt)
                {
                    filter.AppendFormat("{0},", item.CribMember);
                }
                // Drops the trailing comma: members 1 and 2 give " IN (1,2," which becomes " IN
                // (1,2" before the closing bracket.
                filter.Remove(filter.Length - 1, 1);
                filter.Append(')');
            }
            return filter;
        }
        public static SQLFilterBuilder GetCribFilter(string SiteID, string UserID)
        {
            var cribFilter = new SQLFilterBuilder();
            if (GlobalSettingsCache.CribSecurity)
            {
                // The subquery refers to CRIB.CRIB, so this filter only works in a query over the
                // CRIB table.
                cribFilter.AppendFormat("SITEID={0} AND EXISTS (SELECT * FROM EMPLOYEECRIB WHERE EMPLOYEECRIB.CRIB = CRIB.CRIB " +
                    "AND EMPLOYEEID={1})", SiteID, UserID);
            }
            else
            {
                cribFilter.AppendFormat("SITEID={0}", SiteID);
            }
            return cribFilter;
        }
        public static SQLFilterBuilder GetCribFilter(string UserID)
        {
            var cribFilter = new SQLFilterBuilder();
            // With crib security off this overload returns an empty builder, so no crib is
            // excluded.
            if (GlobalSettingsCache.CribSecurity)
            {
                cribFilter.AppendFormat("EXISTS (SELECT * FROM EMPLOYEECRIB WHERE EMPLOYEECRIB.CRIB = CRIB.CRIB " +
                    "AND EMPLOYEEID={0})", UserID);
            }
            return cribFilter;
        }

        public static SQLFilterBuilder GetCraftCodeFilter(string SiteID)
        {
            var cribFilter = new SQLFilterBuilder();
            // Correlates on CRAFTCODE.CRAFTCODE, so it belongs in a query over CRAFTCODE and keeps
            // codes held by at least one employee whose EMPLOYEESITEID matches.
            cribFilter.AppendFormat("EXISTS (SELECT * FROM EMPLOYEE LEFT JOIN EMPLOYEECRAFT ON EMPLOYEEID=ID WHERE CRAFTCODE.CRAFTCODE = EMPLOYEECRAFT.CRAFTCODE " +
                    "AND EMPLOYEESITEID={0})", SiteID);
            return cribFilter;
        }
    }
}
