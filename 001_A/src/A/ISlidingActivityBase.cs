/*
 * Contract for an activity with a sliding menu. It sets the content behind the main view from a
 * view or a layout resource, exposes the menu, and toggles or shows the content, the menu or the
 * secondary menu.
 */
namespace A
{
    using Android.Views;
    using Pelvedor;

    internal interface ISlidingActivityBase
    {
        void SetBehindContentView(View view, ViewGroup.LayoutParams layoutParams);
        void SetBehindContentView(View view);
        void SetBehindContentView(int layoutResId);
        SlidingMenu GetSlidingMenu();
        void Toggle();
        void ShowContent();
        void ShowMenu();
        void ShowSecondaryMenu();
        void SetSlidingActionBarEnabled(bool enabled);
    }
}
