/*
 * Drives the purchasing managers the way the screens do and checks the rows they leave in the
 * database. OrderLine makes sure the supplier, item and 30- bin exist and builds an unsaved order
 * line. Purchase takes every pending line of one item through ExtractSpecificList,
 * PrePurchaseCheck and Save and returns the single new PO number. Line finds the one open receive
 * or inspection line of an item. Tests chain these helpers: save an order line, purchase it, then
 * receive it, move it to another supplier or take it back. Within this document every item code
 * belongs to a single test, and the collection attribute keeps these classes from running in
 * parallel with one another.
 */
using System;
using System.Linq;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.Managers.Receiving;
using ValviVik.CribMaster.Data;
using ValviVik.Tests.CribMasterData;
using Xunit;

namespace ValviVik.Tests.BOL
{
    /// <summary>
    /// Orders as the purchasing screens handle them: order lines reviewed and purchased into
    /// purchase orders (authorize purchase), lines received into their bins (receive items), an
    /// open line moved to another supplier and a received line taken back (purchasing).
    /// </summary>
    [Collection("CribMaster database")]
    public class PurchaseTests : IDisposable
    {
        readonly BolSession _session = new BolSession();

        public void Dispose()
        {
            _session.Dispose();
        }

        /// <summary>An order line of the item for its bin in crib 30, as the screen saves a new one.</summary>
        internal static EachOrderData OrderLine(string item, string vendor, int quantity)
        {
            // The supplier is created only when missing, because several tests and other classes
            // also use BPV1.
            if (VENDOR.Get(vendor) == null)
                EntityTests.NewVendor(vendor, "Supplier " + vendor);
            BolStock.Item(item);
            // The bin is always named 30- plus the item and starts with 0 on hand, so later bin
            // quantities equal the amounts received.
            BolStock.Bin("30-" + item, item, 0);
            EachOrderData line = EachOrderData.Create();
            line.ItemNumber = item;
            line.CribBin = "30-" + item;
            line.VendorNumber = vendor;
            line.OrderQuantity = quantity;
            line.SyncItemData();
            return line;
        }

        /// <summary>Purchases the order lines of the item as the screen does; the new order's number.</summary>
        internal static int Purchase(string item)
        {
            Purchaser all = Purchaser.Create(PurchaseActionType.Purchase);
            // Create loads every pending order line. The predicate keeps only this item's lines
            // with a positive quantity, so lines left by other tests are not purchased here.
            Purchaser purchaser = all.ExtractSpecificList(all.EachOrderList.ToList(), x => x.OrderQuantity > 0 && x.ItemNumber == item, null);
            purchaser.PrePurchaseCheck();
            // The broken rules text serves as the failure message, so a refused purchase shows its
            // reason.
            Assert.True(purchaser.IsValid, purchaser.BrokenRulesCollection.ToString());
            purchaser = purchaser.Save();
            Assert.All(purchaser.AVendorList, v => Assert.Null(v.ErrorMessage));
            // Each vendor group must save without an error message. Assert.Single fails unless
            // exactly one new PO came out of the item's lines.
            return Assert.Single(purchaser.NewPONumberList);
        }

        internal static ReceiveOneItem Line(string item, bool atInspection = false)
        {
            ReceiveSelector selector = ReceiveSelector.Create();
            // The receive or inspect filter is a condition string that is extended with the item.
            // Single fails if the item has no open line or more than one.
            return ReceiveOneItemList.GetList((atInspection ? selector.GetInspectFilter() : selector.GetReceiveFilter()) + " AND ITEM='" + item + "'").Single();
        }

