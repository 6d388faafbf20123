/*
 * A SwipeRefreshLayout that decides whether a pull-down may start by checking a separately
 * referenced scroll view rather than its own child. CanChildScrollUp reports whether that view is
 * scrolled away from its top. OnInterceptTouchEvent uses that result, plus nested ViewPager hit
 * tests and a horizontal-slop check, before it lets the base class take the gesture. Layout and
 * detach calls are skipped once the layout is destroyed, and their exceptions are logged.
 */
using System;
using Android.Runtime;
using Android.Content;
using Android.OS;
using Android.Support.V4.Widget;
using Java.Lang;
using Android.Views;
using Android.Support.V4.View;
using Android.Widget;

namespace Pelvedor.Helpers.ListView
{
    class PullToRefreshLayout : SwipeRefreshLayout 
    {

        #region Constructors

        /// <summary>
        /// Used by the Android binding runtime to wrap an existing Java instance.
        /// </summary>
        public PullToRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer){}

        public PullToRefreshLayout(Context context, View scrollView) : base(context)
        {
            _viewRef = new WeakReference<View>(scrollView);
            // Touch slop is the density-scaled distance a finger must move before a gesture counts
            // as movement.
            _touchSlop = ViewConfiguration.Get(Context).NotDisposed(c => c.ScaledTouchSlop);
        }

        #endregion

        #region Public methods

        internal View ScrollView
        {
            get
            {
                return _viewRef.GetTarget<View>();
            }
        }
        public override bool CanChildScrollUp()
        {
            // With no live scroll view it reports scrollable, so no refresh can start.
            if (ScrollView.IsDestroyed())
                return true;
            if ((int)Build.VERSION.SdkInt >= 14)
            {
                // A negative direction asks whether the view can still scroll toward its top.
                return ViewCompat.CanScrollVertically(ScrollView, -1);
            }

            var list = ScrollView as AbsListView;
            if (list != null)
            {
                // Example: first visible position 0, first child top 0 and top padding 8 gives 0 <
                // 8, so the list is still scrolled and the pull is refused.
                return list.ChildCount > 0 && (list.FirstVisiblePosition > 0 || list.GetChildAt(0).Top < list.PaddingTop);
            }
            return ScrollView.ScrollY > 0;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (this.IsDestroyed())
                return false;
            if (CanChildScrollUp())
            {
                return false;
            }

            bool skip = false;
            // A touch inside any nested ViewPager is left to that pager, so horizontal paging is
            // not taken over by the pull.
            this.ForEachChildRecursive<ViewPager>(c =>
            {
                skip = skip || c.InViewBounds(ev);
            });
            if (skip)
                return false;

            switch (ev.Action)
            {
				case MotionEventActions.Down:
                    _prevX = MotionEvent.Obtain(ev).GetX();
                    _declined = false;
                    break;

				case MotionEventActions.Move:
                    var eventX = ev.GetX();
                    var xDiff = System.Math.Abs(eventX - _prevX);

                    // Once horizontal travel passes the slop, the gesture is declined until the
                    // next Down. Example: slop 16, Down at x 100 and Move at x 120 gives 20 > 16,
                    // so interception stops.
                    if (_declined || xDiff > _touchSlop)
                    {
                        _declined = true;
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
                if (!this.IsDestroyed())
                {
                    base.OnLayout(changed, left, top, right, bottom);
                }
            }
            catch(System.Exception ex)
            {
				System.Log.Error("Error PullToRefreshHandler.OnLayout: {0}", ex.ToString());
            }
        }

        protected override void OnDetachedFromWindow()
        {
            try{
                if (!this.IsDestroyed())
                    base.OnDetachedFromWindow();
            } catch (System.Exception ex) {
                System.Log.Error(ex);
            }
        }

        #endregion

        #region Private fields

        private WeakReference<View> _viewRef;
        private int _touchSlop;
        private float _prevX;
        private bool _declined;

        #endregion
    }
}
