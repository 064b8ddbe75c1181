/*
 * Tests stock counts and quantity changes through the business layer. It covers a changer hung on
 * its bin, count sheets turned into bin quantities by a batch command, a cycle-count scheduler for
 * crib 32, and an empty-bin validator. Each test stocks its own items and bins under a fresh
 * BolSession and reads the outcome back by SQL. In every check here, the transaction quantity is
 * the old bin quantity minus the new one.
 */
using System;
using System.Collections.Generic;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using Xunit;

namespace ValviVik.Tests.BOL
{
    /// <summary>
    /// A bin's quantity changed from the crib bin screen (the changer saved with its bin), counted
    /// bins changed from their count sheet, and bins scheduled for counting (cycle counting).
    /// </summary>
    [Collection("CribMaster database")]
    public class InventoryTests : IDisposable
    {
        readonly BolSession _session = new BolSession();

        public void Dispose()
        {
            _session.Dispose();
        }

        [Fact]
        public void BinQuantityIsChangedWithItsBin()
        {
            BolStock.Item("BQ1");
            STATION bin = BolStock.Bin("30-BQ1", "BQ1", 5);
            BinQuantityChanger changer = BinQuantityChanger.Create(bin);
            // The changer is attached before the change, so saving the bin saves the changer with
            // it.
            bin.BinQuantityChanger = changer;
            changer.NewBinQuantity = 8;
            changer.ReasonCode = "FOUND";

            bin.Save();

            Assert.Equal(8, BolStock.Quantity("30-BQ1"));
            // The quantity is 5 minus 8, and Binqty below holds the new quantity of 8.
            Assert.Equal(-3, BolStock.Value("SELECT Quantity FROM TRANS WHERE TypeDescription = 'ADJUS' AND CribBin = '30-BQ1'"));
            Assert.Equal(8, BolStock.Value("SELECT Binqty FROM TRANS WHERE TypeDescription = 'ADJUS' AND CribBin = '30-BQ1'"));
        }

        [Fact]
        public void NegativeQuantityOrMissingReasonIsRefused()
        {
            BolStock.Item("BQ2");
            STATION bin = BolStock.Bin("30-BQ2", "BQ2", 5);
            BinQuantityChanger changer = BinQuantityChanger.Create(bin);
            bin.BinQuantityChanger = changer;
            changer.NewBinQuantity = -1;
            // The changer's broken rule makes the bin itself invalid, and the failed save leaves
            // the stored 5 in place.
            Assert.False(bin.IsValid);
            Assert.Contains("cannot be negative", changer.BrokenRulesCollection.ToString());
            Assert.ThrowsAny<Exception>(() => bin.Save());
            Assert.Equal(5, BolStock.Quantity("30-BQ2"));

            // Every later test reads this global setting, so it is set back in finally even when
            // the assertion fails.
            GlobalSettingsCache.Write("Options", "AdjustReasonRequired", true);
            try
            {
                // Setting the quantity runs the rules again, now with a reason required, and
                // ReasonCode was never set on this changer.
                changer.NewBinQuantity = 4;
                Assert.Contains("reason code is required", changer.BrokenRulesCollection.ToString());
            }
            finally
            {
                GlobalSettingsCache.Write("Options", "AdjustReasonRequired", false);
            }
        }

        [Fact]
        public void CountedBinsTakeTheirCountAndCloseTheCountSheet()
        {
            BolStock.Item("BQ3");
            STATION bin = BolStock.Bin("30-BQ3", "BQ3", 5);
            ItemInventory sheet = ItemInventory.Create(bin);
            sheet.BinCount = 7;
            sheet.DateCounted = DateTime.Now;
            sheet.Save();

            // One known bin and one unknown bin are passed: Result counts the single bin changed,
            // and BrokenRules names the unknown bin.
            CMExecutionStatus status = BinQuantityChanger.YesChangeBinQtyCommand(new List<string> { "30-BQ3", "30-NOBIN" }, SiteHelper.GetCurrent(), null, true);

            Assert.Equal(1, status.Result);
            Assert.Equal("1", status.CompletionStatus);
            Assert.Contains("30-NOBIN", status.BrokenRules);
            Assert.Equal(7, BolStock.Quantity("30-BQ3"));
            // The quantity is 5 minus the counted 7.
            Assert.Equal(-2, BolStock.Value("SELECT Quantity FROM TRANS WHERE TypeDescription = 'COUNT' AND CribBin = '30-BQ3'"));
            // Besides the new quantity, the sheet is marked reconciled and the bin gets its
            // last-count date.
            Assert.NotNull(BolStock.Value("SELECT DateReconciled FROM ITEMINVENTORY WHERE CribBin = '30-BQ3'"));
            Assert.NotNull(BolStock.Value("SELECT DateLastCount FROM STATION WHERE CribBin = '30-BQ3'"));
        }

