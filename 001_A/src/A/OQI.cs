namespace A
{
	/// <summary>
	/// The argument checks under the name that copies of the framework in this folder (EnumerableExtensions,
	/// LabeledValueSet, WBI) give <see cref="Pelvedor.Guard"/>: J is NotNull (with only values it checks each
	/// of them), I is NotNullOrEmpty for a text and AtMost for a number, W is AtLeast.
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
