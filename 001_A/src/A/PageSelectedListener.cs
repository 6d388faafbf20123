/*
 * A ViewPager page-change listener that ignores scroll events and passes each selected page index
 * to the single handler supplied at construction. It holds its Context only through a weak
 * reference.
 */
using Android.Content;
using Android.Support.V4.View;
using System;
using Java.Lang;
using Android.Runtime;
namespace A
{
    internal sealed class PageSelectedListener : Java.Lang.Object, ViewPager.IOnPageChangeListener, IJavaObject, IDisposable
    {
        private GenericWeakReference<Context> contextReference;
        /// <summary>
        /// The weak reference does not keep the context alive, so the getter can return null once
        /// it is collected; the setter reuses one reference object after creating it.
        /// </summary>
        internal Context Context
        {
            get
            {
                return ((contextReference != null) ? contextReference.TypedTarget : null);
            }
            set
            {
                if (contextReference == null)
                {
                    contextReference = new GenericWeakReference<Context>(value);
                    return;
                }
                contextReference.TypedTarget = value;
            }
        }

        public event PageSelectedHandler PageSelected;

        public PageSelectedListener(Android.Content.Context context, PageSelectedHandler handler)
        {
            this.Context = context;
            // Assignment rather than += makes this handler the only subscriber at construction.
            this.PageSelected = handler;
        }

        public void OnPageScrollStateChanged(int position)
        {

        }

        public void OnPageScrolled(int position, float arg1, int arg2)
        {

        }

        public void OnPageSelected(int position)
        {
            this.PageSelected(position);
        }
        internal delegate void PageSelectedHandler(int position);
    }
}
