/*
 * Checks how EquipTools turns range text into zero-padded index strings, and which texts its two
 * rule checks reject.
 */
using Xunit;

namespace Zenrolor.Equips.Tests
{
    public class EquipToolsTests
    {
        [Fact]
        public void ColonRangeListsEachIndexAtTheWidestWidth()
        {
            // The widest entry, "010", has three digits, so 1 and 5 become "001" and "005"; order
            // follows the text.
            Assert.Equal(new[] { "001", "010", "005" }, EquipTools.GetNameIndexFromRange("1:010:5"));
            Assert.Equal(new[] { "5" }, EquipTools.GetNameIndexFromRange("5"));
        }

        [Fact]
        public void JoinRangeCountsFromStartToEndAtTheEndsWidth()
        {
            // The width comes from the end "10", so 8 and 9 gain a leading zero; a start above the
            // end yields nothing.
            Assert.Equal(new[] { "08", "09", "10" }, EquipTools.GetNameIndexFromRange("8..10"));
            Assert.Empty(EquipTools.GetNameIndexFromRange("3..1"));
        }

        [Fact]
        public void RangeThatIsNeitherFormIsRejected()
        {
            Assert.False(EquipTools.CheckRuleColon("1..5"));
            Assert.False(EquipTools.CheckRuleJoin("..5"));
            Assert.False(EquipTools.CheckRuleJoin("1..x"));
            Assert.Empty(EquipTools.GetNameIndexFromRange("a-b"));
        }
    }
}
