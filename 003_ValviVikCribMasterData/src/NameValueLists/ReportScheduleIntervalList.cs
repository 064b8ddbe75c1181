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
    public class ReportScheduleIntervalList : WORMapperNameValueListBase<int, string, ReportScheduleInterval, ReportScheduleIntervalList>
    {
		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="ReportScheduleIntervalList" /> list object.
		/// </summary>
		public ReportScheduleIntervalList()
		{ }

		#endregion
    }
}
