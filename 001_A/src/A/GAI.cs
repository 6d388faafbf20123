/*
 * Starts at 1, so default(GAI), which is 0, names no member.
 */
namespace A
{
	internal enum GAI
	{
		N = 1,
		U,
		I
	}
}
