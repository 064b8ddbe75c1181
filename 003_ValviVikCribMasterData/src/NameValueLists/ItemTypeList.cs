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
    public class ItemTypeList : WORMapperNameValueListBase<short, string, ItemType, ItemTypeList>
    {
		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="ItemTypeList" /> list object.
		/// </summary>
		public ItemTypeList()
		{ }

		#endregion
    }
}
