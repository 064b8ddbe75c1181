/*
 * Holds one crib bin row for a report: the bin and item, bin and on-order quantities, consignment
 * flag and total price.
 */
namespace CMWeb.Areas.Reports.Models.Dtos
{
	public class CribBinDto
	{
		public string CribBin { get; set; }
		public string Item { get; set; }
		public string ItemName { get; set; }
		public string ItemType { get; set; }
		public int BinQty { get; set; }
		public int OnOrder { get; set; }
		public bool Consignment { get; set; }
		public double TotalPrice { get; set; }

	}
}
