namespace Pelvedor.Core
{
	/// <summary>
	/// Handle of a timer scheduled through CWI: the pool that runs it and its source
	/// (CWI.Y(HWI) takes the source again to resume it).
	/// </summary>
	sealed class PWI
	{
		public PWI(CWI pool, CWI.HWI source)
		{
			Pool = pool;
			Source = source;
		}

		public CWI Pool { get; private set; }

		public CWI.HWI Source { get; private set; }
	}
}
