/*
 * Gives data binding the browsable property descriptors of the business type, even for an empty
 * list. GetItemProperties reads them from a sample item and keeps them in a static cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Csla.WORMapper
{
    /// <summary>
    /// Filtered binding list that exposes the item properties of its business type
    /// </summary>
    [Serializable]
    public class TypedFilteredBindingList<T> : FilteredBindingList<T>, ITypedList where T : WORMapperBusinessBase<T>
    {
        /// <summary>
        /// This is static inside a generic class, so each closed T has its own cache, shared by
        /// every list of that T.
        /// </summary>
        private static PropertyDescriptorCollection _properties;

        public TypedFilteredBindingList(IList<T> list)
            : base(list)
        {
        }

        public TypedFilteredBindingList(IList<T> list, FilterProvider filterProvider)
            : base(list, filterProvider)
        {
        }

        private PropertyDescriptorCollection CachedProperties
        {
            get
            {
                if (_properties == null)
                    _properties = TypeDescriptor.GetProperties(typeof(T), new Attribute[] { new BrowsableAttribute(true) });
                return _properties;
            }
        }

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            T item = default(T);
            // Top-level requests (null accessors) are answered from the cache once it is filled.
            if (listAccessors == null && _properties != null)
                return _properties;

            // An empty list has no item to inspect, so a new instance is created only to read its
            // descriptors.
            if (Count == 0)
                item = WORMapperBusinessBase<T>.Create();
            else
                item = this[0];

            // A custom type descriptor takes priority over reflection, and its result replaces the
            // cache.
            if (item is ICustomTypeDescriptor)
            {
                _properties = ((ICustomTypeDescriptor)item).GetProperties(new Attribute[] { new BrowsableAttribute(true) });
                return _properties;
            }

            if (listAccessors == null)
                return CachedProperties;

            // For nested binding, the descriptors come from the type of the first accessor's
            // property.
            return Util.ListBindingHelper.GetListItemProperties(listAccessors[0].PropertyType);
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return typeof(T).Name;
        }
    }
}
