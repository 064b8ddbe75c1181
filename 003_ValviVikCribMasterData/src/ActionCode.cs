/*
 * Maps one action code: a string key, a description and two nullable byte options. Like the other
 * mapped entities, it has change-notifying properties and a field-name IObjectHelper indexer. A
 * lazily built static ObjectCache holds action codes. OnDatabaseReset, which the DatabaseReset
 * attribute names, drops that cache so the next ActionCodeCache access builds a fresh one.
 * IsIssueOption compares the stored byte with an IssueOptions value. The referential integrity
 * rules register the three task-item columns that hold an action code, and sorting follows the
 * code's string order.
 */
using System;
using System.ComponentModel;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Serializable
	/// </summary>
	[Serializable]
	[PermissionAttribute (PermissionType.View, "Work Order:View")]
	[PermissionAttribute (PermissionType.Add, "Work Order:Edit")]
	[PermissionAttribute (PermissionType.Delete, "Work Order:Edit")]
	[PermissionAttribute (PermissionType.Edit, "Work Order:Edit")]
	[DataObject(true)]
    [DatabaseReset("OnDatabaseReset")]
    public class ActionCode : PersistBase<ActionCode>, IObjectHelper, IComparable<ActionCode>
    {
        /// <summary>
        /// Byte-backed, so each value converts directly to the Byte stored in IssueOption;
        /// IsIssueOption relies on that cast.
        /// </summary>
        public enum IssueOptions : byte
        {
            None = 0,
            Confirm = 1,
            Automatic = 2,
        }

        public enum OrderOptions : byte
        {
            Default = 0,
            Additional = 1,
            Minimal = 2,
            None = 3,
        }
 		#region Business Properties and Methods
		
		private string _actionCodeMember;
		private string _actionCodeDescription;
		private Byte? _issueOption;
		private Byte? _ovrOrderOption;

        /// <summary>
        /// Static, so one cache is shared by all callers until OnDatabaseReset sets it back to
        /// null.
        /// </summary>
        private static ObjectCache<ActionCode,string> _actionCodeCache;
        public static ObjectCache<ActionCode, string> ActionCodeCache
        {
            get
            {
                // Created on first access, with AutoLoad switched on before it is returned.
                if (_actionCodeCache == null)
                {
                    _actionCodeCache = new ObjectCache<ActionCode, string>();
                    _actionCodeCache.AutoLoad = true;
                }
                return _actionCodeCache;
            }
        }

        public bool IsIssueOption ( IssueOptions option )
        {
            // A null IssueOption counts as 0, so IsIssueOption(IssueOptions.None) is true for both
            // null and 0, while Confirm (1) and Automatic (2) are false in those cases.
            return (IssueOption ?? 0) == (Byte)option;
        }

        #region Rules
        private static void AddClassReferentialIntegrityRules()
        {
            // WOTaskItem appears twice because two of its columns, TaskActionCode and
            // ActualActionCode, can each hold an action code.
            IMPLEMENT_RELATEDTABLEEX("TaskItem", "ActionCode", IntegrityRule.DRT_NULLIFYREF);
            IMPLEMENT_RELATEDTABLEEX("WOTaskItem", "TaskActionCode", IntegrityRule.DRT_NULLIFYREF);
            IMPLEMENT_RELATEDTABLEEX("WOTaskItem", "ActualActionCode", IntegrityRule.DRT_NULLIFYREF);
        }
        #endregion

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        public static void OnDatabaseReset(string databaseKey)
        {
            // Clearing the reference is enough; the next ActionCodeCache read creates and
            // configures a new cache.
            _actionCodeCache = null;
        }

		[DataObjectField(true, false)]
        [ValviVik.CribMaster.Util.DisplayColumn("Code", 0 )]
        public string ActionCodeMember
        {
            get { return _actionCodeMember; }
            set
            {
                if (_actionCodeMember != value)
                {
                    OnPropertyChanging("ActionCodeMember", _actionCodeMember, "_actionCodeMember");
                    _actionCodeMember = value;
                    OnPropertyChanged("ActionCodeMember");
                }
            }
        }
        [ValviVik.CribMaster.Util.DisplayColumn("Description", 1)]
        public string ActionCodeDescription
        {
            get { return _actionCodeDescription; }
            set
            {
                if (_actionCodeDescription != value)
                {
                    OnPropertyChanging("ActionCodeDescription", _actionCodeDescription, "_actionCodeDescription");
                    _actionCodeDescription = value;
                    OnPropertyChanged("ActionCodeDescription");
                }
            }
        }
        [ValviVik.CribMaster.Util.DisplayColumn("Issue Option", 2 )]
        public Byte? IssueOption
        {
            get { return _issueOption; }
            set
            {
                // This comparison is lifted over nullables, so null versus 0 counts as a change
                // and notifications are raised when switching between unset and None.
                if (_issueOption != value)
                {
                    OnPropertyChanging("IssueOption", _issueOption, "_issueOption");
                    _issueOption = value;
                    OnPropertyChanged("IssueOption");
                }
            }
        }
        [ValviVik.CribMaster.Util.DisplayColumn("Order Option", 3 )]
        public Byte? OvrOrderOption
        {
            get { return _ovrOrderOption; }
            set
            {
                if (_ovrOrderOption != value)
                {
                    OnPropertyChanging("OvrOrderOption", _ovrOrderOption, "_ovrOrderOption");
                    _ovrOrderOption = value;
                    OnPropertyChanged("OvrOrderOption");
                }
            }
        }

		#endregion
		
		#region Constructors

        protected ActionCode()
        {
        }

		#endregion
        public override object GetPrimaryKeyValue()
        {
            return _actionCodeMember;
        }

        protected override String GetPrimaryKeyMember()
		{
			return "_actionCodeMember";
		}

		#region IObjectHelper implementation
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_actionCodeMember":
						return _actionCodeMember;
					case "_actionCodeDescription":
						return _actionCodeDescription;
					case "_issueOption":
						return _issueOption;
					case "_ovrOrderOption":
						return _ovrOrderOption;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
                // While loading, a null value is skipped, so a nullable option keeps whatever
                // value it already had instead of becoming null.
                if (value == null && IsLoading)
                    return;
				switch (memberName)
				{
					case "_actionCodeMember":
						_actionCodeMember = (string)value;
						break;
					case "_actionCodeDescription":
						_actionCodeDescription = (string)value;
						break;
					case "_issueOption":
						// This cast unboxes, so the store must supply a byte or null; a boxed int,
						// for example, throws InvalidCastException.
						_issueOption = (Byte?)value;
						break;
					case "_ovrOrderOption":
						_ovrOrderOption = (Byte?)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion

        #region IComparable<ActionCode> Members

        /// <summary>
        /// Only the code decides the order; description and options never affect it, and a null
        /// other throws NullReferenceException.
        /// </summary>
        public int CompareTo(ActionCode other)
        {
            return String.Compare(_actionCodeMember, other._actionCodeMember);
        }

        #endregion
    }
}
