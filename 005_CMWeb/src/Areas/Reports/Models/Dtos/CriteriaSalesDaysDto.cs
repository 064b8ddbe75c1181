/*
 * One sales total for a sale date that is held as text.
 */
namespace CMWeb.Areas.Reports.Models.Dtos
{
	public class CriteriaSalesDaysDto
	{
		public string SaleDate { get; set; }
		public double Sales { get; set; }
	}
}
