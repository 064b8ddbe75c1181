/*
 * Records one stay of a work order at a location: the location, the employee, the start and end
 * times, and copies of the location description and the employee name. Setting WOLocationId or
 * WOEmployeeId refreshes those copies through LightWeightDescription lookups. DataPortal_Create
 * fills the employee and start time for new records before checking rules. IsCurrentLocation is
 * computed from the owning WO, reached through GetBaseObject, and is kept exclusive among that
 * WO's histories. Validation requires the ids and WONo and stops the end time from preceding the
 * start time.
 */
using System;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Validation;
using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Properties;

namespace ValviVik.CribMaster.Data
{
    [Serializable(), System.ComponentModel.DataObject(true)]
    public class WOLocationHistory : PersistBase<WOLocationHistory>, IObjectHelper, IComparable<WOLocationHistory>
    {
        /// <summary>
        /// Both lookup helpers are created on first use by the name properties and then reused for
        /// the life of the instance.
        /// </summary>
        private LightWeightDescription<EMPLOYEE> _employeeDescription;
        private LightWeightDescription<WOLocation> _WOLocationDescription;
        /// <summary>
        /// Null means not yet computed. The getter fills it from the owning WO, and this record's
        /// setter or another record's setter overwrites it.
        /// </summary>
        private bool? _IsCurrentLocation;

        #region Attributes

        private int _wOLocationHistoryNo;
        private int? _wONo;
        private string _wOLocationId;
        private string _wOEmployeeId;
        private DateTime? _wOLocationStartTime;
        private DateTime? _wOLocationEndTime;
        private string _description;
        private string _wOEmployeeName;

        #endregion

        /// <summary>
        /// Returns a fresh instance from the protected constructor, with every field at its
        /// default, e.g. key 0 and null ids.
        /// </summary>
        public static WOLocationHistory NullReference()
        {
            WOLocationHistory nullReference = new WOLocationHistory();

            return nullReference;
        }

        /// <summary>
        /// Base creation runs first. The defaults are then assigned through the property setters
        /// rather than the fields, so the employee name lookup runs. CheckRules runs last so that
        /// the rule results reflect these defaults.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();

            this.WOEmployeeId = EMPLOYEE.GetCurrentUserId();
            this.WOLocationStartTime = DateTimeHelper.CurrentTime;
            this.ValidationRules.CheckRules();
        }

        #region Lightwight Relationship Attributes

        [System.ComponentModel.Browsable(false)]
        public string EmployeeName
        {
            get
            {
                // Created once with the "Name" column. Each read then looks up the current
                // _wOEmployeeId, so the result follows later id changes.
                if (_employeeDescription == null)
                    _employeeDescription = new LightWeightDescription<EMPLOYEE>("Name");

                return _employeeDescription.GetDescription(this._wOEmployeeId);
            }
        }

        /// <summary>
        /// Caches the looked-up name in _wOEmployeeName, which has no public setter. It then raises
        /// the change for the read-only WOEmployeeName property.
        /// </summary>
        private void OnEmployeeIdChanged()
        {
            this._wOEmployeeName = this.EmployeeName;
            PropertyHasChanged("WOEmployeeName");
        }


        [System.ComponentModel.Browsable(false)]
        public string WOLocationName
        {
            get
            {
                if (_WOLocationDescription == null)
                    _WOLocationDescription = new LightWeightDescription<WOLocation>("Description");

                return _WOLocationDescription.GetDescription(this._wOLocationId);
            }
        }

        /// <summary>
        /// Copies the Description looked up for the new location id into _description and raises
        /// the change for the read-only Description property.
        /// </summary>
        private void OnWOLocationIdChanged()
        {
            this._description = this.WOLocationName;
            PropertyHasChanged("Description");
        }

        [System.ComponentModel.Browsable(false)]
        protected override bool IsDirtyLookup
        {
            // True in four cases: a new record with an employee id, a null or empty location id,
            // or a dirty value in either id field. A loaded record whose ids are unchanged and
            // non-empty yields false. A new record whose employee id was set by DataPortal_Create
            // yields true.
            get
            {
                // to be safe, create the description value, instead of relying on the lookup
                return ((this.IsNew && !string.IsNullOrEmpty(this._wOEmployeeId)) || string.IsNullOrEmpty(this._wOLocationId) || this.IsDirtyField("_wOEmployeeId") ||
                    this.IsDirtyField("_wOLocationId"));
            }
        }

        #endregion

