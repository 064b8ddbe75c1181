/*
 * Defines the persistent work-order template record: its mapped fields, child lists, validation,
 * save logic and revision copying. A new template gets a generated ID, creation time and revision
 * 0 in DataPortal_Create. Tasks are attached through WODefTaskList, either from FromTask or
 * AppendTaskID, and TaskItemList holds the template's own items plus those of its linked tasks.
 * ComputeEstimatedCost sums both lists, and Update calls it after the first save whenever either
 * loaded list was dirty, then saves again. CreateNewWODefRevision deactivates the current row and,
 * in one transaction, clones it, its task links and its own task items under the same ID with the
 * next revision number.
 */
namespace ValviVik.CribMaster.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Csla;
    using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
    using System.ComponentModel;
    using Csla.WORMapper;
    using Csla.WORMapper.Util;
    using Csla.Validation;
    using Wilson.ORMapper;
    using ValviVik.CribMaster.Util;
    using ValviVik.CribMaster.Data.Util;
    using ValviVik.CribMaster.Data.Validation;

    /// <summary>
    /// A reusable object that describes a Work Order for us to make WO objects from.
    /// </summary>
    [Serializable()]
    [PermissionAttribute(PermissionType.View, "WO Template:View")]
    [PermissionAttribute(PermissionType.Add, "WO Template:Add")]
    [PermissionAttribute(PermissionType.Delete, "WO Template:Delete")]
    [PermissionAttribute(PermissionType.Edit, "WO Template:Edit")]
    [DisplayName("Work Order Template"), DataObject(true)]
    public class WODef : PersistBase<WODef>,
        ISupportCustomFields,
        IUserValuePrefix,
        IUserTableDataCache,
        IActiveRecord,
        IPrimaryDescription,
        IUserTableContext,
        IExtendedDescription,
        IObjectHelper,
        IComparable<WODef>
    {
        #region Business Methods

        /// <summary>
        /// Built on first read of OwnerName and reused, so one lookup object over the EMPLOYEE
        /// "Name" column serves every owner read.
        /// </summary>
        private ValviVik.CribMaster.Data.Util.LightWeightDescription<EMPLOYEE> _ownerName;
        /// <summary>
        /// Built on first read of OutputItemDescription and reused, keyed by OutputItemNumber
        /// against the INVENTRY "Description1" column.
        /// </summary>
        private ValviVik.CribMaster.Data.Util.LightWeightDescription<INVENTRY> _outputItemDescription;
        /// <summary>
        /// Stays null until the IUserTableDataCache property is first read; IsCacheLoaded reports
        /// whether that has happened.
        /// </summary>
        private UserTableDataCache _userTableDataCache;
        #region Generated code

        /// <summary>
        /// KeyGenerator for generating WODefID
        /// </summary>
        private class WODefIDGenerator : KeyGeneratorHelper
        {
            /// <summary>
            /// Counts matching WODef rows with no revision or inactive filter, so an ID used by any
            /// earlier or deactivated revision is treated as taken.
            /// </summary>
            public override Boolean KeyValueExists<T>(String key)
            {
                return WORMapperBusinessBase<WODef>.Count("WODefID={0}", key) > 0;
            }
        }
        /// <summary>
        /// Registered managed field backing TaskItemList; it holds null until the getter loads it.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<TaskItem>> TaskItemListProperty = RegisterProperty<WORMapperBusinessListBase<TaskItem>>(new PropertyInfo<WORMapperBusinessListBase<TaskItem>>("TaskItemList"));
        /// <summary>
        /// Task items of this template and of the tasks it includes
        /// </summary>
        public WORMapperBusinessListBase<TaskItem> TaskItemList
        {
            // Loads once and caches through LoadProperty, so later reads return the same list,
            // including task links added to WODefTaskList after the first read.
            get
            {
                WORMapperBusinessListBase<TaskItem> list = ReadProperty(TaskItemListProperty);
                if (list == null)
                {
                    // The OR branch pulls in items that belong to a task linked through WODEFTASK,
                    // not only items stored against this template, ordered by item number; WODefNo
                    // fills both placeholders.
                    list = WORMapperBusinessBase<TaskItem>.GetList("WODEFNO={0} OR EXISTS (SELECT * FROM WODEFTASK WHERE WODEFNO={1} AND TASKITEM.TASKNO = WODEFTASK.TASKNO)", "TASKITEMNUMBER", WODefNo, WODefNo);
                    LoadProperty(TaskItemListProperty, list);
                }
                return list;
            }
        }
        /// <summary>
        /// Runs for new objects only: a fresh ID comes from the key generator, creation time is
        /// set, the revision starts at 0 and the template starts active.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            WODefIDGenerator key = new WODefIDGenerator();
            this.WODefID = key.GetNextKey<WODef>();
            this.DateCreated = DateTimeHelper.CurrentTime;
            this.WODefRevision = 0;
            // Records the generated ID under the same field name that OnSave and
            // BlockDuplicateWODef test with IsDirtyField.
            this.CacheValue("_wODefID", this.WODefID);
            this.WODefInactive = false;
        }

        #endregion

        #region CreateNewWODefRevision

        /// <summary>
        /// Creates new object by copying all fields of the current object. Existing WODef will be deactivated.
        /// </summary>
        /// <returns>WODef.</returns>
        public WODef CreateNewWODefRevision()
        {
            // The command saves both the deactivated current row and the new revision inside one
            // transaction, so neither change persists alone.
            WODef newWODef = TransactionalCommand<CreateNewRevisionCommand, WODef>.Execute(this);
            // Reloads this instance, whose row the command has just marked inactive and saved.
            Refresh(this);
            return newWODef;
        }

        [Serializable]
        private class CreateNewRevisionCommand : TransactionalCommand<CreateNewRevisionCommand, WODef>
        {
            /// <summary>
            /// Step order matters: the old row is deactivated and saved first, the new row is saved
            /// next so it has a WODefNo, and only then are child rows copied and schedules moved
            /// onto that number.
            /// </summary>
            protected override void Execute(TransactionContext context)
            {
                WODef arg = _arg;
                // Deactivating before the new row is saved keeps BlockDuplicateWODef, which counts
                // active rows with the same ID, from finding the old revision.
                arg.WODefInactive = true;
                arg.Update(context);

                WODef newWODef = WODef.Create();
                newWODef.WODefID = arg.WODefID;
                // Next revision is one above the highest stored for this ID, with no rows counting
                // as 0: stored revisions 0 and 1 give 2, an empty result gives 1.
                newWODef.WODefRevision = WODef.Max<Int32>("WODefRevision", "WODEFID={0}", new Object[] { arg.WODefID })
                    .GetValueOrDefault() + 1;
                newWODef.WODefComment = arg.WODefComment;
                newWODef.WODefDescription = arg.WODefDescription;
                newWODef.WODefEstimatedCost = arg.WODefEstimatedCost;
                newWODef.WODefOwner = arg.WODefOwner;

                // User and custom field values are copied along with the fields set above.
                UserTableInfo.CopyUserFields(arg, newWODef);
                if (arg.CustomFieldCount > 0)
                    arg.CustomFields.CopyTo(newWODef.CustomFields, 0);
                    
                // Saved here so newWODef.WODefNo can be used as the target key in the SQL below.
                newWODef.Update(context);


                #region Copy WODefTasks

                // Clones every task link with its sequence, re-pointed from the old WODefNo ({1})
                // to the new one ({0}).
                string taskCopyingCommand = "INSERT INTO WODEFTASK (WODefNo, TaskNo, TaskSequence) SELECT {0}, TaskNo, TaskSequence FROM WODEFTask WHERE WODefNo = {1}";
                context.ExecuteCommand(taskCopyingCommand, new Object[] { newWODef.WODefNo, arg.WODefNo });

                // The custom column list for TASKITEM is spliced into both column lists so
                // user-defined task item values carry over.
                string customFields = DataDictionary.GetCustomFieldSelectList("TASKITEM");
                // The doubled braces survive string.Format as {0} and {1}, which ExecuteCommand
                // then fills with the new and old WODefNo. Only items stored directly against the
                // template are copied; items reached through linked tasks stay with those tasks.
                taskCopyingCommand = string.Format("INSERT INTO TASKITEM (WODefNo, TaskItemNumber, TaskItemQuantity, ActionCode {0}) " +
                    "SELECT {{0}}, TaskItemNumber, TaskItemQuantity, ActionCode {0} FROM TASKITEM WHERE TASKITEM.WODEFNO = {{1}}", customFields);
                context.ExecuteCommand(taskCopyingCommand, new Object[] { newWODef.WODefNo, arg.WODefNo });
            
                #endregion

                #region Update Scheduled WOs to point to new template
                // Existing schedules are moved to the new revision rather than copied, so they no
                // longer point at the deactivated row.
                context.ExecuteCommand("UPDATE WODEFSCHEDULE SET WODEFNO = {0} WHERE WODEFNO = {1}", new Object[] { newWODef.WODefNo, arg.WODefNo });
                #endregion

                // Replacing the argument with the new revision makes it the value that
                // CreateNewWODefRevision receives from Execute.
                _arg = newWODef;
            }
        }
        #endregion

        /// <summary>
        /// Registers each table whose rows refer to this template by key column, together with the
        /// integrity flags applied to it.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            IMPLEMENT_RELATEDTABLEEX("WODefTask", "WODefNo", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("WO", "WODefNo", IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("WODefSchedule", "WODefNo", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("TaskItem", "WODefNo", IntegrityRule.DRT_DELETEREF);
            // LinkedFiles refers to this record through a character key column with a table type
            // condition, which is why DRT_REFISCHAR is combined with the delete flag.
            IMPLEMENT_RELATEDTABLEEX("LinkedFiles", "KeyName\nTableType=14", IntegrityRule.DRT_DELETEREF | IntegrityRule.DRT_REFISCHAR);    
        }

        /// <summary>
        /// Adds referential integrity rules
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        /// <summary>
        /// Construct a new WO Template object using the supplied Task as the template.
        /// </summary>
        /// <param name="task">The Task object to use as the input template.</param>
        /// <returns>A new WO Template object that corresponds to the supplied Task template.</returns>
        public static WODef FromTask(Task task)
        {
            // Looks up the highest-revision active template whose ID equals the task ID; a new one
            // is created only when none is active.
            WODef def = GetFirst("WODEFID={0} AND NOT (WODEFINACTIVE={1})", "WODEFREVISION DESC", task.TaskID, true);
            if (def == null)
                def = Create();
            def.WODefID = task.TaskID;
            def.WODefDescription = task.TaskDescription;
            // Truncates to the mapped column size: with a column of 50 and a 60-character task
            // description, the first 50 characters are kept. A null description is left null.
            int colSize = DatabaseHelper.GetColumnSize(typeof(WODef), "WODefDescription");
            if (def.WODefDescription != null && def.WODefDescription.Length > colSize)
                def.WODefDescription = def.WODefDescription.Substring(0, colSize);

            // An existing template keeps its comment, owner and task list; only a new one is
            // seeded from the task, with that task as its single link at sequence 0.
            if (def.IsNew)
            {
                def.WODefComment = task.TaskComment;
                def.WODefOwner = EMPLOYEE.GetCurrentUserId();
                WODefTask wodefTask = WODefTask.CreateChild();
                wodefTask.TaskNo = task.TaskNo;
                wodefTask.TaskSequence = 0;
                def.WODefTaskList.Add(wodefTask);
            }
            return def;
        }

        /// <summary>
        /// Creates a new WODefTask based on the specified task ID and adds it to this WODef.
        /// </summary>
        /// <param name="taskID">Task ID to use</param>
        public WODefTask AppendTaskID(String taskID)
        {
            // An existing link with the same task ID, compared case-insensitively in the current
            // culture, is returned as is, so repeated calls add no duplicate.
            WODefTask task = WODefTaskList.FirstOrDefault(x => string.Equals(x.TaskID, taskID, StringComparison.CurrentCultureIgnoreCase));
            if (task == null)
            {
                // Looks for an active task by ID first; only when none is found is the text tried
                // as a numeric task number.
                Task newTask = Task.GetFirst("TASKID={0} AND (TASKINACTIVE IS NULL OR TASKINACTIVE=0)", string.Empty, taskID);
                if (newTask == null)
                {
                    int taskNo;
                    if (int.TryParse(taskID, out taskNo))
                        newTask = Task.Get(taskNo);
                }

                // When neither lookup finds a task, nothing is added and the method returns null.
                if (newTask != null)
                {
                    task = WODefTask.CreateChild();
                    task.TaskNo = newTask.TaskNo;
                    // The new task goes after the highest existing sequence, with null counted as
                    // 0. Example: sequences 0, 2 and null give 3. An empty list gives sequence 0,
                    // as for the first task in FromTask.
                    task.TaskSequence = (short)(WODefTaskList.Select(x => x.TaskSequence ?? (short)0).DefaultIfEmpty((short)-1).Max() + 1);
                    WODefTaskList.Add(task);
                }
            }

            return task;
        }

        [Browsable(false)]
        public String UserValuePrefix
        {
            // Constant prefix for user values stored for this type.
            get { return "WODef"; }
        }

        /// <summary>
        /// Name of the employee who owns the template.
        /// </summary>
        /// <returns>String</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string OwnerName
        {
            get
            {
                if (_ownerName == null)
                    _ownerName = new ValviVik.CribMaster.Data.Util.LightWeightDescription<EMPLOYEE>("Name");
                return _ownerName.GetDescription(this.WODefOwner);
            }

        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Csla.NameValueListBase<Int16, String>.NameValuePair WOTypeObject
        {
            get
            {
                // The stored byte is used as the key into the shared work order type list.
                if (WOTypeNo.HasValue)
                    return NameValueLists.WOTypeList.GetList()[WOTypeNo.GetValueOrDefault(0)];
                else
                    return null;
            }
            set 
            {
                // A null pair clears the type; otherwise the Int16 key is narrowed to byte to fit
                // WOTypeNo.
                if (value == null)
                    this.WOTypeNo = null;
                else
                    this.WOTypeNo = (byte)value.Key;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string OutputItemDescription
        {
            get
            {
                if (_outputItemDescription == null)
                    _outputItemDescription = new Util.LightWeightDescription<INVENTRY>("Description1");
                return _outputItemDescription.GetDescription(this.OutputItemNumber);
            }
        }

        #region ComputeEstimatedCost
        /// <summary>
        /// Returns the estimated cost of a template by adding all task costs.
        /// </summary>
        /// <returns>The amount is a decimal value using t database currency format</returns>
        public decimal ComputeEstimatedCost()
        {
            // Sum of task link costs, null counted as 0, plus each task item's own computed cost.
            // Example: task costs 10 and null with one item costing 2.5 give 12.5.
            decimal cost = 0;
            foreach (var item in WODefTaskList)
            {
                cost += item.TaskEstimatedCost.GetValueOrDefault(0);
            }

            // Reading TaskItemList here loads it from the database if it has not been read yet.
            foreach (var item in TaskItemList)
            {
                cost += item.ComputeEstimatedCost();
            }

            return cost;
        }
        #endregion

        public void RecomputeEstimatedCost()
        {
            // The setter is internal, so this recomputation is the public way to refresh the
            // stored estimate.
            WODefEstimatedCost = ComputeEstimatedCost();
        }

        public bool IsWOType(WOTypes type)
        {
            // A template with no type is compared as 0, so it matches a WOTypes member whose value
            // is 0.
            return WOTypeNo.GetValueOrDefault(0) == (byte)type;
        }

        #endregion

        #region Validation Rules

        /// <summary>
        /// Business Rules implementation for the WODef class
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            ValidationRules.AddRule(Csla.Validation.CommonRules.StringRequired, "WODefID");
            ValidationRules.AddRule<WODef>(new RuleHandler<WODef, RuleArgs>(BlockDuplicateWODef), "WODefID");
            // Changing WODefInactive re-runs the WODefID rules, so reactivating a template is
            // checked for a duplicate active ID.
            ValidationRules.AddDependentProperty("WODefInactive", "WODefID");

            // Add user-defined rules
            UserFieldRules.AddValidationRules(this, ValidationRules, UserTableInfo.context.fAny);
            UserFieldRules.AddDynamicFilteringValidationRules(this, ValidationRules, UserTableInfo.context.fAny, string.Empty);
        }

        /// <summary>
        /// Runs only for a non-empty, active template that is new or whose ID or inactive flag
        /// changed, so unchanged saved rows skip the database count.
        /// </summary>
        protected static bool BlockDuplicateWODef(WODef target, RuleArgs e)
        {
            Boolean result = true;

            if (!string.IsNullOrEmpty(target.WODefID) && !target.WODefInactive && (target.IsNew || target.IsDirtyField("_wODefID") || target.IsDirtyField("_wODefInactive")))
            {
                // A new object has no row to exclude; a saved one leaves out its own WODefNo. Rows
                // whose inactive column is null count as active in both queries.
                int woDefCount = (target.IsNew) ?
                    WODef.Count("WODEFID={0} AND (WODEFINACTIVE IS NULL OR WODEFINACTIVE=0)", target.WODefID) :
                    WODef.Count("WODEFID={0} AND WODEFNO<>{1} AND (WODEFINACTIVE IS NULL OR WODEFINACTIVE=0)", target.WODefID, target.WODefNo);

                if (woDefCount > 0)
                {
                    e.Description = string.Format("Active template with ID '{0}' already exists", target.WODefID);
                    result = false;
                }
            }

            return result;
        }
        #endregion

        #region Update
        public override void Update(TransactionContext transaction)
        {
            bool taskListsChanged = false;
            // Lists are checked only when already loaded, so saving never fetches a list just to
            // test it; && binds tighter than ||, pairing each existence check with its own
            // IsDirty.
            if (FieldManager.FieldExists(WODefTaskListProperty) &&  WODefTaskList.IsDirty || FieldManager.FieldExists(TaskItemListProperty) && TaskItemList.IsDirty)
                taskListsChanged = true;

            // Saved first so the children are stored before their costs are summed.
            base.Update(transaction);

            if (taskListsChanged)
            {
                RecomputeEstimatedCost();
                // Second save stores the new estimate; this call re-evaluates the flag and repeats
                // only if a loaded list still reports dirty after the first save.
                Update(transaction);
            }
        }

        protected override void OnSave(TransactionContext transaction)
        {
            base.OnSave(transaction);
            // Fires only when a new template's ID differs from the one cached at creation, so the
            // key generator is given the ID entered by the user.
            if (IsNew && IsDirtyField("_wODefID"))
            {
                KeyGenerator.SetNextKey<WODef>(_wODefID);
            }
        }
        #endregion

        #region IUserTableDataCache Members

        UserTableDataCache IUserTableDataCache.UserTableDataCache
        {
            get
            {
                // The field is assigned before loading so a read of this property during loading
                // returns the same instance instead of starting another load.
                if (_userTableDataCache == null)
                {
                    _userTableDataCache = new UserTableDataCache();
                    ValviVik.CribMaster.Data.Util.UserTableInfo.LoadUserTableDataCache(this);
                }
                return _userTableDataCache;
            }
        }

        bool IUserTableDataCache.IsCacheLoaded
        {
            // True once the cache object exists, which the getter above ensures before loading.
            get { return !object.Equals(_userTableDataCache, null); }
        }

        #endregion

        #region IActiveRecord Members

        bool IActiveRecord.IsActiveRecord
        {
            // Reads the field directly, so it reflects unsaved changes to WODefInactive.
            get { return !_wODefInactive; }
        }

        #endregion

        #region IPrimaryDescription Members
        /// <summary>
        /// Joins ID, description and revision; example: ID "PM1", description "Oil", revision 2
        /// give "PM1 - Oil (Rev. 2)". With an empty ID the text starts with " - ".
        /// </summary>
        string IPrimaryDescription.PrimaryDescription
        {
            get
            {
                StringBuilder desc = new StringBuilder();
                if (!string.IsNullOrEmpty(this.WODefID))
                {
                    desc.Append(this.WODefID);
                }

                if (!string.IsNullOrEmpty(WODefDescription))
                {
                    desc.Append(" - ");
                    desc.Append(this.WODefDescription);
                }

                // Revisions 0 and 1, and a null revision, add no suffix.
                if (WODefRevision > 1)
                    desc.AppendFormat(" (Rev. {0})", WODefRevision);

                return desc.ToString();
            }
        }
        #endregion

        #region IUserTableContext Members

        UserTableInfo.context IUserTableContext.UserTableContext
        {
            get
            {
                // Always reports the work order context, while the validation rules above are
                // registered with fAny.
                return ValviVik.CribMaster.Data.Util.UserTableInfo.context.fWO;
            }
        }

        #endregion

        #region IExtendedDescription Members
        public string GetExtendedDescription()
        {
            StringBuilder desc = new StringBuilder();
            // Unsaved objects show "*New*" in place of their ID, even when an ID has already been
            // generated.
            if (this.IsNew)
                desc.Append("*New*");
            else
                desc.Append(this.WODefID);

            if (!string.IsNullOrEmpty(WODefDescription))
            {
                desc.Append(" - ");
                desc.Append(this.WODefDescription);
            }

            return desc.ToString();
        }

        #endregion

        #region Database Mapping

		#region IObjectHelper Members
		/// <summary>
		/// Name-based access to the mapped fields; the names must match the ones passed to
		/// OnPropertyChanging and GetPrimaryKeyMember.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_wODefNo":
						return _wODefNo;
					case "_wODefID":
						return _wODefID;
					case "_wODefDescription":
						return _wODefDescription;
					case "_dateCreated":
						return _dateCreated;
					case "_wODefOwner":
						return _wODefOwner;
					case "_wODefComment":
						return _wODefComment;
					case "_wODefRevision":
						return _wODefRevision;
					case "_wODefInactive":
						return _wODefInactive;
					case "_wODefEstimatedCost":
						return _wODefEstimatedCost;
					case "_wODefUser1":
						return _wODefUser1;
					case "_wODefUser2":
						return _wODefUser2;
					case "_wODefUser3":
						return _wODefUser3;
					case "_wODefUser4":
						return _wODefUser4;
					case "_wODefUser5":
						return _wODefUser5;
					case "_wODefUser6":
						return _wODefUser6;
					case "_wOTypeNo":
						return _wOTypeNo;
					case "_outputItemNumber":
						return _outputItemNumber;
					case "_drawingNumber":
						return _drawingNumber;
					case "_specialInstructions":
						return _specialInstructions;
					case "_wodefAdddate":
						return _wodefAdddate;
					case "_wodefAdduid":
						return _wodefAdduid;
					case "_wodefUpdatedate":
						return _wodefUpdatedate;
					case "_wodefUpdateuid":
						return _wodefUpdateuid;
					default:
						// Names not listed here are passed to the base class handler.
						return IObjectHelperUnknownGet(memberName);
				}
			}
			set
			{
				// Nulls are skipped while loading, so fields keep their defaults and non-nullable
				// fields such as the int key and the bool flag are never unboxed from null;
				// outside loading a null for those fields throws.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_wODefNo":
						_wODefNo = (int)value;
						break;
					case "_wODefID":
						_wODefID = (string)value;
						break;
					case "_wODefDescription":
						_wODefDescription = (string)value;
						break;
					case "_dateCreated":
						_dateCreated = (System.DateTime?)value;
						break;
					case "_wODefOwner":
						_wODefOwner = (string)value;
						break;
					case "_wODefComment":
						_wODefComment = (string)value;
						break;
					case "_wODefRevision":
						_wODefRevision = (int?)value;
						break;
					case "_wODefInactive":
						_wODefInactive = (bool)value;
						break;
					case "_wODefEstimatedCost":
						_wODefEstimatedCost = (decimal?)value;
						break;
					case "_wODefUser1":
						_wODefUser1 = (string)value;
						break;
					case "_wODefUser2":
						_wODefUser2 = (string)value;
						break;
					case "_wODefUser3":
						_wODefUser3 = (string)value;
						break;
					case "_wODefUser4":
						_wODefUser4 = (string)value;
						break;
					case "_wODefUser5":
						_wODefUser5 = (string)value;
						break;
					case "_wODefUser6":
						_wODefUser6 = (string)value;
						break;
					case "_wOTypeNo":
						_wOTypeNo = (byte?)value;
						break;
					case "_outputItemNumber":
						_outputItemNumber = (string)value;
						break;
					case "_drawingNumber":
						_drawingNumber = (string)value;
						break;
					case "_specialInstructions":
						_specialInstructions = (string)value;
						break;
					case "_wodefAdddate":
						_wodefAdddate = (System.DateTime?)value;
						break;
					case "_wodefAdduid":
						_wodefAdduid = (string)value;
						break;
					case "_wodefUpdatedate":
						_wodefUpdatedate = (System.DateTime?)value;
						break;
					case "_wodefUpdateuid":
						_wodefUpdateuid = (string)value;
						break;
					default:
						// Names not listed here are passed to the base class handler.
						IObjectHelperUnknownSet(memberName, value);
						break;
				}
			}
		}
		#endregion
		#region Child properties
		/// <summary>
		/// Each child list below is backed by a registered field and filled through
		/// GetRelatedChildList.
		/// </summary>
		private static PropertyInfo<WORMapperBusinessListBase<LinkedFiles>> LinkedFilesListProperty = RegisterProperty<WORMapperBusinessListBase<LinkedFiles>>(new PropertyInfo<WORMapperBusinessListBase<LinkedFiles>>("LinkedFilesList"));
		/// <summary>
		/// Child LinkedFiles objects
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<LinkedFiles> LinkedFilesList
		{
			get { return GetRelatedChildList<LinkedFiles>(LinkedFilesListProperty); }
		}
		private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
		/// <summary>
		/// Child TableAuditHistory objects
		/// </summary>
		[ReadOnly(true)]
		[Browsable(false)]
		public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
		{
			get { return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty); }
		}
		private static PropertyInfo<WORMapperBusinessListBase<WODefSchedule>> WODefScheduleListProperty = RegisterProperty<WORMapperBusinessListBase<WODefSchedule>>(new PropertyInfo<WORMapperBusinessListBase<WODefSchedule>>("WODefScheduleList"));
		/// <summary>
		/// Child WODefSchedule objects
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<WODefSchedule> WODefScheduleList
		{
			get { return GetRelatedChildList<WODefSchedule>(WODefScheduleListProperty); }
		}
		private static PropertyInfo<WORMapperBusinessListBase<WODefTask>> WODefTaskListProperty = RegisterProperty<WORMapperBusinessListBase<WODefTask>>(new PropertyInfo<WORMapperBusinessListBase<WODefTask>>("WODefTaskList"));
		/// <summary>
		/// Child WODefTask objects
		/// </summary>
		public WORMapperBusinessListBase<WODefTask> WODefTaskList
		{
			get { return GetRelatedChildList<WODefTask>(WODefTaskListProperty); }
		}
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes default values for the object. Used by constructors.
		/// </summary>
		protected WODef() { }

		/// <summary>
		/// Passes startTracking to the base constructor.
		/// </summary>
		public WODef(bool startTracking) : base(startTracking) { }
		#endregion

		#region Primary Key and Interface Implementations
		/// <summary>
		/// Returns string representation of the primary key. This method is intended for
		/// use when generating statically typed code and should not be used from user code.
		/// </summary>
		/// <returns>Primary key of the object</returns>
		public override object GetPrimaryKeyValue()
		{
			// Must stay in step with GetPrimaryKeyMember and the "_wODefNo" case of the
			// IObjectHelper indexer.
			return _wODefNo;
		}

		/// <summary>
		/// Returns the member variable name associated with the primary key
		/// </summary>
		/// <returns>Member variable that maps to the primary key</returns>
		protected override string GetPrimaryKeyMember()
		{
			return "_wODefNo";
		}

		public int CompareTo(WODef other)
		{
			int result;
			// Orders templates by WODefNo alone; ID and revision play no part.
			if (_wODefNo == other._wODefNo) result = 0;
			else if (_wODefNo > other._wODefNo) result = 1;
			else result = -1;
			return result;
		}

		#endregion
		#region Private Data Declarations
		private int _wODefNo;
		private string _wODefID;
		private string _wODefDescription;
		private System.Nullable<System.DateTime> _dateCreated;
		private string _wODefOwner;
		private string _wODefComment;
		private System.Nullable<int> _wODefRevision;
		/// <summary>
		/// Plain bool, so an inactive column that is null can only be read in through the load-time
		/// null skip, leaving false.
		/// </summary>
		private bool _wODefInactive;
		private System.Nullable<decimal> _wODefEstimatedCost;
		private string _wODefUser1;
		private string _wODefUser2;
		private string _wODefUser3;
		private string _wODefUser4;
		private string _wODefUser5;
		private string _wODefUser6;
		private System.Nullable<byte> _wOTypeNo;
		private string _outputItemNumber;
		private string _drawingNumber;
		private string _specialInstructions;
		private System.Nullable<System.DateTime> _wodefAdddate;
		private string _wodefAdduid;
		private System.Nullable<System.DateTime> _wodefUpdatedate;
		private string _wodefUpdateuid;
 		#endregion
		#region Public Properties
		/// <summary>
		/// WODefNo
		/// </summary>
		[DataObjectField(true, true)]
		[ReadOnly(true)]
		[DisplayColumn("No.", 8)]
		public int WODefNo
		{
			get { return _wODefNo; }
			// Internal setter: outside this assembly the key is read-only.
			internal set
			{
				if (_wODefNo != value) 
				{
					OnPropertyChanging("WODefNo", _wODefNo, "_wODefNo");
					_wODefNo = value;
					OnPropertyChanged("WODefNo");
				}
			}
		}

		/// <summary>
		/// WODefID
		/// </summary>
		[DisplayColumn("Template ID", 0)]
		public string WODefID
		{
			get { return _wODefID; }
			set
			{
				if (_wODefID != value) 
				{
					// Change events fire only when the value differs, and the field name passed
					// here is the one IsDirtyField checks.
					OnPropertyChanging("WODefID", _wODefID, "_wODefID");
					_wODefID = value;
					OnPropertyChanged("WODefID");
				}
			}
		}

		/// <summary>
		/// WODefDescription
		/// </summary>
		[DisplayColumn("Description", 1)]
		public string WODefDescription
		{
			get { return _wODefDescription; }
			set
			{
				if (_wODefDescription != value) 
				{
					OnPropertyChanging("WODefDescription", _wODefDescription, "_wODefDescription");
					_wODefDescription = value;
					OnPropertyChanged("WODefDescription");
				}
			}
		}

		/// <summary>
		/// DateCreated
		/// </summary>
		[DisplayColumn("Created", 3)]
		[ReadOnly(true)]
		public System.Nullable<System.DateTime> DateCreated
		{
			get { return (_dateCreated); }
			internal set
			{
				if (_dateCreated != value) 
				{
					OnPropertyChanging("DateCreated", _dateCreated, "_dateCreated");
					// Milliseconds are removed after assignment, while the equality test above
					// compares the unstripped value.
					_dateCreated = value;Utilities.StripMilliseconds(ref _dateCreated);
					OnPropertyChanged("DateCreated");
				}
			}
		}

		/// <summary>
		/// WODefOwner
		/// </summary>
		[DisplayColumn("Owner", 4)]
		public string WODefOwner
		{
			get { return _wODefOwner; }
			set
			{
				if (_wODefOwner != value) 
				{
					OnPropertyChanging("WODefOwner", _wODefOwner, "_wODefOwner");
					_wODefOwner = value;
					OnPropertyChanged("WODefOwner");
				}
			}
		}

		/// <summary>
		/// WODefComment
		/// </summary>
		[DisplayColumn("Comment", 5)]
		public string WODefComment
		{
			get { return _wODefComment; }
			set
			{
				if (_wODefComment != value) 
				{
					OnPropertyChanging("WODefComment", _wODefComment, "_wODefComment");
					_wODefComment = value;
					OnPropertyChanged("WODefComment");
				}
			}
		}

		/// <summary>
		/// WODefRevision
		/// </summary>
		[ReadOnly(true)]
		public System.Nullable<int> WODefRevision
		{
			get { return _wODefRevision; }
			// Set to 0 on creation and to max plus one by the revision command; external code
			// cannot set it.
			internal set
			{
				if (_wODefRevision != value) 
				{
					OnPropertyChanging("WODefRevision", _wODefRevision, "_wODefRevision");
					_wODefRevision = value;
					OnPropertyChanged("WODefRevision");
				}
			}
		}

		/// <summary>
		/// WODefInactive
		/// </summary>
		[DisplayColumn("Inactive", 7)]
		public bool WODefInactive
		{
			get { return _wODefInactive; }
			set
			{
				if (_wODefInactive != value) 
				{
					OnPropertyChanging("WODefInactive", _wODefInactive, "_wODefInactive");
					_wODefInactive = value;
					OnPropertyChanged("WODefInactive");
				}
			}
		}

		/// <summary>
		/// WODefEstimatedCost
		/// </summary>
		[ReadOnly(true)]
		[DisplayColumn("Cost (est)", 2)]
		public System.Nullable<decimal> WODefEstimatedCost
		{
			get { return _wODefEstimatedCost; }
			// Internal; written through RecomputeEstimatedCost and copied by the revision command.
			internal set
			{
				if (_wODefEstimatedCost != value) 
				{
					OnPropertyChanging("WODefEstimatedCost", _wODefEstimatedCost, "_wODefEstimatedCost");
					_wODefEstimatedCost = value;
					OnPropertyChanged("WODefEstimatedCost");
				}
			}
		}

		/// <summary>
		/// WODefUser1
		/// </summary>
		public string WODefUser1
		{
			get { return _wODefUser1; }
			set
			{
				if (_wODefUser1 != value) 
				{
					OnPropertyChanging("WODefUser1", _wODefUser1, "_wODefUser1");
					_wODefUser1 = value;
					OnPropertyChanged("WODefUser1");
				}
			}
		}

		/// <summary>
		/// WODefUser2
		/// </summary>
		public string WODefUser2
		{
			get { return _wODefUser2; }
			set
			{
				if (_wODefUser2 != value) 
				{
					OnPropertyChanging("WODefUser2", _wODefUser2, "_wODefUser2");
					_wODefUser2 = value;
					OnPropertyChanged("WODefUser2");
				}
			}
		}

		/// <summary>
		/// WODefUser3
		/// </summary>
		public string WODefUser3
		{
			get { return _wODefUser3; }
			set
			{
				if (_wODefUser3 != value) 
				{
					OnPropertyChanging("WODefUser3", _wODefUser3, "_wODefUser3");
					_wODefUser3 = value;
					OnPropertyChanged("WODefUser3");
				}
			}
		}

		/// <summary>
		/// WODefUser4
		/// </summary>
		public string WODefUser4
		{
			get { return _wODefUser4; }
			set
			{
				if (_wODefUser4 != value) 
				{
					OnPropertyChanging("WODefUser4", _wODefUser4, "_wODefUser4");
					_wODefUser4 = value;
					OnPropertyChanged("WODefUser4");
				}
			}
		}

		/// <summary>
		/// WODefUser5
		/// </summary>
		public string WODefUser5
		{
			get { return _wODefUser5; }
			set
			{
				if (_wODefUser5 != value) 
				{
					OnPropertyChanging("WODefUser5", _wODefUser5, "_wODefUser5");
					_wODefUser5 = value;
					OnPropertyChanged("WODefUser5");
				}
			}
		}

		/// <summary>
		/// WODefUser6
		/// </summary>
		public string WODefUser6
		{
			get { return _wODefUser6; }
			set
			{
				if (_wODefUser6 != value) 
				{
					OnPropertyChanging("WODefUser6", _wODefUser6, "_wODefUser6");
					_wODefUser6 = value;
					OnPropertyChanged("WODefUser6");
				}
			}
		}

		/// <summary>
		/// WOTypeNo
		/// </summary>
		public System.Nullable<byte> WOTypeNo
		{
			get { return _wOTypeNo; }
			set
			{
				if (_wOTypeNo != value) 
				{
					OnPropertyChanging("WOTypeNo", _wOTypeNo, "_wOTypeNo");
					_wOTypeNo = value;
					OnPropertyChanged("WOTypeNo");
				}
			}
		}

		/// <summary>
		/// OutputItemNumber
		/// </summary>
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

		/// <summary>
		/// DrawingNumber
		/// </summary>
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

		/// <summary>
		/// SpecialInstructions
		/// </summary>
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

		/// <summary>
		/// WodefAdddate
		/// </summary>
		[ReadOnly(true)]
		public System.Nullable<System.DateTime> WodefAdddate
		{
			get { return (_wodefAdddate); }
			internal set
			{
				if (_wodefAdddate != value) 
				{
					OnPropertyChanging("WodefAdddate", _wodefAdddate, "_wodefAdddate");
					// Milliseconds are removed after assignment, as for DateCreated.
					_wodefAdddate = value;Utilities.StripMilliseconds(ref _wodefAdddate);
					OnPropertyChanged("WodefAdddate");
				}
			}
		}

		/// <summary>
		/// WodefAdduid
		/// </summary>
		[ReadOnly(true)]
		public string WodefAdduid
		{
			get { return _wodefAdduid; }
			internal set
			{
				if (_wodefAdduid != value) 
				{
					OnPropertyChanging("WodefAdduid", _wodefAdduid, "_wodefAdduid");
					_wodefAdduid = value;
					OnPropertyChanged("WodefAdduid");
				}
			}
		}

		/// <summary>
		/// WodefUpdatedate
		/// </summary>
		[ReadOnly(true)]
		public System.Nullable<System.DateTime> WodefUpdatedate
		{
			get { return (_wodefUpdatedate); }
			internal set
			{
				if (_wodefUpdatedate != value) 
				{
					OnPropertyChanging("WodefUpdatedate", _wodefUpdatedate, "_wodefUpdatedate");
					_wodefUpdatedate = value;Utilities.StripMilliseconds(ref _wodefUpdatedate);
					OnPropertyChanged("WodefUpdatedate");
				}
			}
		}

		/// <summary>
		/// WodefUpdateuid
		/// </summary>
		[ReadOnly(true)]
		public string WodefUpdateuid
		{
			get { return _wodefUpdateuid; }
			internal set
			{
				if (_wodefUpdateuid != value) 
				{
					OnPropertyChanging("WodefUpdateuid", _wodefUpdateuid, "_wodefUpdateuid");
					_wodefUpdateuid = value;
					OnPropertyChanged("WodefUpdateuid");
				}
			}
		}
		#endregion
        #endregion
    }
}
