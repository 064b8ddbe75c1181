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
	/// Object representation of table EVENTS: one logged application event (its type, title, message
	/// and the key of the record it concerns).
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class EventLog : PersistBase<EventLog>, IObjectHelper, IComparable<EventLog>
	{
		/// <summary>
		/// Writes one event row in a transaction of its own. The message is a format string filled from
		/// args (for example "Crib {0} reset by '{1}'"); keyValue names the record the event concerns.
		/// </summary>
		public static void LogAnEvent(string message, EventLogTypes type, string title, string keyValue, params object[] args)
		{
			EventLog e = Create();
			e.EventLogDate = DateTimeHelper.Now;
			e.EventLogType = (byte)type;
			e.EventLogTitle = title;
			e.EventLogMessage = args != null && args.Length > 0 ? string.Format(message, args) : message;
			e.EventLogKey = keyValue;
			e.EventLogUID = EMPLOYEE.GetAuditUserId();
			e.Save();
		}

		#region Business Properties

		private int _eventLogNo;
		private DateTime? _eventLogDate;
		private byte? _eventLogType;
		private string _eventLogTitle;
		private string _eventLogMessage;
		private string _eventLogKey;
		private string _eventLogUID;
		private string _itemNumber;

		[DataObjectField(true, true)]
		public int EventLogNo
		{
			get { return _eventLogNo; }
			internal set
			{
				if (_eventLogNo != value)
				{
					OnPropertyChanging("EventLogNo", _eventLogNo, "_eventLogNo");
					_eventLogNo = value;
					OnPropertyChanged("EventLogNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Date", 0)]
		public DateTime? EventLogDate
		{
			get { return _eventLogDate; }
			set
			{
				if (_eventLogDate != value)
				{
					OnPropertyChanging("EventLogDate", _eventLogDate, "_eventLogDate");
					_eventLogDate = value;
					OnPropertyChanged("EventLogDate");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Type", 1)]
		public byte? EventLogType
		{
			get { return _eventLogType; }
			set
			{
				if (_eventLogType != value)
				{
					OnPropertyChanging("EventLogType", _eventLogType, "_eventLogType");
					_eventLogType = value;
					OnPropertyChanged("EventLogType");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Event", 2)]
		public string EventLogTitle
		{
			get { return _eventLogTitle; }
			set
			{
				if (_eventLogTitle != value)
				{
					OnPropertyChanging("EventLogTitle", _eventLogTitle, "_eventLogTitle");
					_eventLogTitle = value;
					OnPropertyChanged("EventLogTitle");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Message", 3)]
		public string EventLogMessage
		{
			get { return _eventLogMessage; }
			set
			{
				if (_eventLogMessage != value)
				{
					OnPropertyChanging("EventLogMessage", _eventLogMessage, "_eventLogMessage");
					_eventLogMessage = value;
					OnPropertyChanged("EventLogMessage");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Key", 4)]
		public string EventLogKey
		{
			get { return _eventLogKey; }
			set
			{
				if (_eventLogKey != value)
				{
					OnPropertyChanging("EventLogKey", _eventLogKey, "_eventLogKey");
					_eventLogKey = value;
					OnPropertyChanged("EventLogKey");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Employee", 5)]
		public string EventLogUID
		{
			get { return _eventLogUID; }
			set
			{
				if (_eventLogUID != value)
				{
					OnPropertyChanging("EventLogUID", _eventLogUID, "_eventLogUID");
					_eventLogUID = value;
					OnPropertyChanged("EventLogUID");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Item", -1)]
		public string ItemNumber
		{
			get { return _itemNumber; }
			set
			{
				if (_itemNumber != value)
				{
					OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
					_itemNumber = value;
					OnPropertyChanged("ItemNumber");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected EventLog()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _eventLogNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_eventLogNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_eventLogNo":
						return _eventLogNo;
					case "_eventLogDate":
						return _eventLogDate;
					case "_eventLogType":
						return _eventLogType;
					case "_eventLogTitle":
						return _eventLogTitle;
					case "_eventLogMessage":
						return _eventLogMessage;
					case "_eventLogKey":
						return _eventLogKey;
					case "_eventLogUID":
						return _eventLogUID;
					case "_itemNumber":
						return _itemNumber;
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
					case "_eventLogNo":
						_eventLogNo = (int)value;
						break;
					case "_eventLogDate":
						_eventLogDate = (DateTime?)value;
						break;
					case "_eventLogType":
						_eventLogType = (byte?)value;
						break;
					case "_eventLogTitle":
						_eventLogTitle = (string)value;
						break;
					case "_eventLogMessage":
						_eventLogMessage = (string)value;
						break;
					case "_eventLogKey":
						_eventLogKey = (string)value;
						break;
					case "_eventLogUID":
						_eventLogUID = (string)value;
						break;
					case "_itemNumber":
						_itemNumber = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<EventLog> Members

		public int CompareTo(EventLog other)
		{
			return _eventLogNo.CompareTo(other._eventLogNo);
		}

		#endregion
	}
}
