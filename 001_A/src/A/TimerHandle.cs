/*
 * Wraps one XJB.UJB entry: each setter edits the entry's timing or delegate and then passes the
 * entry to owner.T. Stopping, disposing and assigning a null Action set StopAt five seconds in the
 * past rather than clearing the delegate.
 */
using System;

namespace A
{
	internal sealed class TimerHandle : IDisposable
	{
		private readonly XJB owner;
		private XJB.UJB entry;
		public TimerHandle(XJB owner, XJB.UJB entry) { this.owner = owner; this.entry = entry; }

		~TimerHandle() { Dispose(); }
		public void Dispose() { Action = null; }

		public long Interval
		{
			get { return entry.Interval; }
			// NextTick moves by the difference in interval, so the pending tick keeps its offset:
			// changing 100 to 150 moves it 50 ticks later.
			set { entry.NextTick += value - entry.Interval; entry.Interval = value; owner.T(entry); }
		}

		public DateTime StartAt
		{
			get { return entry.StartAt; }
			set
			{
				// A start time already in the past is ignored, and owner.T is not called.
				if (value.ToUniversalTime() < DateTime.UtcNow) return;
				entry.StartAt = value.ToUniversalTime();
				entry.StartTick = entry.StartAt.Ticks;
				if (entry.NextTick < entry.StartTick) entry.NextTick = entry.StartTick;
				owner.T(entry);
			}
		}

		public DateTime StopAt
		{
			get { return entry.StopAt; }
			set
			{
				if (value.ToUniversalTime() < DateTime.UtcNow) Action = null;
				else entry.StopAt = value.ToUniversalTime();

				owner.T(entry);
			}
		}

		public Action Action
		{
			get { return entry.Action; }
			set
			{
				// A null value keeps the old delegate.
				if (value == null) entry.StopAt = DateTime.UtcNow.AddSeconds(-5);
				else entry.Action = value;
				owner.T(entry);
			}
		}

		public void Stop() { Action = null; }
	}
}
