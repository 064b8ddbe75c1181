/*
 * Registers the four child-list property descriptors that Reservation's list accessors pass to
 * GetRelatedChildList: details, history, transactions and work orders. Each registered name is
 * also the key used elsewhere, as in ReloadChildProperty and the "NP:" dependent-property name
 * built from ReservationDetailListProperty.Name.
 */
using Csla;
using Csla.WORMapper;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	public partial class Reservation
	{
		#region Related/Child Property Information
		/// <summary>
		/// The Name of this descriptor becomes the "NP:ReservationDetailList" rule dependency, so
		/// changing the registered string changes which property change reruns the
		/// ReservationStatus rules.
		/// </summary>
		private static Csla.PropertyInfo<WORMapperBusinessListBase<ValviVik.CribMaster.Data.ReservationDetail>> ReservationDetailListProperty = RegisterProperty<WORMapperBusinessListBase<ValviVik.CribMaster.Data.ReservationDetail>>(new PropertyInfo<WORMapperBusinessListBase<ValviVik.CribMaster.Data.ReservationDetail>>("ReservationDetailList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<ValviVik.CribMaster.Data.ReservationHistory>> ReservationHistoryListProperty = RegisterProperty<WORMapperBusinessListBase<ValviVik.CribMaster.Data.ReservationHistory>>(new PropertyInfo<WORMapperBusinessListBase<ValviVik.CribMaster.Data.ReservationHistory>>("ReservationHistoryList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<ValviVik.CribMaster.Data.TRANS>> TransactionListProperty = RegisterProperty<WORMapperBusinessListBase<ValviVik.CribMaster.Data.TRANS>>(new PropertyInfo<WORMapperBusinessListBase<ValviVik.CribMaster.Data.TRANS>>("TransactionList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<ValviVik.CribMaster.Data.WO>> WoListProperty = RegisterProperty<WORMapperBusinessListBase<ValviVik.CribMaster.Data.WO>>(new PropertyInfo<WORMapperBusinessListBase<ValviVik.CribMaster.Data.WO>>("WoList"));
		#endregion
	}
}
