using System;
using Csla;
using Csla.Serialization;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Keys are byte codes mapped to display strings.
    /// </summary>
    [Serializable()]
    public class IntervalTypeList : WORMapperNameValueListBase<byte, string, IntervalType, IntervalTypeList>
    {
		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="IntervalTypeList" /> list object.
		/// </summary>
		public IntervalTypeList()
		{ }

		#endregion
    }
}