        [Fact]
        public void ReviewedOrderLineIsPurchasedFromItsSupplier()
        {
            OrderLine("BP1", "BPV1", 6).Save();
            ReviewOrdersSelector review = new ReviewOrdersSelector(PurchaseActionType.Review);
            // Once saved, the line shows up in the review screen's pending orders with its
            // quantity of 6.
            Assert.Contains(review.PendingOrders, p => p.ItemNumber == "BP1" && p.Quantity == 6);

            int poNumber = Purchase("BP1");

            // After the purchase, the PO carries the line's supplier and the session clerk as
            // buyer, and the bin's OnOrder rises by the 6 ordered.
            Assert.Equal("BPV1", BolStock.Value("SELECT Vendor FROM PO WHERE PONumber = " + poNumber));
            Assert.Equal(BolSession.ClerkId, BolStock.Value("SELECT Buyer FROM PO WHERE PONumber = " + poNumber));
            Assert.Equal(6, BolStock.Value("SELECT Quantity FROM PODETAIL WHERE PONumber = " + poNumber + " AND Item = 'BP1'"));
            Assert.Equal(6, BolStock.Value("SELECT OnOrder FROM STATION WHERE CribBin = '30-BP1'"));
            // COUNT(*) comes back as a long, hence 0L. The pending order row is consumed by the
            // purchase.
            Assert.Equal(0L, BolStock.Value("SELECT COUNT(*) FROM PENDINGORDER WHERE ItemNumber = 'BP1'"));
        }

        [Fact]
        public void LineWithoutSupplierItemOrQuantityIsRefused()
        {
            EachOrderData line = OrderLine("BP2", "BPV1", 3);
            // Rules are re-evaluated on each property change: clearing the supplier breaks one
            // rule, and an unknown item breaks another.
            line.VendorNumber = null;
            Assert.Contains("A supplier is required", line.BrokenRulesCollection.ToString());
            line.ItemNumber = "NOSUCHITEM";
            Assert.Contains("An existing item is required", line.BrokenRulesCollection.ToString());

            Purchaser all = Purchaser.Create(PurchaseActionType.Purchase);
            // The predicate x => false extracts an empty list, and PrePurchaseCheck refuses an
            // empty list.
            Purchaser none = all.ExtractSpecificList(all.EachOrderList.ToList(), x => false, null);
            none.PrePurchaseCheck();
            Assert.Contains("No order line has a quantity", none.BrokenRulesCollection.ToString());
        }

        [Fact]
        public void ReceiptPutsStockInTheBinAndClosesTheOrderWhenAllIsIn()
        {
            OrderLine("BP3", "BPV1", 6).Save();
            int poNumber = Purchase("BP3");
            ReceiveSelector selector = ReceiveSelector.Create();
            ReceiveOneItem line = Line("BP3");
            line.RecdQuantity = 4;
            selector.Add(line);
            // Save returns the saved object, which replaces the variable. Receiving 4 of 6 adds 4
            // to the bin, writes a RECVE transaction and leaves 2 open, and the PO stays open.
            selector = selector.Save();

            Assert.Equal(4, BolStock.Quantity("30-BP3"));
            Assert.Equal(4, BolStock.Value("SELECT Quantity FROM TRANS WHERE TypeDescription = 'RECVE' AND CribBin = '30-BP3'"));
            Assert.Equal(2, Line("BP3").Quantity);
            Assert.NotEqual((short)POStatuses.Closed, BolStock.Value("SELECT POStatusNo FROM PO WHERE PONumber = " + poNumber));

            // A new selector and a freshly loaded line hold the remaining 2. Receiving them brings
            // the bin to 6 and closes the PO.
            selector = ReceiveSelector.Create();
            line = Line("BP3");
            line.RecdQuantity = 2;
            selector.Add(line);
            selector.Save();
            Assert.Equal(6, BolStock.Quantity("30-BP3"));
            Assert.Equal((short)POStatuses.Closed, BolStock.Value("SELECT POStatusNo FROM PO WHERE PONumber = " + poNumber));
        }

