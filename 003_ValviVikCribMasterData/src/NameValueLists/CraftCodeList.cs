using System;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Keys are strings and each value is the whole CraftCode object instead of a display string.
    /// </summary>
    [Serializable()]
	[DatabaseReset("OnDatabaseReset", "Base", ResetPriority.Medium)]
    public class CraftCodeList : WORMapperNameValueListBase<string, CraftCode, CraftCode, CraftCodeList>
    {
		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="CraftCodeList" /> list object.
		/// </summary>
		public CraftCodeList()
		{ }

		#endregion
    }
}
