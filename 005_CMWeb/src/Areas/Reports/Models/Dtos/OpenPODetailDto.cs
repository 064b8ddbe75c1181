/*
 * One open purchase order line: id, item, quantity, vendor PO number, order date and days due.
 */
using System;

namespace CMWeb.Areas.Reports.Models.Dtos
{
	public class OpenPODetailDto
	{
		public int ID { get; set; }
		public string Item { get; set; }
		public int Qty { get; set; }
		public string VendorPONumber { get; set; }
		public DateTime DateOrdered { get; set; }
		public int DaysDue { get; set; }
	}
}
