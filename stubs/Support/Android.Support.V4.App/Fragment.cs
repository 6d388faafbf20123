// Stand-in for the support library's Android.Support.V4.App.Fragment (minimal: the base of the maps'
// SupportMapFragment). As on a device, a fragment has no view unless it makes one in OnCreateView.
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
	public partial class Fragment : Java.Lang.Object
	{
		public Fragment()
		{
		}

		protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return null;
		}
	}
}
