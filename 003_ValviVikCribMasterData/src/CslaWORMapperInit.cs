using Csla;
using static Csla.WORMapper.Cfg;

// Cfg runs the [DatabaseReset] classes only of assemblies that carry the attribute themselves
// (the settings initializer, the schema upgrade check, the caches and name/value lists here).
[assembly: Csla.WORMapper.Util.DatabaseReset]

namespace ValviVik.CribMaster.Data
{
    internal class CslaWORMapperInit : ICfgInitialize
    {
        #region ICfgInitialize Members

        /// <summary>
        /// No per-database setup is done when the object space loads.
        /// </summary>
        public void OnLoadObjectSpace(string databaseKey)
        {
        }

        #endregion
    }
}
