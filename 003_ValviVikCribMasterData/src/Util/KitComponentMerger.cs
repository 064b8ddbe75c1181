using Csla;
using Csla.WORMapper;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Provides merging services for BINITEM components.
    /// </summary>
    public class KitComponentMerger
    {

    }
}
