using System;

using Csla;
using Csla.Data;
using Csla.Validation;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    /// <summary>
    /// This NVL provides a filterd list of System value types for the RECOVERYBILL recovery statuses.  
    /// </summary>
    [Serializable()]
    public class RecoveryBillStatusList : ValviVik.CribMaster.Data.NameValueLists.SystemValueList<RecoveryBillStatusList>
    {
        /// <summary>
        /// Selects the system value type whose entries form this list.
        /// </summary>
        protected override int SVType
        {
            get { return 38; }
        }
    }
}
