/*
 * Two members, N = 0 and U = 1, so default(NDI) is N.
 */
namespace A
{
	internal enum NDI
	{
		N,
		U
	}
}
