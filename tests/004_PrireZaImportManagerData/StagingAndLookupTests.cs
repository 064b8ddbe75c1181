using PrireZa.ImportManager.Data;
using PrireZa.ImportManager.Data.NameValueLists;
using Xunit;
using ImportUtilities = PrireZa.ImportManager.Data.Util.Utilities;

namespace ValviVik.Tests.ImportManagerData
{
    /// <summary>Staging imported rows in the Pending database, matching them to the sales item catalogue, and the lookup lists.</summary>
    [Collection("Import databases")]
    public class StagingAndLookupTests
    {
        readonly TestDatabase db;

        public StagingAndLookupTests(ImportDatabases dbs)
        {
            this.db = dbs.Pending;
        }

        [Fact]
        public void ImportedRowIsStagedThenUpdatedInPlace()
        {
            var row = new pEmployee { JobID = 7, EmpId = "E100", LastName = "Ames", EmployeePassword = "pw", EmployeeAccessLevel = "2" };
            pEmployee staged;
            Assert.True(ImportUtilities.CreatePendingRecord(row, out staged));
            Assert.True(staged.RecordID > 0);
            Assert.Equal("Ames", db.Scalar("SELECT LastName FROM pEmployee WHERE RecordID = " + staged.RecordID));

            // Staging the row again under its key updates that row instead of adding one.
            var again = new pEmployee { RecordID = staged.RecordID, JobID = 7, EmpId = "E100", LastName = "Ames-Brook" };
            ImportUtilities.UpdatePendingRecord<pEmployee>(again);
            Assert.Equal(1L, db.Scalar("SELECT COUNT(*) FROM pEmployee WHERE EmpId = 'E100'"));
            Assert.Equal("Ames-Brook", db.Scalar("SELECT LastName FROM pEmployee WHERE EmpId = 'E100'"));
        }

        [Fact]
        public void RowBreakingARuleIsNotStaged()
        {
            // A large coil must sit in an odd slot.
            var item = new pItem { MachineID = 3, ItemNumber = "COIL", CoilType = 1, DesiredSlot = 2 };
            Assert.False(ImportUtilities.CreatePendingRecord<pItem>(item));
            Assert.Equal(0L, db.Scalar("SELECT COUNT(*) FROM pItem WHERE ItemNumber = 'COIL'"));

            item.DesiredSlot = 3;
            Assert.True(ImportUtilities.CreatePendingRecord<pItem>(item));
        }

        [Fact]
        public void ImportRowIsMatchedToTheCatalogue()
        {
            db.Insert("INSERT INTO pSalesItem (ManufacturerName, MfrPartNumber, DefaultIssueType, PLMaxLockerCapacity, TBCoilSize) VALUES ('Acme', 'D-1', 'EA', 1, '7')");
            db.Insert("INSERT INTO pSalesItem (ManufacturerName, MfrPartNumber, PLMaxLockerCapacity) VALUES ('Bolt', 'B-2', 1), ('Bolt', 'B-2', 1)");
            SalesItemStatuses status;
            byte? sizeStatus;

            var same = pSalesItem.Create();
            same.ManufacturerName = "Acme"; same.MfrPartNumber = "D-1"; same.DefaultIssueType = "EA"; same.TBCoilSize = "7"; same.PLMaxLockerCapacity = 1;
            Assert.NotNull(ImportUtilities.GetSalesItemMatch(null, out status, out sizeStatus, same));
            Assert.Equal(SalesItemStatuses.Match, status);
            Assert.Equal((byte)1, sizeStatus);

            same.TBCoilSize = "9";
            Assert.NotNull(ImportUtilities.GetSalesItemMatch(null, out status, out sizeStatus, same));
            Assert.Equal(SalesItemStatuses.Match, status);
            Assert.Equal((byte)0, sizeStatus);

            var twice = pSalesItem.Create();
            twice.ManufacturerName = "Bolt"; twice.MfrPartNumber = "B-2";
            Assert.Null(ImportUtilities.GetSalesItemMatch(null, out status, out sizeStatus, twice));
            Assert.Equal(SalesItemStatuses.Multiple, status);

            var unnamed = pSalesItem.Create();
            unnamed.MfrPartNumber = "X";
            Assert.Null(ImportUtilities.GetSalesItemMatch(null, out status, out sizeStatus, unnamed));
            Assert.Equal(SalesItemStatuses.NotFound, status);
        }

        [Fact]
        public void LookupListsReadThePendingDatabase()
        {
            Assert.Equal("Large", CoilTypeList.GetList().Value(1));
            Assert.Equal("Toolbox", MachineTypeList.GetList().Value(2));
            Assert.Equal("Imported", PendingRecStatusList.GetList().Value(3));
            Assert.Equal("Multiple", SalesItemStatusList.GetList().Value(2));
            Assert.Equal("Monthly", UsageTypeList.GetList().Value(1));
            Assert.Equal("One Month", SafetyStockLevelList.GetList().Value(2));
            Assert.Equal(3, SafetyStockLevelList.GetList().Count);
        }
    }
}
