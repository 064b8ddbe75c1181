/*
 * Holds one read-only detail row for the inventory value report: the constructor copies six values
 * into private fields that getter-only properties expose, and five of those property names match
 * the FieldName strings bound by InventoryValuePivot.
 */
namespace CMWeb.Areas.Reports.Models
{
    public class InventoryValueDetailModel
    {
        string _siteID, _itemTypeDesc, _item, _cribBin, _crib;
        decimal value;
        public string SiteID
        {
            get { return _siteID; }
        }
        public string ItemTypeDesc
        {
            get { return _itemTypeDesc; }
        }
        public string Item
        {
            get { return _item; }
        }
        public string CribBin
        {
            get { return _cribBin; }
        }
        public string Crib
        {
            get { return _crib; }
        }
        public decimal Value
        {
            get { return value; }
        }
        /// <summary>
        /// Takes crib before cribBin, unlike the field order, so positional callers must pass them
        /// in this order.
        /// </summary>
        public InventoryValueDetailModel(string siteID,
                                   string itemTypeDesc,
                                   string item, string crib, string cribBin, decimal value)
        {
            _siteID = siteID;
            _itemTypeDesc = itemTypeDesc;
            _item = item;
            this.value = value;
            _cribBin = cribBin;
            _crib = crib;
        }
    }
}
