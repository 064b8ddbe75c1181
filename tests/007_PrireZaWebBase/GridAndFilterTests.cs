/*
 * Exercises web-base helpers against the import databases: grid columns built from a type's
 * display attributes, the crib filter for a site and user with and without crib security, and an
 * uploaded crib-bin sheet and a machine's item sheet staged as pending rows for a job. Crib rows
 * go into the Base database and staged rows are read back from Pending.
 */
using System;
using System.Data;
using System.Linq;
using PrireZa.ImportManager.Data;
using DevExpress.Web.Mvc;
using PrireZa.Web.Base.UI;
using WebUtilities = PrireZa.Web.Base.Util.Utilities;
using PrireZa.Web.Base.Util.Helper;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using ValviVik.Tests.ImportManagerData;
using Xunit;

namespace ValviVik.Tests.WebBase
{
    /// <summary>
    /// The grids' columns from a business class, the crib lists a site and a user see, and
    /// uploaded sheets staged for a job.
    /// </summary>
    [Collection("Import databases")]
    public class GridAndFilterTests : IDisposable
    {
        readonly TestDatabase live, pending;

        public GridAndFilterTests(ImportDatabases dbs)
        {
            live = dbs.Base;
            pending = dbs.Pending;
        }

        public void Dispose()
        {
            // HttpContext.Current is static, so a context left by one test's WebRequest would
            // otherwise be seen by the next test.
            System.Web.HttpContext.Current = null;
        }

        /// <summary>A class the database does not map: its columns come from its attributes alone.</summary>
        public class Tool
        {
            /// <summary>
            /// The order argument ranks the columns: Name (0) comes before Size (1), Note's -1
            /// sends it last and hidden, and Other, with no attribute, gets no column, as the grid
            /// test expects.
            /// </summary>
            [DisplayColumn("Size", 1)]
            public int Size { get; set; }
            [DisplayColumn("Name", 0)]
            public string Name { get; set; }
            [DisplayColumn("Note", -1)]
            public string Note { get; set; }
            public string Other { get; set; }
        }

        /// <summary>
        /// Builds default columns for a type into fresh grid settings named after it, checks the
        /// key field the helper chose (ReasonCodeMember for ReasonCode, Name for the attribute-only
        /// Tool), and returns the columns as MVC grid columns.
        /// </summary>
        static MVCxGridViewColumn[] Columns(Type type)
        {
            var settings = new GridViewSettings { Name = type.Name + "Grid" };
            GridColumnHelper.SetDefaultColumns(settings, type, false, false);
            Assert.Equal(type == typeof(ReasonCode) ? "ReasonCodeMember" : "Name", settings.KeyFieldName);
            return settings.Columns.Cast<MVCxGridViewColumn>().ToArray();
        }

        [Fact]
        public void GridColumnsAreTheClassColumnsInTheOrderOfTheirDisplayAttributes()
        {
            new WebRequest("ReasonCode", "Index", "GET", null);

            // The mapped key names the grid's key; a column with a value list gets its list's editor.
            MVCxGridViewColumn[] columns = Columns(typeof(ReasonCode));
            Assert.Equal(new[] { "ReasonCodeMember", "ReasonDescription", "MachineStatus" }, columns.Select(c => c.FieldName));
            Assert.Equal(new[] { "Reason Code", "Description", "Machine Status" }, columns.Select(c => c.Caption));
            Assert.Equal(MVCxGridViewColumnType.ComboBox, columns[2].ColumnType);
            Assert.All(columns, c => Assert.True(c.Visible));

            // Without a mapped key the first column is the key; a column without a place comes last, hidden.
            columns = Columns(typeof(Tool));
            Assert.Equal(new[] { "Name", "Size", "Note" }, columns.Select(c => c.FieldName));
            Assert.Equal(new[] { true, true, false }, columns.Select(c => c.Visible));

            // The grid's second load takes its columns from the cache, with the same key.
            Assert.Equal(new[] { "Name", "Size", "Note" }, Columns(typeof(Tool)).Select(c => c.FieldName));
        }

        [Fact]
        public void CribListIsTheSitesCribsAndWithCribSecurityThoseTheUserMayUse()
        {
            // Cribs 81 and 82 belong to site SF1 and 83 to SF2; employee SFU has access rows for
            // 82 and 83 only.
            live.Scalar("INSERT INTO CRIB (Crib, Name, SiteID) VALUES (81, 'A', 'SF1'), (82, 'B', 'SF1'), (83, 'C', 'SF2');" +
                "INSERT INTO EMPLOYEECRIB (EmployeeID, Crib, CribAccessOption) VALUES ('SFU', 82, 1), ('SFU', 83, 1)");

            // Without crib security the filter holds every crib of the site, whatever the user's
            // rows; a site with no cribs gives empty text.
            Assert.Equal("CRIB IN (81,82)", SiteFilterHelper.GetCribListFilter("SF1", "SFU", "CRIB").ToString());
            Assert.Equal(string.Empty, SiteFilterHelper.GetCribListFilter("SF9", "SFU", "CRIB").ToString());
            try
            {
                // CribSecurity is a static setting, so the finally block turns it off again even
                // when an assertion fails, keeping later tests on the default.
                GlobalSettingsCache.CribSecurity = true;
                // Now the site's cribs are cut to those the user has rows for: 81 has none and 83
                // is at SF2, which leaves 82; a user with no rows gets empty text.
                Assert.Equal("CRIB IN (82)", SiteFilterHelper.GetCribListFilter("SF1", "SFU", "CRIB").ToString());
                Assert.Equal(string.Empty, SiteFilterHelper.GetCribListFilter("SF1", "OTHER", "CRIB").ToString());
            }
            finally
            {
                GlobalSettingsCache.CribSecurity = false;
            }
        }

