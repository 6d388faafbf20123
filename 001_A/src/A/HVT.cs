/*
 * H is -1 and T is 1, so default(HVT), which is 0, is neither.
 */
using Pelvedor;

namespace A
{
	internal enum HVT
	{
		H = -1,
		T = 1
	}
}
