/*
 * Covers three separate parts of the business layer: the licence manager when no valid licence
 * exists, the transport manager delivering a report file and writing out and reading back its
 * address, and report requests that read purchase orders, pipe-separated requests and formula
 * fields. Only the site-count test touches the database. It moves every site profile row into a
 * side table and restores them in a finally block. xUnit builds a new TransportTests instance for
 * each test, so each transport test gets its own temporary folder, and Dispose removes it.
 */
using System;
using System.IO;
using ValviVik.Crystal.Interface;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.Ranger;
using ValviVik.Tests.CribMasterData;
using Xunit;

namespace ValviVik.Tests.BOL
{
    public class LicenceTests
    {
        [Fact]
        public void LicenceCheckFindsNoValidLicence()
        {
            CMLicenseManager licence = new CMLicenseManager();
            licence.Initialize();
            // Initialize runs before the qualifier is set, and the qualifier is a new random GUID
            // on every run.
            licence.SetMachineQualifier(Guid.NewGuid());

            // With no valid licence the manager reports itself unlicensed and not enterprise. It
            // also turns the bin limit on with a limit of zero.
            Assert.False(licence.CheckLicensing());
            Assert.False(licence.IsLicensed);
            Assert.False(licence.IsEnterprise);
            Assert.True(licence.UseBinLimit);
            Assert.Equal(0, licence.BinLimit);
        }

        [Fact]
        public void SiteCountIsRefusedWithoutAValidLicenceEvenWithNoSites()
        {
            // The base data has to exist before the manager initializes and before the site table
            // is copied aside.
            CribMasterDatabase.EnsureBase();
            CMLicenseManager licence = new CMLicenseManager();
            licence.Initialize();
            // Copies every SITEPROFILE row into SITEPROFILE_AWAY and then empties SITEPROFILE, so
            // the count sees zero sites.
            CribMasterDatabase.Scalar("CREATE TABLE SITEPROFILE_AWAY AS SELECT * FROM SITEPROFILE; DELETE FROM SITEPROFILE");
            try
            {
                // With the same state, passing false returns -1 and passing true throws
                // LicenseException, so the flag chooses between a return code and an exception.
                Assert.Equal(-1, licence.CheckSiteCount(false));
                Assert.Throws<LicenseException>(() => licence.CheckSiteCount(true));
            }
            finally
            {
                // Runs in finally so the site rows come back and the side table is dropped even
                // when an assertion throws.
                CribMasterDatabase.Scalar("INSERT INTO SITEPROFILE SELECT * FROM SITEPROFILE_AWAY; DROP TABLE SITEPROFILE_AWAY");
            }
        }
    }

    public class TransportTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID in the name keeps each test's folder apart from every other test's.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "bol-transport-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The existence check covers tests that never create the folder, such as the two
            // refusal tests. Passing true also deletes the out subfolder and its contents.
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        [Fact]
        public void FileIsDeliveredToTheFolderOfItsAddress()
        {
            Directory.CreateDirectory(_folder);
            string report = Path.Combine(_folder, "export.tmp");
            File.WriteAllText(report, "report body");
            // The test never creates the out subfolder, so reading target afterwards also shows
            // that delivery made the destination folder.
            string target = Path.Combine(_folder, "out", "Usage.xls");

            // The manager is created for Email, but parsing a file: address switches its scheme to
            // LocalFileFolder. The ?type=XLS suffix carries the export type and does not become
            // part of the written file path.
            TransportManager tm = TransportManager.Create(TransportScheme.Email);
            tm.ParseRawAddress("file:" + target + "?type=XLS");
            tm.AddFile(new TransportManager.AddedFileInfo(report, 0, true));
            tm.Send();

            Assert.Equal(TransportScheme.LocalFileFolder, tm.Scheme);
            // The report is moved, not copied: after Send its text is at target and the source
            // file is gone.
            Assert.Equal("report body", File.ReadAllText(target));
            Assert.False(File.Exists(report));
        }

