/*
 * Covers purchase-order line operations: moving an open line to another supplier, returning
 * received stock, reversing a receipt, and proposing pending orders that fill bins up to their
 * maximum. ChangePODetailSupplier, ReturnOneItem and UnReceiveOneItem check CSLA rules and then
 * write PO, PODETAIL and stock records in Update under the TransactionContext they receive. Stock
 * leaving a bin is posted as a negative RECVE transaction through StockHelper. New orders and
 * return orders both take their numbers from ChangePODetailSupplier.NextNumber. FillBin.DoFill
 * saves its pending order with Save rather than within a passed transaction.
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
    /// Moves an open purchase order line to another supplier: onto a given order of that
    /// supplier, or a new order; the old order may be deleted when it is left empty.
    /// </summary>
    [Serializable]
    public class ChangePODetailSupplier : TransactionableObject<ChangePODetailSupplier>
    {
        /// <summary>
        /// Nullable so that Detail is null when no line is set.
        /// </summary>
        int? _poDetailID;
        string _vendorNumber;
        int? _altVendorNo;
        int? _poNumber;

        protected ChangePODetailSupplier()
        {
        }

        public static ChangePODetailSupplier Create(int poDetailId)
        {
            PODETAIL d = WORMapperBusinessBase<PODETAIL>.Get(poDetailId);
            ChangePODetailSupplier c = new ChangePODetailSupplier { _poDetailID = poDetailId };
            if (d != null)
            {
                // The current supplier and alternate vendor of the line are preloaded as the
                // starting values.
                c._vendorNumber = d.VendorNumber;
                c._altVendorNo = d.AltVendorNo;
            }
            // Rules run at once, so a missing or received line shows as broken before any edit.
            c.ValidationRules.CheckRules();
            return c;
        }

        public int? PODetailID { get { return _poDetailID; } }
        public string VendorNumber { get { return _vendorNumber; } set { SetProperty("VendorNumber", ref _vendorNumber, value); } }
        public int? AltVendorNo { get { return _altVendorNo; } set { SetProperty("AltVendorNo", ref _altVendorNo, value); } }
        public int? PONumber { get { return _poNumber; } set { SetProperty("PONumber", ref _poNumber, value); } }
        public bool CreateNewPO { get; set; }
        public bool DeleteExistingPO { get; set; }

        /// <summary>
        /// Each read fetches the line from the database again, so rules and Update see its current
        /// row.
        /// </summary>
        PODETAIL Detail { get { return _poDetailID.HasValue ? WORMapperBusinessBase<PODETAIL>.Get(_poDetailID.Value) : null; } }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(LineOpen, "VendorNumber");
            ValidationRules.AddRule(OrderValid, "PONumber");
            // Changing the supplier re-runs OrderValid, because a chosen order must belong to that
            // supplier.
            ValidationRules.AddDependentProperty("VendorNumber", "PONumber");
        }

        static bool LineOpen(object target, RuleArgs e)
        {
            ChangePODetailSupplier c = (ChangePODetailSupplier)target;
            PODETAIL d = c.Detail;
            if (d == null)
                return StockHelper.RuleFails(e, "The purchase order line does not exist.");
            // A line sent to inspection counts as received.
            if (d.Received.HasValue || d.ToInspectionDate.HasValue)
                return StockHelper.RuleFails(e, string.Format("Line {0} is already received.", d.Id));
            if (string.IsNullOrEmpty(c.VendorNumber))
                return StockHelper.RuleFails(e, "A supplier is required.");
            return true;
        }

        static bool OrderValid(object target, RuleArgs e)
        {
            ChangePODetailSupplier c = (ChangePODetailSupplier)target;
            // No order number passes, because Update then creates a new order.
            if (!c.PONumber.HasValue)
                return true;
            PO po = WORMapperBusinessBase<PO>.Get(c.PONumber.Value);
            if (po == null)
                return StockHelper.RuleFails(e, string.Format("Purchase order {0} does not exist.", c.PONumber.Value));
            // Supplier codes are compared without regard to case.
            if (!string.Equals(po.Vendor, c.VendorNumber, StringComparison.OrdinalIgnoreCase))
                return StockHelper.RuleFails(e, string.Format("Purchase order {0} is not of supplier '{1}'.", c.PONumber.Value, c.VendorNumber));
            return true;
        }

        public override void Update(TransactionContext transaction)
        {
            PODETAIL d = Detail;
            int oldPO = d.PONumber;
            PO target = null;
            // The given order is used unless CreateNewPO is set; a given number that no longer
            // exists also leads to a new order.
            if (_poNumber.HasValue && !CreateNewPO)
                target = WORMapperBusinessBase<PO>.Get(_poNumber.Value);
            if (target == null)
            {
                PO old = WORMapperBusinessBase<PO>.Get(oldPO);
                target = PO.Create();
                target.PONumber = NextNumber();
                target.Vendor = _vendorNumber;
                // The new order copies site, type and status from the old order, and uses the
                // current site, a regular PO and Ordered when the old order is gone.
                target.SiteID = old == null ? ContextHelper.SiteID : old.SiteID;
                target.Type = old == null ? (int)PoType.Types.PO : old.Type;
                target.POStatusNo = old == null ? (short)POStatuses.Ordered : old.POStatusNo;
                target.PODate = StockHelper.Now;
                target.Buyer = StockHelper.CurrentEmployeeId;
                target.Update(transaction);
            }
            d.PONumber = target.PONumber;
            d.VendorNumber = _vendorNumber;
            // An alternate vendor number of 0 is stored as none.
            d.AltVendorNo = _altVendorNo == 0 ? null : _altVendorNo;
            AltVendor av = d.AltVendorNo.HasValue ? WORMapperBusinessBase<AltVendor>.Get(d.AltVendorNo.Value) : null;
            if (av != null)
            {
                d.VendorItemNumber = av.VendorItemNumber;
                // GetCost is asked for at least 1, so a zero or missing quantity still yields a
                // cost.
                d.Cost = av.GetCost(Math.Max(d.Quantity.GetValueOrDefault(), 1));
            }
            d.Update(transaction);
            // Depending on whether the moved line is still seen under the old number, the count is
            // 0 or 1. The order is deleted only when every line it still loads is the moved line,
            // which also holds when none remain.
            if (DeleteExistingPO && WORMapperBusinessBase<PODETAIL>.Count("PONUMBER={0}", oldPO) <= 1)
            {
                PO old = WORMapperBusinessBase<PO>.Get(oldPO);
                if (old != null && old.PODetailList.All(x => x.Id == d.Id))
                    WORMapperBusinessBase<PO>.Delete(transaction, (object)oldPO);
            }
            // The number of the order actually used is kept so the caller can read it from
            // PONumber.
            _poNumber = target.PONumber;
        }

        /// <summary>
        /// The next number is the stored value or one past the highest existing PO number,
        /// whichever is larger, and the stored value then advances past it. Example: a stored "100"
        /// with a maximum of 120 gives 121 and stores "122". A non-numeric or non-positive stored
        /// value counts as 1.
        /// </summary>
        internal static int NextNumber()
        {
            int next;
            if (!int.TryParse(GlobalSettingsCache.NextPONumber, out next) || next < 1)
                next = 1;
            int max = WORMapperBusinessBase<PO>.Max<int>("PONUMBER", string.Empty).GetValueOrDefault();
            if (next <= max)
                next = max + 1;
            GlobalSettingsCache.NextPONumber = (next + 1).ToString();
            return next;
        }
    }

    /// <summary>
    /// Returns received stock of a purchase order line to its supplier: a return order line
    /// (negative quantity) on a new return order and the quantity out of the bin.
    /// </summary>
    [Serializable]
    public class ReturnOneItem : TransactionableObject<ReturnOneItem>
    {
        /// <summary>
        /// The fields are protected so ReturnOneItemExistingPO can set _returnToPO.
        /// </summary>
        protected int _poDetailID;
        protected string _cribBin;
        protected int _returnQuantity;
        /// <summary>
        /// Null means Update creates a new return order.
        /// </summary>
        protected int? _returnToPO;

        protected ReturnOneItem()
        {
        }

        public int PODetailID
        {
            get { return _poDetailID; }
            set
            {
                // Setting the line also takes its bin and defaults the return to the smaller of
                // the line quantity and what the bin holds. Example: a line of 10 with 4 in the
                // bin gives 4.
                SetProperty("PODetailID", ref _poDetailID, value);
                PODETAIL d = Detail;
                if (d != null)
                {
                    _cribBin = d.CribBin;
                    _returnQuantity = Math.Min(d.Quantity.GetValueOrDefault(), BinQuantity);
                }
                ValidationRules.CheckRules();
            }
        }

        /// <summary>
        /// A line ID of 0 means no line.
        /// </summary>
        protected PODETAIL Detail { get { return _poDetailID == 0 ? null : WORMapperBusinessBase<PODETAIL>.Get(_poDetailID); } }

        public string VendorNumber { get { PODETAIL d = Detail; return d == null ? null : d.VendorNumber; } }
        public string CribBin { get { return _cribBin; } set { SetProperty("CribBin", ref _cribBin, value); } }
        public string Description1 { get { PODETAIL d = Detail; return d == null ? null : d.ItemDescription; } }
        public string Description2 { get { PODETAIL d = Detail; return d == null ? null : d.Description2; } }
        public int OriginalQuantity { get { PODETAIL d = Detail; return d == null ? 0 : d.Quantity.GetValueOrDefault(); } }

        public int BinQuantity
        {
            get
            {
                // The bin quantity is read from the database at each access.
                STATION st = string.IsNullOrEmpty(_cribBin) ? null : WORMapperBusinessBase<STATION>.Get(_cribBin);
                return st == null ? 0 : st.BinQuantity.GetValueOrDefault();
            }
        }

        public int ReturnQuantity { get { return _returnQuantity; } set { SetProperty("ReturnQuantity", ref _returnQuantity, value); } }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(QuantityValid, "ReturnQuantity");
            // Changing the bin re-checks the quantity against the new bin.
            ValidationRules.AddDependentProperty("CribBin", "ReturnQuantity");
        }

        static bool QuantityValid(object target, RuleArgs e)
        {
            ReturnOneItem r = (ReturnOneItem)target;
            PODETAIL d = r.Detail;
            if (d == null)
                return StockHelper.RuleFails(e, "The purchase order line does not exist.");
            if (!d.Received.HasValue)
                return StockHelper.RuleFails(e, string.Format("Line {0} is not received.", d.Id));
            // What is left of the line after its earlier returns (a line returned whole has none).
            int left = d.ReturnedDate.HasValue ? 0 : d.Quantity.GetValueOrDefault();
            // Example: for an unreturned line of 10, 0 and 11 fail here, and 7 then fails against
            // a bin holding 5.
            if (r.ReturnQuantity <= 0 || r.ReturnQuantity > left)
                return StockHelper.RuleFails(e, string.Format("The return quantity must be between 1 and {0}.", left));
            if (r.ReturnQuantity > r.BinQuantity)
                return StockHelper.RuleFails(e, string.Format("Bin '{0}' holds only {1}.", r.CribBin, r.BinQuantity));
            return true;
        }

        public override void Update(TransactionContext transaction)
        {
            PODETAIL d = Detail;
            PO po = _returnToPO.HasValue ? WORMapperBusinessBase<PO>.Get(_returnToPO.Value) : null;
            // A return order is created when none was given or the given one no longer exists.
            if (po == null)
            {
                PO original = WORMapperBusinessBase<PO>.Get(d.PONumber);
                po = PO.Create();
                po.PONumber = ChangePODetailSupplier.NextNumber();
                po.Vendor = d.VendorNumber;
                po.SiteID = original == null ? ContextHelper.SiteID : original.SiteID;
                po.Type = (int)PoType.Types.Return;
                po.POStatusNo = (short)POStatuses.Ordered;
                po.PODate = StockHelper.Now;
                po.Buyer = StockHelper.CurrentEmployeeId;
                po.Update(transaction);
            }
            PODETAIL ret = PODETAIL.Create(po);
            ret.Item = d.Item;
            ret.ItemDescription = d.ItemDescription;
            ret.Description2 = d.Description2;
            ret.Crib = d.Crib;
            ret.CribBin = _cribBin;
            // The return line carries a negative quantity and is marked received at once.
            ret.Quantity = -_returnQuantity;
            ret.Cost = d.Cost;
            ret.VendorItemNumber = d.VendorItemNumber;
            ret.AltVendorNo = d.AltVendorNo;
            ret.Type = (int)PoType.Types.Return;
            ret.Received = StockHelper.Now;
            ret.Update(transaction);

            // Example: returning 3 of a line of 10 writes a clone of 3 marked returned and leaves
            // the original at 7, still returnable. Returning all 10 marks the original itself
            // returned.
            if (_returnQuantity < d.Quantity.GetValueOrDefault())
            {
                // The part returned goes on its own line, marked returned; the rest can still be returned.
                PODETAIL part = d.CloneForCreate();
                part.Quantity = _returnQuantity;
                part.ReturnedDate = StockHelper.Now;
                part.Update(transaction);
                d.Quantity = d.Quantity - _returnQuantity;
            }
            else
                d.ReturnedDate = StockHelper.Now;
            d.Update(transaction);

            STATION station = StockHelper.GetStation(_cribBin);
            // The negative RECVE takes the stock out of the bin at negative cost. Example: a unit
            // cost of 2.50 with 3 returned gives -7.50.
            TRANS trans = StockHelper.NewTrans(station, "RECVE", -_returnQuantity);
            if (d.Cost.HasValue)
                trans.Cost = -d.Cost.Value * _returnQuantity;
            // The transaction points to the return order's number.
            trans.RelatedKey = po.PONumber.ToString();
            StockHelper.Post(transaction, station, trans, -_returnQuantity, null);
        }
    }

    /// <summary>
    /// As ReturnOneItem, onto an existing (return) purchase order.
    /// </summary>
    [Serializable]
    public class ReturnOneItemExistingPO : ReturnOneItem
    {
        protected ReturnOneItemExistingPO()
        {
        }

        /// <summary>
        /// The order number is used only in Update. If that order no longer exists, a new return
        /// order is created there.
        /// </summary>
        public static object Create(int poNumber)
        {
            ReturnOneItemExistingPO r = new ReturnOneItemExistingPO();
            r._returnToPO = poNumber;
            return r;
        }
    }

    /// <summary>
    /// Reverses the receipt of a purchase order line: the received quantity (or the serials
    /// chosen) leaves the bin and the line is open again.
    /// </summary>
    [Serializable]
    public class UnReceiveOneItem : TransactionableObject<UnReceiveOneItem>
    {
        /// <summary>
        /// The line as given to Create. The rule re-reads its received state, but quantity and bin
        /// come from this copy.
        /// </summary>
        PODETAIL _detail;
        int? _lotNo;
        /// <summary>
        /// The serials to delete when the receipt is reversed.
        /// </summary>
        List<ItemSerial> _selected = new List<ItemSerial>();

        protected UnReceiveOneItem()
        {
        }

        public static UnReceiveOneItem Create(PODETAIL detail)
        {
            UnReceiveOneItem u = new UnReceiveOneItem { _detail = detail };
            u.ValidationRules.CheckRules();
            return u;
        }

        public int PODetailID { get { return _detail.Id; } }
        public int? LotNo { get { return _lotNo; } set { SetProperty("LotNo", ref _lotNo, value); } }
        public List<ItemSerial> SelectedSerialIDList { get { return _selected; } }
        public int SelectedSerialIDCount { get { return _selected.Count; } }

        bool Serialized
        {
            get { INVENTRY item = _detail.InventoryItem; return item != null && item.IsSerialized; }
        }

        /// <summary>
        /// The checked-in serials of the line's bin that can go back.
        /// </summary>
        public IList<ItemSerial> AllSerialIdsAvailable
        {
            get
            {
                if (!Serialized || string.IsNullOrEmpty(_detail.CribBin))
                    return new List<ItemSerial>();
                // Only checked-in serials of the line's bin are offered, in SERIALID order.
                return WORMapperBusinessBase<ItemSerial>.GetList("CRIBBIN={0} AND STATUS={1}", "SERIALID", _detail.CribBin, (int)GaugeStatuses.CheckedIn);
            }
        }

        public void ChooseAllAvailableSerialIds()
        {
            _selected.Clear();
            // The first serials up to the line quantity are taken. If fewer are available, the
            // count stays short and the rule fails.
            _selected.AddRange(AllSerialIdsAvailable.Take(_detail.Quantity.GetValueOrDefault()));
            MarkSerialIDCountChanged();
        }

        /// <summary>
        /// Call this after editing SelectedSerialIDList directly, since list changes do not re-run
        /// the rules.
        /// </summary>
        public void MarkSerialIDCountChanged()
        {
            ValidationRules.CheckRules();
        }

        protected override void AddBusinessRules()
        {
            // The rule is attached to a read-only count, so it runs only through explicit
            // CheckRules calls.
            ValidationRules.AddRule(CanUnreceive, "SelectedSerialIDCount");
        }

        /// <summary>
        /// Example: for a serialized line of 5, selecting 4 serials fails, and so does a bin now
        /// holding only 3.
        /// </summary>
        static bool CanUnreceive(object target, RuleArgs e)
        {
            UnReceiveOneItem u = (UnReceiveOneItem)target;
            PODETAIL current = WORMapperBusinessBase<PODETAIL>.Get(u._detail.Id);
            if (current == null || !current.Received.HasValue)
                return StockHelper.RuleFails(e, string.Format("Line {0} is not received.", u._detail.Id));
            int qty = u._detail.Quantity.GetValueOrDefault();
            if (u.Serialized && u.SelectedSerialIDCount != qty)
                return StockHelper.RuleFails(e, string.Format("Select the {0} serial ID(s) received.", qty));
            STATION st = string.IsNullOrEmpty(u._detail.CribBin) ? null : WORMapperBusinessBase<STATION>.Get(u._detail.CribBin);
            if (st == null || st.BinQuantity.GetValueOrDefault() < qty)
                return StockHelper.RuleFails(e, string.Format("Bin '{0}' no longer holds the {1} received.", u._detail.CribBin, qty));
            return true;
        }

        public override void Update(TransactionContext transaction)
        {
            int qty = _detail.Quantity.GetValueOrDefault();
            STATION station = StockHelper.GetStation(_detail.CribBin);
            // The received quantity leaves the bin as a negative RECVE priced at the line cost,
            // with the lot and the PO number attached.
            TRANS trans = StockHelper.NewTrans(station, "RECVE", -qty);
            if (_detail.Cost.HasValue)
                trans.Cost = -_detail.Cost.Value * qty;
            trans.LotNo = _lotNo;
            trans.RelatedKey = _detail.PONumber.ToString();
            StockHelper.Post(transaction, station, trans, -qty, null);
            // The selected serial records are deleted rather than given a new status.
            foreach (ItemSerial s in _selected)
                WORMapperBusinessBase<ItemSerial>.Delete(transaction, (object)s.SerialID);
            // Clearing Received reopens the line.
            _detail.Received = null;
            _detail.Update(transaction);
            PO po = WORMapperBusinessBase<PO>.Get(_detail.PONumber);
            // A closed order has an open line again, so it returns to Partial; other statuses are
            // left as they are.
            if (po != null && po.POStatusNo.GetValueOrDefault() == (short)POStatuses.Closed)
            {
                po.POStatusNo = (short)POStatuses.Partial;
                po.Update(transaction);
            }
        }
    }

    /// <summary>
    /// One bin of a "fill crib to max" order: what it takes to reach its maximum.
    /// </summary>
    [Serializable]
    public class FillBin
    {
        /// <summary>
        /// The bin's values are copied once here, so later changes to the station do not show.
        /// </summary>
        internal FillBin(STATION station)
        {
            CribBin = station.CribBin;
            ItemNumber = station.Item;
            BinQuantity = station.BinQuantity.GetValueOrDefault();
            Maximum = station.Maximum.GetValueOrDefault();
            OnOrder = station.OnOrder.GetValueOrDefault();
            SuggestedQuantity = GetSuggestedQuantity();
        }

        public string CribBin { get; private set; }
        public string ItemNumber { get; private set; }
        public int BinQuantity { get; private set; }
        public int Maximum { get; private set; }
        public int OnOrder { get; private set; }
        /// <summary>
        /// Starts at the computed value and can be overridden; DoFill resets it to null.
        /// </summary>
        public int? SuggestedQuantity { get; set; }

        public int GetSuggestedQuantity()
        {
            // Example: a maximum of 20 with 5 in the bin and 8 on order gives 7; with 20 on order
            // it gives 0.
            return Math.Max(0, Maximum - BinQuantity - OnOrder);
        }

        /// <summary>
        /// Orders the suggested quantity for the bin (a manual pending order).
        /// </summary>
        public void DoFill()
        {
            if (SuggestedQuantity.GetValueOrDefault() <= 0)
                return;
            // The bin is re-read, so item and crib come from its current row.
            STATION st = WORMapperBusinessBase<STATION>.Get(CribBin);
            if (st == null)
                throw new InvalidOperationException(string.Format("Crib bin '{0}' does not exist.", CribBin));
            PendingOrder p = PendingOrder.Create();
            p.ItemNumber = st.Item;
            p.CribBin = st.CribBin;
            p.Crib = st.Crib;
            p.Quantity = SuggestedQuantity;
            p.NeedQuantity = SuggestedQuantity;
            p.PendingOrderType = (byte)ValviVik.CribMaster.Data.PendingOrderType.Types.Manual;
            INVENTRY item = st.InventoryItem;
            if (item != null && item.PrimaryVendor != null)
                p.VendorNumber = item.PrimaryVendor.VendorNumber;
            p.Save();
            // Clearing the quantity makes a second DoFill do nothing.
            SuggestedQuantity = null;
        }
    }

    /// <summary>
    /// The bins of a crib (or of all cribs of a site) below their maximum; each bin filled gets a
    /// pending order for what it lacks.
    /// </summary>
    [Serializable]
    public class FillCribToMax : TransactionableObject<FillCribToMax>
    {
        string _siteID;
        int _crib;
        bool _allCribs;
        List<FillBin> _binList;

        protected FillCribToMax()
        {
        }

        public static object Create(string siteId, int crib)
        {
            FillCribToMax f = new FillCribToMax { _siteID = siteId, _crib = crib };
            return f;
        }

        /// <summary>
        /// Each setter clears the cached list, so the next BinList read queries again.
        /// </summary>
        public string SiteID { get { return _siteID; } set { _siteID = value; _binList = null; } }
        public int Crib { get { return _crib; } set { _crib = value; _binList = null; } }
        public bool AllCribs { get { return _allCribs; } set { _allCribs = value; _binList = null; } }

        public List<FillBin> BinList
        {
            get
            {
                if (_binList == null)
                {
                    // With AllCribs set, bins of every crib of the site are read, using the
                    // default site when none is set. Otherwise only the one crib is read. Bins
                    // without a positive maximum are excluded in the query.
                    IList<STATION> bins = _allCribs
                        ? WORMapperBusinessBase<STATION>.GetList("MAXIMUM > 0 AND CRIB IN (SELECT CRIB FROM CRIB WHERE SITEID={0})", "CRIBBIN", _siteID ?? SiteProfile.DEFAULTID)
                        : WORMapperBusinessBase<STATION>.GetList("MAXIMUM > 0 AND CRIB={0}", "CRIBBIN", _crib);
                    // Only bins that still lack stock after what is on order are kept.
                    _binList = bins.Select(b => new FillBin(b)).Where(b => b.GetSuggestedQuantity() > 0).ToList();
                }
                return _binList;
            }
        }

        public void ResetBinList()
        {
            // Forces BinList to re-read, for example after bins were filled.
            _binList = null;
        }
    }
}
