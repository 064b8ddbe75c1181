/*
 * A login count for one month, with the month held as text.
 */
namespace CMWeb.Areas.Reports.Models.Dtos
{
	public class LoginSummaryDto
	{
		public long NumOfLogins { get; set; }
		public string Month { get; set; }

	}
}
