/*
 * Pages a menu item's visible children in a ViewPager whose grid and padding come from
 * MenuLayoutData, with an optional image header and HTML text header inserted above it. The
 * pager's layout depends on the headers' heights, so DisplayMenu builds the adapter only once
 * every header present has reported a height. OnWidgetStart calls it directly when there are no
 * headers; otherwise the image's measurement event or the web view's page-finished event does. The
 * indicator stores the page in view so OnResume can restore it.
 */
using System.Linq;
using Pelvedor.UI;
using Android.Widget;
using Android.Support.V4.View;
using System.Collections.Generic;
using Android.Support.V4.App;
using Pelvedor.Controls;
using Resource = Pelvedor.Resource;
using Android.Graphics;
using Android.Views;
using Pelvedor.Core.Interfaces;
using Android.OS;

namespace Pelvedor
{
    [AMLayout(Resource.Layout.SplitPage)]
    [AMRootID(Resource.Id.Outer)]
    class MenuPaging : DataWidgetBase
        <LinearLayout>, ICustomTopImage
    {
        #region Properties
        private int currentPagePosition;
        private MenuLayoutData menuLayoutData;
        protected ViewPager Pager { get; set; }
        protected CirclePageIndicator Indicator { get; set; }

        /// <summary>
        /// The -1 heights mean "not measured yet"; DisplayMenu returns early while a header that is
        /// present still has -1.
        /// </summary>
        private bool _hasImageHeader = false;
        private bool _hasTextHeader = false;
        private int _imageHeaderHeight = -1;
        private int _textHeaderHeight = -1;
        #endregion

        #region Constructor
        public MenuPaging()
        {
        }

        public MenuPaging(System.IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }
        #endregion

        #region Initialization

        protected override void Initialize()
        {
            base.Initialize();
            this.Pager = FindView<ViewPager>(Resource.Id.pager);
            this.Indicator = FindView<CirclePageIndicator>(Resource.Id.indicator);
        }

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();
            this.currentPagePosition = 0;

            menuLayoutData = new MenuLayoutData();
            // menuLayoutData is filled from the item here. Its TopImageUrl, HeaderTekst, columns,
            // rows, alignment and padding are all read later.
            menuLayoutData.ParsMenuWeergave(ApplicationItem);

            // Set before HandleTopImage and DisplayMenu, which depend on it to know whether to
            // wait for an image height.
            _hasImageHeader = !ApplicationItem.GetTopImageUrl().IsNullOrEmpty();
            if (!string.IsNullOrEmpty(menuLayoutData.TopImageUrl))
            {
                // Stored under the widget's "topimageurl" key before CaptureHeaderView runs in
                // HandleTopImage.
                this["topimageurl"] = menuLayoutData.TopImageUrl;
            }
            // Both headers are inserted at index 0 of the root, text first, so the image header
            // ends up above the text header.
            HandleHeaderText();

            HandleTopImage();

            // With no header there is nothing to wait for, so the menu is built at once.
            if (!_hasTextHeader && !_hasImageHeader)
                DisplayMenu();
        }

        private void DisplayMenu()
        {
            // Header events can arrive after teardown, so a missing item or a disposed widget ends
            // the call.
            if (ApplicationItem == null || this.IsDisposed())
                return;

            // Make room for header
            int imageHeaderHeight = 0;

            // The present headers' heights are summed; an image of 300 and text of 120 pass 420 to
            // AdjustMenuToFitScreen.
            if (_hasImageHeader)
            {
                if (_imageHeaderHeight == -1)
                    return; // Not ready
                imageHeaderHeight += _imageHeaderHeight;
            }
            if (_hasTextHeader)
            {
                if (_textHeaderHeight == -1)
                    return; // Not ready
                imageHeaderHeight += _textHeaderHeight;
            }

            // Alter layout to fit screen
            menuLayoutData.AdjustMenuToFitScreen(imageHeaderHeight);
            var visibleItems = this.ApplicationItem.Children.Where(i => i.Widget != "AppInfo" && i.Visible);
            var items = visibleItems.OrderBy(i => i.Order).ThenBy(x => x.Caption).ToList();

            var padding = menuLayoutData.GlobalPadding;
            // Only for a top-aligned menu with positive top padding and more than one page, the
            // top padding is lowered by 20 iPhone pixels converted to this device.
            if (menuLayoutData.GlobalAlignment == DWAlignment.Top && padding.Top > 0 && menuLayoutData.CalcNumberOfPages(items.Count) > 1)
            {
                // Top aligned menu: TEMP adjust padding
                menuLayoutData.GlobalPadding.Top -= Util.ConvertiPhonePixelsToThisDevicePixels(20);
            }

            int gap = 0;
            Pager.SetPadding(padding.Left, padding.Top - gap, padding.Right, padding.Bottom + gap);

            Pager.Adapter = new FragmentAdapter<ApplicationItem>(ChildFragmentManager, items, GetItem, GetPageCount);

            // With one page or none the indicator is hidden.
            if (menuLayoutData.CalcNumberOfPages(items.Count) <= 1) Indicator.Visibility = ViewStates.Gone;

            Indicator.SetViewPager(Pager);
            Indicator.SetOnPageChangeListener(new FragmentPageChangeListener(Context, SavePagePosition));
            // Indicator background is black at half opacity.
            Indicator.SetBackgroundColor(ColorUtil.FromAlpha(Color.Black, 0.5f));
        }

