using System;
using Csla;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
	/// <summary>
	/// The machine statuses a work order reason code can stand for (REASONCODE.MACHINESTATUS), named
	/// by the system values of their group. No other code names the group's number; 34 is one no
	/// other list uses.
	/// </summary>
	[Serializable()]
	public class WOReasonCodeStatusList : SystemValueList<WOReasonCodeStatusList>
	{
		protected override int SVType
		{
			get { return 34; }
		}
	}
}
