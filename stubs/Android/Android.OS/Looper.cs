// Stand-in for Mono.Android's Android.OS.Looper: a queue of work run in order on one thread. The main looper
// runs on a thread of its own, started when first asked for.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
	public sealed partial class Looper : Java.Lang.Object
	{
		[ThreadStatic]
		static Looper current;
		static Looper main;
		static readonly object mainLock = new object();
		static readonly Stopwatch clock = Stopwatch.StartNew();

		readonly List<Entry> queue = new List<Entry>();

		sealed class Entry
		{
			public long Due;
			public Action Work;
		}

		Looper()
		{
		}

		public static Looper MainLooper
		{
			get
			{
				lock (mainLock)
				{
					if (main == null)
					{
						var looper = new Looper();
						var ready = new ManualResetEventSlim();
						var thread = new Thread(() =>
						{
							current = looper;
							SynchronizationContext.SetSynchronizationContext(new Android.App.SyncContext());
							ready.Set();
							looper.RunLoop();
						});
						thread.IsBackground = true;
						thread.Name = "main";
						thread.Start();
						ready.Wait();
						main = looper;
					}
					return main;
				}
			}
		}

		public static Looper MyLooper()
		{
			return current;
		}

		void RunLoop()
		{
			while (true)
			{
				Entry next = null;
				lock (queue)
				{
					while (next == null)
					{
						if (queue.Count == 0)
						{
							Monitor.Wait(queue);
							continue;
						}
						var first = queue[0];
						var wait = first.Due - clock.ElapsedMilliseconds;
						if (wait > 0)
						{
							Monitor.Wait(queue, TimeSpan.FromMilliseconds(wait));
							continue;
						}
						queue.RemoveAt(0);
						next = first;
					}
				}
				next.Work();
			}
		}

		internal bool Enqueue(Action work, long delayMillis)
		{
			lock (queue)
			{
				var entry = new Entry { Due = clock.ElapsedMilliseconds + Math.Max(0, delayMillis), Work = work };
				int i = queue.Count;
				while (i > 0 && queue[i - 1].Due > entry.Due)
					i--;
				queue.Insert(i, entry);
				Monitor.PulseAll(queue);
				return true;
			}
		}

		// Takes out the work not yet run that equals the given work.
		internal void Remove(Action work)
		{
			lock (queue)
				queue.RemoveAll(e => e.Work.Equals(work));
		}
	}
}
