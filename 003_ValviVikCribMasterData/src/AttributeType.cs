using Csla;
using Wilson.ORMapper;
using System;
using System.Linq;
using Csla.WORMapper;
using System.ComponentModel;
using ValviVik.CribMaster.Data;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Defines the data type of an attribute (Text, Integer, Decimal or Fraction)
    /// </summary>
    [Csla.WORMapper.Util.DatabaseKey("CNS")]
    [Serializable()]
    [DataObject(true)]
    public class AttributeType : PersistBase<AttributeType>, Csla.WORMapper.INameValueBase<byte,string>, IObjectHelper, IComparable<AttributeType>
    {
        #region Attribute Types
        
        /// <summary>
        /// Enum values must stay equal to the ATTRIBUTE_TYPE_* constants below and to the stored
        /// AttributeTypeNo, so Text is pinned at 0 and the rest follow as 1, 2 and 3.
        /// </summary>
        public enum Types : byte
        {
            Text = 0,    // Text
            Integer,     // Integer
            Decimal,     // Decimal
            Fraction     // Fraction
        }

        /// <summary>
        /// Integer copies of the enum values for code that compares against a plain int;
        /// renumbering either set without the other breaks those comparisons.
        /// </summary>
        public const int ATTRIBUTE_TYPE_TEXT = 0;
        public const int ATTRIBUTE_TYPE_INTEGER = 1;
        public const int ATTRIBUTE_TYPE_DECIMAL = 2;
        public const int ATTRIBUTE_TYPE_FRACTION = 3;

        #endregion

        #region Static Methods/Members
        /// <summary>
        /// Runs once per closed type before first use, so every AttributeType instance is tagged
        /// with the CNS schema category.
        /// </summary>
        static AttributeType()
        {
            _SchemaCategory = SchemaCategory.CNS;
        }

        /// <summary>
        /// Add any referential integrity type business rules that are class wide.  This needs
        /// to be a callable static method for the TestDataIntegrity test class
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            // Restrict means an attribute type cannot be deleted while any AttributeDef row still
            // refers to it through AttributeTypeNo.
            IMPLEMENT_RELATEDTABLEEX("AttributeDef", "AttributeTypeNo", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
        }
        #endregion
        #region Private Members
        private byte _attributeTypeNo;
        private string _attributeTypeName;
        #endregion

        #region INameValueBase Implementation
        /// <summary>
        /// Explicit implementation lets name/value lists show the type name keyed by its byte
        /// number, for example (2, "Decimal").
        /// </summary>
        NameValueListBase<byte, string>.NameValuePair Csla.WORMapper.INameValueBase<byte, string>.ToNameValuePair()
        {
            return new NameValueListBase<byte, string>.NameValuePair(_attributeTypeNo, _attributeTypeName);
        }
        #endregion

        #region Public Properties

        [DataObjectField(true, false)]
        [System.ComponentModel.ReadOnly(true)]
        public byte AttributeTypeNo
        {
            get { return this._attributeTypeNo; }
            // Setters are internal so only this assembly can change a type; change notification
            // fires only when the value really differs.
            internal set
            {
                if (this._attributeTypeNo != value)
                {
                    OnPropertyChanging("AttributeTypeNo", this._attributeTypeNo, "_attributeTypeNo");
                    _attributeTypeNo = value;
                    OnPropertyChanged("AttributeTypeNo");
                }
            }
        }


        [System.ComponentModel.ReadOnly(true)]
        public string AttributeTypeName
        {
            internal set
            {
                if (this._attributeTypeName != value)
                {
                    OnPropertyChanging("AttributeTypeName", this._attributeTypeName, "_attributeTypeName");
                    _attributeTypeName = value;
                    OnPropertyChanged("AttributeTypeName");
                }
            }
            get { return this._attributeTypeName; }
        }
        

        #endregion // Public Properties

        #region Constructors

        // You cannot create an attribute type from the UI

        // But the base needs a constructor
        protected AttributeType() { }

        #endregion // Constructors

        #region Public Instance Methods

        /// <summary>
        /// Gets the primary key value.  This function will be used by the persistence 
        /// mechanisms for all operations.
        /// </summary>
        /// <returns>the value used for the primary id field</returns>
        public override object GetPrimaryKeyValue() { return this._attributeTypeNo; }

        /// <summary>
        /// Gets the primary key member.  This value is used by the persistence 
        /// mechanisms to check CanDelete, CanInsert, CanUpdate permissions.
        /// </summary>
        /// <returns>the string value of the primary key member's variable name</returns>
        protected override string GetPrimaryKeyMember() { return "_attributeTypeNo"; }

        #endregion // Public Instance Methods

        /// <summary>
        /// Delegates to the static method so the same rules can be reached without an instance.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        #region Object Helpers

        /// <summary>
        /// The mapper reads and writes fields by their private member name through this indexer; a
        /// new field needs a case in both get and set or mapping throws.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_attributeTypeNo":
                        return _attributeTypeNo;
                    case "_attributeTypeName":
                        return _attributeTypeName;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // A null coming from the database during load leaves the field at its default
                // instead of failing the byte cast.
                if (value == null && IsLoading)
                    return;

                switch (memberName)
                {
                    case "_attributeTypeNo":
                        _attributeTypeNo = (byte)value;
                        break;
                    case "_attributeTypeName":
                        _attributeTypeName = (string)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        #endregion

        /// <summary>
        /// Orders by AttributeTypeNo only; a null other throws.
        /// </summary>
        public int CompareTo(AttributeType other)
        {
            return _attributeTypeNo == other._attributeTypeNo ? 0 : _attributeTypeNo > other._attributeTypeNo ? 1 : -1;
        }
    }
}
