// Stand-in for Mono.Android's Android.Views.InputMethods.ShowSoftInputFlags: how the soft keyboard is shown for a view.
using System;

namespace Android.Views.InputMethods
{
	[Flags]
	public enum ShowSoftInputFlags
	{
		None = 0,
		Implicit = 1,
		Forced = 2,
	}
}
