// Stand-in for Mono.Android's Android.Views.View: a node of the in-memory view tree.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public partial class View : Java.Lang.Object
	{
		public View(Context context)
		{
			Context = context;
		}

		public View(Context context, IAttributeSet attrs) : this(context)
		{
		}

		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
		{
		}

		protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Context Context { get; private set; }
	}
}
