// Stand-in for Mono.Android's Android.Views.ShowAsAction: how a menu item shows in the action bar.
using System;

namespace Android.Views
{
	[Flags]
	public enum ShowAsAction
	{
		Never = 0,
		Always = 2,
		WithText = 4,
	}
}
