/*
 * Values have gaps and aliases: RU shares 0 with N, and LU shares 22 with IU.
 */
namespace A
{
	internal enum EBI
	{
		N = 0,
		U,
		I,
		R,
		Q,
		V,
		G,
		D,
		Z,
		Y = 10,
		T,
		O,
		J = 14,
		W = 16,
		X,
		H,
		C,
		NU,
		UU,
		IU,
		BU,
		RU = 0,
		LU = 22,
		QU = 33,
		VU = 8192,
		EU = 4095,
		GU = -1
	}
}
