/*
 * A site point with a type string, a geometry holding its type and coordinates, and properties
 * holding tooltip, values and total.
 */
namespace CMWeb.Areas.Reports.Models.Dtos
{
	public class SiteStatusDto
	{
		public string Type { get; set; }

		public GeoCoordinates Geometry { get; set; }

		public GeoData Properties { get; set; }

	}

	public class GeoCoordinates
	{
		public string Type { get; set; }

		public double[] Coordinates { get; set; }
	}

	public class GeoData
	{
		public string Tooltip { get; set; }

		public double[] Values { get; set; }

		public double Total { get; set; }
	}
}
