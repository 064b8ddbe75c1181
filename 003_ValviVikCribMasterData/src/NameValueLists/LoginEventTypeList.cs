/*
 * System value list that differs from its base only by returning SVType 29.
 */
using System;
using Csla;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
	[Serializable()]
	public class LoginEventTypeList : SystemValueList<LoginEventTypeList>
	{
		protected override int SVType
		{
			get { return 29; }
		}
	}
}
