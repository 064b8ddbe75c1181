using System;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Marked for database reset with normal priority.
    /// </summary>
    [Serializable()]
	[DatabaseReset("OnDatabaseReset", "Base", ResetPriority.Medium)]
    public class ItemStatusList : WORMapperNameValueListBase<string, string, ItemStatus, ItemStatusList>
    {
		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="ItemStatusList" /> list object.
		/// </summary>
		public ItemStatusList()
		{ }

		#endregion
    }
}
