/*
 * A swipeable pager over CMSListContent items that opens at the item the caller asked for. Data
 * arrives through SetDataSource into items. EDT then, under the GR lock, schedules BindPager,
 * which builds the adapter and page indicator once and afterwards only hands new items to the
 * adapter. The start page is the first item whose ExternalDataSourceID matches the stored id,
 * otherwise the one whose Id matches DataObject, otherwise page 0. Handlers hooked in Initialize
 * and removed in OnDestroyView show a loading indicator while the list is empty, and GAT hides it
 * and rebinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Pelvedor;
using Pelvedor.Controls.ActionBar;

namespace A
{
    sealed class FFJ : MY<CMSListContent>
	{
		CustomViewPager pager;
		GK pageIndicator;
		/// <summary>
		/// The index of the page in view. OnPageSelected and BindPager's start-page search set it,
		/// and PCT reads it to pick the item whose image goes to StartActivity.
		/// </summary>
		int currentIndex;
		List<CMSListContent> items;
		/// <summary>
		/// These hold UIManager.AllowRotation and FullScreen as they were before OnShow, and OnHide
		/// puts them back. savedFlagD is also the full-screen value used outside landscape.
		/// </summary>
		bool savedFlagE, savedFlagD;
		public FFJ() : base(2130903144, 2131427447) { currentIndex = 0; }

		public FFJ(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		protected override void Initialize()
		{
			base.Initialize();
			DAT();
			pager = VKT<CustomViewPager>(2131427607);
			pager.EnableSwipe = true;
			pageIndicator = VKT<global::Pelvedor.Controls.CirclePageIndicator>(2131427608);
		}
		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			CUJ.abp(ApplicationItem, true);
		}
		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			// Data that arrived before the view existed is bound now. EDT returns early while the
			// view is not available.
			if (items != null) EDT();
		}

		public override void OnStart()
		{
			// The data load starts before base.OnStart and is not awaited.
			var task = AutoAssignDataSourceAsync<object>(null, false).ConfigureAwait(false);
			base.OnStart();
		}

		public override void OnShow()
		{
			base.OnShow();
			AMActionBar?.SetTitle(RYT.G(ApplicationItem));
			// The shared UIManager flags are saved on show and restored on hide, so this screen's
			// overrides do not leak to other screens.
			savedFlagE = UIManager.AllowRotation;
			savedFlagD = UIManager.FullScreen;
			UIManager.AllowRotation = true;
			XUT();
		}

		public override void OnHide()
		{
			base.OnHide();
			UIManager.AllowRotation = savedFlagE;
			UIManager.FullScreen = savedFlagD;
			BUT();
		}
		public override void OnConfigurationChanged(Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			switch (newConfig.Orientation)
			{
				case global::Android.Content.Res.Orientation.Landscape:
					UIManager.FullScreen = true;
					Pelvedor.AndroidExtensions.Is<WGJ>(Activity, EnterLandscape);
					((XH<LJJ>)this).YKT.H(0);
					break;
				default:
					// Leaving landscape restores the full-screen value saved in OnShow rather than
					// forcing it off.
					UIManager.FullScreen = savedFlagD;
					Pelvedor.AndroidExtensions.Is<WGJ>(Activity, LeaveLandscape);
					((XH<LJJ>)this).YKT.H(ApplicationItem.DP.H);
					break;
			}
		}
		protected override void SetDataSource(global::System.Collections.Generic.ICollection<CMSListContent> G)
		{
			base.SetDataSource(G);
			// The data is copied into a List so that IndexOf and indexing work. BindPager and the
			// adapter read this copy.
			items = G.ToList();
		}

		Android.Support.V4.App.Fragment CreatePage(int position, IList<CMSListContent> contents) => new PS(QHT.H<CMSListContent>(contents, position));

		void OnPageSelected(int position)
		{
			currentIndex = position;
			// Only the last page leads to the call below; with 5 items, that is position 4.
			if (position + 1 == items.Count())
			{
				if (ke is DBT)
				{
					if ((ke as DBT).NKT) (ke as DBT).KKT();
				}
			}
		}
		internal void EDT()
		{
			if (!IsViewAvailable) return;
			lock (GR)
			{
				// Checked under the lock because SetDataSource may replace items at any time.
				if (items == null) return;
				YW.LJ(BindPager);
			}
		}
		public override void OnDestroyView()
		{
			CAT();
			if (ke != null) ke = null;
			AndroidExtensions.Destroy((ViewPager)pager);
			base.OnDestroyView();
		}
		internal override void PCT()
		{
			base.PCT();
			var item = QHT.H<CMSListContent>(items, currentIndex);
			if (item == null) return;
			// Url takes precedence over ImageId. The same key is resolved at Mobile size and at
			// Raw size, and both results are passed on.
			var image = QP.IU.ImageCache.BJ(string.IsNullOrEmpty(item.Url) ? item.ImageId : item.Url, ImageRequestSize.Mobile);
			var URL = QP.IU.ImageCache.BJ(string.IsNullOrEmpty(item.Url) ? item.ImageId : item.Url, ImageRequestSize.Raw);
			StartActivity(CDJ.U(IZT.U[BWU.J(208185)], IZT.U[BWU.J(208232)], URL, image));
		}
		protected void GAT(object sender, EventArgs e)
		{
			HideActivityIndicator();
			EDT();
		}

		protected void TAT(object sender, EventArgs e)
		{
			lock (GR)
			{
				// The indicator is shown only while no items are loaded.
				if (items == null || items.Count == 0) ShowActivityIndicator();
			}
		}

		protected void UAT(object sender, EventArgs e)
		{
			lock (GR)
			{
				if (items == null || items.Count == 0) ShowActivityIndicator();
				// UAT unhooks itself, so it runs at most once per DAT call.
				AR -= UAT;
			}
		}

		protected void CAT()
		{
			AR -= UAT;
			PR -= TAT;
			CR -= GAT;
		}

		protected void DAT()
		{
			// Hooked once in Initialize and removed by CAT from OnDestroyView.
			AR += UAT;
			PR += TAT;
			CR += GAT;
		}

		static void EnterLandscape(WGJ activity) => activity.OKT();

		static void LeaveLandscape(WGJ activity) => activity.LKT();

		void BindPager()
		{
			lock (XC)
			{
				// The adapter is built only once. Later binds pass the new items to the existing
				// adapter through DT.
				if (pager.Adapter == null)
				{
					pager.Adapter = new RV<CMSListContent>(this.ChildFragmentManager, items, CreatePage, null);
					pageIndicator.SetViewPager(pager);
					pageIndicator.SetOnPageChangeListener(new IV(((PN)this).Context, OnPageSelected));
					CMSListContent match = null;
					string externalDataSourceId = THT.G<string>(ApplicationItem, BWU.J(207861), string.Empty);
					// The comparison ignores case and skips items that have no
					// ExternalDataSourceID.
					if (!string.IsNullOrEmpty(externalDataSourceId)) match = items.FirstOrDefault(c => !string.IsNullOrEmpty(c.ExternalDataSourceID) && c.ExternalDataSourceID.Equals(externalDataSourceId, StringComparison.OrdinalIgnoreCase));
					if (match == null)
					{
						if (ApplicationItem.DataObject != null)
						{
							match = items.FirstOrDefault(MatchesDataObject);
						}
					}
					// A match at index 3 gives currentIndex 3; no match gives 0.
					currentIndex = match == null ? 0 : items.IndexOf(match);
					// With an empty list, currentIndex is 0, which is not below Count, so no page
					// is selected.
					if (currentIndex < items.Count)
					{
						OnPageSelected(currentIndex);
						pageIndicator.SetCurrentItem(currentIndex);
					}
				}
				else
				{
					(pager.Adapter as RV<CMSListContent>).DT(items);
				}
			}
		}

		/// <summary>
		/// Ids are compared as strings, ignoring case, against the DataObject string that BFJ sets
		/// from a tapped item's Id.
		/// </summary>
		bool MatchesDataObject(CMSListContent content) => content.Id.ToString().Equals(ApplicationItem.DataObject.ToString(), StringComparison.OrdinalIgnoreCase);
	}
}
