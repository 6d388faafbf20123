// Stand-in for Mono.Android's Android.Widget.ShowDividers: where a LinearLayout draws dividers.
using System;

namespace Android.Widget
{
	[Flags]
	public enum ShowDividers
	{
		None = 0,
		Middle = 2,
		End = 4,
	}
}
