/*
 * Read-only pair of an item class and a decimal value, both set only in the constructors; the
 * single-argument constructor leaves Value at the decimal default of zero.
 */
using System.Web;

namespace CMWeb.Areas.Reports.Models
{
    public class ItemClassModel
    {
        private string itemClass;
        public string ItemClass
        {
            get
            {
                return itemClass;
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

        public ItemClassModel(string itemClass)
        {
            this.itemClass = itemClass;
        }

        public ItemClassModel(string itemClass, decimal value)
        {
            this.itemClass = itemClass;
            this.value = value;
        }
    }
}
