// Stand-in for Mono.Android's Android.Views.WindowManagerFlags: the flags of a window.
using System;

namespace Android.Views
{
	[Flags]
	public enum WindowManagerFlags
	{
		NotFocusable = 8,
		NotTouchModal = 32,
		KeepScreenOn = 128,
		Fullscreen = 1024,
		Dither = 4096,
		TranslucentStatus = 67108864,
	}
}
