/*
 * Links a work-order definition to a task and holds that task's position in the definition's
 * sequence. The display properties read through a lazily created cache of the linked Task, and
 * return empty or null when no Task comes back. When the record gets a parent, a record with no
 * sequence is placed after the parent's existing tasks. Validation requires both keys and rejects
 * a newly chosen inactive task. Field access by member name goes through the IObjectHelper
 * indexer, and the property setters raise change notifications only when the value really differs.
 */
using Csla;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ValviVik.CribMaster.Util;
using Csla.Validation;
using ValviVik.CribMaster.Data.Properties;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data {
	[ValviVik.CribMaster.Util.DefaultSort(nameof(TaskSequence), ValviVik.CribMaster.Util.DefaultSortType.Ascending)]
	[DataObject(true)]
	[Serializable]
	public class WODefTask : PersistBase<WODefTask>, ISequence, IObjectHelper, System.IComparable<WODefTask> {
		#region Business Methods

		/// <summary>
		/// Excluded from CSLA undo snapshots, so cancelling edits leaves the cached Task in place.
		/// </summary>
		[NotUndoable()]
		private Csla.WORMapper.Util.SingleObjectCache<Task> _Task;
		public Task GetTask() {
			// A TaskNo of 0 returns no Task without touching the cache; a null TaskNo still goes
			// on to the cache lookup.
			if (TaskNo == 0 && TaskNo != null) return null;
			if (_Task == null) _Task = new Csla.WORMapper.Util.SingleObjectCache<Task>();
			return _Task.GetObject(TaskNo);
		}

		[Browsable(false)]
		public Task TaskObject {
			get { return GetTask(); }
		}
		public string TaskID {
			// Each of these display getters calls TaskObject twice, so each read goes to GetTask
			// twice.
			get { return TaskObject == null ? string.Empty : TaskObject.TaskID; }
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Description", 1)]
		public string TaskDescription {
			get { return TaskObject == null ? string.Empty : TaskObject.TaskDescription; }
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Craft", 2)]
		public string TaskCraftCode {
			get { return TaskObject == null ? string.Empty : TaskObject.CraftCode; }
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Time (est)", 3)]
		public decimal? TaskEstimatedDuration {
			get { return TaskObject == null ? null : TaskObject.TaskEstimatedDuration; }
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Cost (est)", 4)]
		public decimal? TaskEstimatedCost {
			get { return TaskObject == null ? null : TaskObject.TaskEstimatedCost; }
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Comment", 5)]
		public string Comment {
			get { return TaskObject == null ? string.Empty : TaskObject.TaskComment; }
		}
		#endregion
		public override void OnNewParent(Csla.Core.IParent parent) {
			//if the new task is not yet assigned a task seq no, put it at the last of the seq.
			if (TaskSequence == null) {
				// Only a WODef parent assigns a sequence; under any other parent TaskSequence
				// stays null.
				if (GetBaseObject() is WODef parentWODef) {
					// The position is the parent's list count plus one, so with 3 entries in
					// WODefTaskList the record gets sequence 4.
					TaskSequence = (short)(parentWODef.WODefTaskList.Count + 1);
				}
			}
		}
		protected override void AddBusinessRules() {
			base.AddBusinessRules();
			ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<int>, "WODefNo");
			ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<int>, "TaskNo");

			// Attached to TaskNo as well, so it runs again whenever TaskNo changes.
			ValidationRules.AddRule<WODefTask>(BlockInactiveTask, "TaskNo"); 
		}

		#region Custom rules

		protected static bool BlockInactiveTask(WODefTask target, RuleArgs e) {
			bool isRuleOk = true;
			// An existing record whose saved task later became inactive passes, because it is
			// neither new nor dirty on _taskNo; only new records or a changed task are blocked.
			if (target.TaskNo.GetValueOrDefault(0) != 0 && target.TaskObject != null &&
					(target.IsNew || target.IsDirtyField("_taskNo"))) {
				if (target.TaskObject.TaskInactive) {
                    e.Description = string.Format(Resource.IDS_0_ISINACTIVE, target.TaskObject.TaskID);
					isRuleOk = false;
				}
			}
			return isRuleOk;
		}
		#endregion
		#region ISequence
		int ISequence.Sequence {
			// A missing sequence is reported as 0.
			get { return TaskSequence ?? 0; }
			set { TaskSequence = (short)value; }
		}
		#endregion
		#region Mapping

		[DisplayColumn("No.", 8)]
		[DataObjectField(true, true)]
		[ReadOnly(true)]
		public int WODefTaskNo {
			get { return _wODefTaskNo; }
			internal set {
				if (!(_wODefTaskNo == value)) {
					// The field name passed here is the name that IsDirtyField checks in
					// BlockInactiveTask, so it has to match the private field.
					this.OnPropertyChanging("WODefTaskNo", _wODefTaskNo, "_wODefTaskNo");
					this._wODefTaskNo = value;
					this.OnPropertyChanged("WODefTaskNo");
				}
			}
		}
		public int? WODefNo {
			get { return _wODefNo; }
			set {
				if (!(_wODefNo == value)) {
					this.OnPropertyChanging("WODefNo", _wODefNo, "_wODefNo");
					this._wODefNo = value;
					this.OnPropertyChanged("WODefNo");
				}
			}
		}
		[DisplayColumn("Task ID", 0)]
		public int? TaskNo {
			get { return _taskNo; }
			set {
				if (!(_taskNo == value)) {
					this.OnPropertyChanging("TaskNo", _taskNo, "_taskNo");
					this._taskNo = value;
					this.OnPropertyChanged("TaskNo");
				}
			}
		}
		[DisplayColumn("Seq", 7)]
		public short? TaskSequence {
			get { return _taskSequence; }
			set {
				if (!(_taskSequence == value)) {
					this.OnPropertyChanging("TaskSequence", _taskSequence, "_taskSequence");
					this._taskSequence = value;
					this.OnPropertyChanged("TaskSequence");
				}
			}
		}
		#endregion	

		#region Constructors

		protected WODefTask() {
			/* Force use of factory methods */
		}

		public WODefTask(bool startTracking) : base(startTracking) { }
		#endregion

		#region Private Fields

		private int _wODefTaskNo;

		private int? _wODefNo;

		private int? _taskNo;

		private short? _taskSequence;
		#endregion

		#region IObjectHelper Members

		public override object GetPrimaryKeyValue() {
			return _wODefTaskNo;
		}

		/// <summary>
		/// This name has to match a case in the IObjectHelper indexer.
		/// </summary>
		protected override string GetPrimaryKeyMember() {
			return "_wODefTaskNo";
		}

		#endregion
		object IObjectHelper.this[string memberName] {
			get {
				switch (memberName) {
					case "_wODefTaskNo":
						return _wODefTaskNo;
					case "_wODefNo":
						return _wODefNo;
					case "_taskNo":
						return _taskNo;
					case "_taskSequence":
						return _taskSequence;
				}
				// An unknown member name throws rather than returning null.
				throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
			}
			set {
				// While loading, a null value is skipped and the field keeps its default, so the
				// cast below never receives null during a load.
				if (value == null && this.IsLoading) return;

				switch (memberName) {
					case "_wODefTaskNo":
						_wODefTaskNo = ((int)(value));
						break;
					case "_wODefNo":
						_wODefNo = ((System.Nullable<int>)(value));
						break;
					case "_taskNo":
						_taskNo = ((System.Nullable<int>)(value));
						break;
					case "_taskSequence":
						_taskSequence = ((System.Nullable<short>)(value));
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#region IComparable<WODefTask> Members

		/// <summary>
		/// Orders records by primary key, not by TaskSequence, which is the default sort declared
		/// on the class.
		/// </summary>
		public int CompareTo(WODefTask other) {

			if (this._wODefTaskNo == other._wODefTaskNo) return 0;
			else if (this._wODefTaskNo > other._wODefTaskNo) return 1;
			else return -1;
		}
		#endregion
	}
}
