using System;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Purchase order statuses, one entry per POStatuses value with short keys.
    /// </summary>
    [Serializable()]
    public class POStatusList : EnumNameValueListBase<POStatuses, short, POStatusList>
    {
        public POStatusList()
        { }
    }
}
