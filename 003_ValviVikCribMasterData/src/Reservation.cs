/*
 * Implements a reservation: a header record whose ReservationDetail lines request quantities of
 * items from crib bins, with a status among Open, Approved, Partial, Closed and Rejected. Creation
 * fills defaults. Validation rules auto-approve eligible new reservations and warn when one is
 * closed with quantity still unfilled. Property hooks keep the approver, the status date and the
 * employee user fields in step with edits. Saving writes a history row when the record is new or
 * its status changed, and queues order-need recomputation for affected bins. Static and instance
 * queries sum outstanding quantities per bin or per reservation.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Csla;
using Csla.Validation;
using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Core;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Validation;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Reservation Records
	/// </summary>
	[Serializable()]
    [PermissionAttribute(PermissionType.View, "Transaction:Approve Reservations")]
    [PermissionAttribute(PermissionType.Edit, "Transaction:Approve Reservations")]
    [DefaultSortAttribute("ReservationNo", DefaultSortType.Descending)]
    [DataObject(true)]
    [PermissionAttribute(PermissionType.Add, "Transaction:Approve Reservations")]
    [PermissionAttribute(PermissionType.Delete, "Transaction:Approve Reservations")]
	public partial class Reservation : PersistBase<Reservation>, 
		ISupportCustomFields, IUserValuePrefix, IUserTableDataCache, IActiveRecord, IObjectHelper, IComparable<Reservation>
	{
		/// <summary>
		/// Created lazily by the IUserTableDataCache property; while it is null, IsCacheLoaded
		/// reports false.
		/// </summary>
		UserTableDataCache _userTableDataCache;
        /// <summary>
        /// Work-order lookup cache, excluded from serialization and undo, so it is null again after
        /// either and GetWO recreates it on demand.
        /// </summary>
        [NonSerialized, NotUndoable()]
        SingleObjectCache<WO> _WO;
        [NonSerialized, NotUndoable()]
        SingleObjectCache<WODefSchedule> _WOSchedule;

		/// <summary>
		/// Name lookups for the creator and approver ids, each built on the first read of
		/// CreatedByName or ApprovedByName.
		/// </summary>
		LightWeightDescription<EMPLOYEE> _createdByName;
		LightWeightDescription<EMPLOYEE> _approvedByName;

		/// <summary>
		/// Defaults go through the public properties, so each raises change events, and setting
		/// ReservationStatus runs OnStatusChanged. DateRequired is copied after DateCreated is set,
		/// so it receives the already stripped creation time.
		/// </summary>
		protected override void DataPortal_Create()
		{
			// default values
			this.CreatedByEmployee = EMPLOYEE.GetCurrentUserId();
			this.DateCreated = DateTimeHelper.CurrentTime;
			this.DateRequired = this.DateCreated;
			this.ReservationStatus = (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Open;
			this.ReservationType = (byte)ReservationTypes.Regular;
			// The base create runs last, after the defaults are in place.
			base.DataPortal_Create();
		}

		/// <summary>
		/// Create a new Reservation with same contents
		/// </summary>
		public Reservation CreateLike()
		{
			// CopyForCreate yields a new record carrying this one's values, and the creation date
			// and status are reset below. Example: copying a reservation that was required last
			// week gives a DateRequired equal to the new DateCreated.
			Reservation reservationNew = CopyForCreate();
			reservationNew.DateCreated = DateTimeHelper.CurrentTime;
			if (reservationNew.DateRequired < reservationNew.DateCreated)
				reservationNew.DateRequired = reservationNew.DateCreated;
			reservationNew.ReservationStatus = (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Open;
			ReservationDetail reservationDetailNew;
			// Each detail line is copied as new with nothing filled: actual quantity 0 and status
			// Unfilled, keeping the copied line's other values.
			foreach (ReservationDetail item in ReservationDetailList)
			{
				reservationDetailNew = item.CopyForCreate(true);
				reservationDetailNew.ReservationActualQuantity = 0;
				reservationDetailNew.ReservationDetailStatus = (byte)ReservationDetail.Statuses.Unfilled;
				reservationNew.ReservationDetailList.Add(reservationDetailNew);
			}
			return reservationNew;
		}

		public ReservationDetail AddToReservation(STATION s, int nQuantity)
		{
			// Takes the crib, item and bin from the station, with the crib cast to int.
			return AddToReservation((int)s.Crib, s.Item, s.CribBin, nQuantity);
		}
		public ReservationDetail AddToReservation(int nCrib, string itemNumber, string CribBin, int nQuantity)
		{
			ReservationDetail rd = null;

			// Lines merge on item number and crib only; the bin is not compared, so a request for
			// the same item and crib from another bin adds to the existing line. Example: a line
			// with quantity 3, plus a call with 2, becomes 5.
			foreach (ReservationDetail x in ReservationDetailList)
			{
				if (x.ReservationItemNumber.Equals(itemNumber) &&
					nCrib == x.ReservationCrib)
				{
					rd = x;
					break;
				}
			}

			if (rd == null)
			{
				// The line is created through the detail list, so it belongs to this reservation,
				// then initialized with the requested values.
				rd = ReservationDetailList.AddNew();
				rd.Initialize(nCrib, itemNumber, CribBin, nQuantity);
			}
			else
				rd.ReservationQuantity += nQuantity;

			return rd;
		}
		/// <summary>
		/// Promotes a new, Open reservation to Approved when three things hold: the global
		/// AutoApproveReservations option is on, the reservation is for its own creator, and either
		/// that employee has the self-only approval permission or the current user has the full
		/// one. Setting the status runs OnStatusChanged, which fills ApprovedByEmployee.
		/// </summary>
		void CheckAutoApproval()
		{
			if (IsNew && this.ReservationStatus == (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Open)
			{
				if (GlobalSettingsCache.Get("Options", 
					"AutoApproveReservations", false) &&
					ReservedForEmployee == CreatedByEmployee &&
					(SecurityMgrProxy.SecurityMgr.UserHasPermission(ReservedForEmployee, "Transaction:Approve Reservations (self only)") ||
					SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Transaction:Approve Reservations")))
				{
					this.ReservationStatus = (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Approved;
				}
			}
		}
		/// <summary>
		/// An empty id or an employee not found leaves the cached name and the user fields as they
		/// were, rather than clearing them.
		/// </summary>
		void LoadReservedEmployeeUserFields()
		{
			if (!string.IsNullOrEmpty(ReservedForEmployee))
			{
				EMPLOYEE e = WORMapperBusinessBase<EMPLOYEE>.Get((object)ReservedForEmployee);
				if (e != null)
				{
					_reservedForEmployeeName = e.Name;

					//copy user fields
                    UserTableInfo.CopyUserFields(e, this);
				}
			}
		}
		void OnReservedForEmployeeChanged()
		{
			LoadReservedEmployeeUserFields();
		}

		/// <summary>
		/// IsDirtyField reports whether the status is dirty and returns a value through its out
		/// parameter.
		/// </summary>
		void OnStatusChanged()
		{
            object transheld;
            bool statusOrTransheldchange = IsDirtyField("_reservationStatus", out transheld);
			// && binds tighter than ||, so this branch runs when the status is dirty and Approved,
			// or whenever the status is Rejected. An approver that is already set is kept.
			if (statusOrTransheldchange && 
				this.ReservationStatus == (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Approved ||
				this.ReservationStatus == (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Rejected)
			{
				if (string.IsNullOrEmpty(ApprovedByEmployee))
					ApprovedByEmployee = EMPLOYEE.GetCurrentUserId();
			}
			else
			{
                object approvedBy;
				// Otherwise an approver that was edited is put back to the value IsDirtyField
				// returns.
				if (IsDirtyField("_approvedByEmployee", out approvedBy))
				{
					ApprovedByEmployee = (string)approvedBy;
				}
			}
			// A dirty status stamps the status date with the current time; otherwise the date is
			// restored the same way as the approver.
			if (statusOrTransheldchange)
				ReservationStatusDate = DateTimeHelper.Now;
			else
			{
                object v;
				if (IsDirtyField("_reservationStatusDate", out v))
				{
					ReservationStatusDate = (DateTime?)v;
				}
			}
		}

        /// <summary>
        /// Deleting a reservation deletes its detail and history rows, and clears the ReservationNo
        /// reference on its work orders and transactions.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            IMPLEMENT_RELATEDTABLEEX("ReservationDetail", "ReservationNo", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("WO", "ReservationNo", IntegrityRule.DRT_NULLIFYREF);
            IMPLEMENT_RELATEDTABLEEX("TRANS", "ReservationNo", IntegrityRule.DRT_NULLIFYREF);
            IMPLEMENT_RELATEDTABLEEX("ReservationHistory", "ReservationNo", IntegrityRule.DRT_DELETEREF);
        }

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		/// <summary>
		/// Both employee fields trigger AutoApproveReservation, so the approval check reruns when
		/// either id changes. The NP: dependency makes a detail-list change, announced by
		/// OnChildChanged, rerun the ReservationStatus rules, including the unfilled-items check.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			
			// control automatic approval
			ValidationRules.AddRule<Reservation>(AutoApproveReservation, "CreatedByEmployee");
			ValidationRules.AddRule<Reservation>(AutoApproveReservation, "ReservedForEmployee");

            // The reservation can not be closed/rejected with items left unfilled.
            ValidationRules.AddRule<Reservation>(CheckUnfilledItemsOnClose, "ReservationStatus");

            // Mark Status Property as dependent on field controlled by ReservationDetailList
            ValidationRules.AddDependentProperty("NP:" + ReservationDetailListProperty.Name, "ReservationStatus");

            //add user field rules
            UserFieldRules.AddValidationRules(this, this.ValidationRules, UserTableInfo.context.fAny);
		    UserFieldRules.AddDynamicFilteringValidationRules(this,ValidationRules, UserTableInfo.context.fAny, "");
		}

		/// <summary>
		/// Autoapprove the reservation if appropriate.  To be called when reservation is updated.
		/// </summary>
		protected static bool AutoApproveReservation(Reservation target, RuleArgs e)
		{
			bool bOK = true;   // true if valid; false if invalid (with description in e)

			// This rule never fails and is used for its side effect. It acts only on new records
			// with at least one employee id set, because CheckAutoApproval compares the two ids.
			if (target.IsNew &&
				 (!string.IsNullOrEmpty(target.ReservedForEmployee) ||
				 !string.IsNullOrEmpty(target.CreatedByEmployee)))
			{
				target.CheckAutoApproval();
			}

			return bOK;
		}


        /// <summary>
        /// Validate that all items are filled when closing a reservation.
        /// </summary>
        protected static bool CheckUnfilledItemsOnClose(Reservation target, RuleArgs e)
        {
            
            bool bOK = true;   // true if valid; false if invalid (with description in e)

            // Runs only at the client logical location and only when the status field is dirty, so
            // the server side and records with an unchanged status skip the check.
            if (ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client
                // only revalidate when status changes
                && target.IsDirtyField("_reservationStatus"))
            {
                if (target.IsReservationStatus(ValviVik.CribMaster.Data.ReservationStatus.Statuses.Closed) ||
                    target.IsReservationStatus(ValviVik.CribMaster.Data.ReservationStatus.Statuses.Rejected))
                {
                    //check if the reservation still have items
                    int remaining = (int)target.ReservationDetailList.Sum<ReservationDetail>(
                                                x => (x.IsDetailStatus(ReservationDetail.Statuses.Partial) ||
                                                      x.IsDetailStatus(ReservationDetail.Statuses.Unfilled)) ?
                                                      Math.Max(x.ReservationQuantity - x.ReservationActualQuantity, 0) : 0);
                    if (remaining > 0)
                    {
                        e.Description = string.Format("Reservation still has {1} unfilled items",
                            ReservationStatusList.GetDescription(target.ReservationStatus), remaining);
                        bOK = false;
                        e.Severity = RuleSeverity.Warning;
                    }
                    
                }
            }

            return bOK;
        }

		/// <summary>
		/// Gets the user table prefix for user fields.
		/// </summary>
		[Browsable(false)]
		public string UserValuePrefix
		{
			// Constant user-field prefix for this type.
			get { return "Reservation"; }
		}

		/// <summary>
		/// Each flag bit stands for a stored OVRORDEROPTION code by its position, as
		/// GetOpenQuantity's loop maps them: Default (bit 0) is code 0, Additional is 1, Minimum is
		/// 2 and None is 3.
		/// </summary>
		[Flags]
		public enum OrderOptionFlags : byte
		{
			Default = 0x01,
			Additional = 0x02,
			Minimum = 0x04,
			None = 0x08,
		}
		/// <summary>
		/// Accessor property to translate the OverrideOrderOption field.
		/// </summary>
		public OrderOptionFlags OrderOption
		{
			// The getter maps null or 0 to Default, 1 to Additional, 2 to Minimum and any other
			// code to None. The setter stores Default as null and None as 3, so each value reads
			// back as itself.
			get { switch (_reservationOrderOption ?? 0) { case 0: return OrderOptionFlags.Default; case 1: return OrderOptionFlags.Additional; case 2: return OrderOptionFlags.Minimum; default: return OrderOptionFlags.None; } }
			set { switch (value)  { case OrderOptionFlags.Additional: _reservationOrderOption = 1; break; case OrderOptionFlags.Minimum: _reservationOrderOption = 2;  break; case OrderOptionFlags.None: _reservationOrderOption = 3; break; default: _reservationOrderOption = null; break; } }
		}

		public static int GetOpenQuantity(string CribBin)
		{
			// Defaults: count Open reservations too, use the given bin only, apply no lead-time
			// cut-off and no order-option filter.
			return GetOpenQuantity(CribBin, true, false, 0, OrderOptionFlags.Default);
		}
        public static int GetOpenQuantity(string cribBin, bool includeOpen, bool includeSecondaryBins, int leadTimeToUse, OrderOptionFlags orderOptionMask)
        {                      
            // Builds one SUM query over reservation detail lines for a bin and returns the
            // outstanding quantity.
            int retOpenQuantity = 0;
            //prepare filters for the query
            //contruct the filter b clause
            SQLFilterBuilder sbFilterB = new SQLFilterBuilder();
            // includeOpen adds Open to the Approved and Partial statuses. In both forms, only
            // detail lines that are not yet Complete, or that have no detail status, count.
            if (includeOpen)
                sbFilterB.AppendFormat("RESERVATIONSTATUS IN({0},{1},{2}) AND (RESERVATIONDETAILSTATUS IS NULL OR RESERVATIONDETAILSTATUS < {3})",
                    (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Open, (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Approved,
                    (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Partial, (byte)ValviVik.CribMaster.Data.ReservationDetail.Statuses.Complete);
            else
                sbFilterB.AppendFormat("RESERVATIONSTATUS IN({0},{1}) AND (RESERVATIONDETAILSTATUS IS NULL OR RESERVATIONDETAILSTATUS < {2})",
                    (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Approved, (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Partial, (byte)ValviVik.CribMaster.Data.ReservationDetail.Statuses.Complete);
            //add the order filter
			if (orderOptionMask != OrderOptionFlags.Default)
			{
                // Example: the mask Additional|Minimum (0x06) yields " AND (OVRORDEROPTION  IN
                // (1,2))". Default|None (0x09) yields " AND (OVRORDEROPTION  IS NULL OR
                // OVRORDEROPTION IN (0,3))".
                sbFilterB.Append(" AND (OVRORDEROPTION ");
				if ((OrderOptionFlags.Default & orderOptionMask) != 0)
                    sbFilterB.Append(" IS NULL OR OVRORDEROPTION IN (");
				else
                    sbFilterB += " IN (";

				//add the criteria
				for (int mask = (int)orderOptionMask, ie = 0; mask != 0; mask >>= 1, ie++)
				{
					// The mask shifts right one bit per step, and the step index is used as the
					// code. A comma follows an item only while a higher bit remains, so the list
					// never ends in a comma.
					if ((mask & 0x01) != 0)
                        sbFilterB.AppendFormat((mask >> 1) != 0 ? "{0}," : "{0}", ie);  // Add commas between items
				}
                sbFilterB.Append("))");
			}
            //prepare the Filter based on the selected databse and flag option
            SQLFilterBuilder sbSQLFilter = new SQLFilterBuilder();
            // Oracle gets a comma join with the join condition in WHERE; other providers get an
            // INNER JOIN. Both texts end in a dangling AND that the status filter completes.
            if (DatabaseHelper.GetProvider(DatabaseKey).IsOracleProvider)
            {
                // With secondary bins, lines for any station whose PrimaryCribBin is this bin also
                // count, so cribBin is supplied twice.
                if (includeSecondaryBins)
                {
                    sbSQLFilter.AppendFormat("SELECT SUM(RESERVATIONQUANTITY - RESERVATIONACTUALQUANTITY) FROM RESERVATION, RESERVATIONDETAIL WHERE RESERVATION.RESERVATIONNO =  RESERVATIONDETAIL.RESERVATIONNO " +
                        "AND (RESERVATIONCRIBBIN = {0} OR RESERVATIONCRIBBIN IN(Select CribBin FROM Station WHERE Station.PrimaryCribBin = {1})) " +
                        "AND RESERVATIONQUANTITY > RESERVATIONACTUALQUANTITY AND ", cribBin, cribBin);
                }
                else
                {
                    sbSQLFilter.AppendFormat("SELECT SUM(RESERVATIONQUANTITY - RESERVATIONACTUALQUANTITY) FROM RESERVATION, RESERVATIONDETAIL WHERE RESERVATION.RESERVATIONNO =  RESERVATIONDETAIL.RESERVATIONNO " +
                        "AND RESERVATIONCRIBBIN = {0} " +
                        "AND RESERVATIONQUANTITY > RESERVATIONACTUALQUANTITY AND ", cribBin);
                }
            }
            else
            {
                if (includeSecondaryBins)
                {
                    sbSQLFilter.AppendFormat("SELECT SUM(RESERVATIONQUANTITY - RESERVATIONACTUALQUANTITY) FROM RESERVATION INNER JOIN RESERVATIONDETAIL ON RESERVATION.RESERVATIONNO =  RESERVATIONDETAIL.RESERVATIONNO " +
                        "WHERE (RESERVATIONCRIBBIN = {0} OR RESERVATIONCRIBBIN IN(Select CribBin FROM Station WHERE Station.PrimaryCribBin = {1})) " +
                        "AND RESERVATIONQUANTITY > RESERVATIONACTUALQUANTITY AND ", cribBin, cribBin);
                }
                else
                {
                    sbSQLFilter.AppendFormat("SELECT SUM(RESERVATIONQUANTITY - RESERVATIONACTUALQUANTITY) FROM RESERVATION INNER JOIN RESERVATIONDETAIL ON RESERVATION.RESERVATIONNO =  RESERVATIONDETAIL.RESERVATIONNO " +
                        "WHERE RESERVATIONCRIBBIN = {0} " +
                        "AND RESERVATIONQUANTITY > RESERVATIONACTUALQUANTITY AND ", cribBin);
                }
            }
            sbSQLFilter.Append(sbFilterB);
            //check if we need to apply Lead time option
            if (leadTimeToUse != 0)
            {
                //calculate the lead time.
                DateTime dLeadTime = DateTimeHelper.CurrentDate;
                // Only the upper bound is capped, at 3650 days. Lines required up to the lead time
                // plus one day from today count. Example: a lead time of 5 keeps lines required by
                // today plus 6 days.
                if (leadTimeToUse > 3650)
                    leadTimeToUse = 3650;

                dLeadTime = dLeadTime.AddDays(leadTimeToUse + 1);
                //modify the query to filter orders
                sbSQLFilter.AppendFormat(" AND RESERVATION.DATEREQUIRED <= {0}", dLeadTime);
            }

            // The builder's parameter list is passed along with the text. A null result, which SUM
            // gives when no rows match, becomes 0.
            int? ret = SQLCommandScalarParamsEx<int>.Execute(sbSQLFilter.GetFilterString(), (object[])sbSQLFilter.Parameters);
            retOpenQuantity = ret.HasValue ? ret.Value : 0;
            return retOpenQuantity;
        }

		public bool IsReservationStatus(ReservationStatus.Statuses status)
		{
			return (byte)status == this.ReservationStatus;
		}

		public bool IsReservationType(ReservationTypes type)
		{
			// A null type counts as 0, Regular.
			return (byte)type == ReservationType.GetValueOrDefault(0);
		}
		/// <summary>
		/// A reservation is active unless it is closed or rejected
		/// </summary>
		bool IActiveRecord.IsActiveRecord
		{
			// Any status other than Closed or Rejected, including an unlisted code, counts as
			// active.
			get { return (!IsReservationStatus(Data.ReservationStatus.Statuses.Closed) && !IsReservationStatus(Data.ReservationStatus.Statuses.Rejected)); }
		}

		UserTableDataCache IUserTableDataCache.UserTableDataCache
		{
			get 
			{ 
				// The field is assigned before LoadUserTableDataCache runs. A load that reads the
				// cache back through this property therefore gets this same instance instead of
				// starting another load.
				if(_userTableDataCache == null)
				{
					_userTableDataCache = new UserTableDataCache();
					UserTableInfo.LoadUserTableDataCache(this);
				}
				return _userTableDataCache;
			}
		}

		bool IUserTableDataCache.IsCacheLoaded
		{
			get { return (_userTableDataCache != null); }
		}

		/// <summary>
		/// Retrieve the associated WO
		/// </summary>
		public WO GetWO()
		{
			// Null and 0 both mean no work order and skip the lookup.
			if (!ReservationWONo.HasValue || ReservationWONo == 0)
				return null;
			else
			{
				if(_WO == null)
					_WO = new SingleObjectCache<WO>();
				return _WO.GetObject(ReservationWONo);
			}
		}

        [EditorBrowsable(EditorBrowsableState.Advanced)]
		public string WoId
		{
			// Returns an empty string, not null, when there is no work order.
			get { return (GetWO() == null ? string.Empty : GetWO().WOID); }
		}
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		public string WoDescription
		{
			get { return (GetWO() == null ? string.Empty : GetWO().WODescription); }
		}
        /// <summary>
        /// Retrieve the associated WODefSchedule
        /// </summary>
		public WODefSchedule GetWOSchedule()
		{
			// Null and 0 both mean no schedule and skip the lookup.
			if (!ReservationWODefScheduleNo.HasValue || ReservationWODefScheduleNo == 0)
				return null;
			else
			{
				if(_WOSchedule == null)
					_WOSchedule = new SingleObjectCache<WODefSchedule>();
				return _WOSchedule.GetObject(ReservationWODefScheduleNo);
			}
		}

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string WODefScheduleID
        {
            // Returns an empty string, not null, when there is no schedule.
            get { return (GetWOSchedule() == null ? string.Empty : GetWOSchedule().WODefID); }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string WOScheduleDescription
        {
            get { return (GetWOSchedule() == null ? string.Empty : GetWOSchedule().WODefDescription); }
		}
        #region Light weight lines

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string CreatedByName
        {
            get
            {
                // The lookup object is made once and reused. GetDescription receives the raw id
                // field, which may be null.
                if (_createdByName == null)
                    _createdByName = new LightWeightDescription<EMPLOYEE>("Name");
                return _createdByName.GetDescription(_createdByEmployee);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string ApprovedByName
        {
            get
            {
                if (_approvedByName == null)
                    _approvedByName = new LightWeightDescription<EMPLOYEE>("Name");
                return _approvedByName.GetDescription(_approvedByEmployee);
            }
        }
        #endregion
		#region Methods

		/// <summary>
		/// Determines if Reservation is complete based on fill level of ReservationDetail
		/// Updates Status as appropriate.  Things are updated if and only if the reservation status
		/// changes.
		/// </summary>
		public Reservation CheckReservationComplete()
		{
			// Runs the internal overload inside a transactional command that carries this
			// reservation as its argument, and returns the Reservation the command hands back.
			return TransactionalCommand<CheckReservationCompleteCommand, Reservation>.Execute(this);
		}

		/// <summary>
		/// The status follows the stored detail quantities. Something unfilled and something filled
		/// gives Partial. Something unfilled, nothing filled and an old status of Partial gives
		/// Approved. Nothing unfilled gives Closed. Each chosen status is saved with Update in the
		/// given transaction; other cases leave the record untouched. Example: unfilled 4 and
		/// filled 6 give Partial.
		/// </summary>
		internal void CheckReservationComplete(Csla.WORMapper.TransactionContext transaction)
		{
			int actualTransFill = 0;	// Trans fills
			int reservationFill = 0;	// actual fills
			byte oldStatus = ReservationStatus;
			byte status = ReservationStatus;

			// Both sums query saved detail rows by ReservationNo, so unsaved edits to
			// ReservationDetailList are not counted.
			actualTransFill = GetUnfilledQuantity();

			if (actualTransFill > 0)
			{
				reservationFill = GetFilledQuantity();
				if (reservationFill > 0)
                {
                    status = (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Partial;
                    this.ReservationStatus = (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Partial;
					Update(transaction);
                }
				else if (reservationFill == 0 && oldStatus == (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Partial)
				{
                    status = (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Approved;
                    this.ReservationStatus = (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Approved;
					Update(transaction);
				}
			}
            else if (actualTransFill == 0)
			{
                status = (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Closed;
                this.ReservationStatus = (byte)ValviVik.CribMaster.Data.ReservationStatus.Statuses.Closed;
				Update(transaction);
			}
		}

        public int GetUnfilledQuantity()
        {
            // Sums requested minus actual over this reservation's lines that still owe something
            // and are not Complete. Example: a line with 10 requested and 4 filled adds 6.
            return  WORMapperBusinessBase<ReservationDetail>.Sum<int>("RESERVATIONQUANTITY - RESERVATIONACTUALQUANTITY",
                "RESERVATIONNO = {0} AND RESERVATIONQUANTITY > RESERVATIONACTUALQUANTITY AND " +
                "(RESERVATIONDETAILSTATUS IS NULL OR RESERVATIONDETAILSTATUS < {1})",
                ReservationNo, (byte)ReservationDetail.Statuses.Complete);
        }

        public int GetFilledQuantity()
        {
            // Sums the filled quantity of lines whose status lies strictly between Unfilled and
            // Complete. Lines that are Unfilled, Complete, beyond Complete or without a status add
            // nothing.
            return WORMapperBusinessBase<ReservationDetail>.Sum<int>("RESERVATIONACTUALQUANTITY",
                "RESERVATIONNO = {0} AND (RESERVATIONDETAILSTATUS IS NOT NULL AND RESERVATIONDETAILSTATUS > {1} AND RESERVATIONDETAILSTATUS < {2})",
                ReservationNo, (byte)ReservationDetail.Statuses.Unfilled, (byte)ReservationDetail.Statuses.Complete);
        }

     #endregion

        #region Validation Rules

        #endregion

		public override void Delete(TransactionContext transaction)
		{
			// Every detail bin, not only the dirty ones, is queued for order-need recomputation
			// while the lines are still readable, before the base delete removes them.
			RecomputeReservationBins(false);

			EventLog.LogAnEvent(Data.Properties.Resource.IDS_RESERVATIONDDELETED, EventLogTypes.Information, Data.Properties.Resource.IDS_DELETE,
				ReservationNo.ToString(), ReservationNo);
			base.Delete(transaction);
		}

		#region Save Utilities

        protected override void OnSelfSaved(TransactionContext transaction)
		{
            // A new record or a status change gets a history row written in the same transaction;
            // then the bins of changed detail lines are queued.
            var inc = IsNew || IsDirtyField("_reservationStatus");
            if (inc)    // record status in history if new or status changes
				RecordStatusHistory(transaction);

			RecomputeReservationBins(true);
		}

		/// <summary>
		/// Called when the Child/Related table is changed through a direct reference (and not through the parent
		/// reference to the object).  For example, ReservationDetailList is a Child and this method is called
		/// when Reservation.ReservationDetailList[x].Quantity = y is called or when we assign a list to any of
		/// the three types of Child Property (_related, child and _childList).
		/// </summary>
		protected override void OnChildChanged(object source, PropertyChangedEventArgs propertyArgs, ListChangedEventArgs listArgs)
		{
			base.OnChildChanged(source, propertyArgs, listArgs);
			// Reset notifications are skipped. Any other change to the detail list marks the NP:
			// property changed, which reruns the ReservationStatus rules that depend on it.
			// FieldExists avoids loading the list just to compare it.
			if (listArgs != null && listArgs.ListChangedType != System.ComponentModel.ListChangedType.Reset)
			{
				if (FieldManager.FieldExists(ReservationDetailListProperty) && source == ReservationDetailList)
				{
					this.PropertyHasChanged("NP:"+ReservationDetailListProperty.Name);
				}
			}
		}

		/// <summary>
		/// With bDirtyOnly false, every line with a bin is queued; with true, only dirty lines are.
		/// A dirty line whose bin changed also queues its previous bin. Example: a line moved from
		/// bin A to bin B queues B and then A, so both recompute order need.
		/// </summary>
		void RecomputeReservationBins(bool bDirtyOnly)
		{
			object oldName = null;
			foreach (ReservationDetail rd in ReservationDetailList)
			{
				if (!string.IsNullOrEmpty(rd.ReservationCribBin) &&
						(!bDirtyOnly || rd.IsDirty))	// IsDirty takes into account children (instead of IsDirtyField())
				{
					STATION.DelayedUpdateBin(rd.ReservationCribBin, DelayedUpdateFlags.ComputeOrderNeed);
				}
				if (rd.IsDirty)
				{
					if (rd.IsDirtyProperty("_reservationCribBin", out oldName))
					{
						if (oldName != null && !string.IsNullOrEmpty((string)oldName))
							STATION.DelayedUpdateBin((string)oldName, DelayedUpdateFlags.ComputeOrderNeed);
					}
				}
			}
		}

		public void RecordStatusHistory(TransactionContext transaction)
		{
			// Stamps the row with the current user id and the current time.
			string id = EMPLOYEE.GetCurrentUserId();
			DateTime dt = DateTimeHelper.CurrentTime;
			RecordStatusHistory(transaction, ReservationStatus, id, dt);
		}
		public void RecordStatusHistory(TransactionContext transaction, byte status, string employeeId, DateTime date)
		{
			// The history row is saved at once in the caller's transaction. The history child list
			// is then reloaded so that, if it was loaded, it shows the new row.
			ReservationHistory rh = ReservationHistory.Create();
			rh.ReservationNo = ReservationNo;
			rh.ReservationStatusNo = status;
			rh.ReservationEmployeeId = employeeId;
			rh.ReservationStatusDate = date;
			rh.Update(transaction);

			// reload history if loaded
			ReloadChildProperty(ValviVik.CribMaster.Data.Reservation.ReservationHistoryListProperty.Name);
		}
		#endregion

		#region Commands

		/// <summary>
		/// Command wrapper whose Execute passes its transaction context to the internal
		/// CheckReservationComplete of the reservation held in _arg.
		/// </summary>
		[Serializable]
		private class CheckReservationCompleteCommand : TransactionalCommand<CheckReservationCompleteCommand, Reservation>
		{
			protected override void Execute(TransactionContext context)
			{
				_arg.CheckReservationComplete(context);
			}
		}

		#endregion
	}
}
