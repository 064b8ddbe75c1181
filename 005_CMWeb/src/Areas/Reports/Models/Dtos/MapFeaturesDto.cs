using System.Collections.Generic;

namespace CMWeb.Areas.Reports.Models.Dtos
{
  //These following Dto's preserve the name of the fields for the output JSON
	public class MapFeaturesDto
	{
		/// <summary>
		/// The lowercase field names serialize directly into GeoJSON-style keys. Renaming them
		/// changes the JSON.
		/// </summary>
		public string type = "FeatureCollection"; //this constant must be the same for the loader
		public List<Feature> features;
	}
  
  public class Feature
  {
    public string type = "Feature"; //this constant for the loader
    public Geometry geometry;
    public properties properties;
  }

  public class Geometry
  {
    public string type = "Point"; //this constant for the loader
    /// <summary>
    /// Coordinates follow the GeoJSON order, longitude first.
    /// </summary>
    public double[] coordinates;
  }

  /// <summary>
  /// The class name is lowercase so that it matches the "properties" JSON key.
  /// </summary>
  public class properties
  {
    public string tooltip;
    public double total;
    
    public string id;
    public double[] values;
  }

}
