// Stand-in for Mono.Android's Android.Media.RemoteControlFlags: the transport buttons a remote control shows.
using System;

namespace Android.Media
{
	[Flags]
	public enum RemoteControlFlags
	{
		Previous = 1,
		Play = 4,
		PlayPause = 8,
		Pause = 16,
		Stop = 32,
		Next = 128,
	}
}
