/*
 * Forwards a ViewPager's page-selected callback to the PageChangeDelegate handler, ignores the
 * scroll and scroll-state callbacks, and holds the context it is given only through a weak
 * reference.
 */
using Android.Content;
using Android.Support.V4.View;

namespace Pelvedor.Controls
{
    internal class FragmentPageChangeListener : Java.Lang.Object, ViewPager.IOnPageChangeListener
    {
        internal delegate void OnPageChangedDelegate(int position);

        private System.GenericWeakReference<Context> _context;

        public FragmentPageChangeListener(Context context, OnPageChangedDelegate pageChangeDelegate)
        {
            this.context = context;
            this.PageChangeDelegate = pageChangeDelegate;
        }

        public event OnPageChangedDelegate PageChangeDelegate;

        internal Context context
        {
            // Gives null before any context is assigned; the setter creates the weak reference on
            // first assignment and retargets it afterward.
            get => _context != null ? _context.TypedTarget : null;
            set
            {
                if (_context == null)
                    _context = new System.GenericWeakReference<Context>(value);
                else
                    _context.TypedTarget = value;
            }
        }

        public void OnPageScrollStateChanged(int p0)
        {
        }

        public void OnPageScrolled(int p0, float p1, int p2)
        {
            return;
        }

        public void OnPageSelected(int position)
        {
            // Each selection calls the handler with the new page index.
            PageChangeDelegate(position);
        }
    }
}
