/*
 * Represents one line of a task: an inventory item number, an action code and a quantity, mapped
 * to the TaskItem table through the TableMapping attributes on its properties. Each item is linked
 * to either a task (TaskNo) or a WODefNo record, and validation requires exactly one of the two.
 * The factory methods start each item with quantity 1 and copy the parent task's number. Read-only
 * properties resolve the task, inventory item and action code from those keys, and
 * ComputeEstimatedCost prices the line from them. The IObjectHelper string indexer reads and
 * writes the raw fields by name, bypassing the setters and their change events.
 */
using System;
using System.ComponentModel;
using System.Text;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Validation;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.Util;
using System.Collections.Generic;
using Csla.Core;

namespace ValviVik.CribMaster.Data
{
	[Serializable()]
	[DataObject(true)]
	public class TaskItem : PersistBase<TaskItem>, ISupportCustomFields, IPrimaryDescription, IObjectHelper, IComparable<TaskItem>
	{

		#region Constructors

		/// <summary>
		/// Quantity starts at 1, the lowest value the TaskItemQuantity rule in AddBusinessRules
		/// accepts. CheckRules then evaluates every rule, so a new item lists its broken rules at
		/// once, such as an empty TaskItemNumber and ActionCode.
		/// </summary>
		protected override void DataPortal_Create()
		{
			base.DataPortal_Create();
			TaskItemQuantity = 1;
			ValidationRules.CheckRules();
		}

		/// <summary>
		/// Shorthand for Create(parent, true), which produces a child item.
		/// </summary>
		public static TaskItem Create(Task parent)
		{
			return Create(parent, true);
		}

		/// <summary>
		/// bChild chooses between CreateChild and Create. parent must be non-null, because IsNew is
		/// read from it. If the parent is still new, TaskNo stays null, and TaskOrWODefRequired
		/// reports an error until TaskNo or WODefNo gets a value.
		/// </summary>
		public static TaskItem Create(Task parent, bool bChild)
		{
			TaskItem item = (bChild ? CreateChild() : Create());
			if (!parent.IsNew)
				item.TaskNo = parent.TaskNo;
			return item;
		}

		#endregion // Constructors

		#region Dependency Properties

		/// <summary>
		/// TaskObject resolves the Task keyed by the current TaskNo through GetDependencyProperty.
		/// TaskID and TaskDescription return an empty string when that lookup yields null.
		/// </summary>
		private static DependencyPropertyInfo<Task, int?> TaskObjectProperty =
			(DependencyPropertyInfo<Task, int?>)RegisterProperty<Task>(new DependencyPropertyInfo<Task, int?>("TaskObject"));
		[Browsable(false)]
		public Task TaskObject
		{
			get { return GetDependencyProperty(TaskObjectProperty, TaskNo); }
		}

