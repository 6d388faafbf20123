/*
 * Lays out the item's children as pages of icons in a view pager with a page indicator, registered
 * through MQF for four icon layouts. OnReload sorts the children by Order and picks 2, 3, 4 or 5
 * columns from a layout setting. It then gives the pager an adapter that asks CreatePage and
 * GetPageCount for pages. Each page holds two rows of icons. The page-change listener records the
 * current page so OnResume can return the indicator to it; OnReload resets it to the first page.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Support.V4.App;

using Pelvedor;
using Pelvedor.Controls;

namespace A
{
    [MQF("Menu", 5, "Iconen 5 breed")]
    [MQF("Menu", 6, "Iconen 4 breed")]
    [MQF("Menu", 7, "Iconen 3 breed")]
    [MQF("Menu", 9, "Iconen 2 breed")]
    sealed class IMF : FragmentWithNavigationMenu<LinearLayout>
    {
        /// <summary>
        /// Rows per page; multiplied by the column count it sets how many children fit on one page.
        /// </summary>
        const int RowCount = 2;

        public Pelvedor.Controls.FragmentAdapter<JAF> eme;
        public Android.Support.V4.View.ViewPager emf;
        public Pelvedor.Controls.IPageIndicator emg;

        int currentPage;
        int columns;

        public IMF(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public IMF() : base(Resource.Layout.pelvedor_tabhost, Resource.Id.pelvedor_master_activity)
        {
            // Three columns is the default until OnReload reads the layout setting.
            columns = 3;
        }

        protected override void OnCreateViewBase()
        {
            base.OnCreateViewBase();

            emf = GetElement<Android.Support.V4.View.ViewPager>(Resource.Id.viewpager_foreground);
            emg = GetElement<CirclePageIndicator>(Resource.Id.indicator);
        }

        protected override void OnReload()
        {
            base.OnReload();

            currentPage = 0;

            // When ApplicationItem is null an empty item is used for the children and the layout.
            var item = ApplicationItem ?? new JAF();
            var children = item.Children.OrderBy(child => child.Order).ToList();
            var layout = item[IPC.D(144435)];

            // Any layout value other than the three matched gives 3 columns.
            if (layout == IPC.D(192952))
                columns = 2;
            else if (layout == IPC.D(164121))
                columns = 4;
            else if (layout == IPC.D(86268))
                columns = 5;
            else
                columns = 3;

            emf.Adapter = new Pelvedor.Controls.FragmentAdapter<JAF>(ChildFragmentManager, children, CreatePage, GetPageCount);

            // The indicator is bound after the adapter is set, then reports page changes to
            // SetCurrentPage.
            emg.SetViewPager(emf);

            emg.SetOnPageChangeListener(new Pelvedor.Controls.FragmentPageChangeListener(Activity, SetCurrentPage));
        }

        public override void OnResume()
        {
            base.OnResume();

            // emg is only set in OnCreateViewBase; before that there is no indicator to restore.
            if (emg == null) return;
            emg.SetCurrentItem(currentPage);
        }

        public override void OnDestroyView()
        {
            eme.NotDisposed(adapter => adapter.Dispose());
            emf.Destroy();
            base.OnDestroyView();
        }

        Android.Support.V4.App.Fragment CreatePage(int page, IList<JAF> items)
        {
            // Page n takes the slice starting at columns * 2 * n: with 3 columns, page 1 holds
            // items 6 to 11.
            var widgets = items.Skip(columns * page * RowCount).Take(columns * RowCount).ToList();

            return new Pelvedor.Controls.MenuPager.MenuFragment(widgets, columns, RowCount, ApplicationItem.Style);
        }
        int GetPageCount(IList<JAF> items)
        {
            // Rounds up so a partly filled last page counts: 14 items with 3 columns gives ceil(14
            // / 6) = 3 pages, and no items gives 0.
            return (int)Math.Ceiling(items.Count / (float)(RowCount * columns));
        }
        void SetCurrentPage(int page)
        {
            currentPage = page;
        }

        public static void PreInitializeWidget(JAF item)
        {
            WidgetSettings.PreInitialize(item);
        }
    }
}
