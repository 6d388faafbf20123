/*
 * Five values, 0 to 4, so default(WAH) is H.
 */
using Pelvedor;

namespace A
{
	internal enum WAH
	{
		H = 0,
		T = 1,
		O = 2,
		Q = 3,
		X = 4
	}
}
