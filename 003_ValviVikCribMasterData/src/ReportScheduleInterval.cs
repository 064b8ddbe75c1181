using System;
using System.ComponentModel;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Csla;

// ****************************************************** 
// Code for the ReportScheduleInterval class 
// ****************************************************** 

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Read-only lookup row for the schedule intervals of automatic report runs. Rows order by
	/// ReportScheduleIntervalNo.
	/// </summary>
	[Serializable]
	[System.ComponentModel.DataObject(true)]
	public class ReportScheduleInterval : PersistBase<ReportScheduleInterval>, Csla.WORMapper.INameValueBase<Int32, string>, IObjectHelper, IComparable<ReportScheduleInterval>
	{
		#region Properties
		
		// =======================================================
		// Public Constants
		// =======================================================
		public const int REPORTINTERVALONDEMAND = 0;
		/// <summary>
		/// These numbers are compared against stored interval numbers, so changing one alters how
		/// existing rows are read.
		/// </summary>
		public const int REPORTINTERVALONETIME = 1;
		public const int REPORTINTERVALCUSTOM = 2;
		public const int REPORTINTERVALDAILY = 3;
		public const int REPORTINTERVALWEEKDAY = 4;
		public const int REPORTINTERVALMONTHLY = 5;
		public const int REPORTINTERVALYEARLY = 6;
		public const int REPORTINTERVALSUNDAY = 7;
		public const int REPORTINTERVALMONDAY = 8;
		public const int REPORTINTERVALTUESDAY = 9;
		public const int REPORTINTERVALWEDNESDAY = 10;
		public const int REPORTINTERVALTHURSDAY = 11;
		public const int REPORTINTERVALFRIDAY = 12;
		public const int REPORTINTERVALSATURDAY = 13;
		public const int REPORTINTERVALSEMIMONTHLY = 14;
		public const int REPORTINTERVALHOURLY = 15;
		public const int REPORTINTERVALPLUS5MINS = 16;
		public const int REPORTINTERVALPLUS10MINS = 17;
		
		public const int CUSTOMDATERANGE_TYPE_BUDGETMONTH = 20;
		
		public const int CUSTOMDATERANGE_TYPE_HOLIDAY = 20;
		#endregion

		

		#region Members

		private Int32 _reportScheduleIntervalNo;
		private string _intervalDescription;

		#endregion

		#region INameValueBase Members
		/// <summary>
		///   Convenience method for returning a csla NameValuePair
		/// </summary>
		/// <returns>Csla.NameValueListBase.NameValuePair</returns>
		public Csla.NameValueListBase<int, string>.NameValuePair ToNameValuePair()
		{
			// The interval number is the pair's key and the description its text, so a bound list
			// shows descriptions and returns numbers.
			return new NameValueListBase<int, string>.NameValuePair(this._reportScheduleIntervalNo, this._intervalDescription);
		}
		#endregion
		
		#region Validation Rules

		/// <summary>
		/// adds the rule that determines if the column can be deleted, because of related tables
		/// </summary>
		private static void AddClassReferentialIntegrityRules()
		{
			
			// A ReportSchedule row whose ExecuteInterval refers to this interval blocks deletion
			// of the interval rather than cascading to it.
			IMPLEMENT_RELATEDTABLEEX("ReportSchedule", "ExecuteInterval", IntegrityRule.DRT_REQUIRED);
		}
		
		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		#endregion

		#region Authorization Rules

		#endregion

		#region Business Properties 

		/// <summary>
		///	 Private Getter / Setter for Property: ReportScheduleIntervalNo.
		///	<para>
		///	 Description:  (Alias: RepSchIntNo).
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
		///	Indexes: IDX_RepSchIntNo_ReportScheduleInterval.
		/// </para>
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		[DataObjectField(true, true)]
		public Int32 ReportScheduleIntervalNo
		{
			get
			{
				return this._reportScheduleIntervalNo;
			}
			internal set
			{
				// Assigning the value already held raises no change notifications and does not
				// mark the object dirty.
				if (this._reportScheduleIntervalNo != value)
				{
					// The field name is passed with the old value so the base class can record the
					// change under the mapped member.
					OnPropertyChanging("ReportScheduleIntervalNo", this._reportScheduleIntervalNo, "_reportScheduleIntervalNo");
					this._reportScheduleIntervalNo = value;     
					OnPropertyChanged("ReportScheduleIntervalNo");
				}
			}
		}

		/// <summary>
		///	 Private Getter / Setter for Property: IntervalDescription.
		///	<para>
		///	 Description:  (Alias: RepIntDesc).
		///	</para>
		/// <para>
		///	Data Type: String.
		/// </para>
		/// <para>
		///	Column Type: nvarchar
		/// </para>
		/// <para>
		///	Length: 30.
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
		///	Indexes: IDX_RepIntDesc_ReportScheduleInterval.
		/// </para>
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string IntervalDescription
		{
			get
			{
				return this._intervalDescription;
			}
			internal set
			{
				if (this._intervalDescription != value)
				{
					OnPropertyChanging("IntervalDescription", this._intervalDescription, "_intervalDescription");
					this._intervalDescription = value;     
					OnPropertyChanged("IntervalDescription");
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
		protected ReportScheduleInterval()
		{
		}

		/// <summary>
		///   Constructor for persistence operations only, used ONLY on server-side
		/// </summary>
		///   <param name="startTracking">Should this object start tracking updates. prevents large collections
		///   from building up during massive bulk updates.</param>
		public ReportScheduleInterval(bool startTracking) : base(startTracking)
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
			// Boxed Int32. Before a row is loaded it is 0, like any unset int.
			return this._reportScheduleIntervalNo;
		}
		
		protected override string GetPrimaryKeyMember() {
			// Must match a case in the IObjectHelper indexer, since the mapper reads and writes
			// the key through that name.
			return "_reportScheduleIntervalNo";
		}

		/// <summary>
		/// The mapper reads and writes fields through these member names. A new mapped field needs
		/// a case in both get and set, or the default branch throws.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_reportScheduleIntervalNo": 
						return this._reportScheduleIntervalNo;
					case "_intervalDescription": 
						return this._intervalDescription;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A null from the database is skipped while loading, so the field keeps its
				// default: 0 for the number, null for the text.
				if ((value == null) && IsLoading)
					return;
				switch (memberName)
				{
					case "_reportScheduleIntervalNo": 
						// Outside loading, a null value fails this unboxing cast.
						this._reportScheduleIntervalNo = (Int32) value;
						break;
					case "_intervalDescription": 
						this._intervalDescription = (string) value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#region comparison

		/// <summary>
		/// Explicit comparisons avoid the overflow a subtraction could hit near Int32.MinValue or
		/// MaxValue. A null other throws.
		/// </summary>
		public int CompareTo(ReportScheduleInterval other)
		{
			if (_reportScheduleIntervalNo == other._reportScheduleIntervalNo)
			{
				return 0;
			}
			if (_reportScheduleIntervalNo > other._reportScheduleIntervalNo)
			{
				return 1;
			}
			return -1;
		}
		#endregion

	}
}
