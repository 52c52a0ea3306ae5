using Xunit;

namespace Tests
{
	public class EnumRuleTests
	{
		[Fact]
		public void AttributeBitsFollowTheAttrValues()
		{
			// Single attributes get bit (value - 1): FIRE is 1, DARK is 5.
			Assert.Equal(1, CardUtility.toAttrBit(ATTR.FIRE));
			Assert.Equal(16, CardUtility.toAttrBit(ATTR.DARK));
			// A two-attribute value gets both bits: FIRE_ICE is (2|4)>>1, LIGHT_DARK is (16|32)>>1.
			Assert.Equal(3, CardUtility.toAttrBit(ATTR.FIRE_ICE));
			Assert.Equal(24, CardUtility.toAttrBit(ATTR.LIGHT_DARK));
			// Attributes the rule does not list give no bit.
			Assert.Equal(0, CardUtility.toAttrBit(ATTR.NEUTRAL));
		}
	}
}
