/*
 * Drives the Reports dashboards through a logged-on browser against the shared site fixture and
 * checks the HTML and JSON that come back. Most tests call OpenCriteria to create and log in a
 * fresh employee and fetch the criteria page via its menu link. They then submit refused and
 * accepted criteria, checking whether the dashboard redirects back to the criteria page or renders
 * the saved values. Some tests first write rows with site.Sql, so expectations come from the
 * database or from counts taken before the insert.
 */
using System;
using System.Collections.Generic;
using Xunit;
using static ValviVik.Tests.Site.SiteFixture;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The drill-down dashboards of the Reports area as a user runs them: the criteria page from the
    /// menu (its lookup lists), the criteria saved, the dashboard page showing them; the system
    /// health and visuals screens; and the JSON of the dashboards' Web API.
    /// </summary>
    [Collection("Site")]
    public class DashboardTests
    {
        /// <summary>
        /// The one fixture shared by every class in the "Site" collection, so rows and employees
        /// added here stay visible to the other tests; each test uses its own employee ID to avoid
        /// clashes.
        /// </summary>
        readonly SiteFixture site;

        /// <summary>
        /// xUnit supplies the collection's fixture instance through this constructor.
        /// </summary>
        public DashboardTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Quotes each crib of the DEFAULT site and joins them in crib order, so cribs 1 and 2 come
        /// out as "1","2"; Listed then turns that into ["1","2"], the form the site's JSON uses.
        /// </summary>
        const string DefaultCribs = "SELECT GROUP_CONCAT('\"', Crib, '\"' ORDER BY Crib) FROM CRIB WHERE SiteID = 'DEFAULT'";

        /// <summary>The values the query joins, as the JSON list the site answers.</summary>
        string Listed(string sql)
        {
            // Wraps whatever comma-joined text the query returns in brackets, so the comparison
            // follows the current database rather than a fixed list.
            return "[" + site.Sql(sql) + "]";
        }

        /// <summary>Logs on, opens the dashboard's criteria page from the menu; the page.</summary>
        SitePage OpenCriteria(string employee, string controller, out SiteClient browser)
        {
            // Every caller uses the same password, so only the employee ID has to differ between
            // tests.
            site.AddEmployee(employee, "Dash123");
            browser = site.LogIn(employee, "Dash123");
            string link = "/Reports/" + controller + "/Properties";
            // The menu on the home page must offer the link before it is followed, so a report
            // missing from the menu fails here.
            Assert.Contains("href=\"" + link + "\"", browser.Get("Go/Home/Index/").Html);
            // The link is site-absolute, while Get is given paths without the leading slash
            // elsewhere in this class.
            SitePage criteria = browser.Get(link.TrimStart('/'));
            Assert.Equal(200, criteria.Status);
            return criteria;
        }

        [Fact]
        public void DeadStockCriteriaPickedFromTheSiteListAreSavedAndShownOnTheDashboardAfterAWrongConsignmentIsRefused()
        {
            SitePage criteria = OpenCriteria("D15DEAD", "Deadstock", out SiteClient browser);
            // The site lookup on the criteria page lists the DEFAULT site.
            Assert.Contains("<td>DEFAULT</td>", criteria.Html);

            // Before criteria are saved the dashboard sends the user back to them; a consignment
            // option out of 0-2 is not saved.
            Assert.Equal("/Reports/Deadstock/Properties", browser.Get("Reports/Deadstock/Deadstock").Address.AbsolutePath);
            // Consignment 3 is outside the accepted 0-2 range, so the JSON answer is false and the
            // next request shows nothing was saved.
            Assert.Equal("{\"isValid\":false}", browser.Submit(criteria, Fields("NotIssuedSince", "2026-10-01", "Consignment", "3", "siteids", "DEFAULT")).Html);
            Assert.Equal("/Reports/Deadstock/Properties", browser.Get("Reports/Deadstock/Deadstock").Address.AbsolutePath);

            // The accepted submission adds an item class, which the dashboard then lists.
            Assert.Equal("{\"isValid\":true}", browser.Submit(criteria, Fields("NotIssuedSince", "2026-10-01", "Consignment", "1", "siteids", "DEFAULT", "itemclasses", "TOOLS")).Html);
            SitePage dashboard = browser.Get("Reports/Deadstock/Deadstock");
            // The ISO date entered comes back in month/day/year form without leading zeros.
            Assert.Contains("<dd>10/1/2026</dd>", dashboard.Html);
            Assert.Contains("<dd>TOOLS</dd>", dashboard.Html);
            Assert.Contains("href=\"/Reports/Deadstock/_DeadstockBar\"", dashboard.Html);
            // The site's drill-down page.
            Assert.Contains("DEFAULT", browser.Get("Reports/Deadstock/DeadstockBarDrill?SiteID=DEFAULT").Html);
            // From the system health chart: the site's dead stock since the date clicked.
            SitePage drilled = browser.Get("Reports/Deadstock/DeadstockFromDrill?siteid=DEFAULT&deaddate=09-15-2026&consignmentOption=2");
            // The query-string date is shown in the same month/day/year form as the saved
            // criteria.
            Assert.Contains("<dd>9/15/2026</dd>", drilled.Html);
            Assert.Contains("<dd>DEFAULT</dd>", drilled.Html);
        }

        [Fact]
        public void EmployeeUsageListsTheSitesEmployeesAndItsChartRefusesCriteriaWithoutAnEmployee()
        {
            site.AddEmployee("D15WORKER", "Dash123");
            // Puts the new worker in the DEFAULT site under a name so the employee lookup on the
            // criteria page shows both columns.
            site.Sql("UPDATE EMPLOYEE SET EmployeeSiteID = 'DEFAULT', Name = 'Dash Worker' WHERE Id = 'D15WORKER'");
            SitePage criteria = OpenCriteria("D15EMPL", "EmployeeUsage", out SiteClient browser);
            Assert.Contains("<td>D15WORKER</td><td>Dash Worker</td>", criteria.Html);

            // An empty employee list is still accepted by the save; it is the chart partial below
            // that refuses it.
            Assert.Equal("{\"viewmodel\":true}", browser.Submit(criteria, Fields("FromDate", "2026-01-01", "ToDate", "2026-06-30", "employees", "")).Html);
            Assert.Contains("An employee ID is required.", browser.Get("Reports/EmployeeUsage/_EmployeeUsageStackedBar").Html);

            Assert.Equal("{\"viewmodel\":true}", browser.Submit(criteria, Fields("FromDate", "2026-01-01", "ToDate", "2026-06-30", "employees", "D15WORKER")).Html);
            SitePage dashboard = browser.Get("Reports/EmployeeUsage/EmployeeUsage");
            Assert.Contains("<dd>D15WORKER</dd>", dashboard.Html);
            // This dashboard shows its end date with a midnight time, unlike the date-only form on
            // the dead stock dashboard.
            Assert.Contains("<dd>6/30/2026 12:00:00 AM</dd>", dashboard.Html);
        }

        [Fact]
        public void InventoryValueCriteriaAreSavedAndShownAfterAWrongConsignmentIsRefused()
        {
            SitePage criteria = OpenCriteria("D15INV", "InventoryValue", out SiteClient browser);
            // Consignment 7 is refused, so only the later submission reaches the dashboard.
            Assert.Equal("{\"valid\":false}", browser.Submit(criteria, Fields("NotIssuedSince", "2026-10-01", "Consignment", "7")).Html);
            Assert.Equal("{\"valid\":true}", browser.Submit(criteria, Fields("NotIssuedSince", "2026-10-01", "Consignment", "2", "itemtypes", "1")).Html);
            SitePage dashboard = browser.Get("Reports/InventoryValue/InventoryValue");
            // The dashboard echoes the saved consignment option 2 and item type 1 as plain values.
            Assert.Contains("<dd>2</dd>", dashboard.Html);
            Assert.Contains("<dd>1</dd>", dashboard.Html);
            Assert.Contains("href=\"/Reports/InventoryValue/_InventoryValueBar\"", dashboard.Html);
        }

        [Fact]
        public void ItemAndGroupUsageNeedsBothDatesAndShowsItsFourCharts()
        {
            SitePage criteria = OpenCriteria("D15ITEM", "ItemAndClassUsage", out SiteClient browser);
            // An empty start date is refused even though the end date is given, and the dashboard
            // then redirects back to the criteria.
            Assert.Equal("{\"valid\":false}", browser.Submit(criteria, Fields("FromDate", "", "ToDate", "2026-06-30")).Html);
            Assert.Equal("/Reports/ItemAndClassUsage/Properties", browser.Get("Reports/ItemAndClassUsage/ItemAndClassUsage").Address.AbsolutePath);

            Assert.Equal("{\"valid\":true}", browser.Submit(criteria, Fields("FromDate", "2026-01-01", "ToDate", "2026-06-30", "transTypes", "ISSUE")).Html);
            SitePage dashboard = browser.Get("Reports/ItemAndClassUsage/ItemAndClassUsage");
            Assert.Contains("<dd>ISSUE</dd>", dashboard.Html);
            // Each of the four chart partials must be linked from the dashboard.
            foreach (string chart in new[] { "_TopItemUsageBar", "_BottomItemUsageBar", "_TopItemClassUsageBar", "_BottomItemClassUsageBar" })
                Assert.Contains("href=\"/Reports/ItemAndClassUsage/" + chart + "\"", dashboard.Html);
        }

        [Fact]
        public void LowStockCriteriaWithTheBinQuantityChoiceAreSavedAfterAWrongConsignmentIsRefused()
        {
            SitePage criteria = OpenCriteria("D15LOW", "Lowstock", out SiteClient browser);
            // A consignment of 4 is refused, and the dashboard still redirects back to the
            // criteria page.
            Assert.Equal("{\"Success\":false}", browser.Submit(criteria, Fields("Consignment", "4", "binQtyFlag", "2")).Html);
            Assert.Equal("/Reports/Lowstock/Properties", browser.Get("Reports/Lowstock/Lowstock").Address.AbsolutePath);
            // The bin quantity choice 12 and bin type 3 are shown back on the dashboard.
            Assert.Equal("{\"Success\":true}", browser.Submit(criteria, Fields("Consignment", "0", "binQtyFlag", "12", "bintypes", "3")).Html);
            SitePage dashboard = browser.Get("Reports/Lowstock/Lowstock");
            Assert.Contains("<dd>12</dd>", dashboard.Html);
            Assert.Contains("<dd>3</dd>", dashboard.Html);
        }

        [Fact]
        public void OverstockRefusesAPercentageOverHundredAndSavesItsBasis()
        {
            SitePage criteria = OpenCriteria("D15OVER", "Overstock", out SiteClient browser);
            // 150 percent over the maximum is refused; 25 with basis 4 is then saved.
            Assert.Equal("{\"success\":false}", browser.Submit(criteria, Fields("PercentageOverMaximum", "150", "overstockBasis", "2", "ReplenishmentCycle", "1")).Html);
            Assert.Equal("{\"success\":true}", browser.Submit(criteria, Fields("PercentageOverMaximum", "25", "overstockBasis", "4", "ReplenishmentCycle", "1")).Html);
            SitePage dashboard = browser.Get("Reports/Overstock/Overstock");
            Assert.Contains("<dd>25</dd>", dashboard.Html);
            Assert.Contains("<dd>4</dd>", dashboard.Html);
            // The per-site drill-down links its pivot partial.
            Assert.Contains("href=\"/Reports/Overstock/_OverstockPivot\"", browser.Get("Reports/Overstock/OverstockBarDrill?SiteID=DEFAULT").Html);
        }

        [Fact]
        public void SiteUsageNeedsBothDatesAndDrillsIntoAMonthOfASite()
        {
            SitePage criteria = OpenCriteria("D15SITE", "SiteUsage", out SiteClient browser);
            // A missing end date is refused and leaves no criteria for the dashboard.
            Assert.Equal("{\"success\":false}", browser.Submit(criteria, Fields("FromDate", "2026-01-01", "ToDate", "")).Html);
            Assert.Equal("/Reports/SiteUsage/Properties", browser.Get("Reports/SiteUsage/SiteUsage").Address.AbsolutePath);
            Assert.Equal("{\"success\":true}", browser.Submit(criteria, Fields("FromDate", "2026-01-01", "ToDate", "2026-03-31", "siteids", "DEFAULT")).Html);
            Assert.Contains("<dd>DEFAULT</dd>", browser.Get("Reports/SiteUsage/SiteUsage").Html);
            // The month drill-down takes the first day of the month and the site in its query
            // string.
            SitePage month = browser.Get("Reports/SiteUsage/SiteUsageStackedBarDrill?month=2026-02-01&siteID=DEFAULT");
            Assert.Contains("href=\"/Reports/SiteUsage/_SiteUsagePivot\"", month.Html);
        }

        [Fact]
        public void StockUsageNeedsBothDatesAndShowsTheSavedCriteria()
        {
            SitePage criteria = OpenCriteria("D15STOCK", "StockUsage", out SiteClient browser);
            // Both dates empty is refused.
            Assert.Equal("{\"success\":false}", browser.Submit(criteria, Fields("FromDate", "", "ToDate", "")).Html);
            Assert.Equal("/Reports/StockUsage/Properties", browser.Get("Reports/StockUsage/StockUsage").Address.AbsolutePath);
            // The "(None)" item class, the lookup's entry for items without a group, is saved and
            // shown like any other class.
            Assert.Equal("{\"success\":true}", browser.Submit(criteria, Fields("FromDate", "2026-01-01", "ToDate", "2026-03-31", "itemclasses", "(None)")).Html);
            SitePage dashboard = browser.Get("Reports/StockUsage/StockUsage");
            Assert.Contains("<dd>(None)</dd>", dashboard.Html);
            Assert.Contains("href=\"/Reports/StockUsage/DrillDown\"", dashboard.Html);
        }

        [Fact]
        public void UsageReportsOutsideTheMenuKeepValidCriteriaAndOfferTheirDashboard()
        {
            // These reports are reached by address rather than through the menu, so no menu check
            // is made.
            site.AddEmployee("D15OUT", "Dash123");
            SiteClient browser = site.LogIn("D15OUT", "Dash123");
            // A consignment option out of 0-2, a missing end date: no dashboard is offered.
            var refusals = new Dictionary<string, string[]>
            {
                { "StockUsageAboveBelowAverage", new[] { "Consignment", "9", "Invalid Consignment - must be a 0, 1, 2" } },
                { "StockoutItemUsage", new[] { "ToDate", "", "To Date field is required" } },
                { "StockoutUsage", new[] { "ToDate", "", "To Date field is required" } },
            };
            // For each report a valid submission is saved first; then one field is spoiled and
            // resubmitted. The refused page must list the report's message and drop the dashboard
            // link, and the dashboard must still show the earlier saved criteria.
            foreach (var report in refusals)
            {
                string link = "href=\"/Reports/" + report.Key + "/" + report.Key + "\"";
                SitePage criteria = browser.Get("Reports/" + report.Key + "/Properties");
                // One set of fields covers what all three reports need, so the same dictionary
                // serves each of them.
                var fields = Fields("FromDate", "2026-01-01", "ToDate", "2026-03-31", "NotIssuedSince", "2026-01-01", "Consignment", "0", "siteids", "DEFAULT");
                SitePage saved = browser.Submit(criteria, fields);
                // The change is made only after the valid submission, so the saved page reflects
                // the unspoiled values.
                fields[report.Value[0]] = report.Value[1];
                SitePage refused = browser.Submit(criteria, fields);
                Assert.Contains("<li>" + report.Value[2] + "</li>", refused.Html);
                Assert.DoesNotContain(link, refused.Html);
                Assert.Contains(link, saved.Html);
                Assert.Contains("<dd>DEFAULT</dd>", browser.Get("Reports/" + report.Key + "/" + report.Key).Html);
            }

            // The above/below average pivot: a bin's quantity against its monthly usage.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('D15AVG', 'Average item');" +
                "INSERT INTO STATION (CribBin, Crib, Item, BinQuantity, MonthlyUsage) VALUES ('1-D15-AVG', 1, 'D15AVG', 10, 4)");
            // The criteria are submitted again after the rows are inserted, and the pivot is then
            // read with them.
            browser.Submit(browser.Get("Reports/StockUsageAboveBelowAverage/Properties"), Fields("NotIssuedSince", "2026-01-01", "Consignment", "0", "siteids", "DEFAULT"));
            Assert.Contains("href=\"/Reports/StockUsageAboveBelowAverage/_StockUsageAboveBelowAveragePivot\"", browser.Get("Reports/StockUsageAboveBelowAverage/DrillDown").Html);
            // For the bin added above the row shows site, crib, item, quantity 10, usage 4 and
            // then 6, their difference.
            Assert.Contains("<tr><td>DEFAULT</td><td>1</td><td>D15AVG</td><td>10</td><td>4</td><td>6</td></tr>",
                browser.Get("Reports/StockUsageAboveBelowAverage/_StockUsageAboveBelowAveragePivot").Html);

            // The UDF usage criteria need the user field.
            SitePage udf = browser.Get("Reports/UDFUsage/Properties");
            // Month and year ranges are filled in, so only the empty user field is at fault.
            Assert.Contains("User field is required", browser.Submit(udf, Fields("TransUserField", "", "FromMonth", "1", "ToMonth", "3", "FromYear", "2026", "ToYear", "2026")).Html);
            Assert.Contains("href=\"/Reports/UDFUsage/UDFUsage\"", browser.Submit(udf, Fields("TransUserField", "User1", "FromMonth", "1", "ToMonth", "3", "FromYear", "2026", "ToYear", "2026")).Html);
        }

        [Fact]
        public void CriteriaLookupsListItemGroupsAfterNoneTransactionTypesAndBinTypes()
        {
            // A new item group must appear in the lookup with its description.
            site.Sql("INSERT INTO ITEMCLASS (ItemClass, ItemClassDescription) VALUES ('D15GRP', 'Dash group')");
            site.AddEmployee("D15LOOK", "Dash123");
            SiteClient browser = site.LogIn("D15LOOK", "Dash123");

            string groups = browser.Get("Reports/DrilldownCharts/ItemClass").Html;
            Assert.Contains("<td>D15GRP</td><td>Dash group</td>", groups);
            // The built-in "(None)" row with the "No Groups" description is listed before the
            // added group.
            Assert.True(groups.IndexOf("<td>(None)</td><td>No Groups</td>") < groups.IndexOf("D15GRP"));
            Assert.Contains("<table class=\"cm-lookup\" id=\"TransType\">", browser.Get("Reports/DrilldownCharts/TransType").Html);
            Assert.Contains("<td>DEFAULT</td>", browser.Get("Reports/DrilldownCharts/SiteIDGrid").Html);
        }

        [Fact]
        public void SystemHealthCountsTheVendingCribsBySyncAgeAndAskForALogOnFirst()
        {
            // A sync logged five hours ago falls in the 4-12 hour row, and no cribs are counted in
            // the under-one-hour row.
            site.Sql("INSERT INTO NETSTATX (StationNumber, LogTime, Action) VALUES (1, NOW() - INTERVAL 5 HOUR, 'SYNC')");
            // A client that is not logged on is redirected to the login page.
            Assert.Equal("/Account/Login", site.Client().Get("Reports/SystemHealth/SystemHealth").Address.AbsolutePath);

            site.AddEmployee("D15HEALTH", "Dash123");
            SiteClient browser = site.LogIn("D15HEALTH", "Dash123");
            Assert.Contains("href=\"/Reports/SystemHealth/SystemHealth\"", browser.Get("Go/Home/Index/").Html);
            SitePage health = browser.Get("Reports/SystemHealth/SystemHealth");
            Assert.Contains("<tr><td>4-12 Hours</td><td>1</td></tr>", health.Html);
            Assert.Contains("<tr><td>Less than 1 Hour</td><td>0</td></tr>", health.Html);
        }

        [Fact]
        public void VisualsDashboardOpensAPageAndListsTheAllowedSitesAndASitesCribs()
        {
            site.AddEmployee("D15VIS", "Dash123");
            SiteClient browser = site.LogIn("D15VIS", "Dash123");
            Assert.Contains("href=\"/Reports/XDashboard/XDashboard\"", browser.Get("Go/Home/Index/").Html);
            // The dashboard's default view links the inventory performance API, and the OpenOrders
            // view links the site ordering API.
            Assert.Contains("href=\"/api/InvPerformance?twoMonthD=", browser.Get("Reports/XDashboard/XDashboard").Html);
            Assert.Contains("href=\"/api/SiteOrderingData?siteID=", browser.Get("Reports/XDashboard/XDashboard?viewName=OpenOrders").Html);
            // A manager may see every site; a site's cribs are all its own (other tests add sites and cribs).
            Assert.Equal(Listed("SELECT GROUP_CONCAT('\"', SiteID, '\"' ORDER BY SiteID) FROM SITEPROFILE"), browser.Get("Reports/XDashboard/GetAllowedSites").Html);
            // The page's Cribs link carries the page's site.
            string cribs = System.Text.RegularExpressions.Regex.Match(browser.Get("Reports/XDashboard/XDashboard?siteID=DEFAULT").Html, "href=\"/([^\"]*GetCribsForTheSite[^\"]*)\"").Groups[1].Value;
            Assert.Equal(Listed(DefaultCribs), browser.Get(System.Web.HttpUtility.HtmlDecode(cribs)).Html);
            // An unknown site answers an empty JSON list.
            Assert.Equal("[]", browser.Get("Reports/XDashboard/GetCribsForTheSite?siteID=NOSITE").Html);
        }

        [Fact]
        public void ApiAnswersTheCribPictureTheBinCountTheSiteInformationAndSettingsAsJson()
        {
            SiteClient browser = site.Client();
            // A crib type without a picture, and a path out of the pictures' folder, get the logo.
            string logo = browser.Get("api/ATRLoginData?cribType=AccuDrawer").Html;
            // The logo comes back as a JSON string, hence the leading quote.
            Assert.StartsWith("\"iVBORw0KGgo", logo);
            // A path that leaves the pictures' folder gets exactly the same answer as a crib type
            // without a picture.
            Assert.Equal(logo, browser.Get("api/ATRLoginData?cribType=" + Uri.EscapeDataString("../../../Web")).Html);

            // The count is read first so the check holds no matter which bins other tests have
            // added.
            string before = browser.Get("api/InvConcern?siteID=DEFAULT&crib=1&total=true").Html;
            site.Sql("INSERT INTO STATION (CribBin, Crib, Item) VALUES ('1-D15-A', 1, 'D15ITEM'), ('1-D15-B', 1, NULL)");
            // Of the two bins added to crib 1, one with an item and one without, only one raises
            // the total.
            Assert.Equal((long.Parse(before) + 1).ToString(), browser.Get("api/InvConcern?siteID=DEFAULT&crib=1&total=true").Html);

            site.Sql("UPDATE SITEPROFILE SET SiteShipTo1 = '1 Dock Road', SitePhone = '555-0100' WHERE SiteID = 'DEFAULT'");
            // The answer is two pipe-separated strings, name and ship-to address first and the
            // phone second, each ending in a pipe.
            Assert.Equal("[\"Default site|1 Dock Road|\",\"555-0100|\"]", browser.Get("api/SiteData?siteProfileID=DEFAULT").Html);
            // An unknown site profile gives a server error rather than an empty answer.
            Assert.Equal(500, browser.Get("api/SiteData?siteProfileID=NOSITE").Status);
            Assert.Contains("\"defaultSiteID\":\"DEFAULT\"", browser.Get("api/SiteData").Html);
            // Given a siteID, the same API answers the site's crib list, matching the DEFAULT crib
            // query.
            Assert.Equal(Listed(DefaultCribs), browser.Get("api/SiteData?siteID=DEFAULT").Html);
        }
    }
}
