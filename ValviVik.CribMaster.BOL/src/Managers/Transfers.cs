/*
 * Manages pending stock transfers between bins. TransferRequest wraps one TRANSFERS row with
 * editable copies of its quantity, bins, serial, lot, reason and tracking crib, plus flags that
 * say what to do, and its validation rules read those flags. TransferManager collects requests
 * and, in Update, runs each one through Process inside one TransactionContext: reset, stock out of
 * the source bin (TROUT), stock into the destination bin (TRIN), then deleting or reducing the
 * row; CompleteKits then credits kit bins. TransferBuilder writes new rows from the user's
 * choices, TransferDeleter removes them, TransferSplitter splits off one serialized unit, and
 * TransferTracker checks a tracking crib. Assistant and TransferRequestList feed the
 * complete-transfers grid, and flags must be set before a save because both the rules and Process
 * depend on them.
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

namespace ValviVik.CribMaster.BOL.Managers
{
    /// <summary>
    /// What is asked of (and what happened to) a transfer request.
    /// </summary>
    [Flags]
    public enum TransferFlags
    {
        /// <summary>
        /// Powers of two, so values combine with | and IsFlagSet tests for any of them.
        /// </summary>
        None = 0,
        /// <summary>
        /// Asks Process to post stock into the destination bin and delete or reduce the row.
        /// </summary>
        Complete = 1,
        /// <summary>
        /// Asks for the stock to leave the source bin now and the row to be marked in transit.
        /// </summary>
        Initiate = 2,
        /// <summary>
        /// Without Complete, leads Process to mark the row in transit and store the request's
        /// tracking crib.
        /// </summary>
        Track = 4,
        /// <summary>
        /// Handled first by Process: an in-transit row returns its stock to the source bin and goes
        /// back to open, and nothing else is done.
        /// </summary>
        Reset = 8,
        /// <summary>
        /// Set by Process on every request it changes; nothing in this code clears it.
        /// </summary>
        ChangedInUI = 16,
        /// <summary>
        /// Triggers the TROUT posting like Initiate, and lets Process store the tracking crib.
        /// </summary>
        TrackingOverride = 32,
        /// <summary>
        /// Set by Process; Update skips requests carrying it, and the two counts of TransferManager
        /// are based on it.
        /// </summary>
        Completed = 64
    }

    /// <summary>
    /// One pending transfer (a TRANSFERS row) and what to do with it: complete it (the quantity
    /// leaves the source bin and enters the destination bin), initiate it (the quantity leaves the
    /// source and is in transit), track it through a tracking crib, or reset it to open.
    /// </summary>
    [Serializable]
    public class TransferRequest : TransactionableObject<TransferRequest>
    {
        /// <summary>
        /// Maps the two stored statuses this code acts on; any other stored value reads as None
        /// through TransferStatus.
        /// </summary>
        public enum TransferStatuses
        {
            None = ValviVik.CribMaster.Data.TransferStatus.TransferStatusValues.Open,
            Initiated = ValviVik.CribMaster.Data.TransferStatus.TransferStatusValues.InTransit
        }

        /// <summary>
        /// The row behind the request; the read-only properties read it, and Process replaces it
        /// with the freshly loaded row.
        /// </summary>
        Transfers _transfer;
        /// <summary>
        /// The part of the row's Quantity to move in this save; 0 means the request is skipped by
        /// Update unless it is a reset.
        /// </summary>
        int _tsfQuantity;
        string _cribBinFrom;
        string _cribBinTo;
        string _serialId;
        int _lotNo;
        string _transReasonCode;
        /// <summary>
        /// 0 stands for no tracking crib, in line with Create turning a null column into 0.
        /// </summary>
        int _trackingCrib;
        TransferFlags _flags;

        protected TransferRequest()
        {
        }

        /// <summary>
        /// Copies the editable columns off the row, so edits stay on the request until Process
        /// writes them back. Rules are checked at once against the given flags, so broken rules
        /// show before any edit.
        /// </summary>
        public static TransferRequest Create(Transfers transfer, TransferFlags flags)
        {
            TransferRequest tr = new TransferRequest();
            tr._transfer = transfer;
            tr._flags = flags;
            // A null quantity on the row becomes 0, which makes QuantityValid accept only 0.
            tr._tsfQuantity = transfer.Quantity.GetValueOrDefault();
            tr._cribBinFrom = transfer.CribBinFrom;
            tr._cribBinTo = transfer.CribBinTo;
            tr._serialId = transfer.SerialId;
            tr._lotNo = transfer.LotNo.GetValueOrDefault();
            tr._trackingCrib = transfer.TrackingCrib.GetValueOrDefault();
            // Marks the request as an existing object, not a new one.
            tr.MarkOld();
            tr.ValidationRules.CheckRules();
            return tr;
        }

        public Transfers GetTransfer() { return _transfer; }

        public int Counter { get { return _transfer.Counter; } }
        public string ItemNumber { get { return _transfer.ItemNumber; } }

        /// <summary>
        /// Prefers the inventory item's current description and falls back to the copy stored on
        /// the row when the item is not found.
        /// </summary>
        public string Description1
        {
            get
            {
                INVENTRY item = _transfer.InventoryItem;
                return item != null ? item.Description1 : _transfer.Description1;
            }
        }

        public int Quantity { get { return _transfer.Quantity.GetValueOrDefault(); } }

        /// <summary>
        /// The quantity to move now (all or part of Quantity).
        /// </summary>
        public int TsfQuantity { get { return _tsfQuantity; } set { SetProperty("TsfQuantity", ref _tsfQuantity, value); } }

        public int CribFrom { get { return _transfer.CribFrom.GetValueOrDefault(); } }
        public int CribTo { get { return _transfer.CribTo.GetValueOrDefault(); } }
        public int FromSiteNo { get { return _transfer.FromSiteNo.GetValueOrDefault(); } }
        public int ToSiteNo { get { return _transfer.ToSiteNo.GetValueOrDefault(); } }

        public string CribBinFrom { get { return _cribBinFrom; } set { SetProperty("CribBinFrom", ref _cribBinFrom, value); } }
        public string CribBinTo { get { return _cribBinTo; } set { SetProperty("CribBinTo", ref _cribBinTo, value); } }
        public string SerialId { get { return _serialId; } set { SetProperty("SerialId", ref _serialId, value); } }
        /// <summary>
        /// The column is numeric; only 1 counts as serialized, and null reads as false.
        /// </summary>
        public bool Serialized { get { return _transfer.Serialized.GetValueOrDefault() == 1; } }
        public int LotNo { get { return _lotNo; } set { SetProperty("LotNo", ref _lotNo, value); } }
        public int PODetailID { get { return _transfer.PODetailID.GetValueOrDefault(); } }
        public string TransReasonCode { get { return _transReasonCode; } set { SetProperty("TransReasonCode", ref _transReasonCode, value); } }

        /// <summary>
        /// Compares the raw stored byte with the in-transit value; null or any other value reads as
        /// None.
        /// </summary>
        public TransferStatuses TransferStatus
        {
            get
            {
                return _transfer.TransferStatus.GetValueOrDefault() == (byte)TransferStatuses.Initiated
                    ? TransferStatuses.Initiated : TransferStatuses.None;
            }
        }

        public int TrackingCrib { get { return _trackingCrib; } set { SetProperty("TrackingCrib", ref _trackingCrib, value); } }

        /// <summary>
        /// Setting flags re-runs every rule, since the source, destination and lot rules each
        /// depend on Complete or Initiate.
        /// </summary>
        public TransferFlags Flags
        {
            get { return _flags; }
            set
            {
                _flags = value;
                ValidationRules.CheckRules();
            }
        }

        /// <summary>
        /// True when any of the flags given is set.
        /// </summary>
        public bool IsFlagSet(TransferFlags flags)
        {
            // Any-of test: with flags Initiate (2), IsFlagSet(Complete | Initiate) gives 2 & 3 =
            // 2, so true. Passing None always gives false.
            return (_flags & flags) != 0;
        }

        /// <summary>
        /// Filled by AddTransfer with check set (the broken rules) or by CompleteOneTransfer (the
        /// innermost exception message).
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// The source bin may be changed until the transfer is in transit.
        /// </summary>
        public bool CanChangeCribBinFrom
        {
            get { return TransferStatus == TransferStatuses.None; }
        }

        /// <summary>
        /// Same checks as the overload, with the reason thrown away.
        /// </summary>
        public bool CanDelete()
        {
            string reason = null;
            return CanDelete(ref reason);
        }

        /// <summary>
        /// A transfer can be deleted while it is open and not tied to a purchase order line.
        /// </summary>
        public bool CanDelete(ref string reason)
        {
            // The in-transit check comes first, so its reason wins when both conditions hold.
            if (TransferStatus != TransferStatuses.None)
            {
                reason = string.Format("Transfer {0} is in transit and cannot be deleted.", Counter);
                return false;
            }
            // A null purchase order line reads as 0, which allows deletion.
            if (PODetailID != 0)
            {
                reason = string.Format("Transfer {0} belongs to a purchase order line and cannot be deleted.", Counter);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only a transfer in transit can be reset to open.
        /// </summary>
        public bool CanReset()
        {
            return TransferStatus == TransferStatuses.Initiated;
        }

        /// <summary>
        /// The row as the transfer manager writes it (its status after the save).
        /// </summary>
        internal void SetTransfer(Transfers transfer)
        {
            _transfer = transfer;
        }

        /// <summary>
        /// Only adds bits, never clears them, so Completed keeps Update from processing the request
        /// again.
        /// </summary>
        internal void MarkDone(TransferFlags flag)
        {
            _flags |= flag;
        }

        /// <summary>
        /// Each rule is tied to one property, so its broken rule shows against that field.
        /// </summary>
        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(QuantityValid, "TsfQuantity");
            ValidationRules.AddRule(SourceHasStock, "CribBinFrom");
            ValidationRules.AddRule(DestinationValid, "CribBinTo");
            ValidationRules.AddRule(lotnumberrequiredforlottrackeditem, "LotNo");
        }

        /// <summary>
        /// Accepts 0 through the row's Quantity, both inclusive. With Quantity 5, a TsfQuantity of
        /// 6 or -1 fails.
        /// </summary>
        static bool QuantityValid(object target, RuleArgs e)
        {
            TransferRequest tr = (TransferRequest)target;
            if (tr.TsfQuantity < 0 || tr.TsfQuantity > tr.Quantity)
                return StockHelper.RuleFails(e, string.Format("The quantity to transfer must be between 0 and {0}.", tr.Quantity));
            return true;
        }

        /// <summary>
        /// Only checks when stock would leave the source now: not yet in transit and Complete or
        /// Initiate set.
        /// </summary>
        static bool SourceHasStock(object target, RuleArgs e)
        {
            TransferRequest tr = (TransferRequest)target;
            // A row already in transit had its stock taken out when it was initiated, so nothing
            // is checked again.
            if (tr.TransferStatus == TransferStatuses.Initiated || !tr.IsFlagSet(TransferFlags.Complete | TransferFlags.Initiate))
                return true;
            STATION from = string.IsNullOrEmpty(tr.CribBinFrom) ? null : WORMapperBusinessBase<STATION>.Get(tr.CribBinFrom);
            // A missing or empty source bin fails before any stock is compared.
            if (from == null)
                return StockHelper.RuleFails(e, string.Format("Source bin '{0}' does not exist.", tr.CribBinFrom));
            // A component taken out of a kit bin comes out of the kit, not out of the bin's stock.
            if (from.BinQuantity.GetValueOrDefault() < tr.TsfQuantity && string.Equals(from.Item, tr.ItemNumber, StringComparison.OrdinalIgnoreCase))
                return StockHelper.RuleFails(e, string.Format("Insufficient stock in bin '{0}': {1} on hand, {2} to transfer.",
                    from.CribBin, from.BinQuantity.GetValueOrDefault(), tr.TsfQuantity));
            // Example: a bin holding the same item with 3 on hand and a TsfQuantity of 5 fails; a
            // bin holding another item is not compared at all.
            return true;
        }

        /// <summary>
        /// The destination matters only when completing: it must exist and must differ from the
        /// source bin, ignoring case.
        /// </summary>
        static bool DestinationValid(object target, RuleArgs e)
        {
            TransferRequest tr = (TransferRequest)target;
            if (!tr.IsFlagSet(TransferFlags.Complete))
                return true;
            if (string.IsNullOrEmpty(tr.CribBinTo) || WORMapperBusinessBase<STATION>.Get(tr.CribBinTo) == null)
                return StockHelper.RuleFails(e, string.Format("Destination bin '{0}' does not exist.", tr.CribBinTo));
            if (string.Equals(tr.CribBinTo, tr.CribBinFrom, StringComparison.OrdinalIgnoreCase))
                return StockHelper.RuleFails(e, "The source and destination bins are the same.");
            return true;
        }

        /// <summary>
        /// StockHelper.LotNumberGiven is given whether a lot is required (the row tracks lots and
        /// Complete or Initiate is set) together with the lot and item.
        /// </summary>
        static bool lotnumberrequiredforlottrackeditem(object target, RuleArgs e)
        {
            TransferRequest tr = (TransferRequest)target;
            return StockHelper.LotNumberGiven(e, tr._transfer.TrackLotNumber && tr.IsFlagSet(TransferFlags.Complete | TransferFlags.Initiate), tr.LotNo, tr.ItemNumber);
        }
    }

    /// <summary>
    /// Carries out transfer requests: all requests of one save in one database transaction.
    /// Completing a transfer writes a TROUT transaction on the source bin and a TRIN transaction
    /// on the destination bin, moves a serial to the destination and removes (or reduces) the
    /// pending transfer. A component transferred into a kit bin is consumed by the kit: when every
    /// component transfer of a kit batch is complete the kit bin gains the kits built.
    /// </summary>
    [Serializable]
    public class TransferManager : TransactionableObject<TransferManager>
    {
        /// <summary>
        /// At most one request per Counter, because AddTransfer replaces a request with the same
        /// Counter.
        /// </summary>
        List<TransferRequest> _transferList = new List<TransferRequest>();
        /// <summary>
        /// Kit batch id to the number of rows CreateForAutoComplete loaded for it; CompleteKits
        /// compares this with the components completed.
        /// </summary>
        Dictionary<int, int> _batchSizes = new Dictionary<int, int>();

        protected TransferManager()
        {
        }

        /// <summary>
        /// Hides the base Create so callers get a TransferManager with an empty list.
        /// </summary>
        public new static TransferManager Create()
        {
            return new TransferManager();
        }

        /// <summary>
        /// A manager completing every pending transfer that matches the filter (the parameter is
        /// the batch id); serialized transfers without a serial take the serials available in
        /// their source bin when autoSelectSerial is set.
        /// </summary>
        public static TransferManager CreateForAutoComplete(string filter, bool autoSelectSerial, int batchId)
        {
            // The filter's {0} receives batchId, and rows come ordered by COUNTER.
            TransferManager mgr = Create();
            IList<Transfers> transfers = WORMapperBusinessBase<Transfers>.GetList(filter, "COUNTER", batchId);
            // Recorded even when no row matches, so CompleteKits judges this batch by the loaded
            // count and not by a database count.
            mgr._batchSizes[batchId] = transfers.Count;
            // Serials already handed out in this call, so two transfers from the same bin do not
            // get the same serial.
            HashSet<string> used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Transfers t in transfers)
            {
                TransferRequest tr = TransferRequest.Create(t, TransferFlags.Complete);
                // Only single-unit serialized transfers that have no serial yet are given one.
                if (autoSelectSerial && tr.Serialized && string.IsNullOrEmpty(tr.SerialId) && tr.Quantity == 1)
                {
                    // Takes the checked-in serials of the source bin in SERIALID order;
                    // HashSet.Add is false for a serial already used, so FirstOrDefault returns
                    // the first unused one and records it.
                    ItemSerial serial = WORMapperBusinessBase<ItemSerial>.GetList("CRIBBIN={0} AND STATUS={1}", "SERIALID", tr.CribBinFrom, (int)GaugeStatuses.CheckedIn)
                        .FirstOrDefault(s => used.Add(s.SerialID));
                    // When every serial of the bin is used, the request keeps no serial.
                    if (serial != null)
                        tr.SerialId = serial.SerialID;
                }
                // Added without checking; invalid requests make IsValid false and Update throws
                // for them.
                mgr.AddTransfer(tr);
            }
            return mgr;
        }

        /// <summary>
        /// Completes one transfer at once; the request comes back (TransferList[0]) flagged
        /// Completed, or with its broken rules or error message.
        /// </summary>
        public static TransferManager CompleteOneTransfer(TransferRequest request)
        {
            TransferManager mgr = Create();
            // Replaces any flags with Complete and re-runs the rules.
            request.Flags = TransferFlags.Complete;
            // 0 means move all of it: Quantity 4 with TsfQuantity 0 becomes 4.
            if (request.TsfQuantity == 0)
                request.TsfQuantity = request.Quantity;
            mgr.AddTransfer(request);
            // An invalid request is handed back unsaved; the caller reads its broken rules from
            // TransferList[0].
            if (!request.IsValid)
                return mgr;
            try
            {
                // The manager returned by Save is handed back, and its request carries Completed
                // after Process.
                return mgr.Save();
            }
            catch (Exception ex)
            {
                // Errors during the save come back as the innermost exception's message on the
                // request, not as an exception.
                request.ErrorMessage = ValviVik.CribMaster.Util.ExceptionHelper.GetInnermostException(ex).Message;
                return mgr;
            }
        }

        public List<TransferRequest> TransferList { get { return _transferList; } }

        public void AddTransfer(TransferRequest request)
        {
            AddTransfer(request, false);
        }

        /// <summary>
        /// Adds a request; with check set an invalid request is refused (false, with its error).
        /// </summary>
        public bool AddTransfer(TransferRequest request, bool check)
        {
            // Without check, invalid requests are accepted as well and stop the save later in
            // Update.
            if (check && !request.IsValid)
            {
                // Only error-severity broken rules are put in the message.
                request.ErrorMessage = request.BrokenRulesCollection.ToString(RuleSeverity.Error);
                return false;
            }
            // A request re-added after editing replaces its earlier copy, so one row is not
            // processed twice.
            int index = _transferList.FindIndex(t => t.Counter == request.Counter);
            if (index >= 0)
                _transferList[index] = request;
            else
                _transferList.Add(request);
            // Marks the manager changed, so a save runs Update.
            MarkDirty();
            return true;
        }

        public int CompletedTransferCount
        {
            get { return _transferList.Count(t => t.IsFlagSet(TransferFlags.Completed)); }
        }

        public int IncompleteTransferCount
        {
            get { return _transferList.Count(t => !t.IsFlagSet(TransferFlags.Completed)); }
        }

        public override bool IsValid
        {
            // The manager is valid only when every request is; an empty list adds no condition.
            get { return base.IsValid && _transferList.All(t => t.IsValid); }
        }

        public override void Update(TransactionContext transaction)
        {
            // Carried by ref through every Move of this save: it starts at 0, and the value Post
            // leaves in the holder is passed to the next posting.
            int batchId = 0;
            foreach (TransferRequest tr in _transferList)
            {
                // Reads as Completed || (TsfQuantity <= 0 && !Reset): finished requests and zero
                // quantities are skipped, but a reset with quantity 0 still runs.
                if (tr.IsFlagSet(TransferFlags.Completed) || tr.TsfQuantity <= 0 && !tr.IsFlagSet(TransferFlags.Reset))
                    continue;
                // An invalid request stops the save with an exception before it touches stock.
                if (!tr.IsValid)
                    throw new ValidationExceptionEx(tr);
                Process(transaction, tr, ref batchId);
            }
            // Runs after every request, because whether a kit batch is complete depends on all
            // components handled in this save.
            CompleteKits(transaction);
        }

        void Process(TransactionContext transaction, TransferRequest tr, ref int batchId)
        {
            // New rows are used as they are; existing ones are loaded again by Counter, so status
            // and quantity are the stored ones, not the copy loaded with the list.
            Transfers transfer = tr.GetTransfer().IsNew ? tr.GetTransfer() : WORMapperBusinessBase<Transfers>.Get(tr.Counter);
            // A row deleted since the list was loaded stops the save.
            if (transfer == null)
                throw new InvalidOperationException(string.Format("Transfer {0} no longer exists.", tr.Counter));
            // A new row (from TransferBuilder.CreateTransferRequest) is written first, so the
            // later update or delete finds a stored row.
            if (transfer.IsNew)
                transfer.Update(transaction);
            // The request now reads the fresh row, so its read-only properties show the saved
            // state afterwards.
            tr.SetTransfer(transfer);
            bool inTransit = transfer.TransferStatus.GetValueOrDefault() == (byte)TransferRequest.TransferStatuses.Initiated;
            int qty = tr.TsfQuantity;

            // A reset returns the row's whole Quantity, not TsfQuantity, to the source bin: an
            // in-transit row of 5 posts a TRIN of 5 into its source bin, then the row is open
            // again with no tracking crib.
            if (tr.IsFlagSet(TransferFlags.Reset))
            {
                if (inTransit)
                    Move(transaction, tr, transfer, StockHelper.GetStation(transfer.CribBinFrom), "TRIN", transfer.Quantity.GetValueOrDefault(), ref batchId);
                transfer.TransferStatus = (byte)TransferRequest.TransferStatuses.None;
                transfer.TrackingCrib = null;
                transfer.Update(transaction);
                tr.MarkDone(TransferFlags.ChangedInUI);
                return;
            }

            // Edited bins replace the stored ones only when they differ, ignoring case.
            if (!string.Equals(transfer.CribBinFrom, tr.CribBinFrom, StringComparison.OrdinalIgnoreCase))
                transfer.CribBinFrom = tr.CribBinFrom;
            if (!string.Equals(transfer.CribBinTo, tr.CribBinTo, StringComparison.OrdinalIgnoreCase))
                transfer.CribBinTo = tr.CribBinTo;
            // An empty serial is stored as null; a lot of 0 leaves the stored lot unchanged.
            transfer.SerialId = string.IsNullOrEmpty(tr.SerialId) ? null : tr.SerialId;
            if (tr.LotNo != 0)
                transfer.LotNo = tr.LotNo;

            // Stock leaves the source only if it has not already left when the row went in
            // transit.
            if (!inTransit && tr.IsFlagSet(TransferFlags.Complete | TransferFlags.Initiate | TransferFlags.TrackingOverride))
            {
                // A component taken out of a kit bin comes out of the kit, not out of the bin's stock.
                STATION from = StockHelper.GetStation(transfer.CribBinFrom);
                // Example: moving 3 from a bin of the same item passes -3; from a bin of another
                // item (a kit) it passes 0, and Move still records a TROUT of 3.
                bool fromSameItem = string.Equals(from.Item, transfer.ItemNumber, StringComparison.OrdinalIgnoreCase);
                Move(transaction, tr, transfer, from, "TROUT", fromSameItem ? -qty : 0, ref batchId);
            }

            // Completing posts into the destination: +qty when the bin holds the transferred item,
            // 0 when it holds another item such as a kit.
            if (tr.IsFlagSet(TransferFlags.Complete))
            {
                STATION to = StockHelper.GetStation(transfer.CribBinTo);
                bool sameItem = string.Equals(to.Item, transfer.ItemNumber, StringComparison.OrdinalIgnoreCase);
                Move(transaction, tr, transfer, to, "TRIN", sameItem ? qty : 0, ref batchId);
                // The serial is checked in at the destination bin.
                if (!string.IsNullOrEmpty(transfer.SerialId))
                    StockHelper.SetSerialStatus(transaction, transfer.SerialId, GaugeStatuses.CheckedIn, to.CribBin, null);
                // Example: a row of 10 with qty 4 leaves 6 and is updated; with qty 10 it leaves 0
                // and the row is deleted.
                int left = transfer.Quantity.GetValueOrDefault() - qty;
                if (left <= 0)
                    WORMapperBusinessBase<Transfers>.Delete(transaction, (object)transfer.Counter);
                else
                {
                    transfer.Quantity = left;
                    transfer.Update(transaction);
                }
                // A component transferred into a bin of another item, within a batch, is kept for
                // CompleteKits.
                if (!sameItem && transfer.TransferBatchId.HasValue)
                {
                    // The list is not serialized, so it may be null after the manager travels; it
                    // is created on first use.
                    if (_completedKitComponents == null)
                        _completedKitComponents = new List<Transfers>();
                    _completedKitComponents.Add(transfer);
                }
                // Completed makes later saves skip the request.
                tr.MarkDone(TransferFlags.Completed | TransferFlags.ChangedInUI);
            }
            else
            {
                // Without Complete the row is marked in transit with the current time.
                transfer.TransferStatus = (byte)TransferRequest.TransferStatuses.Initiated;
                transfer.DateInitiated = StockHelper.Now;
                // The tracking crib is stored only when Track or TrackingOverride is set and a
                // crib is given; the column is a short.
                if (tr.IsFlagSet(TransferFlags.TrackingOverride | TransferFlags.Track) && tr.TrackingCrib != 0)
                    transfer.TrackingCrib = (short)tr.TrackingCrib;
                transfer.Update(transaction);
                // The flag recorded is Initiate when it was asked for, and Track otherwise.
                tr.MarkDone(TransferFlags.ChangedInUI | (tr.IsFlagSet(TransferFlags.Initiate) ? TransferFlags.Initiate : TransferFlags.Track));
            }
        }

        /// <summary>
        /// Filled by Process and emptied by CompleteKits within one Update.
        /// </summary>
        [NonSerialized] List<Transfers> _completedKitComponents;

        void Move(TransactionContext transaction, TransferRequest tr, Transfers transfer, STATION station, string type, int delta, ref int batchId)
        {
            // Transfers in are kept with a negative quantity (stock into the bin), transfers out positive.
            int qty = Math.Abs(delta == 0 ? tr.TsfQuantity : delta);
            // The magnitude comes from delta, or from TsfQuantity when delta is 0. Example: delta
            // -3 on a TROUT gives a quantity of 3; a TRIN of 3 is stored as -3.
            TRANS trans = StockHelper.NewTrans(station, type, type == "TRIN" ? -qty : qty);
            trans.Item = transfer.ItemNumber;
            // For a TROUT, or a posting into the source bin (a reset), the other bin is the
            // destination; otherwise it is the source.
            trans.OtherCribBin = type == "TROUT" || string.Equals(station.CribBin, transfer.CribBinFrom, StringComparison.OrdinalIgnoreCase) ? transfer.CribBinTo : transfer.CribBinFrom;
            trans.SerialID = transfer.SerialId;
            trans.LotNo = transfer.LotNo;
            // The reason code goes on the transaction's detail only when one was given.
            if (!string.IsNullOrEmpty(tr.TransReasonCode))
                trans.NewOrMostRecentDetail.TransReasonCode = tr.TransReasonCode;
            // The holder carries the batch id into Post and brings back the one Post leaves; a
            // null result becomes 0.
            BatchHolder holder = new BatchHolder { BatchId = batchId };
            StockHelper.Post(transaction, station, trans, delta, holder);
            batchId = holder.BatchId.GetValueOrDefault();
        }

        /// <summary>
        /// A kit batch whose component transfers were all completed here (or, of a batch not
        /// loaded whole, whose last ones were) gives its kits to the kit bin: the kit quantity is
        /// a component's transferred quantity over its BOM quantity.
        /// </summary>
        void CompleteKits(TransactionContext transaction)
        {
            // Nothing to do when no kit component was completed in this save.
            if (_completedKitComponents == null)
                return;
            // Groups by kit batch and destination bin; TransferBatchId has a value here because
            // Process only adds rows that have one.
            foreach (var batch in _completedKitComponents.GroupBy(t => new { Batch = t.TransferBatchId.Value, Bin = t.CribBinTo }))
            {
                int expected;
                // A batch loaded whole needs as many completions as rows loaded (batch 7 loaded 3,
                // 2 completed here: skipped); otherwise no TRANSFERS row of the batch may remain,
                // counted in this transaction after this save's deletes.
                if (_batchSizes.TryGetValue(batch.Key.Batch, out expected) ? expected != batch.Count()
                    : transaction.GetScalar<int>("SELECT COUNT(*) FROM TRANSFERS WHERE TRANSFERBATCHID={0}", batch.Key.Batch) > 0)
                    continue;
                STATION kitBin = StockHelper.GetStation(batch.Key.Bin);
                Transfers first = batch.First();
                // The number of this component needed per kit of the kit bin's item.
                int bomQty = KIT.GetBOMQuantity(kitBin.Item, first.ItemNumber);
                // Integer division: 6 units with a BOM quantity of 2 give 3 kits, and 5 units give
                // 2.
                int kits = bomQty > 0 ? first.Quantity.GetValueOrDefault() / bomQty : 0;
                // When the request is in the list, its TsfQuantity is used instead of the row's
                // quantity, which Process may have reduced to what is left.
                if (_transferList.Any(t => t.Counter == first.Counter))
                    kits = _transferList.First(t => t.Counter == first.Counter).TsfQuantity / Math.Max(bomQty, 1);
                // Fewer units than one kit needs adds nothing to the kit bin.
                if (kits <= 0)
                    continue;
                // Kits enter as a TRIN stored negative, carrying the kit serial from the first
                // component row, and are posted as +kits with no batch holder.
                TRANS trans = StockHelper.NewTrans(kitBin, "TRIN", -kits);
                trans.SerialID = first.KitSerialId;
                StockHelper.Post(transaction, kitBin, trans, kits, null);
            }
            // Cleared so a later Update does not credit the same kits again.
            _completedKitComponents.Clear();
        }

        /// <summary>
        /// Carries the batch id into and out of StockHelper.Post through IBatchId.
        /// </summary>
        [Serializable]
        class BatchHolder : IBatchId
        {
            public int? BatchId { get; set; }
        }
    }

    /// <summary>
    /// Builds and schedules new transfers (job "Transfer items").
    /// </summary>
    [Serializable]
    public class TransferBuilder : TransactionableObject<TransferBuilder>
    {
        /// <summary>
        /// The item of the transfer; the bin lists are filtered by it.
        /// </summary>
        string _itemNumber;
        string _filterByItemNumber;
        string _serialId;
        /// <summary>
        /// When set, SourceBinList offers only this bin.
        /// </summary>
        string _singleCribBin;
        int _cribFrom;
        string _cribBinFrom;
        int _cribTo;
        string _cribBinTo;
        /// <summary>
        /// Starts at 1, the quantity of one serialized unit.
        /// </summary>
        int _quantity = 1;
        bool _fromCribsOnly, _toCribsOnly, _includeEmptyBins, _multipleItemTransfer;
        /// <summary>
        /// The batch id of the multi-item group to join; 0 means none, and Update fills it with the
        /// first row's Counter.
        /// </summary>
        int _transferGroupNo;
        Transfers _lastCreated;
        /// <summary>
        /// Rows written by this builder over several saves, listed by TransfersList and trimmed by
        /// RemoveTransfer.
        /// </summary>
        List<int> _createdCounters = new List<int>();
        /// <summary>
        /// Lazy caches, not serialized, rebuilt on the next read after a reset.
        /// </summary>
        [NonSerialized] IList<STATION> _sourceBins;
        [NonSerialized] IList<Crib> _sourceCribs;
        [NonSerialized] IList<STATION> _destinationBins;

        protected TransferBuilder()
        {
        }

        /// <summary>
        /// The destination crib defaults to the current crib, and rules are checked at once so a
        /// missing item shows immediately.
        /// </summary>
        public new static TransferBuilder Create()
        {
            TransferBuilder b = new TransferBuilder();
            b._cribTo = ContextHelper.CurrentCrib;
            b.ValidationRules.CheckRules();
            return b;
        }

        /// <summary>
        /// Changing the item clears both bin caches, since both lists are filtered by item.
        /// </summary>
        public string ItemNumber
        {
            get { return _itemNumber; }
            set
            {
                SetProperty("ItemNumber", ref _itemNumber, value);
                ResetSourceBinList();
                ResetDestinationBinList();
            }
        }

        /// <summary>
        /// An empty value leaves the current item as it is.
        /// </summary>
        public string FilterByItemNumber { get { return _filterByItemNumber; } set { _filterByItemNumber = value; if (!string.IsNullOrEmpty(value)) ItemNumber = value; } }

        /// <summary>
        /// Empty becomes null. A known serial sets the item first, then the source bin and a
        /// quantity of 1, so CribBinFrom sees an item and does not take the bin's item.
        /// </summary>
        public string SerialId
        {
            get { return _serialId; }
            set
            {
                SetProperty("SerialId", ref _serialId, string.IsNullOrEmpty(value) ? null : value);
                ItemSerial serial = ItemSerialObject;
                if (serial != null)
                {
                    if (!string.Equals(serial.ItemNumber, _itemNumber, StringComparison.OrdinalIgnoreCase))
                        ItemNumber = serial.ItemNumber;
                    CribBinFrom = serial.CribBin;
                    Quantity = 1;
                }
            }
        }

        /// <summary>
        /// Loaded on every read, not cached.
        /// </summary>
        public ItemSerial ItemSerialObject
        {
            get { return string.IsNullOrEmpty(_serialId) ? null : WORMapperBusinessBase<ItemSerial>.Get(_serialId); }
        }

        public INVENTRY InventoryItem
        {
            get { return string.IsNullOrEmpty(_itemNumber) ? null : WORMapperBusinessBase<INVENTRY>.Get(_itemNumber); }
        }

        public string Description1
        {
            get { INVENTRY item = InventoryItem; return item == null ? null : item.Description1; }
        }

        /// <summary>
        /// Also sets CribBinFrom, so the source crib and, when none is set, the item follow the
        /// bin.
        /// </summary>
        public string SingleCribBin { get { return _singleCribBin; } set { _singleCribBin = value; CribBinFrom = value; } }

        public int CribFrom
        {
            get { return _cribFrom; }
            set { SetProperty("CribFrom", ref _cribFrom, value); ResetSourceBinList(); }
        }

        /// <summary>
        /// Empty becomes null. An existing bin sets the source crib field directly and fills in the
        /// item only when none is set; the Quantity rule re-runs through the dependency added in
        /// AddBusinessRules.
        /// </summary>
        public string CribBinFrom
        {
            get { return _cribBinFrom; }
            set
            {
                SetProperty("CribBinFrom", ref _cribBinFrom, string.IsNullOrEmpty(value) ? null : value);
                if (!string.IsNullOrEmpty(_cribBinFrom))
                {
                    STATION st = WORMapperBusinessBase<STATION>.Get(_cribBinFrom);
                    if (st != null)
                    {
                        _cribFrom = st.Crib;
                        if (string.IsNullOrEmpty(_itemNumber))
                            _itemNumber = st.Item;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the destination bin cache, which is filtered by this crib.
        /// </summary>
        public int CribTo
        {
            get { return _cribTo; }
            set { SetProperty("CribTo", ref _cribTo, value); ResetDestinationBinList(); }
        }

        /// <summary>
        /// A known bin sets the destination crib field to the bin's crib.
        /// </summary>
        public string CribBinTo
        {
            get { return _cribBinTo; }
            set
            {
                SetProperty("CribBinTo", ref _cribBinTo, string.IsNullOrEmpty(value) ? null : value);
                STATION st = string.IsNullOrEmpty(_cribBinTo) ? null : WORMapperBusinessBase<STATION>.Get(_cribBinTo);
                if (st != null)
                    _cribTo = st.Crib;
            }
        }

        public int Quantity { get { return _quantity; } set { SetProperty("Quantity", ref _quantity, value); } }
        public bool FromCribsOnly { get { return _fromCribsOnly; } set { _fromCribsOnly = value; ResetSourceCribList(); } }
        public bool ToCribsOnly { get { return _toCribsOnly; } set { _toCribsOnly = value; } }
        public bool IncludeEmptyBins { get { return _includeEmptyBins; } set { _includeEmptyBins = value; ResetDestinationBinList(); } }
        public bool MultipleItemTransfer { get { return _multipleItemTransfer; } set { _multipleItemTransfer = value; } }
        public int TransferGroupNo { get { return _transferGroupNo; } set { _transferGroupNo = value; } }

        /// <summary>
        /// Bins of the item with stock (in the source crib when one is chosen).
        /// </summary>
        public IList<STATION> SourceBinList
        {
            get
            {
                // Cached until reset. No item gives an empty list; a single bin gives that bin
                // whatever its stock; otherwise bins of the item with positive stock, in the
                // source crib when one is set. Ordered by CRIBBIN.
                if (_sourceBins == null)
                {
                    if (string.IsNullOrEmpty(_itemNumber))
                        _sourceBins = new List<STATION>();
                    else if (!string.IsNullOrEmpty(_singleCribBin))
                        _sourceBins = WORMapperBusinessBase<STATION>.GetList("CRIBBIN={0}", "CRIBBIN", _singleCribBin);
                    else
                        _sourceBins = _cribFrom != 0
                            ? WORMapperBusinessBase<STATION>.GetList("ITEM={0} AND BINQUANTITY > 0 AND CRIB={1}", "CRIBBIN", _itemNumber, _cribFrom)
                            : WORMapperBusinessBase<STATION>.GetList("ITEM={0} AND BINQUANTITY > 0", "CRIBBIN", _itemNumber);
                }
                return _sourceBins;
            }
        }

        public IList<Crib> SourceCribList
        {
            get
            {
                // Cached until reset: all cribs without an item, otherwise the cribs holding
                // positive stock of it.
                if (_sourceCribs == null)
                    _sourceCribs = string.IsNullOrEmpty(_itemNumber)
                        ? WORMapperBusinessBase<Crib>.GetList(string.Empty, "CRIB")
                        : WORMapperBusinessBase<Crib>.GetList("CRIB IN (SELECT CRIB FROM STATION WHERE ITEM={0} AND BINQUANTITY > 0)", "CRIB", _itemNumber);
                return _sourceCribs;
            }
        }

        public IList<Crib> DestinationCribList
        {
            // Not cached; every crib but the source crib (with no source crib, that excludes crib
            // 0).
            get { return WORMapperBusinessBase<Crib>.GetList("CRIB <> {0}", "CRIB", _cribFrom); }
        }

        /// <summary>
        /// Bins of the item in the destination crib other than the source bin (empty ones only
        /// when asked).
        /// </summary>
        public IList<STATION> DestinationBinList
        {
            get
            {
                // Cached until reset. Bins with BINTYPE 1 are left out unless IncludeEmptyBins is
                // set, and the source bin is dropped after the query, ignoring case.
                if (_destinationBins == null)
                {
                    if (string.IsNullOrEmpty(_itemNumber))
                        _destinationBins = new List<STATION>();
                    else
                        _destinationBins = WORMapperBusinessBase<STATION>.GetList(
                            _includeEmptyBins ? "ITEM={0} AND CRIB={1}" : "ITEM={0} AND CRIB={1} AND (BINTYPE IS NULL OR BINTYPE <> 1)",
                            "CRIBBIN", _itemNumber, _cribTo)
                            .Where(s => !string.Equals(s.CribBin, _cribBinFrom, StringComparison.OrdinalIgnoreCase)).ToList();
                }
                return _destinationBins;
            }
        }

        /// <summary>
        /// Each reset makes the next read of its list query again.
        /// </summary>
        public void ResetSourceBinList() { _sourceBins = null; }
        public void ResetSourceCribList() { _sourceCribs = null; }
        public void ResetDestinationBinList() { _destinationBins = null; }

        /// <summary>
        /// The open multi-item transfer groups (their batch ids), with 0 for a new group.
        /// </summary>
        public IList<int> GetTransferGroupList(bool includeNew)
        {
            // Batch ids of manual transfers, distinct and in batch order. With rows of batch 12,
            // 12 and 15 and includeNew, the result is 0, 12, 15, where 0 stands for starting a new
            // group.
            List<int> groups = WORMapperBusinessBase<Transfers>.GetList("TRANSFERBATCHID IS NOT NULL AND TRANSFERTYPE={0}", "TRANSFERBATCHID", (int)Transfers.TransferTypes.Manual)
                .Select(t => t.TransferBatchId.Value).Distinct().ToList();
            if (includeNew)
                groups.Insert(0, 0);
            return groups;
        }

        /// <summary>
        /// Filter of the serial IDs that may be transferred: checked-in serials of the item.
        /// </summary>
        public string GetSerialIDFilter()
        {
            // Only checked-in serials; the item clause is added only when an item is chosen.
            SQLFilterBuilder filter = new SQLFilterBuilder();
            filter.AppendFormat("STATUS={0}", (int)GaugeStatuses.CheckedIn);
            if (!string.IsNullOrEmpty(_itemNumber))
                filter.AppendFormat(" AND ITEMNUMBER={0}", _itemNumber);
            return filter.ToString();
        }

        /// <summary>
        /// A transfer can be done at once when both bins are known and the user may transfer in
        /// both cribs.
        /// </summary>
        public bool CanTransferNow
        {
            // Both bins must be chosen, and the user needs the transfer permission in the source
            // crib and in the destination crib.
            get
            {
                return !string.IsNullOrEmpty(_cribBinFrom) && !string.IsNullOrEmpty(_cribBinTo)
                    && WxUser.SecurityManager.Global.CurrentUserHasAccessTo("Transfers:Transfer Items", _cribFrom)
                    && WxUser.SecurityManager.Global.CurrentUserHasAccessTo("Transfers:Transfer Items", _cribTo);
            }
        }

        /// <summary>
        /// The transfers scheduled by this builder.
        /// </summary>
        public WORMapperBusinessListBase<Transfers> TransfersList
        {
            get
            {
                // Returns an empty list without a query when nothing was created.
                if (_createdCounters.Count == 0)
                    return WORMapperBusinessListBase<Transfers>.Create();
                // Counters are integers joined into an IN list: 31 and 32 give COUNTER IN (31,32).
                // Rows deleted elsewhere simply do not come back.
                return WORMapperBusinessBase<Transfers>.GetList("COUNTER IN (" + string.Join(",", _createdCounters.Select(c => c.ToString()).ToArray()) + ")", "COUNTER");
            }
        }

        public Transfers LastCreatedTransfer { get { return _lastCreated; } }

        /// <summary>
        /// A new, unsaved manual row, open, ordered now by the current employee, with the builder's
        /// values.
        /// </summary>
        Transfers BuildTransfer()
        {
            Transfers t = Transfers.Create();
            t.ItemNumber = _itemNumber;
            // The row carries the item's fields (serialized, lot tracked, description).
            t.LoadItemData();
            t.Quantity = _quantity;
            t.CribFrom = (short)_cribFrom;
            t.CribBinFrom = _cribBinFrom;
            t.CribTo = (short)_cribTo;
            t.CribBinTo = _cribBinTo;
            t.SerialId = _serialId;
            t.TransferType = (int)Transfers.TransferTypes.Manual;
            t.TransferStatus = (byte)TransferRequest.TransferStatuses.None;
            t.DateOrdered = StockHelper.Now;
            t.OrderingEmployee = StockHelper.CurrentEmployeeId;
            // Joins a multi-item group only when one is chosen.
            if (_transferGroupNo != 0)
                t.TransferBatchId = _transferGroupNo;
            return t;
        }

        /// <summary>
        /// A request for a one-step transfer of what the builder holds (saved when completed).
        /// </summary>
        public TransferRequest CreateTransferRequest()
        {
            // The row is not saved here; TransferManager.Process writes it first because it is
            // new.
            return TransferRequest.Create(BuildTransfer(), TransferFlags.None);
        }

        /// <summary>
        /// Deletes the stored row outside any transaction and forgets its Counter.
        /// </summary>
        public void RemoveTransfer(Transfers transfer)
        {
            WORMapperBusinessBase<Transfers>.DeleteByKey(transfer.Counter);
            _createdCounters.Remove(transfer.Counter);
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(ItemRequired, "ItemNumber");
            ValidationRules.AddRule(QuantityAvailable, "Quantity");
            ValidationRules.AddRule(DestinationRequired, "CribBinTo");
            // Changing the source bin re-runs the Quantity rule (stock check), and changing the
            // destination crib re-runs the destination rule.
            ValidationRules.AddDependentProperty("CribBinFrom", "Quantity");
            ValidationRules.AddDependentProperty("CribTo", "CribBinTo");
        }

        static bool ItemRequired(object target, RuleArgs e)
        {
            TransferBuilder b = (TransferBuilder)target;
            if (string.IsNullOrEmpty(b.ItemNumber) || b.InventoryItem == null)
                return StockHelper.RuleFails(e, "An existing item number is required.");
            return true;
        }

        /// <summary>
        /// A quantity of 0 or less is an error. More than the source bin holds is only a warning,
        /// so a transfer beyond stock can still be scheduled: a bin of 2 with quantity 5 warns
        /// "holds only 2".
        /// </summary>
        static bool QuantityAvailable(object target, RuleArgs e)
        {
            TransferBuilder b = (TransferBuilder)target;
            if (b.Quantity <= 0)
                return StockHelper.RuleFails(e, "The quantity must be greater than zero.");
            if (!string.IsNullOrEmpty(b.CribBinFrom))
            {
                STATION from = WORMapperBusinessBase<STATION>.Get(b.CribBinFrom);
                if (from != null && from.BinQuantity.GetValueOrDefault() < b.Quantity)
                {
                    e.Severity = RuleSeverity.Warning;
                    return StockHelper.RuleFails(e, string.Format("Bin '{0}' holds only {1}.", from.CribBin, from.BinQuantity.GetValueOrDefault()));
                }
            }
            return true;
        }

        static bool DestinationRequired(object target, RuleArgs e)
        {
            TransferBuilder b = (TransferBuilder)target;
            // Either a destination crib or a destination bin is enough.
            if (b.CribTo == 0 && string.IsNullOrEmpty(b.CribBinTo))
                return StockHelper.RuleFails(e, "A destination crib or bin is required.");
            if (!string.IsNullOrEmpty(b.CribBinTo) && string.Equals(b.CribBinTo, b.CribBinFrom, StringComparison.OrdinalIgnoreCase))
                return StockHelper.RuleFails(e, "The source and destination bins are the same.");
            return true;
        }

        /// <summary>
        /// Each save writes one new row from the current field values, so the builder can be saved
        /// again for more rows.
        /// </summary>
        public override void Update(TransactionContext transaction)
        {
            Transfers t = BuildTransfer();
            t.Update(transaction);
            // The first row of a new multi-item group becomes its batch: a row with Counter 40
            // gets batch 40, and later saves join batch 40 through _transferGroupNo. The second
            // write is needed because the Counter is known only after the first.
            if (_multipleItemTransfer && !t.TransferBatchId.HasValue)
            {
                t.TransferBatchId = t.Counter;
                t.Update(transaction);
                _transferGroupNo = t.Counter;
            }
            _lastCreated = t;
            _createdCounters.Add(t.Counter);
        }
    }

    /// <summary>
    /// Deletes a pending transfer, with the reason given.
    /// </summary>
    [Serializable]
    public class TransferDeleter : TransactionableObject<TransferDeleter>
    {
        TransferRequest _request;
        bool _force;
        string _reasonCode;

        protected TransferDeleter()
        {
        }

        /// <summary>
        /// Rules are checked at once; force skips the status and purchase order checks but not the
        /// reason code check.
        /// </summary>
        public static TransferDeleter Create(TransferRequest request, bool force, string reasonCode)
        {
            TransferDeleter d = new TransferDeleter { _request = request, _force = force, _reasonCode = reasonCode };
            d.ValidationRules.CheckRules();
            return d;
        }

        public string ReasonCode { get { return _reasonCode; } }

        protected override void AddBusinessRules()
        {
            // Attached to ReasonCode so a refusal shows against that field.
            ValidationRules.AddRule(MayDelete, "ReasonCode");
        }

        static bool MayDelete(object target, RuleArgs e)
        {
            TransferDeleter d = (TransferDeleter)target;
            string reason = null;
            if (!d._force && !d._request.CanDelete(ref reason))
                return StockHelper.RuleFails(e, reason);
            // A reason code is required only when the global option asks for it.
            if (string.IsNullOrEmpty(d._reasonCode) && GlobalSettingsCache.Get("Options", "TransferDeleteReasonRequired", false))
                return StockHelper.RuleFails(e, "A reason code is required to delete a transfer.");
            return true;
        }

        public override void Update(TransactionContext transaction)
        {
            // Loaded again by Counter; a row already gone is not an error.
            Transfers t = WORMapperBusinessBase<Transfers>.Get(_request.Counter);
            if (t == null)
                return;
            // An in-transit row gives its whole quantity back to the source bin: a TRIN stored
            // negative, posted as +quantity, with the destination as the other bin and the reason
            // on its detail.
            if (t.TransferStatus.GetValueOrDefault() == (byte)TransferRequest.TransferStatuses.Initiated)
            {
                STATION from = StockHelper.GetStation(t.CribBinFrom);
                TRANS back = StockHelper.NewTrans(from, "TRIN", -t.Quantity.GetValueOrDefault());
                back.OtherCribBin = t.CribBinTo;
                if (!string.IsNullOrEmpty(_reasonCode))
                    back.NewOrMostRecentDetail.TransReasonCode = _reasonCode;
                StockHelper.Post(transaction, from, back, t.Quantity.GetValueOrDefault(), null);
            }
            // Deleted in the same transaction as the stock return.
            WORMapperBusinessBase<Transfers>.Delete(transaction, (object)t.Counter);
        }
    }

    /// <summary>
    /// Splits one unit with a serial off a multi-unit transfer.
    /// </summary>
    [Serializable]
    public class TransferSplitter
    {
        /// <summary>
        /// Splits on the server of the data portal, in one transaction; Argument3 is the new
        /// single-unit transfer.
        /// </summary>
        [Serializable]
        class SplitCommand : TransactionalCommand<SplitCommand, Transfers, string, Transfers>
        {
            /// <summary>
            /// Example: a source row of 3 becomes 2, and a new row of 1 carries the serial; both
            /// are written in the same transaction.
            /// </summary>
            protected override void Execute(TransactionContext context)
            {
                Transfers single = _arg.CloneForCreate();
                single.Quantity = 1;
                single.SerialId = _arg2;
                single.Update(context);
                _arg.Quantity = _arg.Quantity - 1;
                _arg.Update(context);
                _arg3 = single;
            }
        }

        public Transfers NewTransfer { get; private set; }
        public Transfers SourceTransfer { get; private set; }

        /// <summary>
        /// Needs at least 2 units. SourceTransfer is loaded again after the split, so it shows the
        /// reduced quantity.
        /// </summary>
        public static TransferSplitter AssignSerialID(Transfers request, TransferRequest tr, string serialId)
        {
            if (request.Quantity.GetValueOrDefault() < 2)
                throw new InvalidOperationException(string.Format("Transfer {0} has a single unit; it is not split.", request.Counter));
            TransferSplitter splitter = new TransferSplitter();
            // The third argument is filled by the command with the new single-unit row.
            splitter.NewTransfer = SplitCommand.Execute(request, serialId, null).Argument3;
            splitter.SourceTransfer = WORMapperBusinessBase<Transfers>.Get(request.Counter);
            return splitter;
        }
    }

    /// <summary>
    /// Sends a transfer through a tracking crib (in transit).
    /// </summary>
    [Serializable]
    public class TransferTracker : TransactionableObject<TransferTracker>
    {
        TransferRequest _request;
        int? _newTrackingCrib;

        protected TransferTracker()
        {
        }

        /// <summary>
        /// A tracking crib of 0 becomes null, so the rule reports it as required.
        /// </summary>
        public static TransferTracker Create(TransferRequest request)
        {
            TransferTracker t = new TransferTracker { _request = request };
            t._newTrackingCrib = request.TrackingCrib == 0 ? (int?)null : request.TrackingCrib;
            t.ValidationRules.CheckRules();
            return t;
        }

        public int Counter { get { return _request.Counter; } }
        public TransferRequest TransferRequest { get { return _request; } }
        public int? NewTrackingCrib { get { return _newTrackingCrib; } set { SetProperty("NewTrackingCrib", ref _newTrackingCrib, value); } }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(TrackingCribValid, "NewTrackingCrib");
        }

        /// <summary>
        /// The crib is required and must exist; being the source or destination crib is only a
        /// warning.
        /// </summary>
        static bool TrackingCribValid(object target, RuleArgs e)
        {
            TransferTracker t = (TransferTracker)target;
            if (!t.NewTrackingCrib.HasValue || t.NewTrackingCrib.Value == 0)
                return StockHelper.RuleFails(e, "A tracking crib is required.");
            if (Crib.GetCachedCrib(t.NewTrackingCrib.Value) == null)
                return StockHelper.RuleFails(e, string.Format("Crib {0} does not exist.", t.NewTrackingCrib.Value));
            if (t.NewTrackingCrib.Value == t._request.CribFrom || t.NewTrackingCrib.Value == t._request.CribTo)
            {
                e.Severity = RuleSeverity.Warning;
                return StockHelper.RuleFails(e, "The tracking crib is the source or destination crib.");
            }
            return true;
        }
    }

    /// <summary>
    /// Lists the pending transfers of the complete-transfers screen and the bins they may use.
    /// </summary>
    [Serializable]
    public class Assistant
    {
        /// <summary>
        /// When set, the current-crib pending filter is not used and transfers of every crib are
        /// listed.
        /// </summary>
        public bool AllCribs { get; set; }

        /// <summary>
        /// Show the transfers of kit assemblies (instead of the other transfers).
        /// </summary>
        public bool AssemblyTransfers { get; set; }

        public SQLFilterBuilder GetTranferListFilter()
        {
            // The crib filter is put in parentheses, so the appended AND applies to all of it.
            SQLFilterBuilder filter = AllCribs ? new SQLFilterBuilder() : Transfers.PendingFilter(ContextHelper.CurrentCrib);
            if (!filter.IsEmpty)
            {
                filter.Insert(0, '(');
                filter.Append(')');
            }
            // Assembly and disassembly transfers are listed apart from the rest; a null transfer
            // type counts with the rest.
            filter.AppendWhereSQL(filter.IsEmpty ? string.Empty : "AND",
                AssemblyTransfers ? "TRANSFERTYPE IN ({0},{1})" : "(TRANSFERTYPE IS NULL OR TRANSFERTYPE NOT IN ({0},{1}))",
                (int)Transfers.TransferTypes.Assembly, (int)Transfers.TransferTypes.Disassembly);
            return filter;
        }

        public TransferRequestList GetTransferList()
        {
            SQLFilterBuilder filter = GetTranferListFilter();
            TransferRequestList list = new TransferRequestList();
            foreach (Transfers t in WORMapperBusinessBase<Transfers>.GetList(filter.GetFilterString(), "COUNTER", filter.Parameters))
            {
                // Listed unchosen: a transfer is acted on once the user gives it a quantity.
                TransferRequest tr = TransferRequest.Create(t, TransferFlags.None);
                // Overrides the row quantity copied by Create; Update skips requests left at 0.
                tr.TsfQuantity = 0;
                list.Add(tr);
            }
            return list;
        }

        public IList<STATION> GetCribBinFromList(TransferRequest tr)
        {
            // Source choices: bins of the item in the transfer's source crib with positive stock.
            return WORMapperBusinessBase<STATION>.GetList("ITEM={0} AND CRIB={1} AND BINQUANTITY > 0", "CRIBBIN", tr.ItemNumber, tr.CribFrom);
        }

        public IList<STATION> GetCribBinToList(TransferRequest tr)
        {
            // Destination choices: every bin of the item in the destination crib, empty ones
            // included.
            return WORMapperBusinessBase<STATION>.GetList("ITEM={0} AND CRIB={1}", "CRIBBIN", tr.ItemNumber, tr.CribTo);
        }
    }

    /// <summary>
    /// The transfer requests shown in the complete-transfers grid.
    /// </summary>
    [Serializable]
    public class TransferRequestList : List<TransferRequest>
    {
        /// <summary>
        /// A request is not saved on its own: this closes its edit and checks it again.
        /// </summary>
        public TransferRequest SaveItem(TransferRequest request)
        {
            // An open edit is committed before the rules are checked again.
            if (request.DebugGetEditLevel > 0)
                request.ApplyEdit();
            request.RecheckRules();
            return request;
        }
    }
}
