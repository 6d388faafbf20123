/*
 * Two-member enum numbered by default, so T is 0 and C is 1.
 */
using Java.Net;
using Android.Content;

namespace A
{
	internal enum UPT
	{
		T,
		C
	}
}
