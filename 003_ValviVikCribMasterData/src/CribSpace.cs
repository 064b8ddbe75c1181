/*
 * Keeps a crib space's crib number, bin prefix, capacity and free space, and owns a child list of
 * STATION bins. Validation rules on BinPrefix rebuild CribBinPrefix from Crib and BinPrefix. They
 * then check that the prefix leaves enough suffix digits for the bins already present, and warn
 * that a prefix change will rename them. Free space is capacity minus the bins' StorageSpace
 * total. It is recomputed in memory when bins are added, deleted or resized and when Capacity is
 * validated, and from a database sum inside a transaction. On save, a changed prefix field gives
 * every bin a new unique CribBin under the prefix, and the rename warning is dropped once saving
 * is done.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;
using Csla;
using Csla.WORMapper;
using static Csla.WORMapper.Cfg;
using Csla.WORMapper.Validation;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Csla.Data;
using Csla.Validation;
using CommonRules = Csla.Validation.CommonRules;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Persistent record whose fields are read and written by field name through the IObjectHelper
    /// indexer, keyed by CribSpaceId.
    /// </summary>
    [Serializable()]
    [DataObject]
    public class CribSpace : PersistBase<CribSpace>, IObjectHelper, IComparable<CribSpace>
    {
        private int _cribSpaceId;
        private string _cribBinPrefix;
        private int _crib;
        private string _binPrefix;
        private string _description;
        /// <summary>
        /// Null or a value of zero or less means no capacity is tracked, and the recompute methods
        /// then set _freeSpace to null.
        /// </summary>
        private short? _capacity;
        private string _boxSize;
        /// <summary>
        /// Derived from _capacity and the bins' storage; the recompute methods clamp it at zero, so
        /// they never store a negative value.
        /// </summary>
        private short? _freeSpace;
        /// <summary>
        /// Copied onto each new bin by InitializeNewBin, where 1 sets the bin's flag true and any
        /// other value sets it false; null leaves the bin's flag untouched.
        /// </summary>
        private Byte? _autoDeleteOption;
        private Byte? _stopOrderingOption;
        /// <summary>
        /// New crib spaces start with BoxSize Small, one of the three exact values CheckBoxSize
        /// accepts, so a fresh object passes that rule.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            this.BoxSize = "Small";
        }

        /// <summary>
        /// In-memory recompute from the loaded BinList, with nothing saved. Example: Capacity 100
        /// and bins storing 30 and 50 give FreeSpace 20, while bins storing 130 give -30, which is
        /// clamped to 0. A null or non-positive Capacity sets FreeSpace to null.
        /// </summary>
        public void RecomputeFreeSpace()
        {
            short usedSpace;
            if ((this.Capacity ?? 0) > 0)
            {
                usedSpace = 0;
                foreach (STATION bin in this.BinList)
                {
                    // Bins with no StorageSpace count as zero.
                    usedSpace += (bin.StorageSpace ?? 0);
                }
                // The subtraction yields a nullable int, so a negative difference survives here
                // until the clamp below; Capacity is positive on this path, so the null fallback
                // does not apply.
                int freeSpace = (this.Capacity - usedSpace) ?? 0;
                this.FreeSpace = (short)freeSpace;
                if ((this.FreeSpace ?? 0) < 0)
                    this.FreeSpace = 0;
            }
            else
            {
                this.FreeSpace = null;
            }
        }

        public static void CalculateCribBinFreeSpace(int nCribSpaceId)
        {
        }

        /// <summary>
        /// Transactional variant. Used space comes from a database sum of StorageSpace over STATION
        /// rows carrying this CribSpaceId, not from BinList. The result is written at once with
        /// Update(context). Example: Capacity 50 and a stored sum of 60 give FreeSpace 0, and
        /// Capacity 80 with the same sum gives 20.
        /// </summary>
        internal void RecomputeFreeSpace(TransactionContext context)
        {
            int freeSpace, usedSpace;

            freeSpace = this.Capacity ?? 0;

            if (freeSpace > 0)
            {
                usedSpace = STATION.Sum<int>("StorageSpace", "CRIBSPACEID={0}", this.CribSpaceId);
                if (freeSpace > usedSpace)
                {
                    this.FreeSpace = (short)(freeSpace - usedSpace);
                }
                else
                {
                    this.FreeSpace = 0;
                }

                // Only the positive-capacity branch writes through the transaction; the null
                // branch below changes the field in memory only.
                this.Update(context);
            }
            else
            {
                this.FreeSpace = null;
            }
        }

        /// <summary>
        /// Renames every bin in BinList to a unique name under the current CribBinPrefix. The first
        /// bin that cannot be named throws InvalidOperationException, and bins renamed before it
        /// keep their new names in memory.
        /// </summary>
        private void RenameBins()
        {
            foreach (STATION s in this.BinList)
            {
                if (!GenerateCribBin(s))
                    throw new InvalidOperationException(string.Format("Could not uniquely rename bin '{0}' to match prefix '{1}'", s.CribBin, this.CribBinPrefix));
            }
        }

        /// <summary>
        /// Base save logic runs first. Bins are renamed only when the _cribBinPrefix field itself
        /// is dirty, so saves that leave the prefix alone keep existing bin names.
        /// </summary>
        protected override void OnSave(TransactionContext transaction)
        {
            base.OnSave(transaction);
            if (this.IsDirtyField("_cribBinPrefix"))
            {
                RenameBins();
            }
        }

        /// <summary>
        /// After the save the prefix change is no longer pending, so the warning added by
        /// WarnBinsWillBeRenamed is removed from the broken rules.
        /// </summary>
        protected override void OnSaved(TransactionContext transaction)
        {
            base.OnSaved(transaction);
            BrokenRulesAnalyzer.RemoveBrokenRule(this.BrokenRulesCollection, "WarnBinsWillBeRenamed");
        }

        // Used for validation to ensure that the prefix length being assigned has enough
        // length to allow room for all the STATION bins in this CribSpace.
        public int SuffixLength
        {
            // The width of the STATION CRIBBIN column, minus the prefix length, minus one more
            // character. Example: a 10-character column and a 4-character prefix give 5.
            // CribBinPrefix.Length is read directly, so the caller CheckPrefixLength tests the
            // prefix for null or empty first.
            get
            {
                int maxEntireBinLength = DatabaseHelper.GetColumnSize(typeof(STATION), "CRIBBIN");
                int binCountSuffixLength = maxEntireBinLength - CribBinPrefix.Length;
                return binCountSuffixLength - 1;
            }
        }

        public int MaxBins
        {
            get
            {
                // Ten to the power of SuffixLength, truncated to int. A suffix of 3 allows 1000
                // bins and a suffix of 1 allows 10. A suffix of 0 gives 1, and a negative suffix
                // gives 0 because 0.1 truncates to 0.
                return (int)Math.Pow(10.0, (double)SuffixLength);
            }
        }

        /// <summary>
        /// Adding or deleting a bin, or changing a bin's StorageSpace, recomputes FreeSpace. Only
        /// add and delete recheck the BinPrefix rules, because the bin count feeds
        /// CheckPrefixLength and the rename warning. Notifications without list arguments skip
        /// straight to the base call.
        /// </summary>
        protected override void OnChildChanged(object source, System.ComponentModel.PropertyChangedEventArgs propertyArgs, System.ComponentModel.ListChangedEventArgs listArgs)
        {

            if (listArgs != null)
            {
                if ((listArgs.ListChangedType == ListChangedType.ItemAdded
                            || listArgs.ListChangedType == ListChangedType.ItemDeleted)
                            || (listArgs.ListChangedType == ListChangedType.ItemChanged
                            && listArgs.PropertyDescriptor != null && listArgs.PropertyDescriptor.Name == "StorageSpace"))
                {
                    RecomputeFreeSpace();
                    if (
                        listArgs.ListChangedType == ListChangedType.ItemAdded
                        || listArgs.ListChangedType == ListChangedType.ItemDeleted
                        )
                        this.ValidationRules.CheckRules("BinPrefix");
                }
            }

            // Base handling runs on every path, after the recompute.
            base.OnChildChanged(source, propertyArgs, listArgs);
        }

        /// <summary>
        /// ComputeCribBinPrefix is registered for BinPrefix ahead of CheckPrefixLength and
        /// WarnBinsWillBeRenamed, both of which read the CribBinPrefix it produces.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            this.ValidationRules.AddRule<CribSpace>(ComputeCribBinPrefix, "BinPrefix");
            this.ValidationRules.AddDependentProperty("Crib", "BinPrefix"); // if the crib number changes, recompute the prefix

            this.ValidationRules.AddRule<CribSpace>(CheckPrefixLength, "BinPrefix");
            this.ValidationRules.AddRule<CribSpace>(WarnBinsWillBeRenamed, "BinPrefix");
            this.ValidationRules.AddRule<CribSpace>(CheckBoxSize, "BoxSize");

            // Make sure the CribBin is validated (and thusly update its PropertyStatus)
            this.ValidationRules.AddDependentProperty("CribBinPrefix", "BinPrefix");

            // Capacity validation serves as a change hook: it recomputes FreeSpace and never
            // fails.
            this.ValidationRules.AddRule<CribSpace>(RecomputeCapacityOnChange, "Capacity");

            // Adding generic CommonRule to ensure that the value is not too long.
            int maxLen = DatabaseHelper.GetColumnSize(typeof(STATION), "CRIBBIN");
            // Example: a CRIBBIN column 10 wide limits CribBinPrefix to 8 characters.
            this.ValidationRules.AddRule(CommonRules.StringMaxLength, new CommonRules.MaxLengthRuleArgs("CribBinPrefix", maxLen - 2)); // user can't enter last digit
        }

        /// <summary>
        /// Never fails. Sets CribBinPrefix from Crib and BinPrefix through STATION.GetCribBin.
        /// Because Crib depends on BinPrefix, editing either property refreshes the prefix, and the
        /// internal setter raises its own change event.
        /// </summary>
        protected static bool ComputeCribBinPrefix(CribSpace target, RuleArgs e)
        {
            bool retVal = true;
            target.CribBinPrefix = ValviVik.CribMaster.Data.STATION.GetCribBin(target.Crib, target.BinPrefix);
            return retVal;
        }

        /// <summary>
        /// Fails as a warning, not an error, whenever BinPrefix has unsaved edits and CribBinPrefix
        /// is non-empty. The message counts the bins currently in BinList; OnSaved removes the
        /// warning after saving.
        /// </summary>
        protected static bool WarnBinsWillBeRenamed(CribSpace target, RuleArgs e)
        {
            bool retVal = true;
            if (!String.IsNullOrEmpty(target.CribBinPrefix))
            {
                if (target.IsDirtyProperty("BinPrefix"))
                {
                    e.Description = string.Format("Changing bin prefix will cause all {0} bins in this crib space to be renamed to match the new prefix.", target.BinList.Count);
                    e.Severity = RuleSeverity.Warning;
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Checked only while BinPrefix is dirty and CribBinPrefix is set. More bins than MaxBins
        /// is an error: 150 bins with a 2-digit suffix allowing 100 fails. Otherwise, a prefix that
        /// leaves room for 10 bins or fewer, meaning a suffix of at most one digit, gives only a
        /// warning.
        /// </summary>
        protected static bool CheckPrefixLength(CribSpace target, RuleArgs e)
        {
            bool retVal = true;
            if (!String.IsNullOrEmpty(target.CribBinPrefix))
            {
                if (target.IsDirtyProperty("BinPrefix"))
                {
                    int maxBins = target.MaxBins;
                    if (target.BinList.Count > maxBins)
                    {
                        e.Description = string.Format("Crib space already has {0} bins defined. Prefix length of {1} will allow for only {2} bins in this crib space", target.BinList.Count, target.CribBinPrefix.Length, maxBins);
                        e.Severity = RuleSeverity.Error;
                        return false;
                    }
                    else if (target.MaxBins <= 10)
                    {
                        e.Description = string.Format("Prefix length of {0} will allow for only {1} bins in this crib space", target.CribBinPrefix.Length, maxBins);
                        e.Severity = RuleSeverity.Warning;
                        retVal = false;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Accepts only the exact, case-sensitive strings Small, Medium and Large; null or any
        /// other spelling fails. No severity is set, so the rule's default severity applies.
        /// </summary>
        protected static bool CheckBoxSize(CribSpace target, RuleArgs e)
        {
            // default is Small
            bool retVal;

            if (target.BoxSize == "Small" || target.BoxSize == "Medium" || target.BoxSize == "Large")
            {
                retVal = true;
            }
            else
            {
                retVal = false;
                e.Description = "Box size must be Small, Medium, or Large";
            }

            return retVal;
        }

        /// <summary>
        /// Attached to Capacity. It recomputes FreeSpace in memory from BinList and always passes.
        /// </summary>
        protected static bool RecomputeCapacityOnChange(CribSpace target, RuleArgs e)
        {
            target.RecomputeFreeSpace();
            return true;
        }

        // Utilizing the CSLA.WORMapper's ClassReferentialIntegrityRule
        private static void AddClassReferentialIntegrityRules()
        {
            // Registers STATION rows as referring to this table through CribSpaceId under the
            // DRT_DELETEREF rule, which the mapper applies on delete.
            IMPLEMENT_RELATEDTABLEEX("STATION", "CribSpaceId", IntegrityRule.DRT_DELETEREF);
        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        internal bool GenerateCribBin(STATION s)
        {
            string @out;
            bool retVal;
            // A name is accepted only if it starts from CribBinPrefix, is not an existing stored
            // STATION and is not a key in BinList. The call's result is assigned to retVal inside
            // the condition.
            if (retVal = BinGenerator.GenerateUniqueCribBinWithPrefix(this.CribBinPrefix, out @out, -1, x => STATION.Exists(x) || this.BinList.ContainsKey(x)))
            {
                // On failure this line is skipped, the bin keeps its name and false is returned.
                s.CribBin = @out;
            }
            return retVal;
        }

        /// <summary>
        /// Prepares a bin just added to this space. It names the bin under the prefix and copies
        /// each option byte that is set onto the matching bin flag. The naming result is not
        /// checked, so a bin that cannot be named keeps its current CribBin.
        /// </summary>
        internal void InitializeNewBin(STATION s)
        {
            this.GenerateCribBin(s);
            if (StopOrderingOption != null)
                s.StopOrdering = (StopOrderingOption == (byte)1);
            if (AutoDeleteOption != null)
                s.AutoDelete = (AutoDeleteOption == (byte)1);
        }

        #region Presentation Properties

        /// <summary>
        /// Key column marked as identity, shown read-only. Its internal setter raises change events
        /// only when the value actually differs.
        /// </summary>
        [DisplayColumn("No.", 7)]
        [DataObjectField(true, true)]
        [ReadOnly(true)]
        public int CribSpaceId
        {
            get
            {
                return _cribSpaceId;
            }
            internal set
            {
                if (!(_cribSpaceId == value))
                {
                    this.OnPropertyChanging("CribSpaceId", _cribSpaceId, "_cribSpaceId");
                    _cribSpaceId = value;
                    OnPropertyChanged("CribSpaceId");
                }
            }
        }

        /// <summary>
        /// Derived by ComputeCribBinPrefix, so it is read-only to users and set internally.
        /// </summary>
        [DisplayColumn("CribBin Prefix", 0)]
        [ReadOnly(true)]
        public string CribBinPrefix
        {
            get
            {
                return _cribBinPrefix;
            }
            internal set
            {
                if (_cribBinPrefix != value)
                {
                    // The field name passed here, _cribBinPrefix, is the one OnSave tests with
                    // IsDirtyField before renaming bins.
                    this.OnPropertyChanging("CribBinPrefix", _cribBinPrefix, "_cribBinPrefix");
                    _cribBinPrefix = value;
                    OnPropertyChanged("CribBinPrefix");
                }
            }
        }

        /// <summary>
        /// A change here re-runs the BinPrefix rules through the dependent-property link, which
        /// recomputes CribBinPrefix.
        /// </summary>
        [DisplayColumn("Crib", 1)]
        public int Crib
        {
            get
            {
                return _crib;
            }
            set
            {
                if (!(_crib == value))
                {
                    this.OnPropertyChanging("Crib", _crib, "_crib");
                    _crib = value;
                    OnPropertyChanged("Crib");
                }
            }
        }

        [DisplayColumn("Bin Prefix", 2)]
        public string BinPrefix
        {
            get
            {
                return _binPrefix;
            }
            set
            {
                if (_binPrefix != value)
                {
                    this.OnPropertyChanging("BinPrefix", _binPrefix, "_binPrefix");
                    _binPrefix = value;
                    OnPropertyChanged("BinPrefix");
                }
            }
        }

        [DisplayColumn("Description", 3)]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    this.OnPropertyChanging("Description", _description, "_description");
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Validation on Capacity recomputes FreeSpace, so a change here also updates FreeSpace.
        /// </summary>
        [DisplayColumn("Capacity", 4)]
        public short? Capacity
        {
            get
            {
                return _capacity;
            }
            set
            {
                // Values are equal only when both the value and the null-ness match. Going from
                // null to 0 counts as a change because HasValue differs, even though both coalesce
                // to 0.
                if ((this._capacity ?? default(short)) != (value ?? default(short)) || this._capacity.HasValue != value.HasValue)
                {
                    this.OnPropertyChanging("Capacity", _capacity, "_capacity");
                    _capacity = value;
                    OnPropertyChanged("Capacity");
                }
            }
        }

        [DisplayColumn("Box Size", 5)]
        public string BoxSize
        {
            get
            {
                return _boxSize;
            }
            set
            {
                if (_boxSize != value)
                {
                    this.OnPropertyChanging("BoxSize", _boxSize, "_boxSize");
                    _boxSize = value;
                    OnPropertyChanged("BoxSize");
                }
            }
        }

        /// <summary>
        /// Derived value, set only internally by the recompute methods.
        /// </summary>
        [ReadOnly(true)]
        [DisplayColumn("Free Space", 6)]
        public short? FreeSpace
        {
            get
            {
                return _freeSpace;
            }
            internal set
            {
                if ((this._freeSpace ?? default(short)) != (value ?? default(short)) || this._freeSpace.HasValue != value.HasValue)
                {
                    this.OnPropertyChanging("FreeSpace", _freeSpace, "_freeSpace");
                    _freeSpace = value;
                    OnPropertyChanged("FreeSpace");
                }
            }
        }

        public Byte? AutoDeleteOption
        {
            get
            {
                return _autoDeleteOption;
            }
            set
            {
                if ((this._autoDeleteOption ?? default(Byte)) != (value ?? default(Byte)) || this._autoDeleteOption.HasValue != value.HasValue)
                {
                    this.OnPropertyChanging("AutoDeleteOption", _autoDeleteOption, "_autoDeleteOption");
                    _autoDeleteOption = value;
                    OnPropertyChanged("AutoDeleteOption");
                }
            }
        }

        public Byte? StopOrderingOption
        {
            get
            {
                return _stopOrderingOption;
            }
            set
            {
                if ((this._stopOrderingOption ?? default(Byte)) != (value ?? default(Byte)) || this._stopOrderingOption.HasValue != value.HasValue)
                {
                    this.OnPropertyChanging("StopOrderingOption", _stopOrderingOption, "_stopOrderingOption");
                    _stopOrderingOption = value;
                    OnPropertyChanged("StopOrderingOption");
                }
            }
        }
        #endregion

        #region Constructors
        protected CribSpace() { }
        public CribSpace(bool startTracking)
            : base(startTracking)
        { }
        #endregion

        #region IObjectHelper
        /// <summary>
        /// The key is reported both as a value and, below, as the field name the indexer uses.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _cribSpaceId;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_cribSpaceId";
        }

        /// <summary>
        /// Maps storage field names to fields. Names must match the field names exactly, and any
        /// unknown name throws.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_cribSpaceId":
                        return _cribSpaceId;
                    case "_cribBinPrefix":
                        return _cribBinPrefix;
                    case "_crib":
                        return _crib;
                    case "_binPrefix":
                        return _binPrefix;
                    case "_description":
                        return _description;
                    case "_capacity":
                        return _capacity;
                    case "_boxSize":
                        return _boxSize;
                    case "_freeSpace":
                        return _freeSpace;
                    case "_autoDeleteOption":
                        return _autoDeleteOption;
                    case "_stopOrderingOption":
                        return _stopOrderingOption;
                    default:
                        throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // While loading, a null value leaves the field as it is instead of being cast.
                // Without this, a null for _cribSpaceId or _crib would fail the unboxing to int.
                if (value == null && base.IsLoading)
                    return;

                switch (memberName)
                {
                    case "_cribSpaceId":
                        // Writes go straight to the fields, skipping OnPropertyChanging and
                        // OnPropertyChanged.
                        _cribSpaceId = (int)value;
                        break;
                    case "_cribBinPrefix":
                        _cribBinPrefix = (string)value;
                        break;
                    case "_crib":
                        _crib = (int)value;
                        break;
                    case "_binPrefix":
                        _binPrefix = (string)value;
                        break;
                    case "_description":
                        _description = (string)value;
                        break;
                    case "_capacity":
                        _capacity = (short?)value;
                        break;
                    case "_boxSize":
                        _boxSize = (string)value;
                        break;
                    case "_freeSpace":
                        _freeSpace = (short?)value;
                        break;
                    case "_autoDeleteOption":
                        _autoDeleteOption = (Byte?)value;
                        break;
                    case "_stopOrderingOption":
                        _stopOrderingOption = (Byte?)value;
                        break;
                    default:
                        throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        #endregion

        #region Child Lists

        /// <summary>
        /// Child list of this space's STATION bins, obtained through the registered
        /// BinListProperty. Its count and StorageSpace values drive the free-space and prefix
        /// rules.
        /// </summary>
        public WORMapperBusinessListBase<STATION> BinList
        {
            get
            {
                return base.GetRelatedChildList<STATION>(BinListProperty);
            }
        }

        private static PropertyInfo<WORMapperBusinessListBase<STATION>> BinListProperty = RegisterProperty<WORMapperBusinessListBase<STATION>>(new PropertyInfo<WORMapperBusinessListBase<STATION>>("BinList"));

        #endregion

        #region IComparable<CribSpace>

        /// <summary>
        /// Orders by CribSpaceId only, so two objects with equal ids compare as 0 whatever their
        /// other fields hold; a null argument throws when its field is read.
        /// </summary>
        public int CompareTo(CribSpace other)
        {
            return this._cribSpaceId == other._cribSpaceId ? 0 : this._cribSpaceId > other._cribSpaceId ? 1 : -1;
        }

        #endregion
    }
}
