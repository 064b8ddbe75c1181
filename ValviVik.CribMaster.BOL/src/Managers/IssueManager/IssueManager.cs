/*
 * Issues stock from crib bins to an employee and validates each line before it is posted. An
 * IssuePickList holds the IssueBin lines and copies its manager's EmployeeID onto them, so the
 * item-limit rule knows whom to check. IssueManager.IssueSingleBin validates one line, stores it
 * in _singleBin and saves. Update then posts an ISSUE transaction for that line with the quantity
 * taken out of the bin, opens a checkout for returnable or serialized stock, marks a serial
 * checked out and adds the quantity to a reservation detail. After a line is issued,
 * PostTransactionRefresh reloads the bin for the lines still waiting, so their stock rules see
 * what is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.BOL.Managers.KitManager;

namespace ValviVik.CribMaster.BOL.Managers.IssueManager
{
    /// <summary>
    /// What the issued quantity is used for (TRANS.USAGETYPE).
    /// </summary>
    public enum UsageType : byte
    {
        /// <summary>
        /// Cast to byte when written to TRANS.UsageType and ReservationDetail.UsageType;
        /// SetDefaultUsageType picks Consumable and clears the usage bin.
        /// </summary>
        Consumable = 0,
        Component = 1,
        Replacement = 2
    }

    /// <summary>
    /// Powers of two, so IssueBin.Create can combine IsKit and IsGauge with |= on one line.
    /// </summary>
    [Flags]
    public enum IssueBinFlags
    {
        None = 0,
        IsKit = 1,
        IsGauge = 2,
        FODTransaction = 4,
        KitWasIssuedShort = 8
    }

    /// <summary>
    /// Serial status of a serial that is out with an employee.
    /// </summary>
    public enum SerialStatuses
    {
        /// <summary>
        /// Same value as GaugeStatuses.CheckedOut, the status Update writes for an issued serial.
        /// </summary>
        OnLine = GaugeStatuses.CheckedOut
    }

    /// <summary>
    /// Issues stock to an employee: each bin of the pick list is issued in its own database
    /// transaction (IssueSingleBin), which writes an ISSUE transaction, takes the quantity out of
    /// the bin, opens a checkout for returnable items and marks an issued serial as checked out.
    /// All lines of one issue share a batch id.
    /// </summary>
    [Serializable]
    public class IssueManager : TransactionableObject<IssueManager>, IBatchId
    {
        /// <summary>
        /// Bits read by GetBinItemFilter; each set bit widens (AllItems, AllCribs) or narrows
        /// (RecentlyIssuedOnly, RestrictedItemsOnly) the bin filter.
        /// </summary>
        [Flags]
        public enum FilterOptions
        {
            None = 0,
            AllItems = 1,
            AllCribs = 2,
            RecentlyIssuedOnly = 4,
            RestrictedItemsOnly = 8
        }

        string _employeeID;
        string _woId;
        int? _woNo;
        /// <summary>
        /// Zero means no reservation: Update writes null for it and GetReservation returns null.
        /// </summary>
        int _reservationNo;
        string _user1, _user2, _user3, _user4, _user5, _user6;
        int? _batchId;
        /// <summary>
        /// Used only by CreateReservation and SaveReservation; lines issued one by one go through
        /// _singleBin instead.
        /// </summary>
        List<IssueBin> _binList = new List<IssueBin>();
        /// <summary>
        /// The line Update posts; IssueSingleBin sets it before saving, and Update skips it once it
        /// is committed.
        /// </summary>
        IssueBin _singleBin;
        /// <summary>
        /// Incremented in Update for each gauge line whose next certify date has passed; nothing in
        /// this class resets it.
        /// </summary>
        int _gaugeCalibrationStatusCount;

        protected IssueManager()
        {
        }

        public new static IssueManager Create()
        {
            // Rules are checked at once, so a new manager with no employee ID already carries the
            // broken EmployeeRequired rule and is not valid until one is set.
            IssueManager mgr = new IssueManager();
            mgr.ValidationRules.CheckRules();
            return mgr;
        }

        #region Properties

        public string EmployeeID
        {
            get { return _employeeID; }
            set { SetProperty("EmployeeID", ref _employeeID, value); }
        }

        public EMPLOYEE Employee
        {
            // Looked up again on each read; null for an unknown ID, which EmployeeRequired reports
            // as a broken rule.
            get { return WxUser.SecurityManager.Global.GetCachedEmployee(_employeeID); }
        }

        public string WOID
        {
            get { return _woId; }
            set { SetProperty("WOID", ref _woId, value); }
        }

        public int? WONo
        {
            get { return _woNo; }
            set { SetProperty("WONo", ref _woNo, value); }
        }

        public int ReservationNo
        {
            get { return _reservationNo; }
            set { SetProperty("ReservationNo", ref _reservationNo, value); }
        }

        /// <summary>
        /// The six user fields are copied onto both the ISSUE transaction and the checkout in
        /// Update.
        /// </summary>
        public string User1 { get { return _user1; } set { SetProperty("User1", ref _user1, value); } }
        public string User2 { get { return _user2; } set { SetProperty("User2", ref _user2, value); } }
        public string User3 { get { return _user3; } set { SetProperty("User3", ref _user3, value); } }
        public string User4 { get { return _user4; } set { SetProperty("User4", ref _user4, value); } }
        public string User5 { get { return _user5; } set { SetProperty("User5", ref _user5, value); } }
        public string User6 { get { return _user6; } set { SetProperty("User6", ref _user6, value); } }

        /// <summary>
        /// The batch id shared by the transactions of this issue; set by the first line issued.
        /// </summary>
        public int? BatchId
        {
            get { return _batchId; }
            set { _batchId = value; }
        }

        public List<IssueBin> BinList
        {
            get { return _binList; }
        }

        /// <summary>
        /// The line issued by the last IssueSingleBin.
        /// </summary>
        public IssueBin SingleBin
        {
            get { return _singleBin; }
        }

        /// <summary>
        /// Issued gauges whose calibration is due.
        /// </summary>
        public int GaugeCalibrationStatusCount
        {
            get { return _gaugeCalibrationStatusCount; }
        }

        public static bool AllowIssueFromOtherCribs
        {
            // Passes false as the default for when the global option is not set.
            get { return GlobalSettingsCache.Get("Options", "AllowIssueFromOtherCribs", false); }
        }

        #endregion

        #region Rules

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(EmployeeRequired, "EmployeeID");
            ValidationRules.AddRule(WorkOrderRequired, "WOID");
            // A change to EmployeeID also reruns the WOID rules.
            ValidationRules.AddDependentProperty("EmployeeID", "WOID");
        }

        static bool EmployeeRequired(object target, RuleArgs e)
        {
            IssueManager mgr = (IssueManager)target;
            // Two ways to fail: no ID at all, or an ID with no cached employee.
            if (string.IsNullOrEmpty(mgr.EmployeeID))
                return StockHelper.RuleFails(e, "An employee ID is required.");
            EMPLOYEE emp = mgr.Employee;
            if (emp == null)
                return StockHelper.RuleFails(e, string.Format("Employee '{0}' does not exist.", mgr.EmployeeID));
            return true;
        }

        static bool WorkOrderRequired(object target, RuleArgs e)
        {
            IssueManager mgr = (IssueManager)target;
            Crib crib = Crib.GetCachedCrib(ContextHelper.CurrentCrib);
            // Fails only when the current crib is found, its RequireWOForIssue is true (a null
            // counts as false), and neither WOID nor WONo is given; either one is enough, so WOID
            // null with WONo 42 passes.
            if (crib != null && crib.RequireWOForIssue.GetValueOrDefault() && string.IsNullOrEmpty(mgr.WOID) && !mgr.WONo.HasValue)
                return StockHelper.RuleFails(e, "A work order is required for issues in this crib.");
            return true;
        }

        #endregion

        #region Bin filter

        /// <summary>
        /// The filter of the bins offered for issue: bins with stock in the current crib's area
        /// unless all cribs (or all items) are asked for, optionally only items the employee took
        /// recently or items with an item limit.
        /// </summary>
        public SQLFilterBuilder GetBinItemFilter(FilterOptions options)
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();
            // Bins of BINTYPE 1 are always left out; a null BINTYPE is kept.
            filter.Append("(BINTYPE IS NULL OR BINTYPE <> 1)");
            // Without AllItems, empty bins are hidden.
            if ((options & FilterOptions.AllItems) == 0)
                filter.Append(" AND BINQUANTITY > 0");
            // Without AllCribs, only bins of the current crib are offered.
            if ((options & FilterOptions.AllCribs) == 0)
                filter.AppendFormat(" AND CRIB={0}", ContextHelper.CurrentCrib);
            // Ignored while no employee is set. The window is the RecentlyIssuedDays option, 30 by
            // default, so only items issued to this employee within the last 30 days qualify.
            if ((options & FilterOptions.RecentlyIssuedOnly) != 0 && !string.IsNullOrEmpty(EmployeeID))
                filter.AppendFormat(" AND ITEM IN (SELECT ITEM FROM TRANS WHERE TYPEDESCRIPTION='ISSUE' AND ISSUEDTO={0} AND TRANSDATE >= {1})",
                    EmployeeID, StockHelper.Now.AddDays(-GlobalSettingsCache.Get("Options", "RecentlyIssuedDays", 30)));
            // Keeps only items that have a row in ITEMLIMIT.
            if ((options & FilterOptions.RestrictedItemsOnly) != 0)
                filter.Append(" AND ITEM IN (SELECT ITEMNUMBER FROM ITEMLIMIT)");
            return filter;
        }

        public SQLFilterBuilder GetBinItemFilter(int options)
        {
            // The int is read as FilterOptions bits: 5 means AllItems plus RecentlyIssuedOnly.
            return GetBinItemFilter((FilterOptions)options);
        }

        /// <summary>
        /// Whether the bin list shows only items with an item limit (global option).
        /// </summary>
        public bool IsExcludeUnrestricted()
        {
            return GlobalSettingsCache.Get("Options", "ExcludeUnrestrictedItems", false);
        }

        #endregion

        #region Issue

        /// <summary>
        /// Issues one line in its own transaction. The manager comes back (a new instance after a
        /// save) with the line in SingleBin: committed, or with its error message.
        /// </summary>
        public IssueManager IssueSingleBin(IssueBin bin)
        {
            // Stored before the check so SingleBin reports this line even when it fails, and the
            // old error is cleared so a stale message does not remain.
            _singleBin = bin;
            bin.ErrorMessage = null;
            if (!bin.IsValid)
            {
                // An invalid line is not saved; its error-severity broken rules become its message
                // and this same manager comes back.
                bin.ErrorMessage = bin.BrokenRulesCollection.ToString(RuleSeverity.Error);
                return this;
            }
            try
            {
                // Save(true) returns the saved manager object, which the caller must use from here
                // on.
                IssueManager saved = this.Save(true);
                return saved;
            }
            catch (Exception ex)
            {
                // The innermost exception's message is kept on the line, and the unsaved manager
                // comes back so the caller can retry or move on.
                bin.ErrorMessage = ValviVik.CribMaster.Util.ExceptionHelper.GetInnermostException(ex).Message;
                return this;
            }
        }

        public override void Update(TransactionContext transaction)
        {
            IssueBin bin = _singleBin;
            // Returning when there is no line or it is already committed keeps a repeated save
            // from posting the same line twice.
            if (bin == null || bin.IsCommitted)
                return;
            STATION station = StockHelper.GetStation(bin.CribBin);
            // The item may be null; the checkout test below allows for that.
            INVENTRY item = station.InventoryItem;

            // The transaction carries the positive quantity, while Post gets it negated: issuing 3
            // moves -3 through Post.
            TRANS trans = StockHelper.NewTrans(station, "ISSUE", bin.Quantity);
            trans.IssuedTo = EmployeeID;
            // An empty serial, lot 0 and reservation 0 are all stored as null rather than as empty
            // values.
            trans.SerialID = string.IsNullOrEmpty(bin.SerialID) ? null : bin.SerialID;
            trans.LotNo = bin.LotNo == 0 ? (int?)null : bin.LotNo;
            trans.WONo = WONo;
            trans.ReservationNo = ReservationNo == 0 ? (int?)null : ReservationNo;
            trans.UsageType = (byte)bin.UsageType;
            trans.UsageCribBin = bin.UsageCribBin;
            trans.User1 = User1; trans.User2 = User2; trans.User3 = User3;
            trans.User4 = User4; trans.User5 = User5; trans.User6 = User6;
            // The bin's last-issue date takes the transaction's date, set before the post.
            station.DateLastIssue = trans.Transdate;
            // The manager itself is passed along, and it implements IBatchId.
            StockHelper.Post(transaction, station, trans, -bin.Quantity, this);

            // A checkout opens for a returnable item, or for any line with a serial even if the
            // item is not returnable; a null item with no serial gets none.
            if ((item != null && item.IsReturnable) || !string.IsNullOrEmpty(bin.SerialID))
            {
                CHECKOUT checkout = CHECKOUT.Create();
                checkout.Employee = EmployeeID;
                checkout.Item = station.Item;
                checkout.CribBin = station.CribBin;
                // Serial, cost, date, lot and consignment are taken from the posted transaction so
                // the checkout matches it.
                checkout.SerialID = trans.SerialID;
                // The checkout stores the quantity as a short.
                checkout.Quantity = (short)bin.Quantity;
                checkout.Cost = trans.Cost;
                checkout.DateIssued = trans.Transdate;
                checkout.LotNo = trans.LotNo;
                checkout.Consignment = trans.Consignment;
                checkout.User1 = User1; checkout.User2 = User2; checkout.User3 = User3;
                checkout.User4 = User4; checkout.User5 = User5; checkout.User6 = User6;
                checkout.Update(transaction);
            }

            if (!string.IsNullOrEmpty(bin.SerialID))
            {
                // The serial moves to CheckedOut in this bin under the employee, the opposite of
                // the CheckedIn state SerialIdRequired demands.
                StockHelper.SetSerialStatus(transaction, bin.SerialID, GaugeStatuses.CheckedOut, station.CribBin, EmployeeID);
                if (bin.IsFlagSet(IssueBinFlags.IsGauge))
                {
                    ItemSerial serial = WORMapperBusinessBase<ItemSerial>.Get(bin.SerialID);
                    // Counts only gauges with a next certify date at or before now: one due
                    // yesterday counts, one due tomorrow or with no date does not.
                    if (serial != null && serial.NextCertifyDate.HasValue && serial.NextCertifyDate.Value <= StockHelper.Now)
                        _gaugeCalibrationStatusCount++;
                }
            }

            // Only lines tied to a reservation detail add to its actual quantity: 2 already taken
            // plus 3 issued gives 5; a detail that cannot be loaded is skipped.
            if (bin.ReservationDetailNo > 0)
            {
                ReservationDetail detail = WORMapperBusinessBase<ReservationDetail>.Get(bin.ReservationDetailNo);
                if (detail != null)
                {
                    detail.ReservationActualQuantity += bin.Quantity;
                    detail.Update(transaction);
                }
            }
            // Marked last, so an exception at any earlier step leaves the line uncommitted.
            bin.MarkCommitted();
        }

        #endregion

        #region Reservation

        /// <summary>
        /// A reservation of the lines of BinList for the employee.
        /// </summary>
        public Reservation CreateReservation()
        {
            // The reservation is built from BinList, not from a pick list, and is not saved here;
            // SaveReservation does that.
            Reservation r = Reservation.Create();
            r.ReservedForEmployee = EmployeeID;
            r.ReservationWONo = WONo;
            foreach (IssueBin bin in _binList)
            {
                ReservationDetail detail = r.ReservationDetailList.AddNew();
                detail.ReservationItemNumber = bin.ItemNumber;
                detail.ReservationCribBin = bin.CribBin;
                detail.ReservationSerialID = bin.SerialID;
                detail.ReservationQuantity = bin.Quantity;
                // The crib number is narrowed to short for the detail.
                detail.ReservationCrib = (short)bin.Crib;
                detail.UsageType = (byte)bin.UsageType;
                detail.UsageCribBin = bin.UsageCribBin;
            }
            return r;
        }

        public Reservation SaveReservation(Reservation r)
        {
            // Every BinList line counts as committed once the reservation saves, and ReservationNo
            // is read from the saved object Save returns.
            Reservation saved = r.Save();
            foreach (IssueBin bin in _binList)
                bin.MarkCommitted();
            ReservationNo = saved.ReservationNo;
            return saved;
        }

        public Reservation GetReservation()
        {
            // Zero means no reservation, so no lookup is made.
            return ReservationNo == 0 ? null : WORMapperBusinessBase<Reservation>.Get(ReservationNo);
        }

        #endregion

        /// <summary>
        /// Prints the issue label of each committed line whose crib prints labels: one print per
        /// crib, selecting that crib's transactions of the batch.
        /// </summary>
        public static void PrintIssueLabels(IssuePickList list, int batchId, Action<string, int> print)
        {
            // Nothing prints without a callback, or while the local PrintIssueLabels option is off
            // (off by default).
            if (print == null || !LocalSettingsCache.Get("Options", "PrintIssueLabels", false))
                return;
            // One call per distinct crib among committed lines: committed lines in cribs 1, 1 and
            // 2 give two calls. The doubled braces give literal braces, so batch 17, crib 2 yields
            // "{TRANS.BATCHID} = 17 AND {TRANS.CRIB} = 2".
            foreach (int crib in list.Where(b => b.IsCommitted).Select(b => b.Crib).Distinct())
                print(string.Format("{{TRANS.BATCHID}} = {0} AND {{TRANS.CRIB}} = {1}", batchId, crib), crib);
        }
    }

    /// <summary>
    /// One line of an issue: a quantity (or a serial) from one bin.
    /// </summary>
    [Serializable]
    public class IssueBin : TransactionableObject<IssueBin>
    {
        /// <summary>
        /// The source of CribBin, ItemNumber, Crib, BinQuantity and the serialized and lot-tracked
        /// settings; ReplaceStation swaps it for a reloaded copy.
        /// </summary>
        STATION _station;
        string _serialID;
        /// <summary>
        /// Cache behind ItemSerialObject, loaded on first read and dropped when SerialID changes to
        /// another ID.
        /// </summary>
        ItemSerial _itemSerial;
        /// <summary>
        /// Starts at 1 in Create.
        /// </summary>
        int _quantity;
        /// <summary>
        /// Zero means no lot; Update writes null for it.
        /// </summary>
        int _lotNo;
        UsageType _usageType;
        string _usageCribBin;
        /// <summary>
        /// Zero means no reservation detail, so Update leaves reservations alone.
        /// </summary>
        int _reservationDetailNo;
        int _woTaskItemNo;
        /// <summary>
        /// When present and authorized, checkitemlimits passes without querying limits.
        /// </summary>
        ItemLimitOverride _itemLimitOverride;
        IssueBinFlags _flags;
        /// <summary>
        /// Set only by MarkCommitted; committed lines count as valid in the pick list and are
        /// skipped by Update and by the refresh.
        /// </summary>
        bool _isCommitted;
        /// <summary>
        /// The employee checked against item limits; when it is null the limit rule passes.
        /// </summary>
        string _employeeID;
        List<KitEssence> _kitComponentList = new List<KitEssence>();

        protected IssueBin()
        {
        }

        internal static IssueBin Create(STATION station, string employeeId)
        {
            // The employee may be null when the pick list has no manager yet; setting Manager
            // later fills it in.
            IssueBin bin = new IssueBin();
            bin._station = station;
            bin._employeeID = employeeId;
            bin._quantity = 1;
            INVENTRY item = station.InventoryItem;
            if (item != null)
            {
                // Flags come from the item's types; an item that cannot be loaded leaves the flags
                // at None.
                if (item.IsItemType(ItemTypes.Kit)) bin._flags |= IssueBinFlags.IsKit;
                if (item.IsItemType(ItemTypes.Gauge)) bin._flags |= IssueBinFlags.IsGauge;
            }
            // Rules run at once, so a new serialized line already shows that its serial ID is
            // required.
            bin.ValidationRules.CheckRules();
            return bin;
        }

        #region Properties

        public STATION StationObject { get { return _station; } }

        public string CribBin { get { return _station.CribBin; } }

        public string ItemNumber { get { return _station.Item; } }

        public int Crib { get { return _station.Crib; } }

        /// <summary>
        /// A null bin quantity reads as 0, so any positive quantity fails QuantityInStock.
        /// </summary>
        public int BinQuantity { get { return _station.BinQuantity.GetValueOrDefault(); } }

        public ItemTypes ItemType
        {
            get
            {
                INVENTRY item = _station.InventoryItem;
                // Returns the first type the item matches, in Enum.GetValues order; Expendable
                // when none match or the item is null.
                foreach (ItemTypes t in Enum.GetValues(typeof(ItemTypes)))
                    if (item != null && item.IsItemType(t))
                        return t;
                return ItemTypes.Expendable;
            }
        }

        public string SerialID
        {
            get { return _serialID; }
            set
            {
                // An empty string is stored as null, so "" and null mean the same. A cached serial
                // with another ID is dropped so ItemSerialObject reloads.
                if (string.IsNullOrEmpty(value)) value = null;
                if (_itemSerial != null && !string.Equals(_itemSerial.SerialID, value))
                    _itemSerial = null;
                SetProperty("SerialID", ref _serialID, value);
            }
        }

        public ItemSerial ItemSerialObject
        {
            get
            {
                // Loaded lazily from the serial ID; the result may still be null for an unknown
                // ID.
                if (_itemSerial == null && !string.IsNullOrEmpty(_serialID))
                    _itemSerial = WORMapperBusinessBase<ItemSerial>.Get(_serialID);
                return _itemSerial;
            }
            set
            {
                _itemSerial = value;
                // Sets the cache and the ID together, so no reload follows; a null serial clears
                // the ID.
                SetProperty("SerialID", ref _serialID, value == null ? null : value.SerialID);
            }
        }

        /// <summary>
        /// Serials of the bin that are checked in (may be issued).
        /// </summary>
        public IList<ItemSerial> AvailableSerialIDList
        {
            get
            {
                // Only serials in this bin whose status is CheckedIn are listed, the same status
                // SerialIdRequired accepts.
                return WORMapperBusinessBase<ItemSerial>.GetList("CRIBBIN={0} AND STATUS={1}", "SERIALID", CribBin, (int)GaugeStatuses.CheckedIn);
            }
        }

        public int Quantity
        {
            get { return _quantity; }
            set { SetProperty("Quantity", ref _quantity, value); }
        }

        public int LotNo
        {
            get { return _lotNo; }
            set { SetProperty("LotNo", ref _lotNo, value); }
        }

        public UsageType UsageType
        {
            get { return _usageType; }
            set { SetProperty("UsageType", ref _usageType, value); }
        }

        public string UsageCribBin
        {
            get { return _usageCribBin; }
            set { SetProperty("UsageCribBin", ref _usageCribBin, value); }
        }

        public int ReservationDetailNo
        {
            get { return _reservationDetailNo; }
            set { SetProperty("ReservationDetailNo", ref _reservationDetailNo, value); }
        }

        public int WOTaskItemNo
        {
            get { return _woTaskItemNo; }
            set { SetProperty("WOTaskItemNo", ref _woTaskItemNo, value); }
        }

        /// <summary>
        /// An authorised override of the item limit for this line.
        /// </summary>
        public ItemLimitOverride ItemLimitOverride
        {
            get { return _itemLimitOverride; }
            set
            {
                _itemLimitOverride = value;
                // The limit rule belongs to Quantity, so changing the override reruns the Quantity
                // rules.
                ValidationRules.CheckRules("Quantity");
            }
        }

        public IssueBinFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        public bool IsFlagSet(IssueBinFlags flag)
        {
            // Every bit of the argument must be set; IsFlagSet(IssueBinFlags.None) is always true
            // because x & 0 == 0.
            return (_flags & flag) == flag;
        }

        public bool IsCommitted { get { return _isCommitted; } }

        internal void ReplaceStation(STATION station)
        {
            _station = station;
            // Stock and serialized settings come from the station, so all rules run again against
            // the new one.
            ValidationRules.CheckRules();
        }

        internal void MarkCommitted()
        {
            _isCommitted = true;
        }

        public string ErrorMessage { get; set; }

        public IList<KitEssence> KitComponentList { get { return _kitComponentList; } }

        /// <summary>
        /// The employee the line is issued to (the manager's employee).
        /// </summary>
        internal string EmployeeID
        {
            get { return _employeeID; }
            set
            {
                _employeeID = value;
                // The limit check depends on the employee, so the Quantity rules run again.
                ValidationRules.CheckRules("Quantity");
            }
        }

        /// <summary>
        /// A line whose usage was not chosen is consumed by the issued bin itself.
        /// </summary>
        public void SetDefaultUsageType()
        {
            UsageType = UsageType.Consumable;
            UsageCribBin = null;
        }

        #endregion

        #region Rules

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(QuantityInStock, "Quantity");
            // Given priority 1, the item-limit check sits behind QuantityInStock at the default
            // priority.
            ValidationRules.AddRule(checkitemlimits, "Quantity", 1);
            ValidationRules.AddRule(SerialIdRequired, "SerialID");
            ValidationRules.AddRule(lotnumberrequired, "LotNo");
        }

        static bool QuantityInStock(object target, RuleArgs e)
        {
            IssueBin bin = (IssueBin)target;
            // Checked in order: positive, within stock, then one at a time for serialized bins.
            // Quantity 5 with 3 on hand fails on stock; a serialized line of 2 fails even with
            // stock.
            if (bin.Quantity <= 0)
                return StockHelper.RuleFails(e, "The quantity must be greater than zero.");
            if (bin.Quantity > bin.BinQuantity)
                return StockHelper.RuleFails(e, string.Format("Insufficient stock in bin '{0}': {1} on hand.", bin.CribBin, bin.BinQuantity));
            if (bin._station.IsSerialized && bin.Quantity != 1)
                return StockHelper.RuleFails(e, "A serialized item is issued one at a time.");
            return true;
        }

        static bool SerialIdRequired(object target, RuleArgs e)
        {
            IssueBin bin = (IssueBin)target;
            // Non-serialized bins always pass. A serialized bin needs a serial that exists, sits
            // in this bin (case-insensitive match) and is checked in.
            if (!bin._station.IsSerialized)
                return true;
            if (string.IsNullOrEmpty(bin.SerialID))
                return StockHelper.RuleFails(e, string.Format("A serial ID is required for bin '{0}'.", bin.CribBin));
            ItemSerial serial = bin.ItemSerialObject;
            if (serial == null || !string.Equals(serial.CribBin, bin.CribBin, StringComparison.OrdinalIgnoreCase))
                return StockHelper.RuleFails(e, string.Format("Serial ID '{0}' is not in bin '{1}'.", bin.SerialID, bin.CribBin));
            if (serial.Status.GetValueOrDefault() != (int)GaugeStatuses.CheckedIn)
                return StockHelper.RuleFails(e, string.Format("Serial ID '{0}' is not checked in.", bin.SerialID));
            return true;
        }

        /// <summary>
        /// A lot-tracked bin needs the lot the quantity comes from.
        /// </summary>
        static bool lotnumberrequired(object target, RuleArgs e)
        {
            IssueBin bin = (IssueBin)target;
            // The pass or fail decision and its message come from StockHelper.LotNumberGiven.
            return StockHelper.LotNumberGiven(e, bin._station.IsTrackLotNumber, bin.LotNo, bin.ItemNumber);
        }

        /// <summary>
        /// The quantity, with what the employee took of the item within the limit's interval, may
        /// not pass an item limit of one of the employee's crafts, unless an override is given.
        /// </summary>
        static bool checkitemlimits(object target, RuleArgs e)
        {
            IssueBin bin = (IssueBin)target;
            // Passes with no employee, or with a quantity of zero or less, which QuantityInStock
            // already reports.
            if (string.IsNullOrEmpty(bin._employeeID) || bin.Quantity <= 0)
                return true;
            if (bin._itemLimitOverride != null && bin._itemLimitOverride.IsAuthorized)
                return true;
            // A null message means the quantity fits every limit.
            string message = ItemLimitChecker.Check(bin._employeeID, bin.ItemNumber, bin.Quantity);
            if (message != null)
                return StockHelper.RuleFails(e, message);
            return true;
        }

        #endregion
    }

    internal static class ItemLimitChecker
    {
        /// <summary>
        /// Null when the quantity fits every item limit of the employee's crafts, else why not.
        /// </summary>
        internal static string Check(string employeeId, string itemNumber, int quantity)
        {
            // Limits for this item from every craft the employee belongs to.
            IList<ITEMLIMIT> limits = WORMapperBusinessBase<ITEMLIMIT>.GetList(
                "ITEMNUMBER={0} AND CRAFTCODE IN (SELECT CRAFTCODE FROM EMPLOYEECRAFT WHERE EMPLOYEEID={1})",
                string.Empty, itemNumber, employeeId);
            foreach (ITEMLIMIT limit in limits)
            {
                // A limit row with no value sets no limit and is skipped.
                if (!limit.ItemLimit.HasValue)
                    continue;
                int days = limit.ItemLimitInterval.GetValueOrDefault();
                // A positive interval sets the window (7 gives the last 7 days); zero or null
                // counts every issue ever made.
                DateTime since = days > 0 ? StockHelper.Now.AddDays(-days) : DateTime.MinValue;
                int issued = WORMapperBusinessBase<TRANS>.Sum<int>("Quantity",
                    "TYPEDESCRIPTION='ISSUE' AND ITEM={0} AND ISSUEDTO={1} AND TRANSDATE >= {2}", itemNumber, employeeId, since);
                // Fails on the first limit exceeded: limit 10 with 8 issued rejects 3 (11 > 10)
                // but accepts 2 (exactly 10).
                if (issued + quantity > limit.ItemLimit.Value)
                    return string.Format("Item limit exceeded for item '{0}': {1} allowed, {2} already issued to {3}.",
                        itemNumber, limit.ItemLimit.Value, issued, employeeId);
            }
            return null;
        }
    }

    /// <summary>
    /// The lines to issue.
    /// </summary>
    [Serializable]
    public class IssuePickList : Csla.EditableRootListBase<IssueBin>
    {
        public class AddBinEventArgs : EventArgs
        {
            public AddBinEventArgs(IssueBin bin) { NewObject = bin; }
            public IssueBin NewObject { get; private set; }
        }

        public delegate void AddBinEventHandler(object sender, AddBinEventArgs args);

        /// <summary>
        /// Not serialized, so after deserialization no handlers remain until they are added again.
        /// </summary>
        [NonSerialized] AddBinEventHandler _onAddBin;
        /// <summary>
        /// Its EmployeeID is copied onto the lines for the item-limit rule.
        /// </summary>
        IssueManager _manager;

        public IssuePickList()
        {
            // New lines do not come from the list's own add-new path; AddBin and AddSerialId
            // create them.
            AllowNew = false;
        }

        public event AddBinEventHandler OnAddBin
        {
            add { _onAddBin += value; }
            remove { _onAddBin -= value; }
        }

        /// <summary>
        /// The manager of the issue (its employee is checked against item limits).
        /// </summary>
        public IssueManager Manager
        {
            get { return _manager; }
            set
            {
                _manager = value;
                // Pushes the employee onto existing lines and reruns their Quantity rules; a null
                // manager clears it. A later change to the manager's EmployeeID reaches lines only
                // through Recheck or a new Manager assignment.
                foreach (IssueBin bin in this)
                    bin.EmployeeID = value == null ? null : value.EmployeeID;
            }
        }

        string ManagerEmployeeID
        {
            get { return _manager == null ? null : _manager.EmployeeID; }
        }

        public IssueBin AddBin(STATION station)
        {
            return AddBin(station, false);
        }

        /// <summary>
        /// Adds a line for the bin (for a work order task the usage is left to the caller).
        /// </summary>
        public IssueBin AddBin(STATION station, bool forWorkOrder)
        {
            IssueBin bin = IssueBin.Create(station, ManagerEmployeeID);
            // Without forWorkOrder the line gets Consumable usage and no usage bin.
            if (!forWorkOrder)
                bin.SetDefaultUsageType();
            Add(bin);
            // The event fires after the line is already in the list.
            if (_onAddBin != null)
                _onAddBin(this, new AddBinEventArgs(bin));
            return bin;
        }

        /// <summary>
        /// Adds a line for a serial in its bin; with setExisting a line of the same item that has
        /// no serial yet takes it instead.
        /// </summary>
        public IssueBin AddSerialId(ItemSerial serial, bool setExisting)
        {
            // With setExisting, the first serialized line of the item that has no serial is
            // reused. Otherwise a new line is added for the serial's bin, and null comes back if
            // that bin cannot be loaded.
            IssueBin bin = setExisting ? FindSerializedItem(serial.ItemNumber, false) : null;
            if (bin == null)
            {
                STATION station = WORMapperBusinessBase<STATION>.Get(serial.CribBin);
                if (station == null)
                    return null;
                bin = AddBin(station);
            }
            // The serial is set directly and the quantity forced to 1, as QuantityInStock demands
            // for serialized bins.
            bin.ItemSerialObject = serial;
            bin.Quantity = 1;
            return bin;
        }

        /// <summary>
        /// A line is not saved on its own (it is issued by the manager): saving it only closes
        /// its edit and checks it again.
        /// </summary>
        public override IssueBin SaveItem(int index)
        {
            IssueBin bin = this[index];
            // An open edit is applied so the line is left with no pending edit; nothing is written
            // to the database.
            if (bin.DebugGetEditLevel > 0)
                bin.ApplyEdit();
            bin.RecheckRules();
            return bin;
        }

        public IssueBin FindCribBin(string cribBin)
        {
            return this.FirstOrDefault(b => string.Equals(b.CribBin, cribBin, StringComparison.OrdinalIgnoreCase));
        }

        public IssueBin FindItem(string itemNumber, int start, ref int index)
        {
            // A negative start counts as 0. The index is set only on a match, so a caller can
            // continue from index + 1.
            for (int i = Math.Max(start, 0); i < Count; i++)
                if (string.Equals(this[i].ItemNumber, itemNumber, StringComparison.OrdinalIgnoreCase))
                {
                    index = i;
                    return this[i];
                }
            return null;
        }

        public IssueBin FindSerialId(string serialId)
        {
            // An empty serial matches nothing, so lines without a serial are never returned.
            return string.IsNullOrEmpty(serialId) ? null
                : this.FirstOrDefault(b => string.Equals(b.SerialID, serialId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A line of the serialized item: with hasSerialId false one that has no serial yet.
        /// </summary>
        public IssueBin FindSerializedItem(string itemNumber, bool hasSerialId)
        {
            // hasSerialId false matches a line with no serial yet; true matches one that has a
            // serial.
            return this.FirstOrDefault(b => string.Equals(b.ItemNumber, itemNumber, StringComparison.OrdinalIgnoreCase)
                && b.StationObject.IsSerialized && string.IsNullOrEmpty(b.SerialID) != hasSerialId);
        }

        public IssueBin Find(Predicate<IssueBin> match)
        {
            return this.FirstOrDefault(b => match(b));
        }

        public int GetTotalCribBinIssueQty(string cribBin)
        {
            // Includes committed lines: lines of 2 and 3 in the same bin give 5.
            return this.Where(b => string.Equals(b.CribBin, cribBin, StringComparison.OrdinalIgnoreCase)).Sum(b => b.Quantity);
        }

        public bool AllItemsCommitted
        {
            // True for an empty list.
            get { return this.All(b => b.IsCommitted); }
        }

        public new bool IsValid
        {
            // Committed lines count as valid, so only waiting lines can make the list invalid; an
            // empty list is valid.
            get { return this.All(b => b.IsCommitted || b.IsValid); }
        }

        /// <summary>
        /// Checks every line again (stock may have changed).
        /// </summary>
        public void Recheck()
        {
            foreach (IssueBin bin in this)
            {
                // Each line first takes the manager's current employee so the limit rule checks
                // the right person.
                bin.EmployeeID = ManagerEmployeeID;
                bin.RecheckRules();
            }
        }

        /// <summary>
        /// After a line was issued its bin is read again so the next lines see the stock left.
        /// </summary>
        public void PostTransactionRefresh(int index)
        {
            // An index outside the list, or a bin that cannot be reloaded, leaves the lines
            // unchanged.
            if (index < 0 || index >= Count)
                return;
            string cribBin = this[index].CribBin;
            STATION fresh = WORMapperBusinessBase<STATION>.Get(cribBin);
            if (fresh == null)
                return;
            // Only uncommitted lines of the same bin (case-insensitive match) get the reloaded
            // station. If the bin had 5, 3 were issued and another line asks for 4, that line now
            // fails with 2 on hand.
            foreach (IssueBin bin in this.Where(b => !b.IsCommitted && string.Equals(b.CribBin, cribBin, StringComparison.OrdinalIgnoreCase)))
                bin.ReplaceStation(fresh);
        }
    }
}
