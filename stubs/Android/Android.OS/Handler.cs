// Stand-in for Mono.Android's Android.OS.Handler (minimal, for the view stand-in; the owner's file replaces it).
using System;

namespace Android.OS
{
	public partial class Handler : Java.Lang.Object
	{
		public Handler(Looper looper)
		{
			Looper = looper ?? throw new ArgumentNullException(nameof(looper));
		}

		public Looper Looper { get; }

		public bool Post(Action action)
		{
			return PostDelayed(action, 0);
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			return Looper.Enqueue(action, delayMillis);
		}
	}
}
