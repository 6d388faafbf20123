/*
 * Menu fragment that lays out ApplicationItem's children in a paged grid below optional header
 * HTML and a header image, waiting to build the pager until those headers have known heights. VIK
 * reads layout settings into an NHI and adds the headers. It builds the pager at once only when
 * neither header flag is set; otherwise BuildPager runs once a height arrives, either directly
 * from AddHeaderImage or from the image's load event. BuildPager hands the summed header heights
 * to layoutSettings.UI, pads the pager, and installs a CIZ adapter whose callbacks slice the
 * children into pages. The indicator's listener keeps currentPage, and OnResume restores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Converters;
using Pelvedor.DataModel;
using Android.Views.Animations;

namespace A
{
    [UNK(2130903128)]
    [SNK(2131493001)]
    internal sealed class ImageMenuFragment : AR<Android.Widget.LinearLayout>, BGK
    {
        private int currentPage = 0;
        private bool hasHeaderImage;
        private bool hasHeaderHtml;
        private NHI layoutSettings;

        /// <summary>
        /// A value of -1 means the height is not yet known; BuildPager returns early while a header
        /// it expects still has -1.
        /// </summary>
        private int headerImageHeight = -1;
        private int headerHtmlHeight = -1;

        public ImageMenuFragment() : base()
        { }

        public ImageMenuFragment(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        protected Android.Support.V4.View.ViewPager Pager { get; set; }
        protected Pelvedor.Controls.CirclePageIndicator Indicator { get; set; }

        protected override void GQK()
        {
            base.GQK();

            Pager = this.TAK<ViewPager>(2131493161);
            Indicator = this.TAK<Pelvedor.Controls.CirclePageIndicator>(2131493162);
        }

        protected override void VIK()
        {
            base.VIK();

            currentPage = 0;

            layoutSettings = new NHI();

            layoutSettings.FI(ApplicationItem, true);
            hasHeaderImage = !XY.Z(DT.ajn(ApplicationItem));

            // A non-empty PI setting is copied into this fragment's own keyed value before the
            // headers are added.
            if (!string.IsNullOrEmpty(layoutSettings.PI))
            {
                this[MBZ.I(46343)] = layoutSettings.PI;
            }

            AddHeaderHtml();

            AddHeaderImage();

            if (!hasHeaderHtml && !hasHeaderImage) BuildPager();
        }

        private void BuildPager()
        {
            if (ApplicationItem == null || Pelvedor.AndroidExtensions.Z(this)) return;

            // offset sums the heights of the headers that are present. For example, a 300-pixel
            // image and 120-pixel HTML give 420, which is passed to layoutSettings.UI as a float.
            int offset = 0;
            if (hasHeaderImage)
            {
                if (headerImageHeight == -1) return;
                offset += headerImageHeight;
            }
            if (hasHeaderHtml)
            {
                if (headerHtmlHeight == -1) return;
                offset += headerHtmlHeight;
            }

            // Drops one widget type and invisible children, then orders by Order and uses Caption
            // to break ties between equal Orders.
            var children = ApplicationItem.Children.Where(it => it.Widget != MBZ.I(111044) && it.Visible).OrderBy(it => it.Order).ThenBy(it => it.Caption).ToList();

            layoutSettings.UI((float)offset);

            var padding = layoutSettings.G;

            // With Top alignment, positive top padding and more than one page,
            // layoutSettings.G.Top is reduced by BJ.Z(20).
            if (layoutSettings.H == Pelvedor.DWAlignment.Top && padding.Top > 0 && layoutSettings.FI(children.Count) > 1)
            {
                layoutSettings.G.Top -= BJ.Z(20);
            }

            int adjust = 0;

            Pager.SetPadding(padding.Left, padding.Top - adjust, padding.Right, padding.Bottom + adjust);

            Pager.Adapter = new CIZ<DPI>(ChildFragmentManager, children, CreatePage, GetPageCount);
            // With one page or fewer the indicator is hidden, but it is still bound to the pager
            // below.
            if (layoutSettings.FI(children.Count) <= 1)
            {
                Indicator.Visibility = Android.Views.ViewStates.Gone;
            }
            Indicator.SetViewPager(Pager);

            Indicator.SetOnPageChangeListener(new WIZ(Context, OnPageSelected));


            Indicator.SetBackgroundColor(HY.Q(Android.Graphics.Color.Black, 0.5f));
        }

        public override void OnResume()
        {
            base.OnResume();

            // Pager.Adapter stays null until BuildPager completes, which may still be waiting on a
            // header height.
            if (Indicator != null && Pager.Adapter != null)
            {
                Indicator.SetCurrentItem(currentPage);
            }
        }

        public override void QQK()
        {
            base.QQK();

            AMActionBar.Style(ApplicationItem, true);
        }

        private void AddHeaderImage()
        {
            var img = aiq();
            if (img != null)
            {
                FindViewById<LinearLayout>(2131493001).AddView(img, 0);

                // An image that already has a laid-out height is measured now; otherwise its
                // height comes from the CO event.
                if (img.Height > 0)
                {
                    headerImageHeight = img.Height;
                    BuildPager();
                }
                else
                {
                    img.CO += OnHeaderImageLoaded;
                }
            }
        }

        private void OnHeaderImageLoaded(object sender, Pelvedor.DWImageView.YU e)
        {
            var img = sender as Pelvedor.DWImageView;
            // The event is ignored, with the handler left subscribed for a later one, when
            // AndroidExtensions.ajd holds for the image, e.I is 0 or no drawable is set.
            if (Pelvedor.AndroidExtensions.ajd(img) || e.I == 0 || img.Drawable == null) return;

            // Unsubscribes before building, so later CO events from this image no longer reach
            // BuildPager.
            img.CO -= OnHeaderImageLoaded;
            headerImageHeight = e.I;
            BuildPager();
        }

        private void AddHeaderHtml()
        {
            string html = layoutSettings.EI;
            if (!string.IsNullOrEmpty(html))
            {
                var wv = new Pelvedor.DWWebView(Context);
                var layParams = new Android.Widget.LinearLayout.LayoutParams(
                                  Android.Widget.LinearLayout.LayoutParams.MatchParent, Android.Widget.LinearLayout.LayoutParams.WrapContent);
                wv.LayoutParameters = layParams;
                var infoMargin = 10.Ios();
                layParams.SetMargins(infoMargin, infoMargin, infoMargin, infoMargin);
                wv.RAK = MBZ.I(15258);
                FindViewById<LinearLayout>(2131493001).AddView(wv, 0);
                wv.RAK(html, true);

                headerHtmlHeight = wv.Height;
            }
        }

        private void OnHeaderHtmlLoaded(object sender, Pelvedor.DWWebView.QG e)
        {
            SF.BI(() =>
                  {
                      var wv = sender as Pelvedor.DWWebView;
                      if (Pelvedor.AndroidExtensions.ajd(wv) == false)
                      {
                          headerHtmlHeight = wv.Height;
                          wv.TAK -= OnHeaderHtmlLoaded;
                          BuildPager();
                      }
                  });
        }

        private Android.Support.V4.App.Fragment CreatePage(int pagerIndex, IList<DPI> children)
        {
            // Page size is the integer of layoutSettings.FI times Rows; for example, 3 by 2 gives
            // 6, so page 1 holds items 6 to 11.
            var pageSize = (int)layoutSettings.FI * layoutSettings.Rows;

            return new OX(children.Skip(pageSize * pagerIndex).Take(pageSize).ToList(), layoutSettings, GetPageCount(children));
        }

        private int GetPageCount(IList<DPI> children)
        {
            return layoutSettings.FI(children.Count);
        }

        private void OnPageSelected(int position)
        {
            currentPage = position;
        }

        public override void OnDestroyView()
        {
            Pager.Destroy();
            Pager = null;

            base.OnDestroyView();
        }
    }
}
