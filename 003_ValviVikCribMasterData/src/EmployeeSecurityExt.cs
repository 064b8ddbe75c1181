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
	/// Object representation of table EMPLOYEESECURITYEXT: a function granted to or denied an employee
	/// directly (SecurityType: ExtSecurityType; ScopeType: SecurityScope).
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class EmployeeSecurityExt : PersistBase<EmployeeSecurityExt>, IDeferredDelete, IObjectHelper, IComparable<EmployeeSecurityExt>
	{
		private static PropertyInfo<bool> DeferredDeleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("DeferredDelete"));
		/// <summary>
		/// Marks the row for deletion when its parent list is saved (IDeferredDelete).
		/// </summary>
		[Browsable(false)]
		public bool DeferredDelete
		{
			get { return GetProperty(DeferredDeleteProperty); }
			set { SetProperty(DeferredDeleteProperty, value); }
		}

		#region Business Properties

		private int _employeeSecurityExtNo;
		private string _employeeID;
		private int _functionId;
		private byte? _securityType;
		private byte? _scopeType;

		[DataObjectField(true, true)]
		public int EmployeeSecurityExtNo
		{
			get { return _employeeSecurityExtNo; }
			internal set
			{
				if (_employeeSecurityExtNo != value)
				{
					OnPropertyChanging("EmployeeSecurityExtNo", _employeeSecurityExtNo, "_employeeSecurityExtNo");
					_employeeSecurityExtNo = value;
					OnPropertyChanged("EmployeeSecurityExtNo");
				}
			}
		}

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

		public int FunctionId
		{
			get { return _functionId; }
			set
			{
				if (_functionId != value)
				{
					OnPropertyChanging("FunctionId", _functionId, "_functionId");
					_functionId = value;
					OnPropertyChanged("FunctionId");
				}
			}
		}

		public byte? SecurityType
		{
			get { return _securityType; }
			set
			{
				if (_securityType != value)
				{
					OnPropertyChanging("SecurityType", _securityType, "_securityType");
					_securityType = value;
					OnPropertyChanged("SecurityType");
				}
			}
		}

		public byte? ScopeType
		{
			get { return _scopeType; }
			set
			{
				if (_scopeType != value)
				{
					OnPropertyChanging("ScopeType", _scopeType, "_scopeType");
					_scopeType = value;
					OnPropertyChanged("ScopeType");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected EmployeeSecurityExt()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _employeeSecurityExtNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_employeeSecurityExtNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_employeeSecurityExtNo":
						return _employeeSecurityExtNo;
					case "_employeeID":
						return _employeeID;
					case "_functionId":
						return _functionId;
					case "_securityType":
						return _securityType;
					case "_scopeType":
						return _scopeType;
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
					case "_employeeSecurityExtNo":
						_employeeSecurityExtNo = (int)value;
						break;
					case "_employeeID":
						_employeeID = (string)value;
						break;
					case "_functionId":
						_functionId = (int)value;
						break;
					case "_securityType":
						_securityType = (byte?)value;
						break;
					case "_scopeType":
						_scopeType = (byte?)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<EmployeeSecurityExt> Members

		public int CompareTo(EmployeeSecurityExt other)
		{
			return _employeeSecurityExtNo.CompareTo(other._employeeSecurityExtNo);
		}

		#endregion
	}
}
