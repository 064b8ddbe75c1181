/*
 * Builds a kit's bill of materials from KIT rows and turns it into stock transfers. KitBOM.Get
 * checks that the item is a kit and gathers its components, optionally replacing nested kits by
 * their own parts, merging repeated items and multiplying line quantities by the kit count.
 * LocateBins then spreads each component's need over stocked bins of the current crib, other than
 * the kit bin, and leaves the rest as a shortage. KitAssembler and KitDisassembler hold the user's
 * choices, build a KitBOM when it is first needed, derive transfers, and in Update save them in
 * the caller's transaction under one batch id through KitTransfers.Save; the disassembler also
 * posts the kits out of the kit bin. AutoAssembler copies the batch id and kit identity from any
 * of the three for a later completion step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla.Validation;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.BOL.Util;

namespace ValviVik.CribMaster.BOL.Managers.KitManager
{
    /// <summary>
    /// One component of a kit's bill of materials: the quantity the kits need, where it is found,
    /// and (when a kit is inspected) what happens to it.
    /// </summary>
    [Serializable]
    public class KitEssence
    {
        /// <summary>
        /// One bin and the quantity of this component allocated from it; LocateBins fills these,
        /// and reservations and transfers are built from them.
        /// </summary>
        [Serializable]
        public class ComponentQuantity
        {
            public string CribBin { get; set; }
            public int Quantity { get; set; }
        }

        /// <summary>
        /// Orders components by item number.
        /// </summary>
        [Serializable]
        public class KitNumberSorter : IComparer<KitEssence>
        {
            public int Compare(KitEssence x, KitEssence y)
            {
                // A null component is compared as a null item number, which string.Compare orders
                // before any string, so such entries sort first; case is ignored.
                return string.Compare(x == null ? null : x.ItemNumber, y == null ? null : y.ItemNumber, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// A new Guid per instance, returned by GetUniqueId, so two entries with the same item
        /// number still have distinct ids.
        /// </summary>
        readonly Guid _id = Guid.NewGuid();
        /// <summary>
        /// Cleared and refilled on each LocateBins call; BinQuantities hands out this same list, so
        /// edits by callers change what transfers and reservations use.
        /// </summary>
        readonly List<ComponentQuantity> _binQuantities = new List<ComponentQuantity>();

        public string ItemNumber { get; set; }
        public string Description1 { get; set; }
        public string SerialId { get; set; }
        public bool Serialized { get; set; }
        public ItemTypes ItemType { get; set; }

        /// <summary>
        /// The quantity the kits need of this component.
        /// </summary>
        public int RequiredQty { get; set; }

        /// <summary>
        /// Quantity needed but not found in the bins.
        /// </summary>
        public int Shortage { get; set; }

        /// <summary>
        /// AddComponents starts GoodQty equal to RequiredQty; scrap, rework, in and out start at
        /// zero and are set by callers before GenerateTransfers.
        /// </summary>
        public int GoodQty { get; set; }
        public int ScrapQty { get; set; }
        public int ReworkQty { get; set; }
        public int QtyIn { get; set; }
        public int QtyOut { get; set; }

        public List<ComponentQuantity> BinQuantities { get { return _binQuantities; } }

        public object GetUniqueId()
        {
            return _id;
        }
    }

    /// <summary>
    /// The bill of materials of a kit item (KIT rows), for a quantity of kits in a kit bin, and the
    /// transfers that assemble, inspect or take it apart.
    /// </summary>
    [Serializable]
    public class KitBOM
    {
        /// <summary>
        /// Quantity is the number of kits; each KIT line quantity is multiplied by it.
        /// </summary>
        [Serializable]
        public class Criteria
        {
            public Criteria(string itemNumber, string cribBin, int quantity) : this(itemNumber, cribBin, quantity, null)
            {
            }

            public Criteria(string itemNumber, string cribBin, int quantity, string serialId)
            {
                ItemNumber = itemNumber;
                CribBin = cribBin;
                Quantity = quantity;
                SerialId = serialId;
            }

            public string ItemNumber { get; private set; }
            public string CribBin { get; private set; }
            public int Quantity { get; private set; }
            public string SerialId { get; private set; }

            /// <summary>
            /// Components that are kits themselves are replaced by their own components.
            /// </summary>
            public bool Explode { get; set; }
        }

        /// <summary>
        /// Kept in the order each item is first met while walking the KIT lines by KITSEQUENCE,
        /// nested kits included.
        /// </summary>
        List<KitEssence> _components = new List<KitEssence>();
        List<Transfers> _transferList = new List<Transfers>();
        /// <summary>
        /// Set by LocateBins; ComputeShortages, GenerateTransfers and AddKitItemsToReservation call
        /// LocateBins only while this is false, so later quantity changes are not reallocated
        /// unless LocateBins is called again.
        /// </summary>
        bool _located;

        protected KitBOM()
        {
        }

        /// <summary>
        /// The bill of materials of no kit (no kit chosen yet): no components.
        /// </summary>
        internal static KitBOM Empty()
        {
            // Every property keeps its default: no item number, no bin, Quantity 0.
            return new KitBOM();
        }

        public static KitBOM Get(Criteria criteria)
        {
            // An unknown item or one that is not a kit throws ArgumentException; an empty serial
            // id is stored as null, so GetItemSerialObject and DeleteTransfers treat it as no
            // serial.
            INVENTRY kit = WORMapperBusinessBase<INVENTRY>.Get(criteria.ItemNumber);
            if (kit == null || !kit.IsItemType(ItemTypes.Kit))
                throw new ArgumentException(string.Format("Item '{0}' is not a kit.", criteria.ItemNumber));
            KitBOM bom = new KitBOM
            {
                KitItemNumber = criteria.ItemNumber,
                CribBin = criteria.CribBin,
                Quantity = criteria.Quantity,
                KitSerialId = string.IsNullOrEmpty(criteria.SerialId) ? null : criteria.SerialId,
                ExplodeComponents = criteria.Explode
            };
            bom.AddComponents(criteria.ItemNumber, criteria.Quantity, criteria.Explode, 0);
            return bom;
        }

        /// <summary>
        /// Appends or merges one entry per KIT line of kitNumber, scaled by kits. Example: 4 kits
        /// of K with lines A×2 and sub-kit S×3, where S holds A×1, exploded: A gets 8, then S
        /// recurses with kits 12 and adds 12, giving RequiredQty and GoodQty 20.
        /// </summary>
        void AddComponents(string kitNumber, int kits, bool explode, int depth)
        {
            // Depths 0 to 10 are allowed; a kit that lists itself, directly or through sub-kits,
            // recurses until this throws. The message names the top-level kit. Without explode
            // there is no recursion.
            if (depth > 10)
                throw new InvalidOperationException(string.Format("The bill of materials of kit '{0}' refers to itself.", KitItemNumber));
            foreach (KIT line in WORMapperBusinessBase<KIT>.GetList("KITNUMBER={0}", "KITSEQUENCE", kitNumber))
            {
                // A KIT line with no quantity counts as zero, so the component is still listed
                // with nothing required.
                int qty = line.Quantity.GetValueOrDefault() * kits;
                // When the item is not in INVENTRY it is never exploded, its description is null,
                // Serialized is false and ItemType keeps its default.
                INVENTRY item = WORMapperBusinessBase<INVENTRY>.Get(line.ItemNumber);
                if (explode && item != null && item.IsItemType(ItemTypes.Kit))
                {
                    AddComponents(line.ItemNumber, qty, true, depth + 1);
                    continue;
                }
                // Items are matched case-insensitively, so the same component on several lines or
                // under several sub-kits sums into one entry.
                KitEssence existing = _components.FirstOrDefault(c => string.Equals(c.ItemNumber, line.ItemNumber, StringComparison.OrdinalIgnoreCase));
                if (existing != null)
                {
                    existing.RequiredQty += qty;
                    existing.GoodQty += qty;
                    continue;
                }
                KitEssence essence = new KitEssence
                {
                    ItemNumber = line.ItemNumber,
                    Description1 = item == null ? null : item.Description1,
                    Serialized = item != null && item.IsSerialized,
                    RequiredQty = qty,
                    GoodQty = qty
                };
                // Each type that IsItemType confirms overwrites ItemType, so when an item matches
                // several, the last match in Enum.GetValues order wins.
                foreach (ItemTypes t in Enum.GetValues(typeof(ItemTypes)))
                    if (item != null && item.IsItemType(t))
                        essence.ItemType = t;
                _components.Add(essence);
            }
        }

        public string KitItemNumber { get; private set; }
        public string KitSerialId { get; private set; }
        public string CribBin { get; private set; }
        public int Quantity { get; private set; }
        public List<KitEssence> Components { get { return _components; } }
        public List<Transfers> TransferList { get { return _transferList; } }
        public int TransferBatchId { get; private set; }
        public bool ExplodeComponents { get; set; }
        public bool AssumeExpendablesScrapped { get; set; }
        public bool PrintTransferReport { get; set; }
        public string TransferComment { get; set; }

        /// <summary>
        /// Finds, for each component, the bins of the current crib that hold it (up to the
        /// quantity needed); what is not found is the component's shortage.
        /// </summary>
        public KitBOM LocateBins()
        {
            foreach (KitEssence c in _components)
            {
                c.BinQuantities.Clear();
                int needed = c.RequiredQty;
                // Only bins of the current crib with a positive quantity are read, ordered by
                // CRIBBIN, so allocation fills bins in bin-name order.
                foreach (STATION st in WORMapperBusinessBase<STATION>.GetList("ITEM={0} AND CRIB={1} AND BINQUANTITY > 0", "CRIBBIN", c.ItemNumber, ContextHelper.CurrentCrib))
                {
                    if (needed <= 0)
                        break;
                    // The kit's own bin is skipped so stock already sitting there is not counted
                    // as available for the kit.
                    if (string.Equals(st.CribBin, CribBin, StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Example: need 10, bin A1 holds 4 and B2 holds 9, giving A1 4 and B2 6 with
                    // shortage 0; with only A1 the shortage is 6.
                    int take = Math.Min(needed, st.BinQuantity.GetValueOrDefault());
                    c.BinQuantities.Add(new KitEssence.ComponentQuantity { CribBin = st.CribBin, Quantity = take });
                    needed -= take;
                }
                c.Shortage = needed;
            }
            _located = true;
            return this;
        }

        /// <summary>
        /// Returns a new list of the components with a positive shortage; an empty list means
        /// everything was found.
        /// </summary>
        public IList<KitEssence> ComputeShortages()
        {
            if (!_located)
                LocateBins();
            return _components.Where(c => c.Shortage > 0).ToList();
        }

        /// <summary>
        /// Components of which the kit holds (good, plus what is put in) less than its bill of
        /// materials asks.
        /// </summary>
        public bool HasMissingComponents(out List<KitEssence> missing)
        {
            // Example: required 5, good 3, put in 1 gives 4 < 5, so the component is missing.
            missing = _components.Where(c => c.GoodQty + c.QtyIn < c.RequiredQty).ToList();
            return missing.Count > 0;
        }

        public ItemSerial GetItemSerialObject()
        {
            // Null when no kit serial is set.
            return string.IsNullOrEmpty(KitSerialId) ? null : WORMapperBusinessBase<ItemSerial>.Get(KitSerialId);
        }

        /// <summary>
        /// Removes the pending transfers of this kit serial (or kit bin).
        /// </summary>
        public KitBOM DeleteTransfers()
        {
            // A serial id takes precedence: every transfer carrying it is removed whatever its
            // type; otherwise transfers into or out of the kit bin of the four listed types go.
            // With neither, nothing is deleted but the local list and batch id are still reset.
            if (!string.IsNullOrEmpty(KitSerialId))
                WORMapperBusinessBase<Transfers>.DeleteAllDirect("KITSERIALID={0}", KitSerialId);
            else if (!string.IsNullOrEmpty(CribBin))
                WORMapperBusinessBase<Transfers>.DeleteAllDirect("(CRIBBINTO={0} OR CRIBBINFROM={0}) AND TRANSFERTYPE IN ({1},{2},{3},{4})", CribBin,
                    (int)Transfers.TransferTypes.Assembly, (int)Transfers.TransferTypes.Disassembly,
                    (int)Transfers.TransferTypes.AssemblyScrap, (int)Transfers.TransferTypes.AssemblyRework);
            _transferList.Clear();
            TransferBatchId = 0;
            return this;
        }

        /// <summary>
        /// Writes the transfers an inspection asks for: components put in (QtyIn) come from stock
        /// bins into the kit bin, components taken out (QtyOut), scrapped or sent to rework leave
        /// the kit bin. Expendables are taken as used up when AssumeExpendablesScrapped is set.
        /// </summary>
        public KitBOM GenerateTransfers(bool printTransferReport)
        {
            // Only stored here; this method does not read it.
            PrintTransferReport = printTransferReport;
            if (!_located)
                LocateBins();
            List<Transfers> created = new List<Transfers>();
            foreach (KitEssence c in _components)
            {
                int scrap = c.ScrapQty;
                // Example: an expendable with required 6, good 4 and ScrapQty 1 gets scrap 2. The
                // adjustment only raises scrap, never lowers it.
                if (AssumeExpendablesScrapped && c.ItemType == ItemTypes.Expendable && c.GoodQty < c.RequiredQty)
                    scrap = Math.Max(scrap, c.RequiredQty - c.GoodQty);
                // QtyIn is drawn from the allocated bins in order, so it can be met only up to
                // what LocateBins allocated.
                int remaining = c.QtyIn;
                foreach (KitEssence.ComponentQuantity bq in c.BinQuantities)
                {
                    if (remaining <= 0)
                        break;
                    int take = Math.Min(remaining, bq.Quantity);
                    created.Add(NewTransfer(c.ItemNumber, bq.CribBin, CribBin, take, Transfers.TransferTypes.AssemblyQtyIn));
                    remaining -= take;
                }
                // Throws before anything is saved, because saving happens after the loop; the
                // transfers built so far are dropped.
                if (remaining > 0)
                    throw new InvalidOperationException(string.Format("Not enough of component '{0}' in stock to put {1} into the kit.", c.ItemNumber, c.QtyIn));
                // The first bin of the item in the current crib by name, or null, in which case
                // NewTransfer sets the destination crib to the current crib.
                string home = HomeBin(c.ItemNumber);
                if (c.QtyOut > 0)
                    created.Add(NewTransfer(c.ItemNumber, CribBin, home, c.QtyOut, Transfers.TransferTypes.AssemblyQtyOut));
                if (scrap > 0)
                    created.Add(NewTransfer(c.ItemNumber, CribBin, home, scrap, Transfers.TransferTypes.AssemblyScrap));
                if (c.ReworkQty > 0)
                    created.Add(NewTransfer(c.ItemNumber, CribBin, home, c.ReworkQty, Transfers.TransferTypes.AssemblyRework));
            }
            // Replaces TransferList with the saved transfers; when nothing was created the list is
            // cleared and TransferBatchId is left as it was.
            SaveTransfers(created);
            return this;
        }

        string HomeBin(string itemNumber)
        {
            STATION st = WORMapperBusinessBase<STATION>.GetFirst("ITEM={0} AND CRIB={1}", "CRIBBIN", itemNumber, ContextHelper.CurrentCrib);
            return st == null ? null : st.CribBin;
        }

        /// <summary>
        /// Builds an unsaved transfer. A null bin maps to the current crib, any other bin to the
        /// crib STATION.CribOf gives; status None, ordered now by the current employee, with
        /// TransferComment as the reason.
        /// </summary>
        internal Transfers NewTransfer(string itemNumber, string fromBin, string toBin, int qty, Transfers.TransferTypes type)
        {
            Transfers t = Transfers.Create();
            t.ItemNumber = itemNumber;
            t.CribBinFrom = fromBin;
            t.CribBinTo = toBin;
            t.CribFrom = (short)(fromBin == null ? ContextHelper.CurrentCrib : STATION.CribOf(fromBin));
            t.CribTo = (short)(toBin == null ? ContextHelper.CurrentCrib : STATION.CribOf(toBin));
            t.Quantity = qty;
            t.KitSerialId = KitSerialId;
            t.TransferType = (int)type;
            t.TransferStatus = (byte)TransferRequest.TransferStatuses.None;
            t.DateOrdered = StockHelper.Now;
            t.OrderingEmployee = StockHelper.CurrentEmployeeId;
            t.Why = TransferComment;
            return t;
        }

        /// <summary>
        /// Saves transfers in one transaction under one batch id (the first transfer's counter).
        /// </summary>
        internal void SaveTransfers(List<Transfers> created)
        {
            _transferList.Clear();
            if (created.Count == 0)
                return;
            // The second argument is the batch id slot, 0 on the way in; after execution Argument2
            // holds the id Save returned and Argument the transfer list.
            KitTransfers.SaveCommand saved = KitTransfers.SaveCommand.Execute(created, 0);
            TransferBatchId = saved.Argument2;
            _transferList.AddRange(saved.Argument);
        }

        /// <summary>
        /// Adds the components to a reservation (only those without shortage unless incomplete
        /// kits are allowed).
        /// </summary>
        public void AddKitItemsToReservation(Reservation reservation, bool includeIncomplete)
        {
            // Adds one reservation detail per allocated bin with a positive quantity.
            if (!_located)
                LocateBins();
            foreach (KitEssence c in _components)
            {
                // With includeIncomplete, a short component still contributes the part that was
                // found.
                if (!includeIncomplete && c.Shortage > 0)
                    continue;
                foreach (KitEssence.ComponentQuantity bq in c.BinQuantities.Where(b => b.Quantity > 0))
                {
                    ReservationDetail detail = reservation.ReservationDetailList.AddNew();
                    detail.ReservationItemNumber = c.ItemNumber;
                    detail.ReservationCribBin = bq.CribBin;
                    detail.ReservationQuantity = bq.Quantity;
                    detail.ReservationCrib = (short)STATION.CribOf(bq.CribBin);
                }
            }
        }
    }

    internal static class KitTransfers
    {
        /// <summary>
        /// Saves transfers on the server of the data portal, in one transaction; Argument2 is the
        /// batch id.
        /// </summary>
        [Serializable]
        internal class SaveCommand : TransactionalCommand<SaveCommand, List<Transfers>, int>
        {
            /// <summary>
            /// Runs Save inside the command's transaction and keeps the batch id for the caller.
            /// </summary>
            protected override void Execute(TransactionContext context)
            {
                _arg2 = Save(context, _arg);
            }
        }

        /// <summary>
        /// Writes the transfers with a common batch id; returns the batch id.
        /// </summary>
        internal static int Save(TransactionContext context, List<Transfers> transfers)
        {
            // Each transfer is written twice: the first Update gives it its Counter, the second
            // stores the batch id. Example: counters 501, 502, 503 all get batch 501. An empty
            // list returns 0.
            int batchId = 0;
            foreach (Transfers t in transfers)
            {
                t.Update(context);
                if (batchId == 0)
                    batchId = t.Counter;
                t.TransferBatchId = batchId;
                t.Update(context);
            }
            return batchId;
        }
    }

    /// <summary>
    /// Assembles kits: the components of the bill of materials are transferred from their stock
    /// bins into the kit bin (one batch of assembly transfers); completing the batch builds the
    /// kits (see TransferManager).
    /// </summary>
    [Serializable]
    public class KitAssembler : TransactionableObject<KitAssembler>
    {
        string _itemNumber;
        string _serialID;
        string _cribBin;
        /// <summary>
        /// Starts at one kit.
        /// </summary>
        int _quantity = 1;
        KitBOM _bom;
        List<Transfers> _transferList = new List<Transfers>();
        int _transferBatchId;

        protected KitAssembler()
        {
        }

        public string ItemNumber { get { return _itemNumber; } set { SetProperty("ItemNumber", ref _itemNumber, value); } }
        public string SerialID { get { return _serialID; } set { SetProperty("SerialID", ref _serialID, string.IsNullOrEmpty(value) ? null : value); } }
        public string CribBin { get { return _cribBin; } set { SetProperty("CribBin", ref _cribBin, value); } }
        public int Quantity { get { return _quantity; } set { SetProperty("Quantity", ref _quantity, value); } }

        /// <summary>
        /// Builds the bill of materials on first read, which also re-runs the validation rules.
        /// </summary>
        public KitBOM KitBOMObject
        {
            get
            {
                if (_bom == null)
                    PrepareForAssembly();
                return _bom;
            }
        }

        public List<Transfers> TransferList { get { return _transferList; } }
        public int TransferBatchId { get { return _transferBatchId; } }

        /// <summary>
        /// The first bin of the kit item in the current crib.
        /// </summary>
        public void SetDefaultCribBin()
        {
            // Null when no item is set or it has no bin in the current crib; the result goes
            // through the CribBin setter.
            STATION st = string.IsNullOrEmpty(_itemNumber) ? null
                : WORMapperBusinessBase<STATION>.GetFirst("ITEM={0} AND CRIB={1}", "CRIBBIN", _itemNumber, ContextHelper.CurrentCrib);
            CribBin = st == null ? null : st.CribBin;
        }

        /// <summary>
        /// Reads the bill of materials for the kits asked and where its components are.
        /// </summary>
        public void PrepareForAssembly()
        {
            _transferList.Clear();
            _bom = null;
            // Exploding means nested kits are assembled from their own components; the bill is
            // built for at least one kit even when Quantity is zero or negative, and bins are
            // located at once so ComponentsAvailable can see shortages.
            if (IsKitItem(_itemNumber))
                _bom = KitBOM.Get(new KitBOM.Criteria(_itemNumber, _cribBin, Math.Max(_quantity, 1), _serialID) { Explode = true }).LocateBins();
            else
                _bom = KitBOM.Empty();
            // Re-run after the bill changes so ComponentsAvailable judges the new shortages.
            ValidationRules.CheckRules();
        }

        /// <summary>
        /// One transfer per component bin found, into the kit bin.
        /// </summary>
        public void ComputeTransfers()
        {
            // Uses the current allocation without locating bins again; one transfer per allocated
            // bin at the allocated quantity, so a short component gets less than it requires.
            _transferList.Clear();
            if (_bom == null)
                PrepareForAssembly();
            if (_bom == null)
                return;
            foreach (KitEssence c in _bom.Components)
                foreach (KitEssence.ComponentQuantity bq in c.BinQuantities)
                    _transferList.Add(_bom.NewTransfer(c.ItemNumber, bq.CribBin, _cribBin, bq.Quantity, Transfers.TransferTypes.Assembly));
            ValidationRules.CheckRules();
        }

        public IList<TransferRequest> GetTransferRequestList()
        {
            // Wraps each pending transfer with no flags; nothing is saved here.
            return _transferList.Select(t => TransferRequest.Create(t, TransferFlags.None)).ToList();
        }

        internal static bool IsKitItem(string itemNumber)
        {
            INVENTRY item = string.IsNullOrEmpty(itemNumber) ? null : WORMapperBusinessBase<INVENTRY>.Get(itemNumber);
            return item != null && item.IsItemType(ItemTypes.Kit);
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(KitRequired, "ItemNumber");
            ValidationRules.AddRule(KitBinRequired, "CribBin");
            ValidationRules.AddRule(QuantityValid, "Quantity");
            // The extra argument gives this rule priority 1, so it runs after the default-priority
            // rule on Quantity.
            ValidationRules.AddRule(ComponentsAvailable, "Quantity", 1);
        }

        static bool KitRequired(object target, RuleArgs e)
        {
            KitAssembler k = (KitAssembler)target;
            if (!IsKitItem(k.ItemNumber))
                return StockHelper.RuleFails(e, string.Format("Item '{0}' is not a kit.", k.ItemNumber));
            // A kit item with no KIT rows fails.
            if (WORMapperBusinessBase<KIT>.Count("KITNUMBER={0}", k.ItemNumber) == 0)
                return StockHelper.RuleFails(e, string.Format("Kit '{0}' has no bill of materials.", k.ItemNumber));
            return true;
        }

        static bool KitBinRequired(object target, RuleArgs e)
        {
            KitAssembler k = (KitAssembler)target;
            STATION st = string.IsNullOrEmpty(k.CribBin) ? null : WORMapperBusinessBase<STATION>.Get(k.CribBin);
            // The bin must hold the kit item itself, compared case-insensitively.
            if (st == null || !string.Equals(st.Item, k.ItemNumber, StringComparison.OrdinalIgnoreCase))
                return StockHelper.RuleFails(e, string.Format("A bin of kit '{0}' is required.", k.ItemNumber));
            return true;
        }

        static bool QuantityValid(object target, RuleArgs e)
        {
            KitAssembler k = (KitAssembler)target;
            if (k.Quantity <= 0)
                return StockHelper.RuleFails(e, "The quantity must be greater than zero.");
            // With a serial id only a quantity of exactly 1 passes.
            if (!string.IsNullOrEmpty(k.SerialID) && k.Quantity != 1)
                return StockHelper.RuleFails(e, "A serialized kit is assembled one at a time.");
            return true;
        }

        static bool ComponentsAvailable(object target, RuleArgs e)
        {
            KitAssembler k = (KitAssembler)target;
            // Passes until a bill of materials has been read.
            if (k._bom == null)
                return true;
            KitEssence shortage = k._bom.Components.FirstOrDefault(c => c.Shortage > 0);
            if (shortage != null)
                return StockHelper.RuleFails(e, string.Format("Component '{0}' is short by {1}.", shortage.ItemNumber, shortage.Shortage));
            return true;
        }

        public override void Update(TransactionContext transaction)
        {
            // Transfers not computed yet are computed here, inside the transaction, then saved
            // under one batch id; an empty list leaves the batch id 0.
            if (_transferList.Count == 0)
                ComputeTransfers();
            _transferBatchId = KitTransfers.Save(transaction, _transferList);
        }
    }

    /// <summary>
    /// Takes kits apart: the kits leave the kit bin at once and their components are transferred
    /// from the kit bin back to the components' bins (one batch of disassembly transfers).
    /// </summary>
    [Serializable]
    public class KitDisassembler : TransactionableObject<KitDisassembler>
    {
        string _itemNumber;
        string _serialID;
        string _cribBin;
        int _quantity = 1;
        KitBOM _bom;
        List<Transfers> _transferList = new List<Transfers>();
        int _transferBatchId;

        protected KitDisassembler()
        {
        }

        public string ItemNumber { get { return _itemNumber; } set { SetProperty("ItemNumber", ref _itemNumber, value); } }
        public string SerialID { get { return _serialID; } set { SetProperty("SerialID", ref _serialID, string.IsNullOrEmpty(value) ? null : value); } }
        public string CribBin
        {
            get { return _cribBin; }
            set
            {
                // Choosing a bin also sets the item number to that bin's item, written to the
                // field directly; an unknown or empty bin leaves the item number as it was.
                SetProperty("CribBin", ref _cribBin, value);
                STATION st = string.IsNullOrEmpty(value) ? null : WORMapperBusinessBase<STATION>.Get(value);
                if (st != null)
                    _itemNumber = st.Item;
            }
        }
        public int Quantity { get { return _quantity; } set { SetProperty("Quantity", ref _quantity, value); } }
        // The bill of materials is of the kit in the bin (the bin may be chosen after it was read).
        public KitBOM KitBOMObject { get { if (_bom == null || _bom.KitItemNumber != _itemNumber) PrepareForDisassembly(); return _bom; } }
        public List<Transfers> TransferList { get { return _transferList; } }
        public int TransferBatchId { get { return _transferBatchId; } }

        public void PrepareForDisassembly()
        {
            _transferList.Clear();
            // Not exploded, so a sub-kit goes back as a kit rather than as its parts; no bins are
            // located because components are returned, not drawn from stock.
            _bom = KitAssembler.IsKitItem(_itemNumber)
                ? KitBOM.Get(new KitBOM.Criteria(_itemNumber, _cribBin, Math.Max(_quantity, 1), _serialID) { Explode = false })
                : KitBOM.Empty();
            ValidationRules.CheckRules();
        }

        public void ComputeTransfers()
        {
            _transferList.Clear();
            if (_bom == null)
                PrepareForDisassembly();
            if (_bom == null)
                return;
            foreach (KitEssence c in _bom.Components)
            {
                // Each component goes to its first bin by name in the current crib; one without a
                // bin throws before anything is saved.
                STATION home = WORMapperBusinessBase<STATION>.GetFirst("ITEM={0} AND CRIB={1}", "CRIBBIN", c.ItemNumber, ContextHelper.CurrentCrib);
                if (home == null)
                    throw new InvalidOperationException(string.Format("Component '{0}' has no bin in crib {1}.", c.ItemNumber, ContextHelper.CurrentCrib));
                // RequiredQty is already multiplied by the number of kits.
                _transferList.Add(_bom.NewTransfer(c.ItemNumber, _cribBin, home.CribBin, c.RequiredQty, Transfers.TransferTypes.Disassembly));
            }
        }

        public IList<TransferRequest> GetTransferRequestList()
        {
            return _transferList.Select(t => TransferRequest.Create(t, TransferFlags.None)).ToList();
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(KitInBin, "CribBin");
            // Changing Quantity re-runs the CribBin rule, so the count is checked against what the
            // bin holds.
            ValidationRules.AddDependentProperty("Quantity", "CribBin");
        }

        static bool KitInBin(object target, RuleArgs e)
        {
            KitDisassembler k = (KitDisassembler)target;
            STATION st = string.IsNullOrEmpty(k.CribBin) ? null : WORMapperBusinessBase<STATION>.Get(k.CribBin);
            if (st == null || !KitAssembler.IsKitItem(st.Item))
                return StockHelper.RuleFails(e, "A bin of a kit item is required.");
            // Example: a bin holding 3 with Quantity 5 fails with that count in the message.
            if (k.Quantity <= 0 || st.BinQuantity.GetValueOrDefault() < k.Quantity)
                return StockHelper.RuleFails(e, string.Format("Bin '{0}' holds {1} kit(s).", st.CribBin, st.BinQuantity.GetValueOrDefault()));
            return true;
        }

        public override void Update(TransactionContext transaction)
        {
            if (_transferList.Count == 0)
                ComputeTransfers();
            // The kits leave the bin with a TROUT posting of minus the quantity, and the component
            // transfers are saved in the same transaction, so both are written or neither is.
            STATION kitBin = StockHelper.GetStation(_cribBin);
            TRANS trans = StockHelper.NewTrans(kitBin, "TROUT", _quantity);
            trans.SerialID = _serialID;
            StockHelper.Post(transaction, kitBin, trans, -_quantity, null);
            _transferBatchId = KitTransfers.Save(transaction, _transferList);
        }
    }

}

namespace ValviVik.CribMaster.BOL.Managers
{
    using ValviVik.CribMaster.BOL.Managers.KitManager;

    public class KitDefManager
    {
        public enum KitTypes
        {
            /// <summary>
            /// Values 0 and 1.
            /// </summary>
            Standard = 0,
            MRP = 1
        }
    }

    /// <summary>
    /// The choices of an automatic completion of a kit's transfer batch.
    /// </summary>
    [Serializable]
    public class AutoAssembler
    {
        public int TransferBatchId { get; private set; }
        public string KitItemNumber { get; private set; }
        public string KitSerialId { get; private set; }
        public bool AutoSelectSerialId { get; set; }
        public bool PrintTransferReport { get; set; }
        public bool PrintTransactionReport { get; set; }
        public int TransferOption { get; set; }

        /// <summary>
        /// Each Create copies batch id, kit item and serial and turns AutoSelectSerialId on; the
        /// print flags stay false and TransferOption 0. For a disassembler the item number may be
        /// the one its chosen bin set.
        /// </summary>
        public static AutoAssembler Create(KitAssembler assembler)
        {
            return new AutoAssembler { TransferBatchId = assembler.TransferBatchId, KitItemNumber = assembler.ItemNumber, KitSerialId = assembler.SerialID, AutoSelectSerialId = true };
        }

        public static AutoAssembler Create(KitDisassembler disassembler)
        {
            return new AutoAssembler { TransferBatchId = disassembler.TransferBatchId, KitItemNumber = disassembler.ItemNumber, KitSerialId = disassembler.SerialID, AutoSelectSerialId = true };
        }

        public static AutoAssembler Create(KitBOM bom)
        {
            return new AutoAssembler { TransferBatchId = bom.TransferBatchId, KitItemNumber = bom.KitItemNumber, KitSerialId = bom.KitSerialId, AutoSelectSerialId = true };
        }
    }
}
