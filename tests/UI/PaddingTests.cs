using Pelvedor;
using Xunit;

namespace Tests.UI
{
	// Layouts read paddings and margins from configuration as "top,right,bottom,left" (or fewer parts, as in CSS)
	// and then change them in place, e.g. to move a label's margin onto its control.
	public class PaddingTests
	{
		[Theory]
		[InlineData("10,4,6,8", 10, 4, 6, 8)]
		[InlineData("10", 10, 10, 10, 10)]
		[InlineData("10,5", 10, 5, 10, 5)]
		[InlineData("10,5,6", 10, 5, 6, 5)]
		[InlineData("", 0, 0, 0, 0)]
		[InlineData("x,3", 0, 3, 0, 3)]
		public void ConfiguredPaddingIsReadTopRightBottomLeft(string value, int top, int right, int bottom, int left)
		{
			var padding = new DWPadding(value);
			Assert.Equal(new[] { top, right, bottom, left }, new[] { padding.Top, padding.Right, padding.Bottom, padding.Left });
		}

		[Fact]
		public void ChangingAZeroPaddingLeavesTheNextOneZero()
		{
			var margin = DWPadding.Zero;
			margin.Top = 10;
			Assert.Equal(0, DWPadding.Zero.Top);
		}
	}
}
