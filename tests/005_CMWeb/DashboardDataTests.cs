/*
 * Each test signs in as a viewer of a shared site fixture, saves a dashboard's criteria through
 * its Properties form, opens the dashboard and then follows the links that page renders (chart
 * partials, drills, pivots, pivot cells, report snapshots, Web API answers), checking table rows
 * flattened by Rows or the JSON text. The constructor seeds site D27 at most once per database and
 * logs in a fresh client for each test, while the month labels and the From–To range are computed
 * once from today's date. Several tests add their own site, items or employees and issue or
 * receive through the product's own pages, so the dashboards read transactions as the product
 * writes them. The assertions rely on the server remembering the last dashboard criteria and the
 * last chart bar or pivot cell fetched by the client, so a cell is always fetched before the
 * GetReportSnapshot that should reflect it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;
using static ValviVik.Tests.Site.SiteFixture;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The drill-down dashboards' charts and pivots, system health's global charts and the visuals
    /// dashboard's Web API answers, computed from a site's bins, transactions, logins and orders
    /// (the product's SQL Server SQL, run on MariaDB).
    /// </summary>
    [Collection("Site")]
    public class DashboardDataTests
    {
        /// <summary>
        /// The collection-wide fixture: every test in the "Site" collection shares its database, so
        /// seeded rows persist from test to test.
        /// </summary>
        readonly SiteFixture site;
        /// <summary>
        /// The D27VIEW viewer's client; the dashboard helpers Dashboard and Follow always go
        /// through it.
        /// </summary>
        readonly SiteClient browser;
        /// <summary>
        /// Month labels are built with the invariant culture as a three-letter month, a hyphen and
        /// a four-digit year, which is how the chart rows label their months.
        /// </summary>
        static readonly string ThisMonth = DateTime.Today.ToString("MMM-yyyy", CultureInfo.InvariantCulture);
        static readonly string LastMonth = DateTime.Today.AddMonths(-1).ToString("MMM-yyyy", CultureInfo.InvariantCulture);
        /// <summary>
        /// The first day of the current month; From steps back one month from it, so the range
        /// From–To always spans all of last month and this month up to today.
        /// </summary>
        static readonly DateTime MonthStart = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        /// <summary>
        /// From and To use the yyyy-MM-dd form that the dashboards' date fields are given.
        /// </summary>
        static readonly string From = MonthStart.AddMonths(-1).ToString("yyyy-MM-dd");
        static readonly string To = DateTime.Today.ToString("yyyy-MM-dd");

        /// <summary>
        /// Site D27, crib 2727 (a vending crib synced 5 hours ago, one login): a drill of 50 over its
        /// maximum of 10, idle for 400 days (value 500), and an empty bin of bits; this month 3 drills
        /// at 10 (cost 30), last month 2 bits at 4 (cost 8) issued to D27EMP, as an issue writes them
        /// (its cost the quantity times the price, no item name or group); one late open order line.
        /// </summary>
        public DashboardDataTests(SiteFixture site)
        {
            // xUnit builds a new instance for each test, so the seeding below must tolerate
            // running again against the shared database.
            this.site = site;
            // Seeding happens only when D27 is missing. Bin 2727-A has 50 on hand against a
            // maximum of 10, is valued 500 and was last issued 400 days ago. Bin 2727-B is at 0,
            // below its order point 5 and critical point 2. The drill costs 30 for 3 this month
            // and the bit costs 8 for 2 last month.
            if (Convert.ToInt32(site.Sql("SELECT COUNT(*) FROM SITEPROFILE WHERE SiteID = 'D27'")) == 0)
                site.Sql("INSERT INTO SITEPROFILE (SiteID, SiteName) VALUES ('D27', 'Site 27');" +
                    "INSERT IGNORE INTO CRIBTYPE (CribType, Description) VALUES (27, 'Vending 27');" +
                    "INSERT INTO CRIB (Crib, Name, SiteID, CribType, DeviceComputerName) VALUES (2727, 'Crib 27', 'D27', 27, 'D27VEND');" +
                    "INSERT INTO EMPLOYEE (Id, Name, EmployeeSiteID) VALUES ('D27EMP', 'Worker 27', 'D27');" +
                    "INSERT INTO ITEMCLASS (ItemClass, ItemClassDescription) VALUES ('D27TOOLS', 'Tools 27');" +
                    "INSERT INTO INVENTRY (ItemNumber, Description1, ItemClass, ItemType) VALUES ('D27DRILL', 'Drill 27', 'D27TOOLS', 0), ('D27BIT', 'Bit 27', NULL, 0);" +
                    "INSERT INTO STATION (CribBin, Crib, Item, BinQuantity, Quantity, Maximum, OrderPoint, CriticalPoint, TotalPrice, OnOrder, DateLastIssue) VALUES " +
                    "('2727-A', 2727, 'D27DRILL', 50, 50, 10, 5, 2, 500, 0, NOW() - INTERVAL 400 DAY), ('2727-B', 2727, 'D27BIT', 0, 0, 10, 5, 2, 0, 0, NOW());" +
                    "INSERT INTO TRANS (Crib, CribBin, Item, TypeDescription, Transdate, Quantity, Cost, IssuedTo) VALUES " +
                    "(2727, '2727-A', 'D27DRILL', 'ISSUE', NOW(), 3, 30, 'D27EMP'), (2727, '2727-B', 'D27BIT', 'ISSUE', NOW() - INTERVAL 1 MONTH, 2, 8, 'D27EMP');" +
                    "INSERT INTO NETSTATX (StationNumber, LogTime, Action) VALUES (2727, NOW() - INTERVAL 5 HOUR, 'SYNC');" +
                    "INSERT INTO LOGINHISTORY (EmployeeID, LoginHistoryDate, TerminalID, Application) VALUES ('D27EMP', NOW(), 'D27VEND', 'CMVEND');" +
                    "INSERT INTO PO (PONumber, POStatusNo) VALUES (2727, 0);" +
                    "INSERT INTO PODETAIL (PONumber, Item, Crib, Type, DateOrdered, Quantity) VALUES (2727, 'D27DRILL', 2727, 0, NOW() - INTERVAL 5 DAY, 4)");
            // Sql returns null when the query finds no row, so the viewer is added only the first
            // time.
            if (site.Sql("SELECT Id FROM EMPLOYEE WHERE Id = 'D27VIEW'") == null)
                site.AddEmployee("D27VIEW", "Dash123");
            // Every later dashboard call runs as this viewer.
            browser = site.LogIn("D27VIEW", "Dash123");
        }

        /// <summary>The page's table rows, their cells' text joined by "|".</summary>
        static string[] Rows(SitePage page)
        {
            // Only rows written as a bare <tr> match, and Singleline lets a row span lines. A
            // header row made only of <th> cells becomes an empty string, which is why the ranking
            // tests expect a leading "". Inner tags are stripped and entities decoded, so a quote
            // in an item number appears as a plain quote.
            return Regex.Matches(page.Html, "<tr>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
                .Select(r => string.Join("|", Regex.Matches(r.Groups[1].Value, "<td>(.*?)</td>", RegexOptions.Singleline).Cast<Match>()
                    .Select(c => HttpUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]*>", string.Empty))))).ToArray();
        }

        /// <summary>Saves the dashboard's criteria; its page.</summary>
        SitePage Dashboard(string controller, params string[] fields)
        {
            // The criteria have to be saved before the dashboard is fetched, because the dashboard
            // page renders from what the Properties form stored. Field names and values alternate
            // in the arguments.
            browser.Submit(browser.Get("Reports/" + controller + "/Properties"), Fields(fields));
            // The dashboard's action repeats the controller name, as in
            // Reports/Deadstock/Deadstock.
            return browser.Get("Reports/" + controller + "/" + controller);
        }

        /// <summary>The page the page links (its first link to the action).</summary>
        SitePage Follow(SitePage page, string action)
        {
            // action is spliced into the pattern as a regular expression, so callers escape a ? as
            // \\? and may add [^\"]* to require, say, an item or site id later in the same href.
            // Only the first matching link is taken.
            Match link = Regex.Match(page.Html, "href=\"(/[^\"]*/" + action + "[^\"]*)\"");
            // Failing here names the missing action and the page, instead of letting an empty href
            // be fetched.
            Assert.True(link.Success, action + " is not linked from " + page.Address);
            // An href in HTML carries &amp; between query parameters, so it is decoded first. The
            // leading slash is trimmed because the client is given paths relative to the site,
            // like "Reports/...".
            return browser.Get(HttpUtility.HtmlDecode(link.Groups[1].Value).TrimStart('/'));
        }

        /// <summary>Issues units of the bin through Issue Items to the employee: the employee, the pick list's line, its quantity, the issue.</summary>
        static void Issue(SiteClient browser, string pageId, string employee, string cribBin, int quantity)
        {
            // All four posts carry the same pageId, which ties them to one Issue Items page's
            // state. The employee is chosen first, then the bin is added to the pick list, the
            // quantity is set and the issue is made; the quantity field's name is built from the
            // crib bin.
            browser.Post("Go/IssueItems/_IssueEmployeeCallback/", Fields("pageId", pageId, "refreshPanel", "false", "EmployeeID", employee, "WOID", ""));
            browser.Post("Go/IssueItems/_IssuePickList/", Fields("pageId", pageId, "cmd", "add", "key", cribBin, "issueRemaining", "false"));
            // A quantity the page rejects answers isvalid false, so the test stops here rather
            // than issuing a wrong amount.
            Assert.Contains("\"isvalid\":true", browser.Post("Go/IssueItems/UpdateQty/", Fields("pageId", pageId, "field", "Quantity_" + cribBin + "__", "value", quantity.ToString())).Html);
            Assert.Contains("\"status\":true", browser.Post("Go/IssueItems/ItemIssueClick/", Fields("pageId", pageId, "cmd", "issue", "status", "0")).Html);
        }

        /// <summary>
        /// Drills at an issue price of 10 and bits at 5 are issued through Issue Items. The test
        /// then checks that the employee dashboard and the item and group dashboards value the
        /// issues at quantity times price.
        /// </summary>
        [Fact]
        public void UsageDashboardsValueIssuesMadeThroughIssueItemsAtTheirCost()
        {
            // 2 drills at 10 and 3 bits at 5 (of two groups) issued in crib 1 to G38EMP: 20 and 15.
            site.Sql("INSERT INTO ITEMCLASS (ItemClass, ItemClassDescription) VALUES ('G38TOOLS', 'Tools 38'), ('G38BITS', 'Bits 38');" +
                "INSERT INTO INVENTRY (ItemNumber, Description1, ItemClass, ItemType, TrackLotNumber) VALUES ('G38DRILL', 'Drill 38', 'G38TOOLS', 0, 0), ('G38BIT', 'Bit 38', 'G38BITS', 0, 0);" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity, Quantity, DefaultQty, ItemType, Serialized, OverrideIssuePrice, PriceType) VALUES " +
                "('1-G38A', 1, 'G38A', 'G38DRILL', 9, 9, 1, 0, 0, 10, 0), ('1-G38B', 1, 'G38B', 'G38BIT', 9, 9, 1, 0, 0, 5, 0)");
            // The issuer signs in and issues the items; G38EMP only receives them, so its password
            // is never used.
            site.AddEmployee("G38ISS", "Dash123");
            site.AddEmployee("G38EMP", "x");
            SiteClient issuer = site.LogIn("G38ISS", "Dash123");
            // Both issues below reuse this one page id.
            string pageId = StockJobsSiteTests.PageId(issuer.Get("IssueItems/IssueItems"));
            // 2 drills at 10 cost 20, and 3 bits at 5 cost 15.
            Issue(issuer, pageId, "G38EMP", "1-G38A", 2);
            Issue(issuer, pageId, "G38EMP", "1-G38B", 3);

            // The chart is read by the viewer's client, not the issuer's, through the saved
            // criteria of the EmployeeUsage dashboard.
            SitePage employees = Follow(Dashboard("EmployeeUsage", "FromDate", From, "ToDate", To, "employees", "G38EMP"), "_EmployeeUsageStackedBar");
            // 20 + 15 = 35, all in this month.
            Assert.Contains("G38EMP|" + ThisMonth + "|35.0000", Rows(employees));
            // The month's pivot: the drill's item cell opens the report of its issues.
            SitePage month = Follow(employees, "EmployeeUsageLineDrill\\?month=" + ThisMonth);
            // The link whose text is G38DRILL is the drill's cell in the month's pivot. Fetching
            // it selects that cell for the report that follows.
            browser.Get(HttpUtility.HtmlDecode(Regex.Match(Follow(month, "_EmployeeUsagePivot").Html, "href=\"/([^\"]*)\">G38DRILL<").Groups[1].Value));
            // Because the drill's cell is selected, the report lists only its issue: cost 20,
            // quantity 2, price 10.
            string[] report = Rows(Follow(month, "GetReportSnapshot"));
            Assert.Contains(report, r => r.EndsWith("|G38DRILL|Drill 38|ISSUE|20.0000|2|10.00000000"));
            Assert.DoesNotContain(report, r => r.Contains("G38BIT"));
            // The issues are made in crib 1, so the site is DEFAULT, and both item classes are
            // chosen.
            SitePage dashboard = Dashboard("ItemAndClassUsage", "FromDate", From, "ToDate", To, "transTypes", "ISSUE", "siteids", "DEFAULT", "itemclasses", "G38TOOLS,G38BITS", "itemtypes", "0");
            SitePage items = Follow(dashboard, "_TopItemUsageBar");
            // Rows are ranked by cost, highest first: 20 before 15. The empty first entry is the
            // header row.
            Assert.Equal(new[] { "", "G38DRILL|20.0000", "G38BIT|15.0000" }, Rows(items));
            SitePage groups = Follow(dashboard, "_TopItemClassUsageBar");
            Assert.Equal(new[] { "", "G38TOOLS|20.0000", "G38BITS|15.0000" }, Rows(groups));
            // An item's and a group's bar open their drill, and the drill its report of the issues.
            Assert.Contains(Rows(Follow(Follow(items, "ItemDrill[^\"]*G38DRILL"), "GetReportSnapshot")), r => r.EndsWith("|G38DRILL|Drill 38|ISSUE|20.0000|2|10.00000000"));
            // The group bar for G38BITS leads to the bit's issue: 3 at 5 for 15.
            Assert.Contains(Rows(Follow(Follow(groups, "ItemClassDrill[^\"]*G38BITS"), "GetReportSnapshot")), r => r.EndsWith("|G38BIT|Bit 38|ISSUE|15.0000|3|5.00000000"));
        }

        /// <summary>
        /// The drill bin's last issue, 400 days back, falls before From, and its row is expected in
        /// the bar's drill report.
        /// </summary>
        [Fact]
        public void StockUsageAboveBelowAverageSitesOpenTheirBinsReport()
        {
            // Only site D27 is chosen, so the bar's drill is D27's.
            SitePage drill = Follow(Dashboard("StockUsageAboveBelowAverage", "NotIssuedSince", From, "Consignment", "0", "siteids", "D27"), "StockUsageAboveBelowAverageBarDrill");
            Assert.Contains("D27|2727|2727-A|D27DRILL|Drill 27|50|0|50", Rows(Follow(drill, "GetReportSnapshot")));
        }

        /// <summary>
        /// Only the drill bin counts as dead stock, since the bit was issued today. Its value of
        /// 500 is what the chart, the pivot and the report show.
        /// </summary>
        [Fact]
        public void DeadStockChartAndPivotValueTheSitesIdleBins()
        {
            SitePage chart = Follow(Dashboard("Deadstock", "NotIssuedSince", From, "Consignment", "0", "siteids", "D27"), "_DeadstockBar");
            // The chart shows the value to two decimals, while the pivot and the report show four.
            Assert.Contains("D27|500.00", Rows(chart));
            // The report is fetched twice from the same drill to check that a second request still
            // returns the bins.
            SitePage drill = Follow(chart, "DeadstockBarDrill");
            SitePage pivot = Follow(drill, "_DeadstockPivot");
            Assert.Contains("D27|D27DRILL|Drill 27|2727|2727-A|500.0000|50", Rows(pivot));
            Assert.Contains(Rows(Follow(drill, "GetReportSnapshot")), r => r.StartsWith("2727-A|D27DRILL|Drill 27|") && r.Contains("|0|500.0000|50|10.0"));
            // The viewer asks for the report again (a reload): it still answers with the bins.
            Assert.Contains(Rows(Follow(drill, "GetReportSnapshot")), r => r.StartsWith("2727-A|D27DRILL|Drill 27|"));
            // The pivot's item cell opens the report of its item.
            Follow(pivot, "_DeadstockPivot\\?rowIndex");
            Assert.Contains("Deadstock By Item: D27DRILL", Follow(drill, "GetReportSnapshot").Html);
        }

        /// <summary>
        /// The seeded issues fall in different months: 8 last month for the bits and 30 this month
        /// for the drills.
        /// </summary>
        [Fact]
        public void EmployeeUsageChartAndPivotSumTheEmployeesIssuesByMonth()
        {
            SitePage chart = Follow(Dashboard("EmployeeUsage", "FromDate", From, "ToDate", To, "employees", "D27EMP"), "_EmployeeUsageStackedBar");
            Assert.Contains("D27EMP|" + LastMonth + "|8.0000", Rows(chart));
            Assert.Contains("D27EMP|" + ThisMonth + "|30.0000", Rows(chart));
            // Following the month's drill selects this month; the pivot is then fetched by its
            // plain address and shows only that month's drill issue.
            Follow(chart, "EmployeeUsageLineDrill\\?month=" + ThisMonth);
            SitePage pivot = browser.Get("Reports/EmployeeUsage/_EmployeeUsagePivot");
            Assert.Contains("D27EMP|Worker 27|D27TOOLS|D27DRILL|30.0000|3|2727|Drill 27|(None)|(None)|(None)|(None)|(None)|(None)", Rows(pivot));
            // The pivot's header row is checked in the raw HTML, because Rows drops <th> cells.
            Assert.Contains("<th>Employee ID</th><th>Employee Name</th><th>Item Class</th>", pivot.Html);
        }

        /// <summary>
        /// The drill bin's value of 500 is summed for D27 in the chart, the bar's drill report and
        /// the pivot.
        /// </summary>
        [Fact]
        public void InventoryValueChartAndPivotSumTheSitesBins()
        {
            SitePage dashboard = Dashboard("InventoryValue", "NotIssuedSince", From, "Consignment", "0", "siteids", "D27");
            SitePage chart = Follow(dashboard, "_InventoryValueBar");
            Assert.Contains("D27|500.0000", Rows(chart));
            Assert.Contains("D27|2727|2727-A|D27DRILL|Drill 27|Expendable|50|500.0000", Rows(Follow(Follow(chart, "InventoryValueBarDrill"), "GetReportSnapshot")));
            // The pivot comes from the dashboard's DrillDown link rather than from a chart bar.
            string[] pivot = Rows(Follow(Follow(dashboard, "DrillDown"), "_InventoryValuePivot"));
            Assert.Contains("D27|2727|Expendable|D27DRILL|500.0000", pivot);
            // The bit bin holds nothing and is valued 0, and the pivot is expected to leave it
            // out.
            Assert.DoesNotContain("D27|2727|Expendable|D27BIT|0.0000", pivot);
        }

        /// <summary>
        /// Five durable wrenches priced 10 are received into a new bin, then 2 are issued. The test
        /// checks that the stock counts and values and the InventoryValue pivot reflect both steps.
        /// </summary>
        [Fact]
        public void InventoryValueCountsWhatTheSiteReceivedAndIssued()
        {
            // 5 wrenches (durable, priced 10.00) ordered at 10.00 into a new bin; received on the site, 2 issued to G44EMP.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, ItemType, TrackLotNumber, Price, PriceType) VALUES ('G44IT', 'Wrench 44', 2, 0, 10, 0);" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity, DefaultQty, ItemType, Serialized) VALUES ('1-G44', 1, 'G44', 'G44IT', 0, 1, 2, 0);" +
                "INSERT INTO PO (PONumber, POStatusNo, PODate) VALUES (4401, 1, NOW());" +
                "INSERT INTO PODETAIL (PONumber, Item, CribBin, Crib, Quantity, Cost, DateOrdered) VALUES (4401, 'G44IT', '1-G44', 1, 5, 10, NOW())");
            site.AddEmployee("G44USER", "Dash123");
            site.AddEmployee("G44EMP", "x");
            SiteClient user = site.LogIn("G44USER", "Dash123");
            // Receiving uses its own page id from the Receive Items page, separate from the one
            // used for issuing later.
            string pageId = StockJobsSiteTests.PageId(user.Get("RECEIVEITEMS/RECEIVEITEMS"));
            // The key is the order line's generated Id, read back from PODETAIL, and the received
            // quantity is set to the 5 ordered.
            user.Post("Go/ReceiveItems/ReceiveUpdateValue/", Fields("pageId", pageId, "key", site.Sql("SELECT Id FROM PODETAIL WHERE PONumber = 4401").ToString(), "field", "RecdQuantity", "value", "5"));
            Assert.Contains("1 items received successfully", user.Post("Go/ReceiveItems/ReceiveItemsClick/", Fields("pageId", pageId, "cmd", "RECEIVE")).Html);
            // Issuing 2 of the 5 leaves 3 in the bin.
            Issue(user, StockJobsSiteTests.PageId(user.Get("IssueItems/IssueItems")), "G44EMP", "1-G44", 2);

            // Quantity: the 3 in the bin and the 2 checked out; value: the 3 at the bin's price.
            Assert.Equal(2, Convert.ToInt32(site.Sql("SELECT SUM(Quantity) FROM CHECKOUT WHERE CribBin = '1-G44'")));
            // 3 in the bin, 5 counting the 2 checked out, and a value of 3 × 10 = 30.
            Assert.Equal("3|5|30.0000", site.Sql("SELECT CONCAT(BinQuantity, '|', Quantity, '|', TotalPrice) FROM STATION WHERE CribBin = '1-G44'"));
            // NotIssuedSince is set to today, and crib 1 belongs to site DEFAULT.
            string[] pivot = Rows(Follow(Follow(Dashboard("InventoryValue", "NotIssuedSince", To, "Consignment", "0", "siteids", "DEFAULT"), "DrillDown"), "_InventoryValuePivot"));
            Assert.Contains("DEFAULT|1|Durable|G44IT|30.0000", pivot);
        }

        /// <summary>
        /// The bars rank D27's issues: the drill for 30 and the bit for 8.
        /// </summary>
        [Fact]
        public void ItemAndGroupUsageChartsRankTheSitesIssuedItemsAndGroups()
        {
            SitePage dashboard = Dashboard("ItemAndClassUsage", "FromDate", From, "ToDate", To, "transTypes", "ISSUE", "siteids", "D27");
            // The top bar orders by cost descending: 30, then 8.
            Assert.Equal(new[] { "", "D27DRILL|30.0000", "D27BIT|8.0000" }, Rows(Follow(dashboard, "_TopItemUsageBar")));
            // The bottom bar reverses the order: 8, then 30.
            Assert.Equal(new[] { "", "D27BIT|8.0000", "D27DRILL|30.0000" }, Rows(Follow(dashboard, "_BottomItemUsageBar")));
            // Only D27TOOLS appears, because the bit was seeded with a NULL item class.
            Assert.Equal(new[] { "", "D27TOOLS|30.0000" }, Rows(Follow(dashboard, "_TopItemClassUsageBar")));
        }

        /// <summary>
        /// Only the bit bin, at 0 against an order point of 5, is counted for D27, so the bar shows
        /// 1.
        /// </summary>
        [Fact]
        public void LowStockChartAndPivotCountTheSitesBinsBelowTheirOrderPoint()
        {
            SitePage chart = Follow(Dashboard("Lowstock", "Consignment", "0", "binQtyFlag", "2", "siteids", "D27"), "_LowstockBar");
            Assert.Contains("D27|1", Rows(chart));
            SitePage drill = Follow(chart, "LowstockBarDrill");
            SitePage pivot = Follow(drill, "_LowstockPivot");
            Assert.Contains("D27|2727-B|D27BIT|Bit 27|0|2|0|5", Rows(pivot));
            // The report is fetched twice to check that a reload answers with the same bin.
            Assert.Contains("2727-B|D27BIT|Bit 27|0|5|2|", Rows(Follow(drill, "GetReportSnapshot")));
            Assert.Contains("2727-B|D27BIT|Bit 27|0|5|2|", Rows(Follow(drill, "GetReportSnapshot")));
            // Selecting the pivot's item row titles the next report with the bit's item number.
            Follow(pivot, "_LowstockPivot\\?rowIndex");
            Assert.Contains("Lowstock By Item: D27BIT", Follow(drill, "GetReportSnapshot").Html);
        }

        /// <summary>
        /// The drill bin holds 50 against a maximum of 10, which is well over the 25 percent
        /// allowed, and its value of 500 appears in the chart and the pivot.
        /// </summary>
        [Fact]
        public void OverstockChartAndPivotValueTheSitesBinsOverTheirMaximum()
        {
            SitePage chart = Follow(Dashboard("Overstock", "PercentageOverMaximum", "25", "overstockBasis", "2", "ReplenishmentCycle", "1", "siteids", "D27"), "_OverstockBar");
            Assert.Contains(Rows(chart), r => r.StartsWith("D27|500.0"));
            // The drill and the pivot are both kept, because the pivot's own drill link and its
            // row link are followed from them below.
            SitePage drill = Follow(chart, "OverstockBarDrill"), pivot = Follow(drill, "_OverstockPivot");
            Assert.Contains(Rows(pivot), r => r.StartsWith("D27|2727-A|D27DRILL|Drill 27|50|0|0|10|50|500.0"));
            // The pivot's site opens its drill, and the drill its report.
            Assert.Contains(Rows(Follow(Follow(pivot, "OverstockPivotDrill"), "GetReportSnapshot")), r => r.StartsWith("2727-A|D27DRILL|Drill 27|50|0|") && r.Contains("|500.0"));
            // The report from the bar's drill still lists the drill bin after the pivot drill was
            // opened.
            Assert.Contains(Rows(Follow(drill, "GetReportSnapshot")), r => r.StartsWith("2727-A|D27DRILL|Drill 27|50|0|"));
            Follow(pivot, "_OverstockPivot\\?rowIndex");
            Assert.Contains("Overstock By Item: D27DRILL", Follow(drill, "GetReportSnapshot").Html);
        }

        /// <summary>
        /// SiteUsage groups D27's issues by month (8 last month, 30 this month). StockUsage gives
        /// one pivot row per month with its cost and quantity.
        /// </summary>
        [Fact]
        public void SiteAndStockUsageSumTheSitesIssuesByMonth()
        {
            SitePage chart = Follow(Dashboard("SiteUsage", "FromDate", From, "ToDate", To, "siteids", "D27"), "_SiteUsageStackedBar");
            Assert.Contains("D27|" + LastMonth + "|8.0000", Rows(chart));
            Assert.Contains("D27|" + ThisMonth + "|30.0000", Rows(chart));
            // Selecting this month limits the site pivot to the drill's issue of 30 for 3.
            SitePage month = Follow(chart, "SiteUsageStackedBarDrill\\?month=" + ThisMonth);
            Assert.Contains("D27|D27DRILL|D27TOOLS|30.0000|3|(None)|(None)|(None)|(None)|(None)|(None)|2727|Drill 27", Rows(Follow(month, "_SiteUsagePivot")));

            string[] pivot = Rows(Follow(Follow(Dashboard("StockUsage", "FromDate", From, "ToDate", To, "siteids", "D27"), "DrillDown"), "_StockUsagePivot"));
            // Each pivot row ends with a cost and a quantity, such as 8.0000 and 2 for the bits.
            Assert.Contains(pivot, r => r.StartsWith("D27|2727|") && r.EndsWith("|8.0000|2"));
            Assert.Contains(pivot, r => r.StartsWith("D27|2727|") && r.EndsWith("|30.0000|3"));
            // With no site chosen, every site's.
            pivot = Rows(Follow(Follow(Dashboard("StockUsage", "FromDate", From, "ToDate", To), "DrillDown"), "_StockUsagePivot"));
            Assert.Contains(pivot, r => r.StartsWith("D27|2727|") && r.EndsWith("|30.0000|3"));
        }

        /// <summary>
        /// The StockUsage report for a last-month cell covers up to the end of last month. The bit,
        /// issued on the first day of this month, has to stay out of it.
        /// </summary>
        [Fact]
        public void StockUsageReportOfAMonthCellEndsWithThatMonth()
        {
            // Site H15: a drill issued on the 10th of last month, a bit on the 1st of this month.
            site.Sql("INSERT INTO SITEPROFILE (SiteID, SiteName) VALUES ('H15', 'Site 15'); INSERT INTO CRIB (Crib, Name, SiteID, CribType) VALUES (1515, 'Crib 15', 'H15', 27);" +
                "INSERT INTO TRANS (Crib, CribBin, Item, TypeDescription, Transdate, Quantity, Cost) VALUES (1515, '1515-A', 'D27DRILL', 'ISSUE', @0, 1, 10), (1515, '1515-B', 'D27BIT', 'ISSUE', @1, 1, 4)",
                MonthStart.AddMonths(-1).AddDays(9), MonthStart);
            // The two dates are passed to Sql as parameters @0 and @1. The drill is dated the 10th
            // of last month and the bit is dated MonthStart.
            SitePage drill = Follow(Dashboard("StockUsage", "FromDate", From, "ToDate", To, "siteids", "H15"), "DrillDown");
            // The cell's link text is the crib number and the month label, and fetching it selects
            // that cell.
            browser.Get(HttpUtility.HtmlDecode(Regex.Match(Follow(drill, "_StockUsagePivot").Html, "href=\"/([^\"]*)\">1515 " + LastMonth + "<").Groups[1].Value));
            string[] report = Rows(Follow(drill, "GetReportSnapshot"));
            // The drill's issue in last month is listed.
            Assert.Contains(report, r => r.Contains("|D27DRILL|"));
            // The bit's issue, at midnight on the first day of this month, is not listed.
            Assert.DoesNotContain(report, r => r.Contains("|D27BIT|"));
        }

        /// <summary>
        /// Clicking the total of a user field (User1, set to DEPT26) in the SiteUsage, StockUsage
        /// and EmployeeUsage pivots should give a report containing the issue.
        /// </summary>
        [Fact]
        public void UsageReportsOfATotalOnAUserField()
        {
            // Site H26: a drill issued this month to H26EMP for DEPT26, one row of each pivot, so its totals are at index 1.
            site.Sql("INSERT INTO SITEPROFILE (SiteID, SiteName) VALUES ('H26', 'Site 26'); INSERT INTO CRIB (Crib, Name, SiteID, CribType) VALUES (1526, 'Crib 26', 'H26', 27);" +
                "INSERT INTO EMPLOYEE (Id, Name, EmployeeSiteID) VALUES ('H26EMP', 'Worker 26', 'H26');" +
                "INSERT INTO TRANS (Crib, CribBin, Item, TypeDescription, Transdate, Quantity, Cost, IssuedTo, User1) VALUES (1526, '1526-A', 'D27DRILL', 'ISSUE', NOW(), 1, 10, 'H26EMP', 'DEPT26')");
            // The helper fetches the cell address first and then the report from the given page,
            // so the report reflects that click.
            Func<SitePage, string, string[]> report = (page, click) => { browser.Get(click); return Rows(Follow(page, "GetReportSnapshot")); };
            // With one row in the pivot, its totals sit at rowIndex 1.
            SitePage month = Follow(Follow(Dashboard("SiteUsage", "FromDate", From, "ToDate", To, "siteids", "H26"), "_SiteUsageStackedBar"), "SiteUsageStackedBarDrill\\?month=" + ThisMonth);
            Assert.Contains(report(month, "Reports/SiteUsage/_SiteUsagePivot?rowIndex=1&columnIndex=0&FieldName=fieldUser1GT*"), r => r.Contains("|D27DRILL|"));
            // StockUsage's pivot must be loaded before its cells are clicked.
            SitePage drill = Follow(Dashboard("StockUsage", "FromDate", From, "ToDate", To, "siteids", "H26"), "DrillDown");
            Follow(drill, "_StockUsagePivot");
            // Two columns of the same row are tried, with different field-name suffixes. The query
            // keys are copied as each controller expects them: FieldName here, fieldName there.
            Assert.Contains(report(drill, "Reports/StockUsage/_StockUsagePivot?rowIndex=1&columnIndex=1&fieldName=fieldUser1GT*"), r => r.Contains("|D27DRILL|"));
            Assert.Contains(report(drill, "Reports/StockUsage/_StockUsagePivot?rowIndex=1&columnIndex=0&fieldName=fieldUser1CT*"), r => r.Contains("|D27DRILL|"));
            // EmployeeUsage is opened for H26EMP, the employee on the issue, and then drilled to
            // this month.
            month = Follow(Follow(Dashboard("EmployeeUsage", "FromDate", From, "ToDate", To, "employees", "H26EMP"), "_EmployeeUsageStackedBar"), "EmployeeUsageLineDrill\\?month=" + ThisMonth);
            Assert.Contains(report(month, "Reports/EmployeeUsage/_EmployeeUsagePivot?rowIndex=1&columnIndex=0&FieldName=fieldUser1GT*"), r => r.Contains("|D27DRILL|"));
        }

        /// <summary>
        /// In SQL the item number's quote is doubled, and in the pivot's HTML it appears as
        /// &amp;#39;. The report should still find the item with its plain quote.
        /// </summary>
        [Fact]
        public void SiteUsageReportOfAnItemCellWithAQuoteInItsNumber()
        {
            // Site H5 gets one issue of 4 for a cost of 2.
            site.Sql("INSERT INTO SITEPROFILE (SiteID, SiteName) VALUES ('H5', 'Site 5'); INSERT INTO CRIB (Crib, Name, SiteID, CribType) VALUES (1505, 'Crib 5', 'H5', 27);" +
                "INSERT INTO INVENTRY (ItemNumber, Description1, ItemType) VALUES ('H5O''RING', 'O-ring 5', 0);" +
                "INSERT INTO TRANS (Crib, CribBin, Item, TypeDescription, Transdate, Quantity, Cost) VALUES (1505, '1505-A', 'H5O''RING', 'ISSUE', NOW(), 4, 2)");
            SitePage month = Follow(Follow(Dashboard("SiteUsage", "FromDate", From, "ToDate", To, "siteids", "H5"), "_SiteUsageStackedBar"), "SiteUsageStackedBarDrill\\?month=" + ThisMonth);
            // The regex matches the encoded quote as it appears in the HTML. The href itself is
            // decoded before it is fetched.
            browser.Get(HttpUtility.HtmlDecode(Regex.Match(Follow(month, "_SiteUsagePivot").Html, "href=\"/([^\"]*)\">H5O&#39;RING<").Groups[1].Value));
            // Rows decodes cell text, so the report row shows H5O'RING as typed.
            Assert.Contains(Rows(Follow(month, "GetReportSnapshot")), r => r.Contains("|H5O'RING|O-ring 5|"));
        }

        /// <summary>
        /// System health's global dead-stock, low-stock and overstock charts should list D27, and
        /// each of D27's bars should lead to that site's own dashboard chart.
        /// </summary>
        [Fact]
        public void SystemHealthGlobalChartsGiveTheSitesDeadLowAndOverStock()
        {
            SitePage health = browser.Get("Reports/SystemHealth/SystemHealth");
            // The dead date is 30 days ago in MM-dd-yyyy form, which puts the drill bin's last
            // issue 400 days ago before it.
            SitePage dead = browser.Submit(Follow(health, "DeadstockGlobal"), Fields("deaddate", DateTime.Today.AddDays(-30).ToString("MM-dd-yyyy"), "category", "0", "consignmentOption", "0"));
            Assert.Contains("D27|500.0000", Rows(dead));
            // Bins at zero, critical and below minimum are all counted, and only the bit bin is
            // low, hence 1.
            SitePage low = browser.Submit(Follow(health, "LowStockGlobal"), Fields("BinsAtZero", "true", "BinsCritical", "true", "BinsBelowMin", "true", "consignmentOption", "0", "drillcount", "1"));
            Assert.Contains("D27|1", Rows(low));
            // With HardMax on, 400.0 equals (50 − 10) × 10: the units above the maximum at the
            // bin's unit value of 500 / 50.
            SitePage over = browser.Submit(Follow(health, "OverStockGlobal"), Fields("drillcount", "1", "consignmentOption", "0", "AvgUsage", "false", "HardMax", "true", "ReplCycle", "1"));
            Assert.Contains(Rows(over), r => r.StartsWith("D27|400.0"));
            // A site of each chart opens that site's dashboard.
            Assert.Contains("D27|500.00", Rows(Follow(Follow(dead, "DeadstockFromDrill[^\"]*siteid=D27"), "_DeadstockBar")));
            Assert.Contains("D27|1", Rows(Follow(Follow(low, "LowstockFromDrill[^\"]*siteid=D27"), "_LowstockBar")));
            Assert.Contains(Rows(Follow(Follow(over, "OverStockFromDrill[^\"]*siteid=D27"), "_OverstockBar")), r => r.StartsWith("D27|400.0"));
            // The vending cribs' sync report.
            Assert.Contains(Rows(Follow(Follow(health, "ATRStatusDrillDown"), "StiViewerSnapshot")), r => r.StartsWith("D27|2727|Crib 27|") && r.EndsWith("|5"));
        }

        /// <summary>
        /// Another site's issues last month must not count toward D27's LastMonth figure.
        /// </summary>
        [Fact]
        public void InvPerformanceComparesLastMonthOnTheSameSite()
        {
            // Last month the drill was also issued on another site, D28 (4 at 10).
            if (Convert.ToInt32(site.Sql("SELECT COUNT(*) FROM SITEPROFILE WHERE SiteID = 'D28'")) == 0)
                site.Sql("INSERT INTO SITEPROFILE (SiteID, SiteName) VALUES ('D28', 'Site 28');" +
                    "INSERT INTO CRIB (Crib, Name, SiteID, CribType) VALUES (2828, 'Crib 28', 'D28', 27);" +
                    "INSERT INTO TRANS (Crib, CribBin, Item, TypeDescription, Transdate, Quantity, Cost) VALUES (2828, '2828-A', 'D27DRILL', 'ISSUE', NOW() - INTERVAL 1 MONTH, 4, 40)");
            // The form's action is read from the page instead of being hard-coded, and it is then
            // called with the criteria added.
            SitePage page = browser.Get("Reports/XDashboard/XDashboard?viewName=InvPerformance");
            string action = Regex.Match(page.Html, "<form id=\"xdashboard\" method=\"get\" action=\"([^\"]*)\">").Groups[1].Value;
            // An empty crib leaves the whole site chosen.
            page = browser.Get(action.TrimStart('/') + "?viewName=InvPerformance&siteID=D27&crib=");
            // D27's drill shows 30 for this month. Last month is 0.0, because the 40 issued then
            // were on D28 and D27's own issue last month was of the bit.
            Assert.Equal("[{\"Item\":\"D27DRILL\",\"ThisMonth\":30.0,\"LastMonth\":0.0}]", Follow(page, "InvPerformance").Html);
        }

        /// <summary>
        /// Each of the five views is opened for D27 and crib 2727, and every /api/ link on each
        /// page is fetched; the answers are then checked in the order they were linked.
        /// </summary>
        [Fact]
        public void VisualsDashboardLinksAnswerFromTheSitesBinsTransactionsLoginsAndOrders()
        {
            // Answers from all five views are collected in page order, so each index below names a
            // fixed link.
            var answers = new System.Collections.Generic.List<string>();
            foreach (string view in new[] { "InvPerformance", "ATRStatus", "TransValue", "InvValue", "OpenOrders" })
            {
                // The page's form (a GET) chooses the site and crib; the page then links the answers.
                SitePage page = browser.Get("Reports/XDashboard/XDashboard?viewName=" + view);
                // The form is matched as a whole with Singleline, so that its body can be checked
                // for the hidden viewName field.
                Match form = Regex.Match(page.Html, "<form id=\"xdashboard\" method=\"get\" action=\"([^\"]*)\">(.*?)</form>", RegexOptions.Singleline);
                // A hidden field carries the view, so submitting the form keeps the same view.
                Assert.Contains("name=\"viewName\" value=\"" + view + "\"", form.Groups[2].Value);
                // The form uses GET, so the query string is built here in place of posting it.
                page = browser.Get(form.Groups[1].Value.TrimStart('/') + "?viewName=" + view + "&siteID=D27&crib=2727");
                // The API links are HTML-decoded and made relative before each is fetched.
                foreach (Match link in Regex.Matches(page.Html, "href=\"(/api/[^\"]*)\""))
                    answers.Add(browser.Get(HttpUtility.HtmlDecode(link.Groups[1].Value).TrimStart('/')).Html);
            }
            // Together the five views link exactly 13 answers. A change in the number or order of
            // links shifts every index checked below.
            Assert.Equal(13, answers.Count);
            // The first answer is InvPerformance's, the same JSON checked in the previous test.
            Assert.Equal("[{\"Item\":\"D27DRILL\",\"ThisMonth\":30.0,\"LastMonth\":0.0}]", answers[0]);
            // Each of the five concerns is expected with a count of 1 in the second answer.
            foreach (string concern in new[] { "Out of Stock", "Bin Qty Below Critical", "Bin Qty Below Min", "Dead Stock", "Overstock" })
                Assert.Contains("{\"Concern\":\"" + concern + "\",\"val\":1}", answers[1]);
            Assert.Equal("2", answers[2]);
            // Crib 2727's value of 500 comes from the drill bin; the bit bin adds 0.
            Assert.Equal("[{\"Status\":\"Offline\",\"InvValue\":500.0,\"Crib\":2727,\"Name\":\"Crib 27\",\"Type\":\"Vending 27\"}]", answers[3]);
            Assert.Contains("\"tooltip\":\"<b>D27</b>\\nOnline: ( 0 cribs )\\nError: ( 0 cribs )\\nOffline: ( 1 cribs )\"", answers[4]);
            // The one login seeded this month for D27EMP at D27VEND.
            Assert.Equal("[{\"NumOfLogins\":1,\"Month\":\"" + ThisMonth + "\"}]", answers[5]);
            Assert.Contains("\"defaultSiteID\":", answers[6]);
            Assert.Contains("\"total\":1.0,\"id\":\"D27\"", answers[7]);
            Assert.Contains("\"Sales\":30.0}", answers[8]);
            Assert.Contains("\"tooltip\":\"<b>D27</b>\\nValue > $2000 : ( 0 cribs )\\n$500 < Value < $2000: ( 0 cribs )\\nValue < $500 : ( 1 cribs )\"", answers[9]);
            Assert.Equal("[{\"InvValue\":500.0,\"Crib\":2727,\"Name\":\"Crib 27\",\"Type\":\"Vending 27\"}]", answers[10]);
            Assert.Contains("\"tooltip\":\"<b>D27</b>\\nBelow LT  : ( 0 Order LI )\\nDue Today  : ( 0 Order LI )\\nLate  : ( 1 Order LI )\"", answers[11]);
            // The seeded open order line, ordered 5 days ago, is counted as late, and the other
            // two statuses are 0.
            Assert.Equal("[{\"LTStatus\":\"Late\",\"val\":1},{\"LTStatus\":\"Due Today\",\"val\":0},{\"LTStatus\":\"Below LT\",\"val\":0}]", answers[12]);
            // The crib's top items by value carry their bins' quantity.
            Assert.Contains("\"Item\":\"D27DRILL\",\"Value\":500.0,\"Qty\":50,", browser.Get("api/SiteInvValueData?siteID=D27&crib=2727&bTop=true").Html);
        }
    }
}
