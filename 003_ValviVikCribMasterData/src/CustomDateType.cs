#pragma warning disable CS1591
using System;
using System.ComponentModel;
using Csla;
using Csla.Data;
using Csla.Serialization;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Security;
using Csla.Validation;
using CslaValidation = Csla.Validation;

namespace ValviVik.CribMaster.Data
{
  /// <summary>
  /// Class derived from PersistBase which represents the DBA Custom Date Type
  /// </summary>
  /// <remarks>
  /// The underlying table is <i>CustomDateType</i>
  /// </remarks>
  [Serializable]
  [DataObject(true)]
  public class CustomDateType : PersistBase<CustomDateType>, INameValueBase<int, CustomDateType>, IObjectHelper, IComparable<CustomDateType>
  {
    #region CSLA Client Related
    #region Database Related
    #region INameValueBase Members
    /// <summary>
    /// The description is the display text when this object is shown in a name/value list.
    /// </summary>
    public override string ToString()
    {
      return TypeDescription;
    }
    #endregion
    #endregion


    #region Referential Integrity Rules
    /// <summary>
    /// Adds any referential integrity rules that this object
    /// is responsible for to the _referentialIntegrityRules
    /// data member.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Contains only static contents.  Allows rules to be
    /// built prior to actually having any CustomDateType objects
    /// constructed.
    /// </para>
    /// <para>
    /// Overriding this method is a two-edged sword.  First, the advantage:
    /// this method allows prebuilding, which significantly speeds up overall
    /// performance of the object as it can be applied once to the class rather
    /// than at the time of instantiation.  However, that can also be a disadvantage
    /// because we need to be certain when this method is called.  If there's co-dependency,
    /// then the problem of instantiating before ready can occur.
    /// </para>
    /// </remarks>
    private static void AddClassReferentialIntegrityRules()
    {
      // Deleting a type is governed by the ranges that use it as RangeType and by report schedules
      // that refer to it.
      WORMapperBusinessBase<CustomDateType>.IMPLEMENT_RELATEDTABLEEX("CustomDateRange", "RangeType", IntegrityRule.DRT_REQUIRED);
      WORMapperBusinessBase<CustomDateType>.IMPLEMENT_RELATEDTABLEEX("ReportSchedule", "CustomDateType", IntegrityRule.DRT_REQUIRED);
    }

    /// <summary>
    /// Adds any referential integrity rules that this object
    /// is responsible for to the _referentialIntegrityRules
    /// data member.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Before overriding this method, see the comment in 
    /// AddClassReferentialIntegrityRules concerning the 
    /// benefits and drawbacks of doing so.  If you don't
    /// understand why you would want to change this method,
    /// don't change it.
    /// </para>
    /// <para>
    /// Contains only instance contents.  This is only called at 
    /// instantiation after the class-specific rules have been added.
    /// </para>
    /// </remarks>
    protected override void AddReferentialIntegrityRules()
    {
      // Instance set-up just reuses the static class rules; no per-instance rules are added.
      AddClassReferentialIntegrityRules();
    }
    #endregion

    // INameValueBase<int, CustomDateType> Members
    /// <summary>
    /// Returns an instance of a NameValuePair for a given CustomDateType object
    /// </summary>
    public NameValueListBase<int, CustomDateType>.NameValuePair ToNameValuePair()
    {
      // Keyed by the primary key, the same number that CustomDateRange.RangeType holds.
      return new NameValueListBase<int, CustomDateType>.NameValuePair(this.CustomDateTypeNo, this);
    }

    #region Business Properties and Methods

