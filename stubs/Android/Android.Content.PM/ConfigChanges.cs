// Stand-in for Mono.Android's Android.Content.PM.ConfigChanges: the configuration changes an activity handles itself.
using System;

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		KeyboardHidden = 0x20,
		Orientation = 0x80,
		ScreenSize = 0x400,
	}
}
