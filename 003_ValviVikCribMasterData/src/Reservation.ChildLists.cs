namespace ValviVik.CribMaster.Data
{
	public partial class Reservation
	{
		#region Child/Related Accessors
		/// <summary>
		/// Gets the list of ReservationDetail that are related/referenced 
		/// to this object.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public Csla.WORMapper.WORMapperBusinessListBase<ValviVik.CribMaster.Data.ReservationDetail> ReservationDetailList
		{
			// Child lists are resolved through the registered property infos in the internal part
			// of this class.
			get { return GetRelatedChildList<ReservationDetail>(ReservationDetailListProperty); }
		}
		/// <summary>
		/// Gets the list of ReservationHistory that are related/referenced 
		/// to this object.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.Browsable(false)]
		public Csla.WORMapper.WORMapperBusinessListBase<ValviVik.CribMaster.Data.ReservationHistory> ReservationHistoryList
		{
			get { return GetRelatedChildList<ReservationHistory>(ReservationHistoryListProperty); }
		}
		/// <summary>
		/// Gets the list of TRANS that are related/referenced 
		/// to this object.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.ReadOnly(true)]
		public Csla.WORMapper.WORMapperBusinessListBase<ValviVik.CribMaster.Data.TRANS> TransactionList
		{
			get { return GetRelatedChildList<TRANS>(TransactionListProperty); }
		}
		/// <summary>
		/// Gets the list of WO that are related/referenced 
		/// to this object.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.Browsable(false)]
		public Csla.WORMapper.WORMapperBusinessListBase<ValviVik.CribMaster.Data.WO> WoList
		{
			get { return GetRelatedChildList<WO>(WoListProperty); }
		}

		#endregion
	}
}
