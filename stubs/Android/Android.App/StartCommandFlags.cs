// Stand-in for Mono.Android's Android.App.StartCommandFlags: how a start reached a service.
using System;

namespace Android.App
{
	[Flags]
	public enum StartCommandFlags
	{
		Redelivery = 1,
		Retry = 2,
	}
}
