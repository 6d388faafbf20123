/*
 * Three members numbered 0 to 2, so default(BAI) is N.
 */
namespace A
{
	internal enum BAI
	{
		N,
		U,
		I
	}
}
