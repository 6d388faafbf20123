/*
 * Eight members with no explicit values, so C through N take the values 0 to 7 in order.
 */
namespace A{
	internal enum BFZ
	{
		C,
		Z,
		H,
		Y,
		O,
		G,
		D,
		N
	}
}
