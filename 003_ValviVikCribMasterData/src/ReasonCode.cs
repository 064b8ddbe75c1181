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
	/// Object representation of table REASONCODE: a work order reason code (WO and WODefSchedule ReasonCode)
	/// and the machine status it stands for (WOReasonCodeStatusList).
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class ReasonCode : PersistBase<ReasonCode>, IObjectHelper, IComparable<ReasonCode>
	{
		#region Business Properties

		private string _reasonCodeMember;
		private string _reasonDescription;
		private int? _machineStatus;

		[DataObjectField(true, false)]
		[ValviVik.CribMaster.Util.DisplayColumn("Reason Code", 0)]
		public string ReasonCodeMember
		{
			get { return _reasonCodeMember; }
			set
			{
				if (_reasonCodeMember != value)
				{
					OnPropertyChanging("ReasonCodeMember", _reasonCodeMember, "_reasonCodeMember");
					_reasonCodeMember = value;
					OnPropertyChanged("ReasonCodeMember");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Description", 1)]
		public string ReasonDescription
		{
			get { return _reasonDescription; }
			set
			{
				if (_reasonDescription != value)
				{
					OnPropertyChanging("ReasonDescription", _reasonDescription, "_reasonDescription");
					_reasonDescription = value;
					OnPropertyChanged("ReasonDescription");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Machine Status", 2)]
		public int? MachineStatus
		{
			get { return _machineStatus; }
			set
			{
				if (_machineStatus != value)
				{
					OnPropertyChanging("MachineStatus", _machineStatus, "_machineStatus");
					_machineStatus = value;
					OnPropertyChanged("MachineStatus");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected ReasonCode()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _reasonCodeMember;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_reasonCodeMember";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_reasonCodeMember":
						return _reasonCodeMember;
					case "_reasonDescription":
						return _reasonDescription;
					case "_machineStatus":
						return _machineStatus;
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
					case "_reasonCodeMember":
						_reasonCodeMember = (string)value;
						break;
					case "_reasonDescription":
						_reasonDescription = (string)value;
						break;
					case "_machineStatus":
						_machineStatus = (int?)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<ReasonCode> Members

		public int CompareTo(ReasonCode other)
		{
			return String.Compare(_reasonCodeMember, other._reasonCodeMember);
		}

		#endregion
	}
}
