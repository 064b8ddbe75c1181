/*
 * Tests of SQLFilterBuilder and the SQLCommand helpers against the shared test database. Each test
 * makes rows under its own vendor code and checks both the text these helpers build and the
 * results of running it. GetFilterString keeps numbered placeholders for the values held in
 * Parameters. ToString writes those values into the SQL itself, quoted.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Csla.WORMapper;
using Xunit;
using static ValviVik.Tests.CslaWORMapper.BusinessObjectTests;

namespace ValviVik.Tests.CslaWORMapper
{
    /// <summary>SQLFilterBuilder with parameters and the SQLCommand helpers.</summary>
    [Collection("WORMapper database")]
    public class SqlTests
    {
        readonly WORMapperDatabase db;

        public SqlTests(WORMapperDatabase db)
        {
            this.db = db;
        }

        [Fact]
        public void FilterBuilderNumbersParametersAcrossPieces()
        {
            NewVendor("FILT", "Filter Co");
            NewItem("Bolt", "FILT", 4);
            NewItem("Nut's", "FILT", 8);
            NewItem("Pin", "FILT", 12);

            var filter = new SQLFilterBuilder("VendorNo = {0}", "FILT");
            var range = new SQLFilterBuilder();
            // This builder numbers its placeholders from {0}.
            range.AppendFormat("Quantity >= {0} AND Quantity <= {1}", 5, 12);
            // Appending renumbers the range's {0} and {1} to {1} and {2}, after the {0} already in
            // the filter.
            filter.AppendWhereSQL("AND", range);
            // Appending an empty builder adds no text, so no trailing AND appears in the expected
            // string.
            filter.AppendWhereSQL("AND", new SQLFilterBuilder());

            Assert.Equal("VendorNo = {0} AND Quantity >= {1} AND Quantity <= {2}", filter.GetFilterString());
            Assert.Equal("VendorNo = 'FILT' AND Quantity >= 5 AND Quantity <= 12", filter.ToString());

            // Only quantities 8 and 12 lie between 5 and 12, so Bolt, with 4, is left out.
            var items = Item.GetList(filter.GetFilterString(), "Quantity", filter.Parameters);
            Assert.Equal(new[] { "Nut's", "Pin" }, items.Select(i => i.Description));

            var quoted = new SQLFilterBuilder();
            quoted.AppendField("Description", "Nut's");
            // The value's apostrophe is doubled inside the quoted literal.
            Assert.Equal("Description='Nut''s'", quoted.ToString());
            var nothing = new SQLFilterBuilder();
            nothing.AppendField("VendorNo", null, true);
            // With the third argument true, a null value is written as IS NULL.
            Assert.Equal("VendorNo IS NULL", nothing.ToString());
        }

        [Fact]
        public void SqlCommandsRunWithParameters()
        {
            NewVendor("SQLC", "Sql Co");
            NewItem("Clamp", "SQLC", 2);

            // ExecuteEx returns the number of rows changed; Clamp's quantity goes from 2 to 7,
            // which is checked below.
            Assert.Equal(1, SQLCommandParams.ExecuteEx(WORMapperDatabase.Key, "UPDATE ITEM SET Quantity = Quantity + {0} WHERE VendorNo = {1}", 5, "SQLC"));
            Assert.Equal("Sql Co", SQLCommandScalarStringParams.ExecuteEx(WORMapperDatabase.Key, "SELECT VendorName FROM VENDOR WHERE VendorNo = {0}", "SQLC"));
            // A query that finds no row gives an empty string here, not null.
            Assert.Equal(string.Empty, SQLCommandScalarStringParams.ExecuteEx(WORMapperDatabase.Key, "SELECT VendorName FROM VENDOR WHERE VendorNo = {0}", "NONE"));
            Assert.Equal(7, SQLCommandScalarParamsEx<int>.ExecuteEx(WORMapperDatabase.Key, "SELECT Quantity FROM ITEM WHERE VendorNo = {0}", "SQLC"));

            DataTable table = SQLCommandDataTableParams.Execute("SELECT Description, Quantity FROM ITEM WHERE VendorNo = {0}", WORMapperDatabase.Key, "SQLC");
            Assert.Equal("Clamp", table.Rows[0]["Description"]);

            DataSet set = SQLCommandDataSet.Execute("SELECT VendorNo FROM VENDOR WHERE VendorNo = 'SQLC'", WORMapperDatabase.Key);
            Assert.Equal("SQLC", set.Tables[0].Rows[0][0]);

            // This reads Item's Description column for the row whose VendorNo equals "SQLC".
            Assert.Equal("Clamp", SQLCommandScalar<Item, string>.Execute("Description", "VendorNo", "SQLC"));
        }

        [Fact]
        public void SqlCommandParamsTakesAStringValueAsAParameter()
        {
            Assert.Equal(1, SQLCommandParams.Execute("UPDATE SITEPROFILE SET SiteName = SiteName WHERE SiteID = {0}", "DEFAULT"));
        }

        [Fact]
        public void FilterBuilderWritesDecimalsWithAPeriodInAnyCulture()
        {
            // The thread's culture is saved so that the finally block puts it back, keeping German
            // number formatting from leaking into later tests on the same thread.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE writes decimals with a comma, so a culture-bound format would turn 1.5
                // into 1,5.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var filter = new SQLFilterBuilder("Quantity >= {0} AND Quantity <= {1}", 1.5m, 12.5);
                Assert.Equal("Quantity >= 1.5 AND Quantity <= 12.5", filter.ToString());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
