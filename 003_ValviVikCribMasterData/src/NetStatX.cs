/*
 * Keeps one status row per station, keyed by StationNumber, holding its owner, type, last log
 * time, action, machine data, notify fields, last sync date and client version. A caller builds
 * CheckInObject values and passes them to CheckIn, which runs CheckInCommand. For each object the
 * command loads or creates the row, stamps it and saves it. The IObjectHelper indexer lets the
 * Wilson mapper read and write the private fields by their member names. GetFrequencyType and
 * GetFrequencyInterval turn global settings into the check-in mode and interval.
 */
using System;
using System.ComponentModel;
using Wilson.ORMapper;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Data;
using Csla.Validation;
using System.Collections.Generic;
using System.Reflection;
using ValviVik.CribMaster.Data.Util;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary> 
	/// This is a generated <see cref="NetStatX"/> business object.
	/// </summary>
	[Serializable()]
	[DataObject(true)]
	public class NetStatX : PersistBase<NetStatX>, IObjectHelper, IComparable<NetStatX>
	{
        #region Nested Classes/Enummerations

		/// <summary>
		/// Takes an array of CheckInObject as its argument and returns a bool result.
		/// </summary>
		[Serializable]
        public class CheckInCommand : CommandWithArg<bool, CheckInCommand, CheckInObject[]>
        {
            protected override void DataPortal_Execute()
            {
                // The result starts false and is set true only once every object in the array has
                // been handled and saved.
                _result = false;

                foreach (CheckInObject obj in _arg)
                {
                    int crib = obj.Crib;
                    int owner = obj.Owner;

                    // Looks up the existing row whose StationNumber equals the object's Crib,
                    // sorted by StationNumber, and takes the first match.
                    NetStatX item = GetFirst("StationNumber={0}", "StationNumber", crib);

                    // With no row for this crib, a new one is built whose StationType comes from
                    // comparing crib with owner.
                    if (item == null)
                        item = Create(crib, owner);

                    // Update stat item
                    item.LogTime = DateTimeHelper.CurrentTime;
                    // Action and ClientVersion are overwritten on every check-in, even on a row
                    // that already existed.
                    item.Action = obj.Status;
                    item.ClientVersion = obj.ClientVersion;

                    // A check-in without LastSyncDate keeps the sync date already stored on the
                    // row.
                    if (obj.LastSyncDate.HasValue)
                        item.LastSyncDate = obj.LastSyncDate;

                    // HomeData is always replaced by MachineData, null included.
                    item.HomeData = obj.MachineData;

                    // Each station is saved in its own call inside the loop, so rows are written
                    // one by one.
                    item.Save();
                }

                _result = true;
            }

            public CheckInCommand()
            { }

            /// <summary>
            /// Wraps a single check-in in a one-element array, so DataPortal_Execute handles it the
            /// same way as a batch.
            /// </summary>
            public CheckInCommand(CheckInObject obj)
            {
                this._arg = new CheckInObject[] { obj };
            }
        }

        [Serializable]
        public class CheckInObject
        {
            /// <summary>
            /// Without an explicit client version, the version of the process's entry assembly is
            /// used.
            /// </summary>
            public CheckInObject(int crib, int owner, string status) : this(crib, owner, status, GetEntryAssemblyVersion()) { }

            public CheckInObject(int crib, int owner, string status, string clientVersion)
            {
                Crib = crib;
                Owner = owner;

                Status = status;
                ClientVersion = clientVersion;
            }
            
            private static string GetEntryAssemblyVersion()
            {
                Assembly app = Assembly.GetEntryAssembly();
                return app.GetName().Version.ToString();
            }

            public int Crib { get; private set; }

            public int Owner { get; private set; }

            public string Status { get; private set; }

            public string ClientVersion { get; private set; }

            /// <summary>
            /// LastSyncDate and MachineData are optional and are set after construction; the other
            /// four are fixed by the constructor.
            /// </summary>
            public DateTime? LastSyncDate { get; set; }

            public string MachineData { get; set; }
        }

        /// <summary>
        /// The numbers 0, 1 and 2 are the values that GetFrequencyType reads from the
        /// NetStatFrequencyType setting.
        /// </summary>
        public enum FrequencyType { Local = 0, Global = 1, Limited = 2 } ;

        #endregion

		#region Members
		private int _stationNumber;
		private int? _stationOwner;
		private int? _stationType;
		private DateTime? _logTime;
		private string _action;
		private string _homeData;
		private byte? _notifyStatus;
		private DateTime? _notifyStatusDate;
		private DateTime? _lastSyncDate;
		private string _clientVersion;
		#endregion

		#region Properties
		/// <summary> 
		/// Gets the StationNumber.
		/// </summary>
		/// <value>The StationNumber.</value>
		[ReadOnly(true)]
		[DataObjectField(true, false)]
		public int StationNumber {
			get { return _stationNumber; }

			// Only code in this assembly can set the key; changes go through OnPropertyChanging
			// and PropertyHasChanged so the change is recorded and announced.
			internal set
			{
				if( _stationNumber != value ) {
					OnPropertyChanging( "StationNumber", _stationNumber, "_stationNumber" );
					_stationNumber = value;
					PropertyHasChanged("StationNumber");
				}
			}
		}

		/// <summary> 
		/// Gets the StationOwner.
		/// </summary>
		/// <value>The StationOwner.</value>
		[ReadOnly(true)]
		public int? StationOwner {
			get { return _stationOwner; }

			internal set
			{
				if (_stationOwner != value)
				{
					OnPropertyChanging( "StationOwner", _stationOwner, "_stationOwner" );
					_stationOwner = value;
					PropertyHasChanged("StationOwner");
				}
			}
			
		}

		/// <summary> 
		/// Gets the StationType.
		/// </summary>
		/// <value>The StationType.</value>
		[ReadOnly(true)]
		public int? StationType {
			get { return _stationType; }

			internal set
			{
				if (_stationType != value)
				{
					OnPropertyChanging( "StationType", _stationType, "_stationType" );
					_stationType = value;
					PropertyHasChanged("StationType");
				}
			}
			
		}

		/// <summary> 
		/// Gets the LogTime.
		/// </summary>
		/// <value>The LogTime.</value>
		[ReadOnly(true)]
		public DateTime? LogTime {
			get { return _logTime; }

			internal set
			{
				if( _logTime != value ) {
					OnPropertyChanging( "LogTime", _logTime, "_logTime" );
					_logTime = value;
					// Utilities.StripMilliseconds adjusts the field in place after assignment; the
					// equality check before it compares the unstripped value.
					Utilities.StripMilliseconds(ref _logTime);
					PropertyHasChanged("LogTime");
				}
			}
		}

		/// <summary> 
		/// Gets the Action.
		/// </summary>
		/// <value>The Action.</value>
		[ReadOnly(true)]
		public string Action {
			get { return _action; }

			internal set
			{
				if (_action != value)
				{
					OnPropertyChanging( "Action", _action, "_action" );
					_action = value;
					PropertyHasChanged("Action");
				}
			}
			
		}

		/// <summary> 
		/// Gets the HomeData.
		/// </summary>
		/// <value>The HomeData.</value>
		[ReadOnly(true)]
		public string HomeData {
			get { return _homeData; }

			internal set
			{
				if (_homeData != value)
				{
					OnPropertyChanging( "HomeData", _homeData, "_homeData" );
					_homeData = value;
					PropertyHasChanged("HomeData");
				}
			}
			
		}

		/// <summary> 
		/// Gets the NotifyStatus.
		/// </summary>
		/// <value>The NotifyStatus.</value>
		[ReadOnly(true)]
		public byte? NotifyStatus {
			get { return _notifyStatus; }

			internal set
			{
				if (_notifyStatus != value)
				{
					OnPropertyChanging( "NotifyStatus", _notifyStatus, "_notifyStatus" );
					_notifyStatus = value;
					PropertyHasChanged("NotifyStatus");
				}
			}
			
		}

		/// <summary> 
		/// Gets the NotifyStatusDate.
		/// </summary>
		/// <value>The NotifyStatusDate.</value>
		[ReadOnly(true)]
		public DateTime? NotifyStatusDate {
			get { return _notifyStatusDate; }

			internal set
			{
				if( _notifyStatusDate != value ) {
					OnPropertyChanging( "NotifyStatusDate", _notifyStatusDate, "_notifyStatusDate" );
					_notifyStatusDate = value;
					Utilities.StripMilliseconds(ref _notifyStatusDate);
					PropertyHasChanged("NotifyStatusDate");
				}
			}
		}

		/// <summary> 
		/// Gets or sets the LastSyncDate.
		/// </summary>
		/// <value>The LastSyncDate.</value>
		public DateTime? LastSyncDate {
			get { return _lastSyncDate; }
			set
			{
				if( _lastSyncDate != value ) {
					OnPropertyChanging( "LastSyncDate", _lastSyncDate, "_lastSyncDate" );
					_lastSyncDate = value;
					Utilities.StripMilliseconds(ref _lastSyncDate);
					PropertyHasChanged("LastSyncDate");
				}
			}
			
		}

		/// <summary> 
		/// Gets or sets the ClientVersion.
		/// </summary>
		/// <value>The ClientVersion.</value>
		public string ClientVersion {
			get { return _clientVersion; }
			set
			{
				if (_clientVersion != value)
				{
					OnPropertyChanging( "ClientVersion", _clientVersion, "_clientVersion" );
					_clientVersion = value;
					PropertyHasChanged("ClientVersion");
				}
			}
			
		}
		#endregion

		#region Factory Constructors

		/// <summary>
		/// Creates a new object of type <see cref="NetStatX" />.
		/// </summary>
		protected NetStatX()
		{ /* Disable direct creation. */ }

		#endregion

		#region Object ID Value
		
		/// <summary>
		/// Gets a string value representing identity of the object.
		/// </summary>
		/// <returns>_stationNumber.</returns>
		public override object GetPrimaryKeyValue()
		{
			return _stationNumber;
		}

		/// <summary>
		/// Gets a string value representing the object member name of the ID Value.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_stationNumber";
		}
		#endregion

		#region Wilson Interfaces
		/// <summary>
		/// Member names here must match the private field names, including the one given by
		/// GetPrimaryKeyMember; any other name throws in both get and set.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_stationNumber":
						return _stationNumber;
					case "_stationOwner":
						return _stationOwner;
					case "_stationType":
						return _stationType;
					case "_logTime":
						return _logTime;
					case "_action":
						return _action;
					case "_homeData":
						return _homeData;
					case "_notifyStatus":
						return _notifyStatus;
					case "_notifyStatusDate":
						return _notifyStatusDate;
					case "_lastSyncDate":
						return _lastSyncDate;
					case "_clientVersion":
						return _clientVersion;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
     		set
			{
                // While loading, a null from the database is skipped, so that field keeps the
                // value it already had.
                if (value == null && IsLoading)
                    return;
				switch (memberName)
				{
					case "_stationNumber":
						_stationNumber = (int)value;
						break;
					case "_stationOwner":
						_stationOwner = (int?)value;
						break;
					case "_stationType":
						_stationType = (int?)value;
						break;
					case "_logTime":
						_logTime = (DateTime?)value;
						break;
					case "_action":
						_action = (string)value;
						break;
					case "_homeData":
						_homeData = (string)value;
						break;
					case "_notifyStatus":
						_notifyStatus = (byte?)value;
						break;
					case "_notifyStatusDate":
						_notifyStatusDate = (DateTime?)value;
						break;
					case "_lastSyncDate":
						_lastSyncDate = (DateTime?)value;
						break;
					case "_clientVersion":
						_clientVersion = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion

		#region Business

		/// <summary>
        /// Used for IComparable<T> interface.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(NetStatX other)
        {
        	// Orders rows by StationNumber alone, so two rows for the same station compare as
        	// equal.
        	if (_stationNumber == other._stationNumber) return 0;
         	if (_stationNumber > other._stationNumber) return 1;
            return -1;
        }

		#endregion

		#region Factory Methods

        /// <summary>
        /// StationType is 1 when crib equals owner and 2 otherwise: Create(5, 5) gives 1, Create(7,
        /// 5) gives 2.
        /// </summary>
        public static NetStatX Create(int crib, int owner)
        {
            NetStatX item = NetStatX.Create();
            item.StationNumber = crib;
            item.StationOwner = owner;

            if (crib == owner)
                item.StationType = 1;
            else
                item.StationType = 2;

            return item;
        }

		/// <summary>
		/// Reads NetStatFrequencyType from the ATR section, with 1 as the default; any value other
		/// than 0, 1 or 2, such as 7, also gives Global.
		/// </summary>
		public static FrequencyType GetFrequencyType()
		{
			int type = GlobalSettingsCache.Get("ATR", "NetStatFrequencyType", 1);

			if (type == 0)
				return FrequencyType.Local;

			if (type == 1)
				return FrequencyType.Global;

			if (type == 2)
				return FrequencyType.Limited;

			return FrequencyType.Global;
		}

		public static int GetFrequencyInterval()
		{
			// NetStatInterval defaults to 60 and SendDownMachineAlerts defaults to 0, which skips
			// the alert check.
			int frequencyInt = GlobalSettingsCache.Get("ATR", "NetStatInterval", 60);
			int machineAlert = GlobalSettingsCache.Get("Advanced", "SendDownMachineAlerts", 0);

			//If machineAlert is disabled, don't check
			if (machineAlert > 0)
			{
				// Integer division by 60: 1800 gives 30, which is below 60 and becomes the result;
				// 45 gives 0, so the interval stays 60.
				machineAlert /= 60;

				if (machineAlert > 0 && machineAlert < frequencyInt)
					frequencyInt = machineAlert;
			}

			return frequencyInt;
		}

        /// <summary>
        /// Copies the list into an array, runs CheckInCommand on it and returns the command's bool
        /// result.
        /// </summary>
        public static bool CheckIn(List<CheckInObject> args)
        {
            return CheckInCommand.Execute(args.ToArray());
        }

		#endregion
	}
}
