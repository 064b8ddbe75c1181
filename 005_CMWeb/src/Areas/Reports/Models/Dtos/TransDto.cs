/*
 * One transaction row: when it happened, the crib bin, employee and issued-to values, item, type
 * and price, and the bin quantity alongside the transaction quantity.
 */
using System;
using System.Web;

namespace CMWeb.Areas.Reports.Models.Dtos
{
	public class TransDto
	{
		public DateTime TransDate { get; set; }
		public string CribBin { get; set; }
		public string Employee { get; set; }
		public string IssuedTo { get; set; }
		public string Item { get; set; }
		/// <summary>
		/// transaction quantity
		/// </summary>
		public int Quantity { get; set; }
		public int BinQty { get; set; }
		public string Type { get; set; }
		public double Price { get; set; }
	}
}