        [Fact]
        public void SchedulerSchedulesTheBinsOfAClassDueThisCycle()
        {
            const short crib = 32;
            // INSERT IGNORE lets the class already exist from an earlier run.
            BolStock.Value("INSERT IGNORE INTO CYCLECOUNTCLASS (CycleCountClassNo, CycleCountClassID) VALUES (7, 'C')");
            CycleCountSettings settings = CycleCountSettings.Create();
            settings.Crib = crib;
            settings.CycleCountClassNo = 7;
            settings.CycleDuration = 3;
            settings.CycleEndDay = 15;
            settings.SubCycleType = (byte)CycleCountSettings.SubCycleLength.Weekly;
            settings.Save();
            foreach (string number in new[] { "BQ4", "BQ5", "BQ6" })
            {
                INVENTRY item = BolStock.Item(number);
                item.CycleCountClassNo = 7;
                item.Save();
                BolStock.Bin("32-" + number, number, 1);
            }

            BinScheduler scheduler = BinScheduler.Create(crib, true);
            // The three bins BQ4 to BQ6 are the bins of class 7 in crib 32 that the scheduler
            // counts.
            Assert.Equal(3, scheduler.TotalBins);
            scheduler.BinsToSched = 4;
            // Asking for more bins than exist is refused, and the message gives the available
            // count.
            Assert.Contains("Only 3 bin(s)", scheduler.BrokenRulesCollection.ToString());
            scheduler.BinsToSched = 2;
            scheduler.Save();

            // Scheduled bins show up as count sheets with no reconcile date.
            Assert.Equal(2L, BolStock.Value("SELECT COUNT(*) FROM ITEMINVENTORY WHERE Crib = 32 AND ItemNumber LIKE 'BQ%' AND DateReconciled IS NULL"));
            scheduler = BinScheduler.Create(crib, true);
            // A fresh scheduler sees the 2 bins already scheduled, and CountBins.All then
            // schedules the third.
            Assert.Equal(2, scheduler.SchedBins);
            scheduler.Save(BinScheduler.CountBins.All);
            Assert.Equal(3L, BolStock.Value("SELECT COUNT(*) FROM ITEMINVENTORY WHERE Crib = 32 AND ItemNumber LIKE 'BQ%' AND DateReconciled IS NULL"));

            InventoryManager.ResetDate(crib);
            // ResetDate writes today's date as the crib's override cycle start.
            Assert.Equal(DateTime.Today, BolStock.Value("SELECT OvrCycleStartDate FROM CYCLECOUNTSETTINGS WHERE Crib = 32"));
        }

        [Fact]
        public void BinFoundEmptyIsCountedAtWhatWasVerified()
        {
            BolStock.Item("BQ7");
            BolStock.Bin("30-BQ7", "BQ7", 2);

            BinCountValidator.Create("30-BQ7", 0).Save();

            Assert.Equal(0, BolStock.Quantity("30-BQ7"));
            // The quantity is 2 minus the 0 that was verified.
            Assert.Equal(2, BolStock.Value("SELECT Quantity FROM TRANS WHERE TypeDescription = 'COUNT' AND CribBin = '30-BQ7'"));
            // An unknown bin already fails in Create, before any save.
            Assert.Throws<ArgumentException>(() => BinCountValidator.Create("30-NOBIN", 0));
        }
    }
}
