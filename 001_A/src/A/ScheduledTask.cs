/*
 * Lets a caller change or stop one scheduled entry; each setter edits the shared Entry, then calls
 * Scheduler.Update, which wakes the worker holding it or adds the entry again if no worker holds
 * it.
 */
using System;

namespace A
{
  internal sealed class ScheduledTask : IDisposable
  {
    private readonly Scheduler scheduler;

    private Scheduler.Entry entry;

    public ScheduledTask(Scheduler scheduler, Scheduler.Entry entry)
    {
      this.scheduler = scheduler;
      this.entry = entry;
    }

    /// <summary>
    /// Collecting this handle stops the entry, so a caller must keep a reference for as long as the
    /// task should keep running.
    /// </summary>
    ~ScheduledTask()
    {
      Dispose();
    }

    public void Dispose()
    {
      this.Action = null;
    }

    public long Interval
    {
      get
      {
        return entry.Interval;
      }
      set
      {
        // Shifts the pending run by the change in interval: NextTick 1000 with Interval 300 set to
        // 500 becomes 1200.
        entry.NextTick = entry.NextTick + value - entry.Interval;
        entry.Interval = value;
        scheduler.Update(entry);
      }
    }

    public DateTime StartAt
    {
      get
      {
        return entry.StartAt;
      }
      set
      {
        if (value.ToUniversalTime() < DateTime.UtcNow)
          return;
        entry.StartAt = value.ToUniversalTime();
        entry.StartTick = entry.StartAt.Ticks;
        if (entry.NextTick < entry.StartTick)
          entry.NextTick = entry.StartTick;
        scheduler.Update(entry);
      }
    }

    public DateTime StopAt
    {
      get
      {
        return entry.StopAt;
      }
      set
      {
        if (value.ToUniversalTime() < DateTime.UtcNow)
          this.Action = null;
        else
          entry.StopAt = value.ToUniversalTime();
        scheduler.Update(entry);
      }
    }

    public Action Action
    {
      get
      {
        return entry.Action;
      }
      set
      {
        // Null stops the entry by moving StopAt 5 seconds into the past; the action itself is
        // kept, and the worker removes the entry when it next comes due.
        if (value == null)
          entry.StopAt = DateTime.UtcNow.AddSeconds(-5.0);
        else
          entry.Action = value;
        scheduler.Update(entry);
      }
    }

    public void Stop()
    {
      this.Action = null;
    }
  }

}
