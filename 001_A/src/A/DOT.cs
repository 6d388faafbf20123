/*
 * Declares one method, WLC, taking a VYT and an IET.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Content;

namespace A
{
    interface DOT
	{
		void WLC(VYT T, IET C);
	}
}