		[DisplayColumn("Task ID", 0)]
		public string TaskID
		{
			get { return (TaskObject == null ? string.Empty : TaskObject.TaskID); }
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string TaskDescription
		{
			get { return (TaskObject == null ? string.Empty : TaskObject.TaskDescription); }
		}

		/// <summary>
		/// The inventory item is keyed by the TaskItemNumber string, passed afresh on each access.
		/// Editing TaskItemNumber therefore changes the item that Description1, Description2 and
		/// ComputeEstimatedCost read.
		/// </summary>
		private static DependencyPropertyInfo<INVENTRY, string> INVENTRYObjectProperty =
			(DependencyPropertyInfo<INVENTRY, string>)RegisterProperty<INVENTRY>(new DependencyPropertyInfo<INVENTRY, string>("InventoryItem"));
		[Browsable(false)]
		public INVENTRY InventoryItem
		{
			get { return GetDependencyProperty(INVENTRYObjectProperty, TaskItemNumber); }
		}

		[DisplayColumn("Description1", 4)]
		public string Description1
		{
			get { return (InventoryItem == null ? string.Empty : InventoryItem.Description1); }
		}

		[DisplayColumn("Description2", 5)]
		public string Description2
		{
			get { return (InventoryItem == null ? string.Empty : InventoryItem.Description2); }
		}

		[Browsable(false)]
		public ActionCode ActionCodeObject
		{
			// The global:: qualified type name is needed because, inside this class, ActionCode
			// names the string property, which hides the ActionCode type. A null or empty code
			// returns null without reading the cache, so ActionCodeDescription becomes empty and
			// the cost becomes 0.
			get {
				if (!string.IsNullOrEmpty(ActionCode))
					return global::ValviVik.CribMaster.Data.ActionCode.ActionCodeCache.ReadCache(ActionCode);
				else
					return null;
			}
		}

		public string ActionCodeDescription
		{
			get { return ActionCodeObject == null ? string.Empty : ActionCodeObject.ActionCodeDescription; }
		}

		#endregion // Dependency Properties

		#region Private Methods

		/// <summary>
		/// compute the cost of this task item based on the action code
		/// </summary>
		/// <returns></returns>
		internal decimal ComputeEstimatedCost()
		{
			// Only action codes with IssueOption 1 or 2 contribute. Any other option, no action
			// code or no inventory item yields 0, and a null quantity counts as 0. Example:
			// quantity 3, IssuePrice 2.50 and IssueOption 1 give 7.50.
			decimal totalCost = 0;
			ActionCode actionCode = ActionCodeObject;
			if (actionCode != null &&
				(actionCode.IssueOption == 1 || actionCode.IssueOption == 2))
			{
				if (InventoryItem != null)
				{
					totalCost += TaskItemQuantity.GetValueOrDefault() * InventoryItem.IssuePrice;
				}
			}
			return totalCost;
		}

		#endregion

		#region Validation Rules

		/// <summary>
		/// Rules added to handle Validation, including Business Rules
		/// (validation and re-ordering rules that enforce your business logic)
		/// </summary>
		override protected void AddBusinessRules()
		{
			base.AddBusinessRules();

			// Set ordering by dependency rules for each set of mutually exclusive properties
			ValidationRules.AddRule<TaskItem>(TaskOrWODefRequired, "TaskNo");
			// The same rule is attached to both TaskNo and WODefNo so the error shows against
			// each. With isBidirectional true, a change to either property rechecks the other,
			// which keeps their error states in step.
			ValidationRules.AddRule<TaskItem>(TaskOrWODefRequired, "WODefNo");
			ValidationRules.AddDependentProperty("TaskNo", "WODefNo", true);
			// add common rules
			ValidationRules.AddRule(CommonRules.StringRequired, "TaskItemNumber");
			// TaskItemNumber and ActionCode are both required because they key the InventoryItem
			// and ActionCodeObject lookups. The next rule sets 1 as the minimum TaskItemQuantity,
			// matching the default from DataPortal_Create.
			ValidationRules.AddRule(CommonRules.StringRequired, "ActionCode");
			// add automatic rules
			ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("TaskItemQuantity", 1));
		}

		/// <summary>
		/// Validation rule to ensure that only one of TaskNo or WODefNo is valid
		/// </summary>
		protected static bool TaskOrWODefRequired(TaskItem target, RuleArgs e)
		{
			// Acts as an exclusive-or on the two links, with null counted as 0. TaskNo 5 with
			// WODefNo null passes. TaskNo 5 with WODefNo 8 fails, and so do both null or both 0.
			// The description and Error severity are set only on failure.
			bool Result = true;
			// valid if only one has a value
			if ((target.TaskNo.GetValueOrDefault() != 0 && target.WODefNo.GetValueOrDefault() != 0) ||
				(target.TaskNo.GetValueOrDefault() == 0 && target.WODefNo.GetValueOrDefault() == 0))
			{
				e.Description = "A value must be provided for either TaskNo or WODefNo, but not both";
				e.Severity = RuleSeverity.Error;
				Result = false;
			}
			return Result;
		}
		#endregion // Validation Rules

		#region Referential Integrity Rules

