/*
 * System value list for SVType 23, plus a helper that returns a copy of the list without the entry
 * whose key is 3.
 */
using System;
using System.Collections.Generic;
using Csla;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
	[Serializable()]
	public class ReservationTypeList : SystemValueList<ReservationTypeList>
	{
		protected override int SVType
		{
			get { return 23; }
		}

        public static IList<NameValuePair> GetAvailableReservationTypes()
        {
            List<NameValuePair> result = new List<NameValuePair>(ReservationTypeList.GetList());
            // The removal acts only on the new copy, not on the list GetList returns.
            result.Remove(ReservationTypeList.GetList().GetItemByKey(3));
            return result;
        }
	}
}
