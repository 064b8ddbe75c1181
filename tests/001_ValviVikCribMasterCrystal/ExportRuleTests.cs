/*
 * Checks what CmCrystal exports change in the shared test database, and the requests it refuses
 * with an exception instead of output. A report's ExportTrackingField formula names a PO column
 * that the export fills for the rows it selects. A TrackExportDate formula makes the export store
 * its time in the global setting RptDate/PO. PreExportSQL and PostExportSQL run only while
 * AllowExportSQL is on, and tests switch it on and reset it in finally. The refusal tests pin the
 * exact messages and, for printing, that a failed print counts no PO.
 */
using System;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Ranger;
using ValviVik.CribMaster.Crystal;
using ValviVik.CribMaster.Data.Util;
using ValviVik.Crystal.Interface;
using ValviVik.Tests.CribMasterData;
using Xunit;

namespace ValviVik.Tests.CribMasterCrystal
{
    /// <summary>
    /// What an export does besides writing the file (tracking the rows exported, the report's own
    /// SQL), and the requests CmCrystal refuses.
    /// </summary>
    [Collection("CribMaster database")]
    public class ExportRuleTests
    {
        public ExportRuleTests()
        {
            // Runs before every test, as in CmCrystalTests.
            ReportFiles.Start();
        }

        static object Scalar(string sql)
        {
            // A NULL column comes back as DBNull.Value, which several asserts compare against.
            return CribMasterDatabase.Scalar(sql);
        }

        [Fact]
        public void ExportMarksTheUntrackedRowsItSelects()
        {
            ReportFiles.AddPOs("TRK", 90601, 90602);
            // This row lies outside the report's selection and must stay untouched.
            ReportFiles.AddPOs("OTHER", 90603);
            string rpt = TrackedReport("TRK");

            CmCrystal.ExportReportRequest(new CmReportRequest(rpt, PrintCode.CrxEmail));

            // Every selected row now has a Type value.
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM PO WHERE Vendor = 'TRK' AND Type IS NULL")));
            // The PO of another vendor keeps its NULL Type.
            Assert.Equal(DBNull.Value, Scalar("SELECT Type FROM PO WHERE PONumber = 90603"));
        }

        [Fact]
        public void ExportedRowsAreMarkedDoneAfterTheExport()
        {
            ReportFiles.AddPOs("DONE", 90611, 90612);

            CmCrystal.ExportReportRequest(new CmReportRequest(TrackedReport("DONE"), PrintCode.CrxEmail));

            // The rows hold 1, not the 2 from the report's saved row, so the mark comes from the
            // export itself.
            Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM PO WHERE Vendor = 'DONE' AND Type = 1")));
        }

        /// <summary>A Crystal report of a vendor's POs whose export tracks its rows in PO.Type.</summary>
        static string TrackedReport(string vendor)
        {
            // {PO.Type} is the column the export marks, and the selection restricts the rows to
            // one vendor.
            return ReportFiles.Write(".rpt", "<Report><Table Name='PO'><Field Name='PONumber' /><Field Name='Vendor' /><Field Name='Type' Type='Number' /></Table>" +
                "<Formula Name='ExportTrackingField'>{PO.Type}</Formula><Selection>{PO.Vendor} = '" + vendor + "'</Selection>" +
                "<Data><Row><Value>1</Value><Value>" + vendor + "</Value><Value>2</Value></Row></Data></Report>");
        }

        [Fact]
        public void ExportDateIsKeptForTheNextExport()
        {
            // The formula holds table.column as a quoted string, and the stored time goes under
            // the PO key.
            string rpt = ReportFiles.Crystal("<Formula Name='TrackExportDate'>\"PO.PO_UpdateDate\"</Formula>");
            CmCrystal.ExportReportRequest(new CmReportRequest(rpt, PrintCode.CrxEmail));

            // The invariant culture reads the setting back whatever the machine's locale.
            DateTime kept = DateTime.Parse(GlobalSettingsCache.Get("RptDate", "PO", string.Empty), DateTimeFormatInfo.InvariantInfo);
            Assert.InRange(kept, DateTime.Now.AddMinutes(-1), DateTime.Now); // not the first-export default (1980)
        }

