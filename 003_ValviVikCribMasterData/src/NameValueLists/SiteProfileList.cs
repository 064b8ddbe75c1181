using System;
using Csla;
using Csla.Serialization;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Values are whole SiteProfile objects keyed by string, and the list is flagged for database
    /// reset.
    /// </summary>
    [Serializable()]
	[DatabaseReset("OnDatabaseReset", "Base", ResetPriority.Medium)]
    public class SiteProfileList : WORMapperNameValueListBase<string, SiteProfile, SiteProfile, SiteProfileList>
    {
		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="SiteProfileList" /> list object.
		/// </summary>
		public SiteProfileList()
		{ }

		#endregion
    }
}
