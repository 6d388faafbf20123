/*
 * Eight values, 0 to 7. H (0) is the default FCT argument in RGT and WCT.
 */
namespace A
{
	internal enum FCT
	{
		H = 0,
		T = 1,
		O = 2,
		Q = 3,
		X = 4,
		G = 5,
		U = 6,
		Y = 7
	}
}
