using System;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// The dates of the cycle a set of cycle count settings is in: the whole cycle (CycleDuration
    /// months ending on day CycleEndDay of the month, at CycleEndDate rolled forward past today)
    /// and the current sub-cycle (a GetSubcycleDuration-day step from the start). An override
    /// start (OvrCycleStartDate) wins.
    /// </summary>
    [Serializable]
    public class CycleCountStatisticsObj
    {
        /// <summary>
        /// Used when the settings give no cycle length (new settings default to 12 months).
        /// </summary>
        private const int DefaultCycleMonths = 12;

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
            int cycleMonths = CacheObject.CycleDuration.GetValueOrDefault() > 0 ? CacheObject.CycleDuration.Value : DefaultCycleMonths;

            // The cycle ends at its stored end date (else one cycle from today), moved on by whole
            // cycles until it is not past; each end falls on the end day of its month (the last
            // day of a shorter month).
            DateTime end = CacheObject.CycleEndDate.HasValue ? CacheObject.CycleEndDate.Value.Date : OnEndDay(today.AddMonths(cycleMonths));
            int endDay = CacheObject.CycleEndDay.GetValueOrDefault() > 0 ? CacheObject.CycleEndDay.Value : end.Day;
            while (end < today)
                end = OnEndDay(end.AddMonths(cycleMonths), endDay);
            EndDateTotal = end;
            BeginDate = CacheObject.OvrCycleStartDate.HasValue
                ? CacheObject.OvrCycleStartDate.Value.Date
                : OnEndDay(end.AddMonths(-cycleMonths), endDay).AddDays(1);

            // Sub-cycles run from the start in steps of the sub-cycle length.
            int subDays = Math.Max(1, CacheObject.GetSubcycleDuration());
            DateTime partial = BeginDate.AddDays(subDays - 1);
            while (partial < today && partial < end)
                partial = partial.AddDays(subDays);
            EndPartial = partial > end ? end : partial;
        }

        private DateTime OnEndDay(DateTime date)
        {
            return OnEndDay(date, CacheObject.CycleEndDay.GetValueOrDefault() > 0 ? CacheObject.CycleEndDay.Value : date.Day);
        }

        /// <summary>
        /// The given day of the date's month, or the month's last day when the month is shorter.
        /// </summary>
        private static DateTime OnEndDay(DateTime date, int day)
        {
            return new DateTime(date.Year, date.Month, Math.Min(day, DateTime.DaysInMonth(date.Year, date.Month)));
        }
    }
}
