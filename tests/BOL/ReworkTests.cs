/*
 * Items sets up a reworkable item BW1 whose reworked item is BW1R, each with a crib 30 bin. It
 * returns early once BW1R exists, so later tests reuse that stock. ItemToRework takes stock out of
 * a bin and adds it to the pending rework of a bin of the reworked item, writing a REWRK
 * transaction. PendingToBin then moves pending rework into that bin's stock.
 */
using System;
using ValviVik.CribMaster.BOL.Managers.Rework;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using Xunit;

namespace ValviVik.Tests.BOL
{
    /// <summary>Stock sent to rework and reworked stock put back, as the bin rework screen does it.</summary>
    [Collection("CribMaster database")]
    public class ReworkTests : IDisposable
    {
        readonly BolSession _session = new BolSession();

        public void Dispose()
        {
            _session.Dispose();
        }

        /// <summary>Item BW1 (reworked into BW1R) with 4 in its bin, and an empty bin of BW1R.</summary>
        static void Items()
        {
            if (INVENTRY.Get("BW1R") != null)
                return;
            BolStock.Item("BW1R", ItemTypes.Reworkable);
            INVENTRY item = BolStock.Item("BW1", ItemTypes.Reworkable);
            item.ReworkedItemNumber = "BW1R";
            item.Save();
            BolStock.Bin("30-BW1", "BW1", 4);
            BolStock.Bin("30-BW1R", "BW1R", 0);
        }

        [Fact]
        public void StockGoesToReworkAndComesBackIntoItsBin()
        {
            Items();
            ItemToRework rework = TransactionableObject<ItemToRework>.Create();
            rework.CribBin = "30-BW1";
            rework.Quantity = 3;
            rework.ReworkCribBin = "30-BW1R";
            Assert.True(rework.IsValid, rework.BrokenRulesCollection.ToString());
            // Sending 3 of the 4 leaves 1 in 30-BW1 and puts 3 on 30-BW1R as pending rework, not
            // as stock.
            rework.Save();

            Assert.Equal(1, BolStock.Quantity("30-BW1"));
            Assert.Equal(3, BolStock.Value("SELECT PendingRework FROM STATION WHERE CribBin = '30-BW1R'"));
            Assert.Equal("30-BW1R", BolStock.Value("SELECT OtherCribBin FROM TRANS WHERE TypeDescription = 'REWRK' AND CribBin = '30-BW1'"));

            PendingToBin back = PendingToBin.Create();
            back.CribBin = "30-BW1R";
            // PendingToBin defaults its quantity to the bin's whole pending rework, here 3.
            // Bringing back 2 leaves 1 pending.
            Assert.Equal(3, back.Quantity);
            back.Quantity = 2;
            back.Save();

            Assert.Equal(2, BolStock.Quantity("30-BW1R"));
            Assert.Equal(1, BolStock.Value("SELECT PendingRework FROM STATION WHERE CribBin = '30-BW1R'"));
        }

        [Fact]
        public void ReworkBeyondTheBinIntoAnotherItemOrBackBeyondThePendingIsRefused()
        {
            Items();
            ItemToRework rework = TransactionableObject<ItemToRework>.Create();
            rework.CribBin = "30-BW1";
            rework.Quantity = 9;
            // The quantity may not exceed the 4 on hand, and the rework bin must hold the reworked
            // item. A bin of BW1R cannot be reworked, because BW1R has no reworked item itself.
            Assert.Contains("The quantity must be between 1 and", rework.BrokenRulesCollection.ToString());
            rework.ReworkCribBin = "30-BW1";
            Assert.Contains("A bin of reworked item 'BW1R' is required", rework.BrokenRulesCollection.ToString());
            rework.CribBin = "30-BW1R";
            Assert.Contains("has no reworked item", rework.BrokenRulesCollection.ToString());

            PendingToBin back = PendingToBin.Create();
            back.CribBin = "30-BW1";
            // BW1's own bin has no pending rework, so nothing can come back and Save throws.
            Assert.Contains("has 0 pending rework", back.BrokenRulesCollection.ToString());
            Assert.ThrowsAny<Exception>(() => back.Save());
        }
    }
}
