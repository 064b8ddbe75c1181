using System;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Work order statuses, read from the WOSTATUS table.
    /// </summary>
    [Serializable()]
    public class WOStatusList : WORMapperNameValueListBase<short, string, WOStatus, WOStatusList>
    {
        public WOStatusList()
        { }
    }
}
