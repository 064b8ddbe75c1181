/*
 * Two site rows placed by latitude and longitude: one counts units online, in error and offline;
 * the other counts rows in above, middle and below bands.
 */
namespace CMWeb.Areas.Reports.Models.Dtos
{
	/// <remarks>
	/// Sight Mapping is broken or deprecated
	/// </remarks>
	public class ATRStatusData
	{
		public string SiteID { get; set; }

		public int QtyOnline { get; set; }

		public int QtyError { get; set; }

		public int QtyOffline { get; set; }

		public double Latitude { get; set; }

		public double Longitude { get; set; }
	}
	public class SiteMapData
	{
		public string SiteID { get; set; }

		public int QtyAbove { get; set; }

		public int QtyMiddle { get; set; }

		public int QtyBelow { get; set; }

		public double Latitude { get; set; }

		public double Longitude { get; set; }
	}
}
