/*
 * Holds the bar-code mappings of one site, loaded through the data portal with a SITEID filter.
 */
using System;
using System.Linq;

using Csla;
using Csla.WORMapper;
using Csla.Data;

using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.Util
{
	[Serializable()]
	class BarCodeMappingList : WORMapperBusinessListBase<BarCodeMapping>
	{
		public static BarCodeMappingList GetList(string SiteID)
		{
			Criteria criteria = new Criteria("SITEID={0}", string.Empty) { Parameters = new Object[] { SiteID } };

			return DataPortal.Fetch<BarCodeMappingList>(criteria);
		}

		protected override void OnAddingNew(System.ComponentModel.AddingNewEventArgs e)
		{
			BarCodeMapping barCodeMapping = BarCodeMapping.CreateChild();

			//Set default Sequence.
			int nMax = Count > 0 ? this.Max(x => x.Sequence) : 0;
			barCodeMapping.Sequence = nMax + 1;

			e.NewObject = barCodeMapping;
		}
	}
}
