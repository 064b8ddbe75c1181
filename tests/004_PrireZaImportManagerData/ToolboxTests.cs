using System.Linq;
using PrireZa.ImportManager.Data.ItemRepository;
using Xunit;

namespace ValviVik.Tests.ImportManagerData
{
    /// <summary>Sizing toolbox coils from a crib's bins and writing the sizes to the sales item repository.</summary>
    [Collection("Import databases")]
    public class ToolboxTests
    {
        readonly TestDatabase pending, live;

        public ToolboxTests(ImportDatabases dbs)
        {
            pending = dbs.Pending;
            live = dbs.Base;
        }

        void Bin(int crib, string bin, string item, int? maximum, int? defaultQty = null)
        {
            // StopOrdering is left out: the schema's default fills it (a NULL there would not load).
            live.Scalar(string.Format("INSERT INTO STATION (CribBin, Crib, Bin, Item, Maximum, OverrideDefaultQty) VALUES ('{0:00}-{1}', {0}, '{1}', {2}, {3}, {4})",
                crib, bin, item == null ? "NULL" : "'" + item + "'", maximum?.ToString() ?? "NULL", defaultQty?.ToString() ?? "NULL"));
        }

        [Fact]
        public void CoilSizeAndPitchComeFromTheBinPositions()
        {
            live.Scalar("INSERT INTO CRIB (Crib, Name) VALUES (61, 'Toolbox')");
            Bin(61, "1-01", "T1", 24, 3);   // next position empty: Large; 24 / 3 = pitch 8, approved as 9
            Bin(61, "1-02", null, null);
            Bin(61, "1-03", "T2", 10);      // a gap to the next item: Dual 10
            Bin(61, "1-06", "T1", 5);       // Dual 5
            Bin(61, "1-10", "T3", 12);      // position 10: Single 12
            Bin(61, "2-XX", "T5", 7);       // no position number: the bin is not sized
            Bin(61, "3-01", "T4", 7);       // last bin, not at 10: Dual 7

            var analyzer = new ToolboxAnalyzer();
            analyzer.GetItemSizeProfiles(61);

            string Sizes(string item) => string.Join(" ", analyzer.ToolBoxItems.Single(i => i.ItemNumber == item).Sizes.Select(s => s.Size + "/" + s.Pitch));
            Assert.Equal("Large/9 Dual/5", Sizes("T1"));
            Assert.Equal("Dual/10", Sizes("T2"));
            Assert.Equal("Single/12", Sizes("T3"));
            Assert.Equal("Dual/7", Sizes("T4"));
            Assert.Equal(new[] { "61-2-XX" }, analyzer.FailedBins.ToArray());

            // The repository gets each item's largest size; an item already there keeps its own.
            pending.Insert("INSERT INTO pSalesItem (CustomerItemNumber, TBCoilSize, PLMaxLockerCapacity) VALUES ('T2', '4', 1)");
            var builder = new RepositoryBuilder { MultipleSizePreference = RepositoryBuilder.MultipleSizeOption.LargestSize };
            builder.AnalyzeAllCribs();
            builder.SaveItemsToRepository();

            Assert.Equal("9", pending.Scalar("SELECT TBCoilSize FROM pSalesItem WHERE CustomerItemNumber = 'T1'"));
            Assert.Equal("Large", pending.Scalar("SELECT TBCoilSlot FROM pSalesItem WHERE CustomerItemNumber = 'T1'"));
            Assert.Equal("4", pending.Scalar("SELECT TBCoilSize FROM pSalesItem WHERE CustomerItemNumber = 'T2'"));
            Assert.Contains("1 kept", builder.LastMessage);
        }
    }
}
