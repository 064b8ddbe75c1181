/*
 * Tests stock transactions against the shared test database. Each test sets up items, bins and
 * transaction types through Stock, drives TRANS, Transfers, StationHistory, STATION or
 * TransReceipt objects, and reads the resulting rows back with CribMasterDatabase.Scalar. A bin is
 * named by its crib and bin code joined with a dash, so 10-S01 is bin S01 of crib 10. MergeUsage
 * wraps a STATION call that needs a TransactionContext in a TransactionalCommand, so a test can
 * run it with Execute.
 */
using System;
using Csla;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>
    /// Issues, returns, transfers and receipts as far as 003's own classes carry them (the stock
    /// managers that move bin quantities are the business layer's): the TRANS, CHECKOUT,
    /// TRANSFERS, STATIONHISTORY and TRANSRECEIPT rows they write.
    /// </summary>
    [Collection("CribMaster database")]
    public class StockTests
    {
        /// <summary>Merges the usage of a bin into the next bin of the item (on the server, in a transaction).</summary>
        [Serializable]
        public class MergeUsage : TransactionalCommand<MergeUsage, string>
        {
            protected override void Execute(TransactionContext context)
            {
                // _arg is the source bin, and its usage moves to 10-S06, the bin the test creates
                // for this purpose.
                STATION.Get(_arg).TransferUsage(context, "10-S06", true);
            }
        }

        [Fact]
        public void IssueWritesATransactionOfTheBin()
        {
            Stock.Item("ST1");
            STATION bin = Stock.Bin(10, "S01", "ST1");

            Stock.TransType("ISSUE");
            TRANS issue = TRANS.Create(bin, "ISSUE");
            issue.Quantity = 2;
            issue.IssuedTo = "EMP1";
            issue = issue.Save();

            // The bin alone gives the row its CribBin 10-S01 and Item ST1; the test never sets
            // them on the transaction.
            Assert.Equal("10-S01", CribMasterDatabase.Scalar("SELECT CribBin FROM TRANS WHERE Transnumber = " + issue.Transnumber));
            Assert.Equal("ST1", CribMasterDatabase.Scalar("SELECT Item FROM TRANS WHERE Transnumber = " + issue.Transnumber));
            // Crib and Station come out as the number 10 (a short) and the text "10" for a
            // transaction in bin 10-S01.
            Assert.Equal((short)10, issue.Crib);
            Assert.Equal("10", issue.Station);
        }

        [Fact]
        public void ClearedCribLeavesTheCribBinAndIsReportedMissing()
        {
            Stock.Item("ST9");
            TRANS issue = TRANS.Create(Stock.Bin(10, "S09", "ST9"), "ISSUE");

            // Crib's setter is internal to the product.
            typeof(TRANS).GetProperty("Crib").SetValue(issue, null);
            Assert.Equal("10-S09", issue.CribBin);
            Assert.Contains(issue.BrokenRulesCollection, r => r.Property == "Crib");
        }

        [Fact]
        public void CorrectedTransactionKeepsTheOriginalAsXtran()
        {
            Stock.Item("ST2");
            Stock.TransType("ISSUE");
            Stock.TransType("XTRAN");
            TRANS issue = TRANS.Create(Stock.Bin(10, "S02", "ST2"), "ISSUE");
            issue.Quantity = 3;
            issue = issue.Save();

            // On the client, changing a saved quantity warns that the original is kept.
            issue.Quantity = 1;
            // The warning is counted apart from errors, so the object stays valid and can still be
            // saved.
            Assert.True(issue.IsValid);
            Assert.Equal(1, issue.BrokenRulesCollection.WarningCount);
            // Correcting the quantity from 3 to 1 updates the row in place and keeps the old
            // quantity 3 as an XTRAN row whose BatchId is the corrected Transnumber.
            issue.Save();

            Assert.Equal(1, CribMasterDatabase.Scalar("SELECT Quantity FROM TRANS WHERE Transnumber = " + issue.Transnumber));
            Assert.Equal(3, CribMasterDatabase.Scalar("SELECT Quantity FROM TRANS WHERE TypeDescription = 'XTRAN' AND BatchId = " + issue.Transnumber));
        }

        [Fact]
        public void CorrectedQuantityKeepsTheUnitPriceAndScalesTheCost()
        {
            Stock.Item("ST7");
            Stock.TransType("ISSUE");
            Stock.TransType("XTRAN");
            TRANS issue = TRANS.Create(Stock.Bin(10, "S07", "ST7"), "ISSUE");
            issue.Quantity = 3;
            issue = issue.Save();
            // The cost is set directly in the table, so the fetch below reads a cost of 7.5 for
            // three units.
            CribMasterDatabase.Scalar("UPDATE TRANS SET Cost = 7.5 WHERE Transnumber = " + issue.Transnumber);

            issue = TRANS.Get(issue.Transnumber);
            issue.Quantity = 1;
            // The unit price is the cost divided by the quantity, 7.5 / 3 = 2.5, and it stays
            // fixed while the quantity changes.
            Assert.Equal(2.5m, issue.OriginalPrice);
            issue.Save();

            // The new cost is 2.5 × 1 = 2.5, while the XTRAN copy keeps the original 7.5.
            Assert.Equal(2.5m, CribMasterDatabase.Scalar("SELECT Cost FROM TRANS WHERE Transnumber = " + issue.Transnumber));
            Assert.Equal(7.5m, CribMasterDatabase.Scalar("SELECT Cost FROM TRANS WHERE TypeDescription = 'XTRAN' AND BatchId = " + issue.Transnumber));
        }

        [Fact]
        public void FifoPricedBinIsRefusedWhileFifoIsOff()
        {
            Stock.Item("ST8");
            STATION bin = Stock.Bin(10, "S08", "ST8");
            Assert.True(bin.IsValid);

            // The same bin turns invalid once it is priced FIFO while FIFO is off.
            bin.PriceType = (short)PriceTypes.FIFO;
            Assert.False(bin.IsValid);
        }

        [Fact]
        public void BackDatedReturnRaisesTheLaterBinQuantities()
        {
            DateTime today = DateTime.Today;
            // Two earlier issues of 2 from 10-S07, two days and one day back, recorded with Binqty
            // 10 and 8.
            CribMasterDatabase.Scalar(string.Format(
                "INSERT INTO TRANS (CribBin, Item, TypeDescription, Transdate, Binqty, Quantity) VALUES " +
                "('10-S07', 'ST7', 'ISSUE', '{0:yyyy-MM-dd}', 10, 2), ('10-S07', 'ST7', 'ISSUE', '{1:yyyy-MM-dd}', 8, 2)",
                today.AddDays(-2), today.AddDays(-1)));
            // SyncBatchTrans lets the call rewrite the later TRANS rows; it is switched off again
            // in finally because settings are shared across tests.
            GlobalSettingsCache.Write("Options", "SyncBatchTrans", true);
            try
            {
                int? transBinQty = null;
                int stationQty = 8;
                // Puts 3 units back into the bin as of three days ago. Station quantity 8 becomes
                // 11, each later row's Binqty rises by 3 (10 to 13, 8 to 11), and transBinQty is
                // set to 15.
                TRANS.GetStationAndTransBinQty(today.AddDays(-3), "10-S07", ref transBinQty, ref stationQty, -3);

                Assert.Equal(11, stationQty);
                Assert.Equal(15, transBinQty);
                Assert.Equal("13,11", CribMasterDatabase.Scalar("SELECT GROUP_CONCAT(Binqty ORDER BY Transdate) FROM TRANS WHERE CribBin = '10-S07'"));
            }
            finally
            {
                GlobalSettingsCache.Write("Options", "SyncBatchTrans", false);
            }
        }

        [Fact]
        public void TransferIsInitiatedAndCountedForItsTargetBin()
        {
            Stock.Item("ST4");
            Stock.Bin(10, "S04", "ST4");
            Stock.Bin(12, "S04", "ST4");

            Transfers transfer = Transfers.Create();
            transfer.ItemNumber = "ST4";
            transfer.CribBinFrom = "10-S04";
            transfer.CribBinTo = "12-S04";
            transfer.Quantity = 4;
            // Saving fills CribFrom 10 and CribTo 12 from the crib parts of the two bins.
            transfer = transfer.Save();
            Assert.Equal((short)12, transfer.CribTo);
            Assert.Equal((short)10, transfer.CribFrom);
            // The transfer is counted as pending for crib 12, its target.
            Assert.Equal(1, Transfers.CountPendingTransfers(12));

            int quantity;
            // Returns the number of transfers into 12-S04 and, through out, their quantity, here
            // the 4 of the single transfer.
            Assert.Equal(1, Transfers.CountTransfersToCribBin("12-S04", out quantity));
            Assert.Equal(4, quantity);
        }

        [Fact]
        public void BinUsageMovesToTheBinItIsMergedInto()
        {
            Stock.Item("ST5");
            STATION from = Stock.Bin(10, "S05", "ST5");
            Stock.Bin(10, "S06", "ST5");
            StationHistory history = StationHistory.Create();
            history.CribBin = "10-S05";
            history.Prev1 = 7;
            // Before the merge, 10-S05 has usage 7 in Prev1.
            history.Save();

            // The merge runs through the command so that TransferUsage receives a transaction
            // context.
            MergeUsage.Execute("10-S05");

            // The usage has moved: 10-S06 now shows 7, and the source's Prev1 is cleared to null.
            Assert.Equal(7, StationHistory.Get("10-S06").Prev1);
            Assert.Null(StationHistory.Get("10-S05").Prev1);
        }

        [Fact]
        public void ReceiptToBeSentQueuesItsReportRequest()
        {
            // BINARYIMAGE is shared with other tests, so the count is taken first, and the save
            // must add exactly one row to it.
            long queued = Convert.ToInt64(CribMasterDatabase.Scalar("SELECT COUNT(*) FROM BINARYIMAGE"));
            TransReceipt receipt = TransReceipt.Create();
            receipt.RecipientName = "Jane";
            receipt.EmailAddress = "jane@example.com";
            receipt.TransactionDate = DateTime.Now;
            receipt.PostDate = DateTime.Now;
            receipt.Total = 12.5m;
            receipt.AutoSend = true;
            // Saving with AutoSend set queues one report request and returns the receipt with
            // AutoSend cleared.
            receipt = receipt.Save();

            Assert.Equal(queued + 1, Convert.ToInt64(CribMasterDatabase.Scalar("SELECT COUNT(*) FROM BINARYIMAGE")));
            Assert.False(receipt.AutoSend);
        }

        [Fact]
        public void BinWithoutAnItemOrKeyComputesNoOrderNeed()
        {
            System.Text.StringBuilder message = new System.Text.StringBuilder();
            STATION bin = STATION.Create();
            // With no CribBin, no order need is computed; ComputeOrderNeed writes the reason into
            // the builder instead.
            bin.CribBin = null;
            bin.ComputeOrderNeed(message);
            Assert.Equal("This Bin has no Item Number", message.ToString());
        }
    }
}
