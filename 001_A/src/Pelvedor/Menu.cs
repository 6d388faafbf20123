/*
 * Shows an app item's children as swipeable pages of a two-column thumbnail grid. On reload,
 * Thumbnails sorts the children by Order, reads a rows-per-page setting from the item and gives
 * the pager an adapter that calls back into CreatePage and CountPages. A circle page indicator
 * tracks the page in currentPage, and OnResume returns to that page. MenuLayouts holds only widget
 * registrations and the shared pre-initialize hook.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
    [Widget("Menu", 6, "Iconen 4 breed")]
    [Widget("Menu", 7, "Iconen 3 breed")]
    [Widget("Menu", 9, "Iconen 2 breed")]
    [Widget("Menu", 5, "Iconen 5 breed")]
    internal sealed class Thumbnails : FragmentWithNavigationMenu<global::Android.Widget.LinearLayout>
    {
        public Pelvedor.Controls.FragmentAdapter<AppItem> PagerAdapter;
        public global::Android.Support.V4.View.ViewPager Pager;
        public Pelvedor.Controls.IPageIndicator PageIndicator;

        /// <summary>
        /// Fixed column count; together with rowsPerPage it sets how many items each page holds.
        /// </summary>
        const int ThumbnailColumns = 2;
        int currentPage;
        int rowsPerPage;

        public Thumbnails()
            : base(2130903128, 2131493001)
        {
            // Default of three rows, which OnReload overwrites from the item's settings.
            this.rowsPerPage = 3;
        }

        public Thumbnails(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        protected override void OnCreateViewBase()
        {
            base.OnCreateViewBase();
            this.Pager = GetElement<global::Android.Support.V4.View.ViewPager>(2131493161);
            this.PageIndicator = GetElement<Pelvedor.Controls.CirclePageIndicator>(2131493162);
        }

        protected override void OnReload()
        {
            base.OnReload();
            // Each reload starts again at the first page, so a page saved before the reload is
            // discarded.
            this.currentPage = 0;
            
            // If ApplicationItem is null, an empty AppItem is used so the rest of the setup still
            // runs.
            var _item = ApplicationItem ?? new AppItem();
            var _children = _item.Children.OrderBy(item => item.Order).ToList();

            //rows per page
            var _rows = _item[Literals.Get(66277)];
            // Three recognised setting values map to 2, 4 or 5 rows; any other value, including a
            // missing one, falls back to 3.
            if (_rows == Literals.Get(66294))
                this.rowsPerPage = 2;
            else if (_rows == Literals.Get(66297))
                this.rowsPerPage = 4;
            else if (_rows == Literals.Get(17722))
                this.rowsPerPage = 5;
            else
                this.rowsPerPage = 3;

            // The adapter is built after rowsPerPage is set, because CreatePage and CountPages
            // read it.
            this.Pager.Adapter = new Pelvedor.Controls.FragmentAdapter<AppItem>(this.ChildFragmentManager, _children, this.CreatePage, this.CountPages);
            this.PageIndicator.SetViewPager(this.Pager);
            this.PageIndicator.SetOnPageChangeListener(new Pelvedor.Controls.FragmentPageChangeListener(this.Activity, this.OnPageChanged));
        }

        public override void OnResume()
        {
            base.OnResume();
            // PageIndicator is null until OnCreateViewBase has run, hence the guard.
            if (this.PageIndicator != null)
            {
                this.PageIndicator.SetCurrentItem(this.currentPage);
            }
        }

        public override void OnDestroyView()
        {
            // The adapter is disposed before the pager is destroyed, and both happen before the
            // base teardown.
            AndroidExtensions.NotDisposed(this.PagerAdapter, adapter => adapter.Dispose());
            AndroidExtensions.Destroy(this.Pager);
            base.OnDestroyView();
        }

        global::Android.Support.V4.App.Fragment CreatePage(int page, IList<AppItem> items)
        {
            // Takes one page's slice of the list: with 3 rows, a page holds 6 items, so page 2
            // skips 12 and takes the next 6.
            return new Pelvedor.Controls.MenuPager.MenuFragment(items.Skip(this.rowsPerPage * ThumbnailColumns * page).Take(this.rowsPerPage * ThumbnailColumns).ToList(), ThumbnailColumns, this.rowsPerPage, this.ApplicationItem.Style);
        } 

        int CountPages(IList<AppItem> items)
        {
            // Rounds up so a partly filled last page still counts: 13 items at 6 per page gives
            // ceil(2.17) = 3 pages, and an empty list gives 0.
            return (int)Math.Ceiling(items.Count / (float)(ThumbnailColumns * this.rowsPerPage));
        }

        void OnPageChanged(int index)
        {
            //current page index
            currentPage = index;
        }
		
		public static void PreInitializeWidget(AppItem item)
		{
			WidgetSettings.PreInitialize(item);
		}
    }

    [Widget("Menu", 16, "Pretty Lights")]
    [Widget("Menu", 8, "Krant")]
    [Widget("Menu", 17, "MenuImages")]
    [Widget("Menu", 19, "Big image menu")]
    internal sealed class MenuLayouts
    {
        public MenuLayouts()
        {
        }

        public static void PreInitializeWidget(AppItem item)
        {
            WidgetSettings.PreInitialize(item);
        }
    }
}
