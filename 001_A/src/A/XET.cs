/*
 * Schedules callbacks to run on a small pool of background threads, and also describes single sort
 * keys for LINQ ordering. The static XET entry points convert times to UTC ticks, wrap the
 * callback in a KET item and hand it to the shared Default instance. Default places the item on
 * one of three lazily created Worker threads and returns a JET for the pair. Each Worker waits on
 * three events (stop, wake, pause) or until its earliest due tick, runs due actions outside its
 * lock, reschedules them on the interval grid, and drops items that are past StopAt or that threw.
 * WET bundles a key selector, direction and comparer, and applies them as OrderBy or ThenBy steps.
 */
namespace A
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Threading;
	internal sealed class XET
	{
		/// <summary>
		/// The 3,000,000,000-tick interval is 300 seconds, longer than the one-minute window up to
		/// StopAt, so the action runs at most once. A null action, or a time already past, gives
		/// null instead of a handle.
		/// </summary>
		internal static JET G(DateTime time, Action action)
		{
			if ((object)action == null)
			{
				return null;
			}

			DateTime dateTime = time.ToUniversalTime();
			if (dateTime < DateTime.UtcNow)
			{
				return null;
			}

			XET instance = XET.Default;
			XET.KET item = instance.Assign(new XET.KET
			{
				Action = action,
				Interval = 3000000000L,
				StartTick = dateTime.Ticks,
				NextTick = dateTime.Ticks,
				StartAt = dateTime,
				StopAt = time.AddMinutes(1.0).ToUniversalTime()
			});
			return new JET(instance, item);
		}

		/// <summary>
		/// This is a delayed single run: after the first call, the next due check five minutes on
		/// finds StopAt passed and drops the item.
		/// </summary>
		internal static JET G(TimeSpan delay, Action action)
		{
			DateTime time = DateTime.Now.Add(delay);
			return XET.I(5 * 60 * 1000, time, time.AddMinutes(1.0), action);
		}

		internal static JET G(int delayMilliseconds, Action action)
		{
			DateTime time = DateTime.Now.AddMilliseconds(delayMilliseconds);
			return XET.I(5 * 60 * 1000, time, time.AddMinutes(1.0), action);
		}

		/// <summary>
		/// Repeats every interval from now until now plus the duration.
		/// </summary>
		internal static JET G(int intervalMilliseconds, TimeSpan duration, Action action)
		{
			return XET.I(intervalMilliseconds, DateTime.UtcNow, DateTime.UtcNow.Add(duration), action);
		}

		internal static JET G(int intervalMilliseconds, DateTime start, TimeSpan duration, Action action)
		{
			return XET.I(intervalMilliseconds, start, start.Add(duration), action);
		}

		/// <summary>
		/// Repeats every interval for one day from now.
		/// </summary>
		internal static JET Y(int intervalMilliseconds, Action action)
		{
			return XET.I(intervalMilliseconds, DateTime.UtcNow, DateTime.UtcNow.AddDays(1.0), action);
		}

		/// <summary>
		/// Milliseconds become ticks at 10,000 per millisecond, so 250 ms gives an interval of
		/// 2,500,000 ticks. NextTick starts at the start tick, so the first run happens once the
		/// start time is reached. An interval of zero makes the reschedule step divide by zero,
		/// which the worker handles like a throwing action.
		/// </summary>
		internal static JET I(int intervalMilliseconds, DateTime start, DateTime stop, Action action)
		{
			if ((object)action == null)
			{
				return null;
			}

			DateTime dateTime = start.ToUniversalTime();
			XET instance = XET.Default;
			XET.KET item = instance.Assign(new XET.KET
			{
				Action = action,
				Interval = intervalMilliseconds * 10000L,
				StartTick = dateTime.Ticks,
				NextTick = dateTime.Ticks,
				StartAt = dateTime,
				StopAt = stop.ToUniversalTime()
			});
			return new JET(instance, item);
		}

		/// <summary>
		/// If a worker already holds the item, that worker is woken to rescan its schedule;
		/// otherwise the item is assigned afresh, which also starts and wakes the chosen worker.
		/// </summary>
		public void G(XET.KET item)
		{
			XET.Worker[] array = this.workers;
			for (int i = 0; i < array.Length; i++)
			{
				XET.Worker worker = array[i];
				if ((worker != null) && worker.Contains(item))
				{
					worker.Wake();
					return;
				}
			}

			XET.KET assigned = this.Assign(item);
		}

		/// <summary>
		/// The first three calls each find the next empty slot, create a worker there and make it
		/// current. Once all slots are filled, the loop walks all the way round and the item goes
		/// to the worker at the unchanged currentIndex. Locking the array keeps two callers from
		/// filling the same slot.
		/// </summary>
		private XET.KET Assign(XET.KET item)
		{
			lock (this.workers)
			{
				int index = this.currentIndex;
				do
				{
					if (this.workers[index] == null)
					{
						this.workers[index] = new XET.Worker
						{
							Name = string.Format(PIF.C(122247), index)
						};
						this.currentIndex = index;
					}
					else
					{
						index = (index + 1) % this.workers.Length;
					}
				}
				while (index != this.currentIndex);
				this.workers[this.currentIndex].Add(item);
				return item;
			}
		}

		/// <summary>
		/// Each worker's pause event makes it wait with no timeout until it is woken or stopped.
		/// All with a lambda returning true simply visits every created worker.
		/// </summary>
		internal static void G()
		{
			XF entry = XF.V(PIF.C(122272));
			bool _ = (from worker in XET.Default.workers
				where worker != null
				select worker).All((XET.Worker worker) =>
				{
					worker.Pause();
					return true;
				});
		}

		/// <summary>
		/// Wakes every worker so each rescans at once, which also resumes paused ones.
		/// </summary>
		internal static void Y()
		{
			XF entry = XF.V(PIF.C(122309));
			bool _ = (from worker in XET.Default.workers
				where worker != null
				select worker).All((XET.Worker worker) =>
				{
					worker.Wake();
					return true;
				});
		}

		/// <summary>
		/// Stops the workers one after another, so each can take up to two seconds.
		/// </summary>
		internal static void I()
		{
			XF entry = XF.V(PIF.C(122344));
			bool _ = (from worker in XET.Default.workers
				where worker != null
				select worker).All((XET.Worker worker) =>
				{
					worker.Stop();
					return true;
				});
		}

		/// <summary>
		/// The item list is guarded by locking the Worker itself. Event 0 ends the loop, event 1
		/// triggers a rescan, and event 2 parks the loop until another signal.
		/// </summary>
		private sealed class Worker
		{
			private Thread thread;

			private string name;

			private List<XET.KET> items = new List<XET.KET>();

			private AutoResetEvent[] signals = new AutoResetEvent[]
			{
				new AutoResetEvent(false),
				new AutoResetEvent(false),
				new AutoResetEvent(false)
			};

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
				bool _ = this.signals[2].Set();
			}

			public void Wake()
			{
				bool _ = this.signals[1].Set();
			}

			public void Stop()
			{
				bool signalled = this.signals[0].Set();
				// Waits up to 2 seconds for the worker thread to end; if it has not ended by then,
				// the thread is aborted.
				Thread current = this.thread;
				if ((current != null) && !current.Join(2000))
				{
					current.Abort();
				}
				// Clearing the thread and the stop event lets a later Add start a fresh thread
				// that does not see the old stop signal.
				this.thread = null;
				bool cleared = this.signals[0].Reset();
			}

			public void Add(XET.KET item)
			{
				object sync = this;
				bool lockTaken = false;
				try
				{
					Monitor.Enter(sync, ref lockTaken);
					this.items.Add(item);
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(sync);
					}
				}
				// The thread is created on the first Add, or after Stop cleared it, and is a
				// background thread so it does not keep the process alive. Wake then makes an idle
				// loop rescan.
				if (this.thread == null)
				{
					this.thread = new Thread(new ThreadStart(this.Run))
					{
						Name = Name,
						IsBackground = true
					};
					this.thread.Start();
				}
				this.Wake();
			}

			public bool Contains(XET.KET item)
			{
				object sync = this;
				bool lockTaken = false;
				bool result;
				try
				{
					Monitor.Enter(sync, ref lockTaken);
					result = this.items.Contains(item);
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(sync);
					}
				}
				return result;
			}

			/// <summary>
			/// waitTicks encodes the state: negative waits for a signal with no timeout, zero
			/// rescans at once, and positive waits that many ticks.
			/// </summary>
			private void Run()
			{
				int signal = -1;
				long waitTicks = 0L;
				long lastErrorTick = 0L;
				int errorCount = 0;
				XET.KET item = null;
				List<XET.KET> expired = new List<XET.KET>();
				try
				{
					restart:
					try
					{
						while (true)
						{
							if (waitTicks < 0L)
							{
								signal = WaitHandle.WaitAny(this.signals);
							}
							else
							{
								// Waits above 100,000 ticks (10 ms) block on the events, with one
								// millisecond added so the wake lands just after the due tick; for
								// example, 2,500,000 ticks gives a 251 ms wait. A timeout returns
								// WaitHandle.WaitTimeout, which is neither 0 nor 2, so it leads to
								// a scan.
								if (waitTicks > 100000L)
								{
									signal = WaitHandle.WaitAny(this.signals, 1 + (int)Math.Min(waitTicks / 10000L, int.MaxValue - 1));
								}
								else
								{
									signal = -1;
								}
							}
							if (signal == 0)
							{
								break;
							}
							if (signal == 2)
							{
								waitTicks = -1L;
							}
							else
							{
								// nextTick collects the smallest due tick; previousNextTick lets a
								// dropped item's tick be taken back out of that minimum.
								long now = DateTime.UtcNow.Ticks;
								long nextTick = 9223372036854775807L;
								long previousNextTick = nextTick;
								int count = 0;
								object sync = this;
								bool lockTaken = false;
								try
								{
									Monitor.Enter(sync, ref lockTaken);
									// The count is read once and each item is fetched under a
									// separate lock, so Action runs without holding the lock and
									// Add is not blocked. Items added during the scan wait for the
									// next pass.
									count = this.items.Count;
								}
								finally
								{
									if (lockTaken)
									{
										Monitor.Exit(sync);
									}
								}
								expired.Clear();
								for (int index = 0; index < count; index++)
								{
									sync = this;
									lockTaken = false;
									try
									{
										Monitor.Enter(sync, ref lockTaken);
										item = this.items[index];
									}
									finally
									{
										if (lockTaken)
										{
											Monitor.Exit(sync);
										}
									}
									previousNextTick = nextTick;
									if (nextTick > item.NextTick)
									{
										nextTick = item.NextTick;
									}
									// An item runs only once both NextTick and StartTick are
									// reached; one past StopAt is queued for removal instead.
									if (item.NextTick <= now)
									{
										if (item.StartTick <= now)
										{
											DateTime stopAt = item.StopAt;
											if (stopAt.Ticks <= now)
											{
												expired.Add(item);
												nextTick = previousNextTick;
											}
											else
											{
												try
												{
													item.Action();
													// Reschedules on the grid anchored at StartTick,
													// skipping missed slots. With StartTick 0, Interval
													// 10 and now 23, (23-0)%10 is 3, so NextTick becomes
													// 23+10-3 = 30. Since nextTick already holds the old
													// due tick, this never lowers it, and the wait after
													// a run comes out as zero.
													item.NextTick = now + item.Interval - (now - item.StartTick) % item.Interval;
													if (nextTick > item.NextTick)
													{
														nextTick = item.NextTick;
													}
												}
												catch (Exception exception)
												{
													// A throwing action is logged and removed so it does
													// not fail on every pass.
													XF entry = XF.O(PIF.C(568176), exception.ToString());
													expired.Add(item);
													nextTick = previousNextTick;
												}
											}
										}
									}
								}
								sync = this;
								lockTaken = false;
								try
								{
									Monitor.Enter(sync, ref lockTaken);
									// Removal happens after the scan, under the same lock as Add,
									// so the indexes used during the scan stay valid.
									expired.ForEach(new Action<XET.KET>(this.Remove));
									if (this.items.Count > 0)
									{
										// For example, a nextTick 1,000 ticks ahead is under
										// 10,000 ticks (1 ms), so the thread sleeps 1 ms and
										// rescans without waiting. Overdue items clamp the wait to
										// 0, and an empty list waits for a signal.
										waitTicks = nextTick - now;
										if (waitTicks < 10000L)
										{
											Thread.Sleep(1);
										}
										if (waitTicks < 0L)
										{
											waitTicks = 0L;
										}
									}
									else
									{
										waitTicks = -1L;
									}
								}
								finally
								{
									if (lockTaken)
									{
										Monitor.Exit(sync);
									}
								}
							}
						}
						return;
					}
					catch (ThreadAbortException)
					{
						return;
					}
					catch (Exception exception)
					{
						// Other errors restart the loop with its state kept. The count resets when
						// 15,000 ms have passed since the previous error; a run of quick errors
						// pushing the count above five logs and ends the thread.
						errorCount++;
						XF entry = XF.Q(exception);
						if (Environment.TickCount - lastErrorTick >= 15000L)
						{
							errorCount = 0;
						}
						else if (errorCount > 5)
						{
							XF failure = XF.O(PIF.C(568233));
							return;
						}
						lastErrorTick = Environment.TickCount;
					}
					goto restart;
				}
				catch (Exception fatal)
				{
					XF.Q(fatal);
				}
			}

			/// <summary>
			/// Called only from Run's removal step, with the worker lock held.
			/// </summary>
			private void Remove(XET.KET item)
			{
				bool _ = this.items.Remove(item);
			}
		}

		/// <summary>
		/// Ticks are UTC DateTime ticks. C comes from the static lastId counter, which starts at
		/// -1, so the first item gets 0.
		/// </summary>
		internal sealed class KET
		{
			internal int C = XET.KET.lastId += 1;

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

			private static int lastId = -1;
		}

		/// <summary>
		/// Filled lazily by Assign, so there are at most three worker threads.
		/// </summary>
		private XET.Worker[] workers = new XET.Worker[3];

		private int currentIndex;

		/// <summary>
		/// Every static entry point uses this one instance, so all schedules share the same
		/// workers.
		/// </summary>
		private static XET Default = new XET();
	}
	internal sealed class WET<TSource>
	{
		/// <summary>
		/// KPT.T is the default direction, which the ordering methods treat as ascending.
		/// </summary>
		public WET(Func<TSource, object> expression)

			: this(KPT.T, expression)
		{
		}

		public WET(KPT direction, Func<TSource, object> expression)

			: this(direction, expression, null)
		{
		}

		/// <summary>
		/// A null comparer is passed through to Enumerable, which then uses the default object
		/// comparer, so the keys must be comparable through IComparable.
		/// </summary>
		public WET(KPT direction, Func<TSource, object> expression, IComparer<object> comparer)

			: this()
		{
			Pelvedor.Guard.NotNull(PIF.C(42782), expression);
			this.Direction = direction;
			this.Expression = expression;
			this.Comparer = comparer;
		}

		/// <summary>
		/// Direction C sorts descending and any other value ascending; as with Enumerable.OrderBy,
		/// sorting is deferred.
		/// </summary>
		internal IOrderedEnumerable<TSource> G(IEnumerable<TSource> source)
		{
			Pelvedor.Guard.NotNull(PIF.C(42610), source);
			KPT direction = Direction;
			if (direction == KPT.C)
			{
				return Enumerable.OrderByDescending<TSource, object>(source, this.Expression, this.Comparer);
			}
			return Enumerable.OrderBy<TSource, object>(source, this.Expression, this.Comparer);
		}

		/// <summary>
		/// With thenBy set, T adds an ascending secondary key and C a descending one. Otherwise the
		/// sequence is sorted anew with this as its primary key, and because OrderBy is stable the
		/// earlier order only breaks ties.
		/// </summary>
		internal IOrderedEnumerable<TSource> G(IOrderedEnumerable<TSource> source, bool thenBy = true)
		{
			Pelvedor.Guard.NotNull(PIF.C(42610), source);
			if (thenBy)
			{
				KPT direction = Direction;
				if (direction != KPT.T)
				{
					if (direction == KPT.C)
					{
						return Enumerable.ThenByDescending<TSource, object>(source, this.Expression, this.Comparer);
					}
				}
				else
				{
					return Enumerable.ThenBy<TSource, object>(source, this.Expression, this.Comparer);
				}
			}
			return this.G((IEnumerable<TSource>)source);
		}

		internal Func<TSource, object> Expression
		{
			get
			{
				return this.sortExpression;
			}
			private set
			{
				this.sortExpression = value;
			}
		}

		internal IComparer<object> Comparer
		{
			get
			{
				return this.sortComparer;
			}
			private set
			{
				this.sortComparer = value;
			}
		}

		internal KPT Direction
		{
			get
			{
				return this.sortDirection;
			}
			private set
			{
				this.sortDirection = value;
			}
		}

		private WET()
		{
		}

		private Func<TSource, object> sortExpression;

		private IComparer<object> sortComparer;

		private KPT sortDirection;
	}
}
