// Stand-in for Mono.Android's Android.Content.Intent: an action, a target class and extras, in memory.
using System;
using Android.Runtime;

namespace Android.Content
{
	public partial class Intent : Java.Lang.Object
	{
		public Intent()
		{
		}
	}
}
