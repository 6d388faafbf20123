/*
 * Shows ordered content items as swipeable pages with a circle indicator. Each item becomes a page
 * fragment that displays its title, an optional image and HTML body. The list screen subscribes to
 * a content-changed event in its constructor and copies each delivered collection into a list.
 * When the view exists, it rebuilds the pager on change or on view creation. The current page
 * index is kept through a page-change listener and restored when the pager is rebuilt.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.OS;
    using Android.Support.V4.App;

    using Android.Support.V4.View;
    using Android.Views;
    using Android.Widget;

    using Pelvedor;
    using Pelvedor.Controls;

    [TQF("153C2BC1-DFB6-44EB-BD6E-34E059E50242", "Intro widget")]
    [DEF(2130903114)]
    [LEF(2131427434)]
    [MQF("Intro")]
    internal sealed class RHF : SN<CMSListContent>
    {
        /// <summary>
        /// _cmsListContents stays null until OC delivers data, and OnViewCreated checks for that
        /// before building the UI.
        /// </summary>
        private int _pageIndex; private List<CMSListContent> _cmsListContents;
        public RHF(IntPtr D, Android.Runtime.JniHandleOwnership C) : base(D, C) { }
        public RHF()
        {
            // The handler is attached on construction, so content changes that arrive before the
            // view exists still reach UpdateUi, which then waits for the view.
            RK();
        }

        protected ViewPager mPager { get; set; }

        [FEF(2131427593)]
        protected CirclePageIndicator mIndicator { get; set; }

        protected override void JF()
        {
            base.JF();
            mPager = FindView<ViewPager>(2131427592);
            // Gives the indicator a black background at 0.7 of full strength.
            mIndicator.SetBackgroundColor(DZF.D(Android.Graphics.Color.Black, 0.7f));

            ApplyOrder();
            // Each time JF runs, the page index starts again at the first page.
            _pageIndex = 0;
        }

        protected override void UF()
        {
            base.UF();
            
            // A failure in HC is logged with the exception text and not rethrown, so the screen
            // keeps working without that step.
            try
            {
                this.HC<FDL>(null, false);
            }
            catch (Exception e)
            {
                IIL.D(IPC.D(188684), e.ToString());
            }
        }

        public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Handles the case where content arrived before the view was created. Later arrivals
            // go through OnContentChanged instead.
            if (this._cmsListContents != null)
                UpdateUi();
        }

        private void UpdateUi()
        {
            if (!IsViewAvailable)
                return;

            OE.C(SetupPager);
        }

        private Android.Support.V4.App.Fragment CreatePage(int D, IList<CMSListContent> C)
        {
            return new SHF(CKL.D(C, D), ApplicationItem.Style);
        }

        private void SetPageIndex(int D) { _pageIndex = D; }

        private void ApplyOrder()
        {
            Func<CMSListContent, object> Func;
            // Pages are ordered by each item's Order value, passed to RS as the sort key.
            Func = x => x.Order;
            RS(Func);
        }

        private void OnContentChanged(object D, EventArgs C)
        {
            UpdateUi();
        }

        protected override void OC(ICollection<CMSListContent> D)
        {
            base.OC(D);
            _cmsListContents = D.ToList();
        }

        protected void RK()
        {
            // Adding and removing the handler both lock on yv, so RK and SK do not change the
            // event at the same time.
            lock (yv) this.JS += new System.EventHandler<System.EventArgs>(this.OnContentChanged);
        }

        protected void SK()
        {
            lock (yv) this.JS -= new System.EventHandler<System.EventArgs>(this.OnContentChanged);
        }

        private void SetupPager()
        {
            // The pager is left untouched when any of the three checks holds, so a rebuild is
            // skipped rather than run against missing views.
            if (AndroidExtensions.D(this) || mPager.jkm() || mIndicator.jkm())
                return;

            // A new adapter is built on every call. It creates pages on demand through CreatePage
            // from the current list.
            mPager.Adapter = new HT<CMSListContent>(ChildFragmentManager, _cmsListContents, new HT<CMSListContent>.ST(CreatePage), (HT<CMSListContent>.JT)null);
            if (_cmsListContents.Count > 0)
            {
                mIndicator.Visibility = ViewStates.Visible;
                mIndicator.SetViewPager(mPager);
                mIndicator.SetOnPageChangeListener(new XT(((PS)this).Context, new XT.MT(SetPageIndex)));
                // Restores the remembered index, which is 0 after JF, onto both the stored field
                // and the indicator.
                SetPageIndex(_pageIndex);
                mIndicator.SetCurrentItem(_pageIndex);
            }
            else
            {
                // With an empty list, the indicator is hidden and no listener is attached.
                mIndicator.Visibility = ViewStates.Gone;
            }
        }
    }

    internal sealed class SHF : BaseFragment
    {
        private CMSListContent content;
        private object syncRoot;
        private BaseView _root;
        private GenericWeakReference<TextView> _title;
        private GenericWeakReference<DWImageView> _imageView;
        private GenericWeakReference<DWWebView> _webView;
        private Style _style;
        /// <summary>
        /// syncRoot is created only by this constructor and the two-argument one that chains to it.
        /// </summary>
        public SHF() { syncRoot = new object(); }

        /// <summary>
        /// OnCreateView reads content and _style, so pages need this constructor. The others leave
        /// both null.
        /// </summary>
        public SHF(CMSListContent D, Style C) : this()
        {
            this.content = D;
            this._style = C;
        }

        public SHF(IntPtr D, Android.Runtime.JniHandleOwnership C) : base(D, C) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _root = BaseView.GetInstance(inflater.Inflate(2130903113, container, false));
            // Views are held through weak references, and their targets are cleared in
            // OnDestroyView.
            _title = new GenericWeakReference<TextView>(_root.FindView<TextView>(2131427545));
            // A null Name becomes an empty title instead of failing the HTML decode and tag
            // stripping.
            var text = content.Name ?? string.Empty;
            _title.TypedTarget.SetNormalText(text.HtmlDecode().RemoveHtmlTags(), true);
            _title.TypedTarget.SetTextColor(_style.TitleColor);
            _imageView = new GenericWeakReference<DWImageView>(_root.FindView<DWImageView>(2131427591));
            // The image is shown only when ImageId is non-empty. Otherwise it is removed from
            // layout with Gone, not just made invisible.
            if (!string.IsNullOrEmpty(content.ImageId))
            {
                _imageView.TypedTarget.Visibility = ViewStates.Visible;
                _imageView.TypedTarget.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
                _imageView.TypedTarget.ImageUrl = content.ImageId;
            }
            else
            {
                _imageView.TypedTarget.Visibility = ViewStates.Gone;
            }
            _webView = new GenericWeakReference<DWWebView>(_root.FindView<DWWebView>(2131427451));
            _webView.TypedTarget.Style = _style;
            _webView.TypedTarget.HtmlTemplate = IPC.D(83818);
            // A body value that is missing or not a string loads as empty HTML, because of the as
            // cast.
            var html = content[IPC.D(85441)] as string ?? string.Empty;
            _webView.TypedTarget.LoadHtml(html, false);

            return _root;
        }

        public override void OnHide()
        {
            base.OnHide();
            // Pausing and resuming the web view go through NotDestroyed, the same guard KHF uses
            // around its web view.
            _webView.TypedTarget.NotDestroyed(delegate(DWWebView C) {
                C.Pause();
            });
        }

        public override void OnShow()
        {
            base.OnShow();
            _webView.TypedTarget.NotDestroyed(delegate(DWWebView C) {
                C.Resume();
            });
        }

        public override void OnDestroyView()
        {
            // Cleanup runs only once, since _root is nulled here. Base cleanup runs last, after
            // the views are released.
            if (this._root != null)
            {
                this._root.Destroy();
                this._root = null;
                if (this._title != null)
                {
                    _title.Target = null;
                }
                if (this._imageView != null)
                {
                    _imageView.Target = null;
                }
                if (this._webView != null)
                {
                    _webView.Target = null;
                }
            }
            base.OnDestroyView();
        }
    }
}
