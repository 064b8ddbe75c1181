/*
 * Drives the site's property pages over HTTP as a logged-in employee would, and checks the results
 * both in the returned HTML or JSON and in the database through the shared fixture's Sql. Each
 * test makes its own employee with AddEmployee, logs in to get a SiteClient, and opens a record
 * page with Get, where id -1 gives a new record. It then changes the record through tab and field
 * endpoints that name the page by its pageId, and writes the changes with Submit of that page.
 * Order matters: the code opens each page before the posts that name it, and rows added on tabs
 * reach the database only at the next Submit. All tests share one database, so each uses its own
 * employee names, item numbers and crib numbers, and guards rows that other tests also insert. The
 * helpers Add, AddBin and Follow merge field sets, give an item a bin, and follow a link found in
 * a page.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;
using static ValviVik.Tests.Site.SiteFixture;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The property pages of the site (items, bins, cribs, sites, suppliers, craft codes, item
    /// limits) as a user works them: from the menu's grid screen to a record's page and its saves.
    /// </summary>
    [Collection("Site")]
    public class PropertyPagesTests
    {
        /// <summary>
        /// The fixture shared by every class of the "Site" collection. xUnit runs such classes one
        /// after another, so these tests see one database and one site in turn and must not depend
        /// on running first.
        /// </summary>
        readonly SiteFixture site;

        /// <summary>
        /// xUnit creates a new instance of the class for each test and passes it the collection's
        /// single fixture.
        /// </summary>
        public PropertyPagesTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Walks the craft-code screen from the home menu to a new record. The same opened page is
        /// submitted twice, so a refused save leaves the page open for a corrected one.
        /// </summary>
        [Fact]
        public void CraftCodeIsAddedFromItsGridScreenAfterAnEmptyCodeIsRefused()
        {
            // The employee is made with AddEmployee and no permission strings, yet the menu link
            // and grid below open for it.
            site.AddEmployee("PPCRAFT", "Craft123");
            SiteClient browser = site.LogIn("PPCRAFT", "Craft123");
            // The home page must link the grid screen, and the grid is then fetched by the same
            // path the link writes, without the Go prefix.
            Assert.Contains("href=\"/CraftCode/GRIDPROPERTIES\"", browser.Get("Go/Home/Index/").Html);
            SitePage grid = browser.Get("CraftCode/GRIDPROPERTIES");
            Assert.Equal("Craft / Labor Code", grid.Title);

            // Id -1 opens an empty page for a new record, and the code given in the form becomes
            // its key.
            SitePage page = browser.Get("Go/CraftCode/Properties/-1");
            // An empty CraftCodeMember is sent. The answer is JSON with "Success":false and a text
            // naming the missing code.
            SitePage refused = browser.Submit(page, Fields("CraftCodeMember", "", "CraftDescription", "Welder"));
            Assert.Contains("\"Success\":false", refused.Html);
            Assert.Contains("Code required", refused.Html);

            // The same page object is posted again, now with a code and a CraftHourlyRate of 12.5,
            // and the save accepts it.
            SitePage saved = browser.Submit(page, Fields("CraftCodeMember", "PPWELD", "CraftDescription", "Welder", "CraftHourlyRate", "12.5"));
            Assert.Contains("\"Success\":true", saved.Html);
            // The row is read back with Sql rather than through the site, so the check sees what
            // the save wrote.
            Assert.Equal("Welder", site.Sql("SELECT CraftDescription FROM CraftCode WHERE CraftCode = 'PPWELD'"));
            // A fresh GET of the grid lists the new code.
            Assert.Contains("PPWELD", browser.Get("CraftCode/GRIDPROPERTIES").Html);
        }

        /// <summary>
        /// Rights come from permission strings of the form area:action given to AddEmployee. View
        /// alone opens the grid but not a new-record page.
        /// </summary>
        [Fact]
        public void SupplierIsAddedOnlyByAnEmployeeWhoMayAddSuppliers()
        {
            site.AddEmployee("PPSUPV", "Sup123", "Supplier:View Supplier");
            SiteClient viewer = site.LogIn("PPSUPV", "Sup123");
            Assert.Equal(200, viewer.Get("SUPPLIER/GRIDPROPERTIES").Status);
            // Without the add right, the new-record page comes back as the site's error page,
            // recognised by its title.
            SitePage refused = viewer.Get("Go/SUPPLIER/Properties/-1");
            Assert.Equal("Error", refused.Title);

            // A second employee holds the view, add and edit rights, and the first employee stays
            // as it is.
            site.AddEmployee("PPSUP", "Sup123", "Supplier:View Supplier", "Supplier:Add Supplier", "Supplier:Edit Supplier");
            SiteClient browser = site.LogIn("PPSUP", "Sup123");
            Assert.Contains("href=\"/SUPPLIER/GRIDPROPERTIES\"", browser.Get("Go/Home/Index/").Html);
            SitePage page = browser.Get("Go/SUPPLIER/Properties/-1");
            // VendorNumber is the key and VendorName the name written to the VENDOR table.
            SitePage saved = browser.Submit(page, Fields("VendorNumber", "PPACME", "VendorName", "Acme Tools"));
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Equal("Acme Tools", site.Sql("SELECT VendorName FROM VENDOR WHERE VendorNumber = 'PPACME'"));
            Assert.Contains("Acme Tools", browser.Get("SUPPLIER/GRIDPROPERTIES").Html);
        }

        /// <summary>
        /// A new site is refused for a malformed PO e-mail address and then saved. Its creator is
        /// given access to it, and its own user-table labels are switched on and set.
        /// </summary>
        [Fact]
        public void SiteProfileIsAddedWithTheCreatorsAccessAfterABadEmailIsRefusedAndLabelsItsUserTables()
        {
            site.AddEmployee("PPSITE", "Site123");
            SiteClient browser = site.LogIn("PPSITE", "Site123");
            // The site-profile link and grid use a mixed-case path. The grid already lists the
            // DEFAULT site that the other tests rely on.
            Assert.Contains("href=\"/SiteProfile/GridProperties\"", browser.Get("Go/Home/Index/").Html);
            Assert.Contains("DEFAULT", browser.Get("SiteProfile/GridProperties").Html);

            SitePage page = browser.Get("Go/SiteProfile/Properties/-1");
            // The refused answer names the field at fault, SitePOEMailAddress.
            SitePage refused = browser.Submit(page, Fields("SiteID", "PPNORTH", "SiteDescription", "North plant", "SitePOEMailAddress", "not an address"));
            Assert.Contains("\"Success\":false", refused.Html);
            Assert.Contains("SitePOEMailAddress", refused.Html);

            // The same page is resubmitted with a well-formed address.
            SitePage saved = browser.Submit(page, Fields("SiteID", "PPNORTH", "SiteDescription", "North plant", "SitePOEMailAddress", "buyer@example.com"));
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Equal("North plant", site.Sql("SELECT SiteDescription FROM SiteProfile WHERE SiteID = 'PPNORTH'"));
            // COUNT(*) comes back from Sql as a long, hence 1L. The creator's EmployeeSite row
            // carries SiteAccessOption 1.
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM EmployeeSite WHERE EmployeeID = 'PPSITE' AND SiteID = 'PPNORTH' AND SiteAccessOption = 1"));

            // The site's own labels of the user tables: overridden, then labelled on the tab.
            page = browser.Get("Go/SiteProfile/Properties/PPNORTH");
            // Switching IsUserOverride on and saving gives the site an override row, linked
            // through SiteUserOverrideNo as the last check shows.
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields("IsUserOverride", "true")).Html);
            // The override tab is fetched by the page's pageId, which joins the controller, the
            // action and the record id with underscores.
            Assert.Contains("<td>6</td>", browser.Get("Go/SiteProfile/_PropertiesUserOverride/?pageId=SiteProfile_Properties_PPNORTH").Html);
            // UpdateField changes one property of the page named by pageId. Field endpoints answer
            // with a lower-case "success", unlike the upper-case "Success" of a save, and Contains
            // is case-sensitive.
            Assert.Contains("\"success\":true", browser.Post("Go/SiteProfile/UpdateField/", Fields("pageId", "SiteProfile_Properties_PPNORTH", "propertyname", "UserLabel_1", "value", "Department")).Html);
            // The label reaches the database only with this second save of the page.
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields("IsUserOverride", "true")).Html);
            // The label set for UserLabel_1 is read from User1Label of the override row that the
            // site points to.
            Assert.Equal("Department", site.Sql("SELECT o.User1Label FROM UserOverride o JOIN SiteProfile s ON s.SiteUserOverrideNo = o.UserOverrideNo WHERE s.SiteID = 'PPNORTH'"));
        }

        /// <summary>
        /// The geocoding call goes to a local GeoCodeServer, started on the fixture's GeoCodePort
        /// and given one known address with its coordinates.
        /// </summary>
        [Fact]
        public void SiteProfileTakesTheGeoCodeOfItsAddressFromTheGeocodingService()
        {
            // The using block disposes the server when the block ends, also when an assertion
            // inside it fails.
            using (var service = new GeoCodeServer.GeoCodeServer(SiteFixture.GeoCodePort))
            {
                service.Add("1 Main Street, Springfield", 39.7817, -89.6501);
                site.AddEmployee("PPGEO", "Geo123");
                SiteClient browser = site.LogIn("PPGEO", "Geo123");
                // The site is saved with two ship-to lines that together make up the address the
                // service knows. The answer of this save is not checked.
                browser.Submit(browser.Get("Go/SiteProfile/Properties/-1"), Fields("SiteID", "PPGEO", "SiteDescription", "Geo plant", "SiteShipTo1", "1 Main Street", "SiteShipTo2", "Springfield"));
                // The saved site is opened again by its id, so that GetGeoCode works on a page
                // holding that address.
                SitePage page = browser.Get("Go/SiteProfile/Properties/PPGEO");

                // An explicit address field that the service has no entry for gives
                // "success":false.
                Assert.Contains("\"success\":false", browser.SubmitForm(page, Fields("address", "Nowhere 9"), "GetGeoCode").Html);
                // With no address field, the page's own ship-to lines are sent joined with a comma
                // and a space, which matches the service's entry.
                SitePage geo = browser.SubmitForm(page, Fields(), "GetGeoCode");
                Assert.Contains("\"formattedAddress\":\"1 Main Street, Springfield\"", geo.Html);
                // The answer fills the page's latitude and longitude, saved with the site.
                Assert.Contains("\"Success\":true", browser.Submit(page, Fields("Latitude", Regex.Match(geo.Html, "\"latitude\":([-0-9.]+)").Groups[1].Value,
                    "Longitude", Regex.Match(geo.Html, "\"longitude\":([-0-9.]+)").Groups[1].Value)).Html);
                // Both coordinates are read as one string, so a single comparison checks the pair
                // the save wrote.
                Assert.Equal("39.7817 -89.6501", site.Sql("SELECT CONCAT(0 + Latitude, ' ', 0 + Longitude) FROM SiteProfile WHERE SiteID = 'PPGEO'"));
            }
        }

        /// <summary>
        /// A crib is refused to an employee without access to its site, and saved for one granted
        /// that access through EmployeeSite. The crib's access tab then rejects access for a global
        /// employee and grants it to a plain one.
        /// </summary>
        [Fact]
        public void CribIsAddedBySomeoneWithSiteAccessAndAnEmployeeGivenAccessToIt()
        {
            // Without access to the crib's site the crib is refused.
            site.AddEmployee("PPCRIBX", "Crib123");
            // PPCRIBX has no EmployeeSite row, so the new crib, which is placed in site DEFAULT,
            // is refused with that site named.
            SiteClient stranger = site.LogIn("PPCRIBX", "Crib123");
            SitePage refused = stranger.Submit(stranger.Get("Go/Crib/Properties/-1"), Fields("CribMember", "71", "Name", "Crib 71"));
            Assert.Contains("Access to site DEFAULT is required.", refused.Html);

            site.AddEmployee("PPCRIB", "Crib123");
            // Access to DEFAULT is written straight into EmployeeSite for PPCRIB.
            site.Sql("INSERT INTO EmployeeSite (EmployeeID, SiteID, SiteAccessOption, CribAccessOption) VALUES ('PPCRIB', 'DEFAULT', 1, 1)");
            // A second employee is inserted with EmployeeAccessLevel 1 and no EmployeeSite row,
            // and it shows up in the crib's access list.
            site.Sql("INSERT INTO EMPLOYEE (Id, Name, EmployeePassword, EmployeeAccessLevel) VALUES ('PPCRIBW', 'Crib worker', 'x', 1)");
            SiteClient browser = site.LogIn("PPCRIB", "Crib123");
            Assert.Contains("href=\"/Crib/GridProperties\"", browser.Get("Go/Home/Index/").Html);
            // Crib number 71 is given in CribMember and becomes the record id used in the page
            // paths below.
            SitePage saved = browser.Submit(browser.Get("Go/Crib/Properties/-1"), Fields("CribMember", "71", "Name", "Crib 71"));
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Contains("Crib 71", browser.Get("Crib/GridProperties").Html);

            // Access to the crib: refused for an employee of global access, given to another,
            // written with the crib's save.
            SitePage page = browser.Get("Go/Crib/Properties/71");
            // The access tab lists employees, including PPCRIBW inserted above.
            SitePage employees = browser.Get("Go/Crib/_PropertiesEmployeeCribAccess/?pageId=Crib_Properties_71");
            Assert.Contains("PPCRIBW", employees.Html);
            // PPCRIB, made by AddEmployee, is refused access to the crib with the global-access
            // message. The field name is EmployeeAccessPrimary_ followed by the employee id.
            Assert.Contains("Employee has Global Access Level", browser.Post("Go/Crib/UpdateEmployeeCribField/",
                Fields("pageId", "Crib_Properties_71", "field", "EmployeeAccessPrimary_PPCRIB", "value", "true")).Html);
            // The same field for PPCRIBW is accepted, but it is only held on the page until the
            // page is saved.
            Assert.Contains("\"success\":true", browser.Post("Go/Crib/UpdateEmployeeCribField/",
                Fields("pageId", "Crib_Properties_71", "field", "EmployeeAccessPrimary_PPCRIBW", "value", "true")).Html);
            // An empty field set submits the page as it stands, which writes the access change
            // into EmployeeCrib.
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields()).Html);
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM EmployeeCrib WHERE EmployeeID = 'PPCRIBW' AND Crib = 71 AND CribAccessOption = 1"));
        }

        /// <summary>
        /// One item page collects a bin, a supplier, a kit component, a cross-reference and a
        /// craft-code limit, all written by one save, and then makes a reworked item. The rows
        /// these depend on are inserted first.
        /// </summary>
        [Fact]
        public void ItemIsSavedWithItsBinSupplierKitComponentCrossReferenceAndCraftLimitAndItsReworkedItemMade()
        {
            site.AddEmployee("PPITEM", "Item123");
            site.Sql("INSERT INTO EmployeeSite (EmployeeID, SiteID, SiteAccessOption, CribAccessOption) VALUES ('PPITEM', 'DEFAULT', 1, 1)");
            // Crib 42 has a two-digit number, so its bins match the crib-bin pattern that refuses
            // crib 4 below.
            site.Sql("INSERT INTO Crib (Crib, Name, SiteID) VALUES (42, 'Crib 42', 'DEFAULT')");
            site.Sql("INSERT INTO VENDOR (VendorNumber, VendorName) VALUES ('PPVEND', 'Nail supplier')");
            // Guarded by NOT EXISTS, so the row is inserted only once on the shared database.
            site.Sql("INSERT INTO RelationshipType (RelationshipTypeId, RelationshipTypeDescription, UsageType, Predefined) SELECT 42, 'Also', 1, 0 FROM DUAL WHERE NOT EXISTS (SELECT * FROM RelationshipType WHERE RelationshipTypeId = 42)");
            // INSERT IGNORE is used because another test inserts the same ItemType 1; the later
            // insert is then skipped without an error.
            site.Sql("INSERT IGNORE INTO ItemType (ItemType, ItemTypeDesc) VALUES (1, 'Reworkable')");
            site.Sql("INSERT INTO CraftCode (CraftCode, CraftDescription) VALUES ('PPITEMCC', 'Fitter')");
            SiteClient browser = site.LogIn("PPITEM", "Item123");
            Assert.Contains("href=\"/INVENTORY/GRIDPROPERTIES\"", browser.Get("Go/Home/Index/").Html);
            Assert.Equal(200, browser.Get("INVENTORY/GRIDPROPERTIES").Status);
            // PPNAIL is created first so that the kit and cross-reference tabs can name it.
            Assert.Contains("\"Success\":true", browser.Submit(browser.Get("Go/INVENTORY/Properties/-1"), Fields("ItemNumber", "PPNAIL", "Description1", "Nail")).Html);

            SitePage page = browser.Get("Go/INVENTORY/Properties/-1");
            // A fresh new-record page is used for the hammer. It gets ItemType 1, which
            // CreateReworkedItem accepts further down.
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields("ItemNumber", "PPHAMMER", "Description1", "Hammer", "ItemType", "1")).Html);
            // The hammer is reopened by its item number, so the tab posts address
            // INVENTORY_Properties_PPHAMMER.
            page = browser.Get("Go/INVENTORY/Properties/PPHAMMER");
            // This is the base field set of every tab post below. Add copies it and adds each
            // row's fields, so this dictionary itself stays unchanged.
            var tab = Fields("pageId", "INVENTORY_Properties_PPHAMMER", "CMModelUpdate", "true");
            // The page links its crib-bin tab with its own pageId, which confirms the id used by
            // the posts.
            Assert.Contains("_PropertiesCribBin/?pageId=INVENTORY_Properties_PPHAMMER", page.Html);

            // A bin of a one-digit crib does not match the crib-bin pattern; crib 42's is added.
            Assert.Contains("Crib-Bin does not match regular expression", browser.Post("Go/INVENTORY/_AddNewPropertiesCribBin/", Add(tab, "CribBin", "4-A01", "Item", "PPHAMMER")).Html);
            // The answer is the tab's grid, listing the added bin.
            Assert.Contains("42-A01", browser.Post("Go/INVENTORY/_AddNewPropertiesCribBin/", Add(tab, "CribBin", "42-A01", "Item", "PPHAMMER")).Html);
            // The supplier row gives a vendor item number and a first cost, Cost0, of 3.5. The
            // grid shows the vendor's name.
            Assert.Contains("Nail supplier", browser.Post("Go/INVENTORY/_AddNewPropertiesSuppliersGrid/", Add(tab, "VendorNumber", "PPVEND", "VendorItemNumber", "N-1", "Cost0", "3.5")).Html);
            // Adds PPNAIL with quantity 2 as the first kit component.
            Assert.Contains("PPNAIL", browser.Post("Go/INVENTORY/_AddNewPropertiesKit/", Add(tab, "kitItemNumber", "PPNAIL", "kitQuantity", "2", "kitKitDescription", "nails", "KitSequence", "1")).Html);
            // Several components at once (the kit tab's popup): a quantity that is no number is refused, 3 more nails are added.
            Assert.Contains("_KitAddMultiplePopup/?pageId=INVENTORY_Properties_PPHAMMER", browser.Get("Go/INVENTORY/_PropertiesKitGrid/?pageId=INVENTORY_Properties_PPHAMMER").Html);
            // The popup has one quantity box per item, named txtqty_ followed by the item number.
            Assert.Contains("txtqty_PPNAIL", browser.Get("Go/INVENTORY/_KitAddMultiplePopup/?pageId=INVENTORY_Properties_PPHAMMER").Html);
            // A quantity that is not a number answers "hasError":true. These KitQtyUpdate calls
            // carry no pageId.
            Assert.Contains("\"hasError\":true", browser.Post("Go/Kit/KitQtyUpdate/", Fields("propertyname", "txtqty_PPNAIL", "value", "x")).Html);
            // The valid quantity 3 is set, and its answer is not checked.
            browser.Post("Go/Kit/KitQtyUpdate/", Fields("propertyname", "txtqty_PPNAIL", "value", "3"));
            // Applying the popup adds to the existing component: 2 from the single add plus 3 here
            // gives the 5 checked after the save.
            Assert.Contains("\"success\":true", browser.Post("Go/INVENTORY/KitAddMultipleApply/", tab).Html);
            // RelationshipTypeId 4242 has no row, so the cross-reference is refused with the
            // missing type named.
            Assert.Contains("Record of type RelationshipType does not exist", browser.Post("Go/INVENTORY/_AddNewPropertiesXREFItemsGrid/", Add(tab, "RelatedItemNumber", "PPNAIL", "RelatedQuantity", "1", "RelationshipTypeId", "4242")).Html);
            // Type 42, inserted above, is accepted.
            Assert.Contains("PPNAIL", browser.Post("Go/INVENTORY/_AddNewPropertiesXREFItemsGrid/", Add(tab, "RelatedItemNumber", "PPNAIL", "RelatedQuantity", "1", "RelationshipTypeId", "42")).Html);
            // The limits grid lists PPITEMCC, inserted above.
            Assert.Contains("PPITEMCC", browser.Get("Go/INVENTORY/_PropertiesLimitsGrid/?pageId=INVENTORY_Properties_PPHAMMER").Html);
            // The limit is keyed by craft code, with the property Limit set to 3.
            Assert.Contains("\"success\":true", browser.Post("Go/INVENTORY/UpdateCraftCodeLimit/", Add(tab, "key", "PPITEMCC", "propertyname", "Limit", "value", "3")).Html);
            // One save writes all the tab rows added above.
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields()).Html);

            Assert.Equal("PPHAMMER", site.Sql("SELECT Item FROM STATION WHERE CribBin = '42-A01'"));
            Assert.Equal("N-1", site.Sql("SELECT VendorItemNumber FROM AltVendor WHERE ItemNumber = 'PPHAMMER' AND VendorNumber = 'PPVEND'"));
            // Quantity 2 from the single add plus 3 from the popup gives 5. Convert.ToInt32 keeps
            // the comparison independent of the numeric type Sql returns.
            Assert.Equal(5, System.Convert.ToInt32(site.Sql("SELECT Quantity FROM KIT WHERE KitNumber = 'PPHAMMER' AND ItemNumber = 'PPNAIL'")));
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM ItemRelationship WHERE ItemNumber = 'PPHAMMER' AND RelatedItemNumber = 'PPNAIL'"));
            Assert.Equal(3, System.Convert.ToInt32(site.Sql("SELECT ItemLimit FROM ItemLimit WHERE ItemNumber = 'PPHAMMER' AND CraftCode = 'PPITEMCC'")));

            // The reworked item of a reworkable item; the plain nail is refused.
            SitePage reworked = browser.Post("Go/INVENTORY/CreateReworkedItem/", Fields("pageId", "INVENTORY_Properties_PPHAMMER"));
            Assert.Contains("\"itemnumber\":\"PPHAMMERR\"", reworked.Html);
            // The page must be saved for the hammer to record its ReworkedItemNumber.
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields()).Html);
            Assert.Equal("PPHAMMERR", site.Sql("SELECT ReworkedItemNumber FROM INVENTRY WHERE ItemNumber = 'PPHAMMER'"));
            // The reworked item's description is the original's followed by " Reworked".
            Assert.Equal("Hammer Reworked", site.Sql("SELECT Description1 FROM INVENTRY WHERE ItemNumber = 'PPHAMMERR'"));
            // The nail's page is opened so that a page exists under its pageId for the refused
            // call.
            browser.Get("Go/INVENTORY/Properties/PPNAIL");
            Assert.Contains("The item is not of a reworkable type.", browser.Post("Go/INVENTORY/CreateReworkedItem/", Fields("pageId", "INVENTORY_Properties_PPNAIL")).Html);
        }

        /// <summary>
        /// Copies the base fields into a new dictionary, then sets the given name/value pairs over
        /// them. A given name that is already in the base replaces its value, and the base set is
        /// never changed.
        /// </summary>
        static Dictionary<string, string> Add(Dictionary<string, string> fields, params string[] nameValues)
        {
            var all = new Dictionary<string, string>(fields);
            foreach (var field in Fields(nameValues))
                all[field.Key] = field.Value;
            return all;
        }
    
        /// <summary>
        /// A bin made through an item's page is found from its crib's grid and opened on its own
        /// page, where a scheduled price, its maximum and its order point are saved.
        /// </summary>
        [Fact]
        public void CribBinIsOpenedFromItsCribsGridAndSavedAndAnUnknownBinIsNotFound()
        {
            site.AddEmployee("PPBIN", "Bin123");
            site.Sql("INSERT INTO EmployeeSite (EmployeeID, SiteID, SiteAccessOption, CribAccessOption) VALUES ('PPBIN', 'DEFAULT', 1, 1)");
            site.Sql("INSERT INTO Crib (Crib, Name, SiteID) VALUES (43, 'Crib 43', 'DEFAULT')");
            SiteClient browser = site.LogIn("PPBIN", "Bin123");
            // These setup calls are not checked: item PPWRENCH, its bin 43-B7, and the save that
            // writes the bin.
            browser.Submit(browser.Get("Go/INVENTORY/Properties/-1"), Fields("ItemNumber", "PPWRENCH", "Description1", "Wrench"));
            SitePage item = browser.Get("Go/INVENTORY/Properties/PPWRENCH");
            browser.Post("Go/INVENTORY/_AddNewPropertiesCribBin/", Fields("pageId", "INVENTORY_Properties_PPWRENCH", "CMModelUpdate", "true", "CribBin", "43-B7", "Item", "PPWRENCH"));
            browser.Submit(item, Fields());

            Assert.Contains("href=\"/CRIBBIN/CRIBBINGRIDPROPERTIES\"", browser.Get("Go/Home/Index/").Html);
            Assert.Equal(200, browser.Get("CRIBBIN/CRIBBINGRIDPROPERTIES").Status);
            // The crib's grid, chosen by crib=43, links each bin's page by its crib-bin.
            Assert.Contains("href=\"/Go/CRIBBIN/Properties/43-B7\"", browser.Get("Go/CRIBBIN/_CribBinGrid/?crib=43").Html);
            SitePage page = browser.Get("Go/CRIBBIN/Properties/43-B7");
            // A price change scheduled for the bin is saved with it.
            Assert.Contains("SchedulePrice_IssuePrice", browser.Get("Go/CRIBBIN/_ScheduledPriceChange/?pageId=CRIBBIN_Properties_43_B7&flagEnablePriceChange=true").Html);
            // In the pageId, the hyphen of 43-B7 becomes an underscore. The scheduled price is a
            // quantity of 5 at an issue price of 2.5.
            Assert.Contains("\"Success\":true", browser.Post("Go/CRIBBIN/PendingPriceOkay/", Fields("pageId", "CRIBBIN_Properties_43_B7", "SchedulePrice_Quantity", "5", "SchedulePrice_IssuePrice", "2.5")).Html);
            // Saves the bin together with the pending price. The order point is given as
            // OverrideOrderPoint.
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields("Maximum", "20", "OverrideOrderPoint", "5")).Html);
            Assert.Equal(20, System.Convert.ToInt32(site.Sql("SELECT Maximum FROM STATION WHERE CribBin = '43-B7'")));
            // Sql returns the IssuePrice column as a decimal, so the expected value is the decimal
            // 2.5m.
            Assert.Equal(2.5m, site.Sql("SELECT IssuePrice FROM PendingPrice WHERE CribBin = '43-B7' AND Quantity = 5"));
            // The order need recalculated now: the bin below its order point orders up to its maximum.
            Assert.Contains("\"orderNowQuantity\":20", browser.Post("Go/CRIBBIN/SubmitCalculateNow/", Fields("pageId", "CRIBBIN_Properties_43_B7")).Html);

            // A crib-bin that does not exist opens a page titled Record Not Found instead of an
            // empty record.
            Assert.Equal("Record Not Found", browser.Get("Go/CRIBBIN/Properties/43-NONE").Title);
        }
    
        /// <summary>
        /// The item-limits screen stays closed while its option is off, yet its popups still add a
        /// group and a craft code. The group's limit and items are then set through the screen's
        /// endpoints.
        /// </summary>
        [Fact]
        public void ItemLimitsScreenIsRefusedWhileItemLimitsAreOffAndItsPopupsAddAGroupAndACraftCodeAndTheGroupGetsALimit()
        {
            // The option (Options/EnableItemLimits) is read once per site start; the test
            // databases start without it.
            site.AddEmployee("PPLIMIT", "Limit123");
            SiteClient browser = site.LogIn("PPLIMIT", "Limit123");
            // The menu leaves out the screen's link.
            Assert.DoesNotContain("/ITEMLIMIT/ItemLimits", browser.Get("Go/Home/Index/").Html);
            // Opening the screen directly gives the error page with the authorisation message.
            SitePage refused = browser.Get("ITEMLIMIT/ItemLimits");
            Assert.Equal("Error", refused.Title);
            Assert.Contains("Authorization Denied", refused.Html);

            // The group is added for site DEFAULT through NewSiteID.
            Assert.Contains("\"success\":true", browser.Post("Go/ITEMLIMIT/AddNewItemLimitGroup/", Fields("GrpName", "PPGLOVES", "NewSiteID", "DEFAULT", "GrpDescription", "Gloves")).Html);
            Assert.Equal("Gloves", site.Sql("SELECT GrpDescription FROM ItemLimitGrp WHERE GrpName = 'PPGLOVES'"));
            // The craft-code popup keeps the craft-code page's rule that a code is required.
            Assert.Contains("Code required", browser.Post("Go/ITEMLIMIT/AddNewCraftCode/", Fields("CraftCodeMember", "", "CraftDescription", "Painter")).Html);
            Assert.Contains("\"success\":true", browser.Post("Go/ITEMLIMIT/AddNewCraftCode/", Fields("CraftCodeMember", "PPPAINT", "CraftDescription", "Painter", "CraftHourlyRate", "9")).Html);
            Assert.Equal("Painter", site.Sql("SELECT CraftDescription FROM CraftCode WHERE CraftCode = 'PPPAINT'"));

            // The screen's group mode: the group's limit for the craft code, saved at once.
            object group = site.Sql("SELECT ItemLimitGrpNo FROM ItemLimitGrp WHERE GrpName = 'PPGLOVES'");
            // Called for its effect on the page named ITEMLIMIT_ItemLimits_, whose id part is
            // empty. Its answer is not checked.
            browser.Get("Go/ITEMLIMIT/_ItemGroupCallback/?filter=1&pageId=ITEMLIMIT_ItemLimits_");
            // The group number read by Sql is put into the path as the grid's id.
            Assert.Contains("PPPAINT", browser.Get("Go/ITEMLIMIT/_CraftCodesLimitsGrid/" + group + "?pageId=ITEMLIMIT_ItemLimits_").Html);
            // The limit is set by craft code alone; the post carries no group, so the group comes
            // from the page's state.
            Assert.Contains("\"success\":true", browser.Post("Go/ITEMLIMIT/UpdateCraftCodeLimit/", Fields("pageId", "ITEMLIMIT_ItemLimits_", "key", "PPPAINT", "propertyname", "Limit", "value", "4")).Html);
            // @0 is bound to the group number passed after the SQL text.
            Assert.Equal(4, System.Convert.ToInt32(site.Sql("SELECT ItemLimit FROM ItemLimitGrpLimit WHERE ItemLimitGrpNo = @0 AND CraftCode = 'PPPAINT'", group)));

            // Items of the group, one after another: the group is saved after each.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('PPGLOVE1', 'Glove 1'), ('PPGLOVE2', 'Glove 2')");
            // The group's item grid lists the new items before they are added to the group.
            Assert.Contains("PPGLOVE2", browser.Get("Go/ITEMLIMIT/_Items/" + group + "?pageId=ITEMLIMIT_ItemLimits_").Html);
            // Each item gets its own post with the value true.
            foreach (string item in new[] { "PPGLOVE1", "PPGLOVE2" })
                Assert.Contains("\"success\":true", browser.Post("Go/ITEMLIMIT/UpdateItemLimitGrpLimit/", Fields("pageId", "ITEMLIMIT_ItemLimits_", "key", item, "value", "true")).Html);
            // LIKE 'PPGLOVE%' counts only the two items inserted here.
            Assert.Equal(2L, site.Sql("SELECT COUNT(*) FROM ItemLimitGrpExt WHERE ItemLimitGrpNo = @0 AND ItemNumber LIKE 'PPGLOVE%'", group));
        }
    
        /// <summary>
        /// A gauge item gets a calibration reference. A request for several measurements is refused
        /// without an increment, then creates them once one is given.
        /// </summary>
        [Fact]
        public void GaugeGetsItsCalibrationReferenceAndMeasurementsAfterSeveralWithoutIncrementAreRefused()
        {
            site.AddEmployee("PPGAUGE", "Gauge123");
            // ItemType 3 is inserted if it is missing, and the caliper is given that type.
            site.Sql("INSERT IGNORE INTO ItemType (ItemType, ItemTypeDesc) VALUES (3, 'Gauge')");
            SiteClient browser = site.LogIn("PPGAUGE", "Gauge123");
            browser.Submit(browser.Get("Go/INVENTORY/Properties/-1"), Fields("ItemNumber", "PPCALIPER", "Description1", "Caliper", "ItemType", "3"));
            SitePage page = browser.Get("Go/INVENTORY/Properties/PPCALIPER");
            var tab = Fields("pageId", "INVENTORY_Properties_PPCALIPER");
            // The gauge tab offers AddNewReference.
            Assert.Contains("AddNewReference", browser.Get("Go/INVENTORY/_PropertiesGauge/?pageId=INVENTORY_Properties_PPCALIPER").Html);
            // The reference is made on the page, and the save below writes it.
            Assert.Contains("\"success\":true", browser.Post("Go/INVENTORY/AddNewReference/", tab).Html);
            // The measurements are written with the reference's key: it is saved first.
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields()).Html);
            // Opened before any values are given, the popup shows its first-standard message.
            Assert.Contains("The first standard value is required.", browser.Get("Go/INVENTORY/_DefineMultipleMeasurementsPopup/?pageId=INVENTORY_Properties_PPCALIPER").Html);

            // Asks for three measurements from standard 1 with a tolerance override of 0.01, but
            // with no Increment yet.
            var measurements = Add(tab, "CMModelUpdate", "true", "NumberOfMeasurementsToCreate", "3", "Standard", "1", "Description", "Bore", "ToleranceOverride", "0.01");
            Assert.Contains("An increment is required to create several measurements.", browser.Post("Go/INVENTORY/DefineMultipleMeasurements/", measurements).Html);
            // The same dictionary gets the missing Increment and is posted again.
            measurements["Increment"] = "0.5";
            Assert.Contains("\"success\":true", browser.Post("Go/INVENTORY/DefineMultipleMeasurements/", measurements).Html);
            // The measurements join to the item through the reference's CalibrationReferenceID.
            Assert.Equal(3L, site.Sql("SELECT COUNT(*) FROM GaugeMeasurement m JOIN InventryGauge g ON g.CalibrationReferenceID = m.CalibrationReferenceID WHERE g.ItemNumber = 'PPCALIPER'"));
            // With standard 1 and increment 0.5, the three standards are 1, 1.5 and 2. The largest
            // maximum, 2 plus the 0.01 tolerance, is 2.01.
            Assert.Equal(2.01m, site.Sql("SELECT MAX(m.MaxValue) FROM GaugeMeasurement m JOIN InventryGauge g ON g.CalibrationReferenceID = m.CalibrationReferenceID WHERE g.ItemNumber = 'PPCALIPER'"));
        }
    
        /// <summary>A bin of an item through the item's page (crib of two digits at least).</summary>
        void AddBin(SiteClient browser, string item, string cribBin)
        {
            // The item's page is opened first, so the bin post finds it under its pageId.
            SitePage page = browser.Get("Go/INVENTORY/Properties/" + item);
            browser.Post("Go/INVENTORY/_AddNewPropertiesCribBin/", Fields("pageId", "INVENTORY_Properties_" + item, "CMModelUpdate", "true", "CribBin", cribBin, "Item", item));
            // The save writes the bin into STATION.
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields()).Html);
        }

        /// <summary>
        /// A bin is purged through its popup. A purge confirmed for a popup opened on an unknown
        /// bin is refused.
        /// </summary>
        [Fact]
        public void BinIsPurgedAndAnUnknownBinIsRefused()
        {
            site.AddEmployee("PPPURGE", "Purge123");
            site.Sql("INSERT INTO EmployeeSite (EmployeeID, SiteID, SiteAccessOption, CribAccessOption) VALUES ('PPPURGE', 'DEFAULT', 1, 1)");
            site.Sql("INSERT INTO Crib (Crib, Name, SiteID) VALUES (44, 'Crib 44', 'DEFAULT')");
            SiteClient browser = site.LogIn("PPPURGE", "Purge123");
            browser.Submit(browser.Get("Go/INVENTORY/Properties/-1"), Fields("ItemNumber", "PPFILE", "Description1", "File"));
            AddBin(browser, "PPFILE", "44-C1");

            // The bin's page links the purge popup for its own crib-bin.
            Assert.Contains("href=\"/Go/CRIBBIN/_PurgeBinPopup/44-C1\"", browser.Get("Go/CRIBBIN/Properties/44-C1").Html);
            // The popup opens even for the unknown bin 44-NONE, with its confirm action.
            Assert.Contains("PurgeBinOk", browser.Get("Go/CRIBBIN/_PurgeBinPopup/44-NONE").Html);
            Assert.Contains("44-NONE\\u0027 does not exist.", browser.Post("Go/CRIBBIN/PurgeBinOk/", Fields("binOption", "1", "InvOption", "0", "status", "1")).Html);
            // Reopening the popup for 44-C1 makes the next confirm act on the real bin.
            browser.Get("Go/CRIBBIN/_PurgeBinPopup/44-C1");
            // An empty reasonCode is accepted for the purge.
            Assert.Contains("\"Success\":true", browser.Post("Go/CRIBBIN/PurgeBinOk/", Fields("reasonCode", "", "binOption", "1", "InvOption", "0", "status", "1")).Html);
            // No STATION row is left for the bin.
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM STATION WHERE CribBin = '44-C1'"));
        }

        /// <summary>
        /// A bin's quantity is changed from the crib-bin grid's quantity form, then seen from the
        /// bin's page and its history.
        /// </summary>
        [Fact]
        public void BinQuantityIsChangedFromTheCribBinsGridAndPage()
        {
            site.AddEmployee("PPBINQTY", "Qty123");
            site.Sql("INSERT INTO EmployeeSite (EmployeeID, SiteID, SiteAccessOption, CribAccessOption) VALUES ('PPBINQTY', 'DEFAULT', 1, 1)");
            site.Sql("INSERT INTO Crib (Crib, Name, SiteID) VALUES (48, 'Crib 48', 'DEFAULT')");
            SiteClient browser = site.LogIn("PPBINQTY", "Qty123");
            browser.Submit(browser.Get("Go/INVENTORY/Properties/-1"), Fields("ItemNumber", "PPNUT", "Description1", "Nut"));
            AddBin(browser, "PPNUT", "48-D1");

            // The grid's BinQtyChanger form is submitted with the bin's Id to get the change form.
            SitePage changer = browser.SubmitForm(browser.Get("CRIBBIN/CRIBBINGRIDPROPERTIES"), Fields("Id", "48-D1"), "BinQtyChanger");
            // An Adjustment Amount: the form's script sets New Bin Quantity to the old quantity plus it.
            int old = int.Parse(Regex.Match(changer.Html, "name=\"AdjustmentAmount\" oninput=\"this.form.NewBinQuantity.value = \\+this.value \\+ (-?\\d+)\"").Groups[1].Value);
            // The new quantity is sent as the script would set it, the parsed old quantity plus 7,
            // and YesBinQtyChngr commits it.
            Assert.Contains("\"Success\":true", browser.SubmitForm(changer, Fields("AdjustmentAmount", "7", "NewBinQuantity", (old + 7).ToString(), "Comment", "recount", "cmd", "commit"), "YesBinQtyChngr").Html);
            // 7 is expected, so the freshly added bin's old quantity is 0, and 0 + 7 gives 7.
            Assert.Equal(7, System.Convert.ToInt32(site.Sql("SELECT BinQuantity FROM STATION WHERE CribBin = '48-D1'")));
            // The bin's page opens the change of its own quantity; its history tab lists the change.
            SitePage page = browser.Get("Go/CRIBBIN/Properties/48-D1");
            // Follow finds the quantity link on the bin's page, and the form shows the quantity
            // just committed.
            Assert.Contains("Bin Quantity: 7", Follow(browser, page, "BinQtyChanger").Html);
            // The history tab lists the change with the type COUNT.
            Assert.Contains("<td>COUNT</td>", Follow(browser, page, "_HistoryGrid").Html);
        }

        /// <summary>
        /// A bin recounted in the database behind an open page takes the database's quantities when
        /// its plant quantity is reset, and a later save keeps them. The item's history shows a
        /// purchase order for the bin.
        /// </summary>
        [Fact]
        public void CribBinPageResetsItsPlantQuantityAndTheItemPageShowsItsHistory()
        {
            site.AddEmployee("PPHIST", "Hist123");
            site.Sql("INSERT INTO EmployeeSite (EmployeeID, SiteID, SiteAccessOption, CribAccessOption) VALUES ('PPHIST', 'DEFAULT', 1, 1)");
            site.Sql("INSERT INTO Crib (Crib, Name, SiteID) VALUES (49, 'Crib 49', 'DEFAULT')");
            SiteClient browser = site.LogIn("PPHIST", "Hist123");
            browser.Submit(browser.Get("Go/INVENTORY/Properties/-1"), Fields("ItemNumber", "PPBOLT", "Description1", "Bolt"));
            AddBin(browser, "PPBOLT", "49-F1");
            // One Sql call runs three statements: a supplier guarded by NOT EXISTS, a PO, and a PO
            // line for PPBOLT in bin 49-F1 of quantity 3 at a cost of 1.5.
            site.Sql("INSERT INTO VENDOR (VendorNumber, VendorName) SELECT 'PPH-V', 'Supplier' FROM DUAL WHERE NOT EXISTS (SELECT * FROM VENDOR WHERE VendorNumber = 'PPH-V');" +
                "INSERT INTO PO (PONumber, POStatusNo, PODate, Vendor) VALUES (93901, 1, NOW(), 'PPH-V');" +
                "INSERT INTO PODETAIL (PONumber, Item, CribBin, Crib, Quantity, Cost, DateOrdered, VendorNumber) VALUES (93901, 'PPBOLT', '49-F1', 49, 3, 1.5, NOW(), 'PPH-V')");

            // The bin counted meanwhile: the page's bin takes the quantities the database holds.
            SitePage page = browser.Get("Go/CRIBBIN/Properties/49-F1");
            // The quantities are changed after the page was opened, so the page's bin still holds
            // the old values.
            site.Sql("UPDATE STATION SET BinQuantity = 4, Quantity = 4 WHERE CribBin = '49-F1'");
            // ResetPlantQuantity is a form on the bin's page.
            Assert.Contains("\"Success\":true", browser.SubmitForm(page, Fields(), "ResetPlantQuantity").Html);
            // The page's form read again (its link) saves without undoing the recount.
            Assert.Contains("\"Success\":true", browser.SubmitForm(Follow(browser, page, "_PropertiesCribBinCallback"), Fields(), "Save").Html);
            // Shows a quantity of 4 and a count of 0 ADJUS transactions: the recount stays and the
            // save makes no adjustment.
            Assert.Equal("4 0", site.Sql("SELECT CONCAT(BinQuantity, ' ', (SELECT COUNT(*) FROM TRANS WHERE CribBin = '49-F1' AND TypeDescription = 'ADJUS')) FROM STATION WHERE CribBin = '49-F1'"));
            // The item's history tab lists PO number 93901, inserted above.
            Assert.Contains("<td>93901</td>", Follow(browser, browser.Get("Go/INVENTORY/Properties/PPBOLT"), "_HistoryGrid").Html);
        }

        /// <summary>
        /// Finds the first link on the page whose path has the action as a segment, and fetches it.
        /// If there is none, the test fails with the page's address.
        /// </summary>
        static SitePage Follow(SiteClient browser, SitePage page, string action)
        {
            // Captures the path without its leading slash; when several links name the action, the
            // first match wins.
            Match link = Regex.Match(page.Html, "href=\"/([^\"]*/" + action + "/[^\"]*)\"");
            Assert.True(link.Success, "No link to " + action + " on " + page.Address);
            // Links inside HTML attributes write & as &amp;, which is turned back before the GET
            // so the query parameters stay separate.
            return browser.Get(link.Groups[1].Value.Replace("&amp;", "&"));
        }

        /// <summary>
        /// The rework bin of a reworkable item's bin is made in steps for the item's reworked item.
        /// A second one for the same item and crib is refused.
        /// </summary>
        [Fact]
        public void ReworkBinIsMadeForTheReworkedItemOfAReworkableBinsItemOnlyOnce()
        {
            site.AddEmployee("PPRWBIN", "Rework123");
            site.Sql("INSERT INTO EmployeeSite (EmployeeID, SiteID, SiteAccessOption, CribAccessOption) VALUES ('PPRWBIN', 'DEFAULT', 1, 1)");
            site.Sql("INSERT INTO Crib (Crib, Name, SiteID) VALUES (45, 'Crib 45', 'DEFAULT')");
            site.Sql("INSERT IGNORE INTO ItemType (ItemType, ItemTypeDesc) VALUES (1, 'Reworkable')");
            SiteClient browser = site.LogIn("PPRWBIN", "Rework123");
            // The drill is reworkable, with ItemType 1, and gets bin 45-D1.
            browser.Submit(browser.Get("Go/INVENTORY/Properties/-1"), Fields("ItemNumber", "PPDRILL", "Description1", "Drill", "ItemType", "1"));
            AddBin(browser, "PPDRILL", "45-D1");
            SitePage item = browser.Get("Go/INVENTORY/Properties/PPDRILL");
            // CreateReworkedItem and the save make PPDRILLR, and their answers are not checked.
            browser.Post("Go/INVENTORY/CreateReworkedItem/", Fields("pageId", "INVENTORY_Properties_PPDRILL"));
            browser.Submit(item, Fields());

            SitePage bin = browser.Get("Go/CRIBBIN/Properties/45-D1");
            // Step 1 starts the rework-bin steps on the bin's page.
            var rework = Fields("pageId", "CRIBBIN_Properties_45_D1", "Step", "1");
            Assert.Contains("_CreateReworkBin", bin.Html);
            // The answer to step 1 names Step 3.
            Assert.Contains("\"Step\":3", browser.Post("Go/CRIBBIN/_CreateReworkBin/", rework).Html);
            // The same dictionary is changed to step 4, which makes the bin.
            rework["Step"] = "4";
            SitePage made = browser.Post("Go/CRIBBIN/_CreateReworkBin/", rework);
            Assert.Contains("\"Success\":true", made.Html);
            // The new crib-bin is the old one with R appended.
            Assert.Contains("\"var_cribBin\":\"45-D1R\"", made.Html);

            // The page then opens the new bin of the reworked item.
            SitePage newBin = browser.Get("Go/CRIBBIN/Properties/-1?crib=45&NewCribBin=45-D1R&NewItem=PPDRILLR");
            // Saving the new-bin page, opened with crib, bin and item in its query, writes the
            // STATION row.
            Assert.Contains("\"Success\":true", browser.Submit(newBin, Fields()).Html);
            Assert.Equal("PPDRILLR", site.Sql("SELECT Item FROM STATION WHERE CribBin = '45-D1R'"));

            // A second rework bin for the same item and crib is refused.
            browser.Get("Go/CRIBBIN/Properties/45-D1");
            // Step is set back to 1, since the dictionary still holds 4.
            rework["Step"] = "1";
            SitePage again = browser.Post("Go/CRIBBIN/_CreateReworkBin/", rework);
            // The refusal names the existing rework bin and its item.
            Assert.Contains("\"Success\":false", again.Html);
            Assert.Contains("Rework bin 45-D1R of item PPDRILLR already exists.", again.Html);
        }
    
        /// <summary>
        /// A crib overrides the cycle-count settings of its class. A duration of 60 is refused on
        /// save, and 6 is saved.
        /// </summary>
        [Fact]
        public void CribGetsItsOwnCycleCountSettingsAfterADurationBeyondTwoYearsIsRefused()
        {
            site.AddEmployee("PPCOUNT", "Count123");
            site.Sql("INSERT INTO EmployeeSite (EmployeeID, SiteID, SiteAccessOption, CribAccessOption) VALUES ('PPCOUNT', 'DEFAULT', 1, 1)");
            site.Sql("INSERT INTO Crib (Crib, Name, SiteID) VALUES (46, 'Crib 46', 'DEFAULT')");
            // Adds a class only when the table is empty; otherwise any class already there is
            // used.
            site.Sql("INSERT INTO CycleCountClass (CycleCountClassNo, CycleCountClassID, Description) SELECT 46, 'PPA', 'Class PPA' FROM DUAL WHERE NOT EXISTS (SELECT * FROM CycleCountClass)");
            // The first class by CycleCountClassID is used, whichever it is.
            object classNo = site.Sql("SELECT CycleCountClassNo FROM CycleCountClass ORDER BY CycleCountClassID LIMIT 1");
            // Settings for Crib 0 and that class are added if missing, with a duration of 12. @0
            // binds the class number.
            site.Sql("INSERT INTO CycleCountSettings (Crib, CycleCountClassNo, CycleDuration, ExpectedAccuracy, CycleEndDay, CycleEndDate) SELECT 0, @0, 12, 95, 1, '2027-01-01' FROM DUAL WHERE NOT EXISTS (SELECT * FROM CycleCountSettings WHERE Crib = 0 AND CycleCountClassNo = @0)", classNo);
            SiteClient browser = site.LogIn("PPCOUNT", "Count123");
            SitePage page = browser.Get("Go/Crib/Properties/46");
            // The crib's page loads the class list by a callback carrying its pageId.
            Assert.Contains("_CBCycleCountClassNoCallback/?pageId=Crib_Properties_46", page.Html);
            // The class that has settings is selected in that list.
            Assert.Contains("value=\"" + classNo + "\" selected", browser.Get("Go/Crib/_CBCycleCountClassNoCallback/?pageId=Crib_Properties_46").Html);
            // The schedule criteria for the overriding class name the crib.
            Assert.Contains("Crib: 46", browser.Get("Go/Crib/_ScheduleCriteria/?pageId=Crib_Properties_46&CycleCountClassNo=" + classNo + "&flagOverrideClass=true").Html);
            // The audit history tabs of the crib and its cycle-count settings: empty on a new database.
            Assert.Contains("_AuditHistory/?pageId=Crib_Properties_46", page.Html);
            // Only the status is checked, not the content.
            Assert.Equal(200, browser.Get("Go/Crib/_AuditHistory/?pageId=Crib_Properties_46").Status);
            Assert.Equal(200, browser.Get("Go/Crib/_CycleCountingAuditHistory/?pageId=Crib_Properties_46").Status);

            // CycleDuration is set through the page's UpdateField, and the value is checked only
            // when the page is saved.
            var duration = Fields("pageId", "Crib_Properties_46", "propertyname", "CycleDuration", "value", "60");
            browser.Post("Go/Crib/UpdateField/", duration);
            // The save is refused for 60.
            Assert.Contains("\"Success\":false", browser.Submit(page, Fields()).Html);
            // The same dictionary is reused with 6.
            duration["value"] = "6";
            browser.Post("Go/Crib/UpdateField/", duration);
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields()).Html);
            // The crib's own settings row now holds 6.
            Assert.Equal(6, System.Convert.ToInt32(site.Sql("SELECT CycleDuration FROM CycleCountSettings WHERE Crib = 46")));
        }
    
        /// <summary>
        /// A serialized item's serial IDs are listed from its bin, trimmed and renamed before
        /// creation. An item that is not serialized is refused.
        /// </summary>
        [Fact]
        public void SerialIdsAreCreatedInTheBinsOfASerializedItemAndRefusedForAnotherItem()
        {
            site.AddEmployee("PPSERIAL", "Serial123");
            site.Sql("INSERT INTO EmployeeSite (EmployeeID, SiteID, SiteAccessOption, CribAccessOption) VALUES ('PPSERIAL', 'DEFAULT', 1, 1)");
            site.Sql("INSERT INTO Crib (Crib, Name, SiteID) VALUES (47, 'Crib 47', 'DEFAULT')");
            site.Sql("INSERT IGNORE INTO SerialStatus (SerialStatusNo, SerialStatusDescription) VALUES (0, 'Unassigned'), (1, 'Checked In'), (2, 'Checked Out'), (3, 'Inactive'), (4, 'Out of Service'), (5, 'Scrapped'), (6, 'Assembled'), (7, 'In Calibration'), (8, 'Lost'), (9, 'Off Site'), (10, 'In Repair'), (11, 'Unusable'), (12, 'Assembly Checkout')");
            SiteClient browser = site.LogIn("PPSERIAL", "Serial123");
            site.Sql("INSERT IGNORE INTO ItemType (ItemType, ItemTypeDesc) VALUES (2, 'Durable')");
            // PPMETER is ItemType 2 and Serialized, while PPTAPE is given neither.
            browser.Submit(browser.Get("Go/INVENTORY/Properties/-1"), Fields("ItemNumber", "PPMETER", "Description1", "Meter", "ItemType", "2", "Serialized", "1"));
            browser.Submit(browser.Get("Go/INVENTORY/Properties/-1"), Fields("ItemNumber", "PPTAPE", "Description1", "Tape"));
            AddBin(browser, "PPMETER", "47-E1");

            // The serialized item's page links its serial IDs' creation; another item's does not.
            Assert.DoesNotContain("CreateSerialID", browser.Get("Go/INVENTORY/Properties/PPTAPE").Html);
            // Opening the creation page of the plain item directly is refused, and the apostrophes
            // come HTML-encoded.
            SitePage plain = browser.Get("Go/Inventory/CreateSerialID/PPTAPE");
            Assert.Contains("Item &#39;PPTAPE&#39; is not serialized.", plain.Html);

            // Follow opens the creation page from the link on the item's page.
            SitePage page = Follow(browser, browser.Get("Go/INVENTORY/Properties/PPMETER"), "CreateSerialID");
            Assert.Equal("Create Serial ID", page.Title);
            // The creation page's pageId uses the mixed-case controller name Inventory.
            var serial = Fields("pageId", "Inventory_CreateSerialID_PPMETER");
            // Target crib 47 makes that crib's bins available.
            browser.Post("Go/Inventory/UpdateCreateSerialID/", Add(serial, "propertyname", "TargetCrib", "value", "47"));
            Assert.Contains("47-E1", browser.Get("Go/Inventory/_AvailableBinLocationsGrid/?pageId=Inventory_CreateSerialID_PPMETER").Html);
            // The item number is used as the serial prefix, which gives ids such as PPMETER-0002.
            browser.Post("Go/Inventory/UpdateCreateSerialID/", Add(serial, "propertyname", "IsItemNumberUsedForSerialIdPrefix", "value", "true"));
            // Two serials from bin 47-E1 are added to the list.
            Assert.Contains("\"success\":true", browser.Post("Go/Inventory/AddToSerialIDListClick/", Add(serial, "cribbin", "47-E1", "quantity", "2")).Html);
            SitePage list = browser.Get("Go/Inventory/_SerialIdsToCreateGrid/?pageId=Inventory_CreateSerialID_PPMETER");
            Assert.Contains("PPMETER-0002", list.Html);
            // The first taken off the list again is not created.
            Assert.Contains("\"success\":true", browser.SubmitForm(list, Fields(), "RemoveFromSerialIDListClick").Html);
            // The one left is renamed in its row's box.
            list = browser.Get("Go/Inventory/_SerialIdsToCreateGrid/?pageId=Inventory_CreateSerialID_PPMETER");
            // The remaining row's box is submitted with the new name PPMETER-R2.
            Assert.Contains("\"success\":true", browser.SubmitForm(list, Fields("value", "PPMETER-R2"), "UpdateCreateSerialID").Html);
            // Creates the serials still on the list.
            Assert.Contains("\"success\":true", browser.Post("Go/Inventory/CreateSerialIDClick/", serial).Html);
            // GROUP_CONCAT joins every serial of the item. Only PPMETER-R2 is found, so both the
            // removed serial and the old name are gone.
            Assert.Equal("PPMETER-R2", site.Sql("SELECT GROUP_CONCAT(SerialID) FROM ItemSerial WHERE ItemNumber = 'PPMETER'"));
        }

        /// <summary>
        /// Suppliers added to an item's page before and after its first save both belong to the
        /// item. The supplier's history tab shows an empty table.
        /// </summary>
        [Fact]
        public void ASupplierAddedAfterTheItemsFirstSaveIsTheItemsAndTheSuppliersHistoryIsEmpty()
        {
            // Two suppliers are inserted straight into VENDOR.
            site.Sql("INSERT INTO VENDOR (VendorNumber, VendorName) VALUES ('PLVENDA', 'First supplier'), ('PLVENDB', 'Second supplier')");
            // PLSUP holds only the supplier view right.
            site.AddEmployee("PLSUP", "Sup12345", "Supplier:View Supplier");
            SiteClient browser = site.LogIn("PLSUP", "Sup12345");
            SitePage page = browser.Get("Go/INVENTORY/Properties/-1");
            // The new page's pageId comes from another test class's PageId helper, since a new
            // record has no number yet.
            var tab = Fields("pageId", StockJobsSiteTests.PageId(page), "CMModelUpdate", "true");
            // The first supplier is added before the item has a number.
            Assert.Contains("First supplier", browser.Post("Go/INVENTORY/_AddNewPropertiesSuppliersGrid/", Add(tab, "VendorNumber", "PLVENDA", "VendorItemNumber", "A-1", "Cost0", "1")).Html);
            // The first save gives the item its number, PLSUPITEM.
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields("ItemNumber", "PLSUPITEM", "Description1", "Supplied")).Html);
            // The same page, now saved, takes a second supplier.
            Assert.Contains("Second supplier", browser.Post("Go/INVENTORY/_AddNewPropertiesSuppliersGrid/", Add(tab, "VendorNumber", "PLVENDB", "VendorItemNumber", "B-1", "Cost0", "2")).Html);
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields()).Html);
            // The second supplier is written under the item number from the first save.
            Assert.Equal("PLSUPITEM", site.Sql("SELECT ItemNumber FROM AltVendor WHERE VendorNumber = 'PLVENDB'"));

            SitePage supplier = browser.Get("Go/Supplier/Properties/PLVENDB");
            // The supplier page's history link is found by its _HistoryGrid path.
            SitePage history = browser.Get(Regex.Match(supplier.Html, "href=\"/([^\"]*_HistoryGrid[^\"]*)\"").Groups[1].Value);
            Assert.Equal(200, history.Status);
            // A table is rendered, but it has no data cells.
            Assert.Contains("<table", history.Html);
            Assert.DoesNotContain("<td>", history.Html);
        }
    }
}
