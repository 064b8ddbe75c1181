using System.ComponentModel;

namespace CMWeb.Areas.Reports.Models.Dtos
{
	public class InventoryConcernsDto
	{
		/// <summary>
		/// The Description texts hold the display keys. The short member names may be what is
		/// stored in Concern.
		/// </summary>
		public enum ConcernType
		{
			[Description("OutOfStock")]
			OUT,
			[Description("BinQtyBelowCritical")]
			BCS,
			[Description("BinQtyBelowMin")]
			BMS,
			[Description("DeadStock")]
			DST,
			[Description("Overstock")]
			OVS
		}

		public string Concern { get; set; }

		//stores when there is a violation that belongs in the donut chart group, in InventorySummary gauge we should see the percentage as well
		public int val { get; set; }

	}
}
