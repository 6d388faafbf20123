/*
 * Values 1 and -1. default(TAO), which is 0, matches neither.
 */
using Android.Locations;

namespace A
{
	internal enum TAO
	{
		H = 1,
		T = -1
	}
}
