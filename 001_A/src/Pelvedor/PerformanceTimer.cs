using System;
using System.Diagnostics;

namespace Pelvedor
{
	/// <summary>
	/// A performance timer is used in a using expression
	/// It measures the timeframe between the creation and disposal
	/// of the timer.
	/// </summary>
	class PerformanceTimer : IDisposable
	{
		readonly string name;
		readonly long started;
		readonly long memory;
		readonly int warningTimeout;
		readonly string warningMessage;
		private Func<string> extraInfo;
		bool logOutput;

		public PerformanceTimer()
			: this(null)
		{
		}

		public PerformanceTimer(string name, Func<string> extraInfo)
			: this(name)
		{
			this.extraInfo = extraInfo;
		}

		public PerformanceTimer(string name, bool overrideSymbol = false)
		{
#if DEBUG || PERF // Performance timer output only in debug mode or with PERF symbol defined
			if (logOutput = (logOutput || overrideSymbol)) {
				memory = System.GC.GetTotalMemory (false);
				if (name == null)
					name = new StackTrace (true).GetFrame (2).GetMethod ().Name;
				started = DateTime.UtcNow.Ticks;
				this.name = name;
			}
#endif
		}

		public PerformanceTimer(string name, int warningTimeout, string warningMessage)
			: this(name)
		{
			this.warningTimeout = warningTimeout;
			this.warningMessage = warningMessage;
		}

		~PerformanceTimer()
		{
			this.Dispose(false);
		}

		private void Dispose(bool disposing)
		{
			if (disposing) {
				var ended = DateTime.UtcNow.Ticks;
				int opDuration = (int)((ended - started) / TimeSpan.TicksPerMillisecond);
				string extra = string.Empty;
				try {
					if (extraInfo != null)
						extra = extraInfo ();
				} catch {
					extra = "handler errored.";
				}

				if (logOutput) {
					Log.Trace ("[Perf] {0} took {1:D}ms ({4} ticks), delta mem: {2}.{3}", name, opDuration, Util.BytesSize(
						GC.GetTotalMemory (false) - memory), extra,
						ended-started);
				}

				if (opDuration >= warningTimeout && warningTimeout > 0) {
					Log.Warning ("Performance warning, timeout exceeded with {0} ms: '{1}'", opDuration - warningTimeout, warningMessage);
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
	}
}