        public override void OnResume()
        {
            base.OnResume();

            // Adapter is null until DisplayMenu has run, and then there is no page to restore.
            if (Indicator != null && Pager.Adapter != null)
                Indicator.SetCurrentItem(this.currentPagePosition);
        }

        public override void OnShow()
        {
            base.OnShow();

            AMActionBar.Style(ApplicationItem);
        }

        private void HandleTopImage()
        {
            // A null header means there is no image to insert or wait for.
            var header = CaptureHeaderView();
            if (header != null)
            {
                // Insert header image as first child of root view
                this.FindViewById<LinearLayout>(Resource.Id.Outer).AddView(header, 0);

                // A header that already has a height is used at once; otherwise the menu waits for
                // its first real measurement.
                if (header.Height > 0)
                {
                    _imageHeaderHeight = header.Height;
                    DisplayMenu();
                }
                else
                {
                    header.OnMeasured += header_OnMeasured;
                }
            }
        }

        private void header_OnMeasured(object sender, DWImageView.MeasurementEventArgs e)
        {
            var header = sender as DWImageView;

            // Ignore unloaded image
            if (header.IsDestroyed() || e.Height == 0 || header.Drawable == null)
                return;

            // Detached after the first usable height so DisplayMenu is not triggered again by
            // later measurements.
            header.OnMeasured -= header_OnMeasured;
            _imageHeaderHeight = e.Height;

            DisplayMenu();
        }

        private void HandleHeaderText()
        {
            var text = menuLayoutData.HeaderTekst;
            if (!string.IsNullOrEmpty(text))
            {
                _hasTextHeader = true;
                var headerWebView = new DWWebView(Context);
                var p = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                headerWebView.LayoutParameters = p;
                // The same AndroidExtensions.Ios(10) margin is used on all four sides.
                var gap = AndroidExtensions.Ios(10);
                p.SetMargins(gap, gap, gap, gap);

                // Doubled braces are literal CSS braces; {0} and {1} are placeholders in the
                // template.
                headerWebView.HtmlTemplate = @"<html><head><meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=""divid"">{1}</div></body></html>";
                this.FindViewById<LinearLayout>(Resource.Id.Outer).AddView(headerWebView, 0);
                headerWebView.OnPageFinished += headerWebView_OnPageFinished;
                headerWebView.LoadHtml(text);

                // A view that was just added has not been laid out, so the height stays -1 until
                // the page-finished event supplies it.
                _textHeaderHeight = -1;
            }
        }

        private void headerWebView_OnPageFinished(object sender, DWWebView.BrowserEventArgs e)
        {
            // The height is read and the menu built inside UIManager.Execute; a destroyed web view
            // ends the call without building.
            UIManager.Execute(() =>
            {
                var wv = sender as DWWebView;
                if (wv.IsDestroyed())
                    return;

                _textHeaderHeight = wv.Height;
                // Detached so a later page load does not rebuild the menu.
                wv.OnPageFinished -= headerWebView_OnPageFinished;

                DisplayMenu();
            });
        }

        #endregion

        #region Methods

        private global::Android.Support.V4.App.Fragment GetItem(int position, IList<ApplicationItem> elements)
        {
            // Items per page are Columns times Rows; with 3 columns and 4 rows, page 1 gets items
            // 12 to 23. Each fragment is also told the total page count.
            int itemsInPage = (int)this.menuLayoutData.Columns * this.menuLayoutData.Rows;
            return new MenuLayoutFragment(elements.Skip(itemsInPage * position).Take(itemsInPage).ToList(), menuLayoutData, GetPageCount(elements));
        }

        private int GetPageCount(IList<ApplicationItem> elements)
        {
            var result = this.menuLayoutData.CalcNumberOfPages(elements.Count);
            return result;
        }

        private void SavePagePosition(int position)
        {
            this.currentPagePosition = position;
        }

        #endregion

        #region Dispose

        public override void OnDestroyView()
        {
            // The pager is destroyed and cleared before the base teardown.
            Pager.Destroy();
            Pager = null;

            base.OnDestroyView();
        }

        #endregion

    }
}
