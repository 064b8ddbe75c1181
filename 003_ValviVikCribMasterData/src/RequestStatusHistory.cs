using System;
using System.Collections.Generic;
using Csla;
using Csla.Data;
using Wilson.ORMapper;
using System.Resources;
using Util = ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	//** ========================================================================
	//** RequestStatusHistory
	//** ========================================================================

	/// <summary>
	/// Report of the request status history for a given request.  The status here is either the request status or the detail status
	/// depending on if the DetNo is null (if DetNo is null, then we have a change in a request status) or if the DetNo is not null
	/// (then we have a change in detail status).
	/// </summary>
	[Serializable()]
	[System.ComponentModel.DataObject(true)]
	public class RequestStatusHistory : PersistBase<RequestStatusHistory>, Wilson.ORMapper.IObjectHelper, System.IComparable<RequestStatusHistory>
	{
		/// <summary>
		/// Each row describes one status change. A null _reqDetNo means the request status changed;
		/// a value means that detail line changed, with _reqDetStatusNo and _reqDetStatusReasonCode
		/// applying to it.
		/// </summary>
		private int _reqStatHistoryNo;

		private int _reqNo;

		private byte _reqStatusNo;

		private DateTime _reqStatusDate;

		private string _reqStatEmployeeID;

		private string _reqStatAssignedToID;

		private byte? _reqStatApprovalOption;

		private int? _reqDetNo;

		private byte? _reqDetStatusNo;

		private string _reqDetStatusReasonCode;

		private string _reqStatEmployeeName;

		private string _reqStatAssignedToName;
		
		/// <summary>
		/// No.:ReqStatHistoryNo
		/// Auto-Assigned primary key for the status history activity.
		/// </summary>		
		[System.ComponentModel.DataObjectField(true, true)]
		[ValviVik.CribMaster.Util.DisplayColumn("No.", 10)]
		[System.ComponentModel.ReadOnly(true)]
		public int ReqStatHistoryNo
		{
			get { return this._reqStatHistoryNo; }
			internal set
			{
				if (this._reqStatHistoryNo != value)
				{
					this.OnPropertyChanging("ReqStatHistoryNo", this._reqStatHistoryNo, "_reqStatHistoryNo");  
					this._reqStatHistoryNo = value;
					OnPropertyChanged("ReqStatHistoryNo");
				}
			}
		}

		/// <summary>
		/// Request No.:ReqNo
		/// Item request nnumber 
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Request No.", -1)]
		[System.ComponentModel.ReadOnly(true)]
		public int ReqNo
		{
			get { return this._reqNo; }
			internal set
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
		/// Status:ReqStatusNo
		/// Request status number
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Status", 1)]
		[System.ComponentModel.ReadOnly(true)]
		public byte ReqStatusNo
		{
			get { return this._reqStatusNo; }
			internal set
			{
				if (this._reqStatusNo != value)
				{
					this.OnPropertyChanging("ReqStatusNo", this._reqStatusNo, "_reqStatusNo");  
					this._reqStatusNo = value;
					OnPropertyChanged("ReqStatusNo");
				}
			}
		}

		/// <summary>
		/// Date:ReqStatusDate
		/// Date of the status change
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Date", 0)]
		[System.ComponentModel.ReadOnly(true)]
		public DateTime ReqStatusDate
		{
			get { return this._reqStatusDate; }
			internal set
			{
				if (this._reqStatusDate != value)
				{
					this.OnPropertyChanging("ReqStatusDate", this._reqStatusDate, "_reqStatusDate");  
					this._reqStatusDate = value;
					// Milliseconds are stripped after the assignment. A value differing only in
					// milliseconds still raises a change notice, even though the stored second
					// stays the same.
					Util.Utilities.StripMilliseconds(ref _reqStatusDate);
					OnPropertyChanged("ReqStatusDate");
				}
			}
		}

		/// <summary>
		/// Employee:ReqStatEmployeeID
		/// Employee ID for the person making the status change
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Employee", 2)]
		[System.ComponentModel.ReadOnly(true)]
		public string ReqStatEmployeeID
		{
			get { return this._reqStatEmployeeID; }
			internal set
			{
				if (this._reqStatEmployeeID != value)
				{
					this.OnPropertyChanging("ReqStatEmployeeID", this._reqStatEmployeeID, "_reqStatEmployeeID");  
					this._reqStatEmployeeID = value;
					OnPropertyChanged("ReqStatEmployeeID");
				}
			}
		}

		/// <summary>
		/// Assigned To:ReqStatAssignedToID
		/// Employee ID to which the change was assigned
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Assigned To", 5)]
		[System.ComponentModel.ReadOnly(true)]
		public string ReqStatAssignedToID
		{
			get { return this._reqStatAssignedToID; }
			internal set
			{
				if (this._reqStatAssignedToID != value)
				{
					this.OnPropertyChanging("ReqStatAssignedToID", this._reqStatAssignedToID, "_reqStatAssignedToID");  
					this._reqStatAssignedToID = value;
					OnPropertyChanged("ReqStatAssignedToID");
				}
			}
		}

		/// <summary>
		/// Approved:ReqStatApprovalOption
		/// Approved option
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Approved", 4)]
		[System.ComponentModel.ReadOnly(true)]
		public byte? ReqStatApprovalOption
		{
			get { return this._reqStatApprovalOption; }
			internal set
			{
				byte? local = (byte? )this._reqStatApprovalOption;
				byte? local2 = (byte? )value;
				// Both value and HasValue are compared, so a change between null and 0 is still
				// seen as a change.
				if ((local.GetValueOrDefault() != local2.GetValueOrDefault()) || !(local.HasValue == local2.HasValue))
				{
					this.OnPropertyChanging("ReqStatApprovalOption", this._reqStatApprovalOption, "_reqStatApprovalOption");  
					this._reqStatApprovalOption = value;
					OnPropertyChanged("ReqStatApprovalOption");
				}
			}
		}

		/// <summary>
		/// Detail No.:ReqDetNo
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Detail No.", 9)]
		[System.ComponentModel.ReadOnly(true)]
		public int? ReqDetNo
		{
			get { return this._reqDetNo; }
			internal set
			{
				int? local = (int? )this._reqDetNo;
				int? local2 = (int? )value;
				// The same null-aware comparison is used here. Going from a request-level row
				// (null) to detail 0 is a real change.
				if ((local.GetValueOrDefault() != local2.GetValueOrDefault()) || !(local.HasValue == local2.HasValue))
				{
					this.OnPropertyChanging("ReqDetNo", this._reqDetNo, "_reqDetNo");  
					this._reqDetNo = value;
					OnPropertyChanged("ReqDetNo");
				}
			}
		}

		/// <summary>
		/// Detail Status:ReqDetStatusNo
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Detail Status", 7)]
		[System.ComponentModel.ReadOnly(true)]
		public byte? ReqDetStatusNo
		{
			get { return this._reqDetStatusNo; }
			internal set
			{
				byte? local = (byte? )this._reqDetStatusNo;
				byte? local2 = (byte? )value;
				if ((local.GetValueOrDefault() != local2.GetValueOrDefault()) || !(local.HasValue == local2.HasValue))
				{
					this.OnPropertyChanging("ReqDetStatusNo", this._reqDetStatusNo, "_reqDetStatusNo");  
					this._reqDetStatusNo = value;
					OnPropertyChanged("ReqDetStatusNo");
				}
			}
		}

		/// <summary>
		/// Reason Code:ReqDetStatusReasonCode
		/// Reason Code for the cancellation
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Reason Code", 8)]
		[System.ComponentModel.ReadOnly(true)]
		public string ReqDetStatusReasonCode
		{
			get { return this._reqDetStatusReasonCode; }
			internal set
			{
				if (this._reqDetStatusReasonCode != value)
				{
					this.OnPropertyChanging("ReqDetStatusReasonCode", this._reqDetStatusReasonCode, "_reqDetStatusReasonCode");  
					this._reqDetStatusReasonCode = value;
					OnPropertyChanged("ReqDetStatusReasonCode");
				}
			}
		}

		/// <summary>
		/// Employee Name:ReqStatEmployeeName
		/// Name of employee that is making the change to the status history
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Employee Name", 3)]
		public string ReqStatEmployeeName
		{
			get { return this._reqStatEmployeeName; }
		}

		/// <summary>
		/// Assigned To Name:ReqStatAssignedToName
		/// Name of the employee who is assigned to the status change
		/// </summary>		
		[ValviVik.CribMaster.Util.DisplayColumn("Assigned To Name", 6)]
		public string ReqStatAssignedToName
		{
			get { return this._reqStatAssignedToName; }
		}

		#region Constructors
		// ------------------------------------------------ Constructors ---------------------------------------------
		// -----------------------------------------------------------------------------------------------------------

		protected RequestStatusHistory() : base() { } //** required by O-R Mapper

		/// <summary>
		/// Create a partialy set-up table.  This gives you an uninitialized table for creating.  This is something
		/// like the NULLent object.  If you want it initialized, use the typical constructor instead.
		/// </summary>
		/// <param name="startTracking">Will start tracking</param>
		public RequestStatusHistory(bool startTracking) : base(startTracking) { }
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
		public override object GetPrimaryKeyValue() { return this._reqStatHistoryNo; }
		/// <summary>
		/// Get the name of the primary key based on paying attention to cascade delete.
		/// </summary>
		/// <returns></returns>
		protected override string GetPrimaryKeyMember() { return "_reqStatHistoryNo"; }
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
					case "_reqStatHistoryNo": return this._reqStatHistoryNo;
					case "_reqNo": return this._reqNo;
					case "_reqStatusNo": return this._reqStatusNo;
					case "_reqStatusDate": return this._reqStatusDate;
					case "_reqStatEmployeeID": return this._reqStatEmployeeID;
					case "_reqStatAssignedToID": return this._reqStatAssignedToID;
					case "_reqStatApprovalOption": return this._reqStatApprovalOption;
					case "_reqDetNo": return this._reqDetNo;
					case "_reqDetStatusNo": return this._reqDetStatusNo;
					case "_reqDetStatusReasonCode": return this._reqDetStatusReasonCode;
					case "_reqStatEmployeeName": return this._reqStatEmployeeName;
					case "_reqStatAssignedToName": return this._reqStatAssignedToName;
					default: throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
                // When loading, database nulls are skipped, so non-nullable fields keep their
                // defaults instead of failing on the cast.
                if (value == null && IsLoading) return;
				
                switch (memberName)
				{
					case "_reqStatHistoryNo": this._reqStatHistoryNo = (int)value; break;
					case "_reqNo": this._reqNo = (int)value; break;
					case "_reqStatusNo": this._reqStatusNo = (byte)value; break;
					case "_reqStatusDate": this._reqStatusDate = (DateTime)value; break;
					case "_reqStatEmployeeID": this._reqStatEmployeeID = (string)value; break;
					case "_reqStatAssignedToID": this._reqStatAssignedToID = (string)value; break;
					case "_reqStatApprovalOption": this._reqStatApprovalOption = (byte?)value; break;
					case "_reqDetNo": this._reqDetNo = (int?)value; break;
					case "_reqDetStatusNo": this._reqDetStatusNo = (byte?)value; break;
					case "_reqDetStatusReasonCode": this._reqDetStatusReasonCode = (string)value; break;
					case "_reqStatEmployeeName": this._reqStatEmployeeName = (string)value; break;
					case "_reqStatAssignedToName": this._reqStatAssignedToName = (string)value; break;
					// Every mapped member must appear in both switches, or loading or saving that
					// member throws.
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
		public int CompareTo(RequestStatusHistory other)
		{
			// The order is by the auto-assigned key, which follows insertion order rather than
			// ReqStatusDate. A null other throws.
			if (this._reqStatHistoryNo == other._reqStatHistoryNo)
				return 0;
			else if (this._reqStatHistoryNo > other._reqStatHistoryNo)
				return 1;
			else
				return -1;
		}
		#endregion
	}
}
