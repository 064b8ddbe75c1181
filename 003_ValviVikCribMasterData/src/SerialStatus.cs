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
	/// Object representation of table SERIALSTATUS: a serial/gauge status (the numbers of
	/// GaugeStatuses) and the reason codes allowed with it.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class SerialStatus : PersistBase<SerialStatus>, INameValueBase<int, string>, IObjectHelper, IComparable<SerialStatus>
	{
		static ObjectCache<SerialStatus, int> _serialStatusCache;
		/// <summary>
		/// Statuses read once and kept by number; cleared when reason codes change.
		/// </summary>
		public static ObjectCache<SerialStatus, int> SerialStatusCache
		{
			get
			{
				if ((object)_serialStatusCache == null)
					_serialStatusCache = new ObjectCache<SerialStatus, int>() { AutoLoad = true };
				return _serialStatusCache;
			}
		}

		private static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("StatusReasonCodeExt", "SerialStatusNo", IntegrityRule.DRT_DELETEREF);
			IMPLEMENT_RELATEDTABLEEX("ItemSerial", "Status", IntegrityRule.DRT_REQUIRED);
		}

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		private static PropertyInfo<WORMapperBusinessListBase<StatusReasonCodeExt>> StatusReasonCodesProperty = RegisterProperty<WORMapperBusinessListBase<StatusReasonCodeExt>>(new PropertyInfo<WORMapperBusinessListBase<StatusReasonCodeExt>>("StatusReasonCodes"));
		/// <summary>
		/// The reason codes that may be given with this status.
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<StatusReasonCodeExt> StatusReasonCodes
		{
			get { return GetRelatedChildList<StatusReasonCodeExt>(StatusReasonCodesProperty); }
		}

		NameValueListBase<int, string>.NameValuePair INameValueBase<int, string>.ToNameValuePair()
		{
			return new NameValueListBase<int, string>.NameValuePair(_serialStatusNo, _serialStatusDescription);
		}

		#region Business Properties

		private int _serialStatusNo;
		private string _serialStatusDescription;

		[DataObjectField(true, false)]
		[ValviVik.CribMaster.Util.DisplayColumn("Status", 0)]
		public int SerialStatusNo
		{
			get { return _serialStatusNo; }
			set
			{
				if (_serialStatusNo != value)
				{
					OnPropertyChanging("SerialStatusNo", _serialStatusNo, "_serialStatusNo");
					_serialStatusNo = value;
					OnPropertyChanged("SerialStatusNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Description", 1)]
		public string SerialStatusDescription
		{
			get { return _serialStatusDescription; }
			set
			{
				if (_serialStatusDescription != value)
				{
					OnPropertyChanging("SerialStatusDescription", _serialStatusDescription, "_serialStatusDescription");
					_serialStatusDescription = value;
					OnPropertyChanged("SerialStatusDescription");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected SerialStatus()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _serialStatusNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_serialStatusNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_serialStatusNo":
						return _serialStatusNo;
					case "_serialStatusDescription":
						return _serialStatusDescription;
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
					case "_serialStatusNo":
						_serialStatusNo = (int)value;
						break;
					case "_serialStatusDescription":
						_serialStatusDescription = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<SerialStatus> Members

		public int CompareTo(SerialStatus other)
		{
			return _serialStatusNo.CompareTo(other._serialStatusNo);
		}

		#endregion
	}
}
