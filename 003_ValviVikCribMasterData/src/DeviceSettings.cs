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
	/// Object representation of table DEVICESETTINGS: the settings rows of a routed device; a
	/// DeviceRouting entry may not be deleted while rows name its DeviceID.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class DeviceSettings : PersistBase<DeviceSettings>, IObjectHelper, IComparable<DeviceSettings>
	{
		#region Business Properties

		private int _deviceSettingsNo;
		private string _deviceID;

		[DataObjectField(true, true)]
		public int DeviceSettingsNo
		{
			get { return _deviceSettingsNo; }
			internal set
			{
				if (_deviceSettingsNo != value)
				{
					OnPropertyChanging("DeviceSettingsNo", _deviceSettingsNo, "_deviceSettingsNo");
					_deviceSettingsNo = value;
					OnPropertyChanged("DeviceSettingsNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Device", 0)]
		public string DeviceID
		{
			get { return _deviceID; }
			set
			{
				if (_deviceID != value)
				{
					OnPropertyChanging("DeviceID", _deviceID, "_deviceID");
					_deviceID = value;
					OnPropertyChanged("DeviceID");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected DeviceSettings()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _deviceSettingsNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_deviceSettingsNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_deviceSettingsNo":
						return _deviceSettingsNo;
					case "_deviceID":
						return _deviceID;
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
					case "_deviceSettingsNo":
						_deviceSettingsNo = (int)value;
						break;
					case "_deviceID":
						_deviceID = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<DeviceSettings> Members

		public int CompareTo(DeviceSettings other)
		{
			return _deviceSettingsNo.CompareTo(other._deviceSettingsNo);
		}

		#endregion
	}
}
