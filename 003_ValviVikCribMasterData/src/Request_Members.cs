/*
 * Holds the request's mapped columns as plain fields behind change-notifying properties. It also
 * holds the primary-key hooks, the name-keyed member accessor used by Wilson.ORMapper, the lazily
 * loaded child lists and the ordering by request number. Every setter skips unchanged values,
 * reports the old value and field name through OnPropertyChanging, assigns, and then raises
 * OnPropertyChanged; date setters strip milliseconds between the last two steps. The IObjectHelper
 * indexer writes the fields directly, so it raises no change events and never strips milliseconds
 * or reruns the requestor defaults.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.ComponentModel;
using System.Drawing.Design;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data;

using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.WORMapper.Validation;

namespace ValviVik.CribMaster.Data
{
	public partial class Request
	{
        #region Table Members Declarations
		/// <summary>
		/// Request Number
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		[DisplayColumn("No.", 0)]
		[DataObjectField(true, true)]
		public int ReqNo 
		{ 
			get { return _reqNo; }
		    // The internal setter leaves the key to code in this assembly; the DataObjectField
		    // attribute marks ReqNo as the primary key and an identity column.
		    internal set
		    {
				if( _reqNo != value)
				{
					// The field name passed here is the one that IsDirtyField and the
					// IObjectHelper indexer use, such as _reqStatusNo in Update and
					// AllowedStatusChange.
					OnPropertyChanging("ReqNo", _reqNo, "_reqNo");
					_reqNo = value;
					OnPropertyChanged("ReqNo");
				}
		    }
		}

		/// <summary>
		/// Date Created
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		[DisplayColumn("Created Date", 2)]
		public DateTime ReqCreatedDate 
		{ 
			get { return _reqCreatedDate; }
		    internal set
		    {
				if( _reqCreatedDate != value)
				{
					OnPropertyChanging("ReqCreatedDate", _reqCreatedDate, "_reqCreatedDate");
					_reqCreatedDate = value;
					// The inequality check sees the unstripped value. So 10:15:30.750 set over a
					// stored 10:15:30 counts as a change and notifies, yet the stored value ends
					// up as 10:15:30 again.
					Utilities.StripMilliseconds(ref _reqCreatedDate);
					OnPropertyChanged("ReqCreatedDate");
				}
		    }
		}

		/// <summary>
		/// User creating the request.  Defaults to current user
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		[DisplayColumn("Created By", 19)]
		public string ReqCreatedByID 
		{ 
			get { return _reqCreatedByID; }
		    // The creator ID, creation date and status date are set only inside this assembly, by
		    // DataPortal_Create and Update.
		    internal set
		    {
				if( _reqCreatedByID != value)
				{
					OnPropertyChanging("ReqCreatedByID", _reqCreatedByID, "_reqCreatedByID");
					_reqCreatedByID = value;
					OnPropertyChanged("ReqCreatedByID");
				}
		    }
		}

		/// <summary>
		/// Status of request
		/// </summary>
		[DisplayColumn("Status", 3)]
		public byte ReqStatusNo 
		{ 
			get { return _reqStatusNo; }
			// Takes any byte without a range check; GetStatus reports values above 6 as Unknown,
			// and AllowedStatusChange validates the change.
			set
			{
				if( _reqStatusNo != value)
				{
					OnPropertyChanging("ReqStatusNo", _reqStatusNo, "_reqStatusNo");
					_reqStatusNo = value;
					OnPropertyChanged("ReqStatusNo");
				}
			}
		}

		/// <summary>
		/// Date of the Last Status Update
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		[DisplayColumn("Status Date", 4)]
		public DateTime ReqStatusDate 
		{ 
			get { return _reqStatusDate; }
		    internal set
		    {
				if( _reqStatusDate != value)
				{
					OnPropertyChanging("ReqStatusDate", _reqStatusDate, "_reqStatusDate");
					_reqStatusDate = value;
					Utilities.StripMilliseconds(ref _reqStatusDate);
					OnPropertyChanged("ReqStatusDate");
				}
		    }
		}

		/// <summary>
		/// ID of request originator.  Defaults to current user, but can be changed.
		/// </summary>
		[DisplayColumn("Requested By", 1)]
		public string ReqRequestorID 
		{ 
			get { return _reqRequestorID; }
			set
			{
				if( _reqRequestorID != value)
				{
					OnPropertyChanging("ReqRequestorID", _reqRequestorID, "_reqRequestorID");
					_reqRequestorID = value;
					OnPropertyChanged("ReqRequestorID");
					// Runs after the change notification and reruns InitializeDefaults, which can
					// overwrite the researcher, approver and crib from the new requestor's latest
					// request.
					OnRequestorChanged();
				}
			}
		}

		/// <summary>
		/// Authorized Approver
		/// </summary>
		[DisplayColumn("Approver", 7)]
		public string ReqApproverID 
		{ 
			get { return _reqApproverID; }
			set
			{
				if( _reqApproverID != value)
				{
					OnPropertyChanging("ReqApproverID", _reqApproverID, "_reqApproverID");
					_reqApproverID = value;
					OnPropertyChanged("ReqApproverID");
				}
			}
		}

		/// <summary>
		/// Authorized Researcher
		/// </summary>
		[DisplayColumn("Researcher", 6)]
		public string ReqResearcherID 
		{ 
			get { return _reqResearcherID; }
			set
			{
				if( _reqResearcherID != value)
				{
					OnPropertyChanging("ReqResearcherID", _reqResearcherID, "_reqResearcherID");
					_reqResearcherID = value;
					OnPropertyChanged("ReqResearcherID");
				}
			}
		}

		/// <summary>
		/// Employee to whom the request is currently routed
		/// </summary>
		[DisplayColumn("Assigned To", 5)]
		public string ReqAssignedToID 
		{ 
			get { return _reqAssignedToID; }
			set
			{
				if( _reqAssignedToID != value)
				{
					// Update treats a dirty assignee field as routing; it then records history and
					// may move the status between Researching and Clarification.
					OnPropertyChanging("ReqAssignedToID", _reqAssignedToID, "_reqAssignedToID");
					_reqAssignedToID = value;
					OnPropertyChanged("ReqAssignedToID");
				}
			}
		}

		/// <summary>
		/// Address where the request should be delivered
		/// </summary>
		[DisplayColumn("Deliver To", 12)]
		public string ReqDeliverTo 
		{ 
			get { return _reqDeliverTo; }
			set
			{
				if( _reqDeliverTo != value)
				{
					OnPropertyChanging("ReqDeliverTo", _reqDeliverTo, "_reqDeliverTo");
					_reqDeliverTo = value;
					OnPropertyChanged("ReqDeliverTo");
				}
			}
		}

		/// <summary>
		/// Comments related to the request
		/// </summary>
		[DisplayColumn("Comments", 8)]
		public string ReqComments 
		{ 
			get { return _reqComments; }
			set
			{
				if( _reqComments != value)
				{
					OnPropertyChanging("ReqComments", _reqComments, "_reqComments");
					_reqComments = value;
					OnPropertyChanged("ReqComments");
				}
			}
		}

		/// <summary>
		/// Crib Identifier - Location where material is issued from
		/// </summary>
		[DisplayColumn("Crib", 11)]
		public int? ReqCrib 
		{ 
			get { return _reqCrib; }
			set
			{
				// Nullable comparison, so changing from null to a crib number, or back, counts as
				// a change.
				if( _reqCrib != value)
				{
					OnPropertyChanging("ReqCrib", _reqCrib, "_reqCrib");
					_reqCrib = value;
					OnPropertyChanged("ReqCrib");
				}
			}
		}

		/// <summary>
		/// Date by which the request information should have been processed
		/// </summary>
		[DisplayColumn("Required Date", 10)]
		public DateTime? ReqRequiredDate 
		{ 
			get { return _reqRequiredDate; }
			set
			{
				if( _reqRequiredDate != value)
				{
					OnPropertyChanging("ReqRequiredDate", _reqRequiredDate, "_reqRequiredDate");
					_reqRequiredDate = value;
					// A null value passes through, and only a value that is present has its
					// milliseconds removed.
					Utilities.StripMilliseconds(ref _reqRequiredDate);
					OnPropertyChanged("ReqRequiredDate");
				}
			}
		}

		/// <summary>
		/// User-defined field
		/// </summary>
		[DisplayColumn("User1", 13)]
		public string ReqUser1 
		{ 
			get { return _reqUser1; }
			set
			{
				if( _reqUser1 != value)
				{
					OnPropertyChanging("ReqUser1", _reqUser1, "_reqUser1");
					_reqUser1 = value;
					OnPropertyChanged("ReqUser1");
				}
			}
		}

		/// <summary>
		/// User-defined field
		/// </summary>
		[DisplayColumn("User2", 14)]
		public string ReqUser2 
		{ 
			get { return _reqUser2; }
			set
			{
				if( _reqUser2 != value)
				{
					OnPropertyChanging("ReqUser2", _reqUser2, "_reqUser2");
					_reqUser2 = value;
					OnPropertyChanged("ReqUser2");
				}
			}
		}

		/// <summary>
		/// User-defined field
		/// </summary>
		[DisplayColumn("User3", 15)]
		public string ReqUser3 
		{ 
			get { return _reqUser3; }
			set
			{
				if( _reqUser3 != value)
				{
					OnPropertyChanging("ReqUser3", _reqUser3, "_reqUser3");
					_reqUser3 = value;
					OnPropertyChanged("ReqUser3");
				}
			}
		}

		/// <summary>
		/// User-defined field
		/// </summary>
		[DisplayColumn("User4", 16)]
		public string ReqUser4 
		{ 
			get { return _reqUser4; }
			set
			{
				if( _reqUser4 != value)
				{
					OnPropertyChanging("ReqUser4", _reqUser4, "_reqUser4");
					_reqUser4 = value;
					OnPropertyChanged("ReqUser4");
				}
			}
		}

		/// <summary>
		/// User-defined field
		/// </summary>
		[DisplayColumn("User5", 17)]
		public string ReqUser5 
		{ 
			get { return _reqUser5; }
			set
			{
				if( _reqUser5 != value)
				{
					OnPropertyChanging("ReqUser5", _reqUser5, "_reqUser5");
					_reqUser5 = value;
					OnPropertyChanged("ReqUser5");
				}
			}
		}

		/// <summary>
		/// User-defined field
		/// </summary>
		[DisplayColumn("User6", 18)]
		public string ReqUser6 
		{ 
			get { return _reqUser6; }
			set
			{
				if( _reqUser6 != value)
				{
					OnPropertyChanging("ReqUser6", _reqUser6, "_reqUser6");
					_reqUser6 = value;
					OnPropertyChanged("ReqUser6");
				}
			}
		}

		/// <summary>
		/// Request number of original request from which this request was split.
		/// </summary>
		public int? ReqOriginalReqNo 
		{ 
			get { return _reqOriginalReqNo; }
			set
			{
				if( _reqOriginalReqNo != value)
				{
					// Set by SplitCommand to the number of the request the lines were taken from.
					OnPropertyChanging("ReqOriginalReqNo", _reqOriginalReqNo, "_reqOriginalReqNo");
					_reqOriginalReqNo = value;
					OnPropertyChanged("ReqOriginalReqNo");
				}
			}
		}

		/// <summary>
		/// Option to allow changes made by others
		/// </summary>
		public byte? ReqAllowChangeOption 
		{ 
			get { return _reqAllowChangeOption; }
			set
			{
				if( _reqAllowChangeOption != value)
				{
					OnPropertyChanging("ReqAllowChangeOption", _reqAllowChangeOption, "_reqAllowChangeOption");
					// A value of 1 enables the CanEdit case that lets an assigned creator or
					// requestor edit a routed request.
					_reqAllowChangeOption = value;
					OnPropertyChanged("ReqAllowChangeOption");
				}
			}
		}

		/// <summary>
		/// The add and update audit members carry no DisplayColumn attribute, unlike the request
		/// columns above.
		/// </summary>
		public DateTime? RequestAdddate 
		{ 
			get { return _requestAdddate; }
			set
			{
				if( _requestAdddate != value)
				{
					OnPropertyChanging("RequestAdddate", _requestAdddate, "_requestAdddate");
					_requestAdddate = value;
					Utilities.StripMilliseconds(ref _requestAdddate);
					OnPropertyChanged("RequestAdddate");
				}
			}
		}

		public string RequestAdduid 
		{ 
			get { return _requestAdduid; }
			set
			{
				if( _requestAdduid != value)
				{
					OnPropertyChanging("RequestAdduid", _requestAdduid, "_requestAdduid");
					_requestAdduid = value;
					OnPropertyChanged("RequestAdduid");
				}
			}
		}

		public DateTime? RequestUpdatedate 
		{ 
			get { return _requestUpdatedate; }
			set
			{
				if( _requestUpdatedate != value)
				{
					OnPropertyChanging("RequestUpdatedate", _requestUpdatedate, "_requestUpdatedate");
					_requestUpdatedate = value;
					Utilities.StripMilliseconds(ref _requestUpdatedate);
					OnPropertyChanged("RequestUpdatedate");
				}
			}
		}

		public string RequestUpdateuid 
		{ 
			get { return _requestUpdateuid; }
			set
			{
				if( _requestUpdateuid != value)
				{
					OnPropertyChanging("RequestUpdateuid", _requestUpdateuid, "_requestUpdateuid");
					_requestUpdateuid = value;
					OnPropertyChanged("RequestUpdateuid");
				}
			}
		}

        #endregion
        #region Constructors

        /// <summary>
        /// The protected constructor serves the framework; the public one passes startTracking to
        /// the base class.
        /// </summary>
        protected Request() : base() { }
        public Request(bool startTracking) : base(startTracking) { }
        #endregion

        public override object GetPrimaryKeyValue()
        {
            return _reqNo;
        }

        /// <summary>
        /// Returns the backing field name rather than the property name, matching the names the
        /// indexer accepts.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_reqNo";
        }

		#region IObjectHelper Members

		/// <summary>
		/// Maps a backing field name to its boxed value. Names not listed fall through to
		/// IObjectHelperUnknownGet, so these cases must be kept in step with the field
		/// declarations.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_reqNo":
						return _reqNo;

					case "_reqCreatedDate":
						return _reqCreatedDate;

					case "_reqCreatedByID":
						return _reqCreatedByID;

					case "_reqStatusNo":
						return _reqStatusNo;

					case "_reqStatusDate":
						return _reqStatusDate;

					case "_reqRequestorID":
						return _reqRequestorID;

					case "_reqApproverID":
						return _reqApproverID;

					case "_reqResearcherID":
						return _reqResearcherID;

					case "_reqAssignedToID":
						return _reqAssignedToID;

					case "_reqDeliverTo":
						return _reqDeliverTo;

					case "_reqComments":
						return _reqComments;

					case "_reqCrib":
						return _reqCrib;

					case "_reqRequiredDate":
						return _reqRequiredDate;

					case "_reqUser1":
						return _reqUser1;

					case "_reqUser2":
						return _reqUser2;

					case "_reqUser3":
						return _reqUser3;

					case "_reqUser4":
						return _reqUser4;

					case "_reqUser5":
						return _reqUser5;

					case "_reqUser6":
						return _reqUser6;

					case "_reqOriginalReqNo":
						return _reqOriginalReqNo;

					case "_reqAllowChangeOption":
						return _reqAllowChangeOption;

					case "_requestAdddate":
						return _requestAdddate;

					case "_requestAdduid":
						return _requestAdduid;

					case "_requestUpdatedate":
						return _requestUpdatedate;

					case "_requestUpdateuid":
						return _requestUpdateuid;

					default:
						return IObjectHelperUnknownGet(memberName);
				}
			}
			set
			{
				// ignore setting back to null for member only. 
				// This occurs during deserialization of Power Objects.
				if (value == null && IsLoading)
					return;
				// Outside loading, a null for a value-type member such as _reqNo or _reqStatusNo
				// fails at the unboxing cast. Nullable and string members accept null.
				switch (memberName)
				{
					case "_reqNo":
						_reqNo = (int)value;
						break;

					case "_reqCreatedDate":
						_reqCreatedDate = (DateTime)value;
						break;

					case "_reqCreatedByID":
						_reqCreatedByID = (string)value;
						break;

					case "_reqStatusNo":
						_reqStatusNo = (byte)value;
						break;

					case "_reqStatusDate":
						_reqStatusDate = (DateTime)value;
						break;

					case "_reqRequestorID":
						_reqRequestorID = (string)value;
						break;

					case "_reqApproverID":
						_reqApproverID = (string)value;
						break;

					case "_reqResearcherID":
						_reqResearcherID = (string)value;
						break;

					case "_reqAssignedToID":
						_reqAssignedToID = (string)value;
						break;

					case "_reqDeliverTo":
						_reqDeliverTo = (string)value;
						break;

					case "_reqComments":
						_reqComments = (string)value;
						break;

					case "_reqCrib":
						_reqCrib = (int?)value;
						break;

					case "_reqRequiredDate":
						_reqRequiredDate = (DateTime?)value;
						break;

					case "_reqUser1":
						_reqUser1 = (string)value;
						break;

					case "_reqUser2":
						_reqUser2 = (string)value;
						break;

					case "_reqUser3":
						_reqUser3 = (string)value;
						break;

					case "_reqUser4":
						_reqUser4 = (string)value;
						break;

					case "_reqUser5":
						_reqUser5 = (string)value;
						break;

					case "_reqUser6":
						_reqUser6 = (string)value;
						break;

					case "_reqOriginalReqNo":
						_reqOriginalReqNo = (int?)value;
						break;

					case "_reqAllowChangeOption":
						_reqAllowChangeOption = (byte?)value;
						break;

					case "_requestAdddate":
						_requestAdddate = (DateTime?)value;
						break;

					case "_requestAdduid":
						_requestAdduid = (string)value;
						break;

					case "_requestUpdatedate":
						_requestUpdatedate = (DateTime?)value;
						break;

					case "_requestUpdateuid":
						_requestUpdateuid = (string)value;
						break;

					default:
						// Unlisted member names are passed to the base handler.
						IObjectHelperUnknownSet(memberName, value);
						break;
				}
			}
		}
		#endregion
		#region Children Objects
		public WORMapperBusinessListBase<RequestDetail> RequestDetailList
		{
			// The first access loads the list; SplitCommand clears it with ClearChildProperty and
			// RecordStatusHistory reloads the history list with ReloadChildProperty.
			get { return GetRelatedChildList<RequestDetail>(RequestDetailListProperty); }
		}
		public WORMapperBusinessListBase<RequestRemarkHistory> RequestRemarkHistoryList
		{
			get { return GetRelatedChildList<RequestRemarkHistory>(RequestRemarkHistoryListProperty); }
		}
		[Browsable(false)]
		public WORMapperBusinessListBase<RequestStatusHistory> RequestStatusHistoryList
		{
			get { return GetRelatedChildList<RequestStatusHistory>(RequestStatusHistoryListProperty); }
		}
		[Browsable(false)]
		[ReadOnly(true)]
		public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
		{
			get { return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty); }
		}
		#endregion

        #region IComparable<Request> Members

        /// <summary>
        /// Orders by request number alone, so two requests with the same number compare equal. For
        /// example, comparing 12 with 7 gives 1.
        /// </summary>
        public int CompareTo(Request other)
        {
            if (_reqNo == other._reqNo)
                return 0;
            else if (_reqNo > other._reqNo)
                return 1;
            else
                return -1;
        }

        #endregion
    }
}
