/*
 * Represents one license record as a mapped persistent object: each column lives in a private
 * field and is exposed through a property whose setter raises change events before and after a
 * real change. The persistence layer reaches the same fields by their field names through the
 * IObjectHelper indexer, which writes them directly without those events, and learns the key from
 * GetPrimaryKeyValue and GetPrimaryKeyMember. Update lets the base class save first and then
 * rejects a negative Id on an Access transaction. Instances order by Id.
 */
namespace ValviVik.CribMaster.Data
{
	#region Using directives.



using System;
using Csla.WORMapper;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

#endregion

	[Serializable]
	
	[System.ComponentModel.DataObject(true)]public class License : PersistBase<License>, ValviVik.CribMaster.Data.ISupportCustomFields, IObjectHelper, System.IComparable<License> 
	{
		protected License() 
		{}

		/// <summary>
		/// This is the only public way to create a License; the tracking flag goes unchanged to the
		/// PersistBase constructor.
		/// </summary>
		public License(bool startTracking) 
			: base (startTracking)
		{}

		#region Members

		private int _id;
		private short? _licenseType;
		private string _machineID;
		private DateTime? _expiration;
		private DateTime? _checkInTime;
		private int? _keyGuard;
		private DateTime? _refreshTime;
		private int? _remainingTime;
		private int? _licenseFlag;
		private string _licenseSiteID;
		private string _licenseEmployeeID;


		#endregion

		/// <summary>
		/// The Id test comes after base.Update, so it sees whatever Id is in place once the base
		/// call returns. A negative Id on an Access transaction then ends in
		/// InvalidOperationException, but only after the base work has already run.
		/// </summary>
		public override void Update(TransactionContext transaction)
		{
			base.Update(transaction);

			if (Id < 0 && transaction.IsAccessDatabase())
				throw new InvalidOperationException("This version of Access is not supported");
		}

		/// <summary>
		/// DataObjectField(true, true) tells data-binding tools that Id is both the primary key and
		/// an identity column. The internal setter keeps code outside the assembly from changing
		/// it.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.DataObjectField(true, true)]
		public int Id
		{
			get{ return this._id; }
			internal set 
			{
				// The comparison comes first, so assigning the current value raises neither event.
				// OnPropertyChanging receives the old value and the field name "_id", which is the
				// same name GetPrimaryKeyMember and the IObjectHelper indexer use. Every other
				// property setter follows this pattern.
				if( this._id != value )
				{
					this.OnPropertyChanging( "Id", this._id, "_id" );
					this._id = value;
					this.OnPropertyChanged( "Id" );
				}
			}
		}

		[DisplayColumn("Type", 1)]
		[System.ComponentModel.ReadOnly(true)]
		public short? LicenseType
		{
			get{ return this._licenseType; }
			internal set 
			{
				if( this._licenseType != value )
				{
					this.OnPropertyChanging( "LicenseType", this._licenseType, "_licenseType" );
					this._licenseType = value;
					this.OnPropertyChanged( "LicenseType" );
				}
			}
		}

		[DisplayColumn("Computer", 0)]
		[System.ComponentModel.ReadOnly(true)]
		public string MachineID
		{
			get{ return this._machineID; }
			internal set 
			{
				if( this._machineID != value )
				{
					this.OnPropertyChanging( "MachineID", this._machineID, "_machineID" );
					this._machineID = value;
					this.OnPropertyChanged( "MachineID" );
				}
			}
		}

		[DisplayColumn("Expires", 4)]
		[System.ComponentModel.ReadOnly(true)]
		public DateTime? Expiration
		{
			get{ return this._expiration; }
			internal set 
			{
                // The equality check compares the incoming value before StripMilliseconds adjusts
                // the stored field. For that reason, a value that differs from the stored one only
                // in its milliseconds still counts as a change and raises both events.
                if (_expiration != value)
                {
                    OnPropertyChanging("Expiration", _expiration, "_expiration");
                    _expiration = value;
                    // OnPropertyChanging has already run with the old value, so only
                    // OnPropertyChanged fires after the adjustment.
                    Utilities.StripMilliseconds(ref _expiration);
                    OnPropertyChanged("Expiration");
                }
			}
		}

		[System.ComponentModel.ReadOnly(true)]
		[DisplayColumn("Claimed", 3)]
		public DateTime? CheckInTime
		{
			get{ return this._checkInTime; }
			internal set 
			{
                if (_checkInTime != value)
                {
                    OnPropertyChanging("CheckInTime", _checkInTime, "_checkInTime");
                    _checkInTime = value;
                    // The steps run in the same order as in Expiration: compare, announce, assign,
                    // then adjust.
                    Utilities.StripMilliseconds(ref _checkInTime);
                    OnPropertyChanged("CheckInTime");
                }
			}
		}

		[DisplayColumn("KeyGuard", 6)]
		[System.ComponentModel.ReadOnly(true)]
		public int? KeyGuard
		{
			get{ return this._keyGuard; }
			internal set 
			{
				if( this._keyGuard != value )
				{
					this.OnPropertyChanging( "KeyGuard", this._keyGuard, "_keyGuard" );
					this._keyGuard = value;
					this.OnPropertyChanged( "KeyGuard" );
				}
			}
		}

		[DisplayColumn("Refreshed", 2)]
		[System.ComponentModel.ReadOnly(true)]
		public DateTime? RefreshTime
		{
			get{ return this._refreshTime; }
			internal set 
			{
                if (_refreshTime != value)
                {
                    OnPropertyChanging("RefreshTime", _refreshTime, "_refreshTime");
                    _refreshTime = value;
                    Utilities.StripMilliseconds(ref _refreshTime);
                    OnPropertyChanged("RefreshTime");
                }
			}
		}

		/// <summary>
		/// The display header labels this value in seconds; the setter itself stores the number
		/// without converting it.
		/// </summary>
		[DisplayColumn("Remaining (sec)", 5)]
		[System.ComponentModel.ReadOnly(true)]
		public int? RemainingTime
		{
			get{ return this._remainingTime; }
			internal set 
			{
				if( this._remainingTime != value )
				{
					this.OnPropertyChanging( "RemainingTime", this._remainingTime, "_remainingTime" );
					this._remainingTime = value;
					this.OnPropertyChanged( "RemainingTime" );
				}
			}
		}

		/// <summary>
		/// LicenseFlag has no DisplayColumn, so it has no display label, unlike the type, computer
		/// and time properties.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public int? LicenseFlag
		{
			get{ return this._licenseFlag; }
			internal set 
			{
				if( this._licenseFlag != value )
				{
					this.OnPropertyChanging( "LicenseFlag", this._licenseFlag, "_licenseFlag" );
					this._licenseFlag = value;
					this.OnPropertyChanged( "LicenseFlag" );
				}
			}
		}

		/// <summary>
		/// LicenseSiteID and LicenseEmployeeID are the only properties with public setters, so
		/// callers outside the assembly can change them.
		/// </summary>
		[DisplayColumn("Site ID", 7)]
		public string LicenseSiteID
		{
			get{ return this._licenseSiteID; }
			set 
			{
				if( this._licenseSiteID != value )
				{
					this.OnPropertyChanging( "LicenseSiteID", this._licenseSiteID, "_licenseSiteID" );
					this._licenseSiteID = value;
					this.OnPropertyChanged( "LicenseSiteID" );
				}
			}
		}

		public string LicenseEmployeeID
		{
			get{ return this._licenseEmployeeID; }
			set 
			{
				if( this._licenseEmployeeID != value )
				{
					this.OnPropertyChanging( "LicenseEmployeeID", this._licenseEmployeeID, "_licenseEmployeeID" );
					this._licenseEmployeeID = value;
					this.OnPropertyChanged( "LicenseEmployeeID" );
				}
			}
		}


		/// <summary>
		/// The boxed _id is returned as the key value; it pairs with GetPrimaryKeyMember, which
		/// names the field that holds it.
		/// </summary>
		public override object GetPrimaryKeyValue() { return this._id; }

		protected override string GetPrimaryKeyMember() { return "_id"; }

	#region " IObjectHelper "

		/// <summary>
		/// Keys are field names, not property names. A read returns the raw field, and a null or
		/// unknown name falls to IObjectHelperUnknownGet.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{ 
                switch (memberName)
                {
                    case "_id":
                        return _id;
                    case "_licenseType":
                        return _licenseType;
                    case "_machineID":
                        return _machineID;
                    case "_expiration":
                        return _expiration;
                    case "_checkInTime":
                        return _checkInTime;
                    case "_keyGuard":
                        return _keyGuard;
                    case "_refreshTime":
                        return _refreshTime;
                    case "_remainingTime":
                        return _remainingTime;
                    case "_licenseFlag":
                        return _licenseFlag;
                    case "_licenseSiteID":
                        return _licenseSiteID;
                    case "_licenseEmployeeID":
                        return _licenseEmployeeID;
                    default:
                        return IObjectHelperUnknownGet(memberName);
                }
			}
			set 
			{
				// While loading, a null value is ignored, so the field keeps whatever it already
				// held (null or 0 on a fresh object).
				if (value == null && this.IsLoading)
					return;

                switch (memberName)
                {
                    case "_id":
                        // These unboxing casts need the exact boxed type. For example, a boxed int
                        // sent for "_licenseType" (short?) throws InvalidCastException. Outside
                        // loading, a null sent for "_id" throws NullReferenceException.
                        this._id = (int)value;
                        break;
                    case "_licenseType":
                        this._licenseType = (short?)value;
                        break;
                    case "_machineID":
                        this._machineID = (string)value;
                        break;
                    case "_expiration":
                        // Direct writes skip StripMilliseconds and the change events, unlike the
                        // Expiration setter.
                        this._expiration = (DateTime?)value;
                        break;
                    case "_checkInTime":
                        this._checkInTime = (DateTime?)value;
                        break;
                    case "_keyGuard":
                        this._keyGuard = (int?)value;
                        break;
                    case "_refreshTime":
                        this._refreshTime = (DateTime?)value;
                        break;
                    case "_remainingTime":
                        this._remainingTime = (int?)value;
                        break;
                    case "_licenseFlag":
                        this._licenseFlag = (int?)value;
                        break;
                    case "_licenseSiteID":
                        this._licenseSiteID = (string)value;
                        break;
                    case "_licenseEmployeeID":
                        this._licenseEmployeeID = (string)value;
                        break;
                    default:
                        // Unknown names are handed to IObjectHelperUnknownSet, and the setter then
                        // returns without touching any field.
                        IObjectHelperUnknownSet(memberName, value);
                        return;
                }
			}
		}

	#endregion

    /// <summary>
    /// Licenses are ordered only by _id; for example, 3 against 7 gives -1. Equal ids give 0
    /// whatever the other fields hold, and a null other throws NullReferenceException.
    /// </summary>
    public int CompareTo(License other)
        => _id == other._id ? 0 : _id > other._id ? 1 : -1;
	}
}
