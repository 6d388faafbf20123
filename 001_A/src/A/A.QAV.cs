/*
 * Subclasses SwipeRefreshLayout to decide when the pull-to-refresh gesture may begin.
 * CanChildScrollUp reports whether J can still scroll upward. OnInterceptTouchEvent gives way to
 * that scroll, to nested ViewPagers for which Pelvedor.AndroidExtensions.G returns true, and to
 * horizontal drags past the touch slop before deferring to the base class. The layout and detach
 * overrides skip base work when ajd(this) is true and log exceptions through WB.N instead of
 * rethrowing them.
 */
using Android.Content;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace A
{
	internal sealed partial class QAV : SwipeRefreshLayout
	{
		WeakReference<Android.Views.View> target;
		private int touchSlop;
		private float startX;
		private bool isDragging;
		public QAV(
		   IntPtr handle,
		   Android.Runtime.JniHandleOwnership transfer)
		   : base(handle, transfer)
		{
		}
		public QAV(
			Context context,
			Android.Views.View target) :
			base(context)
		{
			this.target = new WeakReference<Android.Views.View>(target);

			this.touchSlop = Pelvedor.AndroidExtensions.NotDisposed(ViewConfiguration.Get(base.Context), configuration => configuration.ScaledTouchSlop);
		}
		/// <summary>
		/// Returns true, which blocks the refresh gesture, when ajd(J) is true. From
		/// IceCreamSandwich on, ViewCompat decides. Earlier versions treat an AbsListView as
		/// scrolled when its first visible position is above 0 or its first child's top lies above
		/// the top padding, and other views as scrolled when ScrollY &gt; 0.
		/// </summary>
		public override bool CanChildScrollUp()
		{
			if (Pelvedor.AndroidExtensions.ajd(J))
			{
				return true;
			}

			if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.IceCreamSandwich)
			{
				return ViewCompat.CanScrollVertically(J, -1);
			}

			if (J is AbsListView)
			{
				AbsListView listView = (AbsListView)J;

				if (listView.ChildCount > 0)
				{
					if (listView.FirstVisiblePosition > 0 || listView.GetChildAt(0).Top < listView.PaddingTop)
					{
						return true;
					}

					return false;
				}
				return false;
			}

			return J.ScrollY > 0;
		}
		public override bool OnInterceptTouchEvent(
			MotionEvent ev)
		{
			var handled = false;

			if (Pelvedor.AndroidExtensions.ajd(this))
			{
				return false;
			}

			if (this.CanChildScrollUp())
			{
				return false;
			}

			// Once any pager yields true from G, handled stays true for all remaining pagers.
			Pelvedor.AndroidExtensions.ForEachChildRecursive<ViewPager>(this, pager =>
			{
				if (!handled)
				{
					handled = Pelvedor.AndroidExtensions.G(pager, ev);
				}
				else
				{
					handled = true;
				}
			});

			if (handled)
			{
				return false;
			}

			switch (ev.Action)
			{
				// Example: with touchSlop 16 and Down at x=100, a Move to x=120 gives 20 > 16, so
				// isDragging is set and interception is refused for every later Move until the
				// next Down resets it.
				case MotionEventActions.Down:
					var copy = MotionEvent.Obtain(ev);

					this.startX = copy.GetX();

					this.isDragging = false;
					break;
				case MotionEventActions.Move:
					var distance = Math.Abs(ev.GetX() - this.startX);

					if (this.isDragging || distance > this.touchSlop)
					{
						this.isDragging = true;
						return false;
					}
					break;
			}
			return base.OnInterceptTouchEvent(ev);
		}

		protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			try
			{
				if (!Pelvedor.AndroidExtensions.ajd(this))
					base.OnLayout(changed, left, top, right, bottom);
			}
			catch (Exception ex)
			{
				WB.N("EXCEPTION : {0}", ex.ToString());
			}
		}

		protected override void OnDetachedFromWindow()
		{
			try
			{
				if (!Pelvedor.AndroidExtensions.ajd(this))
					base.OnDetachedFromWindow();
			}
			catch (Exception ex)
			{
				WB.N(ex);
			}
		}
	}
}
