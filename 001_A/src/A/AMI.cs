namespace A
{
	/// <summary>
	/// Pelvedor.SortDirection under the names that copies of the framework in this folder give its values:
	/// Q for the ascending and I for the descending order (the copy of the list ordering takes Q for the
	/// first direction word and I for the second; newest-first lists sort their dates with I).
	/// </summary>
	internal enum AMI
	{
		Q = Pelvedor.SortDirection.Ascending,
		I = Pelvedor.SortDirection.Descending
	}
}
