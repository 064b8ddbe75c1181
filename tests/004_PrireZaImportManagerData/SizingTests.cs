/*
 * Works on the Pending database only. NewItem stages an opportunity item with one detail row per
 * "size:capacity" string, and GetDrawersForOpportunity picks the sizing that uses the fewest
 * drawers. NewMachine stages a machine with two items. A machine is then taken through GetDrawers,
 * DoItemAssignments and WritePendingRecords, and assignments need the drawer list that GetDrawers
 * builds. A null solution or a false assignment result marks the cases that cannot be sized.
 */
using System.Linq;
using PrireZa.ImportManager.Data;
using PrireZa.ImportManager.Data.SolGenSizeCalculations;
using Xunit;

namespace ValviVik.Tests.ImportManagerData
{
    /// <summary>Locker sizing of an opportunity and the drawer layout of a ProStock machine.</summary>
    [Collection("Import databases")]
    public class SizingTests
    {
        readonly TestDatabase db;

        public SizingTests(ImportDatabases dbs)
        {
            this.db = dbs.Pending;
        }

        /// <summary>
        /// Each size is split on ':' into locker size and maximum locker capacity; a string without
        /// a colon makes parts[1] throw IndexOutOfRangeException.
        /// </summary>
        int NewItem(int opportunityID, int weeklyReplen, bool usePSLocker, params string[] sizes)
        {
            // WeeklyReplen is written as quoted text, and UsePSLocker as 1 or 0.
            int item = db.Insert(string.Format("INSERT INTO OpportunityItem (OpportunityID, WeeklyReplen, UsePSLocker) VALUES ({0}, '{1}', {2})",
                opportunityID, weeklyReplen, usePSLocker ? 1 : 0));
            foreach (string size in sizes)
            {
                string[] parts = size.Split(':');
                db.Insert(string.Format("INSERT INTO OpportunityItemDetail (OpportunityItemID, PSLockerSize, PSMaxLockerCapacity) VALUES ({0}, '{1}', {2})",
                    item, parts[0], parts[1]));
            }
            return item;
        }

        [Fact]
        public void FewestDrawersPoolTheItemsLockersOfOneSize()
        {
            int opp = db.Insert("INSERT INTO Opportunity (Name) VALUES ('Lockers')");
            // A: 1 one-door locker or 4 six-door lockers; B: 1 one-door locker or 2 six-door lockers.
            int a = NewItem(opp, 10, true, "OneLocker:10", "SixLocker:3");
            int b = NewItem(opp, 12, true, "OneLocker:12", "SixLocker:6", "Jumbo:1");
            // An item not using ProStock lockers, which the solution leaves out.
            NewItem(opp, 50, false, "OneLocker:1");

            SizingSolution best = ProStockDrawerCalculation.GetDrawersForOpportunity(opp);

            // Either one-door choice takes a drawer of its own; 4 + 2 six-door lockers share one.
            Assert.Equal(1, best.LockerDrawers);
            // Only the two locker items appear; the third is absent.
            Assert.Equal(new[] { a, b }, best.Items.Select(x => x.OppItemID).OrderBy(x => x).ToArray());
            Assert.All(best.Items, x => Assert.Equal(LockerSize.SixLocker, x.SizeType));
            // A needs 10 ÷ 3 rounded up to 4 six-door lockers and B needs 12 ÷ 6 = 2, which is 6
            // lockers, one drawer.
            Assert.Equal(new[] { 4, 2 }, best.Items.OrderBy(x => x.OppItemID).Select(x => x.LockersRequired).ToArray());
            Assert.Equal("1 x SixLocker (6 lockers)", best.SolutionDescription);
        }

