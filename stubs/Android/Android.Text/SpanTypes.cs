// Stand-in for Mono.Android's Android.Text.SpanTypes: how a span grows when text is typed at its ends.
using System;

namespace Android.Text
{
	[Flags]
	public enum SpanTypes
	{
		MarkMark = 17,
		MarkPoint = 18,
		PointMark = 33,
		PointPoint = 34,
		InclusiveExclusive = 17,
		InclusiveInclusive = 18,
		ExclusiveExclusive = 33,
		ExclusiveInclusive = 34,
		PointMarkMask = 51,
		Paragraph = 51,
		Composing = 256,
		Intermediate = 512,
		PriorityShift = 16,
		Priority = 16711680,
		UserShift = 24,
		User = -16777216,
	}
}
