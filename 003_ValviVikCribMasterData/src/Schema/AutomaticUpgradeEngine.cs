/*
 * Reports every schema upgrade request as automatic, ignoring the change manager it is handed and
 * touching no database state.
 */
namespace ValviVik.CribMaster.Data.Schema
{
    /// <summary>
    /// Automatic upgrade engine sample skeleton
    /// </summary>
    public class AutomaticUpgradeEngine : IUpgradeDatabaseSchema 
    {
        #region IUpgradeDatabaseSchema Members

        public SchemaUpgradeStatus UpgradeDatabase(
            Schema.SchemaChangeMgr mgr)
        {
            return SchemaUpgradeStatus.automatic;
        }


        #endregion
    }
}
