/*
 * Binds BINFIFOTYPE data to a byte-keyed list of string names, with all behavior inherited from
 * the mapper list base.
 */
using System;

using Csla;
using Csla.Data;
using Csla.Validation;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    [Serializable()]
    public class BinFIFOTypeList : Csla.WORMapper.WORMapperNameValueListBase<byte, String, ValviVik.CribMaster.Data.BINFIFOTYPE, BinFIFOTypeList>
    {
        public BinFIFOTypeList() : base()
        { }
    }
}
