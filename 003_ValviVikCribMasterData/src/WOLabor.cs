/*
 * Models one labor entry against a work order as a persistable business object with validation,
 * change notification and mapper access. Property setters raise change events and then run
 * handlers that keep related values in step: start time, end time and duration recompute one
 * another, an employee or task change picks a craft code, and a craft or employee change picks an
 * hourly rate. The stored cost is kept current by a validation rule that reruns whenever rate, pay
 * type, duration or the cost override is checked. A second rule queries for open labor by the same
 * employee on a different work order. The mapper reads and writes raw fields through a
 * string-keyed indexer that bypasses every one of these handlers.
 */
using System;
using System.Linq;

using System.Collections.Generic;

// CribMaster Type Definition
using System.ComponentModel;
using ValviVik.CribMaster.Data.Properties;
using ValviVik.CribMaster.Data.Util;
using Wilson.ORMapper;

using Csla;
using Csla.Validation;
using Csla.Core;
using Csla.Data;
using Csla.WORMapper;
using Csla.WORMapper.Util;




namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// WOLabor SectionName class.
	/// </summary>
	[Serializable]
    [System.ComponentModel.DataObject(true)]
	[PermissionAttribute(PermissionType.View, "Work Order:Labor")]
	[PermissionAttribute(PermissionType.Edit, "Work Order:Labor")]
	[PermissionAttribute(PermissionType.Delete, "Work Order:Labor")]
	[PermissionAttribute(PermissionType.View, "Work Order:View")]
	[DisplayName("WO Labor Record")]
	public class WOLabor : PersistBase<WOLabor>, IUserValuePrefix, IObjectHelper, IComparable<WOLabor>
	{
		#region " Variables Declaration "

		#region "Primary Key"
		
		/// <summary>
		/// Identity of the row; the mapper writes it through the indexer, and it is also what
		/// CompareTo orders by.
		/// </summary>
		private Int32 _wOLaborNo;

		#endregion

		#region "Regular properties"

		/// <summary>
		/// Backing fields for the mapped columns; the indexer reads and writes them directly by
		/// field name, so loading data never runs the setter handlers.
		/// </summary>
		private Nullable<Int32> _wONo;
		private Nullable<Int32> _wOTaskNo;
		private Nullable<DateTime> _wOLaborDate;
		private string _wOLaborEmployeeID;
		private string _wOLaborCraftCode;
		private Nullable<decimal> _wOLaborDuration;
		private Nullable<decimal> _wOLaborRate;
		private string _wOLaborUser1;
		private string _wOLaborUser2;
		private string _wOLaborUser3;
		private string _wOLaborUser4;
		private string _wOLaborUser5;
		private string _wOLaborUser6;
		private Nullable<DateTime> _wOLaborStartTime;
		private Nullable<DateTime> _wOLaborEndTime;
		private Nullable<decimal> _wOLaborEstDuration;
		private Nullable<decimal> _wOLaborCost;
		private Nullable<decimal> _wOLaborCostOvr;
		private Nullable<byte> _wOLaborPayType;
		private string _wOLaborComment;
        /// <summary>
        /// Display copy of the employee's name, refreshed only by OnEmployeeChanged or by the
        /// mapper writing "_wOLaborEmployeeName".
        /// </summary>
        private string _wOLaborEmployeeName;
		#endregion

		#endregion

        /// <summary>
        /// Sets defaults for a brand-new record after the base creation logic has run.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            // initialization should go here
            //
            // it can be overridden by a field initialization call in the client application code.

            WOLaborCost = 0;
            // Duration is not set here and stays null, so ComputeCost returns null until hours are
            // entered or an override is given.
            WOLaborEstDuration = 0;
            WOLaborRate = 0;
            WOLaborPayType = 0;

            // WOLaborDate's setter passes the value through StripMilliseconds before notifying
            // listeners.
            WOLaborDate = DateTimeHelper.Now;
        }

        //Overridden to supply default values to parent WO
        public static WOLabor Create(WO parent, bool bChild)
        {
            // bChild selects the child-creation path (CreateChild) instead of the standalone
            // Create. WONo is copied from the parent afterwards, which raises only a plain
            // property change, because the WONo setter has no follow-up handler.
            WOLabor l = bChild ? CreateChild() : Create();
			l.WONo = parent.WONo;
            return l;
        }

		#region "New properties set"
		#region "Decimal to TimeSpan"
		/// <summary>
		/// Exposes the estimated hours as a TimeSpan. The getter never returns null: a null
		/// estimate reads as a zero span. Example: 1.5 hours reads as 1:30:00, and setting 2:15:00
		/// stores 2.25.
		/// </summary>
		public TimeSpan? EstimatedDurationTimeSpan
		{
			get
			{
				if (!WOLaborEstDuration.HasValue)
					return new TimeSpan(0);
				return TimeSpan.FromHours((double)WOLaborEstDuration.Value);
			}
			set
			{
				// Clearing the span clears the stored hours instead of storing zero, so the
				// getter's zero and a real zero look the same on read but persist differently.
				if (!value.HasValue)
					WOLaborEstDuration = null;
				else
					WOLaborEstDuration = (decimal)value.Value.TotalHours;
			}
		}

		/// <summary>
		/// Same hour-to-TimeSpan mapping as the estimate, but writes go through WOLaborDuration, so
		/// setting this also fires OnDurationChanged and may move the end time.
		/// </summary>
		public TimeSpan? DurationTimeSpan
		{
			get
			{
				if (!WOLaborDuration.HasValue)
					return new TimeSpan(0);
				return TimeSpan.FromHours((double)WOLaborDuration.Value);
			}
			set
			{
				if (!value.HasValue)
					WOLaborDuration = null;
				else
					WOLaborDuration = (decimal)value.Value.TotalHours;
			}
		}
		#endregion
		#region "Cost Handling"
		/// <summary>
		/// Actual cost: a non-null override wins outright and gets no pay-type multiplier;
		/// otherwise rate times actual hours with the multiplier applied.
		/// </summary>
		private Nullable<decimal> ComputeCost()
		{
			if (WOLaborCostOvr.HasValue)
				return WOLaborCostOvr;
			return ComputeCost(WOLaborRate, WOLaborDuration);
		}

		/// <summary>
		/// The estimate ignores the override and uses the estimated hours, applying the same
		/// pay-type multiplier.
		/// </summary>
		private Nullable<decimal> ComputeEstimatedCost()
		{
			return ComputeCost(WOLaborRate, WOLaborEstDuration);
		}
		/// <summary>
		/// Returns null when either input is missing, so a record without a rate or hours has no
		/// cost rather than zero. Example: rate 20, duration 3 and pay type 1 gives 20 × 3 = 60,
		/// then 60 × 1.5 = 90; with pay type 2 it gives 120.
		/// </summary>
		private Nullable<decimal> ComputeCost(Nullable<decimal> rate, Nullable<decimal> duration)
		{
			if (rate.HasValue && duration.HasValue)
			{
				decimal total = 0;
				total = rate.Value * duration.Value;
                
                // Any pay type outside 1 and 2, including Regular and unknown values, leaves the
                // total unmultiplied.
                if (IsPayType(PayTypes.Overtime))
                    total *= 1.5m;
                else if (IsPayType(PayTypes.Doubletime))
                    total *= 2.0m;

                return total;
			}

			return null;
		}

		/// <summary>
		/// The byte values match what WOLaborPayType stores.
		/// </summary>
		public enum PayTypes : byte { Regular = 0, Overtime = 1, Doubletime = 2 }

        public bool IsPayType(PayTypes type)
        {
            // A null pay type counts as 0, so IsPayType(PayTypes.Regular) is true for a record
            // with no pay type set.
            return (byte)type == WOLaborPayType.GetValueOrDefault();
        }

		#endregion

		#region "Start Time, End Time, Duration Logic"

		/// <summary>
		/// Runs after the duration changes. With both a duration and a start time it moves the end
		/// time to start plus duration. Example: start 08:00 plus 2.5 hours gives end 10:30.
		/// Setting the end time runs OnEndTimeChanged, which recomputes the duration from the two
		/// times.
		/// </summary>
		private void OnDurationChanged()
		{
			if (WOLaborDuration.HasValue)
			{
				// if labor consumes hours:
				if (WOLaborStartTime.HasValue)
				{
				    DateTime start = WOLaborStartTime.Value;
					WOLaborEndTime = start.AddHours((double)WOLaborDuration.Value);
				}
			}

			// corresponding property changes
			PropertyHasChanged("DurationTimeSpan");

			// update WO Cost
			WO wo = GetAncestor(typeof(WO)) as WO;
            // Only a record that sits under a WO in the object graph tells that WO to refresh; a
            // standalone record skips this.
            if (wo != null)
                wo.OnWOLaborDurationChanged();
		}


		#endregion
		#region "Est. Duration changed"
		/// <summary>
		/// Only raises a change for the TimeSpan view; the estimate is not a dependency of the cost
		/// rule, and EstimatedCost is computed fresh on every read instead.
		/// </summary>
		private void OnEstDurationChanged()
		{
			// corresponding property changes

			PropertyHasChanged("EstimatedDurationTimeSpan");
		}

        

		#endregion
		#region "EndTimeChanged"

		/// <summary>
		/// Derives hours from the span when both times exist. Example: 08:00 to 09:45 gives 1.75.
		/// Setting the duration in turn runs OnDurationChanged, and through the cost rule's
		/// dependencies it refreshes WOLaborCost.
		/// </summary>
		private void OnEndTimeChanged()
		{
			if (WOLaborEndTime.HasValue)
			{
				if (WOLaborStartTime.HasValue)
				{
					WOLaborDuration = (decimal)(WOLaborEndTime.Value - WOLaborStartTime.Value).TotalHours;
				}
			}
		}

		#endregion
		#region "Start Time Changed"
		/// <summary>
		/// Mirror of OnEndTimeChanged, so whichever time is set second produces the duration; if
		/// the end is still empty nothing changes.
		/// </summary>
		private void OnStartTimeChanged()
		{

			if (WOLaborStartTime.HasValue)
			{
				if (WOLaborEndTime.HasValue)
				{
					WOLaborDuration = (decimal)(WOLaborEndTime.Value - WOLaborStartTime.Value).TotalHours;
				}
			}
		}
		#endregion
		#region "Employee"

		[Browsable(false)]
		public EMPLOYEE EmployeeObject
		{
			get
			{
				// Resolves the employee from the current WOLaborEmployeeID through the
				// registration declared below.
				return GetDependencyProperty<EMPLOYEE, string>(EMPLOYEEObjectProperty, WOLaborEmployeeID);
			}
		}

		/// <summary>
		/// Static registration shared by every instance; it ties the property name "EmployeeObject"
		/// to a string key.
		/// </summary>
		static DependencyPropertyInfo<EMPLOYEE, string> EMPLOYEEObjectProperty = (DependencyPropertyInfo<EMPLOYEE, string>)RegisterProperty<EMPLOYEE>(new DependencyPropertyInfo<EMPLOYEE, string>("EmployeeObject"));

        [EditorBrowsable(EditorBrowsableState.Advanced)]
		public string EmployeeName
		{
			// Empty string, never null, when no employee resolves.
			get { return EmployeeObject == null ? string.Empty : EmployeeObject.Name; }
		}

		/// <summary>
		/// Picks a craft code once both the work order and the employee resolve. The WO's craft is
		/// kept only if the employee's craft list contains it; otherwise the employee's first craft
		/// is used; with no crafts the current code stays. Example: WO craft "B", employee crafts
		/// ["A", "B"] gives "B"; WO craft "C" gives "A".
		/// </summary>
		private void OnEmployeeChanged()
		{
			if(WOObject != null && EmployeeObject != null)
			{
				string craftCode = string.Empty;
				if (!string.IsNullOrEmpty(WOObject.WOCraftCode))
				{
					if (EmployeeObject.EmployeeCraftList.FirstOrDefault(x => x.CraftCode == WOObject.WOCraftCode) != null)
						craftCode = WOObject.WOCraftCode;
				}

				if (string.IsNullOrEmpty(craftCode) && EmployeeObject.EmployeeCraftList.Count > 0)
					craftCode = EmployeeObject.EmployeeCraftList[0].CraftCode;

				// Assigning the craft code runs OnCraftCodeChanged, which already calls
				// UpdateLaborRate; the explicit call below still covers the case where the craft
				// code did not change.
				if (!string.IsNullOrEmpty(craftCode))
					WOLaborCraftCode = craftCode;

                // Rate comes from the employee if it has one, so a rate picked by the craft code
                // can be replaced here.
                UpdateLaborRate();
			}

            //To allow proper updating of UI grid
            if (EmployeeObject != null)
                _wOLaborEmployeeName = EmployeeObject.Name;
            else
                _wOLaborEmployeeName = string.Empty;
		}

		#endregion
        #region "Estimated Cost"
		public decimal? EstimatedCost
		{
			get
			{
				// Recalculated on every read and never stored, so it needs no change notification
				// of its own.
				return ComputeEstimatedCost();
			}
		}

		#endregion

        #region "Craft Description"
		public string CraftCodeDescription
		{
			get
			{
				// Looked up by code in CraftCode's cache; an unknown or empty code yields an empty
				// description.
				CraftCode cc = CraftCode.CraftCodeCache.ReadCache(WOLaborCraftCode);
				return cc == null ? string.Empty : cc.CraftDescription;
			}
		}

		#endregion
		#region "Craft Code"
        void OnCraftCodeChanged()
        {
            UpdateLaborRate();
        }

        /// <summary>
        /// The employee's own rate takes priority over the craft's hourly rate. If neither has a
        /// value, the current rate is left as it is, so a manually entered rate survives a craft
        /// change to a craft without a rate.
        /// </summary>
        void UpdateLaborRate()
        {
            if (EmployeeObject != null && EmployeeObject.EmployeeLaborRate.HasValue)
            {
                WOLaborRate = EmployeeObject.EmployeeLaborRate;
            }
            else
            {
                var craftCode = CraftCode.CraftCodeCache.ReadCache(WOLaborCraftCode);
                if (craftCode != null && craftCode.CraftHourlyRate.HasValue)
                    WOLaborRate = craftCode.CraftHourlyRate;
            }


        }

		#endregion
		#region "WO Reference"
		[Browsable(false)]
		public WO WOObject
		{
			get
			{
				// Resolves the parent work order from WONo; a null WONo leaves the related-object
				// lookup to GetDependencyProperty.
				return GetDependencyProperty<WO, Nullable<Int32>>(WOObjectProperty, WONo);
			}
		}

		static DependencyPropertyInfo<WO, Nullable<Int32>> WOObjectProperty = (DependencyPropertyInfo<WO, Nullable<Int32>>)RegisterProperty<WO>(new DependencyPropertyInfo<WO, Nullable<Int32>>("WOObject"));

		/// <summary>
		/// WOID and WODescription fall back to empty strings so bound grids never see null.
		/// </summary>
		public string WOID
		{
			get { return WOObject == null ? string.Empty : WOObject.WOID; }
		}

		public string WODescription
		{
			get { return WOObject == null ? string.Empty : WOObject.WODescription; }
		}

		#endregion

		#region "WOTask Reference"
		[Browsable(false)]
		public WOTask WOTaskObject
		{
			get
			{
				// Resolves the task from WOTaskNo through its own static registration below.
				return GetDependencyProperty<WOTask, Nullable<Int32>>(WOTaskObjectProperty, WOTaskNo);
			}
		}

		static DependencyPropertyInfo<WOTask, Nullable<Int32>> WOTaskObjectProperty = (DependencyPropertyInfo<WOTask, Nullable<Int32>>)RegisterProperty<WOTask>(new DependencyPropertyInfo<WOTask, Nullable<Int32>>("WOTaskObject"));

		public string TaskDescription
		{
			get
			{
				return WOTaskObject == null ? string.Empty : WOTaskObject.TaskDescription;
			}
		}

		/// <summary>
		/// Copies defaults from the newly selected task: a non-empty craft code, which cascades
		/// into UpdateLaborRate, and a non-null estimated duration. Values the task leaves empty do
		/// not clear what the record already has.
		/// </summary>
		private void OnWOTaskChanged()
		{
			if(WOTaskObject != null)
			{
				if (!string.IsNullOrEmpty(WOTaskObject.TaskCraftCode))
					WOLaborCraftCode = WOTaskObject.TaskCraftCode;

				if (WOTaskObject.TaskEstimatedDuration.HasValue)
					WOLaborEstDuration = WOTaskObject.TaskEstimatedDuration;
			}
		}

		#endregion

        #region "Off End Append"

        string IUserValuePrefix.UserValuePrefix
        {
            get
            {
                // Fixed prefix for this type's user-defined value fields.
                return "WOLabor";
            }
        }

        #endregion
		#endregion





		#region " Business Rules "

		/// <summary>
		/// Rules are registered once per type and run by the validation engine against each
		/// instance.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			// Employee and work order are required; the minimum-value rules below allow null but
			// reject negatives.
			ValidationRules.AddRule(CommonRules.StringRequired, "WOLaborEmployeeID");
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<Int32>, "WONo");
            ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new CommonRules.MinValueRuleArgs<decimal>("WOLaborEstDuration", 0));
            ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new CommonRules.MinValueRuleArgs<decimal>("WOLaborDuration", 0));
            ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new CommonRules.MinValueRuleArgs<decimal>("WOLaborEstDuration", 0));
            ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new CommonRules.MinValueRuleArgs<decimal>("WOLaborCostOvr", 0));
            ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new CommonRules.MinValueRuleArgs<decimal>("WOLaborRate", 0));


            // "NP:RecomputeCost" is a pseudo property name used only to key this rule. The four
            // dependencies make a check of rate, pay type, duration or override rerun it, which is
            // how WOLaborCost stays current.
            ValidationRules.AddRule<WOLabor>(RecomputeCost, "NP:RecomputeCost");
            ValidationRules.AddDependentProperty("WOLaborRate", "NP:RecomputeCost");
            ValidationRules.AddDependentProperty("WOLaborPayType", "NP:RecomputeCost");
            ValidationRules.AddDependentProperty("WOLaborDuration", "NP:RecomputeCost");
            ValidationRules.AddDependentProperty("WOLaborCostOvr", "NP:RecomputeCost");

            // Changing the employee rechecks the start time, so the double-booking rule runs
            // against the new employee.
            ValidationRules.AddDependentProperty("WOLaborEmployeeID", "WOLaborStartTime");
            ValidationRules.AddRule<WOLabor>(CheckDoubleBooking, "WOLaborStartTime");

            
		}

        /// <summary>
        /// Fails when the same employee already has another labor entry on a different work order
        /// that has a start time but no end time, and whose work order status is not one of the
        /// four listed numbers. Only records with a start time are checked.
        /// </summary>
        protected static bool CheckDoubleBooking(WOLabor target, RuleArgs e)
        {
            bool result = true;

            if (target.WOLaborStartTime.HasValue)
            {
                var builder = new SQLFilterBuilder();
                builder.AppendFormat("WONo<>{0} AND WOLaborEmployeeID={1} AND WOLaborStartTime IS NOT NULL AND WOLaborEndTime IS NULL ",
                              target.WONo,
                              target.WOLaborEmployeeID
                              );
                builder.AppendFormat("AND EXISTS (SELECT WO.WONo FROM WO WHERE WO.WONo=WOLabor.WONo AND WO.WOStatusNo NOT IN ({0}, {1}, {2}, {3}))",
                    3,
                    5,
                    6,
                    7);
                // Takes the first match ordered by WOLaborNo, so the message names the
                // lowest-numbered conflicting entry's WOID.
                var seed = WOLabor.GetFirst(builder.GetFilterString(), "WOLaborNo", builder.Parameters); 
                if (seed != null)
                {
                    e.Description = string.Format(Resource.IDS_LABORDOUBLEBOOKING, seed.WOID);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Always returns true, so this rule never marks the object invalid; it exists for its side
        /// effect of writing the computed cost through the internal setter.
        /// </summary>
        protected static bool RecomputeCost(WOLabor target, RuleArgs e)
        {
            target.WOLaborCost = target.ComputeCost();
            return true;
        }


		#endregion

		#region " Properties "

		#region "Public Read-Only Properties"
		#region "Primary Key"

		/// <summary>
		/// Marked as the data-object key and identity field; the public setter is internal, so only
		/// this assembly's code can assign it.
		/// </summary>
		[DataObjectField(true, true)]
		[ValviVik.CribMaster.Util.DisplayColumn("No.", 12)]
		[ReadOnly(true)]
		public Int32 WOLaborNo
		{
			get
			{
				return _wOLaborNo;
			}
			internal set
			{
				if (! _wOLaborNo.Equals(value))
				{
					OnPropertyChanging("WOLaborNo", _wOLaborNo, "_wOLaborNo");
					_wOLaborNo = value;
					OnPropertyChanged("WOLaborNo");
				}
			}

		}

		#endregion

		#endregion

		#region "Public Read/Write Properties"


		public Nullable<Int32> WONo
		{
			get
			{
				return _wONo;
			}
			set
			{
				// Every setter here follows the same shape: skip equal values, report the old
				// value and backing field name through OnPropertyChanging, assign, then notify.
				// Equal values raise no events and run no handlers.
				if (!(_wONo == value))
				{
					OnPropertyChanging("WONo", _wONo, "_wONo");
					_wONo = value;
					OnPropertyChanged("WONo");
				}
			}
		}


		public Nullable<Int32> WOTaskNo
		{
			get
			{
				return _wOTaskNo;
			}
			set
			{
				if (!(_wOTaskNo == value))
				{
					OnPropertyChanging("WOTaskNo", _wOTaskNo, "_wOTaskNo");
					_wOTaskNo = value;
					OnPropertyChanged("WOTaskNo");
                    // Runs after the change notification, so the task defaults are applied with
                    // WOTaskNo already updated.
                    OnWOTaskChanged();
				}
			}
		}


		[ValviVik.CribMaster.Util.DisplayColumn("Date", 0)]
		public Nullable<DateTime> WOLaborDate
		{
			get
			{
				return _wOLaborDate;
			}
			set
			{
				if (!(_wOLaborDate == value))
				{
					OnPropertyChanging("WOLaborDate", _wOLaborDate, "_wOLaborDate");
					_wOLaborDate = value;
                    // The adjustment happens after assignment and before notification, so
                    // listeners only see the adjusted value; the equality check above compares the
                    // unadjusted value.
                    ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _wOLaborDate);
					OnPropertyChanged("WOLaborDate");
				}
			}
		}


		[ValviVik.CribMaster.Util.DisplayColumn("Employee", 1)]
		public string WOLaborEmployeeID
		{
			get
			{
				return _wOLaborEmployeeID;
			}
			set
			{
				if (_wOLaborEmployeeID != value)
				{
					OnPropertyChanging("WOLaborEmployeeID", _wOLaborEmployeeID, "_wOLaborEmployeeID");
					_wOLaborEmployeeID = value;
					OnPropertyChanged("WOLaborEmployeeID");
                    // Picks a craft code and rate, and refreshes the cached employee name.
                    OnEmployeeChanged();
				}
			}
		}


		[ValviVik.CribMaster.Util.DisplayColumn("Craft", 7)]
		public string WOLaborCraftCode
		{
			get
			{
				return _wOLaborCraftCode;
			}
			set
			{
				if (_wOLaborCraftCode != value)
				{
					OnPropertyChanging("WOLaborCraftCode", _wOLaborCraftCode, "_wOLaborCraftCode");
					_wOLaborCraftCode = value;
					OnPropertyChanged("WOLaborCraftCode");
					// Refreshes the labor rate from the employee or the new craft.
					OnCraftCodeChanged();
				}
			}
		}


		[ValviVik.CribMaster.Util.DisplayColumn("Hours", 5)]
		public Nullable<decimal> WOLaborDuration
		{
			get
			{
				return _wOLaborDuration;
			}
			set
			{
				if (!(_wOLaborDuration == value))
				{
					OnPropertyChanging("WOLaborDuration", _wOLaborDuration, "_wOLaborDuration");
					_wOLaborDuration = value;
					OnPropertyChanged("WOLaborDuration");
					// Adjusts the end time, raises the TimeSpan change, and notifies the parent
					// WO.
					OnDurationChanged();
				}
			}
		}


		[ValviVik.CribMaster.Util.DisplayColumn("Rate", 6)]
		public Nullable<decimal> WOLaborRate
		{
			get
			{
				return _wOLaborRate;
			}
			set
			{
				if (!(_wOLaborRate == value))
				{
					OnPropertyChanging("WOLaborRate", _wOLaborRate, "_wOLaborRate");
					_wOLaborRate = value;
					// No handler here; the cost follows through the rule dependency on
					// WOLaborRate.
					OnPropertyChanged("WOLaborRate");
				}
			}
		}


		public string WOLaborUser1
		{
			get
			{
				return _wOLaborUser1;
			}
			set
			{
				if (_wOLaborUser1 != value)
				{
					OnPropertyChanging("WOLaborUser1", _wOLaborUser1, "_wOLaborUser1");
					_wOLaborUser1 = value;
					OnPropertyChanged("WOLaborUser1");
				}
			}
		}


		public string WOLaborUser2
		{
			get
			{
				return _wOLaborUser2;
			}
			set
			{
				if (_wOLaborUser2 != value)
				{
					OnPropertyChanging("WOLaborUser2", _wOLaborUser2, "_wOLaborUser2");
					_wOLaborUser2 = value;
					OnPropertyChanged("WOLaborUser2");
				}
			}
		}


		public string WOLaborUser3
		{
			get
			{
				return _wOLaborUser3;
			}
			set
			{
				if (_wOLaborUser3 != value)
				{
					OnPropertyChanging("WOLaborUser3", _wOLaborUser3, "_wOLaborUser3");
					_wOLaborUser3 = value;
					OnPropertyChanged("WOLaborUser3");
				}
			}
		}


		public string WOLaborUser4
		{
			get
			{
				return _wOLaborUser4;
			}
			set
			{
				if (_wOLaborUser4 != value)
				{
					OnPropertyChanging("WOLaborUser4", _wOLaborUser4, "_wOLaborUser4");
					_wOLaborUser4 = value;
					OnPropertyChanged("WOLaborUser4");
				}
			}
		}


		public string WOLaborUser5
		{
			get
			{
				return _wOLaborUser5;
			}
			set
			{
				if (_wOLaborUser5 != value)
				{
					OnPropertyChanging("WOLaborUser5", _wOLaborUser5, "_wOLaborUser5");
					_wOLaborUser5 = value;
					OnPropertyChanged("WOLaborUser5");
				}
			}
		}


		public string WOLaborUser6
		{
			get
			{
				return _wOLaborUser6;
			}
			set
			{
				if (_wOLaborUser6 != value)
				{
					OnPropertyChanging("WOLaborUser6", _wOLaborUser6, "_wOLaborUser6");
					_wOLaborUser6 = value;
					OnPropertyChanged("WOLaborUser6");
				}
			}
		}


		[ValviVik.CribMaster.Util.DisplayColumn("Start", 10)]
		public Nullable<DateTime> WOLaborStartTime
		{
			get
			{
				return _wOLaborStartTime;
			}
			set
			{
				if (!(_wOLaborStartTime == value))
				{
					OnPropertyChanging("WOLaborStartTime", _wOLaborStartTime, "_wOLaborStartTime");
					_wOLaborStartTime = value;
                    ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _wOLaborStartTime);
					OnPropertyChanged("WOLaborStartTime");
					// May recompute the duration, which may then move the end time again.
					OnStartTimeChanged();
				}
			}
		}


		[ValviVik.CribMaster.Util.DisplayColumn("Finish", 11)]
		public Nullable<DateTime> WOLaborEndTime
		{
			get
			{
				return _wOLaborEndTime;
			}
			set
			{
				if (!(_wOLaborEndTime == value))
				{
					OnPropertyChanging("WOLaborEndTime", _wOLaborEndTime, "_wOLaborEndTime");
					_wOLaborEndTime = value;
                    ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _wOLaborEndTime);
					OnPropertyChanged("WOLaborEndTime");
					// Recomputes the duration when a start time exists.
					OnEndTimeChanged();
				}
			}
		}


		[ValviVik.CribMaster.Util.DisplayColumn("Hours (Est.)", 4)]
		public Nullable<decimal> WOLaborEstDuration
		{
			get
			{
				return _wOLaborEstDuration;
			}
			set
			{
				if (!(_wOLaborEstDuration == value))
				{
					OnPropertyChanging("WOLaborEstDuration", _wOLaborEstDuration, "_wOLaborEstDuration");
					_wOLaborEstDuration = value;
					OnPropertyChanged("WOLaborEstDuration");
				}
			}
		}


        
		/// <summary>
		/// Marked read-only and written only inside this assembly, mainly by RecomputeCost; the
		/// mapper can also set the field directly.
		/// </summary>
		[ReadOnly(true)]
		public Nullable<decimal> WOLaborCost
		{
			get
			{
				return _wOLaborCost;
			}
			internal set
			{
				if (!(_wOLaborCost == value))
				{
					OnPropertyChanging("WOLaborCost", _wOLaborCost, "_wOLaborCost");
					_wOLaborCost = value;
					OnPropertyChanged("WOLaborCost");
				}
			}
		}


		/// <summary>
		/// When set, this replaces the computed actual cost exactly, without a pay-type multiplier.
		/// </summary>
		public Nullable<decimal> WOLaborCostOvr
		{
			get
			{
				return _wOLaborCostOvr;
			}
			set
			{
				if (!(_wOLaborCostOvr == value))
				{
					OnPropertyChanging("WOLaborCostOvr", _wOLaborCostOvr, "_wOLaborCostOvr");
					_wOLaborCostOvr = value;
					OnPropertyChanged("WOLaborCostOvr");
				}
			}
		}


		/// <summary>
		/// Stored as a nullable byte; IsPayType compares it with the PayTypes values, treating null
		/// as 0.
		/// </summary>
		public Nullable<byte> WOLaborPayType
		{
			get
			{
				return _wOLaborPayType;
			}
			set
			{
				if (!(_wOLaborPayType == value))
				{
					OnPropertyChanging("WOLaborPayType", _wOLaborPayType, "_wOLaborPayType");
					_wOLaborPayType = value;
					OnPropertyChanged("WOLaborPayType");
				}
			}
		}


		public string WOLaborComment
		{
			get
			{
				return _wOLaborComment;
			}
			set
			{
				if (_wOLaborComment != value)
				{
					OnPropertyChanging("WOLaborComment", _wOLaborComment, "_wOLaborComment");
					_wOLaborComment = value;
					OnPropertyChanged("WOLaborComment");
				}
			}
		}

        /// <summary>
        /// Employee Name does not exist on table
        /// </summary>
        [ValviVik.CribMaster.Util.DisplayColumn("Name", 3)]
        public string WOLaborEmployeeName
        {
            // No setter; the value changes only through OnEmployeeChanged or the mapper.
            get
            {
                return _wOLaborEmployeeName;
            }
        }

		#endregion

		#endregion

        #region " Constructors "
        /// <summary>
        /// Parameterless constructor for the framework's own creation paths.
        /// </summary>
        protected WOLabor()
        {
        }

        /// <summary>
        /// startTracking is passed straight to the base class.
        /// </summary>
        public WOLabor(bool startTracking): base(startTracking)
        {
        }

		#endregion

		#region " Primary Key "

		public override object GetPrimaryKeyValue()
		{
			return _wOLaborNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			// Must match the key the indexer uses for WOLaborNo.
			return "_wOLaborNo";
		}

		#endregion

		#region IObjectHelper Members

		/// <summary>
		/// Raw field access by backing field name, used by the mapper. It bypasses setters, so no
		/// change events, rules or handlers run. Any name not listed throws.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_wOLaborNo":
						return _wOLaborNo;
					case "_wONo":
						return _wONo;
					case "_wOTaskNo":
						return _wOTaskNo;
					case "_wOLaborDate":
						return _wOLaborDate;
					case "_wOLaborEmployeeID":
						return _wOLaborEmployeeID;
					case "_wOLaborCraftCode":
						return _wOLaborCraftCode;
					case "_wOLaborDuration":
						return _wOLaborDuration;
					case "_wOLaborRate":
						return _wOLaborRate;
					case "_wOLaborUser1":
						return _wOLaborUser1;
					case "_wOLaborUser2":
						return _wOLaborUser2;
					case "_wOLaborUser3":
						return _wOLaborUser3;
					case "_wOLaborUser4":
						return _wOLaborUser4;
					case "_wOLaborUser5":
						return _wOLaborUser5;
					case "_wOLaborUser6":
						return _wOLaborUser6;
					case "_wOLaborStartTime":
						return _wOLaborStartTime;
					case "_wOLaborEndTime":
						return _wOLaborEndTime;
					case "_wOLaborEstDuration":
						return _wOLaborEstDuration;
					case "_wOLaborCost":
						return _wOLaborCost;
					case "_wOLaborCostOvr":
						return _wOLaborCostOvr;
					case "_wOLaborPayType":
						return _wOLaborPayType;
					case "_wOLaborComment":
						return _wOLaborComment;
                    case "_wOLaborEmployeeName":
                        return _wOLaborEmployeeName;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
                // prevents the datamaper from overwriting property values marked [DataObjectField(<keyField>=true)]
                if (value == null && IsLoading)
                    return;
                // Each cast expects the exact boxed type of its field; a value of any other type
                // throws InvalidCastException.
                switch (memberName)
				{
					case "_wOLaborNo":
						_wOLaborNo = (Int32)value;
						break;
					case "_wONo":
						_wONo = (Nullable<Int32>)value;
						break;
					case "_wOTaskNo":
						_wOTaskNo = (Nullable<Int32>)value;
						break;
					case "_wOLaborDate":
						_wOLaborDate = (Nullable<DateTime>)value;
						break;
					case "_wOLaborEmployeeID":
						_wOLaborEmployeeID = (string)value;
						break;
					case "_wOLaborCraftCode":
						_wOLaborCraftCode = (string)value;
						break;
					case "_wOLaborDuration":
						_wOLaborDuration = (Nullable<decimal>)value;
						break;
					case "_wOLaborRate":
						_wOLaborRate = (Nullable<decimal>)value;
						break;
					case "_wOLaborUser1":
						_wOLaborUser1 = (string)value;
						break;
					case "_wOLaborUser2":
						_wOLaborUser2 = (string)value;
						break;
					case "_wOLaborUser3":
						_wOLaborUser3 = (string)value;
						break;
					case "_wOLaborUser4":
						_wOLaborUser4 = (string)value;
						break;
					case "_wOLaborUser5":
						_wOLaborUser5 = (string)value;
						break;
					case "_wOLaborUser6":
						_wOLaborUser6 = (string)value;
						break;
					case "_wOLaborStartTime":
						_wOLaborStartTime = (Nullable<DateTime>)value;
						break;
					case "_wOLaborEndTime":
						_wOLaborEndTime = (Nullable<DateTime>)value;
						break;
					case "_wOLaborEstDuration":
						_wOLaborEstDuration = (Nullable<decimal>)value;
						break;
					case "_wOLaborCost":
						_wOLaborCost = (Nullable<decimal>)value;
						break;
					case "_wOLaborCostOvr":
						_wOLaborCostOvr = (Nullable<decimal>)value;
						break;
					case "_wOLaborPayType":
						_wOLaborPayType = (Nullable<byte>)value;
						break;
					case "_wOLaborComment":
						_wOLaborComment = (string)value;
						break;
                    case "_wOLaborEmployeeName":
                        _wOLaborEmployeeName = (string)value;
                        break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<WOLabor> Members

        /// <summary>
		/// This comparison is mainly for sorting any lists of WOLabors
		/// e.g. in CMActivity.InsertChild
	    /// </summary>
		public int CompareTo(WOLabor other)
		{
			// Orders purely by WOLaborNo, ascending. Example: 5 compared with 9 gives -1, and
			// equal numbers give 0 regardless of other fields.
			int result;
			
			if (this._wOLaborNo == other._wOLaborNo)
				result = 0;
			else if (this._wOLaborNo > other._wOLaborNo)
				result = 1;
			else
				result = -1;

			return result;
		}
		#endregion
	}
}
