/*
 * Two values, 0 and 1. default(RVH) is H.
 */
namespace A
{
	internal enum RVH
	{
		H = 0,
		T = 1
	}
}
