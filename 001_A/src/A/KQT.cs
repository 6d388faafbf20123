namespace A
{
	/// <summary>
	/// The argument check under the name that copies of the framework in this folder (XET's sort expression,
	/// YOC, UST) give <see cref="Pelvedor.Guard"/>: T is NotNull.
	/// </summary>
	internal static class KQT
	{
		internal static void T(string parameterName, object value)
		{
			Pelvedor.Guard.NotNull(parameterName, value);
		}
	}
}
