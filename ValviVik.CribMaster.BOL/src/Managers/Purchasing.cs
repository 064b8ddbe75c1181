/*
 * Turns pending orders into purchase orders and covers some of their quantity from other cribs
 * first. A Purchaser loads pending orders through a filter built from its action and flags, and
 * wraps each one as an EachOrderData line. Lines with a nonzero quantity are grouped by supplier
 * and site into AVendor groups. Each group is written as one PO in its own transaction, and the
 * lines of groups that succeed are dropped from the list. PurchaseTransferGenerator runs over the
 * same lines before buying and lowers their quantities by what transfers can supply.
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
    /// Picks which pending orders a Purchaser or ReviewOrdersSelector loads. Only ReturnOneItem and
    /// PendingRework narrow the TYPE filter; every other value shares the default filter, which
    /// excludes returns and rework.
    /// </summary>
    public enum PurchaseActionType
    {
        Purchase,
        ReturnOneItem,
        PendingRework,
        Review,
        ChangeSupplier,
        PO,
        RQ
    }

    /// <summary>
    /// Lets callers read the action of either a Purchaser or a ReviewOrdersSelector.
    /// </summary>
    public interface IPendingOrderSelector
    {
        PurchaseActionType Action { get; }
    }

    public static class POManager
    {
        public enum AltReceiveOption
        {
            Hard = 0,
            Soft = 1,
            OncePerCribArea = 2
        }

        /// <summary>
        /// How receiving into another bin than the line's own is allowed (purchasing option).
        /// </summary>
        public static AltReceiveOption AltBinReceiveOption
        {
            // Read from the settings cache on every access; Soft is used when the setting is
            // absent.
            get { return (AltReceiveOption)GlobalSettingsCache.Get("Purchasing", "AltBinReceiveOption", (int)AltReceiveOption.Soft); }
        }

        /// <summary>
        /// Counts one more print of the purchase order.
        /// </summary>
        public static void IncrementPrintCount(int poNumber)
        {
            PO po = WORMapperBusinessBase<PO>.Get(poNumber);
            // An unknown PO number is ignored rather than raising an error.
            if (po == null)
                return;
            // A PO with no print count so far gets 1.
            po.PrintCount = po.PrintCount.GetValueOrDefault() + 1;
            po.Save();
        }
    }

    /// <summary>
    /// One order line to authorize: a pending order (PENDINGORDER) with its supplier, bin and
    /// quantity. Saving it keeps the pending order; purchasing turns it into a PO line.
    /// </summary>
    [Serializable]
    public class EachOrderData : TransactionableObject<EachOrderData>
    {
        public enum InspectionState
        {
            None = 0,
            Pass = 1,
            Fail = 2
        }

        PendingOrder _pending;
        /// <summary>
        /// Set only by SetPrice; until then ThisCost falls back to the cost stored on the pending
        /// order.
        /// </summary>
        decimal? _thisCost;
        int _state;

        /// <summary>
        /// Public for the form that posts an order line.
        /// </summary>
        public EachOrderData()
        {
        }

        public new static EachOrderData Create()
        {
            // A brand-new line starts in the user's current crib, so it falls into that crib's
            // site group until a bin changes it.
            EachOrderData d = new EachOrderData { _pending = PendingOrder.Create() };
            d._pending.Crib = (short)ContextHelper.CurrentCrib;
            return d;
        }

        public static EachOrderData Create(PendingOrder pending)
        {
            EachOrderData d = new EachOrderData { _pending = pending };
            // Marks the line as existing, so saving updates the loaded pending order instead of
            // inserting a copy.
            d.MarkOld();
            // Runs the rules at once, so broken rules of a loaded line show before any edit.
            d.ValidationRules.CheckRules();
            return d;
        }

        public static EachOrderData Create(VPendingWithAltVendor view)
        {
            PendingOrder pending = WORMapperBusinessBase<PendingOrder>.Get(view.Id);
            // The view row may refer to a pending order that no longer exists; callers then get
            // null and must skip it.
            return pending == null ? null : Create(pending);
        }

        internal PendingOrder Pending
        {
            get
            {
                // Created lazily so every property works even on a line built with the public
                // constructor.
                if (_pending == null)
                    _pending = PendingOrder.Create();
                return _pending;
            }
        }

        public int? ID
        {
            // A line whose pending order is not saved yet has no ID.
            get { return Pending.IsNew ? (int?)null : Pending.Id; }
            set { }
        }

        public string ItemNumber
        {
            get { return Pending.ItemNumber; }
            set { Pending.ItemNumber = value; PropertyHasChanged("ItemNumber"); }
        }

        public INVENTRY InventoryItem
        {
            // Looked up on every read; an empty item number gives null without a lookup, and so
            // does an unknown item.
            get { return string.IsNullOrEmpty(ItemNumber) ? null : WORMapperBusinessBase<INVENTRY>.Get(ItemNumber); }
        }

        public short? Crib { get { return Pending.Crib; } set { Pending.Crib = value; PropertyHasChanged("Crib"); } }

        public string CribBin
        {
            get { return Pending.CribBin; }
            set
            {
                Pending.CribBin = value;
                // A known bin moves the line to that bin's crib; an empty or unknown bin keeps the
                // current crib.
                STATION st = string.IsNullOrEmpty(value) ? null : WORMapperBusinessBase<STATION>.Get(value);
                if (st != null)
                    Pending.Crib = st.Crib;
                PropertyHasChanged("CribBin");
            }
        }

        public string VendorNumber { get { return Pending.VendorNumber; } set { Pending.VendorNumber = value; PropertyHasChanged("VendorNumber"); } }

        public int? AltVendorNo { get { return Pending.AltVendorNo; } set { Pending.AltVendorNo = value; PropertyHasChanged("AltVendorNo"); } }

        public AltVendor AltVendor
        {
            // Both null and 0 mean no alternate vendor line.
            get { return AltVendorNo.GetValueOrDefault() == 0 ? null : WORMapperBusinessBase<AltVendor>.Get(AltVendorNo.Value); }
        }

        /// <summary>
        /// The quantity to order (null: not chosen).
        /// </summary>
        public int? OrderQuantity { get { return Pending.Quantity; } set { Pending.Quantity = value; PropertyHasChanged("OrderQuantity"); } }

        public int? SuggestedQuantity { get { return Pending.SuggestedQuantity; } set { Pending.SuggestedQuantity = value; } }

        public int? OriginalQuantity { get { return Pending.NeedQuantity; } }

        public int PendingOrderType { get { return Pending.PendingOrderType.GetValueOrDefault(); } set { Pending.PendingOrderType = (byte)value; } }

        public bool IsNewOrder { get { return Pending.IsNew; } }

        public bool IsNewManualOrder { get; set; }

        public int CostFlag { get { return Pending.CostFlag.GetValueOrDefault(); } set { Pending.CostFlag = value; } }

        /// <summary>
        /// The unit cost the line is ordered at.
        /// </summary>
        public decimal? ThisCost { get { return _thisCost ?? Pending.Cost; } }

        /// <summary>
        /// State bits of the line (4: left out of the purchase).
        /// </summary>
        public int State { get { return _state; } set { _state = value; } }

        public InspectionState CurrentStatus { get; set; }

        public CustomFieldList FieldList { get { return Pending.FieldList; } }

        /// <summary>
        /// Supplier fields from an alternate vendor line.
        /// </summary>
        public void SetVendorFields(AltVendor altVendor)
        {
            if (altVendor == null)
                return;
            VendorNumber = altVendor.VendorNumber;
            AltVendorNo = altVendor.RecNumber;
            Pending.VendorItemNumber = altVendor.VendorItemNumber;
            SetPrice();
        }

        /// <summary>
        /// The line's unit cost: the supplier's price for the quantity (price breaks), else the
        /// item's base cost.
        /// </summary>
        public void SetPrice()
        {
            // A null, zero or negative quantity is priced as 1, so price breaks always get a
            // positive count.
            int qty = Math.Max(OrderQuantity.GetValueOrDefault(), 1);
            AltVendor av = AltVendor;
            INVENTRY item = InventoryItem;
            // Priority is the alternate vendor's price for the quantity, then the item's base
            // cost, then 0 when the item is unknown. For example, no alternate vendor and a base
            // cost of 2.50 gives 2.50.
            decimal cost = av != null ? av.GetCost(qty) : (item != null ? item.BaseCost : 0m);
            // Both copies are set, so ThisCost and the saved pending order agree.
            _thisCost = cost;
            Pending.Cost = cost;
        }

        /// <summary>
        /// Copies the item's descriptions and supplier onto the line.
        /// </summary>
        public void SyncItemData()
        {
            INVENTRY item = InventoryItem;
            if (item == null)
                return;
            Pending.Description1 = item.Description1;
            Pending.Description2 = item.Description2;
            // A supplier already on the line is kept; the item's primary vendor only fills a blank
            // one.
            if (string.IsNullOrEmpty(VendorNumber) && item.PrimaryVendor != null)
                SetVendorFields(item.PrimaryVendor);
            // Repriced even when the supplier was kept, so the cost follows the current quantity
            // and item.
            SetPrice();
        }

        /// <summary>
        /// The key of the supplier group the line falls into (supplier and site).
        /// </summary>
        public string GetVendorHashKey()
        {
            Crib crib = Crib.HasValue ? ValviVik.CribMaster.Data.Crib.GetCachedCrib(Crib.Value) : null;
            // The key joins supplier and site, for example supplier "V1" in a crib of site "S2"
            // gives "V1[S2]". A line with no crib, or with a crib not in the cache, uses the
            // default site ID. BuildVendors groups lines by this key.
            return string.Format("{0}[{1}]", VendorNumber, crib == null ? SiteProfile.DEFAULTID : crib.SiteID);
        }

        public SQLFilterBuilder GetStationFilter(PurchaseActionType action)
        {
            return GetStationFilter(action, ItemNumber, InventoryItem);
        }

        /// <summary>
        /// The bins a line of the item may be ordered into (pending rework: bins with rework).
        /// </summary>
        public static SQLFilterBuilder GetStationFilter(PurchaseActionType action, string itemNumber, INVENTRY item)
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();
            // Bins of type 1 are excluded; bins with no type are allowed.
            filter.AppendFormat("ITEM={0} AND (BINTYPE IS NULL OR BINTYPE <> 1)", itemNumber ?? string.Empty);
            // For rework, only bins that still hold pending rework qualify.
            if (action == PurchaseActionType.PendingRework)
                filter.Append(" AND PENDINGREWORK > 0");
            return filter;
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(QuantityValid, "OrderQuantity");
            ValidationRules.AddRule(VendorRequired, "VendorNumber");
            ValidationRules.AddRule(ItemRequired, "ItemNumber");
        }

        static bool QuantityValid(object target, RuleArgs e)
        {
            EachOrderData d = (EachOrderData)target;
            // A null quantity passes; only a negative one is refused.
            if (d.OrderQuantity.HasValue && d.OrderQuantity.Value < 0)
                return StockHelper.RuleFails(e, "The order quantity cannot be negative.");
            return true;
        }

        static bool VendorRequired(object target, RuleArgs e)
        {
            EachOrderData d = (EachOrderData)target;
            // The supplier is required only when something is actually ordered, so a zero or null
            // quantity line may have none.
            if (d.OrderQuantity.GetValueOrDefault() > 0 && string.IsNullOrEmpty(d.VendorNumber))
                return StockHelper.RuleFails(e, string.Format("A supplier is required to order item '{0}'.", d.ItemNumber));
            return true;
        }

        static bool ItemRequired(object target, RuleArgs e)
        {
            EachOrderData d = (EachOrderData)target;
            // Checks that the item exists, not just that a number was typed.
            if (string.IsNullOrEmpty(d.ItemNumber) || d.InventoryItem == null)
                return StockHelper.RuleFails(e, "An existing item is required.");
            return true;
        }

        public override void Update(TransactionContext transaction)
        {
            if (IsDeleted)
            {
                // A pending order that was never saved has no row to delete.
                if (!Pending.IsNew)
                    WORMapperBusinessBase<PendingOrder>.Delete(transaction, (object)Pending.Id);
                return;
            }
            Pending.Update(transaction);
        }
    }

    /// <summary>
    /// The order lines of a purchase.
    /// </summary>
    [Serializable]
    public class EachOrderDataList : Csla.EditableRootListBase<EachOrderData>
    {
        /// <summary>
        /// Takes a line off the list without deleting its pending order.
        /// </summary>
        internal void Drop(EachOrderData d)
        {
            // The list is made read-only around the removal and is set back to writable in the
            // finally block, even if Remove throws.
            IsReadOnly = true;
            try
            {
                Remove(d);
            }
            finally
            {
                IsReadOnly = false;
            }
        }

        protected override object AddNewCore()
        {
            // New rows from a bound grid go through the parameterless factory, so they get the
            // current crib.
            EachOrderData d = EachOrderData.Create();
            Add(d);
            return d;
        }
    }

    /// <summary>
    /// One supplier group of a purchase: the future purchase order.
    /// </summary>
    [Serializable]
    public class AVendor : TransactionableObject<AVendor>
    {
        protected AVendor()
        {
        }

        internal static AVendor Create(string vendorNumber, string siteId, string hashKey)
        {
            AVendor v = new AVendor { VendorNumber = vendorNumber, SiteID = siteId, HashKey = hashKey };
            // A group is built in memory from existing lines and is never inserted itself; marking
            // it old keeps it from counting as a new object.
            v.MarkOld();
            return v;
        }

        public string VendorNumber { get; private set; }
        public string SiteID { get; private set; }
        public string HashKey { get; private set; }
        public string ErrorMessage { get; internal set; }
        /// <summary>
        /// Set only after the group's transaction commits; an AVendor without a number either
        /// failed (see ErrorMessage) or was not purchased yet.
        /// </summary>
        public int? PONumber { get; internal set; }
        public List<EachOrderData> Lines { get; } = new List<EachOrderData>();
    }

    [Serializable]
    public class AVendorEditableRootList : List<AVendor>
    {
    }

    /// <summary>
    /// Authorizes purchases: the order lines with a quantity become purchase orders, one per
    /// supplier and site, each in its own transaction (a failing supplier keeps its error and the
    /// others go on); the pending orders purchased are removed.
    /// </summary>
    [Serializable]
    public class Purchaser : TransactionableObject<Purchaser>, IPendingOrderSelector
    {
        PurchaseActionType _action;
        EachOrderDataList _eachOrderList;
        /// <summary>
        /// Refilled on each Update with the PO numbers that committed, in group order.
        /// </summary>
        List<int> _newPONumberList = new List<int>();
        bool _failInspectionReturn;

        protected Purchaser()
        {
        }

        public static Purchaser Create(PurchaseActionType action)
        {
            Purchaser p = new Purchaser { _action = action };
            return p;
        }

        public static Purchaser CreateForFailInspectionReturnPO()
        {
            Purchaser p = Create(PurchaseActionType.ReturnOneItem);
            p._failInspectionReturn = true;
            // An empty list keeps the EachOrderList getter from loading pending orders, so only
            // lines the caller adds are purchased.
            p._eachOrderList = new EachOrderDataList();
            p.NewPOStatus = POStatuses.Ordered;
            return p;
        }

        public PurchaseActionType Action { get { return _action; } }
        public POStatuses NewPOStatus { get; set; }
        public int? BatchId { get; set; }
        public bool AllBuyers { get; set; }
        public bool IncludeAutoPurchase { get; set; }
        public PendingOrder.SelectionFlags SelectionFlags { get; set; }
        public bool AddToOriginalPOforReturns { get; set; }
        public List<int> NewPONumberList { get { return _newPONumberList; } }

        /// <summary>
        /// The order lines: the pending orders of the current site (all sites when asked), of the
        /// user as buyer unless all buyers, for the kind of purchase.
        /// </summary>
        public EachOrderDataList EachOrderList
        {
            get
            {
                // Loaded once per Purchaser, sorted by supplier then item. Later calls return the
                // same list, including lines whose quantities were edited or dropped.
                if (_eachOrderList == null)
                {
                    _eachOrderList = new EachOrderDataList();
                    SQLFilterBuilder filter = GetItemFilter();
                    // Each row becomes a line marked old with its rules already checked.
                    foreach (PendingOrder p in WORMapperBusinessBase<PendingOrder>.GetList(filter.GetFilterString(), "VENDORNUMBER, ITEMNUMBER", filter.Parameters))
                        _eachOrderList.Add(EachOrderData.Create(p));
                }
                return _eachOrderList;
            }
        }

        /// <summary>
        /// The groups of lines with a quantity, by supplier and site.
        /// </summary>
        public AVendorEditableRootList AVendorList
        {
            get
            {
                // Cached until PrePurchaseCheck or Update clears it. Lines with a negative
                // quantity are grouped too; only zero and null are left out.
                if (_vendors == null)
                    _vendors = BuildVendors(EachOrderList.Where(d => d.OrderQuantity.GetValueOrDefault() != 0));
                return _vendors;
            }
        }

        AVendorEditableRootList _vendors;

        static AVendorEditableRootList BuildVendors(IEnumerable<EachOrderData> lines)
        {
            AVendorEditableRootList vendors = new AVendorEditableRootList();
            foreach (var group in lines.GroupBy(d => d.GetVendorHashKey()))
            {
                // All lines in a group share the key, so the first line's supplier and crib stand
                // for the whole group.
                EachOrderData first = group.First();
                Crib crib = first.Crib.HasValue ? Crib.GetCachedCrib(first.Crib.Value) : null;
                AVendor v = AVendor.Create(first.VendorNumber, crib == null ? SiteProfile.DEFAULTID : crib.SiteID, group.Key);
                v.Lines.AddRange(group);
                vendors.Add(v);
            }
            return vendors;
        }

        public SQLFilterBuilder GetItemFilter()
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();
            // ReturnOneItem and PendingRework select one TYPE each. Every other action takes rows
            // whose TYPE is null or neither of those two.
            switch (_action)
            {
                case PurchaseActionType.ReturnOneItem:
                    filter.AppendFormat("TYPE={0}", (int)PoType.Types.Return);
                    break;
                case PurchaseActionType.PendingRework:
                    filter.AppendFormat("TYPE={0}", (int)ValviVik.CribMaster.Data.PendingOrderType.Types.Rework);
                    break;
                default:
                    filter.AppendFormat("(TYPE IS NULL OR TYPE NOT IN ({0}, {1}))", (int)PoType.Types.Return, (int)ValviVik.CribMaster.Data.PendingOrderType.Types.Rework);
                    break;
            }
            // Without the All flag, only pending orders in cribs of the user's current site are
            // loaded.
            if ((SelectionFlags & PendingOrder.SelectionFlags.All) == 0)
                filter.AppendFormat(" AND CRIB IN (SELECT CRIB FROM CRIB WHERE SITEID={0})", ContextHelper.SiteID);
            // Unless included on purpose, lines tied to an alternate vendor marked for automatic
            // purchase are left out; lines with no alternate vendor stay in.
            if (!IncludeAutoPurchase)
                filter.Append(" AND (ALTVENDORNO IS NULL OR ALTVENDORNO NOT IN (SELECT RECNUMBER FROM ALTVENDOR WHERE AUTOPURCHASE <> 0))");
            return filter;
        }

        /// <summary>
        /// A purchaser of only the lines of the list that match.
        /// </summary>
        public Purchaser ExtractSpecificList(List<EachOrderData> list, Func<EachOrderData, bool> match, object unused)
        {
            // The new purchaser copies the PO status, batch and return-grouping settings; its
            // site, auto-purchase flags and list filter start at defaults.
            Purchaser p = Create(_action);
            p.NewPOStatus = NewPOStatus;
            p.BatchId = BatchId;
            p.AddToOriginalPOforReturns = AddToOriginalPOforReturns;
            p._eachOrderList = new EachOrderDataList();
            // A null match takes every line. The line objects themselves are shared with the
            // source list, not copied.
            foreach (EachOrderData d in list.Where(d => match == null || match(d)))
                p._eachOrderList.Add(d);
            // Marked dirty so the new purchaser counts as changed even though nothing was edited
            // on it.
            p.MarkDirty();
            return p;
        }

        /// <summary>
        /// Checks every line before purchasing: the errors of a line show on the purchaser.
        /// </summary>
        public void PrePurchaseCheck()
        {
            // Cleared so the groups are rebuilt from the quantities as they stand now.
            _vendors = null;
            // Line rules run before the purchaser's own rules, because HasLines reads each line's
            // IsValid.
            foreach (EachOrderData d in EachOrderList)
                d.RecheckRules();
            ValidationRules.CheckRules();
        }

        public override bool IsValid
        {
            // Lines with no quantity never make the purchaser invalid, whatever their broken
            // rules.
            get { return base.IsValid && EachOrderList.Where(d => d.OrderQuantity.GetValueOrDefault() != 0).All(d => d.IsValid); }
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(HasLines, "EachOrderList");
        }

        static bool HasLines(object target, RuleArgs e)
        {
            Purchaser p = (Purchaser)target;
            // Only the first invalid line with a quantity is reported, together with its
            // error-severity messages.
            EachOrderData invalid = p.EachOrderList.FirstOrDefault(d => d.OrderQuantity.GetValueOrDefault() != 0 && !d.IsValid);
            if (invalid != null)
                return StockHelper.RuleFails(e, string.Format("Item '{0}': {1}", invalid.ItemNumber, invalid.BrokenRulesCollection.ToString(RuleSeverity.Error)));
            // A list where every quantity is zero or null fails, so an empty purchase is refused.
            if (!p.EachOrderList.Any(d => d.OrderQuantity.GetValueOrDefault() != 0))
                return StockHelper.RuleFails(e, "No order line has a quantity.");
            return true;
        }

        /// <summary>
        /// Each supplier group is purchased in its own transaction.
        /// </summary>
        public override bool AutoBeginTrans
        {
            // Update opens one transaction per supplier group itself, so no outer transaction is
            // started for it.
            get { return false; }
        }

        public override void Update(TransactionContext unused)
        {
            _newPONumberList.Clear();
            // Regroups from the current lines, so quantities changed since the last read of
            // AVendorList are used.
            _vendors = null;
            foreach (AVendor vendor in AVendorList)
            {
                using (TransactionContext context = new TransactionContext("Base"))
                {
                    context.BeginTrans();
                    try
                    {
                        int poNumber = PurchaseVendor(context, vendor);
                        // The PO number is recorded only after the commit succeeds, so a failed
                        // group never shows a number.
                        context.Commit();
                        vendor.PONumber = poNumber;
                        _newPONumberList.Add(poNumber);
                    }
                    catch (Exception ex)
                    {
                        // The group's writes are rolled back and the loop continues with the next
                        // group. The innermost exception message is kept for display.
                        context.Rollback(ex);
                        vendor.ErrorMessage = ValviVik.CribMaster.Util.ExceptionHelper.GetInnermostException(ex).Message;
                    }
                }
            }
            // Lines of failed groups stay in the list, so they can be corrected and purchased
            // again.
            foreach (AVendor vendor in AVendorList.Where(v => v.PONumber.HasValue))
                foreach (EachOrderData d in vendor.Lines)
                    EachOrderList.Drop(d);
        }

        int PurchaseVendor(TransactionContext context, AVendor vendor)
        {
            bool isReturn = _action == PurchaseActionType.ReturnOneItem;
            int poNumber;
            PO po = null;
            int? originalPO = null;
            // A return can be appended to the PO its first line was originally received on. If
            // that detail or PO is not found, a new return PO is created as usual.
            if (isReturn && AddToOriginalPOforReturns)
            {
                EachOrderData first = vendor.Lines.First();
                PODETAIL original = first.Pending.OriginalPODetail.HasValue ? WORMapperBusinessBase<PODETAIL>.Get(first.Pending.OriginalPODetail.Value) : null;
                if (original != null)
                {
                    po = WORMapperBusinessBase<PO>.Get(original.PONumber);
                    originalPO = original.PONumber;
                }
            }
            if (po == null)
            {
                // A number is drawn only for a new header; lines appended to an existing PO use
                // its number.
                poNumber = NextPONumber();
                po = PO.Create();
                po.PONumber = poNumber;
                po.Vendor = vendor.VendorNumber;
                po.SiteID = vendor.SiteID;
                po.Type = (int)(isReturn ? PoType.Types.Return : PoType.Types.PO);
                po.POStatusNo = (short)NewPOStatus;
                po.PODate = StockHelper.Now;
                po.Buyer = StockHelper.CurrentEmployeeId;
                po.Update(context);
            }
            poNumber = po.PONumber;

            foreach (EachOrderData d in vendor.Lines)
            {
                PendingOrder pending = d.Pending;
                PODETAIL line = PODETAIL.Create(po);
                line.Item = pending.ItemNumber;
                line.ItemDescription = pending.Description1;
                line.Description2 = pending.Description2;
                line.Crib = pending.Crib;
                line.CribBin = pending.CribBin;
                // Return quantities are always stored negative, whatever their sign on the pending
                // order: 3 and -3 both become -3.
                line.Quantity = isReturn ? -Math.Abs(pending.Quantity.GetValueOrDefault()) : pending.Quantity;
                line.Cost = d.ThisCost;
                line.VendorNumber = vendor.VendorNumber;
                line.VendorItemNumber = pending.VendorItemNumber;
                line.AltVendorNo = pending.AltVendorNo;
                line.RequiredDate = pending.DateRequired;
                line.PromisedDate = pending.DatePromised;
                line.Special = pending.Special;
                line.Comments = pending.Comments;
                line.RequiresInspection = pending.RequiresInspection;
                line.WONo = pending.WONo;
                line.ReqDetNo = pending.ReqDetNo;
                line.User1 = pending.User1; line.User2 = pending.User2; line.User3 = pending.User3;
                line.User4 = pending.User4; line.User5 = pending.User5; line.User6 = pending.User6;
                line.Update(context);
                // The pending order is deleted in the same transaction as the PO line, so a
                // rollback keeps it.
                if (!pending.IsNew)
                    WORMapperBusinessBase<PendingOrder>.Delete(context, (object)pending.Id);
                // Only non-return lines with a bin change bin totals; returns and lines without a
                // bin leave stations untouched.
                if (!isReturn && !string.IsNullOrEmpty(pending.CribBin))
                {
                    STATION st = WORMapperBusinessBase<STATION>.Get(pending.CribBin);
                    if (st != null)
                    {
                        // For example, a purchased line of 5 adds 5 to on-order. If it is rework,
                        // 5 is also subtracted from the bin's pending rework.
                        st.OnOrder = st.OnOrder.GetValueOrDefault() + line.Quantity.GetValueOrDefault();
                        // Rework sent to the supplier is no longer pending rework of the bin.
                        if (pending.Type == (int)ValviVik.CribMaster.Data.PendingOrderType.Types.Rework)
                            st.PendingRework = st.PendingRework.GetValueOrDefault() - line.Quantity.GetValueOrDefault();
                        st.Update(context);
                    }
                }
            }
            return poNumber;
        }

        static int NextPONumber()
        {
            int next;
            // A setting that is missing, not a number or below 1 starts the count at 1.
            if (!int.TryParse(GlobalSettingsCache.NextPONumber, out next) || next < 1)
                next = 1;
            int max = WORMapperBusinessBase<PO>.Max<int>("PONUMBER", string.Empty).GetValueOrDefault();
            // The number skips past any existing PO number. For example, a setting of 120 with 130
            // as the highest PO gives 131, and 132 is stored as the next value.
            if (next <= max)
                next = max + 1;
            GlobalSettingsCache.NextPONumber = (next + 1).ToString();
            return next;
        }
    }

    /// <summary>
    /// The pending orders to review.
    /// </summary>
    [Serializable]
    public class ReviewOrdersSelector : IPendingOrderSelector
    {
        readonly PurchaseActionType _action;

        public ReviewOrdersSelector(PurchaseActionType action)
        {
            _action = action;
        }

        public PurchaseActionType Action { get { return _action; } }
        public bool IncludeAutoPurchase { get; set; }
        public PendingOrder.SelectionFlags SelectionFlags { get; set; }

        public WORMapperEditableRootList<PendingOrder> PendingOrders
        {
            get
            {
                // A throwaway Purchaser is used only to build the same filter as purchasing, so
                // review and purchase select the same rows.
                Purchaser p = Purchaser.Create(_action);
                p.IncludeAutoPurchase = IncludeAutoPurchase;
                p.SelectionFlags = SelectionFlags;
                SQLFilterBuilder filter = p.GetItemFilter();
                // With ReviewedOnly set, only pending order type codes 0, 1 and 4 are kept.
                if ((SelectionFlags & PendingOrder.SelectionFlags.ReviewedOnly) != 0)
                    filter.Append(" AND PENDINGORDERTYPE IN (0,1,4)");
                // Built anew on each read, returning a fresh editable list every time.
                return WORMapperBusinessBase<PendingOrder>.GetEditableRootList(filter.GetFilterString(), "VENDORNUMBER, ITEMNUMBER", filter.Parameters);
            }
        }
    }

    /// <summary>
    /// Before buying, stock of another crib of the same site covers what can be covered: a
    /// transfer is created for it and the order line reduced.
    /// </summary>
    [Serializable]
    public class PurchaseTransferGenerator
    {
        public int TransferCount { get; private set; }
        public int OffSiteCount { get; private set; }
        public Purchaser Purchaser { get; private set; }

        public static PurchaseTransferGenerator AutoTransfers(Purchaser purchaser, bool create)
        {
            PurchaseTransferGenerator g = new PurchaseTransferGenerator { Purchaser = purchaser };
            // Only lines that order a positive quantity into a named bin are checked. The lines
            // are copied to a list before their quantities are changed.
            foreach (EachOrderData d in purchaser.EachOrderList.Where(x => x.OrderQuantity.GetValueOrDefault() > 0 && !string.IsNullOrEmpty(x.CribBin)).ToList())
            {
                STATION to = WORMapperBusinessBase<STATION>.Get(d.CribBin);
                // A bin that does not exist is skipped without counting anything.
                if (to == null)
                    continue;
                Crib toCrib = Crib.GetCachedCrib(to.Crib);
                // Source bins are stock of the same item in other cribs, fullest first, so larger
                // stocks are used before smaller ones.
                foreach (STATION from in WORMapperBusinessBase<STATION>.GetList("ITEM={0} AND CRIB <> {1} AND BINQUANTITY > 0", "BINQUANTITY DESC", d.ItemNumber, (int)to.Crib))
                {
                    // Read again for every source bin, because each transfer lowers the line's
                    // quantity.
                    int need = d.OrderQuantity.GetValueOrDefault();
                    if (need <= 0)
                        break;
                    Crib fromCrib = Crib.GetCachedCrib(from.Crib);
                    // A source in another site is counted and skipped. If either crib is missing
                    // from the cache, the bin is treated as same-site.
                    if (fromCrib != null && toCrib != null && !string.Equals(fromCrib.SiteID, toCrib.SiteID, StringComparison.OrdinalIgnoreCase))
                    {
                        g.OffSiteCount++;
                        continue;
                    }
                    // Only stock above the source bin's order point may move. For example, need 10
                    // against bins holding 8 (order point 2) and 5 (order point 0): 6 moves from
                    // the first, then 4 from the second, and the line drops to 0.
                    int spare = from.BinQuantity.GetValueOrDefault() - from.OrderPoint.GetValueOrDefault();
                    int qty = Math.Min(need, spare);
                    // A bin at or below its order point gives nothing.
                    if (qty <= 0)
                        continue;
                    // Without create, no transfer is written, but the line quantity is still
                    // reduced and the count still grows, so callers can preview the effect.
                    if (create)
                    {
                        TransferBuilder b = TransferBuilder.Create();
                        b.ItemNumber = d.ItemNumber;
                        b.CribBinFrom = from.CribBin;
                        b.CribBinTo = to.CribBin;
                        b.Quantity = qty;
                        b.Save(true);
                    }
                    d.OrderQuantity = need - qty;
                    g.TransferCount++;
                }
            }
            return g;
        }
    }
}
