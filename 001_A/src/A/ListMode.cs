/*
 * List layouts: Default is zero, followed by Compact and Expanded.
 */
namespace A
{
	internal enum ListMode
	{
		Default,
		Compact,
		Expanded
	}
}
