/*
 * Holds one employee's site and crib access records in two dictionaries for fast lookup and for
 * editing. Attach loads them, and reloads only for a different employee instance or after Reset.
 * The readers resolve a site's access from its own record, or from its parent site's record when
 * the site has none or it is flagged for deletion. A crib's access comes from its own record, or
 * else from its site's effective access. The writers keep an explicit record only where it differs
 * from what would be inherited. Other records are flagged for deferred delete rather than removed.
 */
using System.Collections.Generic;
using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.Security
{
    public class EmployeeSiteCache
    {
        /// <summary>
        /// Site id to the employee's site record; this may include records flagged for deferred
        /// delete.
        /// </summary>
        Dictionary<string, EmployeeSite> _cache = new Dictionary<string, EmployeeSite>();
        /// <summary>
        /// Crib number to the employee's crib record.
        /// </summary>
        Dictionary<int, EmployeeCrib> _cribs = new Dictionary<int, EmployeeCrib>();
        /// <summary>
        /// Set by Reset so the next Attach reloads even for the same employee instance.
        /// </summary>
        bool _reset = false;

        public EmployeeSiteCache()
        {
        }

        EMPLOYEE _current;
        public EMPLOYEE CurrentEmployee 
        {  
            get { return _current; } 
            private set { _current = value; } 
        }

        /// <summary>
        /// Uses reference equality, so a separately fetched copy of the same employee still
        /// triggers a reload.
        /// </summary>
        public void Attach(EMPLOYEE e)
        {
            if (!object.ReferenceEquals(e, _current) || _reset)
            {
                _cache.Clear();
                _cribs.Clear();
                Load(e);
                _reset = false;
            }
        }

        /// <summary>
        /// Only empties the maps; until Attach runs again, every lookup finds nothing.
        /// </summary>
        public void Reset()
        {
            _cache.Clear();
            _cribs.Clear();
            _reset = true;
        }
        
        /// <summary>
        /// Runs with the SUSPENDCHILDSITEFILTERING local context set to true. Unless the crib list
        /// has unsaved changes, it calls ClearChildProperty on it before enumerating. Both loops
        /// use Dictionary.Add, so a repeated site id or crib number throws.
        /// </summary>
        void Load(EMPLOYEE e)
        {
            _current = e;
            using (AutoLocalContext<bool> ctx = new AutoLocalContext<bool>(true, "SUSPENDCHILDSITEFILTERING"))
            {
                if (!_current.EmployeeCribList.IsDirty)
                    e.ClearChildProperty("EmployeeCribList");

                foreach (EmployeeSite site in e.EmployeeSiteList)
                    _cache.Add(site.SiteID, site);

                foreach (EmployeeCrib cribSite in e.EmployeeCribList)
                    _cribs.Add((int)cribSite.Crib, cribSite);

            }
        }

        /// Gets the site, if explicilty assigned otherwise returns null
        EmployeeSite GetSiteAccess(string siteID)
        {
            EmployeeSite site = null;
            // TryGetValue leaves site null on a miss.
            _cache.TryGetValue(siteID, out site);

            return site;
        }

        /// gets the site, or if not explicilty assigned the parent site, if one exists
        EmployeeSite GetSiteOrInheritedAccess(string siteID)
        {
            // Falls back one level only, by looking up the site's ParentSiteID through
            // SiteProfile.Get. A missing profile or an empty parent id returns the original,
            // possibly flagged, record or null.
            EmployeeSite site = GetSiteAccess(siteID);
            if (site == null || site.DeferredDelete)
            {
                ValviVik.CribMaster.Data.SiteProfile ssite = ValviVik.CribMaster.Data.SiteProfile.Get(siteID);
                if (ssite != null && !string.IsNullOrEmpty(ssite.ParentSiteID))
                {
                    site = GetSiteAccess(ssite.ParentSiteID);
                }
            }
            return site;
        }

        /// <summary>
        /// Same fallback, but it takes the parent id from the node itself instead of fetching the
        /// site profile.
        /// </summary>
        EmployeeSite GetSiteOrInheritedAccess(EmployeeSiteEx node)
        {
            EmployeeSite site = GetSiteAccess(node.SiteID);
            if ((site == null || site.DeferredDelete) && !string.IsNullOrEmpty(node.ParentSiteID))
            {
                site = GetSiteAccess(node.ParentSiteID);
            }
            return site;
        }

        /// Gets or creates an explicit site, for these set events 
        internal EmployeeSite GetNewOrExistingEmployeeSite(string siteID)
        {
            // A missing record is created and added both to the cache and to the employee's site
            // list so it is saved; an existing flagged record is revived.
            EmployeeSite site = GetSiteAccess(siteID);
            if (site == null)
            {
                site = WORMapperBusinessBase<EmployeeSite>.CreateChild();
                site.SiteID = siteID;
                _cache.Add(siteID, site);
                _current.EmployeeSiteList.Add(site);
            }
            else
                if (site.DeferredDelete)
                    site.DeferredDelete = false;
            return site;
        }

        public void SetAccess(EmployeeSiteEx node, EmployeeSiteExList.GrantType type)
        {
            // A node with a crib number is a crib entry; otherwise it is a site entry.
            if (node.Crib.HasValue)
                SetCribAccess(node, type);
            else
                SetSiteAccess(node, type);
        }

        void SetSiteAccess(EmployeeSiteEx siteID, EmployeeSiteExList.GrantType type)
        {
            // Default and Deny both store 0, Primary stores 1 and Secondary stores 2.
            switch (type)
            {
                case EmployeeSiteExList.GrantType.Default:
                case EmployeeSiteExList.GrantType.Deny:
                    SetSiteAccess(siteID, (byte)0);
                    break;

                case EmployeeSiteExList.GrantType.Primary:
                    SetSiteAccess(siteID, 1);
                    break;

                case EmployeeSiteExList.GrantType.Secondary:
                    SetSiteAccess(siteID, 2);
                    break;
            }
        }

        /// <summary>
        /// An explicit record is kept only when it differs from the parent's live option, or from 0
        /// when there is no live parent. For example, with the parent at 1, setting the child to 1
        /// flags the child record for delete so it inherits; setting it to 2 creates or updates the
        /// record with 2.
        /// </summary>
        void SetSiteAccess(EmployeeSiteEx node, byte SiteAccessOption)
        {
            EmployeeSite site = null;
            bool bNeeded = false;
            if (!string.IsNullOrEmpty(node.ParentSiteID))
            {
                EmployeeSite parentSite = GetSiteAccess(node.ParentSiteID);
                if (parentSite == null || parentSite.DeferredDelete)
                    bNeeded = (SiteAccessOption != 0);
                else
                    bNeeded = (parentSite.SiteAccessOption.GetValueOrDefault() != SiteAccessOption);
            }
            else
            {
                bNeeded = (SiteAccessOption != 0);
            }

            if (bNeeded)
            {
                site = GetNewOrExistingEmployeeSite(node.SiteID);
                site.SiteAccessOption = SiteAccessOption;
                site.DeferredDelete = false;
            }
            else
            {
                site = GetSiteAccess(node.SiteID);
                if (site != null && !site.DeferredDelete)
                {
                    // The option is zeroed before flagging so a flagged record also reads as no
                    // access.
                    site.SiteAccessOption = 0;
                    site.DeferredDelete = true;
                }
            }
        }

        public bool IsNoneSiteAccess(EmployeeSiteEx siteID)
        {
            EmployeeSite site = GetSiteOrInheritedAccess(siteID);
            // No record or an option of 0 both count as no access; the deferred-delete flag is not
            // checked here.
            return (site == null || (site.SiteAccessOption.GetValueOrDefault() == 0));
        }

        bool IsPrimarySiteAccess(EmployeeSiteEx siteID)
        {
            EmployeeSite site = GetSiteOrInheritedAccess(siteID);
            return (site != null && !site.DeferredDelete && site.SiteAccessOption.GetValueOrDefault() == 1);
        }

        bool IsSecondarySiteAccess(EmployeeSiteEx siteID)
        {
            EmployeeSite site = GetSiteOrInheritedAccess(siteID);
            return (site != null && !site.DeferredDelete && site.SiteAccessOption.GetValueOrDefault() == 2);
        }

        public bool IsNoneSiteAccess(string siteID)
        {
            EmployeeSite site = GetSiteOrInheritedAccess(siteID);
            return (site == null || (site.SiteAccessOption.GetValueOrDefault() == 0));
        }
        public bool IsPrimarySiteAccess(string siteID)
        {
            EmployeeSite site = GetSiteOrInheritedAccess(siteID);
            return (site != null && !site.DeferredDelete && site.SiteAccessOption.GetValueOrDefault() == 1);
        }

        public bool IsSecondarySiteAccess(string siteID)
        {
            EmployeeSite site = GetSiteOrInheritedAccess(siteID);
            return (site != null && !site.DeferredDelete && site.SiteAccessOption.GetValueOrDefault() == 2);
        }

        public byte GetSiteAccessType(string siteID)
        {
            EmployeeSite site = GetSiteOrInheritedAccess(siteID);
            if (site == null)
                return 0;
            return (site.SiteAccessOption.GetValueOrDefault());
        }

        public bool RemoveSiteAccess(string siteID)
        {
            // Only the explicit record is touched; the parent site keeps its access. The result
            // says whether a record existed.
            EmployeeSite site = GetSiteAccess(siteID);
            if (site != null)
            {
                site.SiteAccessOption = 0;
                site.DeferredDelete = true;
                return true;
            }
            return false;
        }

        EmployeeCrib GetCribAccess(int nCrib)
        {
            EmployeeCrib crib = null;
            _cribs.TryGetValue(nCrib, out crib);

            return crib;
        }

        internal EmployeeCrib GetNewOrExistingEmployeeCrib(int CribID)
        {
            EmployeeCrib crib = GetCribAccess(CribID);
            if (crib == null)
            {
                // New crib records come from AddNew on the employee's list, and the number is
                // narrowed to short.
                crib = _current.EmployeeCribList.AddNew();
                crib.Crib = (short)CribID;
                _cribs.Add(CribID, crib);
            }
            else
                if (crib.DeferredDelete)
                    crib.DeferredDelete = false;
            return crib;
        }

        void SetCribAccess(EmployeeSiteEx siteID, EmployeeSiteExList.GrantType type)
        {
            switch (type)
            {
                case EmployeeSiteExList.GrantType.Default:
                case EmployeeSiteExList.GrantType.Deny:
                    SetCribAccess(siteID, (byte)0);
                    break;

                case EmployeeSiteExList.GrantType.Primary:
                    SetCribAccess(siteID, 1);
                    break;

                case EmployeeSiteExList.GrantType.Secondary:
                    SetCribAccess(siteID, 2);
                    break;
            }
        }

        void SetCribAccess(EmployeeSiteEx node, byte CribAccessOption)
        {
            EmployeeCrib crib = null;
            bool bNeeded = false;
            // Compared against the site's effective access, which may be inherited from the
            // parent. For example, with the site at 2, setting the crib to 2 drops the crib
            // record, while setting it to 1 keeps a record with 1.
            EmployeeSite site = GetSiteOrInheritedAccess(node);
            if (site == null || site.DeferredDelete)
                bNeeded = (CribAccessOption != 0);
            else
                bNeeded = (site.SiteAccessOption.GetValueOrDefault() != CribAccessOption);

            if (bNeeded)
            {
                crib = GetNewOrExistingEmployeeCrib((int)node.Crib);
                crib.CribAccessOption = CribAccessOption;
                crib.DeferredDelete = false;
            }
            else
            {
                crib = GetCribAccess((int)node.Crib);
                if (crib != null && !crib.DeferredDelete)
                {
                    crib.CribAccessOption = 0;
                    crib.DeferredDelete = true;
                }
            }
        }

        bool IsNoneCribAccess(EmployeeSiteEx node)
        {
            // No site access overrides any crib record; otherwise a live crib record decides, and
            // without one the site's access applies.
            if (!IsNoneSiteAccess(node))
            {
                EmployeeCrib crib = GetCribAccess((int)node.Crib);
                if (crib == null || crib.DeferredDelete)
                {
                    return IsNoneSiteAccess(node);
                }
                else
                    return (crib.CribAccessOption == 0);
            }
            else
                return true;
        }

        bool IsPrimaryCribAccess(EmployeeSiteEx node)
        {
            if (!IsNoneSiteAccess(node))
            {
                EmployeeCrib crib = GetCribAccess((int)node.Crib);
                if (crib == null || crib.DeferredDelete)
                {
                    return IsPrimarySiteAccess(node);
                }
                else
                    return (crib.CribAccessOption == 1);
            }
            else
                return false;
        }

        bool IsSecondaryCribAccess(EmployeeSiteEx node)
        {
            if (!IsNoneSiteAccess(node))
            {
                EmployeeCrib crib = GetCribAccess((int)node.Crib);
                if (crib == null || crib.DeferredDelete)
                {
                    return IsSecondarySiteAccess(node);
                }
                else
                    return (crib.CribAccessOption == 2);
            }
            else
                return false;
        }

        public bool IsLockedDenyCrib(EmployeeSiteEx node)
        {
            // Any crib under a site with no access is reported as locked to deny.
            return node.Crib.HasValue && IsNoneSiteAccess(node);
        }

        public bool IsNoneCribAccess(int nCrib)
        {
            // An unknown crib number gives false, or 0 in GetCribAccessType, for every crib query
            // below.
            Crib crib = Crib.GetCachedCrib(nCrib);
            if (crib == null)
                return false;
            if (!IsNoneSiteAccess(crib.SiteID))
            {
                EmployeeCrib cribAccess = GetCribAccess(nCrib);
                if (cribAccess == null || cribAccess.DeferredDelete)
                {
                    // Without a live crib record, the crib inherits the site's access, which is
                    // already known not to be none here.
                    return false;
                }
                else
                    return (cribAccess.CribAccessOption == 0);
            }
            else
                return true;
        }

        public bool IsPrimaryCribAccess(int nCrib)
        {
            Crib crib = Crib.GetCachedCrib(nCrib);
            if (crib == null)
                return false;

            if (!IsNoneSiteAccess(crib.SiteID))
            {
                EmployeeCrib cribAccess = GetCribAccess(nCrib);
                if (cribAccess == null || cribAccess.DeferredDelete)
                {
                    return IsPrimarySiteAccess(crib.SiteID);
                }
                else
                    return (cribAccess.CribAccessOption == 1);
            }
            else
                return false;
        }

        public bool IsSecondaryCribAccess(int nCrib)
        {
            Crib crib = Crib.GetCachedCrib(nCrib);
            if (crib == null)
                return false;

            if (!IsNoneSiteAccess(crib.SiteID))
            {
                EmployeeCrib cribAccess = GetCribAccess(nCrib);
                if (cribAccess == null || cribAccess.DeferredDelete)
                {
                    return IsSecondarySiteAccess(crib.SiteID);
                }
                else
                    return (cribAccess.CribAccessOption == 2);
            }
            else
                return false;
        }

        /// <summary>
        /// The site having no access gives 0; a live crib record gives its own option; otherwise
        /// the site's effective option is returned.
        /// </summary>
        public byte GetCribAccessType(int nCrib)
        {
            Crib crib = Crib.GetCachedCrib(nCrib);
            if (crib == null)
                return 0;

            if (!IsNoneSiteAccess(crib.SiteID))
            {
                EmployeeCrib cribAccess = GetCribAccess(nCrib);
                if (cribAccess == null || cribAccess.DeferredDelete)
                {
                    EmployeeSite site = GetSiteOrInheritedAccess(crib.SiteID);
                    if (site == null)
                        return 0;
                    return site.SiteAccessOption.GetValueOrDefault();
                }
                else
                    return cribAccess.CribAccessOption;
            }
            else
                return 0;
        }

        public bool RemoveCribAccess(int nCrib)
        {
            EmployeeCrib crib = GetCribAccess(nCrib);
            if (crib != null)
            {
                // Unlike RemoveSiteAccess, only the flag is set and CribAccessOption keeps its
                // value.
                crib.DeferredDelete = true;
                return true;
            }
            return false;
        }

        public bool IsNoneAccess(EmployeeSiteEx node)
        {
            // Crib nodes use the crib rules and site nodes use the site rules; the two other
            // Is…Access methods dispatch the same way.
            if (node.Crib.HasValue)
                return IsNoneCribAccess(node);
            else
                return IsNoneSiteAccess(node);
        }

        public bool IsPrimaryAccess(EmployeeSiteEx node)
        {
            if (node.Crib.HasValue)
                return IsPrimaryCribAccess(node);
            else
                return IsPrimarySiteAccess(node);
        }

        public bool IsSecondaryAccess(EmployeeSiteEx node)
        {
            if (node.Crib.HasValue)
                return IsSecondaryCribAccess(node);
            else
                return IsSecondarySiteAccess(node);
        }
    }
}
