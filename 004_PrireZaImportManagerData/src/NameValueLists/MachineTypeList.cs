using System;
using System.Linq;
using Csla;
using Csla.Serialization;
using Csla.WORMapper;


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
    public class MachineTypeList : WORMapperNameValueListBase<short, string, MachineType, MachineTypeList>
    {
        #region Contruction Parameters

        /// <summary>
        /// Read-only machine type lookup with short keys, loaded from the "Pending" database
        /// connection.
        /// </summary>
        protected override string DatabaseKey { get { return "Pending"; } }

        #endregion
    }
}
