// Stand-in for Mono.Android's synchronization context of the main thread: as on a device, the main looper's thread
// has one, so TaskScheduler.FromCurrentSynchronizationContext() there gives a scheduler that runs on the main looper.
using System.Threading;
using Android.OS;

namespace Android.App
{
	sealed class SyncContext : SynchronizationContext
	{
		public override SynchronizationContext CreateCopy()
		{
			return new SyncContext();
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			Looper.MainLooper.Enqueue(() => d(state), 0);
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			ActivityThread.RunOnMain(() => d(state));
		}
	}
}
