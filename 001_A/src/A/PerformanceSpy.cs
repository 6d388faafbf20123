namespace A
{
	using System;

	/// <summary>
	///		Om geheugen en andere meetwaardes met eenheidige timings of implementatie weg te kunnen loggen:
	///		|   ++CLR 62.02 ms took 2403756 bytes.
	///		
	///		Deze toegevoegde klasse dient gebruikt te worden niet long-running implementaties. Merk op dat indien niet met using wordt gewerkt
	///		instantatie <see cref="PerformanceSpy"/> veel te kostbaar wordt voor effectief lange en landelijke testen met meervoudige ingangen
	///	</summary>
	internal sealed class PerformanceSpy: IDisposable
	{
		private readonly String _segment;
		private readonly Int64 _startTicks;
		private readonly Int64 _startMemory;
		private readonly Int32 _maxMilliseconds;
		private readonly String _limitMessage;
		private Func<String> _describe;
		private Boolean _trace;

		#region CTor

		public PerformanceSpy(): this(null, false)
		{
		}

		/// <param name="segment">The code segment to measure.</param>
		/// <param name="describe">Description of current action, if necessary.</param>
		public PerformanceSpy(String segment, Func<String> describe): this(segment, false)
		{
			_describe = describe;
		}

		/// <param name="segment">The code segment to measure (no input).</param>
		/// <param name="trace">Write the measurement to the trace log.</param>
		// ReSharper disable once MemberCanBePrivate.Global
		public PerformanceSpy(String segment, Boolean trace = false)
		{
			this._segment = segment;
			this._trace = trace;
			this._startTicks = DateTime.UtcNow.Ticks;
			this._startMemory = GC.GetTotalMemory(false);
		}

		/// <param name="segment">The code segment to measure (and warn if it exceeds the limit).</param>
		/// <param name="maxMilliseconds">Maximum ms shouldnt exceed time</param>
		/// <param name="limitMessage">Message to log if limit is exceeded</param>
		// ReSharper disable once MemberCanBePrivate.Global
		public PerformanceSpy(String segment, Int32 maxMilliseconds, String limitMessage): this(segment, false)
		{
			_maxMilliseconds = maxMilliseconds;
			_limitMessage = limitMessage;
		}

		~PerformanceSpy()
		{
			// Calls from the finalizer never report, because Report returns when disposing is
			// false; without Dispose nothing is logged.
			Report(false);
		}
		#endregion

		#region Metodes

		private void Report(Boolean disposing)
		{
			// Alleen bij Dispose
			if (!disposing) return;

			// We moeten weten hoe lang dit duurde
			Int64 ticks = DateTime.UtcNow.Ticks;
			// Ticks are 100 ns, so dividing by 10000 gives milliseconds: 625000 ticks is 62 ms.
			Int32 ticksPassed = (Int32)((ticks - _startTicks) / 10000L);

			// M.b.v. actie (als dat eerst moet worden uitgewerkt, zoals stand SQL queries)
			String nstr = String.Empty;
			try
			{
				if (_describe != null)
					nstr = _describe();
			}
			catch
			{
				nstr = KOZ.Z(490692);
			}
			// Standaard output als ingesteld
			if (_trace)
			{
				Logger.Trace(KOZ.Z(490725), this._segment, ticksPassed, Pelvedor.ByteFormatter.Format(GC.GetTotalMemory(false) - _startMemory), nstr, (ticks - _startTicks));
			}

			// Overschrijding en ingesteld? Dan ALTIJD LOGGEN
			if ((ticksPassed >= _maxMilliseconds) && (_maxMilliseconds > 0))
			{
				Logger.Warning(KOZ.Z(490836), (ticksPassed - _maxMilliseconds), _limitMessage);
			}
		}
		#endregion

		#region IDisposable implementatie

		public void Dispose()
		{
			Report(true);
		}

		#endregion
	}
}
