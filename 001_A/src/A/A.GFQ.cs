/*
 * Declares the contract for an activity hosting a sliding menu: setting its behind-view, reaching
 * the menu, and switching between content and menus.
 */
using Android.Views;
using Pelvedor;


namespace A
{
    internal interface ISlidingActivity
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
