/*
 * A paged editable root list exposes fixed query criteria, switches for list-change events, Reset,
 * a flag for restricted paging, and ApplyEdit over IPrimaryKey objects.
 */
using Csla.WORMapper.Util;

using Csla;
using WUT = Csla.WORMapper.Util;
namespace Csla.WORMapper
{
    public interface IPagedEditableRootListBase
    {
        ObjectQueryCriteria FixedCriteria { get; set; }
        bool RaiseListChangedEvents { get; set; }
        void Reset ();
        WUT.IPrimaryKey ApplyEdit (WUT.IPrimaryKey obj);
        bool IsPagingRestricted { get; }

        bool SuspendListChangedEvents { get; set; }
    }
}
