/*
 * Holds one line of an ASN record, keyed by ASNDetailID, tied to its parent by ASNID and to a
 * PODETAIL by PODOriginalSeqNo. Most persisted values have internal setters. The item, crib-bin,
 * vendor, blanket-PO and order-date values have no setter at all, so only the IObjectHelper
 * indexer fills them by field name. The received quantity is the main value callers change. Two
 * validation rules on RecdQuantity tie it to the parent's record type and to the ordered quantity.
 * AdjustReceiveQuantity applies a new value only to a line that is not inactive and sits under a
 * shipping-notice parent. Status checks read CurrentStatus, but IsStatus counts a null status as
 * Unknown while IsInactive counts it as active.
 */
using System;
using System.ComponentModel;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using Csla.WORMapper.Util;
using Csla.Validation;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// The default sort is PODOriginalSeqNo ascending, while CompareTo orders by ASNDetailID, so
    /// the two orders can differ.
    /// </summary>
    [Serializable()]
    [DefaultSort( "PODOriginalSeqNo", DefaultSortType.Ascending )]
    [DataObject(true)]
    public class ASNDETAIL : PersistBase<ASNDETAIL> , Wilson.ORMapper.IObjectHelper, IComparable<ASNDETAIL>
    {

        #region Business Rules and Validation

        /// <summary>
        /// Base rules are added before these two. Both rules watch RecdQuantity: the record-type
        /// rule has priority 1 and the quantity limit has priority 2. Each handler reports a
        /// failure by returning false after filling e.Description.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // add base class rules first
            base.AddBusinessRules();

            this.ValidationRules.AddRule<ASNDETAIL>( ReceiveQtyOnlyAllowedForASNs, "RecdQuantity", 1 );
            this.ValidationRules.AddRule<ASNDETAIL>( ReceiveQtyCannotExceedQantity, "RecdQuantity", 2 );
        }

        #region RuleHandlers

        /// <summary>
        /// Loads the parent ASN by ASNID each time the rule runs. A missing parent, a
        /// shipping-notice parent, or a received quantity of null or 0 all pass. For example, under
        /// a PO acknowledgement, RecdQuantity 4 breaks the rule while 0 passes.
        /// </summary>
        protected static bool ReceiveQtyOnlyAllowedForASNs( ASNDETAIL target, RuleArgs e )
        {
            bool result = true;

            ASN asnParent = ASN.Get( target.ASNID );

            if (asnParent != null &&
                !asnParent.IsRecordType( ASNRecordType.AdvancedShippingNotice ) &&
                target.RecdQuantity.GetValueOrDefault( 0 ) > 0 )
            {
                e.Description = string.Format( "Cannot set Recieved quantity for ASN records that are not {0}", ASNRecordType.AdvancedShippingNotice.ToString() );
                result = false;
            }
            return result;
        }

        /// <summary>
        /// A null RecdQuantity passes, while a null Quantity counts as 0, so any positive received
        /// amount then fails. For example, Quantity 10 with RecdQuantity 12 fails with "Receive
        /// quantity 12 cannot exceed original order quantity 10", while 10 passes because only a
        /// strictly greater value is rejected. Negative amounts pass this rule.
        /// </summary>
        protected static bool ReceiveQtyCannotExceedQantity( ASNDETAIL target , RuleArgs e )
        {
            bool result = true;

            if (target.RecdQuantity != null &&
                target.RecdQuantity > target.Quantity.GetValueOrDefault( 0 ))
            {
                e.Description = string.Format( "Receive quantity {0} cannot exceed original order quantity {1}", target.RecdQuantity, target.Quantity );
                result = false;
            }
            return result;
        }
        #endregion

        #endregion

        #region Properties

        #region Enumerations

        /// <summary>
        /// A null CurrentStatus is read as ASNDetailStatus.Unknown, so IsStatus(Unknown) is true
        /// for a line with no status. The comparison is made on byte values.
        /// </summary>
        public bool IsStatus(ASNDetailStatus status)
        {
            return CurrentStatus.GetValueOrDefault((byte)ASNDetailStatus.Unknown).Equals((byte)status);
        }
        #endregion

        #region Computed Properties

        /// <summary>
        /// Resolves the related PODETAIL through the registered dependency property, with
        /// PODOriginalSeqNo as the key value. Browsable(false) keeps it out of property grids.
        /// </summary>
        [Browsable(false)]
        public PODETAIL PODetailObject
        {
            get
            {
                return GetDependencyProperty<PODETAIL, int?>(PODETAILObjectProperty, PODOriginalSeqNo);
            }
        }

        /// <summary>
        /// Compares against the ASN_OPEN constant rather than ASNDetailStatus, and a null status is
        /// not inactive. For example, status 2 or 3 gives true, and 1 or null gives false.
        /// </summary>
        public bool IsInactive
        {
            get
            {
                return CurrentStatus.HasValue && !CurrentStatus.Equals( (byte)ASNDETAIL.ASN_OPEN );
            }
        }

        /// <summary>
        /// Sets the quantity without saving.
        /// </summary>
        public void AdjustReceiveQuantity(int? newQty)
        {
            AdjustReceiveQuantity( newQty, false );
        }

        /// <summary>
        /// Applies newQty only when the line is not inactive and its parent is a shipping notice;
        /// otherwise the call does nothing and reports nothing. Because &amp;&amp; short-circuits,
        /// the parent is fetched only for lines that are not inactive. The value goes through the
        /// RecdQuantity setter, so change notifications fire, and Save runs only when bSave is
        /// true.
        /// </summary>
        public void AdjustReceiveQuantity(int? newQty, bool bSave)
        {
            if (!IsInactive && ASN.Get( ASNID ).IsRecordType( ASNRecordType.AdvancedShippingNotice ))
            {
                RecdQuantity = newQty;
                if (bSave)
                    Save();
            }
        }

        #endregion

        #region Persisted Properties

        /// <summary>
        /// This is the primary key and identity column. GetPrimaryKeyMember and the indexer refer
        /// to its field as _aSNDetailID.
        /// </summary>
        [DataObjectField(true, true)]
        [ReadOnly( true )]
        [DisplayColumn( "ID", (int)DisplayPriority.Last )]
        public int ASNDetailID
        {
            get
            {
                return this._aSNDetailID;
            }
            internal set
            {
                if( this._aSNDetailID != value)
                {
                    OnPropertyChanging("ASNDetailID", _aSNDetailID, "_aSNDetailID");
                    this._aSNDetailID = value;
                    OnPropertyChanged("ASNDetailID");
                }
            }
        }

        /// <summary>
        /// Both the record-type validation rule and AdjustReceiveQuantity load the parent ASN
        /// through this key.
        /// </summary>
        [ReadOnly( true )]
        public int ASNID
        {
            get
            {
                return this._aSNID;
            }
            internal set
            {
                if( this._aSNID != value )
                {
                    OnPropertyChanging( "ASNID", _aSNID, "_aSNID" );
                    this._aSNID = value;
                    OnPropertyChanged( "ASNID" );
                }
            }
        }

        /// <summary>
        /// The PO Detail that this ASN is related to
        /// </summary>
        [DisplayColumn( "POD. Seq.", (int)DisplayPriority.First )]
        [ReadOnly( true )]
        public int? PODOriginalSeqNo
        {
            get
            {
                return this._pODOriginalSeqNo;
            }
            // These internal setters let code in this assembly change the values with
            // notifications, while other assemblies can only read them.
            internal set
            {
                if( this._pODOriginalSeqNo != value )
                {
                    OnPropertyChanging( "PODOriginalSeqNo", _pODOriginalSeqNo, "_pODOriginalSeqNo" );
                    this._pODOriginalSeqNo = value;
                    OnPropertyChanged( "PODOriginalSeqNo" );
                }
            }
        }

        /// <summary>
        /// Number of ordered items -- except if Advanced Shipping Notice, then shipping amount specified on 1L1 line
        /// </summary>
        [ReadOnly( true )]
        [DisplayColumn( "Quantity", (int)DisplayPriority.Fourth )]
        public int? Quantity
        {
            get
            {
                return this._quantity;
            }
            internal set
            {
                if( this._quantity != value )
                {
                    OnPropertyChanging( "Quantity", _quantity, "_quantity" );
                    this._quantity = value;
                    OnPropertyChanged( "Quantity" );
                }
            }
        }

        /// <summary>
        /// for AdvancedShippingNotice records -- the quantity received for this ASN
        /// </summary>
        [DisplayColumn( "Recd", (int)DisplayPriority.Fifth )]
        public int? RecdQuantity
        {
            get
            {
                return this._recdQuantity;
            }
            // Unlike most properties here, this setter is public, so callers outside the assembly
            // can change the received amount. AdjustReceiveQuantity also writes through it.
            set
            {
                if( this._recdQuantity != value )
                {
                    OnPropertyChanging( "RecdQuantity", _recdQuantity, "_recdQuantity" );
                    this._recdQuantity = value;
                    OnPropertyChanged( "RecdQuantity" );
                }
            }
        }

        /// <summary>
        /// Cost of item as specified by PO or ASN
        /// </summary>
        [ReadOnly( true )]
        [DisplayColumn( "Cost", (int)DisplayPriority.Sixth )]
        public decimal? UnitCost
        {
            get
            {
                return this._unitCost;
            }
            internal set
            {
                if( this._unitCost != value )
                {
                    OnPropertyChanging( "UnitCost", _unitCost, "_unitCost" );
                    this._unitCost = value;
                    OnPropertyChanged( "UnitCost" );
                }
            }
        }

        /// <summary>
        /// for POAcknowledgement records -- the status code that accompanies this ASN object
        /// </summary>
        [ReadOnly( true )]
        [DisplayColumn( "Response Status", 7 )]
        public string ResponseStatus
        {
            get
            {
                return this._responseStatus;
            }
            internal set
            {
                if( this._responseStatus != value )
                {
                    OnPropertyChanging( "ResponseStatus", _responseStatus, "_responseStatus" );
                    this._responseStatus = value;
                    OnPropertyChanged( "ResponseStatus" );
                }
            }
        }

        /// <summary>
        /// 'Open'(1), 'Closed'(2), 'Inspection'(3) -- Identifies the status of this particular ASN object...
        /// </summary>
        [ReadOnly( true )]
        [DisplayColumn( "Current Status", (int)DisplayPriority.Seventh )]
        public byte? CurrentStatus
        {
            get
            {
                return this._currentStatus;
            }
            internal set
            {
                if( this._currentStatus != value )
                {
                    OnPropertyChanging( "CurrentStatus", _currentStatus, "_currentStatus" );
                    this._currentStatus = value;
                    OnPropertyChanged( "CurrentStatus" );
                }
            }
        }

        /// <summary>
        /// Date/Time that ASN processed, or when item was received for the ASN
        /// </summary>
        [ReadOnly( true )]
        [DisplayColumn( "Processed Date", 13 )]
        public DateTime? ProcessedDate
        {
            get
            {
                return this._processedDate;
            }
            internal set
            {
                if( this._processedDate != value )
                {
                    OnPropertyChanging( "ProcessedDate", _processedDate, "_processedDate" );
                    this._processedDate = value;
                    // As with the parent's date setters, the inequality test sees the unadjusted
                    // value, and the notification follows StripMilliseconds.
                    Utilities.StripMilliseconds( ref _processedDate );
                    OnPropertyChanged( "ProcessedDate" );
                }
            }
        }

        /// <summary>
        /// Scan Code of MardetailItem when ASN processed, or when item received if no MardetailItem on file...
        /// </summary>
        [ReadOnly( true )]
        [DisplayColumn( "Scan Code", 14 )]
        public string ScanCode
        {
            get
            {
                return this._scanCode;
            }
            internal set
            {
                if( this._scanCode != value )
                {
                    OnPropertyChanging( "ScanCode", _scanCode, "_scanCode" );
                    this._scanCode = value;
                    OnPropertyChanged( "ScanCode" );
                }
            }
        }

        /// <summary>
        /// Comments associated with this ASN/PO-Ack/ASN-Processed...
        /// </summary>
        [ReadOnly( true )]
        [DisplayColumn( "Comments", 15 )]
        public string Comments
        {
            get
            {
                return this._comments;
            }
            internal set
            {
                if( this._comments != value )
                {
                    OnPropertyChanging( "Comments", _comments, "_comments" );
                    this._comments = value;
                    OnPropertyChanged( "Comments" );
                }
            }
        }

        /// <summary>
        /// Shipment Number of ASN.
        /// </summary>
        public int? ShipmentNumber
        {
            get
            {
                return this._shipmentNumber;
            }
            set
            {
                if( this._shipmentNumber != value )
                {
                    OnPropertyChanging( "ShipmentNumber", _shipmentNumber, "_shipmentNumber" );
                    this._shipmentNumber = value;
                    OnPropertyChanged( "ShipmentNumber" );
                }
            }
        }
        #endregion

        #region Data Access Properties

        #region Read-Only Properties

        /// <summary>
        /// These values have no setter and the indexer is their only writer, so they stay null
        /// until the mapper loads them.
        /// </summary>
        [DisplayColumn( "Item", (int)DisplayPriority.Second )]
        public string Item
        {
            get
            {
                return this._item;
            }
        }

        public string ItemDescription
        {
            get
            {
                return this._itemDescription;
            }
        }

        [DisplayColumn( "Crib-Bin", 8 )]
        public string CribBin
        {
            get
            {
                return this._cribBin;
            }
        }

        [DisplayColumn( "Supplier", 9 )]
        public string VendorNumber
        {
            get
            {
                return this._vendorNumber;
            }
        }

        [DisplayColumn( "Supplier Item #", 12 )]
        public string VendorItemNumber
        {
            get
            {
                return this._vendorItemNumber;
            }
        }

        [DisplayColumn( "Blanket PO #", 10 )]
        public string BlanketPO
        {
            get
            {
                return this._blanketPO;
            }
        }

        [DisplayColumn( "Ordered", 11 )]
        public DateTime? DateOrdered
        {
            get
            {
                return this._dateOrdered;
            }
        }

        #endregion

        #endregion
        #endregion

        #region Constructors

        protected ASNDETAIL()
        {
        }

        /// <summary>
        /// The parameterless constructor is protected, so other code creates instances here,
        /// passing the tracking flag on to PersistBase.
        /// </summary>
        public ASNDETAIL( bool startTracking )
            : base( startTracking )
        {
        }

        #endregion

        #region Standard Data Access

        public override object GetPrimaryKeyValue()
        {
            return this._aSNDetailID;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_aSNDetailID";
        }

        /// <summary>
        /// Gives the mapper access by backing-field name to all 19 fields, including the ones
        /// without setters. It bypasses the properties, so a ProcessedDate written here is not
        /// passed through StripMilliseconds. Unknown names throw, so a new field needs a case in
        /// both accessors.
        /// </summary>
        object Wilson.ORMapper.IObjectHelper.this[string memberName]
        {
            get
            {
                switch( memberName )
                {
                    case "_aSNDetailID":
                        return _aSNDetailID;
                    case "_aSNID":
                        return _aSNID;
                    case "_pODOriginalSeqNo":
                        return _pODOriginalSeqNo;
                    case "_quantity":
                        return _quantity;
                    case "_recdQuantity":
                        return _recdQuantity;
                    case "_unitCost":
                        return _unitCost;
                    case "_responseStatus":
                        return _responseStatus;
                    case "_currentStatus":
                        return _currentStatus;
                    case "_processedDate":
                        return _processedDate;
                    case "_scanCode":
                        return _scanCode;
                    case "_comments":
                        return _comments;
                    case "_shipmentNumber":
                        return _shipmentNumber;
                    case "_item":
                        return _item;
                    case "_itemDescription":
                        return _itemDescription;
                    case "_cribBin":
                        return _cribBin;
                    case "_vendorNumber":
                        return _vendorNumber;
                    case "_vendorItemNumber":
                        return _vendorItemNumber;
                    case "_blanketPO":
                        return _blanketPO;
                    case "_dateOrdered":
                        return _dateOrdered;
                    default:
                        throw new Exception( string.Format( "Mapping: IObjectHelper Get is missing member case {0}", memberName ) );
                }
            }
            set
            {
                // Nulls during loading are skipped. Outside loading, the two int keys cannot take
                // null, because unboxing null to int throws.
                if( value == null && IsLoading )
                    return;

                switch( memberName )
                {
                    case "_aSNDetailID":
                        _aSNDetailID = (int)value;
                        break;
                    case "_aSNID":
                        _aSNID = (int)value;
                        break;
                    case "_pODOriginalSeqNo":
                        _pODOriginalSeqNo = (int?)value;
                        break;
                    case "_quantity":
                        _quantity = (int?)value;
                        break;
                    case "_recdQuantity":
                        _recdQuantity = (int?)value;
                        break;
                    case "_unitCost":
                        _unitCost = (decimal?)value;
                        break;
                    case "_responseStatus":
                        _responseStatus = (string)value;
                        break;
                    case "_currentStatus":
                        _currentStatus = (byte?)value;
                        break;
                    case "_processedDate":
                        _processedDate = (DateTime?)value;
                        break;
                    case "_scanCode":
                        _scanCode = (string)value;
                        break;
                    case "_comments":
                        _comments = (string)value;
                        break;
                    case "_shipmentNumber":
                        _shipmentNumber = (int?)value;
                        break;
                    case "_item":
                        _item = (string)value;
                        break;
                    case "_itemDescription":
                        _itemDescription = (string)value;
                        break;
                    case "_cribBin":
                        _cribBin = (string)value;
                        break;
                    case "_vendorNumber":
                        _vendorNumber = (string)value;
                        break;
                    case "_vendorItemNumber":
                        _vendorItemNumber = (string)value;
                        break;
                    case "_blanketPO":
                        _blanketPO = (string)value;
                        break;
                    case "_dateOrdered":
                        _dateOrdered = (DateTime?)value;
                        break;
                    default:
                        throw new Exception( string.Format( "Mapping: IObjectHelper Set is missing member case {0}", memberName ) );
                }
            }
        }

        /// <summary>
        /// Orders by ASNDetailID; for example, 7 against 3 gives 1.
        /// </summary>
        public int CompareTo( ASNDETAIL other )
        {
            if( _aSNDetailID == other._aSNDetailID )
                return 0;
            else if( _aSNDetailID > other._aSNDetailID )
                return 1;

            return -1;
        }
        #endregion

        #region Init Fields

        /// <summary>
        /// IsInactive compares CurrentStatus against ASN_OPEN; this class never reads the other two
        /// constants.
        /// </summary>
        public const int ASN_OPEN = 1;
        public const int ASN_CLOSED = 2;
        public const int ASN_INSPECTION = 3;

        /// <summary>
        /// PODetailObject reads through this static registration. The cast back to
        /// DependencyPropertyInfo works only if RegisterProperty returns an object of that type.
        /// </summary>
        private static DependencyPropertyInfo<PODETAIL, int?> PODETAILObjectProperty =
            (DependencyPropertyInfo<PODETAIL, int?>)RegisterProperty<PODETAIL>( new DependencyPropertyInfo<PODETAIL, int?>( "PODetailObject" ) );

        #endregion

        #region Private (Instance) Fields

        /// <summary>
        /// These field names match the string keys used by the indexer, OnPropertyChanging and
        /// GetPrimaryKeyMember, so a rename must update every one.
        /// </summary>
        private int _aSNDetailID;
        private int _aSNID;
        private int? _pODOriginalSeqNo;
        private int? _quantity;
        private int? _recdQuantity;
        private decimal? _unitCost;
        private string _responseStatus;
        private byte? _currentStatus;
        private DateTime? _processedDate;
        private string _scanCode;
        private string _comments;
        private int? _shipmentNumber;
        /// <summary>
        /// From _item on, the fields have no property setter, and only the indexer assigns them.
        /// </summary>
        private string _item;
        private string _itemDescription;
        private string _cribBin;
        private string _vendorNumber;
        private string _vendorItemNumber;
        private string _blanketPO;
        private DateTime? _dateOrdered;
        #endregion
    }
}
