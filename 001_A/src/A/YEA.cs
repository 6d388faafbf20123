namespace A
{
	/// <summary>
	/// The argument check under the name that a copy of the framework in this folder gives <see
	/// cref="Pelvedor.Guard"/>: J is NotNull for each of a whole array of values.
	/// </summary>
	internal static class YEA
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