        [Fact]
        public void AddressIsWrittenBackAsItWasRead()
        {
            TransportManager tm = TransportManager.Create();
            tm.Scheme = TransportScheme.Email;
            tm.EMailRecipients = "buyer@example.com;crib@example.com";
            tm.EMailSubject = "Weekly usage";
            tm.FileExportType = "PDF";
            // BuildRawAddress packs scheme, recipients, subject and export type into
            // DecoratedFileName. The static parser must then recover every field, including the
            // semicolon-separated recipient list and PDF as CmExportFormat.Pdf.
            tm.BuildRawAddress();

            TransportManager.ParseEMailAddressArgs args = new TransportManager.ParseEMailAddressArgs(tm.DecoratedFileName);
            TransportManager.ParseEMailAddress(args);
            Assert.Equal(TransportScheme.Email, args.ReportDisposition);
            Assert.Equal("buyer@example.com;crib@example.com", args.Recipients);
            Assert.Equal("Weekly usage", args.Subject);
            Assert.Equal(CmExportFormat.Pdf, args.cmExportFormat);
        }

        [Fact]
        public void MailWithoutRecipientIsRefused()
        {
            TransportManager tm = TransportManager.Create(TransportScheme.Email);
            // Send on a mail transport with no recipients throws instead of sending nothing. The
            // next test checks the same for a folder transport with no destination.
            Assert.Throws<InvalidOperationException>(() => tm.Send());
        }

        [Fact]
        public void FolderDeliveryWithoutDestinationIsRefused()
        {
            TransportManager tm = TransportManager.Create(TransportScheme.LocalFileFolder);
            Assert.Throws<InvalidOperationException>(() => tm.Send());
        }
    }

    public class ReportRequestTests
    {
        [Fact]
        public void PurchaseOrderReportSelectsItsOrders()
        {
            // PO numbers are read in order from each {PO.PONUMBER} = n term of the formula. A
            // formula without that field leaves PONumbers empty rather than null, since
            // Assert.Empty would throw on null.
            CmReportRequest request = new CmReportRequest("PO.Rpt", PrintCode.EMailRPT, "{PO.PONUMBER} = 1042 OR {PO.PONUMBER} = 1043");
            request.CheckPO();
            Assert.Equal(new[] { 1042, 1043 }, request.PONumbers);

            CmReportRequest other = new CmReportRequest("Items.Rpt", PrintCode.EMailRPT, "{INVENTRY.ITEMNUMBER} = 'A'");
            other.CheckPO();
            Assert.Empty(other.PONumbers);
        }

        [Fact]
        public void RequestWithoutChosenReportsRunsItsOwnReportOnce()
        {
            // The single string is split on pipes into report name, selection formula, a third
            // field (0 here) and the e-mail address.
            CmReportRequest request = new CmReportRequest("Items.Rpt|{INVENTRY.ITEMNUMBER} = 'A'|0|buyer@example.com");
            Assert.Equal("Items.Rpt", request.RptName);
            Assert.Equal("buyer@example.com", request.EMailAddress);

            // With no list of chosen reports, the request iterates over itself alone: the first
            // item is the same object and the next one is null.
            CmReportRequest first = request.GetFirstCrrSingle();
            Assert.Same(request, first);
            Assert.Null(first.GetNextCrrSingle());
        }

        [Fact]
        public void FormulaFieldIsTakenApart()
        {
            string table = null, field = null, schema = null;
            // The braces are stripped and the dotted name is split into schema, table and field;
            // the field is returned and the schema keeps its trailing dot. Text not in that form
            // returns an empty string.
            Assert.Equal("PRINTED", RangerBO.ParseFormulaField("{dbo.PO.PRINTED}", ref table, ref field, ref schema));
            Assert.Equal("PO", table);
            Assert.Equal("dbo.", schema);
            Assert.Equal(string.Empty, RangerBO.ParseFormulaField("not a field", ref table, ref field, ref schema));
        }
    }
}
