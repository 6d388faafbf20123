/*
 * Shows a flat list of content items as a cover-flow carousel: each item becomes a page with an
 * image and a mirrored reflection, and a caption shows the selected item's title. LoadItems
 * flattens ActiveData into items, and RefreshItems passes them to CoverFlowAdapter and toggles an
 * empty-state label. CoverFlowPager tilts and shrinks pages by their offset from centre, and can
 * optionally drive paging from its own gesture and fling handling through fake drags. On SDK 11
 * and later the adapter adds one blank trailing page, and the pager steps back from it whenever it
 * is selected.
 */
namespace A {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V4.View;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using Pelvedor;
    using Pelvedor.Components.Views;
    
    using Exception = System.Exception;
    using View = Android.Views.View;
    using Object = Java.Lang.Object;
    
    /// <summary>
    /// Cover-flow list fragment; items is null until LoadItems runs, and adapter, pager, titleView
    /// and root stay null until OnCreateView succeeds.
    /// </summary>
    internal sealed class WUN : PUN {
        
        private TextView titleView;
        
        private WUN.CoverFlowPager pager;
        
        private WUN.CoverFlowAdapter adapter;
        
        /// <summary>
        /// Holds BX.g_ as it was when EVL ran, so UVL can put it back.
        /// </summary>
        private bool previousGlobalFlag;
        
        private TextView emptyView;
        
        private FrameLayout root;
        
        private List<CMSListContent> items;
        
        private bool flag;
        
        /// <summary>
        /// Cached from the first item that has an image field and reused for every later item.
        /// </summary>
        private Pelvedor.DataModel.AMDataField imageFormatter;
        
        private string emptyText;
        
        public WUN(nint handle, JniHandleOwnership ownership) : 
                base(handle, ownership) {
        }
        
        internal WUN() {
        }

        internal WUN(XVN component) : 
                base(0, component) {
        }

        /// <summary>
        /// NormalizeImageUrl tests this pattern first; when it matches, secondaryUrlPattern is not
        /// checked.
        /// </summary>
        private static Regex primaryUrlPattern = new Regex(OJK.N(277532));

