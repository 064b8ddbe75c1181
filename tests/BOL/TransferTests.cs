/*
 * Tests moving stock between two bins of one item, done at once or kept as a pending transfer that
 * is later completed, initiated, reset or deleted. Builder creates the item with a source bin in
 * crib 31 and a target bin in crib 30, plus a TransferBuilder between them. A test either
 * completes that transfer at once or saves it as a pending row. Pending then fetches the item's
 * row from the Assistant's transfer list and sets its quantity. The test sets flags on that
 * request, hands it to a new TransferManager and saves it. The results are checked through bin
 * quantities and the TRANS and TRANSFERS tables.
 */
using ValviVik.CribMaster.BOL.Managers.SerialItemManager;
using System;
using System.Linq;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data;
using Xunit;

namespace ValviVik.Tests.BOL
{
    /// <summary>
    /// Transfers as the transfer screens do them: a transfer built and done at once or scheduled
    /// (transfer items), the pending transfers completed, initiated, reset or deleted (complete transfers).
    /// </summary>
    [Collection("CribMaster database")]
    public class TransferTests : IDisposable
    {
        /// <summary>
        /// A new session per test; Dispose ends it after each test.
        /// </summary>
        readonly BolSession _session = new BolSession();

        public void Dispose()
        {
            _session.Dispose();
        }

        /// <summary>
        /// Builder("BT1", 10, 1, 4) gives source bin 31-BT1 with 10, target bin 30-BT1 with 1, and
        /// a transfer of 4.
        /// </summary>
        static TransferBuilder Builder(string item, int fromQty, int toQty, int quantity)
        {
            BolStock.Item(item);
            BolStock.Bin("31-" + item, item, fromQty);
            BolStock.Bin("30-" + item, item, toQty);
            TransferBuilder builder = TransferBuilder.Create();
            builder.ItemNumber = item;
            builder.CribBinFrom = "31-" + item;
            builder.CribBinTo = "30-" + item;
            builder.Quantity = quantity;
            return builder;
        }

        /// <summary>The item's pending transfer, chosen at its full quantity (the list gives it unchosen).</summary>
        static TransferRequest Pending(string item)
        {
            // Single throws unless the item has exactly one pending transfer, so each test uses an
            // item of its own.
            TransferRequest request = new Assistant().GetTransferList().Single(t => t.ItemNumber == item);
            Assert.Equal(0, request.TsfQuantity);
            // The list returns the row with a transfer quantity of 0, so the full pending quantity
            // is chosen here.
            request.TsfQuantity = request.Quantity;
            return request;
        }

        [Fact]
        public void TransferNowMovesTheQuantityBetweenTheBins()
        {
            TransferBuilder builder = Builder("BT1", 10, 1, 4);
            Assert.True(builder.IsValid, builder.BrokenRulesCollection.ToString());
            Assert.True(builder.CanTransferNow);

            // CompleteOneTransfer carries out the request at once, without storing a pending row.
            TransferManager manager = TransferManager.CompleteOneTransfer(builder.CreateTransferRequest());

            TransferRequest done = manager.TransferList[0];
            Assert.True(done.IsFlagSet(TransferFlags.Completed), done.ErrorMessage + done.BrokenRulesCollection);
            // The source drops from 10 to 6 and the target rises from 1 to 5.
            Assert.Equal(6, BolStock.Quantity("31-BT1"));
            Assert.Equal(5, BolStock.Quantity("30-BT1"));
            // The TROUT row written on the source bin names the destination bin.
            Assert.Equal("30-BT1", BolStock.Value("SELECT OtherCribBin FROM TRANS WHERE TypeDescription = 'TROUT' AND CribBin = '31-BT1'"));
            Assert.Equal(0L, BolStock.Value("SELECT COUNT(*) FROM TRANSFERS WHERE ItemNumber = 'BT1'"));
        }

        [Fact]
        public void ScheduledTransferIsCompletedInParts()
        {
            // Saving the builder stores a pending transfer of 5 and exposes it as
            // LastCreatedTransfer.
            TransferBuilder builder = Builder("BT2", 10, 0, 5).Save();
            Assert.Equal(5, builder.LastCreatedTransfer.Quantity);

            TransferRequest request = Pending("BT2");
            request.Flags = TransferFlags.Complete;
            // Only 2 of the 5 are completed.
            request.TsfQuantity = 2;
            TransferManager manager = TransferManager.Create();
            Assert.True(manager.AddTransfer(request, true), request.ErrorMessage);
            // Save returns the manager that carries the completed count.
            manager = manager.Save();

            Assert.Equal(1, manager.CompletedTransferCount);
            // The source goes from 10 to 8 and the target from 0 to 2, leaving 5 - 2 = 3 pending.
            Assert.Equal(8, BolStock.Quantity("31-BT2"));
            Assert.Equal(2, BolStock.Quantity("30-BT2"));
            Assert.Equal(3, Pending("BT2").Quantity);
        }

