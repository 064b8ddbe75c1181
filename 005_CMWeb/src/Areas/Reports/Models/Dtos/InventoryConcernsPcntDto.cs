/*
 * A concern label with a fractional value, suited to percentage figures.
 */
namespace CMWeb.Areas.Reports.Models.Dtos
{
	public class InventoryConcernsPcntDto {
		public string Concern { get; set; }
		public double val { get; set; }
	}
}
