using System;
using System.Text.RegularExpressions;
using Xunit;
using static ValviVik.Tests.Site.SiteFixture;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The master data pages as a user runs them: each form read from the rendered page and posted
    /// whole, as a browser posts it (items and their suppliers, reworked items, bins, crib overrides).
    /// </summary>
    [Collection("Site")]
    public class MasterDataPagesTests
    {
        readonly SiteFixture site;

        public MasterDataPagesTests(SiteFixture site)
        {
            this.site = site;
        }

        SiteClient LogIn(string id)
        {
            site.AddEmployee(id, "Pass1234");
            return site.LogIn(id, "Pass1234");
        }

        void AddItemWithPrimarySupplier(string item, string vendor)
        {
            site.Sql("INSERT IGNORE INTO VENDOR (VendorNumber, VendorName) VALUES (@0, @0), ('R28V2', 'R28V2');" +
                "INSERT INTO INVENTRY (ItemNumber, Description1) VALUES (@1, @1);" +
                "INSERT INTO ALTVENDOR (ItemNumber, VendorNumber, VendorItemNumber, Cost) VALUES (@1, @0, 'VIN-1', 12.5);" +
                "UPDATE INVENTRY SET AltVendorNo = LAST_INSERT_ID() WHERE ItemNumber = @1", vendor, item);
        }

        [Fact]
        public void ItemSavedAfterItsSuppliersTabKeepsThePrimarySupplier()
        {
            AddItemWithPrimarySupplier("R28M39", "R28V1");
            SiteClient browser = LogIn("R28M39");
            SitePage item = browser.Get("INVENTORY/Properties/R28M39");
            Assert.Equal(200, browser.Get("Go/INVENTORY/_PropertiesSuppliersGrid/?pageId=INVENTORY_Properties_R28M39").Status);

            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields("Description1", "Renamed")).Html);
            Assert.Equal("VIN-1 12.5000", site.Sql("SELECT CONCAT(VendorItemNumber, ' ', Cost) FROM ALTVENDOR WHERE ItemNumber = 'R28M39'"));
        }

        [Fact]
        public void SupplierAddedFromTheSuppliersTabKeepsItsCost()
        {
            AddItemWithPrimarySupplier("R28M41", "R28V1");
            SiteClient browser = LogIn("R28M41");
            SitePage item = browser.Get("INVENTORY/Properties/R28M41");
            SitePage suppliers = browser.Get("Go/INVENTORY/_PropertiesSuppliersGrid/?pageId=INVENTORY_Properties_R28M41");
            SitePage added = browser.SubmitForm(suppliers, Fields("VendorNumber", "R28V2", "VendorItemNumber", "VIN-2", "Cost0", "7.25"), "_AddNew");
            Assert.Contains("value=\"7.25\"", added.Html);

            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal(7.25m, site.Sql("SELECT Cost FROM ALTVENDOR WHERE ItemNumber = 'R28M41' AND VendorNumber = 'R28V2'"));
            Assert.Equal("R28V1", site.Sql("SELECT a.VendorNumber FROM INVENTRY i JOIN ALTVENDOR a ON a.RecNumber = i.AltVendorNo WHERE i.ItemNumber = 'R28M41'"));
        }

        [Fact]
        public void ReworkedItemCreatedFromTheReworkTabStaysLinkedWhenTheItemIsSaved()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, ItemType) VALUES ('R28M44', 'Drill', 1)");
            SiteClient browser = LogIn("R28M44");
            SitePage item = browser.Get("INVENTORY/Properties/R28M44");
            SitePage created = browser.SubmitForm(browser.Get("Go/INVENTORY/_PropertiesRework/?pageId=INVENTORY_Properties_R28M44"), Fields());
            Assert.Contains("\"itemnumber\":\"R28M44R\"", created.Html);

            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal("R28M44R", site.Sql("SELECT ReworkedItemNumber FROM INVENTRY WHERE ItemNumber = 'R28M44'"));
        }

        [Fact]
        public void BinRenamedFromItsPageTakesItsSerialsAlong()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, Serialized) VALUES ('R28M47', 'Gauge', 1);" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('1-R28A', 1, 'R28A', 'R28M47', 1);" +
                "INSERT INTO ITEMSERIAL (ItemNumber, SerialID, CribBin, HomeCrib) VALUES ('R28M47', 'R28S1', '1-R28A', 1)");
            SiteClient browser = LogIn("R28M47");
            SitePage saved = browser.SubmitForm(browser.Get("CribBin/Properties/1-R28A"), Fields("Bin", "R28B"));
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Equal("01-R28B", site.Sql("SELECT CribBin FROM STATION WHERE Item = 'R28M47'"));
            Assert.Equal("01-R28B", site.Sql("SELECT CribBin FROM ITEMSERIAL WHERE SerialID = 'R28S1'"));
        }

        [Fact]
        public void CribUserOverrideIsMadeAndLabelledFromTheCribPage()
        {
            site.Sql("INSERT INTO CRIB (Crib, Name, SiteID) VALUES (28, 'R28 crib', 'DEFAULT')");
            SiteClient browser = LogIn("R28M52");
            SitePage crib = browser.Get("Crib/Properties/28");
            Assert.Contains("\"Success\":true", browser.SubmitForm(crib, Fields("IsUserOverride", "true")).Html);
            Assert.NotEqual(DBNull.Value, site.Sql("SELECT CribUserOverrideNo FROM CRIB WHERE Crib = 28"));

            crib = browser.Get("Crib/Properties/28");
            SitePage overrides = browser.Get("Go/Crib/_PropertiesUserOverride/?pageId=Crib_Properties_28");
            Assert.Contains("\"Success\":true", browser.SubmitForm(overrides, Fields("value", "Department"), "UpdateField").Html);
            Assert.Contains("\"Success\":true", browser.SubmitForm(crib, Fields("IsUserOverride", "true")).Html);
            Assert.Equal("Department", site.Sql("SELECT o.User1Label FROM USEROVERRIDE o JOIN CRIB c ON c.CribUserOverrideNo = o.UserOverrideNo WHERE c.Crib = 28"));
        }

        [Fact]
        public void ItemLimitIsSetFromTheItemsRowOfTheItemLimitsScreen()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('R28M58', 'Gloves');" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('1-R28L', 1, 'R28L', 'R28M58', 9);" +
                "INSERT IGNORE INTO CRAFTCODE (CraftCode, CraftDescription) VALUES ('R28CC', 'Fitters')");
            SiteClient browser = LogIn("R28M58");
            SitePage items = browser.Get("Go/ITEMLIMIT/_INVENTRYGrid/?pageId=ITEMLIMIT_ItemLimits_");
            Match link = Regex.Match(items.Html, "href=\"/([^\"]*_CraftCodesLimitsGrid/R28M58)\"");
            Assert.True(link.Success, items.Html);

            SitePage limits = browser.Get(link.Groups[1].Value);
            Assert.Contains("\"success\":true", browser.SubmitForm(limits, Fields("key", "R28CC", "value", "5")).Html);
            Assert.Equal(5, Convert.ToInt32(site.Sql("SELECT ItemLimit FROM ITEMLIMIT WHERE ItemNumber = 'R28M58' AND CraftCode = 'R28CC'")));
        }
    }
}
