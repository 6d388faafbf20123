/*
 * Menu fragment that pages ApplicationItem's children, sorted by Order, through a ViewPager in
 * grids of RowCount rows and a chosen number of columns. GQK finds the pager and its circle
 * indicator. KQK relies on both: it picks the column count from a layout setting, installs a CIZ
 * adapter that calls back into CreatePage and GetPageCount, and links the indicator. The
 * indicator's page-change listener records the current page, and OnResume restores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
    [GK("Menu", 6, "Iconen 4 breed")]
    [GK("Menu", 7, "Iconen 3 breed")]
    [GK("Menu", 9, "Iconen 2 breed")]
    [GK("Menu", 5, "Iconen 5 breed")]
    internal sealed class IconGridMenuFragment : AR<Android.Widget.LinearLayout>
    {
        private const int RowCount = 2;

        public CIZ<DPI> MenuAdapter;

        public ViewPager Pager;
        public EQZ Indicator;

        private int currentPage = 0;
        private int columnCount;

        public IconGridMenuFragment(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public IconGridMenuFragment() : base(2130903128, 2131493001)
        {
            columnCount = 3;
        }

        protected override void GQK()
        {
            base.GQK();

            Pager = FindViewById<ViewPager>(2131493161);
            Indicator = FindViewById<Pelvedor.Controls.CirclePageIndicator>(2131493162);

        }

        protected override void KQK()
        {
            base.KQK();

            currentPage = 0;

            // A null ApplicationItem is replaced by a new DPI, so sorting and the layout lookup
            // still have an object to read.
            var parent = ApplicationItem ?? new DPI();
            var items = parent.Children.OrderBy(it => it.Order).ToList();

            // Three specific setting values select 2, 4 or 5 columns; any other value falls back
            // to 3.
            var layoutName = parent[MBZ.I(66027)];
            if (layoutName == MBZ.I(66044))
            {
                columnCount = 2;
            }
            else if (layoutName == MBZ.I(66047))
            {
                columnCount = 4;
            }
            else if (layoutName == MBZ.I(17728))
            {
                columnCount = 5;
            }
            else
            {
                columnCount = 3;
            }

            Pager.Adapter = new CIZ<DPI>(ChildFragmentManager, items, CreatePage, GetPageCount);

            Indicator.SetViewPager(Pager);

            Indicator.SetOnPageChangeListener(new WIZ(Context, OnPageSelected));


        }

        public override void OnResume()
        {
            base.OnResume();

            if (Indicator != null)
            {
                Indicator.SetCurrentItem(currentPage);
            }
        }
        public override void OnDestroyView()
        {
            MenuAdapter.NotDisposed(it => it.Dispose());
            Pager.Destroy();
            base.OnDestroyView();
        }

        private Android.Support.V4.App.Fragment CreatePage(int pagerIndex, System.Collections.Generic.IList<DPI> children)
        {
            // Each page takes a slice of columnCount * RowCount items: with 3 columns, page 2
            // skips 12 items and takes the next 6.
            return new YKZ(children.Skip(columnCount * RowCount * pagerIndex).Take(columnCount * RowCount).ToList(), columnCount, RowCount, ApplicationItem.XE);
        }

        private int GetPageCount(IList<DPI> children)
        {
            // Float division rounded up, so a partial last page still counts: 7 children at 3
            // columns over 2 rows gives ceil(7/6) = 2 pages, and zero children give 0.
            return (int)Math.Ceiling(children.Count / (float)(RowCount * columnCount));
        }

        private void OnPageSelected(int position)
        {
            currentPage = position;
        }

        public static new void PreInitializeWidget(DPI item)
        {
            NHI.aqo(item);
        }
    }
}