        [Fact]
        public void ReportsOwnSqlRunsOnlyWhereTheSettingsAllowIt()
        {
            ReportFiles.AddPOs("SQL", 90701);
            // Each formula holds an UPDATE as a string literal, one for before the export and one
            // for after.
            string rpt = ReportFiles.Crystal("<Formula Name='PreExportSQL'>\"UPDATE PO SET Comments = 'pre' WHERE PONumber = 90701\"</Formula>" +
                "<Formula Name='PostExportSQL'>\"UPDATE PO SET Buyer = 'post' WHERE PONumber = 90701\"</Formula>");

            CmCrystal.ExportReportRequest(new CmReportRequest(rpt, PrintCode.CrxEmail));
            // With AllowExportSQL off, neither statement ran, so both columns are still NULL.
            Assert.Equal(DBNull.Value, Scalar("SELECT COALESCE(Comments, Buyer) FROM PO WHERE PONumber = 90701"));

            GlobalSettingsCache.Write("Options", "AllowExportSQL", true);
            try
            {
                CmCrystal.ExportReportRequest(new CmReportRequest(rpt, PrintCode.CrxEmail));
            }
            finally
            {
                GlobalSettingsCache.Write("Options", "AllowExportSQL", false);
            }
            // With the setting on, both ran, and CONCAT of 'pre' and 'post' gives pre/post.
            Assert.Equal("pre/post", Scalar("SELECT CONCAT(Comments, '/', Buyer) FROM PO WHERE PONumber = 90701"));
        }

        [Fact]
        public void StimulsoftExportOfAFormatItHasNoneOfIsPdf()
        {
            string target = Path.Combine(Directory.CreateDirectory(Path.Combine(ReportFiles.Folder, Guid.NewGuid().ToString("N"))).FullName, "POs.xls");
            // A Stimulsoft report asked for XLS through the address.
            CmReportRequest crr = new CmReportRequest(ReportFiles.Stimulsoft("NONE"), PrintCode.CrxEmail, null, "file:" + target + "?type=XLS");

            CmCrystal.ExportReportRequest(crr);

            // The file keeps its .xls name but holds PDF.
            Assert.StartsWith("%PDF", File.ReadAllText(target));
        }

        [Fact]
        public void ReportAskingForParametersIsNotExported()
        {
            // The fifth argument, "Open POs", is the name that ends the error message.
            CmReportRequest crr = new CmReportRequest(ReportFiles.Crystal("<Parameter Name='Vendor' />"), PrintCode.CrxEmail, null, null, "Open POs");

            Exception ex = Assert.Throws<Exception>(() => CmCrystal.ExportReportRequest(crr));
            Assert.Equal("Reports requiring parameters must use the Preview window - Open POs", ex.Message);
        }

        [Theory]
        [InlineData(".rpt")]
        [InlineData(".mrt")]
        public void MissingReportFileIsNamedInTheError(string extension)
        {
            string missing = Path.Combine(ReportFiles.Folder, "Missing" + extension);

            // ThrowsAny accepts any exception type for either engine; only the message must
            // contain the full path.
            Exception ex = Assert.ThrowsAny<Exception>(() => CmCrystal.ExportReportRequest(new CmReportRequest(missing, PrintCode.CrxEmail)));
            Assert.Contains(missing, ex.Message);
        }

        [Fact]
        public void PrintToAPrinterThatIsNotThereCountsNoPO()
        {
            ReportFiles.AddPOs("NOPRN", 90801);
            // The fourth argument names a printer that is not installed.
            CmReportRequest crr = new CmReportRequest(ReportFiles.Crystal(), null, PrintCode.CrxPrint, "No such printer");
            crr.PONumbers.Add(90801);

            Exception ex = Assert.Throws<Exception>(() => CmCrystal.PrintReportRequest(crr));
            Assert.Equal("Trouble printing to printer - check default print", ex.Message);
            // The printing failure is wrapped in a plain Exception with the System.Drawing
            // InvalidPrinterException inside.
            Assert.IsType<InvalidPrinterException>(ex.InnerException);
            // PrintCount stays NULL, so no PO was counted for the failed print.
            Assert.Equal(DBNull.Value, Scalar("SELECT PrintCount FROM PO WHERE PONumber = 90801"));
        }

        [Fact]
        public void AgentJobsAndViewersAreKeptApart()
        {
            string rpt = ReportFiles.Crystal();
            // RenderReportRequest returns null for a StmExport request rather than an empty list.
            Assert.Null(CmCrystal.RenderReportRequest(new CmReportRequest(rpt, PrintCode.StmExport)));

            // The role is a static setting, so finally resets it to None for the tests that
            // follow.
            ContextHelper.ApplicationRole = ContextHelper.ApplicationRoleType.CmAgent;
            try
            {
                Exception ex = Assert.Throws<Exception>(() => CmCrystal.ViewReportRequest(new CmReportRequest(rpt, PrintCode.CrxPreview)));
                Assert.Equal("Cannot use report viewer from CmAgent", ex.Message);
            }
            finally
            {
                ContextHelper.ApplicationRole = ContextHelper.ApplicationRoleType.None;
            }
        }
    }
}
