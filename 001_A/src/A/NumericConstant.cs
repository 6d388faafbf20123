/*
 * Names integer constants; enum values may repeat, so Zero and AlternateZero are both 0.
 */
namespace A
{
	internal enum NumericConstant:int
	{
		Zero=0,
		One=1,
		Two=2,
		Three=3,
		Four=4,
		Five=5,
		Six=6,
		Seven=7,
		Eight=8,
		Ten=10,
		Eleven=11,
		Twelve=12,
		Fourteen=14,
		Sixteen=16,
		Seventeen=17,
		Eighteen=18,
		Nineteen=19,
		Twenty=20,
		TwentyOne=21,
		TwentyTwo=22,
		TwentyThree=23,
		AlternateZero=0,
		AlternateTwentyTwo=22,
		ThirtyThree=33,
		Bit13=8192,
		Low12Bits=4095,
		/// <summary>
		/// In two's complement, -1 has every bit set.
		/// </summary>
		AllBits=-1
	}
}
