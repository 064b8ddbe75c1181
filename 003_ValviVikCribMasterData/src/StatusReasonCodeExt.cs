/*
 * Holds one persistable record keyed by a reason-code string plus a serial status number, and
 * reads its description from the StatusReasonCode cache. Before saving, the key rule counts rows
 * matching both key parts and fails when a match exists and the record is new or has a changed
 * key. Public properties raise change notifications, but the O/R mapper reads and writes the
 * private fields through the IObjectHelper indexer by field name, bypassing the setters. Identity
 * and primary key differ: GetIdValue joins both key parts, while GetPrimaryKeyValue and CompareTo
 * use only the code.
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
//      Class - StatusReasonCodeExt
////////////////////////////////////////////////////////////////////////////////


[Serializable]
[DataObject(true)]
public class StatusReasonCodeExt : PersistBase<StatusReasonCodeExt>, IDeferredDelete, IObjectHelper, IComparable<StatusReasonCodeExt>
  {

    private string _statusReasonCode;
    private Int32 _serialStatusNo;

    #region  Framework Properties

    /// <summary>
    /// Kept in the framework's registered property store rather than a private field, so it is not
    /// part of the IObjectHelper indexer that the mapper uses.
    /// </summary>
    private static Csla.PropertyInfo<bool> DeferredDeleteProperty = RegisterProperty(new Csla.PropertyInfo<bool>("DeferredDelete"));
    public bool DeferredDelete
      {
      get
        {
        return GetProperty(DeferredDeleteProperty);
        }
      set
        {
        SetProperty(DeferredDeleteProperty, value);
        }
      }

    #endregion

     [Browsable(false)]
     public StatusReasonCode ReasonCode
       {
         get
           {
             // The cache lookup can return null when the code has no entry, which
             // StatusReasonDescription allows for.
             return ValviVik.CribMaster.Data.StatusReasonCode.StatusReasonCodeCache.ReadCache(StatusReasonCode);
           }
       }

     public string StatusReasonDescription
       {
         get
           {
             // A missing cached reason code yields an empty string instead of a
             // NullReferenceException in bindings.
             return ReasonCode == null ? String.Empty : ReasonCode.StatusReasonDescription;
           }
       } 

    #region Key Validation

    protected override object GetIdValue()
      {
      // For example, code "A" with serial number 3 gives the identity "A,3", so two records
      // sharing a code but not a serial number stay distinct.
      return _statusReasonCode + "," + _serialStatusNo.ToString();
      }

    protected override void AddKeyValidationRules()
      {
      ValidationRules.AddRule<StatusReasonCodeExt>(UniqueRecord, "StatusReasonCodeMember");
      ValidationRules.AddRule<StatusReasonCodeExt>(UniqueRecord, "SerialStatusNo");
      }


    protected static bool UniqueRecord(StatusReasonCodeExt target, RuleArgs e)
      {
      // A loaded record whose key is unchanged would find its own row and fail, so the query runs
      // only for new records or changed key parts.
      if ( target.IsNew || target.IsDirtyProperty("StatusReasonCode") || target.IsDirtyProperty("SerialStatusNo"))
        {
        if (Count("STATUSREASONCODE={0} AND SERIALSTATUSNO={1}", target.StatusReasonCode, target.SerialStatusNo) > 0)
          {
          // With code "A" and serial 3 the message shows the key/value as 'A;3'.
          e.Description = string.Format("Record of type {0} with {1} key/value '{2};{3}' already exists_. Value must be unique.","STATUSREASONCODEEXT", "STATUSREASONCODE;SERIALSTATUSNO", target.StatusReasonCode, target.SerialStatusNo);
          return false;
          }
        }
      return true;
      }

    #endregion
    [DataObjectField(true, false)]
    public  string StatusReasonCode
            {
              get  { return _statusReasonCode; }
        set
          {
          // Notifications fire only on a real change; OnPropertyChanging also gets the old value
          // and the backing field name.
          if ( _statusReasonCode != value) {
            OnPropertyChanging("StatusReasonCode", _statusReasonCode, "_statusReasonCode");
            _statusReasonCode= value;
            OnPropertyChanged("StatusReasonCode");
            }
          }
            }
    [DataObjectField(true, false)]
    public  Int32 SerialStatusNo
            {
              get  { return _serialStatusNo; }
        set
          {
          if ( _serialStatusNo != value) {
            OnPropertyChanging("SerialStatusNo", _serialStatusNo, "_serialStatusNo");
            _serialStatusNo= value;
            OnPropertyChanged("SerialStatusNo");
            }
          }
            }

    #region Constructor

      protected StatusReasonCodeExt()
        {
        }
    #endregion

    #region Identity Support

      public override object GetPrimaryKeyValue() { return _statusReasonCode; }
      protected override string GetPrimaryKeyMember() { return "_statusReasonCode";}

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
                    case "_statusReasonCode":
                        return _statusReasonCode;
                    case "_serialStatusNo":
                        return _serialStatusNo;
                    default: 
                        throw new Exception(
                            string.Format("Mapping: IObjectHelper Get is missing member case {0}", 
                                          memberName ));
                    }
            }
            set
            {
                // A null from the mapper during load is skipped, leaving the field at its default,
                // because unboxing null into the Int32 field would throw.
                if (value == null && IsLoading) return;
                
                switch (memberName) 
                    {
                    case "_statusReasonCode":
                        _statusReasonCode = (String)value;
                        break;
                    case "_serialStatusNo":
                        _serialStatusNo = (Int32)value;
                        break;
                    default: 
                        // Any new mapped field needs a case in both the getter and the setter, or
                        // mapping throws here.
                        throw new Exception(
                            string.Format("Mapping: IObjectHelper Set is missing member case {0}", 
                                          memberName ));
                    }
            }
        }
		#endregion

    #region IComparable Members
      public int CompareTo(StatusReasonCodeExt other)
        {
        // Orders by code only, so records with the same code and different serial numbers compare
        // as equal.
        return String.Compare(_statusReasonCode, other._statusReasonCode);
        }
    #endregion
  }


}
