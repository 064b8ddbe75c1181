using System;
using System.ComponentModel;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Object representation of table LOGINHISTORY: a login event of an employee at a terminal
	/// (LoginEventType, system value group 29), by application.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class LoginHistory : PersistBase<LoginHistory>, IObjectHelper, IComparable<LoginHistory>
	{
		#region Business Properties

		private int _loginHistoryNo;
		private string _employeeID;
		private DateTime? _loginHistoryDate;
		private int? _loginEventType;
		private string _terminalID;
		private string _application;

		[DataObjectField(true, true)]
		public int LoginHistoryNo
		{
			get { return _loginHistoryNo; }
			internal set
			{
				if (_loginHistoryNo != value)
				{
					OnPropertyChanging("LoginHistoryNo", _loginHistoryNo, "_loginHistoryNo");
					_loginHistoryNo = value;
					OnPropertyChanged("LoginHistoryNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Employee", 0)]
		public string EmployeeID
		{
			get { return _employeeID; }
			set
			{
				if (_employeeID != value)
				{
					OnPropertyChanging("EmployeeID", _employeeID, "_employeeID");
					_employeeID = value;
					OnPropertyChanged("EmployeeID");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Date", 1)]
		public DateTime? LoginHistoryDate
		{
			get { return _loginHistoryDate; }
			set
			{
				if (_loginHistoryDate != value)
				{
					OnPropertyChanging("LoginHistoryDate", _loginHistoryDate, "_loginHistoryDate");
					_loginHistoryDate = value;
					OnPropertyChanged("LoginHistoryDate");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Event", 2)]
		public int? LoginEventType
		{
			get { return _loginEventType; }
			set
			{
				if (_loginEventType != value)
				{
					OnPropertyChanging("LoginEventType", _loginEventType, "_loginEventType");
					_loginEventType = value;
					OnPropertyChanged("LoginEventType");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Terminal", 3)]
		public string TerminalID
		{
			get { return _terminalID; }
			set
			{
				if (_terminalID != value)
				{
					OnPropertyChanging("TerminalID", _terminalID, "_terminalID");
					_terminalID = value;
					OnPropertyChanged("TerminalID");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Application", 4)]
		public string Application
		{
			get { return _application; }
			set
			{
				if (_application != value)
				{
					OnPropertyChanging("Application", _application, "_application");
					_application = value;
					OnPropertyChanged("Application");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected LoginHistory()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _loginHistoryNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_loginHistoryNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_loginHistoryNo":
						return _loginHistoryNo;
					case "_employeeID":
						return _employeeID;
					case "_loginHistoryDate":
						return _loginHistoryDate;
					case "_loginEventType":
						return _loginEventType;
					case "_terminalID":
						return _terminalID;
					case "_application":
						return _application;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A database null read while loading leaves the field at its default.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_loginHistoryNo":
						_loginHistoryNo = (int)value;
						break;
					case "_employeeID":
						_employeeID = (string)value;
						break;
					case "_loginHistoryDate":
						_loginHistoryDate = (DateTime?)value;
						break;
					case "_loginEventType":
						_loginEventType = (int?)value;
						break;
					case "_terminalID":
						_terminalID = (string)value;
						break;
					case "_application":
						_application = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<LoginHistory> Members

		public int CompareTo(LoginHistory other)
		{
			return _loginHistoryNo.CompareTo(other._loginHistoryNo);
		}

		#endregion
	}
}
