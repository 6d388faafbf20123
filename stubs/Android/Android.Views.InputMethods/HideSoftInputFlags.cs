// Stand-in for Mono.Android's Android.Views.InputMethods.HideSoftInputFlags: how the soft keyboard is hidden.
using System;

namespace Android.Views.InputMethods
{
	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
		NotAlways = 2,
	}
}
