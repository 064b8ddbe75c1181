/*
 * Represents one enumerated choice for an attribute definition, tied to it by AVLAttributeDefNo
 * and keyed by AttributeValueListNo. It holds the full text, an abbreviation, an optional decimal
 * equivalent with an override flag, and an optional sequence. When the object is attached to a
 * parent whose base object is an AttributeDef, OnNewParent fills a missing sequence so that it
 * follows the parent's existing entries, and the ISequence view exposes that same value as a plain
 * int. Setters notify only on real changes, while the IObjectHelper indexer moves data in and out
 * of the private fields by field name. CompareTo orders by key, not by sequence.
 */
using System;
using Csla;
using Wilson.ORMapper;
using System.Collections.Generic;
using System.ComponentModel;
using Csla.WORMapper;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    [Csla.WORMapper.Util.DatabaseKey("CNS")]
    [Serializable()]
    [DataObject(true)]
    public class AttributeValueList : PersistBase<AttributeValueList>, ISequence, IObjectHelper, IComparable<AttributeValueList>
    {
        #region Static Methods/Members
        static AttributeValueList()
        {
            _SchemaCategory = SchemaCategory.CNS;
        }
        #endregion
        #region Types
        #endregion

        #region BusinessRules
        /// <summary>
        /// Only defers to the base. Nothing here sets defaults, so AVLSequence stays null unless
        /// OnNewParent or a caller sets it.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            // No changes
        }
        public override void OnNewParent(Csla.Core.IParent parent)
        {
            base.OnNewParent(parent);
            // Only a null sequence is filled. Any value already present, including 0 or a loaded
            // value, is kept.
            if (!AVLSequence.HasValue)
            {
                // If the base object is not an AttributeDef, the as-cast yields null and the
                // sequence stays null.
                var p = GetBaseObject() as AttributeDef;
                if (p != null)
                {
                    // With 3 entries already in AttributeValueListList, the new sequence is 4. The
                    // value comes from the list's count, not from the highest sequence already in
                    // use.
                    AVLSequence = p.AttributeValueListList.Count + 1;
                }
            }
        }

        #endregion 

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
        /// Key field, named by GetPrimaryKeyMember and by the indexer.
        /// </summary>
        private int _attributeValueListNo;
        /// <summary>
        /// Non-nullable, unlike AttributeValue.AttributeDefNo, so an unset definition number reads
        /// as 0.
        /// </summary>
        private int _aVLAttributeDefNo;
        private string _aVLText;
        private string _aVLAbbreviation;
        /// <summary>
        /// Nullable so that OnNewParent can tell an unassigned sequence (null) from an assigned
        /// one.
        /// </summary>
        private int? _aVLSequence;
        private decimal? _aVLFValue;
        private bool? _aVLOvrFValue;
        #endregion

        #region ISequence Implementation
        /// <summary>
        /// The getter reports a null sequence as 0, and the setter always stores a non-null value.
        /// Any write through ISequence therefore ends the null state that OnNewParent checks for.
        /// </summary>
        int ISequence.Sequence { get { return AVLSequence.GetValueOrDefault(); } set { AVLSequence = value; } }
        #endregion //ISequence Implementation
        #region Public Properties
        [ReadOnly(true)]
        [DataObjectField(true, true)]
        public int AttributeValueListNo
        {
            get { return this._attributeValueListNo; }
            // Because the setter is internal, code outside the assembly can change the key only
            // through the IObjectHelper indexer.
            internal set
            {
                if (this._attributeValueListNo != value)
                {
                    OnPropertyChanging("AttributeValueListNo", this._attributeValueListNo, "_attributeValueListNo");
                    _attributeValueListNo = value;
                    OnPropertyChanged("AttributeValueListNo");
                }
            }
        }
        public int AVLAttributeDefNo
        {
            get { return this._aVLAttributeDefNo; }
            set
            {
                if (this._aVLAttributeDefNo != value)
                {
                    OnPropertyChanging("AVLAttributeDefNo", this._aVLAttributeDefNo, "_aVLAttributeDefNo");
                    _aVLAttributeDefNo = value;
                    OnPropertyChanged("AVLAttributeDefNo");
                }
            }
        }
        /// <summary>
        /// The full text of the enumerated value
        /// </summary>
        [DisplayColumn("Full Text", 0)]
        public string AVLText
        {
            get { return this._aVLText; }
            set
            {
                if (this._aVLText != value)
                {
                    OnPropertyChanging("AVLText", this._aVLText, "_aVLText");
                    _aVLText = value;
                    OnPropertyChanged("AVLText");
                }
            }
        }
        [DisplayColumn("Abbreviation", 1)]
        public string AVLAbbreviation
        {
            get { return this._aVLAbbreviation; }
            set
            {
                if (this._aVLAbbreviation != value)
                {
                    OnPropertyChanging("AVLAbbreviation", this._aVLAbbreviation, "_aVLAbbreviation");
                    _aVLAbbreviation = value;
                    OnPropertyChanged("AVLAbbreviation");
                }
            }
        }
        [DisplayColumn("Sequence", 4)]
        public int? AVLSequence
        {
            get { return this._aVLSequence; }
            set
            {
                // The lifted != on int? treats null to null as no change, so assigning null to an
                // already-null sequence raises nothing.
                if (this._aVLSequence != value)
                {
                    OnPropertyChanging("AVLSequence", this._aVLSequence, "_aVLSequence");
                    _aVLSequence = value;
                    OnPropertyChanged("AVLSequence");
                }
            }
        }

        /// <summary>
        /// Optional decimal equivalent value for the full text value.
        /// </summary>
        [DisplayColumn("Decimal Equiv.", 2)]
        public decimal? AVLFValue
        {
            get { return this._aVLFValue; }
            set
            {
                if (this._aVLFValue != value)
                {
                    OnPropertyChanging("AVLFValue", this._aVLFValue, "_aVLFValue");
                    _aVLFValue = value;
                    OnPropertyChanged("AVLFValue");
                }
            }
        }

        /// <summary>
        /// Indicates whether or not to override the decimal value 
        /// when the full text is selected.
        /// </summary>
        [DisplayColumn("Override", 3)]
        public bool? AVLOvrFValue
        {
            get { return this._aVLOvrFValue; }
            set
            {
                if (this._aVLOvrFValue != value)
                {
                    OnPropertyChanging("AVLOvrFValue", this._aVLOvrFValue, "_aVLOvrFValue");
                    _aVLOvrFValue = value;
                    OnPropertyChanged("AVLOvrFValue");
                }
            }
        }
        #endregion // Public Properties

        #region Constructors

        protected AttributeValueList()
        {
            
        }

        public AttributeValueList(bool startTracking) : base(startTracking)
        {
            
        }
        #endregion // Constructors

        #region Public Instance Methods

        /// <summary>
        /// Gets the primary key value.  This function will be used by the persistence 
        /// mechanisms for all operations.
        /// </summary>
        /// <returns>the value used for the primary id field</returns>
        public override object GetPrimaryKeyValue() { return this._attributeValueListNo; }

        /// <summary>
        /// Must match the indexer's case label exactly, because it is the private field name and
        /// not the property name.
        /// </summary>
        protected override string GetPrimaryKeyMember() { return "_attributeValueListNo"; }

        #endregion // Public Instance Methods

        #region Object Helpers

        /// <summary>
        /// Bypasses the property setters, so values written here raise no change notifications. Any
        /// name not listed throws in both the getter and the setter.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_attributeValueListNo":
                        return _attributeValueListNo;
                    case "_aVLAttributeDefNo":
                        return _aVLAttributeDefNo;
                    case "_aVLText":
                        return _aVLText;
                    case "_aVLAbbreviation":
                        return _aVLAbbreviation;
                    case "_aVLSequence":
                        return _aVLSequence;
                    case "_aVLFValue":
                        return _aVLFValue;
                    case "_aVLOvrFValue":
                        return _aVLOvrFValue;
                    default:
                        throw new System.Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // A null that arrives while IsLoading is true is dropped, and the field keeps its
                // current value. Outside loading, the null goes on to the casts.
                if (value == null && IsLoading)
                    return;

                switch (memberName)
                {
                    case "_attributeValueListNo":
                        _attributeValueListNo = (int)value;
                        break;
                    case "_aVLAttributeDefNo":
                        // Unboxes into a non-nullable field, so only a boxed int is accepted here.
                        // A null outside loading throws NullReferenceException on this line, while
                        // the nullable casts below accept null.
                        _aVLAttributeDefNo = (int)value;
                        break;
                    case "_aVLText":
                        _aVLText = (string)value;
                        break;
                    case "_aVLAbbreviation":
                        _aVLAbbreviation = (string)value;
                        break;
                    case "_aVLSequence":
                        _aVLSequence = (int?)value;
                        break;
                    case "_aVLFValue":
                        _aVLFValue = (decimal?)value;
                        break;
                    case "_aVLOvrFValue":
                        _aVLOvrFValue = (bool?)value;
                        break;
                    default:
                        throw new System.Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
       
        #endregion
        /// <summary>
        /// Orders by key only; sequence and text play no part. Keys 10 and 4 give 1. A null other
        /// throws.
        /// </summary>
        public int CompareTo(AttributeValueList other)
        {
            return _attributeValueListNo == other._attributeValueListNo ? 0 : _attributeValueListNo > other._attributeValueListNo ? 1 : -1;
        }
    }
}
