// Stand-in for the support library's Android.Support.V4.Widget.SwipeRefreshLayout: a view group around one scrollable
// child that shows a progress circle while Refreshing. On a device, pulling the child down from its top calls the
// refresh listener; there is no finger here, so only the app itself sets Refreshing.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.Widget
{
	public partial class SwipeRefreshLayout : ViewGroup
	{
		IOnRefreshListener listener;
		bool refreshing;

		public SwipeRefreshLayout(Context context) : base(context)
		{
		}

		public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public virtual bool Refreshing
		{
			get { return refreshing; }
			set { refreshing = value; }
		}

		// The colours of the progress circle, in turn.
		int[] colorSchemeColors = new int[0];

		public void SetOnRefreshListener(IOnRefreshListener listener)
		{
			this.listener = listener;
		}

		public void SetColorSchemeColors(params int[] colors)
		{
			colorSchemeColors = colors ?? new int[0];
		}

		// Whether the child can still scroll up, so that a pull moves it instead of starting a refresh.
		public virtual bool CanChildScrollUp()
		{
			global::Android.Views.View target = ChildCount > 0 ? GetChildAt(0) : null;
			return target != null && target.CanScrollVertically(-1);
		}

		// As on a device the layout takes the room offered, and its child (the scrollable target) gets all of it inside
		// the padding, whatever the child's own layout parameters say.
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(GetDefaultSize(SuggestedMinimumWidth, widthMeasureSpec), GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec));
			if (ChildCount > 0)
				GetChildAt(0).Measure(MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasuredWidth - PaddingLeft - PaddingRight), MeasureSpecMode.Exactly),
					MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasuredHeight - PaddingTop - PaddingBottom), MeasureSpecMode.Exactly));
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			if (ChildCount > 0)
				GetChildAt(0).Layout(PaddingLeft, PaddingTop, r - l - PaddingRight, b - t - PaddingBottom);
		}

		public interface IOnRefreshListener : IJavaObject
		{
			void OnRefresh();
		}
	}
}
