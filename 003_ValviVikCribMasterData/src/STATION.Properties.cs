/*
 * Holds one bin record's stored fields as change-tracked properties and adds bin-level behavior on
 * top of them. That behavior is a delete check, an active flag, a site lookup, two lazily loaded
 * related lists, and filling a pending price from the primary bin. Every property setter compares
 * the new value with the backing field and returns early when nothing changed. Otherwise it calls
 * OnPropertyChanging with the old value and the field name, assigns the value, then calls
 * OnPropertyChanged. Calculated figures have internal setters, while their Override counterparts
 * are publicly settable. The deletion check looks at the bin quantity first and queries
 * reservation details only when that check passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Core;
using Wilson.ORMapper;
using System.Reflection;
using System.Runtime.Serialization;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.WORMapper.Validation;

namespace ValviVik.CribMaster.Data
{
	public partial class STATION : PersistBase<STATION>, ValviVik.CribMaster.Data.ISupportCustomFields, ValviVik.CribMaster.Data.Util.ICribContext, Wilson.ORMapper.IObjectSetKey,
        ValviVik.CribMaster.Data.Util.IAcceptRfidAssignment, ValviVik.CribMaster.Data.Util.IPrimaryDescription, Csla.WORMapper.Validation.ICheckDeleteConstraint, ValviVik.CribMaster.Data.Util.IActiveRecord, ValviVik.CribMaster.Data.Util.ISiteIDContext,
        ValviVik.CribMaster.Data.Util.ILinkedFiles, Csla.WORMapper.ISimpleTransaction, Csla.Core.ITrackStatus, Wilson.ORMapper.IObjectHelper, IComparable<STATION>
    {
        /// <summary>
        /// Returns false with a formatted message when the bin still holds stock or has active
        /// reservation lines, and true with an empty message otherwise. Only one message is
        /// produced, because the reservation query runs only while retval is still true. For
        /// example, with Quantity 5 the stock message is built from CribBin and 5, and no
        /// reservation count is run.
        /// </summary>
        bool ICheckDeleteConstraint.CanDeleteObject(out string message)
        {
            // Starts out deletable. Each failing check below sets both retval and message, so the
            // two always agree.
            bool retval = true;
            message = string.Empty;
            Csla.WORMapper.SQLFilterBuilder sb;
            int count;
            // A null Quantity counts as 0, and zero or negative quantities do not block deletion.
            if ((Quantity ?? 0) > 0)
            {
                message = string.Format(Properties.Resource.IDS_MSG_BININUSECANNOTDELETE, CribBin, Quantity);
                retval = false;
            }
            // Skipping this block after a stock failure avoids a database count whose result would
            // not change the outcome.
            if (retval)
            {
                sb = new Csla.WORMapper.SQLFilterBuilder();
                // The filter string and sb.Parameters are passed together to Count, so every
                // condition must be appended to this same builder.
                sb.AppendFormat("ReservationCribBin={0}", CribBin);
                // Only detail lines still waiting to be filled count, meaning Unfilled or Partial.
                // The enum values are cast to int to match the stored status numbers.
                sb.AppendFormat(" AND ReservationDetailStatus IN ({0},{1})", (int)ReservationDetail.Statuses.Unfilled, (int)ReservationDetail.Statuses.Partial);
                // The EXISTS clause narrows these lines to those whose parent reservation is
                // Approved, Open or Partial. An unfilled line under a reservation in any other
                // status does not block deletion.
                sb.AppendFormat(" AND EXISTS (SELECT ReservationNo FROM Reservation WHERE Reservation.ReservationNo=ReservationDetail.ReservationNo AND ReservationStatus IN ({0},{1},{2}))", (int)ReservationStatus.Statuses.Approved, (int)ReservationStatus.Statuses.Open, (int)ReservationStatus.Statuses.Partial);
                // The number of matching lines goes into the message. For example, 3 open lines
                // give a message naming the bin and 3.
                count = ReservationDetail.Count(sb.GetFilterString(), sb.Parameters);
                if (count > 0)
                {
                    message = string.Format(Properties.Resource.IDS_MSG_BINSTILLHASRESERVATIONACTIVE, CribBin, count);
                    retval = false;
                }
            }
            return retval;
        }

        /// <summary>
        /// Explicit interface member: an unset _inactiveItem counts as active, so only an explicit
        /// true makes the bin inactive.
        /// </summary>
        bool IActiveRecord.IsActiveRecord
        {
            get { return !(_inactiveItem ?? false); }
        }

        /// <summary>
        /// Resolves the site through the crib cache rather than a query. The result is an empty
        /// string when Crib is 0 or the cache returns no crib.
        /// </summary>
        public string GetSiteID()
        {
            string siteID = string.Empty;
            // Crib 0 is treated as no crib assigned, so the cache is not consulted.
            if (this.Crib != 0)
            {
                // The type is fully qualified because the Crib property of this class would
                // otherwise be what the name Crib refers to here.
                Crib crib = ValviVik.CribMaster.Data.Crib.GetCachedCrib(this.Crib);
                if (crib != null)
                    siteID = crib.SiteID;
            }
            return siteID;
        }



        #region Pending Transactions

        /// <summary>
        /// Returns a paged read-only list of Transactions
        /// The sql query is constructed with SQLFilterBuilder.
        /// </summary>
        [System.ComponentModel.Browsable(false),
        System.ComponentModel.ReadOnly(true)]
        public PagedEditableRootListBase<TRANS> PagedTransactionList
        {
            // The filter is rebuilt on every read, but the list is loaded only when the field is
            // missing or null. Later reads return the cached list even if CribBin has changed
            // since.
            get
            {
                SQLFilterBuilder sb = new SQLFilterBuilder();
                sb.AppendFormat("CRIBBIN={0}", CribBin);
                // TRANS.AppendTransactionFilter extends the same builder, so its conditions and
                // parameters end up in one filter string together with the CRIBBIN condition.
                TRANS.AppendTransactionFilter(sb);
                // FieldExists is checked first so ReadProperty is not used on a field that was
                // never loaded. The empty string is passed as the second argument to Get alongside
                // the filter and parameters.
                if (!FieldManager.FieldExists(PagedTransactionListProperty) || ReadProperty<PagedEditableRootListBase<TRANS>>(PagedTransactionListProperty) == null)
                    LoadProperty<PagedEditableRootListBase<TRANS>>(PagedTransactionListProperty, PagedEditableRootListBase<TRANS>.Get(sb.GetFilterString(), String.Empty, sb.Parameters));
                return GetProperty<PagedEditableRootListBase<TRANS>>(PagedTransactionListProperty);
            }
        }

        #endregion

        #region Pending Prices

        /// <summary>
        /// Returns a list of PendingPrice for the bin
        /// </summary>
		[System.ComponentModel.ReadOnly(true)]
        public WORMapperBusinessListBase<PendingPrice> PendingPriceList
        {
            // Loads once and then caches, like PagedTransactionList. A Secondary bin with a
            // PrimaryCribBin loads the primary bin's pending prices, ordered by DateCreated. For
            // example, a secondary pointing at primary "A" loads rows where CRIBBIN is "A"; a
            // secondary with an empty PrimaryCribBin falls back to its own CribBin.
            get
            {
                if (!FieldManager.FieldExists(PendingPriceListProperty) || null == ReadProperty<WORMapperBusinessListBase<PendingPrice>>(PendingPriceListProperty))
                {
                    LoadProperty<WORMapperBusinessListBase<PendingPrice>>(PendingPriceListProperty, PendingPrice.GetList("CRIBBIN={0}", "DateCreated", (IsBinType(BinTypes.Secondary) && !String.IsNullOrEmpty(PrimaryCribBin)) ? PrimaryCribBin : CribBin));
                }
                return GetProperty<WORMapperBusinessListBase<PendingPrice>>(PendingPriceListProperty);
            }
        }

        /// <summary>
        /// Sets the data of the PendingPrice based on the primary bin quantity
        /// </summary>
        public void InitializePendingPrice(PendingPrice pp)
        {
            // qty stays 0 only until one of the branches below assigns it; every path that does
            // not throw sets it.
            STATION primaryBin;
            int qty = 0;

            // A non-secondary bin acts as its own primary, so the figures below come from this
            // instance.
            if (!IsBinType(BinTypes.Secondary))
                primaryBin = this;
            else
                primaryBin = PrimaryBin;

            // Only the secondary path can give null here, when PrimaryBin cannot be resolved. The
            // message reports PrimaryCribBin as given.
            if (primaryBin == null)
                throw new InvalidOperationException(String.Format("Missing or invalid primary bin '{0}'", PrimaryCribBin));

            // For a Primary bin, the quantity is its own BinQuantity plus the sum of BINQUANTITY
            // over all bins whose PRIMARYCRIBBIN matches. For example, a primary with 10 and two
            // secondaries with 4 and 6 gives 20. The filter uses primaryBin.CribBin.
            if (primaryBin.IsBinType(BinTypes.Primary))
                qty = (primaryBin.BinQuantity ?? 0) + STATION.Sum<int>("BINQUANTITY", "PRIMARYCRIBBIN={0}", primaryBin.CribBin);
            else
                qty = (primaryBin.BinQuantity ?? 0);

            // A bin that is neither Primary nor Secondary uses only its own BinQuantity above.
            // Every pending price field comes from primaryBin, so when called on a secondary the
            // result carries the primary's CribBin, price override, price type and consignment.
            pp.CribBin = primaryBin.CribBin;
            pp.Quantity = qty;
            pp.IssuePrice = primaryBin.OverrideIssuePrice;
            // PriceType is cast to a nullable int to fit the pending price field.
            pp.PriceType = (int?)primaryBin.PriceType;
            pp.Consignment = primaryBin.Consignment;
        }

        #endregion

        /// <summary>
        /// DataObjectField(true, false) marks CribBin as a primary-key field that is not an
        /// identity column. CanDeleteObject, the transaction filter and pending prices all match on
        /// this value.
        /// </summary>
        [DisplayColumn("Crib-Bin", 0), System.ComponentModel.DataObjectField(true, false), DataMember]
        public string CribBin
        {
            get { return this._cribBin; }

            set
            {
                // The string comparison is ordinal, so a change in letter case counts as a change
                // and raises both notifications.
                if (this._cribBin != value)
                {
                    OnPropertyChanging("CribBin", this._cribBin, "_cribBin");
                    this._cribBin = value;
                    OnPropertyChanged("CribBin");
                }
            }
        }

        /// <summary>
        /// Crib is also marked as a key field. GetSiteID treats the value 0 as no crib.
        /// </summary>
        [DisplayColumn("Crib", -1), System.ComponentModel.DataObjectField(true, false)]
        [DataMember]
        public short Crib
        {
            get { return this._crib; }

            set
            {
                if (this._crib != value)
                {
                    OnPropertyChanging("Crib", this._crib, "_crib");
                    this._crib = value;
                    OnPropertyChanged("Crib");
                }
            }
        }

        /// <summary>
        /// Bin has no DisplayColumn, unlike CribBin and Crib, but follows the same
        /// change-notification pattern.
        /// </summary>
        [DataMember]
        public string Bin
        {
            get { return this._bin; }

            set
            {
                if (this._bin != value)
                {
                    OnPropertyChanging("Bin", this._bin, "_bin");
                    this._bin = value;
                    OnPropertyChanged("Bin");
                }
            }
        }

        /// <summary>
        /// Besides the standard notifications, Item calls OnItemNumberChanged after
        /// OnPropertyChanged, so that handler runs once the new item value is already stored and
        /// announced.
        /// </summary>
        [DisplayColumn("Item", 1), DataMember]
        public string Item
        {
            get { return this._item; }

            set
            {
                if (this._item != value)
                {
                    OnPropertyChanging("Item", this._item, "_item");
                    this._item = value;
                    OnPropertyChanged("Item");
                    OnItemNumberChanged();
                }
            }
        }

        /// <summary>
        /// The internal setter keeps callers outside the assembly from changing the stock figure,
        /// and ReadOnly(true) marks it read-only for designers. InitializePendingPrice sums this
        /// value over a primary bin and its secondaries.
        /// </summary>
        [DataMember, System.ComponentModel.ReadOnly(true), DisplayColumn("Bin Qty", 3)]
        public int? BinQuantity
        {
            get { return _binQuantity; }
            internal set
            {
                if (_binQuantity != value)
                {
                    OnPropertyChanging("BinQuantity", this._binQuantity, "_binQuantity");
                    _binQuantity = value;
                    OnPropertyChanged("BinQuantity");
                }
            }
        }

        /// <summary>
        /// A value above 0 blocks deletion in CanDeleteObject, and the value is shown in the
        /// resulting message.
        /// </summary>
        [DataMember, DisplayColumn("Bin Qty + Ckd Out", 21), System.ComponentModel.ReadOnly(true)]
        public int? Quantity
        {
            get { return _quantity; }
            internal set
            {
                if (_quantity != value)
                {
                    OnPropertyChanging("Quantity", this._quantity, "_quantity");
                    _quantity = value;
                    OnPropertyChanged("Quantity");
                }
            }
        }

        /// <summary>
        /// On-order quantity: the setter is internal, so it is maintained inside the assembly and
        /// only read elsewhere.
        /// </summary>
        [DataMember, DisplayColumn("On Order", -1), System.ComponentModel.ReadOnly(true)]
        public int? OnOrder
        {
            get { return _onOrder; }
            internal set
            {
                if (_onOrder != value)
                {
                    OnPropertyChanging("OnOrder", this._onOrder, "_onOrder");
                    _onOrder = value;
                    OnPropertyChanged("OnOrder");
                }
            }
        }

        [DisplayColumn("Comment", 10), DataMember]
        public string Comments
        {
            get { return this._comments; }

            set
            {
                if (this._comments != value)
                {
                    OnPropertyChanging("Comments", this._comments, "_comments");
                    this._comments = value;
                    OnPropertyChanged("Comments");
                }
            }
        }

        /// <summary>
        /// Plain flag. As a non-nullable bool it has no unset state, unlike the nullable
        /// quantities.
        /// </summary>
        [DisplayColumn("Stop Ordering", 14), DataMember]
        public bool StopOrdering
        {
            get { return this._stopOrdering; }

            set
            {
                if (this._stopOrdering != value)
                {
                    OnPropertyChanging("StopOrdering", this._stopOrdering, "_stopOrdering");
                    this._stopOrdering = value;
                    OnPropertyChanged("StopOrdering");
                }
            }
        }

        /// <summary>
        /// Internal setter, like the other calculated ordering figures.
        /// </summary>
        [DisplayColumn("Order Now", -1), DataMember, System.ComponentModel.ReadOnly(true)]
        public int? OrderNowQuantity
        {
            get { return _orderNowQuantity; }
            internal set
            {
                if (_orderNowQuantity != value)
                {
                    OnPropertyChanging("OrderNowQuantity", this._orderNowQuantity, "_orderNowQuantity");
                    _orderNowQuantity = value;
                    OnPropertyChanged("OrderNowQuantity");
                }
            }
        }

        /// <summary>
        /// Public nullable setting with no DisplayColumn; null and 0 are distinct values to the
        /// change check.
        /// </summary>
        [DataMember]
        public int? ForceOrder
        {
            get { return _forceOrder; }

            set
            {
                if (_forceOrder != value)
                {
                    OnPropertyChanging("ForceOrder", this._forceOrder, "_forceOrder");
                    _forceOrder = value;
                    OnPropertyChanged("ForceOrder");
                }
            }
        }

        /// <summary>
        /// The calculated order point has an internal setter. OverrideOrderPoint below is the
        /// publicly editable counterpart and is stored separately.
        /// </summary>
        [DisplayColumn("Order Poiint (Calculated)", -1), DataMember, System.ComponentModel.ReadOnly(true)]
        public int? OrderPoint
        {
            get { return _orderPoint; }
            internal set
            {
                if (_orderPoint != value)
                {
                    OnPropertyChanging("OrderPoint", this._orderPoint, "_orderPoint");
                    _orderPoint = value;
                    OnPropertyChanged("OrderPoint");
                }
            }
        }

        [DisplayColumn("Order Point (Override)", -1), DataMember]
        public int? OverrideOrderPoint
        {
            get { return _overrideOrderPoint; }

            set
            {
                if (_overrideOrderPoint != value)
                {
                    OnPropertyChanging("OverrideOrderPoint", this._overrideOrderPoint, "_overrideOrderPoint");
                    _overrideOrderPoint = value;
                    OnPropertyChanged("OverrideOrderPoint");
                }
            }
        }

        /// <summary>
        /// Public nullable limit; assigning null clears it and still raises notifications if a
        /// value was set before.
        /// </summary>
        [DisplayColumn("Fill Bin To Qty (MAX)", -1), DataMember]
        public int? Maximum
        {
            get { return _maximum; }

            set
            {
                if (_maximum != value)
                {
                    OnPropertyChanging("Maximum", this._maximum, "_maximum");
                    _maximum = value;
                    OnPropertyChanged("Maximum");
                }
            }
        }

        /// <summary>
        /// Calculated order quantity, paired with the public OverrideOrderQuantity.
        /// </summary>
        [DataMember, System.ComponentModel.ReadOnly(true)]
        public int? OrderQuantity
        {
            get { return _orderQuantity; }
            internal set
            {
                if (_orderQuantity != value)
                {
                    OnPropertyChanging("OrderQuantity", this._orderQuantity, "_orderQuantity");
                    _orderQuantity = value;
                    OnPropertyChanged("OrderQuantity");
                }
            }
        }

        [DisplayColumn("Order Quantity (Override)", -1), DataMember]
        public int? OverrideOrderQuantity
        {
            get { return _overrideOrderQuantity; }

            set
            {
                if (_overrideOrderQuantity != value)
                {
                    OnPropertyChanging("OverrideOrderQuantity", this._overrideOrderQuantity, "_overrideOrderQuantity");
                    _overrideOrderQuantity = value;
                    OnPropertyChanged("OverrideOrderQuantity");
                }
            }
        }

        /// <summary>
        /// The calculated average lead time pairs with OverrideAvgLeadTime, and MaxLeadTime pairs
        /// with OverrideMaxLeadTime. In each pair only the override is publicly settable.
        /// </summary>
        [DisplayColumn("Average Lead Time", -1), DataMember, System.ComponentModel.ReadOnly(true)]
        public int? AvgLeadTime
        {
            get { return _avgLeadTime; }
            internal set
            {
                if (_avgLeadTime != value)
                {
                    OnPropertyChanging("AvgLeadTime", this._avgLeadTime, "_avgLeadTime");
                    _avgLeadTime = value;
                    OnPropertyChanged("AvgLeadTime");
                }
            }
        }

        [DataMember]
        public int? OverrideAvgLeadTime
        {
            get { return _overrideAvgLeadTime; }

            set
            {
                if (_overrideAvgLeadTime != value)
                {
                    OnPropertyChanging("OverrideAvgLeadTime", this._overrideAvgLeadTime, "_overrideAvgLeadTime");
                    _overrideAvgLeadTime = value;
                    OnPropertyChanged("OverrideAvgLeadTime");
                }
            }
        }

        [DataMember, System.ComponentModel.ReadOnly(true)]
        public int? MaxLeadTime
        {
            get { return _maxLeadTime; }
            internal set
            {
                if (_maxLeadTime != value)
                {
                    OnPropertyChanging("MaxLeadTime", this._maxLeadTime, "_maxLeadTime");
                    _maxLeadTime = value;
                    OnPropertyChanged("MaxLeadTime");
                }
            }
        }

        [DataMember]
        public int? OverrideMaxLeadTime
        {
            get { return _overrideMaxLeadTime; }

            set
            {
                if (_overrideMaxLeadTime != value)
                {
                    OnPropertyChanging("OverrideMaxLeadTime", this._overrideMaxLeadTime, "_overrideMaxLeadTime");
                    _overrideMaxLeadTime = value;
                    OnPropertyChanged("OverrideMaxLeadTime");
                }
            }
        }

        /// <summary>
        /// Unlike the other calculated figures, MonthlyUsage has a public setter even though its
        /// caption marks it as calculated.
        /// </summary>
        [DisplayColumn("Monthly Usage (Calculated)", -1), DataMember]
        public int? MonthlyUsage
        {
            get { return _monthlyUsage; }

            set
            {
                if (_monthlyUsage != value)
                {
                    OnPropertyChanging("MonthlyUsage", this._monthlyUsage, "_monthlyUsage");
                    _monthlyUsage = value;
                    OnPropertyChanged("MonthlyUsage");
                }
            }
        }

        [DisplayColumn("Monthly Usage (Override)", -1), DataMember]
        public int? OverrideMonthlyUsage
        {
            get { return _overrideMonthlyUsage; }

            set
            {
                if (_overrideMonthlyUsage != value)
                {
                    OnPropertyChanging("OverrideMonthlyUsage", this._overrideMonthlyUsage, "_overrideMonthlyUsage");
                    _overrideMonthlyUsage = value;
                    OnPropertyChanged("OverrideMonthlyUsage");
                }
            }
        }

        /// <summary>
        /// Calculated safety stock with an internal setter; OverrideSafetyStock is the public
        /// counterpart.
        /// </summary>
        [DataMember, System.ComponentModel.ReadOnly(true)]
        public int? SafetyStock
        {
            get { return _safetyStock; }
            internal set
            {
                if (_safetyStock != value)
                {
                    OnPropertyChanging("SafetyStock", this._safetyStock, "_safetyStock");
                    _safetyStock = value;
                    OnPropertyChanged("SafetyStock");
                }
            }
        }

        [DisplayColumn("Safety Stock (Override)", -1), DataMember]
        public int? OverrideSafetyStock
        {
            get { return _overrideSafetyStock; }

            set
            {
                if (_overrideSafetyStock != value)
                {
                    OnPropertyChanging("OverrideSafetyStock", this._overrideSafetyStock, "_overrideSafetyStock");
                    _overrideSafetyStock = value;
                    OnPropertyChanged("OverrideSafetyStock");
                }
            }
        }

        [DataMember]
        public int? UsageThisMonth
        {
            get { return _usageThisMonth; }

            set
            {
                if (_usageThisMonth != value)
                {
                    OnPropertyChanging("UsageThisMonth", this._usageThisMonth, "_usageThisMonth");
                    _usageThisMonth = value;
                    OnPropertyChanged("UsageThisMonth");
                }
            }
        }

        /// <summary>
        /// Capacity is a public nullable value; nothing in this class reads it.
        /// </summary>
        [DisplayColumn("Capacity", -1), DataMember]
        public int? BinCapacity
        {
            get { return _binCapacity; }

            set
            {
                if (_binCapacity != value)
                {
                    OnPropertyChanging("BinCapacity", this._binCapacity, "_binCapacity");
                    _binCapacity = value;
                    OnPropertyChanged("BinCapacity");
                }
            }
        }

        [DataMember]
        public int? MinOrder
        {
            get { return _minOrder; }

            set
            {
                if (_minOrder != value)
                {
                    OnPropertyChanging("MinOrder", this._minOrder, "_minOrder");
                    _minOrder = value;
                    OnPropertyChanged("MinOrder");
                }
            }
        }

        /// <summary>
        /// Holds another bin's CribBin as a string and is compared by value like CribBin.
        /// </summary>
        [DisplayColumn("Stock From Bin", -1), DataMember]
        public string StockFromCribBin
        {
            get { return this._stockFromCribBin; }

            set
            {
                if (this._stockFromCribBin != value)
                {
                    OnPropertyChanging("StockFromCribBin", this._stockFromCribBin, "_stockFromCribBin");
                    this._stockFromCribBin = value;
                    OnPropertyChanged("StockFromCribBin");
                }
            }
        }

        [DataMember]
        [DisplayColumn("Date Last Count", -1)]
        public DateTime? DateLastCount
        {
            get { return this._dateLastCount; }

            set
            {
                // A null-aware comparison. It reports a change when exactly one side is null or
                // when both have values that differ, and two nulls count as equal. After
                // assignment the backing field is passed by ref to Utilities.StripMilliseconds,
                // and only then is OnPropertyChanged raised, so listeners see the adjusted value.
                if (this._dateLastCount.HasValue != value.HasValue || (this._dateLastCount.HasValue && (this._dateLastCount.GetValueOrDefault() != value.GetValueOrDefault())))
                {
                    OnPropertyChanging("DateLastCount", this._dateLastCount, "_dateLastCount");
                    this._dateLastCount = value;
                    Utilities.StripMilliseconds(ref _dateLastCount);
                    OnPropertyChanged("DateLastCount");
                }
            }

        }

        [DataMember]
        [DisplayColumn("Date Last Issue", -1), System.ComponentModel.ReadOnly(true)]
        public DateTime? DateLastIssue
        {
            get { return this._dateLastIssue; }
            internal set
            {
                // Same null-aware comparison and millisecond handling as DateLastCount, but with
                // an internal setter, so the last-issue date is maintained inside the assembly.
                if (this._dateLastIssue.HasValue != value.HasValue || (this._dateLastIssue.HasValue && (this._dateLastIssue.GetValueOrDefault() != value.GetValueOrDefault())))
                {
                    OnPropertyChanging("DateLastIssue", this._dateLastIssue, "_dateLastIssue");
                    this._dateLastIssue = value;
                    Utilities.StripMilliseconds(ref _dateLastIssue);
                    OnPropertyChanged("DateLastIssue");
                }
            }
        }

        [DataMember]
        [DisplayColumn("Date Last Receipt", -1), System.ComponentModel.ReadOnly(true)]
        public DateTime? DateLastReceipt
        {
            get { return this._dateLastReceipt; }
            internal set
            {
                // Same pattern as DateLastIssue for the last receipt date.
                if (this._dateLastReceipt.HasValue != value.HasValue || (this._dateLastReceipt.HasValue && (this._dateLastReceipt.GetValueOrDefault() != value.GetValueOrDefault())))
                {
                    OnPropertyChanging("DateLastReceipt", this._dateLastReceipt, "_dateLastReceipt");
                    this._dateLastReceipt = value;
                    Utilities.StripMilliseconds(ref _dateLastReceipt);
                    OnPropertyChanged("DateLastReceipt");
                }
            }
        }

        /// <summary>
        /// Nullable int setting captioned as cycle count; the class does not interpret its values.
        /// </summary>
        [DisplayColumn("Cycle Count", -1), DataMember]
        public int? CountType
        {
            get { return _countType; }

            set
            {
                if (_countType != value)
                {
                    OnPropertyChanging("CountType", this._countType, "_countType");
                    _countType = value;
                    OnPropertyChanged("CountType");
                }
            }
        }

        /// <summary>
        /// Internal setter, like the other read-only stock figures.
        /// </summary>
        [DataMember, DisplayColumn("Pending Rework", -1), System.ComponentModel.ReadOnly(true)]
        public int? PendingRework
        {
            get { return _pendingRework; }
            internal set
            {
                if (_pendingRework != value)
                {
                    OnPropertyChanging("PendingRework", this._pendingRework, "_pendingRework");
                    _pendingRework = value;
                    OnPropertyChanged("PendingRework");
                }
            }
        }

        [DisplayColumn("Def. Issue Qty (Override)", -1), DataMember]
        public int? OverrideDefaultQty
        {
            get { return _overrideDefaultQty; }

            set
            {
                if (_overrideDefaultQty != value)
                {
                    OnPropertyChanging("OverrideDefaultQty", this._overrideDefaultQty, "_overrideDefaultQty");
                    _overrideDefaultQty = value;
                    OnPropertyChanged("OverrideDefaultQty");
                }
            }
        }

        /// <summary>
        /// Copied as-is into PendingPrice.Consignment by InitializePendingPrice when this bin is
        /// the primary.
        /// </summary>
        [DisplayColumn("Consignment", -1), DataMember]
        public int? Consignment
        {
            get { return _consignment; }

            set
            {
                if (_consignment != value)
                {
                    OnPropertyChanging("Consignment", this._consignment, "_consignment");
                    _consignment = value;
                    OnPropertyChanged("Consignment");
                }
            }
        }

        /// <summary>
        /// Copied into PendingPrice.IssuePrice from the primary bin. A secondary bin's own override
        /// is therefore not used for its pending price.
        /// </summary>
        [DisplayColumn("Issue Price (Override)", -1), DataMember]
        public decimal? OverrideIssuePrice
        {
            get { return _overrideIssuePrice; }

            set
            {
                if (_overrideIssuePrice != value)
                {
                    OnPropertyChanging("OverrideIssuePrice", this._overrideIssuePrice, "_overrideIssuePrice");
                    _overrideIssuePrice = value;
                    OnPropertyChanged("OverrideIssuePrice");
                }
            }
        }

        /// <summary>
        /// Fixed value: the Bin member of LinkedTableTypes cast to int, identical for every
        /// instance and not stored.
        /// </summary>
        public int LinkedTableType
        {
            get { return (int)LinkedTableTypes.Bin; }
        }
    }
}
