/*
 * Tests against the warehouse database, which the constructor makes sure exists. xUnit builds a
 * new instance for each test, so it runs before every test. Site 7 is inserted with INSERT IGNORE,
 * so repeated inserts leave one row, and it is read back through SiteProfileCache and through the
 * SiteTransfers rules. The settings test drops GLOBALSETTINGS, points LocalSettingsCache at a
 * temporary ini file, runs CheckWarehouse and expects it to fail. Its finally block restores the
 * provider and rebuilds the settings so that later tests find them.
 */
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Schema;
using ValviVik.CribMaster.Data.Util;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>The data warehouse ("WH"): its sites by number, as site transfers and the transfer messages read them.</summary>
    [Collection("CribMaster database")]
    public class WarehouseTests
    {
        /// <summary>The schema check of the warehouse database, on the server as at its mounting.</summary>
        [System.Serializable]
        public class CheckWarehouse : Csla.WORMapper.Command<bool, CheckWarehouse>
        {
            /// <summary>
            /// Runs through the data portal, so an exception from CheckDatabase reaches the caller
            /// wrapped in a DataPortalException.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                new SchemaChangeMgr(SchemaCategory.WH).CheckDatabase();
            }
        }

        public WarehouseTests()
        {
            CribMasterDatabase.EnsureWarehouse();
        }

        [Fact]
        public void WarehouseSitesAreFoundByNumber()
        {
            // Written to the warehouse database named by WarehouseName, not the main one.
            CribMasterDatabase.Scalar(CribMasterDatabase.WarehouseName, "INSERT IGNORE INTO SITEPROFILE (SiteNo, SiteID, SiteName) VALUES (7, 'S7', 'North plant')");

            Assert.Equal("North plant", ValviVik.CribMaster.Data.DW.SiteProfile.SiteProfileCache.ReadCache(7).SiteName);
            // An unknown site number gives null rather than an exception.
            Assert.Null(ValviVik.CribMaster.Data.DW.SiteProfile.SiteProfileCache.ReadCache(99));
        }

        [Fact]
        public void SiteTransferNamesKnownSitesOnly()
        {
            CribMasterDatabase.Scalar(CribMasterDatabase.WarehouseName, "INSERT IGNORE INTO SITEPROFILE (SiteNo, SiteID, SiteName) VALUES (7, 'S7', 'North plant')");
            SiteTransfers transfer = SiteTransfers.Create();
            transfer.FromSiteNo = 99;
            // Setting the property re-checks its rule: 99 breaks it with a message naming the
            // number, and 7, a known site, clears it.
            Assert.Contains(transfer.BrokenRulesCollection, r => r.Property == "FromSiteNo" && r.Description.Contains("99"));
            transfer.FromSiteNo = 7;
            Assert.DoesNotContain(transfer.BrokenRulesCollection, r => r.Property == "FromSiteNo");
        }

        [Fact]
        public void DatabaseWithoutSettingsGetsThemFromTheSqlFileAndAsksForTheUpgrade()
        {
            string wh = CribMasterDatabase.WarehouseName;
            // Leaves the warehouse without its settings table, the case under test.
            CribMasterDatabase.Scalar(wh, "DROP TABLE GLOBALSETTINGS");
            // The SQL files beside the test assembly (the runner loads a copy of it elsewhere).
            string ini = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cm_sqlpath_test.ini");
            // Kept so the finally block can put back the provider other tests use.
            var previous = LocalSettingsCache.Provider;
            LocalSettingsCache.Provider = new IniFileLocalSettingsProvider(ini);
            // The schema check reads the SQL folder from this setting.
            LocalSettingsCache.Write("Settings", "SQLPath", System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "SQL"));
            try
            {
                var ex = Assert.Throws<Csla.DataPortalException>(() => CheckWarehouse.Execute("WH"));
                Assert.True(ex.BusinessException is SchemaChangeMgr.SchemaChangeException, ex.BusinessException.Message);
                Assert.Contains("upgrade required", ex.BusinessException.Message);
                // The settings table is recreated during the check with its revision at -1.
                Assert.Equal(-1, CribMasterDatabase.Scalar(wh, "SELECT `Int` FROM GLOBALSETTINGS WHERE KeyName = 'WHDatabase_UpdateRevision'"));
            }
            finally
            {
                LocalSettingsCache.Provider = previous;
                System.IO.File.Delete(ini);
                // Rebuilds the table from the main database's layout, clears the WHDatabase keys
                // and writes revisions 0 and 8.
                CribMasterDatabase.Scalar(wh, "CREATE TABLE IF NOT EXISTS GLOBALSETTINGS LIKE " + CribMasterDatabase.Name + ".GLOBALSETTINGS;" +
                    "DELETE FROM GLOBALSETTINGS WHERE KeyName LIKE 'WHDatabase%';" +
                    "INSERT INTO GLOBALSETTINGS (KeyName, `Int`) VALUES ('WHDatabase_UpdateRevision2', 0), ('WHDatabase_UpdateRevision', 8)");
            }
        }
    }
}
