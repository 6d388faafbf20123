/*
 * Three values, 0 to 2. Every BH, TH and OH member of DUT takes one.
 */
namespace A
{
	internal enum EUT
	{
		H = 0,
		T = 1,
		O = 2
	}
}
