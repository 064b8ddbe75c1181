/*
 * Runs bin jobs through the business layer against the shared CribMaster test database. Each test
 * stocks items and bins with BolStock, drives one business object (a satellite list, a purge, an
 * issue or a canceller), then checks the rows it wrote by SQL. The session field logs the clerk on
 * for each test, and Dispose gives back the previous security and crib. The collection attribute
 * keeps these tests from running alongside the other tests of that database.
 */
using System;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers.BinManager;
using ValviVik.CribMaster.BOL.Managers.IssueManager;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using Xunit;

namespace ValviVik.Tests.BOL
{
    /// <summary>
    /// Jobs on bins and their transactions: satellite bins restocked from their stock bin, a bin
    /// purged (crib bin screen), a transaction cancelled (transactions screen).
    /// </summary>
    [Collection("CribMaster database")]
    public class BinTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh session and its own
        /// logoff.
        /// </summary>
        readonly BolSession _session = new BolSession();

        public void Dispose()
        {
            _session.Dispose();
        }

        [Fact]
        public void SatelliteBinIsRestockedByATransferFromItsStockBin()
        {
            BolStock.Item("BB1");
            BolStock.Bin("30-BB1", "BB1", 10);
            BolStock.Bin("31-BB1", "BB1", 1);
            // This is a second satellite bin with no stock-from bin, used for the refusal at the
            // end.
            BolStock.Bin("31-BB1X", "BB1", 0);
            // Only 31-BB1 is tied to the stock bin, and its OrderNowQuantity of 5 becomes the
            // transfer quantity.
            BolStock.Value("UPDATE STATION SET StockFromCribBin = '30-BB1', Maximum = 6, OrderNowQuantity = 5 WHERE CribBin = '31-BB1'");
            // Sorted by CRIBBIN, "31-BB1" comes before "31-BB1X", so index 0 is the tied satellite
            // and index 1 is the untied one.
            StationForBuddiesList list = StationForBuddiesList.GetList("ITEM = 'BB1' AND CRIB = 31", "CRIBBIN");
            list.BeginEdit();
            StationForBuddies satellite = list[0];
            Assert.Equal(5, satellite.OrderNowQuantity);
            satellite.TsfQuantity = satellite.OrderNowQuantity;

            // ApplyEdit closes the edit level opened by BeginEdit before the list is saved.
            list.ApplyEdit();
            list.Save();

            Assert.Equal(5, BolStock.Value("SELECT Quantity FROM TRANSFERS WHERE CribBinFrom = '30-BB1' AND CribBinTo = '31-BB1'"));
            Assert.Equal((int)Transfers.TransferTypes.SatelliteStocking, BolStock.Value("SELECT TransferType FROM TRANSFERS WHERE CribBinTo = '31-BB1'"));

            // The list is reloaded so the second check starts from the saved state.
            list = StationForBuddiesList.GetList("ITEM = 'BB1' AND CRIB = 31", "CRIBBIN");
            list[1].TsfQuantity = 2;
            Assert.Contains("has no bin it is stocked from", list[1].BrokenRulesCollection.ToString());
            Assert.ThrowsAny<Exception>(() => list.Save());
        }

        [Fact]
        public void PurgedBinWritesItsStockOffAndGoes()
        {
            BolStock.Item("BB2");
            BolStock.Bin("30-BB2", "BB2", 3);
            BinPurgeObject purge = TransactionableObject<BinPurgeObject>.Create();
            purge.CribBin = "30-BB2";
            Assert.True(purge.IsValid);
            // A warning does not make the purge invalid; the test pins only the warning count.
            Assert.Equal(1, purge.BrokenRulesCollection.WarningCount);
            purge.ReasonCode = "DAMAGED";
            purge.BinOption = 1;

            purge.Save();

            Assert.Null(STATION.Get("30-BB2"));
            // The written-off quantity is the old bin quantity minus the new one, 3 minus 0. The
            // inventory tests show the same sign, where going from 5 to 8 gives -3.
            Assert.Equal(3, BolStock.Value("SELECT Quantity FROM TRANS WHERE TypeDescription = 'ADJUS' AND CribBin = '30-BB2'"));
        }

        [Fact]
        public void BinWithItemsOutOrUnknownIsNotPurged()
        {
            BolStock.Item("BB3", ItemTypes.Durable);
            BolSession.Employee("BOLEMP7", "pw", false);
            IssueManager issue = IssueManager.Create();
            issue.EmployeeID = "BOLEMP7";
            IssuePickList list = new IssuePickList();
            list.Manager = issue;
            list.AddBin(BolStock.Bin("30-BB3", "BB3", 2));
            // A durable issue leaves a checkout open, and that open checkout is what blocks the
            // purge below.
            Assert.True(issue.IssueSingleBin(list[0]).SingleBin.IsCommitted);

            BinPurgeObject purge = TransactionableObject<BinPurgeObject>.Create();
            purge.CribBin = "30-BB3";
            Assert.Contains("are checked out", purge.BrokenRulesCollection.ToString());
            Assert.ThrowsAny<Exception>(() => purge.Save());
            // The same purge object checks its rules again when its bin changes.
            purge.CribBin = "30-NOBIN";
            Assert.Contains("does not exist", purge.BrokenRulesCollection.ToString());
        }

        [Fact]
        public void CancelledIssueGoesBackIntoTheBinOnce()
        {
            BolStock.Item("BB4", ItemTypes.Durable);
            BolSession.Employee("BOLEMP7", "pw", false);
            IssueManager issue = IssueManager.Create();
            issue.EmployeeID = "BOLEMP7";
            IssuePickList list = new IssuePickList();
            list.Manager = issue;
            list.AddBin(BolStock.Bin("30-BB4", "BB4", 5)).Quantity = 2;
            Assert.True(issue.IssueSingleBin(list[0]).SingleBin.IsCommitted);
            TRANS issued = TRANS.GetFirst("TYPEDESCRIPTION='ISSUE' AND CRIBBIN={0}", string.Empty, "30-BB4");

            // The canceller gets a clone, so the issue loaded above stays unchanged for the second
            // canceller.
            TransactionCanceller canceller = TransactionCanceller.Create(issued.Clone());
            Assert.True(canceller.IsSavable);
            canceller.Save();

            // The bin goes from 5 to 3 after the issue of 2 and back to 5 after the cancel, which
            // also removes the checkout.
            Assert.Equal(5, BolStock.Quantity("30-BB4"));
            Assert.Equal(0L, BolStock.Value("SELECT COUNT(*) FROM CHECKOUT WHERE CribBin = '30-BB4'"));
            Assert.Contains("already cancelled", TransactionCanceller.Create(issued).BrokenRulesCollection.ToString());
            TRANS cancel = TRANS.GetFirst("TYPEDESCRIPTION='CANCL' AND CRIBBIN={0}", string.Empty, "30-BB4");
            // The CANCL row written by the cancel cannot itself be cancelled.
            Assert.Contains("Only issue, return, receipt and adjustment", TransactionCanceller.Create(cancel).BrokenRulesCollection.ToString());
        }
    }
}
