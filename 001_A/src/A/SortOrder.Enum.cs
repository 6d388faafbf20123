/*
 * Sort directions; None is the zero value, before Ascending and Descending.
 */
namespace A
{
	internal enum SortOrder
	{
		None,
		Ascending,
		Descending
	}
}
