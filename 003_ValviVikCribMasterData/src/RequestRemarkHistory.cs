using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using Csla.Data;
using Wilson.ORMapper;
using System.Resources;
using Util = ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	//** ========================================================================
	//** RequestRemarkHistory
	//** ========================================================================

	/// <summary>
	/// The request remark history is a log of the remarks left with a request or detail.  Its primary purpose is to track and be able to show
	/// the remarks left for a user, together with who entered each remark and when it was entered.
	/// </summary>
	[ValviVik.CribMaster.Util.DefaultSort("ReqRemDate", ValviVik.CribMaster.Util.DefaultSortType.Descending)]
	[Serializable()]
	[System.ComponentModel.DataObject(true)]
	public class RequestRemarkHistory : PersistBase<RequestRemarkHistory>, Wilson.ORMapper.IObjectHelper, System.IComparable<RequestRemarkHistory>
	{
		private int _reqRemHistoryNo;

		private int _reqNo;

		private int? _reqDetNo;

		private string _reqRemEmployeeID;

		private string _reqRemarkText;

		private byte? _reqRemPrivateOption;

		private DateTime _reqRemDate;

		private string _reqRemEmployeeName;

		/// <summary>
		/// Create an empty prototype object.  This gets you a typed object which is not fully initialized, but
		/// does have the capability to do things like get metadata and help figure out a primary key.  It also
		/// lets you declare typed collections that are not type unsafe.  So this is useful when you validate a
		/// column on an empty object.
		/// </summary>
		/// <returns>The null entry.</returns>
		static public RequestRemarkHistory GetNullEntry()
		{
			return new RequestRemarkHistory();
		}

		/// <summary>
		///  The DataPortal methods correspond to data access methods, and mostly each method does exactly one thing.  That policy has been departed from a little 
		///  here in that some defaults which make the transaction easier are assigned for user convenience in data entry.  So we are hiding a back some business rules
		///  in here.
		/// </summary>
		protected override void DataPortal_Create()
		{
			base.DataPortal_Create();

			// set up some defaults for the remark.  this will save the
			// user a little data entry and also make sure dates and times
			// are consistent.  also make sure the employee ID pointer is
			// initialized to the current user and no one can forge the
			// remarks.
			ReqRemEmployeeID = EMPLOYEE.GetCurrentUserId();
			// The date comes from the shared helper clock, not DateTime.Now, so every object
			// created in one session stamps its time the same way.
			ReqRemDate = Csla.WORMapper.Util.DateTimeHelper.Now;

			// remark employee is read only
			_reqRemEmployeeName = EMPLOYEE.GetCurrentUserName();
		}

		/// <summary>
		///  Every time that we have discovered our Csla parent from navigating the structure, the new parent routine gets called.  In this routine
		///  we set up the request number from our ancestor.
		/// </summary>
		/// <param name="parent">The child's immediate parent</param>
		public override void OnNewParent(Csla.Core.IParent parent)
		{
			// The base call runs first so the parent links are in place before GetAncestor walks
			// them.
			base.OnNewParent(parent);

			// take the request number from the request ancestor, or from
			// the request detail ancestor when there is no request.

			// Get the parent from a Request remark check
			Request requestParent = GetAncestor(typeof(Request)) as Request;
			// A Request ancestor wins over a RequestDetail ancestor. If neither is found, ReqNo
			// keeps its old value, which is zero on a new object.
			if (requestParent != null)
				ReqNo = requestParent.ReqNo;
			else
			{
				// check for a RequestDetail parent
				RequestDetail detailParent = GetAncestor(typeof(RequestDetail)) as RequestDetail;
				if (detailParent != null)
					ReqNo = detailParent.ReqNo;
			}
		}

		///<Summary>
		/// CanViewIfPrivateRestricted
		/// </Summary>
		/// <remarks>
		/// This function is the encapsulation of the logic used to determine if a remark may be seen.
		/// Remarks where the ReqRemPrivateOption is zero or not set are visible to everyone.  Remarks
		/// where the ReqRemPrivateOption is not zero are only seen by the user/employee ID that entered them.
		/// </remarks>
		[System.ComponentModel.Browsable(false)]
		public bool CanViewIfPrivateRestricted
		{
			get 
			{ 
				// A null option counts as zero, so a remark with no option set is public. IDs are
				// compared case-sensitively, so a private remark is hidden from an ID that differs
				// only in case.
				return (ReqRemPrivateOption.GetValueOrDefault(0) == 0 || string.Equals(ReqRemEmployeeID, EMPLOYEE.GetCurrentUserId()));
			}
		}

		/// <summary>
		/// All properties which have been provided display attributes need to be translated based on
		/// the user's current locale.  Most of these properties translate automatically by stripping
		/// out the prefix of the column name.  In the event that this fails, this will register an
		/// override.
		/// </summary>        
		protected override void AddBusinessRules()
		{
			// The handler is registered before the base rules are added, so any rule messages the
			// base sets up can already use the friendly names.
			Util.FriendlyPropertyNameLookup.RegisterNameHandler(typeof(RequestRemarkHistory), GetFriendlyPropertyName);
			base.AddBusinessRules();
		}

		/// <summary>
		/// Name overrides based on the Display Column attribute will be handled automatically.  This is 
		/// strictly for fields that need some extra translation help.
		/// </summary>
		/// <param name="target"></param>
		/// <param name="propertyName"></param>
		/// <param name="friendlyName"></param>
		/// <returns></returns>
		private static bool GetFriendlyPropertyName(object target, string propertyName, out string friendlyName)
		{
			friendlyName = Util.FriendlyPropertyNameLookup.ExtractNameFromDisplayColumnAttribute(
				typeof(RequestRemarkHistory),
				propertyName);

			// If the DisplayColumn lookup finds nothing, the "ReqRem" prefix is stripped instead.
			// The method always returns true, so it never hands the name on to another handler.
			if (string.IsNullOrEmpty(friendlyName))
				friendlyName = Util.FriendlyPropertyNameLookup.StripPrefix("ReqRem", propertyName);

			return true;
		}

		/// <summary>
		/// Auto-assigned primary key number.
		/// </summary>		
		[System.ComponentModel.DataObjectField(true, true)]
		[System.ComponentModel.ReadOnly(true)]
		public int ReqRemHistoryNo
		{
			get { return this._reqRemHistoryNo; }
			internal set
			{
				if (this._reqRemHistoryNo != value)
				{
					this.OnPropertyChanging("ReqRemHistoryNo", this._reqRemHistoryNo, "_reqRemHistoryNo");  
					this._reqRemHistoryNo = value;
					OnPropertyChanged("ReqRemHistoryNo");
				}
			}
		}

		/// <summary>
		/// Number of the request the remark belongs to.
		/// </summary>		
		public int ReqNo
		{
			get { return this._reqNo; }
			set
			{
				if (this._reqNo != value)
				{
					this.OnPropertyChanging("ReqNo", this._reqNo, "_reqNo");  
					this._reqNo = value;
					OnPropertyChanged("ReqNo");
				}
			}
		}

		/// <summary>
		/// Detail number associated with the remark.  This field is null for a request remark, 
		/// but in the detail remark it will have an appropriate value.
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Detail No.", 5)]
		[System.ComponentModel.ReadOnly(true)]
		public int? ReqDetNo
		{
			get { return this._reqDetNo; }
			internal set
			{
				int? local = (int? )this._reqDetNo;
				int? local2 = (int? )value;
				// Both the value and HasValue are compared. GetValueOrDefault alone would treat
				// null and 0 as the same and miss a change between them.
				if ((local.GetValueOrDefault() != local2.GetValueOrDefault()) || !(local.HasValue == local2.HasValue))
				{
					this.OnPropertyChanging("ReqDetNo", this._reqDetNo, "_reqDetNo");  
					this._reqDetNo = value;
					OnPropertyChanged("ReqDetNo");
				}
			}
		}

		/// <summary>
		/// Employee ID for the person writing the remark.
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Employee", 1)]
		[System.ComponentModel.ReadOnly(true)]
		public string ReqRemEmployeeID
		{
			get { return this._reqRemEmployeeID; }
			internal set
			{
				if (this._reqRemEmployeeID != value)
				{
					this.OnPropertyChanging("ReqRemEmployeeID", this._reqRemEmployeeID, "_reqRemEmployeeID");  
					this._reqRemEmployeeID = value;
					OnPropertyChanged("ReqRemEmployeeID");
				}
			}
		}

		/// <summary>
		/// Text of the remark that the user will be entering.
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Remarks", 3)]
		public string ReqRemarkText
		{
			get { return this._reqRemarkText; }
			set
			{
				if (this._reqRemarkText != value)
				{
					this.OnPropertyChanging("ReqRemarkText", this._reqRemarkText, "_reqRemarkText");  
					this._reqRemarkText = value;
					OnPropertyChanged("ReqRemarkText");
				}
			}
		}

		/// <summary>
		/// Private option of the remark.  When the ReqRemPrivateOption is zero or not set, the remark is public to everyone;
		/// otherwise it is only visible to the employee who entered it.
		/// </summary>				
		[ValviVik.CribMaster.Util.DisplayColumn("Private", 4)]
		public byte? ReqRemPrivateOption
		{
			get { return this._reqRemPrivateOption; }
			set
			{
				byte? local = (byte? )this._reqRemPrivateOption;
				byte? local2 = (byte? )value;
				// Null and 0 both mean "public", but this still counts a change between them, so
				// switching one to the other marks the object dirty.
				if ((local.GetValueOrDefault() != local2.GetValueOrDefault()) || !(local.HasValue == local2.HasValue))
				{
					this.OnPropertyChanging("ReqRemPrivateOption", this._reqRemPrivateOption, "_reqRemPrivateOption");  
					this._reqRemPrivateOption = value;
					OnPropertyChanged("ReqRemPrivateOption");
				}
			}
		}

		/// <summary>
		/// Date the remark was entered.  It is also used to order remarks.
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Date", 0)]
		[System.ComponentModel.ReadOnly(true)]
		public DateTime ReqRemDate
		{
			get { return this._reqRemDate; }
			internal set
			{
				if (this._reqRemDate != value)
				{
					this.OnPropertyChanging("ReqRemDate", this._reqRemDate, "_reqRemDate");  
					this._reqRemDate = value;
					// Milliseconds are stripped after the assignment, so the stored value can
					// differ from what was passed in. The equality check above compares the
					// unstripped value, so setting the same second with other milliseconds still
					// raises a change.
					Util.Utilities.StripMilliseconds(ref _reqRemDate);
					OnPropertyChanged("ReqRemDate");
				}
			}
		}

		/// <summary>
		/// Name for employee ID.  This is just an access for some screens who need to get the name of an employee whose
		/// employee ID is pointed to by the ReqRemEmployeeID.
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Name", 2)]
		public string ReqRemEmployeeName
		{
			get { return this._reqRemEmployeeName; }
		}

		#region Constructors
		// ------------------------------------------------ Constructors ---------------------------------------------
		// -----------------------------------------------------------------------------------------------------------

		protected RequestRemarkHistory() : base() { } //** required by O-R Mapper

		/// <summary>
		/// Create a partialy set-up table.  This gives you an uninitialized table for creating.  This is something
		/// like the NULLent object.  If you want it initialized, use the typical constructor instead.
		/// </summary>
		/// <param name="startTracking">Will start tracking</param>
		public RequestRemarkHistory(bool startTracking) : base(startTracking) { }
		#endregion

		#region IObjectHelper Members
		// ------------------------------------------------ IObjectHelper Overloads ----------------------------------
		// -----------------------------------------------------------------------------------------------------------

		#region GetPrimaryKeyValue() and GetPrimaryKeyMember() -----
		/// <summary>
		/// Returns the value of the primary key.   This method is used to get the primary key value based on our knowledge
		/// of the primary key.  The only way to identify a primary key is to analyze all of the inherited primary keys and
		/// specify a non-inherited primary key.
		/// </summary>
		/// <returns></returns>
		public override object GetPrimaryKeyValue() { return this._reqRemHistoryNo; }
		/// <summary>
		/// Get the name of the primary key based on paying attention to cascade delete.
		/// </summary>
		/// <returns></returns>
		protected override string GetPrimaryKeyMember() { return "_reqRemHistoryNo"; }
		#endregion

		#region IObjectHelper Members
		/// <summary>
		/// Property for translating an object member to a value (either read or written).
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_reqRemHistoryNo": return this._reqRemHistoryNo;
					case "_reqNo": return this._reqNo;
					case "_reqDetNo": return this._reqDetNo;
					case "_reqRemEmployeeID": return this._reqRemEmployeeID;
					case "_reqRemarkText": return this._reqRemarkText;
					case "_reqRemPrivateOption": return this._reqRemPrivateOption;
					case "_reqRemDate": return this._reqRemDate;
					case "_reqRemEmployeeName": return this._reqRemEmployeeName;
					// An unknown member name throws, so any new mapped field must get a case in
					// both the getter and the setter.
					default: throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
                // While loading, a database null leaves the field at its default rather than being
                // cast. Casting null to int or DateTime would throw. Outside loading, a null for a
                // non-nullable member throws InvalidCastException.
                if (value == null && IsLoading) return;
				
                switch (memberName)
				{
					case "_reqRemHistoryNo": this._reqRemHistoryNo = (int)value; break;
					case "_reqNo": this._reqNo = (int)value; break;
					case "_reqDetNo": this._reqDetNo = (int?)value; break;
					case "_reqRemEmployeeID": this._reqRemEmployeeID = (string)value; break;
					case "_reqRemarkText": this._reqRemarkText = (string)value; break;
					case "_reqRemPrivateOption": this._reqRemPrivateOption = (byte?)value; break;
					case "_reqRemDate": this._reqRemDate = (DateTime)value; break;
					case "_reqRemEmployeeName": this._reqRemEmployeeName = (string)value; break;
					default: throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}        
		#endregion
		#endregion

		#region IComparable Members
		// ------------------------------------------------ IComparable Overloads -------------------------------------
		// ------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Sorts the list by the primary key for comparison purposes 
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public int CompareTo(RequestRemarkHistory other)
		{
			// The order is by the auto-assigned key, not by ReqRemDate. The DefaultSort attribute
			// on the class is what orders by date, newest first. A null other throws
			// NullReferenceException.
			if (this._reqRemHistoryNo == other._reqRemHistoryNo)
				return 0;
			else if (this._reqRemHistoryNo > other._reqRemHistoryNo)
				return 1;
			else
				return -1;
		}
		#endregion
	}
}
