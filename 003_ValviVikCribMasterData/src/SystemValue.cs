/*
 * Represents one row of numbered system values, each with a type, a name and a description. Its
 * properties have internal setters and ReadOnly attributes, so other assemblies can only read
 * them, and display attributes place the name column before the number column. The key rule
 * rejects a new or re-keyed row whose SVType and SVNumber pair already exists. ToNameValuePair
 * turns a row into a number-to-name entry for lookup lists. The mapper moves field values through
 * the IObjectHelper indexer rather than through the property setters.
 */
using System;
using System.ComponentModel;
using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.Validation;
using Csla.WORMapper.Util;


namespace ValviVik.CribMaster.Data
  {
////////////////////////////////////////////////////////////////////////////////
//      Class - SystemValue
////////////////////////////////////////////////////////////////////////////////


[Serializable]
[DataObject(true)]
public class SystemValue : PersistBase<SystemValue>, INameValueBase<Int32, String>, IObjectHelper, IComparable<SystemValue>
  {

    private Int32 _sVNumber;
    private Int32 _sVType;
    private string _sVName;
    private string _sVDescription;

    #region Key Validation
    protected override void AddKeyValidationRules()
      {
      // The uniqueness rule is attached only to SVType; the dependent-property line below is what
      // makes an SVNumber change rerun it.
      ValidationRules.AddRule<SystemValue>(UniqueSystemValue, "SVType");
      // The bidirectional flag links the two properties both ways, so checking either one also
      // runs the other one's rules.
      ValidationRules.AddDependentProperty("SVType","SVNumber", true);
      }
    /// <summary>
    /// Both properties are checked for changes, so a change to either one counts as dirty.
    /// </summary>
    protected static bool UniqueSystemValue(SystemValue target, RuleArgs e)
      {
      if (target.IsNew || target.IsDirtyProperty("SVType") || target.IsDirtyProperty("SVNumber"))
        {
        // Reads the fields directly; with SVType 2 and SVNumber 5 already stored, the message
        // names type 2 and number 5.
        if (Count("SVType={0} AND SVNumber={1}", target._sVType, target._sVNumber) > 0)
          {
          e.Description = String.Format("System Value with SVType {0}, SVNumber {1} already exists. Value must be unique.", target._sVType, target._sVNumber);
          return false;
          }
        }
      return true;
      }
    #endregion

    public Csla.NameValueListBase<Int32, String>.NameValuePair ToNameValuePair()
      {
      // The pair is keyed by SVNumber alone, so rows of different types with the same number would
      // give duplicate keys in one list.
      return new Csla.NameValueListBase<Int32,String>.NameValuePair(_sVNumber, _sVName);
      }
  
    #region Display Members and Display Attributes
    
    /// <summary>
    /// Both SVNumber and SVType are flagged as key fields for data binding, although
    /// GetPrimaryKeyValue returns only the number.
    /// </summary>
    [DataObjectField(true, false)]
    [ValviVik.CribMaster.Util.DisplayColumnAttribute("No.", 1)]
    [ReadOnly(true)]
    public Int32 SVNumber
      {
      get { return _sVNumber; }
      // Internal setters let only this assembly change the value, matching the ReadOnly attribute
      // shown to bound controls.
      internal set
        {
        if (_sVNumber != value)
          {
          OnPropertyChanging("SVNumber", _sVNumber, "_sVNumber");
          _sVNumber = value;
          OnPropertyChanged("SVNumber");
          }
        }
      }
    [DataObjectField(true, false)]
    [ReadOnly(true)]
    public Int32 SVType
      {
      get { return _sVType; }
      internal set
        {
        if (_sVType != value)
          {
          OnPropertyChanging("SVType", _sVType, "_sVType");
          _sVType = value;
          OnPropertyChanged("SVType");
          }
        }
      }
    /// <summary>
    /// Display order 0 puts this column ahead of SVNumber, which has order 1.
    /// </summary>
    [ValviVik.CribMaster.Util.DisplayColumnAttribute("Assembly Status", 0)]
    [ReadOnly(true)]
    public String SVName
      {
      get { return _sVName; }
      internal set
        {
        if (_sVName != value)
          {
          OnPropertyChanging("SVName", _sVName, "_sVName");
          _sVName = value;
          OnPropertyChanged("SVName");
          }
        }
      }
    [ReadOnly(true)]
    public String SVDescription
      {
      get { return _sVDescription; }
      internal set
        {
        if (_sVDescription != value)
          {
          OnPropertyChanging("SVDescription", _sVDescription, "_sVDescription");
          _sVDescription = value;
          OnPropertyChanged("SVDescription");
          }
        }
      }
    #endregion

    #region Constructor

      protected SystemValue()
        {
        }
    #endregion

    #region Identity Support

      /// <summary>
      /// The mapper's primary key is the number alone, while the uniqueness rule checks the type
      /// and number together.
      /// </summary>
      public override object GetPrimaryKeyValue() { return _sVNumber; }
      protected override string GetPrimaryKeyMember() { return "_sVNumber";}

    #endregion


    #region IObjectHelper Members

    // Member variables get persisted by the O/R mapper engine using
    // the Persist (custom serialization) background process.
    // As such, they should be accessed through a common, generic interface.

    object IObjectHelper.this[string memberName]
        {
            get
                {
                switch (memberName) 
                    {
                    case "_sVNumber":
                        return _sVNumber;
                    case "_sVType":
                        return _sVType;
                    case "_sVName":
                        return _sVName;
                    case "_sVDescription":
                        return _sVDescription;
                    default: 
                        throw new Exception(
                            string.Format("Mapping: IObjectHelper Get is missing member case {0}", 
                                          memberName ));
                    }
            }
            set
            {
                // While loading, a null column value is skipped because unboxing null into an
                // Int32 field would throw.
                if (value == null && IsLoading) return;
                
                switch (memberName) 
                    {
                    case "_sVNumber":
                        _sVNumber = (Int32)value;
                        break;
                    case "_sVType":
                        _sVType = (Int32)value;
                        break;
                    case "_sVName":
                        _sVName = (String)value;
                        break;
                    case "_sVDescription":
                        _sVDescription = (String)value;
                        break;
                    default: 
                        throw new Exception(
                            string.Format("Mapping: IObjectHelper Set is missing member case {0}", 
                                          memberName ));
                    }
            }
        }
		#endregion

    #region IComparable Members
      public int CompareTo(SystemValue other)
        {
        // Explicit comparisons avoid the overflow that subtracting large values could cause; 3
        // against 7 gives -1. SVType does not affect the order.
        return _sVNumber > other._sVNumber ? 1 : (_sVNumber == other._sVNumber ? 0 : -1);
        }
    #endregion
  }


}
