using System;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// The dates of the cycle a set of cycle count settings is in: the whole cycle (CycleDuration
    /// days ending at CycleEndDate, rolled forward past today) and the current sub-cycle (a
    /// GetSubcycleDuration-day step from the start). An override start (OvrCycleStartDate) wins.
    /// </summary>
    [Serializable]
    public class CycleCountStatisticsObj
    {
        /// <summary>
        /// Used when the settings give no cycle length.
        /// </summary>
        private const int DefaultCycleDays = 365;

        public CycleCountStatisticsObj(CycleCountSettings settings)
        {
            CacheObject = settings;
        }

        /// <summary>
        /// The settings the dates are calculated from.
        /// </summary>
        public CycleCountSettings CacheObject { get; private set; }

        /// <summary>
        /// First day of the current cycle.
        /// </summary>
        public DateTime BeginDate { get; private set; }

        /// <summary>
        /// Last day of the current cycle.
        /// </summary>
        public DateTime? EndDateTotal { get; private set; }

        /// <summary>
        /// Last day of the current sub-cycle (never after EndDateTotal).
        /// </summary>
        public DateTime? EndPartial { get; private set; }

        public void CalcDates()
        {
            DateTime today = DateTimeHelper.CurrentDate;
            int cycleDays = CacheObject.CycleDuration.GetValueOrDefault() > 0 ? CacheObject.CycleDuration.Value : DefaultCycleDays;

            // The cycle ends at its stored end date, moved on by whole cycles until it is not past.
            DateTime end = CacheObject.CycleEndDate.HasValue ? CacheObject.CycleEndDate.Value.Date : today.AddDays(cycleDays - 1);
            while (end < today)
                end = end.AddDays(cycleDays);
            EndDateTotal = end;
            BeginDate = CacheObject.OvrCycleStartDate.HasValue ? CacheObject.OvrCycleStartDate.Value.Date : end.AddDays(1 - cycleDays);

            // Sub-cycles run from the start in steps of the sub-cycle length.
            int subDays = Math.Max(1, CacheObject.GetSubcycleDuration());
            DateTime partial = BeginDate.AddDays(subDays - 1);
            while (partial < today && partial < end)
                partial = partial.AddDays(subDays);
            EndPartial = partial > end ? end : partial;
        }
    }
}
