/*
 * Android screens for browsing videos. VKE and EKE list entries and, on a tap, open a video list
 * (IKE by default). IKE lists one category's videos and opens a GJE details screen for the tapped
 * one, and GJE shows a single video. Most navigation targets are created on first use and then
 * reused, with the selected data handed to SEW.I again before each navigation. GJE reads its
 * current video and the full list from its ApplicationItem in OnCreate, binds them in FEW, and can
 * switch video through LEW using the same "DataObject" key that AEW writes. The screens pass an
 * "IsPrintable" value forward, taken from the opening screen's CWW.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Environment = System.Environment;
using Android.Text;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Android.Graphics.Drawables;
using Android.Text.Style;

using Android.Text.Util;

namespace A
{
    /// <summary>
    /// Details screen for one REW video. Its state is the current video plus the list it came from.
    /// Both are loaded in OnCreate and can be replaced later through the YAE members.
    /// </summary>
    internal sealed class GJE : ZB<LinearLayout>, GAE, YAE
    {
        /// <summary>
        /// The bound video. It is null until OnCreate or LEW sets it, and every binding step is
        /// skipped while it is null.
        /// </summary>
        private REW video;

        #region Serial
        /// <summary>
        /// Snapshot of the list the video was opened from, exposed through BEW. LEW does not change
        /// it.
        /// </summary>
        private List<REW> videos;
        #endregion

        public GJE() : base(2130903177, 2131493001)
        {
        }

        public GJE(nint javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        #region UI

        private TextView textViewDuration;

        [ZSW(2131493286)]
        protected TextView TextViewDuration
        {
            get { return textViewDuration; }
            set { textViewDuration = value; }
        }

        private TextView textViewTitle;

        [ZSW(2131493072)]
        protected TextView TextViewTitle
        {
            get { return textViewTitle; }
            set { textViewTitle = value; }
        }

        private DWImageView imageViewLikeIcon;

        [ZSW(2131493329)]
        protected DWImageView ImageViewLikeIcon
        {
            get { return imageViewLikeIcon; }
            set { imageViewLikeIcon = value; }
        }

        private TextView textViewLikes;

        [ZSW(2131493330)]
        protected TextView TextViewLikes
        {
            get { return textViewLikes; }
            set { textViewLikes = value; }
        }

        private TextView textViewDate;

        [ZSW(2131493253)]
        protected TextView TextViewDate
        {
            get { return textViewDate; }
            set { textViewDate = value; }
        }

        private TextView textViewViews;

        [ZSW(2131493331)]
        protected TextView TextViewViews
        {
            get { return textViewViews; }
            set { textViewViews = value; }
        }

        private TextView textViewContent;

        [ZSW(2131493302)]
        protected TextView TextViewContent
        {
            get { return textViewContent; }
            set { textViewContent = value; }
        }

        private DWImageView imageViewThumbnail;

        [ZSW(2131493326)]
        protected DWImageView ImageViewThumbnail
        {
            get { return imageViewThumbnail; }
            set { imageViewThumbnail = value; }
        }

        private DWImageView playIcon;

        [ZSW(2131493327)]
        protected DWImageView PlayIcon
        {
            get { return playIcon; }
            set { playIcon = value; }
        }

        #endregion

        internal override bool CWW
        {
            get
            {
                // Printing is offered only when MVW() holds and the "IsPrintable" value read
                // through the indexer converts to true with HW.H. In every other case this is
                // false.
                return (this.MVW()) ? HW.H(GTE.I(this[new string[] { "IsPrintable", "ORDER_PRINT" }], "IsPrintable")) : false;
            }
        }

        /// <inheritdoc/>
        protected override void HIW()
        {
            base.HIW();

            // The content view gets its WebUrls auto-link mask before any text is bound. This way
            // the URL spans that BindVideo later rewrites into in-app clickable strings are
            // already present.
            this.TextViewContent.NotDestroyed(view => view.AutoLinkMask = Android.Text.Util.MatchOptions.WebUrls);

            // Subscribes the thumbnail click. OnDestroyView removes it again, so each attach has a
            // matching detach.
            this.ImageViewThumbnail.NotDestroyed(this.AttachThumbnailClick);

            var playIconVisibility = this.PlayIcon.NotDestroyed(view => view.Visibility = ViewStates.Gone);
        }

        /// <inheritdoc/>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Fills both video and videos from the item before FEW runs BindVideo. Binding
            // therefore depends on this order.
            SEW.I(this.ApplicationItem, out this.video, out this.videos);
        }

        /// <inheritdoc/>
        protected override void FEW()
        {
            base.FEW();

            // Binds the content first. HWW then reads CWW to decide whether to show the print
            // button.
            this.BindVideo();

            this.HWW();
        }

        public override void OnPause()
        {
            base.OnPause();

            // Nothing is reported when no video was ever bound.
            if (video != null)
            {
                XPE.IE(XPE.QPE.W, XPE.RPE.O, ILE.RE.NK, video.Title, video.Title, null, null);
            }
        }

        public override void OnDestroyView()
        {
            // Removes the handler before the base teardown, so the thumbnail view no longer points
            // back at this instance.
            this.ImageViewThumbnail.NotDisposed(this.DetachThumbnailClick);

            base.OnDestroyView();
        }

        /// <summary>
        /// Fills every view from the current video. It is called from FEW and again from LEW, so
        /// each step sets its views explicitly instead of relying on layout defaults.
        /// </summary>
        private void BindVideo()
        {
            if (this.video != null)
            {
                XPE.IE(XPE.QPE.W, XPE.RPE.Z, ILE.RE.NK, video.Title, video.Title, null, null);

                // A USVideo plays inline in a web view. Other types show the play icon over the
                // thumbnail, and a tap on the thumbnail launches the player URL.
                if (this.video is USVideo)
                {
                    this.ShowPlayer((this.video as USVideo));
                }
                else
                {
                    this.PlayIcon.NotDestroyed(item =>
                    {
                        item.Visibility = ViewStates.Visible;

                        var animator = Pelvedor.AndroidExtensions.V(item, 400, (Action)null);
                    });

                    // Setup runs only here, inside the null check, because it dereferences video.
                    string imageUrl = this.ImageViewThumbnail.NotDestroyed(this.Setup);
                }

                TextView tvTitle = this.TextViewTitle.J(video.Title, true);

                // Only the platform newline is replaced with a markup line break, so a multi-line
                // description keeps its breaks in the content view.
                string safeDescription = GTE.I(video.Description, string.Empty).Replace(Environment.NewLine, @"<br>");
                TextView tvContent = this.TextViewContent.J(safeDescription, true);

                // The label uses "VIEW" only for exactly one view, and "VIEWS" for any other
                // count, zero included.
                TextView tvViews = this.TextViewViews.ajh(string.Format(KV.J["{0} {1}"], video.EE(), (video.Views == 1 ? KV.J["VIEW"] : KV.J["VIEWS"])), false);

                View tvDuration = this.TextViewDuration.V(video.Duration.HasValue, false);
                View ivLike = this.ImageViewLikeIcon.V(video.Likes > 0, true);
                View tvLikes = this.TextViewLikes.V(video.Likes > 0, true);
                // The date view is first passed false. It is passed true again only for a VMVideo
                // with a non-empty UploadDate.
                View tvDate = this.TextViewDate.V(false, false);

                // Each URL span in the content text is swapped for a ClickableString, so tapped
                // links go through OpenLink instead of the default handler. Non-spannable text is
                // wrapped first.
                SpannableString spBuilder = HelperClick.ReplaceSpans(this.TextViewContent.TextFormatted as SpannableString ?? new SpannableString(this.TextViewContent.TextFormatted), this.ToClickableString);
                this.TextViewContent.TextFormatted = spBuilder;

                if (video.Duration.HasValue)
                {
                    // Minutes are truncated from the total, so hours fold into minutes. For
                    // example, 1h 5m 7s gives 65.1 minutes, which becomes "65:07".
                    TextViewDuration.Text = string.Format("{0:00}:{1}", (int)video.Duration.Value.TotalMinutes, video.Duration.Value.ToString("ss"));
                }

                if (video.Likes > 0)
                {
                    // The like icon is tinted with the body color, and the label is chosen from
                    // the count through the LIKE and LIKES texts.
                    this.ImageViewLikeIcon.SetImageDrawable(HC.R(2130837638).V<Drawable>(this.ApplicationItem.NK.BodyColor));

                    TextViewLikes.Text = GTE.I(video.Likes, KV.J["LIKE"], KV.J["LIKES"]);
                }

                if (this.video is VMVideo)
                {
                    if (!String.IsNullOrEmpty(video.UploadDate))
                    {
                        View vDate = this.TextViewDate.V(true, false);

                        this.TextViewDate.Text = video.UploadDate;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a web view, sized from a base value of 250, and puts it in the player container
        /// after running O on the container's existing children. It then loads the HRV.W(79295)
        /// template, formatted with that size and the player URL.
        /// </summary>
        private void ShowPlayer(USVideo playerVideo)
        {
            int playerSize = Pelvedor.AndroidExtensions.Ios(250);
            DWWebView webView = new DWWebView(((BB)this).TDW);
            Pelvedor.AndroidExtensions.Q(webView);
            DWWebView sizedView = Pelvedor.AndroidExtensions.Z<DWWebView>(webView, playerSize);

            FrameLayout container = ((BB)this).TDW<FrameLayout>(2131493325);
            Pelvedor.AndroidExtensions.ForEachChildRecursive(container, child => Pelvedor.AndroidExtensions.O(child));
            container.AddView(webView);

            webView.TDW(string.Format(HRV.W(79295), playerSize, playerVideo.PlayerUrl), false);
        }

        /// <summary>
        /// This handler acts only when a video with a non-empty PlayerUrl is bound.
        /// </summary>
        private void OnThumbnailClick(object sender, EventArgs e)
        {
            if (video != null && !string.IsNullOrEmpty(video.PlayerUrl))
            {
                string url = video.PlayerUrl;
                // When the lower-cased URL contains the HRV.W(79545) marker and SUE.I extracts an
                // id, the URL is rebuilt from the HRV.W(79560) template. If no id is found, the
                // original URL is used.
                if (url.ToLowerInvariant().Contains(HRV.W(79545)))
                {
                    string videoId = string.Empty;
                    if (SUE.I(video.PlayerUrl, out videoId))
                    {
                        url = string.Format(HRV.W(79560), videoId);
                    }
                }

                this.StartActivity(WOW.I(url));
            }
        }

        /// <inheritdoc/>
        protected override void HWW()
        {
            // The print button's click goes to OnPrintClick, which calls KVW.
            if (this.CWW)
            {
                DWButton rightBtn = this.HDW<DWButton>(2131493265);
                rightBtn.Text = KV.J["ORDER_PRINT"];
                rightBtn.Visibility = ViewStates.Visible;
                rightBtn.KGE += this.OnPrintClick;
            }
        }

        /// <inheritdoc/>
        internal override void KVW()
        {
            REW current = this.video;
            if (null != current)
            {
                // Shares the title, preview image and player URL of the current video. Nothing
                // happens when no video is bound.
                ILE.FPE.G.Share(current.Title, current.PreviewImageUrl, current.PlayerUrl);
            }
        }

        /// <inheritdoc/>
        public override void ApplyTheme()
        {
            base.ApplyTheme();

            EP.SetBackgroundColor(ApplicationItem.Style.O["TableRowColor"]);
            this.TextViewTitle.V(this.ApplicationItem.NK);
            this.TextViewTitle.SetTextColor(ApplicationItem.Style.TitleColor);
            this.TextViewLikes.V(this.ApplicationItem.NK);
            this.TextViewLikes.SetTextColor(ApplicationItem.Style.SubscriptColor);
            this.TextViewDate.V(this.ApplicationItem.NK);
            this.TextViewDate.SetTextColor(ApplicationItem.Style.SubscriptColor);
            this.TextViewViews.V(this.ApplicationItem.NK);
            this.TextViewViews.SetTextColor(ApplicationItem.Style.SubscriptColor);
            this.TextViewContent.V(this.ApplicationItem.NK);
            this.TextViewContent.SetTextColor(ApplicationItem.Style.BodyColor);
        }

        #region YAE

        public IList BEW
        {
            get { return this.videos; }
        }

        public object NEW
        {
            // Falls back to the item's "DataObject" when no video is bound yet.
            get { return video ?? BTE.I<REW>(ApplicationItem, "DataObject", null); }
        }

        /// <summary>
        /// Creates a sibling item carrying the object under "DataObject". That is the same key LEW
        /// reads back.
        /// </summary>
        public FQE AEW(object dataObject)
        {
            FQE output = ApplicationItem.CreateSibling();

            output.Arguments["DataObject"] = dataObject;

            return output;
        }

        /// <summary>
        /// Switches to another item and rebinds in place. A null item is ignored, and the videos
        /// list stays as it was.
        /// </summary>
        public void LEW(FQE item)
        {
            if (item != null)
            {
                this.ApplicationItem = item;

                video = BTE.I<REW>(item, "DataObject", null);

                this.BindVideo();
            }
        }
        #endregion

        #region Utils
        private void AttachThumbnailClick(DWImageView view)
        {
            // The view is made clickable explicitly, so that Click events reach OnThumbnailClick.
            view.ImageScaleType = DWImageView.UT.W;

            view.Clickable = true;

            view.Click += this.OnThumbnailClick;
        }

        private void DetachThumbnailClick(DWImageView view)
        {
            view.Click -= this.OnThumbnailClick;
        }

        private string Setup(DWImageView view)
        {
            // Prefers the large image and falls back to the preview URL. The chosen URL is also
            // returned.
            string result = view.ImageUrl = (this.video.LargeImgUri ?? this.video.PreviewImageUrl);
            return result;
        }

        private ClickableString ToClickableString(URLSpan span)
        {
            return new ClickableString(span.URL, this.OpenLink);
        }

        /// <summary>
        /// Opens the link in an LKE child of the current item. The first existing LKE child is
        /// reused, so a second link overwrites the stored URL instead of adding another child.
        /// </summary>
        private void OpenLink(string url)
        {
            FQE fqe = ApplicationItem.Children.FirstOrDefault(item => item.ControllerType == typeof(LKE));
            if (fqe == null)
            {
                fqe = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof(LKE), true, null);
            }

            fqe["DataObjectUrl"] = url;

            ((BB)this).TDW(fqe);
        }
        #endregion

        #region Handlers
        private void OnPrintClick(object sender, EventArgs e)
        {
            this.KVW();
        }
        #endregion
    }

    [PW("Video")]
    [PW("InternalVideo", 0)]
    internal partial class IKE : IA<REW, LinearLayout, JKE<REW>>, TF
    {
        /// <summary>
        /// Details target that is created on first open and reused. Each open reassigns the tapped
        /// video and the list to it.
        /// </summary>
        private FQE detailsItem;

        #region UI
        private RA header;

        private TextView textViewTitle;

        private TextView textViewDate;

        private TextView textViewCount;

        private View separator;
        #endregion

        public IKE() : this(2130903181)
        {
        }

        public IKE(nint javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <inheritdoc/>
        protected override void HIW()
        {
            base.HIW();

            var inflater = LayoutInflater.From(((BB)this).TDW);
            // Without an inflater, the header and its text views stay null.
            if (inflater == null)
            {
                return;
            }

            // The header is inflated with MZ as parent for layout parameters but not attached. IIW
            // adds it to the list only when a category exists.
            var innerview = inflater.Inflate(2130903180, (ViewGroup)this.MZ, false);

            this.header = RA.D(innerview);
            textViewTitle = this.header.D<TextView>(2131493337);
            textViewDate = this.header.D<TextView>(2131493339);
            textViewCount = this.header.D<TextView>(2131493338);
            separator = this.header.D<View>(2131493340);
        }

        /// <inheritdoc/>
        protected override void IIW()
        {
            base.IIW();

            // With no category, no header is added, but items still load.
            var category = SEW.I(this.ApplicationItem);
            if (category != null)
            {
                ((IA<REW, LinearLayout, JKE<REW>>)this).TDW.AddHeaderView((View)this.header);

                var tvTitle = this.textViewTitle.ajh(category.Q, true);

                var tvDate = this.textViewDate.ajh(category.I, true);

                var tvViews = this.textViewCount.ajh(string.Format(KV.J["VIEWS"], category.W, (category.W != 1 ? KV.J["Videos"] : KV.J["Video"])), false);
            }
            // The returned task is not awaited, so IIW returns before LoadItems finishes.
            this.KWW<object>(this.LoadItems, false).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public override void OnDestroyView()
        {
            Pelvedor.AndroidExtensions.O((View)this.header);

            this.header = null;

            base.OnDestroyView();
        }

        public event EventHandler<XRW> GEE;

        /// <inheritdoc/>
        internal override void MIW()
        {
            // When qv is set and the list holds exactly one video, OpenSingleItem is posted
            // through HM.RE. Otherwise the base behavior runs.
            if (this.qv != null && ((XN<REW>)this).TDW.Count == 1)
            {
                HM.RE(this.OpenSingleItem);
            }
            else
            {
                base.MIW();
            }
        }

        private void OpenItem(REW item)
        {
            ((BB)this).TDW(this.CreateDetailsItem(item));
        }

        /// <summary>
        /// Always returns the same detailsItem. A later call overwrites the video, list snapshot
        /// and IsPrintable value set by an earlier one.
        /// </summary>
        private FQE CreateDetailsItem(REW item)
        {
            if (this.detailsItem == null)
            {
                this.detailsItem = SEW.I(this.ApplicationItem, typeof(GJE));
            }

            // ToList copies the current items, so the details screen keeps its own list even if
            // this adapter changes.
            SEW.I(this.detailsItem, item, ((XN<REW>)this).TDW.ToList());

            var extra = BTE.W(this.detailsItem, "IsPrintable", this.CWW);
            var args = YU.I(this.detailsItem, item);
            return this.detailsItem;
        }

        /// <inheritdoc/>
        protected override void WIW(int position, JKE<REW> holder, REW item)
        {
            base.WIW(position, holder, item);

            var tvDate = holder.TextViewPlacedAt.ajh(item.UploadDate, true);
            // Same wording rule as the details screen: "VIEW" only for exactly one view.
            var tvNumberOfViews = holder.TextViewNumberOfViews.ajh(string.Format(KV.J["{0} {1}"], item.EE(), (item.Views != 1 ? KV.J["VIEWS"] : KV.J["VIEW"])), false);
        }

        /// <inheritdoc/>
        protected override void EIW(JKE<REW> holder)
        {
            base.EIW(holder);

            this.OpenItem(holder.DataObject);
        }

        protected override void BIW(object sender, EventArgs e)
        {
            base.BIW(sender, e);

            // Posted so the header check in ScrollToFirstItem runs after the base handler.
            HM.RE(this.ScrollToFirstItem);
        }

        /// <inheritdoc/>
        public override void ApplyTheme()
        {
            base.ApplyTheme();

            this.textViewTitle.SetTextColor(ApplicationItem.Style.TitleColor);
            this.textViewDate.SetTextColor(ApplicationItem.Style.BodyColor);
            this.textViewCount.SetTextColor(ApplicationItem.Style.SubTitleColor);
            this.separator.SetBackgroundColor(ApplicationItem.Style.O["BorderBorderColor"]);
        }

        private global::System.Collections.Generic.IList<REW> LoadItems(object data)
        {
            return SEW.I(data, this.ApplicationItem);
        }

        private void OpenSingleItem()
        {
            FQE fqe = this.CreateDetailsItem(((XN<REW>)this).TDW[0]);
            try
            {
                // The single video's details item is built first. If AX.I throws, the list falls
                // back to the base behavior.
                AX.I<XRW>(this.GEE, this, () => new XRW(this.ApplicationItem, fqe));
            }
            catch (Exception)
            {
                base.MIW();
            }
        }

        private void ScrollToFirstItem()
        {
            // Selection moves past the header only when aje is false and a header was added.
            if (!Pelvedor.AndroidExtensions.aje(((IA<REW, LinearLayout, JKE<REW>>)this).TDW))
            {
                if (((IA<REW, LinearLayout, JKE<REW>>)this).TDW.HeaderViewsCount > 0)
                {
                    ((IA<REW, LinearLayout, JKE<REW>>)this).TDW.SetSelectionAfterHeaderView();
                }
            }
        }
    }

    /// <summary>
    /// Lists QEW entries. A tap opens a video list whose controller type can be overridden per
    /// item.
    /// </summary>
    internal sealed class EKE : IA<QEW, LinearLayout, DN<QEW>>
    {
        private FQE videoList;

        public EKE(nint javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <inheritdoc/>
        internal override bool CWW
        {
            // This list never offers printing.
            get { return false; }
        }

        /// <inheritdoc/>
        public override void OnStart()
        {
            base.OnStart();

            // The loaded items are used as they are, without conversion.
            this.KWW<List<QEW>>(items => items, false).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        protected override void EIW(DN<QEW> holder)
        {
            base.EIW(holder);

            // The controller type is resolved only when videoList is first created. Later taps
            // reuse it even if "Type" changes.
            if (this.videoList == null)
            {
                Type controllerType = typeof(IKE);
                int? type = HW.aep(this["Type"]);
                if (type.HasValue)
                {
                    // A DTE.D result of null keeps IKE as the controller type.
                    controllerType = DTE.D("Controller", type.Value) ?? controllerType;
                }
                this.videoList = SEW.I(this.ApplicationItem, controllerType);
            }

            // The tapped entry is reassigned on every tap, because videoList is shared.
            SEW.I(this.videoList, this.ApplicationItem, holder.DataObject);

            this.SVW(this.videoList, true);
        }
    }

    [PW("VideoNew", 1)]
    [PW("VideoNew", 0)]
    internal sealed class VKE : IA<FQE, LinearLayout, ZN<FQE>>
    {
        private VRE listContent;
        private FQE videoList;
        public VKE(nint javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <inheritdoc/>
        protected override void IIW()
        {
            base.IIW();

            // Orders children by Order first and by Caption second, to break ties.
            ZB<FQE> sorting = ((ZB<FQE>)this).TDW(new ZBE<FQE>(default(DAE), i => i.Order)).TDW(new ZBE<FQE>(DAE.I, i => i.Caption));

            listContent = EAE.D(this.ApplicationItem, true, null);

            // Row images are resolved through Icon, which can override each item's own image.
            GetImage = this.Icon;

            this.KWW<List<FQE>>(items => items, false).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        protected override void EIW(ZN<FQE> holder)
        {
            base.EIW(holder);

            // Entries whose WidgetId matches HRV.W(79706), ignoring case, get a fresh IKE item on
            // each tap instead of the shared videoList, and this branch returns early.
            if (string.Equals(holder.DataObject.WidgetId, HRV.W(79706), StringComparison.OrdinalIgnoreCase))
            {
                var categoryItem = SEW.I(this.ApplicationItem, typeof(IKE));

                var printable = BTE.W(categoryItem, "IsPrintable", this.CWW);
                var assigned = SEW.I(categoryItem, holder.DataObject);
                ((BB)this).TDW(categoryItem);

                return;
            }

            // Every other entry shares one IKE item, created on first tap.
            if (this.videoList == null)
            {
                this.videoList = SEW.I(this.ApplicationItem, typeof(IKE));
            }

            SEW.I(this.videoList, holder.DataObject, this.ApplicationItem);
            // The tapped entry's Id is written as a string under the HRV.W(79779) key. It replaces
            // the value from any earlier tap.
            this.videoList[HRV.W(79779)] = holder.DataObject.Id.ToString();

            var printableList = BTE.W(this.videoList, "IsPrintable", this.CWW);
            ((BB)this).TDW(this.videoList);
        }

        /// <summary>
        /// Registers the three controllers this screen can lead to, IKE, GJE and EKE, for the given
        /// item.
        /// </summary>
        public static void PreInitializeWidget(FQE item)
        {
            SEW.PreInitializeWidget(item, typeof(IKE), typeof(GJE), typeof(EKE));
        }

        private string Icon(FQE item)
        {
            string output = item.Image;
            // Among the rules for this item, the lowest Order wins, and Name breaks ties. For
            // example, rules (2,"a") and (1,"z") yield the Order 1 rule. With a null listContent
            // or no match, item.Image is kept.
            var rule = this.listContent?.OrderBy(content => content.Order).ThenBy(content => content.Name).FirstOrDefault(content => content.ApplicationItemId == item.Id);
            if (rule != null)
            {
                output = rule.ImageId;
            }
            return output;
        }
    }
}
