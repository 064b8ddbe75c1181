/*
 * Holds one imported record whose RecordType separates advanced shipping notices from PO
 * acknowledgements and other kinds, and reaches its child detail lines through ASNDetailList. The
 * ORM reads and writes the private fields by name through the IObjectHelper indexer. Callers go
 * through the public properties instead, whose setters raise change notifications only when the
 * value really differs. Computed members fold the open detail lines into a flag or a
 * received-quantity total, and a static helper builds an SQL filter over a list of ASN IDs. Before
 * deletion, CanDeleteObject queries the ASN table so that a PO acknowledgement cannot be removed
 * while shipping notices remain for the same PO.
 */
using System;
using System.Data;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using Csla.WORMapper.Util;
using Csla.Validation;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using System.Linq;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// DefaultSort lists records by ASNID descending, while CompareTo below orders by the same ID
    /// ascending.
    /// </summary>
    [Serializable()]
    [DataObject(true)]
    [DefaultSort("ASNID", DefaultSortType.Descending)]
    public class ASN : PersistBase<ASN>, IActiveRecord, ICheckDeleteConstraint, Wilson.ORMapper.IObjectHelper, IComparable<ASN>
    {
        #region Constructors

        protected ASN()
        {
        }

        /// <summary>
        /// The parameterless constructor is protected, so code outside the class hierarchy creates
        /// instances through this overload, which forwards the change-tracking flag to PersistBase.
        /// </summary>
        public ASN( bool startTracking )
            : base( startTracking )
        {
        }

        #endregion

        #region Business Rules and Validation

        #region Referential Integrity

        /// <summary>
        /// Registers the relation to the ASNDetail table through the ASNID column with the
        /// DRT_REQUIRED rule. It is kept static and separate, so the instance override below only
        /// forwards to it.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            IMPLEMENT_RELATEDTABLEEX("ASNDetail", "ASNID", IntegrityRule.DRT_REQUIRED);
        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// A null RecordType is read as Unknown. So IsRecordType(ASNRecordType.Unknown) is true for
        /// a record with no type, and every other type check is false for it. The comparison is
        /// made on byte values.
        /// </summary>
        public bool IsRecordType( ASNRecordType recordType )
        {
            return (byte)recordType == RecordType.GetValueOrDefault( (byte)ASNRecordType.Unknown );
        }

        #endregion

        #endregion

        #region Properties

        #region ComputedProperties

        /// <summary>
        /// True when at least one child line reports Open status. Count walks the whole list rather
        /// than stopping at the first match.
        /// </summary>
        public bool OpenASNRecords
        {
            get
            {
                return ASNDetailList.Count(a => a.IsStatus(ASNDetailStatus.Open)) > 0;
            }
        }

        /// <summary>
        /// Sums RecdQuantity over open lines only and counts null as 0. For example, open lines
        /// with 3 and null plus a closed line with 5 give 3.
        /// </summary>
        public int CheckRecdQuantity()
        {
            return ASNDetailList.Where(a => a.IsStatus(ASNDetailStatus.Open)).Sum(a => a.RecdQuantity ?? 0);
        }

        /// <summary>
        /// Null or empty input returns an empty builder, so the caller gets no condition on the
        /// field. Otherwise the builder starts from strFieldName and gets either =42 for a single
        /// ID or IN (1,2,3) for several. Each element goes through AppendFormat with {0}, so the
        /// untyped list may hold any object.
        /// </summary>
        public static SQLFilterBuilder GetASNListFilter(IList asnIDList, string strFieldName)
        {
            if (asnIDList == null || asnIDList.Count < 1)
                return new SQLFilterBuilder();

            var sf = new SQLFilterBuilder(strFieldName);

            if (asnIDList.Count == 1)
                sf.AppendFormat("={0}", asnIDList[0]);

            else
            {
                sf.Append(" IN (");

                for (int n = 0; n < asnIDList.Count; n++)
                    sf.AppendFormat("{0},", asnIDList[n]);

                if (asnIDList.Count > 0)
                    sf.Remove(sf.Length - 1, 1);

                sf.Append(')');
            }

            return sf;
        }

        /// <summary>
        /// A record counts as active unless its type is Unknown or unset.
        /// </summary>
        bool IActiveRecord.IsActiveRecord
        {
            get
            {
                return !IsRecordType(ASNRecordType.Unknown);
            }
        }

        bool ICheckDeleteConstraint.CanDeleteObject( out string message )
        {
            //make sure we are not deleting a po ack with an associated asn
            bool blCanDelete;
            var sf = new SQLFilterBuilder();
            // Counts shipping-notice rows with this record's PONumber, and the subquery also
            // requires an acknowledgement row for that PO. The byte casts give the enum values in
            // the numeric form that RecordType holds.
            sf.AppendFormat( "SELECT COUNT(*) FROM ASN WHERE RECORDTYPE = {0} AND PONumber = {1} AND PONumber IN (SELECT PONUMBER FROM ASN WHERE RECORDTYPE = {2})",
                     (byte)ASNRecordType.AdvancedShippingNotice, PONumber, (byte)ASNRecordType.POAcknowledgement );
            // Runs the built text with the Parameters the builder collected.
            int nRecordsFound = SQLCommandScalarParamsEx<int>.ExecuteScalar( sf.GetFilterString(), (object[])sf.Parameters );
            // The count is computed for every record type, but only an acknowledgement is blocked
            // by it. For example, if PO 500 has an acknowledgement and two notices, the count is 2
            // and deleting the acknowledgement is refused, while deleting either notice passes
            // with an empty message.
            if (IsRecordType( ASNRecordType.POAcknowledgement ) && nRecordsFound > 0)
            {
                message = String.Format( "Please Delete all ASNs associated with PO '{0}' before deleting the PO Acknowledgement : '{1}'", PONumber, ASNID );
                blCanDelete = false;
            }
            else
            {
                message = string.Empty;
                blCanDelete = true;
            }
            return blCanDelete;
        }

        #endregion

        #region Persisted Properties

        /// <summary>
        /// DataObjectField(true, true) marks this as the primary key and identity column. The
        /// internal setter limits assignment to this assembly.
        /// </summary>
        [DataObjectField( true, true )]
        [ReadOnly( true )]
        [DisplayColumn( "ASN ID", (int)DisplayPriority.Seventh )]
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
                    // Every setter here follows this order: compare first, so an unchanged
                    // assignment raises nothing; pass the old value and backing-field name to
                    // OnPropertyChanging; write the field; then raise OnPropertyChanged.
                    OnPropertyChanging( "ASNID", _aSNID, "_aSNID" );
                    this._aSNID = value;
                    OnPropertyChanged( "ASNID" );
                }
            }
        }

        /// <summary>
        /// PO that this ASN applies to
        /// </summary>
        [DisplayColumn( "PO Seq.", (int)DisplayPriority.First )]
        public int? PONumber
        {
            get
            {
                return this._pONumber;
            }
            set
            {
                if( this._pONumber != value )
                {
                    OnPropertyChanging( "PONumber", _pONumber, "_pONumber" );
                    this._pONumber = value;
                    OnPropertyChanged( "PONumber" );
                }
            }
        }

        /// <summary>
        /// Date/Time that the ASN was imported
        /// </summary>
        [DisplayColumn( "Import Date", (int)DisplayPriority.Second )]
        public DateTime? ImportDate
        {
            get
            {
                return this._importDate;
            }
            set
            {
                if( this._importDate != value )
                {
                    OnPropertyChanging( "ImportDate", _importDate, "_importDate" );
                    this._importDate = value;
                    // The inequality test sees the incoming value before StripMilliseconds adjusts
                    // the field. OnPropertyChanged fires after that adjustment, so listeners
                    // observe the adjusted value.
                    Utilities.StripMilliseconds( ref _importDate );
                    OnPropertyChanged( "ImportDate" );
                }
            }
        }

        /// <summary>
        /// Filename of ASN -- Where ASN came from
        /// </summary>
        [DisplayColumn( "File Name", (int)DisplayPriority.Fifth )]
        public string FileName
        {
            get
            {
                return this._fileName;
            }
            set
            {
                if( this._fileName != value )
                {
                    OnPropertyChanging( "FileName", _fileName, "_fileName" );
                    this._fileName = value;
                    OnPropertyChanged( "FileName" );
                }
            }
        }

        /// <summary>
        /// Describes the contents of the file used to create an ASN object
        /// </summary>
        [DisplayColumn( "Record Type", (int)DisplayPriority.Third )]
        public byte? RecordType
        {
            get
            {
                return this._recordType;
            }
            set
            {
                if( this._recordType != value )
                {
                    OnPropertyChanging( "RecordType", _recordType, "_recordType" );
                    this._recordType = value;
                    OnPropertyChanged( "RecordType" );
                }
            }
        }

        /// <summary>
        /// Number of boxes shipped, as specified by the AdvancedShippingNotice File
        /// </summary>
        [DisplayColumn( "Box Count", (int)DisplayPriority.Sixth )]
        public int? BoxCount
        {
            get
            {
                return this._boxCount;
            }
            set
            {
                if( this._boxCount != value )
                {
                    OnPropertyChanging( "BoxCount", _boxCount, "_boxCount" );
                    this._boxCount = value;
                    OnPropertyChanged( "BoxCount" );
                }
            }
        }

        /// <summary>
        /// Comments associated with this ASN object
        /// </summary>
        public string Comments
        {
            get
            {
                return this._comments;
            }
            set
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
        /// As specified by the 1L1 line in the ASN 856
        /// </summary>
        [DisplayColumn( "Date Shipped", (int)DisplayPriority.Fourth )]
        public DateTime? DateShipped
        {
            get
            {
                return this._dateShipped;
            }
            set
            {
                if( this._dateShipped != value )
                {
                    OnPropertyChanging( "DateShipped", _dateShipped, "_dateShipped" );
                    this._dateShipped = value;
                    // Follows the same order as ImportDate: compare, store, StripMilliseconds,
                    // then notify.
                    Utilities.StripMilliseconds( ref _dateShipped );
                    OnPropertyChanged( "DateShipped" );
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

        /// <summary>
        /// Primary Packing List Number of ASN.
        /// </summary>
        public int? PackingListNumber
        {
            get
            {
                return _packingListNumber;
            }
            set
            {
                if( _packingListNumber != value )
                {
                    OnPropertyChanging( "PackingListNumber", _packingListNumber, "_packingListNumber" );
                    _packingListNumber = value;
                    OnPropertyChanged( "PackingListNumber" );
                }
            }
        }

        #endregion

        #region Relationship Properties

        /// <summary>
        /// Has no setter; the children come from GetRelatedChildList through the registered
        /// ASNDetailListProperty. OpenASNRecords and CheckRecdQuantity both read this list.
        /// </summary>
        [ReadOnly( true )]
        [Browsable( false )]
        public WORMapperBusinessListBase<ASNDETAIL> ASNDetailList
        {
            get
            {
                return GetRelatedChildList<ASNDETAIL>( ASNDetailListProperty);
            }
        }

        #endregion
        #endregion

        #region Standard Data Access

        /// <summary>
        /// The key value and the member name returned by GetPrimaryKeyMember must refer to the same
        /// field. The name must also match the indexer's case label.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return this._aSNID;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_aSNID";
        }

        /// <summary>
        /// Gives the mapper access to fields by backing-field name and bypasses the setters. On
        /// this path no change notifications fire and StripMilliseconds is not applied. An unknown
        /// name throws in both directions, so a new persisted field needs a case in the getter and
        /// the setter.
        /// </summary>
        object Wilson.ORMapper.IObjectHelper.this[string memberName]
        {
            get
            {
                switch( memberName )
                {
                    case "_aSNID":
                        return _aSNID;
                    case "_pONumber":
                        return _pONumber;
                    case "_importDate":
                        return _importDate;
                    case "_fileName":
                        return _fileName;
                    case "_recordType":
                        return _recordType;
                    case "_boxCount":
                        return _boxCount;
                    case "_comments":
                        return _comments;
                    case "_dateShipped":
                        return _dateShipped;
                    case "_shipmentNumber":
                        return _shipmentNumber;
                    case "_packingListNumber":
                        return _packingListNumber;
                    default:
                        throw new Exception( string.Format( "Mapping: IObjectHelper Get is missing member case {0}", memberName ) );
                }
            }
            set
            {
                // A null arriving during loading leaves the field at its current value. Outside
                // loading, null is stored, except that unboxing null to the non-nullable int for
                // _aSNID throws.
                if (value == null && IsLoading)
                    return;

                switch( memberName )
                {
                    case "_aSNID":
                        _aSNID = (int)value;
                        break;
                    case "_pONumber":
                        _pONumber = (int?)value;
                        break;
                    case "_importDate":
                        _importDate = (DateTime?)value;
                        break;
                    case "_fileName":
                        _fileName = (string)value;
                        break;
                    case "_recordType":
                        _recordType = (byte?)value;
                        break;
                    case "_boxCount":
                        _boxCount = (int?)value;
                        break;
                    case "_comments":
                        _comments = (string)value;
                        break;
                    case "_dateShipped":
                        _dateShipped = (DateTime?)value;
                        break;
                    case "_shipmentNumber":
                        _shipmentNumber = (int?)value;
                        break;
                    case "_packingListNumber":
                        _packingListNumber = (int?)value;
                        break;
                    default:
                        throw new Exception( string.Format( "Mapping: IObjectHelper Set is missing member case {0}", memberName ) );
                }
            }
        }

        /// <summary>
        /// Orders by ASNID ascending; for example, IDs 5 and 9 give -1, and equal IDs give 0.
        /// </summary>
        public int CompareTo( ASN other )
        {
            if( _aSNID == other._aSNID )
                return 0;
            else if( _aSNID > other._aSNID )
                return 1;

            return -1;
        }

        #endregion

        #region Init Fields

        /// <summary>
        /// Static registration of the child-list property; ASNDetailList passes this object to
        /// GetRelatedChildList.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<ASNDETAIL>> ASNDetailListProperty =
            RegisterProperty<WORMapperBusinessListBase<ASNDETAIL>>( new PropertyInfo<WORMapperBusinessListBase<ASNDETAIL>>( "ASNDetailList" ) );
        #endregion

        #region Private (Instance) Fields

        /// <summary>
        /// These field names match the string keys used by the indexer, OnPropertyChanging and
        /// GetPrimaryKeyMember, so renaming one means updating all of them.
        /// </summary>
        private int _aSNID;
        private int? _pONumber;
        private DateTime? _importDate;
        private string _fileName;
        private byte? _recordType;
        private int? _boxCount;
        private string _comments;
        private DateTime? _dateShipped;
        private int? _shipmentNumber;
        private int? _packingListNumber;
        #endregion
    }
}
