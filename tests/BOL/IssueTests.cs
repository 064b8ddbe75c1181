/*
 * Tests issuing the way the issue screen does. A helper makes the receiving employee, an issue
 * manager, and a pick list tied to that manager. Each test adds bin lines and issues them one at a
 * time with IssueSingleBin, which returns the manager to keep using. Success is read from
 * SingleBin, whose ErrorMessage doubles as the assertion message, and the stored rows are checked
 * by SQL. The clerk logged on by the session does the issuing, while the manager's EmployeeID is
 * who receives.
 */
using System;
using ValviVik.CribMaster.BOL.Managers.IssueManager;
using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.Data;
using Xunit;

namespace ValviVik.Tests.BOL
{
    /// <summary>Issuing stock as the issue screen does: a manager, a pick list, each line issued on its own.</summary>
    [Collection("CribMaster database")]
    public class IssueTests : IDisposable
    {
        readonly BolSession _session = new BolSession();

        public void Dispose()
        {
            _session.Dispose();
        }

        /// <summary>
        /// Employees are made once and without global access, and the list finds its manager
        /// through the Manager property.
        /// </summary>
        static IssueManager Manager(string employee, out IssuePickList list)
        {
            BolSession.Employee(employee, "pw", false);
            IssueManager manager = IssueManager.Create();
            manager.EmployeeID = employee;
            list = new IssuePickList();
            list.Manager = manager;
            return manager;
        }

        [Fact]
        public void DurableIssueTakesStockAndOpensACheckout()
        {
            BolStock.Item("BI1", ItemTypes.Durable);
            IssuePickList list;
            IssueManager manager = Manager("BOLEMP1", out list);
            IssueBin bin = list.AddBin(BolStock.Bin("30-BI1", "BI1", 5));
            bin.Quantity = 2;
            Assert.True(manager.IsValid && list.IsValid);

            // The returned manager replaces the old one, and its SingleBin reports how this line
            // went.
            manager = manager.IssueSingleBin(list[0]);

            Assert.True(manager.SingleBin.IsCommitted, manager.SingleBin.ErrorMessage);
            // The bin holds 5 minus the 2 issued.
            Assert.Equal(3, BolStock.Quantity("30-BI1"));
            Assert.Equal("BOLEMP1", BolStock.Value("SELECT IssuedTo FROM TRANS WHERE TypeDescription = 'ISSUE' AND CribBin = '30-BI1'"));
            // The stock is issued to the receiving employee but recorded as done by the logged-on
            // clerk.
            Assert.Equal(BolSession.ClerkId, BolStock.Value("SELECT Employee FROM TRANS WHERE TypeDescription = 'ISSUE' AND CribBin = '30-BI1'"));
            // Assert.Equal compares boxed values by type, so the expected 2 is written as a short
            // to match the CHECKOUT quantity.
            Assert.Equal((short)2, BolStock.Value("SELECT Quantity FROM CHECKOUT WHERE Employee = 'BOLEMP1' AND CribBin = '30-BI1'"));
        }

        [Fact]
        public void IssueBeyondTheBinOrToAnUnknownEmployeeIsRefused()
        {
            BolStock.Item("BI2");
            IssuePickList list;
            IssueManager manager = Manager("BOLEMP1", out list);
            IssueBin bin = list.AddBin(BolStock.Bin("30-BI2", "BI2", 1));
            bin.Quantity = 4;

            // Asking 4 from a bin of 1 makes the list invalid before any issue. The attempt below
            // is not committed and leaves the bin at 1.
            Assert.False(list.IsValid);
            manager = manager.IssueSingleBin(bin);
            Assert.False(manager.SingleBin.IsCommitted);
            Assert.Contains("Insufficient stock", manager.SingleBin.ErrorMessage);
            Assert.Equal(1, BolStock.Quantity("30-BI2"));

            // The manager checks its employee too, and an unknown employee makes it invalid.
            manager.EmployeeID = "NOSUCHEMP";
            Assert.False(manager.IsValid);
            Assert.Contains("does not exist", manager.BrokenRulesCollection.ToString());
        }

