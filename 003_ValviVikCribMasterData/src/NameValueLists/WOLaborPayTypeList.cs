/*
 * Exposes WOLabor.PayTypes enum values as a byte-keyed name/value list, with all behavior
 * inherited from the generic enum list base.
 */
using System;

using Csla;
using Csla.Data;
using Csla.Validation;
using Csla.WORMapper;

using ValviVik.CribMaster.Data;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    [Serializable()]
    public class WOLaborPayTypeList : Csla.WORMapper.EnumNameValueListBase<WOLabor.PayTypes, byte, WOLaborPayTypeList>
    {
        public WOLaborPayTypeList() : base()
        { }
    }
}
