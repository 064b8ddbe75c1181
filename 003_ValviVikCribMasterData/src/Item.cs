using System;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// A light read-only view of an item (INVENTRY): its number and description only, for lines
    /// that show what they refer to without loading the whole item.
    /// </summary>
    [Serializable()]
    public class Item : FieldSet<Item>
    {
        private static FieldMappedProperty<string> ItemNumberProperty = RegisterProperty<string>(new FieldMappedProperty<string>("ItemNumber", "ITEMNUMBER"));
        private static FieldMappedProperty<string> ItemDescriptionProperty = RegisterProperty<string>(new FieldMappedProperty<string>("ItemDescription", "DESCRIPTION1"));

        static Item()
        {
            TableSpecification = "INVENTRY";
        }

        public string ItemNumber { get { return GetProperty<string>(ItemNumberProperty); } }
        public string ItemDescription { get { return GetProperty<string>(ItemDescriptionProperty); } }

        /// <summary>
        /// The item with that number, or null when there is none.
        /// </summary>
        public static Item GetItem(string itemNumber)
        {
            if (string.IsNullOrEmpty(itemNumber))
                return null;
            FieldSetList<Item> list = GetList("ITEMNUMBER={0}", string.Empty, itemNumber);
            return list.Count > 0 ? list[0] : null;
        }
    }
}
