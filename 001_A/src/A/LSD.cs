/*
 * Runs timed and repeating actions on up to three background threads, and wraps one sort rule for
 * LINQ orderings. The static LSD calls turn a start, interval and stop time into a TSD item kept
 * in UTC DateTime ticks. They hand that item to the one shared LSD instance, which places it on an
 * ASD daemon and starts that daemon's thread on first use. Each daemon passes over its own list,
 * runs due actions, moves each next tick onto its interval grid, drops expired or throwing items
 * and waits on its three signals until the earliest next tick. CSD applies a key selector,
 * direction and optional comparer through OrderBy or ThenBy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace A
{
    //Tick schedule daemon
    //Uses multiple threads to process ticks
    internal sealed class LSD
    {
        /// <summary>
        /// Filled lazily by AddItem; a null slot means that daemon was never created.
        /// </summary>
        ASD[] Daemons = new ASD[3];
        /// <summary>
        /// Index of the daemon AddItem created last; once all three slots exist it no longer
        /// changes.
        /// </summary>
        int CurrentDaemon;

        #region Singleton

        /// <summary>
        /// The single instance every static call works on.
        /// </summary>
        static LSD i = new LSD();
        internal static ISD U(DateTime time, Action action)
        {
            if (action == null)
            {
                return null;
            }
            // Compared in UTC ticks, so Local and Utc times for the same instant behave alike; a
            // past time returns null.
            long tickstart = time.ToUniversalTime().Ticks;
            if (tickstart < DateTime.UtcNow.Ticks)
            {
                return null;
            }
            // The 5-minute interval (3,000,000,000 ticks) exceeds the 1-minute stop window, so the
            // next due tick after the first run falls past StopAt and the item is removed rather
            // than run again.
            var t = new TSD
            {
                Action = action,
                Interval = 3000000000L,
                StartTick = tickstart,
                NextTick = tickstart,
                StartAt = time.ToUniversalTime(),
                StopAt = time.AddMinutes(1).ToUniversalTime()
            };
            // The returned ISD is built from the shared instance and the stored item.
            return new ISD(i, i.AddItem(t));
        }
        /// <summary>
        /// Runs once after the delay from local now; R converts the local start to UTC, and the
        /// 5-minute interval against the 1-minute window again gives a single run.
        /// </summary>
        internal static ISD U(TimeSpan time, Action action)
        {
            DateTime start = DateTime.Now.Add(time);
            return R(5 * 60 * 1000, start, start.AddMinutes(1), action);
        }
        /// <summary>
        /// Same as the TimeSpan overload in milliseconds; 2000 runs the action once, about 2 s from
        /// now.
        /// </summary>
        internal static ISD U(int millisecseconds, Action action)
        {
            DateTime start = DateTime.Now.AddMilliseconds(millisecseconds);
            return R(5 * 60 * 1000, start, start.AddMinutes(1), action);
        }
        /// <summary>
        /// Repeats every millisecseconds from now until scheduleTime has passed; the first run
        /// comes on the daemon's next pass.
        /// </summary>
        internal static ISD U(int millisecseconds, TimeSpan scheduleTime, Action action)
        {
            return R(millisecseconds, DateTime.UtcNow, DateTime.UtcNow.Add(scheduleTime), action);
        }
        internal static ISD U(int millisecseconds, DateTime startAt, TimeSpan runTime, Action action)
        {
            return R(millisecseconds, startAt, startAt.Add(runTime), action);
        }
        internal static ISD G(int millisecseconds, Action action)
        {
            return R(millisecseconds, DateTime.UtcNow, DateTime.UtcNow.AddDays(1), action);
        }
        /// <summary>
        /// Builds the item for every overload but the DateTime one. Milliseconds become ticks at
        /// 10,000 each, so 250 ms gives 2,500,000. ToUniversalTime treats Local and Unspecified
        /// values as local time and leaves Utc ones unchanged. A start in the past is accepted
        /// here. An interval of zero makes the next-tick modulo throw after the first run, and the
        /// daemon then drops the item.
        /// </summary>
        internal static ISD R(int millisecseconds, DateTime startFromUtc, DateTime finishAtUtc, Action action)
        {
            if (action == null)
            {
                return null;
            }
            long startInTick = startFromUtc.ToUniversalTime().Ticks;
            var t = new TSD
            {
                Action = action,
                Interval = millisecseconds * 10000L,
                StartTick = startInTick,
                NextTick = startInTick,
                StartAt = startFromUtc.ToUniversalTime(),
                StopAt = finishAtUtc.ToUniversalTime()
            };
            return new ISD(i, i.AddItem(t));
        }

        /// <summary>
        /// If a daemon already holds the item it is only woken, making it pass over its list at
        /// once; otherwise the item is placed like a new one.
        /// </summary>
        public void U(TSD item)
        {
            for (int i = 0; i < Daemons.Length; i++)
            {
                if (Daemons[i] != null)
                {
                    if (Daemons[i].Contains(item))
                    {
                        Daemons[i].Wake();
                        return;
                    }
                }
            }
            AddItem(item);
        }

        /// <summary>
        /// Trace from a fresh start: the first three calls find slots 0, 1 and 2 empty in turn,
        /// create each and move CurrentDaemon to it. From the fourth call the scan walks 2→0→1→2
        /// without finding a gap, stops back at CurrentDaemon, and adds to daemon 2.
        /// </summary>
        TSD AddItem(TSD item)
        {
            lock (Daemons)
            {
                int daemon = CurrentDaemon;
                do
                {
                    if (Daemons[daemon] == null)
                    {
                        // Also becomes the thread name, e.g. "LSD_1".
                        Daemons[daemon] = new ASD() { Name = string.Format("LSD_{0}", daemon) };
                        CurrentDaemon = daemon;
                    }
                    else
                    {
                        daemon = (daemon + 1) % Daemons.Length;
                    }
                } while (daemon != CurrentDaemon);

                Daemons[CurrentDaemon].Add(item);
                return item;
            }
        }

        /// <summary>
        /// Sends the hold signal to every created daemon; All with a lambda returning true serves
        /// only to visit each one.
        /// </summary>
        internal static void U()
        {
            IU.H("LSD.StopAll");
            i.Daemons.Where(d => d != null).All(d => { d.Hold(); return true; });
        }
        /// <summary>
        /// Sends the wake signal, so a held daemon resumes passing over its items.
        /// </summary>
        internal static void G()
        {
            IU.H("LSD.PauseAll");
            i.Daemons.Where(d => d != null).All(d => { d.Wake(); return true; });
        }

        /// <summary>
        /// Kills each daemon in turn, waiting up to 2 s apiece; daemons and their lists stay in the
        /// array, and a later Add starts a fresh thread that resumes the kept items.
        /// </summary>
        internal static void R()
        {
            IU.H("LSD.StartAll");
            i.Daemons.Where(d => d != null).All(d => { d.Kill(); return true; });
        }
        #endregion

        #region Daemon class
        /// <summary>
        /// One worker thread with its own list. Signal 0 ends the loop, 1 forces a pass, and 2
        /// parks the loop until another signal arrives. The list is guarded by lock(this) because
        /// Add and Contains run on caller threads.
        /// </summary>
        class ASD
        {
            Thread thread;
            /// <summary>
            /// Each AutoResetEvent Set is consumed by one wait, and WaitAny reports the lowest set
            /// index, so a pending stop wins over wake and hold.
            /// </summary>
            AutoResetEvent[] Signals = new AutoResetEvent[] { new AutoResetEvent(false), new AutoResetEvent(false), new AutoResetEvent(false) };
            List<TSD> Items = new List<TSD>();
            string name;
            public string Name { get { return name; } set { name = value; } }

            public void Hold()
            {
                Signals[2].Set();
            }

            public void Wake()
            {
                Signals[1].Set();
            }

            /// <summary>
            /// If the thread does not end within 2 s, it is aborted. The daemon
            /// exits on ThreadAbortException without restarting.
            /// </summary>
            public void Kill()
            {
                Signals[0].Set();
                // The stop signal is consumed by the daemon's own wait, so the thread itself is
                // awaited here.
                if (thread != null && !thread.Join(2000))
                {
                    thread.Abort();
                }
                thread = null;
                Signals[0].Reset();
            }

            /// <summary>
            /// Starts the thread if none exists, including after Kill cleared it, then wakes the
            /// loop so its wait accounts for the new item.
            /// </summary>
            public void Add(TSD item)
            {
                lock (this)
                {
                    Items.Add(item);
                }
                if (thread == null)
                {
                    thread = new Thread(Daemon) { Name = Name, IsBackground = true };
                    thread.Start();
                }
                Wake();
            }

            public bool Contains(TSD item)
            {
                lock (this)
                {
                    return Items.Contains(item);
                }
            }

            /// <summary>
            /// sleep holds the ticks until the earliest NextTick, with -1 meaning wait only for a
            /// signal; it starts at 0 so the first pass runs at once. All state sits before the
            /// restart label and so survives a crash.
            /// </summary>
            void Daemon()
            {
                int idx = -1;
                //polling interval in ticks
                long sleep = 0;

                long lastCrash = 0;
                int crashTimes = 0;
                TSD item = null;
                List<TSD> xItems = new List<TSD>();
                restart:
                try
                {
                    while (true)
                    {
                        // Above 100,000 ticks (10 ms) the timeout is the whole milliseconds plus
                        // 1, e.g. 250,000 ticks gives 26 ms, with the cap keeping that +1 from
                        // overflowing; from 0 to 100,000 the pass runs without waiting.
                        if (sleep < 0)
                        {
                            idx = WaitHandle.WaitAny(Signals);
                        }
                        else if (sleep > 100000)
                        {
                            idx = WaitHandle.WaitAny(Signals, 1 + (int)Math.Min(sleep / 10000, int.MaxValue - 1));
                        }
                        else
                        {
                            idx = -1;
                        }
                        switch (idx)
                        {
                            case 0:
                                // The thread method returns and the thread ends; Kill then clears
                                // the reference.
                                return;
                            case 2:
                                // no sleep, got request
                                sleep = -1;
                                break;
                            // Covers the wake signal, a wait timeout and the no-wait case.
                            default:
                                long now, next = long.MaxValue, minNext = next;
                                DateTime utc = DateTime.UtcNow;
                                now = utc.Ticks;
                                // Count is read once, so items added during the pass wait for the
                                // next one; indexes stay valid because only this thread removes
                                // items, and only after the scan.
                                int count = 0;
                                lock (this)
                                {
                                    count = Items.Count;
                                }

                                xItems.Clear();

                                for (int p = 0; p < count; p++)
                                {
                                    lock (this)
                                    {
                                        item = Items[p];
                                    }
                                    // next is the earliest tick seen so far; minNext keeps its
                                    // value from before this item so it can be restored if the
                                    // item is dropped.
                                    minNext = next;
                                    if (next > item.NextTick)
                                    {
                                        next = item.NextTick;
                                    }

                                    if (item.NextTick <= now)
                                    {
                                        if (item.StartTick <= now)
                                        {
                                            utc = item.StopAt;
                                            // Past StopAt the item is removed without running,
                                            // even when the thread reaches it late and it never
                                            // ran.
                                            if (utc.Ticks <= now)
                                            {
                                                xItems.Add(item);
                                                next = minNext;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    item.Action();
                                                    // Moves to the first point of the grid StartTick +
                                                    // k·Interval strictly after now, so late runs don't
                                                    // drift: with StartTick 0, Interval 100 and now 250
                                                    // it gives 250 + 100 − 50 = 300, and now 300 gives
                                                    // 400; missed points are skipped, not made up.
                                                    item.NextTick = now + item.Interval - ((now - item.StartTick) % item.Interval);
                                                    if (next > item.NextTick)
                                                    {
                                                        next = item.NextTick;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // The item is dropped and never runs again, while
                                                    // the rest of the pass carries on.
                                                    IU.O("LSD.Daemon.LSD({0}).Main: UNHANDLED Exception in action: {1}", ex.ToString());
                                                    xItems.Add(item);
                                                    next = minNext;
                                                }
                                            }
                                        }
                                    }
                                }
                                lock (this)
                                {
                                    // Removing only after the scan keeps the indexes used above
                                    // valid.
                                    xItems.ForEach(Remove);

                                    if (Items.Count > 0)
                                    {
                                        // When an action ran in this pass, next is at most that
                                        // item's old due tick, so sleep comes out zero or negative
                                        // and another pass follows.
                                        sleep = next - now;
                                        // Under 1 ms (10,000 ticks) the thread sleeps 1 ms while
                                        // holding the lock, so Add and Contains block meanwhile;
                                        // clamping to 0 makes the next loop pass without waiting.
                                        if (sleep < 10000) Thread.Sleep(1);
                                        if (sleep < 0) sleep = 0;
                                    }
                                    else
                                    {
                                        // With an empty list the thread stays alive and waits only
                                        // for a signal, which Add sends.
                                        sleep = -1;
                                    }
                                }
                                break;
                        }


                    }
                }
                catch(ThreadAbortException)
                {
                    // An abort from Kill ends the thread without the restart below.
                    return;
                }
                catch (Exception ex)
                {
                    // Restart throttle. After a crash the loop is resumed; the counter only
                    // matters for crashes within 15 s of each other, and
                    // more than five in that window stops the daemon.
                    try
                    {
                        // Trace: lastCrash starts at 0, so the first crash resets crashTimes to 0
                        // unless the system started under 15 s ago. Each later crash within 15 s
                        // of the one before adds 1, so the seventh in such a chain ends the
                        // thread.
                        crashTimes++;
                        IU.C(ex);
                        if ((Environment.TickCount - lastCrash) < 15000)
                        {
                            if (crashTimes > 5)
                            {
                                IU.O("LSD.Daemon.LSD({0}).Main: exception of exception");
                                return;
                            }
                        }
                        else
                        {
                            crashTimes = 0;
                        }
                        lastCrash = Environment.TickCount;
                    }
                    catch (Exception exa)
                    {
                        IU.C(exa);
                    }
                    // Re-enters the try with sleep unchanged, so the loop resumes with the wait it
                    // had before the crash.
                    goto restart;
                }
            }

            /// <summary>
            /// Runs only from the daemon's pass, inside lock(this).
            /// </summary>
            void Remove(TSD item)
            {
                Items.Remove(item);
            }

        }
        #endregion
        #region Tick schedule Item class
        /// <summary>
        /// All ticks are UTC DateTime ticks of 100 ns. The daemon reads StartTick, NextTick,
        /// Interval, StopAt and Action, and changes only NextTick.
        /// </summary>
        internal sealed class TSD
        {
            /// <summary>
            /// counter starts at -1, so the first item gets 0, then 1, 2 and so on.
            /// </summary>
            internal int D = ++counter;
            static int counter = -1;
            long nextTick;
            public long NextTick
            {
                get { return nextTick; }
                set { nextTick = value; }
            }

            long startTick;
            public long StartTick
            {
                get { return startTick; }
                set { 
                    startTick = value; }
            }

            long interval;
            public long Interval
            {
                get { return interval; }
                set { interval = value; }
            }
            DateTime startAt;
            public DateTime StartAt
            {
                get { return startAt; }
                set { startAt = value; }
            }
            DateTime stopAt;
            public DateTime StopAt
            {
                get { return stopAt; }
                set { stopAt = value; }
            }
            Action action;
            public Action Action
            {
                get { return action; }
                set { action = value; }
            }

        }
        #endregion
    }

    /// <summary>
    /// A null comparer makes OrderBy and ThenBy fall back to the default comparer for the object
    /// keys.
    /// </summary>
    internal sealed class CSD<T0>
    {
        /// <summary>
        /// Reached only through the three-argument constructor's chain.
        /// </summary>
        private CSD()
        {
        }

        /// <summary>
        /// Ascending with no comparer.
        /// </summary>
        public CSD(Func<T0, object> expression)
            : this(Pelvedor.Core.SortDirection.Ascending, expression)
        {
        }

        public CSD(Pelvedor.Core.SortDirection direction, Func<T0, object> expression)
            : this(direction, expression, null)
        {
        }

        public CSD(Pelvedor.Core.SortDirection direction, Func<T0, object> expression, IComparer<object> comparer)
            : this()
        {
            Pelvedor.Guard.NotNull("expression", expression);
            Direction = direction;
            Expression = expression;
            Comparer = comparer;
        }

        internal Func<T0, object> Expression { get; private set; }

        internal IComparer<object> Comparer { get; private set; }

        internal Pelvedor.Core.SortDirection Direction { get; private set; }

        /// <summary>
        /// Starts a new ordering. Descending sorts descending; any other value sorts ascending.
        /// </summary>
        internal IOrderedEnumerable<T0> U(IEnumerable<T0> items)
        {
            Pelvedor.Guard.NotNull("items", items);
            switch (Direction)
            {
                case Pelvedor.Core.SortDirection.Descending:
                    return items.OrderByDescending(Expression, Comparer);
                default:
                    return items.OrderBy(Expression, Comparer);
            }
        }

        /// <summary>
        /// When authoritative, the rule is added as a secondary key after the existing ordering.
        /// Otherwise, or for a direction other than Ascending or Descending, the existing ordering is dropped and
        /// replaced by this key alone.
        /// </summary>
        internal IOrderedEnumerable<T0> U(IOrderedEnumerable<T0> items, bool authoritative = true)
        {
            Pelvedor.Guard.NotNull("items", items);
            if (authoritative)
            {
                switch (Direction)
                {
                    case Pelvedor.Core.SortDirection.Ascending:
                        return items.ThenBy(Expression, Comparer);
                    case Pelvedor.Core.SortDirection.Descending:
                        return items.ThenByDescending(Expression, Comparer);
                }
            }
            // The cast selects the IEnumerable overload; without it this overload would call
            // itself.
            return U((IEnumerable<T0>)items);
        }
    }
}
