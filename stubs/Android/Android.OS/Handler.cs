// Stand-in for Mono.Android's Android.OS.Handler: posts work to a looper's queue, now or after a delay. Work
// already posted still runs when the handler is disposed, as on a device.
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

		public void RemoveCallbacks(Action action)
		{
			Looper.Remove(action);
		}
	}
}
