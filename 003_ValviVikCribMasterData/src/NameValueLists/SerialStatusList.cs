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
    public class SerialStatusList : WORMapperNameValueListBase<int, string, SerialStatus, SerialStatusList>
    {
		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="SerialStatusList" /> list object.
		/// </summary>
		public SerialStatusList()
		{ }

		#endregion
    }
}
