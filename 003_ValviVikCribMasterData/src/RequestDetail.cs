/*
 * Represents one line item of a request as a persisted business object. Field-backed properties
 * raise change notifications, and a string-keyed indexer exposes the same fields to the object
 * mapper. Validation rules check the item, manufacturer number, status changes, received quantity
 * and supplier contract, and AddDependentProperty links make edits to one field recheck the rules
 * of another. On Update, a change in received quantity sets the status, the status date is
 * stamped, and status history is written through the parent Request, which is then told to check
 * whether it can close. CreatePendingOrder, Unrelease, Cancel and CheckReceived move a line
 * between released, ordered, received and cancelled states inside a caller's TransactionContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.WORMapper.Validation;
using Csla.Validation;
using static Csla.Validation.CommonRules;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.NameValueLists;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Request line entity. Its default sort is by ReqDetSequence ascending, but CompareTo orders
	/// by ReqDetNo, so these two orderings can differ.
	/// </summary>
	[Serializable]
	[System.ComponentModel.DataObject(true)]
	[DefaultSort("ReqDetSequence", DefaultSortType.Ascending)]
	public class RequestDetail : PersistBase<RequestDetail>, ISupportCustomFields, ISequence, IPrimaryDescription, IActiveRecord, ICheckDeleteConstraint, ILinkedFiles, ISimpleTransaction, Csla.Core.ITrackStatus, Wilson.ORMapper.IObjectHelper, IComparable<RequestDetail>
	{
        /// <summary>
        /// Related-record descriptor that the AltVendor getter uses, with ReqDetAltVendorNo as the
        /// lookup key.
        /// </summary>
        private static DependencyPropertyInfo<AltVendor, int?> AltVendorObjectProperty = (DependencyPropertyInfo<AltVendor, int?>)RegisterProperty<AltVendor>(new DependencyPropertyInfo<AltVendor, int?>("AltVendor"));
        /// <summary>
        /// Related-record descriptor, registered under the name "ItemObject". The ItemObject getter
        /// uses it with ReqDetItemNumber as the key. Many rules and OnItemNumberChanged read the
        /// item through it.
        /// </summary>
        private static DependencyPropertyInfo<INVENTRY, string> INVENTRYObjectProperty = (DependencyPropertyInfo<INVENTRY, string>)RegisterProperty<INVENTRY>(new DependencyPropertyInfo<INVENTRY, string>("ItemObject"));
        /// <summary>
        /// Related-record descriptor that RequestObject uses, with ReqNo as the key.
        /// GetRequestObject and CanDeleteObject fall back on it.
        /// </summary>
        private static DependencyPropertyInfo<Request, int> RequestObjectProperty = (DependencyPropertyInfo<Request, int>)RegisterProperty<Request>(new DependencyPropertyInfo<Request, int>("RequestObject"));
        /// <summary>
        /// Created on the first read of VendorName and then reused. Its descriptions are keyed by
        /// ReqDetVendorNumber.
        /// </summary>
        private LightWeightDescription<VENDOR> _VendorName;

        /// <summary>
        /// Backing fields for the mapped columns. Their exact names appear as strings in
        /// OnPropertyChanging, IsDirtyField, GetPrimaryKeyMember and the IObjectHelper indexer, so
        /// renaming a field means updating every one of those strings too.
        /// </summary>
        private int _reqDetNo;
        private int _reqNo;
        private int? _reqDetSequence;
        private int? _reqDetQuantity;
        private string _reqDetUOM;
        private string _reqDetItemNumber;
        private string _reqDetDescription1;
        private string _reqDetDescription2;
        private string _reqDetComments;
        private string _reqDetManufacturer;
        private string _reqDetMfrNumber;
        private DateTime? _reqDetRequiredDate;
        private string _reqDetVendorNumber;
        /// <summary>
        /// Holds a Status value as a raw byte. The default of 0 reads as Pending until a value is
        /// assigned or loaded.
        /// </summary>
        private byte _reqDetStatusNo;
        private string _reqDetVendorItemNumber;
        private decimal? _reqDetCost;
        private DateTime? _reqDetPromiseDate;
        private int? _reqDetOrderQty;
        private string _reqDetOrderUOM;
        private int? _reqDetReceiveQty;
        private int? _reqDetAltVendorNo;
        private DateTime? _reqDetStatusDate;
        private string _reqDetReasonCode;
        /// <summary>
        /// Null is treated as 0 wherever the rules and CreatePendingOrder-related checks read it
        /// (through "?? 0").
        /// </summary>
        private byte? _reqDetOrderType;
        private DateTime? _requestdetailAdddate;
        private string _requestdetailAdduid;
        private DateTime? _requestdetailUpdatedate;
        private string _requestdetailUpdateuid;

        /// <summary>
        /// Status of a request line item
        /// </summary>
        public enum Status : byte
        {
            Pending = 0,
            Rejected = 1,
            Deferred = 2,
            Released = 3,
            Cancelled = 4,
            Ordered = 5,
            Received = 6,
            Closed = 7,
            PartiallyReceived = 8,
            Unknown = 9,
        }

        /// <summary>
        /// The parameterless constructor is non-public, so outside code must use Create or the
        /// startTracking constructor.
        /// </summary>
        protected RequestDetail()
        {
        }

        public RequestDetail(bool startTracking)
            : base(startTracking)
        {
        }

        /// <summary>
        /// When calling the static Create method, set the default value for ReqDetQuantity
        /// to 1.
        /// </summary>
        protected override void DataPortal_Create()
        {
            // Call ancestor
            base.DataPortal_Create();

            // Set defaults for value type fields
            ReqDetQuantity = 1;
        }

        /// <summary>
        /// Create a new detail based on a template
        /// </summary>
        /// <param name="source">source detail to copy from</param>
        /// <remarks>the new detail will not be associated with any request until the Parent property is set.</remarks>
        public static RequestDetail Create(RequestDetail source)
        {
            // Starts from a new instance and copies only the item, unit, descriptions and vendor
            // identity. Cost, dates, status, sequence, comments and reason are not copied.
            RequestDetail newDetail = Create();
            newDetail.ReqDetQuantity = source.ReqDetQuantity;
            newDetail.ReqDetUOM = source.ReqDetUOM;
            // The item number must be assigned before the descriptions and vendor fields. Its
            // setter runs OnItemNumberChanged, which fills those fields from inventory, and the
            // following lines then overwrite them with the source values. The alternate vendor
            // number and cost that SetVendorFields derives from the item's primary vendor are
            // kept, because they are not copied afterwards.
            newDetail.ReqDetItemNumber = source.ReqDetItemNumber;
            newDetail.ReqDetDescription1 = source.ReqDetDescription1;
            newDetail.ReqDetDescription2 = source.ReqDetDescription2;
            newDetail.ReqDetVendorNumber = source.ReqDetVendorNumber;
            newDetail.ReqDetVendorItemNumber = source.ReqDetVendorItemNumber;
            newDetail.ReqDetQuantity = source.ReqDetQuantity;
            return newDetail;
        }

        /// <summary>
        /// Look at siblings to get last item sequence number
        /// </summary>
        /// <param name="parent">parent collection</param>
		public override void OnNewParent(Csla.Core.IParent parent)
		{
			// The base handling runs first, and then the new sequence is derived from the sibling
			// lines.
			base.OnNewParent(parent);

            // The guard tests only for the non-generic IEnumerable, but the next line casts to
            // IEnumerable<RequestDetail>, so the parent must actually enumerate RequestDetail
            // items.
            if (parent is System.Collections.IEnumerable)
            {
                // Max over int? skips nulls and returns null for an empty or all-null list. A
                // sibling whose sequence is still unset does not affect the result.
                int? lastSequence = ((IEnumerable<RequestDetail>)parent).Max(q => q.ReqDetSequence);
                // For example, if the siblings have sequences 1, 2 and 5, the new line gets 6. If
                // no sibling has a sequence, it gets 1.
                ReqDetSequence = (lastSequence ?? 0) + 1;
            }
		}

        /// <summary>
        /// Sets the child foreign key.
        /// </summary>
        /// <param name="child">The child.</param>
        public override void SetChildForeignKey(ISimpleTransaction child)
        {
            // The base implementation runs first, then this line's ReqNo is pushed down to its
            // remark history records.
            base.SetChildForeignKey(child);
	        // The list is touched only if its field already exists in the field manager. A remark
	        // list that was never loaded is therefore not read just to stamp keys on it.
	        if(FieldManager.FieldExists(RequestRemarkHistoryListProperty))
	        {
	            WORMapperBusinessListBase<RequestRemarkHistory> records;
	            records = ReadProperty(RequestRemarkHistoryListProperty) as WORMapperBusinessListBase<RequestRemarkHistory>;
	            if(records != null)
	            {
		            foreach(RequestRemarkHistory item in records)
		            {
			            // Each remark record receives this line's request number, not its line
			            // number.
			            item.ReqNo = this.ReqNo;
		            }
	            }
	        }
        }

        /// <summary>
        /// Return true if status is equal to passed status
        /// </summary>
        /// <param name="status">status to check against</param>
        /// <returns>status of passed in status and current status are the same</returns>
        public bool IsStatus(Status status)
        {
            // Compares the raw byte. A stored value above 9 matches none of the enum members here,
            // even though GetStatus reports it as Unknown.
            return ReqDetStatusNo == (byte)status;
        }

        /// <summary>
        /// get the status
        /// </summary>
        /// <returns>Request.Status of the current status</returns>
        public Status GetStatus()
        {
            // Goes through GetStatusValue, so an out-of-range byte becomes Status.Unknown instead
            // of an undefined enum value.
            return GetStatusValue(ReqDetStatusNo);
        }

        public static Status GetStatusValue(byte ReqStatusNo)
        {
            // A byte is never below Pending (0), so in practice only the upper bound decides. For
            // example, 8 maps to PartiallyReceived, while 9 and 12 both map to Unknown.
            if (ReqStatusNo >= (byte)Status.Pending && ReqStatusNo < (byte)Status.Unknown)
            {
                return (Status)ReqStatusNo;
            }
            else
            {
                return Status.Unknown;
            }
        }

        /// <summary>
        /// Return true if the line item can be released on to a pending order
        /// </summary>
        /// <returns>true if can be released</returns>
        public bool CanRelease()
        {
            	// Only Pending or Deferred lines with a positive quantity qualify. A null
            	// ReqDetQuantity makes the lifted comparison false, so a Deferred line with no
            	// quantity cannot be released.
            	return ((IsStatus(Status.Pending) || IsStatus(Status.Deferred)) && ReqDetQuantity > 0);
        }

        /// <summary>
        /// Create a pending order that is associated with the current item
        /// </summary>
        /// <returns>new PendingOrder</returns>
        /// <remarks>The new pending order will already be tied to this line item, through the field PendingOrder.ReqDetNo</remarks>
        internal PendingOrder CreatePendingOrder()
        {
            // An existing pending order for this line's ReqDetNo is reused and refreshed, so
            // calling this twice updates one record instead of adding a second.
            PendingOrder pendingOrder = PendingOrder.GetFirst("REQDETNO={0}", string.Empty, this.ReqDetNo);
			if (pendingOrder == null)
				pendingOrder = PendingOrder.Create();
            pendingOrder.ReqDetNo = this.ReqDetNo;
			pendingOrder.AltVendorNo = this.ReqDetAltVendorNo;
			pendingOrder.VendorItemNumber = this.ReqDetVendorItemNumber;
			pendingOrder.VendorNumber = this.ReqDetVendorNumber;
			pendingOrder.ItemNumber = this.ReqDetItemNumber;
			pendingOrder.Description1 = this.ReqDetDescription1;
			pendingOrder.Description2 = this.ReqDetDescription2;
			// Inventory flags and the UPC code are copied only when the item number resolves to an
			// inventory record. Free-text lines leave those fields as PendingOrder.Create sets
			// them.
			if (ItemObject != null)
			{
				pendingOrder.Special = ItemObject.Special;
				pendingOrder.RequiresInspection = ItemObject.RequiresInspection;
                pendingOrder.PendingOrderUPCCode = ItemObject.UPCCode;
			}
			// Every pending order created or refreshed here gets type 4.
			pendingOrder.PendingOrderType = 4;
            // Uses the order quantity first, then the requested quantity, then 0. For example,
            // OrderQty null with Quantity 3 gives 3, and OrderQty 5 with Quantity 3 gives 5.
            pendingOrder.NeedQuantity = this.ReqDetOrderQty ?? this.ReqDetQuantity ?? 0;
			pendingOrder.Cost = this.ReqDetCost;
			// The cost flag is set only when the line's item number equals the configured contract
			// item number and a cost is present. A null item number never equals the empty string
			// that is returned when no setting exists.
			if (string.Equals(this.ReqDetItemNumber, RequestDetail.GetContractItemNumber()) && this.ReqDetCost.HasValue)
				pendingOrder.CostFlag = 1;
			pendingOrder.Comments = this.ReqDetComments;
			pendingOrder.DateRequired = this.ReqDetRequiredDate;
			pendingOrder.DatePromised = this.ReqDetPromiseDate;
            // The in-memory parent chain is checked first, and only if no Request is found there
            // is it loaded from the database by ReqNo.
            Request request = GetAncestor(typeof(Request)) as Request;
            if (request == null)
                request = Request.Get(this.ReqNo);
            if (request != null)
            {
                // The crib comes from the request, or falls back to the current crib when the
                // request has none. It is narrowed to short for the pending order field.
                pendingOrder.Crib = (short)(request.ReqCrib ?? Crib.CurrentCribNo);
				// Only reached when a request was found, so the user fields always come from the
				// owning request.
				UserTableInfo.CopyUserFields(request, pendingOrder);
            }
            else
            {
                // A line whose ReqNo matches no request stops the operation here, before any crib
                // or custom field values are copied.
                throw new InvalidOperationException(string.Format(Properties.Resource.IDS_MSG_TABLESFIELDSHASINVALIDDATAN, "REQUESTDETAIL", "REQNO", this.ReqNo));
            }
            // The line's custom field values are copied last, after the request's user fields, and
            // the populated pending order is returned unsaved.
            pendingOrder.FieldList.CopyValuesFrom(this.FieldList.GetValueList());
            return pendingOrder;
        }

        /// <summary>
        /// Return a reference to the associated AltVendor object
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public AltVendor AltVendor
        {
            get
            {
                // The lookup is keyed by ReqDetAltVendorNo. SetVendorFields(null) sets that key to
                // 0 rather than null.
                return GetDependencyProperty(AltVendorObjectProperty, this.ReqDetAltVendorNo);
            }
        }

        /// <summary>
        /// Set the vendor information based on an AltVendor record
        /// </summary>
        /// <param name="vendor"></param>
        public void SetVendorFields(AltVendor vendor)
        {
            // With a vendor, this copies the alternate vendor record number, vendor number, vendor
            // item number and a cost computed for the order quantity.
            if (vendor != null)
            {
                this.ReqDetAltVendorNo = vendor.RecNumber;
                this.ReqDetVendorNumber = vendor.VendorNumber;
                this.ReqDetVendorItemNumber = vendor.VendorItemNumber;
                // The cost is priced for ReqDetOrderQty, or for 0 when it is null, not for the
                // requested ReqDetQuantity.
                this.ReqDetCost = vendor.GetCost(this.ReqDetOrderQty ?? 0);
            }
            else
            {
                // Without a vendor, this clears the alternate vendor key to 0 and clears the
                // vendor item number and cost. ReqDetVendorNumber is left as it was.
                this.ReqDetAltVendorNo = 0;
                this.ReqDetVendorItemNumber = null;
                this.ReqDetCost = null;
            }
        }
        /// <summary>
        /// object reference to the associated item
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public INVENTRY ItemObject
        {
            get
            {
                // The item is resolved from ReqDetItemNumber. OnItemNumberChanged and several
                // rules read this getter repeatedly within one call.
                return GetDependencyProperty(INVENTRYObjectProperty, this.ReqDetItemNumber);
            }
        }

        /// <summary>
        /// Return a default item filter suitable for restricting the item number lookups.
        /// </summary>
        /// <returns>filter criteria</returns>
        /// <remarks>
        /// This will filter out items that are both inactive and obsolete
        /// </remarks>
        public static SQLFilterBuilder GetBaseItemFilter()
        {
            // This is the base text for item lookups. It keeps rows whose ItemType is not 1 or
            // that have a ReworkedItemNumber, and only rows whose INACTIVEITEM is null or 0.
            // GetItemFilter and CheckItemFilter build on it.
            return "(ItemType <> 1 OR ReworkedItemNumber IS NOT NULL) AND (INACTIVEITEM IS NULL OR INACTIVEITEM=0)";
        }

        /// <summary>
        /// Return an item filter suitable for restricting the item number lookups.
        /// </summary>
        /// <param name="bIncludeAllItems">set to true if filter should ignore any global setting</param>
        /// <returns>filter criteria</returns>
        public static SQLFilterBuilder GetItemFilter(bool bIncludeAllItems)
        {
            // Combines the base filter with the global Purchasing/RequestFilter setting, which is
            // joined with AND, unless the caller asks for all items.
            SQLFilterBuilder criteria = new SQLFilterBuilder();
            criteria = GetBaseItemFilter();
            if (!bIncludeAllItems)
            {
                string filter = string.Empty;
                filter = GlobalSettingsCache.Get("Purchasing", "RequestFilter", string.Empty);
                // An empty or missing setting adds nothing, so the result is just the base filter.
                if (!string.IsNullOrEmpty(filter)) criteria.AppendWhereSQL("AND", filter);
            }
            return criteria;
        }
        /// <summary>
        /// object reference to the associated Request object
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Request RequestObject
        {
            get
            {
                // The request is resolved from ReqNo.
                return GetDependencyProperty(RequestObjectProperty, this.ReqNo);
            }
        }

        /// <summary>
        /// Get the associated Request object
		/// </summary>
        /// <remarks>
        /// This method checks the parent hierarchy first.  If the Request object is not found there
        /// then it obtains the object from the database.
        /// </remarks>
        /// <returns></returns>
        public Request GetRequestObject()
        {
        	// Prefers the base object of the in-memory hierarchy. It falls back to the ReqNo
        	// lookup only when that base object is not a Request.
        	Request request = this.GetBaseObject() as Request;
            if (request == null)
            	request = this.RequestObject;
            return request;
        }

        /// <summary>
        /// Called when item changes, load other fields from associated item
        /// </summary>
        private void OnItemNumberChanged()
        {
            // set values retrieved from item record
            if (ItemObject != null)
            {
                // When no contract item number is configured, the item's details are always
                // copied. When one is configured and this line uses it, the user's typed
                // descriptions, unit and manufacturer are kept.
                string contractItemNumber = GetContractItemNumber();
                if (string.IsNullOrEmpty(contractItemNumber) || !string.Equals(ReqDetItemNumber, contractItemNumber))
                {
                    ReqDetDescription1 = ItemObject.Description1;
                    ReqDetDescription2 = ItemObject.Description2;
                    ReqDetUOM = ItemObject.IssueUnitOfMeasure;
                    ReqDetManufacturer = ItemObject.Manufacturer;
                    // The vendor fields are reset from the item's primary vendor on every item
                    // change, including for the contract item. Any vendor chosen earlier is
                    // replaced.
                    ReqDetMfrNumber = ItemObject.MfrNumber;
                }
                // get primary vendor
                SetVendorFields(ItemObject.PrimaryVendor);

            }
            else
            {
                // item not found - leave fields blank
                ReqDetDescription1 = null;
                // An unknown item number clears the descriptive fields, so details from an earlier
                // item do not stay on the line.
                ReqDetDescription2 = null;
                ReqDetUOM = null;
                ReqDetManufacturer = null;
                ReqDetMfrNumber = null;
                // Passing null zeroes the alternate vendor key and clears the vendor item number
                // and cost, but keeps the vendor number.
                SetVendorFields(null);
            }
        }

        /// <summary>
        /// Ge contract item number from global settings cache
        /// </summary>
        /// <returns></returns>
        public static string GetContractItemNumber()
        {
            // Returns the empty string when the setting is absent. OnItemNumberChanged treats that
            // as "no contract item".
            return GlobalSettingsCache.Get("Purchasing", "ContractItemNumber", string.Empty);
        }
        /// <summary>
		/// The property value.
		/// </summary>
        public bool Selected
        {
           get
           {
               // Selected is a framework-managed property, not a mapped field. The IObjectHelper
               // indexer has no case for it.
               return GetProperty(SelectedProperty);
           }
           set
           {
               SetProperty(SelectedProperty, value);
           }
        }

        /// <summary>
        /// Registration of the managed Selected value.
        /// </summary>
        private static PropertyInfo<bool> SelectedProperty = RegisterProperty<bool>(new PropertyInfo<bool>("Selected"));
        /// <summary>
		/// The property value.
		/// </summary>
        private bool CancelRelease
        {
           get
           {
               // CancelRelease is set to true by AllowedStatusChange when it warns that a previous
               // release will be cancelled.
               return GetProperty(CancelReleaseProperty);
           }
           set
           {
               SetProperty(CancelReleaseProperty, value);
           }
        }

        /// <summary>
        /// Registration of the managed CancelRelease value. Like Selected, it has no mapped column.
        /// </summary>
        private static PropertyInfo<bool> CancelReleaseProperty = RegisterProperty<bool>(new PropertyInfo<bool>("CancelRelease"));

        /// <summary>
        /// Gets the name of the vendor.
        /// </summary>
        /// <value>The name of the vendor.</value>
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Advanced)]
        public string VendorName
        {
            get
            {
                // Created on first access. The description is then looked up by the current vendor
                // number on each read.
                if (_VendorName == null) _VendorName = new LightWeightDescription<VENDOR>("VendorName");
                return _VendorName.GetDescription(this.ReqDetVendorNumber);
            }
        }

        /// <summary>
        /// When updating, recompute the line item status based on the line item quantity fields
        /// </summary>
        /// <param name="transaction"></param>
        public override void Update(TransactionContext transaction)
        {
         	// update status of request line item based on value of receive quantity
	        if (IsDirtyField("_reqDetReceiveQty"))
	        {
	        	// A null or zero received quantity puts the line back to Ordered.
	        	if ((ReqDetReceiveQty ?? 0) == 0)
	        		ReqDetStatusNo = (byte)Status.Ordered;
	        	else if (ReqDetReceiveQty >= ReqDetQuantity)
	        	{
                    // The line is fully received when received is at least requested. For example,
                    // with quantity 10, receiving 10 or 12 gives Closed if
                    // AutoCloseRequestOnReceive is on, and Received if it is off.
                    if (GlobalSettingsCache.Get("Purchasing", "AutoCloseRequestOnReceive", false))
		        		ReqDetStatusNo = (byte)Status.Closed;
		        	else
		        		ReqDetStatusNo = (byte)Status.Received;
	        	}
	        	else
	        		ReqDetStatusNo = (byte)Status.PartiallyReceived;
	        }
        	
	        // determine this before update so that we will know if this is a new status record
	        bool isStatusChange = (IsNew || IsDirtyField("_reqDetStatusNo")) || IsDirtyField("_reqDetReasonCode");
	        // update last status change date
            if (isStatusChange)
            {
                // The status date is stamped only for a status change. The history record below
                // relies on it having a value.
                ReqDetStatusDate = DateTimeHelper.Now;
            }

            // The row is written here, after the status and date are final, and before history
            // that refers to them is recorded.
            base.Update(transaction);

        	// create status history record if there is a status change.
            if (isStatusChange || IsStatus(Status.Closed) && IsDirtyField("_reqDetStatusNo"))
            {
                Request request = GetAncestor(typeof(Request)) as Request;
                if (request == null)
                    request = Request.Get(this.ReqNo);
                if (request != null)
                {
                    if (isStatusChange)
                    {
                    	// ReqDetStatusDate.Value cannot be null here, because isStatusChange being
                    	// true means it was stamped above. The record carries the current user and
                    	// the request's assignee.
                    	RequestStatusHistory h = request.CreateStatusHistory(EMPLOYEE.GetCurrentUserId(), ReqDetStatusDate.Value, request.ReqAssignedToID, false);
                        h.ReqDetNo = this.ReqDetNo;
                        h.ReqDetStatusNo = this.ReqDetStatusNo;
						h.ReqDetStatusReasonCode = this.ReqDetReasonCode;
                        request.RecordStatusHistory(transaction, h);
                    }
                    // After any line status change, the request decides whether it can close, and
                    // it is saved in the same transaction only if that changed something.
                    request.CheckCloseStatus();
                    if (request.IsDirty) request.Update(transaction);
                }
            }
        }

		/// <summary>
		/// Recompute and update the quantity received
		/// </summary>
		/// <param name="transaction"></param>
		/// <param name="ReqDetNo"></param>
		internal static void CheckReceived(TransactionContext transaction, int ReqDetNo)
		{
			// Loads the line, recomputes its received total, and saves it in the caller's
			// transaction only when the total changed.
			RequestDetail detail = RequestDetail.Get(ReqDetNo);
			if (detail != null)
			{
				detail.CheckReceived(transaction);
				if (detail.IsDirty)
					detail.Update(transaction);
			}
			else
			{
				// An unknown line number throws ArgumentException instead of being ignored.
				throw new ArgumentException();
			}
		}

		/// <summary>
		/// Recompute quantity received from PODETAIL records
		///</summary>
		internal void CheckReceived(TransactionContext transaction)
		{
            // Sums QUANTITY over PODETAIL rows for this line that have a RECEIVED value. For
            // example, received rows of 3 and 2 plus one unreceived row of 4 give 5.
            int quantityReceived = PODETAIL.Sum<int>("QUANTITY",
                "REQDETNO={0} AND RECEIVED IS NOT NULL",
                this.ReqDetNo);
			// Assigning a different total marks _reqDetReceiveQty dirty, and Update then derives
			// the new status from it. An unchanged total leaves the line clean.
			ReqDetReceiveQty = quantityReceived;
		}

        /// <summary>
        /// Takes a line back out of release. It drops its pending orders, sets the given status and
        /// saves, all in the caller's transaction.
        /// </summary>
        internal void Unrelease(TransactionContext transaction, RequestDetail.Status newStatus)
        {
            // delete any pending orders created from this item (if not yet ordered)
            WORMapperBusinessListBase<PendingOrder> pendingOrders = PendingOrder.GetList("ReqDetNo={0}", string.Empty, this.ReqDetNo);
            // Removes from the front until the list is empty, instead of enumerating and removing
            // at the same time. Each removal is then applied by the list update below.
            while (pendingOrders.Count > 0)
            {
                PendingOrder p = pendingOrders[0];
                pendingOrders.RemoveAt(0);
                // Bins named on the removed orders are queued for an order-need recompute, because
                // their demand has changed.
                if (!string.IsNullOrEmpty(p.CribBin))
                    STATION.DelayedUpdateBin(p.CribBin, DelayedUpdateFlags.ComputeOrderNeed);
            }
            // The pending order deletions are saved before the line's new status is written.
            pendingOrders.Update(transaction);
            this.ReqDetStatusNo = (byte)newStatus;
            // Update sees the status as dirty, so it stamps the status date and records status
            // history.
            this.Update(transaction);
        }

        internal void Cancel(TransactionContext transaction)
        {
            // Update records the Cancelled status in history and lets the request recheck its
            // close status.
            this.ReqDetStatusNo = (byte)Status.Cancelled;
            this.Update(transaction);
        }
        #region "ReferentialIntegrityRules"
        /// <summary>
        /// Registers the friendly-name handler and the related-table rules, each linked by
        /// ReqDetNo. PODETAIL uses DRT_REQUIRED, while remark history, pending orders, status
        /// history and linked files use DRT_DELETEREF. The LinkedFiles key also carries
        /// TableType=19, the same value that LinkedTableType returns.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            
	        FriendlyPropertyNameLookup.RegisterNameHandler(typeof(RequestDetail), new Csla.Validation.RuleArgs.GetFriendlyPropertyNameHandler(GetFriendlyPropertyName));
	        IMPLEMENT_RELATEDTABLEEX("RequestRemarkHistory", "ReqDetNo", IntegrityRule.DRT_DELETEREF);
	        IMPLEMENT_RELATEDTABLEEX("PendingOrder", "ReqDetNo", IntegrityRule.DRT_DELETEREF);
	        IMPLEMENT_RELATEDTABLEEX("PODETAIL", "ReqDetNo", IntegrityRule.DRT_REQUIRED);
	        IMPLEMENT_RELATEDTABLEEX("RequestStatusHistory", "ReqDetNo", IntegrityRule.DRT_DELETEREF);
	        IMPLEMENT_RELATEDTABLEEX("LinkedFiles", "KeyName\nTableType=19", IntegrityRule.DRT_DELETEREF);
        }

        /// <summary>
        /// The base override only delegates to the static registration above.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            //add rules for this class
           AddClassReferentialIntegrityRules();
        }

        private static bool GetFriendlyPropertyName(object target, string propertyName, out string friendlyName)
        {
	        // Always reports success, so rule messages use the name with the "ReqDet" prefix
	        // stripped.
	        friendlyName = FriendlyPropertyNameLookup.StripPrefix("ReqDet", propertyName);
	        return true;
        }

        #endregion
        #region "BusinessRules"
        /// <summary>
        /// Add business rules
        /// </summary>
	    protected override void AddBusinessRules()
		{
			// Base rules are added first, and then the line-specific rules.
			base.AddBusinessRules();
			
		  	// The quantities and the cost may not go below 0.
		  	ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new MinValueRuleArgs<int>("ReqDetQuantity",0));
		  	ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new MinValueRuleArgs<int>("ReqDetOrderQty", 0));
		  	ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new MinValueRuleArgs<int>("ReqDetReceiveQty", 0));
		  	ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new MinValueRuleArgs<decimal>("ReqDetCost", 0));

            // Four checks run when the item number changes: an inactive item block, a stocked-item
            // warning, the item-or-description requirement, and the approved-list filter.
            ValidationRules.AddRule<RequestDetail>(BlockInactiveItem, "ReqDetItemNumber");
            ValidationRules.AddRule<RequestDetail>(WarnStockedItem, "ReqDetItemNumber");
            ValidationRules.AddRule<RequestDetail>(ItemOrDescriptionRequired, "ReqDetItemNumber");
            ValidationRules.AddRule<RequestDetail>(CheckItemFilter, "ReqDetItemNumber");
            // Under this call, changing the first property also reruns the rules of the second.
            // Here, changing the item number rechecks the manufacturer number rule.
            ValidationRules.AddDependentProperty("ReqDetItemNumber", "ReqDetMfrNumber", false);
            // ItemOrDescriptionRequired reads both fields, so editing Description1 rechecks it
            // through the item number's rules.
            ValidationRules.AddDependentProperty("ReqDetDescription1", "ReqDetItemNumber", false);

            // A status change is validated here. Receive quantity changes get both a permission
            // rule and an over-receive warning.
            ValidationRules.AddRule<RequestDetail>(AllowedStatusChange, "ReqDetStatusNo");
            ValidationRules.AddRule<RequestDetail>(AllowedReceivedQuantityChange, "ReqDetReceiveQty");
            ValidationRules.AddRule<RequestDetail>(WarnOverReceive, "ReqDetReceiveQty");
            // Changing the requested quantity reruns WarnOverReceive, so the warning follows
            // either side of the comparison.
            ValidationRules.AddDependentProperty("ReqDetQuantity", "ReqDetReceiveQty", false);


            ValidationRules.AddRule<RequestDetail>(MfrNumberHasExistingItem, "ReqDetMfrNumber");
            // MfrNumberHasExistingItem reads the manufacturer, the manufacturer number and the
            // item number, so edits to any of the three recheck it.
            ValidationRules.AddDependentProperty("ReqDetManufacturer", "ReqDetMfrNumber", false);
            ValidationRules.AddDependentProperty("ReqDetItemNumber", "ReqDetMfrNumber", false);

            // partial order rules
            ValidationRules.AddRule<RequestDetail>(ValidSupplierContract, "ReqDetVendorNumber");
            // The supplier contract rule also depends on the item, so changing the item reruns it.
            ValidationRules.AddDependentProperty("ReqDetItemNumber", "ReqDetVendorNumber", false);
        }

        /// <summary>
        /// If item number is stocked in bin, issue warning
        /// </summary>
        /// <param name="target">RequestDetail object whose rules we are enforcing</param>
        /// <param name="e">RuleArgs object</param>
        /// <returns>true if item is stocked</returns>
        protected static bool WarnStockedItem(RequestDetail target, RuleArgs e)
        {
            // Passes when there is no item number or no matching item. Otherwise it warns whenever
            // the item sits in at least one bin.
            bool result = true;
            if (!string.IsNullOrEmpty(target.ReqDetItemNumber) && target.ItemObject != null)
            {
                int binCount = target.ItemObject.BinCollection.Count;
                if (binCount > 0)
                {
                    // For example, with bins holding 5 and 3, the message reports 2 bin locations
                    // and 8 on hand. Null bin quantities are skipped by Sum.
                    int? QtyOnHand = target.ItemObject.BinCollection.Sum(x => x.BinQuantity);
                    e.Description = string.Format("Item '{0}' is stocked in {1} bin locations (total quantity on hand is {2}).", target.ReqDetItemNumber, binCount, QtyOnHand);
                    // Severity is Warning, so a stocked item is flagged but not blocked.
                    e.Severity = RuleSeverity.Warning;
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// If description is supplied, warn if matching item found
        /// </summary>
        /// <param name="target">RequestDetail object whose rules we are enforcing</param>
        /// <param name="e">RuleArgs object</param>
        /// <returns>returns true if rule passed</returns>
        protected static bool MfrNumberHasExistingItem(RequestDetail target, RuleArgs e)
        {
            bool result = true;

            // Runs only for free-text lines, meaning no item number but both a manufacturer and a
            // manufacturer number. It suggests the existing item they match.
            if (string.IsNullOrEmpty(target.ReqDetItemNumber) && !string.IsNullOrEmpty(target.ReqDetMfrNumber) && !string.IsNullOrEmpty(target.ReqDetManufacturer) )
            {
                INVENTRY item = INVENTRY.GetFirst("Manufacturer={0} AND MfrNumber={1}", string.Empty, target.ReqDetManufacturer, target.ReqDetMfrNumber);
                if (item != null)
                {
                    e.Description = string.Format("This manufacturer number matches existing item '{0}'", item.ItemNumber);
                    e.Severity = RuleSeverity.Warning;
                    result = false;
                }
            }
            return result;
        }


        /// <summary>
        /// Remembers the item number last checked against the request filter. Being non-serialized,
        /// it starts empty after serialization, and the next check queries again.
        /// </summary>
        [NonSerialized]
        private string _lastItemForCheckItemFilter;
        protected static bool CheckItemFilter(RequestDetail target, RuleArgs e)
        {
            bool result = true;
            string filter = GlobalSettingsCache.Get("Purchasing", "RequestFilter", string.Empty);
            // With no RequestFilter configured, or an item that does not resolve, the rule passes
            // and the remembered item is left unchanged.
            if (!string.IsNullOrEmpty(filter) && target.ItemObject != null)
            {
                // For a repeated check of the same item, the existing broken rule is passed to
                // RepeatBrokenRule instead of querying the database again.
                if (string.Equals(target._lastItemForCheckItemFilter, target.ReqDetItemNumber))
                {
                    // if we are checking again on same, don't repeat warning if same broken rule already exists
                    return BrokenRulesAnalyzer.RepeatBrokenRule(target.BrokenRulesCollection, "CheckItemFilter", e);
                }
                SQLFilterBuilder criteria = new SQLFilterBuilder();
                // This builds "ITEMNUMBER=<item> AND (<item filter>)". The parentheses keep any OR
                // inside the base or configured filter from escaping the item match.
                criteria.AppendFormat("ITEMNUMBER={0} AND (", target.ReqDetItemNumber);
                criteria.Append(RequestDetail.GetItemFilter(false));
                criteria.Append(')');
                // If no inventory row matches both the item number and the filter, the item is not
                // on the approved list.
                if (0 == INVENTRY.Count(criteria.GetFilterString(), criteria.Parameters))
                {
                    result = false;
                    e.Description = string.Format("Item number '{0}' is not on the approved list of items allowed for requests", target.ReqDetItemNumber);
                    Request r = target.GetRequestObject();
                    // A request that allows research only gets a warning. Otherwise, including
                    // when no request is found, this is an error.
                    e.Severity = (r != null && r.CanResearch) ? RuleSeverity.Warning : RuleSeverity.Error;
                }
                // The item is recorded after a query, whether it passed or failed.
                target._lastItemForCheckItemFilter = target.ReqDetItemNumber;
            }
            return result;            
        }
        #endregion
        #region "AdditionalRules"
        /// <summary>
        /// If received quantity is greater than requested quantity issue warning
        /// </summary>
        /// <param name="target">RequestDetail object whose rules we are enforcing</param>
        /// <param name="e">RuleArgs object</param>
        /// <returns>returns true if rule passed</returns>
        protected static bool WarnOverReceive(RequestDetail target, RuleArgs e)
        {
            bool result = true;
            // The lifted comparison is false when either value is null. For example, 12 received
            // against 10 requested warns, while 12 against null does not.
            if (target.ReqDetReceiveQty > target.ReqDetQuantity)
            {
                e.Description = string.Format("Received quantity {0} exceeds requested quantity of {1}", target.ReqDetReceiveQty, target.ReqDetQuantity);
                // Over-receipt is a warning only, so saving is not blocked.
                e.Severity = RuleSeverity.Warning;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// If item number is inactive, report a warning
        /// </summary>
        /// <param name="target">RequestDetail object whose rules we are enforcing</param>
        /// <param name="e">RuleArgs object</param>
        /// <returns>returns true if rule passed</returns>
        protected static bool BlockInactiveItem(RequestDetail target, RuleArgs e)
        {
            bool result = true;
            if (!string.IsNullOrEmpty(target.ReqDetItemNumber) && target.ItemObject != null)
            {
                // Only new lines and lines whose item number has changed are checked. Existing
                // lines whose item later became inactive still validate.
                if ((target.IsNew || target.IsDirtyField("_reqDetItemNumber")) && target.ItemObject.InactiveItem == true)
                {
                    e.Description = string.Format("Item {0} is inactive", target.ReqDetItemNumber);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// make sure item number or description field is filled in
        /// </summary>
        /// <param name="target">RequestDetail object whose rules we are enforcing</param>
        /// <param name="e">RuleArgs object</param>
        /// <returns>returns true if rule passed</returns>
        protected static bool ItemOrDescriptionRequired(RequestDetail target, RuleArgs e)
        {
            bool result = true;
            // Passes if either the item number or the first description has text.
            if (string.IsNullOrEmpty(target.ReqDetItemNumber) && string.IsNullOrEmpty(target.ReqDetDescription1))
            {
               e.Description = "An item number or description must be provided.";
               result = false;
            }
            return result;
        }

        /// <summary>
        /// Disallow changing status to 'Released' or from 'Released'
        /// </summary>
        /// <param name="target">RequestDetail object whose rules we are enforcing</param>
        /// <param name="e">RuleArgs object</param>
        /// <returns>returns true if rule passed</returns>
        protected static bool AllowedStatusChange(RequestDetail target, RuleArgs e)
        {
            bool result = true;
            object originalObject;
            // Runs only in the client execution location, and only when the status field is dirty.
            // IsDirtyField hands back a value through originalObject.
            if ( Csla.ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client 
                && target.IsDirtyField("_reqDetStatusNo", out originalObject))
            {
                // The value returned through the out parameter is cast to Status and is what the
                // branches below call newStatus.
                Status newStatus = (Status)originalObject;
                string msg = string.Empty;
                // When that value is Released and the line is an internal order (null or 0 order
                // type), a move to Cancelled, Deferred, Pending or Rejected gets a warning and
                // sets CancelRelease.
                if (newStatus == Status.Released)
            	{
                    if ((target.ReqDetOrderType ?? 0) == 0)
                    {
                         if (target.IsStatus(Status.Cancelled) || target.IsStatus(Status.Deferred) || target.IsStatus(Status.Pending) || target.IsStatus(Status.Rejected))
                        {
                       	 	result = false;
                       	 	msg = "Previous release of this item will be cancelled";
                       	 	e.Severity = RuleSeverity.Warning;
                            target.CancelRelease = true;                       	 	
                        }
                   	}
                }
            	else if (target.IsStatus(Status.Released))
            	{
                    result = false;
                    msg = string.Format("Line item cannot be directly changed to status '{0}'. Use the Release function instead.",target.GetStatus());
            	}
                else if ((target.ReqDetOrderType ?? 0) == 0 && (target.IsStatus(Status.Ordered) || target.IsStatus(Status.PartiallyReceived) || target.IsStatus(Status.Received)))
                {
                    result = false;
                    msg = string.Format("Only external orders can be directly changed to status '{0}'", target.GetStatus());
                }
                else if ((target.ReqDetOrderType ?? 0) == 0 && newStatus == Status.Ordered)
                {
                	result = false;
                	msg = "Item was previously ordered. Remove or receive the order before changing the status.";
                }

                // Only failed checks set a description. The warning branch sets its severity
                // itself.
                if (!result)
                    e.Description = msg;
            }
            return result;
        }

        /// <summary>
        /// Disallow changing received quantity when not racking receipts
        /// </summary>
        /// <param name="target">RequestDetail object whose rules we are enforcing</param>
        /// <param name="e">RuleArgs object</param>
        /// <returns>returns true if rule passed</returns>
        protected static bool AllowedReceivedQuantityChange(RequestDetail target, RuleArgs e)
        {
            bool result = true;
	        // The request is resolved before the location and dirty checks, and is used only
	        // inside them.
	        Request request = target.GetRequestObject();
            if (Csla.ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client
                && target.IsDirtyField("_reqDetReceiveQty"))
            {
                // The request must be Released or PartiallyReleased before a received quantity can
                // be edited.
                if (!request.IsStatus(Request.Status.Released) && !request.IsStatus(Request.Status.PartiallyReleased))
                {
                    e.Severity = RuleSeverity.Error;
                    e.Description = "Receive quantity can only be changed on Released or Partially Released orders.";
                    result = false;
                }
                else if (!target.IsStatus(Status.Released) && !target.IsStatus(Status.Received) && !target.IsStatus(Status.PartiallyReceived) && !target.IsStatus(Status.Ordered))
                {
                    e.Severity = RuleSeverity.Error;
                    e.Description = "Receive quantity can only be changed on Released or Received, Partially Received or Ordered lines.";
                    result = false;
                }
            }
        	return result;
        }
        /// <summary>
        /// Remembers the last supplier filter checked. Being non-serialized, it is empty after
        /// serialization, so the next check queries again.
        /// </summary>
        [NonSerialized]
        private SQLFilterBuilder _lastItemCheckedForSupplierFilter;
        /// <summary>
        /// make sure there is a valid blanket purchase order for the specified item number and vendor
        /// </summary>
        /// <param name="target">RequestDetail object whose rules we are enforcing</param>
        /// <param name="e">RuleArgs object</param>
        /// <returns>true if rule passed</returns>
        protected static bool ValidSupplierContract(RequestDetail target, RuleArgs e)
        {
            bool result = true;
            if (!string.IsNullOrEmpty(target.ReqDetVendorNumber) && !string.IsNullOrEmpty(target.ReqDetItemNumber) && target.ItemObject != null)
            {
                // Null alternate vendor numbers, from the item and from the line, are passed as 0
                // when the filter is built.
                int altvendorno = target.ItemObject.AltVendorNo ?? 0;
				int altVendorRecNo = target.ReqDetAltVendorNo ?? 0;
                SQLFilterBuilder filter = AltVendor.GetAltVendorListFilter(target.ReqDetVendorNumber, target.ReqDetItemNumber, false, altVendorRecNo, altvendorno);
                // The same filter as last time reuses the existing broken rule instead of counting
                // again.
                if (filter.Equals(target._lastItemCheckedForSupplierFilter))
                {
                    // if we are checking again on same contract, don't repeat warning if same broken rule already exists
                    return BrokenRulesAnalyzer.RepeatBrokenRule(target.BrokenRulesCollection, "ValidSupplierContract", e);
                }
                // The rule fails when no alternate vendor row with a blanket PO matches the
                // filter. The message names the item and vendor.
                int altVendors = VAltVendorWithBlanketPO.Count(filter.GetFilterString(), filter.Parameters);
                if (altVendors == 0)
                {
                    e.Description = string.Format(Properties.Resource.IDS_MSG_NOVALIDSUPPLIERITEMCONTRACT, target.ReqDetItemNumber, target.ReqDetVendorNumber);
                    result = false;
                }
                target._lastItemCheckedForSupplierFilter = filter;
            }
            else
                target._lastItemCheckedForSupplierFilter = null;
            return result;
        }
        #endregion
        #region "Interface implementations"
        /// <summary>
        /// An unset sequence reads as 0 through ISequence. Writing through the interface uses the
        /// internal setter.
        /// </summary>
        int ISequence.Sequence { get { return ReqDetSequence ?? 0; } set { ReqDetSequence = value; } }
        string IPrimaryDescription.PrimaryDescription
        {
            get
            {
                // The summary is built from the item number and description, the quantity, the
                // promise date, PO details and status. For example, item "A123", description
                // "Bolt", quantity 4, with no promise date and no PO, gives "A123 - Bolt - Qty 4
                // [<status description>]".
                StringBuilder info = new StringBuilder();
                if (!string.IsNullOrEmpty(ReqDetItemNumber))
                {
                    info.Append(ReqDetItemNumber);
                }
                if (!string.IsNullOrEmpty(ReqDetDescription1))
                {
                    if (info.Length > 0) info.Append(" - ");
                    info.Append(ReqDetDescription1);
                }
                // With neither an item number nor a description, a placeholder starts the text.
                if (info.Length == 0) info.Append("(no item or description)");
                if (ReqDetQuantity > 0) info.AppendFormat(" - Qty {0}", ReqDetQuantity);
                if (ReqDetPromiseDate.HasValue) info.AppendFormat(" - Promised: {0}", ReqDetPromiseDate);
                // Each read queries PODETAIL for the first row linked to this line, so this
                // property costs a database hit.
                PODETAIL poDetail = PODETAIL.GetFirst("REQDETNO = {0}", string.Empty, this.ReqDetNo);
                if (poDetail != null)
                {
                    info.AppendFormat(" - PO[{0}] - Detail[{1}]", poDetail.PO.VendorPO, poDetail.Id);
                    if (poDetail.Received.HasValue) info.AppendFormat(" - Received {0}", poDetail.Received.Value);
                }
                // The status text comes from RequestDetailStatusList for the raw status byte.
                info.AppendFormat(" [{0}]", RequestDetailStatusList.GetDescription(ReqDetStatusNo)) ;
                return  info.ToString();
            }
        }
        /// <summary>
        /// A line counts as active unless it is Closed, Cancelled or Rejected.
        /// </summary>
        bool IActiveRecord.IsActiveRecord { get { return !IsStatus(Status.Closed) && !IsStatus(Status.Cancelled) && !IsStatus(Status.Rejected); } }
        /// <summary>
        /// Deletion is refused only when the request is found and cannot be edited. A line whose
        /// request is not found may be deleted.
        /// </summary>
        public bool CanDeleteObject(out string message)
        {
            bool result = true;
            message = string.Empty;
			Request request = this.RequestObject;
            if (request != null && !request.CanEdit)
            {
		        message = "You cannot currently edit or delete items on this request";
			    result = false;
		    }
            return result;
        }
        #endregion
        #region ILinkedFiles Members

        /// <summary>
        /// The value 19 matches the TableType key in the LinkedFiles integrity rule.
        /// </summary>
        public int LinkedTableType
        {
            get { return 19; }
        }
        #endregion

        #region "Field properties"
        /// <summary>
        /// The primary key column. The setter is internal, so only this assembly assigns it.
        /// </summary>
        [System.ComponentModel.DataObjectField(true, true)]
        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("No.", -1)]
        public int ReqDetNo
        {
            get { return _reqDetNo; }
            // Change notifications carry the old value and the backing field's name. That name is
            // what IsDirtyField checks elsewhere.
            internal set
            {
                if (_reqDetNo != value)
                {
                    OnPropertyChanging("ReqDetNo", _reqDetNo, "_reqDetNo");
                    _reqDetNo = value;
                    OnPropertyChanged("ReqDetNo");
                }
            }
        }

        [DisplayColumn("Request #", -1)]
        [System.ComponentModel.ReadOnly(true)]
        public int ReqNo
        {
            get { return _reqNo; }
            internal set
            {
                if (_reqNo != value)
                {
                    OnPropertyChanging("ReqNo", _reqNo, "_reqNo");
                    _reqNo = value;
                    OnPropertyChanged("ReqNo");
                }
            }
        }

        [DisplayColumn("#", 0)]
        [System.ComponentModel.ReadOnly(true)]
        public int? ReqDetSequence
        {
            get { return _reqDetSequence; }
            // Set internally by OnNewParent and through ISequence.Sequence.
            internal set
            {
                if (_reqDetSequence != value)
                {
                    OnPropertyChanging("ReqDetSequence", _reqDetSequence, "_reqDetSequence");
                    _reqDetSequence = value;
                    OnPropertyChanged("ReqDetSequence");
                }
            }
        }

        [DisplayColumn("Quantity", 1)]
        public int? ReqDetQuantity
        {
            get { return _reqDetQuantity; }
            set
            {
                if (_reqDetQuantity != value)
                {
                    OnPropertyChanging("ReqDetQuantity", _reqDetQuantity, "_reqDetQuantity");
                    _reqDetQuantity = value;
                    OnPropertyChanged("ReqDetQuantity");
                }
            }
        }

        [DisplayColumn("UOM", 3)]
        public string ReqDetUOM
        {
            get { return _reqDetUOM; }
            set
            {
                if (_reqDetUOM != value)
                {
                    OnPropertyChanging("ReqDetUOM", _reqDetUOM, "_reqDetUOM");
                    _reqDetUOM = value;
                    OnPropertyChanged("ReqDetUOM");
                }
            }
        }

        [DisplayColumn("Item Number", 4)]
        public string ReqDetItemNumber
        {
            get { return _reqDetItemNumber; }
            set
            {
                if (_reqDetItemNumber != value)
                {
                    OnPropertyChanging("ReqDetItemNumber", _reqDetItemNumber, "_reqDetItemNumber");
                    _reqDetItemNumber = value;
                    OnPropertyChanged("ReqDetItemNumber");
                    // OnItemNumberChanged runs after the new value is stored and announced, so the
                    // inventory lookup sees the new item number. An assignment of the same value
                    // does nothing.
                    OnItemNumberChanged();
                }
            }
        }

        [DisplayColumn("Description1", 5)]
        public string ReqDetDescription1
        {
            get { return _reqDetDescription1; }
            set
            {
                if (_reqDetDescription1 != value)
                {
                    OnPropertyChanging("ReqDetDescription1", _reqDetDescription1, "_reqDetDescription1");
                    _reqDetDescription1 = value;
                    OnPropertyChanged("ReqDetDescription1");
                }
            }
        }

        [DisplayColumn("Description2", 6)]
        public string ReqDetDescription2
        {
            get { return _reqDetDescription2; }
            set
            {
                if (_reqDetDescription2 != value)
                {
                    OnPropertyChanging("ReqDetDescription2", _reqDetDescription2, "_reqDetDescription2");
                    _reqDetDescription2 = value;
                    OnPropertyChanged("ReqDetDescription2");
                }
            }
        }

        [DisplayColumn("Comments", 13)]
        public string ReqDetComments
        {
            get { return _reqDetComments; }
            set
            {
                if (_reqDetComments != value)
                {
                    OnPropertyChanging("ReqDetComments", _reqDetComments, "_reqDetComments");
                    _reqDetComments = value;
                    OnPropertyChanged("ReqDetComments");
                }
            }
        }

        [DisplayColumn("Manufacturer", 11)]
        public string ReqDetManufacturer
        {
            get { return _reqDetManufacturer; }
            set
            {
                if (_reqDetManufacturer != value)
                {
                    OnPropertyChanging("ReqDetManufacturer", _reqDetManufacturer, "_reqDetManufacturer");
                    _reqDetManufacturer = value;
                    OnPropertyChanged("ReqDetManufacturer");
                }
            }
        }

        [DisplayColumn("Mfr #", 12)]
        public string ReqDetMfrNumber
        {
            get { return _reqDetMfrNumber; }
            set
            {
                if (_reqDetMfrNumber != value)
                {
                    OnPropertyChanging("ReqDetMfrNumber", _reqDetMfrNumber, "_reqDetMfrNumber");
                    _reqDetMfrNumber = value;
                    OnPropertyChanged("ReqDetMfrNumber");
                }
            }
        }

        public DateTime? ReqDetRequiredDate
        {
            get { return _reqDetRequiredDate; }
            set
            {
                if (_reqDetRequiredDate != value)
                {
                    OnPropertyChanging("ReqDetRequiredDate", _reqDetRequiredDate, "_reqDetRequiredDate");
                    _reqDetRequiredDate = value;
                    // Milliseconds are dropped after assignment, so the stored date holds whole
                    // seconds.
                    Utilities.StripMilliseconds(ref _reqDetRequiredDate);
                    OnPropertyChanged("ReqDetRequiredDate");
                }
            }
        }

        [DisplayColumn("Vendor", -1)]
        public string ReqDetVendorNumber
        {
            get { return _reqDetVendorNumber; }
            set
            {
                if (_reqDetVendorNumber != value)
                {
                    OnPropertyChanging("ReqDetVendorNumber", _reqDetVendorNumber, "_reqDetVendorNumber");
                    _reqDetVendorNumber = value;
                    OnPropertyChanged("ReqDetVendorNumber");
                }
            }
        }

        [DisplayColumn("Status", 8)]
        public byte ReqDetStatusNo
        {
            get { return _reqDetStatusNo; }
            set
            {
                // No checks happen in the setter itself. Status restrictions come from
                // AllowedStatusChange, and Update writes history for the change.
                if (_reqDetStatusNo != value)
                {
                    OnPropertyChanging("ReqDetStatusNo", _reqDetStatusNo, "_reqDetStatusNo");
                    _reqDetStatusNo = value;
                    OnPropertyChanged("ReqDetStatusNo");
                }
            }
        }

        [DisplayColumn("Vendor Item #", -1)]
        public string ReqDetVendorItemNumber
        {
            get { return _reqDetVendorItemNumber; }
            set
            {
                if (_reqDetVendorItemNumber != value)
                {
                    OnPropertyChanging("ReqDetVendorItemNumber", _reqDetVendorItemNumber, "_reqDetVendorItemNumber");
                    _reqDetVendorItemNumber = value;
                    OnPropertyChanged("ReqDetVendorItemNumber");
                }
            }
        }

        [DisplayColumn("Cost", 10)]
        public decimal? ReqDetCost
        {
            get { return _reqDetCost; }
            set
            {
                if (_reqDetCost != value)
                {
                    OnPropertyChanging("ReqDetCost", _reqDetCost, "_reqDetCost");
                    _reqDetCost = value;
                    OnPropertyChanged("ReqDetCost");
                }
            }
        }

        public DateTime? ReqDetPromiseDate
        {
            get { return _reqDetPromiseDate; }
            set
            {
                if (_reqDetPromiseDate != value)
                {
                    OnPropertyChanging("ReqDetPromiseDate", _reqDetPromiseDate, "_reqDetPromiseDate");
                    _reqDetPromiseDate = value;
                    // The stored promise date is trimmed to whole seconds, like the other dates.
                    Utilities.StripMilliseconds(ref _reqDetPromiseDate);
                    OnPropertyChanged("ReqDetPromiseDate");
                }
            }
        }

        public int? ReqDetOrderQty
        {
            get { return _reqDetOrderQty; }
            set
            {
                // SetVendorFields prices the cost for this quantity, and CreatePendingOrder
                // prefers it over ReqDetQuantity.
                if (_reqDetOrderQty != value)
                {
                    OnPropertyChanging("ReqDetOrderQty", _reqDetOrderQty, "_reqDetOrderQty");
                    _reqDetOrderQty = value;
                    OnPropertyChanged("ReqDetOrderQty");
                }
            }
        }

        public string ReqDetOrderUOM
        {
            get { return _reqDetOrderUOM; }
            set
            {
                if (_reqDetOrderUOM != value)
                {
                    OnPropertyChanging("ReqDetOrderUOM", _reqDetOrderUOM, "_reqDetOrderUOM");
                    _reqDetOrderUOM = value;
                    OnPropertyChanged("ReqDetOrderUOM");
                }
            }
        }

        [DisplayColumn("Received Qty", 2)]
        public int? ReqDetReceiveQty
        {
            get { return _reqDetReceiveQty; }
            set
            {
                // A changed value makes Update derive the line status from it on the next save.
                if (_reqDetReceiveQty != value)
                {
                    OnPropertyChanging("ReqDetReceiveQty", _reqDetReceiveQty, "_reqDetReceiveQty");
                    _reqDetReceiveQty = value;
                    OnPropertyChanged("ReqDetReceiveQty");
                }
            }
        }

        public int? ReqDetAltVendorNo
        {
            get { return _reqDetAltVendorNo; }
            set
            {
                // SetVendorFields writes 0 here when no vendor is given.
                if (_reqDetAltVendorNo != value)
                {
                    OnPropertyChanging("ReqDetAltVendorNo", _reqDetAltVendorNo, "_reqDetAltVendorNo");
                    _reqDetAltVendorNo = value;
                    OnPropertyChanged("ReqDetAltVendorNo");
                }
            }
        }

        [DisplayColumn("Status Date", 14)]
        public DateTime? ReqDetStatusDate
        {
            get { return _reqDetStatusDate; }
            set
            {
                if (_reqDetStatusDate != value)
                {
                    OnPropertyChanging("ReqDetStatusDate", _reqDetStatusDate, "_reqDetStatusDate");
                    _reqDetStatusDate = value;
                    // Update stamps this field whenever the status or reason changes.
                    Utilities.StripMilliseconds(ref _reqDetStatusDate);
                    OnPropertyChanged("ReqDetStatusDate");
                }
            }
        }

        [DisplayColumn("Reason", 9)]
        public string ReqDetReasonCode
        {
            get { return _reqDetReasonCode; }
            set
            {
                if (_reqDetReasonCode != value)
                {
                    // A change to the reason code alone counts as a status change in Update and
                    // produces a history record.
                    OnPropertyChanging("ReqDetReasonCode", _reqDetReasonCode, "_reqDetReasonCode");
                    _reqDetReasonCode = value;
                    OnPropertyChanged("ReqDetReasonCode");
                }
            }
        }

        public byte? ReqDetOrderType
        {
            get { return _reqDetOrderType; }
            set
            {
                // Null is treated like 0 by the status rules, which restrict internal orders.
                if (_reqDetOrderType != value)
                {
                    OnPropertyChanging("ReqDetOrderType", _reqDetOrderType, "_reqDetOrderType");
                    _reqDetOrderType = value;
                    OnPropertyChanged("ReqDetOrderType");
                }
            }
        }

        public DateTime? RequestdetailAdddate
        {
            get { return _requestdetailAdddate; }
            set
            {
                if (_requestdetailAdddate != value)
                {
                    OnPropertyChanging("RequestdetailAdddate", _requestdetailAdddate, "_requestdetailAdddate");
                    _requestdetailAdddate = value;
                    // The audit dates are also trimmed to whole seconds.
                    Utilities.StripMilliseconds(ref _requestdetailAdddate);
                    OnPropertyChanged("RequestdetailAdddate");
                }
            }
        }

        public string RequestdetailAdduid
        {
            get { return _requestdetailAdduid; }
            set
            {
                if (_requestdetailAdduid != value)
                {
                    OnPropertyChanging("RequestdetailAdduid", _requestdetailAdduid, "_requestdetailAdduid");
                    _requestdetailAdduid = value;
                    OnPropertyChanged("RequestdetailAdduid");
                }
            }
        }

        public DateTime? RequestdetailUpdatedate
        {
            get { return _requestdetailUpdatedate; }
            set
            {
                if (_requestdetailUpdatedate != value)
                {
                    OnPropertyChanging("RequestdetailUpdatedate", _requestdetailUpdatedate, "_requestdetailUpdatedate");
                    _requestdetailUpdatedate = value;
                    Utilities.StripMilliseconds(ref _requestdetailUpdatedate);
                    OnPropertyChanged("RequestdetailUpdatedate");
                }
            }
        }

        public string RequestdetailUpdateuid
        {
            get { return _requestdetailUpdateuid; }
            set
            {
                if (_requestdetailUpdateuid != value)
                {
                    OnPropertyChanging("RequestdetailUpdateuid", _requestdetailUpdateuid, "_requestdetailUpdateuid");
                    _requestdetailUpdateuid = value;
                    OnPropertyChanged("RequestdetailUpdateuid");
                }
            }
        }
        #endregion

        #region "Object mapping"
        /// <summary>
        /// The key value returned here must correspond to the member named in GetPrimaryKeyMember.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _reqDetNo;
        }

        protected override string GetPrimaryKeyMember()
        {
            // This name must match a case in the indexer below.
            return "_reqDetNo";
        }

        object Wilson.ORMapper.IObjectHelper.this[string memberName]
        {
            get
            {
                // Returns the backing field for the given member name. Names that are not listed
                // are handed to IObjectHelperUnknownGet.
                switch (memberName)
                {
                    case "_reqDetNo": return _reqDetNo;
                    case "_reqNo": return _reqNo;
                    case "_reqDetSequence": return _reqDetSequence;
                    case "_reqDetQuantity": return _reqDetQuantity;
                    case "_reqDetUOM": return _reqDetUOM;
                    case "_reqDetItemNumber": return _reqDetItemNumber;
                    case "_reqDetDescription1": return _reqDetDescription1;
                    case "_reqDetDescription2": return _reqDetDescription2;
                    case "_reqDetComments": return _reqDetComments;
                    case "_reqDetManufacturer": return _reqDetManufacturer;
                    case "_reqDetMfrNumber": return _reqDetMfrNumber;
                    case "_reqDetRequiredDate": return _reqDetRequiredDate;
                    case "_reqDetVendorNumber": return _reqDetVendorNumber;
                    case "_reqDetStatusNo": return _reqDetStatusNo;
                    case "_reqDetVendorItemNumber": return _reqDetVendorItemNumber;
                    case "_reqDetCost": return _reqDetCost;
                    case "_reqDetPromiseDate": return _reqDetPromiseDate;
                    case "_reqDetOrderQty": return _reqDetOrderQty;
                    case "_reqDetOrderUOM": return _reqDetOrderUOM;
                    case "_reqDetReceiveQty": return _reqDetReceiveQty;
                    case "_reqDetAltVendorNo": return _reqDetAltVendorNo;
                    case "_reqDetStatusDate": return _reqDetStatusDate;
                    case "_reqDetReasonCode": return _reqDetReasonCode;
                    case "_reqDetOrderType": return _reqDetOrderType;
                    case "_requestdetailAdddate": return _requestdetailAdddate;
                    case "_requestdetailAdduid": return _requestdetailAdduid;
                    case "_requestdetailUpdatedate": return _requestdetailUpdatedate;
                    case "_requestdetailUpdateuid": return _requestdetailUpdateuid;
                    default: return IObjectHelperUnknownGet(memberName);
                }
            }
            set
            {
                // While loading, nulls are skipped, so fields keep their defaults. Otherwise a
                // null for a non-nullable member such as "_reqDetNo" would throw on unboxing.
                if (value == null && IsLoading) return;
                // Values are written straight into the fields, bypassing the property setters. No
                // change notifications fire, OnItemNumberChanged does not run, and dates are not
                // trimmed to seconds.
                switch (memberName)
                {
                    case "_reqDetNo": _reqDetNo = (int)value; break;
                    case "_reqNo": _reqNo = (int)value; break;
                    case "_reqDetSequence": _reqDetSequence = (int?)value; break;
                    case "_reqDetQuantity": _reqDetQuantity = (int?)value; break;
                    case "_reqDetUOM": _reqDetUOM = (string)value; break;
                    case "_reqDetItemNumber": _reqDetItemNumber = (string)value; break;
                    case "_reqDetDescription1": _reqDetDescription1 = (string)value; break;
                    case "_reqDetDescription2": _reqDetDescription2 = (string)value; break;
                    case "_reqDetComments": _reqDetComments = (string)value; break;
                    case "_reqDetManufacturer": _reqDetManufacturer = (string)value; break;
                    case "_reqDetMfrNumber": _reqDetMfrNumber = (string)value; break;
                    case "_reqDetRequiredDate": _reqDetRequiredDate = (DateTime?)value; break;
                    case "_reqDetVendorNumber": _reqDetVendorNumber = (string)value; break;
                    case "_reqDetStatusNo": _reqDetStatusNo = (byte)value; break;
                    case "_reqDetVendorItemNumber": _reqDetVendorItemNumber = (string)value; break;
                    case "_reqDetCost": _reqDetCost = (decimal?)value; break;
                    case "_reqDetPromiseDate": _reqDetPromiseDate = (DateTime?)value; break;
                    case "_reqDetOrderQty": _reqDetOrderQty = (int?)value; break;
                    case "_reqDetOrderUOM": _reqDetOrderUOM = (string)value; break;
                    case "_reqDetReceiveQty": _reqDetReceiveQty = (int?)value; break;
                    case "_reqDetAltVendorNo": _reqDetAltVendorNo = (int?)value; break;
                    case "_reqDetStatusDate": _reqDetStatusDate = (DateTime?)value; break;
                    case "_reqDetReasonCode": _reqDetReasonCode = (string)value; break;
                    case "_reqDetOrderType": _reqDetOrderType = (byte?)value; break;
                    case "_requestdetailAdddate": _requestdetailAdddate = (DateTime?)value; break;
                    case "_requestdetailAdduid": _requestdetailAdduid = (string)value; break;
                    case "_requestdetailUpdatedate": _requestdetailUpdatedate = (DateTime?)value; break;
                    case "_requestdetailUpdateuid": _requestdetailUpdateuid = (string)value; break;
                    default: IObjectHelperUnknownSet(memberName, value); break;
                }
            }
        }
        #endregion

        #region "Related lists"
        [System.ComponentModel.Browsable(false)]
        public WORMapperBusinessListBase<RequestRemarkHistory> RequestRemarkHistoryList
        {
            // The lines' remark history. SetChildForeignKey copies ReqNo into these records when
            // this list's field is loaded.
            get { return GetRelatedChildList<RequestRemarkHistory>(RequestRemarkHistoryListProperty); }
        }

        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public WORMapperBusinessListBase<RequestStatusHistory> RequestStatusHistoryList
        {
            // Status history records for this line. Update adds to it through the parent Request.
            get { return GetRelatedChildList<RequestStatusHistory>(RequestStatusHistoryListProperty); }
        }

        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
        {
            // Read-only audit history for this line, fetched as a related child list.
            get { return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty); }
        }

        [System.ComponentModel.Browsable(false)]
        public WORMapperBusinessListBase<LinkedFiles> LinkedFilesList
        {
            // Linked files for this line. The integrity rules and LinkedTableType both use table
            // type 19 for them.
            get { return GetRelatedChildList<LinkedFiles>(LinkedFilesListProperty); }
        }
        #endregion

        public int CompareTo(RequestDetail other)
        {
            // Compares only ReqDetNo. For example, 7 against 3 gives 1, and equal keys give 0,
            // whatever the sequences are.
            if (_reqDetNo == other._reqDetNo) return 0;
            return _reqDetNo > other._reqDetNo ? 1 : -1;
        }

        /// <summary>
        /// Registration of the related lists. SetChildForeignKey checks the remark history field
        /// before reading it.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<RequestRemarkHistory>> RequestRemarkHistoryListProperty = RegisterProperty<WORMapperBusinessListBase<RequestRemarkHistory>>(new PropertyInfo<WORMapperBusinessListBase<RequestRemarkHistory>>("RequestRemarkHistoryList"));
        private static PropertyInfo<WORMapperBusinessListBase<RequestStatusHistory>> RequestStatusHistoryListProperty = RegisterProperty<WORMapperBusinessListBase<RequestStatusHistory>>(new PropertyInfo<WORMapperBusinessListBase<RequestStatusHistory>>("RequestStatusHistoryList"));
        private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
        private static PropertyInfo<WORMapperBusinessListBase<LinkedFiles>> LinkedFilesListProperty = RegisterProperty<WORMapperBusinessListBase<LinkedFiles>>(new PropertyInfo<WORMapperBusinessListBase<LinkedFiles>>("LinkedFilesList"));
    }
}
