using System;
using System.Linq;
using System.Collections.Generic;
using Csla;
using Csla.Serialization;
using Csla.WORMapper;
using ValviVik.CribMaster.Data.NameValueLists;


using Wilson.ORMapper;

namespace PrireZa.ImportManager.Data.NameValueLists
{
    /// <summary>
    /// List Object class
    /// Represents a name/value list, which cannot be edited, and is always retrieved from a server on object creation
    /// </summary>
    /// <remarks>
    /// If you want to create a new value list, inherit from either WORMapperNameValueListBase (NVL with short keys and 
    /// string values - also known as a drop down list), or from WORMapperNameValueListBase (NVL with custom keys and values)
    /// Do not use this base class and modify it, as the base class may be updated in the future and you will lose your changes
    /// </remarks>
    [Serializable]
    public class UsageTypeList : SystemValueList<UsageTypeList>
    {
        #region Contruction Parameters

        /// <summary>
        /// System value list read from the "Pending" database connection.
        /// </summary>
        protected override string DatabaseKey { get { return "Pending"; } }
        /// <summary>
        /// Selects which system value type this list loads; SafetyStockLevelList uses 2, so the two
        /// lists must keep different numbers.
        /// </summary>
        protected override int SVType { get { return 1; } }

        #endregion
    }
}
