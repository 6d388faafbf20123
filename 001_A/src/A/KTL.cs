namespace A
{
	/// <summary>
	/// The argument checks under the names that a copy of the framework in this folder gives
	/// <see cref="Pelvedor.Guard"/>: D is NotNull for each of the values.
	/// </summary>
	internal static class KTL
	{
		internal static void D(params object[] values)
		{
			Pelvedor.Guard.NotNull(nameof(values), values);
			for (int i = 0; i < values.Length; i++)
			{
				Pelvedor.Guard.NotNull(string.Format("values[{0}]", i), values[i]);
			}
		}
	}
}
