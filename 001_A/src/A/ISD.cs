namespace A
{
	/// <summary>
	/// Handle of a timer scheduled through LSD (a copy of Pelvedor.Core.CWI, whose handle is PWI): the
	/// daemon pool that runs it and its item (LSD's item overload takes the item again to wake it).
	/// </summary>
	sealed class ISD
	{
		public ISD(LSD pool, LSD.TSD source)
		{
			Pool = pool;
			Source = source;
		}

		public LSD Pool { get; private set; }

		public LSD.TSD Source { get; private set; }
	}
}
