// Stand-in for Mono.Android's Android.Views.MetaKeyStates: the modifier keys held with a key.
using System;

namespace Android.Views
{
	[Flags]
	public enum MetaKeyStates
	{
		None = 0,
		ShiftOn = 1,
		AltOn = 2,
		SymOn = 4,
		ShiftLeftOn = 64,
		ShiftRightOn = 128,
		CtrlOn = 4096,
	}
}
