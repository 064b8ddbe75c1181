/*
 * Holds Reservation's column-backed fields and the properties over them. Every setter follows one
 * sequence: skip if the new value equals the old, call OnPropertyChanging with the old value and
 * the backing field name, store, then raise OnPropertyChanged. Change tracking therefore sees the
 * original value before it is overwritten. Date setters pass the stored value through
 * StripMilliseconds. The ReservedForEmployee and ReservationStatus setters go on to hooks in the
 * main Reservation file, which load employee data and maintain the approver and status date.
 */
using System;

namespace ValviVik.CribMaster.Data
{
	public partial class Reservation
	{
		#region Fields
		/// <summary>
		/// Field names match the string keys used by the mapping indexer and by OnPropertyChanging,
		/// so renaming one means updating both places.
		/// </summary>
		private int _reservationNo;
		private string _createdByEmployee;
		private string _reservedForEmployee;
		private string _approvedByEmployee;
		private DateTime _dateCreated;
		private DateTime _dateRequired;
		/// <summary>
		/// Nullable fields can hold a database null; the key, the status and the created and
		/// required dates cannot.
		/// </summary>
		private byte? _reservationType;
		private byte _reservationStatus;
		private string _reservationUser1;
		private string _reservationUser3;
		private string _reservationUser2;
		private string _reservationUser4;
		private string _reservationUser5;
		private string _reservationUser6;
		private int? _reservationWONo;
		private byte? _reservationPriority;
		private string _reservationComments;
		private string _reservationSpecialInstructions;
		private byte? _reservationWOCreateOption;
		private byte? _reservationOrderOption;
		private int? _reservationWODefScheduleNo;
		private DateTime? _expirationDate;
		private string _externalID;
		private DateTime? _externalSyncDate;
		private DateTime? _reservationStatusDate;
		/// <summary>
		/// Has no setter of its own: it is filled by the employee lookup when ReservedForEmployee
		/// changes, or by the mapper when the record loads.
		/// </summary>
		private string _reservedForEmployeeName;
		#endregion

