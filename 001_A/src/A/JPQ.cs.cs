/*
 * Contract for an activity with a sliding menu. It sets the view behind the content from a view,
 * from a view with layout params, or from a layout resource id, and exposes the SlidingMenu. It
 * can toggle, show the content, the menu or the secondary menu, and enable a sliding action bar.
 */
using System;
using Android.Views;
namespace A
{
    internal interface ISlidingActivity
    {
        void SetBehindContentView(View view, ViewGroup.LayoutParams layoutParams);
        void SetBehindContentView(View view);
        void SetBehindContentView(int layoutResourceId);
        Pelvedor.SlidingMenu GetSlidingMenu();
        void Toggle();
        void ShowContent();
        void ShowMenu();
        void ShowSecondaryMenu();
        void SetSlidingActionBarEnabled(Boolean enabled);
    }
}
