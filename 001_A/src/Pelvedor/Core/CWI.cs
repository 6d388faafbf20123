/*
 * Runs scheduled actions on a pool of up to three background threads, all reached through one
 * static instance. The static factory methods turn a start time, an interval and a stop time into
 * an HWI record. Assign places each record on a TimerThread, and the caller gets a PWI built from
 * the instance and that record. Each TimerThread loops in Run, waiting on its stop, resume and
 * suspend events or until its nearest due tick, then invokes the due actions. It drops records
 * that are past StopAt or whose action threw. The static no-argument methods suspend, resume or
 * stop every thread created so far.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Pelvedor.Core
{
	sealed class CWI
	{
		public CWI()
		{
		}

		private int _threadIndex = 0;

		private TimerThread[] _threads = new TimerThread[3];

		private static CWI _LocalInstance = new CWI();
		
		/// <summary>
		/// Returns null for a null action or for a time already past, comparing in UTC. The
		/// 5-minute interval outlasts the one-minute StopAt window, so when the next tick comes
		/// round the record is past StopAt and is dropped: the action runs once.
		/// </summary>
		internal static PWI Y(DateTime time, Action action)
		{
			if( action == null ) return null;

			DateTime start = time.ToUniversalTime();

			if( start < DateTime.UtcNow ) return null;

			CWI wmInstance = _LocalInstance;
			CWI mOClass = _LocalInstance;
			HWI iClass = new HWI() {
				Action = action, Interval = 5 * 60 * TimeSpan.TicksPerSecond, StartTick = start.Ticks, NextTick = start.Ticks, StartAt = start, StopAt = time.AddMinutes( 1 ).ToUniversalTime() };
			
			return new PWI( wmInstance, mOClass.Assign( iClass ) );
		}

		/// <summary>
		/// Like the DateTime overload this runs the action once, through O with a 5-minute interval
		/// and a one-minute window, but a start time in the past is not rejected here.
		/// </summary>
		internal static PWI Y(TimeSpan after, Action action)
		{
			DateTime time = DateTime.Now.Add( after );
			return O( 5 * 60 * 1000, time, time.AddMinutes( 1 ), action );
		}
		
		internal static PWI Y(int milliseconds, Action action)
		{
			DateTime time = DateTime.Now.AddMilliseconds( milliseconds );
			return O( 5 * 60 * 1000, time, time.AddMinutes( 1 ), action );
		}
		
		/// <summary>
		/// Repeats every millisecondIntervals from now until dateSpan has passed.
		/// </summary>
		internal static PWI Y(int millisecondIntervals, TimeSpan dateSpan, Action action)
		{
			return O( millisecondIntervals, DateTime.UtcNow, DateTime.UtcNow.Add( dateSpan ), action );
		}
		
		internal static PWI Y(int millisecondIntervals, DateTime startDate, TimeSpan dateSpan, Action action)
		{
			return O( millisecondIntervals, startDate, startDate.Add( dateSpan ), action );
		}
		
		/// <summary>
		/// Repeats every millisecondIntervals from now for one day.
		/// </summary>
		internal static PWI T(int millisecondIntervals, Action action)
		{
			return O( millisecondIntervals, DateTime.UtcNow, DateTime.UtcNow.AddDays( 1 ), action );
		}
		
		/// <summary>
		/// The interval is converted to ticks, so 1000 ms becomes 10,000,000 ticks. NextTick starts
		/// equal to StartTick, so the first run is due at the start time.
		/// </summary>
		internal static PWI O(int millisecondIntervals, DateTime startDate, DateTime stopDate, Action action)
		{
			if( action == null ) return null;

			DateTime start = startDate.ToUniversalTime();
			CWI wmInstance = CWI._LocalInstance;
			CWI mOClass = CWI._LocalInstance;
			HWI iClass = new HWI() {
				Action = action, Interval = millisecondIntervals * TimeSpan.TicksPerMillisecond, StartTick = start.Ticks, NextTick = start.Ticks, StartAt = start, StopAt = stopDate.ToUniversalTime() };
			
			return new PWI( wmInstance, mOClass.Assign( iClass ) );
		}

		/// <summary>
		/// If a thread already holds the record, that thread is woken so it rescans; otherwise the
		/// record is placed through Assign.
		/// </summary>
		public void Y(HWI timerSource)
		{
			foreach( TimerThread item in _threads )
			{
				if( item != null )
				{
					if( item.Contains( timerSource ) )
					{
						item.Resume();
						return;
					}
				}
			}
			timerSource = Assign( timerSource );
		}
		
		/// <summary>
		/// The walk starts at _threadIndex and stops at the first empty slot, which gets a new
		/// thread and becomes _threadIndex. So the first three records each start a thread. Once
		/// all slots are filled the walk goes full circle, and later records join the thread at
		/// _threadIndex, the one created last.
		/// </summary>
		HWI Assign(HWI timerSource)
		{
			lock( _threads )
			{
				int index = _threadIndex;
				do
				{
					if( _threads[index] == null )
					{
						_threads[index] = new TimerThread() { Name = string.Format( ( "{0}" ), index ) };
						_threadIndex = index;
					}
					else
					{
						index = ( index + 1 ) % _threads.Length;
					}
				}
				while( index != _threadIndex );
				
				_threads[_threadIndex].Add( timerSource );
				return timerSource;
			}
		}
		
		internal static void Y()
		{
			ZWI l = ZWI.NU( "\r\n== start" );
			// All is used only to visit each created thread, since the lambda always returns true.
			_LocalInstance._threads.Where( item => null != item ).All( item =>
			{
				item.Suspend();
				return true;
			} );
		}
		
		internal static void T()
		{
			ZWI l = ZWI.NU( "\r\n== start" );
			_LocalInstance._threads.Where( item => null != item ).All( item =>
			{
				item.Resume();
				return true;
			} );
		}
		
		internal static void O()
		{
			ZWI l = ZWI.NU( "\r\n== start" );
			_LocalInstance._threads.Where( item => null != item ).All( item =>
			{
				item.Stop();
				return true;
			} );
		}

		/// <summary>
		/// Owns one background thread and its list of records. WaitAny returns the event's index: 0
		/// means stop, 1 means resume or rescan, and 2 means suspend.
		/// </summary>
		private sealed class TimerThread
		{
			public TimerThread()
			{
			}

			private Thread _thread;

			private List<HWI> _sources = new List<HWI>();

			private AutoResetEvent[] _events = new AutoResetEvent[] { new AutoResetEvent( false ), new AutoResetEvent( false ), new AutoResetEvent( false ) };

			public string Name { get; set; }

			public void Suspend()
			{
				_events[2].Set();
			}

			public void Resume()
			{
				_events[1].Set();
			}

			/// <summary>
			/// The stop event is set first so Run can return on its own before the join.
			/// </summary>
			public void Stop()
			{
				_events[0].Set();
				// Waits up to 2 seconds for the thread to end; if it has not ended by then, it is
				// aborted.
				var thread = _thread;
				if( thread != null && ! thread.Join( 2000 ) )
				{
					thread.Abort();
				}
				// Clearing _thread lets the next Add start a fresh thread, and resetting event 0
				// keeps that thread from seeing the old stop signal.
				_thread = null;
				_events[0].Reset();
			}

			/// <summary>
			/// The thread is started lazily by the first Add. Resume then wakes a waiting loop so
			/// it picks up the new record's tick.
			/// </summary>
			public void Add(HWI timerSource)
			{
				lock( this )
				{
					_sources.Add( timerSource );
				}
				if( _thread == null )
				{
					Thread thread = new Thread( Run );
					thread.Name = Name;
					thread.IsBackground = true;
					_thread = thread;
					_thread.Start();
				}
				Resume();
			}

			public bool Contains(HWI timerSource)
			{
				lock( this )
				{
					return _sources.Contains( timerSource );
				}
			}

			/// <summary>
			/// A waitTicks of -1 means wait with no timeout. Above 100,000 ticks (10 ms) it waits
			/// that many milliseconds plus one, so 2,500,000 ticks waits 251 ms; otherwise it scans
			/// at once.
			/// </summary>
			void Run()
			{
				int signal = -1;
				long waitTicks = 0;
				long lastErrorTick = 0;
				int errorCount = 0;
				List<HWI> finished = new List<HWI>();
				try
				{
					while( true )
					{
						try
						{
							if( waitTicks < 0 )
							{
								signal = WaitHandle.WaitAny( _events );
							}
							else if( waitTicks > 100000 )
							{
								signal = WaitHandle.WaitAny( _events, 1 + (int)Math.Min( waitTicks / TimeSpan.TicksPerMillisecond, int.MaxValue - 1L ) );
							}
							else
							{
								signal = -1;
							}

							// Signal 1, a timeout and -1 all fall to the scan; only 0 ends the
							// loop, and 2 parks it until resume or stop.
							switch( signal )
							{
								case 0:
									return;
								case 2:
									waitTicks = -1;
									continue;
								default:
									long now = DateTime.UtcNow.Ticks;
									long nextTick = long.MaxValue;
									int count = 0;
									lock( this )
									{
										// The count is read once, so records added during the scan
										// wait for the next pass. Removal happens only after the
										// scan, so the indexes stay valid.
										count = _sources.Count;
									}
									finished.Clear();
									for( int index = 0; index < count; index++ )
									{
										HWI source;
										lock( this )
										{
											source = _sources[index];
										}
										// Kept so that a record that finishes can be taken back
										// out of the minimum.
										long previousNextTick = nextTick;
										if( nextTick > source.NextTick )
										{
											nextTick = source.NextTick;
										}
										if( source.NextTick <= now && source.StartTick <= now )
										{
											if( source.StopAt.Ticks <= now )
											{
												finished.Add( source );
												nextTick = previousNextTick;
											}
											else
											{
												try
												{
													source.Action.Invoke();
													// The next tick stays on the grid that starts at
													// StartTick and skips missed slots. With StartTick
													// 0, Interval 100 and now 250, the result is 250 +
													// 100 - 50 = 300.
													source.NextTick = now + source.Interval - ( now - source.StartTick ) % source.Interval;
													if( nextTick > source.NextTick )
													{
														nextTick = source.NextTick;
													}
												}
												catch( Exception e )
												{
													ZWI.C( ( "Timer action failed\r\n{0}" ), e.ToString() );
													// A throwing action is logged and its record
													// removed, so it does not run again.
													finished.Add( source );
													nextTick = previousNextTick;
												}
											}
										}
									}
									lock( this )
									{
										finished.ForEach( item => _sources.Remove( item ) );
										if( _sources.Count > 0 )
										{
											// Below 10,000 ticks (1 ms) the loop sleeps 1 ms. A
											// negative wait is clamped to 0 so the next pass scans
											// straight away.
											waitTicks = nextTick - now;
											if( waitTicks < 10000 )
											{
												Thread.Sleep( 1 );
											}
											if( waitTicks < 0 )
											{
												waitTicks = 0;
											}
										}
										else
										{
											// With no records left the loop waits indefinitely
											// until Add resumes it.
											waitTicks = -1;
										}
									}
									break;
							}
						}
						catch( ThreadAbortException )
						{
							return;
						}
						catch( Exception e )
						{
							// Counts errors outside the actions. A sixth error, each within 15 s
							// of the previous one, ends the thread, and a gap of 15 s or more
							// resets the count.
							errorCount++;
							ZWI.H( e );
							if( global::System.Environment.TickCount - lastErrorTick < 15000 )
							{
								if( errorCount > 5 )
								{
									ZWI.C( ( "Timer thread stopped after repeated errors" ) );
									return;
								}
							}
							else
							{
								errorCount = 0;
							}
							lastErrorTick = global::System.Environment.TickCount;
						}
					}
				}
				catch( Exception e )
				{
					ZWI.H( e );
				}
			}
		}

		internal sealed class HWI
		{
			public HWI()
			{
			}

			/// <summary>
			/// Each new record takes the next value of the static counter, so the first record gets
			/// 0.
			/// </summary>
			internal int U = _lastId = _lastId + 1;

			private static int _lastId = -1;

			public long NextTick { get; set; }

			public long StartTick { get; set; }

			public long Interval { get; set; }

			public DateTime StartAt { get; set; }

			public DateTime StopAt { get; set; }

			public Action Action { get; set; }
		}
	}
}
