/*
 * Contract for a container of Android view groups used as pages, with a count, a settable current
 * index, and adding, getting and removing by index.
 */
using System.Collections.Generic;
namespace A
{
    internal interface IPageContainer
    {
        int Count { get; }
        int CurrentIndex { get; set; }
        /// <summary>
        /// Both parameters are optional: page defaults to null and index to -1.
        /// </summary>
        global::Android.Views.ViewGroup AddPage(global::Android.Views.ViewGroup page = null, int index = -1);
        global::Android.Views.ViewGroup GetPage(int index);
        global::Android.Views.ViewGroup RemovePage(int index);
        List<global::Android.Views.ViewGroup> GetPages(int index);
    }
}
