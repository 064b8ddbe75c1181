/*
 * Tests that drive the site's report, schedule, designer and dashboard pages the way a signed-in
 * user would, and check the HTML, the PDF text and the database rows that result. Each test seeds
 * its own rows through site.Sql, adds an employee with a unique id, logs in through a SiteClient,
 * fetches pages and posts their forms. Report files are written to a temporary folder and
 * registered in REPORTSECTION and REPORTS. Both classes share the one "Site" collection fixture,
 * so data left by one test is still there for the next. For that reason every test uses its own
 * prefixes for ids, names and PO numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static ValviVik.Tests.Site.SiteFixture;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The criteria report pages (Reports area) as a user runs them: the page from the menu lists
    /// the reports of its section, Preview runs the chosen one with the selection through the report
    /// runner (a designer report: its query on the site's database) and sends its PDF.
    /// </summary>
    [Collection("Site")]
    public class ReportPageTests
    {
        /// <summary>
        /// xUnit hands one fixture instance to every class in the "Site" collection. The database
        /// and site folder behind it therefore outlive a single test, which is why every test keys
        /// its rows with its own prefixes.
        /// </summary>
        readonly SiteFixture site;

        public ReportPageTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Shared by every run and test. Report files get GUID names so they never collide, and
        /// DataFolder places the site's data folder beneath it.
        /// </summary>
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "cm-site-reports");

        /// <summary>A report of the section: a designer report listing the employees the selection picks.</summary>
        string AddReport(int section, string name, bool fileExists = true)
        {
            // CreateDirectory does nothing when the folder already exists, so every call can make
            // this request safely.
            Directory.CreateDirectory(Folder);
            // The "N" format gives 32 hex digits without dashes, so a file name is unique even
            // across runs that reuse the folder.
            string file = Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".mrt");
            // When fileExists is false, the REPORTS row still names this path but nothing is
            // written there. The refusal case in the first theory depends on exactly that. The
            // template's query keeps the {SelectionFormula} place for the page's selection, and
            // its header prints {ReportName}, which the tests later look for in the PDF.
            if (fileExists)
                File.WriteAllText(file, "<StiReport><SqlSource Name='E' Alias='E' NameInSource='CribMaster'>" +
                    "<Sql>SELECT Id, Name FROM EMPLOYEE WHERE {SelectionFormula} ORDER BY Id</Sql></SqlSource>" +
                    "<Page Name='Page1'><HeaderBand Name='TitleBand'><Text Name='T0'>{ReportName}</Text></HeaderBand>" +
                    "<DataBand Name='DataBand1' DataSource='E'><Text Name='T1'>{E.Id} {E.Name}</Text></DataBand></Page></StiReport>");
            // INSERT ... SELECT FROM DUAL WHERE NOT EXISTS adds the section only when its id is
            // new. Several reports of one section can therefore be added, across tests too,
            // without a duplicate-key failure.
            site.Sql("INSERT INTO REPORTSECTION (ReportSectionId, ReportSectionName) SELECT @0, @1 FROM DUAL WHERE NOT EXISTS (SELECT * FROM REPORTSECTION WHERE ReportSectionId = @0)", section, "Section " + section);
            return Convert.ToString(site.Sql("INSERT INTO REPORTS (ReportSectionId, ReportName, ReportFilename) VALUES (@0, @1, @2); SELECT LAST_INSERT_ID()", section, name, file));
        }

        // Each page of the menu (the PO page in the purchasing menu) with its report section.
        [Theory]
        [InlineData("REPORTS/BinLabelReport/BinLabelReport", 4, "Bin Labels")]
        [InlineData("REPORTS/BINREPORT/BINREPORT", 5, "Bin Master")]
        [InlineData("REPORTS/CheckoutReport/CheckoutReport", 6, "Items Checked Out")]
        [InlineData("REPORTS/CycleCountReport/CycleCountReport", 3, "Cycle Counting")]
        [InlineData("REPORTS/EMPLOYEEREPORT/EMPLOYEEREPORT", 8, "Employee Master")]
        [InlineData("REPORTS/InventryReport/InventryReport", 11, "Inventory Master")]
        [InlineData("REPORTS/KitReport/KitReport", 12, "Kits")]
        [InlineData("REPORTS/PendingOrderReport/PendingOrderReport", 16, "Pending Orders")]
        [InlineData("REPORTS/PODetailReport/PODetailReport", 17, "PO Detail")]
        [InlineData("REPORTS/ReceiptReport/ReceiptReport", 18, "Receiving")]
        [InlineData("REPORTS/RedFlagReport/RedFlagReport", 19, "Red Flag")]
        [InlineData("REPORTS/SerialLabelReport/SerialLabelReport", 23, "Serial-ID Labels")]
        [InlineData("REPORTS/TRANSACTION/TRANSACTION", 25, "Transactions")]
        [InlineData("REPORTS/SupplierReport/SupplierReport", 27, "Supplier Master")]
        [InlineData("REPORTS/TransferReport/TransferReport", 32, "Transfers")]
        [InlineData("Reports/POReports/POReports", 42, "Print Purchase Orders")]
        public void ReportPagePreviewsTheChosenReportOfItsSectionAndRefusesOneWithoutItsFile(string page, int section, string title)
        {
            // For section 4 this gives "RPA4Z", and the second employee is "RPA4ZX". A selection
            // of "Id LIKE 'RPA4Z%'" then picks both, and the ADMIN check below shows that no other
            // employee gets in.
            string user = "RPA" + section + "Z";
            // The Kits and Red Flag rights are given because those two pages open only with their
            // right, as the access test further down shows.
            site.AddEmployee(user, "Report123", "Reports:Kits", "Reports:Red Flag");
            site.AddEmployee(user + "X", "Other", "Reports:Kits", "Reports:Red Flag");
            // This report has a file and must preview. The next one has only its row and must be
            // refused.
            string report = AddReport(section, "List " + section);
            string gone = AddReport(section, "Gone " + section, false);

            SiteClient browser = site.LogIn(user, "Report123");
            // The home menu must link to the page, so the page is reachable from the menu and not
            // only by address.
            Assert.Contains("href=\"/" + page + "\"", browser.Get("Go/Home/Index/").Html);
            SitePage screen = browser.Get(page);
            Assert.Equal(title, screen.Title);
            // Option values are REPORTS ids, so the option must carry exactly the id that
            // AddReport returned.
            Assert.Contains("<option value=\"" + report + "\">List " + section + "</option>", screen.Html);

            // The selection becomes the report's {SelectionFormula}, so only ids starting with the
            // user's id are listed.
            SitePage pdf = browser.Submit(screen, Fields("reportId", report, "selection", "Id LIKE '" + user + "%'"));
            Assert.StartsWith("%PDF", pdf.Html);
            // Text in an uncompressed PDF content stream is drawn by "(text) Tj" operators.
            // Searching for them checks that the header shows the report name.
            Assert.Contains("(List " + section + ") Tj", pdf.Html);
            // The data band prints "{E.Id} {E.Name}". The expectation is that the employee's name
            // reads the same as its id, as AddEmployee leaves it.
            Assert.Contains("(" + user + " " + user + ") Tj", pdf.Html);
            Assert.Contains("(" + user + "X " + user + "X) Tj", pdf.Html);
            Assert.DoesNotContain("(ADMIN", pdf.Html);
            // The page's criteria tab (its callback) names the report chosen.
            if (!page.Contains("Label") && !page.Contains("RedFlag") && !page.Contains("POReports"))
                Assert.Contains("<p>List " + section + "</p>", browser.Get(page.Substring(0, page.LastIndexOf('/')) + "/OnCallback?ActiveTabIndex=0").Html);

            // Only the row of this report exists and its file was never written. The page must
            // answer with its Error page rather than a PDF.
            SitePage refused = browser.Submit(screen, Fields("reportId", gone, "selection", ""));
            Assert.Equal("Error", refused.Title);
            Assert.Contains("was not found.", refused.Html);
        }

        /// <summary>The report of the page's section that a new database has: its id from the page's list.</summary>
        static string ShippedReport(SitePage page, string name)
        {
            // The option text must equal the name exactly. Regex.Escape makes names such as
            // "Serial-ID labels" match literally, and group 1 captures the numeric report id.
            Match option = Regex.Match(page.Html, "<option value=\"(\\d+)\">" + Regex.Escape(name) + "</option>");
            // The message names the page address, so a missing shipped report shows which page
            // lacked it.
            Assert.True(option.Success, name + " is not listed on " + page.Address);
            return option.Groups[1].Value;
        }

        // The report each page has on a new database reads the page's table with the selection;
        // an empty selection lists every row.
        [Theory]
        [InlineData("REPORTS/BinLabelReport/BinLabelReport", "Bin labels", "INSERT INTO STATION (CribBin, Crib, Bin, Item) VALUES ('91-RNL1', 91, 'RNL1', 'RNLITEM1'), ('91-RNL2', 91, 'RNL2', 'RNLITEM2')", "Item = 'RNLITEM1'", "RNLITEM1", "RNLITEM2")]
        [InlineData("REPORTS/BINREPORT/BINREPORT", "Bin list", "INSERT INTO STATION (CribBin, Crib, Bin, Item) VALUES ('91-RNB1', 91, 'RNB1', 'RNBITEM1'), ('91-RNB2', 91, 'RNB2', 'RNBITEM2')", "Item = 'RNBITEM1'", "RNBITEM1", "RNBITEM2")]
        [InlineData("REPORTS/CheckoutReport/CheckoutReport", "Items checked out", "INSERT INTO CHECKOUT (Employee, Item, Quantity) VALUES ('RNCEMP', 'RNCITEM1', 1), ('RNCEMP', 'RNCITEM2', 1)", "Item = 'RNCITEM1'", "RNCITEM1", "RNCITEM2")]
        [InlineData("REPORTS/CycleCountReport/CycleCountReport", "Bins to count", "INSERT INTO STATION (CribBin, Crib, Bin, Item) VALUES ('91-RNY1', 91, 'RNY1', 'RNYITEM1'), ('91-RNY2', 91, 'RNY2', 'RNYITEM2')", "Item = 'RNYITEM1'", "RNYITEM1", "RNYITEM2")]
        [InlineData("REPORTS/EMPLOYEEREPORT/EMPLOYEEREPORT", "Employee list", "INSERT INTO EMPLOYEE (Id, Name) VALUES ('RNEMP1', 'Ann Rn'), ('RNEMP2', 'Bob Rn')", "Id = 'RNEMP1'", "Ann Rn", "Bob Rn")]
        [InlineData("REPORTS/InventryReport/InventryReport", "Item list", "INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('RNIITEM1', 'Drill'), ('RNIITEM2', 'Tap')", "ItemNumber = 'RNIITEM1'", "RNIITEM1", "RNIITEM2")]
        [InlineData("REPORTS/KitReport/KitReport", "Kit list", "INSERT INTO KIT (KitNumber, ItemNumber, Quantity) VALUES ('RNKIT1', 'RNKITEM1', 1), ('RNKIT2', 'RNKITEM2', 1)", "KitNumber = 'RNKIT1'", "RNKITEM1", "RNKITEM2")]
        [InlineData("REPORTS/PendingOrderReport/PendingOrderReport", "Pending orders", "INSERT INTO PENDINGORDER (VendorNumber, ItemNumber, Quantity) VALUES ('RNOV', 'RNOITEM1', 1), ('RNOV', 'RNOITEM2', 1)", "ItemNumber = 'RNOITEM1'", "RNOITEM1", "RNOITEM2")]
        [InlineData("REPORTS/PODetailReport/PODetailReport", "PO lines", "INSERT INTO PODETAIL (PONumber, Item, Quantity) VALUES (91701, 'RNPITEM1', 1), (91702, 'RNPITEM2', 1)", "Item = 'RNPITEM1'", "RNPITEM1", "RNPITEM2")]
        [InlineData("REPORTS/ReceiptReport/ReceiptReport", "Receipts", "INSERT INTO TRANS (TypeDescription, CribBin, Item, Quantity) VALUES ('RECVE', '1-RNR', 'RNRITEM1', 1), ('RECVE', '1-RNR', 'RNRITEM2', 1)", "Item = 'RNRITEM1'", "RNRITEM1", "RNRITEM2")]
        [InlineData("REPORTS/RedFlagReport/RedFlagReport", "Red flag items", "INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('RNFITEM1', 'Drill'), ('RNFITEM2', 'Tap')", "ItemNumber = 'RNFITEM1'", "RNFITEM1", "RNFITEM2")]
        [InlineData("REPORTS/SerialLabelReport/SerialLabelReport", "Serial-ID labels", "INSERT INTO ITEMSERIAL (SerialID, ItemNumber) VALUES ('RNSER1', 'RNSITEM'), ('RNSER2', 'RNSITEM')", "SerialID = 'RNSER1'", "RNSER1", "RNSER2")]
        [InlineData("REPORTS/TRANSACTION/TRANSACTION", "Transaction list", "INSERT INTO TRANS (TypeDescription, CribBin, Item, Quantity) VALUES ('ISSUE', '1-RNT', 'RNTITEM1', 1), ('ISSUE', '1-RNT', 'RNTITEM2', 1)", "Item = 'RNTITEM1'", "RNTITEM1", "RNTITEM2")]
        [InlineData("REPORTS/SupplierReport/SupplierReport", "Supplier list", "INSERT INTO VENDOR (VendorNumber, VendorName) VALUES ('RNV1', 'Rn Tools'), ('RNV2', 'Rn Steel')", "VendorNumber = 'RNV1'", "Rn Tools", "Rn Steel")]
        [InlineData("REPORTS/TransferReport/TransferReport", "Transfer list", "INSERT INTO TRANSFERS (ItemNumber, Quantity) VALUES ('RNXITEM1', 1), ('RNXITEM2', 1)", "ItemNumber = 'RNXITEM1'", "RNXITEM1", "RNXITEM2")]
        [InlineData("Reports/POReports/POReports", "Purchase orders", "INSERT INTO PO (PONumber, Vendor) VALUES (94201, 'RNPOV1'), (94202, 'RNPOV2')", "Vendor = 'RNPOV1'", "RNPOV1", "RNPOV2")]
        public void ReportOfANewDatabaseListsThePagesRowsOfTheSelectionAndEveryRowOfNone(string page, string report, string rows, string selection, string shown, string left)
        {
            // Each case uses its own prefix (RNL, RNB, RNC and so on), so rows of other cases and
            // tests never meet its shown or left values.
            site.Sql(rows);
            // The remainder is taken before Math.Abs, so the value is always within ±99999 and Abs
            // can never meet int.MinValue. The user id then has at most five digits after "RN".
            string user = "RN" + Math.Abs(page.GetHashCode() % 100000);
            site.AddEmployee(user, "Report123", "Reports:Kits", "Reports:Red Flag");
            SiteClient browser = site.LogIn(user, "Report123");
            SitePage screen = browser.Get(page);
            // The report is the one the new database ships, so its id is read from the page's list
            // and not from an insert.
            string id = ShippedReport(screen, report);

            // With the selection, only the shown row may reach the PDF, while the left row must
            // stay out.
            string pdf = browser.Submit(screen, Fields("reportId", id, "selection", selection)).Html;
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("(" + report + ") Tj", pdf);
            Assert.Contains(shown, pdf);
            Assert.DoesNotContain(left, pdf);

            // The page is fetched again because the last Submit returned the PDF rather than the
            // form. An empty selection must list every row, so both values appear.
            string all = browser.Submit(browser.Get(page), Fields("reportId", id, "selection", "")).Html;
            Assert.Contains(shown, all);
            Assert.Contains(left, all);
        }

        [Fact]
        public void PurchaseOrderPageFromThePurchasingMenuPreviewsThePORangeAndRefusesARangeThatIsNoNumber()
        {
            // Numbers 95501 and 95502 lie inside the range used below, while 95600 lies outside
            // it.
            site.Sql("INSERT INTO PO (PONumber, Vendor) VALUES (95501, 'RQV1'), (95502, 'RQV2'), (95600, 'RQV3')");
            site.AddEmployee("RQPO", "Report123");
            SiteClient browser = site.LogIn("RQPO", "Report123");
            Assert.Contains("href=\"/Reports/POReports/POReports\"", browser.Get("Go/Home/Index/").Html);
            SitePage page = browser.Get("Reports/POReports/POReports");
            // The range form (a GET form, after the report form) as the browser sends it.
            Match range = Regex.Match(page.Html, "<form action=\"([^\"]*)\" method=\"get\">.*?name=\"(StartingPONumber)\".*?name=\"(EndingPONumber)\"", RegexOptions.Singleline);
            Assert.True(range.Success);
            // The action starts with a slash, and TrimStart removes it because the client's page
            // paths are relative.
            SitePage ranged = browser.Get(range.Groups[1].Value.TrimStart('/') + "?StartingPONumber=95501&EndingPONumber=95502");
            Assert.Contains("<td>95502</td><td>RQV2</td>", ranged.Html);

            // The selection removes RQV2. The expectation that RQV3 is missing as well shows that
            // the PO range chosen before also limits the report.
            string pdf = browser.Submit(ranged, Fields("reportId", ShippedReport(ranged, "Purchase orders"), "selection", "Vendor <> 'RQV2'")).Html;
            Assert.Contains("RQV1", pdf);
            Assert.DoesNotContain("RQV2", pdf);
            Assert.DoesNotContain("RQV3", pdf);

            // A range that is not a number must give the page's own Error message. The exception's
            // name must not leak into the HTML.
            SitePage refused = browser.Get(range.Groups[1].Value.TrimStart('/') + "?StartingPONumber=abc&EndingPONumber=95502");
            Assert.Equal("Error", refused.Title);
            Assert.Contains("The PO range must be PO numbers.", refused.Html);
            Assert.DoesNotContain("FormatException", refused.Html);
        }

        [Fact]
        public void ReportPagesOpenOnlyWithTheirRightAndACostCenterReportOnlyForAUserTableOfTheMenu()
        {
            // Only the Kits right is granted, so the Kits page opens and the Red Flag page must be
            // denied.
            site.AddEmployee("RPKIT", "Report123", "Reports:Kits");
            SiteClient browser = site.LogIn("RPKIT", "Report123");
            Assert.Equal("Kits", browser.Get("REPORTS/KitReport/KitReport").Title);
            SitePage refused = browser.Get("REPORTS/RedFlagReport/RedFlagReport");
            Assert.Equal("Error", refused.Title);
            Assert.Contains("Authorization Denied", refused.Html);
            // No user table here is a menu item, so its report is no screen.
            Assert.Contains("Authorization Denied", browser.Get("Reports/CostCenterReport/User6Report").Html);
        }

        [Fact]
        public void LabelAndPurchaseOrderGridsListTheCurrentCribOrAllCribsAndThePORange()
        {
            // Bins sit in crib 1 and crib 2. The assertions below expect the user's current crib
            // to be 1, so "showone" lists only 1-RPL1 while "showall" lists both.
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item) VALUES ('1-RPL1', 1, 'RPL1', 'RPLITEM1'), ('2-RPL2', 2, 'RPL2', 'RPLITEM2');" +
                "INSERT INTO ITEMSERIAL (SerialID, ItemNumber) VALUES ('RPLSER1', 'RPLITEM1');" +
                "INSERT INTO PO (PONumber, Vendor) VALUES (91501, 'RPLV1'), (91502, 'RPLV2'), (91600, 'RPLV3')");
            site.AddEmployee("RPGRID", "Report123");
            SiteClient browser = site.LogIn("RPGRID", "Report123");

            string current = browser.Get("Reports/BinLabelReport/BinLabelList?cmd=showone").Html;
            Assert.Contains("<td>1-RPL1</td><td>RPLITEM1</td>", current);
            Assert.DoesNotContain("2-RPL2", current);
            Assert.Contains("<td>2-RPL2</td><td>RPLITEM2</td>", browser.Get("Reports/BinLabelReport/BinLabelList?cmd=showall").Html);

            Assert.Contains("<td>RPLSER1</td><td>RPLITEM1</td>", browser.Get("REPORTS/SerialLabelReport/SerialLabelReport").Html);

            // A range of 91501 to 91502 must list 91502 and leave out 91600.
            string range = browser.Get("Reports/POReports/POReports?StartingPONumber=91501&EndingPONumber=91502").Html;
            Assert.Contains("<td>91502</td><td>RPLV2</td>", range);
            Assert.DoesNotContain("91600", range);
        }

        /// <summary>The form of the grid's row (by its hidden Id/ModelId) that posts to the action, as the browser posts it.</summary>
        static Dictionary<string, string> RowForm(SitePage grid, string action, string no, out string address)
        {
            // The pattern finds a post form whose action ends with "/" plus the action. The
            // tempered token (?:(?!</form>).)* keeps the match inside a single form while
            // requiring value="no" somewhere in it. Group 2 is that form's body.
            Match form = Regex.Match(grid.Html, "<form method=\"post\" action=\"([^\"]*/" + action + ")\"[^>]*>((?:(?!</form>).)*value=\"" + no + "\"(?:(?!</form>).)*)</form>", RegexOptions.Singleline);
            Assert.True(form.Success, action + " of " + no + " is not on the grid");
            // The leading slash is trimmed so the address suits the client's relative paths.
            address = form.Groups[1].Value.TrimStart('/');
            var fields = new Dictionary<string, string>();
            // Only hidden inputs written as type, name, value in that order are read. A later
            // input with the same name overwrites an earlier one.
            foreach (Match input in Regex.Matches(form.Groups[2].Value, "<input type=\"hidden\" name=\"([^\"]*)\" value=\"([^\"]*)\""))
                fields[input.Groups[1].Value] = input.Groups[2].Value;
            return fields;
        }

        [Fact]
        public void ReportOfAPageIsScheduledWithItsReportAndSelectionRunsNowGivesItsNextRunAndIsDeletedFromTheGrid()
        {
            // Section 16 is the Pending Orders page's section in the first theory, so the report
            // appears on that page's list.
            string report = AddReport(16, "Orders to schedule");
            site.AddEmployee("RPSCHED", "Report123");
            SiteClient browser = site.LogIn("RPSCHED", "Report123");

            // The report chosen and previewed on its page, with its selection, is the one the page's Schedule link schedules.
            SitePage page = browser.Get("REPORTS/PendingOrderReport/PendingOrderReport");
            // The preview is what tells the Schedule page which report and selection to take. It
            // must run before ScheduleReport is fetched.
            browser.Submit(page, Fields("reportId", report, "selection", "Id LIKE 'RPSCHED%'"));
            // The Schedule link is checked on the page as fetched before the preview.
            Assert.Contains("href=\"/Reports/ReportSchedule/ScheduleReport\"", page.Html);
            SitePage schedule = browser.Get("Reports/ReportSchedule/ScheduleReport");
            Assert.Equal("Schedule Report", schedule.Title);
            Assert.Contains("<p>Orders to schedule</p>", schedule.Html);
            // The Run Interval offers the intervals by name; a daily one runs next on the next day at the time given.
            string daily = Regex.Match(schedule.Html, "<option value=\"(\\d+)\">Daily</option>").Groups[1].Value;

            // An empty description is refused in the JSON answer, and no row is expected from this
            // post.
            SitePage refused = browser.Submit(schedule, Fields("ReportDescription", "", "ExecuteInterval", daily, "ExecuteTime", "08:00", "EmailAddress", "ops@example.com"));
            Assert.Contains("\"Success\":false", refused.Html);
            Assert.Contains("Description required", refused.Html);
            Assert.Contains("\"Success\":true", browser.Submit(schedule, Fields("ReportDescription", "Orders weekly", "ExecuteInterval", daily, "ExecuteTime", "08:00", "EmailAddress", "ops@example.com")).Html);

            // The row is found by description, employee and email together, which only the second,
            // successful post wrote.
            string no = Convert.ToString(site.Sql("SELECT ReportScheduleNo FROM REPORTSCHEDULE WHERE ReportDescription = 'Orders weekly' AND EmployeeID = 'RPSCHED' AND EmailAddress = 'ops@example.com'"));
            // In MySQL, DATEDIFF counts whole days between the dates. A daily schedule must run
            // next one day after its creation. If the time is not 08:00:00, no row matches and the
            // check fails.
            Assert.Equal(1L, Convert.ToInt64(site.Sql("SELECT DATEDIFF(NextExecuteDate, CreationDate) FROM REPORTSCHEDULE WHERE ReportScheduleNo = @0 AND TIME(NextExecuteDate) = '08:00:00'", no)));
            // The schedule's stored report lives in BINARYIMAGE. CONVERT ... USING utf8 reads its
            // bytes as text, so the name and selection can be searched.
            const string Image = "SELECT CONVERT(b.ImageData USING utf8) FROM REPORTSCHEDULE s JOIN BINARYIMAGE b ON b.BinaryImageNo = s.BinaryImageNo WHERE s.ReportScheduleNo = @0";
            Assert.Contains("Orders to schedule", Convert.ToString(site.Sql(Image, no)));
            Assert.Contains("Id LIKE 'RPSCHED%'", Convert.ToString(site.Sql(Image, no)));

            // The schedule opened from the grid and saved again keeps its selection.
            SitePage grid = browser.Get("Reports/ReportSchedule/ReportScheduleGridProperties");
            // Group 1 is the edit link of the schedule. HtmlDecode turns "&amp;" in its query back
            // into "&" before the Get.
            Match edit = Regex.Match(grid.Html, "href=\"/([^\"]*)\">Orders weekly</a>");
            SitePage properties = browser.Get(System.Web.HttpUtility.HtmlDecode(edit.Groups[1].Value));
            // The time is sent with seconds here, and the selection stored before must still be in
            // the image afterwards.
            Assert.Contains("\"Success\":true", browser.Submit(properties, Fields("ReportDescription", "Orders weekly", "ExecuteInterval", daily, "ExecuteTime", "08:00:00", "EmailAddress", "ops@example.com")).Html);
            Assert.Contains("Id LIKE 'RPSCHED%'", Convert.ToString(site.Sql(Image, no)));

            string address;
            // The grid fetched earlier is reused, since its row forms still carry the schedule's
            // number.
            Dictionary<string, string> fields = RowForm(grid, "GetNextRunDate", no, out address);
            // The answer must give a date in the ISO form with the chosen time of 08:00:00.
            Assert.Matches("\"value\":\"\\d{4}-\\d\\d-\\d\\dT08:00:00\",\"succeed\":true", browser.Post(address, fields).Html);
            fields = RowForm(grid, "ExecuteSchedule", no, out address);
            // NextExecuteDate is cleared first, so the DateTime read afterwards can only have been
            // written by ExecuteSchedule.
            site.Sql("UPDATE REPORTSCHEDULE SET NextExecuteDate = NULL WHERE ReportScheduleNo = @0", no);
            Assert.Contains("\"succeed\":true", browser.Post(address, fields).Html);
            Assert.IsType<DateTime>(site.Sql("SELECT NextExecuteDate FROM REPORTSCHEDULE WHERE ReportScheduleNo = @0", no));
            // The _Properties row form deletes the schedule. The check below expects no row, so
            // the scalar read comes back null.
            fields = RowForm(grid, "_Properties", no, out address);
            Assert.Contains("\"success\":true", browser.Post(address, fields).Html);
            Assert.Null(site.Sql("SELECT ReportScheduleNo FROM REPORTSCHEDULE WHERE ReportScheduleNo = @0", no));
            Assert.DoesNotContain(">Orders weekly</a>", browser.Get("Reports/ReportSchedule/ReportScheduleGridProperties").Html);
        }

        [Fact]
        public void AScheduleOfAReportPageTakesItsCriteriaOnItsScreen()
        {
            // The interval row is added only when id 1 is missing, so it works whether or not the
            // database has one.
            site.Sql("INSERT INTO REPORTSCHEDULEINTERVAL (ReportScheduleIntervalNo, IntervalDescription) SELECT 1, 'Daily' FROM DUAL WHERE NOT EXISTS (SELECT * FROM REPORTSCHEDULEINTERVAL WHERE ReportScheduleIntervalNo = 1)");
            string report = AddReport(16, "Orders to schedule 40");
            site.AddEmployee("RPSCH40", "Report123");
            SiteClient browser = site.LogIn("RPSCH40", "Report123");
            // The grid is opened before the schedule is saved. The edit below checks that it still
            // shows the saved schedule afterwards.
            browser.Get("Reports/ReportSchedule/ReportScheduleGridProperties");
            SitePage page = browser.Get("REPORTS/PendingOrderReport/PendingOrderReport");
            browser.Submit(page, Fields("reportId", report, "selection", "Id LIKE 'RPSCH40%'"));

            // The schedule shows the report's selection with the criteria lookups; the one saved is the one typed and chosen there.
            // A Custom one of the custom date type chosen runs next the day after the type's present range (this month).
            SitePage schedule = browser.Get("Reports/ReportSchedule/ScheduleReport");
            // The apostrophes of the selection are HTML-encoded as &#39; in the field's value.
            Assert.Contains("value=\"Id LIKE &#39;RPSCH40%&#39;\"", schedule.Html);
            Assert.Contains("<select name=\"TransType\">", schedule.Html);
            // SubmitForm presses the "Save" button. The typed SomeSelectionFormula replaces the
            // previewed selection, and TransType and ItemType are the criteria lookups chosen.
            Assert.Contains("\"Success\":true", browser.SubmitForm(schedule, Fields("ReportDescription", "Orders 40", "ExecuteInterval", Regex.Match(schedule.Html, "<option value=\"(\\d+)\">Custom</option>").Groups[1].Value,
                "CustomDateType", Regex.Match(schedule.Html, "<option value=\"(\\d+)\">Budget Month</option>").Groups[1].Value, "ExecuteTime", "08:00",
                "EmailAddress", "ops40@example.com", "SomeSelectionFormula", "Id = 'RPSCH40'", "TransType", "RECVE", "ItemType", "2"), "Save").Html);
            // In MySQL the comparison gives 1 when it holds. A Budget Month schedule made in any
            // day of a month must run next on the first day of the following month at 08:00:00.
            Assert.Equal(1L, Convert.ToInt64(site.Sql("SELECT NextExecuteDate = DATE_FORMAT(NOW() + INTERVAL 1 MONTH, '%Y-%m-01 08:00:00') FROM REPORTSCHEDULE WHERE ReportDescription = 'Orders 40'")));
            const string Image = "SELECT CONVERT(b.ImageData USING utf8) FROM REPORTSCHEDULE s JOIN BINARYIMAGE b ON b.BinaryImageNo = s.BinaryImageNo WHERE s.ReportDescription = 'Orders 40' AND s.EmployeeID = 'RPSCH40'";
            // The image stores the selection after "#selection=", and it must be the typed one,
            // not the previewed one.
            Assert.Contains("#selection=Id = 'RPSCH40'", Convert.ToString(site.Sql(Image)));

            // The schedule opened from the menu's grid (first opened before the save) shows its selection with the lookups chosen and saves the one changed there.
            Match edit = Regex.Match(browser.Get("Reports/ReportSchedule/ReportScheduleGridProperties").Html, "href=\"/([^\"]*)\">Orders 40</a>");
            SitePage properties = browser.Get(System.Web.HttpUtility.HtmlDecode(edit.Groups[1].Value));
            Assert.Contains("value=\"Id = &#39;RPSCH40&#39;\"", properties.Html);
            Assert.Contains("<select name=\"ItemClass\">", properties.Html);
            // The lookups saved must come back chosen: RECVE for the transaction type and 2
            // ("Durable") for the item type.
            Assert.Contains("<option value=\"RECVE\" selected=\"selected\">", properties.Html);
            Assert.Contains("<option value=\"2\" selected=\"selected\">Durable</option>", properties.Html);
            // Only the selection field is given, so the check is that the changed selection
            // replaces the stored one.
            Assert.Contains("\"Success\":true", browser.SubmitForm(properties, Fields("SomeSelectionFormula", "Id LIKE 'RPSCH4%'"), "Save").Html);
            Assert.Contains("#selection=Id LIKE 'RPSCH4%'", Convert.ToString(site.Sql(Image)));
        }

        /// <summary>
        /// The data folder (reports in its Custom folder), unless the site has one already; it holds
        /// the site's shipped reports too, as the pages of the other tests read them from it then.
        /// </summary>
        string DataFolder()
        {
            // INSERT IGNORE leaves an existing Options_DataPath row as it is, given a unique key
            // on KeyName. The next line reads whichever value is in force.
            site.Sql("INSERT IGNORE INTO GLOBALSETTINGS (KeyName, String) VALUES ('Options_DataPath', @0)", Path.Combine(Folder, "data"));
            string data = Convert.ToString(site.Sql("SELECT String FROM GLOBALSETTINGS WHERE KeyName = 'Options_DataPath'"));
            // The designer saves new reports into Custom, and the pages read shipped reports from
            // Reports, so both folders must exist.
            Directory.CreateDirectory(Path.Combine(data, "Custom"));
            Directory.CreateDirectory(Path.Combine(data, "Reports"));
            // The shipped reports are copied with overwrite set, so repeated calls refresh them
            // and other tests' pages find them in the data folder.
            foreach (string file in Directory.GetFiles(Path.Combine(SiteFolder, "Reports")))
                File.Copy(file, Path.Combine(data, "Reports", Path.GetFileName(file)), true);
            return data;
        }

        [Fact]
        public void NewDesignerReportOfATemplateIsSavedToTheCustomFolderListedReopenedAndRunsItsQuery()
        {
            string data = DataFolder();
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item) VALUES ('1-RPD1', 1, 'RPD1', 'RPDITEM1')");
            site.AddEmployee("RPDESIGN", "Report123");
            SiteClient browser = site.LogIn("RPDESIGN", "Report123");

            // Nothing is open in the designer yet, so there is nothing to save.
            Assert.Equal("{\"error\":\"Could not save report\"}", browser.Post("Reports/ReportDesigner/SaveReportTemplate", Fields()).Html);

            // The new-report form with the "Bins" template must lead to the designer page, which
            // holds the template's STATION query.
            SitePage designer = browser.Submit(browser.Get("Reports/ReportDesigner/NewReport"), Fields("ReportName", "RPD bins", "TemplateValue", "Bins"));
            Assert.Equal("/Reports/ReportDesigner/ReportDesigner", designer.Address.AbsolutePath);
            Assert.Contains("FROM STATION WHERE {SelectionFormula}</Sql>", designer.Html);
            // An empty post saves the open report. Its row lands in section 1 and its file in
            // Custom as the name plus ".mrt".
            Assert.Equal("{\"success\":true}", browser.Submit(designer, Fields()).Html);
            string id = Convert.ToString(site.Sql("SELECT ReportId FROM REPORTS WHERE ReportName = 'RPD bins' AND ReportSectionId = 1"));
            Assert.True(File.Exists(Path.Combine(data, "Custom", "RPD bins.mrt")));

            // The Edit Report list links the report by its id, and opening it shows the header
            // text with the report's name.
            Assert.Contains("EditReportGrid?ReportID=" + id + "\">RPD bins</a>", browser.Get("Reports/ReportDesigner/EditReportGrid").Html);
            Assert.Contains(">RPD bins</Text>", browser.Get("Reports/ReportDesigner/EditReportGrid?ReportID=" + id).Html);
            // The snapshot runs the query with no selection, so the seeded bin appears with every
            // column of its row.
            Assert.Contains("<td>1-RPD1</td><td>1</td><td>RPD1</td><td>RPDITEM1</td>", browser.Get("Reports/ReportDesigner/GetReportSnapshot").Html);
        }
        [Fact]
        public void DesignerTemplatesGiveTheirTablesATransactionsReportRunsOnItsPageWithTheSelectionAndExitLeadsToTheMenu()
        {
            DataFolder();
            site.Sql("INSERT INTO TRANS (TypeDescription, CribBin, Item, Quantity) VALUES ('ISSUE', '1-RDT', 'RDTITEM1', 1), ('ISSUE', '1-RDT', 'RDTITEM2', 1)");
            site.AddEmployee("RDTRANS", "Report123");
            SiteClient browser = site.LogIn("RDTRANS", "Report123");

            // Each template the page offers gives its table's query, with the selection's place; its report is saved in the template's section and reopened.
            foreach (string[] template in new[] { new[] { "Employee", "EMPLOYEE", "37" }, new[] { "Purchasing", "PODETAIL", "29" }, new[] { "BinLabels", "STATION", "18" } })
            {
                SitePage made = browser.Submit(browser.Get("Reports/ReportDesigner/NewReport"), Fields("ReportName", "RDT " + template[0], "TemplateValue", template[0]));
                Assert.Contains(" FROM " + template[1] + " WHERE {SelectionFormula}</Sql>", made.Html);
                Assert.Equal("{\"success\":true}", browser.Submit(made, Fields()).Html);
                string id = Convert.ToString(site.Sql("SELECT ReportId FROM REPORTS WHERE ReportName = @0 AND ReportSectionId = @1", "RDT " + template[0], template[2]));
                Assert.Contains("EditReportGrid?ReportID=" + id + "\">RDT " + template[0] + "</a>", browser.Get("Reports/ReportDesigner/EditReportGrid").Html);
                Assert.Contains(" FROM " + template[1] + " WHERE {SelectionFormula}</Sql>", browser.Get("Reports/ReportDesigner/EditReportGrid?ReportID=" + id).Html);
            }

            SitePage designer = browser.Submit(browser.Get("Reports/ReportDesigner/NewReport"), Fields("ReportName", "RDT moves", "TemplateValue", "Transactions"));
            Assert.Equal("{\"success\":true}", browser.Submit(designer, Fields()).Html);
            // Its row names the file as the pages look it up in the custom folder, wherever that is (with no data location, the relative Custom).
            Assert.Equal("RDT moves.mrt", site.Sql("SELECT ReportFilename FROM REPORTS WHERE ReportName = 'RDT moves'"));
            SitePage page = browser.Get("REPORTS/TRANSACTION/TRANSACTION");
            // The designer report is listed on the Transactions page, and its selection keeps
            // RDTITEM2 out of the PDF.
            string pdf = browser.Submit(page, Fields("reportId", ShippedReport(page, "RDT moves"), "selection", "Item = 'RDTITEM1'")).Html;
            Assert.Contains("RDTITEM1", pdf);
            Assert.DoesNotContain("RDTITEM2", pdf);
            // The Edit Report list opens a shipped report from the reports folder its page runs it from.
            Match shipped = Regex.Match(browser.Get("Reports/ReportDesigner/EditReportGrid").Html, "href=\"/([^\"]*)\">Transaction list</a>");
            SitePage opened = browser.Get(shipped.Groups[1].Value);
            Assert.Contains(" FROM TRANS WHERE {SelectionFormula} ORDER BY Transdate</Sql>", opened.Html);
            // Its Preview, headed by its name, lists every row of its table.
            string preview = browser.Get(Regex.Match(opened.Html, "href=\"/([^\"]*GetReportSnapshot)\"").Groups[1].Value).Html;
            Assert.Contains(">Transaction list</th>", preview);
            Assert.Contains("RDTITEM1", preview);
            Assert.Contains("RDTITEM2", preview);

            // The ExitDesigner link is taken from the designer page itself. It must lead to a page
            // the user may see that offers NewReport again.
            SitePage menu = browser.Get(Regex.Match(designer.Html, "href=\"/([^\"]*ExitDesigner)\"").Groups[1].Value);
            Assert.DoesNotContain("Authorization Denied", menu.Html);
            Assert.Contains("href=\"/Reports/ReportDesigner/NewReport\"", menu.Html);
        }
    }

    /// <summary>
    /// The user's own dashboards: the designer's list of the site's dashboards, kept through the
    /// dashboard service (DXDD.axd) the designer works with, and the viewer with its export.
    /// </summary>
    [Collection("Site")]
    public class DashboardPageTests
    {
        readonly SiteFixture site;

        public DashboardPageTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>A request of the dashboard client to the service: its status and answer.</summary>
        string Service(string query, string json, out int status)
        {
            // A client taken from site.Client() sends the request, not the logged-in browser. A
            // null json sends no body, and the status is returned through the out parameter.
            SitePage answer = site.Client().Send("DXDD.axd?" + query, json == null ? null : Encoding.UTF8.GetBytes(json), "application/json");
            status = answer.Status;
            return answer.Html;
        }

        [Fact]
        public void DesignerCreatesADashboardOfTheSiteAfterABrokenOneIsRefusedAndListsIt()
        {
            site.AddEmployee("RPDASH", "Report123");
            SiteClient browser = site.LogIn("RPDASH", "Report123");
            Assert.Contains("href=\"/XYDashboardDesigner/XYDashboardDesigner\"", browser.Get("Go/Home/Index/").Html);
            SitePage designer = browser.Get("XYDashboardDesigner/XYDashboardDesigner");
            Assert.Equal("Edit Dashboard", designer.Title);
            Assert.Contains(">Inventory Health</a>", designer.Html);

            int status;
            // Malformed JSON must be refused with a non-200 status and a message containing "key
            // name or".
            Assert.Contains("key name or", Service("action=CreateDashboardAction", "{not json", out status));
            Assert.NotEqual(200, status);
            // The created dashboard is written into the site's XYDashboards folder. The finally
            // block deletes it, so a rerun can create it again.
            string file = Path.Combine(SiteFolder, "Content", "XYDashboards", "Site test dashboard.xml");
            try
            {
                string created = Service("action=CreateDashboardAction", "{\"name\":\"Site test dashboard\",\"dashboard\":{\"Title\":{\"@Text\":\"Stock by crib\"},\"Items\":{}}}", out status);
                Assert.Equal(200, status);
                // The answer names the dashboard by the name given in the request, not by its
                // title.
                Assert.StartsWith("{ \"dashboardId\": \"Site test dashboard\"", created);
                Assert.Contains("<Title Text=\"Stock by crib\" />", File.ReadAllText(file));
                // The designer's list links the new dashboard, with "+" for the spaces in its
                // name, and shows its title.
                Assert.Contains("dashboardId=Site+test+dashboard\">Stock by crib</a>", browser.Get("XYDashboardDesigner/XYDashboardDesigner").Html);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ViewerShowsTheInventoryHealthDashboardAndExportsItAndTheServiceRefusesAnUnknownOne()
        {
            // The bin quantity of 7 must appear both in the viewer's grid and in the export.
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('1-DV1', 1, 'DV1', 'DVITEM1', 7)");
            site.AddEmployee("RPVIEW", "Report123");
            SiteClient browser = site.LogIn("RPVIEW", "Report123");
            SitePage viewer = browser.Get("XYDashboardViewer/XYDashboardViewer");
            Assert.Equal("Dashboard Viewer", viewer.Title);
            Assert.Contains("<h2>Inventory Health</h2>", viewer.Html);
            Assert.Contains("<li>Grid: Bins</li>", viewer.Html);
            // M75: the grid shows the rows of its data source's query; Export (the page's link) writes them.
            Assert.Contains("<td>1-DV1</td><td>DVITEM1</td><td>7</td>", viewer.Html);
            // The export link is read from the viewer page. Its answer is comma-separated, with
            // the column captions as the first line.
            string export = browser.Get(Regex.Match(viewer.Html, "href=\"/([^\"]*DashboardViewerPartialExport[^\"]*)\"").Groups[1].Value).Html;
            Assert.Contains("<th>Crib Bin</th><th>Item</th><th>Bin Quantity</th>", viewer.Html);
            Assert.Contains("Crib Bin,Item,Bin Quantity", export);
            Assert.Contains("1-DV1,DVITEM1,7", export);

            // The designer page is opened first, and only then are the service's answers checked.
            browser.Get("XYDashboardDesigner/XYDashboardDesigner");
            int status;
            // A known dashboard's answer carries its data source's query text.
            Assert.Contains("SELECT Crib, CribBin, Item, BinQuantity FROM STATION", Service("action=DashboardAction&dashboardId=Inventory%20Health", null, out status));
            // An unknown name gives the message with its quotes escaped inside the JSON answer,
            // and the status 404.
            Assert.Contains("The dashboard \\\"No such\\\" is not found.", Service("action=DashboardAction&dashboardId=No%20such", null, out status));
            Assert.Equal(404, status);
        }
    }
}
