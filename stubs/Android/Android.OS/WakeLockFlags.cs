// Stand-in for Mono.Android's Android.OS.WakeLockFlags.
using System;

namespace Android.OS
{
	[Flags]
	public enum WakeLockFlags
	{
		Partial = 1,
	}
}
