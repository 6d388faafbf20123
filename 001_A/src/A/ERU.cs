/*
 * No member equals zero, so default(ERU) matches no named value.
 */
namespace A
{
	internal enum ERU
	{
		N = -1,
		U = 1,
		I,
		R
	}
}
