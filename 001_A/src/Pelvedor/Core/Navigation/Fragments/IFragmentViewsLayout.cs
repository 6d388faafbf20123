using System.Collections.Generic;

namespace Pelvedor.Core.Navigation.Fragments
{
    internal interface IFragmentViewsLayout
    {
        int NumFragmentViews { get; }

        int CurrentIndex { get; set; }

        /// <summary>
        /// The default index -1 lies outside 0..NumFragmentViews-1, so it is a marker, not a slot.
        /// view may also be null.
        /// </summary>
        Android.Views.ViewGroup AddFragmentView(Android.Views.ViewGroup view = null, int index = -1);

        Android.Views.ViewGroup GetFragmentView(int index);

        Android.Views.ViewGroup RemoveFragmentView(int index);

        List<Android.Views.ViewGroup> RemoveFragmentViews(int index);
    }
}
