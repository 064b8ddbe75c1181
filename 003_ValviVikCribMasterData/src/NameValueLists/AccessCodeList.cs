using System;
using Csla;
using ValviVik.CribMaster.Data;
using Csla.Serialization;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// The DatabaseReset attribute ties this cached list to the database reset handling under the
    /// name OnDatabaseReset.
    /// </summary>
    [Serializable()]
	[DatabaseReset("OnDatabaseReset", "Base", ResetPriority.Medium)]
    public class AccessCodeList : WORMapperNameValueListBase<string, string, ACCESSCODE, AccessCodeList>
    {
		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="AccessCodeList" /> list object.
		/// </summary>
		public AccessCodeList()
		{ }

		#endregion
    }
}
