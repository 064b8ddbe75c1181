using System;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// The mapped fields of STATION, one per column; the mapper reads and writes them by name through
    /// the IObjectHelper indexer (STATION.Mapping.cs), and the properties in the other pieces wrap them.
    /// </summary>
    public partial class STATION
    {
        private string _cribBin;
        private short _crib;
        private string _bin;
        private string _item;
        private int? _binQuantity;
        private int? _quantity;
        private int? _onOrder;
        private string _comments;
        private bool _stopOrdering;
        private int? _orderNowQuantity;
        private int? _forceOrder;
        private int? _orderPoint;
        private int? _overrideOrderPoint;
        private int? _maximum;
        private int? _orderQuantity;
        private int? _overrideOrderQuantity;
        private int? _avgLeadTime;
        private int? _overrideAvgLeadTime;
        private int? _maxLeadTime;
        private int? _overrideMaxLeadTime;
        private int? _monthlyUsage;
        private int? _overrideMonthlyUsage;
        private int? _safetyStock;
        private int? _overrideSafetyStock;
        private int? _usageThisMonth;
        private int? _binCapacity;
        private int? _minOrder;
        private string _stockFromCribBin;
        private DateTime? _dateLastCount;
        private DateTime? _dateLastIssue;
        private DateTime? _dateLastReceipt;
        private int? _countType;
        private int? _pendingRework;
        private int? _overrideDefaultQty;
        private int? _consignment;
        private decimal? _overrideIssuePrice;
        private short? _priceType;
        private decimal? _totalValue;
        private decimal? _totalPrice;
        private bool? _stationAutoPurchase;
        private int? _criticalPoint;
        private bool? _isSurplus;
        private int? _excessFloor;
        private int? _overrideExcessFloor;
        private int? _excessQuantity;
        private byte? _binType;
        private short? _stationCheckOutTimeLimit;
        private DateTime? _stationAdddate;
        private string _stationAdduid;
        private DateTime? _stationUpdatedate;
        private string _stationUpdateuid;
        private short? _storageSpace;
        private int? _cribSpaceId;
        private string _primaryCribBin;
        private bool? _autoDelete;
        private byte? _fIFOTrackingOption;
        private int? _ovrAltVendorNo;
        private int? _transfersIn;
        private int? _transfersOut;
        private int? _reservationAddQty;
        private int? _reservationMinQty;
        private bool? _stopIssue;
        private int? _ovrCycleCountClassNo;
        private DateTime? _dateLastRecalculated;
        private int? _stationLotNo;
        private decimal? _unitWeight;
        private int? _consignedQuantity;
        private decimal? _consignedPrice;
        private int? _burnQuantity;
        private byte? _consignmentOption;
        private decimal? _avgBinQuantity;
        private string _description1;
        private string _description2;
        private string _mfrNumber;
        private int? _serialized;
        private string _manufacturer;
        private int? _defaultQty;
        private string _reworkedItemNumber;
        private short? _itemType;
        private string _itemClass;
        private string _invComments;
        private bool? _inactiveItem;
        private string _issueUnitOfMeasure;
        private int? _cINo;
        private string _cINumber;

        /// <summary>
        /// Working value of ComputeOrderNeed (not a column): the least quantity an order must have.
        /// </summary>
        private int _minOrderQuantity;
    }
}
