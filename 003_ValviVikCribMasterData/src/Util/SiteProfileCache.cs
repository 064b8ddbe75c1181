/*
 * Caches SiteProfile objects by string key, loading on demand; each profile is detached from its
 * parent before being stored.
 */
namespace ValviVik.CribMaster.Data.Util {
	public class SiteProfileCache : Csla.WORMapper.Util.ObjectCache<SiteProfile, string> {
		internal SiteProfileCache ( ) {
			base.AutoLoad = true;
			base.CacheDuration = 300;
		}

		protected override void CacheObject ( string cacheKey, SiteProfile objectToCache ) {
			((Csla.Core.IEditableBusinessObject)objectToCache).SetParent (null);
			base.CacheObject (cacheKey, objectToCache);
		}
	} // SiteProfileCache
}
