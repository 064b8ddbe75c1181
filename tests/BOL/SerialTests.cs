/*
 * Tests the business objects that handle serial numbers against the shared test database. The
 * tests cover status changes, issuing and returning a serial, serial counts, creating many serial
 * records at once, gauge measurements and automatic serial selection. Each test creates its own
 * items, bins and serials through the Serial helper and BolStock, drives the business objects,
 * then checks the stored rows with raw SQL through BolStock.Value. The session field is opened and
 * disposed once per test, because xUnit makes a new instance of the class for every test.
 * Membership in the "CribMaster database" collection makes xUnit run these tests one after
 * another, never in parallel with the other classes in that collection.
 */
using System;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers.IssueManager;
using ValviVik.CribMaster.BOL.Managers.SerialItemManager;
using ValviVik.CribMaster.Data;
using Xunit;

namespace ValviVik.Tests.BOL
{
    /// <summary>
    /// Serial statuses as the serial information screen changes them (a status setter saved with its
    /// serial), and a serial issued and returned.
    /// </summary>
    [Collection("CribMaster database")]
    public class SerialTests : IDisposable
    {
        /// <summary>
        /// Opened when the instance is built, so every test starts with this session in place.
        /// </summary>
        readonly BolSession _session = new BolSession();

        public void Dispose()
        {
            _session.Dispose();
        }

        /// <summary>A serialized durable item, its bin (in crib 30 unless given) and a new serial checked in there.</summary>
        static ItemSerial Serial(string item, string serialId, string cribBin = null)
        {
            // The default bin is crib 30 plus the item, so item "BS1" gets "30-BS1".
            cribBin = cribBin ?? "30-" + item;
            // Only the first serial of an item creates the item and its bin, so a later call for
            // the same item must name a bin that already exists, as the BS5 and BS8 calls do.
            if (INVENTRY.Get(item) == null)
            {
                INVENTRY inventory = BolStock.Item(item, ItemTypes.Durable);
                // The flag is set before saving; MultipleSerialRecordCreator refuses an item
                // without it.
                inventory.Serialized = 1;
                inventory.Save();
                BolStock.Bin(cribBin, item, 1);
            }
            ItemSerial serial = ItemSerial.Create();
            serial.SerialID = serialId;
            serial.ItemNumber = item;
            // A new serial gets its first status and bin through a StatusSetter attached to it,
            // and serial.Save() stores both.
            StatusSetter setter = StatusSetter.Create(serial);
            serial.StatusSetter = setter;
            setter.Status = GaugeStatuses.CheckedIn;
            setter.CribBin = cribBin;
            // Callers keep the object returned by Save, not the local instance.
            return serial.Save();
        }

        static object Status(string serialId)
        {
            // Returns the raw column value, which the tests compare with enum values cast to int.
            return BolStock.Value("SELECT Status FROM ITEMSERIAL WHERE SerialID = '" + serialId + "'");
        }

        [Fact]
        public void StatusChangeIsSavedWithItsSerialAndKeptInHistory()
        {
            ItemSerial serial = Serial("BS1", "BOLSN1");
            Assert.Equal((int)GaugeStatuses.CheckedIn, Status("BOLSN1"));
            Assert.Equal("30-BS1", BolStock.Value("SELECT CribBin FROM ITEMSERIAL WHERE SerialID = 'BOLSN1'"));

            // A fresh setter replaces the one used at creation, so this change is saved through
            // the serial as well.
            StatusSetter setter = StatusSetter.Create(serial);
            serial.StatusSetter = setter;
            setter.Status = GaugeStatuses.Scrapped;
            // The broken rules are passed as the failure message, so a failed check shows which
            // rule broke.
            Assert.True(setter.IsValid, setter.BrokenRulesCollection.ToString());
            serial.Save();

            Assert.Equal((int)GaugeStatuses.Scrapped, Status("BOLSN1"));
            // The status change leaves CribBin empty, which comes back as DBNull.
            Assert.Equal(DBNull.Value, BolStock.Value("SELECT CribBin FROM ITEMSERIAL WHERE SerialID = 'BOLSN1'"));
            // Two history rows are expected, ordered by history number: the status set at
            // creation, then the new one.
            Assert.Equal("1,5", BolStock.Value("SELECT GROUP_CONCAT(Status ORDER BY SerialStatusHistoryNo) FROM SERIALSTATUSHISTORY WHERE SerialId = 'BOLSN1'"));
            // The history row for the change records the clerk logged on by the session.
            Assert.Equal(BolSession.ClerkId, BolStock.Value("SELECT EmployeeId FROM SERIALSTATUSHISTORY WHERE SerialId = 'BOLSN1' AND Status = 5"));
        }