        /// <summary>
        /// Returns or sets true if the current location is the current location for the WO.
        /// </summary>
        public bool IsCurrentLocation
        {
            get
            {
                // Computed only on the first read. string.Equals is ordinal and treats two nulls
                // as equal, so a history and a WO that both lack a location count as current. With
                // no owning WO the answer is false. Later changes to WOLocationId do not clear the
                // cached value.
                if (!this._IsCurrentLocation.HasValue)
                {
                    WO workOrder = this.GetWO();

                    if (workOrder == null)
                        this._IsCurrentLocation = false;
                    else
                        this._IsCurrentLocation = string.Equals(this.WOLocationId, workOrder.WOLocationID);
                }

                return this._IsCurrentLocation.Value;
            }
            set
            {
                // The nullable cache is compared with value, so a first set to false on an
                // uncomputed record still counts as a change, because null differs from false.
                if (this._IsCurrentLocation != value)
                {
                    this._IsCurrentLocation = value;

                    // if this one is being set to the current, make sure all the others are not
                    if (value)
                    {
                        // Only a true value touches the other records. Their caches are written
                        // directly, so they raise no change notification. The WO's own
                        // WOLocationID is not changed here.
                        WO workOrder = this.GetWO();

                        if (workOrder != null)
                        {
                            foreach (WOLocationHistory locationHistory in workOrder.WOLocationHistoryList)
                            {
                                // skip this one
                                if (ReferenceEquals(locationHistory, this))
                                    continue;

                                locationHistory._IsCurrentLocation = false;
                            }
                        }
                    }

                    PropertyHasChanged("IsCurrentLocation");
                }
            }
        }

        /// <summary>
        /// Returns null when there is no base object or when it is not a WO. Both callers treat
        /// null as having no owning work order.
        /// </summary>
        private WO GetWO()
        {
            return GetBaseObject() as WO;
        }

