/*
 * Lays a menu item's children out as pages of icon grids in a ViewPager with a circle indicator.
 * Each page holds two rows of Columns items, and Columns is chosen from the item's "weergave"
 * value when the activity is wired. The adapter asks GetPageCount for the number of pages and
 * GetItem for each page's fragment, which slices the ordered children. The indicator's page-change
 * listener stores the current page so OnResume can return to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pelvedor.Controls;
using Android.Support.V4.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Support.V4.View;
using Pelvedor.Core.Interfaces;
using Resource = Pelvedor.Resource;
using Android.Graphics;

namespace Pelvedor
{
    [Widget("Menu", 5, "Iconen 5 breed")]
    [Widget("Menu", 6, "Iconen 4 breed")]
    [Widget("Menu", 7, "Iconen 3 breed")]
    [Widget("Menu", 9, "Iconen 2 breed")]
    class MenuPager : DataWidgetBase
		<LinearLayout>
	{
        #region Constructor

	    /// <summary>
	    /// Together with Columns this fixes the page size; with 3 columns a page holds 6 items.
	    /// </summary>
	    private const int ROWS_COUNT = 2;    // Max number of rows for page

        public MenuPager(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public MenuPager() : base(Resource.Layout.SplitPage, Resource.Id.Outer)
        {
         	// Default until ActivityDidWire reads the display setting.
         	Columns = 3;
        }

        #endregion
        #region Data

        public FragmentAdapter<ApplicationItem> mAdapter;
		public ViewPager mPager;
        public IPageIndicator mIndicator;

		int CurrentPagePosition;
		int Columns;

		#endregion
		#region Initialization

		protected override void Initialize()
        {
            base.Initialize();
			mPager = FindViewById<ViewPager> (Resource.Id.pager);
            mIndicator = FindViewById<CirclePageIndicator>(Resource.Id.indicator);
        }

		protected override void ActivityDidWire()
        {
			base.ActivityDidWire ();
			CurrentPagePosition = 0;
			// Without an item a fresh ApplicationItem stands in; children are sorted by Order
			// only, with no visibility or AppInfo filter.
			var children = (ApplicationItem ?? new ApplicationItem ()).Children.OrderBy (x => x.Order).ToList ();
     
			//Get Columns
	
			switch (ApplicationItem != null ? ApplicationItem ["weergave"] : null)
			{ // Display Configuration
				// "5" gives 5 columns, "6" gives 4, "9" gives 2, and "7" or any other value, null
				// included, gives 3.
				case "5":
				Columns = 5;
				break;
				case "6":
				Columns = 4;
				break;
				case "9":
				Columns = 2;
				break;
				case "7":
				default:
				Columns = 3;
				break;
			}

			// The adapter holds the full child list and calls back into GetItem and GetPageCount,
			// so Columns must already be set.
			mPager.Adapter = new FragmentAdapter<ApplicationItem> (ChildFragmentManager, children, GetItem, GetPageCount); 
            mIndicator.SetViewPager(mPager);
		    mIndicator.SetOnPageChangeListener(new FragmentPageChangeListener(Context, SavePagePosition));
        }

		public override void OnResume()
		{
			base.OnResume ();
            // Restores the page saved by SavePagePosition.
            if(mIndicator != null)
			    mIndicator.SetCurrentItem (CurrentPagePosition);
		}



        public override void OnDestroyView()
        {
			mAdapter.NotDisposed(a => { a.Dispose(); });
			mPager.Destroy();

            base.OnDestroyView();
        }

		#endregion
		#region Methods

		private global::Android.Support.V4.App.Fragment GetItem (int position, IList<ApplicationItem> elements)
		{
			// Page position skips Columns * 2 items per earlier page; with 4 columns, page 2 skips
			// 16 items and takes the next 8. Each fragment gets the item's style.
			return new Controls.MenuPager.MenuFragment (elements.Skip (Columns * ROWS_COUNT * position).Take (Columns * ROWS_COUNT).ToList (), Columns, ROWS_COUNT, this.ApplicationItem.Style);
		}

		private int GetPageCount (IList<ApplicationItem> elements)
		{
			// Float division and a ceiling round partial pages up: 13 items at 3 columns give 13 /
			// 6 ≈ 2.17, so 3 pages; no items give 0.
			return (int)Math.Ceiling ((float) elements.Count / (ROWS_COUNT * Columns));
		}

		private void SavePagePosition(int position)
		{
			CurrentPagePosition = position;
		}

		[Obfuscation(Exclude = true)]
		public static void PreInitializeWidget(ApplicationItem item)
		{
            MenuLayoutData.PreInitializeMenuWidget(item);
        }

		#endregion
    }
}
