/*
 * Measures elapsed time and managed-memory growth from construction until Dispose, which calls
 * Finish(true) to log them. A finalizer-only run passes false and logs nothing.
 */
using System;

namespace Pelvedor
{
	#region Class: TimedScope

	/// <summary>
	/// Measures the time and memory used until disposal and logs slow operations.
	/// </summary>
	sealed class TimedScope : IDisposable
	{
		readonly string _name;
		readonly long _startTicks;
		readonly long _startMemory;
		readonly int _thresholdMilliseconds;
		readonly string _thresholdMessage;
		Func<string> _detailsProvider;
		bool _verbose;

		public TimedScope() : this(null, false)
		{
		}

		public TimedScope(string name, Func<string> detailsProvider) : this(name, false)
		{
			_detailsProvider = detailsProvider;
		}

		public TimedScope(string name, bool verbose = false)
		{
			_name = name;
			_verbose = verbose;
			// Sampled without forcing a collection, so the later difference may include
			// uncollected garbage or even be negative.
			_startMemory = GC.GetTotalMemory(false);
			_startTicks = DateTime.UtcNow.Ticks;
		}

		public TimedScope(string name, int thresholdMilliseconds, string thresholdMessage) : this(name, false)
		{
			_thresholdMilliseconds = thresholdMilliseconds;
			_thresholdMessage = thresholdMessage;
		}

		~TimedScope()
		{
			Finish(false);
		}

		/// <summary>
		/// Logs the measurements.
		/// </summary>
		void Finish(bool disposing)
		{
			if (disposing)
			{
				long now = DateTime.UtcNow.Ticks;
				// Ticks are 100-nanosecond units, so dividing by 10000 gives milliseconds:
				// 25,000,000 ticks become 2500.
				int elapsed = (int)((now - _startTicks) / 10000L);
				string details = string.Empty;
				try
				{
					if (_detailsProvider != null)
					{
						details = _detailsProvider();
					}
				}
				catch
				{
					// A throwing details provider does not stop the logging; a fixed text replaces
					// its output.
					details = Strings.Get(121410);
				}
				if (_verbose)
				{
					Logger.Verbose(Strings.Get(121443), _name, elapsed, ByteFormatter.Format(GC.GetTotalMemory(false) - _startMemory), details, now - _startTicks);
				}
				// A zero threshold, which the other constructors leave, disables the warning;
				// threshold 2000 with 2500 elapsed reports 500.
				if (elapsed >= _thresholdMilliseconds && _thresholdMilliseconds > 0)
				{
					Logger.Warning(Strings.Get(121554), elapsed - _thresholdMilliseconds, _thresholdMessage);
				}
			}
		}

		public void Dispose()
		{
			Finish(true);
		}
	}

	#endregion
}
