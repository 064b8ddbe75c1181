/*
 * Maps one batch-log row to a tracked business object whose fields the ORM reads and writes by
 * field name through the IObjectHelper indexer, while other code goes through properties that
 * raise changing and changed events. Static helpers count or load the unreconciled rows, which are
 * those with a status of null, 0 or 2, either across all rows or for one home crib. IsStatus and
 * IsActiveRecord read the same status field and treat null as 0. Two orderings are offered:
 * CompareForTransactionOrder sorts by transaction date and then by log number, and CompareTo sorts
 * by log number alone. The class attributes tie viewing, saving and editing to one permission
 * name.
 */
#region Using Directives

using System;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

#endregion


namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Business object for CRIB_BATCH_LOG
	/// </summary>
   [PermissionAttribute(PermissionType.View, "Transaction:Batch Transactions")]
   [PermissionAttribute(PermissionType.View, "Transaction:Batch Transactions")]
   [PermissionAttribute(PermissionType.Save, "Transaction:Batch Transactions")]
   [PermissionAttribute(PermissionType.Edit, "Transaction:Batch Transactions")]
   [Serializable()]
   [System.ComponentModel.DataObject(true)]
    public class BatchLog : PersistBase<BatchLog>, IBatchId, IUserValuePrefix, IActiveRecord, Wilson.ORMapper.IObjectHelper, IComparable<BatchLog>
	{
		#region Static

        /// <summary>
        /// Transaction mode codes kept as string constants, so any check against a mode has to
        /// match this exact text.
        /// </summary>
        public const string TRANS_ISSUE = "ISSUE";
        public const string TRANS_BULK = "BULK";
        public const string TRANS_RETURN = "RETUR";
        public const string TRANS_RETURNNEW = "RETNE";
        public const string TRANS_RETURNCALIBRATION = "RETCA";
        public const string TRANS_RETURNSCRAP = "RETSC";
        public const string TRANS_RETURNUNUSABLE = "RETUN";
        public const string TRANS_COUNT = "COUNT";
        public const string TRANS_TRANSFER = "TRANS";
        public const string TRANS_TRACK = "TRACK";
        public const string TRANS_STOCK = "STOCK";
        public const string TRANS_RECEIVE = "RECVE";
        public const string TRANS_ADJUST = "ADJUST";

        /// <summary>
        /// Returns a count of the Unreconciled Transaction
        /// (those without a Status code)
        /// </summary>
        /// <returns></returns>
        public static int GetUnreconciledBatchTransactionsCount()
        {
            // Unreconciled means status 0 or 2. This filter is repeated in the other three queries
            // and must stay in step with IsActiveRecord. Rows whose status is null in the database
            // match this SQL too, as IsActiveRecord treats a null status as 0.
            return Count("BATCHSTATUSCODE IS NULL OR BATCHSTATUSCODE = 0 OR BATCHSTATUSCODE = 2");
        }
        /// <summary>
        /// Returns a count of the Unreconciled Transaction
        /// (those without a Status code) for the given crib
        /// </summary>
        /// <returns></returns>
        public static int GetUnreconciledBatchTransactionsCount(int crib)
        {
            // The parentheses matter because AND binds tighter than OR: without them only the
            // status 2 rows would be limited to the crib. For crib 3 the filter ends in "AND
            // BATCHHOMECRIB = 3", so it matches on the home crib column, not on the crib column.
            return Count(String.Format("(BATCHSTATUSCODE IS NULL OR BATCHSTATUSCODE = 0 OR BATCHSTATUSCODE = 2) AND BATCHHOMECRIB = {0}", crib));
        }
        /// <summary>
        /// Returns the Unreconciled Transactions
        /// (those without a Status code)
        /// </summary>
        /// <returns></returns>
        public static WORMapperBusinessListBase<BatchLog> GetUnreconciledBatchTransactions()
        {
            // Uses the same status filter as the count overload, so the size of this list should
            // agree with GetUnreconciledBatchTransactionsCount() read at the same moment.
            return GetList("BATCHSTATUSCODE IS NULL OR BATCHSTATUSCODE = 0 OR BATCHSTATUSCODE = 2");
        }
        /// <summary>
        /// Returns the Unreconciled Transactions
        /// (those without a Status code) with the given crib
        /// </summary>
        /// <returns></returns>
        public static WORMapperBusinessListBase<BatchLog> GetUnreconciledBatchTransactions(int crib)
        {
            // Unlike the count overload, this does not format the string here. It hands the {0}
            // placeholder and the crib to GetList, with string.Empty as the middle argument.
            return GetList("(BATCHSTATUSCODE IS NULL OR BATCHSTATUSCODE = 0 OR BATCHSTATUSCODE = 2) AND BATCHHOMECRIB = {0}", string.Empty, crib);
        }

        /// <summary>
        /// A null status is compared as 0, so a row with no status matches whichever
        /// BatchStatusCode member has the value 0. For example, null against a member worth 2 gives
        /// 0 == 2, which is false.
        /// </summary>
        public bool IsStatus(BatchStatusCode status)
        {
            return (this.BatchStatusCode ?? 0) == (int)status;
        }

        /// <summary>
        /// Returns a negative, zero or positive value, like Comparison&lt;BatchLog&gt;, so it can
        /// be passed to a list sort. Dates count only when both rows have one, so a row without a
        /// date is ordered against any other row by log number alone.
        /// </summary>
        public static int CompareForTransactionOrder(BatchLog b1, BatchLog b2)
        {
            int ret = 0;

            // Check transaction date
            if (b1.BatchTransDate.HasValue && b2.BatchTransDate.HasValue)
            {
                // Dates set through the property lose their milliseconds, so two transactions in
                // the same second compare equal here. Example: both dates at 10:00:00, log numbers
                // 5 and 3, gives 0 here, then 5 compared with 3 is positive, so the row numbered 3
                // sorts first.
                ret = b1.BatchTransDate.Value.CompareTo(b2.BatchTransDate.Value);
            }

            // Check batch log no (sequence)
            if (ret == 0) ret = b1.BatchLogNo.CompareTo(b2.BatchLogNo);

            // Return result
            return ret;
        }
		#endregion

		#region Collection Light Weight Descriptions

		/// <summary>
		/// One lookup object per name property, built on first read and then reused. Each one asks
		/// the EMPLOYEE type for its "Name" value.
		/// </summary>
		private LightWeightDescription<EMPLOYEE> _employeeDescription;
		private LightWeightDescription<EMPLOYEE> _issuedToDescription;

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public string EmployeeName
		{
			get 
			{
				// Created lazily on the first read of EmployeeName, so building a BatchLog that is
				// never displayed costs no lookup setup.
				if ( _employeeDescription == null )
				    _employeeDescription = new LightWeightDescription<EMPLOYEE>("Name");
				
				
				// The lookup uses the current _batchEmployee value on every read, so the name
				// follows later changes to BatchEmployee even though the lookup object is cached.
				return _employeeDescription.GetDescription(_batchEmployee);  
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public string IssuedToName
		{
			get 
			{
				// Same lazy creation as for EmployeeName, kept in a separate field so the two
				// lookups stay independent.
				if ( _issuedToDescription == null )
				    _issuedToDescription = new LightWeightDescription<EMPLOYEE>("Name");

				                
				// Looks up by the current _batchIssuedTo code, so the result follows later changes
				// to BatchIssuedTo.
				return _issuedToDescription.GetDescription(_batchIssuedTo);  
			}
		}
		#endregion

		/// <summary>
		/// Allows this business object to be used by those controls that crud
		/// against BatchId column
		/// </summary>
		public int? BatchId
		{
			// An alias with no storage of its own. Writing through it goes through the internal
			// BatchLogBatchId setter, so the same change events fire under the BatchLogBatchId
			// name.
			get { return BatchLogBatchId; }
			set { BatchLogBatchId = value; }
		}

        #region IUserValuePrefix Members

        string IUserValuePrefix.UserValuePrefix
        {
            // A fixed prefix, returned only through the interface, so code holding a plain
            // BatchLog reference cannot see it.
            get { return "Batch"; }
        }

        #endregion

        #region IActiveRecord Members

        public bool IsActiveRecord
        {
            get
            {
                // A null status counts as 0 here, as in IsStatus. The second test is a lifted
                // comparison that is false for null. Examples: null gives true, 2 gives true, 1
                // gives false. This rule must match the SQL filters above.
                return ((BatchStatusCode ?? 0) == 0 || BatchStatusCode == 2);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The ORM indexer and the OnPropertyChanging calls refer to these fields by their exact
        /// names as strings. Renaming a field means updating its case in both switches, its
        /// property setter, and GetPrimaryKeyMember where that applies.
        /// </summary>
        private int _batchLogNo;
        private string _batchDeviceId;
        private int _batchSequenceNo;
        private string _batchEmployee;
        private string _batchMode;
        private string _batchIssuedTo;
        private string _batchWOID;
        private string _batchUser1;
        private string _batchUser2;
        private string _batchUser3;
        private string _batchUser4;
        private string _batchUser5;
        private string _batchUser6;
        private string _batchItemQualifier;
        private int? _batchQuantity;
        private int? _batchStatusCode;
        private DateTime? _batchStatusDate;
        private DateTime? _batchTransDate;
        private int? _batchPONumber;
        private string _batchLogMsg;
        private int? _batchLogBatchId;
        private short? _batchCrib;
        private string _batchReasonCode;
        private string _batchTransferID;
        private short? _batchHomeCrib;
        private int? _batchRFIDTransNo;
        private int? _batchRFIDNo;

        #endregion

        #region Properties

        /// <summary>
        /// The DataObjectField arguments mark this as the primary key and as an identity column for
        /// data-bound controls. It is the key that GetPrimaryKeyValue returns.
        /// </summary>
        [System.ComponentModel.DataObjectField(true, true)]
        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumnAttribute("No.", 22)]
        public int BatchLogNo
        {
            get { return _batchLogNo; }
            // Internal, so only this assembly can assign the key. The ORM fills it through the
            // indexer instead.
            internal set
            {
                // Every setter returns early on an equal value, so a no-op assignment raises no
                // events and does not mark the object changed.
                if (_batchLogNo == value) return;
                // Passes the old value and the field's name as a string. That string must match
                // the indexer case for the field.
                OnPropertyChanging("BatchLogNo", _batchLogNo, "_batchLogNo");
                _batchLogNo = value;
                OnPropertyChanged("BatchLogNo");
            }
        }

        [DisplayColumnAttribute("Device", 1)]
        [System.ComponentModel.ReadOnly(true)]
        public string BatchDeviceId
        {
            get { return _batchDeviceId; }
            internal set
            {
                // Strings are compared by value here, so assigning equal text held in a different
                // string instance raises no events.
                if (_batchDeviceId == value) return;
                OnPropertyChanging("BatchDeviceId", _batchDeviceId, "_batchDeviceId");
                _batchDeviceId = value;
                OnPropertyChanged("BatchDeviceId");
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumnAttribute("Sequence", 2)]
        public int BatchSequenceNo
        {
            get { return _batchSequenceNo; }
            internal set
            {
                if (_batchSequenceNo == value) return;
                OnPropertyChanging("BatchSequenceNo", _batchSequenceNo, "_batchSequenceNo");
                _batchSequenceNo = value;
                OnPropertyChanged("BatchSequenceNo");
            }
        }

        /// <summary>
        /// A public setter, unlike the read-only properties. Its value is also the key that
        /// EmployeeName looks up.
        /// </summary>
        [DisplayColumnAttribute("Employee", 5)]
        public string BatchEmployee
        {
            get { return _batchEmployee; }
            set
            {
                if (_batchEmployee == value) return;
                OnPropertyChanging("BatchEmployee", _batchEmployee, "_batchEmployee");
                _batchEmployee = value;
                OnPropertyChanged("BatchEmployee");
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumnAttribute("Mode", 0)]
        public string BatchMode
        {
            get { return _batchMode; }
            internal set
            {
                if (_batchMode == value) return;
                OnPropertyChanging("BatchMode", _batchMode, "_batchMode");
                _batchMode = value;
                OnPropertyChanged("BatchMode");
            }
        }

        /// <summary>
        /// The public setter changes the code that IssuedToName uses for its lookup.
        /// </summary>
        [DisplayColumnAttribute("Issued To", 6)]
        public string BatchIssuedTo
        {
            get { return _batchIssuedTo; }
            set
            {
                if (_batchIssuedTo == value) return;
                OnPropertyChanging("BatchIssuedTo", _batchIssuedTo, "_batchIssuedTo");
                _batchIssuedTo = value;
                OnPropertyChanged("BatchIssuedTo");
            }
        }

        [DisplayColumnAttribute("WO", 7)]
        public string BatchWOID
        {
            get { return _batchWOID; }
            set
            {
                if (_batchWOID == value) return;
                OnPropertyChanging("BatchWOID", _batchWOID, "_batchWOID");
                _batchWOID = value;
                OnPropertyChanged("BatchWOID");
            }
        }

        [DisplayColumnAttribute("User1", 15)]
        public string BatchUser1
        {
            get { return _batchUser1; }
            set
            {
                if (_batchUser1 == value) return;
                OnPropertyChanging("BatchUser1", _batchUser1, "_batchUser1");
                _batchUser1 = value;
                OnPropertyChanged("BatchUser1");
            }
        }

        [DisplayColumnAttribute("User2", 16)]
        public string BatchUser2
        {
            get { return _batchUser2; }
            set
            {
                if (_batchUser2 == value) return;
                OnPropertyChanging("BatchUser2", _batchUser2, "_batchUser2");
                _batchUser2 = value;
                OnPropertyChanged("BatchUser2");
            }
        }

        [DisplayColumnAttribute("User3", 17)]
        public string BatchUser3
        {
            get { return _batchUser3; }
            set
            {
                if (_batchUser3 == value) return;
                OnPropertyChanging("BatchUser3", _batchUser3, "_batchUser3");
                _batchUser3 = value;
                OnPropertyChanged("BatchUser3");
            }
        }

        [DisplayColumnAttribute("User4", 18)]
        public string BatchUser4
        {
            get { return _batchUser4; }
            set
            {
                if (_batchUser4 == value) return;
                OnPropertyChanging("BatchUser4", _batchUser4, "_batchUser4");
                _batchUser4 = value;
                OnPropertyChanged("BatchUser4");
            }
        }

        [DisplayColumnAttribute("User5", 19)]
        public string BatchUser5
        {
            get { return _batchUser5; }
            set
            {
                if (_batchUser5 == value) return;
                OnPropertyChanging("BatchUser5", _batchUser5, "_batchUser5");
                _batchUser5 = value;
                OnPropertyChanged("BatchUser5");
            }
        }

        [DisplayColumnAttribute("User6", 20)]
        public string BatchUser6
        {
            get { return _batchUser6; }
            set
            {
                if (_batchUser6 == value) return;
                OnPropertyChanging("BatchUser6", _batchUser6, "_batchUser6");
                _batchUser6 = value;
                OnPropertyChanged("BatchUser6");
            }
        }

        [DisplayColumnAttribute("Item Qualifier", 8)]
        public string BatchItemQualifier
        {
            get { return _batchItemQualifier; }
            set
            {
                if (_batchItemQualifier == value) return;
                OnPropertyChanging("BatchItemQualifier", _batchItemQualifier, "_batchItemQualifier");
                _batchItemQualifier = value;
                OnPropertyChanged("BatchItemQualifier");
            }
        }

        /// <summary>
        /// A null quantity is a distinct value from 0, so changing null to 0 fires the events.
        /// </summary>
        [DisplayColumnAttribute("Quantity", 9)]
        public int? BatchQuantity
        {
            get { return _batchQuantity; }
            set
            {
                if (_batchQuantity == value) return;
                OnPropertyChanging("BatchQuantity", _batchQuantity, "_batchQuantity");
                _batchQuantity = value;
                OnPropertyChanged("BatchQuantity");
            }
        }

        /// <summary>
        /// This value drives IsActiveRecord, IsStatus and the unreconciled queries, so setting it
        /// to anything other than null, 0 or 2 takes the row out of all of them.
        /// </summary>
        [DisplayColumnAttribute("Status", 21)]
        public int? BatchStatusCode
        {
            get { return _batchStatusCode; }
            set
            {
                // Lifted comparison: null equals null, and null does not equal 0. So changing null
                // to 0 raises events even though both count as unreconciled.
                if (_batchStatusCode == value) return;
                OnPropertyChanging("BatchStatusCode", _batchStatusCode, "_batchStatusCode");
                _batchStatusCode = value;
                OnPropertyChanged("BatchStatusCode");
            }
        }

        [DisplayColumnAttribute("Processed", 14)]
        [System.ComponentModel.ReadOnly(true)]
        public DateTime? BatchStatusDate
        {
            get { return _batchStatusDate; }
            internal set
            {
                // The equality check runs before the milliseconds are stripped. Example: stored
                // 10:00:00.000, new value 10:00:00.500. These are not equal, so the events fire,
                // and the stored value ends up back at 10:00:00.000.
                if (_batchStatusDate == value) return;
                OnPropertyChanging("BatchStatusDate", _batchStatusDate, "_batchStatusDate");
                _batchStatusDate = value;
                // Stripped in place after the assignment, so the getter never returns sub-second
                // precision for values set through this property.
                Utilities.StripMilliseconds(ref _batchStatusDate);
                OnPropertyChanged("BatchStatusDate");
            }
        }

        [DisplayColumnAttribute("Date", 10)]
        [System.ComponentModel.ReadOnly(true)]
        public DateTime? BatchTransDate
        {
            get { return _batchTransDate; }
            internal set
            {
                if (_batchTransDate == value) return;
                OnPropertyChanging("BatchTransDate", _batchTransDate, "_batchTransDate");
                _batchTransDate = value;
                // Same order as for BatchStatusDate, so CompareForTransactionOrder sees whole
                // seconds for dates set here.
                Utilities.StripMilliseconds(ref _batchTransDate);
                OnPropertyChanged("BatchTransDate");
            }
        }

        /// <summary>
        /// The only writable property here without a DisplayColumnAttribute.
        /// </summary>
        public int? BatchPONumber
        {
            get { return _batchPONumber; }
            set
            {
                if (_batchPONumber == value) return;
                OnPropertyChanging("BatchPONumber", _batchPONumber, "_batchPONumber");
                _batchPONumber = value;
                OnPropertyChanged("BatchPONumber");
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumnAttribute("Message", 11)]
        public string BatchLogMsg
        {
            get { return _batchLogMsg; }
            internal set
            {
                if (_batchLogMsg == value) return;
                OnPropertyChanging("BatchLogMsg", _batchLogMsg, "_batchLogMsg");
                _batchLogMsg = value;
                OnPropertyChanged("BatchLogMsg");
            }
        }

        /// <summary>
        /// The backing property for the BatchId alias, so both names read and write this one field.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        public int? BatchLogBatchId
        {
            get { return _batchLogBatchId; }
            internal set
            {
                if (_batchLogBatchId == value) return;
                OnPropertyChanging("BatchLogBatchId", _batchLogBatchId, "_batchLogBatchId");
                _batchLogBatchId = value;
                OnPropertyChanged("BatchLogBatchId");
            }
        }

        /// <summary>
        /// Separate from BatchHomeCrib. The crib overloads of the unreconciled queries filter on
        /// the home crib column, not on this one.
        /// </summary>
        [DisplayColumnAttribute("Crib", 4)]
        public short? BatchCrib
        {
            get { return _batchCrib; }
            set
            {
                if (_batchCrib == value) return;
                OnPropertyChanging("BatchCrib", _batchCrib, "_batchCrib");
                _batchCrib = value;
                OnPropertyChanged("BatchCrib");
            }
        }

        [DisplayColumnAttribute("Reason", 12)]
        public string BatchReasonCode
        {
            get { return _batchReasonCode; }
            set
            {
                if (_batchReasonCode == value) return;
                OnPropertyChanging("BatchReasonCode", _batchReasonCode, "_batchReasonCode");
                _batchReasonCode = value;
                OnPropertyChanged("BatchReasonCode");
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumnAttribute("Transfer ID", 13)]
        public string BatchTransferID
        {
            get { return _batchTransferID; }
            internal set
            {
                if (_batchTransferID == value) return;
                OnPropertyChanging("BatchTransferID", _batchTransferID, "_batchTransferID");
                _batchTransferID = value;
                OnPropertyChanged("BatchTransferID");
            }
        }

        /// <summary>
        /// The crib queries take an int, while this property is a short, so the crib numbers passed
        /// to them are assumed to fit this range.
        /// </summary>
        [DisplayColumnAttribute("Home Crib", 3)]
        public short? BatchHomeCrib
        {
            get { return _batchHomeCrib; }
            set
            {
                if (_batchHomeCrib == value) return;
                OnPropertyChanging("BatchHomeCrib", _batchHomeCrib, "_batchHomeCrib");
                _batchHomeCrib = value;
                OnPropertyChanged("BatchHomeCrib");
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public int? BatchRFIDTransNo
        {
            get { return _batchRFIDTransNo; }
            internal set
            {
                if (_batchRFIDTransNo == value) return;
                OnPropertyChanging("BatchRFIDTransNo", _batchRFIDTransNo, "_batchRFIDTransNo");
                _batchRFIDTransNo = value;
                OnPropertyChanged("BatchRFIDTransNo");
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumnAttribute("RFID No.", 25)]
        public int? BatchRFIDNo
        {
            get { return _batchRFIDNo; }
            internal set
            {
                if (_batchRFIDNo == value) return;
                OnPropertyChanging("BatchRFIDNo", _batchRFIDNo, "_batchRFIDNo");
                _batchRFIDNo = value;
                OnPropertyChanged("BatchRFIDNo");
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Protected, so outside code cannot build an instance without choosing a startTracking
        /// value.
        /// </summary>
        protected BatchLog()
        {
        }

        /// <summary>
        /// Passes the tracking flag to PersistBase, which decides whether changes made after
        /// construction are tracked.
        /// </summary>
        public BatchLog(bool startTracking)
            : base(startTracking)
        {
        }

        #endregion

        #region Mapping

        /// <summary>
        /// Boxes the int key. A new object that has not been loaded returns 0.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _batchLogNo;
        }

        protected override string GetPrimaryKeyMember()
        {
            // Names the key field using the same string as the indexer case, which is how the ORM
            // finds the key member.
            return "_batchLogNo";
        }

        /// <summary>
        /// The ORM reads and writes fields directly through this indexer. That bypasses the
        /// property setters, so it skips their equality checks, change events and millisecond
        /// stripping.
        /// </summary>
        object Wilson.ORMapper.IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_batchLogNo": return _batchLogNo;
                    case "_batchDeviceId": return _batchDeviceId;
                    case "_batchSequenceNo": return _batchSequenceNo;
                    case "_batchEmployee": return _batchEmployee;
                    case "_batchMode": return _batchMode;
                    case "_batchIssuedTo": return _batchIssuedTo;
                    case "_batchWOID": return _batchWOID;
                    case "_batchUser1": return _batchUser1;
                    case "_batchUser2": return _batchUser2;
                    case "_batchUser3": return _batchUser3;
                    case "_batchUser4": return _batchUser4;
                    case "_batchUser5": return _batchUser5;
                    case "_batchUser6": return _batchUser6;
                    case "_batchItemQualifier": return _batchItemQualifier;
                    case "_batchQuantity": return _batchQuantity;
                    case "_batchStatusCode": return _batchStatusCode;
                    case "_batchStatusDate": return _batchStatusDate;
                    case "_batchTransDate": return _batchTransDate;
                    case "_batchPONumber": return _batchPONumber;
                    case "_batchLogMsg": return _batchLogMsg;
                    case "_batchLogBatchId": return _batchLogBatchId;
                    case "_batchCrib": return _batchCrib;
                    case "_batchReasonCode": return _batchReasonCode;
                    case "_batchTransferID": return _batchTransferID;
                    case "_batchHomeCrib": return _batchHomeCrib;
                    case "_batchRFIDTransNo": return _batchRFIDTransNo;
                    case "_batchRFIDNo": return _batchRFIDNo;
                    default:
                        // An unknown member name fails at once, so a field mapped in configuration
                        // but missing from this switch shows up on the first read.
                        throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // While the object is loading, a null is skipped and the field keeps its default.
                // This also prevents the non-nullable int casts below from unboxing null. Outside
                // loading, a null for _batchLogNo or _batchSequenceNo throws.
                if (value == null && IsLoading) return;

                switch (memberName)
                {
                    // Unboxing requires the exact boxed type. A boxed long or short sent for an
                    // int field throws InvalidCastException, and _batchCrib and _batchHomeCrib
                    // need a boxed short.
                    case "_batchLogNo": _batchLogNo = (int)value; break;
                    case "_batchDeviceId": _batchDeviceId = (string)value; break;
                    case "_batchSequenceNo": _batchSequenceNo = (int)value; break;
                    case "_batchEmployee": _batchEmployee = (string)value; break;
                    case "_batchMode": _batchMode = (string)value; break;
                    case "_batchIssuedTo": _batchIssuedTo = (string)value; break;
                    case "_batchWOID": _batchWOID = (string)value; break;
                    case "_batchUser1": _batchUser1 = (string)value; break;
                    case "_batchUser2": _batchUser2 = (string)value; break;
                    case "_batchUser3": _batchUser3 = (string)value; break;
                    case "_batchUser4": _batchUser4 = (string)value; break;
                    case "_batchUser5": _batchUser5 = (string)value; break;
                    case "_batchUser6": _batchUser6 = (string)value; break;
                    case "_batchItemQualifier": _batchItemQualifier = (string)value; break;
                    case "_batchQuantity": _batchQuantity = (int?)value; break;
                    case "_batchStatusCode": _batchStatusCode = (int?)value; break;
                    case "_batchStatusDate": _batchStatusDate = (DateTime?)value; break;
                    case "_batchTransDate": _batchTransDate = (DateTime?)value; break;
                    case "_batchPONumber": _batchPONumber = (int?)value; break;
                    case "_batchLogMsg": _batchLogMsg = (string)value; break;
                    case "_batchLogBatchId": _batchLogBatchId = (int?)value; break;
                    case "_batchCrib": _batchCrib = (short?)value; break;
                    case "_batchReasonCode": _batchReasonCode = (string)value; break;
                    case "_batchTransferID": _batchTransferID = (string)value; break;
                    case "_batchHomeCrib": _batchHomeCrib = (short?)value; break;
                    case "_batchRFIDTransNo": _batchRFIDTransNo = (int?)value; break;
                    case "_batchRFIDNo": _batchRFIDNo = (int?)value; break;
                    default:
                        // Mirrors the getter's default, so a write to an unlisted name also throws
                        // instead of being silently ignored.
                        throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        #endregion

        #region IComparable<BatchLog> Members

        /// <summary>
        /// Orders by log number only and ignores the transaction date, so it can disagree with
        /// CompareForTransactionOrder. A null argument throws NullReferenceException.
        /// </summary>
        public int CompareTo(BatchLog other)
        {
            return _batchLogNo.CompareTo(other._batchLogNo);
        }

        #endregion

        #region Custom Properties

        #endregion
    }
}
