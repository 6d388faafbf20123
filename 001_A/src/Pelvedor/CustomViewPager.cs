using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Pelvedor
{
	/// <summary>
	/// The view pager of the detail, photo and music screens: a <see cref="Components.Views.StackedViewPager"/>
	/// under the name those screens give it, where EnableSwipe switches swiping (PagingEnabled).
	/// </summary>
	internal class CustomViewPager : Components.Views.StackedViewPager
	{
		public CustomViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public CustomViewPager(Context context) : base(context)
		{
		}

		public CustomViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		/// <summary>
		/// When false the pager ignores swipes; pages still change through CurrentItem.
		/// </summary>
		public bool EnableSwipe
		{
			get { return PagingEnabled; }
			set { PagingEnabled = value; }
		}
	}
}