        [Fact]
        public void StatusOffItsTransitionsOrIntoAnotherItemsBinIsRefused()
        {
            ItemSerial serial = Serial("BS2", "BOLSN2");
            // BS3 gets an empty bin of its own, which the BS2 serial must not be moved into.
            BolStock.Item("BS3");
            BolStock.Bin("30-BS3", "BS3", 0);
            StatusSetter setter = StatusSetter.Create(serial);

            setter.CribBin = "30-BS3";
            // The rule is checked as soon as CribBin is set, before anything is saved.
            Assert.Contains("does not hold item", setter.BrokenRulesCollection.ToString());
            setter.CribBin = "30-BS2";
            setter.Status = GaugeStatuses.Scrapped;
            // The setter is saved on its own here, without going through the serial.
            setter.Save(true);
            Assert.Equal((int)GaugeStatuses.Scrapped, Status("BOLSN2"));

            // The serial is reloaded, so the new setter starts from the stored Scrapped status.
            setter = StatusSetter.Create(ItemSerial.Get("BOLSN2"));
            setter.Status = GaugeStatuses.CheckedOut;
            Assert.False(setter.IsValid);
            Assert.Contains("cannot change from Scrapped to CheckedOut", setter.BrokenRulesCollection.ToString());
        }

        [Fact]
        public void SerialIsIssuedCheckedOutAndReturnedCheckedIn()
        {
            ItemSerial serial = Serial("BS4", "BOLSN4");
            BolSession.Employee("BOLEMP6", "pw", false);
            IssueManager issue = IssueManager.Create();
            issue.EmployeeID = "BOLEMP6";
            IssuePickList list = new IssuePickList();
            list.Manager = issue;
            // Adding a serialized item's bin without a serial breaks a rule on that line, so the
            // line is then replaced by one built from the serial.
            IssueBin line = list.AddBin(STATION.Get("30-BS4"));
            Assert.Contains("serial ID is required", line.BrokenRulesCollection.ToString());
            line = list.AddSerialId(serial, true);

            // IssueSingleBin returns a manager whose SingleBin reports whether the issue was
            // committed.
            issue = issue.IssueSingleBin(line);

            Assert.True(issue.SingleBin.IsCommitted, issue.SingleBin.ErrorMessage);
            Assert.Equal((int)GaugeStatuses.CheckedOut, Status("BOLSN4"));
            // The issue records the receiving employee on the serial itself.
            Assert.Equal("BOLEMP6", BolStock.Value("SELECT SerialIDEmployee FROM ITEMSERIAL WHERE SerialID = 'BOLSN4'"));
            ReturnManager back = ReturnManager.Create();
            back.SerialID = "BOLSN4";
            // Assert.Single requires exactly one open checkout for this serial, and that checkout
            // is returned with the Issued code.
            back.ReturnList.Add(Assert.Single(back.GetFilteredCheckoutList()), ReturnCodes.Issued);
            back.Save(true);
            Assert.Equal((int)GaugeStatuses.CheckedIn, Status("BOLSN4"));
            // The bin ends at 1, the quantity the Serial helper gave it.
            Assert.Equal(1, BolStock.Quantity("30-BS4"));
        }

        [Fact]
        public void SerialCountStampsTheSerialsFoundAndSkipsUnknownOnes()
        {
            // INSERT IGNORE lets the class row already exist from an earlier run.
            BolStock.Value("INSERT IGNORE INTO CYCLECOUNTCLASS (CycleCountClassNo, CycleCountClassID) VALUES (8, 'S')");
            CycleCountSettings settings = CycleCountSettings.Create();
            settings.Crib = BolSession.OtherCribNo;
            settings.CycleCountClassNo = 8;
            settings.CycleDuration = 3;
            settings.Save();
            // The first serial creates item BS5 and its bin in crib 31. The count class is set on
            // the item afterwards, and the second serial reuses that item.
            Serial("BS5", "BOLCNT1", "31-BS5");
            INVENTRY item = INVENTRY.Get("BS5");
            item.CycleCountClassNo = 8;
            item.Save();
            ItemSerial other = Serial("BS5", "BOLCNT2", "31-BS5");
            BolStock.Value("UPDATE ITEMSERIAL SET AltScanCode = 'ALT-CNT2' WHERE SerialID = 'BOLCNT2'");
            SerialItemCountObject count = SerialItemCountObject.Create(BolSession.OtherCribNo.ToString());
            // Both serials start as uncounted.
            Assert.Equal(2, System.Linq.Enumerable.Count(count.UncountedItems, s => s.ItemNumber == "BS5"));

            // AddSerialId returns an object for a new serial and null for an unknown ID or a
            // repeat, so only one serial is counted.
            Assert.NotNull(count.AddSerialId("BOLCNT1"));
            Assert.Null(count.AddSerialId("NOSUCHSERIAL"));
            Assert.Null(count.AddSerialId("BOLCNT1"));
            Assert.Equal(1, count.TotalCounted);
            // The counted list is saved and a new count object is built, to show that the list
            // survives a reload.
            count.PersistSerialIDList();
            count = SerialItemCountObject.Create(BolSession.OtherCribNo.ToString());
            Assert.True(count.InCountedList("BOLCNT1"));
            // The second serial is found by its alternate scan code instead of its serial ID.
            Assert.Equal(other.SerialID, count.AddByAltScanCode("ALT-CNT2").SerialID);
            count.Save();

            // After Save, both serials have a last count date and no cycle count detail rows exist
            // for them.
            Assert.Equal(0L, BolStock.Value("SELECT COUNT(*) FROM ITEMSERIAL WHERE SerialID LIKE 'BOLCNT%' AND DateLastCount IS NULL"));
            Assert.Equal(0L, BolStock.Value("SELECT COUNT(*) FROM CYCLECOUNTDETAIL WHERE SerialID LIKE 'BOLCNT%'"));
        }

