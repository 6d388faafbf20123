/*
 * IDWSwitch is an on/off value with a change event. IPageIndicator binds to a support ViewPager,
 * optionally at a starting position, and follows item changes and data-set changes.
 */
using System;

namespace Pelvedor.Controls
{
    internal interface IDWSwitch
    {
        bool On { get; set; }

        event EventHandler ValueChanged;
    }

    internal interface IPageIndicator
    {
        void SetViewPager(global::Android.Support.V4.View.ViewPager view);

        void SetViewPager(global::Android.Support.V4.View.ViewPager view, int initialPosition);

        void SetCurrentItem(int item);

        void SetOnPageChangeListener(global::Android.Support.V4.View.ViewPager.IOnPageChangeListener listener);

        void NotifyDataSetChanged();
    }
}
