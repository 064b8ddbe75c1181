/*
 * Gives price type pairs keyed by short and, through GetAvailablePriceTypes, hides the entry with
 * key 4 unless FIFO is enabled in the global settings.
 */
using System;
using System.Collections.Generic;
using Csla;
using Csla.Serialization;
using Csla.WORMapper;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    [Serializable()]
    public class PriceTypeList : WORMapperNameValueListBase<short, string, PriceType, PriceTypeList>
    {
        public static IList<NameValueListBase<short, string>.NameValuePair> GetAvailablePriceTypes()
        {
            if (!GlobalSettingsCache.IsFIFOEnabled)
            {
                // The pairs are copied into a new List before key 4 is removed, so the list from
                // GetList keeps all of its entries.
                List<NameValueListBase<short, string>.NameValuePair> types = new List<NameValueListBase<short, string>.NameValuePair>(GetList());
                types.Remove(GetList().GetItemByKey(4));

                return types;
            }

            return GetList();
        }

		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="PriceTypeList" /> list object.
		/// </summary>
		public PriceTypeList()
		{ }

		#endregion
    }
}
