/*
 * Maps one site transfer row of the warehouse database ("WH" database key) to an editable CSLA
 * business object with validation rules. Each public property wraps a private field. The property
 * sets the field and raises change notifications around it, and date setters also trim
 * milliseconds. The IObjectHelper indexer, keyed by private field name, reads and writes those
 * same fields directly, without setters or notifications; field values come in through this path.
 * Validation requires certain values and checks each given site number against a site profile
 * cache. The static constructor sets the schema category before the type's first use.
 */
namespace ValviVik.CribMaster.Data
{
#region Using directives

using ValviVik.CribMaster.Util;
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.ComponentModel;
using Csla;
using Csla.Core;
using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Validation;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
 
#endregion
	
	/// <summary>
	/// Object representation of table '<see cref="SITETRANSFERS"/>'.
	/// </summary>
	[PermissionAttribute(PermissionType.View, "Misc:Data Warehouse Access")]
    [PermissionAttribute( PermissionType.Add )]
    [PermissionAttribute( PermissionType.Delete )]
    [PermissionAttribute( PermissionType.Edit )]
	[DatabaseKey("WH")]
	[DataObject(true)]
	[Serializable]
	public class SiteTransfers : PersistBase<SiteTransfers>, IObjectHelper, IComparable<SiteTransfers>	
	{
		#region Class initializers
         /// <summary>
        /// static constructor used to set the schema category for all of the site transfer information
        /// </summary> 
        static SiteTransfers()
        {
          // Static fields of a generic type are separate for each type argument, so this sets the
          // category for RetrieveBase<SiteTransfers> only. It runs once, before the first
          // SiteTransfers instance is created or a static member of it is accessed.
          RetrieveBase<SiteTransfers>._SchemaCategory = SchemaCategory.WH;
        }
		#endregion
		
        /// <summary>
        /// A null status is read as 0, so an empty column matches any TransferStatuses member whose
        /// value is 0. The comparison is on byte values, because the column is a nullable tinyint.
        /// </summary>
        public bool IsFromSiteStatus( TransferStatuses nStatus )
        {
            return this.FromSiteTransferStatus.GetValueOrDefault( (byte)0 ) == (byte)nStatus;
        }
        /// <summary>
        /// Same test as IsFromSiteStatus, applied to the destination site's status. A null status
        /// is treated as 0 here too.
        /// </summary>
        public bool IsToSiteStatus( TransferStatuses nStatus )
        {
            return this.ToSiteTransferStatus.GetValueOrDefault( (byte)0 ) == (byte)nStatus;
        }
        
