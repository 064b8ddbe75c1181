/*
 * Identifies a dashboard slice by site, month and crib number.
 */
using System;

namespace CMWeb.Areas.Reports.Models
{
	public class XDashboardModel
	{
		public string SiteID { get; set; }
		public DateTime Month { get; set; }
		public int Crib { get; set; }
	}
}
