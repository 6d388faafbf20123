using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Pelvedor
{
	/// <summary>
	/// Scroll view that tells when it has scrolled (OnDidScroll), e.g. for parallax headers that
	/// follow the scroll position.
	/// </summary>
	internal class DWScrollView : global::Android.Widget.ScrollView
	{
		public DWScrollView(Context context) : base(context)
		{
		}

		public DWScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public DWScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Raised after every change of the scroll position; ScrollX and ScrollY hold the new one.
		/// </summary>
		public event Action OnDidScroll;

		protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
		{
			base.OnScrollChanged(l, t, oldl, oldt);
			OnDidScroll?.Invoke();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				OnDidScroll = null;
			base.Dispose(disposing);
		}
	}
}
