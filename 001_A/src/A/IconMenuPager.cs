/*
 * Shows an item's children, sorted by Order, as pages of icons in a ViewPager, with a circle
 * indicator linked to the pager. The item's type argument picks 2, 4 or 5 columns, or 3 for any
 * other value, and each page holds RowCount rows of that many columns. The indicator's listener
 * records the selected page so OnResume can restore it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Widget;
using Pelvedor;
using Pelvedor.Controls;
namespace A
{
	[FLJ("Menu", 5, "Iconen 5 breed")]
	[FLJ("Menu", 9, "Iconen 2 breed")]
	[FLJ("Menu", 6, "Iconen 4 breed")]
	[FLJ("Menu", 7, "Iconen 3 breed")]
	internal sealed class IconMenuPager : MY<LinearLayout>
	{
		private const int RowCount = 2;
		public RV<XGT> PagerAdapter;
		public Android.Support.V4.View.ViewPager Pager;
		public Pelvedor.Controls.IPageIndicator Indicator;
		private int currentPage;
		private int columns;
	    public IconMenuPager(nint a, JniHandleOwnership J) : base(a, J)
		{ 
		}
		public IconMenuPager() : base(2130903128, 2131427447)
		{
			columns = 3;
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			Pager = this.FindViewById<Android.Support.V4.View.ViewPager>(2131427607);
			Indicator = this.FindViewById<Pelvedor.Controls.CirclePageIndicator>(2131427608);
		}
		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			currentPage = 0;
			// A null ApplicationItem falls back to a new XGT.
			var items = (ApplicationItem ?? new XGT()).Children.OrderBy(x => x.Order).ToList();
			var type = ApplicationItem?[BWU.J(145811)];
			if (type == BWU.J(199153))
			{
				columns = 2;
			}
			else if (type == BWU.J(167133))
			{
				columns = 4;
			}
			else if (type == BWU.J(85782))
			{
				columns = 5;
			}
			else
			{
				columns = 3;
			}
			Pager.Adapter = new RV<XGT>(ChildFragmentManager, items, CreatePage, GetPageCount);
			Indicator.SetViewPager(Pager);
			Indicator.SetOnPageChangeListener(new IV(((PN)this).Context, OnPageSelected));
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
			// The adapter is disposed and the pager destroyed before the base class tears down the
			// view.
			AndroidExtensions.NotDisposed(PagerAdapter, x => x.Dispose());
			AndroidExtensions.Destroy(Pager);
			base.OnDestroyView();
		}
		private Android.Support.V4.App.Fragment CreatePage(int index, IList<XGT> PropertyValvonixs)
		{
			// Page index takes columns*2 items starting at columns*2*index, e.g. with 3 columns
			// page 2 gets items 12 and 13 of 14. This matches GetPageCount, which gives ceil(14/6)
			// = 3 pages.
			var chunk = PropertyValvonixs.Skip(columns * 2 * index).Take(columns * 2).ToList();
			return new TS(chunk, columns, RowCount, ApplicationItem.DP);
		}
		private int GetPageCount(IList<XGT> PropertyValvonixs)
		{
			return (int) Math.Ceiling(PropertyValvonixs.Count / (float) (RowCount * columns));
		}
		private void OnPageSelected(int index)
		{
			currentPage = index;
		}
		public static void PreInitializeWidget(XGT item)
		{
			VST.atw(item);
		}
	}
}
