/*
 * An item row holding its name, a value and a quantity.
 */
using System.Web;

namespace CMWeb.Areas.Reports.Models.Dtos
{
	public class TopBottomItemDto
	{
		public string Item { get; set; }
		public double Value { get; set; }
		public int Qty { get; set; }
		public string Name { get; set; }
	}
}