		protected override void AddBusinessRules()
		{
			// Base rules are registered first, and the rules below are added after them for the
			// named properties.
			base.AddBusinessRules();
            // CINo is a non-nullable int whose default is 0, so a fresh object never holds null
            // here; the rule has to judge the value itself.
            ValidationRules.AddRule(CustomRules.NonZeroForeignKeyValue, "CINo");
            // The three site numbers are nullable ints, so this generic rule is needed to require
            // that a value is present.
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<int>, "OriginatingSiteNo");
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<int>, "FromSiteNo");
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<int>, "ToSiteNo");
            // RequestorID is documented as NOT NULL. CSLA's StringRequired rule fails on a null or
            // empty string.
            ValidationRules.AddRule(CommonRules.StringRequired, "RequestorID");
            // ValidateSiteNo passes a null site number. A missing FromSiteNo or ToSiteNo is
            // therefore reported only by the required rule above, not a second time.
            ValidationRules.AddRule<SiteTransfers>(ValidateSiteNo, "FromSiteNo");
            ValidationRules.AddRule<SiteTransfers>( ValidateSiteNo, "ToSiteNo" );
            
		}
        /// <summary>
        /// Reads the property named by the rule, looks the site number up in the site profile
        /// cache, and fails when nothing is cached for it. Example: ToSiteNo = 7 with no cached
        /// profile sets the description from IDS_MSG_RECORDNOTFOUND using "SiteProfile", the
        /// property's name and 7, then returns false. A null number, or a property not typed int?,
        /// passes.
        /// </summary>
        protected static bool ValidateSiteNo(SiteTransfers target, RuleArgs e)
        {
            bool bIsValid = true;
            // The value is read by reflection from e.PropertyName, so this one method serves both
            // FromSiteNo and ToSiteNo.
            int? nSiteNo = ValviVik.CribMaster.Util.ReflectHelper.GetPropertyValue(target, e.PropertyName) as int?;
            if (nSiteNo.HasValue &&
                (null == DW.SiteProfile.SiteProfileCache.ReadCache(nSiteNo.GetValueOrDefault())))
            {
                // The formatted message becomes the broken-rule description that CSLA shows for
                // this property.
                e.Description = string.Format(Csla.WORMapper.Properties.Resources.IDS_MSG_RECORDNOTFOUND, typeof(SiteProfile).Name, RuleArgs.GetPropertyName(e), nSiteNo); ;
                bIsValid = false;
            }

            return bIsValid;
        }

		#region Properties
		#region SiteTransferNo
		/// <summary>
		/// Table column SITETRANSFERNO: PK int NOT NULL
		/// </summary>
        [DataObjectField( true, true )]
		public int SiteTransferNo
		{
			get { return _siteTransferNo; }
			set
			{
				// The equality check skips both notifications when the value is unchanged.
				// OnPropertyChanging gets the old value and the backing field's name, the same
				// name the IObjectHelper indexer uses as its key.
				if (_siteTransferNo != value)
				{
					OnPropertyChanging("SiteTransferNo", _siteTransferNo, "_siteTransferNo");
					_siteTransferNo = value;
					OnPropertyChanged("SiteTransferNo");
				}
			}
		}
		#endregion
		#region CINo
		/// <summary>
		/// Table column CINO: FK FK_SITETRANSFERS_REFERENCE_CABINETINFO int NOT NULL
		/// </summary>
		public int CINo
		{
			get { return _cINo; }
			set
			{
				if (_cINo != value)
				{
					OnPropertyChanging("CINo", _cINo, "_cINo");
					_cINo = value;
					OnPropertyChanged("CINo");
				}
			}
		}
		#endregion
		#region QtyRequested
		/// <summary>
		/// Table column QTYREQUESTED: int NULL
		/// </summary>
		public int? QtyRequested
		{
			get { return _qtyRequested; }
			set
			{
				// Lifted nullable comparison: going from null to 0, or from 0 to null, counts as a
				// change and raises both notifications.
				if (_qtyRequested != value)
				{
					OnPropertyChanging("QtyRequested", _qtyRequested, "_qtyRequested");
					_qtyRequested = value;
					OnPropertyChanged("QtyRequested");
				}
			}
		}
		#endregion
		#region QtyActual
		/// <summary>
		/// Table column QTYACTUAL: int NULL
		/// </summary>
		public int? QtyActual
		{
			get { return _qtyActual; }
			set
			{
				if (_qtyActual != value)
				{
					OnPropertyChanging("QtyActual", _qtyActual, "_qtyActual");
					_qtyActual = value;
					OnPropertyChanged("QtyActual");
				}
			}
		}
		#endregion
		#region QtyMinAccepted
		/// <summary>
		/// Table column QTYMINACCEPTED: int NULL
		/// </summary>
		public int? QtyMinAccepted
		{
			get { return _qtyMinAccepted; }
			set
			{
				if (_qtyMinAccepted != value)
				{
					OnPropertyChanging("QtyMinAccepted", _qtyMinAccepted, "_qtyMinAccepted");
					_qtyMinAccepted = value;
					OnPropertyChanged("QtyMinAccepted");
				}
			}
		}
		#endregion
		#region DateCreated
		/// <summary>
		/// Table column DATECREATED: datetime NULL
		/// </summary>
		public DateTime? DateCreated
		{
			get { return _dateCreated; }
			set
			{
				if (_dateCreated != value)
				{
					OnPropertyChanging("DateCreated", _dateCreated, "_dateCreated");
					_dateCreated = value;
					// The trim runs on the field after assignment. The check above compares the
					// untrimmed value, so setting 10:00:00.500 over a stored 10:00:00 still raises
					// notifications, and 10:00:00 is stored again.
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds( ref _dateCreated );
					OnPropertyChanged("DateCreated");
				}
			}
		}
		#endregion
		#region DateApproved
		/// <summary>
		/// Table column DATEAPPROVED: datetime NULL
		/// </summary>
		public DateTime? DateApproved
		{
			get { return _dateApproved; }
			set
			{
				if (_dateApproved != value)
				{
					OnPropertyChanging("DateApproved", _dateApproved, "_dateApproved");
					_dateApproved = value;
					// Same trim as DateCreated, so values read back never carry milliseconds even
					// when the caller passed them.
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds( ref _dateApproved );
					OnPropertyChanged("DateApproved");
				}
			}
		}
		#endregion
		#region DateInitiated
		/// <summary>
		/// Table column DATEINITIATED: datetime NULL
		/// </summary>
		public DateTime? DateInitiated
		{
			get { return _dateInitiated; }
			set
			{
				if (_dateInitiated != value)
				{
					OnPropertyChanging("DateInitiated", _dateInitiated, "_dateInitiated");
					_dateInitiated = value;
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds( ref _dateInitiated );
					OnPropertyChanged("DateInitiated");
				}
			}
		}
		#endregion
		#region DateCompleted
		/// <summary>
		/// Table column DATECOMPLETED: datetime NULL
		/// </summary>
		public DateTime? DateCompleted
		{
			get { return _dateCompleted; }
			set
			{
				if (_dateCompleted != value)
				{
					OnPropertyChanging("DateCompleted", _dateCompleted, "_dateCompleted");
					_dateCompleted = value;
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds( ref _dateCompleted );
					OnPropertyChanged("DateCompleted");
				}
			}
		}
		#endregion
		#region ApproverID
		/// <summary>
		/// Table column APPROVERID: varchar(16) NULL
		/// </summary>
		public string ApproverID
		{
			get { return _approverID; }
			set
			{
				// String != compares contents, so assigning an equal but different string instance
				// raises no notifications.
				if (_approverID != value)
				{
					OnPropertyChanging("ApproverID", _approverID, "_approverID");
					_approverID = value;
					OnPropertyChanged("ApproverID");
				}
			}
		}
		#endregion
		#region ToSiteNo
		/// <summary>
		/// Table column TOSITENO: int NULL
		/// </summary>
		public int? ToSiteNo
		{
			get { return _toSiteNo; }
			set
			{
				if (_toSiteNo != value)
				{
					OnPropertyChanging("ToSiteNo", _toSiteNo, "_toSiteNo");
					_toSiteNo = value;
					OnPropertyChanged("ToSiteNo");
				}
			}
		}
		#endregion
		#region ToCrib
		/// <summary>
		/// Table column TOCRIB: int NULL
		/// </summary>
		public int? ToCrib
		{
			get { return _toCrib; }
			set
			{
				if (_toCrib != value)
				{
					OnPropertyChanging("ToCrib", _toCrib, "_toCrib");
					_toCrib = value;
					OnPropertyChanged("ToCrib");
				}
			}
		}
		#endregion
		#region ToCribBin
		/// <summary>
		/// Table column TOCRIBBIN: varchar(10) NULL
		/// </summary>
		public string ToCribBin
		{
			// The bin is stored as given. No length check against the varchar(10) column is done
			// here.
			get { return _toCribBin; }
			set
			{
				if (_toCribBin != value)
				{
					OnPropertyChanging("ToCribBin", _toCribBin, "_toCribBin");
					_toCribBin = value;
					OnPropertyChanged("ToCribBin");
				}
			}
		}
		#endregion
		#region FromSiteNo
		/// <summary>
		/// Table column FROMSITENO: int NULL
		/// </summary>
		public int? FromSiteNo
		{
			get { return _fromSiteNo; }
			set
			{
				if (_fromSiteNo != value)
				{
					OnPropertyChanging("FromSiteNo", _fromSiteNo, "_fromSiteNo");
					_fromSiteNo = value;
					OnPropertyChanged("FromSiteNo");
				}
			}
		}
		#endregion
		#region FromCrib
		/// <summary>
		/// Table column FROMCRIB: int NULL
		/// </summary>
		public int? FromCrib
		{
			get { return _fromCrib; }
			set
			{
				if (_fromCrib != value)
				{
					OnPropertyChanging("FromCrib", _fromCrib, "_fromCrib");
					_fromCrib = value;
					OnPropertyChanged("FromCrib");
				}
			}
		}
		#endregion
		#region FromCribBin
		/// <summary>
		/// Table column FROMCRIBBIN: varchar(10) NULL
		/// </summary>
		public string FromCribBin
		{
			get { return _fromCribBin; }
			set
			{
				if (_fromCribBin != value)
				{
					OnPropertyChanging("FromCribBin", _fromCribBin, "_fromCribBin");
					_fromCribBin = value;
					OnPropertyChanged("FromCribBin");
				}
			}
		}
		#endregion
		#region OriginatingSiteNo
		/// <summary>
		/// Table column ORIGINATINGSITENO: int NULL
		/// </summary>
		public int? OriginatingSiteNo
		{
			get { return _originatingSiteNo; }
			set
			{
				if (_originatingSiteNo != value)
				{
					OnPropertyChanging("OriginatingSiteNo", _originatingSiteNo, "_originatingSiteNo");
					_originatingSiteNo = value;
					OnPropertyChanged("OriginatingSiteNo");
				}
			}
		}
		#endregion
		#region FromSiteTransferStatus
		/// <summary>
		/// Table column FROMSITETRANSFERSTATUS: tinyint NULL
		/// </summary>
		public byte? FromSiteTransferStatus
		{
			get { return _fromSiteTransferStatus; }
			set
			{
				if (_fromSiteTransferStatus != value)
				{
					OnPropertyChanging("FromSiteTransferStatus", _fromSiteTransferStatus, "_fromSiteTransferStatus");
					_fromSiteTransferStatus = value;
					OnPropertyChanged("FromSiteTransferStatus");
				}
			}
		}
		#endregion
		#region ToSiteTransferStatus
		/// <summary>
		/// Table column TOSITETRANSFERSTATUS: tinyint NULL
		/// </summary>
		public byte? ToSiteTransferStatus
		{
			get { return _toSiteTransferStatus; }
			set
			{
				if (_toSiteTransferStatus != value)
				{
					OnPropertyChanging("ToSiteTransferStatus", _toSiteTransferStatus, "_toSiteTransferStatus");
					_toSiteTransferStatus = value;
					OnPropertyChanged("ToSiteTransferStatus");
				}
			}
		}
		#endregion
		#region RecordType
		/// <summary>
		/// Table column RECORDTYPE: tinyint NULL
		/// </summary>
		public byte? RecordType
		{
			get { return _recordType; }
			set
			{
				if (_recordType != value)
				{
					OnPropertyChanging("RecordType", _recordType, "_recordType");
					_recordType = value;
					OnPropertyChanged("RecordType");
				}
			}
		}
		#endregion
		#region RequestorID
		/// <summary>
		/// Table column REQUESTORID: FK FK_SITETRANSFERS_REFERENCE_EMPLOYEE varchar(16) NOT NULL
		/// </summary>
		public string RequestorID
		{
			get { return _requestorID; }
			set
			{
				if (_requestorID != value)
				{
					OnPropertyChanging("RequestorID", _requestorID, "_requestorID");
					_requestorID = value;
					OnPropertyChanged("RequestorID");
				}
			}
		}
		#endregion
		#region FromSiteSyncTime
		/// <summary>
		/// Table column FROMSITESYNCTIME: datetime NULL
		/// </summary>
		public DateTime? FromSiteSyncTime
		{
			get { return _fromSiteSyncTime; }
			set
			{
				if (_fromSiteSyncTime != value)
				{
					OnPropertyChanging("FromSiteSyncTime", _fromSiteSyncTime, "_fromSiteSyncTime");
					_fromSiteSyncTime = value;
					// The sync times are trimmed the same way as the other dates, so a value read
					// back may differ from the value assigned.
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds( ref _fromSiteSyncTime );
					OnPropertyChanged("FromSiteSyncTime");
				}
			}
		}
		#endregion
		#region ToSiteSyncTime
		/// <summary>
		/// Table column TOSITESYNCTIME: datetime NULL
		/// </summary>
		public DateTime? ToSiteSyncTime
		{
			get { return _toSiteSyncTime; }
			set
			{
				if (_toSiteSyncTime != value)
				{
					OnPropertyChanging("ToSiteSyncTime", _toSiteSyncTime, "_toSiteSyncTime");
					_toSiteSyncTime = value;
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds( ref _toSiteSyncTime );
					OnPropertyChanged("ToSiteSyncTime");
				}
			}
		}
		#endregion
		#region LastModifiedTime
		/// <summary>
		/// Table column LASTMODIFIEDTIMESTAMP: datetime NULL
		/// </summary>
		public DateTime? LastModifiedTime
		{
			get { return _lastModifiedTime; }
			set
			{
				if (_lastModifiedTime != value)
				{
					OnPropertyChanging("LastModifiedTime", _lastModifiedTime, "_lastModifiedTime");
					_lastModifiedTime = value;
					// Trimmed like the other timestamps. The property is named LastModifiedTime,
					// while the documented column is LASTMODIFIEDTIMESTAMP.
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds( ref _lastModifiedTime );
					OnPropertyChanged("LastModifiedTime");
				}
			}
		}
		#endregion
		#region SerialID
		/// <summary>
		/// Table column SERIALID: FK FK_SITETRANSFERS_ON_SERIALID varchar(16) NULL
		/// </summary>
		public string SerialID
		{
			get { return _serialID; }
			set
			{
				if (_serialID != value)
				{
					OnPropertyChanging("SerialID", _serialID, "_serialID");
					_serialID = value;
					OnPropertyChanged("SerialID");
				}
			}
		}
		#endregion
		#region SyncGeneration
		/// <summary>
		/// Table column SyncGeneration: int NULL
		/// </summary>
		public int? SyncGeneration
		{
			get { return _syncGeneration; }
			set
			{
				if (_syncGeneration != value)
				{
					OnPropertyChanging("SyncGeneration", _syncGeneration, "_syncGeneration");
					_syncGeneration = value;
					OnPropertyChanged("SyncGeneration");
				}
			}
		}
		#endregion
		#region SiteTransferBatchID
		/// <summary>
		/// Table column SITETRANSFERBATCHID: int NULL
		/// </summary>
		public int? SiteTransferBatchID
		{
			get { return _siteTransferBatchID; }
			set
			{
				if (_siteTransferBatchID != value)
				{
					OnPropertyChanging("SiteTransferBatchID", _siteTransferBatchID, "_siteTransferBatchID");
					_siteTransferBatchID = value;
					OnPropertyChanged("SiteTransferBatchID");
				}
			}
		}
		#endregion
        #region FromSiteName
        /// <summary>
        /// Name of the FROM site
        /// </summary>
        public string FromSiteName
        {
            // There is no setter. The value reaches the object only through the IObjectHelper
            // indexer case "_fromSiteName".
            get { return _fromSiteName; }
        }
        #endregion
        #region ToSiteName
        /// <summary>
        /// Name of the TO site
        /// </summary>
        public string ToSiteName
        {
            // Read-only like FromSiteName, and filled only through the indexer case "_toSiteName".
            get { return _toSiteName; }
        }
        #endregion
		#endregion
        /// <summary>
        /// The protected parameterless constructor keeps outside code from using new() without
        /// arguments.
        /// </summary>
        protected SiteTransfers() { /* require use of factory methods */ }
        /// <summary>
        /// The flag is passed straight to the base class constructor, and this class does nothing
        /// further with it.
        /// </summary>
        public SiteTransfers(bool startTracking)
            : base(startTracking)
        {
            // nothing to do
        }

        /// <summary>
        /// Returns the key boxed as an int, taken from the same field CompareTo orders by.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _siteTransferNo;
        }
		#region Object Mapping
		/// <summary>
		/// Reference to the member name of the primary key.
		/// <remarks>Returns <see cref="string"/></remarks>
		/// </summary>
        protected override string GetPrimaryKeyMember()
        {
          // The string must match the indexer's case label "_siteTransferNo" exactly. A mismatch
          // makes key access reach the default branch and throw.
          return "_siteTransferNo";
        }

		/// <summary>
		/// Field names are the keys here, not property or column names. Each case must match a
		/// backing field name used in OnPropertyChanging. Adding a field means adding a case to
		/// both get and set, or access throws.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{ 
			get 
			{
				// Nullable fields without a value box to null, so callers get null rather than a
				// default number.
				switch (memberName)
				{
					case "_siteTransferNo":
						return _siteTransferNo;
					case "_cINo":
						return _cINo;
					case "_qtyRequested":
						return _qtyRequested;
					case "_qtyActual":
						return _qtyActual;
					case "_qtyMinAccepted":
						return _qtyMinAccepted;
					case "_dateCreated":
						return _dateCreated;
					case "_dateApproved":
						return _dateApproved;
					case "_dateInitiated":
						return _dateInitiated;
					case "_dateCompleted":
						return _dateCompleted;
					case "_approverID":
						return _approverID;
					case "_toSiteNo":
						return _toSiteNo;
					case "_toCrib":
						return _toCrib;
					case "_toCribBin":
						return _toCribBin;
					case "_fromSiteNo":
						return _fromSiteNo;
					case "_fromCrib":
						return _fromCrib;
					case "_fromCribBin":
						return _fromCribBin;
					case "_originatingSiteNo":
						return _originatingSiteNo;
					case "_fromSiteTransferStatus":
						return _fromSiteTransferStatus;
					case "_toSiteTransferStatus":
						return _toSiteTransferStatus;
					case "_recordType":
						return _recordType;
					case "_requestorID":
						return _requestorID;
					case "_fromSiteSyncTime":
						return _fromSiteSyncTime;
					case "_toSiteSyncTime":
						return _toSiteSyncTime;
					case "_lastModifiedTime":
						return _lastModifiedTime;
					case "_serialID":
						return _serialID;
					case "_syncGeneration":
						return _syncGeneration;
					case "_siteTransferBatchID":
						return _siteTransferBatchID;
					case "_fromSiteName":
						return _fromSiteName;
					case "_toSiteName":
						return _toSiteName;

					default: 
						// An unknown member name throws a plain Exception whose message includes
						// the name, instead of returning null.
						string msg = string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName);
						throw new Exception(msg);
				}
			}
			set
			{ 
                // While loading, null values are ignored, so the field keeps what it had: null for
                // nullable and string fields, 0 for _siteTransferNo and _cINo. Outside loading, a
                // null reaching an int case fails on unboxing and throws NullReferenceException.
                if( value == null && this.IsLoading ) return;

				switch (memberName)
				{
					case "_siteTransferNo":
						// Unboxing needs a boxed int exactly. A boxed long or short would throw
						// InvalidCastException.
						_siteTransferNo = (int)value;
						break;
					case "_cINo":
						_cINo = (int)value;
						break;
					case "_qtyRequested":
						// A nullable cast accepts either a boxed int or null, so an empty column
						// can be stored here outside loading too.
						_qtyRequested = (int?)value;
						break;
					case "_qtyActual":
						_qtyActual = (int?)value;
						break;
					case "_qtyMinAccepted":
						_qtyMinAccepted = (int?)value;
						break;
					case "_dateCreated":
						_dateCreated = (DateTime?)value;
						break;
					case "_dateApproved":
						_dateApproved = (DateTime?)value;
						break;
					case "_dateInitiated":
						_dateInitiated = (DateTime?)value;
						break;
					case "_dateCompleted":
						_dateCompleted = (DateTime?)value;
						break;
					case "_approverID":
						_approverID = (string)value;
						break;
					case "_toSiteNo":
						_toSiteNo = (int?)value;
						break;
					case "_toCrib":
						_toCrib = (int?)value;
						break;
					case "_toCribBin":
						_toCribBin = (string)value;
						break;
					case "_fromSiteNo":
						_fromSiteNo = (int?)value;
						break;
					case "_fromCrib":
						_fromCrib = (int?)value;
						break;
					case "_fromCribBin":
						_fromCribBin = (string)value;
						break;
					case "_originatingSiteNo":
						_originatingSiteNo = (int?)value;
						break;
					case "_fromSiteTransferStatus":
						// SqlClient returns tinyint columns as byte, which matches this unboxing
						// cast. A boxed int would throw.
						_fromSiteTransferStatus = (byte?)value;
						break;
					case "_toSiteTransferStatus":
						_toSiteTransferStatus = (byte?)value;
						break;
					case "_recordType":
						_recordType = (byte?)value;
						break;
					case "_requestorID":
						_requestorID = (string)value;
						break;
					case "_fromSiteSyncTime":
						_fromSiteSyncTime = (DateTime?)value;
						break;
					case "_toSiteSyncTime":
						_toSiteSyncTime = (DateTime?)value;
						break;
					case "_lastModifiedTime":
						_lastModifiedTime = (DateTime?)value;
						break;
					case "_serialID":
						_serialID = (string)value;
						break;
					case "_syncGeneration":
						_syncGeneration = (int?)value;
						break;
					case "_siteTransferBatchID":
						_siteTransferBatchID = (int?)value;
						break;
					case "_fromSiteName":
						// This is the only place the two site names are written, since their
						// properties have no setters.
						_fromSiteName = (string)value;
						break;
					case "_toSiteName":
						_toSiteName = (string)value;
						break;
					default: 
						string msg = string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName);
						// An unknown name on set throws the same way as on get, so no value is
						// silently dropped.
						throw new Exception(msg);
				}
			}
		}

        #endregion
		#region Fields
		/// <summary>
		/// Holds the primary key that GetPrimaryKeyValue, GetPrimaryKeyMember and CompareTo rely
		/// on.
		/// </summary>
		private int _siteTransferNo;
		private int _cINo;
		private int? _qtyRequested;
		private int? _qtyActual;
		private int? _qtyMinAccepted;
		private DateTime? _dateCreated;
		private DateTime? _dateApproved;
		private DateTime? _dateInitiated;
		private DateTime? _dateCompleted;
		private string _approverID;
		private int? _toSiteNo;
		private int? _toCrib;
		private string _toCribBin;
		private int? _fromSiteNo;
		private int? _fromCrib;
		private string _fromCribBin;
		private int? _originatingSiteNo;
		private byte? _fromSiteTransferStatus;
		private byte? _toSiteTransferStatus;
		private byte? _recordType;
		private string _requestorID;
		private DateTime? _fromSiteSyncTime;
		private DateTime? _toSiteSyncTime;
		private DateTime? _lastModifiedTime;
		private string _serialID;
		private int? _syncGeneration;
		private int? _siteTransferBatchID;
        /// <summary>
        /// Unlike the fields above, these two have no table-column comment and no property setter.
        /// They are written only by the indexer.
        /// </summary>
        private string _fromSiteName;
        private string _toSiteName;
		#endregion

        /// <summary>
        /// Orders ascending by SiteTransferNo: 5 against 9 returns -1, 9 against 5 returns 1, and
        /// equal numbers return 0. Comparing instead of subtracting avoids int overflow, for
        /// example int.MinValue minus 1. A null argument throws NullReferenceException.
        /// </summary>
        public int CompareTo(SiteTransfers other)
        {
          return _siteTransferNo == other._siteTransferNo ? 0 : 
            _siteTransferNo > other._siteTransferNo ? 1 : -1;  
        }
    }
}
