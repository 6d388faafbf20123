// Stand-in for Mono.Android's Android.Content.ActivityFlags: how an intent starts its activity.
using System;

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags
	{
		GrantReadUriPermission = 0x1,
		ClearTask = 0x8000,
		NoAnimation = 0x10000,
		ClearWhenTaskReset = 0x80000,
		NewDocument = ClearWhenTaskReset,
		ClearTop = 0x4000000,
		NewTask = 0x10000000,
		SingleTop = 0x20000000,
	}
}