        [Fact]
        public void ItemLimitRefusesUntilAnAuthorizedEmployeeOverridesIt()
        {
            BolStock.Item("BI3");
            // Craft BOLCRAFT limits BI3 to 3 for BOLEMP3.
            BolStock.Value("INSERT INTO EMPLOYEECRAFT (EmployeeID, CraftCode) VALUES ('BOLEMP3', 'BOLCRAFT');" +
                "INSERT INTO ITEMLIMIT (ItemNumber, CraftCode, ItemLimit, ItemLimitInterval) VALUES ('BI3', 'BOLCRAFT', 3, 30)");
            BolSession.Employee("BOLSUPER", "super-pw", true);
            IssuePickList list;
            IssueManager manager = Manager("BOLEMP3", out list);
            // The first issue of 2 stays under the limit of 3.
            list.AddBin(BolStock.Bin("30-BI3", "BI3", 10)).Quantity = 2;
            manager = manager.IssueSingleBin(list[0]);
            Assert.True(manager.SingleBin.IsCommitted, manager.SingleBin.ErrorMessage);

            // The bin is loaded again, so the second line sees the stock left by the first.
            IssueBin second = list.AddBin(STATION.Get("30-BI3"));
            second.Quantity = 2;
            // Adding 2 on top of the 2 already issued makes 4, which is over the limit of 3.
            Assert.False(second.IsValid);
            Assert.Contains("Item limit exceeded", second.BrokenRulesCollection.ToString());

            ItemLimitOverride authorization = ItemLimitOverride.Create(second);
            authorization.OverrideEmployeeID = "BOLSUPER";
            authorization.OverrideEmployeePassword = "guess";
            // The override is valid only with the overriding employee's correct password.
            Assert.False(authorization.IsValid);
            authorization.OverrideEmployeePassword = "super-pw";
            Assert.True(authorization.IsValid);
            second.ItemLimitOverride = authorization;
            // The rules are checked again, so the limit rule sees the attached override.
            second.RecheckRules();

            manager = manager.IssueSingleBin(second);
            Assert.True(manager.SingleBin.IsCommitted, manager.SingleBin.ErrorMessage);
            // The bin holds 10 minus 2 minus 2.
            Assert.Equal(6, BolStock.Quantity("30-BI3"));
        }

        [Fact]
        public void LotTrackedItemIsIssuedFromAChosenLot()
        {
            INVENTRY item = BolStock.Item("BI4");
            item.TrackLotNumber = true;
            item.Save();
            BolStock.Value("INSERT INTO LOTNUMBER (LotItemNumber, LotNumber, LotTotalQuantity, LotCreationDate, LotInactive) VALUES " +
                "('BI4', 'L-OLD', 0, '2020-01-01', 0), ('BI4', 'L-GONE', 0, '2021-01-01', 1), ('BI4', 'L-NEW', 5, '2022-01-01', 0)");
            IssuePickList list;
            IssueManager manager = Manager("BOLEMP1", out list);
            IssueBin bin = list.AddBin(BolStock.Bin("30-BI4", "BI4", 5));
            // A line for a lot-tracked item with no lot number is broken from the start.
            Assert.Contains("lot number is required", bin.BrokenRulesCollection.ToString());

            LotNumberSelector selector = (LotNumberSelector)LotNumberSelector.Create("BI4");
            var lots = selector.GetLotNumberList();
            // The inactive L-GONE is left out, and the active lots come back with L-NEW first,
            // including the empty L-OLD.
            Assert.Equal(new[] { "L-NEW", "L-OLD" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(lots, l => l.LotNumberMember)));
            bin.LotNo = lots[0].LotNo;
            // No Quantity is set on this line, and the lot's drop from 5 to 4 shows that one unit
            // was issued.
            manager = manager.IssueSingleBin(bin);

            Assert.True(manager.SingleBin.IsCommitted, manager.SingleBin.ErrorMessage);
            Assert.Equal(4, BolStock.Value("SELECT LotTotalQuantity FROM LOTNUMBER WHERE LotNumber = 'L-NEW'"));
        }
    
        [Fact]
        public void ReservedLinesAreFoundByTheReservationSelector()
        {
            BolStock.Item("BI5");
            BolStock.Value("INSERT IGNORE INTO RESERVATIONSTATUS (ReservationStatus) VALUES (0), (1), (2), (3)");
            IssuePickList list;
            IssueManager manager = Manager("BOLEMP1", out list);
            list.AddBin(BolStock.Bin("30-BI5", "BI5", 5)).Quantity = 3;
            // The lines are copied into the manager's own bin list, which the reservation is then
            // made from.
            manager.BinList.AddRange(list);

            Reservation reservation = manager.SaveReservation(manager.CreateReservation());

            // Saving the reservation marks each line of the pick list committed.
            Assert.True(list.AllItemsCommitted);
            Assert.Equal(reservation.ReservationNo, manager.ReservationNo);
            ReservationSelector selector = ValviVik.CribMaster.Data.Util.TransactionableObject<ReservationSelector>.Create();
            selector.ItemNumber = "BI5";
            // Assert.Single requires exactly one reservation for BI5.
            Reservation found = Assert.Single(selector.GetList());
            Assert.Equal("BOLEMP1", found.ReservedForEmployee);
            Assert.Equal(3, Assert.Single(found.ReservationDetailList).ReservationQuantity);
            selector.ItemNumber = "BI1";
            // Filtering by another item leaves this reservation out.
            Assert.DoesNotContain(selector.GetList(), r => r.ReservationNo == reservation.ReservationNo);
        }
    }
}
