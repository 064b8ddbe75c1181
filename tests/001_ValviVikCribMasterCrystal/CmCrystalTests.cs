/*
 * Drives CmCrystal's export, render, print, label and preview calls end to end against the shared
 * CribMaster test database. The xUnit collection keeps these tests from running in parallel with
 * other tests in it. Each test writes report files through ReportFiles: Crystal reports carry two
 * saved rows, and Stimulsoft reports query PO rows the test inserts. It then wraps a file in a
 * CmReportRequest whose PrintCode and address pick the job, and checks the files returned, their
 * text, or PO columns read back through CribMasterDatabase.Scalar. Settings a test changes,
 * PrintLocally and AllowExportSQL, are put back before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Stimulsoft.Report;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.Ranger;
using ValviVik.CribMaster.Crystal;
using ValviVik.CribMaster.Data.Ranger;
using ValviVik.CribMaster.Data.Util;
using Stimulsoft.Report.Print;
using ValviVik.Crystal.Crystal2008;
using ValviVik.Crystal.Interface;
using ValviVik.Tests.CribMasterData;
using Xunit;

namespace ValviVik.Tests.CribMasterCrystal
{
    /// <summary>
    /// CmCrystal's jobs on the product's database: Crystal reports through 002's factory (the
    /// default CmCrystalFactory setting), Stimulsoft reports through the StiReport stand-in.
    /// </summary>
    [Collection("CribMaster database")]
    public class CmCrystalTests
    {
        public CmCrystalTests()
        {
            // xUnit builds a new instance for each test, so this settings read runs before every
            // test, ahead of any report job.
            ReportFiles.Start();
        }

        static string Only(List<TransportManager.AddedFileInfo> files)
        {
            // Assert.Single fails the test unless the job produced exactly one file. Line endings
            // become \n so the expected strings hold on any platform.
            return File.ReadAllText(Assert.Single(files).FileName).Replace("\r\n", "\n");
        }

        [Fact]
        public void CrystalReportIsExportedInTheFormatTheRequestAsks()
        {
            // The data is the report's two saved rows (1/ACME and 2/Bolt, Inc), so this test
            // inserts no PO rows.
            CmReportRequest crr = new CmReportRequest(ReportFiles.Crystal(), PrintCode.CrxEmail) { ExportFormat = CmExportFormat.Csv };

            List<TransportManager.AddedFileInfo> files = CmCrystal.ExportReportRequest(crr);

            // The extension is spelt like the enum member, ".Csv", not lower case.
            Assert.EndsWith(".Csv", files[0].FileName);
            // Every field is quoted, which keeps the comma of "Bolt, Inc" inside one value.
            Assert.Equal("\"PONumber\",\"Vendor\"\n\"1\",\"ACME\"\n\"2\",\"Bolt, Inc\"\n", Only(files));
        }

        [Fact]
        public void StimulsoftReportIsExportedFromTheDatabase()
        {
            // The Stimulsoft report reads live rows, and the vendor STI selects just these two.
            ReportFiles.AddPOs("STI", 90201, 90202);
            CmReportRequest crr = new CmReportRequest(ReportFiles.Stimulsoft("STI"), PrintCode.CrxEmail) { ExportFormat = CmExportFormat.Csv };

            // Unlike the Crystal CSV, there is no header row and no quoting: one line per PO in
            // PONumber order.
            Assert.Equal("90201,STI\n90202,STI\n", Only(CmCrystal.ExportReportRequest(crr)));
        }

        [Fact]
        public void ReportIsDeliveredToTheFileOfItsAddress()
        {
            // A new GUID-named folder keeps the target apart from files left by earlier runs.
            string folder = Directory.CreateDirectory(Path.Combine(ReportFiles.Folder, Guid.NewGuid().ToString("N"))).FullName;
            string target = Path.Combine(folder, "POs.xls");
            // The fourth argument is the delivery address, a file: URI whose type query (XLS) sets
            // the format and whose path sets where the file goes.
            CmReportRequest crr = new CmReportRequest(ReportFiles.Crystal(), PrintCode.CrxEmail, null, "file:" + target + "?type=XLS");

            List<TransportManager.AddedFileInfo> files = CmCrystal.RenderReportRequest(crr);

            // The file lands at exactly the addressed path, not under a generated name.
            Assert.Equal(target, Assert.Single(files).FileName);
            // XLS output is SpreadsheetML text, recognised by its ss:Data elements.
            Assert.Contains("<ss:Data ss:Type=\"String\">Bolt, Inc</ss:Data>", File.ReadAllText(target));
        }

        [Fact]
        public void ServerRendersTheReportForTheClient()
        {
            string folder = Directory.CreateDirectory(Path.Combine(ReportFiles.Folder, Guid.NewGuid().ToString("N"))).FullName;
            string target = Path.Combine(folder, "POs.csv");
            // Here the address comes through OutputFileName instead of the constructor.
            CmReportRequest crr = new CmReportRequest(ReportFiles.Crystal(), PrintCode.CrxEmail) { OutputFileName = "file:" + target + "?type=CSV" };

            // While the using block lasts, the provider answers PrintLocally = false. Disposing it
            // sets LocalSettingsCache.Provider back to null.
            using (new TestLocalSettings("PrintLocally", false))
            {
                List<TransportManager.AddedFileInfo> files = CmCrystal.ExportReportRequest(crr);
                Assert.Equal(target, Assert.Single(files).FileName);
            }
            Assert.Contains("\"2\",\"Bolt, Inc\"", File.ReadAllText(target));
        }

        [Fact]
        public void ServerExportCountsEachPOOnce()
        {
            // A vendor of its own, so the sum below counts only these two POs.
            ReportFiles.AddPOs("SRV", 90311, 90312);
            CmReportRequest crr = new CmReportRequest(ReportFiles.Crystal(), PrintCode.CrxEmail);
            crr.PONumbers.Add(90311);
            crr.PONumbers.Add(90312);

            using (new TestLocalSettings("PrintLocally", false))
                Assert.Equal(2, CmCrystal.ExportReportRequest(crr).Count);

            // SUM skips NULLs and each PO starts with a NULL PrintCount, so 2 means each listed PO
            // was counted exactly once.
            Assert.Equal(2L, Convert.ToInt64(CribMasterDatabase.Scalar("SELECT SUM(PrintCount) FROM PO WHERE Vendor = 'SRV'")));
        }

        [Fact]
        public void StimulsoftReportIsPrintedAndItsPOCounted()
        {
            ReportFiles.AddPOs("PRN", 90301);
            // CrxPrint makes this a print job rather than an export.
            CmReportRequest crr = new CmReportRequest(ReportFiles.Stimulsoft("PRN"), PrintCode.CrxPrint);
            // The job must go to the printer named on RangerBO1.
            crr.RangerBO1.Printer = "Buyer's printer";
            crr.PONumbers.Add(90301);

            CmCrystal.PrintReportRequest(crr);

            // PrintedJobs keeps every job printed so far, and Last() is the one this test just
            // sent.
            StiPrintJob job = StiReport.PrintedJobs.Last();
            Assert.Equal("Buyer's printer", job.PrinterName);
            // Each data row gives one line, with its two Text components joined by a space.
            Assert.Equal(new[] { "90301 PRN" }, job.Lines);
            Assert.Equal(1, Convert.ToInt32(CribMasterDatabase.Scalar("SELECT PrintCount FROM PO WHERE PONumber = 90301")));
        }

        [Fact]
        public void EachReportChosenIsExported()
        {
            // The request names no file itself; the reports come from RangerBO1.ReportsChoosen,
            // and each one becomes its own CSV file.
            CmReportRequest crr = new CmReportRequest(null, PrintCode.CrxEmail) { ExportFormat = CmExportFormat.Csv };
            crr.RangerBO1.ReportsChoosen.Add(ChosenReport.Create(ReportFiles.Crystal(), "Open POs"));
            crr.RangerBO1.ReportsChoosen.Add(ChosenReport.Create(ReportFiles.Crystal("<Selection>{PO.PONumber} = 2</Selection>"), "PO 2"));

            List<TransportManager.AddedFileInfo> files = CmCrystal.ExportList(new CmCrystalList { crr });

            Assert.Equal(2, files.Count);
            // Both files hold the ACME row, even the one whose selection asks for PO 2, because
            // saved rows are exported as they stand.
            Assert.All(files, f => Assert.Contains("\"1\",\"ACME\"", File.ReadAllText(f.FileName)));
        }

        [Fact]
        public void ExportDefinitionWritesTheRowsOfItsQuery()
        {
            ReportFiles.AddPOs("REX", 90401, 90402);
            string output = Path.Combine(ReportFiles.Folder, Guid.NewGuid().ToString("N") + ".txt");
            // The .rex definition is key=value text giving the output file and the query to run.
            string rex = ReportFiles.Write(".rex", "File=" + output + "\nSql=SELECT PONumber, Vendor FROM PO WHERE Vendor = 'REX' ORDER BY PONumber\n");
            // Running the query needs AllowExportSQL. The finally block sets it back to false for
            // later tests.
            GlobalSettingsCache.Write("Options", "AllowExportSQL", true);
            try
            {
                List<TransportManager.AddedFileInfo> files = CmCrystal.ExportReportRequest(new CmReportRequest(rex, PrintCode.CrxEmail));
                Assert.Equal(output, Assert.Single(files).FileName);
            }
            finally
            {
                GlobalSettingsCache.Write("Options", "AllowExportSQL", false);
            }
            // The output is tab-separated, with a header row of column names, then the rows in
            // ORDER BY order.
            Assert.Equal("PONumber\tVendor\n90401\tREX\n90402\tREX\n", File.ReadAllText(output).Replace("\r\n", "\n"));
        }

        [Theory]
        [InlineData(".rpt")]
        [InlineData(".mrt")]
        public void LabelGivesWhatThePrinterDriverWrites(string extension)
        {
            // The vendor becomes 'ZPL.rpt' or 'ZPL.mrt'. Only the Stimulsoft label queries it; the
            // Crystal label carries its ZPL in a saved row.
            ReportFiles.AddPOs("ZPL" + extension, extension == ".rpt" ? 90501 : 90502);
            string label = extension == ".rpt"
                ? ReportFiles.Write(extension, "<Report><Table Name='LABEL'><Field Name='Zpl' /></Table><Data><Row><Value>^XA^FD90501^FS^XZ</Value></Row></Data></Report>")
                : ReportFiles.Write(extension, "<StiReport><SqlSource Name='POs' Alias='POs' NameInSource='CribMaster'><Sql>SELECT PONumber FROM PO WHERE Vendor = 'ZPL.mrt'</Sql></SqlSource>" +
                    "<Page Name='Page1'><DataBand Name='Label' DataSource='POs'><Text Name='Zpl'>^XA^FD{POs.PONumber}^FS^XZ</Text></DataBand></Page></StiReport>");
            CmReportRequest crr = new CmReportRequest(label, null, PrintCode.CrxPrint, "") // the default printer
                { ExportFormat = CmExportFormat.Crystal };

            string zpl = CmCrystal.GetReportZPL(crr);

            // Trim drops any whitespace or line ending the printer output puts around the ZPL.
            Assert.Equal(extension == ".rpt" ? "^XA^FD90501^FS^XZ" : "^XA^FD90502^FS^XZ", zpl.Trim());
        }

        /// <summary>WinForms under Mono: needs an X display (xvfb-run).</summary>
        [Fact]
        public void ReportIsPreviewedInTheControlThatNamesIt()
        {
            string rpt = ReportFiles.Crystal();
            // The control string is the report path and a selection formula joined by '|'.
            using (CmCrystalControl control = (CmCrystalControl)CmCrystal.CreateCrystalControl(rpt + "|{PO.Vendor} = 'ACME'"))
            {
                // The control is turned back into a request, and viewing that request shows the
                // report in the same control.
                CmCrystal.ViewReportRequest(CmCrystal.GetCmReportRequest(control));

                ICmCrystal shown = (ICmCrystal)control.CrystalReportControl1.ReportSource;
                Assert.Equal(rpt, shown.GetRptName());
                Assert.Contains("{PO.Vendor} = 'ACME'", shown.GetSelectionFormula());
                // Preview inside an embedded control hides the viewer's toolbar.
                Assert.False(control.CrystalReportControl1.DisplayToolbar);
            }
        }
    }
}
