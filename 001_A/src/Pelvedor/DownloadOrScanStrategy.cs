/*
 * Queues display notifications and delivers them to registered handlers. DoEndShowAlert and
 * DoEndShow enqueue an element and schedule ProcessDispatchQueue through Misc.SetTimeout with 100.
 * The dispatch runs ProcessMessageQueue via Misc.CallOnMainThread, which drains the queue and
 * hands each element to every handler in registration order. ProcessMessages does one more
 * dispatch, then calls DoClose on each handler and empties the handler list; while it runs, new
 * messages are dropped.
 */
using Android.App;
using System;
using System.Collections.Generic;

namespace Pelvedor
{
	internal sealed class DownloadOrScanStrategy
	{
		private Timer timer;

		private Queue<QueueElement> messageQueue;

		private List<MessageHandler> handlers;

		/// <summary>
		/// Set only for the duration of ProcessMessages; while it is true, ExecuteMessage enqueues
		/// nothing.
		/// </summary>
		private bool isSuppressing;

		public DownloadOrScanStrategy()
		{
			this.handlers = new List<MessageHandler>();
			this.messageQueue = new Queue<QueueElement>();
		}

		/// <summary>
		/// Null handlers and handlers already registered are ignored, so each handler is called
		/// once per message.
		/// </summary>
		public void AddHandler(MessageHandler handler)
		{
			if (handler != null)
			{
				if (!this.handlers.Contains(handler))
				{
					this.handlers.Add(handler);
				}
			}
		}

		public void ProcessMessages()
		{
			this.isSuppressing = true;
			try
			{
				this.ProcessDispatchQueue();
				this.handlers.ForEach(handler => handler.DoClose());
				this.handlers.Clear();
			}
			finally
			{
				this.isSuppressing = false;
			}
		}

		private void ProcessDispatchQueue()
		{
			Misc.CallOnMainThread(new Action(this.ProcessMessageQueue));
		}

		private void ProcessMessageQueue()
		{
			int num;
			do
			{
				if (this.messageQueue.Count < 1)
				{
					return;
				}
				QueueElement queueElement = this.messageQueue.Dequeue();
				using (List<MessageHandler>.Enumerator enumerator = this.handlers.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						MessageHandler current = enumerator.Current;
						// Type 1 forwards the stored message text, while types 0 and 2 carry none;
						// any other type reaches no handler.
						switch (queueElement.Type)
						{
						case 0:
							current.DoBeginShow();
							break;
						case 1:
							current.DoEndShowAlert(queueElement.Message);
							break;
						case 2:
							current.DoEndShow();
							break;
						}
					}
				}
				int count = this.messageQueue.Count;
				num = count;
			}
			while (num > 0);
		}

		private void ExecuteMessage(int type, string message = null, int duration = 0)
		{
			// With no handlers the message is discarded rather than queued, so handlers added
			// later never see earlier messages.
			if (this.handlers.Count < 1 || this.isSuppressing)
			{
				return;
			}
			QueueElement item = new QueueElement
			{
				Message = message,
				Type = type
			};
			this.messageQueue.Enqueue(item);
			this.timer = Misc.SetTimeout(100, new Action(this.ProcessDispatchQueue));
		}

		public void DoEndShowAlert(string message)
		{
			this.ExecuteMessage(1, message, 0);
		}

		public void DoEndShow()
		{
			this.ExecuteMessage(2, null, 0);
		}

		private sealed class QueueElement
		{
			private int type;

			private string message;

			private int duration;

			public int Type
			{
				get
				{
					return this.type;
				}
				set
				{
					this.type = value;
				}
			}

			public string Message
			{
				get
				{
					return this.message;
				}
				set
				{
					this.message = value;
				}
			}

			public int Duration
			{
				get
				{
					return this.duration;
				}
				set
				{
					this.duration = value;
				}
			}
		}
	}
}
