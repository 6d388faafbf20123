/*
 * Moves an image view down at half the scroll distance of another view and clips its drawing so
 * the shifted part stays hidden. Setting ScrollSource detaches from the previous source and
 * subscribes to the new one in one of three ways: the OnDidScroll event of a DWScrollView, the
 * Scroll event of an AbsListView, or the ViewTreeObserver of any other view. Each way ends in
 * OnScrollChanged, which derives an offset, updates TranslationY and invalidates. Dispose
 * detaches, so the source stops calling into this view.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Util;

using Pelvedor;

// ReSharper disable once CheckNamespace

namespace A
{
    sealed class ParallaxImageView : Pelvedor.DWImageView, ViewTreeObserver.IOnScrollChangedListener
    {
        internal ParallaxImageView(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        internal ParallaxImageView(Android.Content.Context context) : base(context)
        {
        }

        /// <summary>
        /// The source is held weakly, so this view does not keep it alive; the getter returns null
        /// once the target is collected or when nothing was set.
        /// </summary>
        private WeakReference<Android.Views.View> scrollSourceReference;

        public Android.Views.View ScrollSource
        {
            get
            {
                Android.Views.View view;
                return scrollSourceReference != null && scrollSourceReference.TryGetTarget(out view) ? view : null;
            }
            set
            {
                // Detaching must happen while the old source is still stored, because the detach
                // helpers find it through the ScrollSource getter.
                DetachScrollSource();
                scrollSourceReference = WG.T(scrollSourceReference, value);
                AttachScrollSource();
            }
        }

        private void AttachScrollSource()
        {
            var source = ScrollSource;

            if (AndroidExtensions.aje(source))
            {
                return;
            }

            // The specific types are tested before the fallback, so each source is tied to its own
            // event instead of the tree observer.
            if (source is Pelvedor.DWScrollView)
            {
                AndroidExtensions.NotDisposed(source as Pelvedor.DWScrollView, AttachScrollView);
            }
            else if (source is Android.Widget.AbsListView)
            {
                AndroidExtensions.NotDisposed(source as Android.Widget.AbsListView, AttachListView);
            }
            else
            {
                AndroidExtensions.NotDestroyed(source, AttachView);
            }
        }

        private void DetachScrollSource()
        {
            var source = ScrollSource;

            // A source that was collected or never set reads as null, and then there is nothing to
            // unsubscribe.
            if (source == null)
            {
                return;
            }

            if (source is Pelvedor.DWScrollView)
            {
                AndroidExtensions.NotDisposed(source as Pelvedor.DWScrollView, DetachScrollView);
            }
            else if (source is Android.Widget.AbsListView)
            {
                AndroidExtensions.NotDisposed(source as Android.Widget.AbsListView, DetachListView);
            }
            else
            {
                AndroidExtensions.NotDestroyed(source, DetachView);
            }
        }

        /// <summary>
        /// Adapts the list's Scroll event signature to the parameterless OnScrollChanged.
        /// </summary>
        void OnListScroll(object sender, EventArgs e)
        {
            OnScrollChanged();
        }



        public void OnScrollChanged()
        {
            int offset = 0;
            var source = ScrollSource;

            // For a list, the offset is how far the first visible child has moved above the list
            // top. For a ScrollView it is ScrollY. Any other source leaves it at 0.
            if (source is Android.Widget.AbsListView)
            {
                offset = AndroidExtensions.NotDestroyed(
                         AndroidExtensions.NotDestroyed(
                             source as Android.Widget.AbsListView, list => list.GetChildAt(0)),
                             child => -child.Top);
            }
            else if (source is Android.Widget.ScrollView)
            {
                offset = (source as Android.Widget.ScrollView).ScrollY;
            }

            // Example with Height 300: an offset of 240 gives a translation of 120, an offset of
            // 700 leaves the last translation unchanged, and a negative offset gives 0.
            if (offset < Height * 2)
            {
                var translation = offset > 0 ? offset / 2.0f : 0.0f;

                // The view is set and invalidated only when the translation changes.
                if (translation != AndroidExtensions.Get_TranslationY(this))
                {
                    AndroidExtensions.Set_TranslationY(this, translation);
                    Invalidate();
                }
            }
        }

        Android.Graphics.Rect clipBounds = new Android.Graphics.Rect();

        /// <summary>
        /// The clip bottom shrinks by the translation. With a clip bottom of 300 and a translation
        /// of 120, drawing stops at local y 180, which after the downward shift meets the view's
        /// untranslated bottom.
        /// </summary>
        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            if (canvas.GetClipBounds(clipBounds))
            {
                canvas.ClipRect(clipBounds.Left, clipBounds.Top, clipBounds.Right, clipBounds.Bottom - AndroidExtensions.Get_TranslationY(this));
            }

            base.OnDraw(canvas);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DetachScrollSource();
            }

            base.Dispose(disposing);
        }

        void AttachScrollView(Pelvedor.DWScrollView scrollView)
        {
            scrollView.OnDidScroll += OnScrollChanged;
        }

        void AttachListView(Android.Widget.AbsListView listView)
        {
            listView.Scroll += OnListScroll;
        }

        void AttachView(Android.Views.View view)
        {
            view.ViewTreeObserver.AddOnScrollChangedListener(this);
        }

        void DetachScrollView(Pelvedor.DWScrollView scrollView)
        {
            scrollView.OnDidScroll -= OnScrollChanged;
        }

        void DetachListView(Android.Widget.AbsListView listView)
        {
            listView.Scroll -= OnListScroll;
        }

        void DetachView(Android.Views.View view)
        {
            view.ViewTreeObserver.RemoveOnScrollChangedListener(this);
        }
    }
}
