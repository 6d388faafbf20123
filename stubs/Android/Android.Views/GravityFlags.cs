// Stand-in for Mono.Android's Android.Views.GravityFlags: where a view or its content sits in the room it has.
using System;

namespace Android.Views
{
	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
		AxisSpecified = 1,
		AxisPullBefore = 2,
		AxisPullAfter = 4,
		AxisClip = 8,
		AxisXShift = 0,
		AxisYShift = 4,
		Top = 48,
		Bottom = 80,
		Left = 3,
		Right = 5,
		CenterVertical = 16,
		FillVertical = 112,
		CenterHorizontal = 1,
		FillHorizontal = 7,
		Center = 17,
		Fill = 119,
		ClipVertical = 128,
		ClipHorizontal = 8,
		RelativeLayoutDirection = 8388608,
		HorizontalGravityMask = 7,
		VerticalGravityMask = 112,
		DisplayClipVertical = 268435456,
		DisplayClipHorizontal = 16777216,
		Start = 8388611,
		End = 8388613,
		RelativeHorizontalGravityMask = 8388615,
	}
}
