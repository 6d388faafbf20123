// Stand-in for the support library's Android.Support.V7.App.AppCompatActivity: the FragmentActivity that the app's
// action-bar activities derive from.
using System;
using Android.Runtime;
using Android.Support.V4.App;

namespace Android.Support.V7.App
{
	public partial class AppCompatActivity : FragmentActivity
	{
		public AppCompatActivity()
		{
		}

		protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}
}
