/*
 * Declares the serializable, change-tracked properties of STATION and a set of read-only display
 * values, and names _cribBin as the primary key used by the PersistBase mapping. Every persisted
 * setter follows one sequence: it does nothing when the new value equals the stored one; otherwise
 * it calls OnPropertyChanging with the property name, the old value and the backing-field name,
 * assigns the value, and then calls OnPropertyChanged. Properties marked ReadOnly(true) keep an
 * internal setter, so only code in the same assembly can write them, while the rest are editable
 * by any caller. Date setters also trim the stored value with Utilities.StripMilliseconds, and
 * CribSpaceId runs OnCribSpaceIdChanged after its change is reported.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.WORMapper.Util;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper;
using Csla.Core;

namespace ValviVik.CribMaster.Data {
  public partial class STATION : PersistBase<STATION>, ISupportCustomFields, ICribContext, IObjectSetKey, IAcceptRfidAssignment, IPrimaryDescription, ICheckDeleteConstraint, IActiveRecord, ISiteIDContext, ILinkedFiles, ISimpleTransaction, ITrackStatus, IObjectHelper, IComparable<STATION> {

#region Internal & Protected Constructors
    /// <summary>
    /// Being protected, this constructor lets only STATION and its subclasses call new STATION();
    /// the body is empty, so every field starts at its declared or default value.
    /// </summary>
    protected STATION() {
    }
#endregion

#region Persisted Properties
    [DataMember]
    public Nullable<Int16> PriceType {
      get { return _priceType; }
      // The != test on a Nullable compares both presence and value, so 5 to null or null to 5
      // raises both events, while null over null or 5 over 5 raises nothing. The old value is read
      // before the assignment so OnPropertyChanging still receives the previous value; assigning
      // first would hand it the new one.
      set { if (_priceType!=value) { OnPropertyChanging("PriceType", _priceType, "_priceType"); _priceType = value; OnPropertyChanged("PriceType"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public Nullable<Decimal> TotalValue {
      get { return _totalValue; }
      // ReadOnly(true) only tells ComponentModel-aware consumers, such as property grids, not to
      // edit the value; the internal setter is what actually keeps code outside this assembly from
      // writing it.
      internal set { if (_totalValue!=value) { OnPropertyChanging("TotalValue", _totalValue, "_totalValue"); _totalValue = value; OnPropertyChanged("TotalValue"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public Nullable<Decimal> TotalPrice {
      get { return _totalPrice; }
      internal set { if (_totalPrice!=value) { OnPropertyChanging("TotalPrice", _totalPrice, "_totalPrice"); _totalPrice = value; OnPropertyChanged("TotalPrice"); } }
    }

    [DataMember]
    public Nullable<bool> StationAutoPurchase {
      get { return _stationAutoPurchase; }
      set { if (_stationAutoPurchase!=value) { OnPropertyChanging("StationAutoPurchase", _stationAutoPurchase, "_stationAutoPurchase"); _stationAutoPurchase = value; OnPropertyChanged("StationAutoPurchase"); } }
    }

    [DataMember]
    [DisplayColumn("Critical Point", -1)]
    public Nullable<int> CriticalPoint {
      get { return _criticalPoint; }
      // Like every persisted setter here, the change check makes repeated assignment of the same
      // value free of side effects, so bulk loads that reassign unchanged values fire no
      // notifications.
      set { if (_criticalPoint!=value) { OnPropertyChanging("CriticalPoint", _criticalPoint, "_criticalPoint"); _criticalPoint = value; OnPropertyChanged("CriticalPoint"); } }
    }

    [DataMember]
    public Nullable<bool> IsSurplus {
      get { return _isSurplus; }
      set { if (_isSurplus!=value) { OnPropertyChanging("IsSurplus", _isSurplus, "_isSurplus"); _isSurplus = value; OnPropertyChanged("IsSurplus"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public Nullable<int> ExcessFloor {
      get { return _excessFloor; }
      internal set { if (_excessFloor!=value) { OnPropertyChanging("ExcessFloor", _excessFloor, "_excessFloor"); _excessFloor = value; OnPropertyChanged("ExcessFloor"); } }
    }

    [DataMember]
    public Nullable<int> OverrideExcessFloor {
      get { return _overrideExcessFloor; }
      set { if (_overrideExcessFloor!=value) { OnPropertyChanging("OverrideExcessFloor", _overrideExcessFloor, "_overrideExcessFloor"); _overrideExcessFloor = value; OnPropertyChanged("OverrideExcessFloor"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public Nullable<int> ExcessQuantity {
      get { return _excessQuantity; }
      internal set { if (_excessQuantity!=value) { OnPropertyChanging("ExcessQuantity", _excessQuantity, "_excessQuantity"); _excessQuantity = value; OnPropertyChanged("ExcessQuantity"); } }
    }

    [DataMember]
    [DisplayColumn("Bin Type", 7)]
    public Nullable<Byte> BinType {
      get { return _binType; }
      set { if (_binType!=value) { OnPropertyChanging("BinType", _binType, "_binType"); _binType = value; OnPropertyChanged("BinType"); } }
    }

    [DataMember]
    public Nullable<Int16> StationCheckOutTimeLimit {
      get { return _stationCheckOutTimeLimit; }
      set { if (_stationCheckOutTimeLimit!=value) { OnPropertyChanging("StationCheckOutTimeLimit", _stationCheckOutTimeLimit, "_stationCheckOutTimeLimit"); _stationCheckOutTimeLimit = value; OnPropertyChanged("StationCheckOutTimeLimit"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public Nullable<DateTime> StationAdddate {
      get { return _stationAdddate; }
      // The equality test runs on the incoming value before StripMilliseconds, so a value
      // differing from the stored one only in milliseconds still passes the check and raises both
      // events, even though the stored result ends up the same. OnPropertyChanged runs after the
      // strip, so listeners read the trimmed value.
      internal set { if (_stationAdddate!=value) { OnPropertyChanging("StationAdddate", _stationAdddate, "_stationAdddate"); _stationAdddate = value; Utilities.StripMilliseconds(ref _stationAdddate); OnPropertyChanged("StationAdddate"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public string StationAdduid {
      get { return _stationAdduid; }
      // String != compares content, so assigning equal text held in a different string instance
      // raises nothing, while null and an empty string count as different and do raise the events.
      internal set { if (_stationAdduid!=value) { OnPropertyChanging("StationAdduid", _stationAdduid, "_stationAdduid"); _stationAdduid = value; OnPropertyChanged("StationAdduid"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public Nullable<DateTime> StationUpdatedate {
      get { return _stationUpdatedate; }
      // Same trimming order as StationAdddate: milliseconds are removed after assignment and
      // before OnPropertyChanged fires.
      internal set { if (_stationUpdatedate!=value) { OnPropertyChanging("StationUpdatedate", _stationUpdatedate, "_stationUpdatedate"); _stationUpdatedate = value; Utilities.StripMilliseconds(ref _stationUpdatedate); OnPropertyChanged("StationUpdatedate"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public string StationUpdateuid {
      get { return _stationUpdateuid; }
      internal set { if (_stationUpdateuid!=value) { OnPropertyChanging("StationUpdateuid", _stationUpdateuid, "_stationUpdateuid"); _stationUpdateuid = value; OnPropertyChanged("StationUpdateuid"); } }
    }

    [DataMember]
    [DisplayColumn("Storage Space", -1)]
    public Nullable<Int16> StorageSpace {
      get { return _storageSpace; }
      set { if (_storageSpace!=value) { OnPropertyChanging("StorageSpace", _storageSpace, "_storageSpace"); _storageSpace = value; OnPropertyChanged("StorageSpace"); } }
    }

    [DataMember]
    public Nullable<int> CribSpaceId {
      get { return _cribSpaceId; }
      // OnCribSpaceIdChanged runs only when the value really changed, and only after
      // OnPropertyChanged, so it sees the new _cribSpaceId already in place and after listeners
      // have been notified.
      set { if (_cribSpaceId!=value) { OnPropertyChanging("CribSpaceId", _cribSpaceId, "_cribSpaceId"); _cribSpaceId = value; OnPropertyChanged("CribSpaceId"); OnCribSpaceIdChanged(); } }
    }

    [DataMember]
    [DisplayColumn("Primary CribBin", 13)]
    public string PrimaryCribBin {
      get { return _primaryCribBin; }
      set { if (_primaryCribBin!=value) { OnPropertyChanging("PrimaryCribBin", _primaryCribBin, "_primaryCribBin"); _primaryCribBin = value; OnPropertyChanged("PrimaryCribBin"); } }
    }

    [DataMember]
    public Nullable<bool> AutoDelete {
      get { return _autoDelete; }
      set { if (_autoDelete!=value) { OnPropertyChanging("AutoDelete", _autoDelete, "_autoDelete"); _autoDelete = value; OnPropertyChanged("AutoDelete"); } }
    }

    [DataMember]
    public Nullable<Byte> FIFOTrackingOption {
      get { return _fIFOTrackingOption; }
      set { if (_fIFOTrackingOption!=value) { OnPropertyChanging("FIFOTrackingOption", _fIFOTrackingOption, "_fIFOTrackingOption"); _fIFOTrackingOption = value; OnPropertyChanged("FIFOTrackingOption"); } }
    }

    [DataMember]
    public Nullable<int> OvrAltVendorNo {
      get { return _ovrAltVendorNo; }
      set { if (_ovrAltVendorNo!=value) { OnPropertyChanging("OvrAltVendorNo", _ovrAltVendorNo, "_ovrAltVendorNo"); _ovrAltVendorNo = value; OnPropertyChanged("OvrAltVendorNo"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public Nullable<int> TransfersIn {
      get { return _transfersIn; }
      // TransfersIn and TransfersOut are read-only counters here; only assembly code can change
      // them, and each change still goes through the same notification sequence.
      internal set { if (_transfersIn!=value) { OnPropertyChanging("TransfersIn", _transfersIn, "_transfersIn"); _transfersIn = value; OnPropertyChanged("TransfersIn"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public Nullable<int> TransfersOut {
      get { return _transfersOut; }
      internal set { if (_transfersOut!=value) { OnPropertyChanging("TransfersOut", _transfersOut, "_transfersOut"); _transfersOut = value; OnPropertyChanged("TransfersOut"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public Nullable<int> ReservationAddQty {
      get { return _reservationAddQty; }
      internal set { if (_reservationAddQty!=value) { OnPropertyChanging("ReservationAddQty", _reservationAddQty, "_reservationAddQty"); _reservationAddQty = value; OnPropertyChanged("ReservationAddQty"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public Nullable<int> ReservationMinQty {
      get { return _reservationMinQty; }
      internal set { if (_reservationMinQty!=value) { OnPropertyChanging("ReservationMinQty", _reservationMinQty, "_reservationMinQty"); _reservationMinQty = value; OnPropertyChanged("ReservationMinQty"); } }
    }

    [DataMember]
    [DisplayColumn("Stop Issue", 16)]
    public Nullable<bool> StopIssue {
      get { return _stopIssue; }
      set { if (_stopIssue!=value) { OnPropertyChanging("StopIssue", _stopIssue, "_stopIssue"); _stopIssue = value; OnPropertyChanged("StopIssue"); } }
    }

    [DataMember]
    public Nullable<int> OvrCycleCountClassNo {
      get { return _ovrCycleCountClassNo; }
      set { if (_ovrCycleCountClassNo!=value) { OnPropertyChanging("OvrCycleCountClassNo", _ovrCycleCountClassNo, "_ovrCycleCountClassNo"); _ovrCycleCountClassNo = value; OnPropertyChanged("OvrCycleCountClassNo"); } }
    }

    [DataMember]
    [DisplayColumn("Last Recalc Date", 18)]
    [ReadOnly(true)]
    public Nullable<DateTime> DateLastRecalculated {
      get { return _dateLastRecalculated; }
      // The recalculation date is stored without milliseconds, so any comparison of this property
      // against an untrimmed DateTime can differ even for the same second.
      internal set { if (_dateLastRecalculated!=value) { OnPropertyChanging("DateLastRecalculated", _dateLastRecalculated, "_dateLastRecalculated"); _dateLastRecalculated = value; Utilities.StripMilliseconds(ref _dateLastRecalculated); OnPropertyChanged("DateLastRecalculated"); } }
    }

    [DataMember]
    [DisplayColumn("Bin Lot #", -1)]
    public Nullable<int> StationLotNo {
      get { return _stationLotNo; }
      set { if (_stationLotNo!=value) { OnPropertyChanging("StationLotNo", _stationLotNo, "_stationLotNo"); _stationLotNo = value; OnPropertyChanged("StationLotNo"); } }
    }

    [DataMember]
    public Nullable<decimal> UnitWeight {
      get { return _unitWeight; }
      // Decimal != compares numeric value, not scale, so changing UnitWeight from 1.0 to 1.00
      // raises no events and keeps the old 1.0 representation.
      set { if (_unitWeight!=value) { OnPropertyChanging("UnitWeight", _unitWeight, "_unitWeight"); _unitWeight = value; OnPropertyChanged("UnitWeight"); } }
    }

    [DataMember]
    [DisplayColumn("Consigned Qty", -1)]
    [ReadOnly(true)]
    public Nullable<int> ConsignedQuantity {
      get { return _consignedQuantity; }
      internal set { if (_consignedQuantity!=value) { OnPropertyChanging("ConsignedQuantity", _consignedQuantity, "_consignedQuantity"); _consignedQuantity = value; OnPropertyChanged("ConsignedQuantity"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public Nullable<decimal> ConsignedPrice {
      get { return _consignedPrice; }
      internal set { if (_consignedPrice!=value) { OnPropertyChanging("ConsignedPrice", _consignedPrice, "_consignedPrice"); _consignedPrice = value; OnPropertyChanged("ConsignedPrice"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    public Nullable<int> BurnQuantity {
      get { return _burnQuantity; }
      internal set { if (_burnQuantity!=value) { OnPropertyChanging("BurnQuantity", _burnQuantity, "_burnQuantity"); _burnQuantity = value; OnPropertyChanged("BurnQuantity"); } }
    }

    [DataMember]
    public Nullable<Byte> ConsignmentOption {
      get { return _consignmentOption; }
      // A Byte option like BinType and FIFOTrackingOption; the setter accepts any value from 0 to
      // 255 or null, with no range check here.
      set { if (_consignmentOption!=value) { OnPropertyChanging("ConsignmentOption", _consignmentOption, "_consignmentOption"); _consignmentOption = value; OnPropertyChanged("ConsignmentOption"); } }
    }

    [DataMember]
    [ReadOnly(true)]
    [DisplayColumn("Avg Bin Quantity", -1)]
    public Nullable<decimal> AvgBinQuantity {
      get { return _avgBinQuantity; }
      // AvgBinQuantity is a decimal, so it can hold fractional averages, unlike the integer
      // quantity properties around it.
      internal set { if (_avgBinQuantity!=value) { OnPropertyChanging("AvgBinQuantity", _avgBinQuantity, "_avgBinQuantity"); _avgBinQuantity = value; OnPropertyChanged("AvgBinQuantity"); } }
    }
#endregion

#region Non-Persisted Properties
    /// <summary>
    /// Unlike the persisted section, the fields and properties from here on carry no DataMember
    /// attribute and raise no change notifications.
    /// </summary>
    private DelayedUpdateFlags _ForceRecalc = default(DelayedUpdateFlags);
    private bool _computeOrderNeedFlag = false;
    /// <summary>
    /// These two counters start at 0 rather than null, unlike the nullable ReservationAddQty and
    /// ReservationMinQty properties above.
    /// </summary>
    private int _precalcedReservationAddQty = 0;
    private int _precalcedReservationMinnQty = 0;
    /// <summary>
    /// Getter-only: these values can change only through their backing fields, and nothing here
    /// raises OnPropertyChanged for them.
    /// </summary>
    [DisplayColumn("Description", 5)]
    public string Description1 { get { return _description1; } }
    [DisplayColumn("Description2", 6)]
    public string Description2 { get { return _description2; } }
    [DisplayColumn("Mfr #", 11)]
    public string MfrNumber { get { return _mfrNumber; } }
    [DisplayColumn("Serialized", 17)]
    public Nullable<int> Serialized { get { return _serialized; } }
    [DisplayColumn("Manufacturer", 12)]
    public string Manufacturer { get { return _manufacturer; } }
    /// <summary>
    /// DefaultQty and ReworkedItemNumber have no DisplayColumn attribute, unlike most neighbouring
    /// display values.
    /// </summary>
    public Nullable<int> DefaultQty { get { return _defaultQty; } }
    public string ReworkedItemNumber { get { return _reworkedItemNumber; } }
    [DisplayColumn("Item Type", 4)]
    public Nullable<Int16> ItemType { get { return _itemType; } }
    [DisplayColumn("Group", 2)]
    public string ItemClass { get { return _itemClass; } }
    [DisplayColumn("Inv Comment", -1)]
    public string InvComments { get { return _invComments; } }
    [DisplayColumn("Inactive", 15)]
    public Nullable<bool> InactiveItem { get { return _inactiveItem; } }
    [DisplayColumn("Unit Of Measure (Issue)", 19)]
    public string IssueUnitOfMeasure { get { return _issueUnitOfMeasure; } }
    /// <summary>
    /// CINo is a nullable int without a DisplayColumn, while CINumber below is the string that
    /// carries the C.N.S. # caption.
    /// </summary>
    public Nullable<int> CINo { get { return _cINo; } }
    [DisplayColumn("C.N.S. #", 20)]
    public string CINumber { get { return _cINumber; } }
#endregion

    /// <summary>
    /// GetPrimaryKeyValue and GetPrimaryKeyMember must name the same field: the first returns the
    /// value of _cribBin boxed as object, the second its name as a plain string. Renaming the field
    /// requires editing the string too, since the compiler does not check it.
    /// </summary>
    public override object GetPrimaryKeyValue() { return _cribBin; } 
    protected override string GetPrimaryKeyMember() { return "_cribBin"; }
    /// <summary>
    /// Nullable so that null can stand apart from a computed zero; it starts as null.
    /// </summary>
    private Nullable<int> _quantityCalcedForOrderCheck;
  }
}
