/*
 * Gives the editable root list ITypedList data binding, so bound controls can find the item
 * columns even when the list is empty. GetItemProperties reads the browsable property descriptors
 * from the first item. When the list is empty, it reads them from a C created by reflection
 * instead. It caches the result in a static field that is shared by every instance of the same
 * closed generic type.
 */
using System;
using System.Web;
using System.Dynamic;
using System.Xml.Serialization;
using System.Windows;
using System.ComponentModel;
using Wilson.ORMapper;

using Csla;
using Csla.Core;
using System.Linq.Expressions;
using System.Reflection;
using Csla.WORMapper.Util;


namespace Csla.WORMapper
{
    [Serializable()]
    public abstract class TransactionalObjectEditableRootListEx<T, C, S> : TransactionalObjectEditableRootList<T, C, S>, ITypedList
        where T : TransactionalObjectEditableRootListEx<T, C, S>, new()
        where C : BusinessBase<C>, ISimpleTransaction, ICustomTypeDescriptor
        where S : WORMapperBusinessBase<S>
    {

        /// <summary>
        /// This field is overwritten each time GetItemProperties reads an item.
        /// </summary>
        private static PropertyDescriptorCollection _properties;
        /// <summary>
        /// This fallback describes T's browsable properties, not C's.
        /// </summary>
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
            C obj = default(C); 
            // binding callers may pass a null parameter; reuse the cached descriptors then
            if (listAccessors == null && _properties != null) 
                return _properties; 
            if (this.Count == 0) 
            {
                // Passing nonPublic true lets a non-public parameterless constructor of C be used.
                obj = (C)Activator.CreateInstance(typeof(C), true);
            } else obj = this[0]; 
            if (obj != null) 
            { 
                _properties = obj.GetProperties(new Attribute[] { new BrowsableAttribute(true) }); 
                return _properties; 
            } 
            // Reached only when no item object was available.
            if (listAccessors == null) 
                return CachedProperties; 
            // For nested lists, the first accessor's property type supplies the columns.
            return ListBindingHelper.GetListItemProperties(listAccessors[0].PropertyType); 
        } 

        public string GetListName(PropertyDescriptor[] listAccessors) 
        { 
            return typeof(T).Name; 
        } 

    }
}
