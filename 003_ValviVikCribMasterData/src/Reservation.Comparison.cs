/*
 * Orders reservations by reservation number alone, so sorting a list of them gives ascending
 * ReservationNo.
 */
using System;
using Csla;
using System.Linq.Expressions;
using Csla.Core;
using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Validation;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.NameValueLists;

namespace ValviVik.CribMaster.Data
{
	public partial class Reservation : IComparable<Reservation>
	{
		#region IComparable<Reservation> Members

		/// <summary>
		/// Reads the other object's private field directly, so other must not be null. Example: 5
		/// against 9 gives -1, and 9 against 5 gives 1.
		/// </summary>
		public int CompareTo(ValviVik.CribMaster.Data.Reservation other)
		{
			int iRet;
			if (this._reservationNo == other._reservationNo)
				iRet = 0;
			else if (this._reservationNo > other._reservationNo)
				iRet = 1;
			else
				iRet = -1;
			return iRet;
		}

		#endregion
	}
}
