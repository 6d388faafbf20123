/*
 * ViewGroup lookups by int, a settable CurrentIndex, and U, whose arguments default to null and
 * -1.
 */
using System.Collections.Generic;
using Android.Views;

namespace A
{
	internal interface ERT
	{
		int G {
			get;
		}
		int CurrentIndex {
			get;
			set;
		}
		ViewGroup U(ViewGroup H = null, int T = -1);
		ViewGroup Y(int H);
		ViewGroup C(int H);
		List<ViewGroup> V(int H);
	}
}
