/*
 * An indexed container of fragment-host ViewGroups with a settable current index. Views can be
 * added, fetched or removed by position, and the plural remove returns a List.
 */
using System.Collections.Generic;

namespace Pelvedor.Core.Navigation.Fragments
{
    internal interface IFragmentViewsLayout
    {
        int NumFragmentViews { get; }

        int CurrentIndex { get; set; }

        /// <summary>
        /// The null and -1 defaults are bound at each call site that uses this interface.
        /// </summary>
        global::Android.Views.ViewGroup AddFragmentView(global::Android.Views.ViewGroup view = null, int index = -1);

        global::Android.Views.ViewGroup GetFragmentView(int index);

        global::Android.Views.ViewGroup RemoveFragmentView(int index);

        List<global::Android.Views.ViewGroup> RemoveFragmentViews(int index);
    }
}