        // Object level schema validation checks
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // StringRequired fails on null or empty ids, so both ids must be set before the record
            // is valid.
            ValidationRules.AddRule(CommonRules.StringRequired, "WOLocationId");
            ValidationRules.AddRule(CommonRules.StringRequired, "WOEmployeeId");
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<int>, "WONo");
            
            ValidationRules.AddRule<WOLocationHistory>(EndTimeMustBeLaterThanStartTime, "WOLocationEndTime");

            // Links the end-time rule to the start time, so changing WOLocationStartTime also
            // reruns the check on WOLocationEndTime.
            ValidationRules.AddDependentProperty("WOLocationStartTime", "WOLocationEndTime");
        }

        /// <summary>
        /// Only forwards to the base update with the same transaction.
        /// </summary>
        public override void Update(TransactionContext transaction)
        {
            base.Update(transaction);
        }

        protected static bool EndTimeMustBeLaterThanStartTime(WOLocationHistory target, Csla.Validation.RuleArgs e)
        {
            bool isOkay = true;
            DateTime? startTime = target.WOLocationStartTime;
            DateTime? endTime = target.WOLocationEndTime;

            // Fails only when both times are present and the start is strictly later. Equal times,
            // or a missing time, pass. For example, start 10:00 with end 09:59 fails with
            // IDS_MSG_ENDTIMEMUSTBELATERTHANSTARTTIME, while start 10:00 with no end passes.
            if (startTime.HasValue && endTime.HasValue && startTime > endTime)
            {
                e.Description = Resource.IDS_MSG_ENDTIMEMUSTBELATERTHANSTARTTIME;
                isOkay = false;
            }

            return isOkay;
        }

        #region Properties

        /// <summary>
        /// Key and identity per the DataObjectField flags. The setter is internal, so outside the
        /// assembly the number arrives only through the indexer.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.DataObjectField(true, true)]
        public int WOLocationHistoryNo
        {
            get
            {
                return this._wOLocationHistoryNo;
            }
            internal set
            {
                if (this._wOLocationHistoryNo != value)
                {
                    OnPropertyChanging("WOLocationHistoryNo", this._wOLocationHistoryNo, "_wOLocationHistoryNo");
                    this._wOLocationHistoryNo = value;

                    PropertyHasChanged("WOLocationHistoryNo");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public int? WONo
        {
            get
            {
                return this._wONo;
            }
            internal set
            {
                // Nullable Equals treats null and null as equal, and null and a value as
                // different, so assigning null over null raises nothing.
                if (!Nullable<int>.Equals(this._wONo, value))
                {
                    OnPropertyChanging("WONo", this._wONo, "_wONo");
                    this._wONo = value;

                    PropertyHasChanged("WONo");
                }
            }
        }

        [DisplayColumn("Location", 0)]
        public string WOLocationId
        {
            get
            {
                return this._wOLocationId;
            }
            set
            {
                if (this._wOLocationId != value)
                {
                    OnPropertyChanging("WOLocationId", this._wOLocationId, "_wOLocationId");
                    this._wOLocationId = value;

                    PropertyHasChanged("WOLocationId");
                    // Runs after the field is assigned and PropertyHasChanged is raised, so the
                    // description lookup sees the new id.
                    OnWOLocationIdChanged();
                }
            }
        }

        [DisplayColumn("Employee", 4)]
        public string WOEmployeeId
        {
            get
            {
                return this._wOEmployeeId;
            }
            set
            {
                if (this._wOEmployeeId != value)
                {
                    OnPropertyChanging("WOEmployeeId", this._wOEmployeeId, "_wOEmployeeId");
                    this._wOEmployeeId = value;

                    PropertyHasChanged("WOEmployeeId");
                    OnEmployeeIdChanged();
                }
            }
        }

        [DisplayColumn("Start Time", 2)]
        public DateTime? WOLocationStartTime
        {
            get
            {
                return this._wOLocationStartTime;
            }
            set
            {
                if (!Nullable<DateTime>.Equals(this._wOLocationStartTime, value))
                {
                    OnPropertyChanging("WOLocationStartTime", this._wOLocationStartTime, "_wOLocationStartTime");
                    this._wOLocationStartTime = value;
                    // The change test compares the raw incoming value with the stored, already
                    // adjusted value. The adjustment then runs in place on the field through ref,
                    // before PropertyHasChanged, so listeners and rules see the adjusted value.
                    Utilities.StripMilliseconds(ref this._wOLocationStartTime);
                    PropertyHasChanged("WOLocationStartTime");
                }
            }
        }

        [DisplayColumn("End Time", 3)]
        public DateTime? WOLocationEndTime
        {
            get
            {
                return this._wOLocationEndTime;
            }
            set
            {
                if (!Nullable<DateTime>.Equals(this._wOLocationEndTime, value))
                {
                    OnPropertyChanging("WOLocationEndTime", this._wOLocationEndTime, "_wOLocationEndTime");
                    this._wOLocationEndTime = value;
                    Utilities.StripMilliseconds(ref this._wOLocationEndTime);
                    PropertyHasChanged("WOLocationEndTime");
                }
            }
        }

        /// <summary>
        /// Has no setter: the value is filled only by OnWOLocationIdChanged or through the indexer.
        /// </summary>
        [DisplayColumn("Description", 1)]
        public string Description
        {
            get
            {
                return this._description;
            }
        }

        /// <summary>
        /// Filled only by OnEmployeeIdChanged or through the indexer.
        /// </summary>
        [DisplayColumn("Name", 5)]
        public string WOEmployeeName
        {
            get
            {
                return this._wOEmployeeName;
            }
        }

        #endregion

        #region Constructors

        protected WOLocationHistory()
        {
        }

        /// <summary>
        /// Passes startTracking to the base. The protected parameterless constructor, used by
        /// NullReference, does not.
        /// </summary>
        public WOLocationHistory(bool startTracking)
            : base(startTracking)
        {
        }

        #endregion

        public override object GetPrimaryKeyValue()
        {
            return this._wOLocationHistoryNo;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_wOLocationHistoryNo";
        }

        #region IObjectHelper.this[string memberName] Accessor

        /// <summary>
        /// Field names here must match GetPrimaryKeyMember and the names the caller passes. An
        /// unknown name throws.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_wOLocationHistoryNo":
                        return this._wOLocationHistoryNo;
                    case "_wONo":
                        return this._wONo;
                    case "_wOLocationId":
                        return this._wOLocationId;
                    case "_wOEmployeeId":
                        return this._wOEmployeeId;
                    case "_wOLocationStartTime":
                        return this._wOLocationStartTime;
                    case "_wOLocationEndTime":
                        return this._wOLocationEndTime;
                    case "_description":
                        return this._description;
                    case "_wOEmployeeName":
                        return this._wOEmployeeName;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // While loading, a null is skipped and the field keeps its value, which also
                // avoids unboxing null into the non-nullable _wOLocationHistoryNo. Outside
                // loading, a null for that field throws on the (int) cast, while the other fields
                // accept null.
                if (value == null && this.IsLoading)
                    return;

                switch (memberName)
                {
                    case "_wOLocationHistoryNo":
                        this._wOLocationHistoryNo = (int)value;
                        break;
                    case "_wONo":
                        this._wONo = (int?)value;
                        break;
                    case "_wOLocationId":
                        this._wOLocationId = (string)value;
                        break;
                    case "_wOEmployeeId":
                        this._wOEmployeeId = (string)value;
                        break;
                    case "_wOLocationStartTime":
                        this._wOLocationStartTime = (DateTime?)value;
                        break;
                    case "_wOLocationEndTime":
                        this._wOLocationEndTime = (DateTime?)value;
                        break;
                    case "_description":
                        this._description = (string)value;
                        break;
                    case "_wOEmployeeName":
                        this._wOEmployeeName = (string)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders by history number using comparisons rather than subtraction, so extreme values
        /// cannot overflow: int.MinValue against 1 yields -1. Two records with the same number,
        /// e.g. both 0, compare equal.
        /// </summary>
        public int CompareTo(WOLocationHistory other)
        {
            // default to the primary key
            return this._wOLocationHistoryNo == other._wOLocationHistoryNo ? 0 :
                this._wOLocationHistoryNo > other._wOLocationHistoryNo ? 1 : -1;
        }

        #endregion
    }
}
