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
	/// Object representation of table EMPLOYEECRIB: an employee's access to one crib (CribAccessOption:
	/// EmployeeSite.ACCESS_DENY/PRIMARY/SECONDARY).
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class EmployeeCrib : PersistBase<EmployeeCrib>, IDeferredDelete, IObjectHelper, IComparable<EmployeeCrib>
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

		private int _employeeCribNo;
		private string _employeeID;
		private short _crib;
		private byte _cribAccessOption;

		[DataObjectField(true, true)]
		public int EmployeeCribNo
		{
			get { return _employeeCribNo; }
			internal set
			{
				if (_employeeCribNo != value)
				{
					OnPropertyChanging("EmployeeCribNo", _employeeCribNo, "_employeeCribNo");
					_employeeCribNo = value;
					OnPropertyChanged("EmployeeCribNo");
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

		public short Crib
		{
			get { return _crib; }
			set
			{
				if (_crib != value)
				{
					OnPropertyChanging("Crib", _crib, "_crib");
					_crib = value;
					OnPropertyChanged("Crib");
				}
			}
		}

		public byte CribAccessOption
		{
			get { return _cribAccessOption; }
			set
			{
				if (_cribAccessOption != value)
				{
					OnPropertyChanging("CribAccessOption", _cribAccessOption, "_cribAccessOption");
					_cribAccessOption = value;
					OnPropertyChanged("CribAccessOption");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected EmployeeCrib()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _employeeCribNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_employeeCribNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_employeeCribNo":
						return _employeeCribNo;
					case "_employeeID":
						return _employeeID;
					case "_crib":
						return _crib;
					case "_cribAccessOption":
						return _cribAccessOption;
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
					case "_employeeCribNo":
						_employeeCribNo = (int)value;
						break;
					case "_employeeID":
						_employeeID = (string)value;
						break;
					case "_crib":
						_crib = (short)value;
						break;
					case "_cribAccessOption":
						_cribAccessOption = (byte)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<EmployeeCrib> Members

		public int CompareTo(EmployeeCrib other)
		{
			return _employeeCribNo.CompareTo(other._employeeCribNo);
		}

		#endregion
	}
}
