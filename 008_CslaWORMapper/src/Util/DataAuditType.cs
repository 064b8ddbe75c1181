/*
 * Audit granularity choices; None comes first, so it is the zero default.
 */
using Csla;
using Csla.Core;


using WUT = Csla.WORMapper.Util;

namespace Csla.WORMapper.Util
{
    public enum DataAuditType
    {
        None,
        TableLevel,
        FieldLevel
    }
}
