using Csla;

namespace ValviVik.CribMaster.Data
{
	public partial class Reservation
	{
		#region Nested Types
		/// <summary>
        /// Allowable values for the ReservationType field.
        /// </summary>
        public enum ReservationTypes
        {
            /// <summary>
            /// Regular Reservation
            /// </summary>
            Regular = 0,

            /// <summary>
            /// Reservation created from a WalkIn
            /// </summary>
            WalkIn = 1,

            /// <summary>
            /// Reservation created by the system.
            /// </summary>
            System,

            /// <summary>
            /// Reservations sent from the broker.
            /// </summary>
            Broker
        }
		#endregion
	}
}
