namespace A
{
	/// <summary>
	/// The argument check under the name that copies of the framework in this folder (LSD's sort expression,
	/// Source-Android) give <see cref="Pelvedor.Guard"/>: V is NotNull.
	/// </summary>
	internal static class THD
	{
		internal static void V(string parameterName, object value)
		{
			Pelvedor.Guard.NotNull(parameterName, value);
		}
	}
}
