/*
 * Exposes Crib.OrderingType enum values as a byte-keyed name/value list, with all behavior
 * inherited from the generic enum list base.
 */
using System;

using Csla;
using Csla.Data;
using Csla.Validation;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    [Serializable()]
    public class CribOrderTypeList : Csla.WORMapper.EnumNameValueListBase<Crib.OrderingType, byte, CribOrderTypeList>
    {
        public CribOrderTypeList() : base()
        { }
    }
}
