/*
 * Shows a menu item's visible children as a paged grid in a ViewPager with a circle page
 * indicator, optionally preceded by a header image and an HTML header inserted at the top of the
 * root layout. OnWidgetStart parses the menu layout, adds the headers, and builds the pages at
 * once only when neither header exists. Otherwise each header's size or load callback calls
 * BuildPages, which returns early until every present header has reported a height. The summed
 * header heights are passed to the layout before paging, and the selected page is tracked so
 * OnResume can restore it.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CirclePageIndicator = Pelvedor.Controls.CirclePageIndicator;

namespace A
{
    [Pelvedor.UI.AMLayout(2130903128)]
    [Pelvedor.UI.AMRootID(2131493001)]
    internal sealed class KLL : XO<LinearLayout>, ACN
    {
        /// <summary>
        /// Last page index reported by the indicator's listener; reset to 0 on each widget start
        /// and reapplied in OnResume.
        /// </summary>
        private int currentPage;
        private MenuLayoutData layout;
        private bool hasHeaderImage;
        private bool hasHeaderHtml;
        private Android.Support.V4.View.ViewPager pager;
        private Pelvedor.Controls.CirclePageIndicator indicator;
        /// <summary>
        /// -1 means this header's height is not known yet; BuildPages refuses to build while a
        /// present header still holds -1.
        /// </summary>
        private int headerImageHeight = -1;
        private int headerHtmlHeight = -1;
        public KLL() { }

        public KLL(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        protected Android.Support.V4.View.ViewPager Pager
        {
            get => pager;
            set => pager = value;
        }

        protected Pelvedor.Controls.CirclePageIndicator Indicator
        {
            get => indicator;
            set => indicator = value;
        }

        /// <summary>
        /// The pager and indicator are looked up here, and BuildPages relies on both being set.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            Pager = FindView<Android.Support.V4.View.ViewPager>(2131493161);
            Indicator = FindView<CirclePageIndicator>(2131493162);
        }

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

            currentPage = 0;
            layout = new MenuLayoutData();
            // The layout is loaded before the header checks, since AddHeaderHtml reads layout.HeaderTekst.
            var loaded = layout.ParsMenuWeergave(this.ApplicationItem);
            hasHeaderImage = !WG.T(VZ.ajo(this.ApplicationItem));

            if (!string.IsNullOrEmpty(layout.TopImageUrl))
            {
                this[OJK.N(46298)] = layout.TopImageUrl;
            }

            // Both headers are inserted at index 0 of the root layout, so the image, added second,
            // ends up above the HTML header.
            AddHeaderHtml();
            AddHeaderImage();

            // With no header there is nothing to wait for; otherwise the header callbacks trigger
            // the build once heights are known.
            if (!hasHeaderHtml && !hasHeaderImage)
            {
                BuildPages();
            }
        }

        private void BuildPages()
        {
            // Nothing is built without an application item or when the AndroidExtensions.T check
            // on this widget is true.
            if (ApplicationItem == null || AndroidExtensions.T(this)) { return; }

            // Items with equal Order are sorted by Caption, so page contents are stable between
            // builds.
            var children = ApplicationItem.Children.Where(item => item.Widget != OJK.N(110328) && item.Visible).OrderBy(item => item.Order).ThenBy(item => item.Caption).ToList();

            var extraHeight = 0;

            // Example: image height 120 and HTML height 80 give extraHeight 200; if the HTML
            // height is still -1 the build is abandoned and the HTML load callback retries later.
            if (hasHeaderImage)
            {
                if (headerImageHeight == -1) { return; }
                extraHeight += headerImageHeight;
            }

            if (hasHeaderHtml)
            {
                if (headerHtmlHeight == -1) { return; }
                extraHeight += headerHtmlHeight;
            }

            layout.AdjustMenuToFitScreen(extraHeight);

            var padding = layout.GlobalPadding;

            // With top alignment and more than one page, 20 units are taken from the top padding.
            // Because padding is read from layout.GlobalPadding first, this change lands on the same object
            // the pager's padding is read from.
            if (layout.GlobalAlignment == DWAlignment.Top)
            {
                if (padding.Top > 0)
                {
                    if (layout.CalcNumberOfPages(children.Count) > 1)
                    {
                        layout.GlobalPadding.Top -= IU.T(20);
                    }
                }
            }

            var extraTopPadding = 0;
            Pager.SetPadding(padding.Left, padding.Top - extraTopPadding, padding.Right, padding.Bottom + extraTopPadding);

            // The adapter calls back into CreatePage and GetPageCount, so both read the current
            // layout's columns and rows.
            Pager.Adapter = new YLK<GPL>(ChildFragmentManager, children, CreatePage, GetPageCount);

            // A single page hides the indicator, but it is still bound to the pager below.
            if (layout.CalcNumberOfPages(children.Count) <= 1)
            {
                Indicator.Visibility = ViewStates.Gone;
            }

            Indicator.SetViewPager(Pager);
            Indicator.SetOnPageChangeListener(new DLK(((OO)this).Context, OnPageSelected));
            Indicator.SetBackgroundColor(UG.Q(Android.Graphics.Color.Black, 0.5f));
        }

        public override void OnResume()
        {
            base.OnResume();

            if (Indicator != null)
            {
                if (this.Pager.Adapter != null)
                {
                    this.Indicator.SetCurrentItem(this.currentPage);
                }
            }
        }

        public override void OnShow()
        {
            base.OnShow();

            this.AMActionBar.Style(ApplicationItem);
        }

        private void AddHeaderImage()
        {
            var image = air();

            if (image != null)
            {
                this.FindViewById<LinearLayout>(2131493001).AddView(image, 0);

                // An already measured image gives its height directly; otherwise the build waits
                // for the size-changed event.
                if (image.Height > 0)
                {
                    headerImageHeight = image.Height;
                    BuildPages();
                }
                else
                {
                    image.SF += OnHeaderImageSizeChanged;
                }
            }
        }

        private void OnHeaderImageSizeChanged(object sender, DWImageView.US e)
        {
            var image = sender as DWImageView;
            // Events from a destroyed view, with zero height or with no drawable are ignored and
            // the handler stays subscribed; the first usable size unsubscribes it so BuildPages is
            // not triggered again from here.
            if (image.aje() || e.N == 0 || image.Drawable == null) { return; }

            image.SF -= OnHeaderImageSizeChanged;
            headerImageHeight = e.N;

            BuildPages();
        }

        private void AddHeaderHtml()
        {
            var html = layout.HeaderTekst;

            if (!string.IsNullOrEmpty(html))
            {
                hasHeaderHtml = true;
                var webView = new DWWebView(((OO)this).Context);
                var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                webView.LayoutParameters = layoutParams;
                var margin = 10.Ios();
                layoutParams.SetMargins(margin, margin, margin, margin);
                webView.ContentStyle = "site-content dynamic";
                this.FindViewById<LinearLayout>(2131493001).AddView(webView, 0);
                webView.SIN += OnHeaderHtmlLoaded;
                webView.LoadHtml(html);
                headerHtmlHeight = webView.Height;
            }
        }

        /// <summary>
        /// The height is read inside the work passed to BX.IL, and only if the web view has not
        /// been destroyed.
        /// </summary>
        private void OnHeaderHtmlLoaded(object sender, DWWebView.NC e)
        {
            BX.IL(() =>
            {
                var webView = sender as DWWebView;
                if (!webView.aje())
                {
                    headerHtmlHeight = webView.Height;
                    webView.SIN -= OnHeaderHtmlLoaded;
                    BuildPages();
                }
            });
        }

        /// <summary>
        /// Example: 3 columns and 3 rows give pageSize 9, so page 2 receives items 18 to 26; the
        /// last page may hold fewer.
        /// </summary>
        private Android.Support.V4.App.Fragment CreatePage(int page, IList<GPL> items)
        {
            int pageSize = (int)layout.Columns * layout.Rows;
            var pageItems = items.Skip(pageSize * page).Take(pageSize).ToList();
            return new AR(pageItems, layout, GetPageCount(items));
        }

        private int GetPageCount(IList<GPL> items) => layout.CalcNumberOfPages(items.Count);

        private void OnPageSelected(int page) => currentPage = page;

        /// <summary>
        /// The pager is destroyed and cleared before the base teardown runs.
        /// </summary>
        public override void OnDestroyView()
        {
            Pager.Destroy();
            Pager = null;

            base.OnDestroyView();
        }
    }
}
