/*
 * Checks equality and ordering of the EDD value types: entity references, members, enumeration
 * items, line types, sizes and range intervals. Several of these order loosely with CompareTo, by
 * name ignoring case or by numeric value, while Equals stays exact, so the tests pair a CompareTo
 * of 0 with an Equals of false to pin that split. The range interval tests cover numeric bounds,
 * string length bounds with an optional regex, an inverted range that is traced as a warning, and
 * equality by bounds and pattern.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using Xunit;
using ZenbeFen.GenericUI.Data.EddDataTypes;
using ZenbeFen.GenericUI.EddDataTypes;

namespace HartDtm.Tests.EddDataTypes
{
    public class EddValueTypesTests
    {
        /// <summary>
        /// Only the relative order of these two values matters here: the reference test expects
        /// Variable to sort before Menu when names tie.
        /// </summary>
        private static readonly EddEntityType First = EddEntityType.Variable;
        private static readonly EddEntityType Second = EddEntityType.Menu;

        [Fact]
        public void EntityRefsOrderByNameIgnoringCaseThenTypeButEqualOnlyExactly()
        {
            EddEntityRef abc = new EddEntityRef("abc", First);

            // abc against ABC compares 0 yet is not equal, and abc with Menu sorts higher, since
            // type decides once names tie. CompareTo(null) gives 1, a non-reference argument
            // throws, and an empty name is refused at construction.
            Assert.True(abc.CompareTo(new EddEntityRef("ABD", First)) < 0);
            Assert.Equal(0, abc.CompareTo(new EddEntityRef("ABC", First)));
            Assert.False(abc.Equals(new EddEntityRef("ABC", First)));
            Assert.True(abc.CompareTo(new EddEntityRef("abc", Second)) < 0);
            Assert.Equal(abc, new EddEntityRef("abc", First));
            Assert.Equal(abc.GetHashCode(), new EddEntityRef("abc", First).GetHashCode());
            Assert.Equal(1, abc.CompareTo(null));
            Assert.Throws<ArgumentException>(() => abc.CompareTo("abc"));
            Assert.Throws<ArgumentException>(() => new EddEntityRef("", First));
        }

        [Fact]
        public void MembersOrderByNameTypeLabelHelpAndCompareWithBareReferences()
        {
            // A null help becomes an empty string, and help takes part in ordering, so empty sorts
            // before "help". Name and label compare ignoring case. Against a bare EddEntityRef
            // only name and type count for CompareTo, yet Equals is false across the two types.
            EddMember member = new EddMember("var", First, "Label", null);

            Assert.Equal(string.Empty, member.Help);
            Assert.True(member.CompareTo(new EddMember("var", First, "Label", "help")) < 0);
            Assert.Equal(0, member.CompareTo(new EddMember("VAR", First, "label", "")));
            Assert.False(member.Equals(new EddMember("VAR", First, "label", "")));
            Assert.Equal(member, new EddMember("var", First, "Label", ""));
            Assert.Equal(0, member.CompareTo(new EddEntityRef("Var", First)));
            Assert.False(member.Equals(new EddEntityRef("var", First)));
            Assert.Throws<ArgumentException>(() => member.CompareTo(42));
        }

        [Fact]
        public void EnumItemsOrderByNumericValueAcrossTypesThenLabel()
        {
            // Values of different integer types compare by numeric value: int 1 equals ulong 1 and
            // hashes alike, so the HashSet finds it even though the label case differs. Equal
            // values order by label, so One sorts before Two. A fractional value or a null value
            // is refused.
            EddEnumItem one = new EddEnumItem(1, "One", null);

            Assert.Equal(string.Empty, one.Help);
            Assert.True(one.CompareTo(new EddEnumItem((byte)2, "A", "")) < 0);
            Assert.Equal(one, new EddEnumItem(1UL, "ONE", ""));
            Assert.Contains(new EddEnumItem(1UL, "ONE", ""), new HashSet<EddEnumItem> { one });
            Assert.True(one.CompareTo(new EddEnumItem(1L, "Two", "")) < 0);
            Assert.Throws<ArgumentException>(() => new EddEnumItem(1.5, "half", ""));
            Assert.Throws<ArgumentNullException>(() => new EddEnumItem(null, "none", ""));
        }

        [Fact]
        public void LineTypesOrderByKindThenDataIndex()
        {
            // Default is Solid with data index 1; kind orders first, then index. Comparing with an
            // EddSize throws.
            Assert.Equal(new EddLineType(EddLineKind.Solid, 1), EddLineType.Default);
            Assert.True(EddLineType.Default.CompareTo(new EddLineType(EddLineKind.Solid, 2)) < 0);
            Assert.NotEqual(EddLineType.Default, new EddLineType(EddLineKind.Solid, 2));
            Assert.Throws<ArgumentException>(() => EddLineType.Default.CompareTo(EddSize.Default));
        }

        [Fact]
        public void SizesConvertToPixelsFromTheirTables()
        {
            // Width and height each map to pixels through their own table: Medium by Medium gives
            // 500 by 400, XXSmall width gives 200, and XXLarge height gives 720. In the ordering,
            // the width type decides first, so Small/Large sorts below Medium/Small.
            Assert.Equal(new Size(500, 400), EddSize.Default.ToSize());
            Assert.Equal(new Size(200, 720), new EddSize(EddSizeType.XXSmall, EddSizeType.XXLarge).ToSize());
            Assert.True(new EddSize(EddSizeType.Small, EddSizeType.Large).CompareTo(new EddSize(EddSizeType.Medium, EddSizeType.Small)) < 0);
            Assert.Equal(new EddSize(EddSizeType.Medium, EddSizeType.Medium), EddSize.Default);
        }

        [Fact]
        public void RangeIntervalsCheckNumbersAgainstTheirBoundsType()
        {
            // Numbers of other types are checked against the double bounds: int 4 and exactly 10.0
            // pass, which makes the upper bound inclusive, while 2 falls below 2.5. Empty accepts
            // any number, and null throws.
            EddRangeInterval range = new EddRangeInterval(2.5, 10.0);

            Assert.True(range.IsValueInRange(4));
            Assert.True(range.IsValueInRange(10.0));
            Assert.False(range.IsValueInRange(2));
            Assert.True(EddRangeInterval.Empty.IsValueInRange(-1));
            Assert.Throws<ArgumentException>(() => range.IsValueInRange(null));
        }

        [Fact]
        public void RangeIntervalsCheckStringsByLengthAfterThePattern()
        {
            // With integer bounds, a string is checked by its length: abcd (4) passes and abcde
            // (5) fails. With a pattern, match reports the regex result on its own: ab1 fails the
            // pattern, while abcdef matches but has length 6, so the check is false while match is
            // true. A number against a pattern range throws.
            EddRangeInterval length = new EddRangeInterval(2, 4);
            EddRangeInterval pattern = new EddRangeInterval(new Regex("^[a-z]+$"), 2, 4);
            bool match;

            Assert.True(length.IsValueInRange("abcd"));
            Assert.False(length.IsValueInRange("abcde"));
            Assert.True(pattern.IsValueInRange("abc", out match));
            Assert.True(match);
            Assert.False(pattern.IsValueInRange("ab1", out match));
            Assert.False(match);
            Assert.False(pattern.IsValueInRange("abcdef", out match));
            Assert.True(match);
            Assert.Throws<ArgumentException>(() => pattern.IsValueInRange(3));
        }

        [Fact]
        public void AnInvertedRangeIsLoggedAndLetsNothingPass()
        {
            using (TraceCapture trace = new TraceCapture())
            {
                // A minimum above the maximum is not refused. It is traced as a warning, and the
                // range then rejects even 5, which lies between the two.
                EddRangeInterval inverted = new EddRangeInterval(10, 1);

                Assert.Contains("[WARN] EddRangeInterval", trace.Text);
                Assert.False(inverted.IsValueInRange(5));
            }
        }

        [Fact]
        public void RangeIntervalsAreEqualByBoundsAndPattern()
        {
            Regex regex = new Regex("x");

            // Bounds compare in order, and a null lower bound sorts before 1. A pattern makes
            // ranges unequal even with the same bounds, while sharing the same Regex instance
            // makes them equal.
            Assert.Equal(new EddRangeInterval(1, 5), new EddRangeInterval(1, 5));
            Assert.True(new EddRangeInterval(1, 5).CompareTo(new EddRangeInterval(1, 6)) < 0);
            Assert.True(new EddRangeInterval(null, 5).CompareTo(new EddRangeInterval(1, 5)) < 0);
            Assert.NotEqual(new EddRangeInterval(1, 5), new EddRangeInterval(regex, 1, 5));
            Assert.Equal(new EddRangeInterval(regex, 1, 5), new EddRangeInterval(regex, 1, 5));
        }
    }
}
