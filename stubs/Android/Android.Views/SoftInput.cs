// Stand-in for Mono.Android's Android.Views.SoftInput: how a window meets the soft keyboard.
using System;

namespace Android.Views
{
	[Flags]
	public enum SoftInput
	{
		StateHidden = 2,
		StateVisible = 4,
		AdjustResize = 16,
		AdjustPan = 32,
		AdjustNothing = 48,
	}
}
