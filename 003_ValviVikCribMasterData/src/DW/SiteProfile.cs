using System;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.DW
{
	/// <summary>
	/// Warehouse copy of a site profile: every site sending data to the warehouse has a row,
	/// numbered by SiteNo (the number warehouse rows and site transfers carry).
	/// </summary>
	[Serializable]
	[DatabaseKey("WH")]
	public class SiteProfile : WHRetrieveBase<SiteProfile, ValviVik.CribMaster.Data.SiteProfile>
	{
		[DisplayColumn("Site No.", 1)]
		public int SiteNo
		{
			get { return GetProperty(SiteNoProperty); }
			set { SetProperty(SiteNoProperty, value); }
		}

		[DisplayColumn("Site ID", 2)]
		public string SiteID
		{
			get { return GetProperty(SiteIDProperty); }
			set { SetProperty(SiteIDProperty, value); }
		}

		[DisplayColumn("Site Name", 3)]
		public string SiteName
		{
			get { return GetProperty(SiteNameProperty); }
			set { SetProperty(SiteNameProperty, value); }
		}

		/// <summary>
		/// The site number is the key of warehouse sites, also where a GUIDNO column is mapped.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return SiteNo;
		}

		private static PropertyInfo<int> SiteNoProperty = RegisterProperty<int>(new PropertyInfo<int>("SiteNo"));
		private static PropertyInfo<string> SiteIDProperty = RegisterProperty<string>(new PropertyInfo<string>("SiteID"));
		private static PropertyInfo<string> SiteNameProperty = RegisterProperty<string>(new PropertyInfo<string>("SiteName"));

		#region cache
		private static SiteProfileCacheBySiteNo _siteProfileCache;

		/// <summary>
		/// Warehouse sites by SiteNo, read when first asked for and kept five minutes.
		/// </summary>
		public static SiteProfileCacheBySiteNo SiteProfileCache
		{
			get
			{
				if (_siteProfileCache == null)
					_siteProfileCache = new SiteProfileCacheBySiteNo();
				return _siteProfileCache;
			}
		}

		public class SiteProfileCacheBySiteNo : ObjectCache<SiteProfile, int>
		{
			internal SiteProfileCacheBySiteNo()
			{
				AutoLoad = true;
				CacheDuration = 300;
			}

			protected override int GetCacheKey(SiteProfile objectToCache)
			{
				return objectToCache.SiteNo;
			}

			protected override SiteProfile GetObject(int key)
			{
				return SiteProfile.GetFirst("SITENO={0}", string.Empty, key);
			}
		}
		#endregion
	}
}