		static private void AddClassReferentialIntegrityRules()
		{
			// Passes the related table WOTaskItem, its column TaskItemNo and the rule DRT_REQUIRED
			// to IMPLEMENT_RELATEDTABLEEX. The AddReferentialIntegrityRules override below is what
			// calls this.
			IMPLEMENT_RELATEDTABLEEX("WOTaskItem", "TaskItemNo", IntegrityRule.DRT_REQUIRED);
		}

		/// <summary>
		/// Call Referential Integrity rules from add-in class.
		/// </summary>
		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}
		#endregion // Referential Integrity Rules

		#region IPrimaryDescription Members

		string IPrimaryDescription.PrimaryDescription
		{
			get
			{
				// Joins ActionCode, TaskItemNumber and Description1 with " - ", skipping empty
				// parts, then appends the quantity when it is above 0; a null quantity compares
				// false and is left out. Description1 triggers the InventoryItem lookup. Example:
				// ISS, A100, Drill and quantity 2 give "ISS - A100 - Drill (Qty #2)". With all
				// three parts empty and quantity 2, the result is " (Qty #2)" with a leading
				// space.
				StringBuilder text = new StringBuilder();
				if (!string.IsNullOrEmpty(ActionCode))
				{
					text.Append(ActionCode);
				}
				if (!string.IsNullOrEmpty(TaskItemNumber))
				{
					if (text.Length > 0) text.Append(" - ");
					text.Append(TaskItemNumber);
				}
				if (!string.IsNullOrEmpty(Description1))
				{
					if (text.Length > 0) text.Append(" - ");
					text.Append(Description1);
				}
				if (TaskItemQuantity > 0)
				{
					text.AppendFormat(" (Qty #{0})", TaskItemQuantity);
				}
				return text.ToString();
			}
		}
		#endregion

		#region Data Properties

