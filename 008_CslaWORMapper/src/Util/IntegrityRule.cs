using System;

namespace Csla.WORMapper.Util
{ 
    /// <summary>
    /// Bit flags, each a distinct power of two, so several rules can be combined with bitwise OR
    /// and tested with bitwise AND.
    /// </summary>
    [Flags]
    public enum IntegrityRule
    {
        DRT_REQUIRED = 1, //Referenced ID is required
        DRT_DELETEREF = 2, //Delete Referenced row of same PrimaryKeyID
        DRT_DISPLAY = 4, //Display descriptive name of referenced row
        DRT_CLEARREF = 8, //Clear Referenced row

        DRT_IGNOREREF = 16, //Ignore referenced rows
        DRT_RECURSE = 32, //Recurse into dependents
        DRT_NULLIFYREF = 64, //Null Referenced Field
        DRT_NOXREF = 128, //No Xref rules or Offset rules if Xref present

        DRT_OFFSETCOLUMN = 256, //Offset to column based on Related table/PK list/Column name
        DRT_OFFSETTABLE = 512, //Offset to new table based on Related table/PK list/Column name
        /// <summary>
        /// Values must stay powers of two; a value shared by two members would make both always
        /// test as set together.
        /// </summary>
        DRT_CHECKFORSAMERECORD = 1024,

        DRT_REFISCHAR = 2048,
        DRT_CASCADEDELETE = 4096, //Delete referencing tables
        DRT_COMPOSITEKEY = 8192,
        DRT_NoImport = 16384,

        DRT_NOINITFOREIGNKEY = 32768,
        DRT_NORULE = 65536,
        DRT_RESOLVENAME = 131072
    }
}
