using System.Collections.Generic;
using Xunit;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The property pages of the site (items, bins, cribs, sites, suppliers, craft codes, item
    /// limits) as a user works them: from the menu's grid screen to a record's page and its saves.
    /// </summary>
    [Collection("Site")]
    public class PropertyPagesTests
    {
        readonly SiteFixture site;

        public PropertyPagesTests(SiteFixture site)
        {
            this.site = site;
        }

        static Dictionary<string, string> Fields(params string[] nameValues)
        {
            var fields = new Dictionary<string, string>();
            for (int i = 0; i < nameValues.Length; i += 2)
                fields[nameValues[i]] = nameValues[i + 1];
            return fields;
        }

        [Fact]
        public void CraftCodeIsAddedFromItsGridScreenAfterAnEmptyCodeIsRefused()
        {
            site.AddEmployee("PPCRAFT", "Craft123");
            SiteClient browser = site.LogIn("PPCRAFT", "Craft123");
            Assert.Contains("href=\"/CraftCode/GRIDPROPERTIES\"", browser.Get("Go/Home/Index/").Html);
            SitePage grid = browser.Get("CraftCode/GRIDPROPERTIES");
            Assert.Equal("Craft / Labor Code", grid.Title);

            SitePage page = browser.Get("Go/CraftCode/Properties/-1");
            SitePage refused = browser.Submit(page, Fields("CraftCodeMember", "", "CraftDescription", "Welder"));
            Assert.Contains("\"Success\":false", refused.Html);
            Assert.Contains("Code required", refused.Html);

            SitePage saved = browser.Submit(page, Fields("CraftCodeMember", "PPWELD", "CraftDescription", "Welder", "CraftHourlyRate", "12.5"));
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Equal("Welder", site.Sql("SELECT CraftDescription FROM CraftCode WHERE CraftCode = 'PPWELD'"));
            Assert.Contains("PPWELD", browser.Get("CraftCode/GRIDPROPERTIES").Html);
        }

        [Fact]
        public void SupplierIsAddedOnlyByAnEmployeeWhoMayAddSuppliers()
        {
            site.AddEmployee("PPSUPV", "Sup123", "Supplier:View Supplier");
            SiteClient viewer = site.LogIn("PPSUPV", "Sup123");
            Assert.Equal(200, viewer.Get("SUPPLIER/GRIDPROPERTIES").Status);
            SitePage refused = viewer.Get("Go/SUPPLIER/Properties/-1");
            Assert.Equal("Error", refused.Title);

            site.AddEmployee("PPSUP", "Sup123", "Supplier:View Supplier", "Supplier:Add Supplier", "Supplier:Edit Supplier");
            SiteClient browser = site.LogIn("PPSUP", "Sup123");
            Assert.Contains("href=\"/SUPPLIER/GRIDPROPERTIES\"", browser.Get("Go/Home/Index/").Html);
            SitePage page = browser.Get("Go/SUPPLIER/Properties/-1");
            SitePage saved = browser.Submit(page, Fields("VendorNumber", "PPACME", "VendorName", "Acme Tools"));
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Equal("Acme Tools", site.Sql("SELECT VendorName FROM VENDOR WHERE VendorNumber = 'PPACME'"));
            Assert.Contains("Acme Tools", browser.Get("SUPPLIER/GRIDPROPERTIES").Html);
        }

        [Fact]
        public void SiteProfileIsAddedWithTheCreatorsAccessAfterABadEmailIsRefused()
        {
            site.AddEmployee("PPSITE", "Site123");
            SiteClient browser = site.LogIn("PPSITE", "Site123");
            Assert.Contains("href=\"/SiteProfile/GridProperties\"", browser.Get("Go/Home/Index/").Html);
            Assert.Contains("DEFAULT", browser.Get("SiteProfile/GridProperties").Html);

            SitePage page = browser.Get("Go/SiteProfile/Properties/-1");
            SitePage refused = browser.Submit(page, Fields("SiteID", "PPNORTH", "SiteDescription", "North plant", "SitePOEMailAddress", "not an address"));
            Assert.Contains("\"Success\":false", refused.Html);
            Assert.Contains("SitePOEMailAddress", refused.Html);

            SitePage saved = browser.Submit(page, Fields("SiteID", "PPNORTH", "SiteDescription", "North plant", "SitePOEMailAddress", "buyer@example.com"));
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Equal("North plant", site.Sql("SELECT SiteDescription FROM SiteProfile WHERE SiteID = 'PPNORTH'"));
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM EmployeeSite WHERE EmployeeID = 'PPSITE' AND SiteID = 'PPNORTH' AND SiteAccessOption = 1"));
        }

        [Fact]
        public void CribIsAddedBySomeoneWithSiteAccessAndAnEmployeeGivenAccessToIt()
        {
            // Without access to the crib's site the crib is refused.
            site.AddEmployee("PPCRIBX", "Crib123");
            SiteClient stranger = site.LogIn("PPCRIBX", "Crib123");
            SitePage refused = stranger.Submit(stranger.Get("Go/Crib/Properties/-1"), Fields("CribMember", "71", "Name", "Crib 71"));
            Assert.Contains("Access to site DEFAULT is required.", refused.Html);

            site.AddEmployee("PPCRIB", "Crib123");
            site.Sql("INSERT INTO EmployeeSite (EmployeeID, SiteID, SiteAccessOption, CribAccessOption) VALUES ('PPCRIB', 'DEFAULT', 1, 1)");
            site.Sql("INSERT INTO EMPLOYEE (Id, Name, EmployeePassword, EmployeeAccessLevel) VALUES ('PPCRIBW', 'Crib worker', 'x', 1)");
            SiteClient browser = site.LogIn("PPCRIB", "Crib123");
            Assert.Contains("href=\"/Crib/GridProperties\"", browser.Get("Go/Home/Index/").Html);
            SitePage saved = browser.Submit(browser.Get("Go/Crib/Properties/-1"), Fields("CribMember", "71", "Name", "Crib 71"));
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Contains("Crib 71", browser.Get("Crib/GridProperties").Html);

            // Access to the crib: refused for an employee of global access, given to another,
            // written with the crib's save.
            SitePage page = browser.Get("Go/Crib/Properties/71");
            SitePage employees = browser.Get("Go/Crib/_PropertiesEmployeeCribAccess/?pageId=Crib_Properties_71");
            Assert.Contains("PPCRIBW", employees.Html);
            Assert.Contains("Employee has Global Access Level", browser.Post("Go/Crib/UpdateEmployeeCribField/",
                Fields("pageId", "Crib_Properties_71", "field", "EmployeeAccessPrimary_PPCRIB", "value", "true")).Html);
            Assert.Contains("\"success\":true", browser.Post("Go/Crib/UpdateEmployeeCribField/",
                Fields("pageId", "Crib_Properties_71", "field", "EmployeeAccessPrimary_PPCRIBW", "value", "true")).Html);
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields()).Html);
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM EmployeeCrib WHERE EmployeeID = 'PPCRIBW' AND Crib = 71 AND CribAccessOption = 1"));
        }
    }
}
