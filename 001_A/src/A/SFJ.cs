/*
 * A sealed VFJ subclass that only adds constructors, so it shows VFJ's placeholder screen.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Pelvedor;

namespace A
{
    sealed class SFJ : VFJ
	{
		public SFJ(System.IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
		public SFJ() { }
	}
}
