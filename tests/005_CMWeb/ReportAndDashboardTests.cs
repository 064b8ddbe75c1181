/*
 * Calls report and dashboard controllers and classes directly rather than through a browser, with
 * WebRequest giving a controller a request and session, and the import test databases holding the
 * data. Tests that switch on a global setting such as site filtering or crib security switch it
 * off again in finally. Dispose clears HttpContext.Current after each test. The machine layout
 * tests build machines in the pending database and compare the text of the report controls, band
 * by band.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Web.Mvc;
using System.Xml.Linq;
using CMWeb.Areas.DataManager.Reports;
using CMWeb.Areas.Reports.Controllers;
using CMWeb.Areas.Reports.Models;
using CMWeb.Util;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.Web.Mvc;
using DevExpress.XtraReports.UI;
using PrireZa.ImportManager.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.BOL.Ranger;
using ValviVik.Tests.ImportManagerData;
using ValviVik.Tests.WebBase;
using Xunit;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The report pages' criteria kept per section in the session, the site's dashboards and the
    /// Data Manager's machine layout reports.
    /// </summary>
    [Collection("Import databases")]
    public class ReportAndDashboardTests : IDisposable
    {
        /// <summary>
        /// live is the Base database of the import fixture, pending its Pending one.
        /// </summary>
        readonly TestDatabase live, pending;

        public ReportAndDashboardTests(ImportDatabases dbs)
        {
            live = dbs.Base;
            pending = dbs.Pending;
        }

        public void Dispose()
        {
            // HttpContext.Current is static, so clearing it keeps one test's context out of the
            // next.
            System.Web.HttpContext.Current = null;
        }

        [Fact]
        public void ReportPageKeepsItsSectionsCriteriaAndAnotherSectionStartsAfresh()
        {
            // Sections 3 and 12 are replaced with fixed names, so the section ids and the friendly
            // name checked below are known.
            live.Scalar("DELETE FROM REPORTSECTION WHERE ReportSectionId IN (3, 12); INSERT INTO REPORTSECTION (ReportSectionId, ReportSectionName) VALUES (3, 'Cycle Counting'), (12, 'Kits')");
            var web = new WebRequest("CycleCountReport", "CycleCountReport", "GET", null);
            // Later requests attach new controllers to the same web, so they share its session as
            // a user's successive requests would.
            var cycleCount = web.Attach(new CycleCountReportController());

            var view = Assert.IsType<ViewResult>(cycleCount.CycleCountReport("05-A1"));
            var criteria = Assert.IsType<RangerBO>(view.ViewData.Model);
            Assert.Equal(3, criteria.SectionId);
            Assert.Equal("05-A1", criteria.From);
            // The report last shown is where scheduling finds it.
            Assert.Same(criteria, web.Current.Session[ReportScheduleController.SESSION_RANGER_KEY]);
            // The callback finds the same criteria object in the session instead of building new
            // ones.
            var callback = Assert.IsType<PartialViewResult>(web.Attach(new CycleCountReportController()).OnCallback());
            Assert.Same(criteria, callback.Model);
            Assert.Equal("Cycle Counting", callback.ViewData["RptFriendlyName"]);

            // Back on the page the section's criteria stay; the kit page gets its own.
            Assert.Same(criteria, ((ViewResult)web.Attach(new CycleCountReportController()).CycleCountReport("05-A1")).ViewData.Model);
            // The kit page's criteria carry section 12 and are a different object from the
            // cycle-count page's.
            var kit = (RangerBO)((ViewResult)web.Attach(new KitReportController()).KitReport()).ViewData.Model;
            Assert.NotSame(criteria, kit);
            Assert.Equal(12, kit.SectionId);
        }

        [Fact]
        public void DashboardsAreListedUnderTheirTitlesAndKeptAsFilesOfTheFolder()
        {
            // A unique temporary folder, deleted in finally even when an assertion fails.
            string folder = Path.Combine(Path.GetTempPath(), "cm-dashboards-" + Guid.NewGuid().ToString("N"));
            try
            {
                var storage = new CustomDashboardStorage(folder);
                // The returned id also names the file, id + ".xml"; the listed name comes from the
                // Title's Text attribute.
                string id = storage.AddDashboard(new XDocument(new XElement("Dashboard", new XElement("Title", new XAttribute("Text", "Stock by site")))), "Stock");
                // With no Title, this dashboard is listed under the name given here.
                storage.AddDashboard(new XDocument(new XElement("Dashboard")), "Untitled");

                // The names are sorted before comparing, so the listing order does not matter.
                Assert.Equal(new[] { "Stock by site", "Untitled" }, storage.GetAvailableDashboardsInfo().Select(d => d.Name).OrderBy(n => n));
                Assert.Equal("Stock by site", (string)storage.LoadDashboard(id).Root.Element("Title").Attribute("Text"));
                Assert.True(File.Exists(Path.Combine(folder, id + ".xml")));
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }

            // The data source wizard offers the product's database with the mapper's connection.
            var connections = new DashboardConnectionStringsProvider();
            // A single connection, "Base", is offered, and its string names the live test
            // database.
            Assert.Equal(new[] { "Base" }, connections.GetConnectionDescriptions().Keys);
            var parameters = Assert.IsType<CustomStringConnectionParameters>(connections.GetDataConnectionParameters("Base"));
            Assert.Contains("Initial Catalog=" + live.Name, parameters.ConnectionString);
        }

        [Fact]
        public void EmployeeUsageUnderSiteFilteringLeavesOutAnotherSitesUsage()
        {
            // The viewer's site U1 has a child site U2 (an employee and an issue there); U3EMP drew 2 on site U3.
            live.Scalar("INSERT INTO SITEPROFILE (SiteID, SiteName, PARENTSITEID) VALUES ('U1', 'U1', NULL), ('U2', 'U2', 'U1'), ('U3', 'U3', NULL);" +
                "INSERT INTO CRIB (Crib, Name, SiteID) VALUES (5302, 'U2', 'U2'), (5303, 'U3', 'U3');" +
                "INSERT INTO EMPLOYEE (Id, Name, EmployeeSiteID) VALUES ('U1VIEW', 'V', 'U1'), ('U2EMP', 'E', 'U2'), ('U3EMP', 'E', 'U3');" +
                "INSERT INTO TRANS (Crib, Item, TypeDescription, Transdate, Quantity, Cost, IssuedTo) VALUES (5302, 'U', 'ISSUE', NOW(), 1, 1, 'U2EMP'), (5303, 'U', 'ISSUE', NOW(), 2, 10, 'U3EMP')");
            // U3 has no parent site, so under site filtering U3EMP's issue at crib 5303 lies
            // outside the viewer's U1 and its child U2, and the chart model comes out empty.
            var web = new WebRequest("EmployeeUsage", "_EmployeeUsageStackedBar", "GET", null);
            web.Current.User = new GenericPrincipal(new GenericIdentity("U1VIEW"), new string[0]);
            // Global setting switched on for this test and off again in finally.
            GlobalSettingsCache.Write("Options", "SiteFiltering", true);
            try
            {
                var chart = (PartialViewResult)web.Attach(new EmployeeUsageController())._EmployeeUsageStackedBar(
                    new EmployeeUsageReportMonthlyModel { EmployeeID = "U3EMP", FromDate = DateTime.Today.AddDays(-1), ToDate = DateTime.Today });
                Assert.Empty((System.Collections.IEnumerable)chart.Model);
            }
            finally
            {
                GlobalSettingsCache.Write("Options", "SiteFiltering", false);
            }
        }

        [Fact]
        public void StockUsageUnderCribSecurityServesAnEmployeeWithAQuoteInItsId()
        {
            // The doubled quote in the SQL literals makes the employee id U4'V with a single
            // quote, the form the principal below carries.
            live.Scalar("INSERT INTO SITEPROFILE (SiteID, SiteName) VALUES ('U4', 'U4'); INSERT INTO CRIB (Crib, Name, SiteID) VALUES (5304, 'U4', 'U4');" +
                "INSERT INTO EMPLOYEE (Id, Name, EmployeeSiteID) VALUES ('U4''V', 'V', 'U4'); INSERT INTO EMPLOYEESITE (EmployeeID, SiteID, SiteAccessOption) VALUES ('U4''V', 'U4', 1);" +
                "INSERT INTO TRANS (Crib, Item, TypeDescription, Transdate, Quantity, Cost) VALUES (5304, 'U', 'ISSUE', NOW(), 1, 3)");
            var web = new WebRequest("StockUsage", "_StockUsagePivot", "GET", null);
            web.Current.User = new GenericPrincipal(new GenericIdentity("U4'V"), new string[0]);
            // The pivot reads its criteria from the session under this key: a range of today only.
            web.Current.Session["StockUsageReportModel"] = new UsageReportMonthlyModel { FromDate = DateTime.Today, ToDate = DateTime.Today };
            GlobalSettingsCache.Write("Options", "SiteFiltering", true);
            GlobalSettingsCache.CribSecurity = true;
            try
            {
                var pivot = (PartialViewResult)web.Attach(new StockUsageController())._StockUsagePivot(null, null, null, null, null);
                // Exactly one usage row comes back, the issue at crib 5304 of site U4.
                Assert.Equal("U4", Assert.Single((System.Collections.Generic.List<StockUsageMonthModel>)pivot.Model).SiteID);
            }
            finally
            {
                GlobalSettingsCache.Write("Options", "SiteFiltering", false);
                GlobalSettingsCache.CribSecurity = false;
            }
        }

        int NewMachine(byte type, int rows)
        {
            // The machine type also forms the name (type 2 gives "M2"); item A has 2 bins of 30
            // slots, coil type 1, at row 1 slot 3, and item B 1 bin of 20 slots, coil type 0, at
            // row 2 slot 1.
            int machine = pending.Insert("INSERT INTO Machine (JobID, MachineName, MachineType, CribNumber, StartingDrawerNo, RowCount) VALUES (51, 'M" + type + "', " + type + ", 9, 4, " + rows + ")");
            pending.Insert("INSERT INTO pItem (MachineID, ItemNumber, QtyPerBin, TotalBins, SlotSize, MIN, MAX, IssuePrice, CoilType, DesiredRow, DesiredSlot) VALUES (" + machine + ", 'A', 5, 2, 30, 1, 5, 2.5, 1, 1, 3)");
            pending.Insert("INSERT INTO pItem (MachineID, ItemNumber, QtyPerBin, TotalBins, SlotSize, MIN, MAX, IssuePrice, CoilType, DesiredRow, DesiredSlot) VALUES (" + machine + ", 'B', 3, 1, 20, 0, 3, 1, 0, 2, 1)");
            return machine;
        }

        static string[] Lines(XtraReport report)
        {
            // Every control's text from every band, in band order, as one flat list.
            return report.Bands.SelectMany(b => b.Controls).Select(c => c.Text).ToArray();
        }

        [Fact]
        public void MachineReportsShowTheDrawerAndRowLayoutAndExportAsPdf()
        {
            // ProStock: bins laid out in item order over drawers of 56 slots from drawer 4.
            var prostock = new ProStockDrawerLayoutReport(Machine.Get(NewMachine(1, 0)));
            // A's first bin takes slots 1 to 30 of drawer 4; its second 30 does not fit the 26
            // left, so it starts drawer 5, while B's 20 still fits drawer 4 at slot 31, giving 50
            // of 56.
            Assert.Equal(new[] { "ProStock drawer layout: M1 (crib 9)",
                "Drawer 4: 50 of 56 slots used", "  Slot 1: A (30 slots)", "  Slot 31: B (20 slots)",
                "Drawer 5: 30 of 56 slots used", "  Slot 1: A (30 slots)" }, Lines(prostock));

            // Toolbox: each coil at its desired row and slot; a Large or Dual coil takes two slots.
            var toolbox = new ToolboxReport(Machine.Get(NewMachine(2, 2)));
            // A, coil type 1, spans two slots from its desired slot 3 on row 1; B, coil type 0,
            // takes one slot.
            Assert.Equal(new[] { "Toolbox layout: M2 (crib 9)", "Row 1", "  Slots 3-4: A", "Row 2", "  Slot 1: B" }, Lines(toolbox));

            var file = Assert.IsType<FileStreamResult>(ReportViewerExtension.ExportTo(toolbox));
            Assert.Equal("application/pdf", file.ContentType);
            // The download name is built from the report kind and the machine name.
            Assert.Equal("Toolbox M2.pdf", file.FileDownloadName);
            var pdf = new StreamReader(file.FileStream).ReadToEnd();
            Assert.StartsWith("%PDF", pdf);
            // Tj is the PDF text-showing operator, so this line was written into the file as text.
            Assert.Contains("(  Slots 3-4: A) Tj", pdf);
        }
    }
}
