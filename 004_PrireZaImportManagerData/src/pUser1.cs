/*
 * Holds one row of the pUser1 table in fourteen private fields. Each public property raises a
 * changing notification with the old value and field name, stores the new value, then raises a
 * changed notification, but only when the value actually differs. The mapper reads and writes the
 * same fields by their underscore names through the explicit IObjectHelper indexer, which skips
 * the properties and their notifications. GetPrimaryKeyMember returns "_recordID", a key the
 * indexer also accepts, so the primary key can be reached through that indexer. Attributes name
 * the Add, Edit, Delete and View permissions and tag the class with the "Pending" database key.
 */
using System;
using ValviVik.CribMaster.Data;
using Wilson.ORMapper;
using System.ComponentModel;
using ValviVik.CribMaster.Util;
using PrireZa.ImportManager.Data.Interfaces;

namespace PrireZa.ImportManager.Data
{
	/// <summary>
	/// Maps to table pUser1;
	/// </summary>
	[Serializable()]
	[Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Add, "User1:Add")]
	[Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Edit, "User1:Edit")]
	[Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Delete, "User1:Delete")]
	[Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.View, "User1:View")]
	[global::System.ComponentModel.DataObjectAttribute(true)]
	[Csla.WORMapper.Util.DatabaseKey("Pending")]
	public class pUser1 :
		PersistBase<pUser1>, Wilson.ORMapper.IObjectHelper, IRecordID, IJobID
	{
		#region Private instance variables
		
		/// <summary>
		/// Primary key field. GetPrimaryKeyMember returns this name as a string and the indexer
		/// matches on it, so renaming the field means changing both strings.
		/// </summary>
		private int _recordID;	
		private int _jobID;	
		private string _name;	
		private string _comments;	
		private string _monthlyRedFlag;	
		private string _yearlyRedFlag;	
		private string _weeklyRedFlag;	
		/// <summary>
		/// Nullable value-type fields like this one can hold null, which the indexer setter stores
		/// directly. The non-nullable _recordID and _jobID cannot hold null.
		/// </summary>
		private short? _excludeUnrestricted;	
		/// <summary>
		/// This is the only field whose name carries the table number. The indexer matches the
		/// exact, case-sensitive string "_User1ID".
		/// </summary>
		private string _User1ID;	
		private bool? _userInactive;	
		private int? _dynamicFilterOption;	
		private string _userSiteID;	
		private string _userLocalID;	
		private byte? _pendingRecStatusNo;
		
		#endregion // Private instance variables
		
		#region Constructors
		
		/// <summary>
		/// Constructor
		/// </summary>
		public pUser1()
		{
		}
		
			
		#endregion // Constructors
				
		#region Properties

		/// <summary>
		/// DataObjectFieldAttribute(true, true) marks RecordID as the primary key and as an
		/// identity column for designer data binding.
		/// </summary>
		[global::System.ComponentModel.DataObjectFieldAttribute(true, true)]
		public int RecordID
		{
			get { return _recordID; }
			set			
			{ 
			    // Every setter compares first, so assigning the current value raises no
			    // notifications. For example, setting RecordID to 5 when it is already 5 does
			    // nothing.
			    if (_recordID != value)
                {
				    // The changing notification is raised before the assignment so it still
				    // carries the old value, together with the field name that the indexer also
				    // uses.
				    this.OnPropertyChanging("RecordID", _recordID, "_recordID");	
				    _recordID = value; 
				    this.OnPropertyChanged("RecordID");
                }
			}
		}
		
		[DisplayColumn("JobID",-1)]
		public int JobID
		{
			get { return _jobID; }
			set			
			{ 
			    if (_jobID != value)
                {
				    this.OnPropertyChanging("JobID", _jobID, "_jobID");	
				    _jobID = value; 
				    this.OnPropertyChanged("JobID");
                }
			}
		}
		
		[DisplayColumn("Name",1)]
		public string Name
		{
			get { return _name; }
			set			
			{ 
					// For strings, != compares contents, so an equal string from another instance
					// counts as unchanged. Null and the empty string count as different.
					if (_name != value)
                    {
						this.OnPropertyChanging("Name", _name, "_name");	
						_name = value; 
						this.OnPropertyChanged("Name");
                    }
			}
		}
		
		[DisplayColumn("Comment",2)]
		public string Comments
		{
			get { return _comments; }
			set			
			{ 
					if (_comments != value)
                    {
						this.OnPropertyChanging("Comments", _comments, "_comments");	
						_comments = value; 
						this.OnPropertyChanged("Comments");
                    }
			}
		}
		
		public string MonthlyRedFlag
		{
			get { return _monthlyRedFlag; }
			set			
			{ 
					if (_monthlyRedFlag != value)
                    {
						this.OnPropertyChanging("MonthlyRedFlag", _monthlyRedFlag, "_monthlyRedFlag");	
						_monthlyRedFlag = value; 
						this.OnPropertyChanged("MonthlyRedFlag");
                    }
			}
		}
		
		public string YearlyRedFlag
		{
			get { return _yearlyRedFlag; }
			set			
			{ 
					if (_yearlyRedFlag != value)
                    {
						this.OnPropertyChanging("YearlyRedFlag", _yearlyRedFlag, "_yearlyRedFlag");	
						_yearlyRedFlag = value; 
						this.OnPropertyChanged("YearlyRedFlag");
                    }
			}
		}
		
		public string WeeklyRedFlag
		{
			get { return _weeklyRedFlag; }
			set			
			{ 
					if (_weeklyRedFlag != value)
                    {
						this.OnPropertyChanging("WeeklyRedFlag", _weeklyRedFlag, "_weeklyRedFlag");	
						_weeklyRedFlag = value; 
						this.OnPropertyChanged("WeeklyRedFlag");
                    }
			}
		}
		
		public short? ExcludeUnrestricted
		{
			get { return _excludeUnrestricted; }
			set			
			{ 
					// Nullables use lifted comparison: null against null is equal and skips the
					// notifications, while null against 0 counts as a change.
					if (_excludeUnrestricted != value)
                    {
						this.OnPropertyChanging("ExcludeUnrestricted", _excludeUnrestricted, "_excludeUnrestricted");	
						_excludeUnrestricted = value; 
						this.OnPropertyChanged("ExcludeUnrestricted");
                    }
			}
		}
		
		[DisplayColumn("Id",1)]
		public string User1ID
		{
			get { return _User1ID; }
			set			
			{ 
					if (_User1ID != value)
                    {
						this.OnPropertyChanging("User1ID", _User1ID, "_User1ID");	
						_User1ID = value; 
						this.OnPropertyChanged("User1ID");
                    }
			}
		}
		
		[DisplayColumn("Inactive",-1)]
		public bool? UserInactive
		{
			get { return _userInactive; }
			set			
			{ 
					if (_userInactive != value)
                    {
						this.OnPropertyChanging("UserInactive", _userInactive, "_userInactive");	
						_userInactive = value; 
						this.OnPropertyChanged("UserInactive");
                    }
			}
		}
		
		public int? DynamicFilterOption
		{
			get { return _dynamicFilterOption; }
			set			
			{ 
					if (_dynamicFilterOption != value)
                    {
						this.OnPropertyChanging("DynamicFilterOption", _dynamicFilterOption, "_dynamicFilterOption");	
						_dynamicFilterOption = value; 
						this.OnPropertyChanged("DynamicFilterOption");
                    }
			}
		}
		
		[DisplayColumn("Site ID",-1)]
		public string UserSiteID
		{
			get { return _userSiteID; }
			set			
			{ 
					if (_userSiteID != value)
                    {
						this.OnPropertyChanging("UserSiteID", _userSiteID, "_userSiteID");	
						_userSiteID = value; 
						this.OnPropertyChanged("UserSiteID");
                    }
			}
		}
		
		[DisplayColumn("Local ID",-1)]
		public string UserLocalID
		{
			get { return _userLocalID; }
			set			
			{ 
					if (_userLocalID != value)
                    {
						this.OnPropertyChanging("UserLocalID", _userLocalID, "_userLocalID");	
						_userLocalID = value; 
						this.OnPropertyChanged("UserLocalID");
                    }
			}
		}
		
		[DisplayColumn("Status",-1)]
		public byte? PendingRecStatusNo
		{
			get { return _pendingRecStatusNo; }
			set			
			{ 
					if (_pendingRecStatusNo != value)
                    {
						this.OnPropertyChanging("PendingRecStatusNo", _pendingRecStatusNo, "_pendingRecStatusNo");	
						_pendingRecStatusNo = value; 
						this.OnPropertyChanged("PendingRecStatusNo");
                    }
			}
		}
		
		
		#endregion // Properties
		
		#region PrimaryKey
		
		/// <summary>
		/// Primary key is recordID.
		/// </summary>
		/// <returns>PrimaryKey Object</returns>
		public override object GetPrimaryKeyValue()
		{		
			// Returns the key boxed as an int. A record whose RecordID was never set reports 0.
			return this._recordID;
		}
		
		
		/// <summary>
		/// Returns member name (of object) that is the primary key.
		/// </summary>
		/// <returns>Member Name</returns>
		protected override string GetPrimaryKeyMember()
		{		
			return "_recordID";
		}		
		
		#endregion // PrimaryKey
		
		
	
		#region IObjectHelper Members
		/// <summary>
		/// Gives the mapper access to every field by name through a string switch. The keys are
		/// field names, not property names, and any unknown or differently cased name throws.
		/// </summary>
		object Wilson.ORMapper.IObjectHelper.this[string memberName]
		{
			get
			{
				switch(memberName)
				{
					case "_recordID":
						// Value-type fields are returned boxed. A nullable field holding null
						// comes back as a null reference.
						return _recordID;
					case "_jobID":
						return _jobID;
					case "_name":
						return _name;
					case "_comments":
						return _comments;
					case "_monthlyRedFlag":
						return _monthlyRedFlag;
					case "_yearlyRedFlag":
						return _yearlyRedFlag;
					case "_weeklyRedFlag":
						return _weeklyRedFlag;
					case "_excludeUnrestricted":
						return _excludeUnrestricted;
					case "_User1ID":
						return _User1ID;
					case "_userInactive":
						return _userInactive;
					case "_dynamicFilterOption":
						return _dynamicFilterOption;
					case "_userSiteID":
						return _userSiteID;
					case "_userLocalID":
						return _userLocalID;
					case "_pendingRecStatusNo":
						return _pendingRecStatusNo;
					default:
						throw new global::System.Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			// Writes go straight to the fields, so no change notifications fire and the property
			// equality checks are skipped.
			set
			{
				// Bug fix: Wilson ORMapper, using field.IsIdentity on a nullable field, which would give non-null error.								
				if (value == null && this.IsLoading)
					return;


				// A null that gets past the loading check reaches these casts. Reference and
				// nullable fields store it, but the unboxing cast for _recordID or _jobID throws
				// NullReferenceException.
				switch(memberName)
				{
					case "_recordID":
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
						// Unboxing to short? needs a boxed short or null. A boxed int would throw
						// InvalidCastException, so callers must pass the value already in the
						// field's type.
						_excludeUnrestricted = (short?)value;					
						break;
					case "_User1ID":
						_User1ID = (string)value;					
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
						// Any key not listed above, including a property name such as "RecordID",
						// lands here and throws.
						throw new global::System.Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion
		#region Referential Integrity
		
		/// <summary>
		/// adds the various rules that protect referential integrity
		/// </summary>
		protected override void AddReferentialIntegrityRules()
		{
			#region Class Rules
			// Class-level rules live in a separate static method, so they cannot depend on the
			// state of any one instance.
			AddClassReferentialIntegrityRules();
			#endregion // Class Rules
		}
		#region Class Referential methods		/// <summary>
		/// Add the rules that protect referential integrity at the class level.
		/// </summary>
		private static void AddClassReferentialIntegrityRules()
		{
			
		}
		#endregion // Class Referential methods
		#endregion // Referential Integrity
	}
}
