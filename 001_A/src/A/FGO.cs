/*
 * Values 1 and -1, so default(FGO), which is 0, names neither member.
 */
namespace A
{
	internal enum FGO
	{
		H = 1,
		T = -1
	}
}
