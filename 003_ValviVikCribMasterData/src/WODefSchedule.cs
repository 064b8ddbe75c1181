/*
 * Represents one schedule record that links a template (WODef) and an optional Asset to interval
 * and run-unit settings. The mapping layer reads and writes its private fields by name through the
 * IObjectHelper indexer, and each public setter reports the old value and field name before a
 * change. The asset and template links are held twice, as numeric keys and as cached ID and
 * description text. Setting the ID text looks up a matching record, and validation rules
 * registered on the keys copy the text back. The rules decide which fields are required from
 * IntervalType, and send every change to a scheduling input to one rule that recalculates the
 * schedule on the client.
 */
using System;
using System.ComponentModel;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Validation;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.NameValueLists;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Properties;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Work Order Schedule
    /// </summary>
    [Serializable()]
    [DisplayName("Work Order Schedule")]
	[System.ComponentModel.DataObject(true)]
    [Permission(Csla.WORMapper.Util.PermissionType.Add, "WO Schedule:Add")]
	[Permission(Csla.WORMapper.Util.PermissionType.Edit, "WO Schedule:Edit")]
	[Permission(Csla.WORMapper.Util.PermissionType.Delete, "WO Schedule:Delete")]
	[Permission(Csla.WORMapper.Util.PermissionType.View, "WO Schedule:View")]
	public class WODefSchedule : PersistBase<WODefSchedule>, IActiveRecord, IObjectHelper, IComparable<WODefSchedule>
	{
        #region Fields
        /// <summary>
        /// Primary key member. GetPrimaryKeyMember names it and CompareTo orders by it. Its public
        /// setter is internal, so only this assembly can assign it.
        /// </summary>
        private int _wODefScheduleNo;
        /// <summary>
        /// Key of the linked template. A rule marks it as required. BlockWODefChangeIfActiveWO
        /// rejects a change to it while WONo holds a value.
        /// </summary>
        private int? _wODefNo;
        private int? _assetNo;
        private byte? _equipmentType;
        private DateTime? _lastWODate;
        private DateTime? _baseDate;
        private DateTime? _nextWODate;
        private DateTime? _overrideNextWODate;
        private int? _interval;
        private byte? _intervalType;
        private byte? _preferredDay;
        private byte? _priority;
        private int? _wONo;
        /// <summary>
        /// Non-nullable, like _wODefScheduleNo and _wODefScheduleInactive. The indexer's null check
        /// during loading is what keeps a null column from reaching the (bool) unbox.
        /// </summary>
        private bool _floatSchedule;
        private int? _lastRunUnits;
        private int? _baseRunUnits;
        private int? _nextRunUnits;
        private int? _overrideNextRunUnits;
        private bool _wODefScheduleInactive;
        private int? _runUnitsInterval;
        private string _reasonCode;
        private int? _partsCrib;
        private DateTime? _wodefscheduleAdddate;
        private string _wodefscheduleAdduid;
        private DateTime? _wodefscheduleUpdatedate;
        private string _wodefscheduleUpdateuid;
        private int? _ovrWODueDays;
        /// <summary>
        /// These strings are display copies of the linked template and asset. Only the indexer, the
        /// Refresh…Lookups methods and the WODefID and AssetID setters write them, and these writes
        /// go straight to the field rather than through a notifying setter. _wODefOwner is written
        /// only through the indexer.
        /// </summary>
        private string _wODefID;
        private string _wODefDescription;
        private string _wODefOwner;
        private string _assetID;
        private string _assetDescription;
        private string _assetLocation;
        #endregion

        #region IObjectHelper
		/// <summary>
		/// Name-keyed access for the mapping layer. Keys are the private field names exactly as
		/// spelled, including the leading underscore and casing. Any other name throws in both get
		/// and set, so a new mapped field needs a case in each switch.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get	
			{ 
				switch (memberName)
				{
                    case "_wODefScheduleNo": return _wODefScheduleNo;
                    case "_wODefNo": return _wODefNo;
                    case "_assetNo": return _assetNo;
                    case "_equipmentType": return _equipmentType;
                    case "_lastWODate": return _lastWODate;
                    case "_baseDate": return _baseDate;
                    case "_nextWODate": return _nextWODate;
                    case "_overrideNextWODate": return _overrideNextWODate;
                    case "_interval": return _interval;
                    case "_intervalType": return _intervalType;
                    case "_preferredDay": return _preferredDay;
                    case "_priority": return _priority;
                    case "_wONo": return _wONo;
                    case "_floatSchedule": return _floatSchedule;
                    case "_lastRunUnits": return _lastRunUnits;
                    case "_baseRunUnits": return _baseRunUnits;
                    case "_nextRunUnits": return _nextRunUnits;
                    case "_overrideNextRunUnits": return _overrideNextRunUnits;
                    case "_wODefScheduleInactive": return _wODefScheduleInactive;
                    case "_runUnitsInterval": return _runUnitsInterval;
                    case "_reasonCode": return _reasonCode;
                    case "_partsCrib": return _partsCrib;
                    case "_wodefscheduleAdddate": return _wodefscheduleAdddate;
                    case "_wodefscheduleAdduid": return _wodefscheduleAdduid;
                    case "_wodefscheduleUpdatedate": return _wodefscheduleUpdatedate;
                    case "_wodefscheduleUpdateuid": return _wodefscheduleUpdateuid;
                    case "_ovrWODueDays": return _ovrWODueDays;
                    case "_wODefID": return _wODefID;
                    case "_wODefDescription": return _wODefDescription;
                    case "_wODefOwner": return _wODefOwner;
                    case "_assetID": return _assetID;
                    case "_assetDescription": return _assetDescription;
                    case "_assetLocation": return _assetLocation;
				    default: throw new System.Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set	
			{ 
                // While loading, a null value is ignored and the field keeps its default, so a
                // null column leaves _floatSchedule false instead of failing the unbox. Outside
                // loading, a null reaches the switch: nullable and string fields become null,
                // while the three non-nullable fields throw on the cast.
                if (value == null && this.IsLoading) return;
				switch (memberName)
				{
                    // Unboxing needs the exact boxed type. A value that arrives as a long or short
                    // for an int field throws InvalidCastException. Likewise, _equipmentType,
                    // _intervalType, _preferredDay and _priority must arrive as byte.
                    case "_wODefScheduleNo": _wODefScheduleNo = (int) value; break;
                    case "_wODefNo": _wODefNo = (int?) value; break;
                    case "_assetNo": _assetNo = (int?) value; break;
                    case "_equipmentType": _equipmentType = (byte?) value; break;
                    case "_lastWODate": _lastWODate = (DateTime?) value; break;
                    case "_baseDate": _baseDate = (DateTime?) value; break;
                    case "_nextWODate": _nextWODate = (DateTime?) value; break;
                    case "_overrideNextWODate": _overrideNextWODate = (DateTime?) value; break;
                    case "_interval": _interval = (int?) value; break;
                    case "_intervalType": _intervalType = (byte?) value; break;
                    case "_preferredDay": _preferredDay = (byte?) value; break;
                    case "_priority": _priority = (byte?) value; break;
                    case "_wONo": _wONo = (int?) value; break;
                    case "_floatSchedule": _floatSchedule = (bool) value; break;
                    case "_lastRunUnits": _lastRunUnits = (int?) value; break;
                    case "_baseRunUnits": _baseRunUnits = (int?) value; break;
                    case "_nextRunUnits": _nextRunUnits = (int?) value; break;
                    case "_overrideNextRunUnits": _overrideNextRunUnits = (int?) value; break;
                    case "_wODefScheduleInactive": _wODefScheduleInactive = (bool) value; break;
                    case "_runUnitsInterval": _runUnitsInterval = (int?) value; break;
                    case "_reasonCode": _reasonCode = (string) value; break;
                    case "_partsCrib": _partsCrib = (int?) value; break;
                    case "_wodefscheduleAdddate": _wodefscheduleAdddate = (DateTime?) value; break;
                    case "_wodefscheduleAdduid": _wodefscheduleAdduid = (string) value; break;
                    case "_wodefscheduleUpdatedate": _wodefscheduleUpdatedate = (DateTime?) value; break;
                    case "_wodefscheduleUpdateuid": _wodefscheduleUpdateuid = (string) value; break;
                    case "_ovrWODueDays": _ovrWODueDays = (int?) value; break;
                    case "_wODefID": _wODefID = (string) value; break;
                    case "_wODefDescription": _wODefDescription = (string) value; break;
                    case "_wODefOwner": _wODefOwner = (string) value; break;
                    case "_assetID": _assetID = (string) value; break;
                    case "_assetDescription": _assetDescription = (string) value; break;
                    case "_assetLocation": _assetLocation = (string) value; break;
					default: throw new System.Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}	
			} 
		} 
       #endregion
        #region Business Methods

        /// <summary>
        /// Defaults for a new object are applied through the public setters, after the base
        /// creation, so they take part in change notification. Only IntervalType actually changes,
        /// from null to 0. FloatSchedule and WODefScheduleInactive already hold false, so their
        /// setters see no difference and do nothing. With type 0, CheckIntervalRequired reports
        /// Interval until one is entered.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();

            IntervalType = 0;
            FloatSchedule = false;
            WODefScheduleInactive = false;
        }

		#region Navigation Properties

        /// <summary>
        /// CSLA managed field that holds the asset cache instead of the Asset itself. Both
        /// accessors create the cache on first use.
        /// </summary>
        private static PropertyInfo<SingleObjectCache<Asset>> AssetObjectProperty = RegisterProperty<
            SingleObjectCache<Asset>>(new PropertyInfo<SingleObjectCache<Asset>>("AssetObject"));
		/// <summary>
		/// Gets or sets the Asset  Object.
		/// </summary>
		/// <value>The Asset  Object.</value>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Asset AssetObject
        {
            get
            {
                // LoadProperty stores the new cache without the change tracking and rule checks
                // that SetProperty would run.
                if (!FieldManager.FieldExists(AssetObjectProperty))
                {
                    LoadProperty(AssetObjectProperty, new SingleObjectCache<Asset>());
                }
                SingleObjectCache<Asset> value = GetProperty(AssetObjectProperty);
                // The key passed in is the current AssetNo, read on every call. What comes back
                // therefore follows later edits to AssetNo, not only assignments made through this
                // property.
                return value.GetObject(this, this.AssetNo);
            }
            set
            {
                if (!FieldManager.FieldExists(AssetObjectProperty))
                {
                    LoadProperty(AssetObjectProperty, new SingleObjectCache<Asset>());
                }
                SingleObjectCache<Asset> cache = GetProperty(AssetObjectProperty);
                // The order matters. The reference goes into the cache first, then AssetNo is set,
                // and then RefreshAssetLookups reads the text back through this property's getter.
                // That getter queries the cache with the new AssetNo. Assigning null clears
                // AssetNo and all three text copies.
                cache.SetObjectReference(this, value);
                this.AssetNo = value != null ? (int?)value.AssetNo : null;
                RefreshAssetLookups();
            }
        }

        /// <summary>
        /// Copies ID, description and location from the linked asset, or clears all three when
        /// there is none. It is called from the AssetObject setter and from the
        /// SyncAssetWithAssetNo rule whenever AssetNo's rules run.
        /// </summary>
        private void RefreshAssetLookups()
        {
            Asset asset = AssetObject;
            if (asset != null)
            {
                _assetID = asset.AssetID;
                _assetDescription = asset.AssetDescription;
                _assetLocation = asset.AssetLocation;
            }
            else
            {
                _assetID = null;
                _assetDescription = null;
                _assetLocation = null;
            }
        }

        /// <summary>
        /// The getter prefers the linked asset's own ID over the cached text. When an unknown ID
        /// has been typed, AssetObject is null and the getter returns the typed text, which
        /// ValidAssetID then reports.
        /// </summary>
        [Browsable(true)]
        public string AssetID
        {
            get
            {
                if (AssetObject != null)
                {
                    return AssetObject.AssetID;
                }
                else
                {
                    return _assetID;
                }
            }
            set
            {
                // The static string.Equals compares ordinally and case-sensitively, so "a1" to
                // "A1" counts as a change and starts a new lookup.
                if (!string.Equals(_assetID, value))
                {
                    this._assetID = value;
                    // Null or empty text is stored without any lookup. The existing asset link and
                    // AssetNo are not touched in that case.
                    if (!string.IsNullOrEmpty(this._assetID))
                    {
                        // The first asset with a matching ID is taken. When none matches, a null
                        // is assigned, which clears AssetNo and the cached asset text, and the
                        // typed ID is then kept so ValidAssetID can report it.
                        Asset asset = WORMapperBusinessBase<Asset>.GetFirst("AssetID={0}", "", value);
                        this.AssetObject = asset;
                        if (asset == null)
                            this._assetID = value;
                    }
 
                    // Raised after the link and text are settled, so the AssetID rules
                    // (ValidAssetID, CheckAssetInactive) see the final state.
                    PropertyHasChanged("AssetID");
                }
            }
        }

        /// <summary>
        /// Same lazy cache pattern as AssetObjectProperty, keyed by WODefNo.
        /// </summary>
        private static PropertyInfo<SingleObjectCache<WODef>> WODefObjectProperty = RegisterProperty<
            SingleObjectCache<WODef>>(new PropertyInfo<SingleObjectCache<WODef>>("WODefObject"));
		/// <summary>
		/// Gets or sets the WODef  Object.
		/// </summary>
		/// <value>The WODef  Object.</value>
		[Browsable(false)]
        public WODef WODefObject
        {
            get
            {
                if (!FieldManager.FieldExists(WODefObjectProperty))
                {
                    LoadProperty(WODefObjectProperty, new SingleObjectCache<WODef>());
                }
                SingleObjectCache<WODef> value = GetProperty(WODefObjectProperty);
                // Looked up with the current WODefNo on every read, just as AssetObject uses
                // AssetNo.
                return value.GetObject(this, this.WODefNo);
            }
            set
            {
                if (!FieldManager.FieldExists(WODefObjectProperty))
                {
                    LoadProperty(WODefObjectProperty, new SingleObjectCache<WODef>());
                }
                SingleObjectCache<WODef> cache = GetProperty(WODefObjectProperty);
                cache.SetObjectReference(this, value);
                // For a non-null template only the key is written here. The text copies are then
                // left to SyncWODefWithWODefNo, which is registered on WODefNo. The null branch
                // clears them directly.
                if (value != null)
                {
                    this.WODefNo = (int?)value.WODefNo;
                }
                else
                {
                    this.WODefNo = null;

                    RefreshWODefLookups();
                }
            }
        }

        /// <summary>
        /// Copies only the ID and description from the linked template; _wODefOwner is not touched
        /// here. It is reached from the null branch of the WODefObject setter and from
        /// SyncWODefWithWODefNo.
        /// </summary>
        private void RefreshWODefLookups()
        {
            WODef workOrder = this.WODefObject;
            if (workOrder != null)
            {
                _wODefID = workOrder.WODefID;
                _wODefDescription = workOrder.WODefDescription;
            }
            else
            {
                _wODefID = null;
                _wODefDescription = null;
            }
        }

        #region GetWOObject 
        /// <summary>
        /// Builds the WO cache on first use and looks it up by WONo. When WONo is null it returns
        /// null without creating the cache.
        /// </summary>
        public WO GetWOObject()
        {
            if (this.WONo.HasValue)
            {
                if (this._WO == null)
                    this._WO = new SingleObjectCache<WO>();
                return this._WO.GetObject((object)this.WONo);
            }
            else
            {
                // if there is no entry for the object, return null
                return null;
            }
        }
        #endregion

        /// <summary>
        /// NotUndoable keeps this cache out of CSLA's n-level undo snapshots, so CancelEdit does
        /// not restore it. It is a plain field, not a managed property.
        /// </summary>
        [NotUndoable()]
        private SingleObjectCache<WO> _WO;

        /// <summary>
        /// Gets the WO  Object.
        /// </summary>
        /// <value>The WO  Object.</value>
        [Browsable(false)]
        public WO WOObject
        {
            get
            {
                // Each access calls GetWOObject again. WODescription and WOID therefore do the
                // lookup twice when a WO exists.
                return GetWOObject();
            }
        }

        /// <summary>
        /// A virtual property that wraps the WO.WODescription
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public String WODescription
        {
            get
            {
                if (WOObject != null)
                {
                    return WOObject.WODescription;
                }
                else
                {
                    // Returns an empty string rather than null when no WO is linked, and WOID
                    // below does the same, so bound displays never receive null.
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// A virtual property that wraps the WO.WOID
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public String WOID
        {
            get
            {
                if (WOObject != null)
                {
                    return WOObject.WOID;
                }
                else 
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Lightweight lookup of the parts crib name
        /// </summary>
        private LightWeightDescription<Crib> _cribName;

        /// <summary>
        /// A virtual property that wraps the Name
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public String PartsCribName
        {
            get
            {
                // Created on the first read. The Crib description is then looked up by _partsCrib
                // on every read, and a null _partsCrib is passed on as it is.
                if (_cribName == null)
                    _cribName = new LightWeightDescription<Crib>("Name");
                return _cribName.GetDescription(this._partsCrib);
            }
        }

	    /// <summary>
        /// A virtual property that wraps the valuelist IntervalType
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public NameValueListBase<byte, string>.NameValuePair IntervalTypeObject
        {
            get
            {
				// A null IntervalType counts as 0. The list is indexed by position, so each byte
				// value must match its entry's position. For example, IntervalType 5 reads element
				// 5. IntervalTypeDesc goes through this same getter.
				return IntervalTypeList.GetList()[(int)this.IntervalType.GetValueOrDefault()];
            }
	        set
            {
                // Only the pair's Key is used. Assigning a null pair throws when Key is read.
                this.IntervalType = value.Key;
            }
        }

	    /// <summary>
        /// A virtual property that wraps the valuelist Priority
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public NameValueListBase<int, string>.NameValuePair PriorityObject
        {
            get
            {
				return WODefSchedulePriorityList.GetList()[(int)Priority.GetValueOrDefault()];
            }
	        set
            {
                // The int key of the priority list is narrowed to byte here. The getter above
                // indexes WODefSchedulePriorityList by position in the same way as
                // IntervalTypeObject.
                Priority = (byte)value.Key;
            }
        }

        /// <summary>
        /// Gets or sets the WODefID.
        /// </summary>
        /// <value>The WODefID.</value>
        public string WODefID
        {
            get
            {
                return _wODefID;
            }
            set
            {
                // The text is stored first, and every change, including to null, runs a lookup.
                // The query accepts only templates whose WODefInactive is not true, so an inactive
                // template's ID behaves like an unknown one.
                if (!string.Equals(value, _wODefID))
                {
                    _wODefID = value;
                    WODef wODef = WORMapperBusinessBase<WODef>.GetFirst("WODefID={0} AND NOT WODefInactive = {1}", "WODEFID", _wODefID, true);
                    // When a template is found, assigning WODefObject sets WODefNo. The WODefID
                    // rules are then expected to run through the two-way dependency registered
                    // between WODefNo and WODefID. If the found template has the same WODefNo as
                    // before, that setter sees no change.
                    if (wODef != null)
                        WODefObject = wODef;
                    else
                    {
                        // With no match, the description and key fields are cleared directly, so
                        // no change notification is raised for WODefNo. The explicit
                        // PropertyHasChanged then runs the WODefID rules, where ValidWODefID
                        // reports the typed text.
                        _wODefDescription = null;
                        _wODefNo = null;
                        PropertyHasChanged("WODefID");
                    }
                }
            }
        }
		 #endregion

        //Note the _wODefScheduleNo is primary key member
		//_wODefNo is a required field
            //WODefID is a required field

    #region Business Rules

        [Browsable(false)]
        protected override bool IsDirtyLookup
        {
            get
            {
                // True when a new object has either ID text, or when either text field is dirty.
                // For example, a new schedule given WODefID "T1" returns true, and a loaded one
                // whose text fields are unchanged returns false.
                return (IsNew && (!string.IsNullOrEmpty(this._wODefID) || !string.IsNullOrEmpty(this._assetID))) || 
                    IsDirtyField("_wODefID") || IsDirtyField("_assetID");
            }
        }

        /// <summary>
        /// Passes this schedule to WO.RecalculateSchedule. Its only caller here is
        /// RecalculateScheduleOnChange, which calls it only on the client.
        /// </summary>
        private void RecalculateSchedule()
        {
            WO.RecalculateSchedule(this);
        }


		/// <summary>
		/// The base rules are added first. Several rules below check consistency or copy data, not
		/// just required values, because SyncAssetWithAssetNo and SyncWODefWithWODefNo refresh the
		/// cached text as a side effect of running.
		/// </summary>
		protected override void AddBusinessRules()
		{
            base.AddBusinessRules();
			ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<Int32>, "WODefNo");
			ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<Byte>, "IntervalType");

            // make sure AssetNo/AssetID are located
            ValidationRules.AddRule<WODefSchedule>(ValidAssetID, "AssetID");
            ValidationRules.AddRule<WODefSchedule>(CheckAssetInactive, "AssetID");
            ValidationRules.AddRule<WODefSchedule>(SyncAssetWithAssetNo, "AssetNo");
            // One-way dependency: checking AssetNo also checks the AssetID rules, so a direct
            // AssetNo edit re-syncs the text and then validates it. Checking AssetID does not
            // re-run the AssetNo rules.
            ValidationRules.AddDependentProperty("AssetNo", "AssetID", false);

            ValidationRules.AddRule(CommonRules.StringRequired, "WODefID");
            ValidationRules.AddRule<WODefSchedule>(ValidWODefID, "WODefID");
            // make sure no open WO is associated with it before we change WODefNo
            ValidationRules.AddRule<WODefSchedule>(BlockWODefChangeIfActiveWO, "WODefNo");
            ValidationRules.AddRule<WODefSchedule>(CheckWODefInactive, "WODefNo");
            ValidationRules.AddRule<WODefSchedule>(SyncWODefWithWODefNo, "WODefNo");
            // The final true makes the link two-way: checking either WODefNo or WODefID re-checks
            // the other's rules.
            ValidationRules.AddDependentProperty("WODefNo", "WODefID", true);

            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<DateTime>, "BaseDate");
            // Interval and RunUnitsInterval have a minimum of 1 here. Whether a blank value is
            // acceptable is decided by the IntervalType-based rules below.
            ValidationRules.AddRule(CustomRules.NullableMinValue<int>, 
                new CommonRules.MinValueRuleArgs<int>("RunUnitsInterval", 1));
            ValidationRules.AddRule(CustomRules.NullableMinValue<int>, 
                new CommonRules.MinValueRuleArgs<int>("Interval", 1));

            // Each of these four rules reads IntervalType, so each property depends on it.
            // Switching the type to 6 immediately flags a blank OverrideNextWODate, without that
            // field being edited.
            ValidationRules.AddRule<WODefSchedule>(CheckIntervalRequired, "Interval");
            ValidationRules.AddDependentProperty("IntervalType", "Interval");

            ValidationRules.AddRule<WODefSchedule>(CheckRunUnitsIntervalRequired, "RunUnitsInterval");
            ValidationRules.AddDependentProperty("IntervalType", "RunUnitsInterval");

            ValidationRules.AddRule<WODefSchedule>(CheckReasonCodeRequired, "ReasonCode");
            ValidationRules.AddDependentProperty("IntervalType", "ReasonCode");

            ValidationRules.AddRule<WODefSchedule>(CheckNextDateRequired, "OverrideNextWODate");
            ValidationRules.AddDependentProperty("IntervalType", "OverrideNextWODate");

            // OvrWODueDays may be 0 but not negative.
            ValidationRules.AddRule(CustomRules.NullableMinValue<int>,
                new CommonRules.MinValueRuleArgs<int>("OvrWODueDays", 0));

            // "NP:FORCERECALCULATE" is only a rule key, with no property behind it. Nine
            // dependencies send changes in the scheduling inputs (override date, interval, type,
            // preferred day, float flag, base run units, run-unit interval, template and base
            // date) to this one rule.
            ValidationRules.AddRule<WODefSchedule>(RecalculateScheduleOnChange, "NP:FORCERECALCULATE");
            ValidationRules.AddDependentProperty("OverrideNextWODate", "NP:FORCERECALCULATE");
            ValidationRules.AddDependentProperty("Interval", "NP:FORCERECALCULATE");
            ValidationRules.AddDependentProperty("IntervalType", "NP:FORCERECALCULATE");
            ValidationRules.AddDependentProperty("PreferredDay", "NP:FORCERECALCULATE");
            ValidationRules.AddDependentProperty("FloatSchedule", "NP:FORCERECALCULATE");
            ValidationRules.AddDependentProperty("BaseRunUnits", "NP:FORCERECALCULATE");
            ValidationRules.AddDependentProperty("RunUnitsInterval", "NP:FORCERECALCULATE");
            ValidationRules.AddDependentProperty("WODefNo", "NP:FORCERECALCULATE");
            ValidationRules.AddDependentProperty("BaseDate", "NP:FORCERECALCULATE");
        }

        /// <summary>
        /// Broken when AssetID text is present but no asset is linked. This relies on the AssetID
        /// setter keeping the typed text after a failed lookup.
        /// </summary>
        protected static bool ValidAssetID(WODefSchedule target, RuleArgs e)
        {
            bool isValid = true;
            if (!string.IsNullOrEmpty(target.AssetID) && target.AssetObject == null)
            {
                e.Description = string.Format("Invalid Asset ID value '{0}'", target.AssetID);
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Same check for the template. WODefID returns only the cached text, so unknown typed text
        /// remains visible to this rule.
        /// </summary>
        protected static bool ValidWODefID(WODefSchedule target, RuleArgs e)
        {
            bool isValid = true;
            if (!string.IsNullOrEmpty(target.WODefID) && target.WODefObject == null)
            {
                e.Description = string.Format("Invalid WO Template ID value '{0}'", target.WODefID);
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Always valid. It is registered only so that running AssetNo's rules refreshes the cached
        /// asset text.
        /// </summary>
        protected static bool SyncAssetWithAssetNo(WODefSchedule target, RuleArgs e)
        {
            bool isValid = true;

            target.RefreshAssetLookups();
            return isValid;
        }

        /// <summary>
        /// Refreshes the text only when a template resolves. If WODefNo points nowhere, the
        /// previous text stays for ValidWODefID to judge.
        /// </summary>
        protected static bool SyncWODefWithWODefNo(WODefSchedule target, RuleArgs e)
        {
            bool isValid = true;
            if (target.WODefObject != null)
            {
                target.RefreshWODefLookups();
            }
            return isValid;
        }

        /// <summary>
        /// Make sure no open WO is associated with it before we change WODefNo
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        protected static bool BlockWODefChangeIfActiveWO(WODefSchedule target, RuleArgs e)
        {
            bool isValid = true;
            // Breaks only when a WO is linked (WONo has a value) and the _wODefNo field is dirty.
            if (target.WONo.HasValue && target.IsDirtyField("_wODefNo"))
            {
                e.Description = string.Format("Work Order Template cannot be changed while open Work Order is associated with schedule", target.AssetID);
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// If recalculation rules are changed, recalculate
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        protected static bool RecalculateScheduleOnChange(WODefSchedule target, RuleArgs e)
        {
            // Recalculation runs only when rules are checked on the client, not when the same
            // rules run on the server. The rule always returns true, so it never marks the object
            // invalid.
            if (ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client)
                target.RecalculateSchedule();
            return true;
        }
        #endregion

		#region IActiveRecord Members

        /// <summary>
        /// The inverse of the inactive flag. CheckAssetInactive and CheckWODefInactive cast other
        /// records to this interface and read the same member.
        /// </summary>
        bool IActiveRecord.IsActiveRecord
        {
            get { return !_wODefScheduleInactive; }
        }

		#endregion

        protected static bool CheckAssetInactive(WODefSchedule target, RuleArgs e)
        {
            bool isValid = true;
            // Skipped when AssetNo is null or 0 (GetValueOrDefault turns null into 0), and also
            // when the asset does not resolve, which ValidAssetID reports instead.
            if (target.AssetNo.GetValueOrDefault() != 0 && target.AssetObject != null && !((IActiveRecord)target.AssetObject).IsActiveRecord)
            {
                e.Description = string.Format(Resource.IDS_MSG_RECORDINACTIVE, typeof(Asset).Name, target.AssetID);
                isValid = false;
            }
            return isValid;
        }

        protected static bool CheckIntervalRequired(WODefSchedule target, RuleArgs e)
        {
            bool isValid = true;
            // Interval is required only for IntervalType 0 through 3, and a null type counts as 0.
            // Example: type null with Interval null breaks, and the message uses the description
            // of type 0. Other type values accept a blank Interval.
            if (!target.Interval.HasValue)
            {
                switch (target.IntervalType.GetValueOrDefault())
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        e.Description = string.Format(Resource.IDS_MSG_INTERVALREQUIRED,
                            IntervalTypeList.GetDescription(target.IntervalType.GetValueOrDefault()));
                        isValid = false;
                        break;
                }
            }
            return isValid;
        }

        protected static bool CheckRunUnitsIntervalRequired(WODefSchedule target, RuleArgs e)
        {
            bool isValid = true;
            // Comparing a byte? to 5 is false for null, so a null type never requires
            // RunUnitsInterval. CheckReasonCodeRequired and CheckNextDateRequired treat 7 and 6
            // the same way.
            if (!target.RunUnitsInterval.HasValue && target.IntervalType == 5)
            {
                e.Description = Resource.IDS_PLEASEENTERAMETERRUNUNITSINTERVAL;
                isValid = false;
            }
            return isValid;
        }

        protected static bool CheckReasonCodeRequired(WODefSchedule target, RuleArgs e)
        {
            bool isValid = true;
            // Both null and empty reason codes count as missing.
            if (string.IsNullOrEmpty(target.ReasonCode) && target.IntervalType == 7)
            {
                e.Description = Resource.IDS_PLEASESPECIFYREASONCODEWHENUSINGINTERVAL;
                isValid = false;
            }
            return isValid;
        }

        protected static bool CheckNextDateRequired(WODefSchedule target, RuleArgs e)
        {
            bool isValid = true;
            // A blank OverrideNextWODate is rejected only for IntervalType 6.
            if (!target.OverrideNextWODate.HasValue && 
                target.IntervalType == 6)
            {
                e.Description = Resource.IDS_PLEASESPECIFYNEXTDATEWHENUSINGINTERVALONCE;
                isValid = false;
            }
            return isValid;
        }

        protected static bool CheckWODefInactive(WODefSchedule target, RuleArgs e)
        {
            bool isValid = true;
            // Same guards as CheckAssetInactive, applied to WODefNo and the linked template.
            if (target.WODefNo.GetValueOrDefault() != 0 && target.WODefObject != null && !((IActiveRecord)target.WODefObject).IsActiveRecord)
            {
                // The message names the type and shows the template as "ID [No]". For example, ID
                // "T1" with number 12 gives "T1 [12]".
                e.Description = string.Format(Resource.IDS_MSG_RECORDINACTIVE,
                    typeof(WODef).Name,
                    string.Format("{0} [{1}]", target.WODefObject.WODefID, target.WODefObject.WODefNo));
                isValid = false;
            }
            return isValid;
        }
        #region Referential Integrity
        
		/// <summary>
		/// Static, so the relation is registered the same way for every instance.
		/// AddReferentialIntegrityRules below is its only caller here.
		/// </summary>
		private static void AddClassReferentialIntegrityRules()
		{
			// Registers the Reservation table's ReservationWODefScheduleNo column as a related
			// column, with the DRT_NULLIFYREF option.
			Csla.WORMapper.WORMapperBusinessBase<WODefSchedule>.IMPLEMENT_RELATEDTABLEEX("Reservation", "ReservationWODefScheduleNo", IntegrityRule.DRT_NULLIFYREF);
		}

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();		
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Always an empty string.
        /// </summary>
        [Browsable(false)]
        public string UserValuePrefix
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Unlike the other properties, CreateWO is kept in the CSLA field manager and goes through
        /// GetProperty and SetProperty. It has no private field and no case in the IObjectHelper
        /// indexer.
        /// </summary>
        private static PropertyInfo<bool> CreateWOProperty = RegisterProperty<bool>(new PropertyInfo<bool>("CreateWO"));
        public bool CreateWO
        {
            get { return GetProperty(CreateWOProperty); }
            set { SetProperty(CreateWOProperty, value); }
        }

        public string IntervalTypeDesc
        {
            get { return IntervalTypeObject.Value; }
        }

        /// <summary>
        /// DataObjectField(true, true) marks this property as primary key and identity for
        /// designers. The setter is internal, and ReadOnly keeps property grids from editing it.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [DataObjectField(true, true)]
        [DisplayColumn("No.", 0)]
        public int WODefScheduleNo
        {
            get { return _wODefScheduleNo; }
            internal set
            {
                // The field-backed setters all follow this pattern. They compare first, so
                // assigning the current value raises nothing. Otherwise they report the old value
                // and field name, assign, and then raise the change.
                if (_wODefScheduleNo != value)
                {
                    OnPropertyChanging("WODefScheduleNo", _wODefScheduleNo, "_wODefScheduleNo");
                    _wODefScheduleNo = value;
                    OnPropertyChanged("WODefScheduleNo");
                }
            }
        }

        public int? WODefNo
        {
            get { return _wODefNo; }
            set
            {
                if (_wODefNo != value)
                {
                    // Changing WODefNo here, whether directly or through WODefObject, is what
                    // reaches BlockWODefChangeIfActiveWO, CheckWODefInactive, SyncWODefWithWODefNo
                    // and the recalculation rule.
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

        [System.ComponentModel.ReadOnly(true)]
        public byte? EquipmentType
        {
            get { return _equipmentType; }
            internal set
            {
                if (_equipmentType != value)
                {
                    OnPropertyChanging("EquipmentType", _equipmentType, "_equipmentType");
                    _equipmentType = value;
                    OnPropertyChanged("EquipmentType");
                }
            }
        }

        [DisplayColumn("Last Date", 10)]
        [System.ComponentModel.ReadOnly(true)]
        public DateTime? LastWODate
        {
            get { return _lastWODate; }
            internal set
            {
                if (_lastWODate != value)
                {
                    OnPropertyChanging("LastWODate", _lastWODate, "_lastWODate");
                    _lastWODate = value;
                    // The field is passed by ref to Utilities.StripMilliseconds after assignment
                    // and before OnPropertyChanged, so any adjustment it makes is already in place
                    // when listeners are notified. The other date setters do the same.
                    Utilities.StripMilliseconds(ref _lastWODate);
                    OnPropertyChanged("LastWODate");
                }
            }
        }

        public DateTime? BaseDate
        {
            get { return _baseDate; }
            set
            {
                if (_baseDate != value)
                {
                    OnPropertyChanging("BaseDate", _baseDate, "_baseDate");
                    _baseDate = value;
                    Utilities.StripMilliseconds(ref _baseDate);
                    OnPropertyChanged("BaseDate");
                }
            }
        }

        [DisplayColumn("Next Date", 7)]
        [System.ComponentModel.ReadOnly(true)]
        public DateTime? NextWODate
        {
            get { return _nextWODate; }
            internal set
            {
                if (_nextWODate != value)
                {
                    OnPropertyChanging("NextWODate", _nextWODate, "_nextWODate");
                    _nextWODate = value;
                    Utilities.StripMilliseconds(ref _nextWODate);
                    OnPropertyChanged("NextWODate");
                }
            }
        }

        public DateTime? OverrideNextWODate
        {
            get { return _overrideNextWODate; }
            set
            {
                if (_overrideNextWODate != value)
                {
                    OnPropertyChanging("OverrideNextWODate", _overrideNextWODate, "_overrideNextWODate");
                    _overrideNextWODate = value;
                    Utilities.StripMilliseconds(ref _overrideNextWODate);
                    OnPropertyChanged("OverrideNextWODate");
                }
            }
        }

        [DisplayColumn("Interval", 8)]
        public int? Interval
        {
            get { return _interval; }
            set
            {
                if (_interval != value)
                {
                    OnPropertyChanging("Interval", _interval, "_interval");
                    _interval = value;
                    OnPropertyChanged("Interval");
                }
            }
        }

        [DisplayColumn("Type", 9)]
        public byte? IntervalType
        {
            get { return _intervalType; }
            set
            {
                if (_intervalType != value)
                {
                    OnPropertyChanging("IntervalType", _intervalType, "_intervalType");
                    _intervalType = value;
                    OnPropertyChanged("IntervalType");
                }
            }
        }

        public byte? PreferredDay
        {
            get { return _preferredDay; }
            set
            {
                if (_preferredDay != value)
                {
                    OnPropertyChanging("PreferredDay", _preferredDay, "_preferredDay");
                    _preferredDay = value;
                    OnPropertyChanged("PreferredDay");
                }
            }
        }

        public byte? Priority
        {
            get { return _priority; }
            set
            {
                if (_priority != value)
                {
                    OnPropertyChanging("Priority", _priority, "_priority");
                    _priority = value;
                    OnPropertyChanged("Priority");
                }
            }
        }

        /// <summary>
        /// Only this assembly can set the linked WO number. While it has a value,
        /// BlockWODefChangeIfActiveWO rejects template changes.
        /// </summary>
        [DisplayColumn("WO", 12)]
        [System.ComponentModel.ReadOnly(true)]
        public int? WONo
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

        public bool FloatSchedule
        {
            get { return _floatSchedule; }
            set
            {
                if (_floatSchedule != value)
                {
                    OnPropertyChanging("FloatSchedule", _floatSchedule, "_floatSchedule");
                    _floatSchedule = value;
                    OnPropertyChanged("FloatSchedule");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public int? LastRunUnits
        {
            get { return _lastRunUnits; }
            internal set
            {
                if (_lastRunUnits != value)
                {
                    OnPropertyChanging("LastRunUnits", _lastRunUnits, "_lastRunUnits");
                    _lastRunUnits = value;
                    OnPropertyChanged("LastRunUnits");
                }
            }
        }

        public int? BaseRunUnits
        {
            get { return _baseRunUnits; }
            set
            {
                if (_baseRunUnits != value)
                {
                    OnPropertyChanging("BaseRunUnits", _baseRunUnits, "_baseRunUnits");
                    _baseRunUnits = value;
                    OnPropertyChanged("BaseRunUnits");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public int? NextRunUnits
        {
            get { return _nextRunUnits; }
            internal set
            {
                if (_nextRunUnits != value)
                {
                    OnPropertyChanging("NextRunUnits", _nextRunUnits, "_nextRunUnits");
                    _nextRunUnits = value;
                    OnPropertyChanged("NextRunUnits");
                }
            }
        }

        public int? OverrideNextRunUnits
        {
            get { return _overrideNextRunUnits; }
            set
            {
                if (_overrideNextRunUnits != value)
                {
                    OnPropertyChanging("OverrideNextRunUnits", _overrideNextRunUnits, "_overrideNextRunUnits");
                    _overrideNextRunUnits = value;
                    OnPropertyChanged("OverrideNextRunUnits");
                }
            }
        }

        [DisplayColumn("Inactive", 11)]
        public bool WODefScheduleInactive
        {
            get { return _wODefScheduleInactive; }
            set
            {
                if (_wODefScheduleInactive != value)
                {
                    OnPropertyChanging("WODefScheduleInactive", _wODefScheduleInactive, "_wODefScheduleInactive");
                    _wODefScheduleInactive = value;
                    OnPropertyChanged("WODefScheduleInactive");
                }
            }
        }

        public int? RunUnitsInterval
        {
            get { return _runUnitsInterval; }
            set
            {
                if (_runUnitsInterval != value)
                {
                    OnPropertyChanging("RunUnitsInterval", _runUnitsInterval, "_runUnitsInterval");
                    _runUnitsInterval = value;
                    OnPropertyChanged("RunUnitsInterval");
                }
            }
        }

        [DisplayColumn("Reason", 4)]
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

        [System.ComponentModel.ReadOnly(true)]
        public DateTime? WodefscheduleAdddate
        {
            get { return _wodefscheduleAdddate; }
            internal set
            {
                if (_wodefscheduleAdddate != value)
                {
                    OnPropertyChanging("WodefscheduleAdddate", _wodefscheduleAdddate, "_wodefscheduleAdddate");
                    _wodefscheduleAdddate = value;
                    Utilities.StripMilliseconds(ref _wodefscheduleAdddate);
                    OnPropertyChanged("WodefscheduleAdddate");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public string WodefscheduleAdduid
        {
            get { return _wodefscheduleAdduid; }
            internal set
            {
                if (_wodefscheduleAdduid != value)
                {
                    OnPropertyChanging("WodefscheduleAdduid", _wodefscheduleAdduid, "_wodefscheduleAdduid");
                    _wodefscheduleAdduid = value;
                    OnPropertyChanged("WodefscheduleAdduid");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public DateTime? WodefscheduleUpdatedate
        {
            get { return _wodefscheduleUpdatedate; }
            internal set
            {
                if (_wodefscheduleUpdatedate != value)
                {
                    OnPropertyChanging("WodefscheduleUpdatedate", _wodefscheduleUpdatedate, "_wodefscheduleUpdatedate");
                    _wodefscheduleUpdatedate = value;
                    Utilities.StripMilliseconds(ref _wodefscheduleUpdatedate);
                    OnPropertyChanged("WodefscheduleUpdatedate");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public string WodefscheduleUpdateuid
        {
            get { return _wodefscheduleUpdateuid; }
            internal set
            {
                if (_wodefscheduleUpdateuid != value)
                {
                    OnPropertyChanging("WodefscheduleUpdateuid", _wodefscheduleUpdateuid, "_wodefscheduleUpdateuid");
                    _wodefscheduleUpdateuid = value;
                    OnPropertyChanged("WodefscheduleUpdateuid");
                }
            }
        }

        public int? OvrWODueDays
        {
            get { return _ovrWODueDays; }
            set
            {
                if (_ovrWODueDays != value)
                {
                    OnPropertyChanging("OvrWODueDays", _ovrWODueDays, "_ovrWODueDays");
                    _ovrWODueDays = value;
                    OnPropertyChanged("OvrWODueDays");
                }
            }
        }

        /// <summary>
        /// A read-only view of the cached template text with no lookup, in contrast to WODefID.
        /// Only this property carries the "Template ID" display column.
        /// </summary>
        [DisplayColumn("Template ID", 1)]
        public string _WODefID
        {
            get { return _wODefID; }
        }

        [DisplayColumn("T Description", 2)]
        public string WODefDescription
        {
            get { return _wODefDescription; }
        }

        public string WODefOwner
        {
            get { return _wODefOwner; }
        }

        /// <summary>
        /// Returns the raw cached asset text, whereas AssetID prefers the linked asset's current
        /// ID.
        /// </summary>
        [DisplayColumn("Asset ID", 3)]
        public string _AssetID
        {
            get { return _assetID; }
        }

        [DisplayColumn("Description", 6)]
        public string AssetDescription
        {
            get { return _assetDescription; }
        }

        [DisplayColumn("Location", 5)]
        public string AssetLocation
        {
            get { return _assetLocation; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Protected and parameterless, so code outside the class hierarchy has to use the
        /// startTracking overload.
        /// </summary>
        protected WODefSchedule()
        {
        }

        public WODefSchedule(bool startTracking)
            : base(startTracking)
        {
        }

        #endregion

        #region Primary Key

        /// <summary>
        /// The int key is returned boxed as object. GetPrimaryKeyMember below returns the same
        /// field's name, which matches the indexer's case.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _wODefScheduleNo;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_wODefScheduleNo";
        }

        #endregion
        
        #region Navigation Properties

        /// <summary>
        /// Managed field for the audit list. The AuditHistory getter obtains it through
        /// GetRelatedChildList.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<
            WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));

        [System.ComponentModel.ReadOnly(true), Browsable(false)]
		public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
		{
			get { return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty); }
		}

		#endregion

        /// <summary>
        /// Uses comparisons rather than subtracting keys, so no overflow occurs even at int
        /// extremes. For example, 5 against 9 returns -1. A null other throws
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(WODefSchedule other)
        {
            if (_wODefScheduleNo == other._wODefScheduleNo)
                return 0;
            if (_wODefScheduleNo > other._wODefScheduleNo)
                return 1;
            return -1;
        }
    }
}
