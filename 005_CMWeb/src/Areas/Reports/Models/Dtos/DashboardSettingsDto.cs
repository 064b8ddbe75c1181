namespace CMWeb.Areas.Reports.Models.Dtos
{
	//Settings that will be returned to the Dashboard when loaded
	public class DashboardSettingsDto
	{
		//limits for the Inventory Concern gauges
		public int[] limitsI;
		//limits for the Critical Usage gauges

		public int[] limitsU;

		//limits for the sales value gauges

		public double[] limitsS;

		//ranges for the InvSales chart
		public string[] salesRanges;

		//ranges for the InvUsage gaug
		public string[] usageRanges;
		/// <summary>
		/// Holds the value ranges for inventory value.
		/// </summary>
		public string[] invValueRanges;

		//Series for Open Orders donut chart
		public string[] openOrdSeries;

		public string defaultSiteID;

		/// <summary>
		/// Only cribQty values from 20 to 60 are plotted by default. A minimum above the maximum
		/// leaves the chart empty.
		/// </summary>
		public int minCribQtyBubble = 20; //minimum value in cribQty column to be plotted in Critical Usage bubble chart
		public int maxCribQtyBubble = 60; //maximum value in cribQty column to be plotted in Critical Usage bubble chart

		public int orderLeadTimeAvg = 2; //average order lead time

		/// <summary>
		/// Default is 0, and so is defaultMap.
		/// </summary>
		public int defaultMap = 0;
	}
}