        [Fact]
        public void UploadedCribBinSheetIsStagedForTheJobAsItsPendingCribBins()
        {
            new WebRequest("DataManager", "Upload", "POST", null);
            const string header = "CRIBBIN,COMMENTS,CRIB,BIN,ITEM,BINQUANTITY,QUANTITY,STOPORDERING,OVERRIDEORDERPOINT,MAXIMUM," +
                "OVERRIDEORDERQUANTITY,OVERRIDEAVGLEADTIME,OVERRIDEMAXLEADTIME,OVERRIDEMONTHLYUSAGE,OVERRIDESAFETYSTOCK,BINCAPACITY," +
                "MINORDER,STOCKFROMCRIBBIN,COUNTTYPE,OVERRIDEDEFAULTQTY,CONSIGNMENT,OVERRIDEISSUEPRICE,PRICETYPE,STATIONAUTOPURCHASE," +
                "CRITICALPOINT,ISSURPLUS,OVERRIDEEXCESSFLOOR,BINTYPE,STATIONCHECKOUTTIMELIMIT,STORAGESPACE,CRIBSPACEID,PRIMARYCRIBBIN," +
                "AUTODELETE,FIFOTRACKINGOPTION,OVRALTVENDORNO,STOPISSUE,OVRCYCLECOUNTCLASSNO,STATIONLOTNO,CONSIGNMENTOPTION";
            // Builds one CSV row with a slot for each header column: index 0 CRIBBIN, 2 CRIB
            // (always 7), 3 BIN, 4 ITEM, 7 STOPORDERING and 9 MAXIMUM; the other slots stay null,
            // which string.Join writes as empty fields.
            string Row(string cribBin, string bin, string item, string stopOrdering, string maximum)
            {
                string[] values = new string[header.Split(',').Length];
                values[0] = cribBin; values[2] = "7"; values[3] = bin; values[4] = item; values[7] = stopOrdering; values[9] = maximum;
                return string.Join(",", values);
            }
            // The second row's bin disagrees with its crib-bin, which wins.
            XmlHelper.xmlfile = XmlHelper.ConvertCsvToXML("pStation", header + "\r\n" + Row("07-B1", "B1", "T1", "true", "12") + "\r\n" + Row("07-B2", "X", "T2", "", ""), new[] { "," });

            // Stages the sheet converted into XmlHelper.xmlfile above into pStation as job 4242's
            // rows for station S1.
            WebUtilities.ImportPendingData("pStation", "S1", 4242);

            Assert.Equal(2L, Convert.ToInt64(pending.Scalar("SELECT COUNT(*) FROM pStation WHERE JobID = 4242")));
            // First row: Item T1, Maximum 12, StopOrdering "true" stored as 1, Crib 7 and Bin B1.
            Assert.Equal("T1 12 1 7 B1", pending.Scalar("SELECT CONCAT_WS(' ', Item, Maximum, StopOrdering, Crib, Bin) FROM pStation WHERE CribBin = '07-B1'"));
            // Second row: an empty StopOrdering becomes 0, and the bin comes out as B2, taken from
            // crib-bin 07-B2 rather than the X in its BIN column.
            Assert.Equal("T2 0 7 B2", pending.Scalar("SELECT CONCAT_WS(' ', Item, StopOrdering, Crib, Bin) FROM pStation WHERE CribBin = '07-B2'"));
        }

        [Fact]
        public void MachineSheetRowsAreStagedAsTheMachinesItems()
        {
            // A machine of job 4343 in crib 8; Insert gives back the new row's ID, which the
            // staged items are read back by.
            int machineID = pending.Insert("INSERT INTO Machine (JobID, MachineName, MachineType, CribNumber, StartingDrawerNo) VALUES (4343, 'PS', 1, 8, 1)");
            var sheet = new DataTable();
            foreach (string column in new[] { "Description", "Order Number", "Comments", "Unit", "Account number", "Cost centre" })
                sheet.Columns.Add(column, typeof(string));
            sheet.Columns.Add("Quantity", typeof(double));
            sheet.Columns.Add("Unit Price ($)", typeof(double));
            sheet.Rows.Add("Drill 6mm", "PO-7", "rush", "EA", "4711", "CC9", 3.0, 2.5);
            // The second row leaves its text fields null and both numeric columns DBNull, to see
            // how missing numbers are staged.
            sheet.Rows.Add("Tap M8", "PO-8", null, "EA", null, null, DBNull.Value, DBNull.Value);

            int failed;
            // Stages each sheet row as a pItem row of the machine; failed must stay 0 here.
            WebUtilities.CreateProStockMachineItemRecord(Machine.Get(machineID), sheet, out failed);

            Assert.Equal(0, failed);
            // Order Number goes to OrderNo, Quantity to OrderQty, Unit Price ($) to UnitPrice,
            // Account number to AccountNo and Cost centre to CostCenter; IssueType 1 is not in the
            // sheet, so the import supplies it.
            Assert.Equal("PO-7 3 2.5 1 4711 CC9", pending.Scalar("SELECT CONCAT_WS(' ', OrderNo, OrderQty, UnitPrice, IssueType, AccountNo, CostCenter) FROM pItem WHERE MachineID = " + machineID + " AND Description = 'Drill 6mm'"));
            // A DBNull quantity is stored as 0; Convert.ToString compares it whatever numeric type
            // the scalar comes back as.
            Assert.Equal("0", Convert.ToString(pending.Scalar("SELECT OrderQty FROM pItem WHERE MachineID = " + machineID + " AND Description = 'Tap M8'")));
        }
    }
}
