using System;
using Csla;
using System.Data.SqlClient;

namespace PrireZa.ImportManager.Data.Util
{
    public partial class Utilities
    {
        static byte? getBintype(string type)
        {
            // Stays null for unrecognized text, so callers get no value instead of a default code.
            byte? x = null;
            // Matching is case-insensitive via invariant upper-casing; a null type throws here
            // rather than returning null.
            switch (type.ToUpperInvariant())
            {

                case "NORMAL":
                    x = 0;
                    break;
                case "TEMPORARY":
                    x = 1;
                    break;
                case "PRIMARY":
                    x = 2;
                    break;
                case "SECONDARY":
                    x = 3;
                    break;
            }
            return x;
        }

    }
}
