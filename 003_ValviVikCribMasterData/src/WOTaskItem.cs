/*
 * Business object for one item line of a work-order task, with thirteen mapped fields.
 * Description1 and TaskNo have no public setters: the mapper fills them, and on the client
 * Description1 is also refreshed from inventory whenever ItemNumber changes. Rules keep
 * WOTIComplete and WOTIStatusDate in step: marking an item complete stamps a date, clearing it
 * removes the date, and when no action code is set, entering a date marks the item complete. Lines
 * copied from a task template, identified by a nonzero TaskItemNo, have several fields locked by
 * AllowFieldEdit. Rows can also be created in bulk by the INSERT…SELECT in WOTask.OnSelfSaved.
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
using CommonRules = Csla.Validation.CommonRules;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.WORMapper.Validation;
using System.Data.Common;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Represents an item of a work order task
    /// </summary>
    [Serializable]
    [DataObject(true)]
    public class WOTaskItem :
        PersistBase<WOTaskItem>,
        IActiveRecord,
        ISupportCustomFields,
        Wilson.ORMapper.IObjectHelper,
        IComparable<WOTaskItem>
    {
        #region Attributes

        /// <summary>
        /// Primary key; CompareTo orders items by it.
        /// </summary>
        private int _wOTaskItemNo;
        private int? _wOTaskNo;
        private int? _wONo;
        private int? _taskItemNo;
        private string _itemNumber;
        private int? _taskQuantity;
        private string _taskActionCode;
        private int? _actualQuantity;
        private string _actualActionCode;
        private DateTime? _wOTIStatusDate;
        private bool _wOTIComplete;
        private string _description1;
        /// <summary>
        /// Has no property setter, so only the mapper indexer assigns it. The rules use
        /// TaskNo.HasValue to recognise items that belong to a task.
        /// </summary>
        private int? _taskNo;

        #endregion

        #region Utility Functions

        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            // New items start with a required quantity of 1 and not complete.
            TaskQuantity = 1;
            WOTIComplete = false;
        }

        #endregion Utility Functions

        #region Business Properties and Methods

        [System.ComponentModel.Browsable(false)]
        public ActionCode TaskActionCodeObject
        {
            get
            {
                // Looks the code up in the ActionCode cache; a null or empty code returns null
                // without any lookup.
                if (!string.IsNullOrEmpty(TaskActionCode))
                    return ActionCode.ActionCodeCache.ReadCache(TaskActionCode);
                else
                    return null;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool IsSuggestedForIssue
        {
            get
            {
                ActionCode actionCodeObj = this.TaskActionCodeObject;

                // An item is suggested for issue only when its required action code resolves and
                // has the Automatic or Confirm issue option. With no action code the result is
                // false.
                return actionCodeObj != null &&
                    (actionCodeObj.IsIssueOption(ActionCode.IssueOptions.Automatic) ||
                    actionCodeObj.IsIssueOption(ActionCode.IssueOptions.Confirm));
            }
        }

        public int RemainingQuantity
        {
            get
            {
                // Required quantity minus actual quantity, with null counting as 0 and the result
                // floored at zero. For example, 5 required and null actual gives 5; 5 required and
                // 7 actual gives 0.
                return Math.Max(0, this.TaskQuantity.GetValueOrDefault(0) - this.ActualQuantity.GetValueOrDefault());
            }
        }

        /// <summary>
        /// Every field is editable for items not tied to a template line. When TaskItemNo is
        /// nonzero, ItemNumber, TaskActionCode and WOTaskNo are locked. TaskQuantity is also locked
        /// unless the Options setting WOAllowTaskItemQuantityChange reads true. Names are compared
        /// case-sensitively, and a null fieldName throws when TaskItemNo is nonzero.
        /// </summary>
        public bool AllowFieldEdit(string fieldName)
        {
            bool blnAllow = true;

            if (this.TaskItemNo.GetValueOrDefault(0) != 0)
            {
                if (
                    fieldName.Equals("ItemNumber") ||
                    (fieldName.Equals("TaskQuantity") && !GlobalSettingsCache.Get("Options", "WOAllowTaskItemQuantityChange", false)) ||
                    fieldName.Equals("TaskActionCode") ||
                    fieldName.Equals("WOTaskNo"))
                {
                    blnAllow = false;
                }
            }

            return blnAllow;
        }

        private void OnItemNumberChanged()
        {
            // The inventory lookup runs only at the client execution location; elsewhere
            // Description1 keeps its current value.
            if (ApplicationContext.LogicalExecutionLocation == Csla.ApplicationContext.LogicalExecutionLocations.Client)
            {
                if (!string.IsNullOrEmpty(this.ItemNumber))
                    this._description1 = WORMapperBusinessBase<INVENTRY>.GetField<string>("Description1", this.ItemNumber);
                else
                    this._description1 = string.Empty;
                PropertyHasChanged("Description1");
            }
        }

        #endregion

        #region Validation Rules

        #region Object Business Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<int>, "WONo");
            ValidationRules.AddRule(CommonRules.StringRequired, "ItemNumber");
            // Both quantities are checked against a minimum of 0 through the nullable-aware rule.
            ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("TaskQuantity", 0));
            ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("ActualQuantity", 0));
            ValidationRules.AddRule<WOTaskItem>(ActionCodeRequired, "TaskActionCode");
            // Re-checks TaskActionCode's rules whenever ActualActionCode is checked, so supplying
            // an actual code can clear an ActionCodeRequired failure.
            ValidationRules.AddDependentProperty("ActualActionCode", "TaskActionCode");
            ValidationRules.AddRule<WOTaskItem>(AutoSetCompleteDate, "WOTIComplete"); //Ensure the “WOTI-Status-Date” Date/Time field is set to current time if the “WOTI-Complete” toggle is set to Yes.
            ValidationRules.AddRule<WOTaskItem>(AutoSetCompleted, "WOTIStatusDate"); //When no action code applies, set “WOTI-Complete” toggle to Yes if a date/time value was entered in “WOTI-Status-Date” field. Set to No otherwise.
        }

        /// <summary>
        /// AutoSetCompleteDate:
        /// Ensure the “WOTI-Status-Date” Date/Time field is set to current time if the “WOTI-Complete” toggle is set to Yes.
        /// </summary>
        protected static bool AutoSetCompleteDate(WOTaskItem target, RuleArgs e)
        {
             // Always returns true, because the rule adjusts data instead of reporting a problem.
             // Marking an item complete with no date stamps DateTimeHelper.Now, and the setter
             // strips the milliseconds; an existing date is kept.
             bool blnValid = true;
            if (target.WOTIComplete)
{
                if (!target.WOTIStatusDate.HasValue)
                {
                    target.WOTIStatusDate = Csla.WORMapper.Util.DateTimeHelper.Now;
                }
            }
            else
            {
                // Clearing the complete flag always removes the status date, including one entered
                // by hand.
                target.WOTIStatusDate = null;
            }
            return blnValid;
        }

        /// <summary>
        /// AutoSetCompleted:
        /// When neither a required nor an actual action code is set, set “WOTI-Complete” toggle to Yes if a date/time value was 
        /// entered in “WOTI-Status-Date” field. Set to No otherwise.
        /// </summary>
        protected static bool AutoSetCompleted(WOTaskItem target, RuleArgs e)
        {
            bool blnValid = true;
            
            // Applies on the client, or on the server for task-linked items, and only when both
            // action codes are empty; otherwise the flag is left as is.
            if ((ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client || target.TaskNo.HasValue) && string.IsNullOrEmpty(target.TaskActionCode) && string.IsNullOrEmpty(target.ActualActionCode))
            //On the client side, or for an item associated with a task, when no action code was defined
            //or provided, set the WOTIComplete toggle to Yes if a date/time value was 
            //entered in “WOTI-Status-Date” field. Set to No otherwise.  
            {
                // For example, entering a date sets WOTIComplete to true, and clearing the date
                // sets it to false.
                target.WOTIComplete = target.WOTIStatusDate.HasValue; 
            }

            return blnValid;
        }

        protected static bool ActionCodeRequired(WOTaskItem target, RuleArgs e)
        {
            bool blnValid = true;
            
            if ((ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client || target.TaskNo.HasValue) && string.IsNullOrEmpty(target.TaskActionCode) && string.IsNullOrEmpty(target.ActualActionCode))
            //On the client side, or for an item associated with a task, an action code is required
            //when neither a required nor an actual action code was provided.
            {
                // Uses the same condition as AutoSetCompleted, then runs the standard
                // required-string check with this rule's arguments, so any failure is reported
                // against TaskActionCode.
                blnValid = CommonRules.StringRequired(target, e);
            }

            return blnValid;
        }

        #endregion ObjectBusinessRules

        #endregion Validation Rules

        #region Interface implementations

        /// <summary>
        /// An item counts as active until it is marked complete.
        /// </summary>
        bool IActiveRecord.IsActiveRecord
        {
            get
            {
                return !this.WOTIComplete;
            }
        }

        #endregion interfaces

        #region ObjectProperties

        [DataObjectField(true, true)]
        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("No.", 9)]
        #region Attribute declarations
        public int WOTaskItemNo
        {
            get
            {
                return _wOTaskItemNo;
            }
            internal set
            {
                if (!(_wOTaskItemNo == value))
                {
                    OnPropertyChanging("WOTaskItemNo", _wOTaskItemNo, "_wOTaskItemNo");
                    _wOTaskItemNo = value;
                    OnPropertyChanged("WOTaskItemNo");
                }
            }
        }
        #endregion

        #region Attribute declarations
        public int? WOTaskNo
        {
            get
            {
                return _wOTaskNo;
            }
            set
            {
                if (!(object.Equals(_wOTaskNo, value)))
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
        public int? TaskItemNo
        {
            get
            {
                return _taskItemNo;
            }
            set
            {
                if (!(object.Equals(_taskItemNo, value)))
                {
                    OnPropertyChanging("TaskItemNo", _taskItemNo, "_taskItemNo");
                    _taskItemNo = value;
                    OnPropertyChanged("TaskItemNo");
                }
            }
        }
        #endregion

        #region Attribute declarations
        [DisplayColumn("Item", 2)]
        public string ItemNumber
        {
            get
            {
                return _itemNumber;
            }
            set
            {
                // String != compares by value. The description refresh runs after the ItemNumber
                // change notification, so listeners see the new item number before Description1
                // changes.
                if (_itemNumber != value)
                {
                    OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
                    _itemNumber = value;
                    OnPropertyChanged("ItemNumber");
                    OnItemNumberChanged();
                }
            }
        }

        #endregion

        #region Attribute declarations
        [DisplayColumn("Req Quantity", 4)]
        public int? TaskQuantity
        {
            get
            {
                return _taskQuantity;
            }
            set
            {
                if (!(object.Equals(_taskQuantity, value)))
                {
                    OnPropertyChanging("TaskQuantity", _taskQuantity, "_taskQuantity");
                    _taskQuantity = value;
                    OnPropertyChanged("TaskQuantity");
                }
            }
        }
        #endregion

        #region Attribute declarations
         [DisplayColumn("Req Action", 6)]
        public string TaskActionCode
        {
            get
            {
                return _taskActionCode;
            }
            set
            {
                if (_taskActionCode != value)
                {
                    OnPropertyChanging("TaskActionCode", _taskActionCode, "_taskActionCode");
                    _taskActionCode = value;
                    OnPropertyChanged("TaskActionCode");
                }
            }
        }
        #endregion

        #region Attribute declarations
        [DisplayColumn("Quantity", 5)]
        public int? ActualQuantity
        {
            get
            {
                return _actualQuantity;
            }
            set
            {
                if (!(object.Equals(_actualQuantity, value)))
                {
                    OnPropertyChanging("ActualQuantity", _actualQuantity, "_actualQuantity");
                    _actualQuantity = value;
                    OnPropertyChanged("ActualQuantity");
                }
            }
        }
        #endregion

        #region Attribute declarations
        [DisplayColumn("Act. Action", 7)]
        public string ActualActionCode
        {
            get
            {
                return _actualActionCode;
            }
            set
            {
                if (_actualActionCode != value)
                {
                    OnPropertyChanging("ActualActionCode", _actualActionCode, "_actualActionCode");
                    _actualActionCode = value;
                    OnPropertyChanged("ActualActionCode");
                }
            }
        }
        #endregion

        #region Attribute declarations
        [DisplayColumn("Date", 8)]
        public DateTime? WOTIStatusDate
        {
            get
            {
                return _wOTIStatusDate;
            }
            set
            {
                if (!(object.Equals(_wOTIStatusDate, value)))
                {
                    OnPropertyChanging("WOTIStatusDate", _wOTIStatusDate, "_wOTIStatusDate");
                    _wOTIStatusDate = value;
                    // As with WOTask.DateCompleted, the stored value loses its milliseconds after
                    // the equality check.
                    Utilities.StripMilliseconds(ref _wOTIStatusDate);
                    OnPropertyChanged("WOTIStatusDate");
                }
            }
        }
        #endregion

        #region Attribute declarations
        [DisplayColumn("Complete", 0)]
        public bool WOTIComplete
        {
            get
            {
                return _wOTIComplete;
            }
            set
            {
                if (!(_wOTIComplete == value))
                {
                    OnPropertyChanging("WOTIComplete", _wOTIComplete, "_wOTIComplete");
                    _wOTIComplete = value;
                    OnPropertyChanged("WOTIComplete");
                }
            }
        }
        #endregion

        #region Attribute declarations
        [DisplayColumn("Description", 3)]
        public string Description1
        {
            // Read-only; only OnItemNumberChanged and the mapper indexer update the field.
            get { return _description1; }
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
        }
        #endregion

        #endregion  //Object properties

        #region  Constructors

        protected WOTaskItem()
        {
            // Prevent direct creation
        }

        public WOTaskItem(bool startTracking)
            : base(startTracking)
        {                        
        }
        #endregion //Constructors

        #region  Base Overrides

        public override object GetPrimaryKeyValue()
        {
            return _wOTaskItemNo;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_wOTaskItemNo";
        }
        #endregion //Base Overrides

        #region Wilson.ORMapper.IObjectHelper

        #region IObjectHelper

        object Wilson.ORMapper.IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_wOTaskItemNo":
                        return _wOTaskItemNo;
                    case "_wOTaskNo":
                        return _wOTaskNo;
                    case "_wONo":
                        return _wONo;
                    case "_taskItemNo":
                        return _taskItemNo;
                    case "_itemNumber":
                        return _itemNumber;
                    case "_taskQuantity":
                        return _taskQuantity;
                    case "_taskActionCode":
                        return _taskActionCode;
                    case "_actualQuantity":
                        return _actualQuantity;
                    case "_actualActionCode":
                        return _actualActionCode;
                    case "_wOTIStatusDate":
                        return _wOTIStatusDate;
                    case "_wOTIComplete":
                        return _wOTIComplete;
					case "_description1":
                        return _description1;
                    case "_taskNo":
                        return _taskNo;
                    default:
                        // Names not listed here are passed to IObjectHelperUnknownGet; the setter
                        // likewise passes them to IObjectHelperUnknownSet instead of throwing.
                        return IObjectHelperUnknownGet(memberName);
                }
            }
            set
            {
                // If the value is null but the static initializer already set a default value,
                // the get property would return a non-null default value.
                if (value == null && this.IsLoading) return;

                switch (memberName)
                {
                    case "_wOTaskItemNo":
                        // Direct unboxing requires the mapper to supply exactly the boxed type
                        // named in each cast.
                        _wOTaskItemNo = (int)value;
                        break;
                    case "_wOTaskNo":
                        _wOTaskNo = (int?)value;
                        break;
                    case "_wONo":
                        _wONo = (int?)value;
                        break;
                    case "_taskItemNo":
                        _taskItemNo = (int?)value;
                        break;
                    case "_itemNumber":
                        _itemNumber = (string)value;
                        break;
                    case "_taskQuantity":
                        _taskQuantity = (int?)value;
                        break;
                    case "_taskActionCode":
                        _taskActionCode = (string)value;
                        break;
                    case "_actualQuantity":
                        _actualQuantity = (int?)value;
                        break;
                    case "_actualActionCode":
                        _actualActionCode = (string)value;
                        break;
                    case "_wOTIStatusDate":
                        _wOTIStatusDate = (DateTime?)value;
                        break;
                    case "_wOTIComplete":
                        _wOTIComplete = (bool)value;
                        break;
                    case "_description1":
                        _description1 = (string)value;
                        break;
                    case "_taskNo":
                        _taskNo = (int?)value;
                        break;
                    default:
                        IObjectHelperUnknownSet(memberName, value);
                        break;
                }
            }
        }
        #endregion IObjectHelper

        #endregion

        #region IComparable<WOTaskItem>
		
		public int CompareTo(WOTaskItem other)
        {
            int iRetVal;
            // Orders by primary key only; a null other throws NullReferenceException because its
            // field is read directly.
            if (this._wOTaskItemNo == other._wOTaskItemNo) iRetVal = 0;
            else if (this._wOTaskItemNo > other._wOTaskItemNo) iRetVal = 1;
            else iRetVal = -1;
            return iRetVal;
        }

        #endregion
    }

}
