// Stand-in for Mono.Android's Android.OS.Bundle: typed values by key, in memory.
using System;
using Android.Runtime;

namespace Android.OS
{
	public sealed partial class Bundle : Java.Lang.Object
	{
		public Bundle()
		{
		}
	}
}
