using System;
using Csla;

namespace Csla.WORMapper.Util
{
    [Serializable]
    public class FieldMappedProperty<T> : PropertyInfo<T>, IFieldMappedProperty, IComparable
    {
        private string _FieldName;
        private int _Ordinal;

        #region Propeties 

        /// <summary>
        /// Name of the properties underlying field
        /// </summary>
        public string FieldName
        {
            get { return _FieldName; }
            protected set { _FieldName = value; }
        }

        public int Ordinal
        {
            get { return _Ordinal; }
            set { _Ordinal = value; }
        }
        #endregion

        #region ctors 

        /// <summary>
        /// Create a new instance
        /// </summary>
        /// <param name="name"></param>
        public FieldMappedProperty(string name) : this(name, name)
        {}

        /// <summary>
        /// Create a new instance
        /// </summary>
        /// <param name="name"></param>
        public FieldMappedProperty(string name, string fieldName)
            : base(name)
        {
            this.FieldName = fieldName;
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Sorts by Ordinal, which matches declaration order. Ties are broken by name, and any
        /// object that is not field-mapped sorts after.
        /// </summary>
        int IComparable.CompareTo(Object obj)
        {
            int status = 0;

            if (obj is IFieldMappedProperty)
            {
                status = this.Ordinal.CompareTo(((IFieldMappedProperty)obj).Ordinal);

                if (status == 0)
                    // Sort order must not be valid, compare names
                    status = this.Name.CompareTo(((Core.IPropertyInfo)obj).Name);
            }
            else
                status = -1;

            return status;
        }
        #endregion
    }
}
