using System;
using System.Collections.Generic;
using System.ComponentModel;
using Csla.WORMapper.Util;
using System.Reflection;

namespace Csla.WORMapper
{
    /// <summary>
    /// FilteredBindingList class for WORMapper based CSLA objects, overrides the GetItemsProperties method.
    /// </summary>
    public class WORMapperFilteredBindingList<T> : FilteredBindingList<T>, ITypedList
        where T : WORMapperBusinessBase<T>
    {
        /// <summary>
        /// Constructs a new object based on an existing list.
        /// </summary>
        /// <param name="list">The source list.</param>
        public WORMapperFilteredBindingList(IList<T> list)
            : base(list)
        {
        }

        /// <summary>
        /// Constructs a new object based on an existing list.
        /// </summary>
        /// <param name="list">The source list.</param>
        /// <param name="filterProvider">The filter to apply.</param>
        public WORMapperFilteredBindingList(IList<T> list, FilterProvider filterProvider)
            : base(list, filterProvider)
        {
        }

        /// <summary>
        /// Static, so every list of the same T shares it. It is also overwritten when an item
        /// supplies a custom type descriptor.
        /// </summary>
        private static PropertyDescriptorCollection _properties;
        private PropertyDescriptorCollection CachedProperties
        {
            get
            {
                if (_properties == null)
                    _properties = TypeDescriptor.GetProperties(typeof(T), new Attribute[] { new BrowsableAttribute(true) });
                return _properties;
            }
        }

        #region ITypedList Members

        /// <summary>
        /// Returns an implementation-specific collection of property information that
        /// is exposed by the IList class.
        /// </summary>
        /// <param name="listAccessors">An array of <see cref="PropertyDescriptor">PropertyDescriptors</see> to return as the collection.</param>
        /// <returns></returns>
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            T businessObject = null;
            // Once any call has filled the cache, a top-level request returns it without looking
            // at items.
            if (listAccessors == null && _properties != null)
                return _properties;

            // An empty list still needs an instance to ask for a descriptor, so a throwaway child
            // is created with no key generation.
            if (this.Count == 0)
            {//use default CreateChild
                businessObject = WORMapperBusinessBase<T>.CreateChild(
                    new WORMapperBusinessBase<T>.CreateCriteria(KeyGenerateType.none));
            }
            else
                businessObject = this[0];

            // A custom descriptor's property list is cached for all lists of T and returned even
            // when listAccessors is given.
            if (businessObject is ICustomTypeDescriptor)
            {
                //return cached
                _properties = (businessObject as ICustomTypeDescriptor).GetProperties(
                    new Attribute[] { new BrowsableAttribute(true) });
                return _properties;
            }
            else
            {
                // For a nested accessor, properties come from the type of the first accessor's
                // property.
                if (listAccessors == null)
                    return CachedProperties;
                else
                    return ListBindingHelper.GetListItemProperties(listAccessors[0].PropertyType);
            }
        }

        /// <summary>
        /// The name to be used when binding the list to a control.
        /// </summary>
        /// <param name="listAccessors">An array of <see cref="System.ComponentModel.PropertyDescriptor">PropertyDescriptors</see></param>
        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return typeof(T).Name;
        }
        #endregion
    }
}
