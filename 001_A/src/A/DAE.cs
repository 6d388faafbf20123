/*
 * Two-member enum; default(DAE) is I, value 0.
 */
using Android.Content;
using Android.Views;
using Android.Support.V4.View;
namespace A {
	internal enum DAE {
		I,
		W
	}
}
