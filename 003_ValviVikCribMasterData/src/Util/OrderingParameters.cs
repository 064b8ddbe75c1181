/*
 * Sums the nullable ordering overrides of one or more STATION rows and writes the totals onto a
 * station. An instance starts with all eight fields null. Each AddFrom call adds a station's value
 * only for fields where that station has one, so a field stays null until some station supplies
 * it. CopyTo then writes all eight fields, nulls included, onto the target.
 * ClearOrderingParameters is static and nulls the same eight fields on a station without touching
 * any instance.
 */
namespace ValviVik.CribMaster.Data.Util
{
    internal class OrderingParameters
    {
        #region Overridable Properties
        /// <summary>
        /// These fields are private, so the totals leave the object only through CopyTo. Null here
        /// means no added station supplied that value.
        /// </summary>
        private int? OverrideAvgLeadTime { get; set; }
        private int? OverrideMaxLeadTime { get; set; }
        private int? OverrideMonthlyUsage { get; set; }
        private int? OverrideOrderPoint { get; set; }
        private int? OverrideOrderQuantity { get; set; }
        private int? OverrideSafetyStock { get; set; }
        private int? OverrideExcessFloor { get; set; }
        private int? CriticalPoint { get; set; }
        #endregion

        public OrderingParameters()
        {
            Clear();
        }

        /// <summary>
        /// this() runs Clear first, so the given station's values are added to a null state.
        /// </summary>
        public OrderingParameters(STATION pStation) : this()
        {
            AddFrom(pStation);
        }


        #region Unison Only methods
        public void AddFrom(STATION pStation)
        {
            // Each line follows the same pattern, using OverrideOrderPoint as an example. Start
            // null; a station with 10 makes it 10, a station with null leaves it at 10, and a
            // station with 5 makes it 15.
            if(pStation.OverrideAvgLeadTime.HasValue) this.OverrideAvgLeadTime = this.OverrideAvgLeadTime.GetValueOrDefault(0) + pStation.OverrideAvgLeadTime.GetValueOrDefault(0);
            if(pStation.OverrideMaxLeadTime.HasValue) this.OverrideMaxLeadTime = this.OverrideMaxLeadTime.GetValueOrDefault(0) + pStation.OverrideMaxLeadTime.GetValueOrDefault(0);
            if(pStation.OverrideMonthlyUsage.HasValue) this.OverrideMonthlyUsage = this.OverrideMonthlyUsage.GetValueOrDefault(0) + pStation.OverrideMonthlyUsage.GetValueOrDefault(0);
            if(pStation.OverrideOrderPoint.HasValue) this.OverrideOrderPoint = this.OverrideOrderPoint.GetValueOrDefault(0) + pStation.OverrideOrderPoint.GetValueOrDefault(0);
            if(pStation.OverrideOrderQuantity.HasValue) this.OverrideOrderQuantity = this.OverrideOrderQuantity.GetValueOrDefault(0) + pStation.OverrideOrderQuantity.GetValueOrDefault(0);
            if(pStation.OverrideSafetyStock.HasValue) this.OverrideSafetyStock = this.OverrideSafetyStock.GetValueOrDefault(0) + pStation.OverrideSafetyStock.GetValueOrDefault(0);
            if(pStation.OverrideExcessFloor.HasValue) this.OverrideExcessFloor = this.OverrideExcessFloor.GetValueOrDefault(0) + pStation.OverrideExcessFloor.GetValueOrDefault(0);
            if(pStation.CriticalPoint.HasValue) this.CriticalPoint = this.CriticalPoint.GetValueOrDefault(0) + pStation.CriticalPoint.GetValueOrDefault(0);
        }

        private void Clear()
        {
            OverrideAvgLeadTime = null;
            OverrideMaxLeadTime = null;
            OverrideMonthlyUsage = null;
            OverrideOrderPoint = null;
            OverrideOrderQuantity = null;
            OverrideSafetyStock = null;
            OverrideExcessFloor = null;
            CriticalPoint = null;
        }

        /// <summary>
        /// This works on the station passed in and leaves every OrderingParameters instance
        /// unchanged.
        /// </summary>
        public static void ClearOrderingParameters(STATION pStation)
        {
            pStation.OverrideAvgLeadTime = null;
            pStation.OverrideMaxLeadTime = null;
            pStation.OverrideMonthlyUsage = null;
            pStation.OverrideOrderPoint = null;
            pStation.OverrideOrderQuantity = null;
            pStation.OverrideSafetyStock = null;
            pStation.OverrideExcessFloor = null;
            pStation.CriticalPoint = null;
        }

        /// <summary>
        /// Fields still null overwrite the target's existing values with null instead of leaving
        /// them as they were.
        /// </summary>
        public void CopyTo(STATION pStation)
        {
            pStation.OverrideAvgLeadTime = this.OverrideAvgLeadTime;
            pStation.OverrideMaxLeadTime = this.OverrideMaxLeadTime;
            pStation.OverrideMonthlyUsage = this.OverrideMonthlyUsage;
            pStation.OverrideOrderPoint = this.OverrideOrderPoint;
            pStation.OverrideOrderQuantity = this.OverrideOrderQuantity;
            pStation.OverrideSafetyStock = this.OverrideSafetyStock;
            pStation.OverrideExcessFloor = this.OverrideExcessFloor;
            pStation.CriticalPoint = this.CriticalPoint;
        }
        #endregion

    }
}
