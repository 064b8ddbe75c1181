#region Using Directives
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Formatters;
using System.IO;

using Csla;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;



using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Validation;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Properties;

#endregion

namespace ValviVik.CribMaster.Data
{
	[Serializable]
	[DefaultSortAttribute("WONo", DefaultSortType.Descending)]
	[Csla.WORMapper.Util.Permission(PermissionType.Edit, "Work Order:Edit")]
	[Csla.WORMapper.Util.Permission(PermissionType.View, "Work Order:View")]
	[DisplayName("Work Order")]
	[Csla.WORMapper.Util.Permission(PermissionType.Delete, "Work Order:Delete")]
	[System.ComponentModel.DataObject(true)]
	[Csla.WORMapper.Util.Permission(PermissionType.Add, "Work Order:Add")]
	public class WO : PersistBase<WO>, Wilson.ORMapper.IObjectHelper, ISupportCustomFields, IExtendedDescription, IActiveRecord, IPrimaryDescription, IUserValuePrefix, IUserTableContext, IUserTableDataCache, IComparable<WO>
	{
/// <summary>
/// Placeholder ID shown until a save generates the real ID.
/// </summary>
public const string						NEW_WOID = "*New*";
		#region Public Flags

		/// <summary>
		/// Flag values are bit masks. Priviledged is the top bit and skips the permission check in
		/// SetStatus.
		/// </summary>
		[Flags()]
		public enum Flags : uint
		{
			RequireCraft = 0x00000001,		// Should we require that craft not be null
			GenServiceRequestID = 0x00000002,
			GenEmergencyID = 0x00000004,
			ResetOnClose = 0x00000008,
			AllowWOIDEntry = 0x00000010,
			GenManufacturingID = 0x00000020,
			RequireAssetSR = 0x00000040,
            Priviledged = 0x80000000
		}

		/// <summary>
		/// The stored numeric values are also used in SQL, where 5 means a meter schedule.
		/// </summary>
		public enum IntervalTypes: byte
		{
			Days = 0,
			Weeks = 1,
			Months = 2,
			Years = 3,
			Semimonthly = 4,
			Meter = 5,
			Once = 6,
			OnRequest = 7
		}

		#endregion

		#region Fields
		private LightWeightDescription<EMPLOYEE> _createdByDescription;
		private LightWeightDescription<EMPLOYEE> _assignedToDescription;
		private bool _clientStatusChange;

		private int _wONo;
		private string _wOID;
		private int? _wODefNo;
		private int? _assetNo;
		private string _wODescription;
		private DateTime? _dateCreated;
		private DateTime? _dateAssigned;
		private DateTime? _dateRequired;
		private byte? _wOStatusNo;
		private string _createdByEmployee;
		private string _assignedToEmployee;
		private decimal? _downTime;
		private int? _runUnits;
		private string _reasonCode;
		private string _wOComment;
		private DateTime? _dateClosed;
		private string _wOCraftCode;
		private string _wOCloseComment;
		private decimal? _wOCost;
		private byte? _wOTypeNo;
		private string _wOUser1;
		private string _wOUser2;
		private string _wOUser3;
		private string _wOUser4;
		private string _wOUser5;
		private string _wOUser6;
		private int? _wOBatchId;
		private decimal? _wOAdditionalCost;
		private string _outputItemNumber;
		private string _drawingNumber;
		private string _specialInstructions;
		private int? _requestedQuantity;
		private int? _actualQuantity;
		private decimal? _wOCostOvr;
		private string _wOLocationID;
		private int? _reservationNo;
		private int? _partsCrib;
		private byte? _wOPriority;
		private DateTime? _woAdddate;
		private string _woAdduid;
		private DateTime? _woUpdatedate;
		private string _woUpdateuid;
		#endregion

		#region Constructors
		protected WO()
		{
		}

		public WO(bool startTracking) : base(startTracking)
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _wONo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_wONo";
		}
		#endregion
		
		#region Clone Methods
		/// <summary>
		/// Copies the WO as a new one, with the history-bound fields cleared. Only tasks and the
		/// untasked items are copied. Items tied to a task are left out of the loop below.
		/// </summary>
		public WO CreateLike()
		{
			WO newWO = CopyForCreate();
            if (!AllowWOIDDataEntry)
                newWO.WOID = NEW_WOID;
            else
                newWO.GetNextWOID(false);
			newWO.CreatedByEmployee = EMPLOYEE.GetCurrentUserId();
			newWO.DateCreated = DateTimeHelper.CurrentTime;
			newWO.DateClosed = null;
			newWO.WOCloseComment = null;
			newWO.WOLocationID = null;		
			newWO.ReservationNo = null;  
			
			// If the WO is not put into assigned status, we need to clear out this info
			if (!IsWOStatus(WOStatus.Statuses.Assigned))
			{
				newWO.AssignedToEmployee = null;
				newWO.DateAssigned = null;
				newWO.WOStatusNo = (byte)WOStatus.Statuses.Open;
			}
			else
				newWO.DateAssigned = newWO.DateCreated;

			// Since we have changed the date created, we should re-calculate the date required for the WO
			if ( newWO.DateRequired < newWO.DateCreated )
			{
				int nWODueDays = GlobalSettingsCache.Get<int>("Options", "WODueDays", 7);
				if  ( nWODueDays > 0 )
					newWO.DateRequired = newWO.DateCreated.Value.AddDays(nWODueDays);
			}

            // Update the hidden values that might be stale
            newWO.CacheValue("_wOStatusNo", newWO.WOStatusNo);

			foreach (WOTask t in WOTaskList)
			{
				WOTask newWOTask = t.CopyForCreate(true);
				newWOTask.WOTaskCloseComment = null;
				newWOTask.WOTaskComplete = false;
				newWOTask.DateCompleted = null;

				newWO.WOTaskList.Add(newWOTask);
			}

			foreach (WOTaskItem i in WOTaskItemList)
			{
				// Items tied to a task are skipped. Only items with no task (null or 0) are
				// copied.
				if (i.TaskNo == null || i.TaskNo == 0)
				{
					WOTaskItem newWOTaskItem = i.CopyForCreate(true);
					newWOTaskItem.WOTIComplete = false;
					newWOTaskItem.WOTIStatusDate = null;
					newWOTaskItem.ActualQuantity = null;
					newWOTaskItem.ActualActionCode = null;

					newWO.WOTaskItemList.Add(newWOTaskItem);
				}
			}

  			return newWO;
		}
		
		/// <summary>
		/// A numeric string is looked up as a WONo. Anything else is looked up by WOID, and the
		/// lowest WONo wins when several match. A WOID made only of digits is therefore treated as
		/// a number.
		/// </summary>
		public static WO ResolveWOID(string WOID)
		{
			int nWONo;
			WO wo = null;
			
			if (!int.TryParse(WOID, out nWONo))
			{
				wo = GetFirst("WOID={0}", "WONO", new object[] { WOID });
			}
			else
			{
				wo = WO.Get(nWONo);
			}
			return wo;
		}

		#endregion

		#region Overloaded Methods
		/// <summary>
		/// IDs are generated here, at save time, so two users creating WOs at once do not take the
		/// same number ahead of time.
		/// </summary>
		protected override void OnSave(Csla.WORMapper.TransactionContext transaction)
		{
			// New WO setup
			if (IsNew)
			{
				// Get our next WOID
				if (!WO.AllowWOIDDataEntry)
				{
					// "*New*" is the placeholder shown before saving. It is replaced here with the
					// next generated ID, and the key counter is advanced.
					if ( (string.IsNullOrEmpty(WOID)) || WOID.Equals(NEW_WOID))
						GetNextWOID(true);
				}
			}

			// A save without a WOID is refused. This covers data entry mode when the user left the
			// ID empty.
			if (string.IsNullOrEmpty(WOID))
			{
				throw new InvalidOperationException("Valid Work Order ID could not be generated or was not provided");
			}

			// A changed location field adds a location history entry. Otherwise, an edited current
			// history entry is copied back into WOLocationID, so the field and the history stay in
			// step.
			if (IsDirtyField("_wOLocationID"))	// Update the work order location
			{
				RecordWOLocation(transaction, _wOLocationID, EMPLOYEE.GetCurrentUserId(),
					DateTimeHelper.CurrentTime, LocationFlags.None, false);
			}
			else if (FieldManager.FieldExists(WOLocationHistoryListProperty) && WOLocationHistoryList.IsDirty)
			{
				foreach (WOLocationHistory wlh in WOLocationHistoryList)
				{
					if (wlh.IsCurrentLocation && wlh.IsDirty)
						WOLocationID = wlh.WOLocationId;
				}
			}

			base.OnSave(transaction);
		}

		public override void Update(Csla.WORMapper.TransactionContext transaction)
		{
			bool bUpdateLaborItems = false;
			bool bUpdateStatusHistory =
				FieldManager.FieldExists(WOTaskListProperty) && WOTaskList.IsDirty;

			// Always update the labor items if a task has changed
			if (bUpdateStatusHistory)
				bUpdateLaborItems = true;

			// Captures the status the caller set, before the block below may roll the field back.
			// This is the status SetStatus applies after the save.
			byte oldStatus = WOStatusNo ?? 0;
			bool isNew = IsNew;
			bool bStatusHistoryChanged = false;  // Status history changed
			// A status typed on the client is not saved directly. The field is put back to its
			// stored value so the row is written unchanged. SetStatus then applies the change with
			// permission checks, close handling and history.
			if (_clientStatusChange)
			{
				object oldStatusObj;

				// Put back the saved status so that SetStatus can apply the change after the save
				if (IsDirtyField("_wOStatusNo", out oldStatusObj))
				{
					((IObjectHelper)this)["_wOStatusNo"] = oldStatusObj;
				}
				else
				{
					// The flag was set but the field is not dirty, which means the status was set
					// back to its saved value. In that case there is no status change to apply.
					_clientStatusChange = false;
				}
			}

			// The else branch is taken only for a client status change that was rolled back above.
			// A new object's status does not move between the capture and this test.
			if (!_clientStatusChange &&
                (
                    (isNew && oldStatus == WOStatusNo) ||
                    !isNew
                )
			   )
			{
				// Assigning an employee without a status change still adds that employee to the
				// labor crew.
				if (  IsWOStatus(WOStatus.Statuses.Assigned) && IsDirtyField("_assignedToEmployee") )
                {
                    // Be sure to add our employee to our crew
					EMPLOYEE emp = EMPLOYEE.Get(AssignedToEmployee);
					if ( emp != null )
					{
						AddEmployee(transaction, this, emp);
					}
				}
			}
			else
			{
				bStatusHistoryChanged = true;
			}

			// The base save must run first so a new WO has its WONo before history and status rows
			// that reference it are written.
			base.Update(transaction);

			// Push the run units of the WO to the asset
			if ( this.AssetObject != null && RunUnits != null && UpdateAssetRunUnits && 
				AssetObject.IsRunUnitsChange(RunUnits.Value) )
			{
				AssetObject.ComputeNextRunUnits(RunUnits ?? 0);
				AssetObject.Update(transaction);
				UpdateAssetRunUnits = false;
			}

			// Task changes can add labor items on the server side. Clearing the child property
			// makes the list reload instead of showing stale rows.
			if (bUpdateLaborItems)
			{
				// Labor items may be appended to the WO so force reload
				ClearChildProperty(WOTaskItemListProperty);
			}

			// If we changed the status then force this to the DB and update history
			if (bStatusHistoryChanged)
			{
				// Applies the status captured above through the full SetStatus path. Refresh then
				// reloads the fields that SetStatus saved, such as cost and close date.
				SetStatus(transaction, WONo, (WOStatus.Statuses)oldStatus, EMPLOYEE.GetCurrentUserId(), DateTimeHelper.Now, AssignedToEmployee);
				Refresh(this);
				ClearChildProperty(WOStatusHistoryListProperty);
			}
			// Otherwise we should record this it if it is a new object (for statistical info)
			else if (isNew)
			{
				// A new WO always gets an initial history row for its starting status, even when
				// no change was requested.
				RecordStatusHistory(transaction, WONo, oldStatus, EMPLOYEE.GetCurrentUserId(), DateTimeHelper.Now);
				ClearChildProperty(WOStatusHistoryListProperty);	// THis seems to be the only way to get the list to reload.
			}
		}

		protected override void OnSelfSaved(Csla.WORMapper.TransactionContext transaction)
		{
			// In data entry mode the key counter is moved past the ID the user saved, and only
			// after a successful save, so a failed save does not use up a number.
			if (IsNew && WO.AllowWOIDDataEntry)
			{
				WOIDGenerator g = new WOIDGenerator(this);
				g.SetNextKey<WO>(WOID);
			}

			base.OnSelfSaved(transaction);
		}
		#endregion

