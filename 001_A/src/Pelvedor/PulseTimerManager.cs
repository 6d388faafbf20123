/*
 * Runs callbacks on up to three background worker threads at set UTC times. The static factory
 * methods turn a start, a stop and an interval into a TimerInfo and hand it to the singleton
 * Current, whose Add places it on a Pulser; the result is returned inside a PulseTimer. Each
 * Pulser thread loops: it waits on its signals or until the nearest due tick, runs every due
 * action on that thread, moves each action's next tick forward and removes timers that are past
 * StopAt or threw. Suspend, Wakeup and Shutdown broadcast the matching signal to every pulser
 * created so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Pelvedor
{
	internal class PulseTimerManager
	{
		#region Local timers

		/// <summary>
		/// Singleton that owns the pulser slots; every static factory and broadcast method goes
		/// through it.
		/// </summary>
		static PulseTimerManager Current = new PulseTimerManager();

		/// <summary>
		/// Runs worker once at when. The 300 s interval is longer than the one-minute StopAt
		/// window, so after the first run the next tick falls past StopAt and the worker loop drops
		/// the timer. Returns null for a null worker or for a time already past.
		/// </summary>
		internal static PulseTimer CreateDelayedAction(
			DateTime when,
			System.Action worker )
		{
			if( null == worker )
				return null;
			var start = when.ToUniversalTime();
			if( start < DateTime.UtcNow ) return null;
			return new PulseTimer( Current,
				Current.Add( new TimerInfo()
				{
					Action = worker,
					Interval = TimeSpan.TicksPerSecond * 300,
					StartTick = start.Ticks,
					NextTick = start.Ticks,
					StartAt = start,
					StopAt = when.AddMinutes( 1 ).ToUniversalTime(),
				} ) );
		}

		/// <summary>
		/// Same one-shot scheme, measured from local now: 300 * 1000 ms is the 300 s interval. A
		/// negative span is not rejected here.
		/// </summary>
		internal static PulseTimer CreateDelayedAction(
			TimeSpan after,
			System.Action worker )
		{
			var when = DateTime.Now.Add( after );
			return CreateRepeatingTimer( 300 * 1000, when, when.AddMinutes( 1 ), worker );
		}

		internal static PulseTimer CreateDelayedAction(
			int delayInMs,
			System.Action worker )
		{
			var when = DateTime.Now.AddMilliseconds( delayInMs );
			return CreateRepeatingTimer( 300 * 1000, when, when.AddMinutes( 1 ), worker );
		}

		internal static PulseTimer CreateRepeatingTimer(
			int interval,
			TimeSpan duration,
			System.Action worker )
		{
			return CreateRepeatingTimer( interval, DateTime.UtcNow, DateTime.UtcNow.Add( duration ), worker );
		}

		internal static PulseTimer CreateRepeatingTimer(
			int interval,
			DateTime start,
			TimeSpan duration,
			System.Action worker )
		{
			return CreateRepeatingTimer( interval, start, start.Add( duration ), worker );
		}

		/// <summary>
		/// Repeats every interval milliseconds for one day, starting now.
		/// </summary>
		internal static PulseTimer CreateRepeatingTimer(
			int interval,
			System.Action worker )
		{
			return CreateRepeatingTimer( interval, DateTime.UtcNow, DateTime.UtcNow.AddDays( 1 ), worker );
		}

		/// <summary>
		/// interval is in milliseconds and is converted to ticks (1 ms = 10,000 ticks). Start and
		/// finish are converted to UTC so the worker can compare them with DateTime.UtcNow ticks. A
		/// zero interval makes the modulo in the worker loop throw, and that loop's catch then
		/// removes the timer.
		/// </summary>
		internal static PulseTimer CreateRepeatingTimer(
			int interval,
			DateTime start,
			DateTime finish,
			System.Action worker )
		{
			if( null == worker )
				return null;
			var utc = start.ToUniversalTime();
			return new PulseTimer( Current,
				Current.Add( new TimerInfo()
				{
					Action = worker,
					Interval = interval * TimeSpan.TicksPerMillisecond,
					StartTick = utc.Ticks,
					NextTick = utc.Ticks,
					StartAt = utc,
					StopAt = finish.ToUniversalTime(),
				} ) );
		}

		internal class TimerInfo
		{
			/// <summary>
			/// LastId starts at -1, so the first timer gets Id 0.
			/// </summary>
			internal int Id
				= ++LastId;
			private static int LastId
				= -1;
			public long NextTick
			{ get; set; }
			public long StartTick
			{ get; set; }
			public long Interval
			{ get; set; }
			public DateTime StartAt
			{ get; set; }
			public DateTime StopAt
			{ get; set; }
			public System.Action Action
			{ get; set; }
		}

		#endregion

		/// <summary>
		/// Owns one lazily started background thread and the timer list it serves; the list is
		/// guarded by lock(this).
		/// </summary>
		class Pulser
		{
			List<TimerInfo> timers
				= new List<TimerInfo>();
			/// <summary>
			/// Indexed by the Signal values. WaitAny reports the lowest signalled index, so CLOSE
			/// wins when several are set. Each AutoResetEvent clears itself once it releases a
			/// wait.
			/// </summary>
			AutoResetEvent[] signals
				= new[] { new AutoResetEvent( false ),
						  new AutoResetEvent( false ),
						  new AutoResetEvent( false ) };
			Thread worker;

			public string Name
			{ get; set; }

			public void Suspend()
			{
				signals[(int)Signal.SUSPEND].Set();
			}

			public void Wakeup()
			{
				signals[(int)Signal.WAKEUP].Set();
			}

			/// <summary>
			/// Waits up to 2 s for the loop to see CLOSE, then aborts the thread.
			/// </summary>
			public void Shutdown()
			{
				signals[(int)Signal.CLOSE].Set();
				if( null != worker && !worker.Join( 2000 ) )
				{
					worker.Abort();
					worker = null;
				}
			}

			/// <summary>
			/// Starts the thread on first use, then signals WAKEUP so the loop recomputes its wait
			/// with the new timer included.
			/// </summary>
			public void Add( TimerInfo timedtask )
			{
				lock( this )
				{
					timers.Add( timedtask );
				}
				if( null == worker )
					(worker = new Thread( PulserProc ) { Name = this.Name, IsBackground = true }).Start();
				Wakeup();
			}

			public bool HasTask( TimerInfo task )
			{
				lock( this )
				{
					return ( timers.Contains( task ) );
				}
			}


			enum Signal : uint
			{
				CLOSE = 0,
				WAKEUP = 1,
				SUSPEND = 2,
				INFINITY = uint.MaxValue,
			}

			// Main loop of our worker
			private void PulserProc()
			{
				int result = -1;
				long wait = 0;
				long error = 0;
				int count = 0;
				TimerInfo current = null;
				List<TimerInfo> completed = new List<TimerInfo>();
				try
				{
					restart:
					try
					{
						for(; ; )
						{
							// wait < 0 blocks until a signal arrives. wait above 10 ms blocks at
							// most that many milliseconds plus one, capped to fit an int. Anything
							// shorter skips waiting. A timeout returns WaitHandle.WaitTimeout,
							// which falls through the switch into a scan. wait starts at 0, so the
							// first pass scans at once.
							if( wait < 0 )
								result = WaitHandle.WaitAny( signals );
							else if( wait > 10 * TimeSpan.TicksPerMillisecond )
								result = WaitHandle.WaitAny( signals, (int)( 1 + Math.Min( wait / TimeSpan.TicksPerMillisecond, int.MaxValue - 1 ) ) );
							else
								result = -1;
							switch( result )
							{
								case (int)Signal.CLOSE:
									return;
								case (int)Signal.SUSPEND:
									// A suspended loop blocks without a timeout until the next
									// WAKEUP or CLOSE.
									wait = -1;
									continue;
							}
							DateTime now = DateTime.UtcNow;
							var utc = now.Ticks;
							var soon = long.MaxValue;
							var lastSoon = soon;
							// The count is snapshotted and actions run outside the lock, so Add
							// can append meanwhile. Entries beyond the snapshot are scanned on the
							// next pass, which Add's WAKEUP triggers.
							int timersCount = 0;
							lock( this )
							{
								timersCount = this.timers.Count;
							}
							completed.Clear();
							for( var index = 0; index < timersCount; index++ )
							{
								lock( this )
								{
									current = this.timers[index];
								}
								// soon tracks the earliest NextTick among the kept timers;
								// lastSoon lets a removed timer's tick be taken back out.
								lastSoon = soon;
								if( soon > current.NextTick )
									soon = current.NextTick;
								if( current.NextTick > utc || current.StartTick > utc )
									continue;
								now = current.StopAt;
								if( now.Ticks <= utc )
								{
									completed.Add( current );
									soon = lastSoon;
									continue;
								}
								try
								{
									current.Action();
									// Aligns the next run to StartTick plus a whole number of
									// intervals, skipping any missed runs. With StartTick 0,
									// Interval 100 and utc 250, NextTick = 250 + 100 - 50 = 300.
									current.NextTick = utc + current.Interval -
										( utc - current.StartTick ) % current.Interval;
									if( soon > current.NextTick )
										soon = current.NextTick;
								}
								catch( Exception ex )
								{
									Log.Warning( "Timer caused exception: {0}.", ex.ToString() );
									completed.Add( current );
									soon = lastSoon;
									continue;
								}
							}
							lock( this )
							{
								completed.ForEach( timer =>
								{
									this.timers.Remove( timer );
								} );
								if( timers.Count > 0 )
								{
									// Sleeps 1 ms when the next tick is less than a millisecond
									// away, so a due timer is not spun on. A negative wait becomes
									// 0 so the next pass scans immediately. With no timers left,
									// wait becomes -1 and the thread idles until woken.
									wait = soon - utc;
									if( wait < TimeSpan.TicksPerMillisecond )
										Thread.Sleep( 1 );
									if( wait < 0 ) wait = 0;
									continue;
								}
							}
							wait = -1;
						}
					}
					catch( ThreadAbortException ) { return; }
					catch( Exception ex1 )
					{
						count++;
						Log.Error( ex1 );

						// The loop is restarted after an error, unless there were more than five
						// errors in 15 s.
						if( ( Environment.TickCount - error ) < 15000L )
						{
							if( count > 5 )
							{
								Log.Warning( "Too many errors wihin 15s. Stopping pulser." );
								return;
							}
						}
						else
							count = 0;
						error = Environment.TickCount;
						goto restart;
					}
				}
				catch( Exception ex1 )
				{
					Log.Error( ex1 );
				}
			}
		}

		/// <summary>
		/// Up to three pulsers, created on demand by Add.
		/// </summary>
		private Pulser[] pulsers
			= new Pulser[3];
		private int lastUsed
			= 0;

		/// <summary>
		/// Wakes the pulser that already holds timer. When no pulser has it, for example after it
		/// was removed as completed, the timer is added again.
		/// </summary>
		public void PingTimer( TimerInfo timer )
		{
			foreach( var pulser in pulsers )
				if( null != pulser && pulser.HasTask( timer ) )
				{
					pulser.Wakeup();
					return;
				}
			Add( timer );
		}

		/// <summary>
		/// Scans from lastUsed for an empty slot, creates a pulser there and makes it lastUsed.
		/// Trace: the first three adds fill slots 0, 1 and 2. On the fourth, slots 2, 0 and 1 are
		/// all taken, the scan wraps back to lastUsed 2, and the task joins pulser 2, as do all
		/// later ones.
		/// </summary>
		private TimerInfo Add( TimerInfo task )
		{
			lock( pulsers )
			{
				var tryAnother = lastUsed;
				do
				{
					if( null == pulsers[tryAnother] )
					{
						pulsers[tryAnother] = new Pulser() { Name = string.Format( "Pulser {0:D}", tryAnother ) };
						lastUsed = tryAnother;
					}
					else
						tryAnother = ( tryAnother + 1 ) % pulsers.Length;
				}
				while( tryAnother != lastUsed );
				pulsers[lastUsed].Add( task );
				return task;
			}
		}

		internal static void Suspend()
		{
			Log.Debug( "Suspend all timers" );
			// All with an always-true predicate just visits every created pulser.
			Current.pulsers.Where( pulser => null != pulser ).All( pulser =>
			{
				pulser.Suspend();
				return true;
			} );
		}

		internal static void Wakeup()
		{
			Log.Debug( "Wakeup all timers" );
			Current.pulsers.Where( pulser => null != pulser ).All( pulser =>
			{
				pulser.Wakeup();
				return true;
			} );
		}

		internal static void Shutdown()
		{
			Log.Debug( "Shutdown all timers" );

			Current.pulsers.Where( pulser => null != pulser ).All( pulser =>
			{
				pulser.Shutdown();
				return true;
			} );
		}
	}
}
