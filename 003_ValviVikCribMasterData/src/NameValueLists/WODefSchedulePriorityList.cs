using System;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Work order schedule priorities, one entry per WODefSchedulePriority value.
    /// </summary>
    [Serializable()]
    public class WODefSchedulePriorityList : EnumNameValueListBase<WODefSchedulePriority, int, WODefSchedulePriorityList>
    {
        public WODefSchedulePriorityList()
        { }
    }
}
