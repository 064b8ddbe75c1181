using System;
using System.ComponentModel;
using Wilson.ORMapper;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Data;
using Csla.Validation;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary> 
	/// This is a generated <see cref="NetStat"/> business object.
	/// </summary>
	[Serializable()]
	[DataObject(true)]
	public class NetStat : PersistBase<NetStat>, IObjectHelper, IComparable<NetStat>
	{
      	#region Members
		private string _stationName;
		private DateTime? _logTime;
		private string _action;
		#endregion

		#region Properties
		/// <summary> 
		/// Gets the StationName.
		/// </summary>
		/// <value>The StationName.</value>
		[ReadOnly(true)]
		[DataObjectField(true, false)]
		public string StationName {
			get { return _stationName; }

			// The station name is the key, so only this assembly may assign it.
			internal set
			{
				if (_stationName != value)
				{
					OnPropertyChanging( "StationName", _stationName, "_stationName" );
					_stationName = value;
					PropertyHasChanged("StationName");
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
				// The change check runs before milliseconds are stripped, so a value differing
				// only in milliseconds still raises change events though the stored value may end
				// up the same.
				if( _logTime != value ) {
					OnPropertyChanging( "LogTime", _logTime, "_logTime" );
					_logTime = value;
					// Milliseconds are stripped after assignment, so the stored time is kept to
					// whole seconds.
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
		#endregion

		#region Factory Constructors

		/// <summary>
		/// Creates a new object of type <see cref="NetStat" />.
		/// </summary>
		protected NetStat()
		{ /* Disable direct creation. */ }

		#endregion

		#region Object ID Value
		
		/// <summary>
		/// Gets a string value representing identity of the object.
		/// </summary>
		/// <returns>_stationName.</returns>
		public override object GetPrimaryKeyValue()
		{
			return _stationName;
		}

		/// <summary>
		/// Gets a string value representing the object member name of the ID Value.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_stationName";
		}
		#endregion

		#region Wilson Interfaces
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					// Case names must match the mapped backing field names or loading throws.
					case "_stationName":
						return _stationName;
					case "_logTime":
						return _logTime;
					case "_action":
						return _action;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
     		set
			{
                // During load a null column is skipped so the field keeps its default.
                if (value == null && IsLoading)
                    return;
				switch (memberName)
				{
					case "_stationName":
						_stationName = (string)value;
						break;
					case "_logTime":
						_logTime = (DateTime?)value;
						break;
					case "_action":
						_action = (string)value;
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
        public int CompareTo(NetStat other)
        {
        	// String.Compare orders a null station name before any non-null name.
        	return String.Compare(_stationName, other._stationName);
        }

		#endregion
	}
}
