namespace A
{
	/// <summary>
	/// Used when delegates (like setup methods) want to optimize for different things.
	/// </summary>
	internal enum OptimizationTarget : int
	{
		/// <summary>
		/// Default means no particular optimization preference.
		/// </summary>
		Default,
		Speed,
		Memory,
		Quality,
		Battery,
		Network,
		Size,
		Accuracy
	};
}