        [Fact]
        public void NoSolutionWithoutLockerSizingRows()
        {
            int opp = db.Insert("INSERT INTO Opportunity (Name) VALUES ('No lockers')");
            // Only a Jumbo size, and a TwoLocker item with no weekly replenishment.
            NewItem(opp, 10, true, "Jumbo:5");
            NewItem(opp, 0, true, "TwoLocker:5");

            // Neither item yields a solution, and an opportunity id with no rows gives null as
            // well.
            Assert.Null(ProStockDrawerCalculation.GetDrawersForOpportunity(opp));
            Assert.Null(ProStockDrawerCalculation.GetDrawersForOpportunity(-1));
        }

        int NewMachine(int job, int slotSizeA, int binsA, int slotSizeB, int binsB)
        {
            // Machine in crib 7 whose drawers are numbered from 128.
            int machine = db.Insert("INSERT INTO Machine (JobID, MachineName, MachineType, CribNumber, StartingDrawerNo) VALUES (" + job + ", 'PS', 1, 7, 128)");
            // A holds 5 per bin, B holds 3, with bin counts and slot sizes as given.
            db.Insert(string.Format("INSERT INTO pItem (MachineID, ItemNumber, QtyPerBin, TotalBins, SlotSize, MIN, MAX, IssuePrice) VALUES ({0}, 'A', 5, {1}, {2}, 1, 5, 2.5)", machine, binsA, slotSizeA));
            db.Insert(string.Format("INSERT INTO pItem (MachineID, ItemNumber, QtyPerBin, TotalBins, SlotSize, MIN, MAX, IssuePrice) VALUES ({0}, 'B', 3, {1}, {2}, 0, 3, 1)", machine, binsB, slotSizeB));
            return machine;
        }

        [Fact]
        public void ProStockItemsAreLaidOutInDrawersAndStagedAsBins()
        {
            // A: 3 bins of 20 slots; B: 2 bins of 10 slots.
            int machineID = NewMachine(41, 20, 3, 10, 2);
            Machine machine = Machine.Get(machineID);

            machine.GetDrawers();
            // 3 x 20 + 2 x 10 = 80 slots: two drawers of 56, numbered from the starting drawer.
            Assert.Equal(new[] { 128, 129 }, machine.DrawerList.Select(d => d.drawerNo).ToArray());
            string results;
            // A takes slots 1 and 21 of 128, and its third bin takes slot 1 of 129. B's bins go to
            // slot 41 of 128 (41 to 50 fits in 56) and slot 21 of 129. The results text is shown
            // if the assert fails.
            Assert.True(machine.DoItemAssignments(out results), results);
            // A's third bin no longer fits in drawer 128 (40 of 56 used), B's first bin still does.
            Assert.Equal(new[] { "128-1", "128-21", "129-1", "128-41", "129-21" },
                machine.Placements.Select(p => p.DrawerNo + "-" + p.Slot).ToArray());

            machine.WritePendingRecords();
            // Written twice, yet the count below stays 5, so a second write adds no duplicates.
            machine.WritePendingRecords();
            Assert.Equal(5L, db.Scalar("SELECT COUNT(*) FROM pStation WHERE MachineID = " + machineID));
            // CribBin is crib, drawer and slot joined by dashes, with the crib as two digits;
            // 07-129-1 is A's third bin.
            Assert.Equal("A", db.Scalar("SELECT Item FROM pStation WHERE CribBin = '07-129-1'"));
            Assert.Equal((byte)1, machine.ProcessingStatus);
        }

        [Fact]
        public void ABinWiderThanEveryDrawerIsReported()
        {
            // A has one 60-slot bin and B has slot size 0.
            Machine machine = Machine.Get(NewMachine(42, 60, 1, 0, 1));
            machine.GetDrawers();
            // A drawer made narrower by hand leaves no room either.
            machine.DrawerList.ForEach(d => d.SlotCount = 50);

            string results;
            // Fails, reporting A's unfitting bin and B's missing slot size, and keeps no
            // placements at all.
            Assert.False(machine.DoItemAssignments(out results));
            Assert.Contains("Item A: 1 of 1 bins do not fit", results);
            Assert.Contains("Item B: no slot size", results);
            Assert.Empty(machine.Placements);
        }
    }
}
