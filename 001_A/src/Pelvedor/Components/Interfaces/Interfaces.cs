/*
 * IItemAdapter raises OnItem with an int key and a Java object; IViewPagerInstance exposes a
 * support-library ViewPager.
 */
using System;

namespace Pelvedor.Components.Interfaces
{
    internal interface IItemAdapter
    {
        event EventHandler<KeyValueEventArgs<int, Java.Lang.Object>> OnItem;
    }

    internal interface IViewPagerInstance
    {
        global::Android.Support.V4.View.ViewPager ViewPager { get; }
    }
}
