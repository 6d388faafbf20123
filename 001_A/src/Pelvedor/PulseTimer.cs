/*
 * Handle for one timer whose state lives in a PulseTimerManager.TimerInfo; each setter changes
 * that info and then calls the manager's PingTimer. Setting Action to null, through Cancel,
 * Dispose or the finalizer, keeps the stored action but moves StopAt five seconds into the past.
 */
using System;

namespace Pelvedor
{
	/// <summary>
	/// Light-weight timer object.
	/// </summary>
	class PulseTimer : IDisposable
	{
		readonly PulseTimerManager mgr;
		PulseTimerManager.TimerInfo Info;

		/// <summary>
		/// Initializes a new instance of the <see cref="Pelvedor.PulseTimer"/> class.
		/// </summary>
		/// <param name="manager">Manager.</param>
		/// <param name="info">Info.</param>
		public PulseTimer(PulseTimerManager manager, PulseTimerManager.TimerInfo info)
		{
			mgr = manager;
			Info = info;
		}

		~PulseTimer ()
		{
			Dispose ();
		}

		public void Dispose ()
		{
			Action = null;
		}

		public long Interval {
			get {
				return Info.Interval;
			}
			set {
				// Shifts the pending tick by the change: going from interval 1000 to 1500 moves
				// NextTick 500 later.
				Info.NextTick += value - Info.Interval;
				Info.Interval = value;
				mgr.PingTimer (this.Info);
			}
		}

		public DateTime StartAt {
			get {
				return Info.StartAt;
			}
			set {
				// A start time in the past is ignored, and the manager is not pinged.
				if (value.ToUniversalTime () >= DateTime.UtcNow) {
					Info.StartAt = value.ToUniversalTime ();
					Info.StartTick = Info.StartAt.Ticks;
					if (Info.NextTick < Info.StartTick)
						Info.NextTick = Info.StartTick;
					mgr.PingTimer (this.Info);
				}
			}
		}

		public DateTime StopAt {
			get {
				return Info.StopAt;
			}
			set {
				if (value.ToUniversalTime () < DateTime.UtcNow)
					Action = null;
				else
					Info.StopAt = value.ToUniversalTime ();
				mgr.PingTimer (this.Info);
			}
		}

		public Action Action {
			get {
				return Info.Action;
			}
			set {
				if (value == null)
					Info.StopAt = DateTime.UtcNow.AddSeconds (-5);
				else
					Info.Action = value;
				mgr.PingTimer (this.Info);
			}
		}

		/// <summary>
		/// Cancel this instance.
		/// </summary>
		public void Cancel()
		{
			this.Action = null;
		}
	}
}