        [Fact]
        public void ReceiptIntoAnotherItemsBinOrOfLessThanNothingIsRefused()
        {
            OrderLine("BP4", "BPV1", 2).Save();
            Purchase("BP4");
            ReceiveOneItem line = Line("BP4");
            line.RecdQuantity = -1;
            // A negative received quantity is refused first. A valid quantity into a bin of
            // another item (BP4O) is refused next.
            Assert.Contains("cannot be negative", line.BrokenRulesCollection.ToString());
            line.RecdQuantity = 2;
            BolStock.Item("BP4O");
            line.CribBin = BolStock.Bin("30-BP4O", "BP4O", 0).CribBin;
            Assert.Contains("does not hold item 'BP4'", line.BrokenRulesCollection.ToString());
            ReceiveSelector selector = ReceiveSelector.Create();
            selector.Add(line);
            // A selector holding an invalid line is itself invalid.
            Assert.False(selector.IsValid);
        }

        [Fact]
        public void OpenLineMovesToAnotherSupplierAndReceivedLineIsTakenBack()
        {
            OrderLine("BP5", "BPV1", 3).Save();
            int poNumber = Purchase("BP5");
            // BolStock.Value returns an object, so the Id is converted to int.
            int lineId = Convert.ToInt32(BolStock.Value("SELECT Id FROM PODETAIL WHERE Item = 'BP5'"));
            EntityTests.NewVendor("BPV2", "Supplier BPV2");
            ChangePODetailSupplier change = ChangePODetailSupplier.Create(lineId);
            change.VendorNumber = "BPV2";
            change.CreateNewPO = true;
            // Moving the only open line to BPV2 with both flags set gives the line a new PO from
            // BPV2 and deletes the old PO.
            change.DeleteExistingPO = true;
            Assert.True(change.IsValid, change.BrokenRulesCollection.ToString());
            change.Save();
            Assert.Equal("BPV2", BolStock.Value("SELECT Vendor FROM PO WHERE PONumber = (SELECT PONumber FROM PODETAIL WHERE Id = " + lineId + ")"));
            Assert.Equal(0L, BolStock.Value("SELECT COUNT(*) FROM PO WHERE PONumber = " + poNumber));

            // A line that was never received cannot be taken back.
            Assert.Contains("is not received", UnReceiveOneItem.Create(PODETAIL.Get(lineId)).BrokenRulesCollection.ToString());
            ReceiveSelector selector = ReceiveSelector.Create();
            ReceiveOneItem line = Line("BP5");
            line.RecdQuantity = 3;
            selector.Add(line);
            selector.Save();
            Assert.Equal(3, BolStock.Quantity("30-BP5"));
            change = ChangePODetailSupplier.Create(lineId);
            // Once received, the line can no longer change supplier.
            Assert.Contains("already received", change.BrokenRulesCollection.ToString());

            UnReceiveOneItem back = UnReceiveOneItem.Create(PODETAIL.Get(lineId));
            Assert.True(back.IsValid, back.BrokenRulesCollection.ToString());
            // Taking the line back removes its 3 from the bin and sets Received to NULL, which
            // reads as DBNull.
            back.Save();
            Assert.Equal(0, BolStock.Quantity("30-BP5"));
            Assert.Equal(DBNull.Value, BolStock.Value("SELECT Received FROM PODETAIL WHERE Id = " + lineId));
        }

