// Stand-in for Mono.Android's Android.Views.SystemUiFlags: the system bars a view asks for.
using System;

namespace Android.Views
{
	[Flags]
	public enum SystemUiFlags
	{
		Visible = 0,
		Fullscreen = 4,
	}
}
