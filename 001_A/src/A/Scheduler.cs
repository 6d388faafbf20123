/*
 * Runs actions on background threads at set times or intervals. The static Run methods build an
 * Entry in UTC ticks, hand it to one shared instance that spreads entries over at most three
 * Worker threads, and return a ScheduledTask for later changes. Each worker waits until its
 * earliest due tick or a signal, then runs every due entry. It sets each entry's next tick on a
 * grid anchored at StartTick, and it removes entries that are past StopAt or whose action threw.
 * Pause, Resume and Shutdown signal every worker that exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace A
{
  internal sealed class Scheduler
  {
    private static Scheduler Instance = new Scheduler();

    private int current;

    private Scheduler.Worker[] workers = new Scheduler.Worker[3];

    /// <summary>
    /// Runs the action once: a 5-minute interval (3,000,000,000 ticks of 100 ns) with a stop time 1
    /// minute after the start puts the second run past StopAt, so the entry is removed then. A null
    /// action or a past time returns null.
    /// </summary>
    internal static ScheduledTask RunAt(DateTime time, Action action)
    {
      if (action == null)
        return null;
      DateTime start = time.ToUniversalTime();
      if (start < DateTime.UtcNow)
        return null;
      Scheduler scheduler = Scheduler.Instance;
      Scheduler.Entry entry = scheduler.Add(new Scheduler.Entry()
      {
        Action = action,
        Interval = 3000000000L,
        StartTick = start.Ticks,
        NextTick = start.Ticks,
        StartAt = start,
        StopAt = time.AddMinutes(1.0).ToUniversalTime()
      });
      return new ScheduledTask(scheduler, entry);
    }

    /// <summary>
    /// Uses the same one-shot pattern as RunAt, with a 300,000 ms interval and a stop 1 minute
    /// after the start. Unlike RunAt, a start in the past is not rejected, so the action runs on
    /// the next pass unless the stop time has also passed.
    /// </summary>
    internal static ScheduledTask RunAfter(TimeSpan delay, Action action)
    {
      DateTime time = DateTime.Now.Add(delay);
      return Scheduler.RunEvery(5 * 60 * 1000, time, time.AddMinutes(1.0), action);
    }

    internal static ScheduledTask RunAfter(int milliseconds, Action action)
    {
      DateTime time = DateTime.Now.AddMilliseconds(milliseconds);
      return Scheduler.RunEvery(5 * 60 * 1000, time, time.AddMinutes(1.0), action);
    }

    internal static ScheduledTask RunEvery(int milliseconds, TimeSpan duration, Action action)
    {
      return Scheduler.RunEvery(milliseconds, DateTime.UtcNow, DateTime.UtcNow.Add(duration), action);
    }

    internal static ScheduledTask RunEvery(int milliseconds, DateTime start, TimeSpan duration, Action action)
    {
      return Scheduler.RunEvery(milliseconds, start, start.Add(duration), action);
    }

    internal static ScheduledTask RunEvery(int milliseconds, Action action)
    {
      return Scheduler.RunEvery(milliseconds, DateTime.UtcNow, DateTime.UtcNow.AddDays(1.0), action);
    }

    /// <summary>
    /// Does not reject a past start. Interval converts milliseconds to ticks, so 250 ms becomes
    /// 2,500,000; the long literal makes the product long, so large values do not overflow int.
    /// </summary>
    internal static ScheduledTask RunEvery(int milliseconds, DateTime start, DateTime stop, Action action)
    {
      if (action == null)
        return null;
      DateTime startUtc = start.ToUniversalTime();
      Scheduler scheduler = Scheduler.Instance;
      Scheduler.Entry entry = scheduler.Add(new Scheduler.Entry()
      {
        Action = action,
        Interval = milliseconds * 10000L,
        StartTick = startUtc.Ticks,
        NextTick = startUtc.Ticks,
        StartAt = startUtc,
        StopAt = stop.ToUniversalTime()
      });
      return new ScheduledTask(scheduler, entry);
    }

    /// <summary>
    /// Waking the holding worker makes it rescan with the changed times, and it also ends a paused
    /// worker's wait. An entry that no worker holds, such as one removed after expiring or failing,
    /// is added again.
    /// </summary>
    public void Update(Scheduler.Entry entry)
    {
      foreach (Scheduler.Worker worker in workers)
      {
        if (worker != null && worker.Contains(entry))
        {
          worker.Wake();
          return;
        }
      }
      Add(entry);
    }

    /// <summary>
    /// Starting at current, the loop looks for an empty slot and wraps around; the first empty slot
    /// gets a new worker and becomes current. Once all three slots are filled, the search comes
    /// back to current and the entry joins that worker. For example, the first three entries create
    /// workers 0, 1 and 2, and later ones go to worker 2.
    /// </summary>
    private Scheduler.Entry Add(Scheduler.Entry entry)
    {
      lock (workers)
      {
        int index = current;
        do
        {
          if (workers[index] == null)
          {
            workers[index] = new Scheduler.Worker()
            {
              Name = string.Format(OJK.N(121667), index)
            };
            current = index;
          }
          else
            index = (index + 1) % workers.Length;
        }
        while (index != current);
        workers[current].Add(entry);
        return entry;
      }
    }

    internal static void Pause()
    {
      YK.H(OJK.N(121692));
      // All is given a lambda that always returns true, so it visits every non-null worker; the
      // result is unused.
      bool all = Scheduler.Instance.workers.Where(worker => worker != null).All(worker =>
      {
        worker.Pause();
        return true;
      });
    }

    internal static void Resume()
    {
      YK.H(OJK.N(121729));
      // Wake releases a paused worker's indefinite wait; the worker then rescans and computes its
      // own wait again.
      bool all = Scheduler.Instance.workers.Where(worker => worker != null).All(worker =>
      {
        worker.Wake();
        return true;
      });
    }

    internal static void Shutdown()
    {
      YK.H(OJK.N(121764));
      // Each Stop can wait up to 2 seconds for its thread, so this can block for several seconds
      // in all.
      bool all = Scheduler.Instance.workers.Where(worker => worker != null).All(worker =>
      {
        worker.Stop();
        return true;
      });
    }

    /// <summary>
    /// Owns one thread and the entries assigned to it. The entries list is guarded by lock(this),
    /// and in the signals array index 0 stops the loop in Run, 1 wakes it and 2 pauses it.
    /// </summary>
    private sealed class Worker
    {
      private List<Scheduler.Entry> entries = new List<Scheduler.Entry>();

      private AutoResetEvent[] signals = new AutoResetEvent[3]
      {
        new AutoResetEvent(false),
        new AutoResetEvent(false),
        new AutoResetEvent(false)
      };

      private Thread thread;

      private string name;

      public Worker()
      {
      }

      public string Name
      {
        get
        {
          return this.name;
        }
        set
        {
          this.name = value;
        }
      }

      public void Pause()
      {
        bool signalled = this.signals[2].Set();
      }

      public void Wake()
      {
        bool signalled = this.signals[1].Set();
      }

      public void Stop()
      {
        bool signalled = this.signals[0].Set();
        // Waits up to 2 seconds for the thread to end before the thread is aborted.
        if (this.thread == null || this.thread.Join(2000))
          return;
        this.thread.Abort();
        this.thread = null;
      }

      public void Add(Scheduler.Entry entry)
      {
        lock (this)
          this.entries.Add(entry);
        // The thread is created on the first Add and is a background thread, so it does not keep
        // the process alive.
        if (this.thread == null)
        {
          this.thread = new Thread(new ThreadStart(this.Run))
          {
            Name = this.Name,
            IsBackground = true
          };
          this.thread.Start();
        }
        // Wake makes Run rescan at once, so a new entry that is due sooner than the current wait
        // is not missed.
        this.Wake();
      }

      public bool Contains(Scheduler.Entry entry)
      {
        lock (this)
          return this.entries.Contains(entry);
      }

      private void Run()
      {
        // Starts at 0 so the first pass scans without waiting; -1 means wait only for a signal.
        long wait = 0L;
        long lastErrorTick = 0L;
        int errorCount = 0;
        List<Scheduler.Entry> expired = new List<Scheduler.Entry>();
        try
        {
          restart:
          try
          {
            while (true)
            {
              int signal;
              // Waits longer than 100,000 ticks (10 ms) use a timed wait of wait/10000 + 1 ms,
              // capped to fit an int; shorter waits skip waiting and scan at once. A timeout and a
              // wake both fall through to the scan.
              if (wait < 0L)
                signal = WaitHandle.WaitAny((WaitHandle[]) this.signals);
              else if (wait > 100000L)
                signal = WaitHandle.WaitAny((WaitHandle[]) this.signals, 1 + (int) Math.Min(wait / 10000L, int.MaxValue - 1));
              else
                signal = -1;
              if (signal == 0)
                return;
              // Pausing only sets an indefinite wait; the next signal, a wake included, resumes
              // scanning.
              if (signal == 2)
              {
                wait = -1L;
                continue;
              }
              long now = DateTime.UtcNow.Ticks;
              long next = long.MaxValue;
              int count;
              // The count is taken once and each entry is read under the lock, so entries added
              // during a pass wait for the next one. Indices stay valid because only this thread
              // removes entries.
              lock (this)
                count = this.entries.Count;
              expired.Clear();
              for (int index = 0; index < count; ++index)
              {
                Scheduler.Entry entry;
                lock (this)
                  entry = this.entries[index];
                long previous = next;
                // next tracks the earliest NextTick among the entries that are kept, so an expired
                // entry restores the previous value.
                if (next > entry.NextTick)
                  next = entry.NextTick;
                if (entry.NextTick <= now && entry.StartTick <= now)
                {
                  if (entry.StopAt.Ticks <= now)
                  {
                    expired.Add(entry);
                    next = previous;
                  }
                  else
                  {
                    try
                    {
                      entry.Action();
                      // Aligns the next run to StartTick plus a whole number of intervals and
                      // skips missed runs: StartTick 0, Interval 100 and now 250 give 250 + 100 -
                      // 50 = 300. An Interval of zero throws here and the entry is removed like a
                      // failing one.
                      entry.NextTick = now + entry.Interval - (now - entry.StartTick) % entry.Interval;
                      if (next > entry.NextTick)
                        next = entry.NextTick;
                    }
                    catch (Exception ex)
                    {
                      // An action that throws is removed and never runs again; the other entries
                      // still run in this pass.
                      YK.U(OJK.N(566925), new object[1]
                      {
                        ex.ToString()
                      });
                      expired.Add(entry);
                      next = previous;
                    }
                  }
                }
              }
              lock (this)
              {
                expired.ForEach(new Action<Scheduler.Entry>(this.Remove));
                // With no entries left, wait becomes -1 and the thread blocks until a signal.
                // Under 1 ms (10,000 ticks) the thread sleeps 1 ms, and between 1 and 10 ms the
                // loop scans again without pausing.
                if (this.entries.Count > 0)
                {
                  wait = next - now;
                  if (wait < 10000L)
                    Thread.Sleep(1);
                  if (wait < 0L)
                    wait = 0L;
                }
                else
                  wait = -1L;
              }
            }
          }
          catch (ThreadAbortException)
          {
            return;
          }
          catch (Exception ex)
          {
            ++errorCount;
            YK.G(ex);
            // More than five errors within 15 seconds ends the worker; an older error resets the
            // count. Otherwise the loop is resumed.
            if (Environment.TickCount - lastErrorTick < 15000L)
            {
              if (errorCount > 5)
              {
                YK.U(OJK.N(566982));
                return;
              }
            }
            else
              errorCount = 0;
            lastErrorTick = Environment.TickCount;
            // Re-enters the loop and keeps wait, errorCount and lastErrorTick.
            goto restart;
          }
        }
        catch (Exception ex)
        {
          YK.G(ex);
        }
      }

      private void Remove(Scheduler.Entry entry)
      {
        bool removed = this.entries.Remove(entry);
      }
    }

    /// <summary>
    /// Mutable state shared by reference between a worker thread and ScheduledTask; times are in
    /// UTC, and the tick fields and Interval are in 100 ns DateTime ticks.
    /// </summary>
    internal sealed class Entry
    {
      /// <summary>
      /// counter starts at -1 and is pre-incremented, so the first Entry gets Id 0.
      /// </summary>
      internal int Id = ++Scheduler.Entry.counter;
      private static int counter = -1;
      private long nextTick;
      private long startTick;
      private long interval;
      private DateTime startAt;
      private DateTime stopAt;
      private Action action;

      public long NextTick
      {
        get
        {
          return this.nextTick;
        }
        set
        {
          this.nextTick = value;
        }
      }

      public long StartTick
      {
        get
        {
          return this.startTick;
        }
        set
        {
          this.startTick = value;
        }
      }

      public long Interval
      {
        get
        {
          return this.interval;
        }
        set
        {
          this.interval = value;
        }
      }

      public DateTime StartAt
      {
        get
        {
          return this.startAt;
        }
        set
        {
          this.startAt = value;
        }
      }

      public DateTime StopAt
      {
        get
        {
          return this.stopAt;
        }
        set
        {
          this.stopAt = value;
        }
      }

      public Action Action
      {
        get
        {
          return this.action;
        }
        set
        {
          this.action = value;
        }
      }
    }
  }

}
