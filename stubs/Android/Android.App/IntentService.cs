// Stand-in for Mono.Android's Android.App.IntentService: a service that handles each start's intent in turn on a
// worker thread of its own, and stops when none are left.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
	public abstract partial class IntentService : Service
	{
		readonly Queue<Intent> intents = new Queue<Intent>();
		bool working;

		protected IntentService()
		{
		}

		protected IntentService(string name)
		{
		}

		protected IntentService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		protected abstract void OnHandleIntent(Intent intent);

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			lock (intents)
			{
				intents.Enqueue(intent);
				if (!working)
				{
					working = true;
					new Thread(Work) { IsBackground = true, Name = GetType().Name }.Start();
				}
			}
			return StartCommandResult.NotSticky;
		}

		void Work()
		{
			while (true)
			{
				Intent intent;
				lock (intents)
				{
					if (intents.Count == 0)
					{
						working = false;
						break;
					}
					intent = intents.Dequeue();
				}
				OnHandleIntent(intent);
			}
			new Handler(Looper.MainLooper).Post(StopSelf);
		}

		public override IBinder OnBind(Intent intent)
		{
			return null;
		}
	}
}
