/*
 * Sliding-menu activity contract: set menu content from a view, a view with layout params, or a
 * layout id; show the menu, content or secondary menu; toggle.
 */
using Android.Views;

namespace Pelvedor.Core
{
    internal interface ISlidingActivity
    {
        void SetMenuContent(View view, ViewGroup.LayoutParams layoutParams);
        void SetMenuContent(View view);
        void SetMenuContent(int layoutResourceId);

        SlidingMenu GetSlidingMenu();
        void ShowMenu();
        void ShowContent();
        void ToggleMenu();
        void ShowSecondaryMenu();
        void SetSlidingActionBarEnabled(bool enabled);
    }
}
