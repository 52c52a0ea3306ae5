/*
 * Checks that number extraction skips minus signs and letters around the numbers it finds.
 */
using Xunit;

namespace Tests
{
	public class TextProcessorTests
	{
		[Fact]
		public void NumbersAreTakenWithoutTheirMinusSign()
		{
			var found = TextProcessor.NumbersExtraction("-1.5a x20");
			Assert.Equal(2, found.Count);
			Assert.Equal("1.5", found[0].extract_text);
			// The minus sign sits at index 0, so the match begins at 1.
			Assert.Equal(1, found[0].begin_index);
			Assert.Equal("20", found[1].extract_text);
		}
	}
}
