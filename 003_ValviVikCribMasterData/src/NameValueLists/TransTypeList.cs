using System;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Name/value list of the transaction types: the type code mapped to its description.
    /// </summary>
    [Serializable()]
    public class TransTypeList : WORMapperNameValueListBase<string, string, TransType, TransTypeList>
    {
        public TransTypeList()
        { }
    }
}
