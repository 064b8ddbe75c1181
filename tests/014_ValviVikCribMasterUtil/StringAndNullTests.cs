/*
 * Pins the behaviour of StringUtility, the Mid, IsWhiteSpace and nullable extension methods,
 * NullHelper and Tree, using small literal inputs. Each test pairs normal inputs with the edge
 * cases these helpers treat specially: all-capital words, signs and decimals, doubled braces,
 * out-of-range offsets and null nullable values.
 */
using System;
using System.Text;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Util.Extensions;
using Xunit;

namespace ValviVik.Tests.Util
{
    public class StringAndNullTests
    {
        [Fact]
        public void InsertSpacesBeforeCapitalsMakesFriendlyNames()
        {
            Assert.Equal("Part Number", StringUtility.InsertSpacesBeforeCapitals("PartNumber"));
            // A run of capitals such as ID stays together, and only a capital that follows a
            // lower-case letter gets a space.
            Assert.Equal("part ID", StringUtility.InsertSpacesBeforeCapitals("partID"));
            // No lower-case letter at all: title-cased instead.
            Assert.Equal("Tool crib", StringUtility.InsertSpacesBeforeCapitals("TOOL CRIB"));
        }

        [Fact]
        public void SpacifyKeepsTheFirstCharacterAndCapitalRuns()
        {
            Assert.Equal("Part Number", StringUtility.Spacify("PartNumber"));
            Assert.Equal("part ID", StringUtility.Spacify("partID"));
            Assert.Equal("a B", StringUtility.Spacify("a B"));
        }

        [Fact]
        public void CharacterClassHelpers()
        {
            Assert.True(StringUtility.IsNumeric("0123"));
            // Only digits count: a minus sign or a decimal point makes the result false, and null
            // gives false instead of throwing.
            Assert.False(StringUtility.IsNumeric("-1"));
            Assert.False(StringUtility.IsNumeric("1.5"));
            Assert.False(StringUtility.IsNumeric(null));
            Assert.Equal(3, StringUtility.IndexOfFirstNotIn("000123", "0"));
            Assert.Equal(-1, StringUtility.IndexOfFirstNotIn("000", "0"));
            Assert.True("".IsWhiteSpace());
            Assert.False(" x ".IsWhiteSpace());
            Assert.Equal("ab", StringUtility.RemoveWhitespace(" a\tb\n"));
            Assert.Equal("ac", StringUtility.RemoveThisCharacter("a-c-", '-'));
        }

        [Fact]
        public void TranslateIsNullRewritesEveryCall()
        {
            // Each IsNull(x) becomes "x IS NULL " with its trailing space kept, which is why two
            // spaces come before AND.
            Assert.Equal("Qty IS NULL  AND Bin IS NULL ", StringUtility.TranslateIsNull("IsNull(Qty) AND IsNull(Bin)"));
        }

        [Fact]
        public void LastIndexOfFindsTheLastMatchOrMinusOne()
        {
            var sb = new StringBuilder("abcab");
            // In "abcab" the last "ab" starts at index 3, "abc" occurs only at 0, and "ba" never
            // occurs.
            Assert.Equal(3, StringUtility.LastIndexOf(sb, "ab"));
            Assert.Equal(0, StringUtility.LastIndexOf(sb, "abc"));
            Assert.Equal(-1, StringUtility.LastIndexOf(sb, "ba"));
        }

        [Fact]
        public void FormatArgumentCountIgnoresDoubledBraces()
        {
            // The count is the highest placeholder index plus one, so {3:N2} needs four arguments
            // even though only two placeholders appear.
            Assert.Equal(4, StringUtility.GetMinimumArgCount("{0} and {3:N2}"));
            Assert.Equal(0, StringUtility.GetMinimumArgCount("{{0}} only"));
            Assert.False(StringUtility.HasArguments("{{1}}"));
            Assert.True(StringUtility.HasArguments("x {1,5}"));
        }

        [Fact]
        public void AppendEscapePrefixesEachEscapee()
        {
            var sb = new StringBuilder();
            StringUtility.AppendEscape(sb, "5%_a", new[] { '%', '_' }, '\\');
            Assert.Equal(@"5\%\_a", sb.ToString());
        }

        [Fact]
        public void MidClipsLikeVisualBasic()
        {
            // Offsets are zero-based. A length that runs past the end is clipped to it, but a
            // start beyond the string's length throws.
            Assert.Equal("bc", "abc".Mid(1, 5));
            Assert.Equal("b", "abc".Mid(1, 1));
            Assert.Equal("", "abc".Mid(1, 0));
            Assert.Equal("c", "abc".Mid(2));
            Assert.Throws<ArgumentOutOfRangeException>(() => "abc".Mid(4, 1));
        }

        [Fact]
        public void NullHelpersTreatNullAsZeroButNeverEqual()
        {
            // A null value never equals anything, not even zero, although NullZ and NULLZ map null
            // to zero.
            Assert.False(NullHelper.Equals((byte?)null, 0));
            Assert.True(NullHelper.Equals((byte?)5, 5));
            Assert.Equal(0, NullHelper.NullZ(null));
            Assert.Equal(7L, NullHelper.GetValueOrDefault<long>(null, 7L));
            Assert.Equal(3, NullHelper.GetValueOrDefault<int>(3, 7));

            Assert.Equal(0m, ((decimal?)null).NULLZ());
            Assert.Equal(4, ((int?)4).NULLZ());
            Assert.True(((int?)null).IsZero());
            Assert.True(((byte?)0).IsZero());
            Assert.False(((short?)2).IsZero());
            Assert.False(((int?)null).IsTrue());
            // IsTrue treats any non-zero value, including -1, as true, and treats null as false.
            Assert.True(((int?)-1).IsTrue());
        }

        [Fact]
        public void TreeChildrenTakeTheParentIdInOrder()
        {
            var root = new Tree<string>("Crib", 1);
            root.AddChild("Bin A", 10);
            var b = new Tree<string>("Bin B", 11) { ParentId = 99 };
            root.AddChild(b);
            // AddChild sets each child's ParentId to the parent's id, overriding the 99 that Bin B
            // was given.
            Assert.Equal(2, root.ImmediateChildCount);
            Assert.Equal("Bin A", root[0].DisplayText);
            Assert.Equal(1, root[0].ParentId);
            Assert.Equal(1, root[1].ParentId);
        }
    }
}
