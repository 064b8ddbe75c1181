/*
 * Holds one attribute value row, keyed by AttributeValueNo, that links an attribute definition
 * number (AttributeDefNo) to an AttributeCINo and stores a text value, a nullable decimal and a
 * nullable override flag. Each public setter compares the new value with the field, calls
 * OnPropertyChanging with the old value and the field name, assigns the value, then calls
 * OnPropertyChanged. The IObjectHelper indexer reads and writes the same private fields directly,
 * using the field names that GetPrimaryKeyMember also returns. CreateChild fills both link numbers
 * before calling MarkClean, and Update won't reach base.Update until both are non-zero.
 */
using System;
using System.ComponentModel;
using Csla.WORMapper;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [DataObject(true)]
    [Csla.WORMapper.Util.DatabaseKey("CNS")]
    public class AttributeValue : PersistBase<AttributeValue>, IObjectHelper, IComparable<AttributeValue>
    {
        #region Static Methods/Members
        static AttributeValue()
        {
            _SchemaCategory = SchemaCategory.CNS;
        }

        /// <summary>
        /// CINo may be null here. Both values go through the public setters, so each raises its
        /// change notifications, and MarkClean runs only after both are assigned. A child built
        /// with a null or zero CINo is later rejected by Update.
        /// </summary>
        internal static AttributeValue CreateChild(int? CINo, int AttributeDefNo)
        {
            var newChild = CreateChild();
            newChild.AttributeCINo = CINo;
            newChild.AttributeDefNo = AttributeDefNo;
            newChild.MarkClean();

            return newChild;
        }

        #endregion 
        #region Types
        #endregion

        #region BusinessRules

        /// <summary>
        /// Adds nothing beyond the base rules; the checks on the link numbers are made in Update
        /// instead.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
        }

        public override void Update(TransactionContext transaction)
        {
            // GetValueOrDefault maps null to 0, so one test rejects both a missing and a zero
            // link: AttributeCINo null gives 0 and throws ArgumentNullException, and AttributeCINo
            // 0 throws the same. Both checks come before base.Update, so base.Update is never
            // reached with an unset link.
            if (this.AttributeCINo.GetValueOrDefault() == 0)
                throw new ArgumentNullException("AttributeCINo");
            if (this.AttributeDefNo.GetValueOrDefault() == 0)
                throw new ArgumentNullException("AttributeDefNo");

            base.Update(transaction);
        }
        #endregion //Business Rules
        #region Referential Integrity

        /// <summary>
        /// Add any referential integrity type business rules that are class wide.  This needs
        /// to be a callable static method for the TestDataIntegrity test class
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
        }
        #endregion // Referential Integrity

        #region Private Members
        /// <summary>
        /// Primary key field. GetPrimaryKeyValue returns it boxed, GetPrimaryKeyMember names it,
        /// and the indexer exposes it under that same name.
        /// </summary>
        private int _attributeValueNo;
        private int? _attributeDefNo;
        private int? _attributeCINo;
        private string _cValue;
        private decimal? _fValue;
        private bool? _ovrFValue;
        #endregion

        #region Public Properties
        [ReadOnly(true)]
        [DataObjectField(true, true)]
        public int AttributeValueNo
        {
            get { return this._attributeValueNo; }
            // Because the setter is internal, code outside the assembly can change the key only
            // through the IObjectHelper indexer.
            internal set
            {
                if (this._attributeValueNo != value)
                {
                    OnPropertyChanging("AttributeValueNo", this._attributeValueNo, "_attributeValueNo");
                    _attributeValueNo = value;
                    OnPropertyChanged("AttributeValueNo");
                }
            }
        }

        public int? AttributeDefNo
        {
            get { return this._attributeDefNo; }
            set
            {
                // The != on int? is lifted: null to null counts as no change and raises nothing,
                // while null to 5 or 5 to null raises both notifications.
                if (this._attributeDefNo != value)
                {
                    OnPropertyChanging("AttributeDefNo", this._attributeDefNo, "_attributeDefNo");
                    _attributeDefNo = value;
                    OnPropertyChanged("AttributeDefNo");
                }
            }
        }
        public int? AttributeCINo
        {
            get { return this._attributeCINo; }
            set
            {
                if (this._attributeCINo != value)
                {
                    OnPropertyChanging("AttributeCINo", this._attributeCINo, "_attributeCINo");
                    _attributeCINo = value;
                    OnPropertyChanged("AttributeCINo");
                }
            }
        }
        public string CValue
        {
            get { return this._cValue; }
            set
            {
                if (this._cValue != value)
                {
                    OnPropertyChanging("CValue", this._cValue, "_cValue");
                    _cValue = value;
                    OnPropertyChanged("CValue"); 
                }
            }
        }
        public decimal? FValue
        {
            get { return this._fValue; }
            set
            {
                if (this._fValue != value)
                {
                    OnPropertyChanging("FValue", this._fValue, "_fValue");
                    _fValue = value;
                    OnPropertyChanged("FValue"); 
                }
            }
        }
        public bool? OvrFValue
        {
            get { return this._ovrFValue; }
            set
            {
                if (this._ovrFValue != value)
                {
                    OnPropertyChanging("OvrFValue", this._ovrFValue, "_ovrFValue");
                    _ovrFValue = value;
                    OnPropertyChanged("OvrFValue"); 
                }
            }
        }
        #endregion // Public Properties

        #region Constructors

        protected AttributeValue()
        {

        }

        public AttributeValue(bool startTracking) : base(startTracking)
        {
            
        }

        #endregion // Constructors

        #region Public Instance Methods

        /// <summary>
        /// Gets the primary key value.  This function will be used by the persistence 
        /// mechanisms for all operations.
        /// </summary>
        /// <returns>the value used for the primary id field</returns>
        public override object GetPrimaryKeyValue() { return this._attributeValueNo; }

        /// <summary>
        /// Returns a field name, not a property name, so it must match the indexer's case label
        /// character for character.
        /// </summary>
        protected override string GetPrimaryKeyMember() { return "_attributeValueNo"; }

        #endregion // Public Instance Methods

        #region Object Helpers

        /// <summary>
        /// Reads and writes the private fields by field name and bypasses the property setters, so
        /// no change notifications are raised here. An unknown name throws in both directions.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_attributeValueNo":
                        return _attributeValueNo;
                    case "_attributeDefNo":
                        return _attributeDefNo;
                    case "_attributeCINo":
                        return _attributeCINo;
                    case "_cValue":
                        return _cValue;
                    case "_fValue":
                        return _fValue;
                    case "_ovrFValue":
                        return _ovrFValue;
                    default:
                        throw new System.Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // A null that arrives while IsLoading is true is skipped, and the field keeps its
                // current value, such as 0 or null on a fresh instance. Outside loading, a null
                // still reaches the casts below.
                if (value == null && IsLoading)
                    return;

                switch (memberName)
                {
                    case "_attributeValueNo":
                        // Unboxing needs the exact boxed type. A boxed int works, a boxed long or
                        // short throws InvalidCastException, and a null outside loading throws
                        // NullReferenceException.
                        _attributeValueNo = (int)value;
                        break;
                    case "_attributeDefNo":
                        _attributeDefNo = (int?)value;
                        break;
                    case "_attributeCINo":
                        _attributeCINo = (int?)value;
                        break;
                    case "_cValue":
                        _cValue = (string)value;
                        break;
                    case "_fValue":
                        _fValue = (decimal?)value;
                        break;
                    case "_ovrFValue":
                        _ovrFValue = (bool?)value;
                        break;
                    default:
                        throw new System.Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        
        #endregion

        /// <summary>
        /// Orders by key using comparisons rather than subtraction, so large keys cannot overflow.
        /// Keys 3 and 7 give -1, and 7 and 3 give 1. A null other throws.
        /// </summary>
        public int CompareTo(AttributeValue other)
        {
            return _attributeValueNo == other._attributeValueNo ? 0 : _attributeValueNo > other._attributeValueNo ? 1 : -1;
        }
    }
}
