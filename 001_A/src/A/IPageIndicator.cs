/*
 * Contract for a page indicator bound to a ViewPager, optionally at an initial position, with
 * page-change listener and data refresh hooks.
 */
using Android.Support.V4.View;

namespace A {
    internal interface IPageIndicator {
        void SetViewPager(ViewPager view);
        void SetViewPager(ViewPager view, int initialPosition);
        void SetCurrentItem(int item);
        void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener);
        void NotifyDataSetChanged();
    }
}
