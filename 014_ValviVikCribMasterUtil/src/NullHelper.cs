/*
 * Small helpers for nullable values: compare a nullable byte with an int, treat a null int as
 * zero, and read a nullable byte as another convertible type with a fallback value.
 */
using System;
using System.Collections.Generic;

namespace ValviVik.CribMaster.Util
{
    public static class NullHelper
    {
        public static Boolean Equals(byte? v1, int v2)
        {
            return v1.GetValueOrDefault() == (byte)v2 && v1.HasValue ;
        }
        public static int NullZ(int? v1)
        {
            return v1.GetValueOrDefault(0);
        }
        public static V GetValueOrDefault<V>(byte? v1, V defaultValue) where V : IConvertible
        {
            var retvalue = v1.GetValueOrDefault(Convert.ToByte(defaultValue));
            return (V)Convert.ChangeType((int)retvalue, typeof(V));

        }
    }
}
