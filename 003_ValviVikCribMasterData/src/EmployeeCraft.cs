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
	/// Object representation of table EMPLOYEECRAFT: a craft code held by an employee.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class EmployeeCraft : PersistBase<EmployeeCraft>, IDeferredDelete, IObjectHelper, IComparable<EmployeeCraft>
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

		private int _employeeCraftNo;
		private string _employeeID;
		private string _craftCode;

		[DataObjectField(true, true)]
		public int EmployeeCraftNo
		{
			get { return _employeeCraftNo; }
			internal set
			{
				if (_employeeCraftNo != value)
				{
					OnPropertyChanging("EmployeeCraftNo", _employeeCraftNo, "_employeeCraftNo");
					_employeeCraftNo = value;
					OnPropertyChanged("EmployeeCraftNo");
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

		[ValviVik.CribMaster.Util.DisplayColumn("Craft", 1)]
		public string CraftCode
		{
			get { return _craftCode; }
			set
			{
				if (_craftCode != value)
				{
					OnPropertyChanging("CraftCode", _craftCode, "_craftCode");
					_craftCode = value;
					OnPropertyChanged("CraftCode");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected EmployeeCraft()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _employeeCraftNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_employeeCraftNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_employeeCraftNo":
						return _employeeCraftNo;
					case "_employeeID":
						return _employeeID;
					case "_craftCode":
						return _craftCode;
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
					case "_employeeCraftNo":
						_employeeCraftNo = (int)value;
						break;
					case "_employeeID":
						_employeeID = (string)value;
						break;
					case "_craftCode":
						_craftCode = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<EmployeeCraft> Members

		public int CompareTo(EmployeeCraft other)
		{
			return _employeeCraftNo.CompareTo(other._employeeCraftNo);
		}

		#endregion
	}
}
