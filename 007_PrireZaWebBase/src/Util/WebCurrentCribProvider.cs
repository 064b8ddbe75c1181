/*
 * Supplies the current crib number for a web request, looking first in session state, then in a
 * CurrentCrib cookie, then at the first Crib record the query returns. Setting it writes only to
 * the session, so the cookie is never updated here. A private cache class maps site IDs to crib
 * numbers, falling back to 1.
 */
using System;
using System.Web;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

namespace PrireZa.Web.Base.Util
{
    public class WebCurrentCribProvider : ICurrentCribProvider
    {
        public int CurrentCrib
        {
            get
            {
                int? value = null;

                if (HttpContext.Current.Session != null && HttpContext.Current.Session["CurrentCrib"] != null)
                {
                    // Session wins over the cookie, so a crib set during this session overrides
                    // whatever the browser sends; a non-numeric cookie value makes Convert.ToInt32
                    // throw FormatException.
                    value = Convert.ToInt32(HttpContext.Current.Session["CurrentCrib"]);
                }
                else if (HttpContext.Current.Request != null && HttpContext.Current.Request.Cookies["CurrentCrib"] != null)
                {
                    value = Convert.ToInt32(HttpContext.Current.Request.Cookies["CurrentCrib"].Value);
                }

                value = value != null? value: (int)(WORMapperBusinessBase<Crib>.GetFirst("Crib is not null")).CribMember;

                return value.Value;
            }
            set
            {
                HttpContext.Current.Session["CurrentCrib"] = value;
            }
        }
         
        public event EventHandler CribChanged; 

        private SiteCache _SiteCache;
        private SiteCache SiteCribCache
        {
            get
            {
                if (_SiteCache == null)
                {
                    SiteCache cache = new SiteCache();
                    if (_SiteCache == null)
                    {
                        _SiteCache = cache;
                    }
                }
                return _SiteCache;
            }
        }
        private class SiteCache : ObjectCacheBase<int, string>
        {
            public SiteCache()
                : base()
            {
                // Capacity is passed to ObjectCacheBase as 100 entries.
                this.Capacity = 100;
            }
            /// <summary>
            /// Retrieves the crib number of a site.
            /// </summary>
            /// <param name="key"></param>
            protected override int GetObject(string key)
            {
                // Looks the crib up by SITEID and returns its crib number, or 1 when no crib has
                // that site.
                Crib crib = WORMapperBusinessBase<Crib>.GetFirst("SITEID={0}", "CRIB", key);
                return crib != null ? crib.CribMember : 1;
            }
        }
    }
}
