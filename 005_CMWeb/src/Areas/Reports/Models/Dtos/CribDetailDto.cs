/*
 * Base row shape for crib detail reports: crib number, name and type.
 */
namespace CMWeb.Areas.Reports.Models.Dtos
{
	public class CribDetailDto
  {
		public int Crib { get; set; }
		public string Name { get; set; }
		public string Type { get; set; }
	}
}
