/*
 * Holds per-crib configuration options as settable properties. The last run date and the default
 * dashboard are strings. Offsets, limits, month counts and the default map are nullable ints, so
 * an option left unset stays null.
 */
using System.Xml.Serialization;
using System.Web;

namespace CMWeb.Models
{
	public class ConfigOptionsModel
	{
		public string Crib { get; set; }
		/// <summary>
		/// Kept as a string, so any date parsing or formatting happens where the value is read or
		/// written.
		/// </summary>
		public string LastRunDate { get; set; }
		public int? DeadStockNotIssuedOffset { get; set; }
		public int? OverstockCriteria { get; set; }
		public bool? UseDashboardAsStartPage { get; set; }
		public string DefaultDashboard { get; set; }
		public int? DashboardLeatTimeForPODetailsSum { get; set; }
		public int? DashboardProcessUsageMonths { get; set; }
		public int? DashboardKeepHistInvConcernsMonths { get; set; }
		public int? DashboardATRSyncOffset { get; set; }
		public int? DefaultMap { get; set; }
		public int? LimitSalesUpper { get; set; }
		public int? LimitSalesLower { get; set; }
		public int? LimitUsageUpper { get; set; }
		public int? LimitUsageLower { get; set; }
	}
}
