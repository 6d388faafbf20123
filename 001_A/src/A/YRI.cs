/*
 * Enumeration of three explicitly numbered values, zero to two, so default(YRI) is N.
 */
namespace A
{
	internal enum YRI
	{
		N = 0,
		U = 1,
		I = 2,
	}
}
