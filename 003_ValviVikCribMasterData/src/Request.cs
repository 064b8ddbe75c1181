/*
 * Models a purchase request: a header with a status, the people it involves (requestor, approver,
 * researcher, assignee) and lazily loaded child lists of line items, remarks, status history and
 * audit rows. DataPortal_Create seeds a new request from the current user and from the requestor's
 * most recent request. Update derives a status from routing changes, stamps the status date and
 * saves the row, then writes a status-history row and flags downstream processing. The
 * AllowedStatusChange rule can set CancelRelease on the client, and Update then unreleases line
 * items after the save. Split and release run as transactional commands that move or release the
 * selected line items and then recompute the header status through CheckReleaseStatus.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Validation;
using ValviVik.CribMaster.Data.Properties;
using ValviVik.CribMaster.Data.Util;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.WORMapper.Validation;
using Csla.Validation;
using CommonRules = Csla.Validation.CommonRules;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Class which represents a Request
	/// </summary>
	[Serializable]
    [DefaultSort("ReqNo", DefaultSortType.Descending)]
	[Permission(PermissionType.Add, "Purchasing:Request a Purchase")]
	[DataObject(true)]
	public partial class Request :
		PersistBase<Request>,
		ISupportCustomFields,
		IUserValuePrefix,
		IPrimaryDescription,
		IUserTableDataCache,
        ICheckDeleteConstraint,
        IActiveRecord, Wilson.ORMapper.IObjectHelper, IComparable<Request>
	{
		#region Declarations
		/// <summary>
		/// The managed properties below live in the CSLA field manager rather than in mapped
		/// columns. FieldManager.FieldExists therefore tells whether one has been read or set yet,
		/// and several members use that check to avoid loading a child list or recomputing a value.
		/// </summary>
		private static PropertyInfo<bool> ApproveRequestProperty = RegisterProperty<bool>(new PropertyInfo<bool>("ApproveRequest"));

		/// <summary>
		/// Set to true only by AllowedStatusChange when a released request is moved back while it
		/// still has released lines; Update then calls RemoveReleasedOrders, which resets it to
		/// false.
		/// </summary>
		private static PropertyInfo<bool> CancelReleaseProperty = RegisterProperty<bool>(new PropertyInfo<bool>("CancelRelease"));

		private static PropertyInfo<bool> SelectedProperty = RegisterProperty<bool>(new PropertyInfo<bool>("Selected"));

		/// <summary>
		/// Child lists are fetched on first access through GetRelatedChildList. Guarding with
		/// FieldExists on this property, as PrimaryDescription and OnChildChanged do, avoids
		/// triggering that fetch.
		/// </summary>
		private static PropertyInfo<WORMapperBusinessListBase<RequestDetail>> RequestDetailListProperty = RegisterProperty<WORMapperBusinessListBase<RequestDetail>>(new PropertyInfo<WORMapperBusinessListBase<RequestDetail>>("RequestDetailList"));

		private static PropertyInfo<WORMapperBusinessListBase<RequestRemarkHistory>> RequestRemarkHistoryListProperty = RegisterProperty<WORMapperBusinessListBase<RequestRemarkHistory>>(new PropertyInfo<WORMapperBusinessListBase<RequestRemarkHistory>>("RequestRemarkHistoryList"));

		private static PropertyInfo<WORMapperBusinessListBase<RequestStatusHistory>> RequestStatusHistoryListProperty = RegisterProperty<WORMapperBusinessListBase<RequestStatusHistory>>(new PropertyInfo<WORMapperBusinessListBase<RequestStatusHistory>>("RequestStatusHistoryList"));

		private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));

		/// <summary>
		/// Employee ID to name lookups on the Name column, one per role. Each is created the first
		/// time its matching name property is read.
		/// </summary>
		private LightWeightDescription<EMPLOYEE> _createdByName;
		private LightWeightDescription<EMPLOYEE> _ResearcherName;
		private LightWeightDescription<EMPLOYEE> _RequestorName;
		private LightWeightDescription<EMPLOYEE> _ApproverName;
		private LightWeightDescription<EMPLOYEE> _AssignedToName;
		/// <summary>
		/// Set by OnRequestStatusNoChanged when the status changes while the code runs on the
		/// client.
		/// </summary>
		private bool _clientStatusChange = false;
		/// <summary>
		/// Stays null until first read through IUserTableDataCache; IsCacheLoaded reports whether
		/// that read has happened.
		/// </summary>
		private UserTableDataCache _userTableDataCache = null;

    /// <summary>
		/// Variable to hold the actual data for ReqNo
		/// </summary>
		private int _reqNo;

    /// <summary>
		/// Variable to hold the actual data for ReqCreatedDate
		/// </summary>
		private DateTime _reqCreatedDate;

    /// <summary>
		/// Variable to hold the actual data for ReqCreatedByID
		/// </summary>
		private string _reqCreatedByID;

    /// <summary>
		/// Variable to hold the actual data for ReqStatusNo
		/// </summary>
		private byte _reqStatusNo;

    /// <summary>
		/// Variable to hold the actual data for ReqStatusDate
		/// </summary>
		private DateTime _reqStatusDate;

    /// <summary>
		/// Variable to hold the actual data for ReqRequestorID
		/// </summary>
		private string _reqRequestorID;

    /// <summary>
		/// Variable to hold the actual data for ReqApproverID
		/// </summary>
		private string _reqApproverID;

    /// <summary>
		/// Variable to hold the actual data for ReqResearcherID
		/// </summary>
		private string _reqResearcherID;

    /// <summary>
		/// Variable to hold the actual data for ReqAssignedToID
		/// </summary>
		private string _reqAssignedToID;

    /// <summary>
		/// Variable to hold the actual data for ReqDeliverTo
		/// </summary>
		private string _reqDeliverTo;

    /// <summary>
		/// Variable to hold the actual data for ReqComments
		/// </summary>
		private string _reqComments;

    /// <summary>
		/// Variable to hold the actual data for ReqCrib
		/// </summary>
		private int? _reqCrib;

    /// <summary>
		/// Variable to hold the actual data for ReqRequiredDate
		/// </summary>
		private DateTime? _reqRequiredDate;

    /// <summary>
		/// Variable to hold the actual data for ReqUser1
		/// </summary>
		private string _reqUser1;

    /// <summary>
		/// Variable to hold the actual data for ReqUser2
		/// </summary>
		private string _reqUser2;

    /// <summary>
		/// Variable to hold the actual data for ReqUser3
		/// </summary>
		private string _reqUser3;

    /// <summary>
		/// Variable to hold the actual data for ReqUser4
		/// </summary>
		private string _reqUser4;

    /// <summary>
		/// Variable to hold the actual data for ReqUser5
		/// </summary>
		private string _reqUser5;

    /// <summary>
		/// Variable to hold the actual data for ReqUser6
		/// </summary>
		private string _reqUser6;

    /// <summary>
		/// Variable to hold the actual data for ReqOriginalReqNo
		/// </summary>
		private int? _reqOriginalReqNo;

    /// <summary>
		/// Variable to hold the actual data for ReqAllowChangeOption
		/// </summary>
		private byte? _reqAllowChangeOption;

    /// <summary>
		/// Variable to hold the actual data for RequestAdddate
		/// </summary>
		private DateTime? _requestAdddate;

    /// <summary>
		/// Variable to hold the actual data for RequestAdduid
		/// </summary>
		private string _requestAdduid;

    /// <summary>
		/// Variable to hold the actual data for RequestUpdatedate
		/// </summary>
		private DateTime? _requestUpdatedate;

    /// <summary>
		/// Variable to hold the actual data for RequestUpdateuid
		/// </summary>
		private string _requestUpdateuid;

		/// <summary>
		/// Request Status
		/// </summary>
		public enum Status : byte
		{
			/// <summary>
			/// Values are stored as the byte in ReqStatusNo, starting at 0 for New. GetStatusValue
			/// maps 0 to 6 onto these names and any other byte to Unknown, so 6 reads as Closed and
			/// 9 reads as Unknown.
			/// </summary>
			New ,
			Researching ,
			Clarification ,
			PartiallyReleased ,
			Released ,
			Rejected ,
			Closed ,
			Unknown
		}
		#endregion
		#region Factory Methods

		/// <summary>
		/// The order matters here. ReqCreatedByID is set before ReqRequestorID because
		/// InitializeDefaults compares the two to decide whether to use the in-memory current
		/// employee. The requestor setter already runs InitializeDefaults once, when the value
		/// changes from null to the user ID.
		/// </summary>
		protected override void DataPortal_Create()
		{
			base.DataPortal_Create();
			ReqCreatedByID = EMPLOYEE.GetCurrentUserId();
			ReqRequestorID = ReqCreatedByID;			
			// The status date copies the creation date, so both hold the same millisecond-stripped
			// value.
			ReqCreatedDate = DateTimeHelper.Now;
			ReqStatusDate = ReqCreatedDate;
            // This is the second run of the defaults; by now the creation date is also set.
            InitializeDefaults();
        }

        /// <summary>
        /// The routing fields are filled in three layers. First the researcher, approver and crib
        /// are copied from the requestor's newest request. Next the user fields come from the
        /// requestor employee, and the approver falls back to that employee's supervisor only if it
        /// is still blank. Last, the crib falls back to the current crib when the
        /// RequestRequireCrib setting is on. Because it also runs on every requestor change, a
        /// previous request overwrites the values entered so far.
        /// </summary>
        private void InitializeDefaults()
        {

            // The descending order on creation date makes GetFirst return that requestor's newest
            // request, or null if the requestor has none.
            Request lastRequest = WORMapperBusinessBase<Request>.GetFirst("ReqRequestorID={0}", "REQCREATEDDATE DESC", ReqRequestorID);

            if (null != lastRequest)
            {
                ReqResearcherID = lastRequest.ReqResearcherID;
                ReqApproverID = lastRequest.ReqApproverID;
                ReqCrib = lastRequest.ReqCrib;
            }

            EMPLOYEE requestor;
            // When the requestor is also the creator, the current employee already held by the
            // security manager is used and no employee fetch is made.
            if(String.Equals(ReqRequestorID, ReqCreatedByID))
                requestor = SecurityMgrProxy.SecurityMgr.CurrentEmployee;
            else
                requestor = WORMapperBusinessBase<EMPLOYEE>.Get(ReqRequestorID);
            if (null != requestor)
            {
                UserTableInfo.CopyUserFields(requestor, this);
                // An approver copied from the previous request takes precedence; the supervisor
                // only fills a blank.
                if (string.IsNullOrEmpty(ReqApproverID))
                {
                    ReqApproverID = requestor.Supervisor;
                }
            }

            // A crib copied from the previous request is kept. For example, if the previous
            // request had no crib and the setting is on, the current crib is used.
            if(!ReqCrib.HasValue && GlobalSettingsCache.Get("Purchasing", "RequestRequireCrib", true))
            {
                ReqCrib = Crib.CurrentCribNo;
            }
        }

        /// <summary>
        /// Builds a new request through Create, so it gets fresh creator, requestor, dates and
        /// defaults. It then copies the comments, deliver-to address, user fields, custom field
        /// values and a duplicate of each line item. Status, routing and history are not carried
        /// over.
        /// </summary>
        public Request CreateLike()
        {
            Request request = Create();
			request.ReqComments = ReqComments;
			request.ReqDeliverTo = ReqDeliverTo;
			UserTableInfo.CopyUserFields(this, request, UserTableInfo.context.fAny, false); 
			request.FieldList.CopyValuesFrom(this.FieldList.GetValueList());

            // Each item is duplicated with RequestDetail.Create, so the source request keeps its
            // own items untouched.
            foreach (RequestDetail detail in RequestDetailList)
            {
				request.RequestDetailList.Add(RequestDetail.Create(detail));
            }

			return request; 
        }

        /// <summary>
        /// The ReqRequestorID setter calls this only when the value actually changes, including
        /// during DataPortal_Create.
        /// </summary>
        private void OnRequestorChanged()
        {
            InitializeDefaults();
        }

		#endregion

		#region Parent Methods

		#endregion
		#region ValueChanged Methods

		#endregion
		#region Custom Properties

    [System.ComponentModel.Browsable(true)]
    public string CreatedByName
    {
      get 
      {
        // The lookup is built on first use and then reused for every later read of this name.
        if (_createdByName == null) _createdByName = new LightWeightDescription<EMPLOYEE>("Name");
        return _createdByName.GetDescription(this._reqCreatedByID);  
      }
    }
    [System.ComponentModel.Browsable(true)]
    public string ResearcherName
    {
      get 
      {
        if (_ResearcherName == null) _ResearcherName = new LightWeightDescription<EMPLOYEE>("Name");
        return _ResearcherName.GetDescription(this._reqResearcherID);  
      }
    }
    [System.ComponentModel.Browsable(true)]
    public string RequestorName
    {
      get 
      {
        if (_RequestorName == null) _RequestorName = new LightWeightDescription<EMPLOYEE>("Name");
        return _RequestorName.GetDescription(this._reqRequestorID);  
      }
    }
    [System.ComponentModel.Browsable(true)]
    public string ApproverName
    {
      get 
      {
        if (_ApproverName == null) _ApproverName = new LightWeightDescription<EMPLOYEE>("Name");
        return _ApproverName.GetDescription(this._reqApproverID);  
      }
    }
    [System.ComponentModel.Browsable(true)]
    public string AssignedToName
    {
      get 
      {
        if (_AssignedToName == null) _AssignedToName = new LightWeightDescription<EMPLOYEE>("Name");
        return _AssignedToName.GetDescription(this._reqAssignedToID);  
      }
    }

		/// <summary>
        /// Virtual property
        /// </summary>
        public string LastApprovalDescription
        {
            get
            {
                // LastOrDefault follows the list order as loaded, so this is the last approval row
                // in the list, whoever made it.
                RequestStatusHistory approvalRecord = RequestStatusHistoryList.LastOrDefault(x => x.ReqStatApprovalOption == 1);
                if(null != approvalRecord)
                {
                    return String.Format("{0} - {1} at {2}", approvalRecord.ReqStatEmployeeID, approvalRecord.ReqStatEmployeeName, approvalRecord.ReqStatusDate);
                }

                return "Not yet approved";
            }
        }

        /// <summary>
        /// On first read, the value is preloaded to true if the latest history row is an approval
        /// by the current user. LoadProperty sets it without making the request dirty. After any
        /// read or set the field exists and the lookup is skipped. Update sets it back to false
        /// after recording history.
        /// </summary>
        public bool ApproveRequest
        {
            get
            {
                if(!FieldManager.FieldExists(ApproveRequestProperty))
                {
                    RequestStatusHistory lastApproval = RequestStatusHistoryList.LastOrDefault();
                    if(null != lastApproval && lastApproval.ReqStatApprovalOption == 1 && lastApproval.ReqStatEmployeeID == EMPLOYEE.GetCurrentUserId())
                        LoadProperty(ApproveRequestProperty, true);
                }

                return GetProperty(ApproveRequestProperty);
            }
            set
            {
                SetProperty(ApproveRequestProperty, value);
            }
        }

        protected bool CancelRelease
        {
            get { return GetProperty(CancelReleaseProperty); }
            set { SetProperty(CancelReleaseProperty, value); }
        }

        /// <summary>
        /// Compares the raw byte. For example, a ReqStatusNo of 4 gives true for Released.
        /// </summary>
        public bool IsStatus(Status status)
        {
            return (byte)status == _reqStatusNo;
        }

        [Browsable(false)]
        public bool IsUnrouted
        {
            get
            {
                // A saved request with an empty assignee still counts as unrouted.
                return IsNew || string.IsNullOrEmpty(_reqAssignedToID);
            }
        }

        [Browsable(false)]
        public bool CanResearch
        {
            get
            {
                // The permission is checked for the request's crib, or for the current crib when
                // ReqCrib is null; CanApprove below does the same.
                return SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Purchasing:Research Requests", ReqCrib.GetValueOrDefault(Crib.CurrentCribNo));
            }
        }

        [Browsable(false)]
        public bool CanApprove
        {
            get
            {
                return SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Purchasing:Approve Requests", ReqCrib.GetValueOrDefault(Crib.CurrentCribNo));
            }
        }

        [Browsable(false)]
        public bool CanEdit
        {
            get
            {
                // Edit is allowed in four cases: the request is new; the user can research; the
                // user is the creator or requestor while the request is unrouted; or
                // ReqAllowChangeOption is 1 and the request is assigned to the user, who is also
                // its creator or requestor. For example, a requestor without research access loses
                // edit rights once the request is routed to someone else.
                string userId = EMPLOYEE.GetCurrentUserId();
                return IsNew || CanResearch ||
                    (IsUnrouted && 
                        (string.Equals(ReqCreatedByID, userId)
                        || string.Equals(ReqRequestorID, userId)))
                    || (ReqAllowChangeOption.GetValueOrDefault() == 1 && string.Equals(ReqAssignedToID, userId) && (string.Equals(ReqCreatedByID, userId) || string.Equals(ReqRequestorID, userId)));
            }
        }

        [Browsable(false)]
        public bool CanAddRemarks
        {
            get
            {
                // Researchers, approvers, the creator and the requestor can add remarks; routing
                // state plays no part.
                string userId = EMPLOYEE.GetCurrentUserId();

                return CanResearch || CanApprove
                    || string.Equals(ReqCreatedByID, userId)
                    || string.Equals(ReqRequestorID, userId);
            }
        }

        /// <summary>
        /// Checks the given employee, not the current user. That employee must be the creator or
        /// requestor, or must hold approve or research permission at the request's crib. The
        /// CanRouteToEmployee validation rule calls this with ReqAssignedToID.
        /// </summary>
        public bool CanRouteToEmployee(string userId)
        {
            bool canRoute = false;

            if (string.Equals(ReqCreatedByID, userId) || string.Equals(ReqRequestorID, userId))
                canRoute = true;
            else if (SecurityMgrProxy.SecurityMgr.UserHasPermission(userId, "Purchasing:Approve Requests", ReqCrib.GetValueOrDefault(Crib.CurrentCribNo)))
                canRoute = true;
            else if (SecurityMgrProxy.SecurityMgr.UserHasPermission(userId, "Purchasing:Research Requests", ReqCrib.GetValueOrDefault(Crib.CurrentCribNo)))
                canRoute = true;

            return canRoute;
        }

		#endregion
		#region CSLA Overrides

        private void OnRequestStatusNoChanged()
        {
            // The flag is raised only for client-side changes, so status changes made by
            // server-side commands leave it false.
            if(ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client)
            {
                _clientStatusChange = true;
            }
        }

	    public override bool IsDirty
	    {
	        get
	        {
	            return base.IsDirty;
	        }
	    }

        public bool Selected
        {
            get { return GetProperty(SelectedProperty); }
            set { SetProperty(SelectedProperty, value); }
        }

        /// <summary>
        /// Adding or deleting a line item raises a change on LineItemCount. AddBusinessRules
        /// registers it as a dependency of ReqAssignedToID and ApproveRequest, so the
        /// at-least-one-line rules run again. The FieldExists guard keeps the list from loading
        /// just for the comparison.
        /// </summary>
        protected override void OnChildChanged(object source, PropertyChangedEventArgs propertyArgs, ListChangedEventArgs listArgs)
        {
            if(null != listArgs)
            {
                if((listArgs.ListChangedType == ListChangedType.ItemAdded || listArgs.ListChangedType == ListChangedType.ItemDeleted) 
                    && FieldManager.FieldExists(RequestDetailListProperty) && source == RequestDetailList)
                {
                    this.PropertyHasChanged("LineItemCount");
                }
            }

            base.OnChildChanged(source, propertyArgs, listArgs);
        }

        public override void Update(TransactionContext transaction)
        {
            // These flags are computed before CheckRecordApproval, before the status is derived
            // below and before base.Update, from the state as the caller left it. Routed means new
            // with an assignee, or an assignee that changed. Any status change, any routing, or a
            // freshly set approval requires a history row.
            bool routed = (IsNew && !String.IsNullOrEmpty(ReqAssignedToID)) || IsDirtyField("_reqAssignedToID");
            bool statusChanged = IsNew || IsDirtyField("_reqStatusNo");
            bool needsApproval = statusChanged || routed || (ApproveRequest && IsDirtyProperty(ApproveRequestProperty));

            CheckRecordApproval();

            // The status is derived only when the caller did not change it directly. For example,
            // a New or Clarification request assigned to its researcher becomes Researching. A
            // Researching request assigned back to a requestor who is not the researcher becomes
            // Clarification. After the first branch the assignee equals the researcher, so the
            // second branch cannot also fire unless requestor and researcher are the same, which
            // it excludes.
            if(routed && !IsDirtyField("_reqStatusNo"))
            {
                if((IsStatus(Status.New) || IsStatus(Status.Clarification)) && ReqAssignedToID == ReqResearcherID)
                {
                    ReqStatusNo = (byte)Status.Researching;
                }

                if(IsStatus(Status.Researching) && ReqAssignedToID == ReqRequestorID && !String.Equals(ReqRequestorID, ReqResearcherID))
                {
                    ReqStatusNo = (byte)Status.Clarification;
                }
            }

            // The status date is stamped before the save so the row carries it, and the same value
            // is passed to the history row.
            if(needsApproval)
                ReqStatusDate = DateTimeHelper.Now;

            base.Update(transaction);

            RequestStatusHistory statusHistory = null;
            if(needsApproval)
            {
                // The history row is written after the request row, in the same transaction
                // context. ApproveRequest is cleared so the next save does not record the approval
                // again.
                statusHistory = RecordStatusHistory(transaction, ReqStatusDate);
                ApproveRequest = false;
            }

            if(routed)
            {
                // Routed implies needsApproval, so statusHistory is always set here.
                // RecordStatusHistory has already marked this row once for processing.
                MarkProcessingNeededFunctions.MarkProcessingNeeded(ProcessingCodes.RequestStatusChange, 0, statusHistory.ReqStatHistoryNo);
            }

            if(CancelRelease)
            {
                // The release is cancelled only after the status change is saved. The
                // warning-level broken rules are then removed, including the AllowedStatusChange
                // warning that set this flag.
                RemoveReleasedOrders(transaction);
                BrokenRulesAnalyzer.RemoveBrokenRules(BrokenRulesCollection, RuleSeverity.Warning);
            }
        }

        /// <summary>
        /// Throws if any line still has an open purchase order, without touching the lines.
        /// Otherwise each Released line is unreleased to a status matching the header: Closed gives
        /// Cancelled, Rejected gives Rejected, and anything else gives Pending. Lines in other
        /// statuses are left alone.
        /// </summary>
        private void RemoveReleasedOrders(TransactionContext transaction)
        {
            int openOrderCount = GetOpenOrderCount();
            if(openOrderCount > 0)
                throw new InvalidOperationException(string.Format("Release cannot canceled. {0} items have already been ordered.", openOrderCount));

            RequestDetail.Status cancelledRequestStatus;
            if(IsStatus(Request.Status.Closed))
                cancelledRequestStatus = RequestDetail.Status.Cancelled;
            else if(IsStatus(Request.Status.Rejected))
                cancelledRequestStatus = RequestDetail.Status.Rejected;
            else
                cancelledRequestStatus = RequestDetail.Status.Pending;
            foreach(RequestDetail lineItem in RequestDetailList)
            {
                if(lineItem.IsStatus(RequestDetail.Status.Released))
                    lineItem.Unrelease(transaction, cancelledRequestStatus);
            }
            CancelRelease = false;
        }

        /// <summary>
        /// Only Researching and PartiallyReleased requests can be released.
        /// </summary>
        public bool CanReleaseRequest()
        {
            return (IsStatus(Status.Researching) || IsStatus(Status.PartiallyReleased));
        }

        /// <summary>
        /// Determine if request can be released
        /// </summary>
        public bool CanRelease(out string message, bool bSelectedOnly)
        {
            // The checks run in order and the message reports the first one that fails: a
            // releasable status, at least one approval in history, then the line items, then a
            // crib. With bSelectedOnly false, one eligible line is enough. With it true, at least
            // one line must be selected and every selected line must be eligible. For example, two
            // selected lines where one is ineligible gives false and names that line.
            bool retVal = true;
            message = string.Empty;

            if(CanReleaseRequest())
            {
                // Any approval row counts, from any employee and at any time, even one followed by
                // later status changes.
                int approvalCount = RequestStatusHistoryList.Count(x => x.ReqStatApprovalOption == 1);
                if(approvalCount > 0)
                {
                    if(!bSelectedOnly)
                    {
                        RequestDetail lineItem = RequestDetailList.FirstOrDefault(x => x.CanRelease());
                        if(null == lineItem)
                        {
                            retVal = false;
                            message = "No line items on request currently eligible for release";
                        }
                    }
                    else
                    {
                        int selectedCount = RequestDetailList.Count(x => x.Selected);
                        if(selectedCount == 0)
                        {
                            retVal = false;
                            message = "At least one line item must be selected";
                        }
                        else
                        {
                            RequestDetail invalidSelection = RequestDetailList.FirstOrDefault(x => x.Selected && !x.CanRelease());
                            if(null != invalidSelection)
                            {
                                retVal = false;
                                message = string.Format("Line #{0} - {1} is selected but not eligible for release", invalidSelection.ReqDetSequence.GetValueOrDefault(), ((IPrimaryDescription)invalidSelection).PrimaryDescription);
                            }
                        }
                    }

                    // The crib is checked only after the line checks pass, so its message appears
                    // only when nothing else has failed.
                    if(retVal && !ReqCrib.HasValue)
                    {
                        message = Resource.IDS_MSG_CRIBREQUIREDFORRELEASE;
                        retVal = false;
                    }
                }
                else
                {
                    message = "At least one prior approval is required before order can be released";
                    retVal = false;
                }
            }
            else
            {
                message = string.Format("Request #{0} in status '{1}' cannot be released", ReqNo, Enum.GetName(typeof(Status), ReqStatusNo));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Returns true when ApproveRequest has been set but the latest history row is not an
        /// approval by the current user, or when there is no history at all. If the flag was never
        /// read or set, the result is false.
        /// </summary>
        private bool CheckRecordApproval()
        {
            bool invalidApproval = false;
            if(FieldManager.FieldExists(ApproveRequestProperty) && ApproveRequest)
            {
                RequestStatusHistory lastApproval = RequestStatusHistoryList.LastOrDefault();
                if(null == lastApproval || lastApproval.ReqStatApprovalOption.GetValueOrDefault() == 0 || lastApproval.ReqStatEmployeeID != EMPLOYEE.GetCurrentUserId())
                    invalidApproval = true;
            }

            return invalidApproval;
        }

        public Status GetStatus()
        {
            return GetStatusValue(ReqStatusNo);
        }

        /// <summary>
        /// Bytes 0 to 6 map directly onto the enum; 7 and above give Unknown.
        /// </summary>
        static private Status GetStatusValue(byte ReqStatusNo)
        {
            if(ReqStatusNo >= 0 && ReqStatusNo < 7)
                return (Status)ReqStatusNo;
            return Status.Unknown;
        }

        /// <summary>
        /// Each overload fills in more defaults and hands off to the next: current time, then
        /// current user, status, assignee and approval flag, then create, save and reload.
        /// </summary>
        public RequestStatusHistory RecordStatusHistory(TransactionContext transaction)
        {
            return RecordStatusHistory(transaction, DateTimeHelper.CurrentTime);
        }

        public RequestStatusHistory RecordStatusHistory(TransactionContext transaction, DateTime date)
        {
            string employeeId = EMPLOYEE.GetCurrentUserId();
            return RecordStatusHistory(transaction, _reqStatusNo, employeeId, date, ReqAssignedToID, ApproveRequest);
        }

        internal RequestStatusHistory RecordStatusHistory(TransactionContext transaction, byte status, string employeeId, DateTime date, string assignedToID, bool ApproveRequest)
        {
            RequestStatusHistory history = CreateStatusHistory(employeeId, date, assignedToID, ApproveRequest);
            RecordStatusHistory(transaction, history);
            return history;
        }

        /// <summary>
        /// The history row is saved, then the child list is reloaded so ApproveRequest,
        /// LastApprovalDescription and CheckCloseStatus see it. A row with no detail number, or
        /// with 0, is flagged as a request status change; any other row is flagged as a line status
        /// change.
        /// </summary>
        internal void RecordStatusHistory(TransactionContext transaction, RequestStatusHistory history)
        {
            history.Update(transaction);
            ReloadChildProperty(RequestStatusHistoryListProperty.Name);

            MarkProcessingNeededFunctions.MarkProcessingNeeded(history.ReqDetNo.GetValueOrDefault() == 0 ? ProcessingCodes.RequestStatusChange : ProcessingCodes.RequestDetailStatusChange, 0, history.ReqStatHistoryNo);
        }

        /// <summary>
        /// The status comes from the object's current ReqStatusNo. The approval option is set to 1
        /// only when approving and is left at its default otherwise.
        /// </summary>
        internal RequestStatusHistory CreateStatusHistory(string employeeId, DateTime date, string assignedToID, bool ApproveRequest)
        {
            RequestStatusHistory history = RequestStatusHistory.Create();
            history.ReqNo = ReqNo;
            history.ReqStatusNo = ReqStatusNo;
            history.ReqStatEmployeeID = employeeId;
            history.ReqStatusDate = date;
            history.ReqStatAssignedToID = assignedToID;
            if(ApproveRequest)
                history.ReqStatApprovalOption = 1;

            return history;
        }
		#endregion
        #region IUserValuePrefix and IUserTableDataCache implementation

        public string UserValuePrefix
        {
            get { return "Req"; }
        }

        string IPrimaryDescription.PrimaryDescription
        {
            get
            {
                // The item count is added only if the detail list is already loaded, so building
                // the description never fetches details. For example: "Requested by <id> on
                // <date>, 3 items".
                return "Requested by " + ReqRequestorID + " on " + ReqCreatedDate
                    + (FieldManager.FieldExists(RequestDetailListProperty) ? string.Format(", {0} items", RequestDetailList.Count) : string.Empty);
            }
        }

        UserTableDataCache IUserTableDataCache.UserTableDataCache
        {
            get
            {
                if (null == this._userTableDataCache)
                {
                    // The field is assigned before the load, so IsCacheLoaded is already true
                    // while LoadUserTableDataCache runs.
                    this._userTableDataCache = new UserTableDataCache();
                    UserTableInfo.LoadUserTableDataCache(this);
                }
                return this._userTableDataCache;
            }
        }
        bool IUserTableDataCache.IsCacheLoaded
        {
            get { return null != this._userTableDataCache; }
        }

        #endregion

        /// <summary>
        /// Expects the lines to move to be marked Selected. Returns the new request, because
        /// SplitCommand replaces its argument with it at the end.
        /// </summary>
        public Request SplitRequest()
        {
            return TransactionalCommand<Request.SplitCommand, Request>.Execute(this);
        }

        [Serializable]
        private class SplitCommand : TransactionalCommand<SplitCommand, Request>
        {
            protected override void Execute(TransactionContext context)
            {
                // The new request is a copy of this one. It receives the header-level history rows
                // plus the rows of the selected lines, each copied for insertion so the originals
                // stay with the source.
                Request newRequest = _arg.CopyForCreate();
                foreach(RequestStatusHistory item in _arg.RequestStatusHistoryList)
                { 
                    // we need the status history from the original request so that we can get the assigned-to info (needed for researchers)
                    if(item.ReqDetNo.GetValueOrDefault() == 0 
                        || _arg.RequestDetailList.Any(x => x.Selected && x.ReqDetNo == item.ReqDetNo))
                    {
                        RequestStatusHistory copy = item.CopyForCreate(true);
                        newRequest.RequestStatusHistoryList.Add(copy);
                    }
                }

                // Links the split request back to its source. The NULLIFYREF integrity rule on
                // ReqOriginalReqNo applies to this column.
                newRequest.ReqOriginalReqNo = _arg.ReqNo;
                // The ADOPTCHILDREN flag is scoped to this block, so only these list additions run
                // under it.
                using(new AutoLocalContext<bool>(true, "ADOPTCHILDREN"))
                {
                    foreach(RequestDetail detail in _arg.RequestDetailList)
                    {
                        if(detail.Selected)
                        {
                            // we're "stealing" the detail from the original request...
                            // not removing it, just moving it to the new parent. 
                            // We've already copied out the request status history based on the current parent
                            // and that retains its connection to the original request.
                            // We can't add it to the "new" the request's detailList unless we change the parent, without
                            // the orig request *thinking* we've deleted it from the detaillist.
                            // We'll need to adjust the code a bit if we start using collections because no child should ever
                            // belong to more than one parent anyway
                            newRequest.RequestDetailList.Add(detail);
                        }
                    }
                }
                
                // Both requests are saved through the same context: first the new request with its
                // moved lines, then the source.
                newRequest.Update(context);
                _arg.Update(context);

                // Dropping the source's detail list makes the next access reload it, so the moved
                // lines no longer appear there.
                _arg.ClearChildProperty("RequestDetailList");

                // false means the release status is recomputed only when the request is already
                // Released or PartiallyReleased.
                newRequest.CheckReleaseStatus(false);

                // the split may have opened up the opportunity to resequence the detail items
                ResequenceHelper<RequestDetail>.GetSortedList(newRequest.RequestDetailList);
                newRequest.Update(context);

                // if we have to explicitly check the release status of the original request when it loses ordered/released details in a split
                _arg.CheckReleaseStatus(false);
                // the split may have opened up the opportunity to resequence the detail items
                ResequenceHelper<RequestDetail>.GetSortedList(_arg.RequestDetailList);
                _arg.Update(context);
                // The caller receives the new request as the command result.
                _arg = newRequest;
            }
        }

        // This command is used to release an approved request downstream.
        // There is no corresponding unrelease method.
public Request Release(bool bSelectedOnly)
{
    // Without bSelectedOnly, every eligible line is selected before the command and every line is
    // deselected afterward, including lines the user had selected. With bSelectedOnly, selections
    // are left as they were.
    if (!bSelectedOnly)
    {
        foreach (RequestDetail detail in RequestDetailList)
        {
            if (detail.CanRelease())
                detail.Selected = true;
        }
    }

    Request released = Csla.WORMapper.TransactionalCommand<Request.ReleaseCommand, Request>.Execute(this);

    if (!bSelectedOnly)
    {
        foreach (RequestDetail detail in RequestDetailList)
        {
            detail.Selected = false;
        }
    }

    return released;
}

[Serializable]
private class ReleaseCommand : Csla.WORMapper.TransactionalCommand<Request.ReleaseCommand, Request>
{
    /// <summary>
    /// Each selected line is set to Released and, unless its order type is 1, gets a pending order,
    /// which is saved before the line. The header status is then recomputed with force and saved.
    /// </summary>
    protected override void Execute(Csla.WORMapper.TransactionContext context)
    {
        // iterate through the detail collection to spool out pending orders if applicable
        foreach (RequestDetail detail in _arg.RequestDetailList)
        {
            if (detail.Selected)
            {
                detail.ReqDetStatusNo = (byte)RequestDetail.Status.Released;
                if (detail.ReqDetOrderType.GetValueOrDefault() != 1)
                {
                    PendingOrder pendingOrder = detail.CreatePendingOrder();
                    pendingOrder.Update(context);
                }
                detail.Update(context);
            }
        }

        // this will change the request status only if the release is the result of a status change initiated by this form
        _arg.CheckReleaseStatus(true);
        // The header is saved after the recompute so the new status is persisted in the same
        // transaction as the lines.
        _arg.Update(context);
    }
}

/// <summary>
/// Runs when forced or when the request is already released in whole or in part, and changes the
/// status only if some line is Released. For example, lines Released, Pending and Closed give
/// PartiallyReleased, while lines Released and Closed give Released. With no Released line, the
/// status stays as it is.
/// </summary>
internal void CheckReleaseStatus(bool bForce)
{
    if (bForce || IsStatus(Status.PartiallyReleased) || IsStatus(Status.Released))
    {
        if (RequestDetailList.Any(x => x.IsStatus(RequestDetail.Status.Released)))
        { //at least one detail released
            if (RequestDetailList.Any(x => x.IsStatus(RequestDetail.Status.Pending)))
                ReqStatusNo = (byte)Status.PartiallyReleased;
            else
                ReqStatusNo = (byte)Status.Released;
        }
    }
}

/// <summary>
/// When every line is Closed or Cancelled, the request becomes Closed; an empty list also gives
/// Closed, because 0 equals 0. Otherwise a Closed request is reopened. It first tries the release
/// status, then the newest non-Closed header-level status in history, and falls back to Unknown.
/// </summary>
internal void CheckCloseStatus()
{
    int count = RequestDetailList.Count(x => x.IsStatus(RequestDetail.Status.Closed) || x.IsStatus(RequestDetail.Status.Cancelled));
    if (count == RequestDetailList.Count)
        ReqStatusNo = (byte)Status.Closed;
    else
    {
        if (IsStatus(Status.Closed))
        {
            CheckReleaseStatus(true);
            if (IsStatus(Status.Closed))
            { // make sure it didn't change due to CheckReleaseStatus
                // set the new status to the most recent one before closed 
                // NOTE** history might not exist for detail level updates, needs special search criteria **
                RequestStatusHistory lastStatusChange = RequestStatusHistoryList.OrderByDescending(x => x.ReqStatusDate).FirstOrDefault(x => !x.ReqDetNo.HasValue && x.ReqStatusNo != (byte)Status.Closed);
                // Only rows without a detail number are considered, so line-level changes never
                // decide the header status.
                if (null != lastStatusChange)
                    ReqStatusNo = lastStatusChange.ReqStatusNo;
                else
                    ReqStatusNo = (byte)Status.Unknown;
            }
        }
    }
}
		#region Default Sort


		#endregion
		#region Business Rules

		#region Referential Integrity Rules

        /// <summary>
        /// Registers the friendly-name handler for this type and declares, with their integrity
        /// rules, how line items, status history, remarks and split requests relate to this
        /// request's key.
        /// </summary>
        static private void AddClassReferentialIntegrityRules()
        { 
            FriendlyPropertyNameLookup.RegisterNameHandler(typeof(Request), new RuleArgs.GetFriendlyPropertyNameHandler(GetFriendlyPropertyName));
            
			IMPLEMENT_RELATEDTABLEEX("RequestDetail", "ReqNo", IntegrityRule.DRT_REQUIRED);
			IMPLEMENT_RELATEDTABLEEX("RequestStatusHistory", "ReqNo", IntegrityRule.DRT_DELETEREF);
			IMPLEMENT_RELATEDTABLEEX("RequestRemarkHistory", "ReqNo", IntegrityRule.DRT_DELETEREF);
			IMPLEMENT_RELATEDTABLEEX("Request", "ReqOriginalReqNo", IntegrityRule.DRT_NULLIFYREF);
        }

		protected override void AddReferentialIntegrityRules()
		{
            AddClassReferentialIntegrityRules();
		}

        /// <summary>
        /// Always returns true. For example, a property named ReqCrib is shown as Crib in rule
        /// messages.
        /// </summary>
        static bool GetFriendlyPropertyName(object target, string propertyName, out string friendlyName)
        {
            friendlyName = FriendlyPropertyNameLookup.StripPrefix("Req", propertyName);
            return true;
        }

        /// <summary>
        /// Read-only list of the line items that the open-order filter matches.
        /// </summary>
        public IList<RequestDetail> GetDetailsWithOpenOrders()
        {
            SQLFilterBuilder filter = GetOpenOrdersFilter();
            return WORMapperBusinessBase<RequestDetail>.GetReadOnlyList(filter.GetFilterString(), string.Empty, filter.Parameters);
        }

        /// <summary>
        /// Matches this request's line items that have a purchase order line linked by REQDETNO,
        /// whose RECEIVED value is not null and whose purchase order status is in the on-order list
        /// from PO.
        /// </summary>
        private SQLFilterBuilder GetOpenOrdersFilter()
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();
            filter.AppendFormat("ReqNo={0} AND EXISTS ( SELECT * FROM PO INNER JOIN PODETAIL ON PO.PONUMBER = PODETAIL.PONUMBER WHERE PODETAIL.REQDETNO = REQUESTDETAIL.REQDETNO AND RECEIVED IS NOT NULL AND POSTATUSNO IN (", ReqNo);
            filter.Append(PO.GetOnOrderStatusList());
            filter.Append("))");
            return filter;
        }

        /// <summary>
        /// Get the # of ordered line items on this request
        /// </summary>
        public int GetOpenOrderCount()
        {
            // Counts the same rows that GetDetailsWithOpenOrders returns.
            SQLFilterBuilder filter = GetOpenOrdersFilter();
            int orderedLineCount = RequestDetail.Count(filter.GetFilterString(), filter.Parameters);
            return orderedLineCount;
        }

		#endregion
		#region Validation Rules

		/// <summary>
		/// Registers the rules. The dependencies make a change in LineItemCount rerun the routing
		/// and approval rules, and a change in ReqCreatedDate rerun the required-date check.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

            ValidationRules.AddRule<Request>(ApproverOptionallyRequired, "ReqApproverID");
            ValidationRules.AddRule<Request>(ResearcherOptionallyRequired, "ReqResearcherID");
            ValidationRules.AddRule(CommonRules.StringRequired, "ReqCreatedByID");
            ValidationRules.AddRule<Request>(CribOptionallyRequired, "ReqCrib");

            UserFieldRules.AddValidationRules(this, ValidationRules, UserTableInfo.context.fAny);
            UserFieldRules.AddDynamicFilteringValidationRules(this, ValidationRules, UserTableInfo.context.fAny, string.Empty);

            ValidationRules.AddRule<Request>(AtLeastOneLineRequiredForRouting, "ReqAssignedToID");
            ValidationRules.AddDependentProperty("LineItemCount", "ReqAssignedToID");
            ValidationRules.AddRule<Request>(AllowedStatusChange, "ReqStatusNo");

            ValidationRules.AddRule<Request>(DateRequiredSanityCheck, "ReqRequiredDate");
            ValidationRules.AddDependentProperty("ReqCreatedDate", "ReqRequiredDate");

            ValidationRules.AddRule<Request>(HasApprovePermission, ApproveRequestProperty);
            ValidationRules.AddRule<Request>(EmployeeHasApprovePermission, "ReqApproverID");
            ValidationRules.AddRule<Request>(EmployeeHasResearchPermission, "ReqResearcherID");
            ValidationRules.AddRule<Request>(CanRouteToEmployee, "ReqAssignedToID");
            ValidationRules.AddRule<Request>(AtLeastOneLineRequiredForApproval, ApproveRequestProperty);
            ValidationRules.AddDependentProperty("LineItemCount", ApproveRequestProperty.Name);
        }

        /// <summary>
        /// StringRequired is called only when the value is empty and the setting is on, so its
        /// result decides the outcome. In every other case the rule passes.
        /// </summary>
        protected static bool ApproverOptionallyRequired(Request target, RuleArgs e)
        {
            bool requiredOK = true;
            if (string.IsNullOrEmpty(target.ReqApproverID)
                && GlobalSettingsCache.Get("Purchasing", "RequestRequireApprover", true))
                requiredOK = CommonRules.StringRequired(target, e);
            return requiredOK;
        }

        protected static bool ResearcherOptionallyRequired(Request target, RuleArgs e)
        {
            bool requiredOK = true;
            if (string.IsNullOrEmpty(target.ReqResearcherID)
                && GlobalSettingsCache.Get("Purchasing", "RequestRequireResearcher", true))
                requiredOK = CommonRules.StringRequired(target, e);
            return requiredOK;
        }

        /// <summary>
        /// Same pattern as the approver and researcher rules, using the nullable-value check for
        /// the crib.
        /// </summary>
        protected static bool CribOptionallyRequired(Request target, RuleArgs e)
        {
            bool requiredOK = true;
            if (!target.ReqCrib.HasValue
                && GlobalSettingsCache.Get("Purchasing", "RequestRequireCrib", true))
                requiredOK = CustomRules.ValueRequiredForNullableField<int>(target, e);
            return requiredOK;
        }

        /// <summary>
        /// Fails only when the assignee is new or was just changed, so an already routed request
        /// does not fail this rule again later.
        /// </summary>
        protected static bool AtLeastOneLineRequiredForRouting(Request target, RuleArgs e)
        {
            bool isValid = true;
            if (target.RequestDetailList.Count == 0 && !string.IsNullOrEmpty(target.ReqAssignedToID)
                && (target.IsNew || target.IsDirtyField("_reqAssignedToID")))
            {
                e.Description = "Routing is not allowed unless Request has at least one detail line item";
                e.Severity = RuleSeverity.Error;
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Uses the field manager's dirty flag for ApproveRequest, so a value preloaded by its
        /// getter does not trigger the rule on a request that is not new.
        /// </summary>
        protected static bool AtLeastOneLineRequiredForApproval(Request target, RuleArgs e)
        {
            bool isValid = true;
            if (target.RequestDetailList.Count == 0 && target.ApproveRequest
                && (target.IsNew || target.FieldManager.IsFieldDirty(ApproveRequestProperty)))
            {
                e.Description = "Approval is not allowed unless Request has at least one detail line item";
                e.Severity = RuleSeverity.Error;
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Runs only when the status field is dirty, and oldValue is the status before the change.
        /// Moving back to New fails once any history row has an assignee. On the client, moving
        /// directly to Released or PartiallyReleased fails. Leaving a released status on the client
        /// is checked in order: ordered lines going back to Researching, received lines, open
        /// orders, then released lines.
        /// </summary>
        protected static bool AllowedStatusChange(Request target, RuleArgs e)
        {
            bool retVal = true;

            object oldValue;
            if(target.IsDirtyField("_reqStatusNo", out oldValue))
            {
                e.Severity = RuleSeverity.Error;
                Status oldStatus = (Status)oldValue;
                string errorString = string.Empty;

                if(target.IsStatus(Status.New))
                {
                    RequestStatusHistory history = target.RequestStatusHistoryList.FirstOrDefault(x => !string.IsNullOrEmpty(x.ReqStatAssignedToID));
                    if(null != history)
                    {
                        retVal = false;
                        errorString = String.Format("Request cannot be changed to status '{0}' once it has been routed", Status.New);
                    }
                }
                else if(target.IsStatus(Status.Released) || target.IsStatus(Status.PartiallyReleased))
                {
                    // Server-side changes, such as those made by the release command through
                    // CheckReleaseStatus, pass this branch.
                    if(ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client)
                    {
                        retVal = false;
                        errorString = String.Format("Request cannot be directly changed to status '{0}'. Use the Release function instead.", (Status)target.ReqStatusNo);
                    }
                }
                else if(oldStatus == Status.PartiallyReleased || oldStatus == Status.Released)
                {
                    if(ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client)
                    {
                        // The flag is cleared first, so it ends true only when the last branch
                        // below sets it.
                        target.CancelRelease = false;
                        int count = 0;
                        if(oldStatus == Status.Released && target.IsStatus(Status.Researching) && target.RequestDetailList.Any(x => x.IsStatus(RequestDetail.Status.Ordered)))
                        {
                            // teardown of requests should occur at the detail level, not at the request level.
                            retVal = false;
                            e.Severity = RuleSeverity.Warning;
                            errorString = "The item(s) in this request have already been ordered.\n\r If the Request Status is changed back to Researching, the items will remain in an Ordered Status and will not be able to be released again.\n\rThe request will stay in Researching status until all of the items are received at which point the Request will change to a Closed Status.";
                        }
                        else if(!target.IsStatus(Status.Closed) && 0 < (count = target.RequestDetailList.Count(x => x.ReqDetReceiveQty > 0)))
                        {
                            retVal = false;
                            errorString = String.Format("Status cannot be changed to '{0}'. {1} line item(s) have already been received", target.GetStatus(), count);
                        }
                        else if(0 < (count = target.GetOpenOrderCount()))
                        {
                            retVal = false;
                            errorString = String.Format("Status cannot be changed to '{0}'. There are {1} line item(s) with open Purchase Orders.", target.GetStatus(), count);
                        }
                        else
                        {
                            int releaseCount = target.RequestDetailList.Count(x => x.IsStatus(RequestDetail.Status.Released));
                            if(releaseCount > 0)
                            {
                                retVal = false;
                                errorString = string.Format("There are {0} previously released items on this request. Release of these items will be cancelled.", releaseCount);
                                e.Severity = RuleSeverity.Warning;
                                // A warning plus this flag lets the save proceed. Update then
                                // calls RemoveReleasedOrders after writing the new status.
                                target.CancelRelease = true;
                            }
                        }
                    }
                }

                if(!retVal)
                    e.Description = errorString;
            }
            return retVal;
        }

        /// <summary>
        /// Triggered only if ReqRequiredDate is not after ReqCreatedDate
        /// </summary>
        protected static bool DateRequiredSanityCheck(Request target, RuleArgs e)
        {
            bool valid = true;
            // This is a lifted nullable comparison, so a null required date compares false and
            // passes. A required date equal to the creation date fails, while one a day later
            // passes.
            if(target.ReqRequiredDate <= target.ReqCreatedDate)
            {
                e.Description = string.Format("Required date must be after the request date of '{0}'", target.ReqCreatedDate.ToShortDateString());
                valid = false;
            }
            return valid;
        }

        protected static bool HasApprovePermission(Request target, RuleArgs e)
        {
            bool hasPerm = true;
            // Applies only once the approval flag has been read or set and is true; the current
            // user must hold approve permission at the request's crib.
            if(target.FieldManager.FieldExists(ApproveRequestProperty) && target.ApproveRequest)
            {
                if(!target.CanApprove)
                {
                    e.Description = string.Format(Resource.IDS_MSG_PERMISSIONREQUIRED, "Purchasing:Approve Requests", Crib.CurrentCribNo);
                    hasPerm = false;
                }
            }
            return hasPerm;
        }

        protected static bool EmployeeHasApprovePermission(Request target, RuleArgs e)
        {
            bool hasPerm = true;
            // Checks the named approver, not the current user. This runs only when the ID is
            // filled and KeyValueExists passes for it, and the researcher rule below follows the
            // same pattern.
            if(!String.IsNullOrEmpty(target.ReqApproverID) && WORMapperBusinessBase<EMPLOYEE>.KeyValueExists(target, e))
            {
                if(!SecurityMgrProxy.SecurityMgr.UserHasPermission(target.ReqApproverID, "Purchasing:Approve Requests", target.ReqCrib.GetValueOrDefault(Crib.CurrentCribNo)))
                {
                    e.Description = string.Format(Resource.IDS_EMPLOYEEWITHPERMISSIONSREQUIRED, "Purchasing:Approve Requests");
                    hasPerm = false;
                }
            }
            return hasPerm;
        }

        protected static bool EmployeeHasResearchPermission(Request target, RuleArgs e)
        {
            bool hasPerm = true;
            if(!String.IsNullOrEmpty(target.ReqResearcherID) && WORMapperBusinessBase<EMPLOYEE>.KeyValueExists(target, e))
            {
                if(!SecurityMgrProxy.SecurityMgr.UserHasPermission(target.ReqResearcherID, "Purchasing:Research Requests", target.ReqCrib.GetValueOrDefault(Crib.CurrentCribNo)))
                {
                    e.Description = string.Format(Resource.IDS_EMPLOYEEWITHPERMISSIONSREQUIRED, "Purchasing:Research Requests");
                    hasPerm = false;
                }
            }
            return hasPerm;
        }

        protected static bool CanRouteToEmployee(Request target, RuleArgs e)
        {
            bool hasPerm = true;
            // Delegates to CanRouteToEmployee with the assignee, once the ID is filled and
            // KeyValueExists passes for it.
            if(!String.IsNullOrEmpty(target.ReqAssignedToID) && WORMapperBusinessBase<EMPLOYEE>.KeyValueExists(target, e))
            {
                if(!target.CanRouteToEmployee(target.ReqAssignedToID))
                {
                    e.Description = "Request can be routed only to an Approver, a Researcher, or the Requestor";
                    hasPerm = false;
                }
            }
            return hasPerm;
        }

		#endregion

        #region Construction Constraints
        bool ICheckDeleteConstraint.CanDeleteObject(out string message)
        {
            // Users who can research may always delete. Anyone else must be the requestor or
            // creator, and the request must be unrouted or routed to themselves.
            bool canDelete = true;
            message = string.Empty;
            if (!CanResearch)
            {
                if (!string.Equals(ReqRequestorID, EMPLOYEE.GetCurrentUserId())
                    && !string.Equals(ReqCreatedByID, EMPLOYEE.GetCurrentUserId()))
                {
                    message = "Request can be deleted only by creator or requestor";
                    canDelete = false;
                }
                else if (!string.IsNullOrEmpty(ReqAssignedToID)
                    && !string.Equals(ReqAssignedToID, EMPLOYEE.GetCurrentUserId()))
                {
                    message = string.Format("Request is currently routed to Employee '{0}' and cannot be deleted", ReqAssignedToID);
                    canDelete = false;
                }
            }

            return canDelete;
        }
        #endregion

        bool IActiveRecord.IsActiveRecord
        {
            // Only Closed and Rejected requests are inactive, so Unknown and every other status
            // count as active.
            get { return !(IsStatus(Status.Closed) || IsStatus(Status.Rejected)); }
        }
		#endregion
	}
}
