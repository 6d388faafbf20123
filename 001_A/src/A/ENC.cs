/*
 * Declares one method, T, that takes an IET and returns nothing.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;

namespace A
{
	interface ENC
	{
		void T (IET T);
	}
}
