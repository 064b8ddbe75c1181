/*
 * Tests the list merge engines, the resequencing helper and SafeRemoveItems. MergeTests drives
 * ListMergeEngine through a provider that logs each callback, and SimpleMergeEngine through a
 * comparer and a match delegate; their inputs are given sorted by key. SequenceTests builds rows
 * named a, b, c with given Sequence numbers and reads the result through ToString, so "b1 a2 c3"
 * means row b has Sequence 1.
 */
using System.Collections.Generic;
using ValviVik.CribMaster.Util;
using Xunit;

namespace ValviVik.Tests.Util
{
    public class MergeTests
    {
        // Items are "key:tag"; the key is the number before the colon.
        class Provider : IListMergeEngine<string, int, int>
        {
            public List<string> Log = new List<string>();
            public IEnumerable<string> LeftList { get; set; }
            public IEnumerable<int> RightList { get; set; }
            /// <summary>
            /// Parses the number before the colon, so "2:b" and "2:c" share key 2.
            /// </summary>
            public int GetLeftItemKey(string leftItem) { return int.Parse(leftItem.Split(':')[0]); }
            public int GetRightItemKey(int rightItem) { return rightItem; }
            public void MatchedItems(string leftItem, int rightItem) { Log.Add("M " + leftItem + "/" + rightItem); }
            public void UnmatchedLeftItem(string leftItem) { Log.Add("L " + leftItem); }
            public void UnmatchedRightItem(int rightItem) { Log.Add("R " + rightItem); }
        }

        [Fact]
        public void ListMergeEnginePairsEqualKeysOneToOneAndReportsTheRestInOrder()
        {
            // Left keys 1, 2, 2, 4 against right keys 2, 3: key 1 is left-only, the first 2 pairs
            // with the right 2, the second 2 finds no partner because pairing is one to one, 3 is
            // right-only and 4 is left-only, all logged in key order.
            var p = new Provider { LeftList = new[] { "1:a", "2:b", "2:c", "4:d" }, RightList = new[] { 2, 3 } };
            new ListMergeEngine<string, int, int>(p).DoMerge();
            Assert.Equal(new[] { "L 1:a", "M 2:b/2", "L 2:c", "R 3", "L 4:d" }, p.Log);
        }

        [Fact]
        public void EmptySideSendsEveryItemOfTheOtherToTheTail()
        {
            // With the left side empty, every right item is reported unmatched, in order.
            var p = new Provider { LeftList = new string[0], RightList = new[] { 1, 2 } };
            new ListMergeEngine<string, int, int>(p).DoMerge();
            Assert.Equal(new[] { "R 1", "R 2" }, p.Log);
        }

        [Fact]
        public void SimpleMergeEngineReportsMatchesByComparer()
        {
            var matches = new List<string>();
            // By default both sides move on after a match, so the second left 2 is next compared
            // with "5" and only one "2=2" results; the right "7" has no partner.
            SimpleMergeEngine<int, string>.DoMerge(new[] { 1, 2, 2, 5 }, new[] { "2", "5", "7" },
                (l, r) => l.CompareTo(int.Parse(r)), (l, r) => matches.Add(l + "=" + r));
            Assert.Equal(new[] { "2=2", "5=5" }, matches);
        }

        [Fact]
        public void LeftOnlyAdvanceLetsOneRightItemMatchSeveralLeftItems()
        {
            var matches = new List<string>();
            var engine = SimpleMergeEngine<int, int>.CreateMergeEngine(new[] { 1, 1, 2 }, new[] { 1, 2 },
                (l, r) => l.CompareTo(r), (l, r) => matches.Add(l + "=" + r));
            // Moving only the left side after a match keeps the right 1 in place for the second
            // left 1, which gives two "1=1" matches.
            engine.MatchAdvanceFlag = ListMergeEngine<int, int>.AdvanceFlag.left;
            engine.DoMerge();
            Assert.Equal(new[] { "1=1", "1=1", "2=2" }, matches);
        }
    }

    public class SequenceTests
    {
        class Row : ISequence
        {
            public string Name;
            public int Sequence { get; set; }
            public override string ToString() { return Name + Sequence; }
        }

        static List<Row> Rows(params int[] seqs)
        {
            var rows = new List<Row>();
            // Names each row by its position, from the current count: a, b, c.
            foreach (int s in seqs) rows.Add(new Row { Name = ((char)('a' + rows.Count)).ToString(), Sequence = s });
            return rows;
        }

        [Fact]
        public void GetSortedListSortsACopyAndRenumbersFromOne()
        {
            var rows = Rows(5, 2, 9);
            // Sorts a copy, but renumbers the same row objects: 5, 2, 9 become b1 a2 c3, while the
            // original list keeps the order a, b, c and its rows now read 2, 1, 3.
            var sorted = ResequenceHelper<Row>.GetSortedList(rows);
            Assert.Equal("b1 a2 c3", string.Join(" ", sorted));
            Assert.Equal("a2 b1 c3", string.Join(" ", rows));
        }

        [Fact]
        public void MoveUpRenumbersThenSwapsWithThePredecessor()
        {
            var rows = Rows(5, 2, 9);
            // Rows 5, 2, 9 are first renumbered in sorted order (b1 a2 c3); then c at 3 swaps
            // numbers with its predecessor a at 2, giving a3 b1 c2.
            ResequenceHelper<Row>.MoveUp(rows, rows[2], 1);
            Assert.Equal("a3 b1 c2", string.Join(" ", rows));
        }

        [Fact]
        public void MoveDownRenumbersThenSwapsWithTheSuccessor()
        {
            var rows = Rows(1, 5, 6);
            // Rows 1, 5, 6 renumber to 1, 2, 3; then b at 2 swaps with c at 3, giving a1 b3 c2.
            ResequenceHelper<Row>.MoveDown(rows, rows[1], 1);
            Assert.Equal("a1 b3 c2", string.Join(" ", rows));
        }

        [Fact]
        public void MoveDownSwapsWithTheSuccessorAndEndsStayPut()
        {
            var rows = Rows(1, 2, 3);
            ResequenceHelper<Row>.MoveDown(rows, rows[0], 1);
            Assert.Equal("a2 b1 c3", string.Join(" ", rows));
            // rows[2] is c, already last at 3, and rows[1] is b, already first at 1, so neither
            // move changes anything.
            ResequenceHelper<Row>.MoveDown(rows, rows[2], 1);
            ResequenceHelper<Row>.MoveUp(rows, rows[1], 1);
            Assert.Equal("a2 b1 c3", string.Join(" ", rows));
        }
    }

    public class SafeRemoveItemsTests
    {
        [Fact]
        public void SafeRemoveItemsRemovesEveryMatchWhileEnumerating()
        {
            var list = new List<int> { 1, 2, 2, 3, 4 };
            // The adjacent 2s are both removed, along with 4.
            SafeRemoveItems<int>.Execute(list, i => i % 2 == 0);
            Assert.Equal(new[] { 1, 3 }, list);
        }
    }
}
