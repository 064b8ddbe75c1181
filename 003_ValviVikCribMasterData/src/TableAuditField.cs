/*
 * Holds one audited column entry: an auto-numbered key, the table name, the column name and a
 * nullable audit-type byte. TableAudit.LoadAuditRules reads every row of this type and adds a
 * per-field audit rule for rows whose table maps to the database key being loaded. TableAudit
 * links to these rows by TableName, both for its FieldCollection and for its referential rule.
 * Unlike the other record types, it offers a public constructor, so code can create rows directly
 * rather than only through the mapper.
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
//      Class - TableAuditField
////////////////////////////////////////////////////////////////////////////////


[Serializable]
[DataObject(true)]
public class TableAuditField : PersistBase<TableAuditField>, IObjectHelper, IComparable<TableAuditField>
  {
    

    private Int32 _tableAuditFieldNo;
    private string _tableName;
    private string _fieldName;
    private Byte? _fieldAuditType;

    /// <summary>
    /// Flagged as both key and identity for data binding; the setter is internal, so the number is
    /// assigned within this assembly.
    /// </summary>
    [DataObjectField(true, true)]
    [ReadOnly(true)]
    public  Int32 TableAuditFieldNo
            {
              get  { return _tableAuditFieldNo; }
        internal set
          {
          if (_tableAuditFieldNo != value) {
            OnPropertyChanging("TableAuditFieldNo", _tableAuditFieldNo, "_tableAuditFieldNo");
            _tableAuditFieldNo= value;
            OnPropertyChanged("TableAuditFieldNo");
            }
          }
            }
    /// <summary>
    /// LoadAuditRules uses this name to find the entity type, so it must name a known entity.
    /// </summary>
    public  string TableName
            {
              get  { return _tableName; }
        set
          {
          if ( _tableName != value) {
            OnPropertyChanging("TableName", _tableName, "_tableName");
            _tableName= value;
            OnPropertyChanged("TableName");
            }
          }
            }
    public  string FieldName
            {
              get  { return _fieldName; }
        set
          {
          if ( _fieldName != value) {
            OnPropertyChanging("FieldName", _fieldName, "_fieldName");
            _fieldName= value;
            OnPropertyChanged("FieldName");
            }
          }
            }
    /// <summary>
    /// Saved as nullable, but LoadAuditRules reads .Value, so a row left null throws while the
    /// rules are loading.
    /// </summary>
    public  Nullable<Byte> FieldAuditType
            {
              get  { return _fieldAuditType; }
        set
          {
          if ( _fieldAuditType != value) {
            OnPropertyChanging("FieldAuditType", _fieldAuditType, "_fieldAuditType");
            _fieldAuditType= value;
            OnPropertyChanged("FieldAuditType");
            }
          }
            }

    #region Constructor

      protected TableAuditField()
        {
        }

      /// <summary>
      /// Passes startTracking to the base constructor so callers building new rows choose the
      /// initial tracking state.
      /// </summary>
      public TableAuditField(bool startTracking) : base(startTracking)
        {
        }
    #endregion

    #region Identity Support

      /// <summary>
      /// Only the number identifies the row; table and field names may repeat across rows.
      /// </summary>
      public override object GetPrimaryKeyValue() { return _tableAuditFieldNo; }
      protected override string GetPrimaryKeyMember() { return "_tableAuditFieldNo";}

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
                    case "_tableAuditFieldNo":
                        return _tableAuditFieldNo;
                    case "_tableName":
                        return _tableName;
                    case "_fieldName":
                        return _fieldName;
                    case "_fieldAuditType":
                        return _fieldAuditType;
                    default: 
                        throw new Exception(
                            string.Format("Mapping: IObjectHelper Get is missing member case {0}", 
                                          memberName ));
                    }
            }
            set
            {
                // A null value while loading leaves the field unchanged, which for the int key
                // keeps an unboxing exception out of the load.
                if (value == null && IsLoading) return;
                
                switch (memberName) 
                    {
                    case "_tableAuditFieldNo":
                        _tableAuditFieldNo = (Int32)value;
                        break;
                    case "_tableName":
                        _tableName = (String)value;
                        break;
                    case "_fieldName":
                        _fieldName = (String)value;
                        break;
                    case "_fieldAuditType":
                        // Unboxing needs a boxed byte; a boxed int here would throw
                        // InvalidCastException.
                        _fieldAuditType = (Nullable<Byte>)value;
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
      public int CompareTo(TableAuditField other)
        {
        // Orders by the field number only, ignoring table and column names; 2 against 9 gives -1.
        return _tableAuditFieldNo > other._tableAuditFieldNo ? 1 : (_tableAuditFieldNo == other._tableAuditFieldNo ? 0 : -1);
        }
    #endregion
  }


}
