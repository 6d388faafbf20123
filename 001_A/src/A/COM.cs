namespace A
{
	/// <summary>
	/// Handle of a timer scheduled through YOM (the copy of Pelvedor.Core.CWI, whose handle is PWI): the
	/// pool that runs it and its job (YOM.Y(GOM) takes the job again to resume it).
	/// </summary>
	sealed class COM
	{
		public COM(YOM pool, YOM.GOM source)
		{
			Pool = pool;
			Source = source;
		}

		public YOM Pool { get; private set; }

		public YOM.GOM Source { get; private set; }
	}
}
