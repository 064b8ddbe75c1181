using System;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// Report sections, read from the REPORTSECTION table.
    /// </summary>
    [Serializable()]
    public class ReportSectionList : WORMapperNameValueListBase<short, string, ReportSection, ReportSectionList>
    {
        public ReportSectionList()
        { }
    }
}
