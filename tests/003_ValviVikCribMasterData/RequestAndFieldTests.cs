/*
 * Checks that a report request and a processing-needed mark each land as a BINARYIMAGE row, and
 * that a user-defined field adds and drops a real column. Results are read straight from the
 * database with Scalar, including INFORMATION_SCHEMA for the column.
 */
using System;
using System.Text;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>Requests queued for the server (XML in BINARYIMAGE rows) and user-defined fields.</summary>
    [Collection("CribMaster database")]
    public class RequestAndFieldTests
    {
        [Fact]
        public void ReportRequestIsQueuedAsXml()
        {
            ServerXMLReportRequest request = ServerXMLReportRequest.Create("Stock.rpt", "{STATION.CRIB}=10", "boss@example.com", "PDF", "Stock of crib 10");
            request.Description = "Queued stock report";
            request.Save();

            object data = CribMasterDatabase.Scalar("SELECT ImageData FROM BINARYIMAGE WHERE ImageDescription = 'Queued stock report' AND FileExt = 'XML'");
            // The stored bytes are decoded as ASCII and searched for the report name and recipient
            // passed to Create.
            string xml = Encoding.ASCII.GetString((byte[])data);
            Assert.Contains("Stock.rpt", xml);
            Assert.Contains("boss@example.com", xml);
        }

        [Fact]
        public void ProcessingNeededIsQueuedForTheServer()
        {
            // Counting before and after keeps the check true whatever rows other tests left
            // behind.
            long before = Convert.ToInt64(CribMasterDatabase.Scalar("SELECT COUNT(*) FROM BINARYIMAGE"));
            MarkProcessingNeededFunctions.MarkProcessingNeeded(ProcessingCodes.RebuildBuildTime, 0, 0, 0, "V9");
            Assert.Equal(before + 1, Convert.ToInt64(CribMasterDatabase.Scalar("SELECT COUNT(*) FROM BINARYIMAGE")));
        }

        [Fact]
        public void UserDefinedFieldAddsAndDropsItsColumn()
        {
            DataDictionary field = DataDictionary.CreateCustomField("CRAFTCODE", "SHIFT", "Shift", 20, false, true, DataDictionary.DEFAULT_CATEGORY);
            // A custom field named SHIFT is expected to become column UDFSHIFT, 20 characters
            // long, on CRAFTCODE.
            Assert.Equal("UDFSHIFT", field.ColumnName);
            Assert.Equal(20L, Convert.ToInt64(CribMasterDatabase.Scalar(
                "SELECT CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'craftcode' AND COLUMN_NAME = 'UDFSHIFT'")));

            // Delete only marks the field. Save carries the delete out, after which the column is
            // expected to be gone.
            field.Delete();
            field.Save();
            Assert.Equal(0L, CribMasterDatabase.Scalar(
                "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'craftcode' AND COLUMN_NAME = 'UDFSHIFT'"));
        }
    }
}
