/*
 * Extension methods that read a null nullable number as zero: NULLZ returns the value or 0, IsZero
 * is true for null or 0, and IsTrue is the negation of IsZero for int?.
 */
namespace ValviVik.CribMaster.Util.Extensions
{
    public static class NullExtensions
    {

        public static decimal NULLZ(this decimal? value)
        {
            return (value == null ? 0 : (decimal)value);
        }

        public static int NULLZ(this int? value)
        {
            return (value == null ? 0 : (int)value);
        }

        public static bool IsZero(this int? value)
        {
            return (value == null ? true : (int)value == 0);
        }

        public static bool IsZero(this short? value)
        {
            return (value == null ? true : (short)value == 0);
        }

        public static bool IsZero(this decimal? value)
        {
            return (value == null ? true : (decimal)value == 0);
        }

        public static bool IsZero(this byte? value)
        {
            return (value == null ? true : (byte)value == 0);
        }

        public static bool IsTrue(this int? value)
        {
            // Example: 5 gives true, while both null and 0 give false.
            return !IsZero(value);
        }

    }
}
