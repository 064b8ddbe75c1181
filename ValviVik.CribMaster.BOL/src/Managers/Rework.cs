/*
 * Two transactional objects move stock into and out of pending rework, each writing in the
 * TransactionContext passed to Update. ItemToRework takes a source bin (by CribBin or
 * StationObject), which presets the quantity to the bin's whole stock. A bin of the item's
 * reworked item is then chosen, usually from GetAvailableReworkBins. Saving posts a REWRK
 * transaction that takes the quantity out of the source bin and adds it to the rework bin's
 * PendingRework. PendingToBin does the reverse: it lowers a bin's PendingRework and posts the same
 * quantity back as stock with a negative REWRK transaction.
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

namespace ValviVik.CribMaster.BOL.Managers.Rework
{
    /// <summary>
    /// Sends stock of a bin to rework: the quantity leaves the bin (a REWRK transaction) and waits
    /// as pending rework in a bin of the item's reworked item.
    /// </summary>
    [Serializable]
    public class ItemToRework : TransactionableObject<ItemToRework>
    {
        /// <summary>
        /// Source bin whose stock goes to rework. The rules, the available bins and Update all read
        /// it.
        /// </summary>
        STATION _station;
        STATION _reworkStation;
        int _quantity;

        protected ItemToRework()
        {
        }

        public STATION StationObject
        {
            get { return _station; }
            set
            {
                // A new source bin resets the quantity to its full bin quantity (a null quantity
                // counts as 0). It also drops the rework bin, which depends on the old bin's item,
                // and then reruns every rule.
                _station = value;
                _quantity = value == null ? 0 : value.BinQuantity.GetValueOrDefault();
                _reworkStation = null;
                ValidationRules.CheckRules();
            }
        }

        public string CribBin
        {
            get { return _station == null ? null : _station.CribBin; }
            set
            {
                // The bin is reloaded only when the code differs, ignoring case. Reassigning the
                // same bin therefore keeps the quantity and rework bin already entered. An empty
                // code clears the bin.
                if (_station == null || !string.Equals(_station.CribBin, value, StringComparison.OrdinalIgnoreCase))
                    StationObject = string.IsNullOrEmpty(value) ? null : WORMapperBusinessBase<STATION>.Get(value);
            }
        }

        public int Quantity { get { return _quantity; } set { SetProperty("Quantity", ref _quantity, value); } }

        public string ItemNumberToRework { get { return _station == null ? null : _station.Item; } }

        public string ItemDescriptionToRework
        {
            get { INVENTRY item = _station == null ? null : _station.InventoryItem; return item == null ? null : item.Description1; }
        }

        public STATION ReworkStation
        {
            get { return _reworkStation; }
            // Reruns only the rework bin rule, so the quantity's validity is left as it was.
            set { _reworkStation = value; ValidationRules.CheckRules("ReworkCribBin"); }
        }

        public string ReworkCribBin
        {
            get { return _reworkStation == null ? null : _reworkStation.CribBin; }
            set { ReworkStation = string.IsNullOrEmpty(value) ? null : WORMapperBusinessBase<STATION>.Get(value); }
        }

        /// <summary>
        /// The bins of the item's reworked item in the bin's crib.
        /// </summary>
        public IList<STATION> GetAvailableReworkBins()
        {
            INVENTRY item = _station == null ? null : _station.InventoryItem;
            if (item == null || string.IsNullOrEmpty(item.ReworkedItemNumber))
                return new List<STATION>();
            // Lists bins of the reworked item number in the source bin's crib, ordered by CRIBBIN.
            // It returns an empty list when there is no source bin, no item or no reworked item.
            return WORMapperBusinessBase<STATION>.GetList("ITEM={0} AND CRIB={1}", "CRIBBIN", item.ReworkedItemNumber, (int)_station.Crib);
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(QuantityValid, "Quantity");
            ValidationRules.AddRule(ReworkBinValid, "ReworkCribBin");
        }

        /// <summary>
        /// The quantity must be from 1 up to the bin quantity, with null counted as 0. With 5 in
        /// the bin, 6 fails as "between 1 and 5". A bin holding 0 rejects every quantity.
        /// </summary>
        static bool QuantityValid(object target, RuleArgs e)
        {
            ItemToRework r = (ItemToRework)target;
            if (r._station == null)
                return StockHelper.RuleFails(e, "A crib bin is required.");
            if (r.Quantity <= 0 || r.Quantity > r._station.BinQuantity.GetValueOrDefault())
                return StockHelper.RuleFails(e, string.Format("The quantity must be between 1 and {0}.", r._station.BinQuantity.GetValueOrDefault()));
            return true;
        }

        /// <summary>
        /// A missing source bin passes here because QuantityValid already reports it. The chosen
        /// bin's item must equal the reworked item number, ignoring case.
        /// </summary>
        static bool ReworkBinValid(object target, RuleArgs e)
        {
            ItemToRework r = (ItemToRework)target;
            if (r._station == null)
                return true;
            INVENTRY item = r._station.InventoryItem;
            if (item == null || string.IsNullOrEmpty(item.ReworkedItemNumber))
                return StockHelper.RuleFails(e, string.Format("Item '{0}' has no reworked item.", r._station.Item));
            if (r._reworkStation == null || !string.Equals(r._reworkStation.Item, item.ReworkedItemNumber, StringComparison.OrdinalIgnoreCase))
                return StockHelper.RuleFails(e, string.Format("A bin of reworked item '{0}' is required.", item.ReworkedItemNumber));
            return true;
        }

        /// <summary>
        /// Both bins are fetched again by code through StockHelper.GetStation before writing. For
        /// quantity 3, the transaction carries 3, the source bin's change passed to Post is -3, and
        /// a rework bin with 2 pending ends with 5.
        /// </summary>
        public override void Update(TransactionContext transaction)
        {
            STATION from = StockHelper.GetStation(_station.CribBin);
            TRANS trans = StockHelper.NewTrans(from, "REWRK", _quantity);
            trans.OtherCribBin = _reworkStation.CribBin;
            StockHelper.Post(transaction, from, trans, -_quantity, null);
            STATION rework = StockHelper.GetStation(_reworkStation.CribBin);
            rework.PendingRework = rework.PendingRework.GetValueOrDefault() + _quantity;
            rework.Update(transaction);
            // Keeps the row fetched for the save as the source bin afterwards.
            _station = from;
        }
    }

    /// <summary>
    /// Puts reworked stock back: pending rework of a bin becomes stock of the bin.
    /// </summary>
    [Serializable]
    public class PendingToBin : TransactionableObject<PendingToBin>
    {
        STATION _station;
        int _quantity;

        protected PendingToBin()
        {
        }

        /// <summary>
        /// Rules run right away, so a new object already reports that a crib bin is required.
        /// </summary>
        public new static PendingToBin Create()
        {
            PendingToBin p = new PendingToBin();
            p.ValidationRules.CheckRules();
            return p;
        }

        public string CribBin
        {
            get { return _station == null ? null : _station.CribBin; }
            set
            {
                // Unlike ItemToRework, every assignment reloads the bin. The quantity is preset to
                // the bin's whole pending rework, with null counted as 0.
                _station = string.IsNullOrEmpty(value) ? null : WORMapperBusinessBase<STATION>.Get(value);
                _quantity = _station == null ? 0 : _station.PendingRework.GetValueOrDefault();
                ValidationRules.CheckRules();
            }
        }

        public string ItemNumber { get { return _station == null ? null : _station.Item; } }

        public string ItemDescription
        {
            get { INVENTRY item = _station == null ? null : _station.InventoryItem; return item == null ? null : item.Description1; }
        }

        public int? PendingRework { get { return _station == null ? null : _station.PendingRework; } }

        public int Quantity { get { return _quantity; } set { SetProperty("Quantity", ref _quantity, value); } }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(QuantityValid, "Quantity");
        }

        /// <summary>
        /// The quantity must be from 1 up to the pending rework. With 4 pending, 5 fails with "Bin
        /// 'X' has 4 pending rework." where X is the bin code.
        /// </summary>
        static bool QuantityValid(object target, RuleArgs e)
        {
            PendingToBin p = (PendingToBin)target;
            if (p._station == null)
                return StockHelper.RuleFails(e, "A crib bin is required.");
            int pending = p._station.PendingRework.GetValueOrDefault();
            if (p.Quantity <= 0 || p.Quantity > pending)
                return StockHelper.RuleFails(e, string.Format("Bin '{0}' has {1} pending rework.", p._station.CribBin, pending));
            return true;
        }

        /// <summary>
        /// For 4 pending and quantity 3, PendingRework becomes 1 on the fetched row before Post
        /// receives that row. The REWRK transaction carries -3 and the bin change passed is +3.
        /// </summary>
        public override void Update(TransactionContext transaction)
        {
            STATION station = StockHelper.GetStation(_station.CribBin);
            station.PendingRework = station.PendingRework.GetValueOrDefault() - _quantity;
            TRANS trans = StockHelper.NewTrans(station, "REWRK", -_quantity);
            StockHelper.Post(transaction, station, trans, _quantity, null);
            _station = station;
        }
    }
}