        private static Regex secondaryUrlPattern = new Regex(OJK.N(277581));

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Builds a FrameLayout with the pager below the title caption; the caption is added
        /// second, so it draws over the pages. Any exception is logged and null is returned, so no
        /// view is shown.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            try {
                if (AndroidExtensions.T(base.Activity)) {
                    return null;
                }
                root = new FrameLayout(base.Activity);
                pager = new CoverFlowPager(base.Activity);
                AndroidExtensions.aix(pager, true, true);
                pager.PageSelected += OnPageSelected;
                // items may still be null here; the adapter then reports Count 0 until
                // RefreshItems supplies the list.
                adapter = new CoverFlowAdapter(items, CreateItemView);
                pager.Adapter = adapter;
                titleView = new TextView(base.Activity) {
                        LayoutParameters = new FrameLayout.LayoutParams(-2, -2) {
                                Gravity = GravityFlags.CenterHorizontal
                            },
                        Gravity = GravityFlags.Center,
                    };
                titleView.SetTextSize(ComplexUnitType.Dip, 17f);
                titleView.SetBackgroundColor(UG.Q(Color.White, 0.6f));
                titleView.SetTextColor(Color.Black);
                titleView.SetPadding(20, 10, 20, 10);
                // The caption starts hidden; UpdateTitle shows it once there is a non-empty title.
                AndroidExtensions.T(titleView, new System.Action(PositionTitle), true).Visibility = ViewStates.Gone;
                AndroidExtensions.T(root, this.pager, this.titleView);
                // Does nothing while items is null, which is the case unless data was loaded
                // before the view was built.
                UpdateTitle(pager.CurrentItem);
                return root;
            } catch (Exception ex) {
                YK.G(OJK.N(277278), ex);
                return null;
            }
        }

        /// <summary>
        /// Clears BX.g_ while this view is active; UVL restores it, so the two calls must come in
        /// this order or the flag is restored to false.
        /// </summary>
        public override void EVL() {
            base.EVL();
            this.previousGlobalFlag = BX.g_;
            BX.g_ = false;
        }

        public override void UVL() {
            base.UVL();
            BX.g_ = previousGlobalFlag;
        }

        /// <summary>
        /// Creates the empty-state label once and reuses it; the text is set before the label is
        /// added to root, and the styling is applied afterwards.
        /// </summary>
        private void EnsureEmptyView() {
            if ((emptyView != null)) {
                return;
            }
            emptyView = new TextView(base.Activity) {
                    LayoutParameters = new FrameLayout.LayoutParams(-2, -2) {
                            Gravity = (GravityFlags.Center)
                        },
                };
            AndroidExtensions.T(emptyView, false, false);
            this.ApplyEmptyText();
            root.AddView(emptyView);
            AndroidExtensions.NotDestroyed<TextView>(emptyView, StyleEmptyView);
        }

        /// <summary>
        /// Makes the label visible only when it is not already visible, so repeated calls do not
        /// repeat the visibility step.
        /// </summary>
        protected void ShowEmptyView() {
            UIManager.CheckRunningOnUI(false);
            EnsureEmptyView();
            AndroidExtensions.NotDestroyed<TextView>(emptyView, view => {
                            if (view.Visibility != ViewStates.Visible) {
                                view.Visibility = ViewStates.Visible;
                                AndroidExtensions.T(view, 400, null);
                            }
                        });
        }

        protected void HideEmptyView() {
            UIManager.CheckRunningOnUI(false);
            AndroidExtensions.NotDestroyed<TextView, ViewStates>(emptyView, view => view.Visibility = ViewStates.Gone);
        }

        /// <summary>
        /// The update is skipped when AndroidExtensions.T(this) is true; otherwise BX.IL runs it,
        /// and it has no effect until EnsureEmptyView has created the label.
        /// </summary>
        private void SetEmptyViewText(string text) {
            if (!AndroidExtensions.T(this)) {
                BX.IL(() => {
                            AndroidExtensions.NotDestroyed<TextView, TextView>(emptyView, view => AndroidExtensions.ajh(view, text, true));
                        });
            }
        }

        /// <summary>
        /// The bounds check also covers the blank trailing page: with 5 items, position 5 fails 5
        /// &gt;= 5 and leaves the caption unchanged.
        /// </summary>
        private void UpdateTitle(int position) {
            if (items == null) {
                return;
            }
            if (position >= items.Count) {
                return;
            }
            titleView.Text = GetTitle(items[position]);
            // Shows the caption only when the title text is non-empty according to WG.T.
            AndroidExtensions.T(titleView, !WG.T(titleView.Text), false);
        }

        /// <summary>
        /// Each page's click calls ItemSelected for the item that page was built from.
        /// </summary>
        private View CreateItemView(CMSListContent item) {
            return new ReflectionImageView(base.Activity, this.NormalizeImageUrl(this.GetImageUrl(item)), (sender, args) => {
                            ItemSelected(item);
                        });
        }

        public override void OnDestroyView() {
            AndroidExtensions.NotDestroyed<CoverFlowPager>(pager, view => NDL.J(view, ""));
            base.OnDestroyView();
        }

        protected override void HPN() {
        }

        internal override void QJN() {
        }

        internal override Pelvedor.Environment.DataListView ZPN {
            get {
                return Pelvedor.Environment.DataListView.CoverFlow;
            }
        }

        /// <summary>
        /// Reads the empty-state text before the base step runs.
        /// </summary>
        protected override void YQN() {
            emptyText = AK.J[OJK.N(277337)];
            base.YQN();
        }

        protected override void VPN() {
            BX.IL(LoadItems);
        }

        private string GetTitle(CMSListContent item) {
            return BN.aeo(item.GetValue(this[OJK.N(277392)]));
        }

        /// <summary>
        /// Returns early while no view exists; the new list is kept in items and applied by a later
        /// call. After the data is swapped, the empty label is shown or hidden and the caption is
        /// refreshed for the current page.
        /// </summary>
        private void RefreshItems() {
            if ((adapter == null)) {
                return;
            }
            adapter.Data = items;
            adapter.NotifyDataSetChanged();
            if ((items.Count < 1)) {
                ShowEmptyView();
            } else {
                this.HideEmptyView();
            }
            UpdateTitle(pager.CurrentItem);
        }

        private void ApplyEmptyText() {
            this.SetEmptyViewText(EmptyText);
        }

        internal string EmptyText {
            get {
                return this.emptyText;
            }
            set {
                emptyText = value;
                ApplyEmptyText();
            }
        }

        /// <summary>
        /// Returns an empty string when no image field is configured. Otherwise it formats the
        /// value with the cached field formatter when one is found, and falls back to BN.aeo on the
        /// raw value.
        /// </summary>
        private string GetImageUrl(CMSListContent item) {
            string field = this[OJK.N(277433)];
            if (!(string.IsNullOrEmpty(field))) {
                if ((imageFormatter == null)) {
                    imageFormatter = Pelvedor.DataModel.AMDataField.GetFieldForItem(item, field);
                }
                if ((imageFormatter != null)) {
                    return imageFormatter.DisplayFunction(item.GetValue(field));
                } else {
                    return BN.aeo(item.GetValue(field));
                }
            } else {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only one replacement is applied: a URL that matches both patterns gets only the first
        /// rewrite.
        /// </summary>
        private string NormalizeImageUrl(string url) {
            if (primaryUrlPattern.IsMatch(url)) {
                return url.Replace(OJK.N(277474), OJK.N(277489));
            }
            if (secondaryUrlPattern.IsMatch(url)) {
                return url.Replace(OJK.N(277504), OJK.N(277515));
            }
            return url;
        }

        private void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs args) {
            this.UpdateTitle(args.Position);
        }

        /// <summary>
        /// Places the caption at 70% of the parent's measured height; for an 800-pixel-high parent,
        /// Y becomes 560.
        /// </summary>
        private void PositionTitle() {
            AndroidExtensions.NotDestroyed<TextView>(titleView, label => {
                            AndroidExtensions.Set_Y(label, (int)AndroidExtensions.NotDestroyed<ViewGroup, double>(AndroidExtensions.GetParent(label), parent => parent.MeasuredHeight * 0.7));
                        });
        }

        private void StyleEmptyView(TextView view) {
            AndroidExtensions.SetRoundedBackground(view, AQN.C[OJK.N(38271)], 14.0f);
            view.TextSize = 14.0f;
            view.SetTextColor(AQN.BodyColor);
        }

        /// <summary>
        /// Concatenates every group of ActiveData, in order, into one list. With groups of 2 and 3
        /// items, items holds 5 entries.
        /// </summary>
        private void LoadItems() {
            if ((ActiveData == null)) {
                return;
            }
            items = ActiveData.SelectMany(group => group.ToList()).ToList();
            RefreshItems();
        }

        /// <summary>
        /// ViewPager that is its own page transformer and gesture listener. Flinging is off until
        /// EnableFling is called, and until then touches go to the base ViewPager.
        /// </summary>
        internal sealed class CoverFlowPager : StackedViewPager, ViewPager.IPageTransformer, GestureDetector.IOnGestureListener {
            
            /// <summary>
            /// Rotation in degrees at one page width from centre.
            /// </summary>
            private const int MaxRotation = 70;
            
            /// <summary>
            /// Scale used at one page width or more from centre.
            /// </summary>
            private const float MinScale = 0.5f;
            
            private bool flingEnabled;
            
            private GestureDetector gestureDetector;
            
            private Java.Lang.Runnable flingRunnable;
            
            /// <summary>
            /// True between a successful BeginFakeDrag and EndDrag, so that DragBy opens only one
            /// fake drag.
            /// </summary>
            private bool isFakeDragging;
            
            private Scroller scroller;
            
            /// <summary>
            /// Scroller X from the previous fling step; ContinueFling passes the difference from it
            /// to DragBy.
            /// </summary>
            private int lastScrollX;
            
            public CoverFlowPager(nint handle, JniHandleOwnership ownership) : 
                    base(handle, ownership) {
            }
            
            /// <summary>
            /// On SDK 11 and later, the negative margin overlaps neighbouring pages and the handler
            /// moves off the adapter's blank last page. Earlier versions use a plain 20-pixel gap
            /// and no transformer.
            /// </summary>
            public CoverFlowPager(Context context) : 
                    base(context) {
                if (((int)(Build.VERSION.SdkInt) >= 11)) {
                    SetPageTransformer(false, this);
                    PageMargin = -100;
                    PageSelected += OnPageSelected;
                    return;
                }
                PageMargin = 20;
            }
            
            public event EventHandler SingleTapped;
            
            internal bool FlingEnabled {
                get {
                    return this.flingEnabled;
                }
                private set {
                    flingEnabled = value;
                }
            }
            
            /// <summary>
            /// The adapter's last page is the blank filler; with 6 pages, selecting position 5
            /// moves to 4 with animation.
            /// </summary>
            private void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs args) {
                if ((args.Position == (Adapter.Count - 1))) {
                    this.SetCurrentItem((args.Position - 1), true);
                }
            }
            
            /// <summary>
            /// The higher offscreen limit keeps more neighbouring pages alive during long flings.
            /// InitFling must run before any touch arrives, because OnTouchEvent uses the detector
            /// and scroller it creates.
            /// </summary>
            public void EnableFling() {
                FlingEnabled = true;
                OffscreenPageLimit = 5;
                this.InitFling();
            }
            
            public override void AddView(View child) {
                PrepareChild(child);
                base.AddView(child);
            }

            public override void AddView(View child, int index) {
                PrepareChild(child);
                base.AddView(child, index);
            }

            /// <summary>
            /// On SDK 11 and later, each added child gets a callback that applies TransformPage for
            /// its current offset. Below SDK 21, a reflection view with no drawable stays hidden
            /// until ImageLoaded fires, and is then prepared again and shown.
            /// </summary>
            private void PrepareChild(View child) {
                if (((int)(Build.VERSION.SdkInt) >= 11)) {
                    AndroidExtensions.T(child, () => {
                                TransformPage(child, this.GetPagePosition(child));
                            }, true);
                }
                if (((int)(Build.VERSION.SdkInt) < 21)) {
                    ReflectionImageView item = child as ReflectionImageView;
                    if (!AndroidExtensions.aje(item)) {
                        if ((item.Drawable == null)) {
                            item.Visibility = (ViewStates.Gone);
                            item.ImageLoaded += (sender, args) => {
                                PrepareChild(item);
                                item.Visibility = (ViewStates.Visible);
                            };
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the child's offset from the scroll position in page widths. With Left 600,
            /// ScrollX 300 and a 1000-pixel content width, it returns 0.3.
            /// </summary>
            private float GetPagePosition(View child) {
                if ((this.aje() || child.aje())) {
                    return 0;
                }
                return ((float)((child.Left - ScrollX))) / ((float)(((MeasuredWidth - PaddingLeft) - PaddingRight)));
            }
            
            /// <summary>
            /// At position 0.4 the page rotates -28 degrees and scales to 1 - 0.4 × 0.5 = 0.8.
            /// Positions at or beyond ±1 use scale 0.5, while rotation keeps growing with position.
            /// </summary>
            public void TransformPage(View page, float position) {
                if (page.aje()) {
                    return;
                }
                page.Set_RotationY((position * -MaxRotation));
                float scale = MinScale;
                if (((position > -1f) 
                            && (position < 1f))) {
                    scale = (1f - (Math.Abs(position) * MinScale));
                }
                page.Set_ScaleX(scale);
                page.Set_ScaleY(scale);
            }
            
            /// <summary>
            /// Shifts each child right by half the width left over in its parent, so narrower pages
            /// are centred. A 600-wide child in a 1000-wide parent moves by 200.
            /// </summary>
            protected override bool DrawChild(Canvas canvas, View child, long drawingTime) {
                if (child.aje()) {
                    return false;
                }
                int saveCount = canvas.Save();
                canvas.Translate(((float)((((child.Parent as View).Width - child.Width) / 2)))
                                , 0f);
                bool drawn = base.DrawChild(canvas, child, drawingTime);
                canvas.Restore();
                return drawn;
            }
            
            private void InitFling() {
                this.gestureDetector = new GestureDetector(this.Context, this);
                scroller = new Scroller(Context);
                if (((int)(Build.VERSION.SdkInt) >= 11)) {
                    // Four times the default friction makes flings stop sooner.
                    scroller.SetFriction(ViewConfiguration.ScrollFriction * 4);
                }
                this.flingRunnable = new Java.Lang.Runnable(ContinueFling);
            }
            
            /// <summary>
            /// The pager counts as scrolling until the scroller has finished.
            /// </summary>
            private bool IsScrolling {
                get {
                    return !this.scroller.IsFinished;
                }
            }
            
            /// <summary>
            /// With fling enabled, every touch is intercepted, so child pages never get the touch
            /// stream; taps reach the pager through OnSingleTapUp.
            /// </summary>
            public override bool OnInterceptTouchEvent(MotionEvent e) {
                if ((this.FlingEnabled == false)) {
                    return base.OnInterceptTouchEvent(e);
                } else {
                    return true;
                }
            }
            
            public override bool OnTouchEvent(MotionEvent e) {
                if ((this.FlingEnabled == false)) {
                    return base.OnTouchEvent(e);
                }
                // The detector runs before the switch, so on Up a fling from OnFling has already
                // started. IsScrolling is then true, and the fling and its fake drag are left
                // running.
                bool handled = gestureDetector.OnTouchEvent(e);
                switch (e.Action) {
                    case (MotionEventActions.Down):
                        (this as ViewPager).AllowParentTouches<ViewPager>(false);
                        StopFling();
                        break;
                    case (MotionEventActions.Up):
                    case (MotionEventActions.Cancel):
                        (this as ViewPager).AllowParentTouches<ViewPager>(true);
                        if (IsScrolling == false) {
                            StopFling();
                        }
                    break;
                    }
                return true;
            }
            
            private void StopFling() {
                bool removed = RemoveCallbacks(this.flingRunnable);
                FinishFling();
            }
            
            /// <summary>
            /// Only the horizontal velocity is used.
            /// </summary>
            public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) {
                StartFling(((int)(velocityX)));
                return false;
            }
            
            /// <summary>
            /// The drag always moves by distance; the clamped target only decides whether
            /// CurrentItem steps by one first. With width 1000 and margin -100, pageWidth is 900.
            /// At item 2 with ScrollX 1900, offset is 100, and distance 50 gives a target of 1750,
            /// which lies within 900..2700 (with at least 4 pages).
            /// </summary>
            private void DragBy(float distance) {
                if (Adapter.T()) {
                    return;
                }
                int pageWidth = (Width + PageMargin);
                float offset = (ScrollX - (this.CurrentItem * pageWidth));
                float target = ((ScrollX - distance) 
                            - offset);
                float minScroll = Math.Max(0, ((this.CurrentItem - 1) * pageWidth));
                float maxScroll = (Math.Min((this.CurrentItem + 1), (Adapter.Count - 1)) * pageWidth);
                if ((target < minScroll)) {
                    target = minScroll;
                    if ((this.CurrentItem > 0)) {
                        this.SetCurrentItem((this.CurrentItem - 1), false);
                    }
                } else if ((target > maxScroll)) {
                    target = maxScroll;
                    if ((this.CurrentItem < (Adapter.Count - 1))) {
                        this.SetCurrentItem((this.CurrentItem + 1), false);
                    }
                }
                // A fake drag that is already open is continued, so repeated calls do not call
                // BeginFakeDrag again.
                if ((isFakeDragging == true)) {
                    this.FakeDragBy(distance);
                    return;
                }
                if (this.BeginFakeDrag()) {
                    this.FakeDragBy(distance);
                    this.isFakeDragging = true;
                }
            }
            
            private void EndDrag() {
                if ((isFakeDragging == true)) {
                    this.isFakeDragging = false;
                    this.EndFakeDrag();
                }
            }
            
            /// <summary>
            /// The scroller starts at 0 for positive velocity and at int.MaxValue for negative
            /// velocity, so CurrX can move within the 0..int.MaxValue bounds either way. Any
            /// pending fling step is removed first.
            /// </summary>
            public void StartFling(int velocity) {
                if ((velocity == 0)) {
                    return;
                }
                bool removed = RemoveCallbacks(this.flingRunnable);
                int start = ((velocity < 0) 
                            ? (int.MaxValue) : 0);
                this.lastScrollX = start;
                this.scroller.Fling(start, 0, velocity, 0, 0, int.MaxValue, 0, int.MaxValue);
                bool posted = Post(this.flingRunnable);
            }
            
            private void FinishFling() {
                this.scroller.ForceFinished(true);
                this.EndDrag();
            }
            
            /// <summary>
            /// GestureDetector reports distance as previous minus current position, so it is
            /// negated here: a 30-pixel move to the right arrives as -30 and drags by 30.
            /// </summary>
            public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) {
                DragBy(-distanceX);
                return false;
            }
            
            public bool OnDown(MotionEvent e) {
                return false;
            }
            
            public void OnLongPress(MotionEvent e) {
            }
            
            public void OnShowPress(MotionEvent e) {
            }
            
            public bool OnSingleTapUp(MotionEvent e) {
                WG.Q(SingleTapped, this, null);
                return false;
            }
            
            /// <summary>
            /// Unsubscribes the handler that the context constructor attached.
            /// </summary>
            protected override void Dispose(bool disposing) {
                if (disposing) {
                    PageSelected -= OnPageSelected;
                }
                base.Dispose(disposing);
            }
            
            /// <summary>
            /// Runs one fling step: it feeds the change in CurrX since the last step into DragBy,
            /// then re-posts itself while the scroller is still running. For example, CurrX moving
            /// from 0 to 40 drags by 40. After the last step it stops the scroller and ends the
            /// fake drag.
            /// </summary>
            private void ContinueFling() {
                global::Android.Widget.Scroller flingScroller = scroller;
                bool running = flingScroller.ComputeScrollOffset();
                int currentX = flingScroller.CurrX;
                int delta = (currentX - this.lastScrollX);
                DragBy(((float)(delta)));
                if ((running == true)) {
                    lastScrollX = currentX;
                    bool posted = Post(this.flingRunnable);
                    return;
                }
                FinishFling();
            }
        }
        
        /// <summary>
        /// Creates each page through the createView callback. Zoom sets each page to that fraction
        /// of the pager width, 0.6 by default, so neighbouring pages stay partly visible.
        /// </summary>
        private sealed class CoverFlowAdapter : PagerAdapter {
            
            private List<CMSListContent> data;
            
            private float zoom;
            
            private Func<CMSListContent, View> createView;
            
            public CoverFlowAdapter(nint handle, JniHandleOwnership ownership) : 
                    base(handle, ownership) {
            }
            
            public CoverFlowAdapter(List<CMSListContent> items, Func<CMSListContent, View> createView, float zoom = 0.6f) : 
                    base() {
                Data = items;
                Zoom = zoom;
                this.createView = createView;
            }
            
            internal List<CMSListContent> Data {
                get {
                    return this.data;
                }
                set {
                    data = value;
                }
            }

            public float Zoom {
                get {
                    return this.zoom;
                }
                set {
                    zoom = value;
                }
            }

            /// <summary>
            /// Returns one more than Data.Count on SDK 11 and later to make room for the blank
            /// trailing page; 5 items give a Count of 6.
            /// </summary>
            public override int Count {
                get {
                    if ((Data == null)) {
                        return 0;
                    }
                    if (((int)(Build.VERSION.SdkInt) >= 11)) {
                        return (Data.Count + 1);
                    }
                    return Data.Count;
                }
            }

            public override Object InstantiateItem(ViewGroup container, int position) {
                if (((int)(Build.VERSION.SdkInt) >= 11)) {
                    // The last position gets an empty View instead of an item view; every other
                    // position builds the view for Data[position].
                    return AndroidExtensions.AddTo((position == Count - 1) ? new View(container.Context) : WG.Q(createView, Data[position]), container, int.MaxValue);
                }
                return AndroidExtensions.AddTo(WG.Q(createView, Data[position]), container, int.MaxValue);
            }

            /// <summary>
            /// Pages whose view reports aje() are left alone; other pages are removed from the
            /// container before C() is called on them.
            /// </summary>
            public override void DestroyItem(ViewGroup container, int position, Object @object) {
                View view = (@object as View);
                if (view.aje()) {
                    return;
                }
                container.RemoveView(view);
                view.C();
                GE.J();
            }

            /// <summary>
            /// InstantiateItem returns the page view itself, so identity decides the match.
            /// </summary>
            public override bool IsViewFromObject(View view, Object @object) {
                return (view == @object);
            }

            public override float GetPageWidth(int position) {
                return Zoom;
            }
        }
        
        /// <summary>
        /// ImageView that loads its image from a URL and, unless ReflectionHeight is 0, shows a
        /// bitmap with a faded mirror copy drawn below it.
        /// </summary>
        internal sealed class ReflectionImageView : ImageView {
            
            private int reflectionGap;
            
            private int reflectionHeight;
            
            private EventHandler clickHandler;
            
            private Matrix flipMatrix;
            
            private Paint reflectionPaint;
            
            private Bitmap reflectedBitmap;
            
            public ReflectionImageView(nint handle, JniHandleOwnership ownership) : 
                    base(handle, ownership) {
            }
            
            /// <summary>
            /// ReflectionHeight -1 means the first reflection uses the full source height. The
            /// DstIn paint keeps the pixels already drawn, scaled by the gradient's alpha.
            /// </summary>
            internal ReflectionImageView(Context context) : 
                    base(context) {
                ReflectionHeight = -1;
                reflectionPaint = new Paint();
                reflectionPaint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.DstIn));
            }

            /// <summary>
            /// Only this constructor creates flipMatrix; the vertical -1 scale mirrors the copied
            /// rows.
            /// </summary>
            internal ReflectionImageView(Context context, string imageUrl, EventHandler clicked) : 
                    this(context) {
                flipMatrix = new Matrix();
                flipMatrix.PreScale(1f, -1f);
                clickHandler = clicked;
                Click += clicked;
                this.LoadImage(imageUrl);
            }

            private static global::Android.Graphics.Color ReflectionStartColor = new global::Android.Graphics.Color(822083583);

            private static global::Android.Graphics.Color ReflectionEndColor = new global::Android.Graphics.Color(16777215);

            internal event EventHandler ImageLoaded;

            internal int ReflectionGap {
                get {
                    return this.reflectionGap;
                }
                set {
                    reflectionGap = value;
                }
            }

            internal int ReflectionHeight {
                get {
                    return this.reflectionHeight;
                }
                set {
                    reflectionHeight = value;
                }
            }

            /// <summary>
            /// Failures while loading or applying the image are logged through YK.H and go no
            /// further.
            /// </summary>
            private async void LoadImage(string imageUrl) {
                try {
                    Drawable drawable = await XE.G(null, imageUrl, CacheMode.Lru);
                    if (!this.aje()) {
                        this.SetImage(drawable);
                    }
                } catch (Exception ex) {
                    YK.H(ex);
                }
            }

            /// <summary>
            /// The reflection is built on a worker task. After the await, a view for which aje() is
            /// true releases the new bitmap and returns without raising ImageLoaded. When no
            /// reflection exists, the plain drawable is shown instead.
            /// </summary>
            public async void SetImage(Drawable drawable) {
                try {
                    if (((ReflectionHeight != 0) 
                                && (drawable is BitmapDrawable))) {
                        reflectedBitmap = await Task.Run(() => CreateReflection((drawable as BitmapDrawable).Bitmap));
                    }
                } catch (Exception ex) {
                    AndroidExtensions.aji(this.reflectedBitmap);
                    YK.H(ex);
                }
                if (this.aje()) {
                    AndroidExtensions.aji(this.reflectedBitmap);
                    drawable.T(this);
                    return;
                }
                if ((reflectedBitmap != null)) {
                    drawable.T(this);
                    this.SetImageBitmap(reflectedBitmap);
                } else {
                    base.SetImageDrawable(drawable.T<Drawable>(this));
                }
                WG.Q(ImageLoaded, this, null);
            }

            /// <summary>
            /// With a 200×300 source, a gap of 0 and ReflectionHeight -1, the height resolves to
            /// 300 and is stored back for later calls. The source's 300 rows are flipped into a
            /// 600-high result, and the lower half is faded by the gradient. ReflectionHeight 0
            /// returns the source itself.
            /// </summary>
            private Bitmap CreateReflection(Bitmap source) {
                Bitmap reflection = null;
                Bitmap result = null;
                Canvas canvas = null;
                LinearGradient gradient = null;
                try {
                    if ((ReflectionHeight == 0)) {
                        return source;
                    }
                    ReflectionHeight = ((ReflectionHeight > 0) 
                                ? ReflectionHeight : source.Height);
                    // If the flipped copy cannot be created, the error is logged and the result is
                    // still built, without a mirror image.
                    try {
                        reflection = Bitmap.CreateBitmap(source, 0, (source.Height - ReflectionHeight), source.Width, ReflectionHeight, flipMatrix, false);
                    } catch (Exception ex) {
                        YK.H(OJK.N(579019), ex);
                    }
                    result = Bitmap.CreateBitmap(source.Width, ((source.Height + ReflectionGap) 
                                    + ReflectionHeight), Bitmap.Config.Argb8888);
                    canvas = new Canvas(result);
                    canvas.DrawBitmap(source, 0, 0, null);
                    if ((reflection != null)) {
                        canvas.DrawBitmap(reflection, 0, ((float)((source.Height + ReflectionGap))), null);
                    }
                    gradient = new LinearGradient(0, ((float)(source.Height)), 0, ((float)((result.Height + ReflectionGap))), ReflectionStartColor, ReflectionEndColor, Shader.TileMode.Clamp);
                    reflectionPaint.SetShader(gradient);
                    canvas.DrawRect(0, ((float)(source.Height)), ((float)(source.Width)), ((float)((result.Height + ReflectionGap))), reflectionPaint);
                } catch (Exception ex) {
                    AndroidExtensions.aji(result);
                    result = null;
                    YK.H(ex);
                } finally {
                    AndroidExtensions.aji(reflection);
                    AndroidExtensions.NotDisposed<Canvas>(canvas, item => item.Dispose());
                    AndroidExtensions.NotDisposed<LinearGradient>(gradient, item => item.Dispose());
                }
                return result;
            }

            /// <summary>
            /// Detaches the click handler and ImageLoaded subscribers before the drawable,
            /// reflected bitmap, paint and matrix are released.
            /// </summary>
            protected override void Dispose(bool disposing) {
                if (disposing) {
                    Click -= clickHandler;
                    NDL.J(ImageLoaded);
                    ImageLoaded = null;
                    Drawable.T(this);
                    AndroidExtensions.aji(reflectedBitmap);
                    reflectionPaint.Dispose();
                    flipMatrix.Dispose();
                }
                base.Dispose(disposing);
            }
        }
    }
}
