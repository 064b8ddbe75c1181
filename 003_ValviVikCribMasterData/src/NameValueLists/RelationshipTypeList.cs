using System;
using Csla;
using Csla.Serialization;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Keys are int codes mapped to display strings.
    /// </summary>
    [Serializable()]
    public class RelationshipTypeList : WORMapperNameValueListBase<int, string, RelationshipType, RelationshipTypeList>
    {
		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="RelationshipTypeList" /> list object.
		/// </summary>
		public RelationshipTypeList()
		{ }

		#endregion
    }
}
