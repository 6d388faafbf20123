/*
 * An image view that shifts itself down by half the scroll offset of a scrolling view it watches,
 * giving a parallax effect, and clips its drawing so the shifted image does not spill below its
 * own bottom edge. Assigning ScrollView unsubscribes from the previous scroller and subscribes to
 * the new one; which event it uses depends on the scroller's type. Every scroll notification ends
 * in OnScrollChanged, which sets TranslationY. OnDraw then trims the clip by that same
 * translation. Dispose removes the subscription.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using IScrollChangeListener = Android.Views.ViewTreeObserver.IOnScrollChangedListener;
using static System.GenericWeakReferenceExtensions;

namespace Pelvedor.Controls
{
    internal class ParallaxImageView : DWImageView, IScrollChangeListener
    {
        #region Fields

        /// <summary>
        /// Held weakly, so this view does not keep the scroller alive.
        /// </summary>
        private System.WeakReference<View> _scrollRef;

        public View ScrollView
        {
            get
            {
                return _scrollRef.GetTarget();
            }
            set
            {
                // Unwire runs while the old target is still referenced; replacing the reference
                // first would leave the old scroller subscribed.
                Unwire();
                _scrollRef = _scrollRef.SetTargetOrCreate(value);
                Wire();
            }
        }

        /// <summary>
        /// Reused by every OnDraw call rather than allocated per frame.
        /// </summary>
        private Rect bounds = new Rect();

        #endregion Fields

        #region Constructor 

        internal ParallaxImageView(System.IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        internal ParallaxImageView(Context context) : base(context) 
        { 
        }

        #endregion Constructor

        #region Methods

        #region Private

        private void Wire()
        {
            View scroll = ScrollView;

            if (scroll.IsDestroyed())
                return;

            // The checks run in order and the first match wins: DWScrollView's own event, then
            // AbsListView's Scroll event, and otherwise the view tree observer.
            if (scroll is DWScrollView)
                (scroll as DWScrollView).NotDisposed<DWScrollView>(s => s.OnDidScroll += OnScrollChanged);
            else if (scroll is AbsListView)
                (scroll as AbsListView).NotDisposed<AbsListView>(l => l.Scroll += OnScroll);
            else
                scroll.NotDestroyed<View>(s => s.ViewTreeObserver.AddOnScrollChangedListener(this));
        }

        private void Unwire()
        {
            View scroll = ScrollView;

            if (scroll == null)
                return;

            if (scroll is DWScrollView)
                (scroll as DWScrollView).NotDisposed<DWScrollView>(s => s.OnDidScroll -= OnScrollChanged);
            else if (scroll is AbsListView)
                (scroll as AbsListView).NotDisposed<AbsListView>(l => l.Scroll -= OnScroll);
            else
                scroll.NotDestroyed<View>(s => s.ViewTreeObserver.RemoveOnScrollChangedListener(this));
        }

        /// <summary>
        /// Adapts the AbsListView Scroll event signature to the parameterless handler.
        /// </summary>
        private void OnScroll(object sender, System.EventArgs e)
        {
            OnScrollChanged();
        }

        #endregion Private

        #region Public

        public void OnScrollChanged()
        {
            int scrollY = 0;
            View scroll = ScrollView;

            if (scroll is AbsListView)
            {
                // For lists, the offset is the negated Top of the first visible child: a child at
                // Top -120 gives scrollY 120. This only measures how far into that first child the
                // list has scrolled.
                scrollY = (scroll as AbsListView)
                    .NotDestroyed<AbsListView, View>(l => l.GetChildAt(0))
                    .NotDestroyed<View, int>(c => -c.Top);
            }
            else if (scroll is global::Android.Widget.ScrollView)
            {
                // Any scroller that is neither kind leaves scrollY at 0.
                scrollY = (scroll as global::Android.Widget.ScrollView).ScrollY;
            }

            // Updates stop once the scroll reaches twice the height, and the last translation is
            // kept. With Height 300, scrollY 500 gives a translation of 250; at 600 or more
            // nothing changes.
            if (scrollY < Height * 2)
            {
                // A negative offset, such as overscroll, is clamped to no translation.
                float translate = scrollY > 0 ? scrollY / 2f : 0;

                // Setting the translation and invalidating are skipped when the value has not
                // changed.
                if (translate != AndroidExtensions.Get_TranslationY(this))
                {
                    AndroidExtensions.Set_TranslationY(this, translate);
                    Invalidate();
                }
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            // Clip bounds are in local coordinates. Cutting the translation off the bottom makes
            // the content, once shifted down by that amount, end where the unshifted bottom edge
            // was.
            if (canvas.GetClipBounds(bounds))
                canvas.ClipRect(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom - AndroidExtensions.Get_TranslationY(this));

            base.OnDraw(canvas);
        }

        #endregion Public

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes only on managed disposal.
            if (disposing)
                Unwire();

            base.Dispose(disposing);
        }

        #endregion Methods
    }
}
