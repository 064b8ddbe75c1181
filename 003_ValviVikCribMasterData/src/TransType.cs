/*
 * Maps a read-only transaction type record, keyed by a string member code, with a description and
 * two optional short quantity factors. The setters are internal, so only code in this assembly
 * changes the values, and each setter raises change events only when the value differs. The mapper
 * moves data through the IObjectHelper indexer by backing-field name. Those names are the same
 * ones passed to OnPropertyChanging and GetPrimaryKeyMember. ToNameValuePair turns a record into a
 * code and description pair for CSLA name-value lists, and a referential rule links the type to
 * the Trans table.
 */
using System;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using System.ComponentModel;             // Needed for DataObjectMethodAttribute and other References
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [DataObject(true)]
    public class TransType : PersistBase<TransType>, INameValueBase<string, string>, IObjectHelper, IComparable<TransType>
    {
        private string _transTypeMember;
        private string _typeDescription;
        private Nullable<short> _quantityFactor;
        private Nullable<short> _binQuantityFactor;
        #region Additional Referential Integrity 
        private static void AddClassReferentialIntegrityRules()
        {
            // Registers the TypeDescription column of Trans as related to this record, with the
            // DRT_REQUIRED rule.
            IMPLEMENT_RELATEDTABLEEX("Trans", "TypeDescription", IntegrityRule.DRT_REQUIRED);
        }
        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }
        #endregion

        #region Interface Implementations...
        /// <summary>
        /// Pairs the type code as the key with the description as the value; either may still be
        /// null if it was never loaded.
        /// </summary>
        public Csla.NameValueListBase<string, string>.NameValuePair ToNameValuePair()
        {
            return new Csla.NameValueListBase<string, string>.NameValuePair(_transTypeMember, _typeDescription);
        }
        #endregion
        #region Inherits from PersistBase

        /// <summary>
        /// ReadOnly(true) shows the property as non-editable in designers and grids, but the
        /// internal setter still allows changes from code.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Type", 0)]
        [DataObjectField(true, false)]
        public string TransTypeMember
        {
            get { return _transTypeMember; }
            // Internal, so callers outside this assembly cannot change the key.
            internal set
            {
                if (!string.Equals(_transTypeMember, value))
                {
                    OnPropertyChanging("TransTypeMember", _transTypeMember, "_transTypeMember");
                    _transTypeMember = value;
                    OnPropertyChanged("TransTypeMember");
                }
            }
        }
        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Description", 1)]
        public string TypeDescription
        {
            get { return _typeDescription; }
            internal set
            {
                if (!string.Equals(_typeDescription, value))
                {
                    OnPropertyChanging("TypeDescription", _typeDescription, "_typeDescription");
                    _typeDescription = value;
                    OnPropertyChanged("TypeDescription");
                }
            }
        }
        /// <summary>
        /// Null means no factor is stored. The static Equals used by the setter compares boxed
        /// values, so setting 5 over 5, or null over null, raises no events.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        public Nullable<short> QuantityFactor
        {
            get { return _quantityFactor; }
            internal set
            {
                if (!Nullable<short>.Equals(_quantityFactor, value))
                {
                    OnPropertyChanging("QuantityFactor", _quantityFactor, "_quantityFactor");
                    _quantityFactor = value;
                    OnPropertyChanged("QuantityFactor");
                }
            }
        }
        [System.ComponentModel.ReadOnly(true)]
        public Nullable<short> BinQuantityFactor
        {
            get { return _binQuantityFactor; }
            internal set
            {
                if (!Nullable<short>.Equals(_binQuantityFactor, value))
                {
                    OnPropertyChanging("BinQuantityFactor", _binQuantityFactor, "_binQuantityFactor");
                    _binQuantityFactor = value;
                    OnPropertyChanged("BinQuantityFactor");
                }
            }
        }

        #endregion

        #region Constructors...
        protected TransType() { }
        #endregion

        #region Return Primary Key & Table Name...
        public override object GetPrimaryKeyValue()
        {
            return _transTypeMember;
        }
        protected override string GetPrimaryKeyMember() { return "_transTypeMember"; }
        #endregion
        #region IObjectHelper Implementation...
        /// <summary>
        /// Reads and writes all four backing fields by name for the mapper; an unknown name throws.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_transTypeMember":
                        return _transTypeMember;
                    case "_typeDescription":
                        return _typeDescription;
                    case "_quantityFactor":
                        return _quantityFactor;
                    case "_binQuantityFactor":
                        return _binQuantityFactor;
                    default: throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // A null that arrives during loading is skipped, so the field keeps its prior
                // value. Outside loading, a null sets the string or Nullable field to null.
                if (value == null && IsLoading) return;
                switch (memberName)
                {
                    case "_transTypeMember":
                        _transTypeMember = (string)value;
                        break;
                    case "_typeDescription":
                        _typeDescription = (string)value;
                        break;
                    case "_quantityFactor":
                        // Unboxing needs a boxed short or a null; a boxed int from the data source
                        // would throw InvalidCastException.
                        _quantityFactor = (Nullable<short>)value;
                        break;
                    case "_binQuantityFactor":
                        _binQuantityFactor = (Nullable<short>)value;
                        break;
                    default: throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        #endregion
        #region IComparable Implementation...
        /// <summary>
        /// Orders by the type code with culture-sensitive string.Compare; a null code sorts first,
        /// and other must not be null.
        /// </summary>
        public int CompareTo(TransType other)
        {
            return string.Compare(_transTypeMember, other._transTypeMember);
        }
        #endregion
    }
}
