using System;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Work order types, read from the WOTYPE table.
    /// </summary>
    [Serializable()]
    public class WOTypeList : WORMapperNameValueListBase<short, string, WOType, WOTypeList>
    {
        public WOTypeList()
        { }
    }
}