		#region Properties
		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.DataObjectField(true, true)]
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("No.", 0)]
		public int ReservationNo
		{
			get { return this._reservationNo; }
			// Internal setter: only code in this assembly can renumber a reservation. The ReadOnly
			// attribute also marks it read-only to designers.
			internal set
			{
				if (!this._reservationNo.Equals(value))
				{
					// OnPropertyChanging runs before the store, so the old value and the field
					// name are recorded while they are still intact.
					this.OnPropertyChanging("ReservationNo", this._reservationNo, "_reservationNo");
					this._reservationNo = value;
					OnPropertyChanged("ReservationNo");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("Created By", 8)]
		public string CreatedByEmployee
		{
			get { return this._createdByEmployee; }
			set
			{
				// String != compares contents, so a new string with equal text is not a change,
				// while null and empty count as different values.
				if (this._createdByEmployee != value)
				{
					this.OnPropertyChanging("CreatedByEmployee", this._createdByEmployee, "_createdByEmployee");
					this._createdByEmployee = value;
					OnPropertyChanged("CreatedByEmployee");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("Reserved For", 3)]
		public string ReservedForEmployee
		{
			get { return this._reservedForEmployee; }
			set
			{
				if (this._reservedForEmployee != value)
				{
					this.OnPropertyChanging("ReservedForEmployee", this._reservedForEmployee, "_reservedForEmployee");
					this._reservedForEmployee = value;
					OnPropertyChanged("ReservedForEmployee");
					// The hook runs after the store and the change event, so the employee lookup
					// reads the new id from _reservedForEmployee.
					this.OnReservedForEmployeeChanged();
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("Approved By", 7)]
		public string ApprovedByEmployee
		{
			get { return this._approvedByEmployee; }
			set
			{
				if (this._approvedByEmployee != value)
				{
					this.OnPropertyChanging("ApprovedByEmployee", this._approvedByEmployee, "_approvedByEmployee");
					this._approvedByEmployee = value;
					OnPropertyChanged("ApprovedByEmployee");
				}
			}
		}
		[System.ComponentModel.ReadOnly(true)]
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("Created", 9)]
		public DateTime DateCreated
		{
			get { return this._dateCreated; }
			// Settable only within this assembly; DataPortal_Create and CreateLike assign it.
			internal set
			{
				if (!this._dateCreated.Equals(value))
				{
					this.OnPropertyChanging("DateCreated", this._dateCreated, "_dateCreated");
					this._dateCreated = value;
					// Milliseconds are stripped after the equality check. A value that differs
					// only in milliseconds therefore still raises both events, even when the
					// stored value ends up the same.
					Util.Utilities.StripMilliseconds(ref _dateCreated);
					OnPropertyChanged("DateCreated");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("Required", 10)]
		public DateTime DateRequired
		{
			get { return this._dateRequired; }
			set
			{
				// The check compares the incoming, unstripped value against the stored, stripped
				// one.
				if (!this._dateRequired.Equals(value))
				{
					this.OnPropertyChanging("DateRequired", this._dateRequired, "_dateRequired");
					this._dateRequired = value;
					Util.Utilities.StripMilliseconds(ref _dateRequired);
					OnPropertyChanged("DateRequired");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("Type", 6)]
		public byte? ReservationType
		{
			get { return this._reservationType; }
			set
			{
				// Nullable Equals treats two nulls as equal, and null and 0 as different, so
				// clearing a type that is 0 is a change.
				if (!this._reservationType.Equals(value))
				{
					this.OnPropertyChanging("ReservationType", this._reservationType, "_reservationType");
					this._reservationType = value;
					OnPropertyChanged("ReservationType");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("Status", 1)]
		public byte ReservationStatus
		{
			get { return this._reservationStatus; }
			set
			{
				if (!this._reservationStatus.Equals(value))
				{
					this.OnPropertyChanging("ReservationStatus", this._reservationStatus, "_reservationStatus");
					this._reservationStatus = value;
					OnPropertyChanged("ReservationStatus");
					// OnStatusChanged runs only after the new status is stored, because it
					// inspects the status field. It may in turn set ApprovedByEmployee and
					// ReservationStatusDate.
					this.OnStatusChanged();
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("User1", 13)]
		public string ReservationUser1
		{
			get { return this._reservationUser1; }
			set
			{
				if (this._reservationUser1 != value)
				{
					this.OnPropertyChanging("ReservationUser1", this._reservationUser1, "_reservationUser1");
					this._reservationUser1 = value;
					OnPropertyChanged("ReservationUser1");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("User3", 15)]
		public string ReservationUser3
		{
			get { return this._reservationUser3; }
			set
			{
				if (this._reservationUser3 != value)
				{
					this.OnPropertyChanging("ReservationUser3", this._reservationUser3, "_reservationUser3");
					this._reservationUser3 = value;
					OnPropertyChanged("ReservationUser3");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("User2", 14)]
		public string ReservationUser2
		{
			get { return this._reservationUser2; }
			set
			{
				if (this._reservationUser2 != value)
				{
					this.OnPropertyChanging("ReservationUser2", this._reservationUser2, "_reservationUser2");
					this._reservationUser2 = value;
					OnPropertyChanged("ReservationUser2");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("User4", 16)]
		public string ReservationUser4
		{
			get { return this._reservationUser4; }
			set
			{
				if (this._reservationUser4 != value)
				{
					this.OnPropertyChanging("ReservationUser4", this._reservationUser4, "_reservationUser4");
					this._reservationUser4 = value;
					OnPropertyChanged("ReservationUser4");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("User5", 17)]
		public string ReservationUser5
		{
			get { return this._reservationUser5; }
			set
			{
				if (this._reservationUser5 != value)
				{
					this.OnPropertyChanging("ReservationUser5", this._reservationUser5, "_reservationUser5");
					this._reservationUser5 = value;
					OnPropertyChanged("ReservationUser5");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("User6", 18)]
		public string ReservationUser6
		{
			get { return this._reservationUser6; }
			set
			{
				if (this._reservationUser6 != value)
				{
					this.OnPropertyChanging("ReservationUser6", this._reservationUser6, "_reservationUser6");
					this._reservationUser6 = value;
					OnPropertyChanged("ReservationUser6");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("WO No.", 19)]
		[System.ComponentModel.ReadOnly(true)]
		public int? ReservationWONo
		{
			get { return this._reservationWONo; }
			// Set only by code in this assembly; GetWO treats both null and 0 as no work order.
			internal set
			{
				if (!this._reservationWONo.Equals(value))
				{
					this.OnPropertyChanging("ReservationWONo", this._reservationWONo, "_reservationWONo");
					this._reservationWONo = value;
					OnPropertyChanged("ReservationWONo");
				}
			}
		}
		/// <summary>
		/// Null is a distinct value here: Equals treats null and 0 as different priorities.
		/// </summary>
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("Priority", 11)]
		public byte? ReservationPriority
		{
			get { return this._reservationPriority; }
			set
			{
				if (!this._reservationPriority.Equals(value))
				{
					this.OnPropertyChanging("ReservationPriority", this._reservationPriority, "_reservationPriority");
					this._reservationPriority = value;
					OnPropertyChanged("ReservationPriority");
				}
			}
		}
		public string ReservationComments
		{
			get { return this._reservationComments; }
			set
			{
				if (this._reservationComments != value)
				{
					this.OnPropertyChanging("ReservationComments", this._reservationComments, "_reservationComments");
					this._reservationComments = value;
					OnPropertyChanged("ReservationComments");
				}
			}
		}
		public string ReservationSpecialInstructions
		{
			get { return this._reservationSpecialInstructions; }
			set
			{
				if (this._reservationSpecialInstructions != value)
				{
					this.OnPropertyChanging("ReservationSpecialInstructions", this._reservationSpecialInstructions, "_reservationSpecialInstructions");
					this._reservationSpecialInstructions = value;
					OnPropertyChanged("ReservationSpecialInstructions");
				}
			}
		}
		public byte? ReservationWOCreateOption
		{
			get { return this._reservationWOCreateOption; }
			set
			{
				if (!this._reservationWOCreateOption.Equals(value))
				{
					this.OnPropertyChanging("ReservationWOCreateOption", this._reservationWOCreateOption, "_reservationWOCreateOption");
					this._reservationWOCreateOption = value;
					OnPropertyChanged("ReservationWOCreateOption");
				}
			}
		}
		/// <summary>
		/// This is the raw code read by the OrderOption accessor: null or 0 reads as Default, 1 as
		/// Additional, 2 as Minimum and any other code as None.
		/// </summary>
		public byte? ReservationOrderOption
		{
			get { return this._reservationOrderOption; }
			set
			{
				if (!this._reservationOrderOption.Equals(value))
				{
					this.OnPropertyChanging("ReservationOrderOption", this._reservationOrderOption, "_reservationOrderOption");
					this._reservationOrderOption = value;
					OnPropertyChanged("ReservationOrderOption");
				}
			}
		}
		[System.ComponentModel.ReadOnly(true)]
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("Schedule No.", 20)]
		public int? ReservationWODefScheduleNo
		{
			get { return this._reservationWODefScheduleNo; }
			// Set only within this assembly; GetWOSchedule treats both null and 0 as no schedule.
			internal set
			{
				if (!this._reservationWODefScheduleNo.Equals(value))
				{
					this.OnPropertyChanging("ReservationWODefScheduleNo", this._reservationWODefScheduleNo, "_reservationWODefScheduleNo");
					this._reservationWODefScheduleNo = value;
					OnPropertyChanged("ReservationWODefScheduleNo");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("Expiration Date", 12)]
		public DateTime? ExpirationDate
		{
			get { return this._expirationDate; }
			set
			{
				if (!this._expirationDate.Equals(value))
				{
					this.OnPropertyChanging("ExpirationDate", this._expirationDate, "_expirationDate");
					this._expirationDate = value;
					// A null expiration date is passed to the nullable overload of
					// StripMilliseconds as well.
					Util.Utilities.StripMilliseconds(ref _expirationDate);
					OnPropertyChanged("ExpirationDate");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("External ID#", 21)]
		[System.ComponentModel.ReadOnly(true)]
		public string ExternalID
		{
			get { return this._externalID; }
			// Assignable only within this assembly, and shown read-only in designers.
			internal set
			{
				if (this._externalID != value)
				{
					this.OnPropertyChanging("ExternalID", this._externalID, "_externalID");
					this._externalID = value;
					OnPropertyChanged("ExternalID");
				}
			}
		}
		[System.ComponentModel.ReadOnly(true)]
		public DateTime? ExternalSyncDate
		{
			get { return this._externalSyncDate; }
			internal set
			{
				if (!this._externalSyncDate.Equals(value))
				{
					this.OnPropertyChanging("ExternalSyncDate", this._externalSyncDate, "_externalSyncDate");
					this._externalSyncDate = value;
					// As with the other dates, stripping happens after the change check.
					Util.Utilities.StripMilliseconds(ref _externalSyncDate);
					OnPropertyChanged("ExternalSyncDate");
				}
			}
		}
		[System.ComponentModel.ReadOnly(true)]
		public DateTime? ReservationStatusDate
		{
			get { return this._reservationStatusDate; }
			internal set
			{
				if (!this._reservationStatusDate.Equals(value))
				{
					this.OnPropertyChanging("ReservationStatusDate", this._reservationStatusDate, "_reservationStatusDate");
					this._reservationStatusDate = value;
					// OnStatusChanged sets this to the current time when the status field is
					// dirty; otherwise it restores it from the dirty-field value.
					Util.Utilities.StripMilliseconds(ref _reservationStatusDate);
					OnPropertyChanged("ReservationStatusDate");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumnAttribute("Name", 4)]
		public string ReservedForEmployeeName
		{
			// Read-only to callers; it reflects the last successful employee lookup or the loaded
			// column.
			get { return this._reservedForEmployeeName; }
		}
		#endregion
	}
}
