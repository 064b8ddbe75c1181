/*
 * Pairs a lead-time status label with a count; LeadTimeStatus holds the display texts in
 * Description attributes.
 */
using System.ComponentModel;

namespace CMWeb.Areas.Reports.Models.Dtos
{
	public class OpenPODetailsDto {
		public enum LeadTimeStatus
		{
			[Description("Below LT")]
			BelowLT,
			[Description("Due Today")]
			DueToday,
			[Description("Late")]
			Late
		}

		public string LTStatus { get; set; }
		public int val { get; set; }
	}
}
