using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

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

        static Dictionary<string, string> Fields(params string[] nameValues)
        {
            var fields = new Dictionary<string, string>();
            for (int i = 0; i < nameValues.Length; i += 2)
                fields[nameValues[i]] = nameValues[i + 1];
            return fields;
        }

        // R1-R15, R17: each page of the menu (four are opened by a post; the PO page by the purchasing screens) with its report section.
        [Theory]
        [InlineData("REPORTS/BinLabelReport/BinLabelReport", false, 4, "Bin Labels")]
        [InlineData("REPORTS/BINREPORT/BINREPORT", true, 5, "Bin Master")]
        [InlineData("REPORTS/CheckoutReport/CheckoutReport", false, 6, "Items Checked Out")]
        [InlineData("REPORTS/CycleCountReport/CycleCountReport", false, 3, "Cycle Counting")]
        [InlineData("REPORTS/EMPLOYEEREPORT/EMPLOYEEREPORT", false, 8, "Employee Master")]
        [InlineData("REPORTS/InventryReport/InventryReport", true, 11, "Inventory Master")]
        [InlineData("REPORTS/KitReport/KitReport", true, 12, "Kits")]
        [InlineData("REPORTS/PendingOrderReport/PendingOrderReport", false, 16, "Pending Orders")]
        [InlineData("REPORTS/PODetailReport/PODetailReport", false, 17, "PO Detail")]
        [InlineData("REPORTS/ReceiptReport/ReceiptReport", false, 18, "Receiving")]
        [InlineData("REPORTS/RedFlagReport/RedFlagReport", false, 19, "Red Flag")]
        [InlineData("REPORTS/SerialLabelReport/SerialLabelReport", false, 23, "Serial-ID Labels")]
        [InlineData("REPORTS/TRANSACTION/TRANSACTION", false, 25, "Transactions")]
        [InlineData("REPORTS/SupplierReport/SupplierReport", false, 27, "Supplier Master")]
        [InlineData("REPORTS/TransferReport/TransferReport", true, 32, "Transfers")]
        [InlineData("Reports/POReports/POReports", false, 42, "Print Purchase Orders")]
        public void ReportPagePreviewsTheChosenReportOfItsSectionAndRefusesOneWithoutItsFile(string page, bool posted, int section, string title)
        {
            string user = "RPA" + section + "Z";
            site.AddEmployee(user, "Report123", "Reports:Kits", "Reports:Red Flag");
            site.AddEmployee(user + "X", "Other", "Reports:Kits", "Reports:Red Flag");
            string report = AddReport(section, "List " + section);
            string gone = AddReport(section, "Gone " + section, false);

            SiteClient browser = site.LogIn(user, "Report123");
            if (section != 42)
                Assert.Contains("href=\"/" + page + "\"", browser.Get("Go/Home/Index/").Html);
            SitePage screen = posted ? browser.Post(page, Fields()) : browser.Get(page);
            Assert.Equal(title, screen.Title);
            Assert.Contains("<option value=\"" + report + "\">List " + section + "</option>", screen.Html);

            SitePage pdf = browser.Submit(screen, Fields("reportId", report, "selection", "Id LIKE '" + user + "%'"));
            Assert.StartsWith("%PDF", pdf.Html);
            Assert.Contains("(List " + section + ") Tj", pdf.Html);
            Assert.Contains("(" + user + " " + user + ") Tj", pdf.Html);
            Assert.Contains("(" + user + "X " + user + "X) Tj", pdf.Html);
            Assert.DoesNotContain("(ADMIN", pdf.Html);

            SitePage refused = browser.Submit(screen, Fields("reportId", gone, "selection", ""));
            Assert.Equal("Error", refused.Title);
            Assert.Contains("was not found.", refused.Html);
        }

        [Fact]
        public void ReportPagesOpenOnlyWithTheirRightAndACostCenterReportOnlyForAUserTableOfTheMenu()
        {
            site.AddEmployee("RPKIT", "Report123", "Reports:Kits");
            SiteClient browser = site.LogIn("RPKIT", "Report123");
            Assert.Equal("Kits", browser.Post("REPORTS/KitReport/KitReport", Fields()).Title);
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
    }
}
