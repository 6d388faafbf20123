namespace A
{
	/// <summary>
	/// Sort direction of a <see cref="SortOrder{T0}"/>: Q (the default, and what SortOrder takes
	/// when given none) sorts ascending, N descending.
	/// </summary>
	internal enum JWL
	{
		Q,
		N
	}
}
