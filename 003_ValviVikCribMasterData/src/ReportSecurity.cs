using System;
using System.Reflection;
using System.ComponentModel;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Csla;
using static ValviVik.CribMaster.Data.Security.SecurityMgrProxy;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Validation;

// ****************************************************** 
// Code for the ReportSecurity class 
// ******************************************************


namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Rows linking a report to a function id. Their presence turns report filtering on.
	/// </summary>
	[Serializable]
	[System.ComponentModel.DataObject(true)]
	public class ReportSecurity : PersistBase<ReportSecurity>, IObjectHelper, IComparable<ReportSecurity>
	{
		/// <summary>
		/// Held in a CSLA managed property, not a mapped field, so it is not part of the
		/// IObjectHelper mapping below.
		/// </summary>
		public bool DeferredDelete
		{
			get { return GetProperty(DeferredDeleteProperty); }
			set { SetProperty(DeferredDeleteProperty, value); }
		}
		#region Properties

		public static bool HasAllReportPermissions()
		{
			// Full rights come from Misc:Security access, or from the current employee holding all
			// "Reports Plus" permissions in the current crib. With no current employee, only the
			// first test counts.
			bool allReports = Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Misc:Security") || (Security.SecurityMgrProxy.SecurityMgr.CurrentEmployee != null && Security.SecurityMgrProxy.SecurityMgr.CurrentEmployee.HasAllPermissions("Reports Plus", Crib.CurrentCribNo));
			// When no ReportSecurity rows exist at all (an empty filter counts every row), every
			// user is treated as having all reports. Adding the first row therefore starts
			// restricting users.
			if (!allReports)
				if (Count(string.Empty) == 0)
					allReports = true;
			return allReports;
		}
		#endregion

		/// <summary>
		/// Registered once per type. CSLA needs the static registration before any instance reads
		/// DeferredDelete.
		/// </summary>
		private static PropertyInfo<bool> DeferredDeleteProperty =
			RegisterProperty<bool>(new PropertyInfo<bool>("DeferredDelete"));
		#region Members

		private Int32 _reportSecurityId;
		private Int32 _reportId;
		private Int32 _functionId;

		#endregion

		#region Validation Rules

		#endregion

		#region Authorization Rules

		#endregion

		#region Business Properties 

		/// <summary>
		///	 Private Getter / Setter for Property: ReportSecurityId.
		///	<para>
		///	 Description:  (Alias: _reportSecurityId).
		///	</para>
		/// <para>
		///	Data Type: Int32.
		/// </para>
		/// <para>
		///	Column Type: int
		/// </para>
		/// <para>
		///	Length:  .
		/// </para>
		/// <para>
		///	Range: No defined limits.
		/// </para>
		/// <para>
		///	Required: No
		/// </para>
		/// <para>
		///	Database Default: None.
		/// </para>
		/// <para>
		///	Indexes: IDX_ReportSecurity.
		/// </para>
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		[DataObjectField(true, true)]
		public Int32 ReportSecurityId
		{
			get
			{
				return this._reportSecurityId;
			}
			internal set
			{
				if (this._reportSecurityId != value)
				{
					OnPropertyChanging("ReportSecurityId", this._reportSecurityId, "_reportSecurityId");
					this._reportSecurityId = value;     
					OnPropertyChanged("ReportSecurityId");
				}
			}
		}

		/// <summary>
		///	 Private Getter / Setter for Property: ReportId.
		///	<para>
		///	 Description:  (Alias: _reportId).
		///	</para>
		/// <para>
		///	Data Type: Int32.
		/// </para>
		/// <para>
		///	Column Type: int
		/// </para>
		/// <para>
		///	Length:  .
		/// </para>
		/// <para>
		///	Range: No defined limits.
		/// </para>
		/// <para>
		///	Required: No
		/// </para>
		/// <para>
		///	Database Default: None.
		/// </para>
		/// <para>
		///	Indexes: No indexes defined.
		/// </para>
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public Int32 ReportId
		{
			get
			{
				return this._reportId;
			}
			internal set
			{
				if (this._reportId != value)
				{
					OnPropertyChanging("ReportId", this._reportId, "_reportId");
					this._reportId = value;     
					OnPropertyChanged("ReportId");
				}
			}
		}

		/// <summary>
		///	 Private Getter / Setter for Property: FunctionId.
		///	<para>
		///	 Description:  (Alias: _functionId).
		///	</para>
		/// <para>
		///	Data Type: Int32.
		/// </para>
		/// <para>
		///	Column Type: int
		/// </para>
		/// <para>
		///	Length:  .
		/// </para>
		/// <para>
		///	Range: No defined limits.
		/// </para>
		/// <para>
		///	Required: No
		/// </para>
		/// <para>
		///	Database Default: None.
		/// </para>
		/// <para>
		///	Indexes: No indexes defined.
		/// </para>
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public Int32 FunctionId
		{
			get
			{
				return this._functionId;
			}
			internal set
			{
				if (this._functionId != value)
				{
					OnPropertyChanging("FunctionId", this._functionId, "_functionId");
					this._functionId = value;     
					OnPropertyChanged("FunctionId");
				}
			}
		}
		
		#endregion
		
		#region Non-persistent Business Properties
		#endregion
		
		#region Constructors

		/// <summary>
		///   Constructor for persistence operations only, used ONLY on server-side
		/// </summary>
		protected ReportSecurity()
		{
		}

		/// <summary>
		///   Constructor for persistence operations only, used ONLY on server-side
		/// </summary>
		///   <param name="startTracking">Should this object start tracking updates. prevents large collections
		///   from building up during massive bulk updates.</param>
		public ReportSecurity(bool startTracking) : base(startTracking)
		{
		}

		#endregion

		#region Factory Methods
		#endregion

		#region Helper Methods

		#endregion

		#region Data Access

		#endregion
		
		/// <summary>
		///   Returns the value for the Database Key (Primary Key) 
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			// The key is ReportSecurityId. ReportId and FunctionId are plain columns and are not
			// unique here.
			return this._reportSecurityId;
		}
		
		protected override string GetPrimaryKeyMember() {
			return "_reportSecurityId";
		}

		/// <summary>
		/// The member names are the mapper's field names. A new mapped field needs a case in both
		/// get and set, or the default branch throws.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_reportSecurityId": 
						return this._reportSecurityId;
					case "_reportId": 
						return this._reportId;
					case "_functionId": 
						return this._functionId;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A null while loading leaves the int fields at 0. Outside loading, a null fails
				// the Int32 unboxing casts.
				if ((value == null) && IsLoading)
					return;
				switch (memberName)
				{
					case "_reportSecurityId": 
						this._reportSecurityId = (Int32) value;
						break;
					case "_reportId": 
						this._reportId = (Int32) value;
						break;
					case "_functionId": 
						this._functionId = (Int32) value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#region comparison

		/// <summary>
		/// Orders by ReportSecurityId without subtraction, so it cannot overflow. A null other
		/// throws.
		/// </summary>
		public int CompareTo(ReportSecurity other)
		{
			if (_reportSecurityId == other._reportSecurityId)
			{
				return 0;
			}
			if (_reportSecurityId > other._reportSecurityId)
			{
				return 1;
			}
			return -1;
		}
		#endregion

	}
}
