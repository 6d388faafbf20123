/*
 * Six values, 0 to 5. default(IRH) is H.
 */
namespace A
{
	internal enum IRH
	{
		H = 0,
		T = 1,
		O = 2,
		Q = 3,
		X = 4,
		G = 5
	}
}
