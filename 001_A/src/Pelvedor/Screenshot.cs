/*
 * Captures screen images as JPEG bytes, from RemoteViewerBase.GetHostScreen when hosted or from a
 * local capture converted by ImageHelper, and hands them out only when they differ from the
 * previous image. Get captures at once when forced or when NextShot has passed, and can also queue
 * a delayed capture through PulseTimerManager. Each capture attempt that passes the size and
 * quality checks records timing figures in a 50-entry cyclic history. raw, Changed and Taken are
 * updated under lock(this), and Get reads Changed and raw under the same lock.
 */
namespace Pelvedor
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Threading;

	using global::Android.Graphics;
	using global::Android.Runtime;
	
	using Java.Interop;

	using Pelvedor.DataModel;

	using Newtonsoft.Json;

	[DebuggerDisplay("Screenshot({Width}x{Height},{Quality})")]
	class Screenshot
	{
		byte[] raw;
		DateTime NextShot;
		DateTime StaleShot;
		DateTime Checked;
		System.Drawing.SizeF Size;

		const int Timeout = 20;
		const int Staleness = 750;

		int slowBuilderPos = 0;

		/// <summary>
		/// Each entry holds total ms, ms for the counter step, capture or encode ms, byte length,
		/// ms since the request, and finish ticks.
		/// </summary>
		CyclicList<long[]> history = new CyclicList<long[]>(50);
		PulseTimer[] slowBuilder = new PulseTimer[3];

		public byte[] Bytes
		{
			get
			{
				// Bytes runs Get and then returns raw, so it gives the last image even when
				// nothing changed.
				this.Get();
				return raw;
			}
		}

		public int Width { get; private set; }
		public int Height { get; private set; }

		public int Quality { get; private set; }
		public DateTime Taken { get; private set; }
		public bool Changed { get; private set; }

		public int Requests { get; private set; }
		public int ScreenshotsTaken { get; private set; }
		public int ScreenUpdates { get; private set; }

		public Screenshot() : this(SystemInfo.ScreenWidth, SystemInfo.ScreenHeight, 100) { }

		public Screenshot(int width, int height, int quality)
		{
			// Clamped to the screen with a floor of 5: a width of 0 becomes 5, and 5000 becomes
			// the screen width.
			Width = Math.Max(5, Math.Min(width, SystemInfo.ScreenWidth));
			Height = Math.Max(5, Math.Min(height, SystemInfo.ScreenHeight));

			Quality = Math.Max(0, Math.Min(quality, 100));

			// Timestamps in the past make the first Get capture at once.
			NextShot = DateTime.UtcNow.AddDays(-1);
			Taken = DateTime.UtcNow.AddDays(-1);
			Changed = false;
			raw = null;

			Size = new System.Drawing.SizeF(Width, Height);

			Checked = DateTime.UtcNow.AddDays(-1);

			Requests = ScreenshotsTaken = ScreenUpdates = 0;
		}

		public List<long[]> GetHistory()
		{
			return history.Clone(0);
		}

		public int FrameCount { get; set; }

		void ScheduleScreenshot()
		{
			// Rotates through three slots, 0, 1, 2, 0, so each new delayed capture replaces the
			// oldest stored reference.
			slowBuilderPos = ((slowBuilderPos + 1) % slowBuilder.Length);
			var started = DateTime.UtcNow;

			slowBuilder[slowBuilderPos] = PulseTimerManager.CreateDelayedAction(10, () => TakeScreenshot(started));
		}

		void TakeScreenshot(DateTime started)
		{
			int framenr;

			// Wraps the counter back to 0 after 100000 frames.
			if (++FrameCount > 100000)
				framenr = FrameCount = 0;
			else
				framenr = FrameCount;

			using (new PerformanceTimer("screenshot"))
				this.TakeScreenshot(framenr, started);
		}

		void TakeScreenshot(int framenr, DateTime started)
		{
			if (!AppData.IsHosted)
			{
				this.TakeScreenshotLocal(framenr, started);
				return;
			}
			long[] stats = new long[6];

			NextShot = DateTime.UtcNow.AddMilliseconds(Timeout);
			StaleShot = DateTime.UtcNow.AddMilliseconds(Staleness);

			if (Size.Width != Width || Size.Height != Height)
				Size = new System.Drawing.SizeF(Width, Height);

			// A quality of 0 turns capture off.
			if (Width < 5 || Height < 5 || Quality == 0)
				return;

			// Skips the capture when another one finished after this request was made, such as a
			// delayed capture overtaken by a direct one.
			if (Checked >= started)
				return;

				try
				{
					stats[0] = DateTime.UtcNow.Ticks;

					stats[1] = DateTime.UtcNow.Ticks;
					ScreenshotsTaken++;
					stats[1] = (DateTime.UtcNow.Ticks - stats[1]) / TimeSpan.TicksPerMillisecond;

					stats[2] = DateTime.UtcNow.Ticks;
					var newSnapshot = RemoteViewerBase.GetHostScreen(Width, Height, Quality);
					stats[2] = (DateTime.UtcNow.Ticks - stats[2]) / TimeSpan.TicksPerMillisecond;
					stats[3] = newSnapshot.Length;

					lock (this)
					{
						NextShot = DateTime.UtcNow.AddMilliseconds(Timeout);
						StaleShot = DateTime.UtcNow.AddMilliseconds(Staleness);

						// Compares the bytes; the first capture always counts as changed.
						Changed = raw == null || !raw.SequenceEqual(newSnapshot);

						if (Changed)
						{
							ScreenUpdates++;

							Taken = DateTime.UtcNow;
							raw = (byte[])newSnapshot.Clone();
						}

						newSnapshot = null;
					}
				}
				catch (Exception ex)
				{
					Log.Trace(">>>Frame {0:D} Errored: {1}", framenr, ex.Message);
				}
				finally
				{
					// Runs even on failure, so Checked and the history still update.
					Checked = DateTime.UtcNow;

					stats[0] = (DateTime.UtcNow.Ticks - stats[0]) / TimeSpan.TicksPerMillisecond;
					stats[4] = (long)(DateTime.UtcNow - started).TotalMilliseconds;
					stats[5] = DateTime.UtcNow.Ticks;

					history.Add(stats);
				}
		}

		void TakeScreenshotLocal(int framenr, DateTime started)
		{
			long[] stats = new long[6];

			NextShot = DateTime.UtcNow.AddMilliseconds(Timeout);
			StaleShot = DateTime.UtcNow.AddMilliseconds(Staleness);

			if (Size.Width != Width || Size.Height != Height)
				Size = new System.Drawing.SizeF(Width, Height);

			if (Width < 5 || Height < 5 || Quality == 0)
				return;

			if (Checked >= started)
				return;

			try
			{
				stats[0] = DateTime.UtcNow.Ticks;

				stats[1] = DateTime.UtcNow.Ticks;

				using (var screenshot = ImageHelper.TakeScreenshot(Size))
				{
					ScreenshotsTaken++;
					stats[1] = (DateTime.UtcNow.Ticks - stats[1]) / TimeSpan.TicksPerMillisecond;

					// A null capture returns early, but the finally block still records its
					// figures.
					if (screenshot == null)
						return;

					stats[2] = DateTime.UtcNow.Ticks;
					var newSnapshot = ImageHelper.ConvertToJpeg(screenshot, Quality);
					stats[2] = (DateTime.UtcNow.Ticks - stats[2]) / TimeSpan.TicksPerMillisecond;
					stats[3] = newSnapshot.Length;

					lock (this)
					{
						NextShot = DateTime.UtcNow.AddMilliseconds(Timeout);
						StaleShot = DateTime.UtcNow.AddMilliseconds(Staleness);

						Changed = raw == null || !raw.SequenceEqual(newSnapshot);

						if (Changed)
						{
							ScreenUpdates++;

							Taken = DateTime.UtcNow;
							raw = (byte[])newSnapshot.Clone();
						}

						newSnapshot = null;
					}
				}
			}
			catch
			{ }
			finally
			{
				Checked = DateTime.UtcNow;

				stats[0] = (DateTime.UtcNow.Ticks - stats[0]) / TimeSpan.TicksPerMillisecond;
				stats[4] = (long)(DateTime.UtcNow - started).TotalMilliseconds;
				stats[5] = DateTime.UtcNow.Ticks;

				history.Add(stats);
			}
		}

		bool ByteBufferEqual(byte[] a, byte[] b)
		{
			if (a == null && b == null)
				return true;
			if ((a == null && b != null) || (a != null && b == null))
				return false;
			if (a.Length != b.Length)
				return false;

			for (int x = 0; x < a.Length; x++)
				if (a[x] != b[x])
					return false;
			return true;
		}

		public bool MatchesParameters(int width, int height, int quality)
		{
			// Uses the same clamps as the constructor, so a width of 5000 matches when Width
			// equals the screen width.
			if (Math.Max(5, Math.Min(width, SystemInfo.ScreenWidth)) != Width)
				return false;
			if (Math.Max(5, Math.Min(height, SystemInfo.ScreenHeight)) != Height)
				return false;
			if (Math.Max(0, Math.Min(quality, 100)) != Quality)
				return false;
			else
				return true;
		}

		public void Invalidate()
		{
			// The next Get will capture immediately.
			NextShot = DateTime.UtcNow.AddDays(-1);
		}

		public byte[] Get(bool force = false)
		{
			Requests++;
			// Cleared so Get returns bytes only when its own capture changed them; a second Get
			// within 20 ms returns null.
			Changed = false;

			if (force)
			{
				TakeScreenshot(DateTime.UtcNow);
			}
			else if (NextShot < DateTime.UtcNow)
			{
				TakeScreenshot(DateTime.UtcNow);
			}
			else if (StaleShot < DateTime.UtcNow)
			{
				ScheduleScreenshot();
			}

			lock (this)
			{
				return this.Changed ? raw : null;
			}
		}
	}
}