        [Fact]
        public void InitiatedTransferIsInTransitUntilResetOrDeleted()
        {
            Builder("BT3", 10, 0, 4).Save();
            TransferRequest request = Pending("BT3");
            // Initiating takes the 4 out of the source, 10 to 6, without adding them to the
            // target.
            request.Flags = TransferFlags.Initiate;
            TransferManager manager = TransferManager.Create();
            manager.AddTransfer(request, true);
            manager.Save();
            Assert.Equal(6, BolStock.Quantity("31-BT3"));
            request = Pending("BT3");
            Assert.Equal(TransferRequest.TransferStatuses.Initiated, request.TransferStatus);
            // An initiated transfer cannot be deleted until it is reset.
            Assert.False(request.CanDelete());

            request.Flags = TransferFlags.Reset;
            manager = TransferManager.Create();
            manager.AddTransfer(request);
            // The reset puts the source back to 10 and writes a TRIN row of -4 that names the
            // destination.
            manager.Save(true);
            Assert.Equal(10, BolStock.Quantity("31-BT3"));
            Assert.Equal("-4 30-BT3", BolStock.Value("SELECT CONCAT(Quantity, ' ', OtherCribBin) FROM TRANS WHERE TypeDescription = 'TRIN' AND CribBin = '31-BT3'"));
            request = Pending("BT3");
            Assert.True(request.CanDelete());
            // The transfer is initiated a second time, so the delete below acts on a transfer in
            // transit.
            request.Flags = TransferFlags.Initiate;
            manager = TransferManager.Create();
            manager.AddTransfer(request, true);
            manager.Save();

            // Deleting returns the stock to the source. It writes a second TRIN row of -4, so the
            // rows sum to -8, and the pending row is removed.
            TransferDeleter.Create(Pending("BT3"), true, null).Save();
            Assert.Equal(10, BolStock.Quantity("31-BT3"));
            Assert.Equal(-8L, Convert.ToInt64(BolStock.Value("SELECT SUM(Quantity) FROM TRANS WHERE TypeDescription = 'TRIN' AND CribBin = '31-BT3'")));
            Assert.DoesNotContain(new Assistant().GetTransferList(), t => t.ItemNumber == "BT3");
        }

        [Fact]
        public void TransferWithoutStockItemOrDestinationIsRefused()
        {
            Builder("BT4", 10, 0, 4).Save();
            // The source bin is set to 1, below the pending 4.
            BolStock.Value("UPDATE STATION SET BinQuantity = 1 WHERE CribBin = '31-BT4'");
            TransferRequest request = Pending("BT4");
            request.Flags = TransferFlags.Complete;
            TransferManager manager = TransferManager.Create();
            Assert.False(manager.AddTransfer(request, true));
            Assert.Contains("Insufficient stock", request.ErrorMessage);

            TransferBuilder builder = TransferBuilder.Create();
            builder.ItemNumber = "NOSUCHITEM";
            Assert.Contains("An existing item number is required", builder.BrokenRulesCollection.ToString());
            builder.ItemNumber = "BT4";
            builder.CribBinFrom = "31-BT4";
            builder.CribBinTo = "31-BT4";
            // Naming the same bin as source and destination breaks a rule, and saving the invalid
            // builder throws.
            Assert.Contains("source and destination bins are the same", builder.BrokenRulesCollection.ToString());
            Assert.ThrowsAny<Exception>(() => builder.Save());
        }

        [Fact]
        public void TrackedTransferGoesInTransitThroughItsTrackingCrib()
        {
            Builder("BT5", 10, 0, 3).Save();
            TransferRequest request = Pending("BT5");
            // No completion flag is set, so any move comes from the tracking set below.
            request.Flags = TransferFlags.None;
            TransferManager manager = TransferManager.Create();
            Assert.True(manager.AddTransfer(request, true));
            // The tracker wraps the request already added to the manager, so changes made through
            // it are saved by manager.Save().
            TransferTracker tracker = TransferTracker.Create(manager.TransferList[0]);
            Assert.Contains("A tracking crib is required", tracker.BrokenRulesCollection.ToString());
            // A crib number that does not exist is refused by name; crib 32 is accepted.
            tracker.NewTrackingCrib = 99;
            Assert.Contains("Crib 99 does not exist", tracker.BrokenRulesCollection.ToString());
            tracker.NewTrackingCrib = 32;
            Assert.True(tracker.IsValid);

            // The override flag and the tracking crib are copied onto the request; the 0 applies
            // only when NewTrackingCrib is null.
            tracker.TransferRequest.Flags |= TransferFlags.TrackingOverride;
            tracker.TransferRequest.TrackingCrib = tracker.NewTrackingCrib ?? 0;
            manager.Save();

            // The 3 leave the source, 10 to 7, and the transfer stays initiated through crib 32.
            Assert.Equal(7, BolStock.Quantity("31-BT5"));
            request = Pending("BT5");
            Assert.Equal(TransferRequest.TransferStatuses.Initiated, request.TransferStatus);
            Assert.Equal(32, request.TrackingCrib);
        }

