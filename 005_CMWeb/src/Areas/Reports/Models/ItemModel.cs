/*
 * Read-only pair of an item identifier and a decimal value, both fixed by the only constructor
 * because the properties have no setters.
 */
using System.Web;

namespace CMWeb.Areas.Reports.Models
{
    public class ItemModel
    {
        private string item;
        public string Item
        {
            get
            {
                return item;
            }
        }

        private decimal value;
        public decimal Value
        {
            get
            {
                return value;
            }
        }

        public ItemModel(string item, decimal value)
        {
            this.item = item;
            this.value = value;
        }
    }
}
