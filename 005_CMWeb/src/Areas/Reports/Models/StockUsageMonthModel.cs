/*
 * Immutable monthly stock usage row per site, crib and item class, carrying a cost value, a
 * quantity and six user-defined values. It is filled only through the constructor and exposes
 * read-only properties; StockUsagePivot binds its fields to SiteID, Crib, ItemClass, Month, Value
 * and Qty by these property names.
 */
using System;

namespace CMWeb.Areas.Reports.Models
{
	[Serializable]
	public class StockUsageMonthModel
	{
		private String siteID;
		public String SiteID { get { return siteID; } }

		private DateTime month;
		public DateTime Month { get { return month; } }

		private decimal value;
		public decimal Value { get { return value; } }

		private String itemClass;
		public String ItemClass { get { return itemClass; } }

		private int qty;
		public int Qty { get { return qty; } }

		private string user1;
		public string User1 { get { return user1; } }

		private string user2;
		public string User2 { get { return user2; } }

		private string user3;
		public string User3 { get { return user3; } }

		private string user4;
		public string User4 { get { return user4; } }

		private string user5;
		public string User5 { get { return user5; } }

		private string user6;
		public string User6 { get { return user6; } }

		private int crib;
		public int Crib { get { return crib; } }
		/// <summary>
		/// Parameter order differs from field order: itemClass comes before month, so callers pass
		/// siteID, itemClass, month, value, qty, user1 to user6, then crib.
		/// </summary>
		public StockUsageMonthModel(string siteID, String itemClass, DateTime month, decimal value, int qty, string user1, string user2, string user3, string user4, string user5, string user6, int crib)
		{
			this.siteID = siteID;
			// The this. prefix is needed because the parameter value has the same name as the
			// field.
			this.value = value;
			this.month = month;
			this.itemClass = itemClass;
			this.qty = qty;
			this.user1 = user1;
			this.user2 = user2;
			this.user3 = user3;
			this.user4 = user4;
			this.user5 = user5;
			this.user6 = user6;
			this.crib = crib;
			
		}
	}
}
