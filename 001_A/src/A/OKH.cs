/*
 * Two values, H = 0 and T = 1. default(OKH) is H.
 */
namespace A
{
	internal enum OKH
	{
		H = 0,
		T = 1
	}
}
