using System;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
	/// <summary>
	/// What an issued quantity is used for, as TRANS.USAGETYPE and a relationship type's UsageType
	/// store it (the issue of a substitute takes its usage from the relationship).
	/// </summary>
	[Serializable()]
	public class UsageTypeList : EnumNameValueListBase<UsageTypeList.UsageTypes, int, UsageTypeList>
	{
		public enum UsageTypes
		{
			Consumable = 0,
			Component = 1,
			Replacement = 2
		}
	}
}
