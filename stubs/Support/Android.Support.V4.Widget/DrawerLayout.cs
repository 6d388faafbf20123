// Stand-in for the support library's Android.Support.V4.Widget.DrawerLayout: a view group whose side children slide in
// as drawers. The app only names the type; a plain view group holds its children.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.Widget
{
	public partial class DrawerLayout : ViewGroup
	{
		public DrawerLayout(Context context) : base(context)
		{
		}

		public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}
}
