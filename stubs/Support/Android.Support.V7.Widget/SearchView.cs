// Stand-in for the support library's Android.Support.V7.Widget.SearchView: a search field in an action bar. The app
// only names the type; a plain view group stands for it.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
	public partial class SearchView : ViewGroup
	{
		public SearchView(Context context) : base(context)
		{
		}

		public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected SearchView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}
}
