/*
 * Holds one read-only audit record: a table and field name, the key of the changed row, when and
 * by whom, an optional type code, and the previous and current values as strings. Every public
 * setter is internal and compares before assigning, so only code in this assembly changes a value
 * and only a real change raises the OnPropertyChanging/OnPropertyChanged pair. The mapper reads
 * and writes the raw fields by name through the IObjectHelper indexer, whose keys include the
 * string returned by GetPrimaryKeyMember. Records sort by their number through CompareTo.
 */
using System;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Validation;
using System.ComponentModel;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Generated class: TableAuditHistory
    /// </summary>
    [Serializable]
    [DataObject(true)]
    public class TableAuditHistory : PersistBase<TableAuditHistory>, IObjectHelper, IComparable<TableAuditHistory>
    {
        /// <summary>
        /// Default constructor.
        /// For internal use only.
        /// </summary>
        protected TableAuditHistory() { }

        /// <summary>
        /// Constructor to create a new object and specify tracking behavior.
        /// For internal use only.
        /// </summary>
        public TableAuditHistory(bool startTracking) : base(startTracking) { }

        /// <summary>
        /// Performs foreign key integrity validation. This can be used from business rules.
        /// For internal use only.
        /// </summary>
        protected override bool OnCheckForeignKey(ReferentialIntegrityRule rule, object key)
        {
            // No foreign-key check is done for this class: every rule and key passes.
            return true;
        }
        
        /// <summary>
        /// Backing field for the primary key; its name is also the string returned by
        /// GetPrimaryKeyMember and an indexer case, so renaming it means changing those strings
        /// too.
        /// </summary>
        private Int32 _tableAuditHistoryNo;
        /// <summary>
        /// No. (Primary Key)
        /// </summary>
        /// <value>
        /// Value for TABLEAUDITHISTORYNO.  
        /// </value>
        [ReadOnly(true)]
        [DataObjectField(true, true)]
        [DisplayColumn("No.", 7)]
        public Int32 TableAuditHistoryNo
        {
            get
            {
                return _tableAuditHistoryNo;
            }
            // Internal, so code outside this assembly can read but not assign; the ReadOnly
            // attribute marks the property as not editable for bound editors as well.
            internal set
            {
                // An equal value returns without raising any event, so reassigning the current
                // value leaves no change notification.
                if (_tableAuditHistoryNo != value)
                {
                    // The old value and the backing-field name reach OnPropertyChanging before the
                    // field is overwritten, so the base class sees the value being replaced.
                    OnPropertyChanging("TableAuditHistoryNo", _tableAuditHistoryNo, "_tableAuditHistoryNo");
                    _tableAuditHistoryNo = value;
                    OnPropertyChanged("TableAuditHistoryNo");
                }
            }
        }
        
        private String _tableName;
        /// <summary>
        /// Table Name
        /// </summary>
        /// <value>
        /// Value for TABLENAME.  
        /// </value>
        [DisplayColumn("Table Name", 0)]
        [ReadOnly(true)]
        public String TableName
        {
            get
            {
                return _tableName;
            }
            internal set
            {
                if (_tableName != value)
                {
                    OnPropertyChanging("TableName", _tableName, "_tableName");
                    _tableName = value;
                    OnPropertyChanged("TableName");
                }
            }
        }
        
        private String _fieldName;
        /// <summary>
        /// Field Name
        /// </summary>
        /// <value>
        /// Value for FIELDNAME.  
        /// </value>
        [DisplayColumn("Field Name", 1)]
        [ReadOnly(true)]
        public String FieldName
        {
            get
            {
                return _fieldName;
            }
            internal set
            {
                if (_fieldName != value)
                {
                    OnPropertyChanging("FieldName", _fieldName, "_fieldName");
                    _fieldName = value;
                    OnPropertyChanged("FieldName");
                }
            }
        }
        
        private String _keyValue;
        /// <summary>
        /// Key Value
        /// </summary>
        /// <value>
        /// Value for KEYVALUE.  
        /// </value>
        [DisplayColumn("Key", 2)]
        [ReadOnly(true)]
        public String KeyValue
        {
            get
            {
                return _keyValue;
            }
            internal set
            {
                if (_keyValue != value)
                {
                    OnPropertyChanging("KeyValue", _keyValue, "_keyValue");
                    _keyValue = value;
                    OnPropertyChanged("KeyValue");
                }
            }
        }
        
        private DateTime _auditDate;
        /// <summary>
        /// Audit Date
        /// </summary>
        /// <value>
        /// Value for AUDITDATE.  
        /// </value>
        [DisplayColumn("Date", 3)]
        [ReadOnly(true)]
        public DateTime AuditDate
        {
            get
            {
                return _auditDate;
            }
            internal set
            {
                // The comparison uses the incoming value before StripMilliseconds runs, while the
                // field already holds a normalized value, so a value that normalizes to the stored
                // one still passes this check and raises both events.
                if (_auditDate != value)
                {
                    OnPropertyChanging("AuditDate", _auditDate, "_auditDate");
                    _auditDate = value;
                    // The field itself is normalized by reference after assignment and before
                    // OnPropertyChanged, so listeners see the adjusted value.
                    Utilities.StripMilliseconds(ref _auditDate);
                    OnPropertyChanged("AuditDate");
                }
            }
        }
        
        /// <summary>
        /// Nullable, and unlike the other properties it carries no DisplayColumn attribute.
        /// </summary>
        private Byte? _auditType;
        /// <summary>
        /// Audit Type
        /// </summary>
        /// <value>
        /// Value for AUDITTYPE.  
        /// </value>
        [ReadOnly(true)]
        public Byte? AuditType
        {
            get
            {
                return _auditType;
            }
            internal set
            {
                if (_auditType != value)
                {
                    OnPropertyChanging("AuditType", _auditType, "_auditType");
                    _auditType = value;
                    OnPropertyChanged("AuditType");
                }
            }
        }
        
        private String _auditUID;
        /// <summary>
        /// Employee
        /// </summary>
        /// <value>
        /// Value for AUDITUID.  
        /// </value>
        [DisplayColumn("Employee", 4)]
        [ReadOnly(true)]
        public String AuditUID
        {
            get
            {
                return _auditUID;
            }
            internal set
            {
                if (_auditUID != value)
                {
                    OnPropertyChanging("AuditUID", _auditUID, "_auditUID");
                    _auditUID = value;
                    OnPropertyChanged("AuditUID");
                }
            }
        }
        
        private String _previousValue;
        /// <summary>
        /// Previous
        /// </summary>
        /// <value>
        /// Value for PREVIOUSVALUE.  
        /// </value>
        [DisplayColumn("Previous", 6)]
        [ReadOnly(true)]
        public String PreviousValue
        {
            get
            {
                return _previousValue;
            }
            internal set
            {
                if (_previousValue != value)
                {
                    OnPropertyChanging("PreviousValue", _previousValue, "_previousValue");
                    _previousValue = value;
                    OnPropertyChanged("PreviousValue");
                }
            }
        }
        
        private String _currentValue;
        /// <summary>
        /// Current
        /// </summary>
        /// <value>
        /// Value for CURRENTVALUE.  
        /// </value>
        [DisplayColumn("Current", 5)]
        [ReadOnly(true)]
        public String CurrentValue
        {
            get
            {
                return _currentValue;
            }
            internal set
            {
                if (_currentValue != value)
                {
                    OnPropertyChanging("CurrentValue", _currentValue, "_currentValue");
                    _currentValue = value;
                    OnPropertyChanged("CurrentValue");
                }
            }
        }
        
        /// <summary>
        /// Returns the primary key value for this business object.
        /// For internal use only.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            // Returns the boxed Int32; an unsaved record whose key was never set returns 0.
            return _tableAuditHistoryNo;
        }

        /// <summary>
        /// Returns the name of the field holding the primary key.
        /// For internal use only.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            // Must equal the indexer case for the key field, so a lookup by this name through
            // IObjectHelper returns the same value as GetPrimaryKeyValue.
            return "_tableAuditHistoryNo";
        }
        
        /// <summary>
        /// Mapper access to raw fields by backing-field name; both accessors bypass the properties,
        /// so no change events fire and StripMilliseconds is not applied on this path.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_tableAuditHistoryNo":
                        return _tableAuditHistoryNo;
                    case "_tableName":
                        return _tableName;
                    case "_fieldName":
                        return _fieldName;
                    case "_keyValue":
                        return _keyValue;
                    case "_auditDate":
                        return _auditDate;
                    case "_auditType":
                        return _auditType;
                    case "_auditUID":
                        return _auditUID;
                    case "_previousValue":
                        return _previousValue;
                    case "_currentValue":
                        return _currentValue;
                    default:
                        // Any name outside the nine listed fields throws, so a newly mapped column
                        // needs a case here and in the setter.
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));

                }
            }
            set
            {
                // While loading, a null from the data source is skipped, leaving the field at its
                // default (0, null or DateTime.MinValue) instead of failing the Int32 or DateTime
                // unboxing below.
                if (value == null && IsLoading)
                    return;
                switch (memberName)
                {
                    case "_tableAuditHistoryNo":
                        // Outside loading, the value must box exactly the field's type: null or
                        // another type throws on the Int32 and DateTime casts, while the string
                        // and Byte? fields accept null.
                        _tableAuditHistoryNo = (Int32)value;
                        break;
                    case "_tableName":
                        _tableName = (String)value;
                        break;
                    case "_fieldName":
                        _fieldName = (String)value;
                        break;
                    case "_keyValue":
                        _keyValue = (String)value;
                        break;
                    case "_auditDate":
                        _auditDate = (DateTime)value;
                        break;
                    case "_auditType":
                        _auditType = (Byte?)value;
                        break;
                    case "_auditUID":
                        _auditUID = (String)value;
                        break;
                    case "_previousValue":
                        _previousValue = (String)value;
                        break;
                    case "_currentValue":
                        _currentValue = (String)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        
    #region IComparable<TableAuditHistory> Members

        /// <summary>
        /// Compare TableAuditHistoryNo - TableAuditHistory objects.
        /// </summary>
        public int CompareTo(TableAuditHistory other)
        {
            // Orders ascending by record number: 5 against 9 gives -1, 9 against 5 gives 1, equal
            // numbers give 0; other must not be null.
            if (_tableAuditHistoryNo == other._tableAuditHistoryNo)
                return 0;
            return (_tableAuditHistoryNo > other._tableAuditHistoryNo) ? 1 : -1;
        }

    #endregion

    }
}
