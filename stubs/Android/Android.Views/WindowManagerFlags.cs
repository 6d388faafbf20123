// Stand-in for Mono.Android's Android.Views.WindowManagerFlags: the flags of a window.
using System;

namespace Android.Views
{
	[Flags]
	public enum WindowManagerFlags
	{
		AllowLockWhileScreenOn = 1,
		DimBehind = 2,
		BlurBehind = 4,
		NotFocusable = 8,
		NotTouchable = 16,
		NotTouchModal = 32,
		TouchableWhenWaking = 64,
		KeepScreenOn = 128,
		LayoutInScreen = 256,
		LayoutNoLimits = 512,
		Fullscreen = 1024,
		ForceNotFullscreen = 2048,
		Dither = 4096,
		Secure = 8192,
		ScaleD = 16384,
		IgnoreCheekPresses = 32768,
		LayoutInsetDecor = 65536,
		AltFocusableIm = 131072,
		WatchOutsideTouch = 262144,
		ShowWhenLocked = 524288,
		ShowWallpaper = 1048576,
		TurnScreenOn = 2097152,
		DismissKeyguard = 4194304,
		SplitTouch = 8388608,
		HardwareAccelerated = 16777216,
		LayoutInOverscan = 33554432,
		TranslucentStatus = 67108864,
		TranslucentNavigation = 134217728,
		LocalFocusMode = 268435456,
		DrawsSystemBarBackgrounds = -2147483648,
	}
}
