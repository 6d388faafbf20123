/*
 * Shows a menu item's visible children as one scrolling view built by MenuItems, with an optional
 * captured header image and HTML text header above it. When the activity is wired it reads the
 * item's settings into MenuLayoutData, captures the header, prepares the text header, then binds
 * the sorted children. BindMenu does its view work inside UIManager.Execute and checks for
 * disposal before touching the layout, adding the image header, text header and menu in that
 * order. Errors during setup and binding are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Content;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls;
using Pelvedor.UI;
using Pelvedor.Core.Interfaces;
using Resource = Pelvedor.Resource;
using Android.Support.V7.App;

namespace Pelvedor
{
	class MenuScrolling : DataWidgetBase
		<LinearLayout>, ICustomTopImage
	{
        public MenuScrolling() : base(2131361881, Resource.Id.Outer)
		{
		}

        public MenuScrolling(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

		#region Data

        /// <summary>
        /// All three are looked up in Initialize and destroyed in OnDestroyView.
        /// </summary>
        ScrollView scrollView;
        FrameLayout textHolder;
		LinearLayout linearLayout;

        #endregion

        #region Initialization

        protected override void Initialize()
		{
			base.Initialize();
			textHolder = this.FindView<FrameLayout> (Resource.Id.containerHeaderText);
            scrollView = this.FindView<ScrollView>(Resource.Id.scrollview);
            linearLayout = this.FindView<LinearLayout>(Resource.Id.linearlayout);
		}

        protected override void ActivityDidWire()
        {
			base.ActivityDidWire ();
            // Any failure while building the menu is logged, leaving the widget without a menu.
            try
            {
                m = new MenuLayoutData();
                m.ParsMenuWeergave(ApplicationItem);


                if (!String.IsNullOrEmpty(m.TopImageUrl))
                {
                    // Stored before CaptureHeaderView, which follows.
                    this["topimageurl"] = m.TopImageUrl;
                }
    
                // May be null when there is no header image; BindMenu branches on that.
                header = CaptureHeaderView();
    
                SetupHeaderView();
    
                BindData();
            }
            catch (System.Exception e)
            {
                Log.Error("Error displaying MenuScrolling: {0}", e.ToString());
            }
		}

        public override void OnShow()
        {
            base.OnShow();

            AMActionBar.SetTitle (ApplicationItem);
        }
        #region Data
		MenuItems menuItems;

		MenuLayoutData m;

		DWWebView headerWebView;
		View header;

        #endregion

        private void SetupHeaderView()
		{
			// Header
			if (m == null) {
				return;
			}
			var text = m.HeaderTekst;
			if (!String.IsNullOrEmpty (text))
			{
				// The web view is only created and loaded here; BindMenu attaches it to the
				// layout.
				headerWebView = new DWWebView (Context);
                headerWebView.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                headerWebView.HtmlTemplate = @"<html><head><meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=""divid"">{1}</div></body></html>";
				headerWebView.LoadHtml(text);
			}
			else
			{
				// Without header text the text holder's padding is cleared.
				textHolder.NotDestroyed( th =>
                {
                    th.SetPadding(0, 0, 0, 0);
                });
			} 
		}

		#endregion
		#region Methods

		private void BindData()
		{
			if (this.ApplicationItem == null)
                return;

            // AppInfo children and hidden children are dropped; the rest are ordered by Order,
            // then Caption.
            var visibleItems = this.ApplicationItem.Children.Where(i => i.Visible && i.Widget != "AppInfo");
			var items = visibleItems.OrderBy(i => i.Order).ThenBy(x => x.Caption).ToList();
            BindMenu(items);
		}

		private void BindMenu(List<ApplicationItem> applicationItems)
		{
			UIManager.Execute(() =>
			{
				try
				{
					menuItems = new MenuItems(Context, ApplicationItem.Style, m);

					var v = menuItems.MakeView(applicationItems);
					// The menu view keeps its own width and height and takes a weight of 1 in the
					// linear layout.
					var p = new LinearLayout.LayoutParams(v.LayoutParameters.Width, v.LayoutParameters.Height) { Weight = 1 };
					v.LayoutParameters = Util.ApplyAlignmentAndPadding(p, DWPadding.Zero, SharedUtil.CombineAlignment(DWAlignment.Left, m.GlobalAlignment), GravityFlags.Center);
					var padding = m.GlobalPadding;

					// The queued work may run after teardown, so it stops before touching any
					// view.
					if (disposed || MemoryUtils.IsDisposed(this))
						return;

                    // With no header at all, the text holder's minimum height supplies the top
                    // padding; the bottom padding goes on the scroll view in both cases.
                    if (header == null && headerWebView == null)
                    {
                        textHolder.SetMinimumHeight(padding.Top);
                        scrollView.SetPadding(0, 0, 0, padding.Bottom);
                    }
                    else
                    {
						scrollView.SetPadding (0, 0, 0, padding.Bottom);
                    }
				
					if (!MemoryUtils.IsDisposed(v))
						(v.LayoutParameters as LinearLayout.LayoutParams).SetMargins(padding.Left * 1, 0, padding.Right * 1, 0);

                    if (this.linearLayout != null && v != null)
					{
						// Children are left unclipped.
						this.linearLayout.SetClipChildren(false);

                        if (disposed || MemoryUtils.IsDisposed(this))
                            return;

                        bool needsPadding = false;
                        if (header != null)
					    {
                            var linearLayoutHeaderParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
						    this.linearLayout.AddView(header, linearLayoutHeaderParams);
                            // With global parallax the header is given the scroll view.
                            if (Theme.HasGlobalParallax)
                            {
                                (header as ParallaxImageView).NotDestroyed(i => i.ScrollView = scrollView);
                            }

                            if (header == null)
                            {
                                linearLayoutHeaderParams.TopMargin += padding.Top;
                            }
                            else
                            {
                                linearLayoutHeaderParams.TopMargin = 0;
                            }

						    // Marks that an image header is present, so the text header below it
						    // adds no top padding.
						    needsPadding = true;
                        }

						if (headerWebView != null)
						{
							var webViewParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
							linearLayout.AddView(headerWebView, webViewParams);
							var gap = AndroidExtensions.Ios(10);
							// The bottom margin grows by the top padding only without an image
							// header; a top padding of 20 makes it gap + 20.
							headerWebView.SetMargins(gap, gap, gap, gap + (needsPadding ? 0 : padding.Top));
						}

					    // The menu is added last so it sits below any headers.
					    this.linearLayout.AddView(v);
                    }
					
				}
				catch (System.Exception ex)
				{
					Log.Error("Error binding menu items: {0}", ex.ToString());
				}
			});
		}

		#endregion

		public override void OnDestroyView()
        {
            // Views are destroyed and the menu items disposed before the base teardown.
            scrollView.Destroy();
            scrollView = null;
            textHolder.Destroy();
            textHolder = null;
            linearLayout.Destroy();
            linearLayout = null;

            if (menuItems != null)
			{
				menuItems.Dispose();
				menuItems = null;
			}

			textHolder = null;
		    scrollView = null;
            linearLayout = null;
        
            base.OnDestroyView();
        }
    }
}
