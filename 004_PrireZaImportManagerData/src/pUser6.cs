/*
 * Carries one record in private fields that application code reaches through public properties and
 * that Wilson ORMapper reaches through the IObjectHelper indexer keyed by field name. Property
 * setters first test for a real change, then call OnPropertyChanging with the previous value and
 * field name, store the value, and call OnPropertyChanged. Indexer writes store directly and
 * notify nothing. _recordID serves as the key for both primary-key overrides. The getter switch,
 * setter switch and key member name all depend on the same literal field names, so adding or
 * renaming a field means updating each of them.
 */
using System;
using ValviVik.CribMaster.Data;
using Wilson.ORMapper;
using System.ComponentModel;
namespace PrireZa.ImportManager.Data
{
	#region Class: pUser6
	// DataObject(true) makes the type visible to design-time data source tools. The Permission
	// attributes give each of add, delete, edit and view its own "User6:" string.
	[Serializable]
	[System.ComponentModel.DataObject(true)]
	#region Custom Attributes
					
		[Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Add, "User6:Add")]
		[Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Delete, "User6:Delete")]
		[Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Edit, "User6:Edit")]
		[Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.View, "User6:View")]
			#endregion
	[Csla.WORMapper.Util.DatabaseKey("Pending")]
	public class pUser6 : PersistBase<pUser6>, IObjectHelper, PrireZa.ImportManager.Data.Interfaces.IRecordID, PrireZa.ImportManager.Data.Interfaces.IJobID
	{
		#region Methods: Public

		public pUser6()
		{ }
		
		/// <summary>
		/// DataObjectField(true, true) marks RecordID as primary key and identity for data-binding
		/// tools.
		/// </summary>
		[System.ComponentModel.DataObjectField(true, true)]
		public int RecordID
		{
			get
			{ 
				return _recordID;
			}
			set
			{ 
				// Only a different value gets past this test. Starting from 3, assigning 3 is a
				// no-op, and assigning 4 calls OnPropertyChanging with 3, stores 4, then calls
				// OnPropertyChanged.
				if (_recordID != value)
				{
					// The current field value is captured as the argument at this point, which is
					// why this call precedes the assignment.
					OnPropertyChanging("RecordID", _recordID, "_recordID");
					_recordID = value;
					OnPropertyChanged("RecordID");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("JobID", -1)]
		public int JobID
		{
			get
			{ 
				return _jobID;
			}
			set
			{ 
				if (_jobID != value)
				{
					OnPropertyChanging("JobID", _jobID, "_jobID");
					_jobID = value;
					OnPropertyChanged("JobID");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Name", 1)]
		public string Name
		{
			get
			{ 
				return _name;
			}
			set
			{ 
				// Strings are compared by content, so the same text in another instance is not a
				// change, but null and "" are treated as different.
				if (_name != value)
				{
					OnPropertyChanging("Name", _name, "_name");
					_name = value;
					OnPropertyChanged("Name");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Comment", 2)]
		public string Comments
		{
			get
			{ 
				return _comments;
			}
			set
			{ 
				if (_comments != value)
				{
					OnPropertyChanging("Comments", _comments, "_comments");
					_comments = value;
					OnPropertyChanged("Comments");
				}
			}
		}
		public string MonthlyRedFlag
		{
			get
			{ 
				return _monthlyRedFlag;
			}
			set
			{ 
				if (_monthlyRedFlag != value)
				{
					OnPropertyChanging("MonthlyRedFlag", _monthlyRedFlag, "_monthlyRedFlag");
					_monthlyRedFlag = value;
					OnPropertyChanged("MonthlyRedFlag");
				}
			}
		}
		public string YearlyRedFlag
		{
			get
			{ 
				return _yearlyRedFlag;
			}
			set
			{ 
				if (_yearlyRedFlag != value)
				{
					OnPropertyChanging("YearlyRedFlag", _yearlyRedFlag, "_yearlyRedFlag");
					_yearlyRedFlag = value;
					OnPropertyChanged("YearlyRedFlag");
				}
			}
		}
		public string WeeklyRedFlag
		{
			get
			{ 
				return _weeklyRedFlag;
			}
			set
			{ 
				if (_weeklyRedFlag != value)
				{
					OnPropertyChanging("WeeklyRedFlag", _weeklyRedFlag, "_weeklyRedFlag");
					_weeklyRedFlag = value;
					OnPropertyChanged("WeeklyRedFlag");
				}
			}
		}
		public Int16? ExcludeUnrestricted
		{
			get
			{ 
				return _excludeUnrestricted;
			}
			set
			{ 
				// For Int16?, null equals null, so nothing fires; null versus 0 is unequal, so
				// either direction raises the notifications.
				if (_excludeUnrestricted != value)
				{
					OnPropertyChanging("ExcludeUnrestricted", _excludeUnrestricted, "_excludeUnrestricted");
					_excludeUnrestricted = value;
					OnPropertyChanged("ExcludeUnrestricted");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Id", 1)]
		public string User6ID
		{
			get
			{ 
				return _User6ID;
			}
			set
			{ 
				if (_User6ID != value)
				{
					OnPropertyChanging("User6ID", _User6ID, "_User6ID");
					_User6ID = value;
					OnPropertyChanged("User6ID");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Inactive", -1)]
		public bool? UserInactive
		{
			get
			{ 
				return _userInactive;
			}
			set
			{ 
				// Each transition among null, false and true counts as a change; repeating the
				// present value does not.
				if (_userInactive != value)
				{
					OnPropertyChanging("UserInactive", _userInactive, "_userInactive");
					_userInactive = value;
					OnPropertyChanged("UserInactive");
				}
			}
		}
		public int? DynamicFilterOption
		{
			get
			{ 
				return _dynamicFilterOption;
			}
			set
			{ 
				if (_dynamicFilterOption != value)
				{
					OnPropertyChanging("DynamicFilterOption", _dynamicFilterOption, "_dynamicFilterOption");
					_dynamicFilterOption = value;
					OnPropertyChanged("DynamicFilterOption");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Site ID", -1)]
		public string UserSiteID
		{
			get
			{ 
				return _userSiteID;
			}
			set
			{ 
				if (_userSiteID != value)
				{
					OnPropertyChanging("UserSiteID", _userSiteID, "_userSiteID");
					_userSiteID = value;
					OnPropertyChanged("UserSiteID");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Local ID", -1)]
		public string UserLocalID
		{
			get
			{ 
				return _userLocalID;
			}
			set
			{ 
				if (_userLocalID != value)
				{
					OnPropertyChanging("UserLocalID", _userLocalID, "_userLocalID");
					_userLocalID = value;
					OnPropertyChanged("UserLocalID");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Status", -1)]
		public byte? PendingRecStatusNo
		{
			get
			{ 
				return _pendingRecStatusNo;
			}
			set
			{ 
				if (_pendingRecStatusNo != value)
				{
					OnPropertyChanging("PendingRecStatusNo", _pendingRecStatusNo, "_pendingRecStatusNo");
					_pendingRecStatusNo = value;
					OnPropertyChanged("PendingRecStatusNo");
				}
			}
		}

		/// <summary>
		/// Returns the boxed key, which is 0 if RecordID has never been set or loaded.
		/// </summary>
		public  override object GetPrimaryKeyValue() 
		{
			return _recordID;
		}
		/// <summary>
		/// Must stay identical to the indexer's "_recordID" case label, since a name that matches
		/// no case throws when used with the indexer.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_recordID";
		}
		#endregion
		#region Methods: Protected - ObjectHelper

		/// <summary>
		/// Explicit implementation, so callers need an IObjectHelper reference. Lookup is by exact,
		/// case-sensitive field name, for example "_User6ID" rather than "User6ID".
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{ 
				object returnValue;
				switch (memberName)
				{
					case "_recordID":
						returnValue = _recordID;
						break;
					case "_jobID":
						returnValue = _jobID;
						break;
					case "_name":
						returnValue = _name;
						break;
					case "_comments":
						returnValue = _comments;
						break;
					case "_monthlyRedFlag":
						returnValue = _monthlyRedFlag;
						break;
					case "_yearlyRedFlag":
						returnValue = _yearlyRedFlag;
						break;
					case "_weeklyRedFlag":
						returnValue = _weeklyRedFlag;
						break;
					case "_excludeUnrestricted":
						returnValue = _excludeUnrestricted;
						break;
					case "_User6ID":
						returnValue = _User6ID;
						break;
					case "_userInactive":
						returnValue = _userInactive;
						break;
					case "_dynamicFilterOption":
						returnValue = _dynamicFilterOption;
						break;
					case "_userSiteID":
						returnValue = _userSiteID;
						break;
					case "_userLocalID":
						returnValue = _userLocalID;
						break;
					case "_pendingRecStatusNo":
						returnValue = _pendingRecStatusNo;
						break;
					// Falling through to here throws an Exception carrying the requested name,
					// instead of silently returning null.
					default:
						throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
				return returnValue;
			}
			set
			{ 
				// During a load, null values are ignored and fields keep what they held. Otherwise
				// null continues on, where unboxing it to int for _recordID or _jobID throws a
				// NullReferenceException.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_recordID":
						// Only a boxed int unboxes here; a boxed long, short or decimal causes
						// InvalidCastException.
						_recordID = (int)value;
						break;
					case "_jobID":
						_jobID = (int)value;
						break;
					case "_name":
						_name = (string)value;
						break;
					case "_comments":
						_comments = (string)value;
						break;
					case "_monthlyRedFlag":
						_monthlyRedFlag = (string)value;
						break;
					case "_yearlyRedFlag":
						_yearlyRedFlag = (string)value;
						break;
					case "_weeklyRedFlag":
						_weeklyRedFlag = (string)value;
						break;
					case "_excludeUnrestricted":
						// Accepts null or a boxed Int16 only; for example, a boxed int throws
						// InvalidCastException. The byte? case below has the same restriction.
						_excludeUnrestricted = (Int16?)value;
						break;
					case "_User6ID":
						_User6ID = (string)value;
						break;
					case "_userInactive":
						_userInactive = (bool?)value;
						break;
					case "_dynamicFilterOption":
						_dynamicFilterOption = (int?)value;
						break;
					case "_userSiteID":
						_userSiteID = (string)value;
						break;
					case "_userLocalID":
						_userLocalID = (string)value;
						break;
					case "_pendingRecStatusNo":
						_pendingRecStatusNo = (byte?)value;
						break;
					default:
						// Writes fail for any name missing here, so this switch must carry the
						// same members as the getter.
						throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion
		#region Methods: Protected - Rules

		/// <summary>
		/// Delegates to the static method below; its body is empty, so this type adds no
		/// referential-integrity rules.
		/// </summary>
		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}
		private static void AddClassReferentialIntegrityRules()
		{
		}

		#endregion
		#region Member Variables

		/// <summary>
		/// Key field, referred to by the literal "_recordID" in its setter, GetPrimaryKeyMember and
		/// both indexer switches.
		/// </summary>
		private int _recordID;

		private int _jobID;

		private string _name;

		private string _comments;

		private string _monthlyRedFlag;

		private string _yearlyRedFlag;

		private string _weeklyRedFlag;

		private Int16? _excludeUnrestricted;

		/// <summary>
		/// Capitalised differently from the other fields; the literal "_User6ID" in the setter and
		/// indexer has to match this casing.
		/// </summary>
		private string _User6ID;

		private bool? _userInactive;

		private int? _dynamicFilterOption;

		private string _userSiteID;

		private string _userLocalID;

		private byte? _pendingRecStatusNo;

		#endregion
	} // End of pUser6 Class
	#endregion
} // end of namespace
