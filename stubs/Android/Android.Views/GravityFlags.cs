// Stand-in for Mono.Android's Android.Views.GravityFlags: where a view or its content sits in the room it has.
using System;

namespace Android.Views
{
	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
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
		HorizontalGravityMask = 7,
		VerticalGravityMask = 112,
		Start = 8388611,
		End = 8388613,
		RelativeHorizontalGravityMask = 8388615,
	}
}
