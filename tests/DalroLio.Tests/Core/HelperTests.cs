/*
 * Checks small static helpers: version comparison, birthday formatting, culture-fixed money and
 * decimal formats, warning-message text, costing leaf names and flattening a costing tree. The
 * last two tests build ChildrenModel trees with the Box factory and check which leaves
 * FlattenAndFilterInactive collects through its ref list.
 */
using System.Collections.Generic;
using System.Linq;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Helper;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;
using Xunit;

namespace DalroLio.Tests.Core
{
    public class HelperTests
    {
        [Fact]
        public void IsUpdateAvailable_ComparesPartsAsNumbers()
        {
            // Parts are compared as numbers, so 10 beats 9; an ordinal string comparison would put
            // "1.10.0" before "1.9.5".
            Assert.True(DalroLioVersionHelper.IsUpdateAvailable("1.10.0", "1.9.5"));
        }

        [Theory]
        [InlineData("1.9.5", "1.10.0")] // current is newer
        [InlineData("1.2.0", "1.2.0")]  // same version
        [InlineData("1.3", "1.2.0")]    // different part counts
        [InlineData("1.x.0", "1.2.0")]  // non-numeric part
        public void IsUpdateAvailable_OffersNoUpdate(string latest, string current)
        {
            // Each of these pairs must give false: a newer current version, equal versions,
            // versions with different part counts, and a part that is not a number.
            Assert.False(DalroLioVersionHelper.IsUpdateAvailable(latest, current));
        }

        [Theory]
        [InlineData("03/Sep/1972", "03 Sep 1972")]
        [InlineData("31/31/1972", "31/31/1972")] // passes the loose check but is no date
        public void ToBirthdayString_FormatsADate_AndGivesOtherTextBack(string input, string shown)
        {
            // A well-formed date is shown as day, short month and year, and text that is no real
            // date comes back unchanged.
            Assert.Equal(shown, input.ToBirthdayString());
        }

        [Fact]
        public void FormatHelper_FormatsMoneyAndDecimalsWithFixedSeparators()
        {
            // The format providers fix the "$", "," and "." symbols and put the minus sign first,
            // so the result does not depend on the machine's culture.
            Assert.Equal("-$1,234.50", (-1234.5m).ToString("C", FormatHelper.GetMoneyFormat()));
            Assert.Equal("-1,234.50", (-1234.5m).ToString("N", FormatHelper.GetDecimalFormat()));
        }

        [Fact]
        public void CreateInactiveWarningMessage_ListsEachKeyWithItsValues()
        {
            var inactive = new Dictionary<string, HashSet<string>>
            {
                { "A", new HashSet<string> { "x", "y" } },
                { "B", new HashSet<string> { "z" } }
            };
            // Each key is followed by " - " and its values joined with ", ", and the key groups
            // are themselves joined with ", ".
            Assert.Equal("A - x, y, B - z", MessageHelper.CreateInactiveWarningMessage(inactive));
        }

        [Theory]
        [InlineData("Dept -> Team -> Box", true, "Box")]
        [InlineData("Box", false, null)]
        public void GetCostingLeafName_TakesTextAfterLastDelimiter(string longName, bool found, string shortName)
        {
            // The long name is split on the "->" delimiter and the text after the last one comes
            // back trimmed; with no delimiter the method returns false and the leaf is null.
            Assert.Equal(found, MessageHelper.GetCostingLeafName(longName, "->", out var leaf));
            Assert.Equal(shortName, leaf);
        }

        /// <summary>
        /// By default a box is an active leaf with no children.
        /// </summary>
        private static ChildrenModel Box(int id, bool inactive = false, bool leaf = true, params ChildrenModel[] children)
        {
            return new ChildrenModel { Id = id, Inactive = inactive, IsLeafCostBox = leaf, Children = children.ToList() };
        }

        [Fact]
        public void FlattenAndFilterInactive_CollectsActiveLeavesDepthFirst()
        {
            var tree = new List<ChildrenModel>
            {
                Box(1, children: new[] { Box(11), Box(12, inactive: true), Box(13, leaf: false) }),
                Box(2, children: new[] { Box(21, children: new[] { Box(211) }) }),
                Box(3)
            };
            IList<ChildrenModel> active = new List<ChildrenModel>();

            // The walk is depth first: 11 is kept, 12 is dropped as inactive, and 13 is dropped as
            // not a leaf. Boxes 1, 2 and 21 have children, so they are descended into rather than
            // added, which puts 211 before 3.
            Assert.True(CostingHelper.FlattenAndFilterInactive(tree, ref active));
            Assert.Equal(new[] { 11, 211, 3 }, active.Select(c => c.Id));
        }

        [Fact]
        public void FlattenAndFilterInactive_ReturnsFalseWhenEveryLeafIsInactive()
        {
            var tree = new List<ChildrenModel> { Box(1, children: new[] { Box(11, inactive: true) }), Box(2, inactive: true) };
            IList<ChildrenModel> active = new List<ChildrenModel>();

            // With no active leaf anywhere the method returns false and adds nothing to the list.
            Assert.False(CostingHelper.FlattenAndFilterInactive(tree, ref active));
            Assert.Empty(active);
        }
    }
}
