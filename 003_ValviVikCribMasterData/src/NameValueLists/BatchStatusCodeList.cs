/*
 * Exposes BatchStatusCode enum values as an int-keyed name/value list, with all behavior inherited
 * from the generic enum list base.
 */
using System;

using Csla;
using Csla.Data;
using Csla.Validation;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    [Serializable()]
    public class BatchStatusCodeList : Csla.WORMapper.EnumNameValueListBase<BatchStatusCode, int, BatchStatusCodeList>
    {
        public BatchStatusCodeList() : base()
        { }
    }
}
