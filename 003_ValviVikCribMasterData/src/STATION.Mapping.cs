/*
 * STATION is a persisted record that the Wilson ORMapper fills and reads through a string-keyed
 * indexer over its private fields. It also exposes related child lists, all fetched through
 * GetRelatedChildList with a registered PropertyInfo as the key. Instances sort by crib-bin text,
 * and two nested comparers group them by Item or by CribBin, ignoring case. The rest of the file
 * registers static property infos and a fixed list of protected property names. The indexer's
 * setter skips nulls while IsLoading is true, so during a load the order in which the mapper
 * supplies values does not matter, and absent columns leave fields at their initial values.
 */
using System;
using Csla;
using Wilson.ORMapper;
using System.Collections;
using System.Collections.Generic;
using Csla.WORMapper;
using System.ComponentModel;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data {
    /// <summary>
    ///     Bin.
    /// </summary>
	public partial class STATION : PersistBase<STATION>, 
        ValviVik.CribMaster.Data.ISupportCustomFields, 
        ValviVik.CribMaster.Data.Util.ICribContext, 
        Wilson.ORMapper.IObjectSetKey,
        ValviVik.CribMaster.Data.Util.IAcceptRfidAssignment,
        ValviVik.CribMaster.Data.Util.IPrimaryDescription,
        Csla.WORMapper.Validation.ICheckDeleteConstraint,
        ValviVik.CribMaster.Data.Util.IActiveRecord,
        IComparable<STATION>,
        ValviVik.CribMaster.Data.Util.ISiteIDContext,
        ValviVik.CribMaster.Data.Util.ILinkedFiles,
        Csla.WORMapper.ISimpleTransaction,
        Csla.Core.ITrackStatus,
        Wilson.ORMapper.IObjectHelper
	{      
		
		#region Business Methods

        /// <summary>
        /// The enum is byte-backed, which fits the Byte? type of _binType. Its values follow
        /// declaration order (Normal 0, Temporary 1, Primary 2, Secondary 3). Inserting or
        /// reordering a member would change the number of every member after it.
        /// </summary>
        public enum BinTypes : byte
        {
            Normal,
            Temporary,
            Primary,
            Secondary
        }

        /// <summary>
        /// Takes the STATION being worked on and returns an IBinQuantityChange, the same interface
        /// type that BinQuantityChangerProperty stores. Callers can therefore supply how that
        /// object is built for a given instance.
        /// </summary>
        public delegate IBinQuantityChange QuantityChangeFactory(STATION s);
        #endregion

        #region Data Methods

        /// <summary>
        /// This is an explicit interface implementation, so it can only be reached through an
        /// IObjectHelper reference and never as stationInstance[...]. Each key is a private field
        /// name spelled exactly, including the leading underscore.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
				// A switch on a string compares ordinally and is case-sensitive. "_cribBin"
				// matches, but "_CribBin" or "cribBin" fall through to the default branch.
				switch (memberName)
				{
					// Values come back boxed. A nullable field with no value, such as an unset
					// _binQuantity, is returned as null and not as 0.
					case "_cribBin": return _cribBin;
					case "_crib": return _crib;
					case "_bin": return _bin;
					case "_item": return _item;
					case "_binQuantity": return _binQuantity;
					case "_quantity": return _quantity;
					case "_onOrder": return _onOrder;
					case "_comments": return _comments;
					case "_stopOrdering": return _stopOrdering;
					case "_orderNowQuantity": return _orderNowQuantity;
					case "_forceOrder": return _forceOrder;
					case "_orderPoint": return _orderPoint;
					case "_overrideOrderPoint": return _overrideOrderPoint;
					case "_maximum": return _maximum;
					case "_orderQuantity": return _orderQuantity;
					case "_overrideOrderQuantity": return _overrideOrderQuantity;
					case "_avgLeadTime": return _avgLeadTime;
					case "_overrideAvgLeadTime": return _overrideAvgLeadTime;
					case "_maxLeadTime": return _maxLeadTime;
					case "_overrideMaxLeadTime": return _overrideMaxLeadTime;
					case "_monthlyUsage": return _monthlyUsage;
					case "_overrideMonthlyUsage": return _overrideMonthlyUsage;
					case "_safetyStock": return _safetyStock;
					case "_overrideSafetyStock": return _overrideSafetyStock;
					case "_usageThisMonth": return _usageThisMonth;
					case "_binCapacity": return _binCapacity;
					case "_minOrder": return _minOrder;
					case "_stockFromCribBin": return _stockFromCribBin;
					case "_dateLastCount": return _dateLastCount;
					case "_dateLastIssue": return _dateLastIssue;
					case "_dateLastReceipt": return _dateLastReceipt;
					case "_countType": return _countType;
					case "_pendingRework": return _pendingRework;
					case "_overrideDefaultQty": return _overrideDefaultQty;
					case "_consignment": return _consignment;
					case "_overrideIssuePrice": return _overrideIssuePrice;
					case "_priceType": return _priceType;
					case "_totalValue": return _totalValue;
					case "_totalPrice": return _totalPrice;
					case "_stationAutoPurchase": return _stationAutoPurchase;
					case "_criticalPoint": return _criticalPoint;
					case "_isSurplus": return _isSurplus;
					case "_excessFloor": return _excessFloor;
					case "_overrideExcessFloor": return _overrideExcessFloor;
					case "_excessQuantity": return _excessQuantity;
					case "_binType": return _binType;
					case "_stationCheckOutTimeLimit": return _stationCheckOutTimeLimit;
					case "_stationAdddate": return _stationAdddate;
					case "_stationAdduid": return _stationAdduid;
					case "_stationUpdatedate": return _stationUpdatedate;
					case "_stationUpdateuid": return _stationUpdateuid;
					case "_storageSpace": return _storageSpace;
					case "_cribSpaceId": return _cribSpaceId;
					case "_primaryCribBin": return _primaryCribBin;
					case "_autoDelete": return _autoDelete;
					case "_fIFOTrackingOption": return _fIFOTrackingOption;
					case "_ovrAltVendorNo": return _ovrAltVendorNo;
					case "_transfersIn": return _transfersIn;
					case "_transfersOut": return _transfersOut;
					case "_reservationAddQty": return _reservationAddQty;
					case "_reservationMinQty": return _reservationMinQty;
					case "_stopIssue": return _stopIssue;
					case "_ovrCycleCountClassNo": return _ovrCycleCountClassNo;
					case "_dateLastRecalculated": return _dateLastRecalculated;
					case "_stationLotNo": return _stationLotNo;
					case "_unitWeight": return _unitWeight;
					case "_consignedQuantity": return _consignedQuantity;
					case "_consignedPrice": return _consignedPrice;
					case "_burnQuantity": return _burnQuantity;
					case "_consignmentOption": return _consignmentOption;
					case "_avgBinQuantity": return _avgBinQuantity;
					case "_description1": return _description1;
					case "_description2": return _description2;
					case "_mfrNumber": return _mfrNumber;
					case "_serialized": return _serialized;
					case "_manufacturer": return _manufacturer;
					case "_defaultQty": return _defaultQty;
					case "_reworkedItemNumber": return _reworkedItemNumber;
					case "_itemType": return _itemType;
					case "_itemClass": return _itemClass;
					case "_invComments": return _invComments;
					case "_inactiveItem": return _inactiveItem;
					case "_issueUnitOfMeasure": return _issueUnitOfMeasure;
					case "_cINo": return _cINo;
					case "_cINumber": return _cINumber;
					// Names this switch does not list are passed on whole to
					// IObjectHelperUnknownGet. Adding a new mapped field therefore needs a case
					// here and a matching case in the setter.
					default: return IObjectHelperUnknownGet(memberName);
				}
            }
            set
            {
                // PopulateHandler will pass null values back to us.
                //  These nulls just keep fields initialized at default values,
                //  and don't need to be stored.
                if (value == null && IsLoading) return;
				// Outside loading, a null value reaches these casts. Non-nullable targets, namely
				// _crib (Int16) and _stopOrdering (Boolean), then throw a NullReferenceException
				// when unboxing. Nullable and string targets simply take null.
				switch (memberName)
				{
					// Each cast unboxes to the exact type, so the boxed type must match. A boxed
					// Int32 given for _crib throws InvalidCastException, because _crib expects a
					// boxed Int16. A boxed Int32 given for _binQuantity is accepted as Int32?.
					case "_cribBin": _cribBin = (System.String)value; break;
					case "_crib": _crib = (System.Int16)value; break;
					case "_bin": _bin = (System.String)value; break;
					case "_item": _item = (System.String)value; break;
					case "_binQuantity": _binQuantity = (System.Int32?)value; break;
					case "_quantity": _quantity = (System.Int32?)value; break;
					case "_onOrder": _onOrder = (System.Int32?)value; break;
					case "_comments": _comments = (System.String)value; break;
					// Unlike _stopIssue, which is Boolean?, _stopOrdering is a plain Boolean. It
					// cannot hold "no value", and during loading it stays at false when the
					// incoming value is null.
					case "_stopOrdering": _stopOrdering = (System.Boolean)value; break;
					case "_orderNowQuantity": _orderNowQuantity = (System.Int32?)value; break;
					case "_forceOrder": _forceOrder = (System.Int32?)value; break;
					case "_orderPoint": _orderPoint = (System.Int32?)value; break;
					case "_overrideOrderPoint": _overrideOrderPoint = (System.Int32?)value; break;
					case "_maximum": _maximum = (System.Int32?)value; break;
					case "_orderQuantity": _orderQuantity = (System.Int32?)value; break;
					case "_overrideOrderQuantity": _overrideOrderQuantity = (System.Int32?)value; break;
					case "_avgLeadTime": _avgLeadTime = (System.Int32?)value; break;
					case "_overrideAvgLeadTime": _overrideAvgLeadTime = (System.Int32?)value; break;
					case "_maxLeadTime": _maxLeadTime = (System.Int32?)value; break;
					case "_overrideMaxLeadTime": _overrideMaxLeadTime = (System.Int32?)value; break;
					case "_monthlyUsage": _monthlyUsage = (System.Int32?)value; break;
					case "_overrideMonthlyUsage": _overrideMonthlyUsage = (System.Int32?)value; break;
					case "_safetyStock": _safetyStock = (System.Int32?)value; break;
					case "_overrideSafetyStock": _overrideSafetyStock = (System.Int32?)value; break;
					case "_usageThisMonth": _usageThisMonth = (System.Int32?)value; break;
					case "_binCapacity": _binCapacity = (System.Int32?)value; break;
					case "_minOrder": _minOrder = (System.Int32?)value; break;
					case "_stockFromCribBin": _stockFromCribBin = (System.String)value; break;
					case "_dateLastCount": _dateLastCount = (System.DateTime?)value; break;
					case "_dateLastIssue": _dateLastIssue = (System.DateTime?)value; break;
					case "_dateLastReceipt": _dateLastReceipt = (System.DateTime?)value; break;
					case "_countType": _countType = (System.Int32?)value; break;
					case "_pendingRework": _pendingRework = (System.Int32?)value; break;
					case "_overrideDefaultQty": _overrideDefaultQty = (System.Int32?)value; break;
					case "_consignment": _consignment = (System.Int32?)value; break;
					case "_overrideIssuePrice": _overrideIssuePrice = (System.Decimal?)value; break;
					case "_priceType": _priceType = (System.Int16?)value; break;
					case "_totalValue": _totalValue = (System.Decimal?)value; break;
					case "_totalPrice": _totalPrice = (System.Decimal?)value; break;
					case "_stationAutoPurchase": _stationAutoPurchase = (System.Boolean?)value; break;
					case "_criticalPoint": _criticalPoint = (System.Int32?)value; break;
					case "_isSurplus": _isSurplus = (System.Boolean?)value; break;
					case "_excessFloor": _excessFloor = (System.Int32?)value; break;
					case "_overrideExcessFloor": _overrideExcessFloor = (System.Int32?)value; break;
					case "_excessQuantity": _excessQuantity = (System.Int32?)value; break;
					// Held as a raw Byte? and not as BinTypes. The cast accepts only a boxed byte,
					// so a boxed BinTypes value or a boxed int is rejected with
					// InvalidCastException.
					case "_binType": _binType = (System.Byte?)value; break;
					case "_stationCheckOutTimeLimit": _stationCheckOutTimeLimit = (System.Int16?)value; break;
					case "_stationAdddate": _stationAdddate = (System.DateTime?)value; break;
					case "_stationAdduid": _stationAdduid = (System.String)value; break;
					case "_stationUpdatedate": _stationUpdatedate = (System.DateTime?)value; break;
					case "_stationUpdateuid": _stationUpdateuid = (System.String)value; break;
					case "_storageSpace": _storageSpace = (System.Int16?)value; break;
					case "_cribSpaceId": _cribSpaceId = (System.Int32?)value; break;
					case "_primaryCribBin": _primaryCribBin = (System.String)value; break;
					case "_autoDelete": _autoDelete = (System.Boolean?)value; break;
					case "_fIFOTrackingOption": _fIFOTrackingOption = (System.Byte?)value; break;
					case "_ovrAltVendorNo": _ovrAltVendorNo = (System.Int32?)value; break;
					case "_transfersIn": _transfersIn = (System.Int32?)value; break;
					case "_transfersOut": _transfersOut = (System.Int32?)value; break;
					case "_reservationAddQty": _reservationAddQty = (System.Int32?)value; break;
					case "_reservationMinQty": _reservationMinQty = (System.Int32?)value; break;
					case "_stopIssue": _stopIssue = (System.Boolean?)value; break;
					case "_ovrCycleCountClassNo": _ovrCycleCountClassNo = (System.Int32?)value; break;
					case "_dateLastRecalculated": _dateLastRecalculated = (System.DateTime?)value; break;
					case "_stationLotNo": _stationLotNo = (System.Int32?)value; break;
					case "_unitWeight": _unitWeight = (System.Decimal?)value; break;
					case "_consignedQuantity": _consignedQuantity = (System.Int32?)value; break;
					case "_consignedPrice": _consignedPrice = (System.Decimal?)value; break;
					case "_burnQuantity": _burnQuantity = (System.Int32?)value; break;
					case "_consignmentOption": _consignmentOption = (System.Byte?)value; break;
					case "_avgBinQuantity": _avgBinQuantity = (System.Decimal?)value; break;
					case "_description1": _description1 = (System.String)value; break;
					case "_description2": _description2 = (System.String)value; break;
					case "_mfrNumber": _mfrNumber = (System.String)value; break;
					case "_serialized": _serialized = (System.Int32?)value; break;
					case "_manufacturer": _manufacturer = (System.String)value; break;
					case "_defaultQty": _defaultQty = (System.Int32?)value; break;
					case "_reworkedItemNumber": _reworkedItemNumber = (System.String)value; break;
					case "_itemType": _itemType = (System.Int16?)value; break;
					case "_itemClass": _itemClass = (System.String)value; break;
					case "_invComments": _invComments = (System.String)value; break;
					case "_inactiveItem": _inactiveItem = (System.Boolean?)value; break;
					case "_issueUnitOfMeasure": _issueUnitOfMeasure = (System.String)value; break;
					case "_cINo": _cINo = (System.Int32?)value; break;
					case "_cINumber": _cINumber = (System.String)value; break;
					// Unlisted names go to IObjectHelperUnknownSet, together with the value. Note
					// that a null arriving during loading never gets here, because of the early
					// return above.
					default: IObjectHelperUnknownSet(memberName, value); break;
				}
            }
        }

        #endregion


        #region Related Business Object Reference

		/// <summary>
        ///     db keyword:  STA_BINFIFO
        /// </summary>
        [Browsable(false)]
        public WORMapperBusinessListBase<BINFIFO> BinFIFOList {
            get {
                // The list is looked up by BinFIFOListProperty, which is registered in the
                // generated block at the end of the class. Renaming that PropertyInfo's name
                // string without renaming this property breaks the pairing.
                return GetRelatedChildList<BINFIFO>(BinFIFOListProperty);
            }
        }

        /// <summary>
        ///     db keyword:  SERIALID
        /// </summary>
        [Browsable(false)]
        public WORMapperBusinessListBase<ItemSerial> SerialIDCollection {
            get {
                // Follows the same pattern, with the child type ItemSerial and the key
                // SerialIDCollectionProperty.
                return GetRelatedChildList<ItemSerial>(SerialIDCollectionProperty);
            }
        }

        /// <summary>
        ///     db keyword:  LinkedFiles
        /// </summary>
        [Browsable(false)]
        public WORMapperBusinessListBase<LinkedFiles> LinkedFilesList {
            get {
                // Keyed by LinkedFilesListProperty. This property has a public getter only, so
                // callers change the returned list rather than replacing it.
                return GetRelatedChildList<LinkedFiles>(LinkedFilesListProperty);
            }
        }

        /// <summary>
        ///     db keyword:  STA_BIN_TRACING
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public WORMapperBusinessListBase<PendingOrder> PendingOrderList {
            // [ReadOnly(true)] is a System.ComponentModel hint that property grids and designers
            // honour. It does not make the returned list itself read-only for code.
            get {
                return GetRelatedChildList<PendingOrder>(PendingOrderListProperty);
            }
        }

        /// <summary>
        ///     db keyword:  STA_BIN_TRACING
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public WORMapperBusinessListBase<PODETAIL> PODetailList {
            get {
                // Shares its summary keyword with PendingOrderList but uses its own key,
                // PODetailListProperty, and returns PODETAIL children.
                return GetRelatedChildList<PODETAIL>(PODetailListProperty);
            }
        }

        /// <summary>
        /// Audit History is manuall populated, so MORE_MT, BIN_CPARAM
        ///   and BIN_MORE would not be populated.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public WORMapperBusinessListBase<TableAuditHistory> AuditHistory {
            get {
                // Per the summary above, this list is filled by hand. Keying it by
                // AuditHistoryProperty makes it behave like the other child lists.
                return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty);
            }
        }

        /// <summary>
        ///     db keyword:  TRANS
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public WORMapperBusinessListBase<TRANS> TransactionList {
            get {
                // Unlike the other related lists, this call passes a second argument, the string
                // "CribBin", to GetRelatedChildList.
                return GetRelatedChildList<TRANS>(TransactionListProperty, "CribBin");
            }
        }

		#endregion
        public int CompareTo(STATION other)
        {
            // Compares the raw fields with String.Compare(string, string), which is
            // culture-sensitive and case-sensitive. A null _cribBin sorts before any text, and two
            // nulls compare as equal. A null other throws NullReferenceException. Because case
            // counts here, "a1" and "A1" compare as non-zero, even though CompareByCribBin treats
            // them as equal.
            return String.Compare(_cribBin, other._cribBin);
        }


        #region EqualityComparers
        /// <summary>
        /// Static holder for comparers meant for APIs that take an
        /// IEqualityComparer&lt;STATION&gt;, such as Distinct, HashSet or Dictionary. Each comparer
        /// applies one case-insensitive rule under the current culture.
        /// </summary>
        public static class EqualityComparers {
            public class CompareByItem : IEqualityComparer < STATION > {
                public bool Equals(STATION x , STATION y) {
                    // Calls Equals on x.Item, so x.Item must be non-null or a
                    // NullReferenceException follows. A null y.Item simply gives false.
                    if (x.Item.Equals(y.Item , StringComparison.CurrentCultureIgnoreCase)) {
                        return true;
                    }

                    return false;
                }

                public int GetHashCode(STATION obj) {
                    // Hashes with the same current-culture, case-insensitive rule as Equals. For
                    // example, "abc" and "ABC" get the same hash, which keeps hash-based
                    // collections consistent. A null Item hashes to 0.
                    return obj.Item == null ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(obj.Item);
                }
            }



            public class CompareByCribBin : IEqualityComparer < STATION > {
                public bool Equals(STATION x , STATION y) {
                    // Same rule as CompareByItem, applied to CribBin: x.CribBin must be non-null,
                    // while a null y.CribBin yields false.
                    if (x.CribBin.Equals(y.CribBin , StringComparison.CurrentCultureIgnoreCase)) {
                        return true;
                    }

                    return false;
                }

                public int GetHashCode(STATION obj) {
                    // Matches Equals case-insensitively under the current culture, so "a1" and
                    // "A1" hash alike. A null CribBin hashes to 0.
                    return obj.CribBin == null ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(obj.CribBin);
                }
            }

        }

        #endregion



        /// <summary>
        /// RegisterProperty&lt;INVENTRY&gt; returns a more general type, so the result is cast back
        /// to DependencyPropertyInfo&lt;INVENTRY, String&gt;. If the returned object were not of
        /// that type, the cast would fail inside the static initializer and surface as a
        /// TypeInitializationException.
        /// </summary>
        private static readonly DependencyPropertyInfo<INVENTRY , String> INVENTRYObjectProperty =
            (DependencyPropertyInfo<INVENTRY , String>)RegisterProperty<INVENTRY>(
                new DependencyPropertyInfo<INVENTRY , String>("InventoryItem"));



        /// <summary>
        /// Uses the same register-then-cast pattern under the name "StationHistory", with a String
        /// second type argument.
        /// </summary>
        private static readonly DependencyPropertyInfo<StationHistory, String> StationHistoryObjectProperty =
            (DependencyPropertyInfo<StationHistory, String>)RegisterProperty<StationHistory>(
                new DependencyPropertyInfo<StationHistory, String>("StationHistory"));


        /// <summary>
        /// Each entry is a plain string that the compiler does not check against any property.
        /// Renaming one of these properties therefore means editing the matching entry here by
        /// hand. The trailing comma after "TransfersOut" is legal and adds no empty entry.
        /// </summary>
        private static string[] _protectedProperties = { 
            "AvgLeadTime", 
            "BinQuantity", 
            "DateLastIssue", 
            "DateLastRecalculated", 
            "DateLastReceipt", 
            "ExcessFloor", 
            "ExcessQuantity", 
            "MaxLeadTime", 
            "MonthlyUsage", 
            "OnOrder", 
            "OrderNowQuantity", 
            "OrderPoint", 
            "OrderQuantity",
            "PendingRework",
            "Quantity",
            "ReservationAddQty",
            "ReservationMinQty",
            "SafetyStock",
            "TotalPrice",
            "TotalValue",
            "TransfersIn",
            "TransfersOut",
        };

        /// <summary>
        /// Values follow declaration order: CribOnly 0, Area 1, CribThenArea 2. The trailing comma
        /// after the last member adds nothing.
        /// </summary>
        public enum AreaOption
        {
            CribOnly,
            Area,
            CribThenArea,
        }
        /// <summary>
        /// The registered name is "PrimaryVendorOverride", while the related type is AltVendor,
        /// with int? as the second type argument. The cast back to the specific
        /// DependencyPropertyInfo type follows the same pattern as the INVENTRY entry.
        /// </summary>
        private static readonly DependencyPropertyInfo<AltVendor, int?> AltVendorObjectProperty =
            (DependencyPropertyInfo<AltVendor, int?>)RegisterProperty<AltVendor>(
                new DependencyPropertyInfo<AltVendor, int?>("PrimaryVendorOverride"));

        /// <summary>
        /// Holds an IBinQuantityChange under the name "BinQuantityChanger". This is the same
        /// interface type that QuantityChangeFactory returns.
        /// </summary>
        private static readonly PropertyInfo<IBinQuantityChange> BinQuantityChangerProperty =
            RegisterProperty<IBinQuantityChange>(
                new PropertyInfo<IBinQuantityChange>("BinQuantityChanger"));
        /// <summary>
        /// A nullable int registered as "AdjustableBinQuantity". It is separate from the
        /// _binQuantity field that the indexer reads and writes.
        /// </summary>
        private static readonly PropertyInfo<int?> AdjustableBinQuantityProperty =
            RegisterProperty<int?>(
                new PropertyInfo<int?>("AdjustableBinQuantity"));

        /// <summary>
        /// Registered separately from TransactionListProperty. It holds a
        /// PagedEditableRootListBase&lt;TRANS&gt; and not a WORMapperBusinessListBase&lt;TRANS&gt;,
        /// so the two registrations do not share a key.
        /// </summary>
        private static readonly PropertyInfo<PagedEditableRootListBase<TRANS>> 
            PagedTransactionListProperty =
            RegisterProperty<PagedEditableRootListBase<TRANS>>(
                new PropertyInfo<PagedEditableRootListBase<TRANS>>("PagedTransactionList"));

        /// <summary>
        /// The value is a child list of PendingPrice, registered under "PendingPriceList".
        /// </summary>
        private static readonly PropertyInfo<WORMapperBusinessListBase<PendingPrice>> 
            PendingPriceListProperty =
            RegisterProperty<WORMapperBusinessListBase<PendingPrice>>(
                new PropertyInfo<WORMapperBusinessListBase<PendingPrice>>("PendingPriceList"));

        //<auto_generated source="Property">
        private static readonly PropertyInfo<WORMapperBusinessListBase<BINFIFO>> BinFIFOListProperty = RegisterProperty<WORMapperBusinessListBase<BINFIFO>>(new PropertyInfo<WORMapperBusinessListBase<BINFIFO>>("BinFIFOList"));
        /// <summary>
        /// Each name string in this block matches the public property that passes it to
        /// GetRelatedChildList. A mismatch between the registered name and the property is not
        /// caught when the class is compiled.
        /// </summary>
        private static readonly PropertyInfo<WORMapperBusinessListBase<ItemSerial>> SerialIDCollectionProperty = RegisterProperty<WORMapperBusinessListBase<ItemSerial>>(new PropertyInfo<WORMapperBusinessListBase<ItemSerial>>("SerialIDCollection"));
        private static readonly PropertyInfo<WORMapperBusinessListBase<LinkedFiles>> LinkedFilesListProperty = RegisterProperty<WORMapperBusinessListBase<LinkedFiles>>(new PropertyInfo<WORMapperBusinessListBase<LinkedFiles>>("LinkedFilesList"));
        private static readonly PropertyInfo<WORMapperBusinessListBase<PendingOrder>> PendingOrderListProperty = RegisterProperty<WORMapperBusinessListBase<PendingOrder>>(new PropertyInfo<WORMapperBusinessListBase<PendingOrder>>("PendingOrderList"));
        private static readonly PropertyInfo<WORMapperBusinessListBase<PODETAIL>> PODetailListProperty = RegisterProperty<WORMapperBusinessListBase<PODETAIL>>(new PropertyInfo<WORMapperBusinessListBase<PODETAIL>>("PODetailList"));
        private static readonly PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
        /// <summary>
        /// The key read by TransactionList, which additionally passes "CribBin" when fetching its
        /// children.
        /// </summary>
        private static readonly PropertyInfo<WORMapperBusinessListBase<TRANS>> TransactionListProperty = RegisterProperty<WORMapperBusinessListBase<TRANS>>(new PropertyInfo<WORMapperBusinessListBase<TRANS>>("TransactionList"));
        //</auto_generated>
    }
}
