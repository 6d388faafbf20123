// Stand-in for Mono.Android's Android.Views.InputMethods.ShowFlags: how the soft keyboard is shown.
using System;

namespace Android.Views.InputMethods
{
	[Flags]
	public enum ShowFlags
	{
		Implicit = 1,
		Forced = 2,
	}
}
