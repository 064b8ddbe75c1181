/*
 * Name/value list over ReservationDetail.Statuses with byte keys; GetDescription converts the key
 * to int before indexing the list.
 */
using System;
using Csla;
using Csla.Data;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
	public class ReservationDetailStatusList : EnumNameValueListBase<ReservationDetail.Statuses, byte, ReservationDetailStatusList>
	{
		public static string GetDescription(byte key)
		{
			return GetList()[Convert.ToInt32(key)].Value;
		}
	}
}