        [Fact]
        public void SerialIdsAreCreatedInTheBinsOfTheItem()
        {
            // BS6-0001 already exists, so the generated IDs continue after it.
            Serial("BS6", "BS6-0001");
            MultipleSerialRecordCreator creator = MultipleSerialRecordCreator.Create("BS6");
            // With the item number as prefix, two new IDs become BS6-0002 and BS6-0003.
            creator.IsItemNumberUsedForSerialIdPrefix = true;
            creator.Quantity = 2;
            creator.AddToSerialIdList(Assert.Single(creator.StationList), creator.Quantity);
            Assert.Equal(new[] { "BS6-0002", "BS6-0003" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(creator.SerialIdsToCreate, n => n.SerialId)));
            // Reusing an existing ID breaks a rule on that entry and makes the whole creator
            // invalid. Changing it to an unused ID makes the creator valid again.
            creator.SerialIdsToCreate[1].SerialId = "BS6-0001";
            Assert.False(creator.IsValid);
            Assert.Contains("already exists", creator.SerialIdsToCreate[1].BrokenRulesCollection.ToString());
            creator.SerialIdsToCreate[1].SerialId = "BS6-0009";
            Assert.True(creator.IsValid);

            creator.Save();

            // Only BS6-0002 and the renamed BS6-0009 are saved, both with the same status.
            Assert.Equal("1,1", BolStock.Value("SELECT GROUP_CONCAT(Status ORDER BY SerialID) FROM ITEMSERIAL WHERE SerialID IN ('BS6-0002', 'BS6-0009')"));
            Assert.Equal(2L, BolStock.Value("SELECT COUNT(*) FROM ITEMSERIAL WHERE CribBin = '30-BS6' AND SerialID IN ('BS6-0002', 'BS6-0009')"));
            BolStock.Item("BS7");
            // An item that is not serialized is refused as soon as the creator is created.
            Assert.Contains("Item 'BS7' is not serialized", MultipleSerialRecordCreator.Create("BS7").BrokenRulesCollection.ToString());
        }

        [Fact]
        public void GaugeGetsASeriesOfMeasurementsFromItsFirstStandard()
        {
            BolStock.Value("INSERT INTO CALIBRATIONREFERENCE (Description) VALUES ('BOL caliper')");
            // The {0} in the filter takes the third argument, the description inserted just above.
            CalibrationReference reference = CalibrationReference.GetFirst("DESCRIPTION={0}", string.Empty, "BOL caliper");
            GaugeMeasurementAdder adder = GaugeMeasurementAdder.Create(reference);
            Assert.Contains("The first standard value is required", adder.BrokenRulesCollection.ToString());
            adder.Standard = 10m;
            adder.NumberOfMeasurementsToCreate = 3;
            // Standard and count are set, but without an increment the adder stays invalid and
            // appending throws.
            Assert.Contains("An increment is required", adder.BrokenRulesCollection.ToString());
            Assert.ThrowsAny<Exception>(() => adder.AppendNewMeasurements());
            adder.Increment = 5m;
            adder.Description = "Jaw";
            adder.AppendSetPoint = true;
            adder.ToleranceOverride = 0.5m;

            // Three measurements are added, starting at 10 and rising by 5: standards 10, 15 and
            // 20. Each is described as "Jaw " plus its standard, and its minimum is the standard
            // less the 0.5 tolerance, so 15 gives 14.5.
            adder.AppendNewMeasurements();

            Assert.Equal("Jaw 10:9.5000,Jaw 15:14.5000,Jaw 20:19.5000", BolStock.Value(
                "SELECT GROUP_CONCAT(CONCAT(Description, ':', MinValue) ORDER BY Standard) FROM GAUGEMEASUREMENT WHERE CalibrationReferenceID = " + reference.CalibrationReferenceID));
        }

        [Fact]
        public void SerialsOfABinArePickedOldestIssueFirst()
        {
            Serial("BS8", "BOLAUTO1");
            Serial("BS8", "BOLAUTO2", "30-BS8");
            // BOLAUTO2 is given the earlier last-issue date although it was created second.
            BolStock.Value("UPDATE ITEMSERIAL SET DateLastIssue = '2020-01-01' WHERE SerialID = 'BOLAUTO2'; UPDATE ITEMSERIAL SET DateLastIssue = '2021-01-01' WHERE SerialID = 'BOLAUTO1'");

            AutoSerialIDSelector serials = AutoSerialIDSelector.GetList("30-BS8");

            Assert.Equal(SelectionType.OldestFirst, AutoSerialIDSelector.GetSelectionType());
            // Oldest-first selection lists BOLAUTO2 before BOLAUTO1, the reverse of their creation
            // order.
            Assert.Equal(new[] { "BOLAUTO2", "BOLAUTO1" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(serials, s => s.SerialId)));
        }
    }
}
