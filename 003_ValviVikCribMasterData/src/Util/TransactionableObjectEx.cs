/*
 * Exposes a serializable transactional business object to component-model data binding by
 * implementing ICustomTypeDescriptor over itself. Almost every descriptor query is forwarded to
 * TypeDescriptor with the noCustomTypeDescriptor flag set, so the standard reflected metadata
 * comes back without re-entering these methods. Property queries that carry an attribute filter go
 * instead to a shared PropertyDescriptorCache. That cache is given the object as IWxCustomFields
 * and the custom field names a derived class supplies. A derived class must therefore override
 * GetCustomFieldNames before any filtered property lookup runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using ValviVik.CribMaster.Data.Custom;

namespace ValviVik.CribMaster.Data.Util
{
    [Serializable()]
    public class TransactionableObjectEx<T> : TransactionableObject<T>, ICustomTypeDescriptor
        where T : TransactionableObjectEx<T>, IWxCustomFields
    {
        #region Required Overrides
        //child must set these.
        protected virtual IEnumerable<string> GetCustomFieldNames()
        {
            // The base only throws, so a filtered property request on a type that does not
            // override this method fails with NotSupportedException.
            throw new NotSupportedException("GetCustomFieldNames must be overridden by a derived class.");  //child only
        }
        #endregion

        /// <summary>
        /// Static fields in a generic class exist once per closed type, so each T gets its own
        /// cache; it is created on first use in GetPropertyDescriptorCollection.
        /// </summary>
        private static PropertyDescriptorCache _propCache = null;

        #region ICustomTypeDescriptor methods
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            // Passing true makes TypeDescriptor skip this object's ICustomTypeDescriptor; without
            // it the call would come straight back into this method and recurse.
            return TypeDescriptor.GetAttributes(this, true /* NoCustomTypeDescriptor*/);
        }
        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true /* NoCustomTypeDescriptor*/);
        }
        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true /* NoCustomTypeDescriptor*/);
        }
        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true /* NoCustomTypeDescriptor*/);
        }
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true /* NoCustomTypeDescriptor*/);
        }
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true /* NoCustomTypeDescriptor*/);
        }
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true /* NoCustomTypeDescriptor*/);
        }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true /* NoCustomTypeDescriptor*/);
        }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] atttributes)
        {
            return TypeDescriptor.GetEvents(this, atttributes, true /* NoCustomTypeDescriptor*/);
        }
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            // Unfiltered requests bypass the cache and the custom field names, returning only the
            // reflected properties.
            var stdProps = TypeDescriptor.GetProperties(this, true /* NoCustomTypeDescriptor*/);

            return stdProps;
        }

        // The descriptors are cached, as performance must be throttled
        // on long runs (import, mainly).
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(System.Attribute[] attributes)
        {
            PropertyDescriptorCollection retVal = GetPropertyDescriptorCollection(attributes);

            return retVal;
        }

        private PropertyDescriptorCollection GetPropertyDescriptorCollection(System.Attribute[] attributes)
        {
            if (_propCache == null) _propCache = new PropertyDescriptorCache();
            // GetCustomFieldNames is evaluated as an argument on every call, before the cache is
            // consulted.
            return _propCache.GetPropertyDescriptorCollection(attributes, this as IWxCustomFields, GetCustomFieldNames());
            
        }

        #endregion
    }
}
