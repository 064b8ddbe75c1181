/*
 * Gives the object mapper name-based access to Reservation's backing fields and identifies its
 * primary key. The mapper reads and writes fields through the IObjectHelper indexer using "_field"
 * strings. GetPrimaryKeyMember returns the same kind of string, and the property setters pass
 * these names to OnPropertyChanging, so the three must stay in step. Names the indexer does not
 * list fall through to the base class helpers.
 */
using System;
using Csla;
using Wilson.ORMapper;
using Csla.WORMapper;
using ValviVik.CribMaster.Data.Security;

namespace ValviVik.CribMaster.Data
{
	#pragma warning disable 1591
	public partial class Reservation
	{
		#region Constructors
		/// <summary>
		/// The parameterless constructor is not public, so outside code builds instances through
		/// the other constructor or the base class.
		/// </summary>
		protected Reservation()
		{
		}

		/// <summary>
		/// Forwards the flag unchanged to the base constructor.
		/// </summary>
		public Reservation(bool startTracking)
			: base(startTracking)
		{
		}
		#endregion

		#region Business Methods
		/// <summary>
		/// Returns the int key boxed; a reservation whose number has not been set reports the
		/// default 0.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return _reservationNo;
		}

		/// <summary>
		/// Must match the indexer's case label for the key field, because the mapper looks the
		/// member up by this string.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_reservationNo";
		}
		#endregion

		#region IObjectHelper Members
		object IObjectHelper.this[string memberName]
		{
			get
			{
				// Each case returns the field boxed; a nullable field with no value comes back as
				// null.
				switch (memberName)
				{
					case "_reservationNo": return _reservationNo;
					case "_createdByEmployee": return _createdByEmployee;
					case "_reservedForEmployee": return _reservedForEmployee;
					case "_approvedByEmployee": return _approvedByEmployee;
					case "_dateCreated": return _dateCreated;
					case "_dateRequired": return _dateRequired;
					case "_reservationType": return _reservationType;
					case "_reservationStatus": return _reservationStatus;
					case "_reservationUser1": return _reservationUser1;
					case "_reservationUser3": return _reservationUser3;
					case "_reservationUser2": return _reservationUser2;
					case "_reservationUser4": return _reservationUser4;
					case "_reservationUser5": return _reservationUser5;
					case "_reservationUser6": return _reservationUser6;
					case "_reservationWONo": return _reservationWONo;
					case "_reservationPriority": return _reservationPriority;
					case "_reservationComments": return _reservationComments;
					case "_reservationSpecialInstructions": return _reservationSpecialInstructions;
					case "_reservationWOCreateOption": return _reservationWOCreateOption;
					case "_reservationOrderOption": return _reservationOrderOption;
					case "_reservationWODefScheduleNo": return _reservationWODefScheduleNo;
					case "_expirationDate": return _expirationDate;
					case "_externalID": return _externalID;
					case "_externalSyncDate": return _externalSyncDate;
					case "_reservationStatusDate": return _reservationStatusDate;
					case "_reservedForEmployeeName": return _reservedForEmployeeName;
					default: return IObjectHelperUnknownGet(memberName);
				}
			}
			set
			{
				// While loading, a null value is skipped, so the field keeps its current value and
				// null never reaches the non-nullable casts such as (int) and (DateTime) below.
				if (value == null && IsLoading)
					return;
				switch (memberName)
				{
					// These casts unbox exactly, so the value must already have the field's type:
					// an Int64 for _reservationNo throws InvalidCastException. Outside loading, a
					// null for a non-nullable field throws NullReferenceException.
					case "_reservationNo": _reservationNo = (int)value; break;
					case "_createdByEmployee": _createdByEmployee = (string)value; break;
					case "_reservedForEmployee": _reservedForEmployee = (string)value; break;
					case "_approvedByEmployee": _approvedByEmployee = (string)value; break;
					case "_dateCreated": _dateCreated = (DateTime)value; break;
					case "_dateRequired": _dateRequired = (DateTime)value; break;
					case "_reservationType": _reservationType = (byte?)value; break;
					case "_reservationStatus": _reservationStatus = (byte)value; break;
					case "_reservationUser1": _reservationUser1 = (string)value; break;
					case "_reservationUser3": _reservationUser3 = (string)value; break;
					case "_reservationUser2": _reservationUser2 = (string)value; break;
					case "_reservationUser4": _reservationUser4 = (string)value; break;
					case "_reservationUser5": _reservationUser5 = (string)value; break;
					case "_reservationUser6": _reservationUser6 = (string)value; break;
					case "_reservationWONo": _reservationWONo = (int?)value; break;
					case "_reservationPriority": _reservationPriority = (byte?)value; break;
					case "_reservationComments": _reservationComments = (string)value; break;
					case "_reservationSpecialInstructions": _reservationSpecialInstructions = (string)value; break;
					case "_reservationWOCreateOption": _reservationWOCreateOption = (byte?)value; break;
					case "_reservationOrderOption": _reservationOrderOption = (byte?)value; break;
					case "_reservationWODefScheduleNo": _reservationWODefScheduleNo = (int?)value; break;
					case "_expirationDate": _expirationDate = (DateTime?)value; break;
					case "_externalID": _externalID = (string)value; break;
					case "_externalSyncDate": _externalSyncDate = (DateTime?)value; break;
					case "_reservationStatusDate": _reservationStatusDate = (DateTime?)value; break;
					case "_reservedForEmployeeName": _reservedForEmployeeName = (string)value; break;
					// Names not listed here go to IObjectHelperUnknownSet with the raw value.
					default: IObjectHelperUnknownSet(memberName, value); break;
				}
			}
		}
		#endregion
    }
    #pragma warning restore 1591

}
