using System.Collections.Generic;
using Xunit;

namespace ValviVik.Tests.Site
{
    /// <summary>The transfer, rework, cycle count and kit screens as a user runs them on the site.</summary>
    [Collection("Site")]
    public class TransferCountKitTests
    {
        readonly SiteFixture site;

        public TransferCountKitTests(SiteFixture site)
        {
            this.site = site;
        }

        static Dictionary<string, string> Form(params string[] fields)
        {
            var form = new Dictionary<string, string>();
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            return form;
        }

        /// <summary>An item and its bins in crib 1, "1-BIN" (quantity, maximum) each.</summary>
        void AddItem(string item, params object[] bins)
        {
            // TrackLotNumber as the product writes it (a NULL one fails the item's load).
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, TrackLotNumber) VALUES (@0, @0, 0)", item);
            for (int i = 0; i < bins.Length; i += 3)
                site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity, Maximum) VALUES (@0, 1, SUBSTRING(@0, 3), @1, @2, @3)", bins[i], item, bins[i + 1], bins[i + 2]);
        }

        /// <summary>The transaction types the jobs write (a new database lists none).</summary>
        void AddTransTypes(params string[] types)
        {
            foreach (string type in types)
                site.Sql("INSERT IGNORE INTO TRANSTYPE (TransType, TypeDescription) VALUES (@0, @0)", type);
        }

        [Fact]
        public void BinStockGoesToPendingReworkOfTheReworkedItemAndBackToItsBinButNoMoreThanThereIs()
        {
            site.AddEmployee("RWK1", "Rwk123");
            AddTransTypes("REWRK");
            AddItem("RWK-R1", "1-RWKR", 0, 10);
            AddItem("RWK-I1", "1-RWKI", 50, 100);
            site.Sql("UPDATE INVENTRY SET ReworkedItemNumber = 'RWK-R1' WHERE ItemNumber = 'RWK-I1'");
            SiteClient browser = site.LogIn("RWK1", "Rwk123");

            Assert.Contains("href=\"/BinRework/BinToPendingRework\"", browser.Get("Go/Home/Index/").Html);
            SitePage screen = browser.Get("BinRework/BinToPendingRework/1-RWKI");
            Assert.Equal("Bin To Pending Rework", screen.Title);
            Assert.Contains("<option value=\"1-RWKR\">1-RWKR</option>", screen.Html);
            Assert.Contains("\"Description\":\"The quantity must be between 1 and 50.\"",
                browser.Post("Go/BinRework/SaveBinToPendingRework/", Form("CribBin", "1-RWKI", "Quantity", "60", "ReworkCribBin", "1-RWKR")).Html);
            Assert.Contains("\"IsValid\":true", browser.Post("Go/BinRework/SaveBinToPendingRework/", Form("CribBin", "1-RWKI", "Quantity", "5", "ReworkCribBin", "1-RWKR")).Html);
            Assert.Equal("45 5", site.Sql("SELECT CONCAT(i.BinQuantity, ' ', r.PendingRework) FROM STATION i, STATION r WHERE i.CribBin = '1-RWKI' AND r.CribBin = '1-RWKR'"));

            screen = browser.Get("BinRework/PendingReworkBackToBin?CribBin=1-RWKR");
            Assert.Equal("Pending to Rework Items BACK To Bin", screen.Title);
            Assert.Contains("RWK-R1 RWK-R1 5", screen.Html);
            Assert.Contains("Bin \\u00271-RWKR\\u0027 has 5 pending rework.", browser.Post("Go/BinRework/SavePendingReworkBackToBin/", Form("CribBin", "1-RWKR", "Quantity", "9")).Html);
            Assert.Contains("\"IsValid\":true", browser.Post("Go/BinRework/SavePendingReworkBackToBin/", Form("CribBin", "1-RWKR", "Quantity", "3")).Html);
            Assert.Equal("3 2", site.Sql("SELECT CONCAT(BinQuantity, ' ', PendingRework) FROM STATION WHERE CribBin = '1-RWKR'"));
        }

        [Fact]
        public void SatelliteBinIsStockedFromItsMainBinAndABinWithoutOneIsRefused()
        {
            site.AddEmployee("SAT1", "Sat123");
            AddItem("SAT-I1", "1-SATM", 50, 100, "1-SATS", 2, 10);
            site.Sql("UPDATE STATION SET StockFromCribBin = '1-SATM' WHERE CribBin = '1-SATS'");
            SiteClient browser = site.LogIn("SAT1", "Sat123");

            Assert.Contains("href=\"/StockSatelliteBins/StockSatelliteBins\"", browser.Get("Go/Home/Index/").Html);
            SitePage screen = browser.Get("StockSatelliteBins/StockSatelliteBins");
            Assert.Equal("Stock Satellite Bins", screen.Title);
            Assert.Contains("<td>1-SATS</td><td>1-SATM</td><td>SAT-I1</td><td>2</td><td>8</td>", screen.Html);

            // A double-click fills the bin's need; processing writes the transfer from its main bin.
            Assert.Contains("\"postback\":\"8\"", browser.Post("Go/StockSatelliteBins/UpdateField/", Form("key", "1-SATS", "value", "DBLCLICK")).Html);
            browser.Post("Go/StockSatelliteBins/_StationForBuddiesGrid/", Form("cmd", "PROCESS"));
            Assert.Equal("1-SATM 8", site.Sql("SELECT CONCAT(CribBinFrom, ' ', Quantity) FROM TRANSFERS WHERE CribBinTo = '1-SATS' AND TransferType = 2"));

            // A quantity that is no number, and a bin that is stocked from none, are refused.
            Assert.Contains("\"success\":false", browser.Post("Go/StockSatelliteBins/UpdateField/", Form("key", "1-SATS", "value", "x")).Html);
            browser.Post("Go/StockSatelliteBins/UpdateField/", Form("key", "1-SATM", "value", "5"));
            Assert.Contains("Object is not valid and can not be saved", browser.Post("Go/StockSatelliteBins/_StationForBuddiesGrid/", Form("cmd", "PROCESS")).Html);
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM TRANSFERS WHERE CribBinTo = '1-SATM'"));
        }
    }
}
