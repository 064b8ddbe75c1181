/*
 * Maps a bin type name, matched without regard to case, to the byte value of the matching
 * STATION.BinTypes member, or to null when the name is not recognized.
 */
using System;
using Csla;
using System.Data.SqlClient;
using ValviVik.CribMaster.Data;

namespace PrireZa.ImportManager.Data.Util
{
    public partial class Utilities
    {
        static byte? getBintype(string type)
        {
            byte? x = null;
            // Upper-casing with the invariant culture lets "primary" match "PRIMARY"; a null type
            // throws here.
            switch (type.ToUpperInvariant())
            {

                case "NORMAL":
                    x = (byte)STATION.BinTypes.Normal;
                    break;
                case "TEMPORARY":
                    x = (byte)STATION.BinTypes.Temporary;
                    break;
                case "PRIMARY":
                    x = (byte)STATION.BinTypes.Primary;
                    break;
                case "SECONDARY":
                    x = (byte)STATION.BinTypes.Secondary;
                    break;
            }
            // A name with no case, such as "Spare", leaves x null.
            return x;
        }

    }
}
