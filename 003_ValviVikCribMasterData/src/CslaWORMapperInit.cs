using Csla;
using static Csla.WORMapper.Cfg;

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
