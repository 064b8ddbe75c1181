/*
 * Builds on the PurchaseTests helpers. Ordered saves and purchases a line from BPV1. When
 * inspection is wanted, it flags the PO line RequiresInspection and receives it, which sends the
 * stock to inspection instead of the bin. Receive loads the item's open line, either at inspection
 * or not, sets the received quantity and saves it through a selector. The selector is switched to
 * inspection mode for lines at inspection. Tests then pass or fail inspection, scrap part of a
 * line, or return received stock on a return PO, and check bin quantities, PO detail and
 * transaction rows.
 */
using System;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.Managers.Receiving;
using ValviVik.CribMaster.Data;
using ValviVik.Tests.CribMasterData;
using Xunit;

namespace ValviVik.Tests.BOL
{
    /// <summary>
    /// Receiving beyond the plain receipt: lines that go to inspection first and pass or fail it,
    /// part of a line scrapped at receipt, received stock returned to its supplier (purchasing).
    /// </summary>
    [Collection("CribMaster database")]
    public class ReceivingTests : IDisposable
    {
        readonly BolSession _session = new BolSession();

        public void Dispose()
        {
            _session.Dispose();
        }

        /// <summary>A purchased line of the item; with inspection it is received to inspection.</summary>
        static int Ordered(string item, int quantity, bool inspect)
        {
            PurchaseTests.OrderLine(item, "BPV1", quantity).Save();
            int poNumber = PurchaseTests.Purchase(item);
            if (inspect)
            {
                // The flag is set directly in PODETAIL after the purchase, so the receipt that
                // follows goes to inspection: the bin stays at 0 and the line gets a
                // ToInspectionDate.
                BolStock.Value("UPDATE PODETAIL SET RequiresInspection = 1 WHERE Item = '" + item + "'");
                Receive(item, quantity, false);
            }
            return poNumber;
        }

        static void Receive(string item, int quantity, bool atInspection)
        {
            ReceiveSelector selector = ReceiveSelector.Create();
            // A line at inspection must be received in inspection mode, and it is looked up with
            // the inspection filter to match.
            if (atInspection)
                selector.ReceiveMode = ReceiveSelector.Mode.Inspection;
            ReceiveOneItem line = PurchaseTests.Line(item, atInspection);
            line.RecdQuantity = quantity;
            selector.Add(line);
            selector.Save();
        }

        [Fact]
        public void LineGoesToInspectionAndIntoTheBinWhenItPasses()
        {
            Ordered("BR4", 3, true);
            Assert.Equal(0, BolStock.Quantity("30-BR4"));
            Assert.NotNull(PurchaseTests.Line("BR4", true).ToInspectionDate);

            // Receiving the inspection line again passes it, which puts the 3 into the bin and
            // sets Received on the PO line.
            Receive("BR4", 3, true);

            Assert.Equal(3, BolStock.Quantity("30-BR4"));
            Assert.NotEqual(DBNull.Value, BolStock.Value("SELECT Received FROM PODETAIL WHERE Item = 'BR4'"));
        }

        [Fact]
        public void FailedInspectionReturnsTheLineAndOrdersItsReturn()
        {
            Ordered("BR5", 2, true);
            ReceiveOneItem line = PurchaseTests.Line("BR5", true);
            FailOneItem fail = FailOneItem.Create(line, "DAMAGED");
            // Failing with a reason and AutoGenerateReturnPO set records a ReturnedDate and
            // creates a Return-type pending order. Nothing enters the bin.
            fail.AutoGenerateReturnPO = true;
            Assert.True(fail.IsValid, fail.BrokenRulesCollection.ToString());

            fail.Save();

            Assert.NotEqual(DBNull.Value, BolStock.Value("SELECT ReturnedDate FROM PODETAIL WHERE Item = 'BR5'"));
            Assert.Equal((int)PoType.Types.Return, BolStock.Value("SELECT Type FROM PENDINGORDER WHERE ItemNumber = 'BR5'"));
            Assert.Equal(0, BolStock.Quantity("30-BR5"));

            Ordered("BR6", 2, false);
            // A line received without inspection cannot be failed.
            Assert.Contains("is not at inspection", FailOneItem.Create(PurchaseTests.Line("BR6"), null).BrokenRulesCollection.ToString());
        }

        [Fact]
        public void ScrappedPartOfALineIsNotReceived()
        {
            Ordered("BR7", 5, false);
            ScrapOneItem scrap = ScrapOneItem.Create(PurchaseTests.Line("BR7").GetPODetail());
            scrap.ScrapQuantity = 6;
            // The scrap quantity must lie between 1 and the line's 5 open. Scrapping 2 leaves 3
            // open, puts nothing in the bin and writes an SCRPR transaction of 2.
            Assert.Contains("between 1 and 5", scrap.BrokenRulesCollection.ToString());
            scrap.ScrapQuantity = 2;
            scrap.TransReasonCode = "DAMAGED";

            scrap.Save();

            Assert.Equal(3, PurchaseTests.Line("BR7").Quantity);
            Assert.Equal(0, BolStock.Quantity("30-BR7"));
            Assert.Equal(2, BolStock.Value("SELECT Quantity FROM TRANS WHERE TypeDescription = 'SCRPR' AND CribBin = '30-BR7'"));
        }

        [Fact]
        public void ReceivedStockIsReturnedToItsSupplierOnAReturnOrder()
        {
            Ordered("BR8", 4, false);
            Receive("BR8", 4, false);
            int lineId = Convert.ToInt32(BolStock.Value("SELECT Id FROM PODETAIL WHERE Item = 'BR8'"));
            PO returnOrder = PO.Create();
            // The return order is made by hand under the fixed number 7001, as a Return-type PO of
            // the same supplier in Ordered status, before the return item can attach to it.
            returnOrder.PONumber = 7001;
            returnOrder.Vendor = "BPV1";
            returnOrder.Type = (int)PoType.Types.Return;
            returnOrder.POStatusNo = (short)POStatuses.Ordered;
            returnOrder.Save();
            ReturnOneItemExistingPO back = (ReturnOneItemExistingPO)ReturnOneItemExistingPO.Create(7001);
            back.PODetailID = lineId;
            back.ReturnQuantity = 5;
            // The return quantity is limited to the 4 received.
            Assert.Contains("between 1 and 4", back.BrokenRulesCollection.ToString());
            back.ReturnQuantity = 1;
            Assert.True(back.IsValid, back.BrokenRulesCollection.ToString());

            back.Save();

            // Returning 1 takes it out of the bin (4 - 1 = 3) and adds a line of -1 to PO 7001.
            Assert.Equal(3, BolStock.Quantity("30-BR8"));
            Assert.Equal(-1, BolStock.Value("SELECT Quantity FROM PODETAIL WHERE PONumber = 7001 AND Item = 'BR8'"));
        }
    }
}
