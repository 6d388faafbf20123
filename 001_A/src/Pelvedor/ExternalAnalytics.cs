using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Queues screen events and sends them to every registered provider on the main thread.
	/// </summary>
	class ExternalAnalytics
	{
		PulseTimer pulser;
		Queue<AnalyticsEvent> EventQueue;
		List<IAnalytics> Providers;

		bool shuttingdown;

		public ExternalAnalytics()
		{
			Providers = new List<IAnalytics>();
			EventQueue = new Queue<AnalyticsEvent>();
		}


		public void Register(IAnalytics provider)
		{
			if (provider != null)
			{
				if (!Providers.Contains(provider))
				{
					Providers.Add(provider);
				}
			}
		}

		/// <summary>
		/// The flag stops new events during shutdown, and only the ones already queued are flushed
		/// before the providers shut down.
		/// </summary>
		public void Clear()
		{
			// this is the last access
			shuttingdown = true;

			try
			{
				// push the events to the shutdown processor
				ProcessEvents();

				// shutdown providers then!
				Providers.ForEach(
					provider =>
					{
						provider.Shutdown();
					}
				);

				Providers.Clear();
			}
			finally
			{
				// no change, even if this crashes
				shuttingdown = false;
			}
		}

		void ProcessEvents()
		{
			// make sure all analytics events are processed on main thread
			UIManager.Execute(ProcessEventsInternal);
		}

		void ProcessEventsInternal()
		{
			// Each event goes to all providers in queue order. Unknown types, START included, are
			// only dequeued because nothing here enqueues them.
			do
			{
				if (EventQueue.Count < 1)
				{
					return;
				}

				var evt = EventQueue.Dequeue();
				foreach (var provider in Providers)
				{
					switch (evt.Type)
					{
						case AnalyticsEvent.START: provider.StartSession(); break;
						case AnalyticsEvent.ENTER: provider.EnterWidget(evt.Message); break;
						case AnalyticsEvent.LEAVE: provider.LeaveWidget(); break;
					}
				}
			} while (EventQueue.Count > 0);
		}

		/// <summary>
		/// If we have external analytics, collect events and publish them
		/// </summary>
		/// <param name="type"></param>
		/// <param name="msg"></param>
		/// <param name="duration"></param>
		void AddInternal(int type, string msg = null, int duration = 0)
		{
			// With no providers, events are dropped instead of queued, so registering a provider
			// later does not replay them.
			if ((Providers.Count < 1) || shuttingdown)
			{
				return;
			}

			EventQueue.Enqueue(
				new AnalyticsEvent
				{
					Message = msg,
					Type = type
				}
			);

			// Each event schedules a flush after 100 ms, and the field keeps only the latest
			// timer. Any flush empties the whole queue.
			pulser = PulseTimerManager.CreateDelayedAction(100, ProcessEvents);
		}

		public void EnterWidget(string path)
		{
			AddInternal(AnalyticsEvent.ENTER, path);
		}

		public void LeaveWidget()
		{
			AddInternal(AnalyticsEvent.LEAVE);
		}


		internal class AnalyticsEvent
		{
			public const int START = 0;
			public const int ENTER = 1;
			public const int LEAVE = 2;

			public int Type { get; set; }
			public string Message { get; set; }
			public int Duration { get; set; }
		}
	}
}
