/*
 * Exposes a method that syncs a child's edit level, the active ISimpleTransaction children, the
 * CSLA FieldDataManager, and managed properties keyed by string.
 */
using System.Collections.Generic;
using Csla.Core;
using Csla.Core.FieldManager;

namespace Csla.WORMapper.Util
{
    public interface ISyncEditLevel
    {
        void SyncEditLevel (IUndoableObject child);
        List<ISimpleTransaction> ActiveChildList { get; }
        FieldDataManager FieldManager { get; }
        Dictionary<string, IPropertyInfo> ManagedPropertyTable { get; }
    }
}
