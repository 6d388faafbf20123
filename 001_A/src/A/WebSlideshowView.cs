/*
 * Widget that shows CMSListContent items, sorted by Order, as pages of a ViewPager with a circle
 * indicator. SetDataSource caches the items in _items, and the CR event triggers Refresh. Refresh
 * queues BindPager through YW.LJ only while the view is available, and OnViewCreated covers data
 * that arrived before the view existed. CurrentPageNumber starts at 0 when wiring and follows page
 * changes, so a rebind returns to the last page shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.OS;
using Pelvedor;

namespace A
{
	[IWJ(2131427447)]
	[OLJ("153C2BC1-DFB6-44EB-BD6E-34E059E50242", "Intro widget")]
	[RWJ(2130903116)]
    [FLJ ("Intro")]
	internal sealed class WebSlideshowView : MY<CMSListContent>
	{
        private int CurrentPageNumber;
        private List<CMSListContent> _items;

		public WebSlideshowView (IntPtr a, JniHandleOwnership b) : base (a, b) {}

		/// <summary>
		/// Subscribes at construction. The JNI-handle constructor does not, so instances created
		/// that way never receive OnDataLoaded.
		/// </summary>
		public WebSlideshowView () { Subscribe (); }

        protected ViewPager mPager { get; set; }

        [BWJ(2131427608)]
        protected global::Pelvedor.Controls.CirclePageIndicator mIndicator { get; set; }

        protected override void ActivityDidWire()
		{
            base.ActivityDidWire();

            mPager = YKT<ViewPager>(2131427607);
            mIndicator.SetBackgroundColor(DCJ.T(Android.Graphics.Color.Black, 0.7f));

            SetupSorting();
            CurrentPageNumber = 0;
        }

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

            // Any exception from KDT is logged and does not stop the widget from starting.
            try{ KDT<CJT> (null, false); } catch (Exception e){ PET.V ("Error {0}", e.ToString()); }
        }

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);

			if (_items != null) {
				Refresh ();
			}
		}

        private void Refresh()
        {
            if(!IsViewAvailable)
            {
                return;
            }

            YW.LJ(BindPager);
        }

        private Android.Support.V4.App.Fragment CreatePage(int n, IList<CMSListContent> l)
        { 
            // Page n is built from the item QHT.H picks out of the list for n, together with
            // ApplicationItem.DP.
            return new WRJ(QHT.H<CMSListContent>(l, n), ApplicationItem.DP);
        }

        private void SetCurrentPage(int e){ CurrentPageNumber = e; }

        public override void OnDestroyView()
        {
            if (ke != null){ ke = null;}
            // The pager is destroyed before the base class tears down the view.
            mPager.Destroy ();
            base.OnDestroyView();
        }

        void SetupSorting()
        {
            Func<CMSListContent, object> orderKey = SortKey; 
            // Registers Order as the sort key through the base class's YKT.
            MY<CMSListContent> sorted = YKT(orderKey);
        }

		void OnDataLoaded(object sender, EventArgs e)
		{
			Refresh ();
		}

		protected override void SetDataSource(ICollection<CMSListContent> result)
 		{
			base.SetDataSource(result);

			// Copied into a list, so BindPager works from its own list rather than from the
			// collection passed in.
			_items = result.ToList();
 		}

        protected void Subscribe()
        {
            // Add and remove both lock XC, so subscribing and unsubscribing never overlap.
            lock (XC)
            {
                CR += OnDataLoaded;
            }
        }

        protected void Unsubscribe()
        {
            lock (XC)
            {
                CR -= OnDataLoaded;
            }
        }

        private void BindPager()
        {
            // Returns without binding when any of the three AndroidExtensions checks is true.
            if (AndroidExtensions.H(this) || AndroidExtensions.abd(mPager) || AndroidExtensions.abd(mIndicator)){ return; }

            mPager.Adapter = new RV<CMSListContent>(ChildFragmentManager, _items, CreatePage, null);

            // With items, the indicator is linked to the pager, reports changes to base.YKT and
            // SetCurrentPage, and moves to the saved page. With none, it is hidden instead.
            if (_items.Count > 0)
            {
                mIndicator.SetViewPager(mPager);
                mIndicator.SetOnPageChangeListener(new IV(base.YKT, SetCurrentPage));
                SetCurrentPage(CurrentPageNumber);
                mIndicator.SetCurrentItem(CurrentPageNumber);
            }
            else
            {
                mIndicator.Visibility = global::Android.Views.ViewStates.Gone;
            }
        }

        /// <summary>
        /// Returns Order boxed as object, which is the key type the sort registration expects.
        /// </summary>
        private static object SortKey(CMSListContent I){ return I.Order; }
	}
}
