/*
 * Contract for a step that upgrades the database schema through a SchemaChangeMgr and reports the
 * outcome as a SchemaUpgradeStatus.
 */
namespace ValviVik.CribMaster.Data.Schema
{
	public interface IUpgradeDatabaseSchema
	{
		SchemaUpgradeStatus UpgradeDatabase(SchemaChangeMgr mgr);
	}
}
