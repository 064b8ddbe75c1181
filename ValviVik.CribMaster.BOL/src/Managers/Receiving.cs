/*
 * Receives purchase order lines into crib bins, or sends them to inspection, fails them there,
 * scraps part of them, or takes them back from inspection. ReceiveSelector holds a list of
 * ReceiveOneItem wrappers, often loaded by ReceiveOneItemList.GetList with one of the selector's
 * filters. Its Update calls Receive on each wrapper in list order inside one TransactionContext,
 * passing a serial ID along by reference. Each wrapper checks its bin, quantity and lot, splits a
 * partly received line into a new open line, posts a RECVE stock transaction and then tries to
 * close the purchase order. FailOneItem, ScrapOneItem and UninspectOneItem each change one line in
 * their own Update. The filters tell open, at-inspection and returned lines apart by the RECEIVED,
 * TOINSPECTIONDATE and RETURNEDDATE columns.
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

namespace ValviVik.CribMaster.BOL.Managers.Receiving
{
    /// <summary>
    /// Receiving of purchase order lines. A line that needs inspection goes to inspection first
    /// (no stock yet); receiving (or passing inspection) puts the quantity into the line's bin
    /// with a RECVE transaction at the line's cost, and marks the line received (a partial
    /// receipt splits the line).
    /// </summary>
    [Serializable]
    public class ReceiveSelector : TransactionableObject<ReceiveSelector>
    {
        /// <summary>
        /// Update passes Inspection to Receive as sendToInspection; Receive sends a line to
        /// inspection when this is set or when the line requires inspection.
        /// </summary>
        public enum Mode
        {
            Receive,
            Inspection
        }

        /// <summary>
        /// Lines processed by Update, in the order they were added.
        /// </summary>
        List<ReceiveOneItem> _receiveList = new List<ReceiveOneItem>();
        /// <summary>
        /// Reset to zero at the start of each Update and counted up per line, so a thrown
        /// validation error leaves the count of lines done before it.
        /// </summary>
        int _processedCount;

        protected ReceiveSelector()
        {
        }

        public new static ReceiveSelector Create()
        {
            // The crib defaults to the current one, so the filters limit to that crib unless
            // AllCribs is set.
            ReceiveSelector s = new ReceiveSelector { ReceiveMode = Mode.Receive, Crib = ContextHelper.CurrentCrib };
            return s;
        }

        public Mode ReceiveMode { get; set; }
        public int? Crib { get; set; }
        public string PONumber { get; set; }
        public bool AllCribs { get; set; }
        public string ConfirmNumber { get; set; }
        public string FirstSerialID { get; set; }
        public string SerialNumber { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string UPCorBarCode { get; set; }
        public int ScanType { get; set; }

        public List<ReceiveOneItem> ReceiveList { get { return _receiveList; } }

        public int ProcessedCount { get { return _processedCount; } }

        public void Add(ReceiveOneItem item)
        {
            _receiveList.Add(item);
            MarkDirty();
        }

        /// <summary>
        /// One more unit of a scanned line (up to its quantity).
        /// </summary>
        public void IncrementReceiveQty(ReceiveOneItem item)
        {
            // Caps scanning at the ordered quantity: with Quantity 3 and RecdQuantity 3, another
            // scan leaves 3. Values above it can still be typed in, and then only raise a warning.
            if (item.RecdQuantity < item.Quantity)
                item.RecdQuantity = item.RecdQuantity + 1;
        }

        public override bool IsValid
        {
            // The selector is valid only when its own rules pass and every line's rules pass too.
            get { return base.IsValid && _receiveList.All(i => i.IsValid); }
        }

        /// <summary>
        /// Open lines (not received, not at inspection).
        /// </summary>
        public static string GetDefaultReceiveFilter()
        {
            return "RECEIVED IS NULL AND TOINSPECTIONDATE IS NULL AND RETURNEDDATE IS NULL";
        }

        public string GetReceiveFilter()
        {
            string filter = GetDefaultReceiveFilter();
            if (!AllCribs)
                filter += string.Format(" AND CRIB={0}", Crib ?? ContextHelper.CurrentCrib);
            return filter;
        }

        public string GetInspectFilter()
        {
            // Lines at inspection: sent there but neither received nor returned.
            string filter = "RECEIVED IS NULL AND TOINSPECTIONDATE IS NOT NULL AND RETURNEDDATE IS NULL";
            if (!AllCribs)
                filter += string.Format(" AND CRIB={0}", Crib ?? ContextHelper.CurrentCrib);
            return filter;
        }

        public override void Update(TransactionContext transaction)
        {
            // nextSerial starts at FirstSerialID and is moved on by each serialized receipt, so
            // serial IDs run on from one line to the next.
            _processedCount = 0;
            string nextSerial = FirstSerialID;
            foreach (ReceiveOneItem item in _receiveList)
            {
                // Stops at the first invalid line; lines before it have already been received in
                // this transaction.
                if (!item.IsValid)
                    throw new ValidationExceptionEx(item);
                item.Receive(transaction, ReceiveMode == Mode.Inspection, ref nextSerial);
                _processedCount++;
            }
            // Leaves the first unused serial ID for the next batch.
            FirstSerialID = nextSerial;
        }
    }

    /// <summary>
    /// One purchase order line to receive.
    /// </summary>
    [Serializable]
    public class ReceiveOneItem : TransactionableObject<ReceiveOneItem>
    {
        /// <summary>
        /// The purchase order line record; Receive and FailOneItem change it and save it.
        /// </summary>
        PODETAIL _detail;
        /// <summary>
        /// Target bin; starts as the line's own bin and may be changed to another bin.
        /// </summary>
        string _cribBin;
        /// <summary>
        /// Quantity entered for this receipt; cleared to zero once Receive has run.
        /// </summary>
        int _recdQuantity;
        /// <summary>
        /// When set, a partial receipt does not split off the rest of the line.
        /// </summary>
        bool _markedComplete;
        /// <summary>
        /// Zero means no lot; Receive then writes a null lot on the transaction.
        /// </summary>
        int _lotNo;

        protected ReceiveOneItem()
        {
        }

        public static ReceiveOneItem Create(PODETAIL detail)
        {
            // Rules are checked at once, so a missing bin or a returned line is reported before
            // anything is edited.
            ReceiveOneItem item = new ReceiveOneItem { _detail = detail, _cribBin = detail.CribBin };
            item.ValidationRules.CheckRules();
            return item;
        }

        /// <summary>
        /// True when the bin chosen may take the quantity instead of the bin expected: another
        /// bin, in the crib expected when sameAreaOnly.
        /// </summary>
        public static bool ValidateAltLocation(string expectedBin, int expectedCrib, string chosenBin, short chosenCrib, bool sameAreaOnly)
        {
            // An empty chosen bin is never allowed.
            if (string.IsNullOrEmpty(chosenBin))
                return false;
            // Choosing the expected bin, ignoring case, is not an alternate: expected "A1" and
            // chosen "a1" gives false.
            if (!string.IsNullOrEmpty(expectedBin) && string.Equals(expectedBin, chosenBin, StringComparison.OrdinalIgnoreCase))
                return false;
            // A crib of 0 expected skips the same-crib check: expected crib 1, chosen "B2" in crib
            // 2 is false only when sameAreaOnly is set.
            return !sameAreaOnly || expectedCrib == 0 || expectedCrib == chosenCrib;
        }

        public PODETAIL GetPODetail() { return _detail; }

        public int PODetailID { get { return _detail.Id; } }
        public string Item { get { return _detail.Item; } }
        public int Crib { get { return _detail.Crib.GetValueOrDefault(); } }
        public int Quantity { get { return _detail.Quantity.GetValueOrDefault(); } }
        public string ConfirmNumber { get { return _detail.ConfirmNumber; } }
        public string UPCCode { get { return _detail.UPCCode; } }
        public DateTime? Received { get { return _detail.Received; } }
        public DateTime? ToInspectionDate { get { return _detail.ToInspectionDate; } }
        public decimal? Cost { get { return _detail.Cost; } }
        public DateTime? DateOrdered { get { return _detail.DateOrdered; } }

        /// <summary>
        /// The bin the quantity goes into.
        /// </summary>
        public string CribBin { get { return _cribBin; } set { SetProperty("CribBin", ref _cribBin, value); } }

        /// <summary>
        /// The line's own bin when another bin was chosen.
        /// </summary>
        public string AlternateCribBinForReceive
        {
            // Null when the target bin is the line's bin, ignoring case.
            get { return string.Equals(_cribBin, _detail.CribBin, StringComparison.OrdinalIgnoreCase) ? null : _detail.CribBin; }
        }

        public int RecdQuantity { get { return _recdQuantity; } set { SetProperty("RecdQuantity", ref _recdQuantity, value); } }

        /// <summary>
        /// The line is closed with what is received now (no back order).
        /// </summary>
        public bool MarkedComplete { get { return _markedComplete; } set { SetProperty("MarkedComplete", ref _markedComplete, value); } }

        public int LotNo { get { return _lotNo; } set { SetProperty("LotNo", ref _lotNo, value); } }

        protected override void AddBusinessRules()
        {
            // Each rule is tied to the property whose change rechecks it.
            ValidationRules.AddRule(QuantityValid, "RecdQuantity");
            ValidationRules.AddRule(BinValid, "CribBin");
            ValidationRules.AddRule(lotnumberrequired, "LotNo");
        }

        /// <summary>
        /// A lot-tracked bin needs the lot the quantity goes into.
        /// </summary>
        static bool lotnumberrequired(object target, RuleArgs e)
        {
            ReceiveOneItem i = (ReceiveOneItem)target;
            // A missing or empty bin counts as not lot-tracked, so only BinValid reports it.
            STATION st = string.IsNullOrEmpty(i.CribBin) ? null : WORMapperBusinessBase<STATION>.Get(i.CribBin);
            // Lot tracking is asked for only when the bin exists and tracks lots.
            return StockHelper.LotNumberGiven(e, st != null && st.IsTrackLotNumber, i.LotNo, i.Item);
        }

        static bool QuantityValid(object target, RuleArgs e)
        {
            ReceiveOneItem i = (ReceiveOneItem)target;
            // Returned lines and negative quantities fail with the default severity; going over
            // the ordered quantity only sets Warning.
            if (i._detail.ReturnedDate.HasValue)
                return StockHelper.RuleFails(e, string.Format("Purchase order line {0} is returned.", i.PODetailID));
            if (i.RecdQuantity < 0)
                return StockHelper.RuleFails(e, "The received quantity cannot be negative.");
            if (i.RecdQuantity > i.Quantity)
            {
                e.Severity = RuleSeverity.Warning;
                return StockHelper.RuleFails(e, string.Format("More than the {0} ordered is received.", i.Quantity));
            }
            return true;
        }

        static bool BinValid(object target, RuleArgs e)
        {
            ReceiveOneItem i = (ReceiveOneItem)target;
            // The bin is looked up by its key; it must exist and hold the line's item, ignoring
            // case.
            STATION st = string.IsNullOrEmpty(i.CribBin) ? null : WORMapperBusinessBase<STATION>.Get(i.CribBin);
            if (st == null)
                return StockHelper.RuleFails(e, string.Format("Crib bin '{0}' does not exist.", i.CribBin));
            if (!string.Equals(st.Item, i.Item, StringComparison.OrdinalIgnoreCase))
                return StockHelper.RuleFails(e, string.Format("Crib bin '{0}' does not hold item '{1}'.", i.CribBin, i.Item));
            return true;
        }

        /// <summary>
        /// The quantity goes into the bin, or to inspection when asked (the selector's Inspection
        /// mode) or when the line requires inspection; a line already at inspection passes it.
        /// </summary>
        internal void Receive(TransactionContext transaction, bool sendToInspection, ref string nextSerial)
        {
            int qty = _recdQuantity;
            DateTime now = StockHelper.Now;
            PODETAIL detail = _detail;
            // A line already at inspection (ToInspectionDate set) never goes back there; it takes
            // the receive branch, which is how it passes inspection.
            bool toInspection = (sendToInspection || detail.RequiresInspection.GetValueOrDefault() != 0) && !detail.ToInspectionDate.HasValue;

            // Splits only a real partial receipt. Example: Quantity 10, received 4, not marked
            // complete gives a new open line of 6, and this line becomes 4. Receiving 0, receiving
            // 10 or more, or a line marked complete does not split.
            if (qty > 0 && qty < detail.Quantity.GetValueOrDefault() && !_markedComplete)
            {
                // The part received goes on its own line; the rest stays open.
                PODETAIL rest = detail.CloneForCreate();
                rest.Quantity = detail.Quantity - qty;
                // The new line must stay open, so dates copied from this line are cleared.
                rest.Received = null;
                rest.ToInspectionDate = null;
                rest.Update(transaction);
                detail.Quantity = qty;
            }

            // The split also happens before a line goes to inspection, so only the received part
            // waits there.
            if (toInspection)
                detail.ToInspectionDate = now;
            else
            {
                if (qty > 0)
                {
                    STATION station = StockHelper.GetStation(_cribBin);
                    TRANS trans = StockHelper.NewTrans(station, "RECVE", qty);
                    if (detail.Cost.HasValue)
                        trans.Cost = detail.Cost.Value * qty;
                    trans.LotNo = _lotNo == 0 ? (int?)null : _lotNo;
                    // Links the stock transaction to its purchase order number.
                    trans.RelatedKey = detail.PONumber.ToString();
                    station.DateLastReceipt = now;
                    StockHelper.Post(transaction, station, trans, qty, null);
                    // One serial record per unit, each taking the next ID: three units from
                    // "A-009" create A-009, A-010 and A-011, leaving A-012 in nextSerial.
                    if (station.IsSerialized && !string.IsNullOrEmpty(nextSerial))
                        for (int n = 0; n < qty; n++)
                        {
                            ItemSerial serial = ItemSerial.Create();
                            serial.SerialID = nextSerial;
                            serial.ItemNumber = station.Item;
                            serial.CribBin = station.CribBin;
                            serial.Status = (int)GaugeStatuses.CheckedIn;
                            serial.Update(transaction);
                            nextSerial = NextId(nextSerial);
                        }
                }
                // Receiving nothing closes the line with a quantity of 0.
                if (qty == 0)
                    detail.Quantity = 0;
                detail.Received = now;
                // A receipt into another bin moves the line's bin to it.
                if (!string.Equals(detail.CribBin, _cribBin, StringComparison.OrdinalIgnoreCase))
                    detail.CribBin = _cribBin;
            }
            detail.Update(transaction);
            // Runs after the line is saved, so this line already counts as received when the
            // order's lines are checked.
            CloseOrder(transaction, detail.PONumber);
            // What is received now is done with: a line left on the list (at inspection, or the
            // rest of a partial receipt) is not received twice.
            _recdQuantity = 0;
            MarkOld();
        }

        /// <summary>
        /// A purchase order whose lines are all received is closed.
        /// </summary>
        internal static void CloseOrder(TransactionContext transaction, int poNumber)
        {
            // Returns early when more than one open line with a positive quantity is left on the
            // order.
            if (WORMapperBusinessBase<PODETAIL>.Count("PONUMBER={0} AND RECEIVED IS NULL AND RETURNEDDATE IS NULL AND QUANTITY > 0", poNumber) > 1)
                return;
            PO po = WORMapperBusinessBase<PO>.Get(poNumber);
            // Closes the order only when it is found, not closed yet, and each line is received,
            // returned or of zero quantity.
            if (po != null && po.POStatusNo.GetValueOrDefault() != (short)POStatuses.Closed
                && po.PODetailList.All(d => d.Received.HasValue || d.ReturnedDate.HasValue || d.Quantity.GetValueOrDefault() == 0))
            {
                po.POStatusNo = (short)POStatuses.Closed;
                po.Update(transaction);
            }
        }

        /// <summary>
        /// The serial ID after this one: the trailing number increased ("A-009" gives "A-010").
        /// </summary>
        internal static string NextId(string id)
        {
            int end = id.Length;
            int start = end;
            // Walks back over trailing digits only; "A-009" stops before "009", at index 2.
            while (start > 0 && char.IsDigit(id[start - 1]))
                start--;
            // With no trailing digits a "1" is added: "AB" gives "AB1", and an empty ID gives "1".
            if (start == end)
                return id + "1";
            string digits = id.Substring(start);
            long next = long.Parse(digits) + 1;
            // Keeps the width of the old digits, but a carry can widen them: "A-99" gives "A-100".
            return id.Substring(0, start) + next.ToString().PadLeft(digits.Length, '0');
        }
    }

    /// <summary>
    /// The lines matching a filter, each already wrapped and checked.
    /// </summary>
    [Serializable]
    public class ReceiveOneItemList : List<ReceiveOneItem>
    {
        /// <summary>
        /// The purchase order lines matching the filter (a receive or inspect filter).
        /// </summary>
        public static ReceiveOneItemList GetList(string filter)
        {
            ReceiveOneItemList list = new ReceiveOneItemList();
            // A null filter becomes empty; lines come sorted by purchase order number and then by
            // ID.
            foreach (PODETAIL d in WORMapperBusinessBase<PODETAIL>.GetList(filter ?? string.Empty, "PONUMBER, ID"))
                list.Add(ReceiveOneItem.Create(d));
            return list;
        }
    }

    /// <summary>
    /// Fails the inspection of a line: the line is returned (not received) and, when asked, a
    /// return request to the supplier is created (or added to the original order).
    /// </summary>
    [Serializable]
    public class FailOneItem : TransactionableObject<FailOneItem>
    {
        /// <summary>
        /// The line being failed; it has to be at inspection.
        /// </summary>
        ReceiveOneItem _item;
        string _reasonCode;

        protected FailOneItem()
        {
        }

        public static FailOneItem Create(ReceiveOneItem item, string reasonCode)
        {
            FailOneItem f = new FailOneItem { _item = item, _reasonCode = reasonCode };
            f.ValidationRules.CheckRules();
            return f;
        }

        public bool AddToOriginalPOforReturns { get; set; }
        public bool AutoGenerateReturnPO { get; set; }
        public string ReturnPODetailComment { get; set; }
        /// <summary>The quantity failed; none, or the whole quantity of the line or more, fails the whole line.</summary>
        public int FailQuantity { get; set; }
        /// <summary>
        /// Set only when a separate pending return order is saved.
        /// </summary>
        public int? PendingOrderID { get; private set; }
        /// <summary>
        /// Set only when the return line is added to the original order.
        /// </summary>
        public int? ReturnPONumber { get; private set; }

        protected override void AddBusinessRules()
        {
            // The check is bound to this property, though it looks only at the line's dates.
            ValidationRules.AddRule(AtInspection, "ReturnPODetailComment");
        }

        static bool AtInspection(object target, RuleArgs e)
        {
            FailOneItem f = (FailOneItem)target;
            // At inspection means sent there but neither received nor returned.
            if (!f._item.ToInspectionDate.HasValue || f._item.Received.HasValue || f._item.GetPODetail().ReturnedDate.HasValue)
                return StockHelper.RuleFails(e, string.Format("Purchase order line {0} is not at inspection.", f._item.PODetailID));
            return true;
        }

        public override void Update(TransactionContext transaction)
        {
            PODETAIL detail = _item.GetPODetail();
            // Example: Quantity 10 with FailQuantity 3 gives a new line of 7, and this line of 3
            // is returned. A FailQuantity of 0 or of 10 or more fails all 10.
            if (FailQuantity > 0 && FailQuantity < detail.Quantity.GetValueOrDefault())
            {
                // The part failed goes on its own line; the rest stays at inspection.
                PODETAIL rest = detail.CloneForCreate();
                rest.Quantity = detail.Quantity - FailQuantity;
                rest.Update(transaction);
                detail.Quantity = FailQuantity;
            }
            detail.ReturnedDate = StockHelper.Now;
            if (!string.IsNullOrEmpty(_reasonCode))
                detail.Comments = string.IsNullOrEmpty(detail.Comments) ? _reasonCode : detail.Comments + " " + _reasonCode;
            detail.Update(transaction);
            if (AutoGenerateReturnPO)
            {
                // The pending order is built from the failed line, but it is saved only in the
                // else branch.
                PendingOrder pending = PendingOrder.Create(detail, PoType.Types.Return);
                if (!string.IsNullOrEmpty(ReturnPODetailComment))
                    pending.Comments = ReturnPODetailComment;
                if (AddToOriginalPOforReturns)
                {
                    PODETAIL ret = detail.CloneForCreate();
                    // The return goes on the original order as a negative quantity: a failed 3
                    // gives -3.
                    ret.Quantity = -detail.Quantity.GetValueOrDefault();
                    ret.Type = (int)PoType.Types.Return;
                    ret.ToInspectionDate = null;
                    ret.ReturnedDate = null;
                    ret.Comments = ReturnPODetailComment;
                    ret.Update(transaction);
                    ReturnPONumber = detail.PONumber;
                }
                else
                {
                    pending.Update(transaction);
                    PendingOrderID = pending.Id;
                }
            }
        }
    }

    /// <summary>
    /// Scraps part of a line at receipt: the quantity is not received (the line is reduced).
    /// </summary>
    [Serializable]
    public class ScrapOneItem : TransactionableObject<ScrapOneItem>
    {
        PODETAIL _detail;
        int _scrapQuantity;

        protected ScrapOneItem()
        {
        }

        public static ScrapOneItem Create(PODETAIL detail)
        {
            ScrapOneItem s = new ScrapOneItem { _detail = detail };
            s.ValidationRules.CheckRules();
            return s;
        }

        public int ScrapQuantity { get { return _scrapQuantity; } set { SetProperty("ScrapQuantity", ref _scrapQuantity, value); } }
        public string Comment { get; set; }
        public string TransReasonCode { get; set; }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(QuantityValid, "ScrapQuantity");
        }

        static bool QuantityValid(object target, RuleArgs e)
        {
            ScrapOneItem s = (ScrapOneItem)target;
            // Valid range is 1 up to the line's quantity; a line of 10 allows 1 to 10.
            if (s.ScrapQuantity <= 0 || s.ScrapQuantity > s._detail.Quantity.GetValueOrDefault())
                return StockHelper.RuleFails(e, string.Format("The scrap quantity must be between 1 and {0}.", s._detail.Quantity.GetValueOrDefault()));
            return true;
        }

        public override void Update(TransactionContext transaction)
        {
            STATION station = StockHelper.GetStation(_detail.CribBin);
            // The transaction records the scrap quantity against the line's own bin, but Post is
            // given 0 as its quantity.
            TRANS trans = StockHelper.NewTrans(station, "SCRPR", _scrapQuantity);
            trans.RelatedKey = _detail.PONumber.ToString();
            // Detail text is written only when a comment or a reason code is given.
            if (!string.IsNullOrEmpty(Comment) || !string.IsNullOrEmpty(TransReasonCode))
            {
                trans.NewOrMostRecentDetail.TransComment = Comment;
                trans.NewOrMostRecentDetail.TransReasonCode = TransReasonCode;
            }
            StockHelper.Post(transaction, station, trans, 0, null);
            // The line keeps the rest: 10 with 4 scrapped leaves 6.
            _detail.Quantity = _detail.Quantity.GetValueOrDefault() - _scrapQuantity;
            _detail.Update(transaction);
        }
    }

    /// <summary>
    /// Takes a line back from inspection (to be received again).
    /// </summary>
    [Serializable]
    public class UninspectOneItem : TransactionableObject<UninspectOneItem>
    {
        PODETAIL _detail;

        protected UninspectOneItem()
        {
        }

        public static UninspectOneItem Create(ReceiveOneItem item)
        {
            // No rules are checked here; the line's inspection date is simply cleared on Update.
            return new UninspectOneItem { _detail = item.GetPODetail() };
        }

        public PODETAIL GetPODetail() { return _detail; }

        public DateTime? ToInspectionDate { get { return _detail.ToInspectionDate; } }

        public override void Update(TransactionContext transaction)
        {
            // With the date cleared, a line that is not received or returned matches the default
            // receive filter again.
            _detail.ToInspectionDate = null;
            _detail.Update(transaction);
        }
    }
}
