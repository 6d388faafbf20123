namespace A
{
	/// <summary>
	/// Handle of a timer scheduled through XET (A/XET.cs, a copy of Pelvedor.Core.CWI, whose handle is PWI):
	/// the pool that runs it and its item.
	/// </summary>
	sealed class JET
	{
		public JET(XET pool, XET.KET source)
		{
			Pool = pool;
			Source = source;
		}

		public XET Pool { get; private set; }

		public XET.KET Source { get; private set; }
	}
}
