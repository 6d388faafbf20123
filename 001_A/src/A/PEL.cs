namespace A
{
	/// <summary>
	/// The argument checks under the name that copies of the framework in this folder give <see
	/// cref="Pelvedor.Guard"/>: Q is NotNull for each of the values.
	/// </summary>
	internal static class PEL
	{
		internal static void Q(params object[] values)
		{
			Pelvedor.Guard.NotNull(nameof(values), values);
			for (int i = 0; i < values.Length; i++)
			{
				Pelvedor.Guard.NotNull(string.Format("values[{0}]", i), values[i]);
			}
		}
	}
}
