/*
 * Picks how content is shown: list, grid, detail, map or gallery.
 */
namespace A
{
	internal enum ViewDisplayMode : int
	{
		List,
		Grid,
		Detail,
		
		Map,
		Gallery,
	}
}
