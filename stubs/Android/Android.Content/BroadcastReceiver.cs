// Stand-in for Mono.Android's Android.Content.BroadcastReceiver: code run when a matching intent is broadcast.
// Broadcasts go, on the main looper, to the receiver class an intent names, or else to every registered
// receiver whose filter takes the intent's action and to a new instance of each receiver class that the app declares
// with a filter that takes it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Content
{
	public abstract partial class BroadcastReceiver : Java.Lang.Object
	{
		static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> registered = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

		protected BroadcastReceiver()
		{
		}

		protected BroadcastReceiver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public abstract void OnReceive(Context context, Intent intent);

		internal static void Register(BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (registered)
				registered.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
		}

		internal static void Unregister(BroadcastReceiver receiver)
		{
			lock (registered)
			{
				if (registered.RemoveAll(r => r.Key == receiver) == 0)
					throw new ArgumentException("Receiver not registered: " + receiver);
			}
		}

		internal static void Send(Context context, Intent intent)
		{
			List<BroadcastReceiver> targets;
			var type = intent.Component?.Type;
			if (type != null)
				targets = new List<BroadcastReceiver> { (BroadcastReceiver)Activator.CreateInstance(type, true) };
			else
			{
				lock (registered)
					targets = registered.Where(r => r.Value.HasAction(intent.Action)).Select(r => r.Key).ToList();
				targets.AddRange(DeclaredComponents.For<BroadcastReceiver>(intent.Action).Select(t => (BroadcastReceiver)Activator.CreateInstance(t, true)));
			}
			var handler = new Android.OS.Handler(Android.OS.Looper.MainLooper);
			foreach (var receiver in targets)
				handler.Post(() => receiver.OnReceive(context.ApplicationContext ?? context, new Intent(intent)));
		}
	}
}
