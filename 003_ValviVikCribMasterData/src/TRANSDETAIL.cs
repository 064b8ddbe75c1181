/*
 * Defines a persisted detail record that attaches a reason code and a comment to an already saved
 * TRANS. The two CreateAndSave overloads form one path: the reason-code overload turns the code
 * into its description and forwards it to the comment overload. That overload copies the date,
 * employee and number from the TRANS, adds an optional timing line to the comment, and saves
 * through the caller's TransactionContext. Public setters raise change notifications. The mapper
 * reads and writes raw fields through the string-keyed indexer, so the field names used there must
 * match GetPrimaryKeyMember.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Wilson.ORMapper;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Core;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// This class uses the Wilson ORMapper framework.
	/// 
	/// The table that keeps record of any comments and reasons generated
	/// by a command
	/// </summary>
	[Serializable]
    [DataObject(true)]
    public class TRANSDETAIL : PersistBase<TRANSDETAIL>,
					IObjectHelper, System.IComparable<TRANSDETAIL>
	{

		#region CreateAndSave Methods
		/// <summary>
		/// Creates a transaction detail without having to fill in all the details
		/// </summary>
		/// <param name="reasonCode">Will generate a comment based on the reason code's description</param>
		public static TRANSDETAIL CreateAndSave(TransactionContext context, TRANS TR, string reasonCode, TimeSpan? timeSpan = default)
		{
			// Looks up the reason's description by its code and uses it as the comment text;
			// everything else happens in the overload below.
			string reasonDescription = TransReason.GetField<string>("TransReasonDescription", reasonCode);
			return CreateAndSave(context, TR, reasonCode, reasonDescription, timeSpan);
		}

		/// <summary>
		/// Creates a transaction detail without having to fill in all the details
		/// </summary>
		public static TRANSDETAIL CreateAndSave(TransactionContext context, TRANS TR, string reasonCode, string comment, TimeSpan? timeSpan = default)
		{
			// The detail stores TR.Transnumber, so the TRANS must already be persisted; a new
			// TRANS throws before any detail object is made.
			if (TR.IsNew) throw new InvalidOperationException("TRANS object must be saved first");

			// The date and employee assigned next replace whatever the new object received at
			// creation, so a detail made here carries its TRANS's values.
			TRANSDETAIL ret = TRANSDETAIL.Create();
			ret.TransDetailDate = TR.Transdate;
			ret.TransDetailEmployeeID = TR.Employee;
			ret.TransNo = TR.Transnumber;
			ret.TransReasonCode = reasonCode;
			// Example: a time span of 95.6 seconds gives "Check-list completed in 96 seconds\n\r"
			// followed by the comment, because the "0" format rounds to whole seconds; a null
			// comment leaves just the prefix.
			if(timeSpan != null)
				comment = $"Check-list completed in {timeSpan.Value.TotalSeconds:0} seconds\n\r" + comment;
			ret.TransComment = comment;
			// Saves under the caller's TransactionContext and returns the same instance it saved.
			ret.Update(context);
			return ret;
		}
				
		#endregion

		#region Fields - for use by generated fields

		/// <summary>
		/// Built lazily by EmployeeName and cached for later reads.
		/// </summary>
		LightWeightDescription<EMPLOYEE> _employeeName = null;
        private int _transDetailNo = default(int);
        private int _transNo = default(int);
        private string _transComment = default(string);
        private DateTime? _transDetailDate = default(DateTime?);
        private string _transDetailEmployeeID = default(string);
        private string _transReasonCode = default(string);
		private string _confirmationNumber = default(string);
		#endregion

		#region Properties - for use by generated fields
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public string EmployeeName
		{
			get
			{
				// The lookup helper is created on first read only, but the current
				// _transDetailEmployeeID is passed on every read, so a changed employee ID takes
				// effect.
				if (_employeeName == null)
					_employeeName = new LightWeightDescription<EMPLOYEE>("Name");
				return _employeeName.GetDescription(_transDetailEmployeeID);
			}
		}

		/// <summary>
		/// Marks TransDetailNo as the primary key and an identity column for data binding.
		/// </summary>
		[DataObjectField(true, true)]
		[ReadOnly(true)]
		public int TransDetailNo
        {
            get { return _transDetailNo;}
			// Each setter skips unchanged values, then raises OnPropertyChanging with the old
			// value and backing-field name, assigns, and raises OnPropertyChanged; internal
			// setters restrict assignment to this assembly.
			internal set
			{
				if (_transDetailNo != value)
				{
					OnPropertyChanging("TransDetailNo", _transDetailNo, "_transDetailNo");
					_transDetailNo = value;
					OnPropertyChanged("TransDetailNo");
				}
			}
        }

        [ReadOnly(true)]
        public int TransNo
        {
            get { return _transNo;}
			internal set
			{
				if (_transNo != value)
				{
					OnPropertyChanging("TransNo", _transNo, "_transNo");
					_transNo = value;
					OnPropertyChanged("TransNo");
				}
			}
        }

        public string TransComment
        {
            get { return _transComment;}
			set
			{
				if (_transComment != value)
				{
					OnPropertyChanging("TransComment", _transComment, "_transComment");
					_transComment = value;
					OnPropertyChanged("TransComment");
				}
			}
        }

        [ReadOnly(true)]
        public DateTime? TransDetailDate
        {
            get { return _transDetailDate;}
			internal set
			{
				// Null-aware comparison: null to a value, or a value to null, counts as a change;
				// two nulls do not; two values change only when they differ.
				if ((_transDetailDate.HasValue != value.HasValue) || 
					(_transDetailDate.HasValue && _transDetailDate.GetValueOrDefault() != value.GetValueOrDefault()))
				{
					OnPropertyChanging("TransDetailDate", _transDetailDate, "_transDetailDate");
					_transDetailDate = value;
					// Utilities.StripMilliseconds runs on the stored value after assignment, while
					// the change test above compares against the raw incoming value.
					Utilities.StripMilliseconds(ref _transDetailDate);
					OnPropertyChanged("TransDetailDate");
				}
			}
        }

        [ReadOnly(true)]
        public string TransDetailEmployeeID
        {
            get { return _transDetailEmployeeID;}
			internal set
			{
				if (_transDetailEmployeeID != value)
				{
					OnPropertyChanging("TransDetailEmployeeID", _transDetailEmployeeID, "_transDetailEmployeeID");
					_transDetailEmployeeID = value;
					OnPropertyChanged("TransDetailEmployeeID");
				}
			}
        }

        public string TransReasonCode
        {
            get { return _transReasonCode;}
			set
			{
				if (_transReasonCode != value)
				{
					OnPropertyChanging("TransReasonCode", _transReasonCode, "_transReasonCode");
					_transReasonCode = value;
					OnPropertyChanged("TransReasonCode");
				}
			}
        }

		public string ConfirmationNumber
		{
			get { return _confirmationNumber; }
			set
			{
				if (_confirmationNumber != value)
				{
					OnPropertyChanging("ConfirmationNumber", _confirmationNumber, "_confirmationNumber");
					_confirmationNumber = value;
					OnPropertyChanged("ConfirmationNumber");
				}
			}
		}
		#endregion

		#region Constructors
		protected TRANSDETAIL() { }

		public TRANSDETAIL(bool startTracking) : base(startTracking) { }

		#endregion

		#region Methods
		protected override void CopyStateComplete()
		{
			base.CopyStateComplete();    
		}

		/// <summary>
		/// Stamps the current user and current time on a new record; CreateAndSave later overwrites
		/// both with the TRANS's values.
		/// </summary>
		protected override void DataPortal_Create()
		{
			base.DataPortal_Create();
			TransDetailEmployeeID = EMPLOYEE.GetCurrentUserId();
			TransDetailDate = DateTimeHelper.CurrentTime;
		}

		/// <summary>
		/// Must agree with GetPrimaryKeyMember below; both refer to _transDetailNo.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return _transDetailNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_transDetailNo";
		}

		#endregion

		#region IObjectHelper Members

		/// <summary>
		/// Gives the mapper direct access to the fields by name, bypassing the notifications and
		/// millisecond stripping in the setters; an unknown name throws in both get and set.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_transDetailNo": return _transDetailNo;
					case "_transNo": return _transNo;
					case "_transComment": return _transComment;
					case "_transDetailDate": return _transDetailDate;
					case "_transDetailEmployeeID": return _transDetailEmployeeID;
					case "_transReasonCode": return _transReasonCode;
					case "_confirmationNumber": return _confirmationNumber;
					default: throw new Exception(string.Format("Mapping: "
						+ "IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// While loading, a null from the mapper leaves the field at its current value;
				// outside loading, null reaches the casts, and the int cases need a non-null
				// value.
				if (value == null && IsLoading)
					return;

				switch (memberName)
				{
					case "_transDetailNo": _transDetailNo = (int)value; break;
					case "_transNo": _transNo = (int)value; break;
					case "_transComment": _transComment = (string)value; break;
					case "_transDetailDate": _transDetailDate = (DateTime?)value; break;
					case "_transDetailEmployeeID": _transDetailEmployeeID = (string)value; break;
					case "_transReasonCode": _transReasonCode = (string)value; break;
					case "_confirmationNumber": _confirmationNumber = (string)value; break;
					default: throw new Exception(string.Format("Mapping: "
						+ "IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<TRANSDETAIL> Members

		/// <summary>
		/// Orders details by their number; for example, detail 5 compared with detail 9 returns -1.
		/// </summary>
		public int CompareTo(TRANSDETAIL other)
		{
			if (_transDetailNo == other._transDetailNo) return 0;
			else if (_transDetailNo > other._transDetailNo) return 1;
			else return -1;
		}

		#endregion
	}
}
