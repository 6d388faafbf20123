// Stand-in for Mono.Android's Android.Text.SpanTypes: how a span grows when text is typed at its ends.
using System;

namespace Android.Text
{
	[Flags]
	public enum SpanTypes
	{
		ExclusiveExclusive = 33,
		Paragraph = 51,
		Intermediate = 512,
		Priority = 16711680,
		User = -16777216,
	}
}
