/*
 * Declares the stored columns of a cycle count settings row as private fields. Each field is
 * wrapped in a property that ignores assignments of an equal value and raises change notifications
 * around a real change. The same fields are exposed to the O/R mapper by field name through the
 * IObjectHelper indexer. The mapper reads and writes the underscore-prefixed fields directly, so
 * its assignments raise no change notifications. GetPrimaryKeyMember returns one of those same
 * names to identify the key field. DeferredDelete and AuditHistory are kept in registered CSLA
 * properties instead of plain fields, and the indexer does not map them.
 */
using System;
using System.Xml.Serialization;
using System.Data.Common;
using System.ComponentModel;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.WORMapper;
using Csla.Core;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using Csla.Validation;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.Util;
using System.Diagnostics.CodeAnalysis;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Description: CycleCountSettings Object 
    /// </summary>
    [Serializable]
    [DataObject(true)]
    public partial class CycleCountSettings : PersistBase<CycleCountSettings>, IDeferredDelete, IObjectHelper
    {
        #region Data Members

        /// <summary>
        /// CycleCountSettingsNo generates from the database as PK since it is an IdentityColumn.
        /// </summary>
        private Int32 _cycleCountSettingsNo;

        /// <summary>
        /// Each public property reads the field whose name is the property name with a leading
        /// underscore and a lower-case first letter. The IObjectHelper indexer uses exactly these
        /// field names as its case labels, so renaming a field means renaming its case labels in
        /// both the getter and the setter.
        /// </summary>
        private Int32 _cycleCountClassNo;
        private Int32 _crib;
        private Nullable<Int32> _cycleDuration;
        private Nullable<DateTime> _cycleEndDate;
        private Nullable<DateTime> _ovrCycleStartDate;
        private Nullable<Byte> _cycleEndDay;
        private Nullable<Byte> _subCycleType;
        private Nullable<Byte> _binSequenceOption;
        private Nullable<Byte> _expectedAccuracy;
        private Nullable<Byte> _autoScheduleOption;
        private Nullable<Byte> _autoUpdateSerialIDOption;
        private Nullable<Byte> _autoCountSerialIDBinOption;
        private Nullable<Byte> _hideExpectedCountOption;
        /// <summary>
        /// These four audit columns have internal setters and are marked read-only for binding.
        /// CopyTo in this class fills the update date and user on the target of a copy.
        /// </summary>
        private Nullable<DateTime> _cyclecountsettingsAdddate;
        private String _cyclecountsettingsAdduid;
        private Nullable<DateTime> _cyclecountsettingsUpdatedate;
        private String _cyclecountsettingsUpdateuid;

        /// <summary>
        /// The value is held by the CSLA field manager through GetProperty and SetProperty instead
        /// of in a private field, so the IObjectHelper indexer never reads or writes it.
        /// </summary>
        private static PropertyInfo<bool> DeferredDeleteProperty =
            RegisterProperty<bool>(new PropertyInfo<bool>("DeferredDelete"));

        /// <summary>
        /// The registered property backs AuditHistory, whose list is obtained through
        /// GetRelatedChildList.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty =
            RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
        #endregion

        #region Properties

        /// <summary>
        /// CycleCountSettingsNo generates from the database as PK since it is an IdentityColumn.
        /// </summary>
        [DataObjectField(true, true)]
        [ReadOnly(true)]
        public Int32 CycleCountSettingsNo
        {
            get
            {
                return this._cycleCountSettingsNo;
            }
            // The setter is internal, so only code in this assembly can change the key.
            // CloneForCreate uses it to give each clone a negative temporary number.
            internal set
            {
                // An equal value returns before either notification, so assigning the current key
                // again raises no events.
                if ((this._cycleCountSettingsNo == value))
                    return;
                // OnPropertyChanging receives the old value and the backing field name before the
                // write, and OnPropertyChanged follows after it. The field must therefore be
                // assigned between the two calls. The field name passed here is the same string
                // that BlockDuplicateSettings later passes to IsDirtyField for the class and crib
                // fields.
                this.OnPropertyChanging("CycleCountSettingsNo", this._cycleCountSettingsNo, "_cycleCountSettingsNo");
                this._cycleCountSettingsNo = value;
                this.OnPropertyChanged("CycleCountSettingsNo");
            }
        }

        public Int32 CycleCountClassNo
        {
            get
            {
                return this._cycleCountClassNo;
            }
            set
            {
                // Plain Int32 equality is used, and 0 is a valid stored value. The validation
                // rules in this class do not check this field's range. BlockDuplicateSettings
                // reacts when this field or the crib field is dirty.
                if ((this._cycleCountClassNo == value))
                    return;
                this.OnPropertyChanging("CycleCountClassNo", this._cycleCountClassNo, "_cycleCountClassNo");
                this._cycleCountClassNo = value;
                this.OnPropertyChanged("CycleCountClassNo");
            }
        }

        public Int32 Crib
        {
            get
            {
                return this._crib;
            }
            set
            {
                // Crib 0 marks the default settings that Defaults, LoadCache and
                // GetCycleCountSettingsList fall back to when a crib has no settings row of its
                // own for a class.
                if ((this._crib == value))
                    return;
                this.OnPropertyChanging("Crib", this._crib, "_crib");
                this._crib = value;
                this.OnPropertyChanged("Crib");
            }
        }

        public Nullable<Int32> CycleDuration
        {
            get
            {
                return this._cycleDuration;
            }
            set
            {
                // Two nullable values count as equal only when both hold a value of the same size
                // or both are null. GetValueOrDefault alone would treat null and 0 as the same.
                // For example, with an old value of null and a new value of 0, both defaults are 0
                // but HasValue differs, so the change goes through and both events fire.
                if (((this._cycleDuration.GetValueOrDefault() == value.GetValueOrDefault())
                            && (this._cycleDuration.HasValue == value.HasValue)))
                    return;
                this.OnPropertyChanging("CycleDuration", this._cycleDuration, "_cycleDuration");
                this._cycleDuration = value;
                this.OnPropertyChanged("CycleDuration");
            }
        }

        public Nullable<DateTime> CycleEndDate
        {
            get
            {
                return this._cycleEndDate;
            }
            set
            {
                // Date setters use the inverse test: they proceed when exactly one side is null,
                // or when both hold different values. With both sides null, neither clause is true
                // and nothing happens. With an old value of null and a new date, HasValue differs
                // and the date is stored.
                if (((this._cycleEndDate.HasValue != value.HasValue)
                            || (this._cycleEndDate.HasValue
                                && (this._cycleEndDate.GetValueOrDefault() != value.GetValueOrDefault()))))
                {
                    this.OnPropertyChanging("CycleEndDate", this._cycleEndDate, "_cycleEndDate");
                    this._cycleEndDate = value;
                    // The field is passed by ref so the helper can rewrite the stored value in
                    // place after the assignment. The equality check above and OnPropertyChanging
                    // both run before this step, on the value as passed in.
                    Utilities.StripMilliseconds(ref this._cycleEndDate);
                    this.OnPropertyChanged("CycleEndDate");
                }
            }
        }

        public Nullable<DateTime> OvrCycleStartDate
        {
            get
            {
                return this._ovrCycleStartDate;
            }
            set
            {
                if (((this._ovrCycleStartDate.HasValue != value.HasValue)
                            || (this._ovrCycleStartDate.HasValue
                                && (this._ovrCycleStartDate.GetValueOrDefault() != value.GetValueOrDefault()))))
                {
                    this.OnPropertyChanging("OvrCycleStartDate", this._ovrCycleStartDate, "_ovrCycleStartDate");
                    this._ovrCycleStartDate = value;
                    // A non-null value here is returned by StartDate in place of the calculated
                    // start. CheckDateRollover clears it back to null when the end date is rolled
                    // forward.
                    Utilities.StripMilliseconds(ref this._ovrCycleStartDate);
                    this.OnPropertyChanged("OvrCycleStartDate");
                }
            }
        }

        public Nullable<Byte> CycleEndDay
        {
            get
            {
                return this._cycleEndDay;
            }
            set
            {
                // This uses the same null-aware equality as CycleDuration. The validation rules
                // require a value and limit it to 1 through 31, and any change makes the StartDate
                // rules run again.
                if (((this._cycleEndDay.GetValueOrDefault() == value.GetValueOrDefault())
                            && (this._cycleEndDay.HasValue == value.HasValue)))
                    return;
                this.OnPropertyChanging("CycleEndDay", this._cycleEndDay, "_cycleEndDay");
                this._cycleEndDay = value;
                this.OnPropertyChanged("CycleEndDay");
            }
        }

        public Nullable<Byte> SubCycleType
        {
            get
            {
                return this._subCycleType;
            }
            set
            {
                // The byte holds a SubCycleLength member. GetSubcycleDuration turns it into a
                // number of days, treats null as Daily, and treats any value past the last member
                // as one day.
                if (((this._subCycleType.GetValueOrDefault() == value.GetValueOrDefault())
                            && (this._subCycleType.HasValue == value.HasValue)))
                    return;
                this.OnPropertyChanging("SubCycleType", this._subCycleType, "_subCycleType");
                this._subCycleType = value;
                this.OnPropertyChanged("SubCycleType");
            }
        }

        public Nullable<Byte> BinSequenceOption
        {
            get
            {
                return this._binSequenceOption;
            }
            set
            {
                // DataPortal_Create sets this to 0 for new records. The validation rules in this
                // class do not check it.
                if (((this._binSequenceOption.GetValueOrDefault() == value.GetValueOrDefault())
                            && (this._binSequenceOption.HasValue == value.HasValue)))
                    return;
                this.OnPropertyChanging("BinSequenceOption", this._binSequenceOption, "_binSequenceOption");
                this._binSequenceOption = value;
                this.OnPropertyChanged("BinSequenceOption");
            }
        }

        public Nullable<Byte> ExpectedAccuracy
        {
            get
            {
                return this._expectedAccuracy;
            }
            set
            {
                // The validation rules require a value between 1 and 100, and new records start at
                // 100.
                if (((this._expectedAccuracy.GetValueOrDefault() == value.GetValueOrDefault())
                            && (this._expectedAccuracy.HasValue == value.HasValue)))
                    return;
                this.OnPropertyChanging("ExpectedAccuracy", this._expectedAccuracy, "_expectedAccuracy");
                this._expectedAccuracy = value;
                this.OnPropertyChanged("ExpectedAccuracy");
            }
        }

        public Nullable<Byte> AutoScheduleOption
        {
            get
            {
                return this._autoScheduleOption;
            }
            set
            {
                // New records start at 1. No validation rule in this class checks this option.
                if (((this._autoScheduleOption.GetValueOrDefault() == value.GetValueOrDefault())
                            && (this._autoScheduleOption.HasValue == value.HasValue)))
                    return;
                this.OnPropertyChanging("AutoScheduleOption", this._autoScheduleOption, "_autoScheduleOption");
                this._autoScheduleOption = value;
                this.OnPropertyChanged("AutoScheduleOption");
            }
        }

        public Nullable<Byte> AutoUpdateSerialIDOption
        {
            get
            {
                return this._autoUpdateSerialIDOption;
            }
            set
            {
                // New records start at 0. Like the other option bytes, it is compared with the
                // null-aware test, so a change from null to 0 still counts as a change.
                if (((this._autoUpdateSerialIDOption.GetValueOrDefault() == value.GetValueOrDefault())
                            && (this._autoUpdateSerialIDOption.HasValue == value.HasValue)))
                    return;
                this.OnPropertyChanging("AutoUpdateSerialIDOption", this._autoUpdateSerialIDOption, "_autoUpdateSerialIDOption");
                this._autoUpdateSerialIDOption = value;
                this.OnPropertyChanged("AutoUpdateSerialIDOption");
            }
        }

        public Nullable<Byte> AutoCountSerialIDBinOption
        {
            get
            {
                return this._autoCountSerialIDBinOption;
            }
            set
            {
                // New records start at 0.
                if (((this._autoCountSerialIDBinOption.GetValueOrDefault() == value.GetValueOrDefault())
                            && (this._autoCountSerialIDBinOption.HasValue == value.HasValue)))
                    return;
                this.OnPropertyChanging("AutoCountSerialIDBinOption", this._autoCountSerialIDBinOption, "_autoCountSerialIDBinOption");
                this._autoCountSerialIDBinOption = value;
                this.OnPropertyChanged("AutoCountSerialIDBinOption");
            }
        }

        public Nullable<Byte> HideExpectedCountOption
        {
            get
            {
                return this._hideExpectedCountOption;
            }
            set
            {
                // DataPortal_Create sets no default here, so a new record leaves it null until it
                // is assigned.
                if (((this._hideExpectedCountOption.GetValueOrDefault() == value.GetValueOrDefault())
                            && (this._hideExpectedCountOption.HasValue == value.HasValue)))
                    return;
                this.OnPropertyChanging("HideExpectedCountOption", this._hideExpectedCountOption, "_hideExpectedCountOption");
                this._hideExpectedCountOption = value;
                this.OnPropertyChanged("HideExpectedCountOption");
            }
        }

        /// <summary>
        /// The add stamps are marked read-only for binding and have internal setters. Nothing in
        /// this class's shown code assigns them.
        /// </summary>
        [ReadOnly(true)]
        public Nullable<DateTime> CyclecountsettingsAdddate
        {
            get
            {
                return this._cyclecountsettingsAdddate;
            }
            internal set
            {
                if (((this._cyclecountsettingsAdddate.HasValue != value.HasValue)
                            || (this._cyclecountsettingsAdddate.HasValue
                                && (this._cyclecountsettingsAdddate.GetValueOrDefault() != value.GetValueOrDefault()))))
                {
                    this.OnPropertyChanging("CyclecountsettingsAdddate", this._cyclecountsettingsAdddate, "_cyclecountsettingsAdddate");
                    this._cyclecountsettingsAdddate = value;
                    Utilities.StripMilliseconds(ref this._cyclecountsettingsAdddate);
                    this.OnPropertyChanged("CyclecountsettingsAdddate");
                }
            }
        }

        [ReadOnly(true)]
        public String CyclecountsettingsAdduid
        {
            get
            {
                return this._cyclecountsettingsAdduid;
            }
            internal set
            {
                // String != compares contents, not references, so an equal string from another
                // source is ignored. Null and an empty string count as different values.
                if ((this._cyclecountsettingsAdduid != value))
                {
                    this.OnPropertyChanging("CyclecountsettingsAdduid", this._cyclecountsettingsAdduid, "_cyclecountsettingsAdduid");
                    this._cyclecountsettingsAdduid = value;
                    this.OnPropertyChanged("CyclecountsettingsAdduid");
                }
            }
        }

        [ReadOnly(true)]
        public Nullable<DateTime> CyclecountsettingsUpdatedate
        {
            get
            {
                return this._cyclecountsettingsUpdatedate;
            }
            internal set
            {
                // This uses the same null-aware date test as the other dates. CopyTo assigns the
                // target's update date through this setter, so the value passes through
                // StripMilliseconds as well.
                if (((this._cyclecountsettingsUpdatedate.HasValue != value.HasValue)
                            || (this._cyclecountsettingsUpdatedate.HasValue
                                && (this._cyclecountsettingsUpdatedate.GetValueOrDefault() != value.GetValueOrDefault()))))
                {
                    this.OnPropertyChanging("CyclecountsettingsUpdatedate", this._cyclecountsettingsUpdatedate, "_cyclecountsettingsUpdatedate");
                    this._cyclecountsettingsUpdatedate = value;
                    Utilities.StripMilliseconds(ref this._cyclecountsettingsUpdatedate);
                    this.OnPropertyChanged("CyclecountsettingsUpdatedate");
                }
            }
        }

        [ReadOnly(true)]
        public String CyclecountsettingsUpdateuid
        {
            get
            {
                return this._cyclecountsettingsUpdateuid;
            }
            internal set
            {
                // CopyTo sets this from EMPLOYEE.GetCurrentUserId on the target of a copy.
                if ((this._cyclecountsettingsUpdateuid != value))
                {
                    this.OnPropertyChanging("CyclecountsettingsUpdateuid", this._cyclecountsettingsUpdateuid, "_cyclecountsettingsUpdateuid");
                    this._cyclecountsettingsUpdateuid = value;
                    this.OnPropertyChanged("CyclecountsettingsUpdateuid");
                }
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Without arguments, the parameterless base constructor runs and every field keeps its
        /// default value.
        /// </summary>
        protected CycleCountSettings()
        {

        }

        /// <summary>
        /// Constructor which lets you create in an unchanged or in a new
        /// state.
        /// </summary>
        /// <param name="startTracking">if start tracking True, the new object will be marked as changed or new (scalar values). True makes it good for creatng new objects that were not
        /// loaded from the database</param>

        public CycleCountSettings(bool startTracking) : 
                base(startTracking)
        {

        }


        #endregion Constructors

        #region GetPK and Field Name information

        /// <summary>
        /// Get the Iobject helper.  Object Helper overides the behavior of getting and setting of ORMapper objects.
        /// </summary>
        /// <param name="memberName">The name of the member to get/set</param>
        /// <returns> The value being gotten or set</returns>

        object IObjectHelper.this[string memberName]
        {
            // The keys are backing field names, not property names. An unknown name throws instead
            // of returning null, so any new column needs a case label in both the getter and the
            // setter.
            get
            {
                switch (memberName)
                {
                    case "_cycleCountSettingsNo":
                        return _cycleCountSettingsNo;
                    case "_cycleCountClassNo":
                        return _cycleCountClassNo;
                    case "_crib":
                        return _crib;
                    case "_cycleDuration":
                        return _cycleDuration;
                    case "_cycleEndDate":
                        return _cycleEndDate;
                    case "_ovrCycleStartDate":
                        return _ovrCycleStartDate;
                    case "_cycleEndDay":
                        return _cycleEndDay;
                    case "_subCycleType":
                        return _subCycleType;
                    case "_binSequenceOption":
                        return _binSequenceOption;
                    case "_expectedAccuracy":
                        return _expectedAccuracy;
                    case "_autoScheduleOption":
                        return _autoScheduleOption;
                    case "_autoUpdateSerialIDOption":
                        return _autoUpdateSerialIDOption;
                    case "_autoCountSerialIDBinOption":
                        return _autoCountSerialIDBinOption;
                    case "_hideExpectedCountOption":
                        return _hideExpectedCountOption;
                    case "_cyclecountsettingsAdddate":
                        return _cyclecountsettingsAdddate;
                    case "_cyclecountsettingsAdduid":
                        return _cyclecountsettingsAdduid;
                    case "_cyclecountsettingsUpdatedate":
                        return _cyclecountsettingsUpdatedate;
                    case "_cyclecountsettingsUpdateuid":
                        return _cyclecountsettingsUpdateuid;
                    default:
                        // This also catches a mapping that uses the property name, such as "Crib"
                        // instead of "_crib".
                        throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // A null that arrives while the object is loading is ignored, and the field keeps
                // its current value, which is its default on a freshly built object. Outside of
                // loading, a null sent to one of the Int32 fields fails at the unboxing cast with
                // a NullReferenceException.
                if (value == null && IsLoading)
                    return;
                switch (memberName)
                {
                    case "_cycleCountSettingsNo":
                        // Unboxing requires the exact boxed type. A boxed Int64 or Int16 sent for
                        // these Int32 fields throws InvalidCastException, so the mapper must
                        // supply Int32.
                        _cycleCountSettingsNo = (Int32)value;
                        break;
                    case "_cycleCountClassNo":
                        _cycleCountClassNo = (Int32)value;
                        break;
                    case "_crib":
                        _crib = (Int32)value;
                        break;
                    case "_cycleDuration":
                        // Casting to a nullable type accepts either null or a boxed value of the
                        // underlying type, so these fields can take a null column value without
                        // error.
                        _cycleDuration = (Nullable<Int32>)value;
                        break;
                    case "_cycleEndDate":
                        _cycleEndDate = (Nullable<DateTime>)value;
                        break;
                    case "_ovrCycleStartDate":
                        _ovrCycleStartDate = (Nullable<DateTime>)value;
                        break;
                    case "_cycleEndDay":
                        _cycleEndDay = (Nullable<Byte>)value;
                        break;
                    case "_subCycleType":
                        _subCycleType = (Nullable<Byte>)value;
                        break;
                    case "_binSequenceOption":
                        _binSequenceOption = (Nullable<Byte>)value;
                        break;
                    case "_expectedAccuracy":
                        _expectedAccuracy = (Nullable<Byte>)value;
                        break;
                    case "_autoScheduleOption":
                        _autoScheduleOption = (Nullable<Byte>)value;
                        break;
                    case "_autoUpdateSerialIDOption":
                        _autoUpdateSerialIDOption = (Nullable<Byte>)value;
                        break;
                    case "_autoCountSerialIDBinOption":
                        _autoCountSerialIDBinOption = (Nullable<Byte>)value;
                        break;
                    case "_hideExpectedCountOption":
                        _hideExpectedCountOption = (Nullable<Byte>)value;
                        break;
                    case "_cyclecountsettingsAdddate":
                        _cyclecountsettingsAdddate = (Nullable<DateTime>)value;
                        break;
                    case "_cyclecountsettingsAdduid":
                        // The string cast accepts null, so the user columns can be cleared through
                        // the mapper even outside of loading.
                        _cyclecountsettingsAdduid = (String)value;
                        break;
                    case "_cyclecountsettingsUpdatedate":
                        _cyclecountsettingsUpdatedate = (Nullable<DateTime>)value;
                        break;
                    case "_cyclecountsettingsUpdateuid":
                        _cyclecountsettingsUpdateuid = (String)value;
                        break;
                    default:
                        throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        /// <summary>
        /// Get whether the object is deleted or not.
        /// </summary>
        public bool DeferredDelete
        {
            get
            {
                // The value lives in the CSLA field store under DeferredDeleteProperty. Reads and
                // writes go through GetProperty and SetProperty instead of a backing field.
                return GetProperty(DeferredDeleteProperty);
            }
            set
            {
                SetProperty(DeferredDeleteProperty, value);
            }
        }

        /// <summary>
        /// Gets the value of the object's PK.
        /// </summary>
        /// <returns>PK Value</returns>
        public override object GetPrimaryKeyValue()
        {
            // The value is returned boxed. For a clone made by CloneForCreate that has not yet
            // been saved, it is the negative temporary number.
            return _cycleCountSettingsNo;
        }

        /// <summary>
        /// Get name of the primary key member.  This object supports CRUD operations.
        /// </summary>
        /// <returns>Member name</returns>
        protected override string GetPrimaryKeyMember()
        {
            // The returned string matches the indexer's case label for the key field, so the two
            // must change together.
            return "_cycleCountSettingsNo";
        }

        #endregion

        #region ORAudit
        /// <summary>
        /// Gets the Transactional History for this object's Table. Available only for objects that 
        /// are enabled for Transactional History.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
        {
            get
            {
                // The list is returned through GetRelatedChildList, keyed by the registered
                // AuditHistoryProperty.
                return this.GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty);
            }
        }
        #endregion
    }
	
}
