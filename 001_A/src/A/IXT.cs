/*
 * Five values, 0 to 4. default(IXT) is H.
 */
namespace A
{
	internal enum IXT
	{
		H = 0,
		T = 1,
		O = 2,
		Q = 3,
		X = 4
	}
}
