/*
 * Represents a maintenance task with an ID, description, craft, estimated duration and cost,
 * revision number and inactive flag, plus related lists of items, linked files and audit history.
 * A new task gets a generated TaskID on creation; on save the estimated cost is recomputed from
 * the craft's hourly rate and the issuable items, and a hand-typed ID on a new task is reported to
 * the key generator. Validation blocks a second active task with the same ID and warns when an
 * active work order template shares it, which flags the task as linked so OnSaved rebuilds that
 * template in the same transaction. CreateNewTaskRevision retires the current row and copies it,
 * its items and its template links to a new revision.
 */
using System;
using System.Collections.Generic;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Validation;
using System.ComponentModel;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using System.Text;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [DataObject(true)]
    [Permission(PermissionType.Delete, "Task:Delete")]
    [Permission(PermissionType.Edit, "Task:Edit")]
    [Permission(PermissionType.View, "Task:View")]
    [Permission(PermissionType.Add, "Task:Add")]
    public class Task : PersistBase<Task>, ISupportCustomFields, IActiveRecord, IPrimaryDescription, IObjectHelper, IComparable<Task>
    {
        #region static stuff

        /// <summary>
        /// Registered once for the class; GetRelatedChildList uses these keys to reach each related
        /// list through the properties near the end of the class.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<LinkedFiles>> LinkedFilesListProperty =
          RegisterProperty<WORMapperBusinessListBase<LinkedFiles>>(new PropertyInfo<WORMapperBusinessListBase<LinkedFiles>>("LinkedFilesList"));
        
        private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty =
          RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));

        private static PropertyInfo<WORMapperBusinessListBase<TaskItem>> TaskItemListProperty = RegisterProperty<WORMapperBusinessListBase<TaskItem>>(new PropertyInfo<WORMapperBusinessListBase<TaskItem>>("TaskItemList"));

        #endregion

        /// <summary>
        /// -1 means the count of matching active templates has not been queried yet;
        /// GetLinkedWODefCount fills it, and OnSaved sets it to 1.
        /// </summary>
        private int _linkedWODefCount = -1;
        /// <summary>
        /// Cached answer for IsLinkedToTemplate; only meaningful once the count has been queried or
        /// the setter has run.
        /// </summary>
        bool _isLinkedToTemplate;

        /// <summary>
        /// Default constructor.
        /// For internal use only.
        /// </summary>
        protected Task() { }

        /// <summary>
        /// Constructor to create a new object and specify tracking behavior.
        /// For internal use only.
        /// </summary>
        public Task(bool startTracking) : base(startTracking) { }

        private Int32 _taskNo;
        /// <summary>
        /// No. (Primary Key)
        /// </summary>
        [DisplayColumn("No.", 8)]
        [ReadOnly(true)]
        [DataObjectField(true, true)]
        public Int32 TaskNo
        {
            get
            {
                return _taskNo;
            }
            internal set
            {
                if (_taskNo != value)
                {
                    OnPropertyChanging("TaskNo", _taskNo, "_taskNo");
                    _taskNo = value;
                    OnPropertyChanged("TaskNo");
                }
            }
        }

        private String _taskID;
        /// <summary>
        /// Task ID
        /// </summary>
        [DisplayColumn("Task ID", 0)]
        public String TaskID
        {
            get
            {
                return _taskID;
            }
            set
            {
                if (_taskID != value)
                {
                    OnPropertyChanging("TaskID", _taskID, "_taskID");
                    _taskID = value;
                    OnPropertyChanged("TaskID");
                }
            }
        }

        private String _taskDescription;
        /// <summary>
        /// Description
        /// </summary>
        [DisplayColumn("Description", 1)]
        public String TaskDescription
        {
            get
            {
                return _taskDescription;
            }
            set
            {
                if (_taskDescription != value)
                {
                    OnPropertyChanging("TaskDescription", _taskDescription, "_taskDescription");
                    _taskDescription = value;
                    OnPropertyChanged("TaskDescription");
                }
            }
        }

        private String _taskComment;
        /// <summary>
        /// Comment
        /// </summary>
        [DisplayColumn("Comment", 5)]
        public String TaskComment
        {
            get
            {
                return _taskComment;
            }
            set
            {
                if (_taskComment != value)
                {
                    OnPropertyChanging("TaskComment", _taskComment, "_taskComment");
                    _taskComment = value;
                    OnPropertyChanged("TaskComment");
                }
            }
        }

        private String _craftCode;
        /// <summary>
        /// Craft
        /// </summary>
        [DisplayColumn("Craft", 2)]
        public String CraftCode
        {
            get
            {
                return _craftCode;
            }
            set
            {
                if (_craftCode != value)
                {
                    OnPropertyChanging("CraftCode", _craftCode, "_craftCode");
                    _craftCode = value;
                    OnPropertyChanged("CraftCode");
                }
            }
        }

        private Decimal? _taskEstimatedDuration;
        /// <summary>
        /// Estimated time in hours
        /// </summary>
        [DisplayColumn("Time (est)", 3)]
        public Decimal? TaskEstimatedDuration
        {
            get
            {
                return _taskEstimatedDuration;
            }
            set
            {
                if (_taskEstimatedDuration != value)
                {
                    OnPropertyChanging("TaskEstimatedDuration", _taskEstimatedDuration, "_taskEstimatedDuration");
                    _taskEstimatedDuration = value;
                    OnPropertyChanged("TaskEstimatedDuration");
                }
            }
        }

        private Int32? _taskRevision;
        /// <summary>
        /// Revision
        /// </summary>
        [ReadOnly(true)]
        public Int32? TaskRevision
        {
            get
            {
                return _taskRevision;
            }
            internal set
            {
                if (_taskRevision != value)
                {
                    OnPropertyChanging("TaskRevision", _taskRevision, "_taskRevision");
                    _taskRevision = value;
                    OnPropertyChanged("TaskRevision");
                }
            }
        }

        private Boolean _taskInactive;
        /// <summary>
        /// Inactive
        /// </summary>
        [DisplayColumn("Inactive", 7)]
        public Boolean TaskInactive
        {
            get
            {
                return _taskInactive;
            }
            set
            {
                if (_taskInactive != value)
                {
                    OnPropertyChanging("TaskInactive", _taskInactive, "_taskInactive");
                    _taskInactive = value;
                    OnPropertyChanged("TaskInactive");
                }
            }
        }

        private Decimal? _taskEstimatedCost;
        /// <summary>
        /// Estimated cost
        /// </summary>
        [DisplayColumn("Cost (est)", 4)]
        public Decimal? TaskEstimatedCost
        {
            get
            {
                return _taskEstimatedCost;
            }
            set
            {
                if (_taskEstimatedCost != value)
                {
                    OnPropertyChanging("TaskEstimatedCost", _taskEstimatedCost, "_taskEstimatedCost");
                    _taskEstimatedCost = value;
                    OnPropertyChanged("TaskEstimatedCost");
                }
            }
        }

        private DateTime? _taskAdddate;
        /// <summary>
        /// Date added
        /// </summary>
        [ReadOnly(true)]
        public DateTime? TaskAdddate
        {
            get
            {
                return _taskAdddate;
            }
            internal set
            {
                if (_taskAdddate != value)
                {
                    OnPropertyChanging("TaskAdddate", _taskAdddate, "_taskAdddate");
                    _taskAdddate = value;
                    Utilities.StripMilliseconds(ref _taskAdddate);
                    OnPropertyChanged("TaskAdddate");
                }
            }
        }

        private String _taskAdduid;
        /// <summary>
        /// Added by
        /// </summary>
        [ReadOnly(true)]
        public String TaskAdduid
        {
            get
            {
                return _taskAdduid;
            }
            internal set
            {
                if (_taskAdduid != value)
                {
                    OnPropertyChanging("TaskAdduid", _taskAdduid, "_taskAdduid");
                    _taskAdduid = value;
                    OnPropertyChanged("TaskAdduid");
                }
            }
        }

        private DateTime? _taskUpdatedate;
        /// <summary>
        /// Date updated
        /// </summary>
        [ReadOnly(true)]
        public DateTime? TaskUpdatedate
        {
            get
            {
                return _taskUpdatedate;
            }
            internal set
            {
                if (_taskUpdatedate != value)
                {
                    OnPropertyChanging("TaskUpdatedate", _taskUpdatedate, "_taskUpdatedate");
                    _taskUpdatedate = value;
                    Utilities.StripMilliseconds(ref _taskUpdatedate);
                    OnPropertyChanged("TaskUpdatedate");
                }
            }
        }

        private String _taskUpdateuid;
        /// <summary>
        /// Updated by
        /// </summary>
        [ReadOnly(true)]
        public String TaskUpdateuid
        {
            get
            {
                return _taskUpdateuid;
            }
            internal set
            {
                if (_taskUpdateuid != value)
                {
                    OnPropertyChanging("TaskUpdateuid", _taskUpdateuid, "_taskUpdateuid");
                    _taskUpdateuid = value;
                    OnPropertyChanged("TaskUpdateuid");
                }
            }
        }

        void GetLinkedWODefCount()
        {
            // Counts work order templates whose WODEFID equals this TaskID and that are not
            // flagged inactive, overwriting any cached count.
            _linkedWODefCount = WODef.Count("WODEFID={0} AND NOT (WODEFINACTIVE={1})", TaskID, true);
        }

        public Task CreateNewTaskRevision()
        {
            // Runs the copy inside one transaction with this task as the argument; the command
            // replaces its argument with the new task, which is what is returned here.
            Task res = TransactionalCommand<CreateNewRevisionCommand, Task>.Execute(this);
            // Reloads this instance so it reflects the inactive flag and update written inside the
            // command.
            Task.Refresh(this);
            return res;
        }

        [Serializable]
        private class CreateNewRevisionCommand : TransactionalCommand<CreateNewRevisionCommand, Task>
        {
            protected override void Execute(TransactionContext context)
            {
                Task currentTask = _arg;

                // The current row is retired and written before the new one, so afterwards the new
                // revision is the only active row of the two carrying this TaskID, which is what
                // BlockDuplicateTask checks for.
                currentTask.TaskInactive = true;
                currentTask.Update(context);

                Task newTask = Task.Create();
                newTask.TaskID = currentTask.TaskID;
                // Next revision is the highest stored revision for this TaskID plus one, over
                // active and inactive rows alike: stored revisions 1 and 2 give 3, and no stored
                // value gives 1.
                newTask.TaskRevision = Task.Max<int>("TaskRevision", "TASKID={0}", currentTask.TaskID).GetValueOrDefault(0) + 1;
                newTask.CraftCode = currentTask.CraftCode;
                newTask.TaskComment = currentTask.TaskComment;
                newTask.TaskDescription = currentTask.TaskDescription;
                // TaskInactive is not copied, so the new task keeps the value it was created with.
                newTask.TaskEstimatedCost = currentTask.TaskEstimatedCost;
                newTask.TaskEstimatedDuration = currentTask.TaskEstimatedDuration;
                // Custom field values are copied only when the old task has any.
                if (currentTask.CustomFieldCount > 0) currentTask.CustomFields.CopyTo(newTask.CustomFields, 0);
                // Saved before the SQL below, which uses newTask.TaskNo as the key of the copied
                // rows.
                newTask.Update(context);

                string customFieldNames = DataDictionary.GetCustomFieldSelectList("TASKITEM");
                // The custom-field column list fills {0} now and appears in both the column and
                // select lists; the doubled braces survive as {0} and {1}, which ExecuteCommand
                // binds to the new and old TaskNo.
                string str = string.Format("INSERT INTO TASKITEM (TaskNo, TaskItemNumber, TaskItemQuantity, ActionCode {0}) SELECT {{0}}, TaskItemNumber, TaskItemQuantity, ActionCode {0} FROM TASKITEM WHERE TASKITEM.TASKNO = {{1}}", customFieldNames);
                context.ExecuteCommand(str, newTask.TaskNo, currentTask.TaskNo);
                // Template links are moved, not copied, so templates now point at the new revision
                // and the retired task keeps none.
                context.ExecuteCommand("UPDATE WODEFTASK SET TASKNO = {0} WHERE TASKNO = {1}", newTask.TaskNo, currentTask.TaskNo);
                // Replacing the argument is how the new task becomes the value
                // CreateNewTaskRevision returns.
                _arg = newTask;
            }
        }

        #region Generator class
        /// <summary>
        /// Helper class to generate task ID key values.
        /// </summary>
        private class TaskIDGenerator : KeyGeneratorHelper
        {
            /// <summary>
            /// This method must be overridden to determine if a generated key exists.
            /// </summary>
            public override bool KeyValueExists<T>(string key)
            {
                // A candidate counts as taken if any task, active or inactive, already uses it.
                return Task.Count("TaskID={0}", key) > 0;
            }
        }
        #endregion


        /// <summary>
        /// Called after creating a new object to set default values.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();

            TaskIDGenerator gen = new TaskIDGenerator();

            // CacheValue records the generated ID under the same field name that OnSave and
            // BlockDuplicateTask test with IsDirtyField.
            TaskID = gen.GetNextKey<Task>();
            CacheValue("_taskID", TaskID);
            TaskInactive = false;
        }

        /// <summary>
        /// Calculate Task cost
        /// </summary>
        private decimal ComputeEstimatedCost()
        {
            decimal estimatedCost = 0;
            // Craft cost
            if (!string.IsNullOrEmpty(CraftCode))
            {
                CraftCode currentCraft = global::ValviVik.CribMaster.Data.CraftCode.CraftCodeCache.ReadCache(CraftCode);
                // Labor part: hourly rate times estimated hours, each missing value counting as 0;
                // rate 40 and duration 1.5 give 60. An empty craft code or a craft not found in
                // the cache leaves it at 0.
                if (currentCraft != null) estimatedCost = currentCraft.CraftHourlyRate.GetValueOrDefault(0) * TaskEstimatedDuration.GetValueOrDefault(0);
            }
            // parts and misc
            ActionCode actionCode;
            // Iterates the same related list that TaskItemList exposes.
            foreach (TaskItem taskItem in TaskItemList)
            {
                actionCode = taskItem.ActionCodeObject;
                // Only items whose action code has IssueOption 1 or 2 add cost; items with no
                // action code or any other option add nothing.
                if (actionCode != null && (actionCode.IssueOption.GetValueOrDefault(0) == 1 ||
                                            actionCode.IssueOption.GetValueOrDefault(0) == 2))
                {
                    if (taskItem.InventoryItem != null)
                    {
                        // Adds quantity times issue price, so quantity 2 at 12.50 adds 25 and the
                        // example above totals 85; a missing quantity counts as 0 and an item with
                        // no inventory record is skipped.
                        estimatedCost = estimatedCost + (decimal)taskItem.TaskItemQuantity.GetValueOrDefault(0) * taskItem.InventoryItem.IssuePrice;
                    }
                }
            }
            return estimatedCost;
        }

        /// <summary>
        /// Recomputes the task cost.
        /// </summary>
        public void RecomputeEstimatedCost()
        {
            // Assigns through the property, so only a total that differs from the stored one
            // raises change notifications.
            TaskEstimatedCost = ComputeEstimatedCost();
        }

        /// <summary>
        /// Description of the task's craft, or an empty string if none is found.
        /// </summary>
        public string CraftCodeDescription
        {
            get
            {
                CraftCode craft = global::ValviVik.CribMaster.Data.CraftCode.CraftCodeCache.ReadCache(CraftCode);
                // A craft missing from the cache yields an empty string instead of null.
                return craft == null ? string.Empty : craft.CraftDescription;
            }
        }

        public TimeSpan? EstimatedDurationTimeSpan
        {
            get
            {
                // No duration reads as TimeSpan.Zero, never null; the stored value is hours, so
                // 1.5 reads as 1 hour 30 minutes.
                if (!TaskEstimatedDuration.HasValue) return TimeSpan.Zero;
                else return TimeSpan.FromHours((double)TaskEstimatedDuration.Value);

            }
            set
            {
                if (!value.HasValue)
                {
                    TaskEstimatedDuration = null;
                }
                else
                {
                    // Converts back to hours, so 90 minutes stores 1.5; writing back the Zero read
                    // for a missing duration stores 0, not null.
                    TaskEstimatedDuration = (decimal)value.Value.TotalHours;
                }
            }
        }

        public bool IsLinkedToTemplate
        {
            get
            {
                // Queries only on the first read; later reads return the cached flag until the
                // count is refreshed.
                if (_linkedWODefCount < 0)
                {
                    GetLinkedWODefCount();
                    _isLinkedToTemplate = _linkedWODefCount > 0;
                }
                return _isLinkedToTemplate;
            }
            set
            {
                // Sets only the flag, not the count; while the count is still -1, the next read
                // queries the database and overwrites this value.
                _isLinkedToTemplate = value;
                PropertyHasChanged("IsLinkedToTemplate");
            }
        }

        /// <summary>
        /// Recomputes the cost and records a user-entered task ID before saving.
        /// </summary>
        protected override void OnSave(TransactionContext transaction)
        {
            // Cost is recomputed before every save, so a hand-edited cost is replaced by the value
            // derived from the craft and items.
            RecomputeEstimatedCost();
            // Only a new task whose ID field is dirty reports that ID to the key generator.
            if (IsNew && IsDirtyField("_taskID"))
            {
                KeyGenerator.SetNextKey<Task>(_taskID);
            }
        }

        /// <summary>
        /// Updates the linked work order template after saving.
        /// </summary>
        protected override void OnSaved(TransactionContext transaction)
        {
            base.OnSaved(transaction);
            // Reading the flag may run the template count query here if nothing has read it yet.
            if (IsLinkedToTemplate)
            {
                // The template is built from this task and written in the same transaction as the
                // task.
                WODef template = WODef.FromTask(this);
                template.Update(transaction);
                // Marks the count as known so later reads return the cached flag without querying
                // again.
                _linkedWODefCount = 1;
            }
        }

        /// <summary>
        /// Performs validation to enforce certain business rules at this level.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            ValidationRules.AddRule(CommonRules.StringRequired, "TaskID");
            ValidationRules.AddRule<Task>(BlockDuplicateTask, "TaskID");
            // A change to TaskInactive re-runs the TaskID rules, since reactivating a task can
            // make it a duplicate of another active one.
            ValidationRules.AddDependentProperty("TaskInactive", "TaskID");
            // This rule only warns, and it also sets IsLinkedToTemplate, which decides whether
            // OnSaved rewrites a template.
            ValidationRules.AddRule<Task>(WarnDuplicateWODef, "TaskID");
            ValidationRules.AddRule(WORMapperBusinessBase<CraftCode>.KeyValueExists, "CraftCode");
        }

        /// <summary>
        /// Checks for duplicates that need to be blocked. 
        /// </summary>
        protected static bool BlockDuplicateTask(Task target, RuleArgs e)
        {
            bool ruleResult = true;
            // Checked only when the ID is non-empty, the task is active, and it is new or its ID
            // or inactive flag changed; otherwise the rule passes without a query.
            if (!string.IsNullOrEmpty(target.TaskID) && !target.TaskInactive && (target.IsNew || target.IsDirtyField("_taskID") || target.IsDirtyField("_taskInactive")))
            {
                // A new task counts every active row with this ID; a saved one excludes its own
                // TaskNo, so TaskNo 12 with ID 'A' fails only if another active row uses 'A'. A
                // null TASKINACTIVE counts as active.
                int dupCount = target.IsNew ? Task.Count("TASKID={0} AND (TASKINACTIVE IS NULL OR TASKINACTIVE=0)", target.TaskID) : Task.Count("TASKID={0} AND TASKNO<>{1} AND (TASKINACTIVE IS NULL OR TASKINACTIVE=0)", target.TaskID, target.TaskNo);
                if (dupCount > 0)
                {
                    e.Description = string.Format("Active task with task ID '{0}' already exists", target.TaskID);
                    ruleResult = false;
                }
            }
            return ruleResult;
        }

        protected static bool WarnDuplicateWODef(Task target, RuleArgs e)
        {
            bool ruleResult = true;
            // Runs for a new task with an ID or any task whose ID changed; otherwise
            // IsLinkedToTemplate keeps its earlier value.
            if ((target.IsNew && !string.IsNullOrEmpty(target.TaskID)) || target.IsDirtyField("_taskID"))
            {
                target.GetLinkedWODefCount();
                // With a match the task is flagged as linked; with none the flag is cleared, so
                // OnSaved then leaves templates alone.
                if (target._linkedWODefCount > 0)
                {
                    e.Description = string.Format("A matching W.O. template with the ID '{0}' already exists", target.TaskID);
                    // In CSLA, warning severity reports the message without making the object
                    // invalid, so saving is still allowed.
                    e.Severity = RuleSeverity.Warning;
                    target.IsLinkedToTemplate = true;
                    ruleResult = false;
                }
                else target.IsLinkedToTemplate = false;
            }
            return ruleResult;
        }

        /// <summary>
        /// Adds the referential integrity related cascade rules.
        /// 
        /// Define parent/child relationships. This determines what action to take when deleting
        /// a parent when there are one or more child records. This has no effect
        /// when data is updated (only on object delete).
        /// </summary>
        new private static void AddClassReferentialIntegrityRules()
        {
            // WODefTask, WOTask and TaskItem rows refer to a task through TaskNo; LinkedFiles rows
            // are matched through a key specification rather than a plain column, and get a
            // different rule kind.
            IMPLEMENT_RELATEDTABLEEX("WODefTask", "TaskNo", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("WOTask", "TaskNo", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("TaskItem", "TaskNo", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("LinkedFiles", "KeyName\nTableType=15", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
        }

        /// <summary>
        /// Registers the referential integrity rules of this class.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            // Forwards to the static rule list defined above.
            AddClassReferentialIntegrityRules();
        }

        #region IActiveRecord Members

        bool IActiveRecord.IsActiveRecord
        {
            // A task is active exactly when its inactive flag is false.
            get { return !_taskInactive; }
        }

        #endregion

        #region IPrimaryDescription Members

        string IPrimaryDescription.PrimaryDescription
        {
            get
            {
                // Builds 'ID - Description (Rev. n)': 'PM-01', 'Oil change' and revision 2 give
                // 'PM-01 - Oil change (Rev. 2)'. Revision 1 or none adds no suffix, and an empty
                // ID with a description leaves a leading ' - '.
                StringBuilder str = new StringBuilder();
                if (!string.IsNullOrEmpty(TaskID))
                {
                    str.Append(TaskID);
                }
                if (!string.IsNullOrEmpty(TaskDescription))
                {
                    str.Append(" - ");
                    str.Append(TaskDescription);
                }
                if (TaskRevision.GetValueOrDefault() > 1) str.AppendFormat(" (Rev. {0})", TaskRevision);
                return str.ToString();
            }
        }

        #endregion

        /// <summary>
        /// Returns the primary key value for this business object.
        /// For internal use only.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _taskNo;
        }

        /// <summary>
        /// Returns the name of the field holding the primary key.
        /// For internal use only.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_taskNo";
        }

        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_taskNo":
                        return _taskNo;
                    case "_taskID":
                        return _taskID;
                    case "_taskDescription":
                        return _taskDescription;
                    case "_taskComment":
                        return _taskComment;
                    case "_craftCode":
                        return _craftCode;
                    case "_taskEstimatedDuration":
                        return _taskEstimatedDuration;
                    case "_taskRevision":
                        return _taskRevision;
                    case "_taskInactive":
                        return _taskInactive;
                    case "_taskEstimatedCost":
                        return _taskEstimatedCost;
                    case "_taskAdddate":
                        return _taskAdddate;
                    case "_taskAdduid":
                        return _taskAdduid;
                    case "_taskUpdatedate":
                        return _taskUpdatedate;
                    case "_taskUpdateuid":
                        return _taskUpdateuid;
                    default:
                        // Names outside the listed fields go to IObjectHelperUnknownGet instead of
                        // throwing.
                        return IObjectHelperUnknownGet(memberName);
                }
            }
            set
            {
                // While loading, a null is skipped and the field keeps its default; outside
                // loading, null throws on the Int32 and Boolean casts.
                if (value == null && IsLoading)
                    return;
                switch (memberName)
                {
                    case "_taskNo":
                        _taskNo = (Int32)value;
                        break;
                    case "_taskID":
                        _taskID = (String)value;
                        break;
                    case "_taskDescription":
                        _taskDescription = (String)value;
                        break;
                    case "_taskComment":
                        _taskComment = (String)value;
                        break;
                    case "_craftCode":
                        _craftCode = (String)value;
                        break;
                    case "_taskEstimatedDuration":
                        _taskEstimatedDuration = (Decimal?)value;
                        break;
                    case "_taskRevision":
                        _taskRevision = (Int32?)value;
                        break;
                    case "_taskInactive":
                        _taskInactive = (Boolean)value;
                        break;
                    case "_taskEstimatedCost":
                        _taskEstimatedCost = (Decimal?)value;
                        break;
                    case "_taskAdddate":
                        _taskAdddate = (DateTime?)value;
                        break;
                    case "_taskAdduid":
                        _taskAdduid = (String)value;
                        break;
                    case "_taskUpdatedate":
                        _taskUpdatedate = (DateTime?)value;
                        break;
                    case "_taskUpdateuid":
                        _taskUpdateuid = (String)value;
                        break;
                    default:
                        // Names outside the listed fields go to IObjectHelperUnknownSet.
                        IObjectHelperUnknownSet(memberName, value);
                        break;
                }
            }
        }

        /// <summary>
        /// Files linked to this task.
        /// </summary>
        [Browsable(false)]
        public WORMapperBusinessListBase<LinkedFiles> LinkedFilesList
        {
            get
            {
                return GetRelatedChildList<LinkedFiles>(LinkedFilesListProperty);
            }
        }

        /// <summary>
        /// Audit history of this task.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
        {
            get
            {
                return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty);
            }
        }

        /// <summary>
        /// Items of this task.
        /// </summary>
        public WORMapperBusinessListBase<TaskItem> TaskItemList
        {
            get
            {
                // Source of the items that ComputeEstimatedCost sums.
                return GetRelatedChildList<TaskItem>(TaskItemListProperty);
            }
        }

        #region IComparable<Task> Members

        /// <summary>
        /// Compare TaskNo - Task objects.
        /// </summary>
        public int CompareTo(Task other)
        {
            // Orders ascending by TaskNo, equal numbers giving 0; other must not be null.
            if (_taskNo == other._taskNo)
                return 0;
            return (_taskNo > other._taskNo) ? 1 : -1;
        }

        #endregion
    }
}
