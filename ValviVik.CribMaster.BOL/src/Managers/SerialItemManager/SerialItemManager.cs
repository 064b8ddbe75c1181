/*
 * Business objects for serialized items and gauges, each checked by CSLA validation rules and
 * written through Update in the TransactionContext it is given. Factory methods set the fields and
 * run the rules at once, so broken rules show before any edit. StatusSetter moves a serial between
 * statuses along allowed transitions and records a history row. The selectors list checked-in
 * serials of a bin, for automatic picking or for a transfer that needs an exact count. Other
 * objects add a series of calibration measurements, list issue and return transactions, and
 * generate numbered serial IDs for bins. The static SerialItemManager decides whether a gauge may
 * be issued and computes its inactive days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.BOL.Util;

namespace ValviVik.CribMaster.BOL.Managers.SerialItemManager
{
    /// <summary>
    /// Changes the status (and bin) of a serial following the serial status transitions: the
    /// transition from the current to the new status must exist (unless the change is privileged
    /// or forced), the user must hold its access, and a status that needs a bin needs a bin of the
    /// serial's item. Saving writes the serial and a status history row.
    /// </summary>
    [Serializable]
    public class StatusSetter : TransactionableObject<StatusSetter>, IItemSerialStatusSetter
    {
        /// <summary>
        /// May be null when set through ItemSerialObject. Update then loads the serial by
        /// _serialId, and the permission and item checks are skipped.
        /// </summary>
        ItemSerial _serial;
        string _serialId;
        GaugeStatuses _status;
        /// <summary>
        /// Status the change starts from, used as the source in the transition lookup. After a save
        /// it becomes the saved status.
        /// </summary>
        GaugeStatuses _previousStatus;
        string _cribBin;
        string _statusReasonCode;
        string _transReasonCode;
        SerialStatusTransitionFlags _flags;

        protected StatusSetter()
        {
        }

        /// <summary>
        /// The serial's current status becomes both the previous and the new status, so the
        /// transition rule passes until Status changes; a null status is read as 0. MarkOld makes
        /// the setter count as an existing object.
        /// </summary>
        public static StatusSetter Create(ItemSerial serial)
        {
            StatusSetter setter = new StatusSetter();
            setter._serial = serial;
            setter._serialId = serial.SerialID;
            setter._previousStatus = (GaugeStatuses)serial.Status.GetValueOrDefault();
            setter._status = setter._previousStatus;
            setter._cribBin = serial.CribBin;
            setter._statusReasonCode = serial.StatusReasonCode;
            setter.MarkOld();
            setter.ValidationRules.CheckRules();
            return setter;
        }

        public string SerialId { get { return _serialId; } set { SetProperty("SerialId", ref _serialId, value); } }

        public GaugeStatuses Status { get { return _status; } set { SetProperty("Status", ref _status, value); } }

        public GaugeStatuses PreviousStatus { get { return _previousStatus; } }

        /// <summary>
        /// Empty input is stored as null, so the bin rule treats "" and null alike.
        /// </summary>
        public string CribBin { get { return _cribBin; } set { SetProperty("CribBin", ref _cribBin, string.IsNullOrEmpty(value) ? null : value); } }

        public string StatusReasonCode { get { return _statusReasonCode; } set { SetProperty("StatusReasonCode", ref _statusReasonCode, value); } }

        public string TransReasonCode { get { return _transReasonCode; } set { SetProperty("TransReasonCode", ref _transReasonCode, value); } }

        /// <summary>
        /// Flags does not go through SetProperty. It reruns every rule because the Forced shortcut
        /// and the transition lookup both read the flags.
        /// </summary>
        public SerialStatusTransitionFlags Flags
        {
            get { return _flags; }
            set
            {
                _flags = value;
                ValidationRules.CheckRules();
            }
        }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// The employee holding the serial (checked out); set by the issue.
        /// </summary>
        public string EmployeeId { get; set; }

        public ItemSerial ItemSerialObject
        {
            get { return _serial; }
            set { _serial = value; }
        }

        public INVENTRY ItemObject
        {
            get { return _serial == null ? null : _serial.Item; }
        }

        /// <summary>
        /// True when Privileged or ForceTransfer is set. The transition rule then skips both the
        /// lookup and the permission check.
        /// </summary>
        bool Forced
        {
            get { return (_flags & (SerialStatusTransitionFlags.Privileged | SerialStatusTransitionFlags.ForceTransfer)) != 0; }
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(TransitionAllowed, "Status");
            ValidationRules.AddRule(CribBinValid, "CribBin");
            // A status change also reruns the bin rule, since whether a bin is needed depends on
            // the status.
            ValidationRules.AddDependentProperty("Status", "CribBin");
        }

        /// <summary>
        /// An unchanged status or a forced change passes. Otherwise the transition from the
        /// previous to the new status under the current flags must exist, and, when the serial is
        /// known, the user must hold its permission.
        /// </summary>
        static bool TransitionAllowed(object target, RuleArgs e)
        {
            StatusSetter s = (StatusSetter)target;
            if (s.Status == s.PreviousStatus || s.Forced)
                return true;
            SerialStatusTransition transition = SerialStatusTransition.GetStatusTransition((int)s.PreviousStatus, (int)s.Status, (int)s._flags);
            if (transition == null)
                return StockHelper.RuleFails(e, string.Format("Serial ID '{0}' cannot change from {1} to {2}.", s.SerialId, s.PreviousStatus, s.Status));
            if (s._serial != null && !s._serial.HasStatusPermission(transition))
                return StockHelper.RuleFails(e, string.Format("You may not change serial ID '{0}' to {1}.", s.SerialId, s.Status));
            return true;
        }

        /// <summary>
        /// Without a bin, the rule fails only when the status allows a bin and its null transition
        /// has BinRequired. A given bin must exist and hold the serial's item, ignoring case, even
        /// for a status that allows no bin; Update then stores null for it.
        /// </summary>
        static bool CribBinValid(object target, RuleArgs e)
        {
            StatusSetter s = (StatusSetter)target;
            bool allowsBin = SerialStatusTransition.StatusAllowsCribBin(s.Status);
            if (string.IsNullOrEmpty(s.CribBin))
            {
                if (allowsBin && SerialStatusTransition.GetNullStatusTransition(s.Status).IsFlagSet(SerialStatusTransitionFlags.BinRequired))
                    return StockHelper.RuleFails(e, string.Format("Status {0} needs a crib bin.", s.Status));
                return true;
            }
            STATION st = WORMapperBusinessBase<STATION>.Get(s.CribBin);
            if (st == null)
                return StockHelper.RuleFails(e, string.Format("Crib bin '{0}' does not exist.", s.CribBin));
            if (s._serial != null && !string.Equals(st.Item, s._serial.ItemNumber, StringComparison.OrdinalIgnoreCase))
                return StockHelper.RuleFails(e, string.Format("Crib bin '{0}' does not hold item '{1}'.", s.CribBin, s._serial.ItemNumber));
            return true;
        }

        /// <summary>
        /// Invalid state throws ValidationExceptionEx before anything is read or written.
        /// </summary>
        public override void Update(TransactionContext transaction)
        {
            if (!IsValid)
                throw new ValidationExceptionEx(this);
            ItemSerial row = _serial ?? WORMapperBusinessBase<ItemSerial>.Get(_serialId);
            if (row == null)
                throw new InvalidOperationException(string.Format("Serial ID '{0}' does not exist.", _serialId));
            // Clean before the serial is written: the serial's own save must not run this change again.
            MarkOld();
            DateTime now = StockHelper.Now;
            row.Status = (int)_status;
            // Statuses that do not allow a bin clear the serial's bin.
            row.CribBin = SerialStatusTransition.StatusAllowsCribBin(_status) ? _cribBin : null;
            row.StatusDate = now;
            row.StatusReasonCode = _statusReasonCode;
            // The holding employee is stored only for CheckedOut and cleared for every other
            // status. DateLastIssue is set only on checkout and otherwise keeps its value.
            row.SerialIDEmployee = _status == GaugeStatuses.CheckedOut ? EmployeeId : null;
            if (_status == GaugeStatuses.CheckedOut)
                row.DateLastIssue = now;
            row.Update(transaction);

            // The history row reuses the same timestamp as the serial. Its EmployeeId is the
            // current employee who made the change, while SerialIDEmployee is the holder copied
            // from the serial.
            SerialStatusHistory history = SerialStatusHistory.Create();
            history.SerialId = _serialId;
            history.Status = (int)_status;
            history.StatusDate = now;
            history.EmployeeId = StockHelper.CurrentEmployeeId;
            history.SerialIDEmployee = row.SerialIDEmployee;
            history.StatusReasonCode = _statusReasonCode;
            history.CribBin = row.CribBin;
            history.Update(transaction);
            // A later change on the same setter is checked from the status just saved.
            _previousStatus = _status;
        }
    }

    /// <summary>
    /// Values of the AutoSerialIDSelection option read by AutoSerialIDSelector.GetSelectionType.
    /// </summary>
    public enum SelectionType
    {
        UserChoice = 0,
        OldestFirst = 1,
        CalibrationDueFirst = 2
    }

    [Serializable]
    public class AutoSerialID
    {
        public string SerialId { get; internal set; }
        public ItemSerial ItemSerialObject { get; internal set; }
    }

    /// <summary>
    /// The serials of a bin that may be picked automatically, in the order the option gives.
    /// </summary>
    [Serializable]
    public class AutoSerialIDSelector : List<AutoSerialID>
    {
        public static SelectionType GetSelectionType()
        {
            // Reads the stored integer with OldestFirst as the fallback passed in. The value is
            // cast without a range check.
            return (SelectionType)GlobalSettingsCache.Get("Options", "AutoSerialIDSelection", (int)SelectionType.OldestFirst);
        }

        public static AutoSerialIDSelector GetList(string cribBin)
        {
            // The query itself is always ordered by DATELASTISSUE, SERIALID. This string only
            // decides whether the list is re-sorted by next certify date afterwards; any value
            // other than CalibrationDueFirst keeps the query order.
            string sort = GetSelectionType() == SelectionType.CalibrationDueFirst ? "NEXTCERTIFYDATE, SERIALID" : "DATELASTISSUE, SERIALID";
            AutoSerialIDSelector list = new AutoSerialIDSelector();
            // Only checked-in serials of the given bin are offered.
            foreach (ItemSerial s in WORMapperBusinessBase<ItemSerial>.GetList("CRIBBIN={0} AND STATUS={1}", "DATELASTISSUE, SERIALID", cribBin, (int)GaugeStatuses.CheckedIn))
                list.Add(new AutoSerialID { SerialId = s.SerialID, ItemSerialObject = s });
            if (sort.StartsWith("NEXTCERTIFYDATE"))
                list.Sort((a, b) => Nullable.Compare(a.ItemSerialObject.NextCertifyDate, b.ItemSerialObject.NextCertifyDate));
            return list;
        }
    }

    /// <summary>
    /// Picks the serials of a transfer: exactly the target quantity, from the source bin.
    /// </summary>
    [Serializable]
    public class SerialIDSelector : TransactionableObject<SerialIDSelector>
    {
        string _itemNumber;
        string _cribBin;
        int _targetQuantity;
        List<ItemSerial> _selected = new List<ItemSerial>();

        /// <summary>
        /// Rules run at construction; a target of 0 with nothing selected passes.
        /// </summary>
        public SerialIDSelector()
        {
            ValidationRules.CheckRules();
        }

        public string ItemNumber { get { return _itemNumber; } set { SetProperty("ItemNumber", ref _itemNumber, value); } }
        public string CribBin { get { return _cribBin; } set { SetProperty("CribBin", ref _cribBin, value); } }
        public int TargetQuantity { get { return _targetQuantity; } set { SetProperty("TargetQuantity", ref _targetQuantity, value); } }

        /// <summary>
        /// Queried again on each read: the checked-in serials of the bin ordered by SERIALID, minus
        /// those already selected, compared by exact SerialID.
        /// </summary>
        public IList<ItemSerial> SourceItemSerialList
        {
            get
            {
                if (string.IsNullOrEmpty(_cribBin))
                    return new List<ItemSerial>();
                return WORMapperBusinessBase<ItemSerial>.GetList("CRIBBIN={0} AND STATUS={1}", "SERIALID", _cribBin, (int)GaugeStatuses.CheckedIn)
                    .Where(s => !_selected.Any(x => x.SerialID == s.SerialID)).ToList();
            }
        }

        public List<ItemSerial> SelectedSerialIDList { get { return _selected; } }

        public int SelectedQuantity { get { return _selected.Count; } }

        /// <summary>
        /// A null serial or an already-selected SerialID is ignored, but the count rule is
        /// rechecked either way.
        /// </summary>
        public void Add(ItemSerial serial)
        {
            if (serial != null && !_selected.Any(s => s.SerialID == serial.SerialID))
                _selected.Add(serial);
            ValidationRules.CheckRules("TargetQuantity");
        }

        public void Remove(ItemSerial serial)
        {
            if (serial != null)
                _selected.RemoveAll(s => s.SerialID == serial.SerialID);
            ValidationRules.CheckRules("TargetQuantity");
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(QuantityMatches, "TargetQuantity");
        }

        /// <summary>
        /// The selected count must equal the target exactly. With a target of 3 and 2 selected, the
        /// message is "Select 3 serial ID(s); 2 selected."
        /// </summary>
        static bool QuantityMatches(object target, RuleArgs e)
        {
            SerialIDSelector s = (SerialIDSelector)target;
            if (s.SelectedQuantity != s.TargetQuantity)
                return StockHelper.RuleFails(e, string.Format("Select {0} serial ID(s); {1} selected.", s.TargetQuantity, s.SelectedQuantity));
            return true;
        }
    }

    /// <summary>
    /// Adds a series of measurements (set points) to a calibration reference.
    /// </summary>
    [Serializable]
    public class GaugeMeasurementAdder : TransactionableObject<GaugeMeasurementAdder>
    {
        CalibrationReference _reference;
        decimal? _standard;
        string _units;
        /// <summary>
        /// A new adder creates one measurement unless told otherwise.
        /// </summary>
        int _numberOfMeasurementsToCreate = 1;
        decimal? _increment;
        string _description;
        bool _appendSetPoint;
        decimal? _toleranceOverride;

        /// <summary>
        /// Public for the form that posts the values.
        /// </summary>
        public GaugeMeasurementAdder()
        {
        }

        /// <summary>
        /// _reference can only be set here. An adder built with the public constructor throws in
        /// AppendNewMeasurements.
        /// </summary>
        public static GaugeMeasurementAdder Create(CalibrationReference reference)
        {
            GaugeMeasurementAdder adder = new GaugeMeasurementAdder { _reference = reference };
            adder.ValidationRules.CheckRules();
            return adder;
        }

        public decimal? Standard { get { return _standard; } set { SetProperty("Standard", ref _standard, value); } }
        public string Units { get { return _units; } set { SetProperty("Units", ref _units, value); } }
        public int NumberOfMeasurementsToCreate { get { return _numberOfMeasurementsToCreate; } set { SetProperty("NumberOfMeasurementsToCreate", ref _numberOfMeasurementsToCreate, value); } }
        public decimal? Increment { get { return _increment; } set { SetProperty("Increment", ref _increment, value); } }
        public string Description { get { return _description; } set { SetProperty("Description", ref _description, value); } }
        public bool AppendSetPoint { get { return _appendSetPoint; } set { SetProperty("AppendSetPoint", ref _appendSetPoint, value); } }
        public decimal? ToleranceOverride { get { return _toleranceOverride; } set { SetProperty("ToleranceOverride", ref _toleranceOverride, value); } }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(CountValid, "NumberOfMeasurementsToCreate");
            // A change to Increment reruns the count rule, which reads it.
            ValidationRules.AddDependentProperty("Increment", "NumberOfMeasurementsToCreate");
            ValidationRules.AddRule(StandardRequired, "Standard");
        }

        /// <summary>
        /// Accepts 1 to 100 measurements. More than one needs a nonzero increment, with null
        /// counted as 0. Negative increments pass.
        /// </summary>
        static bool CountValid(object target, RuleArgs e)
        {
            GaugeMeasurementAdder a = (GaugeMeasurementAdder)target;
            if (a.NumberOfMeasurementsToCreate < 1 || a.NumberOfMeasurementsToCreate > 100)
                return StockHelper.RuleFails(e, "Between 1 and 100 measurements can be created at once.");
            if (a.NumberOfMeasurementsToCreate > 1 && a.Increment.GetValueOrDefault() == 0)
                return StockHelper.RuleFails(e, "An increment is required to create several measurements.");
            return true;
        }

        static bool StandardRequired(object target, RuleArgs e)
        {
            GaugeMeasurementAdder a = (GaugeMeasurementAdder)target;
            if (!a.Standard.HasValue)
                return StockHelper.RuleFails(e, "The first standard value is required.");
            return true;
        }

        /// <summary>
        /// Writes the measurements: standard, standard + increment, ...
        /// </summary>
        public void AppendNewMeasurements()
        {
            // Checks the reference first and then validity, and only then saves.
            if (_reference == null)
                throw new InvalidOperationException("The gauge has no calibration reference.");
            if (!IsValid)
                throw new ValidationExceptionEx(this);
            Save(true);
        }

        public override void Update(TransactionContext transaction)
        {
            for (int i = 0; i < _numberOfMeasurementsToCreate; i++)
            {
                // Standard 10, increment 0.5 and count 3 give set points 10, 10.5 and 11. A single
                // measurement uses only the standard.
                decimal setPoint = _standard.GetValueOrDefault() + i * _increment.GetValueOrDefault();
                GaugeMeasurement m = GaugeMeasurement.Create();
                m.CalibrationReferenceID = _reference.CalibrationReferenceID;
                m.Standard = setPoint;
                m.Units = _units;
                // With appending on, description "Bore" and set point 10.5 give "Bore 10.5". An
                // empty description gives just "10.5" because of the trim.
                m.Description = _appendSetPoint ? string.Format("{0} {1}", _description, setPoint).Trim() : _description;
                // The override sets bounds symmetrically: set point 10 and tolerance 0.1 give a
                // minimum of 9.9 and a maximum of 10.1. Without it, tolerance and bounds stay as
                // GaugeMeasurement.Create leaves them.
                if (_toleranceOverride.HasValue)
                {
                    m.Tolerance = _toleranceOverride;
                    m.MinValue = setPoint - _toleranceOverride.Value;
                    m.MaxValue = setPoint + _toleranceOverride.Value;
                }
                m.Update(transaction);
            }
        }
    }

    /// <summary>
    /// The usage events (issues and returns) of a gauge serial.
    /// </summary>
    [Serializable]
    public class GaugeUsageCalculator : Csla.ReadOnlyBase<GaugeUsageCalculator>
    {
        IList<TRANS> _usageEventList = new List<TRANS>();

        public IList<TRANS> UsageEventList { get { return _usageEventList; } }

        /// <summary>
        /// The criteria must be the serial ID string; any other type or an empty string yields an
        /// empty list. Otherwise the list holds ISSUE and RETN transactions ordered by TRANSDATE.
        /// </summary>
        protected void DataPortal_Fetch(object criteria)
        {
            string serialId = criteria as string;
            _usageEventList = string.IsNullOrEmpty(serialId) ? new List<TRANS>()
                : WORMapperBusinessBase<TRANS>.GetList("SERIALID={0} AND TYPEDESCRIPTION IN ('ISSUE','RETN')", "TRANSDATE", serialId);
        }
    }

    /// <summary>
    /// One serial ID to create, in a bin.
    /// </summary>
    [Serializable]
    public class NewSerialId : TransactionableObject<NewSerialId>
    {
        string _serialId;
        string _cribBin;

        protected NewSerialId()
        {
        }

        /// <summary>
        /// Rules run at once, so an empty or already existing ID is flagged as soon as the entry is
        /// made.
        /// </summary>
        internal static NewSerialId Create(string serialId, string cribBin)
        {
            NewSerialId n = new NewSerialId { _serialId = serialId, _cribBin = cribBin };
            n.ValidationRules.CheckRules();
            return n;
        }

        public string SerialId { get { return _serialId; } set { SetProperty("SerialId", ref _serialId, value); } }
        public string CribBin { get { return _cribBin; } }

        /// <summary>
        /// Lets callers rerun the database check, since an ID that was free when the entry was made
        /// may be taken before saving.
        /// </summary>
        public void CheckRules()
        {
            ValidationRules.CheckRules();
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(SerialIdUnused, "SerialId");
        }

        /// <summary>
        /// Checks only the database. Repeats inside the pending list are avoided by NextSerialId
        /// when it generates IDs.
        /// </summary>
        static bool SerialIdUnused(object target, RuleArgs e)
        {
            NewSerialId n = (NewSerialId)target;
            if (string.IsNullOrEmpty(n.SerialId))
                return StockHelper.RuleFails(e, "A serial ID is required.");
            if (WORMapperBusinessBase<ItemSerial>.Exists(n.SerialId))
                return StockHelper.RuleFails(e, string.Format("Serial ID '{0}' already exists.", n.SerialId));
            return true;
        }
    }

    [Serializable]
    public class NewSerialIdList : List<NewSerialId>
    {
        /// <summary>
        /// Compares bin codes ignoring case.
        /// </summary>
        public bool HasCribBinInList(string cribBin)
        {
            return this.Any(n => string.Equals(n.CribBin, cribBin, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// Creates serial IDs of an item in its bins of a crib (checked in).
    /// </summary>
    [Serializable]
    public class MultipleSerialRecordCreator : TransactionableObject<MultipleSerialRecordCreator>
    {
        string _itemNumber;
        Crib _targetCrib;
        NewSerialIdList _serialIdsToCreate = new NewSerialIdList();
        int _quantity = 1;
        bool _itemNumberPrefix;
        bool _oneSerialIdPerEmptyBin;

        protected MultipleSerialRecordCreator()
        {
        }

        public static MultipleSerialRecordCreator Create(string itemNumber)
        {
            MultipleSerialRecordCreator c = new MultipleSerialRecordCreator { _itemNumber = itemNumber };
            // The target crib starts as the cached crib of the current context.
            c._targetCrib = Crib.GetCachedCrib(ContextHelper.CurrentCrib);
            c.ValidationRules.CheckRules();
            return c;
        }

        public Crib TargetCrib { get { return _targetCrib; } set { _targetCrib = value; } }

        /// <summary>
        /// The bins of the item in the target crib (only empty ones for one serial per empty bin).
        /// </summary>
        public IList<STATION> StationList
        {
            get
            {
                // With no target crib, the current context's crib number is used.
                int crib = _targetCrib == null ? ContextHelper.CurrentCrib : _targetCrib.CribMember;
                IList<STATION> bins = WORMapperBusinessBase<STATION>.GetList("ITEM={0} AND CRIB={1}", "CRIBBIN", _itemNumber, crib);
                if (_oneSerialIdPerEmptyBin)
                    bins = bins.Where(b => WORMapperBusinessBase<ItemSerial>.Count("CRIBBIN={0}", b.CribBin) == 0).ToList();
                return bins;
            }
        }

        /// <summary>
        /// Assigning null gives an empty list.
        /// </summary>
        public NewSerialIdList SerialIdsToCreate { get { return _serialIdsToCreate; } set { _serialIdsToCreate = value ?? new NewSerialIdList(); } }

        public int Quantity { get { return _quantity; } set { SetProperty("Quantity", ref _quantity, value); } }

        /// <summary>
        /// These two flags bypass SetProperty, so setting them neither marks the object dirty nor
        /// reruns rules.
        /// </summary>
        public bool IsItemNumberUsedForSerialIdPrefix { get { return _itemNumberPrefix; } set { _itemNumberPrefix = value; } }

        public bool IsOneSerialIdPerEmptyBin { get { return _oneSerialIdPerEmptyBin; } set { _oneSerialIdPerEmptyBin = value; } }

        /// <summary>
        /// The next free serial ID: the item number followed by a sequence number, or the next
        /// number when the item number is not used as prefix.
        /// </summary>
        public string NextSerialId
        {
            get
            {
                // With prefix on and item ABC, the first candidate is "ABC-0001", then "ABC-0002"
                // if that one is already in the list or the database. With prefix off, it is
                // "0001". D4 pads to at least four digits, so 10000 follows 9999.
                string prefix = _itemNumberPrefix ? _itemNumber + "-" : string.Empty;
                for (int n = 1; ; n++)
                {
                    string candidate = prefix + n.ToString("D4");
                    if (!_serialIdsToCreate.Any(s => string.Equals(s.SerialId, candidate, StringComparison.OrdinalIgnoreCase))
                        && !WORMapperBusinessBase<ItemSerial>.Exists(candidate))
                        return candidate;
                }
            }
        }

        /// <summary>
        /// Each call to NextSerialId sees the entries added so far, so count 3 on an empty list and
        /// database gives 0001, 0002 and 0003. MarkDirty is called because changing the list does
        /// not go through SetProperty.
        /// </summary>
        public void AddToSerialIdList(STATION station, int count)
        {
            for (int i = 0; i < count; i++)
                _serialIdsToCreate.Add(NewSerialId.Create(NextSerialId, station.CribBin));
            MarkDirty();
        }

        /// <summary>
        /// Valid only when this object's own rules pass and every pending entry is valid. An empty
        /// list adds no failures.
        /// </summary>
        public override bool IsValid
        {
            get { return base.IsValid && _serialIdsToCreate.All(n => n.IsValid); }
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(SerializedItem, "Quantity");
        }

        /// <summary>
        /// Attached to Quantity. The item must exist and be serialized, and the quantity must be
        /// above zero.
        /// </summary>
        static bool SerializedItem(object target, RuleArgs e)
        {
            MultipleSerialRecordCreator c = (MultipleSerialRecordCreator)target;
            INVENTRY item = string.IsNullOrEmpty(c._itemNumber) ? null : WORMapperBusinessBase<INVENTRY>.Get(c._itemNumber);
            if (item == null || !item.IsSerialized)
                return StockHelper.RuleFails(e, string.Format("Item '{0}' is not serialized.", c._itemNumber));
            if (c.Quantity <= 0)
                return StockHelper.RuleFails(e, "The quantity must be greater than zero.");
            return true;
        }

        /// <summary>
        /// Each pending entry becomes a checked-in serial in its bin. StockHelper.Now is read again
        /// for each one.
        /// </summary>
        public override void Update(TransactionContext transaction)
        {
            foreach (NewSerialId n in _serialIdsToCreate)
            {
                ItemSerial serial = ItemSerial.Create();
                serial.SerialID = n.SerialId;
                serial.ItemNumber = _itemNumber;
                serial.CribBin = n.CribBin;
                serial.Status = (int)GaugeStatuses.CheckedIn;
                serial.StatusDate = StockHelper.Now;
                serial.Update(transaction);
            }
        }
    }
}

namespace ValviVik.CribMaster.BOL.Managers.SerialItemManager
{
    /// <summary>
    /// Checks and date keeping of serialized gauges that the issue and serial ID pages call.
    /// </summary>
    public static class SerialItemManager
    {
        /// <summary>
        /// A gauge may go out when its status may change to checked out; a change that asks for
        /// the calibration to be checked also needs the gauge not past its next certify date.
        /// </summary>
        public static bool CanIssueGauge(ItemSerial serial)
        {
            // Looks up the transition from the current status (null read as 0) to CheckedOut with
            // no flags; no transition means no issue.
            SerialStatusTransition transition = SerialStatusTransition.GetStatusTransition(serial.Status.GetValueOrDefault(), (int)GaugeStatuses.CheckedOut, 0);
            if (transition == null)
                return false;
            // Only a transition flagged CheckCalibration looks at the date. A next certify date at
            // or before now then blocks the issue, while a missing date allows it.
            return !transition.IsFlagSet(SerialStatusTransitionFlags.CheckCalibration)
                || !(serial.NextCertifyDate.HasValue && serial.NextCertifyDate.Value <= StockHelper.Now);
        }

        /// <summary>
        /// The days the gauge has stood unused: from the stop of its clock (the last check-in)
        /// to today; none while the clock runs (the gauge is out).
        /// </summary>
        public static void RecalcInactiveDays(ItemSerial serial)
        {
            // A serial without a gauge is left unchanged.
            Gauge gauge = serial.Gauge;
            if (gauge == null)
                return;
            // The clock counts as stopped when a stop date exists and there is either no start
            // date or the stop is at or after the start. Days are then counted between calendar
            // dates and never go below zero; a stop 10 days before today gives 10.
            bool stopped = gauge.DateClockStop.HasValue && (!gauge.DateClockStart.HasValue || gauge.DateClockStop.Value >= gauge.DateClockStart.Value);
            gauge.InactiveDays = stopped ? Math.Max(0, (StockHelper.Now.Date - gauge.DateClockStop.Value.Date).Days) : 0;
        }
    }
}
