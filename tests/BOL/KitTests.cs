/*
 * Tests kits through the business layer. A shared setup makes kit BK and its component bins once.
 * An assembler or disassembler computes and saves a batch of transfers, and AutoComplete then
 * loads that batch by its id and saves it to move the component stock. A bill of materials for an
 * inspected kit generates a batch of its own, and quantities after each step are read back by SQL.
 */
using System;
using System.Linq;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.Managers.KitManager;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using Xunit;

namespace ValviVik.Tests.BOL
{
    /// <summary>
    /// Kits as the kit screen builds them: the components transferred into the kit bin in one batch,
    /// the batch completed automatically, kits taken apart again.
    /// </summary>
    [Collection("CribMaster database")]
    public class KitTests : IDisposable
    {
        readonly BolSession _session = new BolSession();

        public void Dispose()
        {
            _session.Dispose();
        }

        /// <summary>Kit BK (2 of BKC1, 1 of BKC2) with an empty kit bin and stocked component bins.</summary>
        static void Kit()
        {
            // Once the kit bin exists nothing is redone, so the bins keep whatever quantities
            // earlier tests left.
            if (STATION.Get("30-BK") != null)
                return;
            BolStock.Item("BKC1");
            BolStock.Item("BKC2");
            INVENTRY kit = BolStock.Item("BK", ItemTypes.Kit);
            kit.AddItemToKit("BKC1", 2);
            kit.AddItemToKit("BKC2", 1);
            kit.Save();
            // The kit bin starts empty, and the component bins hold 5 of BKC1 and 3 of BKC2.
            BolStock.Bin("30-BK", "BK", 0);
            BolStock.Bin("30-BKC1", "BKC1", 5);
            BolStock.Bin("30-BKC2", "BKC2", 3);
        }

        static KitAssembler Assembler(int quantity)
        {
            KitAssembler assembler = TransactionableObject<KitAssembler>.Create();
            assembler.ItemNumber = "BK";
            assembler.CribBin = "30-BK";
            assembler.Quantity = quantity;
            // This is called last, after the item, bin and quantity are set.
            assembler.PrepareForAssembly();
            return assembler;
        }

        static void AutoComplete(AutoAssembler batch)
        {
            // The batch's transfers are loaded by batch id, and a failed validity check shows the
            // broken rules of each transfer.
            TransferManager manager = TransferManager.CreateForAutoComplete("TRANSFERBATCHID={0}", batch.AutoSelectSerialId, batch.TransferBatchId);
            Assert.True(manager.IsValid, string.Join(";", manager.TransferList.Select(t => t.BrokenRulesCollection.ToString())));
            manager.Save();
        }

        [Fact]
        public void KitsAreAssembledFromTheirComponentsAndTakenApart()
        {
            Kit();
            KitAssembler assembler = Assembler(2);
            // Two kits need 4 of BKC1 and 2 of BKC2, which gives one transfer per component.
            assembler.ComputeTransfers();
            Assert.True(assembler.IsValid, assembler.BrokenRulesCollection.ToString());
            assembler = assembler.Save();
            Assert.Equal(2, assembler.TransferList.Count);

            AutoComplete((AutoAssembler)AutoAssembler.Create(assembler));

            // The kit bin goes from 0 to 2, BKC1 from 5 to 1, and BKC2 from 3 to 1.
            Assert.Equal(2, BolStock.Quantity("30-BK"));
            Assert.Equal(1, BolStock.Quantity("30-BKC1"));
            Assert.Equal(1, BolStock.Quantity("30-BKC2"));
            // The TRIN row for the kit records 0 minus 2.
            Assert.Equal(-2, Convert.ToInt32(BolStock.Value("SELECT Quantity FROM TRANS WHERE TypeDescription = 'TRIN' AND CribBin = '30-BK' AND Item = 'BK'")));

            KitDisassembler disassembler = TransactionableObject<KitDisassembler>.Create();
            disassembler.CribBin = "30-BK";
            disassembler.Quantity = 1;
            disassembler.PrepareForDisassembly();
            disassembler.ComputeTransfers();
            disassembler = disassembler.Save();
            // Saving the disassembler already takes the kit out of its bin, before its batch is
            // completed.
            Assert.Equal(1, BolStock.Quantity("30-BK"));

            AutoComplete((AutoAssembler)AutoAssembler.Create(disassembler));
            // Completing the batch gives back 2 of BKC1 and 1 of BKC2, so the bins go from 1 to 3
            // and from 1 to 2.
            Assert.Equal(3, BolStock.Quantity("30-BKC1"));
            Assert.Equal(2, BolStock.Quantity("30-BKC2"));
        }

        [Fact]
        public void KitsShortOfComponentsOrOfAnItemThatIsNoKitAreRefused()
        {
            Kit();
            KitAssembler assembler = Assembler(4);
            // Four kits need 8 of BKC1, which is more than the 5 its bin was stocked with.
            Assert.Contains("Component 'BKC1' is short by", assembler.BrokenRulesCollection.ToString());
            Assert.ThrowsAny<Exception>(() => assembler.Save());

            // Changing the item checks the rules again on the same assembler.
            assembler.ItemNumber = "BKC1";
            Assert.Contains("Item 'BKC1' is not a kit", assembler.BrokenRulesCollection.ToString());
            KitDisassembler disassembler = TransactionableObject<KitDisassembler>.Create();
            disassembler.CribBin = "30-BKC2";
            Assert.Contains("A bin of a kit item is required", disassembler.BrokenRulesCollection.ToString());
        }

        [Fact]
        public void InspectedKitGetsTheComponentsItLacksAndGivesBackTheRest()
        {
            Kit();
            // The kit bin is given one kit to inspect.
            BolStock.Value("UPDATE STATION SET BinQuantity = 1 WHERE CribBin = '30-BK'");
            KitBOM bom = KitBOM.Get(new KitBOM.Criteria("BK", "30-BK", 1));
            KitEssence c1 = bom.Components.Single(c => c.ItemNumber == "BKC1");
            KitEssence c2 = bom.Components.Single(c => c.ItemNumber == "BKC2");
            c1.QtyIn = 50;
            // A QtyIn of 50 makes GenerateTransfers throw instead of generating transfers.
            Assert.Throws<InvalidOperationException>(() => bom.GenerateTransfers(false));
            c1.QtyIn = 1;
            c2.QtyOut = 1;

            // BKC1's QtyIn and BKC2's QtyOut give one transfer each, both in one new batch.
            bom = bom.GenerateTransfers(false);

            Assert.Equal(2, bom.TransferList.Count);
            Assert.NotEqual(0, bom.TransferBatchId);
            Assert.Equal("30-BK", BolStock.Value("SELECT CribBinTo FROM TRANSFERS WHERE TransferBatchId = " + bom.TransferBatchId + " AND ItemNumber = 'BKC1'"));
            // The missing BKC1 goes into the kit bin, and the surplus BKC2 goes back to its own
            // bin.
            Assert.Equal("30-BKC2", BolStock.Value("SELECT CribBinTo FROM TRANSFERS WHERE TransferBatchId = " + bom.TransferBatchId + " AND ItemNumber = 'BKC2'"));
            bom.DeleteTransfers();
        }
    }
}
