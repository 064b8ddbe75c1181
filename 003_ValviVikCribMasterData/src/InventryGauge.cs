/*
 * Defines the gauge record for an inventory item, keyed by item number, holding its calibration
 * schedule and an optional linked calibration reference. Each property setter passes its change,
 * with the old value and backing-field name, through OnPropertyChanging and OnPropertyChanged, and
 * the IObjectHelper indexer reads and writes the same fields by those names. Update saves the
 * gauge, then copies the reference's ID back into CalibrationReferenceID and saves again. After a
 * save, a change to any of four schedule fields queues a recalculation of gauge dates for the
 * item. Validation bounds the numeric fields, and the largest allowed interval depends on
 * CertifyIntervalType.
 */
namespace ValviVik.CribMaster.Data
{
    using Csla;
    using Csla.Core;
    using Csla.Validation;
    using static Csla.Validation.CommonRules;
    using System;
    using System.ComponentModel;
    using Wilson.ORMapper;
    using Csla.WORMapper;
    using Csla.WORMapper.Util;
    using ValviVik.CribMaster.Data.Util;

    [Serializable, DataObject(true)]
    public class InventryGauge : PersistBase<InventryGauge>, IObjectHelper, IComparable<InventryGauge>
    {
        /// <summary>
        /// Registered dependency property that ties the CalibrationReference object to its int?
        /// key; the getter resolves it from CalibrationReferenceID and the setter hands back the
        /// key of the assigned object.
        /// </summary>
        private static DependencyPropertyInfo<CalibrationReference, int?> CalibrationReferenceObjectProperty = (DependencyPropertyInfo<CalibrationReference, int?>)(object)RegisterProperty<CalibrationReference>(new DependencyPropertyInfo<CalibrationReference, int?>("CalibrationReferenceObject"));       
        private string _itemNumber;
        private string _gaugeType;
        private string _manufacturer;
        private string _model;
        private short? _certifyInterval;
        private int? _usageBeforeNextCertify;
        private short? _reminderDays;
        private decimal? _certifyCost;
        private short? _certifyAverageTime;
        private string _certifyStandards;
        private string _certifyNotes;
        private int? _calibrationReferenceID;
        /// <summary>
        /// Selects the largest allowed CertifyInterval in MaxCertifyIntervalForType: 0 and 3 allow
        /// 3650, 1 allows 120, 2 allows 10, and any other value or null sets no upper limit.
        /// </summary>
        private short? _certifyIntervalType;
        private int? _maxInactiveDays;

