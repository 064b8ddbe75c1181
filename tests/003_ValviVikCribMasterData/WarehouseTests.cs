using ValviVik.CribMaster.Data;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>The data warehouse ("WH"): its sites by number, as site transfers and the transfer messages read them.</summary>
    [Collection("CribMaster database")]
    public class WarehouseTests
    {
        public WarehouseTests()
        {
            CribMasterDatabase.EnsureWarehouse();
        }

        [Fact]
        public void WarehouseSitesAreFoundByNumber()
        {
            CribMasterDatabase.Scalar(CribMasterDatabase.WarehouseName, "INSERT IGNORE INTO SITEPROFILE (SiteNo, SiteID, SiteName) VALUES (7, 'S7', 'North plant')");

            Assert.Equal("North plant", ValviVik.CribMaster.Data.DW.SiteProfile.SiteProfileCache.ReadCache(7).SiteName);
            Assert.Null(ValviVik.CribMaster.Data.DW.SiteProfile.SiteProfileCache.ReadCache(99));
        }

        [Fact]
        public void SiteTransferNamesKnownSitesOnly()
        {
            CribMasterDatabase.Scalar(CribMasterDatabase.WarehouseName, "INSERT IGNORE INTO SITEPROFILE (SiteNo, SiteID, SiteName) VALUES (7, 'S7', 'North plant')");
            SiteTransfers transfer = SiteTransfers.Create();
            transfer.FromSiteNo = 99;
            Assert.Contains(transfer.BrokenRulesCollection, r => r.Property == "FromSiteNo" && r.Description.Contains("99"));
            transfer.FromSiteNo = 7;
            Assert.DoesNotContain(transfer.BrokenRulesCollection, r => r.Property == "FromSiteNo");
        }
    }
}
