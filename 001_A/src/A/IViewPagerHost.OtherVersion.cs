/*
 * Contract for any object that exposes a support-library ViewPager.
 */
namespace A {
    internal interface IViewPagerHost {
        // The ViewPager
        Android.Support.V4.View.ViewPager ViewPager { get; }
    }
}
