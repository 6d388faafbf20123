/*
 * Explicit values -1, 1, 2 and 3; default(MHC) is 0, which no member names.
 */
namespace A{
	internal enum MHC
	{
		C = -1,
		Z = 1,
		H = 2,
		Y = 3
	}
}