		#region Business Methods
		private static void AddClassReferentialIntegrityRules()
		{
			Csla.WORMapper.WORMapperBusinessBase<WO>.IMPLEMENT_RELATEDTABLEEX("WOTask", "WONo", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
			Csla.WORMapper.WORMapperBusinessBase<WO>.IMPLEMENT_RELATEDTABLEEX("WOTaskItem", "WONo", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
			Csla.WORMapper.WORMapperBusinessBase<WO>.IMPLEMENT_RELATEDTABLEEX("WOLabor", "WONo", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
			Csla.WORMapper.WORMapperBusinessBase<WO>.IMPLEMENT_RELATEDTABLEEX("WODefSchedule", "WONo", Csla.WORMapper.Util.IntegrityRule.DRT_NULLIFYREF);
			Csla.WORMapper.WORMapperBusinessBase<WO>.IMPLEMENT_RELATEDTABLEEX("WOLocationHistory", "WONo", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
			Csla.WORMapper.WORMapperBusinessBase<WO>.IMPLEMENT_RELATEDTABLEEX("Reservation", "ReservationWONo", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
			Csla.WORMapper.WORMapperBusinessBase<WO>.IMPLEMENT_RELATEDTABLEEX("TRANS", "WONo", Csla.WORMapper.Util.IntegrityRule.DRT_NULLIFYREF);
			Csla.WORMapper.WORMapperBusinessBase<WO>.IMPLEMENT_RELATEDTABLEEX("WOStatusHistory", "WONo", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
			Csla.WORMapper.WORMapperBusinessBase<WO>.IMPLEMENT_RELATEDTABLEEX("PODetail", "WONo", Csla.WORMapper.Util.IntegrityRule.DRT_NULLIFYREF);
			Csla.WORMapper.WORMapperBusinessBase<WO>.IMPLEMENT_RELATEDTABLEEX("PendingOrder", "WONo", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
			Csla.WORMapper.WORMapperBusinessBase<WO>.IMPLEMENT_RELATEDTABLEEX("LinkedFiles", "KeyName\nTableType=13", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
		}

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		#region Asset related
		private static Csla.PropertyInfo<Csla.WORMapper.Util.SingleObjectCache<Asset>> AssetObjectProperty = RegisterProperty<Csla.WORMapper.Util.SingleObjectCache<Asset>>(new Csla.PropertyInfo<Csla.WORMapper.Util.SingleObjectCache<Asset>>("AssetObject"));
		[EditorBrowsable(EditorBrowsableState.Advanced)] 
		public Asset AssetObject
		{
			get
			{
                if (!FieldManager.FieldExists(AssetObjectProperty))
                    LoadProperty<SingleObjectCache<Asset>>(AssetObjectProperty, new SingleObjectCache<Asset>());

                SingleObjectCache<Asset> cacher = GetProperty<SingleObjectCache<Asset>>(AssetObjectProperty);
				return cacher.GetObject(this, AssetNo);
			}
			set
			{
                if (!FieldManager.FieldExists(AssetObjectProperty))
                    LoadProperty<SingleObjectCache<Asset>>(AssetObjectProperty, new SingleObjectCache<Asset>());

                SingleObjectCache<Asset> cacher = GetProperty<SingleObjectCache<Asset>>(AssetObjectProperty);
				cacher.SetObjectReference(this, value);
				AssetNo = (value != null) ? value.AssetNo : (int?) null;
				RefreshAssetLookups();
			}
		}

        private string _assetID;
        private string _assetDescription;
        private string _assetLocation;

        private void RefreshAssetLookups()
        {
            if (AssetObject != null)
            {
                _assetID = AssetObject.AssetID;
                _assetDescription = AssetObject.AssetDescription;
                _assetLocation = AssetObject.AssetLocation;
            }
            else
            {
                _assetID = null;
                _assetDescription = null;
                _assetLocation = null;
            }
        }

		[Browsable(true)]
		public string AssetID
		{
			// Returns the loaded asset's ID when there is one, and otherwise the cached lookup
			// value.
			get { return (AssetObject != null) ? AssetObject.AssetID : _assetID; }
			set
			{
				// Setting the ID looks the asset up. An empty value or an unknown ID clears the
				// asset, and the ID text is still kept for validation.
				if (!string.Equals(_assetID, value))
				{
					AssetObject = string.IsNullOrEmpty(value) ? null : Asset.GetFirst("AssetID={0}", string.Empty, new object[] { value });
					_assetID = value;
					PropertyHasChanged("AssetID");
				}
			} 
		}
		#endregion

		[Browsable(false)]
		protected override bool IsDirtyLookup
		{
			get
			{
				// A new WO with an asset ID, or a changed asset ID, counts as a dirty lookup.
				return (IsNew && !string.IsNullOrEmpty(_assetID)) || IsDirtyField("_assetID");
			}
		}

	#region WO_TYPE_NO
		private static Csla.WORMapper.DependencyPropertyInfo<WODef, int?> WODefObjectProperty = (Csla.WORMapper.DependencyPropertyInfo<WODef, int?>)RegisterProperty<WODef>(new Csla.WORMapper.DependencyPropertyInfo<WODef,int?>("WODefObject"));
        ///<summary>
		/// For an existing WO, this is WODef to which it was related.  If you set this property for a new
		/// WO, you must afterwards call InitializeFromWODef();  
        ///</summary>
		[Browsable(false)]
		public WODef WODefObject
		{
			get
			{
				return GetDependencyProperty(WODefObjectProperty, WODefNo);
			}
			set
			{
				int? woDefNo;
				SetDependencyProperty(WODefObjectProperty, value, out woDefNo);
				WODefNo = woDefNo;
			}
		}

        public string WODefDescription
        {
            get
            {
                if (WODefObject != null)
                    return WODefObject.WODefDescription;
                else
                    return string.Empty;
            }
        }

		private static Csla.PropertyInfo<string> WODefIDProperty = RegisterProperty<string>(new Csla.PropertyInfo<string>("WODefID"));
        public string WODefID
		{
			get
			{
				return (WODefObject != null) ? WODefObject.WODefID : ReadProperty(WODefIDProperty);
			}
			set
			{
				// The lookup finds active templates only. An unknown or inactive ID clears the
				// template while keeping the text for validation.
				if ( !object.Equals(value, WODefID) )
				{
					LoadProperty(WODefIDProperty, value);
					WODef objWODef = WODef.GetFirst("WODefID={0} AND NOT WODefInactive = {1}", "WODEFID",
						new object[] { value, true });
					WODefObject = objWODef;
					PropertyHasChanged(WODefIDProperty.Name);
				}
			}
		}
	#endregion

		// Get the name of the employee who created the wo
		[Browsable(true)]
        public string CreatedByDescription
        {
		    get
		    {
				if (_createdByDescription == null)
					_createdByDescription = new LightWeightDescription<EMPLOYEE>("Name");
		    	return _createdByDescription.GetDescription(_createdByEmployee);
		    }
        }

		[Browsable(true)]
        public string AssignedToDescription
        {
		    get
		    {
				if (_assignedToDescription == null)
					_assignedToDescription = new LightWeightDescription<EMPLOYEE>("Name");
		    	return _assignedToDescription.GetDescription(_assignedToEmployee);
		    }
        }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public Csla.NameValueListBase<Int16, string>.NameValuePair WOTypeNameValuePair
        {	
           get
            {
                // A null type or status maps to key 0.
                return NameValueLists.WOTypeList.GetList()[WOTypeNo ?? 0];
            }
            set
            {
              	WOTypeNo = (byte)value.Key;
            }
        }

		[EditorBrowsable(EditorBrowsableState.Advanced)] 
		public Csla.NameValueListBase<Int16, string>.NameValuePair WOStatusNameValuePair
        {	
           get
            {
                return NameValueLists.WOStatusList.GetList()[WOStatusNo ?? 0];
            }
            set
            {
              	WOStatusNo = (byte)value.Key;
            }
        }

	    private LightWeightDescription<WOLocation> _woLocationDescription;

		[EditorBrowsable(EditorBrowsableState.Advanced)] 
		public string WOLocationDescription
        {	
            get
            {
				if (_woLocationDescription == null)
					_woLocationDescription = new LightWeightDescription<WOLocation>("Description");
				return _woLocationDescription.GetDescription(_wOLocationID);
            }
        }

        private LightWeightDescription<INVENTRY> _outputItemDescription;
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        public string OutputItemDescription
        {
		    get
		    {
				if (_outputItemDescription == null)
					_outputItemDescription = new LightWeightDescription<INVENTRY>("Description1");
		    	return _outputItemDescription.GetDescription(_outputItemNumber);
		    }
        }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
        public string PartsCribDescription
        {
            get
            {
                // A null or 0 crib shows an empty description.
                return ((PartsCrib ?? 0) == 0) ? string.Empty : Crib.GetCachedCribDescription(PartsCrib.Value);
            }
        }

        #region WOType Number
        public bool IsWOType(WOTypes type)
        {
            return (WOTypeNo ?? 0) == (byte)type;
        }

        private void OnWOTypeChanged()
        {
            EnforceDefaultStatusSROption();
        }
        #endregion

        #region Status Number
        /// <summary>
        /// Determine if the current status matches the supplied status
        /// </summary>
        public bool IsWOStatus(WOStatus.Statuses status)
        {
            return (byte)status == (_wOStatusNo ?? 0);
        }

        private void OnWOStatusNoChanged()
        {
			// Only client-side changes are treated as user status changes. Changes made on the
			// server by SetStatus do not set the flag.
			if (Csla.ApplicationContext.LogicalExecutionLocation == Csla.ApplicationContext.LogicalExecutionLocations.Client)
			{
				_clientStatusChange = true;

                // Closing with a changed meter reading marks the asset for a run units update on
                // save.
                if (IsWOStatus(WOStatus.Statuses.Closed) &&
                    RunUnits != null && this.AssetObject != null && AssetObject.IsRunUnitsChange(RunUnits.Value))
                {
                    // The closed status has been entered and the runs have been changed so
                    // set the update flag for asset
                    UpdateAssetRunUnits = true;
                }
			}
        }

        internal void OnWOLaborDurationChanged()
        {
            // A labor change on a closed WO re-runs the status rules, which include
            // labor-required-to-close.
            if (IsWOStatus(WOStatus.Statuses.Closed))
            {
                ValidationRules.CheckRules("WOStatusNo");
                if (Csla.ApplicationContext.ExecutionLocation == Csla.ApplicationContext.ExecutionLocations.Client)
                    OnUnknownPropertyChanged();
            }
        }
        #endregion

        #region Run Units
        private static Csla.PropertyInfo<bool> UpdateAssetRunUnitsProperty =
            RegisterProperty<bool>(new Csla.PropertyInfo<bool>("UpdateAssetRunUnits"));
        // If the units on the asset should be updated
        public bool UpdateAssetRunUnits
        {
            get { return GetProperty(UpdateAssetRunUnitsProperty); }
            set { SetProperty(UpdateAssetRunUnitsProperty, value); }
        }

        private void OnRunUnitsChanged()
        {
            // The update flag follows the current run units. It is cleared when they are unset,
            // unchanged, or there is no asset.
            if (RunUnits == null || !this.IsDirtyField("_runUnits") || this.AssetObject == null)
                UpdateAssetRunUnits = false;
            else
                UpdateAssetRunUnits = AssetObject.IsRunUnitsChange(RunUnits.Value);
        }
        #endregion
        #endregion

    #region Factory Methods
        /// <summary>
        /// New WOs start Open and Scheduled, created now by the current user. The due date is
        /// WODueDays ahead, unless that setting is 0 or less.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();

            CreatedByEmployee = EMPLOYEE.GetCurrentUserId();
            DateCreated = DateTimeHelper.CurrentTime;
            WOStatusNo = (byte)WOStatus.Statuses.Open;
            WOTypeNo = (byte)WOTypes.Scheduled;
            if (!WO.AllowWOIDDataEntry)
                _wOID = NEW_WOID;

            int nWODueDays = GlobalSettingsCache.Get<int>("Options", "WODueDays", 7);
            if (nWODueDays > 0)
            {
                DateRequired = DateCreated.Value.AddDays(nWODueDays);
            }

            // Update the hidden values that might be stale
            CacheValue("_wOStatusNo", WOStatusNo);
        }

        /// <summary>
        /// Creates a new work order of type Service Request and sets common/basic values
        /// </summary>
        public static WO CreateNewServiceRequest()
        {
            // The status-per-type view makes the cached values depend on type. Clearing them
            // before changing the type, and MarkClean after, leaves a new service request that is
            // not reported as edited.
            WO srWorkOrder = WO.Create();
            // ClearConcurrencyCache is required since the supporting view has a status per type column
            srWorkOrder.ClearConcurrencyCache();
            srWorkOrder.WOTypeNo = (byte)WOTypes.ServiceRequest;
            srWorkOrder.MarkClean();

            // Update the hidden values that might be stale
            srWorkOrder.CacheValue("_wOStatusNo", srWorkOrder.WOStatusNo);

            return srWorkOrder;
        }

		/// <summary>
		/// Create a service request out of a reservation
		/// </summary>
		/// <param name="context">TransactionContext for create</param>
		/// <param name="woDefNo">WODef to use as template</param>
		/// <param name="assetNo">Asset we are working against</param>
		/// <param name="empId">Current employee</param>
		/// <param name="woType">Type of WO to create</param>
		/// <param name="reservationNo">Reservation #</param>
		public static WO Create(Csla.WORMapper.TransactionContext context, int? woDefNo, int? assetNo, string empId, WOTypes woType, string reasonCode, int? reservationNo, int? woDueDays)
		{
			// woDueDays below 0 or null uses the WODueDays setting, whose default is 7. A value of
			// 0 leaves the due date unset.
			WODef woDef = WODef.Get(woDefNo);
			Asset asset = Asset.Get(assetNo);
			WO wo = Create(context, woDef, asset);

			int nWODueDays = woDueDays >= 0 ?
				woDueDays.Value : GlobalSettingsCache.Get<int>("Options", "WODueDays", 7);
			if  ( nWODueDays != 0 )
				wo.DateRequired = wo.DateCreated.Value.AddDays(nWODueDays);
			wo.WOStatusNo = (byte)WOStatus.Statuses.Open;
			wo.ReasonCode = reasonCode;
   			wo.CreatedByEmployee = empId;
   			wo.WOTypeNo = (byte)woType;

   			InitializeWO(context, wo, woDef, asset);
			wo.ReservationNo = reservationNo;

			// Saved again because the WO was already saved once in Create, before the template
			// rows were attached.
			wo.Update(context);

			return wo;
		}

		/// <summary>
		/// Create a new WorkOrder and save it
		/// </summary>
		/// <param name="context">TransactionContext for the create and save</param>
		/// <param name="woDef">Template to use</param>
		/// <returns>Resulting WO</returns>
		public static WO Create(Csla.WORMapper.TransactionContext context, WODef woDef, Asset asset)
		{
			// Saved right away so the WO has a WONo before InitializeWO inserts task rows against
			// it.
			WO wo = WO.Create();
			wo.Update(context);
			return wo;
		}

		/// <summary>
		/// Initializes a WorkOrder using the given WorkOrder Template, appends links, tasks and taskitems
		/// </summary>
		/// <param name="context">TransactionContext for the update</param>
		/// <param name="woDef">Template to use</param>
		public static void InitializeWO(Csla.WORMapper.TransactionContext context, WO wo, WODef woDef, Asset asset)
		{
			wo.WODefNo = woDef.WODefNo;
			wo.WODescription = woDef.WODefDescription;
			if (string.IsNullOrEmpty(woDef.WODefComment) == false)
			{
				// The template comment is appended on a new line after any existing comment. The
				// result is then cut to the column size.
				if (string.IsNullOrEmpty(wo.WOComment) == false) // DTS 5368
					wo.WOComment += "\r\n";
				else
					wo.WOComment = "";
				wo.WOComment += woDef.WODefComment;	
			}

			wo.WOComment = Csla.WORMapper.DatabaseHelper.LimitTextToColumnSize(typeof(WO), "WOComment", wo.WOComment);

			// DTS 5172
			UserTableInfo.CopyUserFields(woDef, wo);

		    if (asset != null)
		    {
				wo.AssetObject = asset;

                // DTS 5172
                UserTableInfo.CopyUserFields(wo.AssetObject, wo, UserTableInfo.context.fAny, false);

				// Set the asset run units to the current value for this asset
                // DTS 5172 So we can support an override
				wo.RunUnits = asset.AssetRunUnits;
		    }

			int nWONo = wo.WONo;
			System.Diagnostics.Debug.Assert( nWONo > 0 );

			// The template's type replaces the WO type only when the template sets one.
			if ( woDef.WOTypeNo != null )
			{
				wo.WOTypeNo = woDef.WOTypeNo;
			}

			// Append the tasks, task items and links from the WODef
			AppendWODefTasks(context, nWONo, woDef.WODefNo);
			if (GlobalSettingsCache.Get("Options" , "WOAppendLinks" , true))
				AppendWODefLinks(context, nWONo, woDef.WODefNo);

			// Assign the craft on the WO from the WODef or the First task's craft
			if ( string.IsNullOrEmpty(wo.WOCraftCode) )
				wo.WOCraftCode = GetDefaultWODefCraft(woDef.WODefNo);

			if ( wo.WOTypeNo == (byte)WOTypes.Manufacturing )
			{
				// Set the output item number and drawing number
				wo.OutputItemNumber = woDef.OutputItemNumber;
				wo.DrawingNumber = woDef.DrawingNumber;

				// Append the special instructions
				if (string.IsNullOrEmpty(wo.SpecialInstructions) == false)
					wo.SpecialInstructions += "\r\n";
				else
					wo.SpecialInstructions = "";
				wo.SpecialInstructions += woDef.SpecialInstructions;

				// A quantity of 1 or less keeps the template quantities as they are.
				if ( (wo.RequestedQuantity ?? 0) > 1 )
				{
					// Override WODef quantity with value in the WO
					SetWOItemQuantity(context, wo.WONo, wo.RequestedQuantity.Value);
				}
			}

			// Copy the custom field values from the WO Def
			wo.FieldList.CopyValuesFrom(woDef.FieldList.GetValueList());
		}

		/// <summary>
		/// Multiplies each template task item quantity by the WO quantity, for stock items
		/// (ITEMTYPE 0) whose action code issues. Example: a template quantity of 2 and a WO
		/// quantity of 5 give 10. The UPDATE syntax differs per provider.
		/// </summary>
		public static void SetWOItemQuantity(Csla.WORMapper.TransactionContext context, int woNo, int quantity)
		{
			string strUpdate;
			if ( context.Provider == Wilson.ORMapper.Provider.Access )
			{
				strUpdate = string.Format(
					@"UPDATE ((WOTASKITEM WTI INNER JOIN TASKITEM TI ON WTI.TASKITEMNO = TI.TASKITEMNO) INNER JOIN ACTIONCODE ON TI.ACTIONCODE = ACTIONCODE.ACTIONCODE) INNER JOIN INVENTRY ON WTI.ITEMNUMBER = INVENTRY.ITEMNUMBER SET TASKQUANTITY = {0} * TI.TASKITEMQUANTITY " +
					"WHERE WTI.WONO={1} AND ITEMTYPE=0 AND ACTIONCODE.ISSUEOPTION <> 0", quantity, woNo);
			}
			else if ( context.Provider == Wilson.ORMapper.Provider.Odbc || context.Provider == Wilson.ORMapper.Provider.OleDb )
			{
				strUpdate = string.Format(
                    @"UPDATE (SELECT TASKQUANTITY, TASKITEMQUANTITY FROM WOTASKITEM WTI, TASKITEM TI, ACTIONCODE, INVENTRY " +
					"WHERE  WTI.TASKITEMNO = TI.TASKITEMNO AND TI.ACTIONCODE = ACTIONCODE.ACTIONCODE AND WTI.ITEMNUMBER = INVENTRY.ITEMNUMBER AND WTI.WONO={0} AND ITEMTYPE=0 AND ACTIONCODE.ISSUEOPTION <> 0) " +
					"SET TASKQUANTITY = {1} * TASKITEMQUANTITY", woNo, quantity);
			}
			else
			{
				strUpdate = string.Format(
				@"UPDATE WOTASKITEM SET TASKQUANTITY = {0} * TI.TASKITEMQUANTITY FROM ((WOTASKITEM WTI INNER JOIN TASKITEM TI ON WTI.TASKITEMNO = TI.TASKITEMNO) INNER JOIN ACTIONCODE ON TI.ACTIONCODE = ACTIONCODE.ACTIONCODE) INNER JOIN INVENTRY ON WTI.ITEMNUMBER = INVENTRY.ITEMNUMBER " +
				"WHERE WTI.WONO={1} AND ITEMTYPE=0 AND ACTIONCODE.ISSUEOPTION <> 0", quantity, woNo);
			}
			
			context.ExecuteCommand(strUpdate);
		}

		/// <summary>
		/// Appends the Workorder Definition Links to this work order
		/// </summary>
		/// <param name="context">TransactionContext for this process</param>
		/// <param name="woNo">WONo of WO to append Links to</param>
		/// <param name="woDefNo">WODefNo to use as a template to append links from</param>
		public static void AppendWODefLinks(Csla.WORMapper.TransactionContext context, int woNo, int woDefNo)
		{
			// Copies the template's linked files and re-keys them with the WO number and the WO
			// table type.
			string strSQL = string.Format(
				@"INSERT INTO LINKEDFILES (KeyName, Description, FileName, TableType, PrintCodes) SELECT '{0}', Description, FileName, {1}, PrintCodes FROM LINKEDFILES WHERE KEYNAME = '{2}' AND TableType = {3} ",
				woNo, (int)LinkedTableTypes.WorkOrder, woDefNo, (int)LinkedTableTypes.WODef);
			context.ExecuteCommand(strSQL);
		}

		/// <summary>
		/// Determines which craft should be assigned to a WorkOrder based on it's first task
		/// </summary>
		/// <param name="woDefNo">WODefNo to use as lookup for WODefTask</param>
		/// <returns>The task craft code from WODefTask</returns>
		public static string GetDefaultWODefCraft(int woDefNo)
		{
			WODefTask t =
				WODefTask.GetFirst(
					"WODefTask.WODefNo = {0} AND EXISTS(SELECT * FROM TASK WHERE WODEFTASK.TASKNO=TASK.TASKNO AND TASK.CRAFTCODE IS NOT NULL)",
					"TaskSequence, WODefTaskNo", new object[] { woDefNo });
			if ( t != null )
				return t.TaskCraftCode;
			else
				return null;
		}

		/// <summary>
		/// Determines which craft should be assigned to a WorkOrder based on it's first task
		/// </summary>
		/// <param name="WONo">WONo to use as lookup for WOTask</param>
		/// <returns>The task craft code from WOTask</returns>
		public static string GetDefaultWOCraft(long WONo)
		{
			WOTask t =
				WOTask.GetFirst(
				"WOTask.WONo={0} AND CRAFTCODE IS NOT NULL", 
				"WOTaskSequence, WOTaskNo", new object[] { WONo });

			if (t != null)
				return t.TaskCraftCode;
			else
				return null;
		}

		/// <summary>
		/// Appends the Workorder Definition Tasks to this work order
		/// </summary>
		/// <param name="context">TransactionContext for this process</param>
		/// <param name="woNo">WONo of WO to append tasks to</param>
		/// <param name="woDefNo">WODefNo to use as a template to append tasks from</param>
		public static void AppendWODefTasks(Csla.WORMapper.TransactionContext context, int woNo, int woDefNo)
		{
			// WOTASK rows are inserted first because the WOTASKITEM insert joins on WOTASK to pick
			// up the new WoTaskNo values.
			StringBuilder strSQL = new StringBuilder();
			strSQL.AppendFormat(
				@"INSERT INTO WOTASK (WONo, TaskNo, WOTaskSequence) SELECT {0}, TaskNo, TaskSequence FROM WODEFTASK WHERE WODEFNO = {1}",
				woNo, woDefNo);
			context.ExecuteCommand(strSQL.ToString());

			strSQL = new StringBuilder();

				if (context.IsOracleDatabase())
				{
					strSQL.AppendFormat(
						"INSERT INTO WOTASKITEM (WOTaskNo, TaskItemNo, WONo, ItemNumber, TaskQuantity, TaskActionCode) SELECT WoTaskNo, TaskItemNo, WONo, TaskItemNumber, TaskItemQuantity, ActionCode FROM WOTASK, TASK, TASKITEM WHERE WOTASK.TASKNO = TASK.TASKNO AND TASK.TASKNO = TASKITEM.TASKNO AND WOTASK.WONO = {0}",
						woNo);
				}
				else
				{
					strSQL.AppendFormat(
						"INSERT INTO WOTASKITEM (WOTaskNo, TaskItemNo, WONo, ItemNumber, TaskQuantity, TaskActionCode) SELECT WoTaskNo, TaskItemNo, WONo, TaskItemNumber, TaskItemQuantity, ActionCode " +
						"FROM ((WOTASK INNER JOIN TASK ON WOTASK.TASKNO = TASK.TASKNO) INNER JOIN TASKITEM  ON TASK.TASKNO = TASKITEM.TASKNO) WHERE WOTASK.WONO = {0}",
						woNo);
				}
				AppendWODefItems(context, woNo, woDefNo);
				context.ExecuteCommand(strSQL.ToString());
		}

		/// <summary>
		/// Appends the Workorder Definition Items (maintanence items) to this work order
		/// </summary>
		/// <param name="context">TransactionContext for this process</param>
		/// <param name="woNo">WONo of WO to append tasks to</param>
		/// <param name="woDefNo">WODefNo to use as a template to append tasks from</param>
		public static void AppendWODefItems(Csla.WORMapper.TransactionContext context, int woNo, int woDefNo)
		{
			// Copies template items that belong to no task (null or 0 TASKNO) straight onto the
			// WO.
			StringBuilder strSQL = new StringBuilder();
			strSQL.AppendFormat(
				@"INSERT INTO WOTASKITEM (WONo, TaskItemNo, ItemNumber, TaskQuantity, TaskActionCode) SELECT {0}, TaskItemNo, TaskItemNumber, TaskItemQuantity, ActionCode FROM TASKITEM WHERE WODEFNO={1} AND (TASKNO IS NULL OR TASKNO=0)",
				woNo, woDefNo);

			context.ExecuteCommand(strSQL.ToString());
		}
        #endregion

	#region Class Methods

		public WO InitializeFromWODef()
		{
			return TransactionalCommand<InitializeFromWODefCommand, WO>.Execute(this);
		}

		[Serializable()]
		private class InitializeFromWODefCommand : TransactionalCommand<InitializeFromWODefCommand, WO>
		{
			protected override void Execute(Csla.WORMapper.TransactionContext context)
			{
				if (_arg.WODefObject != null)
				{
					InitializeWO(context, _arg, _arg.WODefObject, _arg.AssetObject);
					_arg.Update(context);
				}
			}
		}


	#region Work Order ID
		/// <summary>
		/// Returns true if the Work Order IDs are assinged via the UI otherwise they are generated and incremented in the background
		/// </summary>
		public static bool AllowWOIDDataEntry
		{
			get
			{
				// The WONumberGeneration setting is inverted here. When it is on, IDs are
				// generated and users cannot enter them.
				return !GlobalSettingsCache.Get<bool>("Options", "WONumberGeneration", false);
			}
		}

		/// <summary>
		/// A type-specific ID group is used only when its Default_Keys setting is non-empty.
		/// Otherwise the WO falls back to the preventive group. Type numbers 0 to 3 are checked
		/// here directly.
		/// </summary>
		private string GetWOIDGroup()
		{
			// Determine the type from this object
			string strGroup = WOID_GROUP_SCHEDULED;

			if ( WOTypeNo == 0 )
				return strGroup;

			if ( WOTypeNo == 3 )
				if ( !string.IsNullOrEmpty( GlobalSettingsCache.Get("Default_Keys", WOID_GROUP_MANUFACTURING, string.Empty)))
					return WOID_GROUP_MANUFACTURING;
			if ( WOTypeNo == 2 )
				if ( !string.IsNullOrEmpty( GlobalSettingsCache.Get("Default_Keys", WOID_GROUP_EMERGENCY, string.Empty)))
					return WOID_GROUP_EMERGENCY;
			if ( WOTypeNo == 1 )
				if ( !string.IsNullOrEmpty( GlobalSettingsCache.Get("Default_Keys", WOID_GROUP_SERVICEREQUEST, string.Empty)))
					return WOID_GROUP_SERVICEREQUEST;

			return strGroup;
		}

		private class WOIDGenerator : KeyGeneratorHelper
		{
            public WOIDGenerator(WO wo)
            {
                WorkOrder = wo;
            }

			public WO WorkOrder { get; protected set; }

			protected override string GetKeyGroup<T>()
			{
				return WorkOrder.GetWOIDGroup();
			}

			public override bool KeyValueExists<T>( string key)
			{
				return (WO.Count("WOID={0}", new object[] { key }) > 0);
			}

			/// <summary>
			/// In data entry mode the key is advanced before it is offered, and it is not saved
			/// automatically. OnSelfSaved stores it after the save instead.
			/// </summary>
			public override bool PreIncrementKey
			{
				get { return WO.AllowWOIDDataEntry; }
			}

			public override bool AutoSaveKey
			{
				get { return !WO.AllowWOIDDataEntry; }
			}

		}

		/// <summary>
		/// These group names are also the Default_Keys setting names that turn each group on.
		/// </summary>
		public const string		WOID_GROUP_SCHEDULED = "WOPREVENTIVE";
		public const string		WOID_GROUP_SERVICEREQUEST = "WOSVCREQ";
		public const string		WOID_GROUP_EMERGENCY = "WOEMERGENCY";
		public const string		WOID_GROUP_MANUFACTURING = "WOMANUFACT";


		/// <summary>
		/// With bAdvance false this only proposes an ID. With bAdvance true it also stores the
		/// following value as the next key, which reserves the one just taken.
		/// </summary>
		private void GetNextWOID(bool bAdvance)
		{
            WOIDGenerator generator = new WOIDGenerator(this);
            WOID = generator.GetNextKey<WO>();

			if (bAdvance)
			{
				generator.SetNextKey<WO>(generator.GenerateNextKeyValue(WOID));
			}
		}
		#endregion

	#region Status
        /// <summary>
        /// Updates the WO status with the correct date stamp.
        /// </summary>
        /// <param name="context">TransactionContext for update</param>
        /// <param name="WONo">WONo of the WorkOrder to update</param>
        /// <param name="status">Status to use in update</param>
        /// <param name="EmployeeID">Employee entering the update</param>
        public static void SetStatus(Csla.WORMapper.TransactionContext context, int WONo, WOStatus.Statuses status, string EmployeeID)
        {
			SetStatus(context, WONo, status, EmployeeID, DateTimeHelper.Now);
        }

		/// <summary>
		/// Updates the WO status with the correct date stamp.
		/// </summary>
		/// <param name="context">TransactionContext for update</param>
		/// <param name="WONo">WONo of the WorkOrder to update</param>
		/// <param name="status">Status to use in update</param>
		/// <param name="EmployeeID">Employee entering the update</param>
		public static void SetStatus(Csla.WORMapper.TransactionContext context, int WONo, WOStatus.Statuses status, string EmployeeID, DateTime? date)
		{
			SetStatus(context, WONo, status, EmployeeID, date, string.Empty);
		}

		public static void SetStatus(Csla.WORMapper.TransactionContext context, int WONo, WOStatus.Statuses status, string EmployeeID, DateTime? date, string assignedToEmp)
		{
			SetStatus(context, WONo, status, EmployeeID, date, assignedToEmp, 0);
		}

		/// <summary>
		/// Helper function to set the WO Status
		/// </summary>
		public static void SetStatus(Csla.WORMapper.TransactionContext context, int WONo, WOStatus.Statuses status, string EmployeeID, DateTime? date, string assignedToEmp, Flags flags)
		{
			WO wo = context.GetObject<WO>(WONo);
			if ( wo != null )
				SetStatus(context, wo, (Int16)status, EmployeeID, date, assignedToEmp, flags);
		}

		/// <summary>
		/// Core status change. Returns false when the user lacks permission or a required close
		/// comment is missing. Throws when open labor exists. A status outside 0..8 that matches no
		/// reassignment leaves the WO untouched and also returns false.
		/// </summary>
		public static bool SetStatus(Csla.WORMapper.TransactionContext context, WO wo, Int16 woStatusNo, string employeeId, DateTime? date, string assignedToEmp, Flags flags)
		{
			EMPLOYEE employee = null;
			WODefSchedule sched = null;
            Asset asset = null;
			WOStatus.Statuses status = (WOStatus.Statuses)woStatusNo;
			bool result = false;

			if (wo != null)
			{
				// True only when the requested status differs from the current one. A null current
				// status counts as 0.
				bool isStatus = (byte)woStatusNo != (wo.WOStatusNo ?? 0);

				// Privileged callers and non-interactive sessions skip the permission check, so
				// automatic transitions such as parts-needed can always apply.
				if(isStatus && ((flags & Flags.Priviledged) == 0) && SecurityMgrProxy.SecurityMgr.IsInteractive)
				{
					if( HasStatusChangePermission(wo, (short)woStatusNo, true) == false )
						return false;
				}

				// Runs on a real status change, or on a re-post of the same status when the given
				// employee matches the current assignee ignoring case. Only status numbers 0 to 8
				// are accepted.
				if ( (isStatus || (!String.IsNullOrEmpty(assignedToEmp) && (String.Compare(wo.AssignedToEmployee, assignedToEmp, true) == 0))) && (woStatusNo >= 0 && woStatusNo <= 8))
				{
					// Retreive the WODefSchedule if the WO is being closed
                    asset = Asset.Get(wo.AssetNo);
					// The schedule is looked up before anything is saved. The close steps further
					// down need it even after the WO row changes.
					if( isStatus && status == WOStatus.Statuses.Closed)
					{
						sched = WODefSchedule.GetFirst("WONo = {0}", string.Empty, new object[] { wo.WONo });

						// Refuses quietly with false rather than throwing, so the caller sees the
						// same result as a permission refusal.
						if (string.IsNullOrEmpty(wo.WOCloseComment) && GlobalSettingsCache.Get<bool>("Options", "WORequireCloseComment", false))
						{
							// Comments required to close a vwo
							return false;
						}

						// Check if WO has "open" labor items.
						// This gets a count of labor entries that have a start time but no stop time.
						int cOpenLabors = WOLabor.Count(
							"WONO = {0} AND WOLABORSTARTTIME IS NOT NULL AND WOLABORENDTIME IS NULL AND WOLABORDURATION IS NULL", new object[] { wo.WONo });

						if (cOpenLabors > 0)
						{
							throw new InvalidOperationException(
							    string.Format(Resource.IDS_MSG_WOHASOPENLABORRECORDS, wo.WOID, wo.WONo, cOpenLabors));
						}
					}

					if (isStatus && status == WOStatus.Statuses.Assigned)
					{
						wo.DateAssigned = date;
						// Only fills a missing due date and never moves an existing one. With
						// WODueDays at 7 and an assignment on the 3rd, the due date becomes the
						// 10th.
						if (wo.DateRequired == null)
						{
							int nWODueDays = GlobalSettingsCache.Get<int>("Options", "WODueDays", 7);
							wo.DateRequired = wo.DateAssigned.Value.AddDays(nWODueDays);
						}
					}

					if(!string.IsNullOrEmpty(assignedToEmp))
						employee = EMPLOYEE.Get(assignedToEmp);

					// Status is set before cost, close date and location are applied, so
					// everything saved with the close below sees the new status.
					wo.WOStatusNo = (Byte)woStatusNo;
				    if (employee != null)
                        wo.AssignedToEmployee = assignedToEmp;

					// Copies the asset's current run units once, so later meter changes on the
					// asset do not alter a WO that already has a value.
					if (wo.RunUnits == null && asset != null)
					{
						// Give WO the Run Units value from asset so
						// this is 'sticky'
						wo.RunUnits = asset.AssetRunUnits;
					}

					if (isStatus && status == WOStatus.Statuses.Closed)
					{
					    // The cost is computed without saving (update false) because the wo.Update
					    // call below persists it together with the close.
					    wo.WOCost = ComputeWOCost(context, wo, false);
						wo.DateClosed = DateTimeHelper.CurrentTime;
						// Forces any open location entry to end at the close time. A null employee
						// is passed because no one is recorded as moving the WO.
						wo.RecordWOLocation(context, wo.WOLocationID, null, wo.DateClosed.Value, LocationFlags.ForceCloseOpenLocation, false);
					}
					
					if(employee != null)
						wo.AddEmployee(employee);

					// History is written before the WO is saved, and it is written even when only
					// the assignee was re-posted.
					RecordStatusHistory(context, wo.WONo, woStatusNo, employeeId, date);
					wo.Update(context);

					if(sched != null)
					{
						// Unlinks the schedule from this WO so the next preventive WO can be
						// generated from it.
						sched.WONo = null;

                        // With WOSchedReset on, the schedule restarts from its planned next date,
                        // and any one-off overrides are discarded.
                        if (GlobalSettingsCache.Get<bool>("Options", "WOSchedReset", false))
                        {
                            sched.BaseDate = sched.NextWODate;
                            sched.OverrideNextWODate = null;
                            sched.OverrideNextRunUnits = null;

                            if (sched.NextRunUnits != null)
                            {
                                // Set everything to current values so interval can calc the next wo
                                sched.BaseRunUnits = sched.NextRunUnits;
                                sched.LastRunUnits = sched.NextRunUnits;
                            }
                            else
                            {
                                sched.LastRunUnits = null;
                            }
                        }

						// A floating schedule counts from the actual close date and meter reading,
						// not from the planned date.
						if(sched.FloatSchedule)
						{
							sched.BaseDate = wo.DateClosed;
							if (wo.RunUnits != null)
                                sched.BaseRunUnits = wo.RunUnits;
						}

						sched.LastWODate = wo.DateClosed;
						// Cleared so RecalculateSchedule computes a fresh date instead of keeping
						// the old one.
						sched.NextWODate = null;
						WO.RecalculateSchedule(sched);
						sched.Update(context);
					}

					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Sets the status of the WO depending on what lines are left open on the WO
		/// </summary>
		/// <remarks> This should be called when a reserveable item is received</remarks>
		/// <param name="transaction">TransactionContext for update</param>
		internal static void CheckPartRequirements(Csla.WORMapper.TransactionContext transaction, int WONo)
		{
			WO wo = transaction.GetObject<WO>(WONo);
			if (wo != null)
				wo.CheckPartRequirements(transaction);
		}

		/// <summary>
		/// Sets the status of the WO depending on what lines are left open on the WO
		/// </summary>
		/// <remarks> This should be called when a reserveable item is received</remarks>
		/// <param name="transaction">TransactionContext for update</param>
		internal void CheckPartRequirements(Csla.WORMapper.TransactionContext transaction)
		{
			// Pending orders are checked first. Open PO lines are counted only when there are no
			// pending orders, because either one alone is enough to keep the WO in PartsNeeded.
			int count = 0;
			int podCount = 0;

			count = PendingOrder.Count("WONO = {0}", new object[] { WONo });
			System.Diagnostics.Debug.WriteLine(string.Format("WO {0} has {1} pending items", WONo, count));

			if (count == 0)
			{
				podCount = PODETAIL.Count("WONO = {0} AND RECEIVED IS NULL", new object[] { WONo });
				System.Diagnostics.Debug.WriteLine(string.Format("WO {0} has {1} open PODetail items", WONo, podCount));
			}

			if ((podCount + count) > 0)
			{
				if ( !IsWOStatus(WOStatus.Statuses.PartsNeeded) )
				{
					WO.SetStatus(transaction, this, (short)WOStatus.Statuses.PartsNeeded, null, DateTimeHelper.Now, null, Flags.Priviledged);
				}
			}
			else
			{
				// Leaves PartsNeeded for Assigned when there is an assignee, and for Open
				// otherwise. Both moves are privileged, so no user permission is needed.
				if (IsWOStatus(WOStatus.Statuses.PartsNeeded))
				{
					WO.SetStatus
						(transaction
						 , this
						 , string.IsNullOrEmpty(AssignedToEmployee) ? (short)WOStatus.Statuses.Open : (short)WOStatus.Statuses.Assigned
						 , null
						 , DateTimeHelper.Now
						 , null
                          ,
                            Flags.Priviledged
						 );
				}
			}
		}


		/// <summary>
		/// Saves the WO only when a crew member was actually added.
		/// </summary>
		public static bool AddEmployee(Csla.WORMapper.TransactionContext context, WO r, EMPLOYEE assignedToEmployee)
		{
			bool bResult = r.AddEmployee(assignedToEmployee);
			if (bResult)
				r.Update(context);
			return bResult;
		}

		/// <summary>
		/// Adds a labor row for the employee unless one already exists for that employee. Returns
		/// false when one already exists.
		/// </summary>
		public bool AddEmployee(EMPLOYEE assignedToEmployee)
		{
			bool ret = false;

			WO r = this;
			if (null == (from x in r.WOLaborList
				where assignedToEmployee.Id == x.WOLaborEmployeeID
				select x).FirstOrDefault())
			{
				// By default select an existing craft
				string strcraft = string.Empty;
				// The default craft is the employee's craft that sorts first alphabetically. It is
				// also copied onto the WO when the WO has none.
				if (assignedToEmployee.EmployeeCraftList.Count > 0)
					strcraft = assignedToEmployee.EmployeeCraftList.OrderBy(x => x.CraftCode).First().CraftCode;
				if (string.IsNullOrEmpty(r.WOCraftCode) && assignedToEmployee.EmployeeCraftList.Count > 0)
					r.WOCraftCode = strcraft;

				if ( string.IsNullOrEmpty(r.AssignedToEmployee))
				{
					r.AssignedToEmployee = assignedToEmployee.Id;
				}

				// When the employee also holds the WO's craft, the WO's craft is used for the
				// labor row instead of the default.
				if (!String.IsNullOrEmpty(r.WOCraftCode) && !r.WOCraftCode.Equals(strcraft))
				{
					if(null != (from x in assignedToEmployee.EmployeeCraftList where x.CraftCode == r.WOCraftCode select x).FirstOrDefault())
						strcraft = r.WOCraftCode;
				}

				WOLabor wl = WOLabor.CreateChild();
				wl.WONo = r.WONo;
				wl.WOLaborEmployeeID = assignedToEmployee.Id;
				wl.WOLaborDate = DateTimeHelper.CurrentTime;
				wl.WOLaborCraftCode = strcraft;
				// The employee's own rate takes precedence. Otherwise the craft's hourly rate is
				// used. With neither, the rate is left unset.
				if (assignedToEmployee.EmployeeLaborRate.HasValue)
				{
					wl.WOLaborRate = assignedToEmployee.EmployeeLaborRate;
				}
				else
				{
					CraftCode cc = CraftCode.CraftCodeCache.ReadCache(strcraft);
					if (cc != null)
						wl.WOLaborRate = cc.CraftHourlyRate;
				}
				r.WOLaborList.Add(wl);

				ret = true;
			}

			return ret;
		}
	#endregion

	#region Tasks
		/// <summary>
		/// Attempt to append a task id to the task list
		/// </summary>
		/// <param name="taskID">TaskID to append</param>
		/// <returns>WOTask object if successfull, otherwise null</returns>
		public WOTask AppendTaskID(String taskID)
		{
			// A task already on the WO, matched case-insensitively, is returned without adding a
			// duplicate.
			WOTask newWOTask = (from x in WOTaskList
				where String.Equals(x.TaskID, taskID, StringComparison.CurrentCultureIgnoreCase)
				select x).FirstOrDefault();

			if (newWOTask == null)
			{
				// Tries an active task with this TaskID first. If none matches and the text is
				// numeric, it is then tried as a TaskNo.
				Task task = Task.GetFirst("TASKID={0} AND (TASKINACTIVE IS NULL OR TASKINACTIVE=0)", string.Empty, new object[] { taskID });
				if (task == null)
				{
					int nTaskNo;
					if ( int.TryParse(taskID, out nTaskNo) )
						task = Task.Get(nTaskNo);
				}

				if (task != null)
				{
					int nSequence = 1;
					if ( WOTaskList.Count > 0 )
						nSequence = WOTaskList.Max(x => ((ISequence)x).Sequence) + 1;
					newWOTask = WOTaskList.AddNew();
					newWOTask.TaskNo = task.TaskNo;
					((ISequence)newWOTask).Sequence = nSequence;
				}
			}

			return newWOTask;
		}

		/// <summary>
		/// Removes a task and its task items from the WO if no labor has been recorded against the task
		/// </summary>
		/// <param name="WOTaskNo">WOTaskNo of the task to remove</param>
		/// <returns>True if the task was removed</returns>
		public bool RemoveTask(int WOTaskNo)
		{
			// A task that already has labor recorded is kept. Returns false in that case.
			WOLabor labor = WOLaborList.FirstOrDefault(x => x.WOTaskNo == WOTaskNo);
			if (labor == null)
			{
				// Walks backwards so removing an entry does not skip the next one.
				for (int i = WOTaskList.Count - 1; i >= 0; i--)
				{
					if (WOTaskList[i].WOTaskNo == WOTaskNo)
						WOTaskList.RemoveAt(i);
				}

				for (int i = WOTaskItemList.Count - 1; i >= 0; i--)
				{
					if (WOTaskItemList[i].WOTaskNo == WOTaskNo)
						WOTaskItemList.RemoveAt(i);
				}
				return true;
			}
			else
				return false;
		}
		#endregion

	#region Locations

		/// <summary>
		/// ForceCloseOpenLocation is passed when a WO closes.
		/// </summary>
		[Flags()]
		public enum LocationFlags : int
		{
			None = 0,
			ForceHistoryUpdate = 0x01,
			ForceCloseOpenLocation = 0x02
		}

		/// <summary>
		/// Records a location arrival for the WO.  This also tracks WO location history and timestamps.
		/// </summary> 
		/// <param name="context">TransactionContext to use</param>
		/// <param name="locationId">Location of WorkOrder</param>
		/// <param name="employeeId">Employee responsible for the WO being here</param>
		/// <param name="recordTime">The current datetime</param>
		/// <param name="flags">A mask from the LocationFlags enum</param>
		/// <param name="forceUpdate">Forces an update of the WO itself to the database (usually to save WOLocationID)</param>
		public void RecordWOLocation(Csla.WORMapper.TransactionContext context, string locationId, string employeeId,
			DateTime recordTime, LocationFlags flags, bool forceUpdate)
		{
			// The field is set before the comparison, so the test below compares the new location
			// with the latest history entry.
			WOLocationID = locationId;

			bool bRecordLocationChange = true;
			// Only add another location history if the location has actually changed, otherwise just update the WOLocationID in case it wasn't already set)
			if (WOLocationHistoryList.Count > 0)
			{
				WOLocationHistory wlh = this.WOLocationHistoryList[this.WOLocationHistoryList.Count - 1];
				if (String.Equals(this.WOLocationID, wlh.WOLocationId) && !wlh.WOLocationEndTime.HasValue)
					bRecordLocationChange = false;
			}

			if (bRecordLocationChange)
			{
				// Mark an end to all unfinished locations
				foreach (WOLocationHistory wlh in WOLocationHistoryList)
				{
					if (!wlh.WOLocationEndTime.HasValue)
						wlh.WOLocationEndTime = recordTime;
				}

				// A WOLocation of NULL means the WO is finish due to one reason or another
				if (!string.IsNullOrEmpty(locationId) && (bRecordLocationChange || (flags & LocationFlags.ForceHistoryUpdate) != 0))
				{
					// Add this location to the history list
					WOLocationHistory wlhEntry = WOLocationHistoryList.AddNew();
					wlhEntry.WOLocationId = this.WOLocationID;
					if (!string.IsNullOrEmpty(employeeId))
					    wlhEntry.WOEmployeeId = employeeId;
					wlhEntry.WOLocationStartTime = recordTime;
				}
			}
			// Leave forceUpdate false when the WO will be saved later anyway, for example from
			// OnSave.
			if (forceUpdate)    // don't need the overhead if we are saving anyway at some point
				Update(context);
		}
		#endregion

	#region Status History
		/// <summary>
		/// Record a status change in status history along with employee and timing information.
		/// </summary>
		/// <param name="context">TransactionContext for update</param>
		/// <param name="woNo">WO.WONo to use for record</param>
		/// <param name="woStatus">WO.WOStatusNo to use for record</param>
		/// <param name="employeeId">EMPLOYEE.ID to use for record</param>
		/// <param name="date">Rough time of event to record</param>
		public static void RecordStatusHistory(Csla.WORMapper.TransactionContext context, int woNo, int woStatus, string employeeId, DateTime? date)
		{
			string empId;

			// With no employee given, the current user is recorded.
			if (string.IsNullOrEmpty(employeeId))
			{
				empId = EMPLOYEE.GetCurrentUserId();
			}
			else
				empId = employeeId;

			WOStatusHistory wsh = WOStatusHistory.Create();
			wsh.WONo = woNo;
			wsh.WOStatusNo = (byte)woStatus;
			wsh.WOEmployeeID = empId;
			wsh.WOStatusDate = date;
			wsh.Update(context);
		}
		#endregion

	#region Schedule

		/// <summary>
		/// Calculate the next maintenance date based on the given interval
		/// </summary>
		public static void RecalculateSchedule(WODefSchedule r)
		{
			RecalculateSchedule(r, -1);
		}

		/// <summary>
		/// Calculate the next maintenance date based on the given interval
		/// </summary>
		public static void RecalculateSchedule(WODefSchedule r, int currentUnits)
		{
			// Always at least tick off the next date
			r.NextWODate = null;

			// If the base date is not set then we are starting our schedule
			if ( r.BaseDate == null )
			{
				if ( r.LastWODate == null )
					r.BaseDate =  DateTimeHelper.CurrentTime; // today is our base date since first time
				else
					r.BaseDate = r.LastWODate; // WODefLast was closed
			}

			// Set next date override takes precendence
			if (r.OverrideNextWODate != null)
				r.NextWODate = r.OverrideNextWODate;
			else
			{
				// If the interval is defined we can compute the next date in the sequence
				if ( r.IntervalType != null )
				{
					if ( r.IntervalType == (byte)WO.IntervalTypes.Meter )
					{
						RecalcRunUnits(r, currentUnits);
					}
					else
					{
                        // Calculate the next WO date based on interval type
						DateTime baseDate = r.BaseDate.Value;
						DateTime? nextDate;
						bool bCalc = CalcNextDate(baseDate, (WO.IntervalTypes)r.IntervalType.Value, r.Interval ?? 0, out nextDate);

                        // Calculate the next WO date until it is after the last WO date
						if (bCalc && r.LastWODate != null)
						{
							// Steps forward by the interval until the date is not before the last
							// WO date, so a long-idle schedule does not propose dates in the past.
							// The loop stops after 1000 steps. Example: 7 days from Mar 1 with the
							// last WO on Mar 20 gives Mar 8, then Mar 15, then Mar 22.
							for (int i = 0; 
								bCalc && ((nextDate.Value < r.LastWODate.Value) && (++i < 1000)); 
								bCalc = CalcNextDate(baseDate, (WO.IntervalTypes)r.IntervalType.Value, r.Interval ?? 0, out nextDate))
							{
								baseDate = nextDate.Value;
							}
						}

                        // Calculate the next WO run units due
						if (r.RunUnitsInterval != null)
						{
							RecalcRunUnits(r, currentUnits);

                            // If no date was set by the run units or the calculated date is before it
                            //  then use the calculated date because it is more restrictive
                            if (bCalc && (r.NextWODate == null || nextDate.Value < r.NextWODate.Value))
								r.NextWODate = nextDate;
						}
						else if ( bCalc )
							r.NextWODate = nextDate;
						else
							r.NextWODate = null;
					}
				}
            }
        }

        /// <summary>
        /// Returns false, leaving nextDate null, when interval is 0 or negative, or when the
        /// interval type has no calendar rule (Meter, Once, OnRequest).
        /// </summary>
        public static bool CalcNextDate(DateTime baseDate, WO.IntervalTypes intervalType, int interval, out DateTime? nextDate)
        {
            nextDate = null;
            bool bCalc = true;

            if (interval <= 0)
                return false;

            switch(intervalType)
            {
                case WO.IntervalTypes.Days:
                    nextDate = baseDate.AddDays(interval);
                    break;
                case WO.IntervalTypes.Months:
                    nextDate = baseDate.AddMonths(interval);
                    break;
                case WO.IntervalTypes.Years:
                    nextDate = baseDate.AddYears(interval);
                    break;
                case WO.IntervalTypes.Weeks:
                    // Weeks are counted as days. An interval of 3 gives a date 21 days later.
                    nextDate = baseDate.AddDays(interval * 7);
                    break;
                // Semimonthly moves to the 15th when the base day is before the 15th, and
                // otherwise to the 1st of the following month. The interval value is ignored.
                // Examples: Jan 10 gives Jan 15, Jan 20 gives Feb 1, Dec 15 gives Jan 1 of the
                // next year.
                case WO.IntervalTypes.Semimonthly:
                    {
                        // Semimonthly should go from 1-15 and 15-31 skipping feb in most cases
                        int day = baseDate.Day;
                        int month = baseDate.Month;
                        int year = baseDate.Year;
                        int nextDay;

                        if( day < 15)
                            nextDay = 15;
                        else
                        {
                            ++month;
                            if( month == 13 )
                            {
                                ++year;
                                month = 1;           
                            }
                            nextDay = 1;
                        }
                        nextDate = new DateTime(year, month, nextDay);
                    }
                    break;
                default:
                    bCalc = false;
                    break;
            }

            return bCalc;
        }
		#endregion

        #region RunUnits
		public static void RebuildWOReservations()
		{
			TransactionalCommand<RebuildWOReservationsCommand, object>.Execute(null);
		}

		[Serializable()]
		private class RebuildWOReservationsCommand : TransactionalCommand<RebuildWOReservationsCommand, object>
		{
			protected override void Execute(Csla.WORMapper.TransactionContext context)
			{
				WO.RebuildWOReservations(context);
			}
		}

		/// <summary>
		/// Logs when no maintenance crib is set, but continues. The stored procedure runs first,
		/// then reservation lines without a bin receive one.
		/// </summary>
		internal static void RebuildWOReservations(Csla.WORMapper.TransactionContext context)
		{
			DateTime now = DateTimeHelper.Now;
			int maintCrib = GlobalSettingsCache.Get("Purchasing", "MaintenanceCrib", 0);
			if (maintCrib == 0)
			{
				// Should be set in the System Options->Purchasing Default Crib
				EventLog.LogAnEvent(Resource.IDS_MAINTENANCECRIBNOTSET, EventLogTypes.Medium, Resource.IDS_PURCHASING,
				                    string.Empty);
			}

			// We first need to reset any default binned items to use the maintance crib for auto-issue
			ExecuteBuildWOReservations(context);

			// Could be a problem if reservation detail doesn't have a valid station record, but we 
			// need to set the reservation crib/binto the maintenance crib in this case for the auto-issue
			// Build a list of items for which a bin will have to be assigned. Those will require stations.
			int intLeadTime = GlobalSettingsCache.Get("Purchasing", "LeadTime", 7);

			WORMapperBusinessListBase<ReservationDetail> rdl = ReservationDetail.GetList(
				"RESERVATIONCRIBBIN IS NULL AND RESERVATIONCRIB IS NOT NULL "
				+ "AND RESERVATIONNO IN (SELECT RESERVATIONNO FROM RESERVATION WHERE RESERVATIONTYPE = "
				+ (int)Reservation.ReservationTypes.System + " AND RESERVATIONSTATUS = " + (int)ReservationStatus.Statuses.Open +
				") ");

			foreach (ReservationDetail rd in rdl)
			{
				// Search for a station with the same item and grab the first that matches
				string strBin = rd.ReservationItemNumber;

				STATION s =
					STATION.GetFirst("Crib={0} AND Item={1} AND  (BinType IS NULL OR BinType <> 1) ", "CribBin",
							new object[] { rd.ReservationCrib, rd.ReservationItemNumber });

				string CribBin;
				if (s != null)
				{
					CribBin = s.CribBin;
				}
				else
				{
					s = STATION.GetFirst("Crib={0} AND Bin={1}", "CribBin", new object[] { rd.ReservationCrib, strBin });
					if (s != null)
					{
						// A station with this bin name but a different item counts as a match. Its
						// CribBin is used.
						if (String.Compare(s.Item, rd.ReservationItemNumber, true) != 0)
						{
							CribBin = s.CribBin;
						}
						else
						{
							// We found an unusable match. Next bin number to try would be xxx00x
							if (strBin.Length < 11)
								strBin = strBin + "00";
							else if (strBin.Length == 11)
								strBin = strBin + "0";
							s = STATION.GetFirst("Crib={0} AND Bin={1}", "CribBin", new object[] { rd.ReservationCrib, strBin });
							while (s != null)
							{
								strBin = KeyGenerator.GenerateNextKeyValue(strBin);
								s = STATION.GetFirst("Crib={0} AND Bin={1}", "CribBin", new object[] { rd.ReservationCrib, strBin });
							}
							// The crib is padded to two digits. Example: crib 3 and bin ABC00 give
							// "03-ABC00". The result is cut to 15 characters.
							CribBin = string.Format("{0:00}-{1}", rd.ReservationCrib, strBin);
							if (CribBin.Length > 15) CribBin = CribBin.Substring(0, 15);

							s = STATION.Create();
							s.CribBin = CribBin;
							s.Crib = rd.ReservationCrib;
							s.Bin = strBin;
							s.Item = rd.ReservationItemNumber;
							s.AvgLeadTime = intLeadTime;
							s.MaxLeadTime = intLeadTime;
							s.BinQuantity = 0;
							s.Quantity = 0;
							s.CountType = 1;
							s.Comments = "WO System Generated " + DateTimeHelper.Now.ToString("MM/dd/yy");
							// An invalid new station is logged, and that reservation line is
							// skipped with no bin.
							if (!s.IsValid)
							{
								EventLog.LogAnEvent("Could not auto-generate bin for reservation detail #{0}", EventLogTypes.High,
								                    "RebuildWOReservations", rd.ReservationDetailNo.ToString(), rd.ReservationDetailNo);
								continue;
							}
							s.Update(context);
						}
					}
					else
					{
						CribBin = string.Format("{0:00}-{1}", rd.ReservationCrib, strBin);
						if (CribBin.Length > 15) CribBin = CribBin.Substring(0, 15);

						s = STATION.Create();
						s.CribBin = CribBin;
						s.Crib = rd.ReservationCrib;
						s.Bin = strBin;
						s.Item = rd.ReservationItemNumber;
						s.AvgLeadTime = intLeadTime;
						s.MaxLeadTime = intLeadTime;
						s.BinQuantity = 0;
						s.Quantity = 0;
						s.CountType = 1;
						s.Comments = "WO System Generated " + DateTimeHelper.Now.ToString("MM/dd/yy");
						if (!s.IsValid)
						{
							EventLog.LogAnEvent(
								"Could not auto-generate bin for reservation detail #{0}", EventLogTypes.High, "RebuildWOReservations",
								rd.ReservationDetailNo.ToString(), rd.ReservationDetailNo);
							continue;
						}
						s.Update(context);
					}
				}
				rd.ReservationCribBin = CribBin;
				rd.Update(context);
			}
		}

		/// <remarks>This is required to be executed in client side transaction</remarks>
		internal static void ExecuteBuildWOReservations(Csla.WORMapper.TransactionContext context)
		{
			// The procedure exists only for Oracle and SQL Server. Other providers run nothing
			// here.
			if ( context.IsOracleDatabase() )
			{
				context.ExecuteCommand("CALL BUILDWORESERVATIONS()");
			}
			else if ( context.IsSQLDatabase() )
			{
				context.ExecuteCommand("exec BUILDWORESERVATIONS");
			}
        }

        /// <summary>
        /// Check the units and make sure the next WO date is set (i.e. not in the past)
        /// </summary>
        /// <remarks>
        /// This is required so the "current" UI will always display the next WO to do if a 
        /// maintenance task was skipped</remarks>
        public static void CheckRunUnits(Csla.WORMapper.TransactionContext context)
        {
            string sql = string.Empty;
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                sql = "UPDATE (SELECT NextWODate DATE1 FROM WODEFSCHEDULE, ASSET WHERE WODEFSCHEDULE.ASSETNO = ASSET.ASSETNO " +
                "AND (WODEFSCHEDULEINACTIVE IS NULL OR WODEFSCHEDULEINACTIVE = 0) AND WONo IS NULL AND OverrideNextWODate IS NULL AND NextWODate IS NULL " +
                "AND INTERVALTYPE = 5 AND ASSET.ASSETRUNUNITS >= WODEFSCHEDULE.NEXTRUNUNITS) SET DATE1 = {0}";
            else if (DatabaseHelper.GetProvider().Provider == Wilson.ORMapper.Provider.Access)
                sql = "UPDATE WODEFSCHEDULE INNER JOIN ASSET ON WODEFSCHEDULE.ASSETNO = ASSET.ASSETNO SET NextWODate = {0} " +
                "WHERE (WODEFSCHEDULEINACTIVE IS NULL OR WODEFSCHEDULEINACTIVE = 0) AND WONo IS NULL AND OverrideNextWODate IS NULL AND NextWODate IS NULL " +
                "AND INTERVALTYPE = 5 AND ASSET.ASSETRUNUNITS >= WODEFSCHEDULE.NEXTRUNUNITS ";
            else
                sql = "UPDATE WODEFSCHEDULE SET NextWODate = {0} FROM WODEFSCHEDULE INNER JOIN ASSET ON WODEFSCHEDULE.ASSETNO = ASSET.ASSETNO " +
                "WHERE (WODEFSCHEDULEINACTIVE IS NULL OR WODEFSCHEDULEINACTIVE = 0) AND WONo IS NULL AND OverrideNextWODate IS NULL AND NextWODate IS NULL " +
                "AND INTERVALTYPE = 5 AND ASSET.ASSETRUNUNITS >= WODEFSCHEDULE.NEXTRUNUNITS ";

            context.ExecuteCommand<WODefSchedule>(sql, DateTimeHelper.Today);
        }

        /// <summary>
        /// Check the units and make sure the next WO date is set (i.e. not in the past)
        /// </summary>
        /// <remarks>
        /// This is required so the "current" UI will always display the next WO to do if a 
        /// maintenance task was skipped</remarks>
        public static void CheckRunUnits()
        {
            TransactionalCommand<CheckRunUnitsCommand , string>.Execute(string.Empty);
        }

        [Serializable()]
        private class CheckRunUnitsCommand : TransactionalCommand<CheckRunUnitsCommand, string>
		{
			protected override void Execute(Csla.WORMapper.TransactionContext context)
			{
				WO.CheckRunUnits(context);
			}
		}

		/// <summary>
		/// Determine when the next maintenance window is open for a WO based on usage units.
		/// </summary>
		/// <param name="r">WODefSchedule row to check</param>
		public static void RecalcRunUnits(WODefSchedule r, int currentUnits)
		{
			// DTS 5630
			int assetRunUnits = currentUnits;
			// -1 marks "no reading". It stays -1 when the asset is missing or has no units, and
			// then no date is forced.
			if (assetRunUnits == -1)
			{
				if (r.AssetObject != null)
					assetRunUnits = r.AssetObject.AssetRunUnits ?? -1;
			}

			// If the base units are not set, copy the last calculated units
			if (r.BaseRunUnits == null)
			{
				// With no base and no last units, the base takes the value passed in. That value
				// can be -1.
				if (r.LastRunUnits != null)
					r.BaseRunUnits = r.LastRunUnits;
				else
					r.BaseRunUnits = currentUnits;
			}

			// Next units are either override next units or the base + units
			if ( r.RunUnitsInterval != null )
			{
				if ( r.OverrideNextRunUnits != null )
					r.NextRunUnits = r.OverrideNextRunUnits;
				else
					r.NextRunUnits = r.RunUnitsInterval.Value + (r.BaseRunUnits ?? 0);

				// If the next assetRunUnits are in the past, then the date should be set for creation
				if ( r.OverrideNextWODate == null && assetRunUnits != -1
                    && r.NextRunUnits != null && assetRunUnits >= r.NextRunUnits.Value)
				{
					// We have gone over our units, set date for backlog reporting
					DateTime date = DateTimeHelper.CurrentDate;
					// A date already set to today or earlier is kept. A later date is pulled back
					// to today.
					if ( r.NextWODate == null || r.NextWODate.Value > date)
						r.NextWODate = date;
				}
			}
		}
		#endregion

        #region WO Cost
        /// <summary>
        /// Computes the cost for a work order
        /// </summary>
        /// <param name="context">TransactionContext to perform this calcualtion</param>
        /// <param name="WONo">WO.WONo to use as base for computation</param>
        /// <returns>Computed cost value</returns>
        public static decimal ComputeWOCost(Csla.WORMapper.TransactionContext context, int WONo)
		{
			// An unknown WONo returns 0 and saves nothing.
			WO wo = context.GetObject<WO>(WONo);
			if ( wo == null )
				return 0;
			else
				return ComputeWOCost(context, wo, true);
		}

        /// <summary>
        /// Computes the cost for a work order
        /// </summary>
        /// <param name="context">TransactionContext to perform this calcualtion</param>
        /// <param name="wo">WO to use as base for computation</param>
        /// <param name="update">Save this cost estimate to the WO record as well</param>
        /// <returns>Computed cost value</returns>
        public static decimal ComputeWOCost(Csla.WORMapper.TransactionContext context, WO wo, bool update)
        {
			// A cost override replaces the whole sum. The total is issue-type transactions, plus
			// labor, plus invoice-payment PO lines not yet binned, plus the additional cost.
			// Example: 100 + 50 + 20 + 5 = 175.
			decimal transCosts = 0.0M;
			decimal labCosts = 0.0M;
			decimal poProcessCosts = 0.0M;

			decimal total = 0.0M;

			// If cost over-ride is in place in the WO then assign new non-zero WO costs.
			if(wo.WOCostOvr != null) 
			{
				total = (decimal)wo.WOCostOvr;
			}
			else
			{
				// Transaction inventory costs
				transCosts = Csla.WORMapper.WORMapperBusinessBase<TRANS>.Sum<decimal>("COST", "WONO = {0} AND TRANS.TYPEDESCRIPTION IN ('ISSRT', 'ISSUE', 'CANCL', 'RETN')", wo.WONo);

				// Labor costs
				labCosts = Csla.WORMapper.WORMapperBusinessBase<WOLabor>.Sum<decimal>("WOLABORCOST", "WONO = {0}", wo.WONo);  

				// Add in the deferred cost for ordered items that haven't been marked as Received
				// and 'Paid for'. Won't be in TRANS.TOTALCOST if no reservation yet.
				poProcessCosts = Csla.WORMapper.WORMapperBusinessBase<PODETAIL>.Sum<decimal>("COST * QUANTITY", "CRIBBIN IS NULL AND WONO = {0} AND TYPE = {1}",  wo.WONo, (int)PO.PaymentMethod.InvoicePayment);

				total = transCosts + labCosts + poProcessCosts +  (wo.WOAdditionalCost ?? 0.00M);
			}

			if ( update )
			{
				wo.WOCost = total;
				wo.Update(context);
			}

			return total;
		}

		/// <summary>
		/// This function sums all the relevant cost data from TRANS and WOLABOR and supplies the total as WO.WOCOST.
		/// </summary>
		public WO ComputeWOCost()
        {
			return TransactionalCommand<ComputeWOCostCommand, WO>.Execute(this);
		}

		[Serializable()]
		private class ComputeWOCostCommand : TransactionalCommand<ComputeWOCostCommand,WO>
		{
			protected override void Execute(Csla.WORMapper.TransactionContext context)
			{
				WO.ComputeWOCost(context, _arg, true);
			}
		}

		#endregion

	#region Miscelaneous Methods

		/// <summary>
		/// Determine if the current user has permission to change the WO status
		/// </summary>
		/// <param name="wo">WO being changed</param>
		/// <param name="woStatusNo">Status to change to</param>
		/// <returns>True if the user has permissions to change the status</returns>
		public static bool HasStatusChangePermission(WO wo, short? woStatusNo, bool displayMsg)
		{
			bool allowWOStatusUpdate = false;
			bool serviceReqStatusChange = GlobalSettingsCache.Get("Options", "NewServiceRequestStatus", false);
            bool allowWOTypeChange = false;
            WOStatus.Statuses status = (WOStatus.Statuses)woStatusNo.GetValueOrDefault();

            // DTS 4657
            allowWOTypeChange = HasStatusChangePermissionForType(wo.WOTypeNameValuePair.Key);
            // A null target status checks only the type permission.
            if (!woStatusNo.HasValue)
            {
                allowWOStatusUpdate = allowWOTypeChange;
            }
            else
            {
                if (allowWOTypeChange)
                {
                    switch (status)
                    {
                        case WOStatus.Statuses.Assigned:
                            allowWOStatusUpdate = SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Work Order:Assign");
                            break;
                        case WOStatus.Statuses.Closed:
                            allowWOStatusUpdate = SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Work Order:Close");
                            break;
                        case WOStatus.Statuses.Deferred:
                            allowWOStatusUpdate = SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Work Order:Defer");
                            break;
                        default:
                            if (SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Work Order:Status"))
                                allowWOStatusUpdate = true;
                            else if (wo.WOStatusNo == null && (status == WOStatus.Statuses.Requested || !(status != WOStatus.Statuses.Open || serviceReqStatusChange)))
                                allowWOStatusUpdate = true;
                            else
                                allowWOStatusUpdate = SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Work Order:Status");
                            break;
                    }
                }
                else if (wo.WOStatusNo == null && (
                    status == WOStatus.Statuses.Requested || (status == WOStatus.Statuses.Open && (!serviceReqStatusChange || wo.WOTypeNameValuePair.Key != (byte)WOTypes.ServiceRequest))))
                    allowWOStatusUpdate = true;
            }

			return allowWOStatusUpdate;
		}

        /// <summary>
        /// Determine if the user has permission to change the WO status
        /// </summary>
        /// <param name="woTypeNo">WOType_No to check for permissions</param>
        /// <returns>True if the user has permissions to change the status</returns>
        public static bool HasStatusChangePermissionForType(short woTypeNo)
        {
            // Check user access for changing status of this type of WO
            string securityObject = string.Format("Work Order Type:{0} - Change Status", NameValueLists.WOTypeList.GetDescription(woTypeNo));
            return SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Work Order:Status") &&
                SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo(securityObject);
        }

        public static bool HasAddPermissionForType(short woTypeNo)
        {
            // Check user access for adding this type of WO
            string securityObject = string.Format("Work Order Type:{0} - Add", NameValueLists.WOTypeList.GetDescription(woTypeNo));
            return SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo(securityObject);
        }


        public static SQLFilterBuilder GetAssignedEmployeeFilter(string woNo)
        {
            int no;

            if (int.TryParse(woNo, out no))
                return GetAssignedEmployeeFilter(no);
            else
                throw new Exception("A WO Number could not be parsed from input text");
        }

		/// <summary>
		/// Returns a filter for the supplement employee object in order to return employees who are
		/// assigned to the WONo
		/// </summary>
		/// <param name="woNo">WONo to lookup in sql command</param>
		/// <returns>SQL filter to be used in the supplement employee</returns>
		public static SQLFilterBuilder GetAssignedEmployeeFilter(int woNo)
		{
			SQLFilterBuilder strFilter = new SQLFilterBuilder();
			strFilter.AppendFormat("Employee.ID IN (SELECT WOLABOREMPLOYEEID FROM WOLABOR WHERE WONO = {0})", woNo);
			return strFilter;
		}

		/// <summary>
		/// Returns a filter for the supplement employee object in order to return employees who belong to the crafts in WO.
		/// WO is the loaded WorkOrder object or use the preferred craft string.
		/// </summary>
		/// <param name="wo">WO is the loaded WorkOrder object</param>
		/// <param name="pszPreferredCraft">The preferred craft string</param>
		/// <returns>SQL filter to be used in the supplement employee</returns>
		public static SQLFilterBuilder SetEmployeeFilter(WO wo, String pszPreferredCraft)
		{
			SQLFilterBuilder strCraft = new SQLFilterBuilder();

			if ( wo != null )
			{
				//DTS_65594: Skip any WO Tasks that do not have a craft code.
				foreach (WOTask t in wo.WOTaskList)
				{
					AppendCraftToFilter(strCraft, t.TaskCraftCode);
				}
			}

			// Take into account the preferred craft
			if (!string.IsNullOrEmpty(pszPreferredCraft))
				AppendCraftToFilter(strCraft, pszPreferredCraft);

			// Inactive employees are always excluded. The craft condition is added only when at
			// least one craft was found.
			SQLFilterBuilder strFilter = (SQLFilterBuilder)"(EMPLOYEEINACTIVE=0 OR EMPLOYEEINACTIVE IS NULL)";
			if (!strCraft.IsEmpty)
			{
				strFilter.Append(" AND EXISTS (SELECT * FROM EMPLOYEECRAFT WHERE EMPLOYEE.ID=EMPLOYEECRAFT.EMPLOYEEID AND CRAFTCODE IN (");
				strFilter.Append(strCraft);
				strFilter.Append("))");
			}

			return strFilter;
		}

        private static void AppendCraftToFilter(SQLFilterBuilder strFilter, string craft)
        {
			// Skips empty crafts and crafts already added as parameters, so each craft appears
			// once in the IN list.
			if (!string.IsNullOrEmpty(craft) && !Array.Exists((object[])strFilter.Parameters, x => object.Equals(craft, x)))
			{
				if (!strFilter.IsEmpty)
					strFilter.Append(',');
				strFilter.AppendFormat("{0}", craft);
			}
        }

        /// <summary>
        /// Returns a filter for the supplement task craft object in order to return a list of crafts
        /// belong to the tasks in WO.  WO is the loaded WorkOrder object or use the preferred craft
        /// string.
        /// </summary>
        /// <param name="wo">WO is the loaded WorkOrder object</param>
        /// <param name="pszPreferredCraft">The preferred craft string</param>
        /// <returns>SQL filter to be used in the supplement employee</returns>
		public static SQLFilterBuilder SetCraftFilter(WO wo, String pszPreferredCraft)
		{
			SQLFilterBuilder strFilter = new SQLFilterBuilder();

            if (wo != null)
            {
                //DTS_65594: Skip any WO Tasks that do not have a craft code.
                foreach (WOTask t in wo.WOTaskList)
                {
					AppendCraftToFilter(strFilter, t.TaskCraftCode);
                }
            }

            // Take into account the preferred craft
            if (!string.IsNullOrEmpty(pszPreferredCraft))
       			AppendCraftToFilter(strFilter, pszPreferredCraft);

            if (!strFilter.IsEmpty)
            {
                strFilter.Insert(0, "CRAFTCODE IN (");
                strFilter.Append(")");
            }

			return strFilter;
		}

		/// <summary>
		/// This uses the Options -> WO Issue Status Options to determine what status of W/O is allowed for issue.
		/// </summary>
		/// <returns>the where clause to modify the reservation list</returns>
		public static SQLFilterBuilder GetWOIssueFilter()
		{
			// DTS 6035
            SQLFilterBuilder strFilter = new SQLFilterBuilder();
            int nStatus = GlobalSettingsCache.Get("Options", "WOIssueStatusOption", 0);
            // Option 1 builds an OR filter over the statuses 0 to 8 whose setting is non-zero. Any
            // other option returns an empty filter.
            if (nStatus == 1)
            {
                for (int i = 0; i <= 8; ++i )
                {
                    string sqlSettingKey = string.Format("WOIssueStatus{0}", i);
                    nStatus = GlobalSettingsCache.Get("Options", sqlSettingKey, 0);
                    if (nStatus != 0)
                    {
                        strFilter.AppendWhereSQL("OR", "WO.WOStatusNo = {0}", i);
                    }
                }
            }
			return strFilter;
		}

		#endregion

	#region Validation Rules

		/// <summary>
		/// Dependent properties re-run the rules when a related field changes. For example, a type
		/// change re-checks asset, status and craft.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(UniqueName), "WOID");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(WOIDRequired), "WOID");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(SyncWOIDWithWOType), "WOTypeNo");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(HasCreatePermissionForType), "WOTypeNo");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(EnforceAssetRequiredSROption), "AssetID");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(AssetIDIsValid), "AssetID");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(CheckAssetInactive), "AssetID");
			ValidationRules.AddDependentProperty("WOTypeNo", "AssetID");
			ValidationRules.AddDependentProperty("AssetNo", "AssetID");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(UseWOCommentAsDescription), "WODescription");
			ValidationRules.AddDependentProperty("WOComment", "WODescription");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(EnforceCloseCommentRequiredOption), "WOCloseComment");
			ValidationRules.AddDependentProperty("WOStatusNo", "WOCloseComment");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(EnforceLaborRequiredOption), "WOStatusNo");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(HasStatusChangePermission), "WOStatusNo", 2);
			ValidationRules.AddDependentProperty("WOTypeNo", "WOStatusNo");
			ValidationRules.AddRule(new RuleHandler(CustomRules.ValueRequiredForNullableField<DateTime>), "DateCreated");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(CheckCraftCodeRequired), "WOCraftCode");
			ValidationRules.AddDependentProperty("WOTypeNo", "WOCraftCode");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(AutoSetAssignedStatus), "AssignedToEmployee");
			UserFieldRules.AddValidationRules((IUserValuePrefix)this, ValidationRules, UserTableInfo.context.fAny);
			UserFieldRules.AddDynamicFilteringValidationRules(this, ValidationRules, UserTableInfo.context.fAny, string.Empty);
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(WarnRunUnitsUpdate), "RunUnits");
			ValidationRules.AddDependentProperty("UpdateAssetRunUnits", "RunUnits");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(CheckWODefInactive), "WODefNo");
			ValidationRules.AddRule<WO>(new RuleHandler<WO, RuleArgs>(CheckValidWODefID), "WODefID");
		}

		protected static bool WOIDRequired(WO target, RuleArgs e)
		{
			bool result = true;
			if (string.IsNullOrEmpty(target.WOID) && AllowWOIDDataEntry)
			{
				e.Description = string.Format(Resource.IDS_MSG_STRINGREQUIRED, RuleArgs.GetPropertyName(target, e));
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Suggest the next WOID of the group for the WO type when IDs are entered by the user
		/// </summary>
		protected static bool SyncWOIDWithWOType(WO target, RuleArgs e)
		{
			bool result = true;
			// In data entry mode each type change proposes the next ID of that type's group.
			// During import, an ID that is already set is kept.
			if (AllowWOIDDataEntry && target.WOTypeNo.HasValue &&
				!(ImportContext.IsImporting && !string.IsNullOrEmpty(target.WOID)))
			{
				target.GetNextWOID(false);
			}
			return result;
		}

		protected static bool EnforceAssetRequiredSROption(WO target, RuleArgs e)
		{
			bool result = true;
			if (target.IsWOType(WOTypes.ServiceRequest) && string.IsNullOrEmpty(target.AssetID) &&
				GlobalSettingsCache.Get("Options", "WORequireAssetSR", false))
			{
				e.Description = Resource.IDS_MSG_ASSETREQUIREDONWO;
				result = false;
			}
			return result;
		}

		protected static bool EnforceCloseCommentRequiredOption(WO target, RuleArgs e)
		{
			bool result = true;
			if (target.IsWOStatus(WOStatus.Statuses.Closed) && string.IsNullOrEmpty(target.WOCloseComment) &&
				GlobalSettingsCache.Get("Options", "WORequireCloseComment", false))
			{
				e.Description = Resource.IDS_MSG_CLOSECOMMENTREQUIREDONWO;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// A WO that was assigned can only be closed once labor has been recorded, if the option is set
		/// </summary>
		protected static bool EnforceLaborRequiredOption(WO target, RuleArgs e)
		{
			bool result = true;
			// Applies only while the status is being changed to Closed and no labor duration has
			// been logged. It fails only when the WO was ever Assigned.
			if (target.IsDirtyField("_wOStatusNo") && target.IsWOStatus(WOStatus.Statuses.Closed) &&
				GlobalSettingsCache.Get("Options", "WORequireLaborToClose", false))
			{
				if (target.WOLaborList.Sum(x => x.WOLaborDuration.GetValueOrDefault(0)) == 0)
				{
					if (target.IsWOStatus(WOStatus.Statuses.Assigned) ||
						target.WOStatusHistoryList.FirstOrDefault(x => x.WOStatusNo == (int)WOStatus.Statuses.Assigned) != null)
					{
						e.Description = Resource.IDS_MSG_LABORREQUIREDTOCLOSEWO;
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A new service request starts as Requested when NewServiceRequestStatus is on, and as
		/// Open otherwise.
		/// </summary>
		protected void EnforceDefaultStatusSROption()
		{
			if (IsNew && IsWOType(WOTypes.ServiceRequest))
			{
				bool requestedStatus = GlobalSettingsCache.Get("Options", "NewServiceRequestStatus", false);
				WOStatusNo = requestedStatus ? (byte)WOStatus.Statuses.Requested : (byte)WOStatus.Statuses.Open;
			}
		}

		protected static bool HasStatusChangePermission(WO target, RuleArgs e)
		{
			bool result = true;
			if (SecurityMgrProxy.SecurityMgr.IsInteractive && target.IsDirtyField("_wOStatusNo") &&
				!HasStatusChangePermission(target, (short?)target.WOStatusNo, false))
			{
				e.Description = string.Format(Resource.IDS_YOUARENOTAUTHORIZEDTOCHANGEWORKORDERSTATUS,
					NameValueLists.WOStatusList.GetDescription((short)(target.WOStatusNo ?? 0)));
				result = false;
			}
			return result;
		}

		protected static bool HasCreatePermissionForType(WO target, RuleArgs e)
		{
			bool result = true;
			if (SecurityMgrProxy.SecurityMgr.IsInteractive && target.IsNew && !HasAddPermissionForType(target.WOTypeNo ?? 0))
			{
				e.Description = string.Format(Resource.IDS_YOUARENOTAUTHORIZEDTOCREATEWOTYPE,
					NameValueLists.WOTypeList.GetDescription((short)(target.WOTypeNo ?? 0)));
				result = false;
			}
			return result;
		}

		protected static bool AssetIDIsValid(WO target, RuleArgs e)
		{
			bool result = true;
			if (!string.IsNullOrEmpty(target.AssetID) && target.AssetObject == null)
			{
				e.Description = string.Format(Csla.WORMapper.Properties.Resources.IDS_MSG_RECORDNOTFOUND,
					typeof(Asset).Name, RuleArgs.GetPropertyName(e), target.AssetID);
				result = false;
			}
			return result;
		}

		protected static bool CheckAssetInactive(WO target, RuleArgs e)
		{
			bool result = true;
			if ((target.AssetNo ?? 0) != 0 && target.AssetObject != null && !((IActiveRecord)target.AssetObject).IsActiveRecord)
			{
				e.Description = string.Format(Resource.IDS_MSG_RECORDINACTIVE, typeof(Asset).Name, target.AssetID);
				result = false;
			}
			return result;
		}

		protected static bool UseWOCommentAsDescription(WO target, RuleArgs e)
		{
			bool result = true;
			if (string.IsNullOrEmpty(target.WODescription) && !string.IsNullOrEmpty(target.WOComment))
			{
				target.WODescription = Csla.WORMapper.DatabaseHelper.LimitTextToColumnSize(typeof(WO), "WODescription", target.WOComment);
			}
			return result;
		}

		protected static bool CheckCraftCodeRequired(WO target, RuleArgs e)
		{
			bool result = true;
			// Enforced only interactively on the client, and never for service requests.
			if (SecurityMgrProxy.SecurityMgr.IsInteractive &&
				Csla.ApplicationContext.LogicalExecutionLocation == Csla.ApplicationContext.LogicalExecutionLocations.Client &&
				string.IsNullOrEmpty(target.WOCraftCode) && !target.IsWOType(WOTypes.ServiceRequest) &&
				GlobalSettingsCache.Get("Options", "WORequireCraft", false))
			{
				CommonRules.StringRequired(target, e);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Put an open WO into assigned status when an employee is first assigned
		/// </summary>
		protected static bool AutoSetAssignedStatus(WO target, RuleArgs e)
		{
			object oldValue = null;
			// Only an Open WO moves to Assigned. For an existing WO, the assignee must go from
			// empty to set, so changing one assignee for another keeps the status.
			if (target.IsWOStatus(WOStatus.Statuses.Open) && !string.IsNullOrEmpty(target.AssignedToEmployee) &&
				(target.IsNew || target.IsDirtyField("_assignedToEmployee", out oldValue)))
			{
				if (target.IsNew || string.IsNullOrEmpty((string)oldValue))
					target.WOStatusNo = (byte)WOStatus.Statuses.Assigned;
			}
			return true;
		}

		protected static bool WarnRunUnitsUpdate(WO target, RuleArgs e)
		{
			bool result = true;
			// Returned as a warning, so the save still goes through.
			if (target.RunUnits != null && target.UpdateAssetRunUnits && target.AssetObject != null &&
				target.AssetObject.IsRunUnitsChange(target.RunUnits.Value))
			{
				e.Description = string.Format("Asset '{0}' run units will be changed to {1}", target.AssetID, target.RunUnits);
				e.Severity = RuleSeverity.Warning;
				result = false;
			}
			return result;
		}

		protected static bool CheckWODefInactive(WO target, RuleArgs e)
		{
			bool result = true;
			// Checked only when the template link changes, so existing WOs on a template made
			// inactive later still validate.
			if (target.WODefObject != null && target.IsDirtyField("_wODefNo") && target.WODefObject.WODefInactive)
			{
				e.Description = string.Format(Resource.IDS_MSG_RECORDINACTIVE, typeof(WODef).Name, target.WODefID);
				result = false;
			}
			return result;
		}

		protected static bool CheckValidWODefID(WO target, RuleArgs e)
		{
			bool result = true;
			if (!string.IsNullOrEmpty(target.WODefID) && target.WODefObject == null)
			{
				e.Description = string.Format(Resource.IDS_MSG_NOWORKORDERFOUND, target.WODefID);
				result = false;
			}
			return result;
		}

	#endregion

	#region IActiveRecord Members

		/// <summary>
		/// New WOs show "*New*" because their WONo is not assigned yet.
		/// </summary>
		public string GetExtendedDescription()
		{
			StringBuilder description = new StringBuilder();

			// Support either WONo or WOID
            if (IsNew)
                description.Append(NEW_WOID);
            else
                description.Append(WONo);

			if (!string.IsNullOrEmpty(WOID))
			{
				description.Append(" - ");
				description.Append(WOID);
			}

			if (!string.IsNullOrEmpty(WODescription))
			{
				description.Append(" - ");
				description.Append(WODescription);
			}

			return description.ToString();
		}

		bool IActiveRecord.IsActiveRecord
		{
			// Closed and Rejected WOs count as inactive.
			get { return !(IsWOStatus(WOStatus.Statuses.Closed) || IsWOStatus(WOStatus.Statuses.Rejected)); }
		}

		#endregion

        #region Create WO From Reservation
        /// <summary>
        /// Create a work order and save it with priority, as well as create a reservation
        /// for the asset if it was given.
        /// </summary>
        /// <param name="r">Reservation row to use for generation</param>
        /// <param name="rd">rd is the item being ordered for work order</param>
        /// <remarks>This function has side effects in that it assigns the WO Number and References to the reservation and reservation detail</remarks>
        public static WO CreateFromReservation(Reservation r, ReservationDetail rd)
        {
            // Runs in a transaction. The new WO comes back through the command's third argument.
            CreateWOFromReservationCommand cmd =
                TransactionalCommand<CreateWOFromReservationCommand, Reservation, ReservationDetail, WO>
                .Execute(r, rd, null);
            return cmd.Argument3;
        }

        [Serializable()]
        private class CreateWOFromReservationCommand : TransactionalCommand<CreateWOFromReservationCommand, Reservation, ReservationDetail, WO>
        {
            protected override void Execute(Csla.WORMapper.TransactionContext context)
            {
                WO wo = WO.Create();
                // WOs made from reservations are always Manufacturing. Custom and user fields,
                // dates, comments and special instructions are copied from the reservation.
                wo.WOTypeNo = (byte)WOTypes.Manufacturing;

                Reservation r = _arg;
                ReservationDetail rd = _arg2;

                wo.FieldList.CopyValuesFrom(r.FieldList.GetValueList());
                wo.DateRequired = r.DateRequired;

                // DTS 5172
                UserTableInfo.CopyUserFields(r, wo, UserTableInfo.context.fAny);

                if (string.IsNullOrEmpty(r.ReservationComments) == false)
                {
                    wo.WOComment = r.ReservationComments;
                }

                if (string.IsNullOrEmpty(r.ReservationSpecialInstructions) == false)
                {
                    wo.SpecialInstructions = r.ReservationSpecialInstructions;
                }

                // DataPortal_Update will be called to encapsulate the new object state.
                wo.Update(context);

                _arg3 = wo;
            }
        }


        #endregion

		#region IUserTableContext Members

		UserTableInfo.context IUserTableContext.UserTableContext
		{ get { return UserTableInfo.context.fWO; } }

		#endregion

		#region IPrimaryDescription Members

		string IPrimaryDescription.PrimaryDescription
		{
			get 
			{
				StringBuilder description = new StringBuilder();

				// Support either WONo or WOID
				if (!string.IsNullOrEmpty(WOID))
				{
					description.Append(WOID);
				}

				if (!string.IsNullOrEmpty(WODescription))
				{
					description.Append(" - ");
					description.Append(WODescription);
				}
				

				return description.ToString(); 
			}
		}

		#endregion

	#region IUserValuePrefix Members

		string IUserValuePrefix.UserValuePrefix
		{
			get { return "WO"; }
		}

		#endregion
		#region IUserTableDataCache Members

		UserTableDataCache _userTableDataCache;

		/// <summary>
		/// Retreive the user table cache, if this object is not in the cache then
		/// load it from the SPROC to retreive the data about it
		/// </summary>
		UserTableDataCache IUserTableDataCache.UserTableDataCache
		{
			get
			{
				if (_userTableDataCache == null)
				{
                    _userTableDataCache = new UserTableDataCache();
					UserTableInfo.LoadUserTableDataCache(this);
				}
				return _userTableDataCache;
			}
		}

		/// <summary>
		/// True if the cache is current assigned
		/// </summary>
		bool IUserTableDataCache.IsCacheLoaded
		{
			get { return _userTableDataCache != (UserTableDataCache)null; }
		}

		#endregion
        #endregion

		#region Properties

		[ReadOnly(true)]
		[DisplayColumn("Seq", 0)]
		[DataObjectField(true, true)]
		public int WONo
		{
			get { return _wONo; }
			internal set
			{
				if (_wONo != value)
				{
					OnPropertyChanging("WONo", _wONo, "_wONo");
					_wONo = value;
					OnPropertyChanged("WONo");
				}
			}
		}

		[DisplayColumn("Number", 1)]
		public string WOID
		{
			get { return _wOID; }
			set
			{
				if (_wOID != value)
				{
					OnPropertyChanging("WOID", _wOID, "_wOID");
					_wOID = value;
					OnPropertyChanged("WOID");
				}
			}
		}

		[DisplayColumn("Template ID", 4)]
		public int? WODefNo
		{
			get { return _wODefNo; }
			set
			{
				if (_wODefNo != value)
				{
					OnPropertyChanging("WODefNo", _wODefNo, "_wODefNo");
					_wODefNo = value;
					OnPropertyChanged("WODefNo");
				}
			}
		}

		public int? AssetNo
		{
			get { return _assetNo; }
			set
			{
				if (_assetNo != value)
				{
					OnPropertyChanging("AssetNo", _assetNo, "_assetNo");
					_assetNo = value;
					OnPropertyChanged("AssetNo");
				}
			}
		}

		[DisplayColumn("WO Description", 5)]
		public string WODescription
		{
			get { return _wODescription; }
			set
			{
				if (_wODescription != value)
				{
					OnPropertyChanging("WODescription", _wODescription, "_wODescription");
					_wODescription = value;
					OnPropertyChanged("WODescription");
				}
			}
		}

		[DisplayColumn("Created", 13)]
		public DateTime? DateCreated
		{
			get { return _dateCreated; }
			set
			{
				if (_dateCreated != value)
				{
					OnPropertyChanging("DateCreated", _dateCreated, "_dateCreated");
					_dateCreated = value;
					// Dates are stored without milliseconds so that compared and saved values
					// match.
					Util.Utilities.StripMilliseconds(ref _dateCreated);
					OnPropertyChanged("DateCreated");
				}
			}
		}

		[DisplayColumn("Date Assigned", 19)]
		public DateTime? DateAssigned
		{
			get { return _dateAssigned; }
			set
			{
				if (_dateAssigned != value)
				{
					OnPropertyChanging("DateAssigned", _dateAssigned, "_dateAssigned");
					_dateAssigned = value;
					Util.Utilities.StripMilliseconds(ref _dateAssigned);
					OnPropertyChanged("DateAssigned");
				}
			}
		}

		[DisplayColumn("Date Due", 21)]
		public DateTime? DateRequired
		{
			get { return _dateRequired; }
			set
			{
				if (_dateRequired != value)
				{
					OnPropertyChanging("DateRequired", _dateRequired, "_dateRequired");
					_dateRequired = value;
					Util.Utilities.StripMilliseconds(ref _dateRequired);
					OnPropertyChanged("DateRequired");
				}
			}
		}

		[DisplayColumn("Status", 2)]
		public byte? WOStatusNo
		{
			get { return _wOStatusNo; }
			set
			{
				if (_wOStatusNo != value)
				{
					OnPropertyChanging("WOStatusNo", _wOStatusNo, "_wOStatusNo");
					_wOStatusNo = value;
					OnPropertyChanged("WOStatusNo");
					OnWOStatusNoChanged();
				}
			}
		}

		[DisplayColumn("Created By", 14)]
		public string CreatedByEmployee
		{
			get { return _createdByEmployee; }
			set
			{
				if (_createdByEmployee != value)
				{
					OnPropertyChanging("CreatedByEmployee", _createdByEmployee, "_createdByEmployee");
					_createdByEmployee = value;
					OnPropertyChanged("CreatedByEmployee");
				}
			}
		}

		[DisplayColumn("Assigned To", 15)]
		public string AssignedToEmployee
		{
			get { return _assignedToEmployee; }
			set
			{
				if (_assignedToEmployee != value)
				{
					OnPropertyChanging("AssignedToEmployee", _assignedToEmployee, "_assignedToEmployee");
					_assignedToEmployee = value;
					OnPropertyChanged("AssignedToEmployee");
				}
			}
		}

		public decimal? DownTime
		{
			get { return _downTime; }
			set
			{
				if (_downTime != value)
				{
					OnPropertyChanging("DownTime", _downTime, "_downTime");
					_downTime = value;
					OnPropertyChanged("DownTime");
				}
			}
		}

		public int? RunUnits
		{
			get { return _runUnits; }
			set
			{
				if (_runUnits != value)
				{
					OnPropertyChanging("RunUnits", _runUnits, "_runUnits");
					_runUnits = value;
					OnPropertyChanged("RunUnits");
					OnRunUnitsChanged();
				}
			}
		}

		[DisplayColumn("Reason", 12)]
		public string ReasonCode
		{
			get { return _reasonCode; }
			set
			{
				if (_reasonCode != value)
				{
					OnPropertyChanging("ReasonCode", _reasonCode, "_reasonCode");
					_reasonCode = value;
					OnPropertyChanged("ReasonCode");
				}
			}
		}

		[DisplayColumn("Comment", 17)]
		public string WOComment
		{
			get { return _wOComment; }
			set
			{
				if (_wOComment != value)
				{
					OnPropertyChanging("WOComment", _wOComment, "_wOComment");
					_wOComment = value;
					OnPropertyChanged("WOComment");
				}
			}
		}

		[DisplayColumn("Date Closed", 18)]
		public DateTime? DateClosed
		{
			get { return _dateClosed; }
			set
			{
				if (_dateClosed != value)
				{
					OnPropertyChanging("DateClosed", _dateClosed, "_dateClosed");
					_dateClosed = value;
					Util.Utilities.StripMilliseconds(ref _dateClosed);
					OnPropertyChanged("DateClosed");
				}
			}
		}

		[DisplayColumn("Craft", 10)]
		public string WOCraftCode
		{
			get { return _wOCraftCode; }
			set
			{
				if (_wOCraftCode != value)
				{
					OnPropertyChanging("WOCraftCode", _wOCraftCode, "_wOCraftCode");
					_wOCraftCode = value;
					OnPropertyChanged("WOCraftCode");
				}
			}
		}

		public string WOCloseComment
		{
			get { return _wOCloseComment; }
			set
			{
				if (_wOCloseComment != value)
				{
					OnPropertyChanging("WOCloseComment", _wOCloseComment, "_wOCloseComment");
					_wOCloseComment = value;
					OnPropertyChanged("WOCloseComment");
				}
			}
		}

		[ReadOnly(true)]
		public decimal? WOCost
		{
			get { return _wOCost; }
			internal set
			{
				if (_wOCost != value)
				{
					OnPropertyChanging("WOCost", _wOCost, "_wOCost");
					_wOCost = value;
					OnPropertyChanged("WOCost");
				}
			}
		}

		[DisplayColumn("Type", 3)]
		public byte? WOTypeNo
		{
			get { return _wOTypeNo; }
			set
			{
				if (_wOTypeNo != value)
				{
					OnPropertyChanging("WOTypeNo", _wOTypeNo, "_wOTypeNo");
					_wOTypeNo = value;
					OnPropertyChanged("WOTypeNo");
					OnWOTypeChanged();
				}
			}
		}

		[DisplayColumn("User1", -1)]
		public string WOUser1
		{
			get { return _wOUser1; }
			set
			{
				if (_wOUser1 != value)
				{
					OnPropertyChanging("WOUser1", _wOUser1, "_wOUser1");
					_wOUser1 = value;
					OnPropertyChanged("WOUser1");
				}
			}
		}

		[DisplayColumn("User2", -1)]
		public string WOUser2
		{
			get { return _wOUser2; }
			set
			{
				if (_wOUser2 != value)
				{
					OnPropertyChanging("WOUser2", _wOUser2, "_wOUser2");
					_wOUser2 = value;
					OnPropertyChanged("WOUser2");
				}
			}
		}

		[DisplayColumn("User3", -1)]
		public string WOUser3
		{
			get { return _wOUser3; }
			set
			{
				if (_wOUser3 != value)
				{
					OnPropertyChanging("WOUser3", _wOUser3, "_wOUser3");
					_wOUser3 = value;
					OnPropertyChanged("WOUser3");
				}
			}
		}

		[DisplayColumn("User4", -1)]
		public string WOUser4
		{
			get { return _wOUser4; }
			set
			{
				if (_wOUser4 != value)
				{
					OnPropertyChanging("WOUser4", _wOUser4, "_wOUser4");
					_wOUser4 = value;
					OnPropertyChanged("WOUser4");
				}
			}
		}

		[DisplayColumn("User5", -1)]
		public string WOUser5
		{
			get { return _wOUser5; }
			set
			{
				if (_wOUser5 != value)
				{
					OnPropertyChanging("WOUser5", _wOUser5, "_wOUser5");
					_wOUser5 = value;
					OnPropertyChanged("WOUser5");
				}
			}
		}

		[DisplayColumn("User6", -1)]
		public string WOUser6
		{
			get { return _wOUser6; }
			set
			{
				if (_wOUser6 != value)
				{
					OnPropertyChanging("WOUser6", _wOUser6, "_wOUser6");
					_wOUser6 = value;
					OnPropertyChanged("WOUser6");
				}
			}
		}

		[ReadOnly(true)]
		public int? WOBatchId
		{
			get { return _wOBatchId; }
			internal set
			{
				if (_wOBatchId != value)
				{
					OnPropertyChanging("WOBatchId", _wOBatchId, "_wOBatchId");
					_wOBatchId = value;
					OnPropertyChanged("WOBatchId");
				}
			}
		}

		public decimal? WOAdditionalCost
		{
			get { return _wOAdditionalCost; }
			set
			{
				if (_wOAdditionalCost != value)
				{
					OnPropertyChanging("WOAdditionalCost", _wOAdditionalCost, "_wOAdditionalCost");
					_wOAdditionalCost = value;
					OnPropertyChanged("WOAdditionalCost");
				}
			}
		}

		[DisplayColumn("Output Item Number", -1)]
		public string OutputItemNumber
		{
			get { return _outputItemNumber; }
			set
			{
				if (_outputItemNumber != value)
				{
					OnPropertyChanging("OutputItemNumber", _outputItemNumber, "_outputItemNumber");
					_outputItemNumber = value;
					OnPropertyChanged("OutputItemNumber");
				}
			}
		}

		[DisplayColumn("Drawing Number", -1)]
		public string DrawingNumber
		{
			get { return _drawingNumber; }
			set
			{
				if (_drawingNumber != value)
				{
					OnPropertyChanging("DrawingNumber", _drawingNumber, "_drawingNumber");
					_drawingNumber = value;
					OnPropertyChanged("DrawingNumber");
				}
			}
		}

		[DisplayColumn("Special Instructions", -1)]
		public string SpecialInstructions
		{
			get { return _specialInstructions; }
			set
			{
				if (_specialInstructions != value)
				{
					OnPropertyChanging("SpecialInstructions", _specialInstructions, "_specialInstructions");
					_specialInstructions = value;
					OnPropertyChanged("SpecialInstructions");
				}
			}
		}

		public int? RequestedQuantity
		{
			get { return _requestedQuantity; }
			set
			{
				if (_requestedQuantity != value)
				{
					OnPropertyChanging("RequestedQuantity", _requestedQuantity, "_requestedQuantity");
					_requestedQuantity = value;
					OnPropertyChanged("RequestedQuantity");
				}
			}
		}

		public int? ActualQuantity
		{
			get { return _actualQuantity; }
			set
			{
				if (_actualQuantity != value)
				{
					OnPropertyChanging("ActualQuantity", _actualQuantity, "_actualQuantity");
					_actualQuantity = value;
					OnPropertyChanged("ActualQuantity");
				}
			}
		}

		public decimal? WOCostOvr
		{
			get { return _wOCostOvr; }
			set
			{
				if (_wOCostOvr != value)
				{
					OnPropertyChanging("WOCostOvr", _wOCostOvr, "_wOCostOvr");
					_wOCostOvr = value;
					OnPropertyChanged("WOCostOvr");
				}
			}
		}

		[DisplayColumn("W.O. Location", 20)]
		public string WOLocationID
		{
			get { return _wOLocationID; }
			set
			{
				if (_wOLocationID != value)
				{
					OnPropertyChanging("WOLocationID", _wOLocationID, "_wOLocationID");
					_wOLocationID = value;
					OnPropertyChanged("WOLocationID");
				}
			}
		}

		[DisplayColumn("Res. #", 22)]
		public int? ReservationNo
		{
			get { return _reservationNo; }
			set
			{
				if (_reservationNo != value)
				{
					OnPropertyChanging("ReservationNo", _reservationNo, "_reservationNo");
					_reservationNo = value;
					OnPropertyChanged("ReservationNo");
				}
			}
		}

		public int? PartsCrib
		{
			get { return _partsCrib; }
			set
			{
				if (_partsCrib != value)
				{
					OnPropertyChanging("PartsCrib", _partsCrib, "_partsCrib");
					_partsCrib = value;
					OnPropertyChanged("PartsCrib");
				}
			}
		}

		[DisplayColumn("Priority", 6)]
		public byte? WOPriority
		{
			get { return _wOPriority; }
			set
			{
				if (_wOPriority != value)
				{
					OnPropertyChanging("WOPriority", _wOPriority, "_wOPriority");
					_wOPriority = value;
					OnPropertyChanged("WOPriority");
				}
			}
		}

		[ReadOnly(true)]
		public DateTime? WoAdddate
		{
			get { return _woAdddate; }
			internal set
			{
				if (_woAdddate != value)
				{
					OnPropertyChanging("WoAdddate", _woAdddate, "_woAdddate");
					_woAdddate = value;
					Util.Utilities.StripMilliseconds(ref _woAdddate);
					OnPropertyChanged("WoAdddate");
				}
			}
		}

		[ReadOnly(true)]
		public string WoAdduid
		{
			get { return _woAdduid; }
			internal set
			{
				if (_woAdduid != value)
				{
					OnPropertyChanging("WoAdduid", _woAdduid, "_woAdduid");
					_woAdduid = value;
					OnPropertyChanged("WoAdduid");
				}
			}
		}

		[ReadOnly(true)]
		public DateTime? WoUpdatedate
		{
			get { return _woUpdatedate; }
			internal set
			{
				if (_woUpdatedate != value)
				{
					OnPropertyChanging("WoUpdatedate", _woUpdatedate, "_woUpdatedate");
					_woUpdatedate = value;
					Util.Utilities.StripMilliseconds(ref _woUpdatedate);
					OnPropertyChanged("WoUpdatedate");
				}
			}
		}

		[ReadOnly(true)]
		public string WoUpdateuid
		{
			get { return _woUpdateuid; }
			internal set
			{
				if (_woUpdateuid != value)
				{
					OnPropertyChanging("WoUpdateuid", _woUpdateuid, "_woUpdateuid");
					_woUpdateuid = value;
					OnPropertyChanged("WoUpdateuid");
				}
			}
		}

		[DisplayColumn("Asset ID", 7)]
		public string _AssetID
		{
			get { return _assetID; }
		}

		[DisplayColumn("Description", 11)]
		public string AssetDescription
		{
			get { return _assetDescription; }
		}

		[DisplayColumn("Asset Location", 8)]
		public string AssetLocation
		{
			get { return _assetLocation; }
		}

		#endregion

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_wONo": return this._wONo;
					case "_wOID": return this._wOID;
					case "_wODefNo": return this._wODefNo;
					case "_assetNo": return this._assetNo;
					case "_wODescription": return this._wODescription;
					case "_dateCreated": return this._dateCreated;
					case "_dateAssigned": return this._dateAssigned;
					case "_dateRequired": return this._dateRequired;
					case "_wOStatusNo": return this._wOStatusNo;
					case "_createdByEmployee": return this._createdByEmployee;
					case "_assignedToEmployee": return this._assignedToEmployee;
					case "_downTime": return this._downTime;
					case "_runUnits": return this._runUnits;
					case "_reasonCode": return this._reasonCode;
					case "_wOComment": return this._wOComment;
					case "_dateClosed": return this._dateClosed;
					case "_wOCraftCode": return this._wOCraftCode;
					case "_wOCloseComment": return this._wOCloseComment;
					case "_wOCost": return this._wOCost;
					case "_wOTypeNo": return this._wOTypeNo;
					case "_wOUser1": return this._wOUser1;
					case "_wOUser2": return this._wOUser2;
					case "_wOUser3": return this._wOUser3;
					case "_wOUser4": return this._wOUser4;
					case "_wOUser5": return this._wOUser5;
					case "_wOUser6": return this._wOUser6;
					case "_wOBatchId": return this._wOBatchId;
					case "_wOAdditionalCost": return this._wOAdditionalCost;
					case "_outputItemNumber": return this._outputItemNumber;
					case "_drawingNumber": return this._drawingNumber;
					case "_specialInstructions": return this._specialInstructions;
					case "_requestedQuantity": return this._requestedQuantity;
					case "_actualQuantity": return this._actualQuantity;
					case "_wOCostOvr": return this._wOCostOvr;
					case "_wOLocationID": return this._wOLocationID;
					case "_reservationNo": return this._reservationNo;
					case "_partsCrib": return this._partsCrib;
					case "_wOPriority": return this._wOPriority;
					case "_woAdddate": return this._woAdddate;
					case "_woAdduid": return this._woAdduid;
					case "_woUpdatedate": return this._woUpdatedate;
					case "_woUpdateuid": return this._woUpdateuid;
					case "_assetID": return this._assetID;
					case "_assetDescription": return this._assetDescription;
					case "_assetLocation": return this._assetLocation;
					default:
						return IObjectHelperUnknownGet(memberName);
				}
			}
			set
			{
				// Nulls are ignored while loading, so a null column leaves the field's default in
				// place.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_wONo": this._wONo = (Int32) value; break;
					case "_wOID": this._wOID = (String) value; break;
					case "_wODefNo": this._wODefNo = (Int32?) value; break;
					case "_assetNo": this._assetNo = (Int32?) value; break;
					case "_wODescription": this._wODescription = (String) value; break;
					case "_dateCreated": this._dateCreated = (DateTime?) value; break;
					case "_dateAssigned": this._dateAssigned = (DateTime?) value; break;
					case "_dateRequired": this._dateRequired = (DateTime?) value; break;
					case "_wOStatusNo": this._wOStatusNo = (Byte?) value; break;
					case "_createdByEmployee": this._createdByEmployee = (String) value; break;
					case "_assignedToEmployee": this._assignedToEmployee = (String) value; break;
					case "_downTime": this._downTime = (Decimal?) value; break;
					case "_runUnits": this._runUnits = (Int32?) value; break;
					case "_reasonCode": this._reasonCode = (String) value; break;
					case "_wOComment": this._wOComment = (String) value; break;
					case "_dateClosed": this._dateClosed = (DateTime?) value; break;
					case "_wOCraftCode": this._wOCraftCode = (String) value; break;
					case "_wOCloseComment": this._wOCloseComment = (String) value; break;
					case "_wOCost": this._wOCost = (Decimal?) value; break;
					case "_wOTypeNo": this._wOTypeNo = (Byte?) value; break;
					case "_wOUser1": this._wOUser1 = (String) value; break;
					case "_wOUser2": this._wOUser2 = (String) value; break;
					case "_wOUser3": this._wOUser3 = (String) value; break;
					case "_wOUser4": this._wOUser4 = (String) value; break;
					case "_wOUser5": this._wOUser5 = (String) value; break;
					case "_wOUser6": this._wOUser6 = (String) value; break;
					case "_wOBatchId": this._wOBatchId = (Int32?) value; break;
					case "_wOAdditionalCost": this._wOAdditionalCost = (Decimal?) value; break;
					case "_outputItemNumber": this._outputItemNumber = (String) value; break;
					case "_drawingNumber": this._drawingNumber = (String) value; break;
					case "_specialInstructions": this._specialInstructions = (String) value; break;
					case "_requestedQuantity": this._requestedQuantity = (Int32?) value; break;
					case "_actualQuantity": this._actualQuantity = (Int32?) value; break;
					case "_wOCostOvr": this._wOCostOvr = (Decimal?) value; break;
					case "_wOLocationID": this._wOLocationID = (String) value; break;
					case "_reservationNo": this._reservationNo = (Int32?) value; break;
					case "_partsCrib": this._partsCrib = (Int32?) value; break;
					case "_wOPriority": this._wOPriority = (Byte?) value; break;
					case "_woAdddate": this._woAdddate = (DateTime?) value; break;
					case "_woAdduid": this._woAdduid = (String) value; break;
					case "_woUpdatedate": this._woUpdatedate = (DateTime?) value; break;
					case "_woUpdateuid": this._woUpdateuid = (String) value; break;
					case "_assetID": this._assetID = (String) value; break;
					case "_assetDescription": this._assetDescription = (String) value; break;
					case "_assetLocation": this._assetLocation = (String) value; break;
					default:
						IObjectHelperUnknownSet(memberName, value);
						break;
				}
			}
		}

		#endregion

	#region IParent Members

		private static Csla.PropertyInfo<WORMapperBusinessListBase<LinkedFiles>> LinkedFilesListProperty = RegisterProperty<WORMapperBusinessListBase<LinkedFiles>>(new Csla.PropertyInfo<WORMapperBusinessListBase<LinkedFiles>>("LinkedFilesList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<PODETAIL>> PODetailListProperty = RegisterProperty<WORMapperBusinessListBase<PODETAIL>>(new Csla.PropertyInfo<WORMapperBusinessListBase<PODETAIL>>("PODetailList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new Csla.PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<TRANS>> TransactionListProperty = RegisterProperty<WORMapperBusinessListBase<TRANS>>(new Csla.PropertyInfo<WORMapperBusinessListBase<TRANS>>("TransactionList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<WODefSchedule>> WODefScheduleListProperty = RegisterProperty<WORMapperBusinessListBase<WODefSchedule>>(new Csla.PropertyInfo<WORMapperBusinessListBase<WODefSchedule>>("WODefScheduleList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<WOLabor>> WOLaborListProperty = RegisterProperty<WORMapperBusinessListBase<WOLabor>>(new Csla.PropertyInfo<WORMapperBusinessListBase<WOLabor>>("WOLaborList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<WOLocationHistory>> WOLocationHistoryListProperty = RegisterProperty<WORMapperBusinessListBase<WOLocationHistory>>(new Csla.PropertyInfo<WORMapperBusinessListBase<WOLocationHistory>>("WOLocationHistoryList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<WOStatusHistory>> WOStatusHistoryListProperty = RegisterProperty<WORMapperBusinessListBase<WOStatusHistory>>(new Csla.PropertyInfo<WORMapperBusinessListBase<WOStatusHistory>>("WOStatusHistoryList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<WOTask>> WOTaskListProperty = RegisterProperty<WORMapperBusinessListBase<WOTask>>(new Csla.PropertyInfo<WORMapperBusinessListBase<WOTask>>("WOTaskList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<WOTaskItem>> WOTaskItemListProperty = RegisterProperty<WORMapperBusinessListBase<WOTaskItem>>(new Csla.PropertyInfo<WORMapperBusinessListBase<WOTaskItem>>("WOTaskItemList"));

		/// <summary>
		/// List of files linked to this Work Order
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<LinkedFiles> LinkedFilesList
		{
			get { return GetRelatedChildList<LinkedFiles>(LinkedFilesListProperty); }
		}

		/// <summary>
		/// Collection of PODetail's that are associated with this WO
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public WORMapperBusinessListBase<PODETAIL> PODetailList
		{
			get { return GetRelatedChildList<PODETAIL>(PODetailListProperty); }
		}

		/// <summary>
		/// Auditing history for this WO
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
		{
			get { return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty); }
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public WORMapperBusinessListBase<TRANS> TransactionList
		{
			get { return GetRelatedChildList<TRANS>(TransactionListProperty); }
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public WORMapperBusinessListBase<WODefSchedule> WODefScheduleList
		{
			get { return GetRelatedChildList<WODefSchedule>(WODefScheduleListProperty); }
		}

		[Browsable(false)]
		public WORMapperBusinessListBase<WOLabor> WOLaborList
		{
			get { return GetRelatedChildList<WOLabor>(WOLaborListProperty); }
		}

		[ReadOnly(true)]
		public WORMapperBusinessListBase<WOLocationHistory> WOLocationHistoryList
		{
			get { return GetRelatedChildList<WOLocationHistory>(WOLocationHistoryListProperty); }
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public WORMapperBusinessListBase<WOStatusHistory> WOStatusHistoryList
		{
			get { return GetRelatedChildList<WOStatusHistory>(WOStatusHistoryListProperty); }
		}

		public WORMapperBusinessListBase<WOTask> WOTaskList
		{
			get { return GetRelatedChildList<WOTask>(WOTaskListProperty); }
		}

		public WORMapperBusinessListBase<WOTaskItem> WOTaskItemList
		{
			get { return GetRelatedChildList<WOTaskItem>(WOTaskItemListProperty); }
		}

	#endregion

		#region IComparable<WO> Members

		public int CompareTo(WO other)
		{
			// Orders by WONo only.
			if (this._wONo == other._wONo)
				return 0;

            if (this._wONo > other._wONo)
                return 1;

			return -1;
		}

		#endregion
    }
}
