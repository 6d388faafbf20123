/*
 * Three small enums; THA skips some values and repeats others.
 */
namespace A
{
	internal enum RMA
	{
		H = 0,
		Y = 1,
		V = 2,
	}

	internal enum SYA
	{
		H = 0,
		Y = 1,
		V = 2,
	}

	internal enum THA
	{
		H = 0,
		Y = 1,
		V = 2,
		Q = 3,
		U = 4,
		R = 5,
		I = 6,
		N = 7,
		D = 8,
		C = 10,
		O = 11,
		X = 12,
		W = 14,
		G = 16,
		T = 17,
		Z = 18,
		J = 19,
		SH = 20,
		HH = 21,
		AH = 22,
		YH = 23,
		/// <summary>
		/// BH shares 0 with H, and VH shares 22 with AH, so converting 0 or 22 back to a name can
		/// yield either member.
		/// </summary>
		BH = 0,
		VH = 22,
		FH = 33,
		QH = 8192,
		UH = 4095,
		RH = -1,
	}
}
