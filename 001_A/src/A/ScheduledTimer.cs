/*
 * Wraps a scheduler entry and exposes its interval, start time, stop time and action as
 * properties. Each setter edits the shared entry and then hands it back to the scheduler through
 * I. Clearing the action, Cancel, Dispose and the finalizer all stop the entry by moving its stop
 * time into the past rather than removing it.
 */
using System;

namespace A
{
    internal sealed class ScheduledTimer : IDisposable
    {
        readonly GDV scheduler;
        GDV.YDV entry;
        public ScheduledTimer(GDV scheduler, GDV.YDV entry)
        {
            this.scheduler = scheduler;
            this.entry = entry;
        }

        ~ScheduledTimer()
        {
            Dispose();
        }

        public void Dispose()
        {
            Action = null;
        }

        public long Interval
        {
            get { return entry.Interval; }
            set
            {
                // Shifts the pending tick by the change, so interval 100 to 150 with NextTick 1000
                // gives 1050.
                entry.NextTick += value - entry.Interval;
                entry.Interval = value;
                scheduler.I(entry);
            }
        }

        public DateTime StartAt
        {
            get => entry.StartAt;
            set
            {
                // A start time already in the past is ignored without error.
                if (value.ToUniversalTime() >= DateTime.UtcNow)
                {
                    entry.StartAt = value.ToUniversalTime();
                    entry.StartTick = entry.StartAt.Ticks;
                    // Pushes the next tick forward so nothing runs before the new start.
                    if (entry.NextTick < entry.StartTick)
                    {
                        entry.NextTick = entry.StartTick;
                    }
                    scheduler.I(entry);
                }
            }
        }

        public DateTime StopAt
        {
            get => entry.StopAt;
            set
            {
                // A stop time already in the past cancels the entry instead of being stored.
                if (value.ToUniversalTime() < DateTime.UtcNow)
                {
                    Action = null;
                }
                else
                {
                    entry.StopAt = value.ToUniversalTime();
                }
                scheduler.I(entry);
            }
        }

        public Action Action
        {
            get => entry.Action;
            set
            {
                if (value == null)
                {
                    // Null is never stored; the old action stays, but its stop time now lies five
                    // seconds in the past.
                    entry.StopAt = DateTime.UtcNow.AddSeconds(-5D);
                }
                else
                {
                    entry.Action = value;
                }
                scheduler.I(entry);
            }
        }

        public void Cancel()
        {
            Action = null;
        }
    }
}
