/*
 * Models one cycle-count entry for a crib bin. Create copies a STATION's crib, bin, item and
 * quantities into a new entry, and may add cycle count settings and a due date. A user then enters
 * BinCount. That stamps the count time, the current employee and the expected quantity, and the
 * CheckCountAccuracy validation rule classifies the count with ComputeAccuracyFlag against the
 * settings' expected accuracy. The mapper reads and writes every stored field through the
 * IObjectHelper indexer by private field name. Those names must match the names passed to
 * OnPropertyChanging and GetPrimaryKeyMember.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Validation;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data;
using DR = System.Data;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [DataContract]
    [DataObject(true)]
    public class ItemInventory : PersistBase<ItemInventory>, IObjectHelper, IComparable<ItemInventory>
    {
        /// <summary>
        /// Three outcomes of a count comparison. Only fMiss produces a warning in
        /// CheckCountAccuracy; fExact and fHit both report OK.
        /// </summary>
        public enum AccuracyFlag
        {
            fExact = 0,
            fHit = 1,
            fMiss = 2,
        }
        #region Business Properties and Methods




        /// <summary>
        /// Settings looked up lazily from the cache. Being NonSerialized and NotUndoable, this
        /// field is empty after deserialization and is reloaded on the next read of
        /// CycleCountSettingsObject.
        /// </summary>
        [NonSerialized, NotUndoable]
        private CycleCountSettings _settings;

        /// <summary>
        /// Builds an unsaved entry requested now. When the station has cycle statistics, it takes
        /// their settings number. It moves DateDue to the statistics' EndPartial only if that date
        /// lies after DateRequested, so a past end date leaves DateDue unset.
        /// </summary>
        public static ItemInventory Create(STATION s)
        {
            var inv = ItemInventory.Create();
            inv.Crib = s.Crib;
            inv.CribBin = s.CribBin;
            inv.ItemNumber = s.Item;
            inv.BinQuantity = s.BinQuantity;
            inv.DateRequested = DateTimeHelper.Now;
            var cycle = s.GetCycleCountStatisticsObject(true);
            if (cycle != null)
            {
                inv.CycleCountSettingsNo = cycle.CacheObject.CycleCountSettingsNo;
                var date = (DateTime)cycle.EndPartial;
                if (date > inv.DateRequested)
                    inv.DateDue = cycle.EndPartial;
            }
            // These display-only fields have no setters, so the backing fields are written
            // directly and no change notifications are raised for them.
            inv._itemType = s.ItemType;
            inv._serialized = s.Serialized;
            inv._description1 = s.Description1;
            inv._dateLastCount = s.DateLastCount;
            // BinQuantity and CurrentBinQuantity start equal. Only CurrentBinQuantity is later
            // copied into BinQuantity, when a count is entered.
            inv._currentBinQuantity = s.BinQuantity;

            return inv;
        }

        /// <summary>
        /// True for a new entry that already has a bin or an item, or once either of those two
        /// fields is marked dirty. Changes to other fields do not affect it.
        /// </summary>
        [Browsable(false)]
        protected override bool IsDirtyLookup
        {
            get
            {
                return (((IsNew &&
                    (!string.IsNullOrEmpty(this._cribBin) || !string.IsNullOrEmpty(this._itemNumber))) ||
                    this.IsDirtyField("_cribBin")) || this.IsDirtyField("_itemNumber"));
            }
        }

        /// <summary>
        /// Reruns the validation rules so the accuracy message is refreshed. With no count entered,
        /// it does nothing.
        /// </summary>
        public void ShowIndicator()
        {
            if (BinCount != null)
                ValidationRules.CheckRules();
        }
        public CycleCountSettings CycleCountSettingsObject
        {
            get
            {
                // A null settings number is looked up as key 0.
                if (_settings == null)
                    _settings = CycleCountSettings.SettingsCache.ReadCache(CycleCountSettingsNo ?? 0);
                return GetProperty(CycleCountSettingsObjectProperty, _settings);
            }
        }

        /// <summary>
        /// Registers the CSLA property metadata that the getter above passes to GetProperty.
        /// </summary>
        static PropertyInfo<CycleCountSettings> CycleCountSettingsObjectProperty = RegisterProperty<CycleCountSettings>(c => c.CycleCountSettingsObject);

        [DisplayColumn("Expected Count", 6)]
        public int? ExpectedCount
        {
            get
            {
                // Once counted, shows the BinQuantity snapshot taken at count time. Before that,
                // it shows the live CurrentBinQuantity.
                return (DateCounted != null) ? BinQuantity : CurrentBinQuantity;
            }
        }

        [DisplayColumn("Expected Accuracy (%)", 11)]
        public int ExpectedAccuracy
        {
            // Without settings this is 100, which makes ComputeAccuracyFlag demand an exact match.
            get { return (CycleCountSettingsObject?.ExpectedAccuracy ?? 100); }
        }

        public bool HideExpectedCount
        {
            // Only the value 1 hides the count; any other value or missing settings shows it.
            get { return CycleCountSettingsObject?.HideExpectedCountOption == 1; }
        }

        [DisplayColumn("Count Class", 10)]
        public string CycleCountClassName
        {
            get { return (CycleCountSettingsObject == null) ? string.Empty : CycleCountSettingsObject.CycleCountClassId; }
        }

        /// <summary>
        /// Runs from the BinCount setter after its own notification. Each assignment below raises
        /// its own property change. A null count clears the date and employee but leaves
        /// BinQuantity as it was.
        /// </summary>
        private void OnBinCountChanged()
        {
            if (BinCount != null)
            {
                DateCounted = DateTimeHelper.CurrentTime;
                EmployeeNumber = EMPLOYEE.GetCurrentUserId();
                // Freezes the expected quantity at the moment of counting, so the accuracy check
                // compares against what the bin held then.
                BinQuantity = CurrentBinQuantity;
            }
            else
            {
                DateCounted = null;
                EmployeeNumber = null;
            }
        }

        /// <summary>
        /// Variance is the absolute difference between actual and expected counts. An expected
        /// accuracy of 0 accepts any count (fExact or fHit). An expected count of 0 with a non-zero
        /// accuracy needs an exact zero. Accuracy of 100 or more needs equality. Otherwise, the
        /// branch below uses a percentage.
        /// </summary>
        public static AccuracyFlag ComputeAccuracyFlag(int nExpected, int nActual, int nExpectedAcc)
        {
            AccuracyFlag fFlag = AccuracyFlag.fMiss;
            int nVariance = Math.Abs(nActual - nExpected);

            if (nExpected == 0 || nExpectedAcc == 0)
            {
                if (nExpectedAcc == 0)
                {
                    fFlag = (nVariance == 0) ? AccuracyFlag.fExact : AccuracyFlag.fHit;
                }
                else
                {
                    fFlag = (nVariance == 0) ? AccuracyFlag.fExact : AccuracyFlag.fMiss;
                }
            }
            else
            {
                if (nExpectedAcc < 100)
                {
                    // Percent accuracy is truncated toward zero. For expected 3 and actual 2: the
                    // variance is 1, 1/3*100 is about 33.3, and 100-33.3 gives 66. For expected 10
                    // and actual 25 the result is -50. This branch never returns fExact, even when
                    // the counts match.
                    int nPercentVariance = (int)((100.0 - ((double)nVariance / nExpected * 100.0)));

                    // For expected 50 and accuracy 90, an actual of 45 gives 90, which is not
                    // below 90, so fHit. An actual of 44 gives 88, so fMiss.
                    fFlag = (nPercentVariance < nExpectedAcc) ? AccuracyFlag.fMiss : AccuracyFlag.fHit;
                }
                else
                {
                    fFlag = (nExpected == nActual) ? AccuracyFlag.fExact : AccuracyFlag.fMiss;
                }
            }

            return fFlag;
        }

        /// <summary>
        /// Both rules watch BinCount. The second sets a minimum of 0, shown under the label Actual
        /// Count.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            ValidationRules.AddRule<ItemInventory>(CheckCountAccuracy, "BinCount");
            ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new CommonRules.MinValueRuleArgs<int>("BinCount", "Actual Count", 0));
        }

        public void ClearCount()
        {
            this.BinCount = null;
        }
        /// <summary>
        /// With no count, it passes with no message. With a count, it always returns false so that
        /// a description is attached: "OK" at Information severity or a range warning at Warning
        /// severity. CSLA counts only Error-severity broken rules against validity.
        /// </summary>
        public static bool CheckCountAccuracy(ItemInventory target, RuleArgs e)
        {
            bool result = true;

            if (target.BinCount != null)
            {
                result = false;
                // A null BinQuantity is treated as 0, which routes to the expected-zero branch of
                // ComputeAccuracyFlag.
                AccuracyFlag nFlag = ComputeAccuracyFlag(target.BinQuantity ?? 0,
                       target.BinCount ?? 0, target.ExpectedAccuracy);
                if (nFlag != AccuracyFlag.fMiss)
                {
                    e.Description = "OK";
                    e.Severity = RuleSeverity.Information;
                }
                else
                {
                    e.Description = "The quantity is outside the expected range";
                    e.Severity = RuleSeverity.Warning;
                }
            }
            

                return result;
        }

        private static void AddClassReferentialIntegrityRules()
        {
            // Declares CycleCountDetail as a related table joined on CribBin, with the
            // DRT_DELETEREF integrity rule. It is registered through the static helper called from
            // the override below.
            ItemInventory.IMPLEMENT_RELATEDTABLEEX("CycleCountDetail", "CribBin", IntegrityRule.DRT_DELETEREF);


        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        #endregion

        #region Business Methods

        /// <summary>
        /// Orders entries by CribBin using culture-sensitive string.Compare, under which a null bin
        /// sorts before any string.
        /// </summary>
        public int CompareTo(ItemInventory other)
        {
            return string.Compare(this._cribBin, other._cribBin);
        }
        #endregion

        #region Persisted Properties

        /// <summary>
        /// Primary key field. Its name is returned by GetPrimaryKeyMember and is used as the key in
        /// the indexer.
        /// </summary>
        private string _cribBin;
        [ReadOnly(true)]
        [DisplayColumn("Crib-Bin", 0)]
        [System.ComponentModel.DataObjectField(true, false)]
        [DataMember]
        public string CribBin
        {
            get { return _cribBin; }
            // Like the other persisted setters, this one notifies only on a real change. It passes
            // the old value and the backing field name to OnPropertyChanging.
            internal set
            {
                if (_cribBin != value)
                {
                    OnPropertyChanging("CribBin", _cribBin, "_cribBin");
                    _cribBin = value;
                    OnPropertyChanged("CribBin");
                }
            }
        }

        private string _itemNumber;
        [ReadOnly(true)]
        [DisplayColumn("Item", 1)]
        [DataMember]
        public string ItemNumber
        {
            get { return _itemNumber; }
            internal set
            {
                if (_itemNumber != value)
                {
                    OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
                    _itemNumber = value;
                    OnPropertyChanged("ItemNumber");
                }
            }
        }

        private DateTime? _dateRequested;
        [ReadOnly(true)]
        [DisplayColumn("Scheduled", 9)]
        [DataMember]
        public DateTime? DateRequested
        {
            get { return _dateRequested; }
            internal set
            {
                if (_dateRequested != value)
                {
                    OnPropertyChanging("DateRequested", _dateRequested, "_dateRequested");
                    _dateRequested = value;
                    // Milliseconds are stripped after the equality check. A value differing only
                    // in milliseconds therefore still raises both notifications, but the stored
                    // value has whole-second precision.
                    Utilities.StripMilliseconds(ref _dateRequested);
                    OnPropertyChanged("DateRequested");
                }
            }
        }

        private DateTime? _dateCounted;
        [DisplayColumn("Counted", 7)]
        [DataMember]
        public DateTime? DateCounted
        {
            get { return _dateCounted; }
            set
            {
                if (_dateCounted != value)
                {
                    OnPropertyChanging("DateCounted", _dateCounted, "_dateCounted");
                    _dateCounted = value;
                    Utilities.StripMilliseconds(ref _dateCounted);
                    OnPropertyChanged("DateCounted");
                }
            }
        }

        /// <summary>
        /// The user-entered count. Null means not yet counted.
        /// </summary>
        private int? _binCount;
        [DisplayColumn("Actual Count", 4)]
        [DataMember]
        public int? BinCount
        {
            get { return _binCount; }
            set
            {
                if (_binCount != value)
                {
                    OnPropertyChanging("BinCount", _binCount, "_binCount");
                    _binCount = value;
                    OnPropertyChanged("BinCount");
                    // Called last, so the dependent changes to DateCounted, EmployeeNumber and
                    // BinQuantity follow the BinCount notification.
                    OnBinCountChanged();
                }
            }
        }

        /// <summary>
        /// The expected quantity that CheckCountAccuracy compares BinCount against. It is set by
        /// Create and overwritten at count time.
        /// </summary>
        private int? _binQuantity;
        [ReadOnly(true)]
        [DataMember]
        public int? BinQuantity
        {
            get { return _binQuantity; }
            internal set
            {
                if (_binQuantity != value)
                {
                    OnPropertyChanging("BinQuantity", _binQuantity, "_binQuantity");
                    _binQuantity = value;
                    OnPropertyChanged("BinQuantity");
                }
            }
        }

        private string _employeeNumber;
        [ReadOnly(true)]
        [DisplayColumn("Employee ID", 13)]
        [DataMember]
        public string EmployeeNumber
        {
            get { return _employeeNumber; }
            internal set
            {
                if (_employeeNumber != value)
                {
                    OnPropertyChanging("EmployeeNumber", _employeeNumber, "_employeeNumber");
                    _employeeNumber = value;
                    OnPropertyChanged("EmployeeNumber");
                }
            }
        }

        private DateTime? _dateReconciled;
        [ReadOnly(true)]
        [DataMember]
        public DateTime? DateReconciled
        {
            get { return _dateReconciled; }
            internal set
            {
                if (_dateReconciled != value)
                {
                    OnPropertyChanging("DateReconciled", _dateReconciled, "_dateReconciled");
                    _dateReconciled = value;
                    Utilities.StripMilliseconds(ref _dateReconciled);
                    OnPropertyChanged("DateReconciled");
                }
            }
        }

        private short? _crib;
        [ReadOnly(true)]
        [DataMember]
        public short? Crib
        {
            get { return _crib; }
            internal set
            {
                if (_crib != value)
                {
                    OnPropertyChanging("Crib", _crib, "_crib");
                    _crib = value;
                    OnPropertyChanged("Crib");
                }
            }
        }

        private DateTime? _dateDue;
        [ReadOnly(true)]
        [DisplayColumn("Due", 8)]
        [DataMember]
        public DateTime? DateDue
        {
            get { return _dateDue; }
            internal set
            {
                if (_dateDue != value)
                {
                    OnPropertyChanging("DateDue", _dateDue, "_dateDue");
                    _dateDue = value;
                    Utilities.StripMilliseconds(ref _dateDue);
                    OnPropertyChanged("DateDue");
                }
            }
        }

        /// <summary>
        /// Key into the settings cache. Create fills it only when the station has cycle statistics.
        /// </summary>
        private int? _cycleCountSettingsNo;
        [ReadOnly(true)]
        [DataMember]
        public int? CycleCountSettingsNo
        {
            get { return _cycleCountSettingsNo; }
            internal set
            {
                if (_cycleCountSettingsNo != value)
                {
                    OnPropertyChanging("CycleCountSettingsNo", _cycleCountSettingsNo, "_cycleCountSettingsNo");
                    _cycleCountSettingsNo = value;
                    OnPropertyChanged("CycleCountSettingsNo");
                }
            }
        }

        #endregion

        #region Common Properties
        /// <summary>
        /// These fields have no setters. Their values come only from Create or from the indexer.
        /// </summary>
        private string _description1;
        [DisplayColumn("Description", 2)]
        public string Description1
        {
            get { return _description1; }
        }

        private short? _itemType;
        [DisplayColumn("Item Type", -1)]
        public short? ItemType
        {
            get { return _itemType; }
        }

        private int? _serialized;
        [DisplayColumn("Serialized", -1)]
        public int? Serialized
        {
            get { return _serialized; }
        }

        private DateTime? _dateLastCount;
        [DisplayColumn("Last Counted", 10)]
        public DateTime? DateLastCount
        {
            get { return _dateLastCount; }
        }

        /// <summary>
        /// The bin's live quantity. It is copied into BinQuantity when a count is entered.
        /// </summary>
        private int? _currentBinQuantity;
        public int? CurrentBinQuantity
        {
            get { return _currentBinQuantity; }
        }
        #endregion

        #region Mapping

        /// <summary>
        /// Protected constructor. Code outside the class obtains new entries through the Create
        /// methods.
        /// </summary>
        protected ItemInventory()
        {
        }

        public override object GetPrimaryKeyValue()
        {
            return _cribBin;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_cribBin";
        }

        /// <summary>
        /// The mapper reads and writes fields by backing-field name here. Writes bypass change
        /// notifications. Any name not listed throws an exception.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_cribBin": return _cribBin;
                    case "_itemNumber": return _itemNumber;
                    case "_dateRequested": return _dateRequested;
                    case "_dateCounted": return _dateCounted;
                    case "_binCount": return _binCount;
                    case "_binQuantity": return _binQuantity;
                    case "_employeeNumber": return _employeeNumber;
                    case "_dateReconciled": return _dateReconciled;
                    case "_crib": return _crib;
                    case "_dateDue": return _dateDue;
                    case "_cycleCountSettingsNo": return _cycleCountSettingsNo;
                    case "_description1": return _description1;
                    case "_itemType": return _itemType;
                    case "_serialized": return _serialized;
                    case "_dateLastCount": return _dateLastCount;
                    case "_currentBinQuantity": return _currentBinQuantity;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // During loading, a null value is skipped, so the field keeps its current value.
                // Outside loading, null clears the field.
                if (value == null && IsLoading)
                    return;

                switch (memberName)
                {
                    // Each cast unboxes, so the value must be boxed as the exact field type. For
                    // example, a boxed int assigned to _crib throws InvalidCastException.
                    case "_cribBin": _cribBin = (string)value; break;
                    case "_itemNumber": _itemNumber = (string)value; break;
                    case "_dateRequested": _dateRequested = (DateTime?)value; break;
                    case "_dateCounted": _dateCounted = (DateTime?)value; break;
                    case "_binCount": _binCount = (int?)value; break;
                    case "_binQuantity": _binQuantity = (int?)value; break;
                    case "_employeeNumber": _employeeNumber = (string)value; break;
                    case "_dateReconciled": _dateReconciled = (DateTime?)value; break;
                    case "_crib": _crib = (short?)value; break;
                    case "_dateDue": _dateDue = (DateTime?)value; break;
                    case "_cycleCountSettingsNo": _cycleCountSettingsNo = (int?)value; break;
                    case "_description1": _description1 = (string)value; break;
                    case "_itemType": _itemType = (short?)value; break;
                    case "_serialized": _serialized = (int?)value; break;
                    case "_dateLastCount": _dateLastCount = (DateTime?)value; break;
                    case "_currentBinQuantity": _currentBinQuantity = (int?)value; break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        #endregion
    }
}
