namespace A
{
	/// <summary>
	/// Pelvedor.SortDirection under the names that copies of the framework in this folder give its values:
	/// Q for the ascending and N for the descending order (the copy of the list ordering takes Q for the
	/// first direction word and N for the second; newest-first lists sort their dates with N).
	/// </summary>
	internal enum JWL
	{
		Q = Pelvedor.SortDirection.Ascending,
		N = Pelvedor.SortDirection.Descending
	}
}
