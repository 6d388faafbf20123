// Stand-in for Mono.Android's Android.Widget.TabHost (minimal, for the app stand-in; the owner's file replaces it).
using System;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
	public partial class TabHost : View
	{
		protected TabHost(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}
}
