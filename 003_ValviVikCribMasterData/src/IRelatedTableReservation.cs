using Csla.Core;
using System.ComponentModel;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;
using Csla;
using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Security;
using Csla.Validation;
using ValviVik.CribMaster.Data.NameValueLists;

namespace ValviVik.CribMaster.Data
{
	#region Partial RelatedTable Class - ReservationHistory
	public partial class ReservationHistory
	{
		private static DependencyPropertyInfo<Reservation, int?> ReservationProperty =
			(DependencyPropertyInfo<Reservation, int?>)RegisterProperty<Reservation>(new DependencyPropertyInfo<Reservation, int?>("Reservation"));

		#region "Related Accessor: Reservation"
		/// <summary>
		/// Related Accessor is used to get a "Reservation" object that is 
		/// related/referenced to this object.
		/// </summary>
		/// <remarks>
		/// where table1.ReservationNo = table2.ReservationNo
		/// </remarks>
		public ValviVik.CribMaster.Data.Reservation Reservation
		{
			// Resolves the parent reservation through the shared ReservationNo.
			get { return GetDependencyProperty(ReservationProperty, ReservationNo); }
		}
		#endregion
	}
	#endregion

	#region Partial RelatedTable Class - ReservationDetail
	public partial class ReservationDetail
	{
        #region "Related Accessor: Reservation"
        /// <summary>
        /// Related Accessor is used to get a "Reservation" object that is
        /// related/referenced to this object.
        /// </summary>
        /// <remarks>
        /// where table1.ReservationNo = table2.ReservationNo
        /// </remarks>
        public ValviVik.CribMaster.Data.Reservation Reservation
        {
            get { return ReservationObject; }
        }
        #endregion

		#region Lightweight Lines
		/// <summary>
		/// Retrieve the associated Item
		/// </summary>
		public Item GetItem()
		{
			return Item.GetItem(ReservationItemNumber);
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string ItemDescription
		{
			// GetItem is called twice, so the item is looked up twice when it exists.
			get { return (GetItem() == null ? string.Empty : GetItem().ItemDescription); }
		}
		#endregion
	}
	#endregion
}
