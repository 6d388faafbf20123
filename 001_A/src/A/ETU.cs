/*
 * Shows a list of content items as a cover-flow carousel, with a title label over the lower part
 * and an empty-state message. FGI passes LoadItems to WE.HU. LoadItems flattens the groups in
 * ActiveData into one list and binds it to the adapter, and the title then follows the selected
 * page. Each page loads an image from a configured field, with the URL rewritten by two patterns.
 * NBI saves WE.f_ and sets it to false, and UBI puts back the saved value.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Android.Graphics;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V4.View;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using Pelvedor;

    internal sealed partial class ETU : XYU
    {
        /// <summary>
        /// A URL that matches the first pattern gets one substring replaced; only if it does not
        /// match is the second pattern tried.
        /// </summary>
        private static readonly Regex ShortLinkRegex = new Regex(WEB.U(186009));
        private static readonly Regex LongLinkRegex = new Regex(WEB.U(186058));
        private TextView titleView;
        private CoverFlowPager pager;
        private CoverFlowAdapter adapter;
        /// <summary>
        /// Holds the WE.f_ value from NBI until UBI restores it.
        /// </summary>
        private bool savedGlobalFlag;
        private TextView emptyView;
        private FrameLayout rootLayout;
        /// <summary>
        /// Null until LoadItems runs; null is read as not yet loaded, not as empty.
        /// </summary>
        private List<CMSListContent> items;
        /// <summary>
        /// Built lazily from the first item that needs an image URL, then reused for every later
        /// item.
        /// </summary>
        private XCU contentFormatter;
        private string emptyText;

        public ETU(IntPtr N, JniHandleOwnership U)
            : base(N, U)
        {
        }

        internal ETU()
        {
        }

        internal ETU(NFI N)
            : base(0, N)
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Lays the pager and the title over each other in one frame. The adapter shares the items
        /// list, which may still be null, giving Count 0. Returns null if the Activity check is
        /// true or anything throws; the exception is logged.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                if (AndroidExtensions.Z(this.Activity)) return null;
                this.rootLayout = new FrameLayout(this.Activity);
                this.pager = new CoverFlowPager(this.Activity);
                AndroidExtensions.aaq(this.pager, true, true);
                this.pager.PageSelected += this.OnPageSelected;
                this.adapter = new CoverFlowAdapter(this.items, this.CreatePage, 0.6f);
                this.pager.Adapter = this.adapter;
                this.titleView = new TextView(this.Activity);
                this.titleView.SetTextSize(ComplexUnitType.Dip, 17);
                this.titleView.SetBackgroundColor(VRU.I(Color.White, 0.6f));
                this.titleView.SetTextColor(Color.Black);
                this.titleView.SetPadding(20, 10, 20, 10);
                this.titleView.Gravity = GravityFlags.Center;
                this.titleView.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.CenterHorizontal };
                // PositionTitle moves the title down to 70 percent of the parent's height.
                AndroidExtensions.Z(this.titleView, this.PositionTitle, true);
                this.titleView.Visibility = ViewStates.Gone;
                AndroidExtensions.Z(this.rootLayout, new View[] { this.pager, this.titleView });
                this.UpdateTitle(this.pager.CurrentItem);
                // Shows the empty message only for a loaded but empty list.
                if (this.items != null && this.items.Count < 1) this.ShowEmptyView();
                return this.rootLayout;
            }
            catch (Exception ex)
            {
                ZWI.H(WEB.U(185837), new object[] { ex });
            }
            return null;
        }

        public override void NBI()
        {
            base.NBI();
            this.savedGlobalFlag = WE.f_;
            WE.f_ = false;
        }

        public override void UBI()
        {
            base.UBI();
            WE.f_ = this.savedGlobalFlag;
        }

        /// <summary>
        /// Creates the empty view only once, applies the current text, adds it to the root layout
        /// and styles it.
        /// </summary>
        private void EnsureEmptyView()
        {
            if (this.emptyView != null) return;
            this.emptyView = new TextView(this.Activity);
            this.emptyView.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Center };
            AndroidExtensions.Z(this.emptyView, false, false);
            this.UpdateEmptyText();
            this.rootLayout.AddView(this.emptyView);
            AndroidExtensions.NotDestroyed<TextView>(this.emptyView, this.StyleEmptyView);
        }

        protected void ShowEmptyView()
        {
            WE.HU(false);
            this.EnsureEmptyView();
            AndroidExtensions.NotDestroyed<TextView>(this.emptyView, FadeInView);
        }

        protected void HideEmptyView()
        {
            WE.HU(false);
            AndroidExtensions.NotDestroyed<TextView, ViewStates>(this.emptyView, CollapseView);
        }

        private void UpdateEmptyText()
        {
            this.SetEmptyText(this.EmptyText);
        }

        /// <summary>
        /// The text update is passed to WE.HU and reaches the empty view only through NotDestroyed.
        /// </summary>
        private void SetEmptyText(string text)
        {
            if (!AndroidExtensions.Z(this))
            {
                WE.HU(() => AndroidExtensions.NotDestroyed<TextView, TextView>(this.emptyView, i => AndroidExtensions.abc(i, text, true)));
            }
        }

        /// <summary>
        /// Ignores positions past the end of the list, including the spacer page, so with 3 items,
        /// position 3 keeps the previous title. Visibility comes from the negated HBU.I result on
        /// the new text.
        /// </summary>
        private void UpdateTitle(int position)
        {
            if (this.items != null)
            {
                if (position < this.items.Count)
                {
                    this.titleView.Text = this.GetTitle(this.items[position]);
                    AndroidExtensions.Z(this.titleView, !HBU.I(this.titleView.Text), false);
                }
            }
        }

        /// <summary>
        /// Clicking a page's image calls ItemSelected with that page's item.
        /// </summary>
        private View CreatePage(CMSListContent cms)
        {
            return new ReflectionImageView(this.Activity, this.NormalizeLink(this.GetImageUrl(cms)), (sender, e) =>
            {
                this.ItemSelected(cms);
            });
        }

        public override void OnDestroyView()
        {
            AndroidExtensions.NotDestroyed<CoverFlowPager>(this.pager, i => WDI.Z(i, ""));
            base.OnDestroyView();
        }

        /// <summary>
        /// Does nothing until OnCreateView has created the adapter. It refreshes the title because
        /// the current position may now point at a different item.
        /// </summary>
        private void BindItems()
        {
            if (this.adapter == null) return;
            this.adapter.Data = this.items;
            this.adapter.NotifyDataSetChanged();
            if (this.items.Count < 1) this.ShowEmptyView();
            else this.HideEmptyView();
            this.UpdateTitle(this.pager.CurrentItem);
        }

        protected override void JGI()
        {
        }

        internal override void MGI()
        {
        }

        internal override IL.DataListView ZGI
        {
            get
            {
                return IL.DataListView.CoverFlow;
            }
        }

        protected override void CBI()
        {
            // Reads the empty text before base.CBI runs.
            this.emptyText = HGI.R[WEB.U(185896)];
            base.CBI();
        }

        protected override void FGI()
        {
            WE.HU(this.LoadItems);
        }

        private string GetTitle(CMSListContent cms)
        {
            return ZRI.amv(cms.GetValue(this[WEB.U(159215)]));
        }

        internal string EmptyText
        {
            get { return this.emptyText; }
            set
            {
                this.emptyText = value;
                this.UpdateEmptyText();
            }
        }

        /// <summary>
        /// The field name comes from the indexer; an unset name gives an empty URL. With no
        /// formatter, the raw value is converted through ZRI.amv.
        /// </summary>
        private string GetImageUrl(CMSListContent cms)
        {
            string content = this[WEB.U(159265)];
            if (!String.IsNullOrEmpty(content))
            {
                if (this.contentFormatter == null) this.contentFormatter = XCU.BV(cms, content);
                if (this.contentFormatter != null) return this.contentFormatter.NV(cms.GetValue(content));
                return ZRI.amv(cms.GetValue(content));
            }
            return String.Empty;
        }

        private string NormalizeLink(string url)
        {
            if (ShortLinkRegex.IsMatch(url)) return url.Replace(WEB.U(185951), WEB.U(185966));
            if (LongLinkRegex.IsMatch(url)) return url.Replace(WEB.U(185981), WEB.U(185992));
            return url;
        }

        private void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            this.UpdateTitle(e.Position);
        }

        private void PositionTitle()
        {
            AndroidExtensions.NotDestroyed<TextView>(this.titleView, MoveToLowerPart);
        }

        /// <summary>
        /// Places the view at 70 percent of the parent's measured height, so a parent 1000 pixels
        /// tall puts it at y 700.
        /// </summary>
        private static void MoveToLowerPart(TextView view)
        {
            ViewGroup parent = AndroidExtensions.GetParent(view);
            AndroidExtensions.Set_Y(view, (int)AndroidExtensions.NotDestroyed<ViewGroup, double>(parent, i => i.MeasuredHeight * 0.7));
        }

        private void StyleEmptyView(TextView view)
        {
            AndroidExtensions.SetRoundedBackground(view, this.QQI.Z[WEB.U(123002)], 14f);
            view.TextSize = 14f;
            view.SetTextColor(this.QQI.BodyColor);
        }

        private static void FadeInView(TextView view)
        {
            // Only a view that is not already visible is made visible and passed to
            // AndroidExtensions.Z with 400, so repeat calls do nothing.
            if (view.Visibility != ViewStates.Visible)
            {
                view.Visibility = ViewStates.Visible;
                AndroidExtensions.Z(view, 400, null);
            }
        }

        private static ViewStates CollapseView(TextView view)
        {
            return view.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Skips when ActiveData is null. Otherwise it flattens the groups in order, so groups of 2
        /// and 3 items give a list of 5.
        /// </summary>
        private void LoadItems()
        {
            if (this.ActiveData == null) return;
            this.items = this.ActiveData.SelectMany(group => group.ToList()).ToList();
            this.BindItems();
        }
    }
}
