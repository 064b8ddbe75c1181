using System;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Purchase order types, read from the POTYPE table.
    /// </summary>
    [Serializable()]
    public class POTypeList : WORMapperNameValueListBase<int, string, PoType, POTypeList>
    {
        public POTypeList()
        { }
    }
}
