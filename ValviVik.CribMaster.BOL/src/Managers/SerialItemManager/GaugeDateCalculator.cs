using System;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.BOL.Managers.SerialItemManager
{
    /// <summary>
    /// Works out a gauge's next certification date (GaugeDateCalculatorProxy): the interval base
    /// date plus the effective interval when the interval is time based (days, months, years); a
    /// usage-based interval (days used, times used) gives no date. A special certification date
    /// that comes first wins. Returns the effective interval type.
    /// </summary>
    public class GaugeDateCalculator : IGaugeDateCalculator
    {
        public int RecalcGaugeDates(Gauge g)
        {
            Gauge.IntervalTypes type = g.CertifyIntervalType;
            short interval = g.CertifyInterval;
            DateTime? next = null;

            if (g.CertifyIntervalBaseDate.HasValue && interval > 0)
            {
                DateTime start = g.CertifyIntervalBaseDate.Value;
                if (type == Gauge.IntervalTypes.Days)
                    next = start.AddDays(interval);
                else if (type == Gauge.IntervalTypes.Months)
                    next = start.AddMonths(interval);
                else if (type == Gauge.IntervalTypes.Years)
                    next = start.AddYears(interval);
            }

            if (g.SpecialCertifyDate.HasValue && (next == null || g.SpecialCertifyDate.Value < next.Value))
                next = g.SpecialCertifyDate;

            if (g.NextCertifyDate != next)
                g.NextCertifyDate = next;
            return (int)type;
        }
    }
}
