/*
 * Exposes named custom-field values held by an IWxCustomFields source as bindable objects, and
 * moves them in and out of name/value lists. A CustomField keeps only its key and the source, so
 * every read and write goes through the source's string indexer, and it relays the source's change
 * notifications that concern its key. CustomFieldList collects fields, snapshots them into a
 * read-only CustomFieldValueList, and copies values back for keys that begin with "UDF".
 * GenericPropertyDescriptor gives data binding either a wrapped descriptor or a custom property
 * that reads and writes through the same indexer by name.
 */
using System;

using Csla;
using Csla.Data;
using Csla.WORMapper;
using System.ComponentModel;
using Csla.Core;

namespace ValviVik.CribMaster.Data
{
    [Serializable()]
    public class CustomField : INameValueBase<string, string>, INotifyPropertyChanged
    {
        private string _key;
        private string _value;
        private IWxCustomFields _ifc;

        #region INameValueBase<string,string> Members

        public string Name { get { return _key; } }

        /// <summary>
        /// No value is stored in the field, so each get and set goes straight to the source
        /// indexer, and a read always shows the source's current value for this key.
        /// </summary>
        public string Value { get { return _ifc[_key]; } set { _ifc[_key]=value; } }
        public CustomField(string key, IWxCustomFields ifc)
        {
            _key = key;
            _ifc = ifc;
            // The handler is attached only when the source raises change notifications; otherwise
            // this field never raises PropertyChanged.
            INotifyPropertyChanged propertyChanged = ifc as INotifyPropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged.PropertyChanged+=new PropertyChangedEventHandler(ObjectPropertyChanged);
            }
        }

      void ObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        // A null or empty property name means that all properties changed, so it is passed on; any
        // other name is passed on only when it equals this key exactly, with an ordinal,
        // case-sensitive comparison.
        if (string.IsNullOrEmpty(e.PropertyName) || String.Equals(e.PropertyName, _key))
          RaiseChanged(e.PropertyName);
      }

        private void RaiseChanged(string p)
        {
            if(changedEvent!=null)
                changedEvent(this, new PropertyChangedEventArgs(p));
        }

        /// <summary>
        /// The pair holds the value as it is at the time of the call; later changes to the source
        /// do not reach it.
        /// </summary>
        public NameValueListBase<string, string>.NameValuePair ToNameValuePair()
        {
            return new NameValueListBase<string, string>.NameValuePair(this.Name, this.Value);
        }

        #endregion

        #region INotifyPropertyChanged Members

        PropertyChangedEventHandler changedEvent;
        /// <summary>
        /// Because the event is implemented explicitly, handlers can be attached only through a
        /// reference typed as INotifyPropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { changedEvent+=value; }
            remove { changedEvent-=value; }
        }

        #endregion
    }
    
    
    
    [Serializable()]
    public class CustomFieldValueList : NameValueListBase<string, string>
    {
        /// <summary>
        /// A null or empty source leaves the list empty. Otherwise IsReadOnly is lowered so Add can
        /// run, and the finally block restores it, so the list ends read-only even if an Add
        /// throws.
        /// </summary>
        internal CustomFieldValueList(CustomFieldList source)
        {
            if (source != null && source.Count > 0)
            {
                try
                {
                    this.IsReadOnly = false;
                    foreach (CustomField item in source)
                        this.Add(item.ToNameValuePair());
                }
                finally
                {
                    this.IsReadOnly = true;
                }
            }
        }
    }

    [Serializable()]
    public class CustomFieldList : BindingList<CustomField>
    {
        public CustomFieldValueList GetValueList()
        {
            return new CustomFieldValueList(this);
        }

        /// <summary>
        /// Only fields whose names start with "UDF", ignoring case (so "udf1" qualifies), are
        /// written back, and a field whose key is missing from the source keeps its value. Each
        /// assignment goes through CustomField.Value into the underlying source.
        /// </summary>
        public void CopyValuesFrom(CustomFieldValueList source)
        {
            if(source!=null && source.Count>0)
            {
                NameValueListBase<string,string>.NameValuePair nvp;
                foreach (CustomField cf in this)
                {
                    if (cf.Name.StartsWith("UDF", StringComparison.OrdinalIgnoreCase))
                    {
                        nvp = source.GetItemByKey(cf.Name);
                        if (nvp != null)
                        {
                            cf.Value = nvp.Value;
                        }
                    }
                }
            }
        }
    }

    internal class GenericPropertyDescriptor : PropertyDescriptor
    {
        private PropertyDescriptor source;
        private Type componentType;
        private Type propertyType;
        private bool custom=false;

        public GenericPropertyDescriptor(Type componentType, Type propertyType, string name, Attribute[] attrs)
            : base(name, attrs)
        {
            this.componentType=componentType;
            this.propertyType=propertyType;
        }

        /// <summary>
        /// When isCustom is true, GetValue and SetValue bypass any wrapped descriptor and use the
        /// component's IWxCustomFields indexer with this descriptor's Name, so the component must
        /// implement that interface.
        /// </summary>
        public GenericPropertyDescriptor(Type componentType, Type propertyType, string name, Attribute[] attrs, bool isCustom)
            : base(name, attrs)
        {
            this.componentType = componentType;
            this.propertyType = propertyType;
            this.custom = isCustom;
        }

        /// <summary>
        /// The wrapped descriptor supplies the component and property types, value access and reset
        /// behaviour, while attrs replaces its attributes.
        /// </summary>
        public GenericPropertyDescriptor(PropertyDescriptor source, Attribute[] attrs)
            : base(source.Name, attrs)
        {
            this.source=source;
        }

        public override Type ComponentType
        {
            get { return this.source==null ? componentType : source.ComponentType; }
        }

        public override bool IsReadOnly
        {
            // Read-only state comes only from the attributes; a ReadOnly(true) attribute in attrs
            // makes the property read-only whatever the wrapped descriptor says.
            get { return Attributes.Matches(ReadOnlyAttribute.Yes); }
        }

        public override Type PropertyType
        {
            get { return this.source == null ? propertyType : source.PropertyType; }
        }

        /// <summary>
        /// Only a wrapped descriptor can reset; a descriptor built from types alone always answers
        /// false here and throws in ResetValue.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return this.source!=null && this.source.CanResetValue(component);
        }

        public override object GetValue(object component)
        {
            if(this.custom)
            {
                return (component as IWxCustomFields)[this.Name];
            }
            else
                return this.source.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            if(source == null)
                throw new NotSupportedException();
            this.source.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            if (this.custom)
            {
                (component as IWxCustomFields)[this.Name]=(string)value;
            }
            else
                this.source.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            // A descriptor with no wrapped source always reports that its value should be
            // serialized.
            if(source==null)
                return true;
            else
                return this.source.ShouldSerializeValue(component);
        }
    }
}
