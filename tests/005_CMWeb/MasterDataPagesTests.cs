/*
 * Runs the item, bin, crib and item limit pages as a logged-in user and checks what reaches the
 * database after each save. Most tests open the item's properties page first, then a tab built on
 * the same page id by Tab, post a change on that tab, and finally post the item's own form, so the
 * assertion covers the tab's change surviving the item's save. Data is seeded with site.Sql under
 * R28 and I34 ids, and each test logs in as its own employee. Because Sql returns an object,
 * COUNT(*) results are compared with longs and decimal columns with decimal literals.
 */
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

        /// <summary>
        /// Creates the employee with a fixed password and logs in; each test passes an id of its
        /// own.
        /// </summary>
        SiteClient LogIn(string id)
        {
            site.AddEmployee(id, "Pass1234");
            return site.LogIn(id, "Pass1234");
        }

        /// <summary>
        /// Gives the item one supplier and makes that supplier's ALTVENDOR row the item's primary.
        /// </summary>
        void AddItemWithPrimarySupplier(string item, string vendor)
        {
            // Vendors go in with INSERT IGNORE because R28V1 is added by several tests; @0 binds
            // the vendor and @1 the item, and LAST_INSERT_ID() is the new ALTVENDOR row's key,
            // stored in AltVendorNo.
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
            // The suppliers grid is loaded on the item's page id and only its status is checked,
            // since opening it is the step under test.
            Assert.Equal(200, browser.Get("Go/INVENTORY/_PropertiesSuppliersGrid/?pageId=INVENTORY_Properties_R28M39").Status);

            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields("Description1", "Renamed")).Html);
            // The cost is read through CONCAT with four decimal places, so 12.5 reads "12.5000".
            Assert.Equal("VIN-1 12.5000", site.Sql("SELECT CONCAT(VendorItemNumber, ' ', Cost) FROM ALTVENDOR WHERE ItemNumber = 'R28M39'"));
        }

        [Fact]
        public void PrimarySupplierTickedOnItsRowIsSavedWithItsFieldsAndKeptByTheItemsSave()
        {
            // Unlike AddItemWithPrimarySupplier, AltVendorNo is left unset, so the item starts
            // with no primary supplier.
            site.Sql("INSERT IGNORE INTO VENDOR (VendorNumber, VendorName) VALUES ('I34V', 'I34V');" +
                "INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('I34PRIM', 'Tape');" +
                "INSERT INTO ALTVENDOR (ItemNumber, VendorNumber, VendorItemNumber, Cost) VALUES ('I34PRIM', 'I34V', 'VIN-4', 2.5)");
            SiteClient browser = LogIn("I34PRIM");
            SitePage item = browser.Get("INVENTORY/Properties/I34PRIM");
            // The row's primary box is posted ticked, with the value "C", through _Update; its
            // answer is not checked, only the save of the primary supplier tab that follows.
            browser.SubmitForm(Tab(browser, "I34PRIM", "_PropertiesSuppliersGrid"), Fields("chkIsPrimaryVendor", "C"), "_Update");
            Assert.Contains("\"Success\":true", browser.SubmitForm(Tab(browser, "I34PRIM", "_PropertiesPrimarySupplier"), Fields(), "Save").Html);
            // Joins through AltVendorNo, so it only returns a value once the item points at a
            // supplier row.
            const string primary = "SELECT CONCAT(a.VendorItemNumber, ' ', a.Cost) FROM INVENTRY i JOIN ALTVENDOR a ON a.RecNumber = i.AltVendorNo WHERE i.ItemNumber = 'I34PRIM'";
            Assert.Equal("VIN-4 2.5000", site.Sql(primary));

            // The item's page, drawn before the item had a primary, keeps the primary's part and cost.
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields("Description1", "Duct tape")).Html);
            Assert.Equal("VIN-4 2.5000", site.Sql(primary));
        }

        [Fact]
        public void SupplierAddedFromTheSuppliersTabKeepsItsCost()
        {
            AddItemWithPrimarySupplier("R28M41", "R28V1");
            SiteClient browser = LogIn("R28M41");
            SitePage item = browser.Get("INVENTORY/Properties/R28M41");
            SitePage suppliers = browser.Get("Go/INVENTORY/_PropertiesSuppliersGrid/?pageId=INVENTORY_Properties_R28M41");
            // The new supplier's cost is posted as "Cost0", and the grid's answer must show 7.25
            // back in its field.
            SitePage added = browser.SubmitForm(suppliers, Fields("VendorNumber", "R28V2", "VendorItemNumber", "VIN-2", "Cost0", "7.25"), "_AddNew");
            Assert.Contains("value=\"7.25\"", added.Html);

            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            // Cost comes back as a decimal, so the expected value is 7.25m; the next query checks
            // that the primary supplier stayed R28V1.
            Assert.Equal(7.25m, site.Sql("SELECT Cost FROM ALTVENDOR WHERE ItemNumber = 'R28M41' AND VendorNumber = 'R28V2'"));
            Assert.Equal("R28V1", site.Sql("SELECT a.VendorNumber FROM INVENTRY i JOIN ALTVENDOR a ON a.RecNumber = i.AltVendorNo WHERE i.ItemNumber = 'R28M41'"));
        }

        [Fact]
        public void SupplierIsDeletedFromTheSuppliersTab()
        {
            site.Sql("INSERT IGNORE INTO VENDOR (VendorNumber, VendorName) VALUES ('R28V1', 'R28V1');" +
                "INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('R28SUP', 'Rag');" +
                "INSERT INTO ALTVENDOR (ItemNumber, VendorNumber, VendorItemNumber, Cost) VALUES ('R28SUP', 'R28V1', 'VIN-3', 1)");
            SiteClient browser = LogIn("R28SUP");
            SitePage item = browser.Get("INVENTORY/Properties/R28SUP");
            // The tab's delete answer is not checked; the row count is read only after the item's
            // save.
            browser.SubmitForm(Tab(browser, "R28SUP", "_PropertiesSuppliersGrid"), Fields(), "_DeletePropertiesSuppliersGrid");
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM ALTVENDOR WHERE ItemNumber = 'R28SUP'"));
        }

        [Fact]
        public void ReworkedItemCreatedFromTheReworkTabStaysLinkedWhenTheItemIsSaved()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, ItemType) VALUES ('R28M44', 'Drill', 1)");
            SiteClient browser = LogIn("R28M44");
            SitePage item = browser.Get("INVENTORY/Properties/R28M44");
            // Posting the rework tab's form unchanged creates the reworked item, whose number is
            // the item's with "R" added: R28M44 gives R28M44R.
            SitePage created = browser.SubmitForm(browser.Get("Go/INVENTORY/_PropertiesRework/?pageId=INVENTORY_Properties_R28M44"), Fields());
            Assert.Contains("\"itemnumber\":\"R28M44R\"", created.Html);

            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal("R28M44R", site.Sql("SELECT ReworkedItemNumber FROM INVENTRY WHERE ItemNumber = 'R28M44'"));
        }

        [Fact]
        public void BinRenamedFromItsPageTakesItsSerialsAlong()
        {
            // The item is serialized and its serial R28S1 sits in bin 1-R28A, so the rename has a
            // serial to carry.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, Serialized) VALUES ('R28M47', 'Gauge', 1);" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('1-R28A', 1, 'R28A', 'R28M47', 1);" +
                "INSERT INTO ITEMSERIAL (ItemNumber, SerialID, CribBin, HomeCrib) VALUES ('R28M47', 'R28S1', '1-R28A', 1)");
            SiteClient browser = LogIn("R28M47");
            SitePage saved = browser.SubmitForm(browser.Get("CribBin/Properties/1-R28A"), Fields("Bin", "R28B"));
            Assert.Contains("\"Success\":true", saved.Html);
            // The saved key is rebuilt as "01-R28B" from crib 1 and the new bin, not by editing
            // the inserted "1-R28A" text.
            Assert.Equal("01-R28B", site.Sql("SELECT CribBin FROM STATION WHERE Item = 'R28M47'"));
            Assert.Equal("01-R28B", site.Sql("SELECT CribBin FROM ITEMSERIAL WHERE SerialID = 'R28S1'"));
        }

        [Fact]
        public void CribUserOverrideIsMadeAndLabelledFromTheCribPage()
        {
            site.Sql("INSERT INTO CRIB (Crib, Name, SiteID) VALUES (28, 'R28 crib', 'DEFAULT')");
            SiteClient browser = LogIn("R28M52");
            SitePage crib = browser.Get("Crib/Properties/28");
            // Saving the crib with IsUserOverride set gives it an override record, so
            // CribUserOverrideNo is no longer DBNull.
            Assert.Contains("\"Success\":true", browser.SubmitForm(crib, Fields("IsUserOverride", "true")).Html);
            Assert.NotEqual(DBNull.Value, site.Sql("SELECT CribUserOverrideNo FROM CRIB WHERE Crib = 28"));

            // The crib page is fetched again after the first save, and the override tab is opened
            // on the same page id.
            crib = browser.Get("Crib/Properties/28");
            SitePage overrides = browser.Get("Go/Crib/_PropertiesUserOverride/?pageId=Crib_Properties_28");
            Assert.Contains("\"Success\":true", browser.SubmitForm(overrides, Fields("value", "Department"), "UpdateField").Html);
            Assert.Contains("\"Success\":true", browser.SubmitForm(crib, Fields("IsUserOverride", "true")).Html);
            // The label is read through the crib's CribUserOverrideNo, so it must belong to the
            // override the crib points at.
            Assert.Equal("Department", site.Sql("SELECT o.User1Label FROM USEROVERRIDE o JOIN CRIB c ON c.CribUserOverrideNo = o.UserOverrideNo WHERE c.Crib = 28"));
        }

        [Fact]
        public void ItemLimitIsSetFromTheItemsRowOfTheItemLimitsScreen()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('R28M58', 'Gloves');" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('1-R28L', 1, 'R28L', 'R28M58', 9);" +
                "INSERT IGNORE INTO CRAFTCODE (CraftCode, CraftDescription) VALUES ('R28CC', 'Fitters')");
            SiteClient browser = LogIn("R28M58");
            // The page id ends with an empty item, so the screen opens with no item chosen; its
            // items grid must link to R28M58's craft code limits.
            SitePage items = browser.Get("Go/ITEMLIMIT/_INVENTRYGrid/?pageId=ITEMLIMIT_ItemLimits_");
            Match link = Regex.Match(items.Html, "href=\"/([^\"]*_CraftCodesLimitsGrid/R28M58)\"");
            // The page's HTML is the failure message, so a missing link shows what was rendered.
            Assert.True(link.Success, items.Html);

            SitePage limits = browser.Get(link.Groups[1].Value);
            // key names the craft code and value the limit; this grid answers with lowercase
            // "success".
            Assert.Contains("\"success\":true", browser.SubmitForm(limits, Fields("key", "R28CC", "value", "5")).Html);
            // Convert.ToInt32 lets the check hold whatever integer type the column comes back as.
            Assert.Equal(5, Convert.ToInt32(site.Sql("SELECT ItemLimit FROM ITEMLIMIT WHERE ItemNumber = 'R28M58' AND CraftCode = 'R28CC'")));
        }

        [Fact]
        public void ItemLimitIsSetOnTheFirstItemWhenTheItemLimitsScreenOpensWithNoItemChosen()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('I34FIRST', 'Gloves');" +
                "INSERT IGNORE INTO CRAFTCODE (CraftCode, CraftDescription) VALUES ('I34FC', 'Firsts')");
            SiteClient browser = LogIn("I34FIRST");
            SitePage limits = browser.Get("Go/ITEMLIMIT/_CraftCodesLimitsGrid/?pageId=ITEMLIMIT_ItemLimits_");
            Assert.Contains("\"success\":true", browser.SubmitForm(limits, Fields("key", "I34FC", "value", "6")).Html);
            // The query filters on the craft code alone, so it finds the limit on whichever item
            // the screen chose first.
            Assert.Equal(6, Convert.ToInt32(site.Sql("SELECT ItemLimit FROM ITEMLIMIT WHERE CraftCode = 'I34FC'")));
        }

        [Fact]
        public void EmployeeIsLinkedFromTheAllEmployeesListOfAnItemsCraftCode()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('I34EMP', 'Gloves');" +
                "INSERT IGNORE INTO CRAFTCODE (CraftCode, CraftDescription) VALUES ('I34EC', 'Riggers')");
            SiteClient browser = LogIn("I34EMP");
            SitePage limits = browser.Get("Go/ITEMLIMIT/_CraftCodesLimitsGrid/I34EMP");
            browser.SubmitForm(limits, Fields("key", "I34EC", "value", "2"));
            // The craft code's employees link is read from the limits page and HTML-decoded; that
            // page in turn links, with empfilter=2, to the list of all employees.
            Match link = Regex.Match(limits.Html, "href=\"/([^\"]*_Employees[^\"]*craftcode=I34EC[^\"]*)\"");
            SitePage employees = browser.Get(System.Web.HttpUtility.HtmlDecode(link.Groups[1].Value));
            link = Regex.Match(employees.Html, "href=\"/([^\"]*_Employees[^\"]*empfilter=2[^\"]*)\"");

            SitePage all = browser.Get(System.Web.HttpUtility.HtmlDecode(link.Groups[1].Value));
            // Posting the employee's id as key on the all employees list links it to the craft
            // code as one EMPLOYEECRAFT row.
            Assert.Contains("\"success\":true", browser.SubmitForm(all, Fields("key", "I34EMP")).Html);
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM EMPLOYEECRAFT WHERE CraftCode = 'I34EC' AND EmployeeID = 'I34EMP'"));
        }
    

        /// <summary>The rendered tab of the item's page (opened first, so the tab works on it).</summary>
        SitePage Tab(SiteClient browser, string item, string tab)
        {
            // For item R28BIN and tab _PropertiesCribBin this gets
            // "Go/INVENTORY/_PropertiesCribBin/?pageId=INVENTORY_Properties_R28BIN", the page id
            // of the item page fetched before.
            return browser.Get("Go/INVENTORY/" + tab + "/?pageId=INVENTORY_Properties_" + item);
        }

        [Fact]
        public void ItemsBinIsUpdatedAndDeletedFromTheBinsTab()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('R28BIN', 'Bolt');" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('01-R28U', 1, 'R28U', 'R28BIN', 0)");
            SiteClient browser = LogIn("R28BIN");
            SitePage item = browser.Get("INVENTORY/Properties/R28BIN");
            // Maximum 7 is posted to the bin row, and STATION is read only after the item's save.
            browser.SubmitForm(Tab(browser, "R28BIN", "_PropertiesCribBin"), Fields("Maximum", "7"), "_UpdatePropertiesCribBin");
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal(7, Convert.ToInt32(site.Sql("SELECT Maximum FROM STATION WHERE CribBin = '01-R28U'")));

            // The item page is drawn again after its save, so the delete round starts from a fresh
            // page.
            item = browser.Get("INVENTORY/Properties/R28BIN");
            browser.SubmitForm(Tab(browser, "R28BIN", "_PropertiesCribBin"), Fields(), "_DeletePropertiesCribBin");
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM STATION WHERE CribBin = '01-R28U'"));
        }

        [Fact]
        public void BinAddedFromTheBinsTabIsSavedAndDeletedOnTheSameVisit()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('I34BIN', 'Nut')");
            SiteClient browser = LogIn("I34BIN");
            SitePage item = browser.Get("INVENTORY/Properties/I34BIN");
            // The new bin is named by CribBin "01-I34A", and the answer must not report a required
            // field.
            SitePage added = browser.SubmitForm(Tab(browser, "I34BIN", "_PropertiesCribBin"), Fields("CribBin", "01-I34A"), "_AddNew");
            Assert.DoesNotContain("is required", added.Html);
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM STATION WHERE CribBin = '01-I34A'"));

            // The delete follows on the same item page without fetching it again, and its answer
            // must carry no cm-error.
            SitePage deleted = browser.SubmitForm(Tab(browser, "I34BIN", "_PropertiesCribBin"), Fields(), "_DeletePropertiesCribBin");
            Assert.DoesNotContain("cm-error", deleted.Html);
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM STATION WHERE CribBin = '01-I34A'"));
        }

        [Fact]
        public void KitLineIsUpdatedAndDeletedFromTheKitTab()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('R28KIT', 'Kit'), ('R28PART', 'Part');" +
                "INSERT INTO KIT (KitNumber, ItemNumber, Quantity, KitSequence) VALUES ('R28KIT', 'R28PART', 1, 1)");
            SiteClient browser = LogIn("R28KIT");
            SitePage item = browser.Get("INVENTORY/Properties/R28KIT");
            // The kit line's quantity is posted as 4, and KIT is read after the item's save.
            browser.SubmitForm(Tab(browser, "R28KIT", "_PropertiesKitGrid"), Fields("kitQuantity", "4"), "_UpdatePropertiesKit");
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal(4, Convert.ToInt32(site.Sql("SELECT Quantity FROM KIT WHERE KitNumber = 'R28KIT'")));

            item = browser.Get("INVENTORY/Properties/R28KIT");
            browser.SubmitForm(Tab(browser, "R28KIT", "_PropertiesKitGrid"), Fields(), "_DeletePropertiesKit");
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM KIT WHERE KitNumber = 'R28KIT'"));
        }

        [Fact]
        public void CrossReferenceIsUpdatedAndDeletedFromTheXrefTab()
        {
            // Relationship type 42 is inserted only when missing, through SELECT ... FROM DUAL
            // WHERE NOT EXISTS, so an existing row is left as it is.
            site.Sql("INSERT INTO RelationshipType (RelationshipTypeId, RelationshipTypeDescription, UsageType, Predefined) SELECT 42, 'Also', 1, 0 FROM DUAL WHERE NOT EXISTS (SELECT * FROM RelationshipType WHERE RelationshipTypeId = 42);" +
                "INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('R28XREF', 'Saw'), ('R28BLADE', 'Blade');" +
                "INSERT INTO ITEMRELATIONSHIP (ItemNumber, RelatedItemNumber, RelatedQuantity, RelationshipTypeId, Precedence) VALUES ('R28XREF', 'R28BLADE', 1, 42, 1)");
            SiteClient browser = LogIn("R28XREF");
            SitePage item = browser.Get("INVENTORY/Properties/R28XREF");
            browser.SubmitForm(Tab(browser, "R28XREF", "_PropertiesXREFItemsGrid"), Fields("RelatedQuantity", "3"), "_UpdatePropertiesXREFItemsGrid");
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal(3, Convert.ToInt32(site.Sql("SELECT RelatedQuantity FROM ITEMRELATIONSHIP WHERE ItemNumber = 'R28XREF'")));

            item = browser.Get("INVENTORY/Properties/R28XREF");
            browser.SubmitForm(Tab(browser, "R28XREF", "_PropertiesXREFItemsGrid"), Fields(), "_DeletePropertiesXREFItemsGrid");
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM ITEMRELATIONSHIP WHERE ItemNumber = 'R28XREF'"));
        }

        [Fact]
        public void GaugeMeasurementIsAddedUpdatedAndDeletedFromTheMeasurementsTab()
        {
            site.Sql("INSERT IGNORE INTO ItemType (ItemType, ItemTypeDesc) VALUES (3, 'Gauge')");
            SiteClient browser = LogIn("R28GAUGE");
            // The gauge item is created on the new-item page at id -1 with ItemType 3, which is
            // seeded above with INSERT IGNORE.
            browser.SubmitForm(browser.Get("Go/INVENTORY/Properties/-1"), Fields("ItemNumber", "R28GAUGE", "Description1", "Caliper", "ItemType", "3"));
            SitePage item = browser.Get("INVENTORY/Properties/R28GAUGE");
            // AddNewReference gives the item a calibration reference, the InventryGauge row that
            // measurements join to through CalibrationReferenceID.
            browser.SubmitForm(Tab(browser, "R28GAUGE", "_PropertiesGauge"), Fields(), "AddNewReference");
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            // Counts the item's measurements through its calibration reference; no measurement
            // exists yet at this point.
            const string measurements = "SELECT COUNT(*) FROM GaugeMeasurement m JOIN InventryGauge g ON g.CalibrationReferenceID = m.CalibrationReferenceID WHERE g.ItemNumber = 'R28GAUGE'";

            item = browser.Get("INVENTORY/Properties/R28GAUGE");
            // The measurement is Bore, standard 1, between 0.99 and 1.01; the update that follows
            // changes only MaxValue to 1.05.
            browser.SubmitForm(Tab(browser, "R28GAUGE", "_PropertiesGaugeMeasurementGrid"), Fields("Description", "Bore", "Standard", "1", "MinValue", "0.99", "MaxValue", "1.01"), "AddNewGaugeMeasurementGrid");
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal(1L, site.Sql(measurements));

            item = browser.Get("INVENTORY/Properties/R28GAUGE");
            browser.SubmitForm(Tab(browser, "R28GAUGE", "_PropertiesGaugeMeasurementGrid"), Fields("MaxValue", "1.05"), "UpdateGaugeMeasurementGrid");
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            // Replacing COUNT(*) with m.MaxValue reuses the same joins to read the one
            // measurement's maximum, a decimal compared with 1.05m.
            Assert.Equal(1.05m, site.Sql(measurements.Replace("COUNT(*)", "m.MaxValue")));

            item = browser.Get("INVENTORY/Properties/R28GAUGE");
            browser.SubmitForm(Tab(browser, "R28GAUGE", "_PropertiesGaugeMeasurementGrid"), Fields(), "DeleteGaugeMeasurementGrid");
            Assert.Contains("\"Success\":true", browser.SubmitForm(item, Fields()).Html);
            Assert.Equal(0L, site.Sql(measurements));
        }

        [Fact]
        public void ReworkBinsConfirmedStepCreatesTheReworkedItem()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, ItemType) VALUES ('R28RW', 'Drill', 1);" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('01-R28RW', 1, 'R28RW', 'R28RW', 1)");
            SiteClient browser = LogIn("R28RW");
            SitePage bin = browser.Get("CribBin/Properties/01-R28RW");
            // The first post, with no step given, is answered with a request to confirm step 3.
            Assert.Contains("\"Step\":3", browser.SubmitForm(bin, Fields(), "_CreateReworkBin").Html);
            // The answer asks to confirm step 3; the page offers the steps after it.
            Assert.Contains("<option>5</option>", bin.Html);
            // Posting the same page again with Step 5 creates the reworked item, numbered as the
            // item plus "R".
            Assert.Contains("\"Success\":true", browser.SubmitForm(bin, Fields("Step", "5"), "_CreateReworkBin").Html);
            Assert.Equal("R28RWR", site.Sql("SELECT ReworkedItemNumber FROM INVENTRY WHERE ItemNumber = 'R28RW'"));
        }

        [Fact]
        public void BinIsPurgedWhenItsWarningIsConfirmed()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('R28PURGE', 'Tape');" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('01-R28P', 1, 'R28P', 'R28PURGE', 2)");
            SiteClient browser = LogIn("R28PURGE");
            SitePage popup = browser.Get("CribBin/_PurgeBinPopup/01-R28P");
            // The popup's first post is answered with Status "1", the warning; the popup already
            // carries a status field of 2 for the confirmed post.
            SitePage asked = browser.SubmitForm(popup, Fields());
            Assert.Contains("\"Status\":\"1\"", asked.Html);
            Assert.Contains("name=\"status\" value=\"2\"", popup.Html);
            // Reposting with status 2 and binOption 1 removes the bin row.
            Assert.Contains("\"Success\":true", browser.SubmitForm(popup, Fields("status", "2", "binOption", "1")).Html);
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM STATION WHERE CribBin = '01-R28P'"));
        }

        [Fact]
        public void EmployeeIsLinkedToACraftCodeFromItsEmployeesGrid()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('R28EMP', 'Gloves');" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('1-R28E', 1, 'R28E', 'R28EMP', 9);" +
                "INSERT IGNORE INTO CRAFTCODE (CraftCode, CraftDescription) VALUES ('R28EC', 'Welders')");
            SiteClient browser = LogIn("R28EMP");
            SitePage limits = browser.Get("Go/ITEMLIMIT/_CraftCodesLimitsGrid/R28EMP");
            // The R28EC limit is posted first, and the limits page must link to that craft code's
            // employees, with its HTML as the failure message.
            browser.SubmitForm(limits, Fields("key", "R28EC", "value", "5"));
            Match link = Regex.Match(limits.Html, "href=\"/([^\"]*_Employees[^\"]*craftcode=R28EC[^\"]*)\"");
            Assert.True(link.Success, limits.Html);

            SitePage employees = browser.Get(System.Web.HttpUtility.HtmlDecode(link.Groups[1].Value));
            link = Regex.Match(employees.Html, "href=\"/([^\"]*_Employees[^\"]*empfilter=2[^\"]*)\"");
            // The all employees list must include R28EMP, but the link is made by posting the id
            // on the craft code's own employees page rather than on that list.
            Assert.Contains("R28EMP", browser.Get(System.Web.HttpUtility.HtmlDecode(link.Groups[1].Value)).Html);
            Assert.Contains("\"success\":true", browser.SubmitForm(employees, Fields("key", "R28EMP")).Html);
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM EMPLOYEECRAFT WHERE CraftCode = 'R28EC' AND EmployeeID = 'R28EMP'"));
        }
    }
}
