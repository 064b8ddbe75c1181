using System;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// FIFO cost tracking of a bin (STATION.FIFOTRACKINGOPTION).
    /// </summary>
    public enum FIFOTrackingFlags : byte
    {
        None = 0,
        Active = 1
    }

    /// <summary>
    /// The STATION members the other pieces call: crib-bin names, bin and price types, the crib,
    /// primary bin and supplier of a bin, its issue price, quantities read from the database, and
    /// the business rules that AddBusinessRules (STATION.BusinessRules.cs) registers.
    /// </summary>
    public partial class STATION
    {
        #region Crib-bin names

        /// <summary>
        /// The crib-bin key of a bin in a crib: the crib with at least two digits, a hyphen and the
        /// bin, for example crib 5 and bin "A12" give "05-A12".
        /// </summary>
        public static string GetCribBin(int crib, string bin)
        {
            return string.Format("{0:00}-{1}", crib, bin);
        }

        /// <summary>
        /// The crib number in a crib-bin key ("05-A12" gives 5); 0 when the key has none.
        /// </summary>
        public static int CribOf(string cribBin)
        {
            int crib;
            if (string.IsNullOrEmpty(cribBin))
                return 0;
            int dash = cribBin.IndexOf('-');
            return int.TryParse(dash < 0 ? cribBin : cribBin.Substring(0, dash), out crib) ? crib : 0;
        }

        /// <summary>
        /// The bin part of a crib-bin key ("05-A12" gives "A12"); empty when the key has none.
        /// </summary>
        public static string BinOf(string cribBin)
        {
            if (string.IsNullOrEmpty(cribBin))
                return string.Empty;
            int dash = cribBin.IndexOf('-');
            return dash < 0 ? string.Empty : cribBin.Substring(dash + 1);
        }

        /// <summary>
        /// Temporary bins are named with a leading '$' in the bin part ("05-$T1").
        /// </summary>
        public static bool HasTemporaryBinName(string cribBin)
        {
            return BinOf(cribBin).StartsWith("$");
        }

        /// <summary>
        /// A tracking bin (one that follows goods in transit and has no STATION row of its own)
        /// carries a temporary bin name.
        /// </summary>
        public static bool IsTrackingBin(string cribBin)
        {
            return HasTemporaryBinName(cribBin);
        }

        #endregion

        #region Types

        public bool IsBinType(BinTypes type)
        {
            // A bin without a type is a normal bin.
            return BinType.GetValueOrDefault() == (byte)type;
        }

        public bool IsPriceType(PriceTypes type)
        {
            return PriceType.GetValueOrDefault() == (short)type;
        }

        #endregion

        #region Related objects

        /// <summary>
        /// The crib of the bin (from the crib cache).
        /// </summary>
        public Crib CribObject
        {
            get { return Data.Crib.GetCachedCrib(Crib); }
        }

        /// <summary>
        /// For a secondary bin the primary bin it draws on (PrimaryCribBin); null when there is none.
        /// </summary>
        public STATION PrimaryBin
        {
            get { return string.IsNullOrEmpty(PrimaryCribBin) ? null : Get(PrimaryCribBin); }
        }

        /// <summary>
        /// The bins that may be this bin's primary bin: the other bins of its item that are not
        /// secondary bins themselves.
        /// </summary>
        public SQLFilterBuilder GetPrimaryCribBinFilter()
        {
            return new SQLFilterBuilder("ITEM={0} AND CRIBBIN<>{1} AND (BINTYPE IS NULL OR BINTYPE<>{2})", Item ?? string.Empty, CribBin ?? string.Empty, (int)BinTypes.Secondary);
        }

        /// <summary>
        /// The supplier item row the bin overrides its item's supplier with (OvrAltVendorNo).
        /// </summary>
        public AltVendor PrimaryVendorOverride
        {
            get { return OvrAltVendorNo.GetValueOrDefault() == 0 ? null : AltVendor.Get(OvrAltVendorNo.Value); }
        }

        /// <summary>
        /// The supplier the bin is ordered from: the override, else the item's primary supplier.
        /// </summary>
        public AltVendor PrimaryVendor
        {
            get
            {
                AltVendor vendor = PrimaryVendorOverride;
                if (vendor == null && InventoryItem != null)
                    vendor = InventoryItem.PrimaryVendor;
                return vendor;
            }
        }

        /// <summary>
        /// Statistics of the cycle this bin is counted in: the settings of its cycle count class
        /// (the bin's override, else the item's class) for its crib, else the defaults (crib 0).
        /// Null when the bin has no class or the class has no settings.
        /// </summary>
        public CycleCountStatisticsObj GetCycleCountStatisticsObject(bool useCache)
        {
            int? classNo = OvrCycleCountClassNo ?? (InventoryItem != null ? InventoryItem.CycleCountClassNo : null);
            if (!classNo.HasValue)
                return null;
            CycleCountSettings settings = null;
            if (useCache)
            {
                foreach (CycleCountSettings cached in CycleCountSettings.ClassCache.Values)
                    if (cached.CycleCountClassNo == classNo.Value && (cached.Crib == Crib || (cached.Crib == 0 && settings == null)))
                        settings = cached;
            }
            if (settings == null)
                settings = CycleCountSettings.GetFirst("CYCLECOUNTCLASSNO={0} AND (CRIB={1} OR CRIB=0)", "CRIB DESC", classNo.Value, (int)Crib);
            if (settings == null)
                return null;
            CycleCountStatisticsObj statistics = new CycleCountStatisticsObj(settings);
            statistics.CalcDates();
            return statistics;
        }

        #endregion

        #region Prices and quantities

        /// <summary>
        /// Working value of ComputeAverageMonthlyUsage (not a column).
        /// </summary>
        private double? _computedAverageMonthlyUsage;

        /// <summary>
        /// The cost a unit of the bin is based on: the bin's supplier cost, else the item's base cost.
        /// </summary>
        public decimal BaseCost
        {
            get
            {
                AltVendor vendor = PrimaryVendorOverride;
                if (vendor != null && vendor.Cost.HasValue)
                    return vendor.Cost.Value;
                return InventoryItem != null ? InventoryItem.BaseCost : 0m;
            }
        }

        /// <summary>
        /// The price a unit is issued at. The bin's own price (OverrideIssuePrice) is read by the
        /// bin's price type as the item reads its price: as it stands (fixed, average cost), as a
        /// ratio of or surcharge on the base cost, or the base cost itself (FIFO). Without a price
        /// of its own the bin issues at the item's price.
        /// </summary>
        public decimal IssuePrice
        {
            get
            {
                if (!OverrideIssuePrice.HasValue)
                    return InventoryItem != null ? InventoryItem.IssuePrice : 0m;
                decimal price = OverrideIssuePrice.Value;
                switch ((PriceTypes)PriceType.GetValueOrDefault())
                {
                    case PriceTypes.CostRatio:
                        return BaseCost * price;
                    case PriceTypes.Surcharge:
                        return BaseCost + price;
                    case PriceTypes.FIFO:
                        return BaseCost;
                    default:
                        return price;
                }
            }
        }

        /// <summary>
        /// The price consumption of a recovery-managed bin is billed at; null for other bins.
        /// </summary>
        public decimal? RecoveryPrice
        {
            get { return IsRecoveryManaged ? IssuePrice : (decimal?)null; }
        }

        /// <summary>
        /// The quantity and value still on consignment in a recovery-managed consignment bin: what
        /// the bin holds beyond the quantity burned (taken over) so far. Cleared for other bins.
        /// </summary>
        public void CalcRecoveryManagedValues()
        {
            if (IsRecoveryManaged && IsConsignment)
            {
                ConsignedQuantity = Math.Max(0, Quantity.GetValueOrDefault() - BurnQuantity.GetValueOrDefault());
                ConsignedPrice = ConsignedQuantity * IssuePrice;
            }
            else
            {
                ConsignedQuantity = null;
                ConsignedPrice = null;
            }
        }

        /// <summary>
        /// Reads the quantity in the plant and in the bin again from the database (others may have
        /// moved stock since the bin was read). A bin not saved yet keeps its values.
        /// </summary>
        public void ResetPlantQuantity()
        {
            if (IsNew || string.IsNullOrEmpty(CribBin))
                return;
            _quantity = GetField<int?>("QUANTITY", CribBin);
            _binQuantity = GetField<int?>("BINQUANTITY", CribBin);
        }

        /// <summary>
        /// The quantity on order for the bin: the open (not received, not returned) purchase order
        /// lines into it.
        /// </summary>
        private int? ComputeOnOrder()
        {
            if (string.IsNullOrEmpty(CribBin))
                return 0;
            return PODETAIL.Sum<int>("QUANTITY", "CRIBBIN={0} AND RECEIVED IS NULL AND RETURNEDDATE IS NULL", CribBin);
        }

        /// <summary>
        /// Chooses the supplier override after the item changed: an override for another item is
        /// dropped, and a crib that orders from its preferred supplier only takes that supplier's
        /// row for the item.
        /// </summary>
        private void SetDefaultVendor()
        {
            AltVendor current = PrimaryVendorOverride;
            if (current != null && !string.Equals(current.ItemNumber, Item, StringComparison.OrdinalIgnoreCase))
                OvrAltVendorNo = null;
            Crib crib = CribObject;
            if (crib != null && crib.IsVendorOptionType(CribVendorOptions.PreferredOnly) && !OvrAltVendorNo.HasValue && !string.IsNullOrEmpty(Item))
            {
                AltVendor preferred = AltVendor.GetFirst("ITEMNUMBER={0} AND VENDORNUMBER={1}", string.Empty, Item, crib.CribVendorNumber);
                if (preferred != null)
                    OvrAltVendorNo = preferred.RecNumber;
            }
        }

        /// <summary>
        /// A bin taken out of a crib space takes up no room in one.
        /// </summary>
        private void OnCribSpaceIdChanged()
        {
            if (!CribSpaceId.HasValue)
                StorageSpace = null;
        }

        #endregion

        #region Business rules

        /// <summary>
        /// In a crib that orders from its preferred supplier only, the item must be sold by that
        /// supplier.
        /// </summary>
        protected static bool AllowedItemForPreferredSupplier(STATION target, RuleArgs e)
        {
            Crib crib = target.CribObject;
            if (crib == null || string.IsNullOrEmpty(target.Item) || !crib.IsVendorOptionType(CribVendorOptions.PreferredOnly))
                return true;
            if (AltVendor.Count("ITEMNUMBER={0} AND VENDORNUMBER={1}", target.Item, crib.CribVendorNumber) > 0)
                return true;
            e.Description = Properties.Resource.IDS_MSG_NOVALIDSUPPLIERITEMCONTRACT;
            return false;
        }

        /// <summary>
        /// A supplier override needs a crib whose supplier option allows one and a bin that is not
        /// secondary (a secondary bin orders through its primary); the override must be for the
        /// bin's item, and a crib that orders from its preferred supplier only needs one of that
        /// supplier.
        /// </summary>
        protected static bool CheckOvrAltVendor(STATION target, RuleArgs e)
        {
            Crib crib = target.CribObject;
            AltVendor vendor = target.PrimaryVendorOverride;
            if (vendor == null)
            {
                if (crib != null && crib.IsVendorOptionType(CribVendorOptions.PreferredOnly) && !target.IsBinType(BinTypes.Secondary) && !string.IsNullOrEmpty(target.Item))
                {
                    e.Description = string.Format(Properties.Resource.IDS_CRIB_0_SUPPLIEROPTIONREQUIRESASUPPLIEROVERRIDE, target.Crib);
                    e.Severity = RuleSeverity.Warning;
                    return false;
                }
                return true;
            }
            if (target.IsBinType(BinTypes.Secondary))
            {
                e.Description = string.Format(Properties.Resource.IDS_BINTYPE_0_DOESNOTALLOWASUPPLIEROVERRIDE, BinTypeList.GetDescription(target.BinType.GetValueOrDefault()));
                return false;
            }
            if (crib != null && crib.IsVendorOptionType(CribVendorOptions.Default))
            {
                e.Description = string.Format(Properties.Resource.IDS_CRIB_0_SUPPLIEROPTIONORBINTYPEDOESNOTALLOWASUPPLIEROVERRIDE, target.Crib);
                return false;
            }
            if (!string.Equals(vendor.ItemNumber, target.Item, StringComparison.OrdinalIgnoreCase))
            {
                e.Description = string.Format(Properties.Resource.IDS_0_CANNOTBEUSEDWITH_1_VALUE_2, vendor.VendorNumber, "Item", target.Item);
                return false;
            }
            if (crib != null && crib.IsVendorOptionType(CribVendorOptions.PreferredOnly) && !string.Equals(vendor.VendorNumber, crib.CribVendorNumber, StringComparison.OrdinalIgnoreCase))
            {
                e.Description = string.Format(Properties.Resource.IDS_OVERRIDEVENDOR_0_DOESNOTMATCHPREFERREDVENDOR_1_FORCRIB_2, vendor.VendorNumber, crib.CribVendorNumber, target.Crib);
                return false;
            }
            return true;
        }

        /// <summary>
        /// An override on a blanket order assigned to a site can only serve bins of that site.
        /// </summary>
        protected static bool AllowedOvrVendorSiteID(STATION target, RuleArgs e)
        {
            AltVendor vendor = target.PrimaryVendorOverride;
            BlanketPO blanket = vendor == null ? null : vendor.GetBlanketPO();
            Crib crib = target.CribObject;
            if (blanket == null || crib == null || string.IsNullOrEmpty(blanket.BlanketPOSiteID)
                || string.Equals(blanket.BlanketPOSiteID, crib.SiteID, StringComparison.OrdinalIgnoreCase))
                return true;
            e.Description = string.Format(Properties.Resource.IDS_BLANKET_0_ISASSIGNEDTOSITEID_1_ANDCANNOTBEUSEDWITHBIN_2_WITHSITEID_3,
                blanket.BlanketNumber, blanket.BlanketPOSiteID, target.CribBin, crib.SiteID);
            return false;
        }

        /// <summary>
        /// Only a secondary bin names a primary bin, and never itself.
        /// </summary>
        protected static bool PrimaryCribBinNotAllowed(STATION target, RuleArgs e)
        {
            if (string.IsNullOrEmpty(target.PrimaryCribBin))
                return true;
            if (!target.IsBinType(BinTypes.Secondary))
            {
                e.Description = Properties.Resource.IDS_MSG_PRIMARYCRIBBINNOTALLOWED;
                e.StopProcessing = true;
                return false;
            }
            if (string.Equals(target.PrimaryCribBin, target.CribBin, StringComparison.OrdinalIgnoreCase))
            {
                e.Description = string.Format(Properties.Resource.IDS_INVALIDPRIMARYBINFORBIN_0_BINCANNOTBEITSOWNPRIMARYBIN, target.CribBin);
                e.StopProcessing = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// A secondary bin must name its primary bin.
        /// </summary>
        protected static bool PrimaryCribBinRequired(STATION target, RuleArgs e)
        {
            if (!target.IsBinType(BinTypes.Secondary) || !string.IsNullOrEmpty(target.PrimaryCribBin))
                return true;
            e.Description = Properties.Resource.IDS_PRIMARYBINREQUIRED;
            e.StopProcessing = true;
            return false;
        }

        /// <summary>
        /// The primary bin must exist and hold the same item as the secondary bin.
        /// </summary>
        protected static bool PrimaryCribBinMustMatchItem(STATION target, RuleArgs e)
        {
            if (string.IsNullOrEmpty(target.PrimaryCribBin))
                return true;
            STATION primary = target.PrimaryBin;
            if (primary == null)
            {
                e.Description = Properties.Resource.IDS_PRIMARYBINCOULDNOTBEFOUND;
                return false;
            }
            if (!string.Equals(primary.Item, target.Item, StringComparison.OrdinalIgnoreCase))
            {
                e.Description = Properties.Resource.IDS_MSG_BINDOESNOTCONTAINITEM;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Temporary and secondary bins are not restocked from another bin.
        /// </summary>
        protected static bool StockFromCribBinNotAllowed(STATION target, RuleArgs e)
        {
            if (string.IsNullOrEmpty(target.StockFromCribBin) || !(target.IsBinType(BinTypes.Temporary) || target.IsBinType(BinTypes.Secondary)))
                return true;
            e.Description = string.Format(Properties.Resource.IDS_STOCKFROMBINNOTALLOWEDFORBINWITHTYPE_0, BinTypeList.GetDescription(target.BinType.GetValueOrDefault()));
            e.StopProcessing = true;
            return false;
        }

        /// <summary>
        /// The bin a bin is restocked from must hold the same item.
        /// </summary>
        protected static bool StockFromCribBinMustMatchItem(STATION target, RuleArgs e)
        {
            if (string.IsNullOrEmpty(target.StockFromCribBin))
                return true;
            STATION source = Get(target.StockFromCribBin);
            if (source != null && string.Equals(source.Item, target.Item, StringComparison.OrdinalIgnoreCase))
                return true;
            e.Description = Properties.Resource.IDS_MSG_BINDOESNOTCONTAINITEM;
            return false;
        }

        /// <summary>
        /// A bin can become a consignment bin only while it holds none of the owner's stock.
        /// </summary>
        protected static bool ConsignmentChangeRestriction(STATION target, RuleArgs e)
        {
            object original;
            if (target.IsNew || !target.IsConsignment || !target.IsDirtyField("_consignment", out original))
                return true;
            int owned = target.BinQuantity.GetValueOrDefault();
            if (owned <= 0 || target.IsRecoveryManaged)
                return true;
            e.Description = string.Format(Properties.Resource.IDS_BIN_0_CANNOTBECHANGEDTOCONSIGNEDTHEREARE_1_NONCONSIGNEDITEMSINTHEBIN, target.CribBin, owned);
            return false;
        }

        /// <summary>
        /// A secondary bin should be consigned when its primary bin is, and not otherwise.
        /// </summary>
        protected static bool WarnConsignmentChangeSecondaryBin(STATION target, RuleArgs e)
        {
            STATION primary = target.IsBinType(BinTypes.Secondary) ? target.PrimaryBin : null;
            if (primary == null || primary.IsConsignment == target.IsConsignment)
                return true;
            e.Description = Properties.Resource.IDS_MSG_CONSIGNMENTMISMATCH;
            e.Severity = RuleSeverity.Warning;
            return false;
        }

        /// <summary>
        /// Changing the consignment of a bin that holds stock is allowed but worth a warning.
        /// </summary>
        protected static bool WarnConsignmentChange(STATION target, RuleArgs e)
        {
            if (target.IsNew || !target.IsDirtyField("_consignment") || target.BinQuantity.GetValueOrDefault() <= 0)
                return true;
            e.Description = Properties.Resource.IDS_MSG_WARNCONSIGNMENTCHANGE;
            e.Severity = RuleSeverity.Warning;
            return false;
        }

        /// <summary>
        /// Recovery management and FIFO cost tracking exclude each other.
        /// </summary>
        protected static bool ConsignmentOptionChangeRestriction(STATION target, RuleArgs e)
        {
            if (!target.IsRecoveryManaged || target.FIFOTrackingOption.GetValueOrDefault() != (byte)FIFOTrackingFlags.Active)
                return true;
            e.Description = Properties.Resource.IDS_RECOVERYMANAGEMENTCANNOTBEUSEDWITHFIFOTRACKINGENABLED;
            return false;
        }

        /// <summary>
        /// Tells what switching recovery management on or off for a consignment bin does to its
        /// burn quantity; removed again once the change is saved.
        /// </summary>
        protected static bool ConsignmentOptionChangeNotification(STATION target, RuleArgs e)
        {
            if (target.IsNew || !target.IsConsignment || !target.IsDirtyField("_consignmentOption"))
                return true;
            e.Description = target.IsRecoveryManaged
                ? string.Format(Properties.Resource.IDS_RECOVERYMANAGEMENTWILLBEENABLEDFORBIN_0_1_ITEMSWILLBEADDEDTOBURNQUANTITY, target.CribBin, target.BinQuantity.GetValueOrDefault())
                : string.Format(Properties.Resource.IDS_RECOVERYMANAGEMENTWILLBEDISABLEDFORBIN_0_1_ITEMSWILLBEREMOVEDFROMBURNQUANTITY, target.CribBin, target.BurnQuantity.GetValueOrDefault());
            e.Severity = RuleSeverity.Information;
            return false;
        }

        /// <summary>
        /// Temporary bins are not cycle counted; other bins are counted unless set otherwise.
        /// </summary>
        protected static bool SetDefaultCountType(STATION target, RuleArgs e)
        {
            if (target.IsBinType(BinTypes.Temporary))
                target.CountType = 0;
            else if (!target.CountType.HasValue)
                target.CountType = 1;
            return true;
        }

        /// <summary>
        /// The bin's checkout time limit may not exceed the largest overdue limit the options allow.
        /// </summary>
        protected static bool MaxCheckoutTimeLimit(STATION target, RuleArgs e)
        {
            int max = GlobalSettingsCache.Get("Options", "OverdueLimitMax", 0);
            if (max > 0 && target.StationCheckOutTimeLimit.GetValueOrDefault() > max)
            {
                e.Description = string.Format(Properties.Resource.IDS_0_MUSTBELESSTHANOREQUALTO_1, RuleArgs.GetPropertyName(e), max);
                return false;
            }
            return true;
        }

        #endregion
    }
}
