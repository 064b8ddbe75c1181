/*
 * Holds one staged employee record as private fields behind properties, reachable two ways: the
 * public setters, which raise change events only when the value really changes, and the
 * IObjectHelper indexer, which reads and writes the same fields by field name and raises no
 * events. The field names passed to OnPropertyChanging, returned by GetPrimaryKeyMember and
 * matched in the indexer switches are the same strings. Renaming a field in one of these places
 * and not the others sends the indexer to its missing-member exception. RecordID is the key, and
 * GetPrimaryKeyValue returns it boxed.
 */
using System;
using System.ComponentModel;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data;

namespace PrireZa.ImportManager.Data
{
	#region Class: pEmployee
	// Staging row of an employee for one import job. Every field but the keys and the status holds the
	// imported text; ImportingObject copies it onto the live EMPLOYEE row.
	[Serializable]
	[System.ComponentModel.DataObject(true)]
	[Csla.WORMapper.Util.DatabaseKey("Pending")]
	public class pEmployee : PersistBase<pEmployee>, IObjectHelper, PrireZa.ImportManager.Data.Interfaces.IRecordID, PrireZa.ImportManager.Data.Interfaces.IJobID
	{
		#region Methods: Public

		/// <summary>
		/// Leaves every field at its default, so RecordID and JobID start at 0 and the strings and
		/// the status start at null until they are set or loaded.
		/// </summary>
		public pEmployee()
		{ }
		/// <summary>
		/// DataObjectField(true, true) marks RecordID as both primary key and identity for
		/// data-binding tools.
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
				// The property name, the old value and the backing field name go to
				// OnPropertyChanging before the write. Assigning the value the field already holds
				// raises neither event, so assigning 5 twice raises the pair only once.
				if (_recordID != value)
				{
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
		[ValviVik.CribMaster.Util.DisplayColumn("Id", 1)]
		public string EmpId
		{
			get
			{ 
				return _empId;
			}
			set
			{ 
				// String != compares by value, so assigning an equal but separate string instance
				// raises no events. Null and empty differ, so changing null to "" does raise them.
				if (_empId != value)
				{
					OnPropertyChanging("EmpId", _empId, "_empId");
					_empId = value;
					OnPropertyChanged("EmpId");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Last Name", 2)]
		public string LastName
		{
			get
			{ 
				return _lastName;
			}
			set
			{ 
				if (_lastName != value)
				{
					OnPropertyChanging("LastName", _lastName, "_lastName");
					_lastName = value;
					OnPropertyChanged("LastName");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("First Name", 3)]
		public string FirstName
		{
			get
			{ 
				return _firstName;
			}
			set
			{ 
				if (_firstName != value)
				{
					OnPropertyChanging("FirstName", _firstName, "_firstName");
					_firstName = value;
					OnPropertyChanged("FirstName");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Name", 4)]
		public string Name
		{
			get
			{ 
				return _name;
			}
			set
			{ 
				if (_name != value)
				{
					OnPropertyChanging("Name", _name, "_name");
					_name = value;
					OnPropertyChanged("Name");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Password", -1)]
		public string EmployeePassword
		{
			get
			{ 
				return _employeePassword;
			}
			set
			{ 
				if (_employeePassword != value)
				{
					OnPropertyChanging("EmployeePassword", _employeePassword, "_employeePassword");
					_employeePassword = value;
					OnPropertyChanged("EmployeePassword");
				}
			}
		}
		/// <summary>
		/// User1 to User6 carry no DisplayColumn attribute, unlike the named fields around them.
		/// </summary>
		public string User1
		{
			get
			{ 
				return _user1;
			}
			set
			{ 
				if (_user1 != value)
				{
					OnPropertyChanging("User1", _user1, "_user1");
					_user1 = value;
					OnPropertyChanged("User1");
				}
			}
		}
		public string User2
		{
			get
			{ 
				return _user2;
			}
			set
			{ 
				if (_user2 != value)
				{
					OnPropertyChanging("User2", _user2, "_user2");
					_user2 = value;
					OnPropertyChanged("User2");
				}
			}
		}
		public string User3
		{
			get
			{ 
				return _user3;
			}
			set
			{ 
				if (_user3 != value)
				{
					OnPropertyChanging("User3", _user3, "_user3");
					_user3 = value;
					OnPropertyChanged("User3");
				}
			}
		}
		public string User4
		{
			get
			{ 
				return _user4;
			}
			set
			{ 
				if (_user4 != value)
				{
					OnPropertyChanging("User4", _user4, "_user4");
					_user4 = value;
					OnPropertyChanged("User4");
				}
			}
		}
		public string User5
		{
			get
			{ 
				return _user5;
			}
			set
			{ 
				if (_user5 != value)
				{
					OnPropertyChanging("User5", _user5, "_user5");
					_user5 = value;
					OnPropertyChanged("User5");
				}
			}
		}
		public string User6
		{
			get
			{ 
				return _user6;
			}
			set
			{ 
				if (_user6 != value)
				{
					OnPropertyChanging("User6", _user6, "_user6");
					_user6 = value;
					OnPropertyChanged("User6");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Site ID", -1)]
		public string EmployeeSiteID
		{
			get
			{ 
				return _employeeSiteID;
			}
			set
			{ 
				if (_employeeSiteID != value)
				{
					OnPropertyChanging("EmployeeSiteID", _employeeSiteID, "_employeeSiteID");
					_employeeSiteID = value;
					OnPropertyChanged("EmployeeSiteID");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Local ID", -1)]
		public string EmployeeLocalID
		{
			get
			{ 
				return _employeeLocalID;
			}
			set
			{ 
				if (_employeeLocalID != value)
				{
					OnPropertyChanging("EmployeeLocalID", _employeeLocalID, "_employeeLocalID");
					_employeeLocalID = value;
					OnPropertyChanged("EmployeeLocalID");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Access Level", -1)]
		public string EmployeeAccessLevel
		{
			get
			{ 
				return _employeeAccessLevel;
			}
			set
			{ 
				if (_employeeAccessLevel != value)
				{
					OnPropertyChanging("EmployeeAccessLevel", _employeeAccessLevel, "_employeeAccessLevel");
					_employeeAccessLevel = value;
					OnPropertyChanged("EmployeeAccessLevel");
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
				// This is a lifted comparison on byte?. Null against null counts as equal and null
				// against 0 as different, so clearing a status of 0 to null raises the events.
				if (_pendingRecStatusNo != value)
				{
					OnPropertyChanging("PendingRecStatusNo", _pendingRecStatusNo, "_pendingRecStatusNo");
					_pendingRecStatusNo = value;
					OnPropertyChanged("PendingRecStatusNo");
				}
			}
		}

		/// <summary>
		/// If RecordID was never set, this returns 0, the field's default.
		/// </summary>
		public override object GetPrimaryKeyValue() 
		{
			return _recordID;
		}
		protected override string GetPrimaryKeyMember()
		{
			return "_recordID";
		}
		#endregion
		#region Methods: Protected - ObjectHelper

		/// <summary>
		/// Keys are backing-field names, not property names: "_empId" works, while "EmpId" falls to
		/// the default case and throws.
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
					case "_empId":
						returnValue = _empId;
						break;
					case "_lastName":
						returnValue = _lastName;
						break;
					case "_firstName":
						returnValue = _firstName;
						break;
					case "_name":
						returnValue = _name;
						break;
					case "_employeePassword":
						returnValue = _employeePassword;
						break;
					case "_user1":
						returnValue = _user1;
						break;
					case "_user2":
						returnValue = _user2;
						break;
					case "_user3":
						returnValue = _user3;
						break;
					case "_user4":
						returnValue = _user4;
						break;
					case "_user5":
						returnValue = _user5;
						break;
					case "_user6":
						returnValue = _user6;
						break;
					case "_employeeSiteID":
						returnValue = _employeeSiteID;
						break;
					case "_employeeLocalID":
						returnValue = _employeeLocalID;
						break;
					case "_employeeAccessLevel":
						returnValue = _employeeAccessLevel;
						break;
					case "_pendingRecStatusNo":
						returnValue = _pendingRecStatusNo;
						break;
					// An unknown name is an error, not a null result, and the exception message
					// carries the name that was asked for.
					default:
						throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
				return returnValue;
			}
			set
			{ 
				// A null that arrives while IsLoading is set is dropped, so the field keeps its
				// value (null for the strings and status, 0 for the ints on a fresh object).
				// Outside loading, a null goes on to the casts below.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_recordID":
						// Unboxing needs the exact type. A boxed int works, a boxed long or short
						// throws InvalidCastException, and a null here outside loading throws
						// NullReferenceException.
						_recordID = (int)value;
						break;
					case "_jobID":
						_jobID = (int)value;
						break;
					case "_empId":
						_empId = (string)value;
						break;
					case "_lastName":
						_lastName = (string)value;
						break;
					case "_firstName":
						_firstName = (string)value;
						break;
					case "_name":
						_name = (string)value;
						break;
					case "_employeePassword":
						_employeePassword = (string)value;
						break;
					case "_user1":
						_user1 = (string)value;
						break;
					case "_user2":
						_user2 = (string)value;
						break;
					case "_user3":
						_user3 = (string)value;
						break;
					case "_user4":
						_user4 = (string)value;
						break;
					case "_user5":
						_user5 = (string)value;
						break;
					case "_user6":
						_user6 = (string)value;
						break;
					case "_employeeSiteID":
						_employeeSiteID = (string)value;
						break;
					case "_employeeLocalID":
						_employeeLocalID = (string)value;
						break;
					case "_employeeAccessLevel":
						_employeeAccessLevel = (string)value;
						break;
					case "_pendingRecStatusNo":
						// A boxed byte or a null both cast to byte?, but a boxed int such as 1
						// throws InvalidCastException.
						_pendingRecStatusNo = (byte?)value;
						break;
					default:
						throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion
		#region Member Variables

		/// <summary>
		/// These field names are the keys of the indexer above and the third argument of
		/// OnPropertyChanging, so they must match those strings exactly.
		/// </summary>
		private int _recordID;

		private int _jobID;

		private string _empId;

		private string _lastName;

		private string _firstName;

		private string _name;

		private string _employeePassword;

		private string _user1;

		private string _user2;

		private string _user3;

		private string _user4;

		private string _user5;

		private string _user6;

		private string _employeeSiteID;

		private string _employeeLocalID;

		private string _employeeAccessLevel;

		private byte? _pendingRecStatusNo;

		#endregion
	} // End of pEmployee Class
	#endregion
} // end of namespace