    #region CustomDateTypeNo
    /// <summary>
    /// The value of the <i>CustomDateTypeNo</i> field, which is the primary key
    /// </summary>
    /// <remarks>
    /// Type of DBMS field = Int
    /// </remarks>
    [DataObjectFieldAttribute(true, true)]
    [ReadOnly(true)]
    public Int32 CustomDateTypeNo
    {
      get { return _customDateTypeNo; }
      internal set
      {
        if (_customDateTypeNo != value)
        {
          OnPropertyChanging(nameof(CustomDateTypeNo),
            _customDateTypeNo, nameof(_customDateTypeNo));
          _customDateTypeNo = value;
          OnPropertyChanged(nameof(CustomDateTypeNo));
        }
      }
    }
    #endregion

    #region TypeDescription
    /// <summary>
    /// The value of the <i>TypeDescription</i> field
    /// </summary>
    /// <remarks>
    /// Type of DBMS field = VarChar
    /// </remarks>
    [ReadOnly(true)]
    public String TypeDescription
    {
      get { return _typeDescription; }
      internal set
      {
        if (_typeDescription != value)
        {
          OnPropertyChanging(nameof(TypeDescription),
            _typeDescription, nameof(_typeDescription));
          _typeDescription = value;
          OnPropertyChanged(nameof(TypeDescription));
        }
      }
    }
    #endregion

    #region AllowRptScheduling
    /// <summary>
    /// The value of the <i>AllowRptScheduling</i> field
    /// </summary>
    /// <remarks>
    /// Type of DBMS field = TinyInt
    /// </remarks>
    [ReadOnly(true)]
    public Byte? AllowRptScheduling
    {
      get { return _allowRptScheduling; }
      internal set
      {
        if (!_allowRptScheduling.Equals(value))
        {
          OnPropertyChanging(nameof(AllowRptScheduling),
            _allowRptScheduling, nameof(_allowRptScheduling));
          _allowRptScheduling = value;
          OnPropertyChanged(nameof(AllowRptScheduling));
        }
      }
    }
    #endregion


    #region Private Fields

    private Int32 _customDateTypeNo = 0;
    private String _typeDescription;
    private Byte? _allowRptScheduling = null;


    #endregion
    #region Construction and overrides
    /// <summary>
    /// Constructor is protected to allow
    /// FetchAll to build a sparsely populated
    /// business object
    /// </summary>
    protected CustomDateType() { }

    /// <summary>
    /// Constructor
    /// </summary>
    public CustomDateType(bool startTracking)
      : base(startTracking)
    { }

    /// <summary>
    /// Overload for GetPrimaryKeyValue
    /// </summary>
    public override object GetPrimaryKeyValue()
    {
      return this._customDateTypeNo;
    }

    protected override string GetPrimaryKeyMember()
    {
      return "_customDateTypeNo";
    }
    #endregion

    #region IObjectHelper Members

    object IObjectHelper.this[string memberName]
    {
      get
      {
        switch (memberName)
        {
          case "_customDateTypeNo":
            return this._customDateTypeNo;
          case "_typeDescription":
            return this._typeDescription;
          case "_allowRptScheduling":
            return this._allowRptScheduling;
          default:
            throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
        }
      }
      set
      {
        // new records must have non-null value otherwise
        // sql update will fail
        bool isLoading = (bool)base.IsLoading;
        // While loading, a null column value leaves the field at its default instead of being
        // cast.
        if (value == null && isLoading)
          return;
        switch (memberName)
        {
          case "_customDateTypeNo":
            this._customDateTypeNo = (Int32)value;
            break;
          case "_typeDescription":
            this._typeDescription = (String)value;
            break;
          case "_allowRptScheduling":
            this._allowRptScheduling = (Byte?)value;
            break;
          default:
            throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
        }
      }
    }
    #endregion

    #region IComparable<CustomDateType> Members

    public int CompareTo(CustomDateType other)
    {
      // Orders by primary key alone; a null argument throws.
      return (_customDateTypeNo == other._customDateTypeNo) ? 0
                 : ((_customDateTypeNo > other._customDateTypeNo) ? 1
                 : -1);
    }

    #endregion

    #endregion
    #endregion
  }
}
