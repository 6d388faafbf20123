/*
 * Queues show and hide requests for registered message views and delivers them later on the main
 * thread. Each queued request schedules Do 100 ms ahead, and Do runs StartProcess on the main
 * thread to drain the queue. Flush instead drains the queue at once, tells each view that
 * initialization has finished, and unregisters every view. After that, Enqueue drops all requests
 * until a view registers again.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor
{
	sealed class MainViewSystemMessageServiceManager
	{
		const int DisplayMessageViewType = 0;
		const int ShowMessageType = 1;
		const int HideViewType = 2;

		public MainViewSystemMessageServiceManager()
		{
			views_ = new List<ISystemMessageServiveViewClient>();
			queue_ = new Queue<QueueRecord>();
		}

		/// <summary>
		/// Ignores null and views already registered.
		/// </summary>
		public void Register(ISystemMessageServiveViewClient view)
		{
			if (view == null) return;

			if (!views_.Contains(view))
				views_.Add(view);
		}

		public void Flush()
		{
			// Raised while flushing so that any Enqueue called from a view callback is dropped
			// rather than queued.
			isFlushed_ = true;

			try
			{
				StartProcess();
				views_.ForEach(system => system.Initializationfinished());
				views_.Clear();
			}
			finally
			{
				isFlushed_ = false;
			}
		}

		void Do()
		{
			MainThread.Run(() => {
				StartProcess();
			});
		}

		/// <summary>
		/// Delivers each record to every view in registration order until the queue is empty, and
		/// ignores unknown type codes.
		/// </summary>
		void StartProcess()
		{
			int fif = queue_.Count;
			do
			{
				if (queue_.Count < 1)
					return;

				var record = queue_.Dequeue();

				foreach (var view in views_)
				{
					switch (record.Type)
					{
						case DisplayMessageViewType:
							view.DisplayMessageView();
							break;
						case ShowMessageType:
							view.ShowMessageText(record.Message);
							break;
						case HideViewType:
							view.HideView();
							break;
					}
				}

				fif = queue_.Count;
			} while (fif > 0);
		}

		void Enqueue(int type, string message = null, int duration = 0)
		{
			// Requests are discarded when no view is registered or while a Flush is running.
			if (views_.Count < 1 || isFlushed_)
				return;

			queue_.Enqueue(new QueueRecord { Message = message, Type = type });
			// Each enqueue schedules its own run, so a later run may find the queue already
			// drained and return at once.
			scheduledTask_ = A.Scheduler.RunAfter(TimeSpan.FromMilliseconds(100), Do);
		}

		public void ShowMessage(string message)
		{
			Enqueue(ShowMessageType, message, 0);
		}

		public void HideMessage()
		{
			Enqueue(HideViewType, null, 0);
		}

		internal sealed class QueueRecord
		{
			public int Type { get; set; }

			public string Message { get; set; }

			public int Duration { get; set; }
		}

		A.ScheduledTask scheduledTask_;
		Queue<QueueRecord> queue_;
		List<ISystemMessageServiveViewClient> views_;
		bool isFlushed_;
	}
}
