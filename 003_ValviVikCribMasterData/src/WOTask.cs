/*
 * Business object for one task attached to a work order. It keeps seven mapped fields behind
 * change-tracked properties and reads descriptive values from a Task object resolved from TaskNo.
 * Validation requires TaskNo and WONo, rejects choosing an inactive task, and warns that the
 * task's items will be copied into the work order. After a new record is saved, OnSelfSaved copies
 * those item rows into WOTASKITEM inside the same transaction and removes the warning. The
 * ORMapper reads and writes the fields by member name through the IObjectHelper indexer, which
 * skips the property setters.
 */
using System;
using System.Collections.Generic;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Data;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using System.Data.SqlClient;
using System.ComponentModel;
using ValviVik.CribMaster.Data.Util;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using System.Data.Common;
using ValviVik.CribMaster.Data.Properties;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Represents a Task for work order
    /// </summary>
    [Serializable]
    [DataObject(true)]
    public class WOTask : 
        PersistBase<WOTask>,
        ISequence,
        ValviVik.CribMaster.Data.Util.IActiveRecord,
        Wilson.ORMapper.IObjectHelper,
        IComparable<WOTask>
    {
        #region Attributes

        /// <summary>
        /// Primary key. It changes only through the internal setter or the mapper indexer, and
        /// CompareTo orders records by it.
        /// </summary>
        private int _wOTaskNo;
        /// <summary>
        /// Nullable so that a new record can exist before a work order or task is chosen; the
        /// ValueRequiredForNullableField rules then report the missing values.
        /// </summary>
        private int? _wONo = null;
        private int? _taskNo = null;
        private DateTime? _dateCompleted = null;
        private short? _wOTaskSequence = null;
        private bool _wOTaskComplete = false;
        private string _wOTaskCloseComment;

        #endregion

        /// <summary>
        /// called by factory Create methods to initialize the new object
        /// </summary>
        protected override void DataPortal_Create()
        {
            // The field already starts as false, so this setter call raises change events only if
            // the base create changed it.
            base.DataPortal_Create();
            WOTaskComplete = false;
        }

        #region Business Properties and Methods

        [System.ComponentModel.Browsable(false)]
        public Task TaskObject
        {
            get
            {
                // Resolves the Task through the registered dependency property, keyed by the
                // current TaskNo. The getters below treat a null result as no task and return
                // string.Empty or null instead of throwing.
                return GetDependencyProperty<Task, int?>(TaskObjectProperty, this.TaskNo);
            }
        }

        public string TaskID
        {
            get
            {
                return TaskObject == null ? string.Empty : TaskObject.TaskID;
            }
        }

        [DisplayColumn("Description", 2)]
        public string TaskDescription
        {
            get
            {
                return TaskObject == null ? string.Empty : TaskObject.TaskDescription;
            }
        }

        [DisplayColumn("Craft", 3)]
        public string TaskCraftCode
        {
            get
            {
                return TaskObject == null ? string.Empty : TaskObject.CraftCode;
            }
        }

        [DisplayColumn("Time (est)", 4)]
        public decimal? TaskEstimatedDuration
        {
            get
            {
                // default(decimal?) is null, so an unresolved task shows a blank estimate rather
                // than zero.
                return TaskObject == null ? default(decimal?) : TaskObject.TaskEstimatedDuration;
            }
        }

        [DisplayColumn("Comment", 6)]
        public string TaskComment
        {
            get
            {
                return TaskObject == null ? string.Empty : TaskObject.TaskComment;
            }
        }

        #endregion

        #region Validation Rules

        #region ObjectLevelRules

        private static void AddClassReferentialIntegrityRules()
        {
            // Registers how rows in WOTaskItem and WOLabor that point at this record through
            // WOTaskNo are handled, with a different IntegrityRule kind for each table.
            WORMapperBusinessBase<WOTask>.IMPLEMENT_RELATEDTABLEEX("WOTaskItem", "WOTaskNo", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
            WORMapperBusinessBase<WOTask>.IMPLEMENT_RELATEDTABLEEX("WOLabor", "WOTaskNo", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
        }

        protected override void AddReferentialIntegrityRules()
        {
            // Plugs the class-level rules into the base class's integrity-rule registration.
            AddClassReferentialIntegrityRules();
        }

        protected override void OnSelfSaved(Csla.WORMapper.TransactionContext transaction)
        {
            base.OnSelfSaved(transaction);

            // The copy runs only while IsNew is still true at this point, so saving an existing
            // task does not duplicate its items. TaskObject is dereferenced without a null check,
            // so TaskNo must resolve to a Task here.
            if (IsNew && TaskObject.TaskItemList.Count > 0)
            {
                // One INSERT…SELECT copies every TASKITEM row of the chosen task and stamps each
                // row with this WOTaskNo and WONo. It maps TaskItemNumber to ItemNumber,
                // TaskItemQuantity to TaskQuantity and ActionCode to TaskActionCode. For example,
                // a task with 3 items produces 3 WOTASKITEM rows. Placeholders {0}–{2} take the
                // array values in order.
                transaction.ExecuteCommand(
                    "INSERT INTO WOTASKITEM (WOTaskNo, TaskItemNo, WONo, ItemNumber, TaskQuantity, TaskActionCode) " +
                    "SELECT {0}, TaskItemNo, {1}, TaskItemNumber,  TaskItemQuantity, ActionCode " +
                    "FROM TASK INNER JOIN TASKITEM ON TASK.TASKNO = TASKITEM.TASKNO " +
                    "WHERE TASK.TASKNO = {2}", new object[] { this.WOTaskNo, this.WONo, this.TaskNo });

                // Once the items exist, the warning raised by WarnDelayedTaskItemCreated no longer
                // applies, so it is removed from the broken rules.
                BrokenRulesAnalyzer.RemoveBrokenRule(this.BrokenRulesCollection, "WarnDelayedTaskItemCreated");
            }
        }
        #endregion ObjectLevelRules

        #region Object Business Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<int>, "TaskNo");
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<int>, "WONo");
            // Both task rules are attached to TaskNo, so they are re-evaluated against the newly
            // chosen task.
            ValidationRules.AddRule<WOTask>(WarnDelayedTaskItemCreated, "TaskNo");
            ValidationRules.AddRule<WOTask>(BlockInactiveTask, "TaskNo");
        }
        #endregion ObjectBusinessRules

        #region WOValidationRules

        /// <summary>
        /// Returns false only to surface a Warning-severity message, not an error, for a new record
        /// whose task is active and has items. For example, 2 items on task ABC give "2 items for
        /// task ABC will be added to this work order when it is saved".
        /// </summary>
        protected static bool WarnDelayedTaskItemCreated(WOTask target, RuleArgs e)
        {
            bool blnValid = true;
            if (target.IsNew && target.TaskObject != null && !target.TaskObject.TaskInactive && target.TaskObject.TaskItemList.Count > 0)
            {
                e.Description = string.Format(
                    "{0} items for task {1} will be added to this work order when it is saved",
                    target.TaskObject.TaskItemList.Count,
                    target.TaskID);
                e.Severity = RuleSeverity.Warning;
                blnValid = false;
            }
            return blnValid;
        }

        /// <summary>
        /// Fails when a nonzero TaskNo points to an inactive task and the record is either new or
        /// has a changed _taskNo field. An existing record that keeps an already inactive task
        /// passes this rule.
        /// </summary>
        protected static bool BlockInactiveTask(WOTask target, RuleArgs e)
        {
            bool isValid = true;
            // GetValueOrDefault(0) treats null and 0 the same, so an unset task skips this check
            // and is left to the required rule.
            if (target.TaskNo.GetValueOrDefault(0) != 0 && target.TaskObject != null && (target.IsNew || target.IsDirtyField("_taskNo")))
            {
                if (target.TaskObject.TaskInactive)
                {
                    // The message comes from the resource format string, with the task's TaskID
                    // filling placeholder {0}.
                    e.Description = string.Format(Resource.IDS_0_ISINACTIVE, target.TaskObject.TaskID);
                    isValid = false;
                }
            }
            return isValid;
        }

        #endregion WOValidationRules
        #endregion Validation Rules

        #region Interface implementations

        /// <summary>
        /// Maps the generic sequence onto WOTaskSequence, with null reading as 0. The setter casts
        /// int to short, which in an unchecked context wraps out-of-range values; for example,
        /// 40000 becomes -25536.
        /// </summary>
        int ISequence.Sequence
        {
            get
            {
                return this.WOTaskSequence.GetValueOrDefault(0);
            }
            set
            {
                this.WOTaskSequence = (short)value;
            }
        }

        /// <summary>
        /// A task counts as active until it is marked complete.
        /// </summary>
        bool IActiveRecord.IsActiveRecord
        {
            get
            {
                return !this.WOTaskComplete;
            }
        }

        #endregion interfaces

        #region ObjectProperties

        [DataObjectField(true, true)]
        [DisplayColumn("No.", 9)]
        #region Attribute declarations
        [System.ComponentModel.ReadOnly(true)]
        public int WOTaskNo
        {
            get
            {
                return _wOTaskNo;
            }
            internal set
            {
                // Each setter acts only when the value differs. It calls OnPropertyChanging with
                // the old value and the backing-field name before assigning, then
                // OnPropertyChanged. The field names match the indexer cases and the
                // IsDirtyField("_taskNo") check in BlockInactiveTask.
                if (!(_wOTaskNo == value))
                {
                    OnPropertyChanging("WOTaskNo", _wOTaskNo, "_wOTaskNo");
                    _wOTaskNo = value;
                    OnPropertyChanged("WOTaskNo");
                }
            }
        }
        #endregion

        #region Attribute declarations
        public int? WONo
        {
            get
            {
                return _wONo;
            }
            set
            {
                // object.Equals compares the boxed nullables, so assigning null over null raises
                // no change.
                if (!(object.Equals(_wONo, value)))
                {
                    OnPropertyChanging("WONo", _wONo, "_wONo");
                    _wONo = value;
                    OnPropertyChanged("WONo");
                }
            }
        }
        #endregion

        #region Attribute declarations
        [DisplayColumn("Task ID", 1)]
        public int? TaskNo
        {
            get
            {
                return _taskNo;
            }
            set
            {
                if (!(object.Equals(_taskNo, value)))
                {
                    OnPropertyChanging("TaskNo", _taskNo, "_taskNo");
                    _taskNo = value;
                    OnPropertyChanged("TaskNo");
                }
            }
        }
        #endregion

        #region Attribute declarations
        [DisplayColumn("Date Completed", 5)]
        public DateTime? DateCompleted
        {
            get
            {
                return _dateCompleted;
            }
            set
            {
                if (!(object.Equals(_dateCompleted, value)))
                {
                    OnPropertyChanging("DateCompleted", _dateCompleted, "_dateCompleted");
                    _dateCompleted = value;
                    // Milliseconds are removed after the equality check and before notification. A
                    // value that differs from the stored one only in milliseconds therefore still
                    // raises change events, even though the stored value ends up the same.
                    Utilities.StripMilliseconds(ref _dateCompleted);
                    OnPropertyChanged("DateCompleted");
                }
            }
        }
        #endregion

        #region Attribute declarations
        [DisplayColumn("Seq", 8)]
        public short? WOTaskSequence
        {
            get
            {
                return _wOTaskSequence;
            }
            set
            {
                if (!(object.Equals(_wOTaskSequence, value)))
                {
                    OnPropertyChanging("WOTaskSequence", _wOTaskSequence, "_wOTaskSequence");
                    _wOTaskSequence = value;
                    OnPropertyChanged("WOTaskSequence");
                }
            }
        }
        #endregion

        #region Attribute declarations
        [DisplayColumn("Complete", 0)]
        public bool WOTaskComplete
        {
            get
            {
                return _wOTaskComplete;
            }
            set
            {
                if (!(_wOTaskComplete == value))
                {
                    OnPropertyChanging("WOTaskComplete", _wOTaskComplete, "_wOTaskComplete");
                    _wOTaskComplete = value;
                    OnPropertyChanged("WOTaskComplete");
                }
            }
        }
        #endregion

        #region Attribute declarations
        [DisplayColumn("Close Comment", 7)]
        public string WOTaskCloseComment
        {
            get
            {
                return _wOTaskCloseComment;
            }
            set
            {
                if (_wOTaskCloseComment != value)
                {
                    OnPropertyChanging("WOTaskCloseComment", _wOTaskCloseComment, "_wOTaskCloseComment");
                    _wOTaskCloseComment = value;
                    OnPropertyChanged("WOTaskCloseComment");
                }
            }
        }
        #endregion

        #endregion  //Object properties

        #region  Constructors

        protected WOTask()
        {
            // Prevent direct creation
        }

        public WOTask(bool startTracking)
            : base(startTracking)
        {                        
        }

        #endregion //Constructors

        #region  Base Overrides

        public override object GetPrimaryKeyValue()
        {
            return _wOTaskNo;
        }

        /// <summary>
        /// Must match the indexer's case name so that the base class can read the key by member
        /// name.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_wOTaskNo";
        }
        #endregion //Base Overrides

        #region Wilson.ORMapper.IObjectHelper

        /// <summary>
        /// Lets the mapper get and set each backing field by name without going through the
        /// setters, so no change events or millisecond stripping happen on load. An unknown name
        /// throws.
        /// </summary>
        object Wilson.ORMapper.IObjectHelper.this[string memberName]	
        {
            get
            {
                switch(memberName)
                {
                case "_wOTaskNo":
                    return _wOTaskNo;
                case "_wONo":
                    return _wONo;
                case "_taskNo":
                    return _taskNo;
                case "_dateCompleted":
                    return _dateCompleted;
                case "_wOTaskSequence":
                    return _wOTaskSequence;
                case "_wOTaskComplete":
                    return _wOTaskComplete;
                case "_wOTaskCloseComment":
                    return _wOTaskCloseComment;
                default:
                    throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }			
            }
            set
            {
                // If the value is null but the static initializer already set a default value,
                // the get property would return a non-null default value.
                if (value == null && this.IsLoading) return;

                switch(memberName)
                {
                case "_wOTaskNo":
                    // Casts unbox directly, so the mapper must supply exactly the boxed type. For
                    // example, a boxed long for _wOTaskNo or a boxed int for _wOTaskSequence would
                    // throw InvalidCastException.
                    _wOTaskNo = (int) value;
                    break;
                case "_wONo":
                    _wONo = (int?) value;
                    break;
                case "_taskNo":
                    _taskNo = (int?) value;
                    break;
                case "_dateCompleted":
                    _dateCompleted = (DateTime?) value;
                    break;
                case "_wOTaskSequence":
                    _wOTaskSequence = (short?) value;
                    break;
                case "_wOTaskComplete":
                    _wOTaskComplete = (bool) value;
                    break;
                case "_wOTaskCloseComment":
                    _wOTaskCloseComment = (string) value;
                    break;
                default:
                    throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }	
            }
        }


        #endregion

        #region SystemProperties

        #region Delayed Load Support

        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public WORMapperBusinessListBase<WOTaskItem> WOTaskItemList
        {
            get
            {
                // Returns this task's item children through the registered child-list property,
                // loaded by the base class rather than stored in a field here.
                return GetRelatedChildList<WOTaskItem>(WOTaskItemListProperty);
            }
        }

        #endregion

        #endregion //System properties

        #region IComparable<WOTask>

        public int CompareTo(WOTask other)
        {
            int iRetVal;
            // Orders by primary key only; a null other throws NullReferenceException because its
            // field is read directly.
            if (this._wOTaskNo == other._wOTaskNo) iRetVal = 0;
            else if (this._wOTaskNo > other._wOTaskNo) iRetVal = 1;
            else iRetVal = -1;
            return iRetVal;
        }

        #endregion

        #region Dependency Info

        /// <summary>
        /// Static registrations that the TaskObject and WOTaskItemList getters pass to the base
        /// class lookups.
        /// </summary>
        private static DependencyPropertyInfo<Task, int?> TaskObjectProperty = (DependencyPropertyInfo<Task, int?>)RegisterProperty(new DependencyPropertyInfo<Task, int?>("TaskObject"));
        static PropertyInfo<WORMapperBusinessListBase<WOTaskItem>> WOTaskItemListProperty = RegisterProperty(new PropertyInfo<WORMapperBusinessListBase<WOTaskItem>>("WOTaskItemList"));

        #endregion Dependency Info
    }
}
