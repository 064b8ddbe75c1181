/*
 * Tests CmCrystalReport, the Crystal 2008 ICmCrystal, on files from this project's ReportFiles
 * helper: opening, log-on, table relocation, formulas, selection, sorting, group clearing, export
 * formats and label text. Most tests open the Items report, whose version with saved rows
 * (Items(true)) is grouped on ITEM.Crib with a selection on Cost. Results are read back either
 * from ReportClientDocument's data definition or by exporting to a temp file and parsing it. Each
 * export gets its own GUID-named file, so tests never read each other's output.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using CrystalDecisions.ReportAppServer.DataDefModel;
using ValviVik.Crystal.Crystal2008;
using ValviVik.Crystal.Interface;
using Xunit;

namespace ValviVik.Tests.Crystal2008
{
    public class CmCrystalReportTests
    {
        /// <summary>
        /// Writes to a new GUID-named file without an extension and returns its whole text.
        /// </summary>
        private static string Export(CmCrystalReport rpt, CmExportFormat format)
        {
            string file = Path.Combine(Path.GetTempPath(), "cm-crystal-tests", Guid.NewGuid().ToString("N"));
            rpt.Export(format, file);
            return File.ReadAllText(file);
        }

        /// <summary>The item numbers in the order the report exports them.</summary>
        private static string[] ExportedItems(CmCrystalReport rpt)
        {
            // Drops the first line and any empty lines, then keeps the first quoted field of each
            // row, the item number.
            return Export(rpt, CmExportFormat.StructuredText).Split('\n').Skip(1)
                .Where(l => l.Length > 0).Select(l => l.Split(',')[0].Trim('"')).ToArray();
        }

        private static string GroupField(CmCrystalReport rpt)
        {
            // The formula text of the first group's condition field, such as {ITEM.Crib}.
            return rpt.ReportClientDocument.DataDefController.DataDefinition.Groups[0].ConditionField.FormulaForm;
        }

        [Fact]
        public void FactoryNamedBySettingCreatesAReportThatOpens()
        {
            // As CmCrystal (001) picks the engine: the setting, else its default.
            string name = ConfigurationManager.AppSettings["CmCrystalFactory"];
            if (string.IsNullOrEmpty(name))
                name = "ValviVik.Crystal.Crystal2008.CmCrystalFactory,CMCrystal2008";
            // Passing true to Type.GetType makes a bad type or assembly name throw, failing the
            // test at once.
            ICmCrystalFactory factory = (ICmCrystalFactory)Activator.CreateInstance(Type.GetType(name, true));

            using (ICmCrystal rpt = factory.CreateReport())
            {
                string file = ReportFiles.Items(true);
                // The path is only recorded here; loading happens in Open, which is where a bad
                // path fails.
                rpt.SetRptName(file);
                rpt.Open();
                Assert.Equal(file, rpt.GetRptName());
                Assert.Equal(1, rpt.GetNGroups());
                Assert.Equal(0, rpt.GetNParams()); // "Pm-" parameters are not counted
                // The formula name is matched regardless of case.
                Assert.Equal("{ITEM.ItemNumber}", rpt.GetFormula("exporttrackingfield"));
            }
        }

        [Fact]
        public void OpenFailureNamesTheReportAndLeavesItClosed()
        {
            string file = Path.Combine(Path.GetTempPath(), "cm-crystal-tests", "Missing.rpt");
            CmCrystalReport rpt = new CmCrystalReport();
            rpt.SetRptName(file);

            Exception ex = Assert.Throws<Exception>(() => rpt.Open());
            Assert.Equal("Can't Load -> " + file, ex.Message);
            // After a failed open, BOpen is false and the getters return empty strings instead of
            // throwing.
            Assert.False(rpt.BOpen);
            Assert.Equal("", rpt.GetFormula("Title"));
            Assert.Equal("", rpt.GetSelectionFormula());
        }

        [Fact]
        public void LogOnRepointsEveryTableAndSubreportTable()
        {
            CmCrystalReport rpt = ReportFiles.Open(ReportFiles.Items(false));
            // An empty user name selects integrated security.
            rpt.SetLogOnInfo("dbhost", "CribMaster", "", "pw", "SQLOLEDB");

            var doc = rpt.ReportClientDocument;
            // The report's own table plus the Bins subreport's table make two.
            var tables = doc.Database.Tables.Concat(doc.SubreportController.GetSubreportDatabase("Bins").Tables).ToList();
            Assert.Equal(2, tables.Count);
            foreach (ISCRTable t in tables)
            {
                PropertyBag logon = (PropertyBag)t.ConnectionInfo.Attributes["QE_LogonProperties"];
                // The server name is upper-cased: dbhost becomes DBHOST.
                Assert.Equal("DBHOST", logon["Data Source"]);
                Assert.Equal("CribMaster", logon["Initial Catalog"]);
                Assert.Equal("SQLOLEDB", logon["Provider"]);
                Assert.Equal(true, logon["Integrated Security"]); // no user given
                Assert.Null(t.ConnectionInfo.UserName);
                Assert.Equal("pw", t.ConnectionInfo.Password);
            }
        }

        [Fact]
        public void LogOnTakesJetForAccessAndOracleForAnyOtherProvider()
        {
            CmCrystalReport rpt = ReportFiles.Open(ReportFiles.Items(false));
            // For Jet, the database argument crib.mdb becomes the data source, the server is
            // dropped and " admin " is trimmed.
            ConnectionInfo jet = (ConnectionInfo)rpt.SetLogOnInfo("ignored", "crib.mdb", " admin ", "pw", "Microsoft.Jet.OLEDB.4.0");
            PropertyBag logon = (PropertyBag)jet.Attributes["QE_LogonProperties"];
            Assert.Equal("crib.mdb", logon["Data Source"]);
            Assert.Equal("Microsoft.Jet.OLEDB.4.0", logon["Provider"]);
            Assert.Null(jet.Attributes["Server Name"]);
            Assert.Equal("admin", jet.UserName);

            // MSDAORA is swapped for OraOLEDB.Oracle, and the trimmed " ORCL " serves as both data
            // source and server description.
            ConnectionInfo oracle = (ConnectionInfo)rpt.SetLogOnInfo("ignored", " ORCL ", "u", "p", "MSDAORA");
            logon = (PropertyBag)oracle.Attributes["QE_LogonProperties"];
            Assert.Equal("OraOLEDB.Oracle", logon["Provider"]);
            Assert.Equal("ORCL", logon["Data Source"]);
            Assert.Equal("ORCL", oracle.Attributes["QE_ServerDescription"]);
            // The returned ConnectionInfo is the very object now set on the first table.
            Assert.Same(oracle, rpt.ReportClientDocument.Database.Tables[0].ConnectionInfo);
        }

        [Fact]
        public void ReportWithSavedDataKeepsItsConnections()
        {
            CmCrystalReport rpt = ReportFiles.Open(ReportFiles.Items(true));
            // A report with saved rows is left as it is: nothing is returned and its tables keep
            // no connection info.
            Assert.Null(rpt.SetLogOnInfo("dbhost", "CribMaster", "sa", "pw", "SQLOLEDB"));
            Assert.Null(rpt.ReportClientDocument.Database.Tables[0].ConnectionInfo);
        }

        [Fact]
        public void SetTableLocationRenamesTheBaseTableByItsExactName()
        {
            CmCrystalReport rpt = ReportFiles.Open(ReportFiles.Items(true));
            // After the rename, the qualified name gains dbo., and the field list and group
            // formula use the new name.
            rpt.SetTableLocation("ITEM", "ITEM_ARCHIVE");
            Assert.Equal(new[] { "ITEM_ARCHIVE" }, rpt.GetTableNames());
            Assert.Equal("dbo.ITEM_ARCHIVE", rpt.ReportClientDocument.Database.Tables[0].QualifiedName);
            Assert.Contains("ITEM_ARCHIVE.Cost", rpt.GetTableAndFieldNames());
            Assert.Equal("{ITEM_ARCHIVE.Crib}", GroupField(rpt));

            // The old name must match exactly, so item_archive finds nothing and the table stays
            // ITEM_ARCHIVE.
            rpt.SetTableLocation("item_archive", "OTHER");
            Assert.Equal(new[] { "ITEM_ARCHIVE" }, rpt.GetTableNames());
        }

        [Fact]
        public void FormulasAreSetByNameIgnoringCase()
        {
            CmCrystalReport rpt = ReportFiles.Open(ReportFiles.Items(true));
            // The name matches regardless of case, and the text is stored as given.
            rpt.SetFormula("TITLE", "\"Tools\"");
            Assert.Equal("\"Tools\"", rpt.GetFormula("Title"));
            // SetStringFormula wraps the value in double quotes, making a string literal.
            rpt.SetStringFormula("title", "Bins");
            Assert.Equal("\"Bins\"", rpt.GetFormula("Title"));
            // An unknown name is ignored; no formula is added.
            rpt.SetFormula("NoSuchFormula", "1");
            Assert.Equal(new[] { "ExportTrackingField", "Title" }, rpt.GetFormulaNames());
        }

        [Fact]
        public void SelectionFormulaIsChainedAndNeverCleared()
        {
            CmCrystalReport rpt = ReportFiles.Open(ReportFiles.Items(true));
            // A new selection is ANDed onto the existing one, each part in parentheses.
            rpt.SetSelectionFormula("{ITEM.Crib} = '1'");
            Assert.Equal("({ITEM.Cost} > 0) AND ({ITEM.Crib} = '1')", rpt.GetSelectionFormula());

            // An empty selection leaves the current filter in place.
            rpt.SetSelectionFormula("");
            Assert.Throws<Exception>(() => rpt.SetSelectionFormula("{ITEM.NoSuchField} = 1")); // refused by the engine, and the caller told; the filter stays
            Assert.Equal("({ITEM.Cost} > 0) AND ({ITEM.Crib} = '1')", rpt.GetSelectionFormula());
        }

        [Fact]
        public void SortFieldsOrderTheExportedRows()
        {
            CmCrystalReport rpt = ReportFiles.Open(ReportFiles.Items(true));
            Assert.Equal(new[] { "A1", "C3", "B2" }, ExportedItems(rpt)); // grouped by crib

            // Position 1 is past the group's sort, so the cost sort is added there.
            rpt.SetNthSortField(1, "ITEM.Cost", RSort.Descending, "Cost");
            // Within crib 1, C3 (cost 30) now comes before A1 (cost 5), and B2 stays last in its
            // own crib group.
            Assert.Equal(new[] { "C3", "A1", "B2" }, ExportedItems(rpt));

            // Position 0 holds the group: its field is replaced and its sort turned descending.
            rpt.SetNthSortField(0, "ITEM.Description", RSort.Descending, "Description");
            Assert.Equal("{ITEM.Description}", GroupField(rpt));
            Assert.Equal(new[] { "B2", "C3", "A1" }, ExportedItems(rpt)); // Tap, Mill, Drill

            rpt.SetNthSortField(0, "Crib", RSort.Ascending, "Crib"); // not table.field: ignored
            Assert.Equal("{ITEM.Description}", GroupField(rpt));
        }

        [Fact]
        public void ClearGroupsFreesAFieldAnotherColumnTakes()
        {
            CmCrystalReport rpt = ReportFiles.Open(ReportFiles.Items(true));
            // Each slot is one column's field, and {} marks an empty column.
            rpt.ClearGroups(new[] { "{ITEM.Crib}", "{}", "{}", "{}" });
            Assert.Equal("{ITEM.Crib}", GroupField(rpt)); // already in its slot

            // Column 2 takes the crib, so the group moves to a string field no column or group uses.
            rpt.ClearGroups(new[] { "{ITEM.ItemNumber}", "{ITEM.Crib}", "{}", "{}" });
            Assert.Equal("{ITEM.Description}", GroupField(rpt));
        }

        [Theory]
        [InlineData(CmExportFormat.Crystal, "<Group Field=\"{ITEM.Crib}\"")]
        [InlineData(CmExportFormat.Excel, "<ss:Data ss:Type=\"Number\">12.5</ss:Data>")]
        [InlineData(CmExportFormat.Xlsx, "<ss:Data ss:Type=\"String\">Tap</ss:Data>")]
        [InlineData(CmExportFormat.ExcelWorkbook, "ItemNumber\tDescription\tCrib\tCost")]
        [InlineData(CmExportFormat.Image, "{\\rtf1")]
        [InlineData(CmExportFormat.Rtf, "C3\\tab Mill\\tab 1\\tab 30\\par")]
        [InlineData(CmExportFormat.PrintableText, "1\nA1Drill15\n")]
        [InlineData(CmExportFormat.StructuredText, "\"A1\",\"Drill\",\"1\",\"5\"\n\"C3\"")]
        [InlineData(CmExportFormat.Html3, "HTML 4.0")]
        [InlineData(CmExportFormat.Html32, "HTML 3.2")]
        [InlineData(CmExportFormat.Pdf, "%PDF-1.4")]
        [InlineData(CmExportFormat.TabText, "ItemNumber Description Crib Cost\nA1         Drill       1    5")]
        [InlineData(CmExportFormat.Xml, "<Field Name=\"ITEM.Description\">Drill</Field>")]
        [InlineData(CmExportFormat.Excel50, "%PDF-1.4")] // a format the engine does not map becomes PDF
        public void ExportWritesTheFormatTheRequestMapsTo(CmExportFormat format, string expected)
        {
            CmCrystalReport rpt = ReportFiles.Open(ReportFiles.Items(true));
            // Line endings become \n so the expected strings can use \n.
            Assert.Contains(expected, Export(rpt, format).Replace("\r\n", "\n"));
        }

        [Fact]
        public void RfidReportKeepsWhatItPrintsForTheLabelPrinter()
        {
            CmCrystalReport rpt = ReportFiles.Open(ReportFiles.Write("<Report><Table Name='LABEL'><Field Name='Zpl' /></Table>" +
                "<Data><Row><Value>^XA^FDA1^FS^XZ</Value></Row><Row><Value>^XA^FDB2^FS^XZ</Value></Row></Data></Report>"));
            // With RFIDReport on, GetZPLCommand returns what printing sent: each saved row's text
            // on its own line.
            rpt.RFIDReport = true;
            rpt.SetPrinter(null, "", null); // the default printer

            Assert.Equal("^XA^FDA1^FS^XZ\n^XA^FDB2^FS^XZ\n", rpt.GetZPLCommand().Replace("\r\n", "\n"));
        }
    }
}