        [Fact]
        public void SerializedTransferMovesTheSerialsChosenForIt()
        {
            TransferBuilder builder = Builder("BT6", 2, 0, 2);
            INVENTRY item = INVENTRY.Get("BT6");
            // Builder created BT6 as a plain item; here it is turned into a serialized durable
            // item before its serials are made.
            item.ItemType = (short)ItemTypes.Durable;
            item.Serialized = 1;
            item.Save();
            MultipleSerialRecordCreator creator = MultipleSerialRecordCreator.Create("BT6");
            // The serials are created in the other crib, where the only bin of the item is the
            // source bin, which the Assert.Single call checks.
            creator.TargetCrib = Crib.Get(BolSession.OtherCribNo);
            creator.IsItemNumberUsedForSerialIdPrefix = true;
            creator.AddToSerialIdList(Assert.Single(creator.StationList), 2);
            creator.Save();
            builder.Save();

            TransferRequest request = Pending("BT6");
            SerialIDSelector selector = new SerialIDSelector();
            selector.TargetQuantity = request.Quantity;
            selector.ItemNumber = request.ItemNumber;
            selector.CribBin = request.CribBinFrom;
            // Entry 0 is added twice, and the check after the second add expects two serials
            // selected. The rule text reports both the target count and the number selected so
            // far.
            selector.Add(selector.SourceItemSerialList[0]);
            Assert.Contains("Select 2 serial ID(s); 1 selected", selector.BrokenRulesCollection.ToString());
            selector.Add(selector.SourceItemSerialList[0]);
            Assert.True(selector.IsValid);

            TransferManager manager = TransferManager.Create();
            Transfers source = request.GetTransfer();
            // While the source still holds more than one unit, the splitter moves one unit, tied
            // to one serial, into a new transfer and keeps the rest as the source. The last unit
            // uses the remaining source with its SerialId set. A quantity of 2 gives one split and
            // then one direct request.
            foreach (ItemSerial serial in selector.SelectedSerialIDList)
            {
                TransferRequest single;
                if (source.Quantity > 1)
                {
                    TransferSplitter splitter = TransferSplitter.AssignSerialID(source, request, serial.SerialID);
                    single = TransferRequest.Create(splitter.NewTransfer, TransferFlags.Complete);
                    source = splitter.SourceTransfer;
                }
                else
                {
                    single = TransferRequest.Create(source, TransferFlags.Complete);
                    single.SerialId = serial.SerialID;
                }
                // Each single-serial request moves exactly one unit.
                single.TsfQuantity = 1;
                Assert.True(manager.AddTransfer(single, true), single.ErrorMessage);
            }
            manager.Save();

            Assert.Equal(0, BolStock.Quantity("31-BT6"));
            Assert.Equal(2, BolStock.Quantity("30-BT6"));
            // Both serials end in the target bin with the same status.
            Assert.Equal(2L, BolStock.Value("SELECT COUNT(*) FROM ITEMSERIAL WHERE ItemNumber = 'BT6' AND CribBin = '30-BT6' AND Status = 1"));
        }

        [Fact]
        public void SurplusOfAnotherCribCoversAnOrderLineByATransfer()
        {
            // An order line of 9 for BT7 is saved through the purchase tests' helper.
            PurchaseTests.OrderLine("BT7", "BPV1", 9).Save();
            BolStock.Bin("31-BT7", "BT7", 10);
            // With 10 in the other crib's bin and an order point of 4, that bin has a surplus of
            // 6.
            BolStock.Value("UPDATE STATION SET OrderPoint = 4 WHERE CribBin = '31-BT7'");
            Purchaser all = Purchaser.Create(PurchaseActionType.Purchase);
            // The purchaser is narrowed to BT7's order line, so only that line is considered.
            Purchaser purchaser = all.ExtractSpecificList(all.EachOrderList.ToList(), x => x.ItemNumber == "BT7", null);

            PurchaseTransferGenerator generator = PurchaseTransferGenerator.AutoTransfers(purchaser, true);

            // A single transfer of 6 covers part of the line, leaving 9 - 6 = 3 to order.
            Assert.Equal(1, generator.TransferCount);
            Assert.Equal(3, Assert.Single(generator.Purchaser.EachOrderList).OrderQuantity);
            Assert.Equal(6, BolStock.Value("SELECT Quantity FROM TRANSFERS WHERE CribBinFrom = '31-BT7' AND CribBinTo = '30-BT7'"));
        }
    }
}
