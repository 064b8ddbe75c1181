/*
 * System value list that differs from its base only by returning SVType 27.
 */
using System;
using Csla;
using Csla.Data;
using Csla.WORMapper;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.NameValueLists
{
	[Serializable()]
	public class ReservationOrderOptionList : SystemValueList<ReservationOrderOptionList>
	{
		protected override int SVType
		{
			get { return 27; }
		}
	}
}
