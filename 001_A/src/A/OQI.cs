namespace A
{
	/// <summary>
	/// The argument checks under the name that copies of the framework in this folder (EnumerableExtensions,
	/// LabeledValueSet, WBI) give <see cref="Pelvedor.Guard"/>: J is NotNull for each of the values.
	/// </summary>
	internal static class OQI
	{
		internal static void J(params object[] values)
		{
			Pelvedor.Guard.NotNull(nameof(values), values);
			for (int i = 0; i < values.Length; i++)
			{
				Pelvedor.Guard.NotNull(string.Format("values[{0}]", i), values[i]);
			}
		}
	}
}
