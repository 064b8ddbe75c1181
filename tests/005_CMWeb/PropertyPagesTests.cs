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
    }
}
