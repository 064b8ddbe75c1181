using System;
using System.Collections;
using System.ComponentModel;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Describes the columns of a nested list for data binding (ITypedList.GetItemProperties with
    /// list accessors).
    /// </summary>
    public static class ListBindingHelper
    {
        /// <summary>
        /// The browsable properties of the list's item type; a type that is not a list describes
        /// its own properties.
        /// </summary>
        public static PropertyDescriptorCollection GetListItemProperties(Type listType)
        {
            Type itemType = null;
            if (typeof(IEnumerable).IsAssignableFrom(listType) && listType != typeof(string))
                itemType = Csla.Utilities.GetChildItemType(listType);

            return TypeDescriptor.GetProperties(itemType ?? listType, new Attribute[] { new BrowsableAttribute(true) });
        }
    }
}
