/*
 * Supplies page ViewGroups by index around a settable CurrentIndex; GetView defaults to no parent
 * and index -1, and GetViews returns a requested count.
 */
using System.Collections.Generic;

namespace A
{
    internal interface IPageViewProvider
    {
        int Count { get; }
        int CurrentIndex { get; set; }
        Android.Views.ViewGroup GetView(Android.Views.ViewGroup parent = null, int index = -1);
        Android.Views.ViewGroup GetNextView(int index);
        Android.Views.ViewGroup GetPreviousView(int index);
        List<Android.Views.ViewGroup> GetViews(int count);
    }
}
