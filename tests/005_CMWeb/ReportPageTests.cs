using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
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
        readonly SiteFixture site;

        public ReportPageTests(SiteFixture site)
        {
            this.site = site;
        }

        static readonly string Folder = Path.Combine(Path.GetTempPath(), "cm-site-reports");

        /// <summary>A report of the section: a designer report listing the employees the selection picks.</summary>
        string AddReport(int section, string name, bool fileExists = true)
        {
            Directory.CreateDirectory(Folder);
            string file = Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".mrt");
            if (fileExists)
                File.WriteAllText(file, "<StiReport><SqlSource Name='E' Alias='E' NameInSource='CribMaster'>" +
                    "<Sql>SELECT Id, Name FROM EMPLOYEE WHERE {SelectionFormula} ORDER BY Id</Sql></SqlSource>" +
                    "<Page Name='Page1'><HeaderBand Name='TitleBand'><Text Name='T0'>{ReportName}</Text></HeaderBand>" +
                    "<DataBand Name='DataBand1' DataSource='E'><Text Name='T1'>{E.Id} {E.Name}</Text></DataBand></Page></StiReport>");
            site.Sql("INSERT INTO REPORTSECTION (ReportSectionId, ReportSectionName) SELECT @0, @1 FROM DUAL WHERE NOT EXISTS (SELECT * FROM REPORTSECTION WHERE ReportSectionId = @0)", section, "Section " + section);
            return Convert.ToString(site.Sql("INSERT INTO REPORTS (ReportSectionId, ReportName, ReportFilename) VALUES (@0, @1, @2); SELECT LAST_INSERT_ID()", section, name, file));
        }

        // R1-R15, R17: each page of the menu (the PO page is opened by the purchasing screens) with its report section.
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
            string user = "RPA" + section + "Z";
            site.AddEmployee(user, "Report123", "Reports:Kits", "Reports:Red Flag");
            site.AddEmployee(user + "X", "Other", "Reports:Kits", "Reports:Red Flag");
            string report = AddReport(section, "List " + section);
            string gone = AddReport(section, "Gone " + section, false);

            SiteClient browser = site.LogIn(user, "Report123");
            if (section != 42)
                Assert.Contains("href=\"/" + page + "\"", browser.Get("Go/Home/Index/").Html);
            SitePage screen = browser.Get(page);
            Assert.Equal(title, screen.Title);
            Assert.Contains("<option value=\"" + report + "\">List " + section + "</option>", screen.Html);

            SitePage pdf = browser.Submit(screen, Fields("reportId", report, "selection", "Id LIKE '" + user + "%'"));
            Assert.StartsWith("%PDF", pdf.Html);
            Assert.Contains("(List " + section + ") Tj", pdf.Html);
            Assert.Contains("(" + user + " " + user + ") Tj", pdf.Html);
            Assert.Contains("(" + user + "X " + user + "X) Tj", pdf.Html);
            Assert.DoesNotContain("(ADMIN", pdf.Html);
            // The page's criteria tab (its callback) names the report chosen.
            if (!page.Contains("Label") && !page.Contains("RedFlag") && !page.Contains("POReports"))
                Assert.Contains("<p>List " + section + "</p>", browser.Get(page.Substring(0, page.LastIndexOf('/')) + "/OnCallback?ActiveTabIndex=0").Html);

            SitePage refused = browser.Submit(screen, Fields("reportId", gone, "selection", ""));
            Assert.Equal("Error", refused.Title);
            Assert.Contains("was not found.", refused.Html);
        }

        [Fact]
        public void ReportPagesOpenOnlyWithTheirRightAndACostCenterReportOnlyForAUserTableOfTheMenu()
        {
            site.AddEmployee("RPKIT", "Report123", "Reports:Kits");
            SiteClient browser = site.LogIn("RPKIT", "Report123");
            Assert.Equal("Kits", browser.Get("REPORTS/KitReport/KitReport").Title);
            SitePage refused = browser.Get("REPORTS/RedFlagReport/RedFlagReport");
            Assert.Equal("Error", refused.Title);
            Assert.Contains("Authorization Denied", refused.Html);
            // R16: no user table here is a menu item, so its report is no screen.
            Assert.Contains("Authorization Denied", browser.Get("Reports/CostCenterReport/User6Report").Html);
        }

        [Fact]
        public void LabelAndPurchaseOrderGridsListTheCurrentCribOrAllCribsAndThePORange()
        {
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

            string range = browser.Get("Reports/POReports/POReports?StartingPONumber=91501&EndingPONumber=91502").Html;
            Assert.Contains("<td>91502</td><td>RPLV2</td>", range);
            Assert.DoesNotContain("91600", range);
        }

        [Fact]
        public void ReportOfAPageIsScheduledWithItsChosenReportAfterADescriptionlessScheduleIsRefusedAndRunsNow()
        {
            site.Sql("INSERT INTO REPORTSCHEDULEINTERVAL (ReportScheduleIntervalNo, IntervalDescription) SELECT 1, 'Daily' FROM DUAL WHERE NOT EXISTS (SELECT * FROM REPORTSCHEDULEINTERVAL WHERE ReportScheduleIntervalNo = 1)");
            string report = AddReport(16, "Orders to schedule");
            site.AddEmployee("RPSCHED", "Report123");
            SiteClient browser = site.LogIn("RPSCHED", "Report123");

            // R34: the report chosen and previewed on its page is the one the page's Schedule link schedules.
            SitePage page = browser.Get("REPORTS/PendingOrderReport/PendingOrderReport");
            browser.Submit(page, Fields("reportId", report, "selection", "1=1"));
            Assert.Contains("href=\"/Reports/ReportSchedule/ScheduleReport\"", page.Html);
            SitePage schedule = browser.Get("Reports/ReportSchedule/ScheduleReport");
            Assert.Equal("Schedule Report", schedule.Title);
            Assert.Contains("<p>Orders to schedule</p>", schedule.Html);

            SitePage refused = browser.Submit(schedule, Fields("ReportDescription", "", "ExecuteInterval", "1", "ExecuteTime", "08:00", "EmailAddress", "ops@example.com"));
            Assert.Contains("\"Success\":false", refused.Html);
            Assert.Contains("Description required", refused.Html);
            Assert.Contains("\"Success\":true", browser.Submit(schedule, Fields("ReportDescription", "Orders weekly", "ExecuteInterval", "1", "ExecuteTime", "08:00", "EmailAddress", "ops@example.com")).Html);

            string no = Convert.ToString(site.Sql("SELECT ReportScheduleNo FROM REPORTSCHEDULE WHERE ReportDescription = 'Orders weekly' AND EmployeeID = 'RPSCHED' AND EmailAddress = 'ops@example.com'"));
            Assert.Contains("Orders to schedule", Convert.ToString(site.Sql("SELECT CONVERT(b.ImageData USING utf8) FROM REPORTSCHEDULE s JOIN BINARYIMAGE b ON b.BinaryImageNo = s.BinaryImageNo WHERE s.ReportScheduleNo = @0", no)));
            Assert.Contains(">Orders weekly</a>", browser.Get("Reports/ReportSchedule/ReportScheduleGridProperties").Html);
            Assert.Contains("\"succeed\":true", browser.Post("Reports/ReportSchedule/ExecuteSchedule", Fields("ModelId", no)).Html);
            Assert.IsType<DateTime>(site.Sql("SELECT NextExecuteDate FROM REPORTSCHEDULE WHERE ReportScheduleNo = @0", no));
        }

        [Fact]
        public void NewDesignerReportOfATemplateIsSavedToTheCustomFolderListedReopenedAndRunsItsQuery()
        {
            // The data folder (reports in its Custom folder), unless the site has one already.
            site.Sql("INSERT IGNORE INTO GLOBALSETTINGS (KeyName, String) VALUES ('Options_DataPath', @0)", Path.Combine(Folder, "data"));
            string data = Convert.ToString(site.Sql("SELECT String FROM GLOBALSETTINGS WHERE KeyName = 'Options_DataPath'"));
            Directory.CreateDirectory(Path.Combine(data, "Custom"));
            site.Sql("INSERT INTO REPORTSECTION (ReportSectionId, ReportSectionName) SELECT 1, 'Bins' FROM DUAL WHERE NOT EXISTS (SELECT * FROM REPORTSECTION WHERE ReportSectionId = 1);" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item) VALUES ('1-RPD1', 1, 'RPD1', 'RPDITEM1')");
            site.AddEmployee("RPDESIGN", "Report123");
            SiteClient browser = site.LogIn("RPDESIGN", "Report123");

            // R33: nothing is open in the designer yet, so there is nothing to save.
            Assert.Equal("{\"error\":\"Could not save report\"}", browser.Post("Reports/ReportDesigner/SaveReportTemplate", Fields()).Html);

            SitePage designer = browser.Submit(browser.Get("Reports/ReportDesigner/NewReport"), Fields("ReportName", "RPD bins", "TemplateValue", "Bins"));
            Assert.Equal("/Reports/ReportDesigner/ReportDesigner", designer.Address.AbsolutePath);
            Assert.Contains("FROM STATION</Sql>", designer.Html);
            Assert.Equal("{\"success\":true}", browser.Submit(designer, Fields()).Html);
            string id = Convert.ToString(site.Sql("SELECT ReportId FROM REPORTS WHERE ReportName = 'RPD bins' AND ReportSectionId = 1"));
            Assert.True(File.Exists(Path.Combine(data, "Custom", "RPD bins.mrt")));

            Assert.Contains("EditReportGrid?ReportID=" + id + "\">RPD bins</a>", browser.Get("Reports/ReportDesigner/EditReportGrid").Html);
            Assert.Contains(">RPD bins</Text>", browser.Get("Reports/ReportDesigner/EditReportGrid?ReportID=" + id).Html);
            Assert.Contains("<td>1-RPD1</td><td>1</td><td>RPD1</td><td>RPDITEM1</td>", browser.Get("Reports/ReportDesigner/GetReportSnapshot").Html);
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
            Assert.Contains("key name or", Service("action=CreateDashboardAction", "{not json", out status));
            Assert.NotEqual(200, status);
            string file = Path.Combine(SiteFolder, "Content", "XYDashboards", "Site test dashboard.xml");
            try
            {
                string created = Service("action=CreateDashboardAction", "{\"name\":\"Site test dashboard\",\"dashboard\":{\"Title\":{\"@Text\":\"Stock by crib\"},\"Items\":{}}}", out status);
                Assert.Equal(200, status);
                Assert.StartsWith("{ \"dashboardId\": \"Site test dashboard\"", created);
                Assert.Contains("<Title Text=\"Stock by crib\" />", File.ReadAllText(file));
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
            site.AddEmployee("RPVIEW", "Report123");
            SiteClient browser = site.LogIn("RPVIEW", "Report123");
            SitePage viewer = browser.Get("XYDashboardViewer/XYDashboardViewer");
            Assert.Equal("Dashboard Viewer", viewer.Title);
            Assert.Contains("<h2>Inventory Health</h2>", viewer.Html);
            Assert.Contains("<li>Grid: Bins</li>", viewer.Html);
            Assert.Contains("<Title Text=\"Inventory Health\" />", browser.Get("Go/XYDashboardViewer/DashboardViewerPartialExport/").Html);

            browser.Get("XYDashboardDesigner/XYDashboardDesigner");
            int status;
            Assert.Contains("SELECT Crib, CribBin, Item, BinQuantity FROM STATION", Service("action=DashboardAction&dashboardId=Inventory%20Health", null, out status));
            Assert.Contains("The dashboard \\\"No such\\\" is not found.", Service("action=DashboardAction&dashboardId=No%20such", null, out status));
            Assert.Equal(404, status);
        }
    }
}
