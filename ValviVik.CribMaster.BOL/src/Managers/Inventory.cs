/*
 * Crib bin stock operations: restarting cycle counts, changing a bin's quantity with a posted
 * transaction, recording verified counts and scheduling bins for cycle counting.
 * BinQuantityChanger snapshots a STATION at Create, takes the new quantity and options through
 * rule-checked properties, and its Update (reached through Save) rereads the bin, posts the
 * difference through StockHelper and, on a full cycle count, reconciles the bin's open count sheet
 * lines. YesChangeBinQtyCommand and BinCountValidator build changers and save them. BinScheduler
 * gathers a crib's cycle count classes, recomputes its figures each time SelectedObject is set,
 * and its Update writes count sheet lines either for the selected class or for the whole crib,
 * depending on the mode that Save(CountBins) leaves.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.BOL.Util;

namespace ValviVik.CribMaster.BOL.Managers
{
    public static class InventoryManager
    {
        /// <summary>
        /// Combinable options read by BinQuantityChanger.Update: ValidateOnly stops it after
        /// validation, and FullCycleCount makes the transaction a COUNT and reconciles the open
        /// count sheet lines.
        /// </summary>
        [Flags]
        public enum CountFlags
        {
            None = 0,
            FullCycleCount = 1,
            TransferQuantity = 2,
            ValidateOnly = 4
        }

        /// <summary>
        /// Starts a new count cycle today for every cycle count class of the crib, so every bin is
        /// due to be counted again.
        /// </summary>
        public static void ResetDate(int crib)
        {
            ResetDateCommand.Execute(crib);
        }

        /// <summary>
        /// Runs on the server of the data portal, in one transaction.
        /// </summary>
        [Serializable]
        class ResetDateCommand : TransactionalCommand<ResetDateCommand, int>
        {
            protected override void Execute(TransactionContext context)
            {
                // Only rows whose CRIB equals the crib argument are restarted; the system-wide
                // crib 0 rows that BinScheduler falls back on are left as they are.
                foreach (CycleCountSettings settings in WORMapperBusinessBase<CycleCountSettings>.GetList("CRIB={0}", string.Empty, _arg))
                {
                    settings.OvrCycleStartDate = DateTimeHelper.CurrentDate;
                    settings.Update(context);
                }
            }
        }
    }

    public static class SiteHelper
    {
        /// <summary>
        /// The site of the current context.
        /// </summary>
        public static SiteProfile GetCurrent()
        {
            // Falls back to the default profile when no SiteProfile has the context's site id;
            // ContextHelper.SiteID itself already falls back to the current crib's site or
            // SiteProfile.DEFAULTID.
            return WORMapperBusinessBase<SiteProfile>.Get(ContextHelper.SiteID) ?? SiteProfile.DefaultSiteProfile;
        }
    }

    /// <summary>
    /// Changes the quantity of a bin: writes an adjustment (ADJUS) or count (COUNT) transaction
    /// of the difference (old minus new, as the transaction table keeps adjustments), sets the
    /// bin's quantity and, when asked, its last count date; a full cycle count also closes the
    /// bin's open count sheet lines.
    /// </summary>
    [Serializable]
    public class BinQuantityChanger : TransactionableObject<BinQuantityChanger>, IBinQuantityChange
    {
        STATION _station;
        /// <summary>
        /// Baseline for AdjustmentAmount, taken from the bin at Create and moved to the new
        /// quantity after each Update.
        /// </summary>
        int _oldBinQuantity;
        int _newBinQuantity;
        string _comment;
        string _reasonCode;
        int _consignmentOption;
        bool _includeAdjustment;
        string _lotNumber;
        /// <summary>
        /// Null until set, so UnitCost falls back to the station's issue price.
        /// </summary>
        decimal? _unitCost;
        bool _updateLastCount;
        InventoryManager.CountFlags _countOptions;

        protected BinQuantityChanger()
        {
        }

        /// <summary>
        /// ContextHelper.InstallHooks registers this method as STATION's quantity change factory.
        /// </summary>
        public static BinQuantityChanger Create(STATION station)
        {
            BinQuantityChanger c = new BinQuantityChanger();
            c._station = station;
            // A bin without a stored quantity counts as 0; new starts equal to old, so
            // AdjustmentAmount starts at 0.
            c._oldBinQuantity = station.BinQuantity.GetValueOrDefault();
            c._newBinQuantity = c._oldBinQuantity;
            c._consignmentOption = station.Consignment.GetValueOrDefault();
            // Rules are checked at once so IsValid reflects the starting state before any property
            // is set.
            c.ValidationRules.CheckRules();
            return c;
        }

        public string CribBin { get { return _station.CribBin; } }
        public int OldBinQuantity { get { return _oldBinQuantity; } }

        public int NewBinQuantity
        {
            get { return _newBinQuantity; }
            set { SetProperty("NewBinQuantity", ref _newBinQuantity, value); }
        }

        /// <summary>
        /// The change: new minus old quantity (setting it sets the new quantity).
        /// </summary>
        public int AdjustmentAmount
        {
            // Example: old 10 and new 7 give -3; setting AdjustmentAmount to 5 with old 10 sets
            // the new quantity to 15.
            get { return _newBinQuantity - _oldBinQuantity; }
            set { NewBinQuantity = _oldBinQuantity + value; }
        }

        /// <summary>
        /// The usage the change adds when it counts as usage (a decrease with IncludeAdjustment).
        /// </summary>
        public int AdjustedUsage
        {
            // Example: old 10 and new 7 with IncludeAdjustment give 3; an increase or
            // IncludeAdjustment off gives 0.
            get { return _includeAdjustment && AdjustmentAmount < 0 ? -AdjustmentAmount : 0; }
        }

        /// <summary>
        /// The item's quantity over all bins of the crib after the change.
        /// </summary>
        public int PlantQuantity
        {
            get
            {
                // The stored sum still holds this bin's old quantity, so the pending change is
                // added. Example: bins of 4 and 6 (this one 6), new 2 gives 10 + (-4) = 6.
                int sum = WORMapperBusinessBase<STATION>.Sum<int>("BinQuantity", "ITEM={0} AND CRIB={1}", _station.Item, (int)_station.Crib);
                return sum + AdjustmentAmount;
            }
        }

        public string Comment { get { return _comment; } set { SetProperty("Comment", ref _comment, value); } }
        public string ReasonCode { get { return _reasonCode; } set { SetProperty("ReasonCode", ref _reasonCode, value); } }
        public int ConsignmentOption { get { return _consignmentOption; } set { SetProperty("ConsignmentOption", ref _consignmentOption, value); } }
        public bool IncludeAdjustment { get { return _includeAdjustment; } set { SetProperty("IncludeAdjustment", ref _includeAdjustment, value); } }
        public string LotNumber { get { return _lotNumber; } set { SetProperty("LotNumber", ref _lotNumber, value); } }
        public decimal UnitCost { get { return _unitCost ?? _station.IssuePrice; } set { SetProperty("UnitCost", ref _unitCost, value); } }
        public bool UpdateLastCount { get { return _updateLastCount; } set { SetProperty("UpdateLastCount", ref _updateLastCount, value); } }
        /// <summary>
        /// Unlike the other setters, this one does not go through SetProperty.
        /// </summary>
        public InventoryManager.CountFlags CountOptions { get { return _countOptions; } set { _countOptions = value; } }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(QuantityValid, "NewBinQuantity");
            ValidationRules.AddRule(ReasonRequired, "ReasonCode");
            // Whether a reason is needed depends on the quantity, so changing NewBinQuantity
            // re-checks the ReasonCode rule as well.
            ValidationRules.AddDependentProperty("NewBinQuantity", "ReasonCode");
        }

        static bool QuantityValid(object target, RuleArgs e)
        {
            BinQuantityChanger c = (BinQuantityChanger)target;
            if (c.NewBinQuantity < 0)
                return StockHelper.RuleFails(e, "The bin quantity cannot be negative.");
            // For a serialized bin that changes, the new quantity is compared with the bin's
            // checked-in serials. Example: 3 checked-in serials and a new quantity of 4 fail the
            // rule. The severity is lowered to Warning, so the mismatch is reported but does not
            // make the changer invalid.
            if (c._station.IsSerialized && c.AdjustmentAmount != 0)
            {
                int serials = WORMapperBusinessBase<ItemSerial>.Count("CRIBBIN={0} AND STATUS={1}", c.CribBin, (int)GaugeStatuses.CheckedIn);
                if (c.NewBinQuantity != serials)
                {
                    e.Severity = RuleSeverity.Warning;
                    return StockHelper.RuleFails(e, string.Format("Bin '{0}' holds {1} checked-in serial ID(s).", c.CribBin, serials));
                }
            }
            return true;
        }

        static bool ReasonRequired(object target, RuleArgs e)
        {
            BinQuantityChanger c = (BinQuantityChanger)target;
            // Only a real change needs a reason, and only when the global option
            // AdjustReasonRequired is on (off when unset).
            if (c.AdjustmentAmount != 0 && string.IsNullOrEmpty(c.ReasonCode) && GlobalSettingsCache.Get("Options", "AdjustReasonRequired", false))
                return StockHelper.RuleFails(e, "A reason code is required for a bin quantity change.");
            return true;
        }

        public override void Update(TransactionContext transaction)
        {
            if (!IsValid)
                throw new ValidationExceptionEx(this);
            // ValidateOnly writes nothing and leaves _oldBinQuantity unchanged.
            if ((_countOptions & InventoryManager.CountFlags.ValidateOnly) != 0)
                return;
            STATION station = _station;
            if (station.BinQuantityChanger != null)
                station.BinQuantityChanger = null;
            // The count is applied to the quantity on hand now (the bin may have moved since).
            STATION current = WORMapperBusinessBase<STATION>.Get(station.CribBin);
            // When the bin can no longer be read, the quantity taken at Create stays the base.
            if (current != null)
                station.BinQuantity = current.BinQuantity;
            // The difference is taken against the reread quantity, not _oldBinQuantity. Example:
            // snapshot 10, an issue since left 8, new 7 gives delta -1 rather than -3.
            int delta = _newBinQuantity - station.BinQuantity.GetValueOrDefault();
            bool count = (_countOptions & InventoryManager.CountFlags.FullCycleCount) != 0 || _updateLastCount;
            DateTime now = StockHelper.Now;

            // A count with no difference still posts a zero-quantity COUNT transaction, so the
            // count is recorded and DateLastCount is set.
            if (delta != 0 || count)
            {
                // The transaction carries old minus new. Example: 8 down to 7 posts +1 while
                // StockHelper.Post receives delta -1.
                TRANS trans = StockHelper.NewTrans(station, count ? "COUNT" : "ADJUS", -delta);
                trans.Consignment = _consignmentOption;
                // Cost is set here only for increases. Example: delta 5 at unit cost 2.50 gives
                // -12.50. A decrease keeps whatever cost NewTrans set.
                if (delta > 0)
                    trans.Cost = -delta * UnitCost;
                // AdjustedUsage is derived from the Create snapshot, not from the reread delta, so
                // the two can differ when the bin moved in between.
                if (_includeAdjustment)
                    trans.TransUsage = AdjustedUsage;
                // FindLot throws when the lot does not exist, which stops the update before
                // anything is posted.
                if (!string.IsNullOrEmpty(_lotNumber))
                    trans.LotNo = FindLot(station.Item, _lotNumber);
                // The detail row is touched only when there is a comment or reason to store.
                if (!string.IsNullOrEmpty(_comment) || !string.IsNullOrEmpty(_reasonCode))
                {
                    trans.NewOrMostRecentDetail.TransComment = _comment;
                    trans.NewOrMostRecentDetail.TransReasonCode = _reasonCode;
                }
                if (_includeAdjustment && AdjustedUsage > 0)
                    station.UsageThisMonth = station.UsageThisMonth.GetValueOrDefault() + AdjustedUsage;
                if (count)
                    station.DateLastCount = now;
                StockHelper.Post(transaction, station, trans, delta, null);
            }

            if ((_countOptions & InventoryManager.CountFlags.FullCycleCount) != 0)
            {
                // Every open count sheet line of the bin is closed with the same time stamp that
                // DateLastCount gets.
                foreach (ItemInventory sheet in WORMapperBusinessBase<ItemInventory>.GetList("CRIBBIN={0} AND DATERECONCILED IS NULL", string.Empty, station.CribBin))
                {
                    sheet.DateReconciled = now;
                    sheet.Update(transaction);
                }
            }
            // The new quantity becomes the baseline, so AdjustmentAmount reads 0 after a
            // successful update.
            _oldBinQuantity = _newBinQuantity;
        }

        static int? FindLot(string itemNumber, string lotNumber)
        {
            // Matches the item and the lot number; the result is the lot's LotNo key that the
            // transaction stores.
            LotNumber lot = WORMapperBusinessBase<LotNumber>.GetFirst("LOTITEMNUMBER={0} AND LOTNUMBER={1}", string.Empty, itemNumber, lotNumber);
            if (lot == null)
                throw new InvalidOperationException(string.Format("Lot '{0}' of item '{1}' does not exist.", lotNumber, itemNumber));
            return lot.LotNo;
        }

        /// <summary>
        /// Applies the bin quantity popup to each bin chosen: the quantity posted when one bin is
        /// chosen, else each bin's counted quantity from its count sheet. Result is the number of
        /// bins changed; CompletionStatus "9" when all were changed.
        /// </summary>
        public static CMExecutionStatus YesChangeBinQtyCommand(List<string> keys, SiteProfile site, NameValueCollection requestParams, bool fullCount)
        {
            CMExecutionStatus status = new CMExecutionStatus();
            List<string> errors = new List<string>();
            int changed = 0;
            // Blank keys are skipped without an error and are not counted.
            foreach (string key in keys.Where(k => !string.IsNullOrEmpty(k)))
            {
                STATION station = WORMapperBusinessBase<STATION>.Get(key);
                if (station == null)
                {
                    errors.Add(string.Format("Crib bin '{0}' does not exist.", key));
                    continue;
                }
                BinQuantityChanger c = Create(station);
                int posted;
                // The posted quantity is used only when the list has exactly one entry. keys.Count
                // includes blank entries, so ["A", ""] ignores the posted value and uses the count
                // sheet.
                if (keys.Count == 1 && requestParams != null && int.TryParse(requestParams["NewBinQuantity"], out posted))
                    c.NewBinQuantity = posted;
                else
                {
                    // Uses the newest open sheet line that has a count. Without one the quantity
                    // stays unchanged, and UpdateLastCount still makes a zero COUNT transaction.
                    ItemInventory sheet = WORMapperBusinessBase<ItemInventory>.GetFirst("CRIBBIN={0} AND DATERECONCILED IS NULL AND BINCOUNT IS NOT NULL", "DATECOUNTED DESC", key);
                    if (sheet != null)
                        c.NewBinQuantity = sheet.BinCount.Value;
                }
                if (requestParams != null)
                {
                    // Set even when the request lacks them, so a missing field clears any value.
                    c.ReasonCode = requestParams["ReasonCode"];
                    c.Comment = requestParams["Comment"];
                    bool flag;
                    // Set only when the value parses as a boolean ("true"/"false"); otherwise the
                    // default stays.
                    if (bool.TryParse(requestParams["IncludeAdjustment"], out flag))
                        c.IncludeAdjustment = flag;
                }
                c.UpdateLastCount = true;
                if (fullCount)
                    c.CountOptions |= InventoryManager.CountFlags.FullCycleCount;
                // Only error-severity rules stop a bin. A serial count warning still lets it be
                // saved.
                if (!c.IsValid)
                {
                    errors.Add(string.Format("{0}: {1}", key, c.BrokenRulesCollection.ToString(RuleSeverity.Error)));
                    continue;
                }
                // Each bin is saved by its own call; bins whose rules fail are reported and
                // skipped while the rest are still saved.
                c.Save(true);
                changed++;
            }
            status.Result = changed;
            status.BrokenRules = string.Join(Environment.NewLine, errors.ToArray());
            // Example: three keys with one missing bin give Result 2 and CompletionStatus "1".
            status.CompletionStatus = errors.Count == 0 ? "9" : "1";
            return status;
        }
    }

    /// <summary>
    /// A bin whose counted quantity differs from its quantity on hand.
    /// </summary>
    [Serializable]
    public class BinQuantityChangerArgs
    {
        public BinQuantityChangerArgs(string cribBin, int binCount, bool fullCount)
        {
            CribBin = cribBin;
            BinCount = binCount;
            FullCount = fullCount;
        }

        public string CribBin { get; private set; }
        public int BinCount { get; private set; }
        public bool FullCount { get; private set; }
    }

    /// <summary>
    /// Records a verified count of a bin (for example a bin found empty after an issue).
    /// </summary>
    [Serializable]
    public class BinCountValidator
    {
        BinQuantityChanger _changer;

        public static BinCountValidator Create(string cribBin, int count)
        {
            STATION station = WORMapperBusinessBase<STATION>.Get(cribBin);
            if (station == null)
                throw new ArgumentException(string.Format("Crib bin '{0}' does not exist.", cribBin));
            BinQuantityChanger changer = BinQuantityChanger.Create(station);
            // A verified count is treated as a full cycle count, so the bin gets a COUNT
            // transaction and its open count sheet lines are closed.
            changer.NewBinQuantity = count;
            changer.UpdateLastCount = true;
            changer.CountOptions = InventoryManager.CountFlags.FullCycleCount;
            return new BinCountValidator { _changer = changer };
        }

        public void Save()
        {
            _changer.Save(true);
        }

        /// <summary>
        /// The counted bins whose count differs from the quantity on hand.
        /// </summary>
        public static List<BinQuantityChangerArgs> ValidateBinCounts(IList<ItemInventory> counts)
        {
            // Lines without a counted quantity are ignored, and a missing BinQuantity counts as 0.
            // Example: BinCount 5 with no BinQuantity is reported.
            return counts.Where(c => c.BinCount.HasValue && c.BinCount.Value != c.BinQuantity.GetValueOrDefault())
                .Select(c => new BinQuantityChangerArgs(c.CribBin, c.BinCount.Value, true)).ToList();
        }
    }

    /// <summary>
    /// Per cycle count class of a crib: how many bins it has, how many were counted in the current
    /// cycle, how many are on a count sheet, and how many to schedule now to finish in time.
    /// </summary>
    [Serializable]
    public class CycleCountStatistics
    {
        internal CycleCountStatistics(CycleCountSettings settings)
        {
            Settings = settings;
        }

        public CycleCountSettings Settings { get; private set; }

        public string Description { get { return Settings.Description; } }

        public override string ToString()
        {
            // ToString yields the cycle count class id.
            return Settings.CycleCountClassId;
        }
    }

    /// <summary>
    /// Schedules bins for cycle counting: a scheduled bin gets a count sheet line (ITEMINVENTORY).
    /// </summary>
    [Serializable]
    public class BinScheduler : TransactionableObject<BinScheduler>
    {
        public enum CountBins
        {
            All,
            Unscheduled
        }

        int _cribNumber;
        List<CycleCountStatistics> _statisticsObjects = new List<CycleCountStatistics>();
        CycleCountStatistics _selected;
        /// <summary>
        /// Figures of the selected class, filled by Compute. Their setters go through SetProperty,
        /// so the BinsToSched rule applies to edited values.
        /// </summary>
        int _totalBins, _countedBins, _schedBins, _remainBins, _remainCycles, _binsToSched;

        protected BinScheduler()
        {
        }

        public static BinScheduler Create(int crib, bool selectFirst)
        {
            BinScheduler s = new BinScheduler { _cribNumber = crib };
            // The crib's own settings of a class, else the system-wide ones (crib 0).
            foreach (CycleCountSettings settings in WORMapperBusinessBase<CycleCountSettings>.GetList("CRIB={0} OR CRIB=0", "CRIB DESC, CYCLECOUNTCLASSNO", crib))
                if (!s._statisticsObjects.Any(o => o.Settings.CycleCountClassNo == settings.CycleCountClassNo))
                    s._statisticsObjects.Add(new CycleCountStatistics(settings));
            // Setting SelectedObject runs Compute, so the figures are ready before the rules are
            // checked below.
            if (selectFirst && s._statisticsObjects.Count > 0)
                s.SelectedObject = s._statisticsObjects[0];
            s.ValidationRules.CheckRules();
            return s;
        }

        public int CribNumber { get { return _cribNumber; } }
        public IList<CycleCountStatistics> StatisticsObjects { get { return _statisticsObjects; } }

        public CycleCountStatistics SelectedObject
        {
            get { return _selected; }
            set
            {
                // A null selection leaves the previous figures in place, because Compute returns
                // early.
                _selected = value;
                Compute();
            }
        }

        public int TotalBins { get { return _totalBins; } set { SetProperty("TotalBins", ref _totalBins, value); } }
        public int CountedBins { get { return _countedBins; } set { SetProperty("CountedBins", ref _countedBins, value); } }
        public int SchedBins { get { return _schedBins; } set { SetProperty("SchedBins", ref _schedBins, value); } }
        public int RemainBins { get { return _remainBins; } set { SetProperty("RemainBins", ref _remainBins, value); } }
        public int RemainCycles { get { return _remainCycles; } set { SetProperty("RemainCycles", ref _remainCycles, value); } }
        public int BinsToSched { get { return _binsToSched; } set { SetProperty("BinsToSched", ref _binsToSched, value); } }

        IEnumerable<STATION> BinsOf(CycleCountStatistics stats)
        {
            // Bins of the crib whose BINTYPE is not 1, in CRIBBIN order. A null class yields all
            // of them; otherwise only bins whose cycle count object has the class's settings
            // number.
            foreach (STATION st in WORMapperBusinessBase<STATION>.GetList("CRIB={0} AND (BINTYPE IS NULL OR BINTYPE <> 1)", "CRIBBIN", _cribNumber))
            {
                if (stats == null)
                {
                    yield return st;
                    continue;
                }
                CycleCountStatisticsObj obj = st.GetCycleCountStatisticsObject(true);
                if (obj != null && obj.CacheObject.CycleCountSettingsNo == stats.Settings.CycleCountSettingsNo)
                    yield return st;
            }
        }

        static bool IsScheduled(STATION st)
        {
            // A bin counts as scheduled while it has a count sheet line not yet reconciled.
            return WORMapperBusinessBase<ItemInventory>.Count("CRIBBIN={0} AND DATERECONCILED IS NULL", st.CribBin) > 0;
        }

        void Compute()
        {
            if (_selected == null)
                return;
            CycleCountStatisticsObj cycle = new CycleCountStatisticsObj(_selected.Settings);
            cycle.CalcDates();
            List<STATION> bins = BinsOf(_selected).ToList();
            _totalBins = bins.Count;
            // Counted means counted on or after the begin date of the current cycle.
            _countedBins = bins.Count(b => b.DateLastCount.HasValue && b.DateLastCount.Value >= cycle.BeginDate);
            _schedBins = bins.Count(IsScheduled);
            // Example: 100 bins, 30 counted and 10 scheduled leave 60 to schedule.
            _remainBins = Math.Max(0, _totalBins - _countedBins - _schedBins);
            // At least one day, so the division below never divides by zero.
            int subDays = Math.Max(1, _selected.Settings.GetSubcycleDuration());
            DateTime end = cycle.EndDateTotal ?? DateTimeHelper.CurrentDate;
            // Example: end 20 days away with 7-day subcycles gives ceil(20/7) = 3. With no end, or
            // an end already passed, it becomes 1, so all remaining bins are due at once.
            _remainCycles = Math.Max(1, (int)Math.Ceiling((end - DateTimeHelper.CurrentDate).TotalDays / subDays));
            // Continuing the example: ceil(60/3) = 20 bins to schedule now.
            _binsToSched = (int)Math.Ceiling(_remainBins / (double)_remainCycles);
            // Fields were written directly, not through SetProperty, so a single change
            // notification covers them all.
            OnUnknownPropertyChanged();
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(ScheduleValid, "BinsToSched");
        }

        static bool ScheduleValid(object target, RuleArgs e)
        {
            BinScheduler s = (BinScheduler)target;
            if (s.BinsToSched < 0)
                return StockHelper.RuleFails(e, "The number of bins to schedule cannot be negative.");
            // Example: 100 bins with 10 scheduled allow at most 90.
            if (s.BinsToSched > s.TotalBins - s.SchedBins)
                return StockHelper.RuleFails(e, string.Format("Only {0} bin(s) can still be scheduled.", Math.Max(0, s.TotalBins - s.SchedBins)));
            return true;
        }

        /// <summary>
        /// Set only by Save(CountBins) and cleared by Update. While null, Update schedules for the
        /// selected class.
        /// </summary>
        CountBins? _mode;

        /// <summary>
        /// Schedules every bin of the crib: all bins without an open count sheet line, or only
        /// those not yet counted in their cycle.
        /// </summary>
        public BinScheduler Save(CountBins mode)
        {
            _mode = mode;
            return Save(true);
        }

        public override void Update(TransactionContext transaction)
        {
            IEnumerable<STATION> candidates;
            if (_mode.HasValue)
            {
                // Mode scheduling ignores the selected class and covers every bin of the crib that
                // has no open line.
                candidates = BinsOf(null).Where(b => !IsScheduled(b));
                if (_mode.Value == CountBins.Unscheduled)
                    candidates = candidates.Where(b =>
                    {
                        CycleCountStatisticsObj obj = b.GetCycleCountStatisticsObject(true);
                        // Bins without a cycle count class count as not yet counted.
                        if (obj == null) return true;
                        obj.CalcDates();
                        return !b.DateLastCount.HasValue || b.DateLastCount.Value < obj.BeginDate;
                    });
            }
            else
            {
                if (_selected == null)
                    return;
                CycleCountStatisticsObj cycle = new CycleCountStatisticsObj(_selected.Settings);
                cycle.CalcDates();
                // Oldest counts first, never-counted bins ahead of all (MinValue), limited to
                // BinsToSched.
                candidates = BinsOf(_selected)
                    .Where(b => !IsScheduled(b) && (!b.DateLastCount.HasValue || b.DateLastCount.Value < cycle.BeginDate))
                    .OrderBy(b => b.DateLastCount ?? DateTime.MinValue)
                    .Take(_binsToSched);
            }
            // The query is fully evaluated before any line is written, so the new lines cannot
            // change IsScheduled mid-loop.
            foreach (STATION st in candidates.ToList())
                ItemInventory.Create(st).Update(transaction);
            // Resets the mode so the next plain Save schedules for the selected class again.
            _mode = null;
        }

        /// <summary>
        /// Schedules, in every crib with cycle count classes, the bins each class needs now.
        /// </summary>
        public static void AutoScheduleAllCribs(bool onlyAutoScheduled)
        {
            // One pass per distinct crib found in the settings, crib 0 included when it has rows.
            foreach (int crib in WORMapperBusinessBase<CycleCountSettings>.GetList(string.Empty, "CRIB").Select(s => s.Crib).Distinct().ToList())
            {
                BinScheduler s = Create(crib, false);
                foreach (CycleCountStatistics stats in s.StatisticsObjects)
                {
                    // With onlyAutoScheduled, classes whose AutoScheduleOption is null or 0 are
                    // skipped.
                    if (onlyAutoScheduled && stats.Settings.AutoScheduleOption.GetValueOrDefault() == 0)
                        continue;
                    // Selecting the class recomputes BinsToSched for it before the check below.
                    s.SelectedObject = stats;
                    if (s.BinsToSched > 0)
                        s = s.Save(true);
                }
            }
        }
    }
}
