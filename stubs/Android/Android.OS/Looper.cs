// Stand-in for Mono.Android's Android.OS.Looper (minimal, for the view stand-in; the owner's file replaces it):
// the main thread's queue of posted work, run when the host calls RunPending.
using System;
using System.Collections.Generic;

namespace Android.OS
{
	public sealed partial class Looper : Java.Lang.Object
	{
		static readonly Looper main = new Looper();
		readonly List<KeyValuePair<DateTime, Action>> queue = new List<KeyValuePair<DateTime, Action>>();

		Looper()
		{
		}

		public static Looper MainLooper
		{
			get { return main; }
		}

		internal bool Enqueue(Action action, long delayMillis)
		{
			lock (queue)
				queue.Add(new KeyValuePair<DateTime, Action>(DateTime.UtcNow.AddMilliseconds(delayMillis), action));
			return true;
		}
	}
}
