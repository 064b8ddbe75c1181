/*
 * Records stock coming back to the crib and a few related issue-screen checks.
 * ReturnManager.Create links a manager with its ReturnPickList. Callers list open checkouts
 * through GetFilteredCheckoutList, add lines from checkouts or bins, then call Update with one
 * TransactionContext. Update hands each uncommitted line to ReturnBin.Return together with the
 * manager, which supplies the employee and user fields. Each line rechecks its checkout, posts
 * through StockHelper, reduces or deletes the checkout, sets the serial's status and marks itself
 * committed, so later Update calls skip it. TransactionCanceller reverses a posted transaction by
 * a sign table, ItemLimitOverride checks an authorizing employee, ReservationSelector builds a
 * reservation query and TransLimitHelper checks a line count against a setting.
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

namespace ValviVik.CribMaster.BOL.Managers.IssueManager
{
    /// <summary>
    /// What a return does with the returned quantity: Issued/Return put it back into a bin and
    /// close the employee's checkout; New puts never-issued stock into a bin; Scrap closes the
    /// checkout without stock coming back.
    /// </summary>
    public enum ReturnCodes
    {
        /// <summary>
        /// Issued is never kept on a line: ReturnBin.Create turns it into Return, so a line's
        /// Action is New, Return or Scrap.
        /// </summary>
        Issued = 0,
        New = 1,
        Return = 2,
        Scrap = 3
    }

    /// <summary>
    /// Returns stock to the crib (job "Return items"). All lines of the return list are written in
    /// one database transaction: a RETN (RETNW for new stock) transaction per line, the bin's
    /// quantity back up, the employee's checkout reduced or closed and a returned serial checked in.
    /// </summary>
    [Serializable]
    public class ReturnManager : TransactionableObject<ReturnManager>, IBatchId
    {
        /// <summary>
        /// Employee whose checkouts are listed; it is also written as IssuedTo for lines that carry
        /// no employee of their own, such as new-stock lines.
        /// </summary>
        string _employeeID;
        string _serialID;
        /// <summary>
        /// Copied onto every transaction this return posts, so all lines of one return share the
        /// same values.
        /// </summary>
        string _user1, _user2, _user3, _user4, _user5, _user6;
        /// <summary>
        /// When false, checkout lists are limited to bins of the current crib.
        /// </summary>
        bool _allCribs;
        int? _batchId;
        /// <summary>
        /// Created together with the manager; Create sets its back reference.
        /// </summary>
        ReturnPickList _returnList = new ReturnPickList();

        protected ReturnManager()
        {
        }

        /// <summary>
        /// Builds a manager from outside and sets the list's Manager back reference, which the
        /// protected constructor does not do.
        /// </summary>
        public new static ReturnManager Create()
        {
            ReturnManager mgr = new ReturnManager();
            mgr._returnList.Manager = mgr;
            return mgr;
        }

        public string EmployeeID { get { return _employeeID; } set { SetProperty("EmployeeID", ref _employeeID, value); } }
        public string SerialID { get { return _serialID; } set { SetProperty("SerialID", ref _serialID, value); } }
        public string User1 { get { return _user1; } set { SetProperty("User1", ref _user1, value); } }
        public string User2 { get { return _user2; } set { SetProperty("User2", ref _user2, value); } }
        public string User3 { get { return _user3; } set { SetProperty("User3", ref _user3, value); } }
        public string User4 { get { return _user4; } set { SetProperty("User4", ref _user4, value); } }
        public string User5 { get { return _user5; } set { SetProperty("User5", ref _user5, value); } }
        public string User6 { get { return _user6; } set { SetProperty("User6", ref _user6, value); } }

        public bool AllCribs { get { return _allCribs; } set { SetProperty("AllCribs", ref _allCribs, value); } }

        /// <summary>
        /// Read from the context on each access, so it follows the crib current at the time of the
        /// call, not at creation.
        /// </summary>
        public int CurrentCrib { get { return ContextHelper.CurrentCrib; } }

        /// <summary>
        /// Assigned directly rather than through SetProperty, unlike the other properties.
        /// </summary>
        public int? BatchId { get { return _batchId; } set { _batchId = value; } }

        public ReturnPickList ReturnList { get { return _returnList; } }

        public override bool IsValid
        {
            // Both the manager's own rules and those of every uncommitted line must pass;
            // committed lines no longer count.
            get { return base.IsValid && _returnList.IsValid; }
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(EmployeeExists, "EmployeeID");
        }

        /// <summary>
        /// An empty employee passes; only a given ID that the employee cache cannot find fails.
        /// </summary>
        static bool EmployeeExists(object target, RuleArgs e)
        {
            ReturnManager mgr = (ReturnManager)target;
            if (!string.IsNullOrEmpty(mgr.EmployeeID) && WxUser.SecurityManager.Global.GetCachedEmployee(mgr.EmployeeID) == null)
                return StockHelper.RuleFails(e, string.Format("Employee '{0}' does not exist.", mgr.EmployeeID));
            return true;
        }

        /// <summary>
        /// The checkouts offered for return: of the employee and/or serial given, in the current
        /// crib's area unless all cribs. Empty when neither employee nor serial is given.
        /// </summary>
        public SQLFilterBuilder GetCheckOutListFilter()
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();
            // Leaving the filter empty makes GetFilteredCheckoutList return nothing, instead of a
            // query over every checkout.
            if (string.IsNullOrEmpty(EmployeeID) && string.IsNullOrEmpty(SerialID))
                return filter;
            if (!string.IsNullOrEmpty(EmployeeID))
                filter.AppendFormat("EMPLOYEE={0}", EmployeeID);
            if (!string.IsNullOrEmpty(SerialID))
                filter.AppendWhereSQL(filter.IsEmpty ? string.Empty : "AND", "SERIALID={0}", SerialID);
            if (!AllCribs)
                filter.AppendWhereSQL("AND", "CRIBBIN IN (SELECT CRIBBIN FROM STATION WHERE CRIB={0})", CurrentCrib);
            return filter;
        }

        public IList<CHECKOUT> GetFilteredCheckoutList()
        {
            SQLFilterBuilder filter = GetCheckOutListFilter();
            // Guards against running a query with no condition.
            if (filter.IsEmpty)
                return new List<CHECKOUT>();
            string where;
            object[] parameters = filter.Parameters;
            where = filter.GetFilterString();
            // Oldest issue first.
            return WORMapperBusinessBase<CHECKOUT>.GetList(where, "DATEISSUED", parameters);
        }

        public override void Update(TransactionContext transaction)
        {
            // Lines committed by an earlier Update are skipped, so calling Update again writes
            // only the remaining lines.
            foreach (ReturnBin bin in _returnList.Where(b => !b.IsCommitted))
            {
                // Lines run in list order. A line that fails validation throws before its own
                // writes, but after earlier lines have already written into the same transaction.
                if (!bin.IsValid)
                    throw new ValidationExceptionEx(bin);
                bin.Return(transaction, this);
            }
        }
    }

    /// <summary>
    /// One line of a return.
    /// </summary>
    [Serializable]
    public class ReturnBin : TransactionableObject<ReturnBin>
    {
        /// <summary>
        /// Zero for new-stock lines, which makes Return skip the checkout lookup and update.
        /// </summary>
        int _checkoutRecordId;
        string _cribBin;
        string _itemNumber;
        int _quantity;
        /// <summary>
        /// Upper bound for Quantity: the checked-out quantity when the line was made, or
        /// int.MaxValue for new stock.
        /// </summary>
        int _maxQuantity;
        int? _usage;
        int? _lotNo;
        string _transReasonCode;
        string _serialID;
        /// <summary>
        /// The checkout's employee. It is null for new stock, and Return then falls back to the
        /// manager's EmployeeID.
        /// </summary>
        string _issuedTo;
        ReturnCodes _action;
        /// <summary>
        /// Set only at the end of Return, after all writes for the line have been made.
        /// </summary>
        bool _isCommitted;

        protected ReturnBin()
        {
        }

        /// <summary>
        /// Makes a line that returns the checkout's full quantity by default. A checkout without a
        /// quantity gives 0, which QuantityValid rejects. Rules run at once, so IsValid is correct
        /// before any property is set.
        /// </summary>
        internal static ReturnBin Create(CHECKOUT checkout, ReturnCodes code)
        {
            ReturnBin bin = new ReturnBin();
            bin._checkoutRecordId = checkout.Id;
            bin._cribBin = checkout.CribBin;
            bin._itemNumber = checkout.Item;
            bin._quantity = checkout.Quantity.GetValueOrDefault();
            bin._maxQuantity = bin._quantity;
            bin._lotNo = checkout.LotNo;
            bin._serialID = checkout.SerialID;
            bin._issuedTo = checkout.Employee;
            bin._action = code == ReturnCodes.Issued ? ReturnCodes.Return : code;
            bin.ValidationRules.CheckRules();
            return bin;
        }

        /// <summary>
        /// A line for stock that was never issued: one unit into the given bin, with no checkout,
        /// no serial, no issued-to employee and no quantity limit.
        /// </summary>
        internal static ReturnBin Create(STATION station)
        {
            ReturnBin bin = new ReturnBin();
            bin._cribBin = station.CribBin;
            bin._itemNumber = station.Item;
            bin._quantity = 1;
            bin._maxQuantity = int.MaxValue;
            bin._action = ReturnCodes.New;
            bin.ValidationRules.CheckRules();
            return bin;
        }

        public int CheckoutRecordId { get { return _checkoutRecordId; } }

        /// <summary>
        /// The bin the quantity goes back into (a bin of the same item).
        /// </summary>
        public string CribBin { get { return _cribBin; } set { SetProperty("CribBin", ref _cribBin, value); } }

        public string ItemNumber { get { return _itemNumber; } }

        public ItemTypes ItemType
        {
            // Reads the item on each access and returns the first type, in the order
            // Enum.GetValues yields them (ascending value), that the item reports. A missing item
            // or no match gives Expendable.
            get
            {
                INVENTRY item = WORMapperBusinessBase<INVENTRY>.Get(_itemNumber);
                foreach (ItemTypes t in Enum.GetValues(typeof(ItemTypes)))
                    if (item != null && item.IsItemType(t))
                        return t;
                return ItemTypes.Expendable;
            }
        }

        public int Quantity { get { return _quantity; } set { SetProperty("Quantity", ref _quantity, value); } }

        public int? Usage { get { return _usage; } set { SetProperty("Usage", ref _usage, value); } }

        public int? LotNo { get { return _lotNo; } set { SetProperty("LotNo", ref _lotNo, value); } }

        public string TransReasonCode { get { return _transReasonCode; } set { SetProperty("TransReasonCode", ref _transReasonCode, value); } }

        public string SerialID { get { return _serialID; } }

        public ItemSerial ItemSerialObject
        {
            // Fetched anew on each access.
            get { return string.IsNullOrEmpty(_serialID) ? null : WORMapperBusinessBase<ItemSerial>.Get(_serialID); }
        }

        /// <summary>
        /// The kit bill of materials of a returned kit serial (checked on return); null otherwise.
        /// </summary>
        public KitManager.KitBOM KitBOM
        {
            get
            {
                // Needs both a serial and the Kit type; the type check reads the item record each
                // time.
                if (string.IsNullOrEmpty(_serialID) || ItemType != ItemTypes.Kit)
                    return null;
                // Queried anew on each access from the line's item, bin, quantity and serial.
                return KitManager.KitBOM.Get(new KitManager.KitBOM.Criteria(_itemNumber, _cribBin, _quantity, _serialID) { Explode = true });
            }
        }

        public ReturnCodes Action { get { return _action; } }

        public bool IsCommitted { get { return _isCommitted; } }

        /// <summary>
        /// The bins of the item in the current crib that the quantity may go back into.
        /// </summary>
        public IList<STATION> ReturnToCribBinList()
        {
            // Always limited to the current crib, whatever the manager's AllCribs says, and sorted
            // by bin.
            return WORMapperBusinessBase<STATION>.GetList("ITEM={0} AND CRIB={1}", "CRIBBIN", _itemNumber, ContextHelper.CurrentCrib);
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(QuantityValid, "Quantity");
            ValidationRules.AddRule(CribBinValid, "CribBin");
            ValidationRules.AddRule(ReasonRequired, "TransReasonCode");
            ValidationRules.AddRule(lotnumberrequired, "LotNo");
        }

        /// <summary>
        /// A lot-tracked bin needs the lot the quantity goes back to.
        /// </summary>
        static bool lotnumberrequired(object target, RuleArgs e)
        {
            ReturnBin bin = (ReturnBin)target;
            // With no bin given, the station stays null and the bin counts as not lot-tracked.
            STATION station = string.IsNullOrEmpty(bin.CribBin) ? null : WORMapperBusinessBase<STATION>.Get(bin.CribBin);
            return StockHelper.LotNumberGiven(e, station != null && station.IsTrackLotNumber, bin.LotNo, bin.ItemNumber);
        }

        static bool QuantityValid(object target, RuleArgs e)
        {
            ReturnBin bin = (ReturnBin)target;
            // Example: a checkout of 5 allows 1 to 5. A quantity of 0 fails here, and 7 fails the
            // next test with "Only 5 of item ...".
            if (bin.Quantity <= 0)
                return StockHelper.RuleFails(e, "The quantity must be greater than zero.");
            if (bin.Quantity > bin._maxQuantity)
                return StockHelper.RuleFails(e, string.Format("Only {0} of item '{1}' are checked out.", bin._maxQuantity, bin.ItemNumber));
            // A serialized line must be exactly one unit.
            if (!string.IsNullOrEmpty(bin._serialID) && bin.Quantity != 1)
                return StockHelper.RuleFails(e, "A serial ID is returned one at a time.");
            return true;
        }

        static bool CribBinValid(object target, RuleArgs e)
        {
            ReturnBin bin = (ReturnBin)target;
            // Scrapped quantity goes into no bin, so the bin is not checked.
            if (bin.Action == ReturnCodes.Scrap)
                return true;
            STATION station = string.IsNullOrEmpty(bin.CribBin) ? null : WORMapperBusinessBase<STATION>.Get(bin.CribBin);
            if (station == null)
                return StockHelper.RuleFails(e, string.Format("Crib bin '{0}' does not exist.", bin.CribBin));
            // Item numbers are compared ignoring case.
            if (!string.Equals(station.Item, bin.ItemNumber, StringComparison.OrdinalIgnoreCase))
                return StockHelper.RuleFails(e, string.Format("Crib bin '{0}' does not hold item '{1}'.", bin.CribBin, bin.ItemNumber));
            return true;
        }

        static bool ReasonRequired(object target, RuleArgs e)
        {
            ReturnBin bin = (ReturnBin)target;
            // Only scrap lines need a reason. Other lines may carry one, and Return copies it to
            // the transaction detail.
            if (bin.Action == ReturnCodes.Scrap && string.IsNullOrEmpty(bin.TransReasonCode))
                return StockHelper.RuleFails(e, "A reason code is required to scrap a returned item.");
            return true;
        }

        internal void Return(TransactionContext transaction, ReturnManager mgr)
        {
            CHECKOUT checkout = null;
            // Re-reads the checkout inside the transaction and stops the whole return if the
            // checkout is gone or now holds less. Example: a line made for 5, another return took
            // 3, so the checkout holds 2 and returning 5 throws.
            if (_checkoutRecordId != 0)
            {
                checkout = WORMapperBusinessBase<CHECKOUT>.Get(_checkoutRecordId);
                if (checkout == null || checkout.Quantity.GetValueOrDefault() < _quantity)
                    throw new InvalidOperationException(string.Format("The checkout of item '{0}' is no longer open for {1}.", _itemNumber, _quantity));
            }

            // A scrap is booked against the bin the checkout came from; other actions use the
            // line's chosen bin.
            STATION station = StockHelper.GetStation(_action == ReturnCodes.Scrap && checkout != null ? checkout.CribBin : _cribBin);
            string type = _action == ReturnCodes.New ? "RETNW" : (_action == ReturnCodes.Scrap ? "SCRAP" : "RETN");
            TRANS trans = StockHelper.NewTrans(station, type, _quantity);
            // The checkout's employee first, otherwise the manager's employee.
            trans.IssuedTo = _issuedTo ?? mgr.EmployeeID;
            trans.SerialID = _serialID;
            trans.LotNo = _lotNo;
            trans.TransUsage = _usage;
            trans.User1 = mgr.User1; trans.User2 = mgr.User2; trans.User3 = mgr.User3;
            trans.User4 = mgr.User4; trans.User5 = mgr.User5; trans.User6 = mgr.User6;
            // The detail's reason code is replaced only when a reason is given.
            if (!string.IsNullOrEmpty(_transReasonCode))
                trans.NewOrMostRecentDetail.TransReasonCode = _transReasonCode;
            // A scrap posts 0 to the bin so no stock comes back, while the transaction itself
            // still carries the line's quantity.
            StockHelper.Post(transaction, station, trans, _action == ReturnCodes.Scrap ? 0 : _quantity, mgr);

            if (checkout != null)
            {
                // Example: from a checkout of 5, returning 3 leaves 2 and updates the row;
                // returning 5 leaves 0 and deletes it.
                int left = checkout.Quantity.GetValueOrDefault() - _quantity;
                if (left <= 0)
                    WORMapperBusinessBase<CHECKOUT>.Delete(transaction, (object)checkout.Id);
                else
                {
                    checkout.Quantity = (short)left;
                    checkout.Update(transaction);
                }
            }

            // A returned serial is checked in at the bin it went to; a scrapped serial gets
            // Scrapped status and no bin.
            if (!string.IsNullOrEmpty(_serialID))
                StockHelper.SetSerialStatus(transaction, _serialID,
                    _action == ReturnCodes.Scrap ? GaugeStatuses.Scrapped : GaugeStatuses.CheckedIn,
                    _action == ReturnCodes.Scrap ? null : station.CribBin, null);
            // Set last, so a line that throws part way stays uncommitted.
            _isCommitted = true;
        }
    }

    /// <summary>
    /// The lines of a return.
    /// </summary>
    [Serializable]
    public class ReturnPickList : List<ReturnBin>
    {
        /// <summary>
        /// Back reference to the owning manager, set by ReturnManager.Create.
        /// </summary>
        internal ReturnManager Manager { get; set; }

        /// <summary>
        /// Adds a line returning (part of) a checkout; a checkout already on the list is not added
        /// again.
        /// </summary>
        public ReturnBin Add(CHECKOUT checkout, ReturnCodes code)
        {
            // Matches by checkout id among uncommitted lines. When a match is found, that line
            // comes back unchanged and the given code is ignored. A committed line for the same
            // checkout does not block a new one.
            ReturnBin bin = this.FirstOrDefault(b => b.CheckoutRecordId == checkout.Id && !b.IsCommitted);
            if (bin != null)
                return bin;
            bin = ReturnBin.Create(checkout, code);
            Add(bin);
            return bin;
        }

        /// <summary>
        /// Adds a line returning new (never issued) stock into a bin.
        /// </summary>
        public ReturnBin Add(STATION station)
        {
            // No duplicate check: each call adds another one-unit line, even for a bin already on
            // the list.
            ReturnBin bin = ReturnBin.Create(station);
            Add(bin);
            return bin;
        }

        public int CommittedItemCount
        {
            // Counts lines written so far, across several Update calls.
            get { return this.Count(b => b.IsCommitted); }
        }

        public bool AllItemsCommitted
        {
            // Also true for an empty list.
            get { return this.All(b => b.IsCommitted); }
        }

        public bool IsValid
        {
            // Committed lines are skipped, and an empty list is valid.
            get { return this.All(b => b.IsCommitted || b.IsValid); }
        }
    }

    /// <summary>
    /// Checks the optional per-transaction line limit.
    /// </summary>
    public static class TransLimitHelper
    {
        /// <summary>
        /// True when the number of lines may go in one transaction. Over the limit the message
        /// says why (false); near it a warning is given.
        /// </summary>
        public static bool ApplyTransactionLimits(int count, out string message, out string warnings)
        {
            message = string.Empty;
            warnings = string.Empty;
            // A missing setting reads as 0.
            int limit = GlobalSettingsCache.Get("Options", "MaxTransactionLines", 0);
            // Zero or less means no limit.
            if (limit <= 0)
                return true;
            // Example with a limit of 50: 51 lines fail with a message, exactly 50 pass with a
            // warning, and 49 pass with neither.
            if (count > limit)
            {
                message = string.Format("A transaction may hold at most {0} lines; {1} were given.", limit, count);
                return false;
            }
            if (count == limit)
                warnings = string.Format("The transaction holds the maximum of {0} lines.", limit);
            return true;
        }
    }

    /// <summary>
    /// Cancels a transaction: writes a CANCL transaction that undoes its effect on the bin (and
    /// the checkout of an issue). A transaction is cancelled only once.
    /// </summary>
    [Serializable]
    public class TransactionCanceller : TransactionableObject<TransactionCanceller>
    {
        /// <summary>
        /// Sign of each type's effect on bin stock; its keys are also the only types CanCancel
        /// accepts. Update posts the opposite sign times the quantity, so cancelling a RETN of 4
        /// posts -4 and cancelling an ISSUE of 3 posts +3.
        /// </summary>
        static readonly Dictionary<string, int> BinSign = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "ISSUE", -1 }, { "RETN", 1 }, { "RETNW", 1 }, { "RECVE", 1 }, { "ADJUS", 1 }
        };

        TRANS _trans;

        protected TransactionCanceller()
        {
        }

        /// <summary>
        /// Rules are checked at creation, so IsValid tells at once whether the transaction can be
        /// cancelled.
        /// </summary>
        public static TransactionCanceller Create(TRANS trans)
        {
            TransactionCanceller canceller = new TransactionCanceller { _trans = trans };
            canceller.ValidationRules.CheckRules();
            return canceller;
        }

        protected override void AddBusinessRules()
        {
            // Registered under no property because it judges the object as a whole.
            ValidationRules.AddRule(CanCancel, string.Empty);
        }

        static bool CanCancel(object target, RuleArgs e)
        {
            TRANS trans = ((TransactionCanceller)target)._trans;
            if (trans == null || trans.TypeDescription == null || !BinSign.ContainsKey(trans.TypeDescription))
                return StockHelper.RuleFails(e, "Only issue, return, receipt and adjustment transactions can be cancelled.");
            // A cancellation is recognized by a CANCL row whose RELATEDKEY holds this
            // transaction's number. Update writes exactly that, so a second cancel of the same
            // transaction fails here.
            if (WORMapperBusinessBase<TRANS>.Count("TYPEDESCRIPTION='CANCL' AND RELATEDKEY={0}", trans.Transnumber.ToString()) > 0)
                return StockHelper.RuleFails(e, string.Format("Transaction {0} is already cancelled.", trans.Transnumber));
            return true;
        }

        public override void Update(TransactionContext transaction)
        {
            // Expects the rules to have passed, because BinSign is indexed directly by the
            // transaction's type below.
            STATION station = StockHelper.GetStation(_trans.CribBin);
            int qty = _trans.Quantity.GetValueOrDefault();
            TRANS cancel = StockHelper.NewTrans(station, "CANCL", qty);
            cancel.RelatedKey = _trans.Transnumber.ToString();
            cancel.IssuedTo = _trans.IssuedTo;
            cancel.SerialID = _trans.SerialID;
            // Cost is negated so the original and the cancel net to zero.
            cancel.Cost = -_trans.Cost.GetValueOrDefault();
            StockHelper.Post(transaction, station, cancel, -BinSign[_trans.TypeDescription] * qty, null);

            // Only an issue created a checkout, so only its cancellation reduces one.
            if (string.Equals(_trans.TypeDescription, "ISSUE", StringComparison.OrdinalIgnoreCase))
            {
                // Takes the most recent checkout of that employee and bin, not a row tied to the
                // transaction itself. If none is found, only the bin is corrected.
                CHECKOUT checkout = WORMapperBusinessBase<CHECKOUT>.GetFirst("EMPLOYEE={0} AND CRIBBIN={1}", "DATEISSUED DESC", _trans.IssuedTo, _trans.CribBin);
                if (checkout != null)
                {
                    // Example: latest checkout of 5 and a cancelled issue of 2 leaves 3; a
                    // cancelled issue of 5 or more deletes the row.
                    int left = checkout.Quantity.GetValueOrDefault() - qty;
                    if (left <= 0)
                        WORMapperBusinessBase<CHECKOUT>.Delete(transaction, (object)checkout.Id);
                    else
                    {
                        checkout.Quantity = (short)left;
                        checkout.Update(transaction);
                    }
                }
                // The serial of a cancelled issue is checked back in at the issuing bin.
                if (!string.IsNullOrEmpty(_trans.SerialID))
                    StockHelper.SetSerialStatus(transaction, _trans.SerialID, GaugeStatuses.CheckedIn, station.CribBin, null);
            }
        }
    }

    /// <summary>
    /// Overrides an item limit of one issue line: valid when the overriding employee exists, gives
    /// the right password and holds the override permission.
    /// </summary>
    [Serializable]
    public class ItemLimitOverride : TransactionableObject<ItemLimitOverride>
    {
        /// <summary>
        /// Permission checked for the crib of the bin whose limit is overridden.
        /// </summary>
        public const string OverridePermission = "Transaction:Override Item Limits";

        string _overrideEmployeeID;
        string _overrideEmployeePassword;
        /// <summary>
        /// Bin of the issue line. It is null when no line was given, and the current crib is then
        /// used for the permission check.
        /// </summary>
        string _cribBin;

        protected ItemLimitOverride()
        {
        }

        public static ItemLimitOverride Create(IssueBin bin)
        {
            ItemLimitOverride result = new ItemLimitOverride();
            result.Initialize(bin);
            return result;
        }

        /// <summary>
        /// Can be called again to point the override at another line; rules are rerun each time.
        /// </summary>
        public void Initialize(IssueBin bin)
        {
            _cribBin = bin == null ? null : bin.CribBin;
            ValidationRules.CheckRules();
        }

        public string OverrideEmployeeID
        {
            get { return _overrideEmployeeID; }
            set { SetProperty("OverrideEmployeeID", ref _overrideEmployeeID, value); }
        }

        public string OverrideEmployeePassword
        {
            get { return _overrideEmployeePassword; }
            set { SetProperty("OverrideEmployeePassword", ref _overrideEmployeePassword, value); }
        }

        public string OverrideEmployeeName
        {
            get
            {
                EMPLOYEE emp = WxUser.SecurityManager.Global.GetCachedEmployee(_overrideEmployeeID);
                // Empty when the cache finds no employee for the ID.
                return emp == null ? string.Empty : emp.Name;
            }
        }

        /// <summary>
        /// The override applies once the employee, password and permission all check out.
        /// </summary>
        internal bool IsAuthorized
        {
            // PasswordMatches lets a null password pass so no error shows before one is entered;
            // this check keeps an override with no password entered from being authorized.
            get { return _overrideEmployeePassword != null && IsValid; }
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(EmployeeMayOverride, "OverrideEmployeeID");
            ValidationRules.AddRule(PasswordMatches, "OverrideEmployeePassword");
            // Changing the employee reruns the password rule, since a password may match one
            // employee and not another.
            ValidationRules.AddDependentProperty("OverrideEmployeeID", "OverrideEmployeePassword");
        }

        static bool EmployeeMayOverride(object target, RuleArgs e)
        {
            ItemLimitOverride o = (ItemLimitOverride)target;
            if (string.IsNullOrEmpty(o.OverrideEmployeeID))
                return StockHelper.RuleFails(e, "The employee authorizing the override is required.");
            EMPLOYEE emp = WxUser.SecurityManager.Global.GetCachedEmployee(o.OverrideEmployeeID);
            if (emp == null)
                return StockHelper.RuleFails(e, string.Format("Employee '{0}' does not exist.", o.OverrideEmployeeID));
            // Checks the permission in the overridden bin's crib, otherwise in the current crib.
            int crib = o._cribBin == null ? ContextHelper.CurrentCrib : STATION.CribOf(o._cribBin);
            if (!WxUser.SecurityManager.Global.UserHasPermission(emp, OverridePermission, crib))
                return StockHelper.RuleFails(e, string.Format("Employee '{0}' may not override item limits.", o.OverrideEmployeeID));
            return true;
        }

        static bool PasswordMatches(object target, RuleArgs e)
        {
            ItemLimitOverride o = (ItemLimitOverride)target;
            // A password not yet entered passes here, but IsAuthorized still refuses it.
            if (o.OverrideEmployeePassword == null)
                return true;
            EMPLOYEE emp = WxUser.SecurityManager.Global.GetCachedEmployee(o.OverrideEmployeeID);
            // An unknown employee passes this rule, because EmployeeMayOverride already reports
            // it.
            if (emp != null && !WxUser.WxIdentity.PasswordMatches(emp, o.OverrideEmployeePassword))
                return StockHelper.RuleFails(e, "The password is not correct.");
            return true;
        }
    }

    /// <summary>
    /// Finds the open reservations to issue from.
    /// </summary>
    [Serializable]
    public class ReservationSelector : TransactionableObject<ReservationSelector>
    {
        protected ReservationSelector()
        {
        }

        public string ItemNumber { get; set; }
        public bool AllCribs { get; set; }
        /// <summary>
        /// Adds Partial to the statuses searched for.
        /// </summary>
        public bool IncludePartiallyFillable { get; set; }

        /// <summary>
        /// Reservation type numbers, comma separated; empty for all types.
        /// </summary>
        public string ReservationTypeFilterList { get; set; }

        /// <summary>
        /// Open or approved reservations (partly filled ones too when asked) of the current crib
        /// unless all cribs, holding the item when one is given.
        /// </summary>
        public IList<Reservation> GetList()
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();
            // The IN list is opened here and closed after the optional Partial status, giving
            // Open,Approved or Open,Approved,Partial.
            filter.AppendFormat("RESERVATIONSTATUS IN ({0},{1}", (byte)ReservationStatus.Statuses.Open, (byte)ReservationStatus.Statuses.Approved);
            if (IncludePartiallyFillable)
                filter.AppendFormat(",{0}", (byte)ReservationStatus.Statuses.Partial);
            filter.Append(")");
            if (!AllCribs)
                filter.AppendWhereSQL("AND", "RESERVATIONNO IN (SELECT RESERVATIONNO FROM RESERVATIONDETAIL WHERE RESERVATIONCRIB={0})", ContextHelper.CurrentCrib);
            if (!string.IsNullOrEmpty(ItemNumber))
                filter.AppendWhereSQL("AND", "RESERVATIONNO IN (SELECT RESERVATIONNO FROM RESERVATIONDETAIL WHERE RESERVATIONITEMNUMBER={0})", ItemNumber);
            if (!string.IsNullOrEmpty(ReservationTypeFilterList))
            {
                List<int> types = new List<int>();
                // Entries that are not integers are dropped. Example: "1, 2,x" gives types 1 and
                // 2; if none parse, no type condition is added and all types are returned.
                foreach (string t in ReservationTypeFilterList.Split(','))
                {
                    int n;
                    if (int.TryParse(t.Trim(), out n))
                        types.Add(n);
                }
                if (types.Count > 0)
                {
                    // Added with a leading AND, which works because the status condition always
                    // comes first.
                    filter.Append(" AND RESERVATIONTYPE IN (");
                    for (int i = 0; i < types.Count; i++)
                        filter.AppendFormat(i == 0 ? "{0}" : ",{0}", types[i]);
                    filter.Append(")");
                }
            }
            // Sorted by reservation number.
            return WORMapperBusinessBase<Reservation>.GetList(filter.GetFilterString(), "RESERVATIONNO", filter.Parameters);
        }
    }
}