		/// <summary>
		/// This is the primary key and identity, per DataObjectField(true, true). The internal
		/// setter and the ReadOnly attribute keep it out of ordinary editing. GetPrimaryKeyValue,
		/// GetPrimaryKeyMember and CompareTo all use its field.
		/// </summary>
		[DataObjectField(true, true)]
		[ReadOnly(true)]
		[DisplayColumn("No.",6), 
		 TableMapping("TaskItemNo", "int", "_taskItemNo", "TaskItem", ReadWrite.Read, true, false, FieldType.StoredField,false,TargetDatabase.CRIBMASTER)]
		public int TaskItemNo
		{
			get { return _taskItemNo; }
			internal set
			{
				// Each setter follows one pattern. An unchanged value returns with no events.
				// Otherwise OnPropertyChanging receives the old value and the field name before
				// assignment, and OnPropertyChanged follows it. The field name string must match
				// the one used in TableMapping and in the IObjectHelper cases.
				if (_taskItemNo != value)
				{
					OnPropertyChanging("TaskItemNo", _taskItemNo, "_taskItemNo");
					_taskItemNo = value;
					OnPropertyChanged("TaskItemNo");
				}
			}
		}
		/// <summary>
		/// This is the nullable link to the owning task. Create fills it from the parent, and
		/// TaskOrWODefRequired checks it against WODefNo, treating null and 0 alike.
		/// </summary>
		[ReadOnly(true), 
		 TableMapping("TaskNo", "int", "_taskNo", "TaskItem", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CRIBMASTER)]
		public int? TaskNo
		{
			get { return _taskNo; }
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
		[DisplayColumn("Item Number", 1), 
		 TableMapping("TaskItemNumber", "string", "_taskItemNumber", "TaskItem", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CRIBMASTERSET)]
		public string TaskItemNumber
		{
			get { return _taskItemNumber; }
			set
			{
				if (_taskItemNumber != value)
				{
					OnPropertyChanging("TaskItemNumber", _taskItemNumber, "_taskItemNumber");
					_taskItemNumber = value;
					OnPropertyChanged("TaskItemNumber");
				}
			}
		}
		/// <summary>
		/// The property is nullable, but new items start at 1 and validation sets 1 as the minimum.
		/// ComputeEstimatedCost counts null as 0, and PrimaryDescription omits the quantity when it
		/// is null.
		/// </summary>
		[DisplayColumn("Quantity", 2), 
		 TableMapping("TaskItemQuantity", "int", "_taskItemQuantity", "TaskItem", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CRIBMASTER)]
		public int? TaskItemQuantity
		{
			get { return _taskItemQuantity; }
			set
			{
				if (_taskItemQuantity != value)
				{
					OnPropertyChanging("TaskItemQuantity", _taskItemQuantity, "_taskItemQuantity");
					_taskItemQuantity = value;
					OnPropertyChanged("TaskItemQuantity");
				}
			}
		}
		[DisplayColumn("Action", 3), 
		 TableMapping("ActionCode", "string", "_actionCode", "TaskItem", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CRIBMASTERSET)]
		public string ActionCode
		{
			get { return _actionCode; }
			set
			{
				if (_actionCode != value)
				{
					OnPropertyChanging("ActionCode", _actionCode, "_actionCode");
					_actionCode = value;
					OnPropertyChanged("ActionCode");
				}
			}
		}
		/// <summary>
		/// This is the alternative to TaskNo. Exactly one of the two must be non-zero for
		/// TaskOrWODefRequired to pass.
		/// </summary>
		[DisplayColumn("W.O.T. No.", 7), ReadOnly(true), 
		 TableMapping("WODefNo", "int", "_wODefNo", "TaskItem", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CRIBMASTER)]
		public int? WODefNo
		{
			get { return _wODefNo; }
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
		[ReadOnly(true), 
		 TableMapping("TaskitemAdddate", "DateTime", "_taskitemAdddate", "TaskItem", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CRIBMASTER)]
		public DateTime? TaskitemAdddate
		{
			get { return _taskitemAdddate; }
			internal set
			{
				// Utilities.StripMilliseconds receives the field by reference after assignment, so
				// it may adjust the stored value. The equality check above compares against the
				// incoming value as given. Values written through the IObjectHelper indexer do not
				// pass through this call.
				if (_taskitemAdddate != value)
				{
					OnPropertyChanging("TaskitemAdddate", _taskitemAdddate, "_taskitemAdddate");
					_taskitemAdddate = value;
					Utilities.StripMilliseconds(ref _taskitemAdddate);
					OnPropertyChanged("TaskitemAdddate");
				}
			}
		}
		[ReadOnly(true), 
		 TableMapping("TaskitemAdduid", "string", "_taskitemAdduid", "TaskItem", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CRIBMASTER)]
		public string TaskitemAdduid
		{
			get { return _taskitemAdduid; }
			internal set
			{
				if (_taskitemAdduid != value)
				{
					OnPropertyChanging("TaskitemAdduid", _taskitemAdduid, "_taskitemAdduid");
					_taskitemAdduid = value;
					OnPropertyChanged("TaskitemAdduid");
				}
			}
		}
		[ReadOnly(true), 
		 TableMapping("TaskitemUpdatedate", "DateTime", "_taskitemUpdatedate", "TaskItem", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CRIBMASTER)]
		public DateTime? TaskitemUpdatedate
		{
			get { return _taskitemUpdatedate; }
			internal set
			{
				if (_taskitemUpdatedate != value)
				{
					OnPropertyChanging("TaskitemUpdatedate", _taskitemUpdatedate, "_taskitemUpdatedate");
					_taskitemUpdatedate = value;
					Utilities.StripMilliseconds(ref _taskitemUpdatedate);
					OnPropertyChanged("TaskitemUpdatedate");
				}
			}
		}
		[ReadOnly(true), 
		 TableMapping("TaskitemUpdateuid", "string", "_taskitemUpdateuid", "TaskItem", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CRIBMASTER)]
		public string TaskitemUpdateuid
		{
			get { return _taskitemUpdateuid; }
			internal set
			{
				if (_taskitemUpdateuid != value)
				{
					OnPropertyChanging("TaskitemUpdateuid", _taskitemUpdateuid, "_taskitemUpdateuid");
					_taskitemUpdateuid = value;
					OnPropertyChanged("TaskitemUpdateuid");
				}
			}
		}
		#endregion // Data Properties

		#region Private Fields

		/// <summary>
		/// These backing fields are read and written by name through the IObjectHelper indexer.
		/// Reference and nullable fields start null, and _taskItemNo starts at 0.
		/// </summary>
		private int _taskItemNo;
		private int? _taskNo;
		private string _taskItemNumber = null;
		private int? _taskItemQuantity;
		private string _actionCode = null;
		private int? _wODefNo;
		private DateTime? _taskitemAdddate;
		private string _taskitemAdduid = null;
		private DateTime? _taskitemUpdatedate;
		private string _taskitemUpdateuid = null;
		#endregion // Private Fields

		#region Standard 

		protected TaskItem()
		{ /* Require use of factory methods */
		}

		public TaskItem(bool startTracking)
			: base(startTracking)
		{
		}

		/// <summary>
		/// _taskItemNo is an int, so an item whose key has never been set reports 0.
		/// </summary>
		override public Object GetPrimaryKeyValue()
		{
			return _taskItemNo;
		}

		/// <summary>
		/// The name must equal the field name used in TableMapping for TaskItemNo and in the
		/// IObjectHelper cases.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_taskItemNo";
		}
		#endregion

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				// Names here are field names, not property or column names. Names not listed are
				// passed to IObjectHelperUnknownGet instead of failing in this switch.
				switch (memberName)
				{
					case "_taskItemNo": return _taskItemNo;
					case "_taskNo": return _taskNo;
					case "_taskItemNumber": return _taskItemNumber;
					case "_taskItemQuantity": return _taskItemQuantity;
					case "_actionCode": return _actionCode;
					case "_wODefNo": return _wODefNo;
					case "_taskitemAdddate": return _taskitemAdddate;
					case "_taskitemAdduid": return _taskitemAdduid;
					case "_taskitemUpdatedate": return _taskitemUpdatedate;
					case "_taskitemUpdateuid": return _taskitemUpdateuid;

					default:
						return IObjectHelperUnknownGet(memberName);
				}
			}
			set
			{
				// A null is ignored during loading, so the field keeps its default and the (int)
				// cast never sees null. Outside loading, a null for _taskItemNo throws
				// NullReferenceException on unboxing. Assignments go straight to the fields, with
				// no change events.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_taskItemNo": _taskItemNo = (int)value; break;
					case "_taskNo": _taskNo = (int?)value; break;
					case "_taskItemNumber": _taskItemNumber = (string)value; break;
					case "_taskItemQuantity": _taskItemQuantity = (int?)value; break;
					case "_actionCode": _actionCode = (string)value; break;
					case "_wODefNo": _wODefNo = (int?)value; break;
					case "_taskitemAdddate": _taskitemAdddate = (DateTime?)value; break;
					case "_taskitemAdduid": _taskitemAdduid = (string)value; break;
					case "_taskitemUpdatedate": _taskitemUpdatedate = (DateTime?)value; break;
					case "_taskitemUpdateuid": _taskitemUpdateuid = (string)value; break;

					default:
						IObjectHelperUnknownSet(memberName, value); break;
				}
			}

		}

		#endregion

		#region Related Children

		/// <summary>
		/// Related children
		/// </summary>
		[ReadOnly(true)]
		[Browsable(false)]
		public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
		{
			get
			{
				// Returns the list that GetRelatedChildList associates with AuditHistoryProperty,
				// which is registered just below.
				return GetRelatedChildList(AuditHistoryProperty);
			}
		}

		private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
		#endregion

		#region IComparable<TaskItem> Members

		public int CompareTo(TaskItem other)
		{
			// Orders by primary key only and returns -1, 0 or 1. Comparing rather than subtracting
			// cannot overflow an int. Example: keys 3 and 7 give -1. other must be non-null,
			// because its field is read directly.
			if (_taskItemNo == other._taskItemNo)
				return 0;
			return (_taskItemNo > other._taskItemNo ? 1 : -1);
		}
		#endregion
	}
}
