/*
 * Queues notify and dismiss items and hands them, in order, to every registered YIZ listener.
 * Enqueue drops items when no listener is registered or Close is running, and otherwise passes
 * ScheduleProcessing to ARZ.H. ScheduleProcessing passes ProcessQueue to NQ.Z, and ProcessQueue
 * drains the queue. Close schedules one more pass, calls Z on each listener and then removes all
 * of them.
 */
using System;
using System.Collections.Generic;

namespace A
{
	internal sealed class NotificationQueue
	{
		private ZRZ timer;

		private Queue<NotificationQueue.NotificationItem> items;

		private List<YIZ> listeners;

		private bool closing;

		public NotificationQueue()
		{
			listeners = new List<YIZ>();
			items = new Queue<NotificationQueue.NotificationItem>();
		}

		public void AddListener(YIZ listener)
		{
			// Null listeners and ones already registered are ignored, so no listener receives an
			// item twice.
			if (listener != null && !listeners.Contains(listener))
			{
				listeners.Add(listener);
			}
		}

		public void Close()
		{
			// Enqueue discards items while this is set, and the finally block clears it even if a
			// listener throws.
			closing = true;
			try
			{
				ScheduleProcessing();
				listeners.ForEach(listener => listener.Z());
				listeners.Clear();
			}
			finally
			{
				closing = false;
			}
		}

		private void ScheduleProcessing()
		{
			NQ.Z(new Action(ProcessQueue));
		}

		private void ProcessQueue()
		{
			while (true)
			{
				if (items.Count < 1)
				{
					break;
				}
				NotificationQueue.NotificationItem item = items.Dequeue();
				foreach (YIZ listener in listeners)
				{
					// Type 1 passes Message to W and type 2 calls Q. For example, Notify("a") then
					// Dismiss() gives each listener W("a") and then Q().
					switch (item.Type)
					{
					case 0:
						listener.C();
						break;
					case 1:
						listener.W(item.Message);
						break;
					case 2:
						listener.Q();
						break;
					}
				}
				if (items.Count <= 0)
				{
					return;
				}
			}
		}

		private void Enqueue(int type, string message = null, int duration = 0)
		{
			if (listeners.Count < 1 || closing)
			{
				return;
			}
			this.items.Enqueue(new NotificationQueue.NotificationItem
			{
				Message = message,
				Type = type
			});
			this.timer = ARZ.H(100, new Action(this.ScheduleProcessing));
		}

		public void Notify(string message)
		{
			Enqueue(1, message, 0);
		}

		public void Dismiss()
		{
			Enqueue(2, null, 0);
		}

		internal sealed class NotificationItem
		{
			private int type;

			private string message;

			private int duration;

			public int Type
			{
				get
				{
					return type;
				}
				set
				{
					type = value;
				}
			}

			public string Message
			{
				get
				{
					return message;
				}
				set
				{
					message = value;
				}
			}

			public int Duration
			{
				get
				{
					return duration;
				}
				set
				{
					duration = value;
				}
			}

			public NotificationItem()
			{
			}
		}
	}
}