        [Fact]
        public void BinsBelowTheirMaximumAreFilledByOrderLinesOfTheirSupplier()
        {
            if (VENDOR.Get("BPV1") == null)
                EntityTests.NewVendor("BPV1", "Supplier BPV1");
            foreach (string item in new[] { "BP6", "BP7", "BP8" })
            {
                BolStock.Item(item);
                BolStock.Bin("32-" + item, item, item == "BP7" ? 10 : 3);
            }
            // All three crib 32 bins get a maximum of 10: BP6 and BP8 hold 3, and BP7 is already
            // at 10. Only BP6 gets an ALTVENDOR row and BPV1 as supplier. LAST_INSERT_ID links the
            // item to that new row.
            BolStock.Value("UPDATE STATION SET Maximum = 10 WHERE CribBin IN ('32-BP6', '32-BP7', '32-BP8');" +
                "INSERT INTO ALTVENDOR (ItemNumber, VendorNumber) VALUES ('BP6', 'BPV1');" +
                "UPDATE INVENTRY SET AltVendorNo = LAST_INSERT_ID(), VendorNumber = 'BPV1' WHERE ItemNumber = 'BP6'");
            // Bins already at their maximum are left out, so BP7 is absent. BP6's suggested
            // quantity is its maximum minus on hand: 10 - 3 = 7.
            FillCribToMax fill = (FillCribToMax)FillCribToMax.Create("S1", 32);

            Assert.DoesNotContain(fill.BinList, b => b.CribBin == "32-BP7");
            FillBin bin = fill.BinList.Single(b => b.CribBin == "32-BP6");
            Assert.Equal(7, bin.SuggestedQuantity);
            bin.DoFill();

            // DoFill writes a manual pending order for 7 addressed to BPV1.
            Assert.Equal(7, BolStock.Value("SELECT Quantity FROM PENDINGORDER WHERE CribBin = '32-BP6'"));
            Assert.Equal("BPV1", BolStock.Value("SELECT VendorNumber FROM PENDINGORDER WHERE CribBin = '32-BP6'"));
            Assert.Equal((byte)PendingOrderType.Types.Manual, BolStock.Value("SELECT PendingOrderType FROM PENDINGORDER WHERE CribBin = '32-BP6'"));
            // This test gives BP8 no supplier row, and filling it is expected to throw.
            Assert.ThrowsAny<Exception>(() => fill.BinList.Single(b => b.CribBin == "32-BP8").DoFill());
        }

        [Fact]
        public void PendingReworkOfABinIsSentToItsSupplierNotAmongTheItemsToOrder()
        {
            // A reworkable item (no reworked item of its own) of supplier BPV1, its bin with 4
            // pending rework; the bin's order need computed and saved as the crib bin screen does.
            if (VENDOR.Get("BPV1") == null)
                EntityTests.NewVendor("BPV1", "Supplier BPV1");
            BolStock.Item("BP9", ItemTypes.Reworkable);
            BolStock.Bin("30-BP9", "BP9", 0);
            BolStock.Value("INSERT INTO ALTVENDOR (ItemNumber, VendorNumber) VALUES ('BP9', 'BPV1');" +
                "UPDATE INVENTRY SET AltVendorNo = LAST_INSERT_ID(), VendorNumber = 'BPV1' WHERE ItemNumber = 'BP9';" +
                "UPDATE STATION SET PendingRework = 4 WHERE CribBin = '30-BP9'");
            STATION bin = STATION.Get("30-BP9");
            // The order need is computed and saved the way the crib bin screen saves it.
            bin.ComputeOrderNeed();
            bin.Save();

            // Pending rework does not appear among the ordinary purchase lines, only in the
            // PendingRework list.
            Assert.DoesNotContain(Purchaser.Create(PurchaseActionType.Purchase).EachOrderList, d => d.ItemNumber == "BP9");
            Purchaser all = Purchaser.Create(PurchaseActionType.PendingRework);
            EachOrderData rework = Assert.Single(all.EachOrderList, d => d.ItemNumber == "BP9");
            // Copying OriginalQuantity into OrderQuantity gives the line the positive quantity
            // that the extract predicate requires.
            rework.OrderQuantity = rework.OriginalQuantity;
            Purchaser purchaser = all.ExtractSpecificList(all.EachOrderList.ToList(), x => x.OrderQuantity > 0, null);
            purchaser.PrePurchaseCheck();
            purchaser = purchaser.Save();

            int poNumber = Assert.Single(purchaser.NewPONumberList);
            Assert.Equal(4, BolStock.Value("SELECT Quantity FROM PODETAIL WHERE PONumber = " + poNumber + " AND Item = 'BP9'"));
            // The bin's 4 moves from PendingRework to OnOrder. CONCAT checks both columns in one
            // query as "0 4".
            Assert.Equal("0 4", BolStock.Value("SELECT CONCAT(PendingRework, ' ', OnOrder) FROM STATION WHERE CribBin = '30-BP9'"));
            Assert.Equal(0L, BolStock.Value("SELECT COUNT(*) FROM PENDINGORDER WHERE ItemNumber = 'BP9'"));
        }
    }
}
