/*
 * Lays out an item's visible children as pages in a ViewPager with a circle indicator, optionally
 * preceded by an HTML header text and a header image. VBI loads the grid settings and inserts the
 * headers. It builds the pager at once only when neither header exists. Otherwise the header
 * callbacks retry SetUpPager, which returns early until every present header has a height other
 * than -1. The summed header heights go to the grid settings before the padding is read,
 * CreatePage slices the sorted children into fixed-size pages, and currentPage follows page
 * changes so OnResume can reselect it.
 */
using JQU = Pelvedor.Util;
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime;
    using Android.Graphics;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V4.App;
    using Android.Support.V4.View;
    using Android.Views;
    using Android.Widget;
    using Pelvedor;
    using Pelvedor.Controls;
    using Java.Lang;

    [MEU(Resource.Layout.AMDataset)]
    [WEU(Resource.Id.Content)]
    internal sealed class GMU : TS<LinearLayout>, EK
    {
        private int currentPage;
        private UHI gridSettings;
        /// <summary>
        /// -1 means not yet measured; SetUpPager refuses to build while a present header still
        /// holds it.
        /// </summary>
        private int headerImageHeight = -1;
        private int headerTextHeight = -1;
        private bool hasHeaderImage;
        private bool hasHeaderText;
        private ViewPager pager;
        private CirclePageIndicator indicator;

        public GMU()
        {
        }

        public GMU(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        protected ViewPager Pager
        {
            get
            {
                return pager;
            }

            set
            {
                pager = value;
            }
        }

        protected CirclePageIndicator Indicator
        {
            get
            {
                return indicator;
            }

            set
            {
                indicator = value;
            }
        }

        protected override void CBI()
        {
            base.CBI();
            Pager = FindView<ViewPager>(Resource.Id.Pager);
            Indicator = FindView<CirclePageIndicator>(Resource.Id.PageIndicator);
        }

        protected override void VBI()
        {
            base.VBI();
            currentPage = 0;
            gridSettings = new UHI();
            bool loaded = gridSettings.YU(ApplicationItem, true);
            // This is decided before the image is added, so SetUpPager knows it must wait for the
            // image height even while the image is still loading.
            hasHeaderImage = !HBU.I(LBU.abj(ApplicationItem));

            if (!string.IsNullOrEmpty(gridSettings.QU))
            {
                this[WEB.U(105322)] = gridSettings.QU;
            }
            // Both headers are inserted at index 0 of the content layout, so adding the text first
            // and the image second leaves the image on top.
            AddHeaderText();
            AddHeaderImage();
            if (!hasHeaderText && !hasHeaderImage)
            {
                SetUpPager();
            }
        }

        private void SetUpPager()
        {
            // Header callbacks call this repeatedly; it returns without effect when there is no
            // item or when this.Z() returns true.
            if (ApplicationItem == null || this.Z())
            {
                return;
            }

            // Offset sums the heights of the headers present; e.g. a 300 px image and a 120 px
            // text give 420, and a header still at -1 stops setup until its callback runs again.
            int offset = 0;

            if (hasHeaderImage)
            {
                if (headerImageHeight == -1)
                {
                    return;
                }

                offset += headerImageHeight;
            }

            if (hasHeaderText)
            {
                if (headerTextHeight == -1)
                {
                    return;
                }

                offset += headerTextHeight;
            }
            System.Collections.Generic.List<ApplicationItem> children = ApplicationItem.Children.Where(child => child.Widget != WEB.U(91097) && child.Visible)
                .OrderBy(child => child.Order)
                .ThenBy(child => child.Caption)
                .ToList();

            gridSettings.OU(offset);
            DWPadding padding = gridSettings.Z;

            // With top alignment, positive top padding and a gridSettings.YU(children.Count)
            // result above one (the same value that keeps the indicator visible below), the stored
            // top padding is reduced by JQU.V(20).
            if (gridSettings.W == DWAlignment.Top)
            {
                if (padding.Top > 0)
                {
                    if (gridSettings.YU(children.Count) > 1)
                    {
                        gridSettings.Z.Top -= JQU.V(20);
                    }
                }
            }
            int adjustment = 0;

            Pager.SetPadding(padding.Left, padding.Top - adjustment, padding.Right, padding.Bottom + adjustment);
            // The adapter receives the sorted children plus CreatePage and GetPageCount as
            // callbacks.
            Pager.Adapter = new WP<ApplicationItem>(ChildFragmentManager, children, CreatePage, GetPageCount);
            // A result of one or less hides the indicator, though it is still bound to the pager
            // below.
            if (gridSettings.YU(children.Count) <= 1)
            {
                Indicator.Visibility = ViewStates.Gone;
            }

            Indicator.SetViewPager(Pager);
            // Page changes update currentPage through OnPageSelected, and OnResume uses that value
            // to restore the position.
            Indicator.SetOnPageChangeListener(new PP(Context, OnPageSelected));
            Indicator.SetBackgroundColor(VRU.I(Android.Graphics.Color.Black, 0.5f));
        }

        public override void OnResume()
        {
            base.OnResume();
            // The adapter exists only after SetUpPager has completed, so reselecting is skipped
            // while the headers are still being measured.
            if (Indicator != null)
            {
                if (Pager.Adapter != null)
                {
                    Indicator.SetCurrentItem(currentPage);
                }
            }
        }

        public override void NBI()
        {
            base.NBI();
            AMActionBar.Style(ApplicationItem, true);
        }

        private void AddHeaderImage()
        {
            DWImageView image = wn();
            if (image != null)
            {
                ((ViewGroup)FindView<LinearLayout>(Resource.Id.Content)).AddView(image, 0);
                if (image.Height > 0)
                {
                    headerImageHeight = image.Height;
                    SetUpPager();
                }
                else
                {
                    image.CG += OnHeaderImageSizeChanged;
                }
            }
        }

        private void OnHeaderImageSizeChanged(object sender, DWImageView.GF e)
        {
            DWImageView image = sender as DWImageView;

            // Size events are ignored while image.aay() is true, while the reported size is zero,
            // or before a drawable is set; the handler stays subscribed for the next event.
            if (image.aay() || e.U == 0 || image.Drawable == null)
            {
                return;
            }

            // Unsubscribing here means a later resize of this image cannot trigger another pager
            // setup.
            image.CG -= OnHeaderImageSizeChanged;
            headerImageHeight = e.U;
            SetUpPager();
        }

        private void AddHeaderText()
        {
            string text = gridSettings.RU;
            if (!string.IsNullOrEmpty(text))
            {
                hasHeaderText = true;
                DWWebView webView = new DWWebView(Context);
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                webView.LayoutParameters = layoutParams;
                int margin = AndroidExtensions.Ios(10);
                layoutParams.SetMargins(margin, margin, margin, margin);
                webView.MimeType = WEB.U(82856);
                ((ViewGroup)FindView<LinearLayout>(Resource.Id.Content)).AddView(webView, 0);
                webView.OZI += OnHeaderTextLoaded;
                webView.LoadHtml(text, true);
                // OnHeaderTextLoaded later overwrites this with the height read after the HTML has
                // loaded.
                headerTextHeight = webView.Height;
            }
        }

        private void OnHeaderTextLoaded(object sender, DWWebView.EW e)
        {
            // The work is passed to WE.HU as a delegate. It does nothing when webView.aay() is
            // true; otherwise it records the height, unsubscribes and retries SetUpPager.
            WE.HU(() =>
            {
                DWWebView webView = sender as DWWebView;

                if (!webView.aay())
                {
                    headerTextHeight = webView.Height;
                    webView.OZI -= OnHeaderTextLoaded;
                    SetUpPager();
                }
            });
        }

        private Fragment CreatePage(int page, IList<ApplicationItem> items)
        {
            // Page size is the product of two grid values; with 9, page 2 takes children 18 to 26,
            // and a final partial page takes whatever remains.
            int pageSize = (int)gridSettings.YU * gridSettings.YU;

            return new DX(items.Skip(pageSize * page).Take(pageSize).ToList(), gridSettings, GetPageCount(items));
        }

        private int GetPageCount(IList<ApplicationItem> items)
        {
            return gridSettings.YU(items.Count);
        }

        private void OnPageSelected(int page)
        {
            currentPage = page;
        }

        public override void OnDestroyView()
        {
            // The pager is destroyed and released before the base teardown runs.
            Pager.Destroy();
            Pager = null;
            base.OnDestroyView();
        }
    }
}
