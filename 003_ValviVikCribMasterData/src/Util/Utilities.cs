using System;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.Util
{
    public static class Utilities
    {
        /// <summary>
        /// Returns the given time without its milliseconds.
        /// </summary>
        public static DateTime StripMilliseconds(DateTime time)
        {
            // Drops the sub-second part while keeping Kind, so 10:15:30.250 becomes 10:15:30. When
            // Millisecond is 0, any remaining sub-millisecond ticks are kept.
            if (time.Millisecond > 0)
                return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second, time.Kind);
            else
                return time;
        }

        /// <summary>
        /// Removes the milliseconds from the given time.
        /// </summary>
        public static void StripMilliseconds(ref DateTime time)
        {
            // Same rule as the overload above, applied in place.
            if (time.Millisecond > 0)
                time = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second, time.Kind);
        }

        /// <summary>
        /// Removes the milliseconds from the given time when it has a value.
        /// </summary>
        public static void StripMilliseconds(ref DateTime? time)
        {
            // Null is left unchanged.
            if (time.HasValue && time.Value.Millisecond > 0)
            {
                DateTime value = time.Value;
                time = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second, value.Kind);
            }
        }

        public class Logger : StaticLogger<Utilities.Logger>
        {
        }
    }
}
