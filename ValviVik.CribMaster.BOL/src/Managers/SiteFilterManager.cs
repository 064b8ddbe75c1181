using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.BOL.Managers
{
    /// <summary>
    /// Restricts lists to the sites (and cribs) the user may see. Filters come back as SQL with
    /// a "{0}" parameter: the employee id for the user's sites and cribs, the site id for "in
    /// site" filters. Tables without a site column are filtered through their crib.
    /// </summary>
    public class SiteFilterManager
    {
        /// <summary>
        /// A site filter of one table.
        /// </summary>
        [Serializable]
        public class SiteFilter
        {
            internal SiteFilter(string table)
            {
                Table = table;
            }

            public string Table { get; private set; }

            public string InFilterString
            {
                get { return CreateInSiteFilter(Table, "SITEID", "SITEID", string.Empty, string.Empty); }
            }
        }

        static readonly HashSet<string> CribTables = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "STATION", "TRANS", "CHECKOUT", "ITEMINVENTORY", "PODETAIL", "PENDINGORDER", "CYCLECOUNTSETTINGS"
        };

        static readonly SiteFilterManager _global = new SiteFilterManager();

        public static SiteFilterManager Global
        {
            get { return _global; }
        }

        /// <summary>
        /// Lists are limited to the user's sites (global option).
        /// </summary>
        public static bool IsSiteFilteringActive
        {
            get { return GlobalSettingsCache.Get("Options", "SiteFiltering", false); }
        }

        /// <summary>
        /// Lists are limited to the site chosen in the site drop-down (global option).
        /// </summary>
        public static bool IsSimpleSiteFilteringActive
        {
            get { return GlobalSettingsCache.Get("Options", "SimpleSiteFiltering", false); }
        }

        static string Extra(string filter, string a, string b)
        {
            if (!string.IsNullOrEmpty(a))
                filter += " AND " + a;
            if (!string.IsNullOrEmpty(b))
                filter += " AND " + b;
            return filter;
        }

        /// <summary>
        /// Rows of the sites the employee ({0}) may access.
        /// </summary>
        public static string CreateSiteFilter(string table, string siteColumn, string siteIdColumn, string a, string b)
        {
            string filter = CribTables.Contains(table)
                ? string.Format("{0}.CRIB IN (SELECT CRIB FROM VEMPLOYEESITECRIB WHERE EMPLOYEEID={{0}} AND SITEACCESSOPTION <> 0)", table)
                : string.Format("{0}.{1} IN (SELECT {2} FROM VEMPLOYEESITECRIB WHERE EMPLOYEEID={{0}} AND SITEACCESSOPTION <> 0)", table, siteColumn, siteIdColumn);
            return Extra(filter, a, b);
        }

        /// <summary>
        /// Rows of one site ({0}).
        /// </summary>
        public static string CreateInSiteFilter(string table, string siteColumn, string siteIdColumn, string a, string b)
        {
            string filter = CribTables.Contains(table)
                ? string.Format("{0}.CRIB IN (SELECT CRIB FROM CRIB WHERE {1}={{0}})", table, siteIdColumn)
                : string.Format("{0}.{1}={{0}}", table, siteColumn);
            return Extra(filter, a, b);
        }

        /// <summary>
        /// Rows of the cribs the employee ({0}) may access.
        /// </summary>
        public static string CreateCribFilter(string table, string cribColumn, string a, string b)
        {
            string filter = string.Format("{0}.{1} IN (SELECT CRIB FROM VEMPLOYEESITECRIB WHERE EMPLOYEEID={{0}} AND SITEACCESSOPTION <> 0 AND CRIBACCESSOPTION <> 0)", table, cribColumn);
            return Extra(filter, a, b);
        }

        public SiteFilter GetSiteFilter(string table)
        {
            return new SiteFilter(table);
        }

        public SiteFilter GetSiteFilter(Type entityType)
        {
            return new SiteFilter(entityType.Name.ToUpperInvariant());
        }

        public string GetSiteFilterString(string table)
        {
            return CreateSiteFilter(table.ToUpperInvariant(), "SITEID", "SITEID", string.Empty, string.Empty);
        }

        /// <summary>
        /// Child lists of bins are limited to the user's cribs while site filtering is on.
        /// </summary>
        public static FilterEventHandler ChildFilterEventHandler
        {
            get { return OnChildFilter; }
        }

        static void OnChildFilter(object sender, FilterEventArgs args)
        {
            if (!IsSiteFilteringActive || !GlobalSettingsCache.CribSecurity || args.Rule == null || args.Rule.ForeignType != typeof(STATION))
                return;
            if (AutoLocalContext<bool>.GetCurrent("SUSPENDCHILDSITEFILTERING"))
                return;
            string user = ContextHelper.UserID;
            if (!string.IsNullOrEmpty(user))
                args.AdditionalFilter.AppendWhereSQL(args.AdditionalFilter.IsEmpty ? string.Empty : "AND", CreateCribFilter("STATION", "CRIB", string.Empty, string.Empty), user);
        }

        #region Lists

        public static IList GetList(Type entityType)
        {
            return GetList(entityType, (SQLFilterBuilder)null, null, (string)null);
        }

        public static IList GetList(Type entityType, SQLFilterBuilder where)
        {
            return GetList(entityType, where, null, (string)null);
        }

        public static IList GetList(Type entityType, SQLFilterBuilder where, string sort)
        {
            return GetList(entityType, where, sort, (string)null);
        }

        public static IList GetList(Type entityType, string siteId, string where)
        {
            return GetList(entityType, string.IsNullOrEmpty(where) ? null : new SQLFilterBuilder(where), null, siteId);
        }

        public static IList GetList(Type entityType, string siteId, string where, string sort)
        {
            return GetList(entityType, string.IsNullOrEmpty(where) ? null : new SQLFilterBuilder(where), sort, siteId);
        }

        public static IList GetList(Type entityType, string where, string sort, object siteId, object[] parameters)
        {
            SQLFilterBuilder filter = string.IsNullOrEmpty(where) ? null : new SQLFilterBuilder(where, parameters ?? new object[0]);
            return GetList(entityType, filter, sort, siteId as string);
        }

        /// <summary>
        /// The entities matching the filter, limited to the site given, or (site filtering with
        /// crib security on) to the user's cribs.
        /// </summary>
        public static IList GetList(Type entityType, SQLFilterBuilder where, string sort, string siteId)
        {
            SQLFilterBuilder filter = where == null ? new SQLFilterBuilder() : new SQLFilterBuilder(where);
            string table = entityType.Name.ToUpperInvariant();
            if (!string.IsNullOrEmpty(siteId))
                filter.AppendWhereSQL(filter.IsEmpty ? string.Empty : "AND", CreateInSiteFilter(table, "SITEID", "SITEID", string.Empty, string.Empty), siteId);
            else if (IsSiteFilteringActive && GlobalSettingsCache.CribSecurity && !string.IsNullOrEmpty(ContextHelper.UserID) && CribTables.Contains(table))
                filter.AppendWhereSQL(filter.IsEmpty ? string.Empty : "AND", CreateCribFilter(table, "CRIB", string.Empty, string.Empty), ContextHelper.UserID);
            return Util.ObjectListFactory.GetList(entityType, filter.GetFilterString(), sort ?? string.Empty, filter.Parameters);
        }

        #endregion
    }
}
