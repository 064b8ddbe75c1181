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
	/// Object representation of table SERIALSTATUSHISTORY: one status change of a serial ID (who, when,
	/// where and why).
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class SerialStatusHistory : PersistBase<SerialStatusHistory>, IObjectHelper, IComparable<SerialStatusHistory>
	{
		#region Business Properties

		private int _serialStatusHistoryNo;
		private string _serialId;
		private int? _status;
		private DateTime? _statusDate;
		private string _employeeId;
		private string _serialIDEmployee;
		private string _statusReasonCode;
		private string _cribBin;
		private string _parentId;

		[DataObjectField(true, true)]
		public int SerialStatusHistoryNo
		{
			get { return _serialStatusHistoryNo; }
			internal set
			{
				if (_serialStatusHistoryNo != value)
				{
					OnPropertyChanging("SerialStatusHistoryNo", _serialStatusHistoryNo, "_serialStatusHistoryNo");
					_serialStatusHistoryNo = value;
					OnPropertyChanged("SerialStatusHistoryNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Serial ID", 0)]
		public string SerialId
		{
			get { return _serialId; }
			set
			{
				if (_serialId != value)
				{
					OnPropertyChanging("SerialId", _serialId, "_serialId");
					_serialId = value;
					OnPropertyChanged("SerialId");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Status", 1)]
		public int? Status
		{
			get { return _status; }
			set
			{
				if (_status != value)
				{
					OnPropertyChanging("Status", _status, "_status");
					_status = value;
					OnPropertyChanged("Status");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Date", 2)]
		public DateTime? StatusDate
		{
			get { return _statusDate; }
			set
			{
				if (_statusDate != value)
				{
					OnPropertyChanging("StatusDate", _statusDate, "_statusDate");
					_statusDate = value;
					OnPropertyChanged("StatusDate");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Employee", 3)]
		public string EmployeeId
		{
			get { return _employeeId; }
			set
			{
				if (_employeeId != value)
				{
					OnPropertyChanging("EmployeeId", _employeeId, "_employeeId");
					_employeeId = value;
					OnPropertyChanged("EmployeeId");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Assigned To", 4)]
		public string SerialIDEmployee
		{
			get { return _serialIDEmployee; }
			set
			{
				if (_serialIDEmployee != value)
				{
					OnPropertyChanging("SerialIDEmployee", _serialIDEmployee, "_serialIDEmployee");
					_serialIDEmployee = value;
					OnPropertyChanged("SerialIDEmployee");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Reason", 5)]
		public string StatusReasonCode
		{
			get { return _statusReasonCode; }
			set
			{
				if (_statusReasonCode != value)
				{
					OnPropertyChanging("StatusReasonCode", _statusReasonCode, "_statusReasonCode");
					_statusReasonCode = value;
					OnPropertyChanged("StatusReasonCode");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Crib-Bin", 6)]
		public string CribBin
		{
			get { return _cribBin; }
			set
			{
				if (_cribBin != value)
				{
					OnPropertyChanging("CribBin", _cribBin, "_cribBin");
					_cribBin = value;
					OnPropertyChanged("CribBin");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Parent ID", 7)]
		public string ParentId
		{
			get { return _parentId; }
			set
			{
				if (_parentId != value)
				{
					OnPropertyChanging("ParentId", _parentId, "_parentId");
					_parentId = value;
					OnPropertyChanged("ParentId");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected SerialStatusHistory()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _serialStatusHistoryNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_serialStatusHistoryNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_serialStatusHistoryNo":
						return _serialStatusHistoryNo;
					case "_serialId":
						return _serialId;
					case "_status":
						return _status;
					case "_statusDate":
						return _statusDate;
					case "_employeeId":
						return _employeeId;
					case "_serialIDEmployee":
						return _serialIDEmployee;
					case "_statusReasonCode":
						return _statusReasonCode;
					case "_cribBin":
						return _cribBin;
					case "_parentId":
						return _parentId;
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
					case "_serialStatusHistoryNo":
						_serialStatusHistoryNo = (int)value;
						break;
					case "_serialId":
						_serialId = (string)value;
						break;
					case "_status":
						_status = (int?)value;
						break;
					case "_statusDate":
						_statusDate = (DateTime?)value;
						break;
					case "_employeeId":
						_employeeId = (string)value;
						break;
					case "_serialIDEmployee":
						_serialIDEmployee = (string)value;
						break;
					case "_statusReasonCode":
						_statusReasonCode = (string)value;
						break;
					case "_cribBin":
						_cribBin = (string)value;
						break;
					case "_parentId":
						_parentId = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<SerialStatusHistory> Members

		public int CompareTo(SerialStatusHistory other)
		{
			return _serialStatusHistoryNo.CompareTo(other._serialStatusHistoryNo);
		}

		#endregion
	}
}
