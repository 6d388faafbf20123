/*
 * Three values, 0 to 2. default(MYH) is H.
 */
using Pelvedor;

namespace A
{
	internal enum MYH
	{
		H = 0,
		T = 1,
		O = 2
	}
}
