using System;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Transfer statuses, read from the TRANSFERSTATUS table.
    /// </summary>
    [Serializable()]
    public class TransferStatusList : WORMapperNameValueListBase<int, string, TransferStatus, TransferStatusList>
    {
        public TransferStatusList()
        { }
    }
}
