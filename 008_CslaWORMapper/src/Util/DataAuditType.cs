using Csla;
using Csla.Rules;
using Csla.Core;


using WCO = Csla.WORMapper.Obj;
using WUT = Csla.WORMapper.Util;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Audit detail recorded: none, per table, or per field.
    /// </summary>
    public enum DataAuditType
    {
        None,
        TableLevel,
        FieldLevel
    }
}
