/*
 * Read-only style summary of crib items in the "WH" database. It exposes three CSLA managed
 * properties: Crib, Item and a nullable CINo. The DisplayColumn attributes give Crib the
 * "Crib-Bin" header in first position and Item the "Item Number" header in second. CINo has no
 * attribute.
 */
using System;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data.DW
{
	/// <summary>
	/// VCribItemSummary generated VCribItemSummary class.
	/// </summary>

	[Serializable]
	[DatabaseKey("WH")]
	public class VCribItemSummary : WHRetrieveBase<VCribItemSummary, ValviVik.CribMaster.Data.VCribItemSummary>
	{

        [DisplayColumn("Crib-Bin", 1)]
		public short Crib
		{
		    get { return GetProperty(CribProperty); }
		    set { SetProperty(CribProperty, value); }
		}

        [DisplayColumn("Item Number", 2)]
        public string Item
		{
		    get { return GetProperty(ItemProperty); }
		    set { SetProperty(ItemProperty, value); }
		}

		public int? CINo
		{
		    get { return GetProperty(CINoProperty); }
		    set { SetProperty(CINoProperty, value); }
		}

		private static PropertyInfo<short> CribProperty = RegisterProperty<short>(new PropertyInfo<short>("Crib"));
		private static PropertyInfo<string> ItemProperty = RegisterProperty<string>(new PropertyInfo<string>("Item"));
		private static PropertyInfo<int?> CINoProperty = RegisterProperty<int?>(new PropertyInfo<int?>("CINo"));
	}
}
