// Stand-in for Mono.Android's Android.Views.MotionEventActions: what a touch event tells (down, move, up, ...).
using System;

namespace Android.Views
{
	[Flags]
	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
		Outside = 4,
		Scroll = 8,
		Mask = 255,
	}
}
