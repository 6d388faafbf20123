// Stand-in for Mono.Android's Android.Text.FromHtmlOptions: how Html.FromHtml separates blocks.
using System;

namespace Android.Text
{
	[Flags]
	public enum FromHtmlOptions
	{
		ModeLegacy = 0,
		SeparatorLineBreakParagraph = 1,
		SeparatorLineBreakHeading = 2,
		SeparatorLineBreakListItem = 4,
		SeparatorLineBreakList = 8,
		SeparatorLineBreakDiv = 16,
		SeparatorLineBreakBlockquote = 32,
		ModeCompact = 63,
	}
}