        protected override void DataPortal_Create()
        {
            // Base creation runs first so the defaults below are set on a fully initialised new
            // object and pass through the normal property setters.
            base.DataPortal_Create();
            
            ReminderDays = 0;
            CertifyCost = 0.0M;
            CertifyAverageTime = 0;
            // Makes IsInspectedToolGaugeType false on a new record, and GetPermissionCategory
            // returns "Gauge".
            GaugeType = "Gauge";
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public CalibrationReference CalibrationReferenceObject
        {
            get
            {
                // Looks the object up by the current CalibrationReferenceID, so changing the ID
                // directly changes what this getter returns.
                return GetDependencyProperty<CalibrationReference, int?>(CalibrationReferenceObjectProperty, 
                    CalibrationReferenceID);
            }
            set
            {
                int? dependencyValue;
                SetDependencyProperty<CalibrationReference, int?>(CalibrationReferenceObjectProperty,
                    value, out dependencyValue);
                // Keeps the foreign-key field in step with the assigned object, using the key the
                // dependency setter returns.
                CalibrationReferenceID = dependencyValue;
            }
        }
      
        public bool IsInspectedToolGaugeType
        {
            // Compares after ToUpperInvariant, so "inspected tool" or "Inspected Tool" counts as
            // true; a null GaugeType counts as false.
            get { return (GaugeType != null && 
                GaugeType.ToUpperInvariant() == "INSPECTED TOOL"); }

            set
            {
                // Writes only when the flag actually flips. A type such as "Caliper" reads as
                // false, so setting false leaves it alone, but setting true and then false leaves
                // "Gauge", not "Caliper".
                if (value != IsInspectedToolGaugeType)
                {
                    GaugeType = value ? "Inspected Tool" : "Gauge";
                    // Raised in addition to the GaugeType notice so bindings on the computed flag
                    // refresh too.
                    PropertyHasChanged("IsInspectedToolGaugeType");
                }
            }
        }
        public string GetPermissionCategory()
        {
            return GetPermissionCategory(IsInspectedToolGaugeType);
        }
        /// <summary>
        /// Returns the same two strings the IsInspectedToolGaugeType setter writes into GaugeType.
        /// </summary>
        public static string GetPermissionCategory(bool bInspectedTool)
        {
            return bInspectedTool ? "Inspected Tool" : "Gauge";
        }

        /// <summary>
        /// Updates the CalibrationReference object.
        /// </summary>
        public void AddCalibrationReference()
        {
            // An existing reference is replaced with its CloneForCreate result rather than edited,
            // and a missing one is created as a child starting at Revision 0. Each assignment goes
            // through the property setter, which also updates CalibrationReferenceID.
            if (CalibrationReferenceObject != null)
                CalibrationReferenceObject = CalibrationReferenceObject.CloneForCreate();
            else
            {
                CalibrationReferenceObject = CalibrationReference.CreateChild();
                CalibrationReferenceObject.Revision = 0;
            }
            // Stamped in both branches, so the clone and the new child each get the current time.
            CalibrationReferenceObject.CreationDate = DateTimeHelper.Now;
        }

        /// <summary>
        /// Updates the InventryGauge object.
        /// After the CalibrationReference was saved the InventryGauge is saved again
        /// to guarantee that the FK is valid.
        /// </summary>
        /// <param name="transaction"></param>
        public override void Update(TransactionContext transaction)
        {
            CalibrationReference calibRef=null;
            // FieldExists is checked first, so the getter, which resolves by ID, runs only when
            // the dependency field has already been set up on this object.
            if (FieldManager.FieldExists(CalibrationReferenceObjectProperty) && CalibrationReferenceObject != null)
            {
                calibRef = CalibrationReferenceObject;
            }

            base.Update(transaction);

            if (calibRef != null)
            {
                // Takes the reference's ID as it stands after the first update. Without this
                // second update, the stored row would keep the ID it had before the reference was
                // saved.
                CalibrationReferenceID = calibRef.CalibrationReferenceID;
                base.Update(transaction);
            }
        }

        protected override bool OnMissingForeignKey(ReferentialIntegrityRule rule, object key)
        {
            // Handles only the CalibrationReferenceID column of the InventryGauge table (table
            // name compared case-insensitively). A key that matches the in-memory reference object
            // is accepted as present, which covers a reference saved in the same transaction. All
            // other cases fall through to the base check.
            if (rule.ForeignColumnName == "CalibrationReferenceID"
                && rule.ForeignKeyTable.Equals("InventryGauge", StringComparison.OrdinalIgnoreCase))
            {
                if (CalibrationReferenceObject != null
                    && CalibrationReferenceObject.CalibrationReferenceID.Equals(key)) return true;
            }

            return base.OnMissingForeignKey (rule, key);
        }
        
        /// <summary>
        /// Backing-field names, not property names: the same strings the setters pass to
        /// OnPropertyChanging and the indexer switches on, so a rename must change all three
        /// places.
        /// </summary>
        static string[] _calibrationProps = new[]
        {
            "_certifyInterval",
            "_usageBeforeNextCertify",
            "_certifyIntervalType",
            "_maxInactiveDays"
        };

        /// <summary>
        /// True as soon as any one of the four schedule fields is dirty; changes to other fields,
        /// such as CertifyCost, do not count.
        /// </summary>
        protected bool IsCalibrationScheduleChanged ()
        {
            foreach (var propName in _calibrationProps)
                if (IsDirtyProperty(propName)) return true;
            return false;
        }

        protected override void OnSelfSaved(TransactionContext transaction)
        {
            // Runs after this object itself is saved, so the dirty state checked here must still
            // reflect the edits made before the save.
            if (IsCalibrationScheduleChanged())
            {
                // Queues the CalcGaugeDatesByItem processing code for this ItemNumber, with the
                // remaining numeric arguments passed as zero.
                MarkProcessingNeededFunctions.MarkProcessingNeeded(
                    ProcessingCodes.CalcGaugeDatesByItem, 0, 0, 0.0, ItemNumber);
            }
        }

        public void MarkOldInvGauge()
        {
            // MarkOld clears the new flag and, in CSLA, also marks the object clean, so MarkDirty
            // must come after it to leave an existing record that still needs saving; the rules
            // are then rerun against that state.
            MarkOld();
            MarkDirty();
            RecheckRules();
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            this.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<short>,
                new IntegerMinValueRuleArgs("CertifyInterval", 0));
            this.ValidationRules.AddRule<InventryGauge>(MaxCertifyIntervalForType, "CertifyInterval");
            // Rechecks CertifyInterval whenever CertifyIntervalType changes, because the
            // interval's maximum depends on the type.
            this.ValidationRules.AddDependentProperty("CertifyIntervalType", "CertifyInterval");
            this.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>,
                new IntegerMinValueRuleArgs("UsageBeforeNextCertify", 0));
            this.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<short>,
                new IntegerMinValueRuleArgs("ReminderDays", 0));
            this.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<short>,
                new IntegerMinValueRuleArgs("CertifyAverageTime", 0));
            this.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>,
                new IntegerMinValueRuleArgs("MaxInactiveDays", 0));
            // MaxInactiveDays is the only field with a fixed upper bound here (3650);
            // CertifyInterval gets its upper bound from the type-dependent rule instead.
            this.ValidationRules.AddRule(CustomRules.NullableIntegerMaxValue<int>,
                new IntegerMaxValueRuleArgs("MaxInactiveDays", 3650));
            this.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<decimal>,
                new IntegerMinValueRuleArgs("CertifyCost", 0));
        }

        protected static bool MaxCertifyIntervalForType(InventryGauge target, RuleArgs e)
        {
            // Instance adapter for the rule engine; widens the short? interval to int? and
            // delegates to the public static overload.
            return MaxCertifyIntervalForType((int?)target.CertifyInterval, target.CertifyIntervalType, e);
        }

        /// <summary>
        /// Static and public so the limit can be checked from raw values without an instance.
        /// Example: type 1 with interval 150 sets maxValue to 120, so 150 &gt; 120 fails with a
        /// description; interval 100 passes. A null interval always passes.
        /// </summary>
        public static bool MaxCertifyIntervalForType(int? CertifyInterval,
            short? CertifyIntervalType, RuleArgs e)
        {
            bool retVal = true;
            if (CertifyInterval.HasValue)
            {
                int maxValue = -1;
                if ((CertifyIntervalType == 0) || (CertifyIntervalType == 3))
                {
                    maxValue = 3650;
                }
                else if (CertifyIntervalType == 1)
                {
                    maxValue = 120;
                }
                else if (CertifyIntervalType == 2)
                {
                    maxValue = 10;
                }
                // The maxValue > 0 guard leaves intervals unbounded for unknown or null types,
                // whose maxValue stays at -1.
                if ((maxValue > 0) && ((CertifyInterval.Value) > maxValue))
                {
                    // The message is built from the resource format, the property name taken from
                    // the rule arguments and the computed limit.
                    e.Description = string.Format(Properties.Resource.IDS_MAXVALUERULE,
                        RuleArgs.GetPropertyName(e), maxValue);
                    retVal = false;
                }
            }
            return retVal;
        }

        #region Properties

        /// <summary>
        /// In System.ComponentModel this attribute marks the field as primary key and not identity,
        /// matching GetPrimaryKeyValue returning the item number.
        /// </summary>
        [DataObjectField(true, false)]
        public string ItemNumber
        {
            get { return _itemNumber; }
            set
            {
                // Same pattern in every setter: an unchanged value raises no notifications, and
                // the changing notice carries the old value plus the backing-field name used by
                // the indexer and dirty checks.
                if (_itemNumber != value)
                {
                    this.OnPropertyChanging("ItemNumber", this._itemNumber, "_itemNumber");
                    this._itemNumber = value;
                    this.OnPropertyChanged("ItemNumber");
                }
            }
        }
        public string GaugeType
        {
            get { return _gaugeType; }
            set
            {
                if (_gaugeType != value)
                {
                    this.OnPropertyChanging("GaugeType", this._gaugeType, "_gaugeType");
                    this._gaugeType = value;
                    this.OnPropertyChanged("GaugeType");
                }
            }
        }
        public string Manufacturer
        {
            get { return _manufacturer; }
            set
            {
                if (_manufacturer != value)
                {
                    this.OnPropertyChanging("Manufacturer", this._manufacturer, "_manufacturer");
                    this._manufacturer = value;
                    this.OnPropertyChanged("Manufacturer");
                }
            }
        }
        public string Model
        {
            get { return _model; }
            set
            {
                if (_model != value)
                {
                    this.OnPropertyChanging("Model", this._model, "_model");
                    this._model = value;
                    this.OnPropertyChanged("Model");
                }
            }
        }
        /// <summary>
        /// Changing this, UsageBeforeNextCertify, CertifyIntervalType or MaxInactiveDays triggers
        /// the date recalculation in OnSelfSaved.
        /// </summary>
        public short? CertifyInterval
        {
            get { return _certifyInterval; }
            set
            {
                if (_certifyInterval != value)
                {
                    this.OnPropertyChanging("CertifyInterval", this._certifyInterval, "_certifyInterval");
                    this._certifyInterval = value;
                    this.OnPropertyChanged("CertifyInterval");
                }
            }
        }
        public int? UsageBeforeNextCertify
        {
            get { return _usageBeforeNextCertify; }
            set
            {
                if (_usageBeforeNextCertify != value)
                {
                    this.OnPropertyChanging("UsageBeforeNextCertify", this._usageBeforeNextCertify, "_usageBeforeNextCertify");
                    this._usageBeforeNextCertify = value;
                    this.OnPropertyChanged("UsageBeforeNextCertify");
                }
            }
        }
        public short? ReminderDays
        {
            get { return _reminderDays; }
            set
            {
                if (_reminderDays != value)
                {
                    this.OnPropertyChanging("ReminderDays", this._reminderDays, "_reminderDays");
                    this._reminderDays = value;
                    this.OnPropertyChanged("ReminderDays");
                }
            }
        }
        public decimal? CertifyCost
        {
            get { return _certifyCost; }
            set
            {
                if (_certifyCost != value)
                {
                    this.OnPropertyChanging("CertifyCost", this._certifyCost, "_certifyCost");
                    this._certifyCost = value;
                    this.OnPropertyChanged("CertifyCost");
                }
            }
        }
        public short? CertifyAverageTime
        {
            get { return _certifyAverageTime; }
            set
            {
                if (_certifyAverageTime != value)
                {
                    this.OnPropertyChanging("CertifyAverageTime", this._certifyAverageTime, "_certifyAverageTime");
                    this._certifyAverageTime = value;
                    this.OnPropertyChanged("CertifyAverageTime");
                }
            }
        }
        public string CertifyStandards
        {
            get { return _certifyStandards; }
            set
            {
                if (_certifyStandards != value)
                {
                    this.OnPropertyChanging("CertifyStandards", this._certifyStandards, "_certifyStandards");
                    this._certifyStandards = value;
                    this.OnPropertyChanged("CertifyStandards");
                }
            }
        }
        public string CertifyNotes
        {
            get { return _certifyNotes; }
            set
            {
                if (_certifyNotes != value)
                {
                    this.OnPropertyChanging("CertifyNotes", this._certifyNotes, "_certifyNotes");
                    this._certifyNotes = value;
                    this.OnPropertyChanged("CertifyNotes");
                }
            }
        }
        public int? CalibrationReferenceID
        {
            get { return _calibrationReferenceID; }
            set
            {
                if (_calibrationReferenceID != value)
                {
                    this.OnPropertyChanging("CalibrationReferenceID", this._calibrationReferenceID, "_calibrationReferenceID");
                    this._calibrationReferenceID = value;
                    this.OnPropertyChanged("CalibrationReferenceID");
                }
            }
        }

        public short? CertifyIntervalType
        {
            get { return _certifyIntervalType; }
            set
            {
                if (_certifyIntervalType != value)
                {
                    this.OnPropertyChanging("CertifyIntervalType", this._certifyIntervalType, "_certifyIntervalType");
                    this._certifyIntervalType = value;
                    this.OnPropertyChanged("CertifyIntervalType");
                }
            }
        }



        public int? MaxInactiveDays
        {
            get { return _maxInactiveDays; }
            set
            {
                if (_maxInactiveDays != value)
                {
                    this.OnPropertyChanging("MaxInactiveDays", this._maxInactiveDays, "_maxInactiveDays");
                    this._maxInactiveDays = value;
                    this.OnPropertyChanged("MaxInactiveDays");
                }
            }
        }
        #endregion

        #region Constructors

        protected InventryGauge()
        { /* require use of factory methods */ }


        #endregion

        /// <summary>
        /// The item number string serves as the key; GetPrimaryKeyMember names its backing field.
        /// </summary>
        public override Object GetPrimaryKeyValue()
		{
            return this._itemNumber;
		}

        protected override string GetPrimaryKeyMember()
        {
            return "_itemNumber";
        }

        /// <summary>
        /// Gives name-based access to every persisted field. An unknown name throws in both
        /// directions, so a new field needs a case in the getter and in the setter.
        /// </summary>
        object IObjectHelper.this[String memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_itemNumber": return _itemNumber;
                    case "_gaugeType": return _gaugeType;
                    case "_manufacturer": return _manufacturer;
                    case "_model": return _model;
                    case "_certifyInterval": return _certifyInterval;
                    case "_usageBeforeNextCertify": return _usageBeforeNextCertify;
                    case "_reminderDays": return _reminderDays;
                    case "_certifyCost": return _certifyCost;
                    case "_certifyAverageTime": return _certifyAverageTime;
                    case "_certifyStandards": return _certifyStandards;
                    case "_certifyNotes": return _certifyNotes;
                    case "_calibrationReferenceID": return _calibrationReferenceID;
                    case "_certifyIntervalType": return _certifyIntervalType;
                    case "_maxInactiveDays": return _maxInactiveDays;
                    default:
                        throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // While loading, null values are ignored, so a field keeps whatever it already
                // holds instead of being cleared.
                if (value == null && IsLoading) return;
                switch (memberName)
                {
                    case "_itemNumber": _itemNumber = (string)value; break;
                    case "_gaugeType": _gaugeType = (string)value; break;
                    case "_manufacturer": _manufacturer = (string)value; break;
                    case "_model": _model = (string)value; break;
                    // Unboxing needs the exact type: a boxed int passed for a short? field throws
                    // InvalidCastException instead of converting.
                    case "_certifyInterval": _certifyInterval = (short?)value; break;
                    case "_usageBeforeNextCertify": _usageBeforeNextCertify = (int?)value; break;
                    case "_reminderDays": _reminderDays = (short?)value; break;
                    case "_certifyCost": _certifyCost = (decimal?)value; break;
                    case "_certifyAverageTime": _certifyAverageTime = (short?)value; break;
                    case "_certifyStandards": _certifyStandards = (string)value; break;
                    case "_certifyNotes": _certifyNotes = (string)value; break;
                    case "_calibrationReferenceID": _calibrationReferenceID = (int?)value; break;
                    case "_certifyIntervalType": _certifyIntervalType = (short?)value; break;
                    case "_maxInactiveDays": _maxInactiveDays = (int?)value; break;
                    default:
                        throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        
        #region Extra Methods

        /// <summary>
        /// Orders by item number using string.Compare's culture-sensitive comparison, in which a
        /// null number sorts before any other value; new hides any inherited CompareTo.
        /// </summary>
        public new int CompareTo(InventryGauge other)
        {
            return string.Compare(_itemNumber, other._itemNumber);
        }

        #endregion
    }
}
