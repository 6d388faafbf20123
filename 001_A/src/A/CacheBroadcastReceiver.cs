/*
 * Purges the shared CacheManager when a broadcast carrying the receiver's own action string
 * arrives. Filter holds that same action so the receiver can be registered with it.
 */
using Android.Content;
using Pelvedor.IoC;
using static Pelvedor.AndroidExtensions;
using static System.Linq.Enumerable;

namespace A
{
	internal sealed class CacheBroadcastReceiver : Android.Content.BroadcastReceiver
	{
		#region Constructors / Destructors
		/// <summary>
		/// Used when the Android runtime wraps an existing Java instance in a managed object.
		/// </summary>
		public CacheBroadcastReceiver(nint javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public CacheBroadcastReceiver() : base()
		{ }
		#endregion
		internal static readonly Android.Content.IntentFilter Filter = new Android.Content.IntentFilter("com.dalvoro.Pelvedor.CacheBroadcastReceiver");

		public override void OnReceive(Android.Content.Context context, Android.Content.Intent intent)
		{
			if (!"com.dalvoro.Pelvedor.CacheBroadcastReceiver".Equals(intent.Action))
				return;
			// The CacheManager is looked up on each broadcast rather than held as a field.
			var cacheManager = ServiceLocator.Current.Get<CacheManager>();
			cacheManager.Purge();
		}
	}
}
