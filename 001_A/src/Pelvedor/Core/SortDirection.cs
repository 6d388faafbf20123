/*
 * Sort directions; None is zero, so an unset value reads as None.
 */
namespace Pelvedor.Core
{
	internal enum SortDirection
	{
		None = 0,
		Ascending = 1,
		Descending = 2
	}
}
