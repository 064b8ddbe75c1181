using System;
using Csla;
using Csla.Serialization;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Keys are short codes mapped to display strings.
    /// </summary>
    [Serializable()]
    public class CribTypeList : WORMapperNameValueListBase<short, string, CribType, CribTypeList>
    {
		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="CribTypeList" /> list object.
		/// </summary>
		public CribTypeList()
		{ }

		#endregion
    }
}
