/*
 * Holds the business logic for one crib-bin record. It recomputes on-order and average monthly
 * usage, picks an order quantity against vendor price breaks, finds the bins that stock an item by
 * crib or by area, and wraps cycle-count and quantity-change settings. The average monthly usage
 * is cached in _computedAverageMonthlyUsage, so the parameterless overload queries history only
 * once per instance. CheckInventory cleans up a vendor's price-break table in place and rounds it
 * to case size. CheckPriceBreak updates OrderQuantity and the ref cost across repeated calls.
 * Assigning a changed AdjustableBinQuantity needs SetQuantityChangeFactory to have been called
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Wilson.ORMapper;
using System.ComponentModel;
using Csla;
using Csla.Validation;
using Csla.Data;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Properties;
using ValviVik.CribMaster.Data.Ranger;
using System.Linq;

namespace ValviVik.CribMaster.Data
{
    public partial class STATION : PersistBase<STATION>, ISupportCustomFields,

        ICribContext, IObjectSetKey, IAcceptRfidAssignment, IPrimaryDescription, ICheckDeleteConstraint, IActiveRecord, ISiteIDContext, ILinkedFiles, ISimpleTransaction, Csla.Core.ITrackStatus, IObjectHelper, IComparable<STATION>
    {
        #region Business Methods
       
        /// <summary>
        /// Recompute the OnOrder value from the pending orders
        /// </summary>
        public void ResetOnOrder()
        {
            // A zero total is stored as null, so a bin with nothing pending shows no on-order
            // value instead of 0.
            OnOrder = ComputeOnOrder();
            if (OnOrder == 0) { OnOrder = null; }
        }

        /// <summary>
        /// Remove all pending orders that the given function guides us to.
        /// </summary>
        private void RemovePendingOrders(Func<PendingOrder, bool> decide)
        {
            // Walks backwards so RemoveAt never shifts an entry that is still to be visited. A
            // forward loop would skip the element that follows each removed one.
            for (int i = PendingOrderList.Count - 1; i >= 0; i--)
            {
                PendingOrder o = PendingOrderList[i];
                if (decide(o))
                {
                    PendingOrderList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Returns the cached average if one exists. Otherwise it computes once through the ref
        /// overload, whose month count is not needed here, so the -1 is just overwritten.
        /// </summary>
        public double ComputeAverageMonthlyUsage()
        {
            if (!_computedAverageMonthlyUsage.HasValue)
            {
                int countOfUsageMonthsAvailable = -1;
                ComputeAverageMonthlyUsage(ref countOfUsageMonthsAvailable);
            }
            return _computedAverageMonthlyUsage.GetValueOrDefault(0.0);
        }

        /// <summary>
        /// Computes the monthly usage average for the past X month where "X" is the number of months 
        /// in GlobalSettings.  This result is assigned to the MonthlyUsage parameter.
        /// This can occur for Primary and Secondary bins.
        /// You are responsible for doing a Save() to persist the changes.
        /// </summary>
        public double ComputeAverageMonthlyUsage(ref int countOfUsageMonthsAvailable)
        {
            using (new RuleSuspender())
            {
                int usageMonthsAvailable = 0;
                // MonthlyUsage holds a running total while the loop runs. It becomes an average
                // only after the division further down.
                MonthlyUsage = 0;

                // The Purchasing/UsageMonths setting defaults to 12 and is capped at
                // MaxUsageMonths, which keeps the loops inside the Prev arrays.
                int iUsageMonths = GlobalSettingsCache.Get("Purchasing", "UsageMonths", 12);
                if (iUsageMonths > GlobalSettingsCache.MaxUsageMonths) iUsageMonths = GlobalSettingsCache.MaxUsageMonths;

                int?[] iUsageMonthAverage = null;
                WORMapperBusinessListBase<StationHistory> StationHistories;
                var filter = this.GetStationHistoryFilter(true);
                StationHistories = WORMapperBusinessBase<StationHistory>.GetList(filter.GetFilterString(), string.Empty, (object[])filter.Parameters);

                if (StationHistories.Count > 0)
                {
                    if (IsBinType(BinTypes.Primary))
                    {
                        // The sums are indexed from 1 like Prev, so slot 0 is unused. For a
                        // primary bin, each month is summed across all history rows, and a month
                        // stays null only when every row lacks it.
                        iUsageMonthAverage = new int?[25];
                        foreach (StationHistory StationHistory in StationHistories)
                        {
                            for (int month = 1; month <= iUsageMonths; month++)
                            {
                                if (StationHistory.Prev[month] != null)
                                    iUsageMonthAverage[month] = iUsageMonthAverage[month].GetValueOrDefault() + StationHistory.Prev[month];
                            }
                        }
                    }
                    else
                    {
                        // Other bin types use only the first history row's monthly values.
                        iUsageMonthAverage = StationHistories[0].Prev;
                    }
                    // Only months that have a value count toward the divisor. With 12 months where
                    // month 1 is 10, month 3 is 20 and the rest are null, the total is 30 over 2
                    // months, which gives 15.
                    for (int month = 1; month <= iUsageMonths; month++)
                    {
                        if (iUsageMonthAverage[month] != null)
                        {
                            MonthlyUsage += iUsageMonthAverage[month].Value;
                            usageMonthsAvailable++;
                        }
                    }
                }
                // The caller gets the number of months with data even when it is zero.
                countOfUsageMonthsAvailable = usageMonthsAvailable;
                if (usageMonthsAvailable >= 1)
                {
                    // The cached result divides a double copy of the total, so it keeps any
                    // fraction. For example, 31 over 2 months gives 15.5.
                    double monthlyUsageDouble = MonthlyUsage.Value;
                    MonthlyUsage = MonthlyUsage / usageMonthsAvailable;
                    _computedAverageMonthlyUsage = monthlyUsageDouble / usageMonthsAvailable;
                }
                else
                {
                    // With no data, both values become zero, and the cache is set so the
                    // parameterless overload does not query again.
                    MonthlyUsage = 0;
                    _computedAverageMonthlyUsage = 0.0;
                }
            }
            return _computedAverageMonthlyUsage.GetValueOrDefault(0.0);
        }


        /// <summary>
        /// Evaluates one price break as a candidate order. It returns with no change when the break
        /// or cost is missing or zero, or when the break exceeds maxOrderQuantity. Otherwise it may
        /// replace OrderQuantity and thisCost, so callers run it once per break and read the final
        /// pair.
        /// </summary>
        public void CheckPriceBreak(int? prBreak, decimal? cost, double costOfOrdering, double costOfCarrying, ref decimal thisCost, int shortFall, double moUsage, int maxOrderQuantity, int minOrderQuantity)
        {
            if (prBreak == null || prBreak == 0 || cost == null || cost == 0.0M || prBreak > maxOrderQuantity)
                return;

            int totalOrder;
            // Square-root order size. With ordering cost 10, monthly usage 5, carrying 0.2 and
            // cost 20, this is 1200 / 4 + .5 = 300.5, whose square root truncates to 17, and
            // shortFall is then added.
            double qRaw = (24.0 * costOfOrdering * moUsage) / (costOfCarrying * (double)cost) + .5;
            // Below 1 the square root would truncate to 0, so the order is just the shortfall, and
            // at least 1.
            if (qRaw < 1)
                totalOrder = Math.Max(1, shortFall);
            else
                totalOrder = (int)(Math.Sqrt(qRaw)) + shortFall;

            // The quantity is raised first to the minimum order and then to the break quantity, so
            // the break price actually applies.
            if (totalOrder < minOrderQuantity) totalOrder = minOrderQuantity;

            if (totalOrder < prBreak)
                totalOrder = (int)prBreak;

            // The first candidate, or any smaller quantity, takes this break's price without a
            // cost comparison.
            if (OrderQuantity == null || totalOrder < OrderQuantity)
            {
                thisCost = (decimal)cost;
                OrderQuantity = totalOrder;
            }
            else if (OrderQuantity != null)
            {
                // A larger quantity wins only if the unit-price saving beats the added carrying
                // cost. Previous 17 at 20.00 costs 115.6 and this 50 at 18.00 costs 900, while the
                // saving is 50 × 2 = 100, so 100 is not greater than 784.4 and the previous choice
                // stays.
                double prevCOC = ((double)OrderQuantity / (moUsage * 2)) * costOfCarrying * (int)OrderQuantity * (double)thisCost;
                double thisCOC = (totalOrder / (moUsage * 2)) * costOfCarrying * totalOrder * (double)cost;
                double Saved = totalOrder * (double)(thisCost - cost);

                if (Saved > (thisCOC - prevCOC))
                {
                    thisCost = (decimal)cost;
                    OrderQuantity = totalOrder;
                }
            }
        }

        /// <summary>
        /// UpdateNewStockOf
        /// Routine that searches for all includeReworked values indicated for a given inventory item;
        /// if found, the NewStock flag on the items crib/bin is raised.  
        /// </summary>
        /// <param name="item">Item number of stock issued.</param>
        /// <param name="crib">Crib number issued from.</param>
        public static void UpdateNewStockOf(string item, int crib)
        {
            // Finds items whose ReworkedItemNumber is the issued item. For those with
            // IncludeReworked equal to 1, every bin of that item in the given crib is marked for
            // an UpdateBinRecord pass, stamped with local time.
            WORMapperBusinessListBase<INVENTRY> invc = WORMapperBusinessBase<INVENTRY>.GetList("ReworkedItemNumber={0}", "", item);
            WORMapperBusinessListBase<STATION> stc;
            foreach (INVENTRY i in invc)
            {
                if (i.IncludeReworked.HasValue && i.IncludeReworked.Value == 1)
                {
                    stc = WORMapperBusinessBase<STATION>.GetList("Item = {0} AND Crib = {1}", "", i.ItemNumber, crib);
                    foreach (STATION s in stc)
                    {
                        if (i.IncludeReworked.HasValue && i.IncludeReworked.Value != 0)
                        {
                            MarkProcessingNeededFunctions.MarkProcessingNeeded(ProcessingCodes.UpdateBinRecord, 0, 0, 0, s.CribBin, DateTime.Now, null, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When altVendor is null, it chooses the vendor override if OvrAltVendorNo is set and the
        /// crib's CribVendorOption is nonzero, and otherwise the item's primary vendor. Only that
        /// path returns true, so a caller-supplied vendor is processed but yields false. It returns
        /// false and leaves the outputs untouched if no vendor is found.
        /// </summary>
        public bool CheckInventory(ref AltVendor altVendor, ref decimal cost, ref int caseSize, bool isSatellite)
        {
            bool isValidCheck = false;
            AltVendor alt = altVendor;
            if (alt == null)
            {
                isValidCheck = true;

                if (this.OvrAltVendorNo != null && this.CribObject != null && (this.CribObject.CribVendorOption ?? 0) != 0)
                    alt = this.PrimaryVendorOverride;
                else
                    alt = this.InventoryItem.PrimaryVendor;
            }
            if (alt == null)
                return false;

            if (alt.Cost != null)
                cost = (decimal)alt.Cost;
            else
                cost = 0.0M;

            // Satellite use ignores the vendor case size and orders in units of 1.
            if (alt.CaseSize == null || isSatellite)
                caseSize = 1;
            else
                caseSize = (int)alt.CaseSize;

            // Each tier survives only if the previous tier survived, its quantity is not below the
            // previous one, and its cost is positive and not above the previous cost. Otherwise it
            // is zeroed, and that zeroes every later tier. With Cost1 at 9 and Cost2 at 9.5,
            // breaks 2 to 6 all become 0. These writes change the vendor object itself.
            if (alt.BreakQuantity1 == null || (alt.Cost1 == null || alt.Cost1 <= 0.0M || alt.Cost1 > alt.Cost))
                alt.BreakQuantity1 = 0;

            if (alt.BreakQuantity2 == null || (alt.BreakQuantity1 == 0 || alt.BreakQuantity2 < alt.BreakQuantity1 ||
                (alt.Cost2 == null || alt.Cost2 <= 0.0M || alt.Cost2 > alt.Cost1)))
                alt.BreakQuantity2 = 0;

            if (alt.BreakQuantity3 == null || (alt.BreakQuantity2 == 0 || alt.BreakQuantity3 < alt.BreakQuantity2 ||
                (alt.Cost3 == null || alt.Cost3 <= 0.0M || alt.Cost3 > alt.Cost2)))
                alt.BreakQuantity3 = 0;

            if (alt.BreakQuantity4 == null || (alt.BreakQuantity3 == 0 || alt.BreakQuantity4 < alt.BreakQuantity3 ||
                (alt.Cost4 == null || alt.Cost4 <= 0.0M || alt.Cost4 > alt.Cost3)))
                alt.BreakQuantity4 = 0;

            if (alt.BreakQuantity5 == null || (alt.BreakQuantity4 == 0 || alt.BreakQuantity5 < alt.BreakQuantity4 ||
                (alt.Cost5 == null || alt.Cost5 <= 0.0M || alt.Cost5 > alt.Cost4)))
                alt.BreakQuantity5 = 0;

            if (alt.BreakQuantity6 == null || (alt.BreakQuantity5 == 0 || alt.BreakQuantity6 < alt.BreakQuantity5 ||
                (alt.Cost6 == null || alt.Cost6 <= 0.0M || alt.Cost6 > alt.Cost5)))
                alt.BreakQuantity6 = 0;


            // Rounds each break up to a whole number of cases. With case size 12, a break of 50
            // has remainder 2, so it becomes 60. Zeroed breaks stay 0.
            if (caseSize > 1)
            {
                if (alt.BreakQuantity1 % caseSize == 0) { }
                else
                    alt.BreakQuantity1 += caseSize - alt.BreakQuantity1 % caseSize;
                if (alt.BreakQuantity2 % caseSize == 0) { }
                else
                    alt.BreakQuantity2 += caseSize - alt.BreakQuantity2 % caseSize;
                if (alt.BreakQuantity3 % caseSize == 0) { }
                else
                    alt.BreakQuantity3 += caseSize - alt.BreakQuantity3 % caseSize;
                if (alt.BreakQuantity4 % caseSize == 0) { }
                else
                    alt.BreakQuantity4 += caseSize - alt.BreakQuantity4 % caseSize;
                if (alt.BreakQuantity5 % caseSize == 0) { }
                else
                    alt.BreakQuantity5 += caseSize - alt.BreakQuantity5 % caseSize;
                if (alt.BreakQuantity6 % caseSize == 0) { }
                else
                    alt.BreakQuantity6 += caseSize - alt.BreakQuantity6 % caseSize;
            }
            altVendor = alt;
            return isValidCheck;
        }

        /// <summary>
        /// Defaults to an area-wide search that excludes BinType 1 bins.
        /// </summary>
        public static IList<STATION> GetBinsForItem(string ItemNumber, int crib)
        {
            return GetBinsForItem(ItemNumber, crib, AreaOption.Area, false);
        }

        public static IList<STATION> GetBinsForItem(string ItemNumber, int crib, AreaOption option, bool bIncludeTemp)
        {
            IList<STATION> results = null;
            // The crib search sorts by largest BinQuantity first. The BinType 1 exclusion is left
            // off only when bIncludeTemp is true.
            if (option == AreaOption.CribOnly || option == AreaOption.CribThenArea)
            {
                string filter = "ITEM={0} AND CRIB={1}";
                if (!bIncludeTemp)
                    filter += " AND  (BinType IS NULL OR BinType <> 1) ";
                results = GetList(filter, "BINQUANTITY DESC", ItemNumber, crib);
            }
            // The area search always runs for Area, and for CribThenArea only when the crib search
            // found nothing. A crib without a CribArea skips it, which can leave results null.
            if ((option == AreaOption.Area || option == AreaOption.CribThenArea) && (results == null || results.Count == 0))
            {
                Crib c = ValviVik.CribMaster.Data.Crib.GetCachedCrib(crib);
                if (!string.IsNullOrEmpty(c.CribArea))
                {
                    string filter = "ITEM={0} AND " + c.GetAreaFilter();
                    if (!bIncludeTemp)
                        filter += " AND  (BinType IS NULL OR BinType <> 1) ";
                    results = GetList(filter, "BINQUANTITY DESC", ItemNumber);
                }
            }
            return results;
        }
        /// <summary>
        /// The item's ITEMSTOCKFROMCRIB takes precedence over the crib's CribStockFromCrib. Both
        /// searches are crib-only, with no area fallback. When both settings are zero, it returns
        /// an empty list with StockFromCrib set to 0.
        /// </summary>
        public static IList<STATION> FindStockFromCribBin(string ItemNumber, int crib, out int StockFromCrib)
        {
            int stockFromCrib = WORMapperBusinessBase<INVENTRY>.GetField<int>("ITEMSTOCKFROMCRIB", ItemNumber);
            if (stockFromCrib != 0)
            {
                StockFromCrib = stockFromCrib;
                return GetBinsForItem(ItemNumber, stockFromCrib, ValviVik.CribMaster.Data.STATION.AreaOption.CribOnly, false);
            }
            Crib c = ValviVik.CribMaster.Data.Crib.GetCachedCrib(crib);
            if (c.CribStockFromCrib.GetValueOrDefault(0) != 0)
            {
                StockFromCrib = c.CribStockFromCrib.Value;
                return GetBinsForItem(ItemNumber, StockFromCrib, ValviVik.CribMaster.Data.STATION.AreaOption.CribOnly, false);
            }
            StockFromCrib = 0;
            return new List<STATION>(0);
        }
        #endregion

        public IList<PODETAIL> GetPODetails()
        {
            // Purchase order detail rows are matched on this bin's CribBin.
            return WORMapperBusinessBase<PODETAIL>.GetList("CriBin={0}", "", CribBin);
        }

        protected override void Init(bool markAsChild)
        {
            base.Init(markAsChild);
        }

        public int GetCrib()
        {
            return this.Crib;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IncludeInCycleCounting
        {
            // Any nonzero CountType counts as included. The setter writes only 1 or 0.
            get { return CountType.GetValueOrDefault(0) != 0; }
            set { CountType = value ? 1 : 0; }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool OverrideCycleCount
        {
            get { return OvrCycleCountClassNo.HasValue; }
            // Setting true pins the current effective class number as the override. With no
            // effective class it does nothing, so the getter stays false.
            set
            {
                if (!value)
                    OvrCycleCountClassNo = null;
                else if (EffectiveCycleCountClass != null)
                    OvrCycleCountClassNo = EffectiveCycleCountClass.CycleCountClassNo;
            }
        }

        public CycleCountClass EffectiveCycleCountClass
        {
            get
            {
                // An override wins over the item's own class. The result is null when neither is
                // set.
                if (OverrideCycleCount)
                    return CycleCountClass.Cache.ReadCache(OvrCycleCountClassNo.Value);
                if (InventoryItem != null && InventoryItem.CycleCountClassNo.HasValue)
                    return CycleCountClass.Cache.ReadCache(InventoryItem.CycleCountClassNo.Value);
                return null;
            }
            set
            {
                // An override is stored only when the class differs from the item's own class.
                // Assigning the item's class clears an existing override.
                if (InventoryItem != null && InventoryItem.CycleCountClassNo.GetValueOrDefault(0) != value.CycleCountClassNo)
                    OvrCycleCountClassNo = value.CycleCountClassNo;
                else if (InventoryItem != null)
                    OvrCycleCountClassNo = null;
            }
        }

        /// <summary>
        /// One static factory serves every instance, and it must be set before any instance's
        /// AdjustableBinQuantity is assigned a changed value.
        /// </summary>
        public static void SetQuantityChangeFactory(QuantityChangeFactory f)
        {
            _QuantityChangeFactory = f;
        }

        public IBinQuantityChange BinQuantityChanger
        {
            // Returns null until a changer has been loaded for this instance.
            get { return FieldManager.FieldExists(BinQuantityChangerProperty) ? GetProperty(BinQuantityChangerProperty) : null; }
            set { SetProperty(BinQuantityChangerProperty, value); }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public int? AdjustableBinQuantity
        {
            // Reads return the pending new quantity while a change is in progress, and the stored
            // BinQuantity otherwise.
            get { return BinQuantityChanger == null ? BinQuantity : BinQuantityChanger.NewBinQuantity; }
            set
            {
                // Setting the value back to the stored quantity discards the pending changer.
                if (value == BinQuantity)
                {
                    if (BinQuantityChanger != null)
                    {
                        BinQuantityChanger = null;
                        PropertyHasChanged("AdjustableBinQuantity");
                    }
                }
                else
                {
                    if (_QuantityChangeFactory == null)
                        throw new InvalidOperationException(Resource.IDS_INTERFACEMUSTBEPROVIDEDFORINLINEQUANTITYCHANGES);
                    if (BinQuantityChanger == null)
                        LoadProperty(BinQuantityChangerProperty, _QuantityChangeFactory(this));
                    BinQuantityChanger.NewBinQuantity = value.GetValueOrDefault(0);
                    PropertyHasChanged("AdjustableBinQuantity");
                }
            }
        }

        public int SecondaryBinCount
        {
            get
            {
                // Only primary bins report secondaries: the bins whose PrimaryCribBin points at
                // this one.
                if (BinType.GetValueOrDefault(0) == (byte)BinTypes.Primary)
                    return WORMapperBusinessBase<STATION>.Count("PrimaryCribBin = {0}", new object[] { CribBin });
                return 0;
            }
        }

        string IPrimaryDescription.PrimaryDescription
        {
            get
            {
                // Shows "item number - first description", or a fixed placeholder when no item is
                // assigned.
                if (InventoryItem != null)
                    return InventoryItem.ItemNumber + " - " + InventoryItem.Description1;
                return "(unassigned bin location)";
            }
        }

        object IObjectSetKey.GetObjectKey()
        {
            // CribBin serves as the key both here and in GetId.
            return CribBin;
        }

        public string FriendlyTypeName
        {
            get { return "Crib-bin"; }
        }

        public string GetId()
        {
            return CribBin;
        }
    }
}
