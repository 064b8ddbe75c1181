using System;
using Csla;
using ValviVik.CribMaster.Data;
using Csla.Validation;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	[Serializable()]
    [System.ComponentModel.DataObject(true)]
	public class DeviceRouting 
        :
        PersistBase<DeviceRouting>,
        Wilson.ORMapper.IObjectHelper,
        IComparable<DeviceRouting>
    {
        #region Private Fields

        private string _deviceID;
        private string _hostID;
        private bool? _deviceInactive;
        private int? _hostPortNumber;
        private string _comments;
        private int? _deviceCrib;
        private byte? _deviceType;
        private byte? _status;

        #endregion

        #region IObjectHelper Members

        object Wilson.ORMapper.IObjectHelper.this[string memberName]
        {
            get
            {
                // The keys are field names, not property names, and must match the member names in
                // mapping.config. An unknown name throws instead of returning null.
                switch (memberName)
                {
                    #region Mapped Properties

                    case "_deviceID":
                        return _deviceID;
                    case "_hostID":
                        return _hostID;
                    case "_deviceInactive":
                        return _deviceInactive;
                    case "_hostPortNumber":
                        return _hostPortNumber;
                    case "_comments":
                        return _comments;
                    case "_deviceCrib":
                        return _deviceCrib;
                    case "_deviceType":
                        return _deviceType;
                    case "_status":
                        return _status;

                    #endregion
                    
                    // If a field is added to the mapping without a case here, reads fail at
                    // runtime with this message. The setter below has the same rule.
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // While the mapper is loading, null column values are skipped, so the fields keep
                // their C# defaults. Outside loading, a null is stored. The casts below throw
                // InvalidCastException if the mapper supplies a value whose boxed type does not
                // match exactly, for example an Int16 for _hostPortNumber.
                if (value == null && this.IsLoading)
                    return;

                switch (memberName)
                {
                    #region Mapped Setters
                    case "_deviceID":
                        _deviceID = (string)value;
                        break;
                    case "_hostID":
                        _hostID = (string)value;
                        break;
                    case "_deviceInactive":
                        _deviceInactive = (bool?)value;
                        break;
                    case "_hostPortNumber":
                        _hostPortNumber = (int?)value;
                        break;
                    case "_comments":
                        _comments = (string)value;
                        break;
                    case "_deviceCrib":
                        _deviceCrib = (int?)value;
                        break;
                    case "_deviceType":
                        _deviceType = (byte?)value;
                        break;
                    case "_status":
                        _status = (byte?)value;
                        break;

                    #endregion

                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        #endregion

        /// <summary>
        /// These values are stored as bytes in DEVICETYPE. Members after None take 1 through 4 in
        /// declaration order, so reordering or inserting members changes which stored rows they
        /// match.
        /// </summary>
        public enum DeviceTypes : byte
        {
            None = (byte)0,
            Mobile,
            Vending,
            LPRReader,
            LPRService
        };

        #region Business & Validation rules

        /// <summary>
		///Optional method to add more rules based on metadata in the object space
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

            ValidationRules.AddRule(CommonRules.StringRequired, "HostID");

            // The port must be present and within 0 through 65535. This covers the full unsigned
            // 16-bit TCP/UDP port range.
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<Int32>, "HostPortNumber");
            ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<Int32>, new CommonRules.IntegerMinValueRuleArgs("HostPortNumber", 0));
            ValidationRules.AddRule(CustomRules.NullableIntegerMaxValue<Int32>, new CommonRules.IntegerMaxValueRuleArgs("HostPortNumber", 65535));
        }
        #endregion

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        /// <summary>
        /// Helper to prevent deleting parent/related child records.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            // A DeviceRouting cannot be deleted while DeviceSettings rows reference its DeviceID.
            IMPLEMENT_RELATEDTABLEEX("DeviceSettings", "DeviceID", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
        }

        protected override void DataPortal_Create()
        {
            base.DataPortal_Create ();

            // New records start as active with type None. Without this, DeviceInactive would be
            // null, which the count query also treats as active.
            _deviceInactive = false;
            _deviceType = (byte)DeviceTypes.None;

            // Causes any new validation errors to be discovered & added to validation rules collection so we know we're not dirty.
            ValidationRules.CheckRules();
        }

        public static int GetRegisteredDeviceCount(DeviceTypes type)
        {
            // A device counts as active when DEVICEINACTIVE is null or 0. The enum is cast to byte
            // to match the stored column, so Mobile is passed as 1.
            return Count("DEVICETYPE={0} AND (DEVICEINACTIVE IS NULL OR DEVICEINACTIVE=0)", (byte)type);
        }

		#region Non-static Public Properties
        
        /// <summary>
        /// Setter for the Public property DeviceID.
        /// Getter is implemented properly.
        /// </summary>
        /// <value>A <see cref="string"/> datatype.</value>
        /// <returns type="string">A <see cref="string"/> datatype.</returns>
        [ValviVik.CribMaster.Util.DisplayColumnAttribute("Device ID", 0)]
        [System.ComponentModel.DataObjectField(true, false)]
        public string DeviceID
		{
            get { return _deviceID; }
			set 
            {
                // The change notifications fire only when the value actually differs.
                // OnPropertyChanging also receives the field name that matches the mapping key.
                // The same pattern applies to every setter below.
                if (_deviceID != value)
                {
                    OnPropertyChanging("DeviceID", _deviceID, "_deviceID");
                    _deviceID = value;
                    OnPropertyChanged("DeviceID");
                }
			}
		}
        
        /// <summary>
        /// Setter for the Public property HostID.
        /// Getter is implemented properly.
        /// </summary>
        /// <value>A <see cref="string"/> datatype.</value>
        /// <returns type="string">A <see cref="string"/> datatype.</returns>
        [ValviVik.CribMaster.Util.DisplayColumnAttribute("Host ID", 1)]
        public string HostID
		{
            get { return _hostID; }
			set 
            {
                if (_hostID != value)
                {
                    OnPropertyChanging("HostID", _hostID, "_hostID");
                    _hostID = value;
                    OnPropertyChanged("HostID");
                }
			}
		}
        
        /// <summary>
        /// Setter for the Public property DeviceInactive.
        /// Getter is implemented properly.
        /// </summary>
        /// <value>A <see cref="bool?"/> datatype.</value>
        /// <returns type="bool?">A <see cref="bool?"/> datatype.</returns>
        [ValviVik.CribMaster.Util.DisplayColumnAttribute("Inactive", 3)]
        public bool? DeviceInactive
		{
            get { return _deviceInactive; }
			set 
            {
                if (_deviceInactive != value)
                {
                    OnPropertyChanging("DeviceInactive", _deviceInactive, "_deviceInactive");
                    _deviceInactive = value;
                    OnPropertyChanged("DeviceInactive");
                }
			}
		}
        
        /// <summary>
        /// Setter for the Public property HostPortNumber.
        /// Getter is implemented properly.
        /// </summary>
        /// <value>A <see cref="int?"/> datatype.</value>
        /// <returns type="int?">A <see cref="int?"/> datatype.</returns>
        [ValviVik.CribMaster.Util.DisplayColumnAttribute("Host Port Number", 2)]
        public int? HostPortNumber
		{
            get { return _hostPortNumber; }
			set 
            {
                if (_hostPortNumber != value)
                {
                    OnPropertyChanging("HostPortNumber", _hostPortNumber, "_hostPortNumber");
                    _hostPortNumber = value;
                    OnPropertyChanged("HostPortNumber");
                }
			}
		}
        
        /// <summary>
        /// Setter for the Public property Comments.
        /// Getter is implemented properly.
        /// </summary>
        /// <value>A <see cref="string"/> datatype.</value>
        /// <returns type="string">A <see cref="string"/> datatype.</returns>
        [ValviVik.CribMaster.Util.DisplayColumnAttribute("Comment", 4)]
        public string Comments 
		{
            get { return _comments; }
			set 
            {
                if (_comments != value)
                {
                    OnPropertyChanging("Comments", _comments, "_comments");
                    _comments = value;
                    OnPropertyChanged("Comments");
                }
			}
		}
        
        /// <summary>
        /// Setter for the Public property DeviceCrib.
        /// Getter is implemented properly.
        /// </summary>
        /// <value>A <see cref="int?"/> datatype.</value>
        /// <returns type="int?">A <see cref="int?"/> datatype.</returns>
        [ValviVik.CribMaster.Util.DisplayColumnAttribute("Crib", 5)]
        public int? DeviceCrib
		{
            get { return _deviceCrib; }
			set 
            {
                if (_deviceCrib != value)
                {
                    OnPropertyChanging("DeviceCrib", _deviceCrib, "_deviceCrib");
                    _deviceCrib = value;
                    OnPropertyChanged("DeviceCrib");
                }
			}
		}
        
        /// <summary>
        /// Setter for the Public property DeviceType.
        /// Getter is implemented properly.
        /// </summary>
        /// <value>A <see cref="byte?"/> datatype.</value>
        /// <returns type="byte?">A <see cref="byte?"/> datatype.</returns>
        [ValviVik.CribMaster.Util.DisplayColumnAttribute("Device Type", 6)]
        public byte? DeviceType
		{
            get { return _deviceType; }
			set 
            {
                if (_deviceType != value)
                {
                    OnPropertyChanging("DeviceType", _deviceType, "_deviceType");
                    _deviceType = value;
                    OnPropertyChanged("DeviceType");
                }
			}
		}
        
        /// <summary>
        /// Setter for the Public property Status.
        /// Getter is implemented properly.
        /// </summary>
        /// <value>A <see cref="byte?"/> datatype.</value>
        /// <returns type="byte?">A <see cref="byte?"/> datatype.</returns>
        public byte? Status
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
        #endregion
        #region Ctor & Dtor
		
		/// <summary>
		/// MUST HAVE A PROTECTED CONSTRUCTOR!!
		/// </summary>
		protected DeviceRouting() { /* require use of factory methods */ }

		#endregion
        #region Custom Code
        /// <summary>
        /// The primary key is the DeviceID string. The member name returned next must match the
        /// IObjectHelper key for the same field.
        /// </summary>
        public override object GetPrimaryKeyValue() { return _deviceID; }
        protected override string GetPrimaryKeyMember() { return "_deviceID"; }
        #region IComparable<DeviceRouting> Members
        public int CompareTo(DeviceRouting other)
        {
            // This uses culture-sensitive string comparison. A null DeviceID sorts before any
            // non-null value. If other is null, this throws NullReferenceException.
            return string.Compare(_deviceID, other._deviceID);
        }
        #endregion
        #endregion
    }
}
