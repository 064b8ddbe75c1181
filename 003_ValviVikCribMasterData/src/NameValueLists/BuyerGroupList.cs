using System;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Marked for database reset with normal priority like the other cached code lists.
    /// </summary>
    [Serializable()]
	[DatabaseReset("OnDatabaseReset", "Base", ResetPriority.Medium)]
    public class BuyerGroupList : WORMapperNameValueListBase<string, string, BuyerGroup, BuyerGroupList>
    {
		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="BuyerGroupList" /> list object.
		/// </summary>
		public BuyerGroupList()
		{ }

		#endregion
    }
}
