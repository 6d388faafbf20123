/*
 * Lays out the child widgets of the application item in pages below an optional image header and
 * an optional HTML header. OnWidgetStart loads the layout settings, then inserts the HTML header
 * and then the image header at the top of the page. ShowPages builds the pager only once every
 * header present has a height, because their combined height goes to the layout settings before
 * padding and page counts are worked out. Each header's load handler records its height and calls
 * ShowPages again. currentPage is kept up to date by the page listener and is restored on resume.
 */
namespace A {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Android.App;
	using Android.Content;
	using Android.Graphics;
	using Android.Media;
	using Android.Net;
	using Android.OS;
	using Android.Runtime;
	using Android.Util;
	using Android.Views;
	using Android.Widget;
	using Pelvedor;
	using Pelvedor.Controls.ActionBar;
	using Pelvedor.Events;
	using Java.IO;
	using Java.Util;
	using Newtonsoft.Json;
	using Pelvedor.Saving;
	using Org.Json;
	using Java.Lang;

	[RWJ(Resource.Layout.AECListingWithHeader)]
	[IWJ(Resource.Id.page)]
	internal sealed class JIJ : MY<LinearLayout>, WN {
		/// <summary>
		/// Constructor required for .Net.
		/// </summary>
		public JIJ() {}
		
		/// <summary>
		/// Constructor required for .Net.
		/// </summary>
		public JIJ(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) {}
		
		/// <summary>
		/// -1 marks a header height not yet known. ShowPages returns early while any header that is
		/// present still holds -1.
		/// </summary>
		private int headerImageHeight = -1;
		private int htmlHeaderHeight = -1;
		/// <summary>
		/// Set by OnPageChanged and reapplied in OnResume, so the indicator returns to the last
		/// page viewed.
		/// </summary>
		private int currentPage;
		private VST layoutSettings;
		private bool hasHeaderImage;
		private bool hasHtmlHeader;
		#region Private fields
		private Android.Support.V4.View.ViewPager pager;
		
		private Pelvedor.Controls.CirclePageIndicator indicator;
		#endregion

		#region Properties

		/// <summary>
		/// The 'Pager' UI component.
		/// </summary>
		protected Android.Support.V4.View.ViewPager Pager {
			get { return pager; }
			set { pager = value; }
		}
		
		/// <summary>
		/// The 'Indicator' UI component.
		/// </summary>
		protected Pelvedor.Controls.CirclePageIndicator Indicator {
			get { return indicator; }
			set { indicator = value; }
		}
		#endregion
		
		protected override void Initialize() {
			base.Initialize();
			#region Bind controls
			Pager = this.VKT<Android.Support.V4.View.ViewPager>(Resource.Id.Pager);
			Indicator = this.VKT<Pelvedor.Controls.CirclePageIndicator>(Resource.Id.Indicator);
			#endregion
		}
		
		protected override void OnWidgetStart() {
			base.OnWidgetStart();
			this.currentPage = 0;
			layoutSettings = new VST();
			var used = layoutSettings.MJ(ApplicationItem, true);
			hasHeaderImage = !Pelvedor.StringExtensions.IsNullOrEmpty(CUJ.abo(ApplicationItem));
			if (!string.IsNullOrEmpty(layoutSettings.AJ)) this[BWU.J(105601)] = layoutSettings.AJ;

			// Order matters here. layoutSettings must be set before AddHtmlHeader reads its HTML,
			// and both headers insert at index 0, so the image header ends up above the HTML
			// header.
			this.AddHtmlHeader();
			AddHeaderImage();

			// With no header there is no height to wait for, so pages are shown at once. Otherwise
			// the header load handlers call ShowPages.
			if(hasHtmlHeader == false)
			{
				if(hasHeaderImage == false)
				{
					ShowPages();
				}
			}
		}

