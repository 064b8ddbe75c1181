using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace ValviVik.CribMaster.Data.Custom
{
    /// <summary>
    /// Property descriptors of a type with custom fields: the type's own properties followed by one
    /// string property per custom field name, read and written through the object's custom field
    /// indexer. The collection is built once per type, attribute filter and field name list.
    /// </summary>
    public class PropertyDescriptorCache
    {
        private readonly Dictionary<string, PropertyDescriptorCollection> _cache = new Dictionary<string, PropertyDescriptorCollection>();

        public PropertyDescriptorCollection GetPropertyDescriptorCollection(Attribute[] attributes, IWxCustomFields component, IEnumerable<string> customFieldNames)
        {
            StringBuilder key = new StringBuilder(component.GetType().FullName);
            if (attributes != null)
                foreach (Attribute a in attributes)
                    key.Append('|').Append(a.GetType().Name).Append(':').Append(a.GetHashCode());
            key.Append('#');
            if (customFieldNames != null)
                foreach (string name in customFieldNames)
                    key.Append(name).Append(';');

            lock (_cache)
            {
                PropertyDescriptorCollection result;
                if (_cache.TryGetValue(key.ToString(), out result))
                    return result;

                // The type's own properties (no custom type descriptor, else this would recurse).
                PropertyDescriptorCollection std = attributes == null
                    ? TypeDescriptor.GetProperties(component, true)
                    : TypeDescriptor.GetProperties(component, attributes, true);
                List<PropertyDescriptor> all = new List<PropertyDescriptor>(std.Count);
                foreach (PropertyDescriptor pd in std)
                    all.Add(pd);

                if (customFieldNames != null)
                {
                    foreach (string name in customFieldNames)
                    {
                        if (string.IsNullOrEmpty(name) || std.Find(name, true) != null)
                            continue;
                        PropertyDescriptor custom = new GenericPropertyDescriptor(component.GetType(), typeof(string), name, new Attribute[0], true);
                        if (attributes == null || custom.Attributes.Contains(attributes))
                            all.Add(custom);
                    }
                }

                result = new PropertyDescriptorCollection(all.ToArray(), true);
                _cache[key.ToString()] = result;
                return result;
            }
        }
    }
}
