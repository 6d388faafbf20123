/*
 * Declares an Android pager adapter that creates, gets and removes ViewGroup pages by index and
 * tracks the current index. CreatePage defaults to a null container and index -1.
 */
using System.Collections.Generic;
using Android.Views;
namespace A
{
    interface IPagerAdapter
    {
        int PageCount {
            get;
        }
        int CurrentIndex {
            get;
            set;
        }
        ViewGroup CreatePage(ViewGroup container = null, int index = -1);
        ViewGroup GetPage(int index);
        ViewGroup RemovePage(int index);
        List<ViewGroup> GetPages(int index);
    }
}
