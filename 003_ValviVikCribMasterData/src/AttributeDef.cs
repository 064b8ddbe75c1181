/*
 * Models one attribute definition of the numbering system as a persisted business object, stored
 * in a set of private backing fields, one per database column. Each public property setter raises
 * a changing notification (with the old value and field name) and a changed notification. The
 * IObjectHelper indexer reads and writes the same fields by field name with no notifications. The
 * attribute belongs to a minor class through AttributeClassNo. Its major class is read lazily from
 * the minor class's ParentClassNo, and choosing a different major class clears the minor class.
 * SetSearchFilter turns a list of attribute from/to values into SQL EXISTS clauses for
 * query-by-example searches.
 */
using System;
using System.Collections.Generic;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using System.Collections;
using System.ComponentModel;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using System.Data.SqlClient;
using ValviVik.CribMaster.Data.Util;
using Csla.Serialization;
using Csla.Data;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Lists default to ascending AttributeSequence order. Add is checked against the same
    /// permission string as Edit, and View against its own.
    /// </summary>
    [DefaultSortAttribute("AttributeSequence", DefaultSortType.Ascending)]
    [Serializable()] 
    [PermissionAttribute(PermissionType.Delete, "Common Numbering System:Delete Attribute Definition")]
    [DataObject(true)] 
    [PermissionAttribute(PermissionType.Edit, "Common Numbering System:Edit Attribute Definition")]
    [DatabaseKeyAttribute("CNS")]
    [PermissionAttribute(PermissionType.Add, "Common Numbering System:Edit Attribute Definition")]
    [PermissionAttribute(PermissionType.View, "Common Numbering System:View")]
    [DisplayName("Attribute")]
    public class AttributeDef : PersistBase<AttributeDef>, ISequence, IPrimaryDescription, IAttributeValue, IObjectHelper, IComparable<AttributeDef>
    {
        /// <summary>
        /// Primary key field. GetPrimaryKeyMember returns this field's name and GetPrimaryKeyValue
        /// returns its value, so renaming it means changing those methods and both indexer cases.
        /// </summary>
        private int _attributeDefNo;
       
        /// <summary>
        /// Foreign key to the minor class. The NonZeroForeignKeyValue rule in AddBusinessRules
        /// reports a zero here as a missing "Minor Class", and setting MajorClassNo to a new value
        /// puts it back to zero.
        /// </summary>
        private int _attributeClassNo;
        private string _attributeName;
        /// <summary>
        /// Compared against AttributeType.Types values in IsType, where null counts as 0. The
        /// ValueRequiredForNullableField rule is registered on it.
        /// </summary>
        private byte? _attributeTypeNo;
        private string _attributeIDCode;
        /// <summary>
        /// A byte, so sequences range from 0 to 255. OnNewParent fills it only while it is still
        /// null.
        /// </summary>
        private byte? _attributeSequence;
        private string _attributeDesc1Code;
        private string _attributeDesc2Code;
        /// <summary>
        /// Holds a GenerateFlags value. CanSpecifyValue1Length and CanSpecifyValue2Length test the
        /// matching desc fields against single flag values.
        /// </summary>
        private byte? _valueIDGenType;
        private byte? _valueIDLen;
        private byte? _valueDesc1GenType;
        private byte? _valueDesc1Len;
        private byte? _valueDesc2GenType;
        private byte? _valueDesc2Len;
        private string _attributeComments;
        private string _attributeDefinition;
        private bool? _valueOptional;
        private bool? _useValueList;
        private decimal? _attributeMinValue;
        private decimal? _attributeMaxValue;
        private int? _ovrAVLAttributeDefNo;
        /// <summary>
        /// The four audit fields have internal setters only. Both dates lose their milliseconds
        /// when set through the properties.
        /// </summary>
        private DateTime? _attributedefAdddate;
        private string _attributedefAdduid;
        private DateTime? _attributedefUpdatedate;
        private string _attributedefUpdateuid;
        /// <summary>
        /// When SetSearchFilter is called with bIgnoreNonUnique, a true value here drops this
        /// attribute from the filter.
        /// </summary>
        private bool? _nonUnique;

        /// <summary>
        /// Defaults for a new object are set after the base create, through the properties, so the
        /// base call does not overwrite them and change notifications fire: type 0, not optional,
        /// no value list.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            this.AttributeTypeNo = 0;
            this.ValueOptional = false;
            this.UseValueList = false;
        }

        /// <summary>
        /// When the object is attached to a parent, a missing sequence is placed after the parent
        /// class's highest existing one.
        /// </summary>
        public override void OnNewParent(Csla.Core.IParent parent)
        {
            base.OnNewParent(parent);
            // A sequence that was loaded or already set is kept. Only a null one is filled.
            if (!this.AttributeSequence.HasValue)
            {
                // If the base object is not a ClassDef, the cast gives null and the sequence stays
                // null.
                ClassDef classDef = GetBaseObject() as ClassDef;
                // Example: if the class's highest attribute sequence is 4, this attribute gets 5.
                if (classDef != null)
                    this.AttributeSequence = (byte)(classDef.GetMaxAttributeSequence() + 1);
            }
        }


        /// <summary>
        /// A null type number reads as 0, so an attribute with no type matches whichever Types
        /// member has value 0.
        /// </summary>
        public bool IsType(AttributeType.Types type)
        {
            return this.AttributeTypeNo.GetValueOrDefault(0) == (byte)type;
        }

        #region Business Properties and Methods

        //Relationship: AttributeDef * ---> * ClassDef (Minor Class Def, AttributeClassNo)
        private static DependencyPropertyInfo<ClassDef, int> ClassDefObjectProperty = (DependencyPropertyInfo<ClassDef, int>)RegisterProperty<ClassDef>(new DependencyPropertyInfo<ClassDef, int>("ClassDefObject"));
        /// <summary>
        /// The minor class object is resolved through GetDependencyProperty, keyed by the current
        /// AttributeClassNo. It can be null, and MajorClassNo and CanUseIDGeneration both check for
        /// that.
        /// </summary>
        [Browsable(false)]
        public ClassDef MinorClassDefObject
        {
            get
            {
                return GetDependencyProperty(ClassDefObjectProperty, AttributeClassNo);
            }
        }

        #region ISequence Members

        /// <summary>
        /// Lets generic sequencing code treat AttributeSequence as an int. A null reads as 0. On
        /// set, the byte cast keeps only the low eight bits of values outside 0–255 unless checked
        /// arithmetic is on.
        /// </summary>
        int ISequence.Sequence
        {
            get { return this.AttributeSequence.GetValueOrDefault(0); }
            set { this.AttributeSequence = (byte)value; }
        }

        #endregion

        /// <summary>
        /// Looks the display name up through AttributeType.Get using the nullable type number on
        /// every read. Nothing is cached.
        /// </summary>
        public string AttributeTypeName
        {
            get
            {
                AttributeType attributeType = AttributeType.Get(AttributeTypeNo);
                return attributeType.AttributeTypeName;
            }
        }

        //Relationship: AttributeDef * ---> * ClassDef (Major Class Def, MajorClassNo)
        private static PropertyInfo<int> MajorClassNoProperty = RegisterProperty<int>(new PropertyInfo<int>("MajorClassNo"));
        /// <summary>
        /// Registered managed property that holds the major class object, resolved from
        /// MajorClassNo in MajorClassDefObject.
        /// </summary>
        private static DependencyPropertyInfo<ClassDef, int> MajorClassDefObjectProperty = (DependencyPropertyInfo<ClassDef, int>)RegisterProperty<ClassDef>(new DependencyPropertyInfo<ClassDef, int>("MajorClassDef"));
        /// <summary>
        /// Not a stored column. It lives in the field manager and is derived from the minor class
        /// until someone sets it.
        /// </summary>
        public int MajorClassNo
        {
            get
            {
                // First read only: take the minor class's ParentClassNo, or 0 when there is no
                // minor class. LoadProperty stores it without raising a property change.
                if (!FieldManager.FieldExists(MajorClassNoProperty))
                {
                    int? parentClassNo = MinorClassDefObject == null ? 0 : MinorClassDefObject.ParentClassNo;
                    LoadProperty(MajorClassNoProperty, (object)parentClassNo);
                }
                return GetProperty(MajorClassNoProperty);
            }
            set
            {
                // Reading MajorClassNo here runs the lazy load first, so the comparison is against
                // the derived value. Setting the value it already has does nothing.
                if (value != MajorClassNo)
                {
                    SetProperty(MajorClassNoProperty, value);
                    // The minor class chosen before may not belong to the new major class, so it
                    // is cleared. The non-zero rule then flags it until a new one is chosen.
                    AttributeClassNo = 0;
                }
            }
        }
        /// <summary>
        /// Resolved from MajorClassNo, so it follows the lazily derived value or the explicitly set
        /// one.
        /// </summary>
        [Browsable(false)]
        public ClassDef MajorClassDefObject
        {
            get
            {
                return GetDependencyProperty(MajorClassDefObjectProperty, MajorClassNo);
            }
        }


        private void OnClassNoChanged()
        {
        }

        /// <summary>
        /// Returns true only when the global sequence option is not 1, both major and minor class
        /// objects exist, and neither has UseSeqID set. A null UseSeqID counts as false. Example:
        /// option 0, major UseSeqID null, minor UseSeqID false gives true. If the minor class is
        /// missing, the result is false.
        /// </summary>
        public bool CanUseIDGeneration()
        {
            return ValviVik.CribMaster.Data.Util.CommonItemMgr.GetSequenceOption() != 1 &&
                (((null != this.MajorClassDefObject && !this.MajorClassDefObject.UseSeqID.GetValueOrDefault(false)) &&
                (null != this.MinorClassDefObject && !this.MinorClassDefObject.UseSeqID.GetValueOrDefault(false))));
        }
        /// <summary>
        /// Equality tests, not bit tests: a gen type of 1 (fRegenerate) or 4 (fCommit) gives true,
        /// while 2, 5 or null give false.
        /// </summary>
        public bool CanSpecifyValue1Length()
        {
            return (_valueDesc1GenType == (byte)AttributeDef.GenerateFlags.fRegenerate ||
                    _valueDesc1GenType == (byte)AttributeDef.GenerateFlags.fCommit)
                ? true : false;
        }
        /// <summary>
        /// Same test as CanSpecifyValue1Length, applied to the second description's gen type.
        /// </summary>
        public bool CanSpecifyValue2Length()
        {
            return (_valueDesc2GenType == (byte)AttributeDef.GenerateFlags.fRegenerate ||
                    _valueDesc2GenType == (byte)AttributeDef.GenerateFlags.fCommit)
                ? true : false;
        }
        /// <summary>
        /// Each member is a distinct bit, so the values can be combined and tested with IsFlagSet.
        /// </summary>
        public enum GenerateFlags
        {
            fRegenerate = 0x1,
            fNew = 0x2,
            fCommit = 0x4
        }
        /// <summary>
        /// True when any bit of fFlags is also in nFlags. Example: nFlags 5 (fRegenerate|fCommit)
        /// with fFlags fCommit gives 5 &amp; 4 = 4, so true. With fNew it gives 5 &amp; 2 = 0, so
        /// false.
        /// </summary>
        public bool IsFlagSet(AttributeDef.GenerateFlags nFlags, AttributeDef.GenerateFlags fFlags)
        {
            return (!((nFlags & fFlags) == 0));
        }

        /// <summary>
        /// FromValue and ToValue are managed properties with no backing field or indexer case, so
        /// they are not among the mapped columns. SetSearchFilter reads them through
        /// IAttributeValue as the search bounds.
        /// </summary>
        private static PropertyInfo<string> FromValueProperty = RegisterProperty<string>(new PropertyInfo<string>("FromValue"));
        public string FromValue
        {
            get { return GetProperty(FromValueProperty); }
            set { SetProperty(FromValueProperty, value); }
        }

        private static PropertyInfo<string> ToValueProperty = RegisterProperty<string>(new PropertyInfo<string>("ToValue"));
        public string ToValue
        {
            get { return GetProperty(ToValueProperty); }
            set { SetProperty(ToValueProperty, value); }
        }

        /// <summary>
        /// Builds one EXISTS subquery for each list item that has a FromValue, joined with AND.
        /// Each subquery gets its own alias AV1, AV2, … from the running count num, so several
        /// attribute conditions can apply to the same row of lpszTableName. An empty list, or one
        /// with no usable values, leaves the builder empty. Each format call is done in two stages:
        /// string.Format fills the alias and table name, and the doubled braces survive as {0}/{1}
        /// for the builder's AppendFormat to fill with the attribute number and values.
        /// </summary>
        public static void SetSearchFilter(IEnumerable list, out SQLFilterBuilder strSQL, string lpszTableName, bool bExactMatch, bool bIgnoreNonUnique)
        {
            strSQL = new SQLFilterBuilder();
            int num = 0;
            foreach (IAttributeValue qbe in list)
            {
                // Items with a null or empty FromValue are skipped, and so are non-unique
                // attributes when bIgnoreNonUnique is set. Skipped items do not advance num, so
                // aliases stay consecutive.
                if (!String.IsNullOrEmpty(qbe.FromValue) && !(bIgnoreNonUnique && qbe.NonUnique.GetValueOrDefault(false)))
                {
                    ++num;
                    // The separator goes before every clause except the first, so there is no
                    // leading or trailing AND.
                    if (num > 1) 
                        strSQL.Append( " AND ");
                    // With no ToValue, the prefix ends at "AVn.CVALUE " and the operator appended
                    // next completes the comparison. With a ToValue, it ends at "AND " and the
                    // BETWEEN clause names the column itself.
                    if (String.IsNullOrEmpty(qbe.ToValue))
                        strSQL.AppendFormat(string.Format("EXISTS (SELECT * FROM ATTRIBUTEVALUE AV{0} WHERE AV{1}.ATTRIBUTEDEFNO = {{0}} AND AV{2}.ATTRIBUTECINO = {3}.CINO AND AV{4}.CVALUE ", num, num, num, lpszTableName, num), qbe.AttributeDefNo);
                    else
                        strSQL.AppendFormat(string.Format("EXISTS (SELECT * FROM ATTRIBUTEVALUE AV{0} WHERE AV{1}.ATTRIBUTEDEFNO = {{0}} AND AV{2}.ATTRIBUTECINO = {3}.CINO AND ", num, num, num, lpszTableName), qbe.AttributeDefNo);
                    // Exact mode compares with =. The other mode appends % to FromValue for a
                    // prefix LIKE. Example: FromValue "AB", table CI, first item gives "EXISTS
                    // (SELECT * FROM ATTRIBUTEVALUE AV1 WHERE AV1.ATTRIBUTEDEFNO = {0} AND
                    // AV1.ATTRIBUTECINO = CI.CINO AND AV1.CVALUE LIKE {0})", filled with the
                    // number and "AB%". A range uses the same inclusive BETWEEN in both modes.
                    if (bExactMatch)
                    {
                        if (String.IsNullOrEmpty(qbe.ToValue))
                            strSQL.AppendFormat("={0}", qbe.FromValue);
                        else
                            strSQL.AppendFormat(string.Format("(AV{0}.CVALUE BETWEEN {{0}} AND {{1}})", num), qbe.FromValue, qbe.ToValue);
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(qbe.ToValue))
                            strSQL.AppendFormat("LIKE {0}", qbe.FromValue + "%");
                        else
                            strSQL.AppendFormat(string.Format("(AV{0}.CVALUE BETWEEN {{0}} AND {{1}})", num), qbe.FromValue, qbe.ToValue);
                    }
                    // Closes the parenthesis opened by "EXISTS (".
                    strSQL.Append(')');
                }    // if row has value
            }
        }


        #endregion													// Business methods

        #region Business Rules Members

        /// <summary>
        /// Registers AttributeValue (linked by AttributeDefNo) and AttributeValueList (linked by
        /// AVLAttributeDefNo) as dependent tables of this definition, both under DRT_DELETEREF.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            AttributeDef.IMPLEMENT_RELATEDTABLEEX("AttributeValue", "AttributeDefNo", IntegrityRule.DRT_DELETEREF);
            AttributeDef.IMPLEMENT_RELATEDTABLEEX("AttributeValueList", "AVLAttributeDefNo", IntegrityRule.DRT_DELETEREF);
        }

        #endregion

        #region Referential Integrity

        /// <summary>
        /// Base-class hook that pulls in the table rules registered above.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}
		#endregion

        /// <summary>
        /// Base rules come first, then two rules: the minor class number must be non-zero, reported
        /// as "Minor Class", and the attribute type must have a value.
        /// </summary>
        protected override void AddBusinessRules()
		{
            base.AddBusinessRules();
			ValidationRules.AddRule(CustomRules.NonZeroForeignKeyValue, new RuleArgs("AttributeClassNo", "Minor Class"));
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<byte>, "AttributeTypeNo");

		}

        /// <summary>
        /// Display text for generic code is the attribute name. It can be null for a new object.
        /// </summary>
        string IPrimaryDescription.PrimaryDescription
        {
            get { return this.AttributeName; }
        }

        #region Data Properties

        /// <summary>
        /// Key column, read-only for data binding and settable only inside the assembly. As in
        /// every data property below, assigning the current value raises no notifications.
        /// </summary>
        [DisplayColumnAttribute("No.", 6)]
        [DataObjectField(true, true)]
        [ReadOnly(true)]
        public int AttributeDefNo
        {
            get { return _attributeDefNo; }
            internal set
            {
                if (_attributeDefNo != value)
                {
                    OnPropertyChanging("AttributeDefNo", _attributeDefNo, "_attributeDefNo");
                    _attributeDefNo = value;
                    OnPropertyChanged("AttributeDefNo");
                }
            }
        }

        /// <summary>
        /// The setter keeps the same notify-around-assign order as the others, then calls
        /// OnClassNoChanged after the changed notification.
        /// </summary>
        public int AttributeClassNo
        {
            get { return _attributeClassNo; }
            set
            {
                if (_attributeClassNo != value)
                {
                    OnPropertyChanging("AttributeClassNo", _attributeClassNo, "_attributeClassNo");
                    _attributeClassNo = value;
                    OnPropertyChanged("AttributeClassNo");
                    OnClassNoChanged();
                }
            }
        }

        /// <summary>
        /// The DisplayColumn attributes give a column caption and a position. Comments and
        /// Definition use -1.
        /// </summary>
        [DisplayColumnAttribute("Name", 0)]
        public string AttributeName
        {
            get { return _attributeName; }
            set
            {
                if (_attributeName != value)
                {
                    OnPropertyChanging("AttributeName", _attributeName, "_attributeName");
                    _attributeName = value;
                    OnPropertyChanged("AttributeName");
                }
            }
        }

        /// <summary>
        /// Nullable, so "no type" is allowed here, but IsType treats it as 0 and a validation rule
        /// requires a value.
        /// </summary>
        [DisplayColumnAttribute("Type", 1)]
        public byte? AttributeTypeNo
        {
            get { return _attributeTypeNo; }
            set
            {
                if (_attributeTypeNo != value)
                {
                    OnPropertyChanging("AttributeTypeNo", _attributeTypeNo, "_attributeTypeNo");
                    _attributeTypeNo = value;
                    OnPropertyChanged("AttributeTypeNo");
                }
            }
        }

        [DisplayColumnAttribute("ID Code", 2)]
        public string AttributeIDCode
        {
            get { return _attributeIDCode; }
            set
            {
                if (_attributeIDCode != value)
                {
                    OnPropertyChanging("AttributeIDCode", _attributeIDCode, "_attributeIDCode");
                    _attributeIDCode = value;
                    OnPropertyChanged("AttributeIDCode");
                }
            }
        }

        /// <summary>
        /// Written by OnNewParent and through ISequence.Sequence, as well as directly.
        /// </summary>
        [DisplayColumnAttribute("Seq.", 3)]
        public byte? AttributeSequence
        {
            get { return _attributeSequence; }
            set
            {
                if (_attributeSequence != value)
                {
                    OnPropertyChanging("AttributeSequence", _attributeSequence, "_attributeSequence");
                    _attributeSequence = value;
                    OnPropertyChanged("AttributeSequence");
                }
            }
        }

        [DisplayColumnAttribute("Desc 1 Code", 4)]
        public string AttributeDesc1Code
        {
            get { return _attributeDesc1Code; }
            set
            {
                if (_attributeDesc1Code != value)
                {
                    OnPropertyChanging("AttributeDesc1Code", _attributeDesc1Code, "_attributeDesc1Code");
                    _attributeDesc1Code = value;
                    OnPropertyChanged("AttributeDesc1Code");
                }
            }
        }

        [DisplayColumnAttribute("Desc 2 Code", 5)]
        public string AttributeDesc2Code
        {
            get { return _attributeDesc2Code; }
            set
            {
                if (_attributeDesc2Code != value)
                {
                    OnPropertyChanging("AttributeDesc2Code", _attributeDesc2Code, "_attributeDesc2Code");
                    _attributeDesc2Code = value;
                    OnPropertyChanged("AttributeDesc2Code");
                }
            }
        }

        /// <summary>
        /// Together with ValueIDLen, describes how value IDs are generated and how long they are.
        /// No method in this class reads these two.
        /// </summary>
        public byte? ValueIDGenType
        {
            get { return _valueIDGenType; }
            set
            {
                if (_valueIDGenType != value)
                {
                    OnPropertyChanging("ValueIDGenType", _valueIDGenType, "_valueIDGenType");
                    _valueIDGenType = value;
                    OnPropertyChanged("ValueIDGenType");
                }
            }
        }

        public byte? ValueIDLen
        {
            get { return _valueIDLen; }
            set
            {
                if (_valueIDLen != value)
                {
                    OnPropertyChanging("ValueIDLen", _valueIDLen, "_valueIDLen");
                    _valueIDLen = value;
                    OnPropertyChanged("ValueIDLen");
                }
            }
        }

        /// <summary>
        /// Read by CanSpecifyValue1Length through the backing field.
        /// </summary>
        public byte? ValueDesc1GenType
        {
            get { return _valueDesc1GenType; }
            set
            {
                if (_valueDesc1GenType != value)
                {
                    OnPropertyChanging("ValueDesc1GenType", _valueDesc1GenType, "_valueDesc1GenType");
                    _valueDesc1GenType = value;
                    OnPropertyChanged("ValueDesc1GenType");
                }
            }
        }

        public byte? ValueDesc1Len
        {
            get { return _valueDesc1Len; }
            set
            {
                if (_valueDesc1Len != value)
                {
                    OnPropertyChanging("ValueDesc1Len", _valueDesc1Len, "_valueDesc1Len");
                    _valueDesc1Len = value;
                    OnPropertyChanged("ValueDesc1Len");
                }
            }
        }

        /// <summary>
        /// Read by CanSpecifyValue2Length through the backing field.
        /// </summary>
        public byte? ValueDesc2GenType
        {
            get { return _valueDesc2GenType; }
            set
            {
                if (_valueDesc2GenType != value)
                {
                    OnPropertyChanging("ValueDesc2GenType", _valueDesc2GenType, "_valueDesc2GenType");
                    _valueDesc2GenType = value;
                    OnPropertyChanged("ValueDesc2GenType");
                }
            }
        }

        public byte? ValueDesc2Len
        {
            get { return _valueDesc2Len; }
            set
            {
                if (_valueDesc2Len != value)
                {
                    OnPropertyChanging("ValueDesc2Len", _valueDesc2Len, "_valueDesc2Len");
                    _valueDesc2Len = value;
                    OnPropertyChanged("ValueDesc2Len");
                }
            }
        }

        [DisplayColumnAttribute("Comments", -1)]
        public string AttributeComments
        {
            get { return _attributeComments; }
            set
            {
                if (_attributeComments != value)
                {
                    OnPropertyChanging("AttributeComments", _attributeComments, "_attributeComments");
                    _attributeComments = value;
                    OnPropertyChanged("AttributeComments");
                }
            }
        }

        [DisplayColumnAttribute("Definition", -1)]
        public string AttributeDefinition
        {
            get { return _attributeDefinition; }
            set
            {
                if (_attributeDefinition != value)
                {
                    OnPropertyChanging("AttributeDefinition", _attributeDefinition, "_attributeDefinition");
                    _attributeDefinition = value;
                    OnPropertyChanged("AttributeDefinition");
                }
            }
        }

        /// <summary>
        /// DataPortal_Create sets this and UseValueList to false. Loaded rows may still hold null.
        /// </summary>
        public bool? ValueOptional
        {
            get { return _valueOptional; }
            set
            {
                if (_valueOptional != value)
                {
                    OnPropertyChanging("ValueOptional", _valueOptional, "_valueOptional");
                    _valueOptional = value;
                    OnPropertyChanged("ValueOptional");
                }
            }
        }

        public bool? UseValueList
        {
            get { return _useValueList; }
            set
            {
                if (_useValueList != value)
                {
                    OnPropertyChanging("UseValueList", _useValueList, "_useValueList");
                    _useValueList = value;
                    OnPropertyChanged("UseValueList");
                }
            }
        }

        /// <summary>
        /// With AttributeMaxValue, forms a nullable decimal range. This class only stores and
        /// notifies. It does not compare the two.
        /// </summary>
        public decimal? AttributeMinValue
        {
            get { return _attributeMinValue; }
            set
            {
                if (_attributeMinValue != value)
                {
                    OnPropertyChanging("AttributeMinValue", _attributeMinValue, "_attributeMinValue");
                    _attributeMinValue = value;
                    OnPropertyChanged("AttributeMinValue");
                }
            }
        }

        public decimal? AttributeMaxValue
        {
            get { return _attributeMaxValue; }
            set
            {
                if (_attributeMaxValue != value)
                {
                    OnPropertyChanging("AttributeMaxValue", _attributeMaxValue, "_attributeMaxValue");
                    _attributeMaxValue = value;
                    OnPropertyChanged("AttributeMaxValue");
                }
            }
        }

        /// <summary>
        /// Nullable reference to another attribute definition's number, stored and notified only.
        /// </summary>
        public int? OvrAVLAttributeDefNo
        {
            get { return _ovrAVLAttributeDefNo; }
            set
            {
                if (_ovrAVLAttributeDefNo != value)
                {
                    OnPropertyChanging("OvrAVLAttributeDefNo", _ovrAVLAttributeDefNo, "_ovrAVLAttributeDefNo");
                    _ovrAVLAttributeDefNo = value;
                    OnPropertyChanged("OvrAVLAttributeDefNo");
                }
            }
        }

        /// <summary>
        /// The change test uses the full value, and milliseconds are stripped afterwards. Listeners
        /// on the changed event see the truncated time.
        /// </summary>
        [ReadOnly(true)]
        public DateTime? AttributedefAdddate
        {
            get { return _attributedefAdddate; }
            internal set
            {
                if (_attributedefAdddate != value)
                {
                    OnPropertyChanging("AttributedefAdddate", _attributedefAdddate, "_attributedefAdddate");
                    _attributedefAdddate = value;
                    Utilities.StripMilliseconds(ref _attributedefAdddate);
                    OnPropertyChanged("AttributedefAdddate");
                }
            }
        }

        /// <summary>
        /// Audit user for the insert, settable only inside the assembly.
        /// </summary>
        [ReadOnly(true)]
        public string AttributedefAdduid
        {
            get { return _attributedefAdduid; }
            internal set
            {
                if (_attributedefAdduid != value)
                {
                    OnPropertyChanging("AttributedefAdduid", _attributedefAdduid, "_attributedefAdduid");
                    _attributedefAdduid = value;
                    OnPropertyChanged("AttributedefAdduid");
                }
            }
        }

        /// <summary>
        /// Stripped the same way as the add date, before the changed notification.
        /// </summary>
        [ReadOnly(true)]
        public DateTime? AttributedefUpdatedate
        {
            get { return _attributedefUpdatedate; }
            internal set
            {
                if (_attributedefUpdatedate != value)
                {
                    OnPropertyChanging("AttributedefUpdatedate", _attributedefUpdatedate, "_attributedefUpdatedate");
                    _attributedefUpdatedate = value;
                    Utilities.StripMilliseconds(ref _attributedefUpdatedate);
                    OnPropertyChanged("AttributedefUpdatedate");
                }
            }
        }

        /// <summary>
        /// Audit user for the last update, settable only inside the assembly.
        /// </summary>
        [ReadOnly(true)]
        public string AttributedefUpdateuid
        {
            get { return _attributedefUpdateuid; }
            internal set
            {
                if (_attributedefUpdateuid != value)
                {
                    OnPropertyChanging("AttributedefUpdateuid", _attributedefUpdateuid, "_attributedefUpdateuid");
                    _attributedefUpdateuid = value;
                    OnPropertyChanged("AttributedefUpdateuid");
                }
            }
        }

        /// <summary>
        /// Read by SetSearchFilter through IAttributeValue. Null counts as false there.
        /// </summary>
        public bool? NonUnique
        {
            get { return _nonUnique; }
            set
            {
                if (_nonUnique != value)
                {
                    OnPropertyChanging("NonUnique", _nonUnique, "_nonUnique");
                    _nonUnique = value;
                    OnPropertyChanged("NonUnique");
                }
            }
        }

        #endregion                              // Data Properties

        /// <summary>
        /// Protected, so code outside the class hierarchy must use the startTracking constructor.
        /// </summary>
        protected AttributeDef()
        {
        }

        /// <summary>
        /// Passes the tracking choice straight to the base constructor.
        /// </summary>
        public AttributeDef(bool startTracking)
            : base(startTracking)
        {
        }


        #region IObjectHelper Members

        /// <summary>
        /// Returns the key boxed as an int.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _attributeDefNo;
        }

        /// <summary>
        /// Must match the indexer case name for the key field exactly.
        /// </summary>
        protected override string GetPrimaryKeyMember()
		{
			return "_attributeDefNo";
		}

		/// <summary>
		/// Gives the mapper name-based access to each backing field with no change notifications.
		/// Every column needs a field, a getter case and a setter case. An unknown name throws in
		/// both directions.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
            get
            {
                switch (memberName)
                {
                    case "_attributeDefNo":
                        return _attributeDefNo;
                    case "_attributeClassNo":
                        return _attributeClassNo;
                    case "_attributeName":
                        return _attributeName;
                    case "_attributeTypeNo":
                        return _attributeTypeNo;
                    case "_attributeIDCode":
                        return _attributeIDCode;
                    case "_attributeSequence":
                        return _attributeSequence;
                    case "_attributeDesc1Code":
                        return _attributeDesc1Code;
                    case "_attributeDesc2Code":
                        return _attributeDesc2Code;
                    case "_valueIDGenType":
                        return _valueIDGenType;
                    case "_valueIDLen":
                        return _valueIDLen;
                    case "_valueDesc1GenType":
                        return _valueDesc1GenType;
                    case "_valueDesc1Len":
                        return _valueDesc1Len;
                    case "_valueDesc2GenType":
                        return _valueDesc2GenType;
                    case "_valueDesc2Len":
                        return _valueDesc2Len;
                    case "_attributeComments":
                        return _attributeComments;
                    case "_attributeDefinition":
                        return _attributeDefinition;
                    case "_valueOptional":
                        return _valueOptional;
                    case "_useValueList":
                        return _useValueList;
                    case "_attributeMinValue":
                        return _attributeMinValue;
                    case "_attributeMaxValue":
                        return _attributeMaxValue;
                    case "_ovrAVLAttributeDefNo":
                        return _ovrAVLAttributeDefNo;
                    case "_attributedefAdddate":
                        return _attributedefAdddate;
                    case "_attributedefAdduid":
                        return _attributedefAdduid;
                    case "_attributedefUpdatedate":
                        return _attributedefUpdatedate;
                    case "_attributedefUpdateuid":
                        return _attributedefUpdateuid;
                    case "_nonUnique":
                        return _nonUnique;
                    default:
                        // Reached for any name without a case, including a misspelt field name or
                        // a column added without a case here.
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // During loading a null is ignored, and the field keeps its default or its current
                // value. This also prevents unboxing null into the two non-nullable int fields,
                // which would throw.
                if (value == null && IsLoading)
                    return;
                switch (memberName)
                {
                    case "_attributeDefNo":
                        // Direct unboxing: the value must be a boxed int. A boxed long or short,
                        // for example, throws InvalidCastException. The nullable casts below
                        // likewise need their exact underlying type.
                        _attributeDefNo = (int)value;
                        break;
                    case "_attributeClassNo":
                        _attributeClassNo = (int)value;
                        break;
                    case "_attributeName":
                        _attributeName = (string)value;
                        break;
                    case "_attributeTypeNo":
                        _attributeTypeNo = (byte?)value;
                        break;
                    case "_attributeIDCode":
                        _attributeIDCode = (string)value;
                        break;
                    case "_attributeSequence":
                        _attributeSequence = (byte?)value;
                        break;
                    case "_attributeDesc1Code":
                        _attributeDesc1Code = (string)value;
                        break;
                    case "_attributeDesc2Code":
                        _attributeDesc2Code = (string)value;
                        break;
                    case "_valueIDGenType":
                        _valueIDGenType = (byte?)value;
                        break;
                    case "_valueIDLen":
                        _valueIDLen = (byte?)value;
                        break;
                    case "_valueDesc1GenType":
                        _valueDesc1GenType = (byte?)value;
                        break;
                    case "_valueDesc1Len":
                        _valueDesc1Len = (byte?)value;
                        break;
                    case "_valueDesc2GenType":
                        _valueDesc2GenType = (byte?)value;
                        break;
                    case "_valueDesc2Len":
                        _valueDesc2Len = (byte?)value;
                        break;
                    case "_attributeComments":
                        _attributeComments = (string)value;
                        break;
                    case "_attributeDefinition":
                        _attributeDefinition = (string)value;
                        break;
                    case "_valueOptional":
                        _valueOptional = (bool?)value;
                        break;
                    case "_useValueList":
                        _useValueList = (bool?)value;
                        break;
                    case "_attributeMinValue":
                        _attributeMinValue = (decimal?)value;
                        break;
                    case "_attributeMaxValue":
                        _attributeMaxValue = (decimal?)value;
                        break;
                    case "_ovrAVLAttributeDefNo":
                        _ovrAVLAttributeDefNo = (int?)value;
                        break;
                    case "_attributedefAdddate":
                        _attributedefAdddate = (DateTime?)value;
                        break;
                    case "_attributedefAdduid":
                        _attributedefAdduid = (string)value;
                        break;
                    case "_attributedefUpdatedate":
                        _attributedefUpdatedate = (DateTime?)value;
                        break;
                    case "_attributedefUpdateuid":
                        _attributedefUpdateuid = (string)value;
                        break;
                    case "_nonUnique":
                        _nonUnique = (bool?)value;
                        break;
                    default:
                        // Same failure as the getter for a name with no case.
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
		}                                        //IObjectHelper
		#endregion									   //-IObjectHelper Members
   
        #region Relationship Collections
        /// <summary>
        /// Child lists are registered as managed properties and fetched on demand through
        /// GetRelatedChildList.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<AttributeValueList>> AttributeValueListListProperty = RegisterProperty<WORMapperBusinessListBase<AttributeValueList>>(new PropertyInfo<WORMapperBusinessListBase<AttributeValueList>>("AttributeValueListList"));
        private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
        [Browsable(false)]
        public WORMapperBusinessListBase<AttributeValueList> AttributeValueListList
        {
            get
            {
                // Rows of AttributeValueList that belong to this definition.
                return GetRelatedChildList(AttributeValueListListProperty);
            }
        }

        [ReadOnly(true)] // to prevent automatic databinding of these children
        [Browsable(false)]
        public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
        {
            get
            {
                // Audit history rows for this definition.
                return GetRelatedChildList(AuditHistoryProperty);
            }
        }
        #endregion // Relationship Collections

        /// <summary>
        /// Runs once, before the first instance is created or a static member is used, so every
        /// retrieval of AttributeDef uses the CNS schema category.
        /// </summary>
        static AttributeDef()
        {
            RetrieveBase<AttributeDef>._SchemaCategory = SchemaCategory.CNS;
        }

        #region IComparable<AttributeDef> Members

        /// <summary>
        /// Orders by primary key only, unlike the default list sort, which uses AttributeSequence.
        /// Example: keys 3 and 7 give -1, and equal keys give 0. A null other throws
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(AttributeDef other)
        {
            return _attributeDefNo == other._attributeDefNo ? 0 : _attributeDefNo > other._attributeDefNo ? 1 : -1;
        }

        #endregion
    }									// class AttributeDef
}									// namespace ValviVik.CribMaster.Data