		void ShowPages(){
			// The early returns let the headers call this repeatedly. It goes on to build the
			// pager only once each header present has reported its height.
			if (ApplicationItem == null || AndroidExtensions.H(this)) return;
			var left = 0;
			if (hasHeaderImage) {
				if (headerImageHeight == -1) return;
				// For example, an image header of 200 and an HTML header of 120 give left = 320
				// for XJ.
				left += headerImageHeight;
			}
			if (hasHtmlHeader) {
				if (htmlHeaderHeight == -1) return;
				left += htmlHeaderHeight;
			}
			// Takes the visible children except one widget type, ordered by Order and then by
			// Caption.
			var widgets = (from item in ApplicationItem.Children where item.Visible && item.Widget != BWU.J(91376) orderby item.Order, item.Caption select item).ToList();
			layoutSettings.XJ(left);
			DWPadding padding = layoutSettings.H;
			if (layoutSettings.I == DWAlignment.Top) {
				if (padding.Top > 0) {
					// With top alignment, positive top padding and more than one page, QAJ.D(20)
					// is taken off the top padding stored in the settings.
					if (layoutSettings.MJ(widgets.Count) > 1) layoutSettings.H.Top -= QAJ.D(20);
				}
			}
			int Margin = 0;
			this.Pager.SetPadding(padding.Left, padding.Top - Margin, padding.Right, padding.Bottom + Margin);
			// The adapter gets CreatePage and GetPageCount as callbacks, so it builds pages from
			// the widget list.
			this.Pager.Adapter = new RV<XGT>(this.ChildFragmentManager, widgets, this.CreatePage, this.GetPageCount);
			// With one page or none the indicator is hidden, though it is still bound to the
			// pager.
			if (layoutSettings.MJ(widgets.Count) <= 1) this.Indicator.Visibility = ViewStates.Gone;
			this.Indicator.SetViewPager(this.Pager);
			this.Indicator.SetOnPageChangeListener(new IV(Activity, this.OnPageChanged));
			this.Indicator.SetBackgroundColor(DCJ.T(Color.Black, 0.5f));
		}

		public override void OnResume() {
			base.OnResume();
			if (this.Indicator != null) {
				// The page is restored only once ShowPages has set an adapter.
				if (this.Pager.Adapter != null) this.Indicator.SetCurrentItem(this.currentPage);
			}
		}

		public override void OnShow() {
			base.OnShow();
			AMActionBar.Style(ApplicationItem, true);
		}

		#region Header Logic

		private void AddHeaderImage() {
			var header = ws();
			if (header != null) {
						this.Get<LinearLayout>(Resource.Id.page).AddView(header, 0);
						// A height already known is used at once. Otherwise the handler waits for
						// the image's load event.
						if (header.Height > 0) {
							this.headerImageHeight = header.Height;
							this.ShowPages();
						} else {
							header.JH += HeaderHeightLoaded;
						}
			}
		}

		private void HeaderHeightLoaded(object sender, DWImageView.WB e) {
			var imageView = sender as DWImageView;

			// Events with no height or no image are ignored and the handler stays subscribed, so a
			// later valid load can still supply the height.
			if (AndroidExtensions.abd(imageView) || e.J == 0 || imageView.Drawable == null) return;

			// Unsubscribing keeps a later reload from calling ShowPages again.
			imageView.JH -= HeaderHeightLoaded;
			this.headerImageHeight = e.J;
			this.ShowPages();
		}

		private void AddHtmlHeader() {
			string HTML = this.layoutSettings.CJ;
			if(!string.IsNullOrEmpty(HTML)) {
				this.hasHtmlHeader = true;
				var Frame = new DWWebView(Activity);
				var Params = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
                Frame.LayoutParameters = Params;
                var ios = 10.Ios();
                Params.SetMargins(ios, ios, ios, ios);
                Frame.ReferenceUri = BWU.J(83294);
                // Inserted at index 0. The image header added afterwards also goes to index 0, so
                // it sits above this one.
                this.Get<LinearLayout>(Resource.Id.page).AddView(Frame, 0);
				Frame.VKT += HtmlHeaderLoaded;
				Frame.LoadHtmlStringAutoFit(HTML, true);
				// The view is not laid out yet at this point, so the height stays -1 until the
				// load event supplies it.
				this.htmlHeaderHeight = -1;
			}
		}

		private void HtmlHeaderLoaded(object sender, DWWebView.PE e) {
			YW.LJ(() => {
						DWWebView WebView = sender as DWWebView;
						if (!AndroidExtensions.abd(WebView)) {
							// The height is read inside the callback passed to YW.LJ, and only
							// when AndroidExtensions.abd returns false for the view.
							this.htmlHeaderHeight = WebView.Height;
							WebView.VKT -= HtmlHeaderLoaded;
							this.ShowPages();
						}
					});
		}

		#endregion

		private Android.Support.V4.App.Fragment CreatePage(int index, IList<XGT> widgets) {
			// Each page holds TakeNum widgets, and page i starts at position TakeNum * i. With
			// TakeNum 9, page 2 gets widgets 18 to 26, and the last page may get fewer.
			int TakeNum = (int)layoutSettings.MJ * layoutSettings.MJ;
			return new AS(widgets.Skip(TakeNum * index).Take(TakeNum).ToList(), this.layoutSettings, this.GetPageCount(widgets));
		}

		private int GetPageCount(IList<XGT> widgets) {
			return this.layoutSettings.MJ(widgets.Count);
		}

		private void OnPageChanged(int position) {
			this.currentPage = position;
		}

		#region Life cycle events management
		public override void OnDestroyView() {
			// The pager is destroyed and cleared before the base teardown, so the fragment keeps
			// no reference to it.
			this.Pager.Destroy();
			Pager = null;
			base.OnDestroyView();
		}
		#endregion
	}
}
