/*
 * Shows an item's children as a paged grid. VGI sorts the children by Order, picks 2, 4, 5 or 3
 * columns from a setting, and gives the pager an adapter that calls CreatePage and GetPageCount.
 * Each page holds RowCount rows of columnCount items. The indicator's page listener stores the
 * page in currentPage, which OnResume restores and VGI resets to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Widget;
using Pelvedor;
using Pelvedor.Controls;

namespace A
{
	[HSJ("Menu", 5, "Iconen 5 breed")]
	[HSJ("Menu", 9, "Iconen 2 breed")]
	[HSJ("Menu", 7, "Iconen 3 breed")]
	[HSJ("Menu", 6, "Iconen 4 breed")]
	internal sealed class KTJ : NO<LinearLayout>
	{
		private const int RowCount = 2;

		public YK<ApplicationItem> RYJ;

		public ViewPager MGJ;

		public PA OGJ;

		private int currentPage;

		private int columnCount;

		private static Func<ApplicationItem, int?> orderSelector;

		private static Action<YK<ApplicationItem>> adapterDisposer;

		public KTJ(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public KTJ()
			: base(2130903128, 2131427447)
		{
			columnCount = 3;
		}

		protected override void QGI()
		{
			base.QGI();
			MGJ = FindView<ViewPager>(2131427607);
			OGJ = FindView<CirclePageIndicator>(2131427608);
		}

		protected override void VGI()
		{
			base.VGI();
			currentPage = 0;
			// A null ApplicationItem falls back to an empty item, giving no pages and 3 columns.
			List<ApplicationItem> source = (ApplicationItem ?? new ApplicationItem()).Children;
			if (orderSelector == null)
			{
				orderSelector = (ApplicationItem child) => child.Order;
			}
			// Nullable Order values compare null as smallest, so children without an order come
			// first.
			List<ApplicationItem> value = source.OrderBy(orderSelector).ToList();
			string columnsSetting = ApplicationItem?[UXG.I(145532)];
			if (columnsSetting == UXG.I(198774))
			{
				columnCount = 2;
			}
			else if (columnsSetting == UXG.I(166854))
			{
				columnCount = 4;
			}
			else if (columnsSetting == UXG.I(85344))
			{
				columnCount = 5;
			}
			else
			{
				columnCount = 3;
			}
			MGJ.Adapter = new YK<ApplicationItem>(ChildFragmentManager, value, CreatePage, GetPageCount);
			OGJ.SetViewPager(MGJ);
			OGJ.SetOnPageChangeListener(new TK(((RA)this).Context, OnPageSelected));
		}

		public override void OnResume()
		{
			base.OnResume();
			if (OGJ != null)
			{
				OGJ.SetCurrentItem(currentPage);
			}
		}

		public override void OnDestroyView()
		{
			if (adapterDisposer == null)
			{
				adapterDisposer = delegate(YK<ApplicationItem> adapter)
				{
					adapter.Dispose();
				};
			}
			// Hands RYJ and a disposer delegate to NotDisposed, then destroys the pager before the
			// base teardown runs.
			AndroidExtensions.NotDisposed(RYJ, adapterDisposer);
			AndroidExtensions.Destroy(MGJ);
			base.OnDestroyView();
		}

		private Fragment CreatePage(int page, IList<ApplicationItem> items)
		{
			// Slices the sorted list per page: with 3 columns a page holds 6 items, so page 2
			// skips 12 and takes items 12 to 17; the last page may hold fewer.
			return new IQ(items.Skip(columnCount * RowCount * page).Take(columnCount * RowCount).ToList(), columnCount, RowCount, ApplicationItem.Style);
		}

		private int GetPageCount(IList<ApplicationItem> items)
		{
			// Rounds up: 14 items at 3 columns give 14 / 6 = 2.33, so 3 pages; 0 items give 0
			// pages.
			return (int)Math.Ceiling((float)items.Count / (float)(RowCount * columnCount));
		}

		private void OnPageSelected(int page)
		{
			currentPage = page;
		}

		public static void PreInitializeWidget(ApplicationItem item)
		{
			HQI.atp(item);
		}
	}
}
