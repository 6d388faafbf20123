/*
 * Lets a view be bound to a ViewPager, optionally at an initial position, then moved to an item,
 * observed through a listener and refreshed.
 */
using Android.App;
using Android.Content;
using Android.Support.V4.View;

namespace A
{
    internal interface EIV
    {
        void SetViewPager(ViewPager view);

        void SetViewPager(ViewPager view, int initialPosition);

        void SetCurrentItem(int item);

        void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener);

        #region Data methods

        void NotifyDataSetChanged();
        #endregion
    }
}
