/*
 * Shows the details of one video: title, description with clickable links, view count, duration,
 * likes and, for VMVideo items, an upload date. OnCreate recovers the current video and its
 * sibling list from ApplicationItem. DoAfterCreate then fills the views and sets up the share
 * button, and BindInitialize can swap in another video and fill them again. A USVideo is embedded
 * in a web view; any other video shows a tappable thumbnail with a fading play icon that opens its
 * player URL. Each load logs a Download interaction and each pause logs a Visited interaction.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Text.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Pelvedor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.Controllers
{
    using global::Android.Content;
    using global::Android.Graphics.Drawables;
    using global::Android.Text.Style;
    using System.ComponentModel;

    sealed class VideoDetailFragment : HTMLViewFragement<LinearLayout>, IDataListFragment, IHeaderedDataListFragment
    {
        /// <summary>
        /// The video on screen. It is null until OnCreate or BindInitialize sets it, and every
        /// loader, logger and share path checks it first.
        /// </summary>
        private IVideoData TempItem;
        /// <summary>
        /// Sibling videos recovered together with TempItem and exposed unchanged through DataItems.
        /// </summary>
        private List<IVideoData> Items;

        public VideoDetailFragment() : base(2130903177, 2131493001)
        {
        }
        public VideoDetailFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [BindView(2131493286)]
        protected TextView TextViewDuration { get; set; }
        [BindView(2131493072)]
        protected TextView TextViewTitle { get; set; }
        [BindView(2131493329)]
        protected DWImageView ImageViewLikeIcon { get; set; }
        [BindView(2131493330)]
        protected TextView TextViewLikes { get; set; }
        [BindView(2131493253)]
        protected TextView TextViewDate { get; set; }
        [BindView(2131493331)]
        protected TextView TextViewViews { get; set; }
        [BindView(2131493302)]
        protected TextView TextViewContent { get; set; }
        [BindView(2131493326)]
        protected DWImageView ImageViewThumbnail { get; set; }
        [BindView(2131493327)]
        protected DWImageView PlayIcon { get; set; }

        /// <summary>
        /// False whenever sharing is unavailable. Otherwise it reads the ShowButton argument for
        /// "Share", uses the default when that is null, and converts the result to a bool.
        /// </summary>
        internal override bool ShowBoton
        {
            get
            {
                if (!this.CanShare())
                    return false;
                return Conversions.ToBoolean(this[new string[] { Constants.Arguments.ShowButton, "Share" }] ?? Constants.Values.ShowButtonDefault);
            }
        }
        protected override void ApplyViewsValues()
        {
            base.ApplyViewsValues();
            // Set before LoadValues fills the description, so bare web URLs in it become URLSpans
            // that LoadValues can later replace with in-app clickable spans.
            TextViewContent.NotDestroyed(tv => tv.AutoLinkMask = MatchOptions.WebUrls);
            
            // Makes the thumbnail center-cropped and clickable and wires it to OnPlayPalyerClick;
            // OnDestroyView removes that handler again.
            ImageViewThumbnail.NotDestroyed(SetupThumbnailImageView);
            // Kept hidden until LoadValues knows the video is not a USVideo, since a USVideo
            // replaces the thumbnail area with a web view.
            PlayIcon.NotDestroyed(pif => pif.Visibility = ViewStates.Gone);
            
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Must run before DoAfterCreate, which reads TempItem through LoadValues.
            ApplicationItem.RecoverChildrenData(out TempItem, out Items);
        }
        protected override void DoAfterCreate()
        {
            base.DoAfterCreate();
            // Values are loaded before the share button is set up.
            LoadValues();
            SetHeaderImage();
        }
        public override void OnPause()
        {
            base.OnPause();
            // Runs on every pause, so one visit to the screen can log several Visited entries.
            if (TempItem != null)
                Classification.LogInteraction(
                     Classification.ContentViewType.Content
                    , Classification.InteractionType.Visited
                    , Services.Session.Identifier
                    , TempItem.Title
                    , TempItem.Title
                    , null
                    , null);
        }
        public override void OnDestroyView()
        {
            // Detaches the click handler while the thumbnail still exists, before the base class
            // tears the views down.
            ImageViewThumbnail.NotDisposed(RemoveThumbnailImageView);
            base.OnDestroyView();
        }
        /// <summary>
        /// Does nothing when TempItem is null. It can run more than once, through DoAfterCreate and
        /// BindInitialize, and each run logs another Download interaction.
        /// </summary>
        private void LoadValues() 
        {
            if (TempItem != null)
            {
                Classification.LogInteraction(
                    Classification.ContentViewType.Content
                    , Classification.InteractionType.Download
                    , Services.Session.Identifier
                    , TempItem.Title
                    , TempItem.Title
                    , null
                    , null);

                if (TempItem is USVideo)
                {
                    // The play icon stays hidden on this path because the embedded player replaces
                    // the thumbnail.
                    LoadUstreamVideo(TempItem as USVideo);
                }
                else
                {
                    PlayIcon.NotDestroyed(piv =>
                    {
                        piv.Visibility = ViewStates.Visible;
                        piv.FadeIn(400, null);
                    });
                    // Prefers the large image and falls back to the preview URL only when
                    // LargeImgUri is null.
                    var imageUrl = ImageViewThumbnail.NotDestroyed(piv => piv.ImageUrl = TempItem.LargeImgUri ?? TempItem.PreviewImageUrl);
                }

                TextViewTitle.SetMarkdown(TempItem.Title, true);
                // A null description becomes empty, and platform newlines are swapped for the
                // template line break before markdown is applied.
                TextViewContent.SetMarkdown((TempItem.Description ?? string.Empty).Replace(System.Environment.NewLine, Templates.LineBreak), true);
                // Only exactly 1 takes the singular label, so 0 views reads as "0 Views".
                var t = TextViewViews.SetTextMarkdown(string.Format("{0} {1}", TempItem.ViewsToStringsExtension(), TempItem.Views == 1 ? Texts["View"] : Texts["Views"]), false);
                var duration = TextViewDuration.SetVisibility(TempItem.Duration != null, false);
                var likeIcon = ImageViewLikeIcon.SetVisibility(TempItem.Likes > 0, true);
                var likes = TextViewLikes.SetVisibility(TempItem.Likes > 0, true);
                // The date starts hidden and is shown only further down, for a VMVideo that has an
                // upload date.
                var date = TextViewDate.SetVisibility(false, false);

                // Rebuilds the content text, passing each URLSpan through
                // AdaptURLSpanToClickableSpan so that links open inside the app.
                var newContent = Pelvedor.HelperClick.ReplaceSpans((global::Android.Text.SpannableString)TextViewContent.TextFormatted, AdaptURLSpanToClickableSpan);
                TextViewContent.TextFormatted = newContent;

                // Whole minutes come from TotalMinutes, so hours fold into the minutes: 1h02m05s
                // shows as "62:05". The seconds are zero-padded to two digits.
                if (TempItem.Duration != null)
                    TextViewDuration.Text = string.Format("{0}:{1:00}", (int)TempItem.Duration.Value.TotalMinutes, TempItem.Duration.Value.Seconds);
                if (TempItem.Likes > 0)
                {
                    // The like icon is tinted with the body color so it matches the surrounding
                    // text.
                    ImageViewLikeIcon.SetImageDrawable(DrawableResources.Get(2130837638)
                        .Tint(ApplicationItem.StyledObject.BodyColor, false));
                    // LabelCount receives both the singular and the plural label and picks one
                    // from the count.
                    TextViewLikes.Text = TempItem.Likes.LabelCount(Texts["Like"], Texts["Likes"]);
                }
                if (TempItem is VMVideo)
                {
                    // An empty or null UploadDate leaves the date hidden.
                    if (!string.IsNullOrEmpty(TempItem.UploadDate))
                    {
                        var vmD = TextViewDate.SetVisibility(true, false);
                        TextViewDate.Text = TempItem.UploadDate;
                    }
                }
            }
        }
        /// <summary>
        /// Replaces whatever the player container holds with a rounded web view that loads the
        /// responsive iframe template. The value from AndroidExtensions.Ios(250) is used both for
        /// the rounding and as the template's first argument, and the player URL is its second.
        /// </summary>
        private void LoadUstreamVideo(USVideo video)
        {
            var density = Pelvedor.AndroidExtensions.Ios(250);
            var web = new DWWebView(Context);
            web.PrepareForEmbedding();
            var web01 = web.RoundedWebView(density);

            var container = MainContentView.FindViewById<FrameLayout>(2131493325);
            // Clears the container recursively first, so repeated loads do not stack web views.
            container.ForEachChildRecursive(c => c.RemoveOrDispose());
            container.AddView(web);

            web.LoadHtml(string.Format(Templates.IframeMarkupResponsive, density, video.PlayerUrl), false);
        }
        /// <summary>
        /// Opens the player URL outside the fragment through a link intent. A URL that contains
        /// "vimeo", in any letter case, is rewritten to the Vimeo player address when an embed code
        /// can be extracted; otherwise the original URL is used.
        /// </summary>
        private void OnPlayPalyerClick(object sender, EventArgs e)
        {
            if (TempItem != null)
            {
                if (!string.IsNullOrEmpty(TempItem.PlayerUrl))
                {
                    var target = TempItem.PlayerUrl;
                    if (target.ToLowerInvariant().Contains("vimeo"))
                    {
                        var embedCode = string.Empty;
                        if (Vimeo.GetVimeoEmbedCode(TempItem.PlayerUrl, out embedCode))
                        {
                            target = string.Format("http://player.vimeo.com/video/{0}", embedCode);
                        }
                    }
                    StartActivity(Http.GetLinkIntent(target));
                }
            }
        }
        protected override void SetHeaderImage()
        {
            // The button is shown only when ShowBoton allows it; otherwise it keeps its layout
            // state.
            if (ShowBoton)
            {
                var bt = this.FindViewById<DWButton>(2131493265);
                bt.Text = Texts["Share"];
                bt.Visibility = ViewStates.Visible;
                bt.Tapped += OnShareClick;
            }
        }
        internal override void Share()
        {
            // Copies the field to a local so the null check and the three reads use the same item.
            var temp = TempItem;
            if (temp != null)
                Services.Device.Sharing.Share(temp.Title, temp.PreviewImageUrl, temp.PlayerUrl);
        }
        #region " ApplyTheme "
        public override void ApplyTheme()
        {
            base.ApplyTheme();
            BackgroundView.SetBackgroundColor(ApplicationItem.StyledObject.Colors["DarkNearBlack"]);
            
            TextViewTitle.ApplyStyle(ApplicationItem.StyledObject);
            TextViewTitle.SetTextColor(ApplicationItem.StyledObject.TitleColor);
            TextViewLikes.ApplyStyle(ApplicationItem.StyledObject);
            TextViewLikes.SetTextColor(ApplicationItem.StyledObject.SubscriptColor);
            TextViewDate.ApplyStyle(ApplicationItem.StyledObject);
            TextViewDate.SetTextColor(ApplicationItem.StyledObject.SubscriptColor);
            TextViewViews.ApplyStyle(ApplicationItem.StyledObject);
            TextViewViews.SetTextColor(ApplicationItem.StyledObject.SubscriptColor);
            TextViewContent.ApplyStyle(ApplicationItem.StyledObject);
            TextViewContent.SetTextColor(ApplicationItem.StyledObject.BodyColor);
        }
        #endregion

        #region " IDataListFragment "
        /// <summary>
        /// Returns the sibling list recovered in OnCreate; it is null before that.
        /// </summary>
        public IList DataItems
        {
            get { return Items; }
        }
        public object EntryItem
        {
            // Before TempItem is set, this falls back to the "Video" argument of ApplicationItem.
            get { return TempItem ?? ApplicationItem.GetArgument<IVideoData>("Video", null); }
        }
        /// <summary>
        /// Clones the current item and stores obj under "Video", the same key BindInitialize reads
        /// back.
        /// </summary>
        public GenericItem CreateUndefined(object obj)
        {
            var q = ApplicationItem.Clone();
            q.Arguments["Video"] = obj;
            return q;
        }
        /// <summary>
        /// A null item is ignored. Otherwise the item replaces ApplicationItem, its "Video"
        /// argument becomes TempItem, and the views are filled again.
        /// </summary>
        public void BindInitialize(GenericItem obj)
        {
            if (obj != null)
            {
                ApplicationItem = obj;
                TempItem = obj.GetArgument<IVideoData>("Video", null);
                LoadValues();
            }
        }
        #endregion

        private void SetupThumbnailImageView(DWImageView imageView)
        {
            imageView.ImageScaleType = DWImageView.ScaleType.CenterCrop;
            imageView.Clickable = true;
            imageView.Click += OnPlayPalyerClick;
        }
        private void RemoveThumbnailImageView(DWImageView imageView)
        {
            imageView.Click -= OnPlayPalyerClick;
        }
        /// <summary>
        /// Keeps the span's URL but routes clicks to OpenContentURLSpan.
        /// </summary>
        private ClickableString AdaptURLSpanToClickableSpan(URLSpan span)
        {
            return new ClickableString(span.URL, OpenContentURLSpan);
        }
        /// <summary>
        /// Reuses the first child whose controller is WebBrowserController, or clones one with the
        /// same caption, then sets its target URL and opens it as a fragment.
        /// </summary>
        private void OpenContentURLSpan(string url)
        {
            var newChild = ApplicationItem.Children.FirstOrDefault(d => d.ControllerType == typeof(WebBrowserController));
            if (newChild == null)
                newChild = ApplicationItem.Clone(ApplicationItem.Caption, typeof(WebBrowserController), true, null);
            newChild[Browser.TargetUrl] = url;
            AddFragment(newChild);
        }
        private void OnShareClick(object sender, EventArgs e)
        {
            Share();
        }
    }
}
