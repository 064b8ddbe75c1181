using System;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Reservation statuses, read from the RESERVATIONSTATUS table.
    /// </summary>
    [Serializable()]
    public class ReservationStatusList : WORMapperNameValueListBase<byte, string, ReservationStatus, ReservationStatusList>
    {
        public ReservationStatusList()
        { }
    }
}
