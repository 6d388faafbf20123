/*
 * Displays one RXD video: title, description with clickable links, view count, duration, likes and
 * an optional upload date. A USVideo gets an embedded player; any other video gets a clickable
 * thumbnail that opens its player URL. OnCreate reads the video and its list from ApplicationItem,
 * EFD wires the thumbnail, and HXD fills the views through LoadItem and adds the share button. KXD
 * and YXD swap in another item using the same argument key that PXD reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Text.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
	// This fragment shows all details of a single video item
    internal sealed class SCX : NY<LinearLayout>, HPX, SPX
    {
		private RXD _video;

		private List<RXD> _videos;

		/// <summary>
		/// Both conditions must hold: LBD() must be true, and the value under the two looked-up
		/// keys must pass ED.Z, with HZX.X supplying a fallback string when that value is missing.
		/// </summary>
		internal override bool TDD
		{
			get {
				if (!this.LBD())
					return false;
				return ED.Z(HZX.X(this[new[] { HNB.D(45215), HNB.D(25130) }], HNB.D(15052)));
			}
		}

        public SCX() : base(2130903177, 2131427465) { }

        public SCX(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void EFD()
        {
            base.EFD();

            var autoLinkMask = TextViewContent.NotDestroyed(e => e.AutoLinkMask = MatchOptions.WebUrls);
			ImageViewThumbnail.NotDestroyed(SetupThumbnail);

        	var playIconVisibility = PlayIcon.NotDestroyed(e => e.Visibility = ViewStates.Gone);
        }

	    public override void OnCreate(Bundle savedInstanceState)
	    {
		    base.OnCreate(savedInstanceState);
		    // Fills _video and _videos, which LoadItem, PXD and WXD read later.
		    VXD.X(ApplicationItem, out _video, out _videos);
	    }

	    protected override void HXD()
        {
            base.HXD();

            LoadItem();
            EDD();
        }

		public override void OnPause()
		{
			base.OnPause();
			// Uses the same arguments as the call in LoadItem except the second one. Nothing is
			// sent without a video.
			if (_video != null)
				MEX.FX(MEX.VEX.D, MEX.NEX.J, FQX.NX.PI, _video.Title, _video.Title, null, null);
		}
		
		public override void OnDestroyView()
	    {
		    // Detaches the handler added in SetupThumbnail before the base class tears the view
		    // down.
		    ImageViewThumbnail.NotDisposed(ReleaseThumbnail);
		    base.OnDestroyView();
	    }

		private void LoadItem()
		{
			// Without a video every view keeps its layout state.
			if (_video != null) {
				MEX.FX(MEX.VEX.D, MEX.NEX.R, FQX.NX.PI, _video.Title, _video.Title, null, null);
				if (_video is USVideo) {
					PlayIcon.NotDestroyed(view => view.Visibility = ViewStates.Gone);
					ShowEmbeddedVideo(_video as USVideo);
				} else {
					((QY) this).ERD<FrameLayout>(2131427789).ForEachChildRecursive<DWWebView>(child => child.J());
					PlayIcon.NotDestroyed(view => {
						view.Visibility = ViewStates.Visible;
						view.C(400, (Action) null);
					});
					var imageUrl = ImageViewThumbnail.NotDestroyed<DWImageView, string>(LoadThumbnail);
				}

				var title = TextViewTitle.I(_video.Title, true);

				// A null description becomes empty, and each platform newline is replaced by a
				// looked-up string before links are detected.
				var caption = TextViewContent.I(HZX.X(_video.Description, string.Empty).Replace(System.Environment.NewLine, HNB.D(2757)), true);

				// One lookup string is used when Views is exactly 1, and another for every other
				// count, including 0.
				var views = TextViewViews.ajg(string.Format(HNB.D(13153), _video.XX(), _video.Views == 1 ? GB.I[HNB.D(18404)] : GB.I[HNB.D(78835)]), false);

				// The first argument of each call is its condition: duration present, or likes
				// above zero. The date gets false here, and true only in the VMVideo branch below.
				var duration = TextViewDuration.C(_video.Duration.HasValue, false);
				var likeIcon = ImageViewLikeIcon.C(_video.Likes > 0, true);
				var likes = TextViewLikes.C(_video.Likes > 0, true);
				var date = TextViewDate.C(false, false);

				// With link detection finding a link TextFormatted is a SpannableString; otherwise
				// its text is wrapped in one.
				var contentText = HelperClick.ReplaceSpans(TextViewContent.TextFormatted as SpannableString ?? new SpannableString(TextViewContent.TextFormatted), CreateClickableString);
				TextViewContent.TextFormatted = contentText;

				// A duration of 1:05:30 has TotalMinutes 65.5, which is truncated to 65. That
				// number is formatted together with the duration rendered through a looked-up
				// format string.
				if (_video.Duration.HasValue)
					TextViewDuration.Text = string.Format(HNB.D(10512), (int) _video.Duration.Value.TotalMinutes, _video.Duration.Value.ToString(HNB.D(78846)));
				if (_video.Likes > 0) {
					ImageViewLikeIcon.SetImageDrawable(OT.V(2130837638).C(ApplicationItem.Style.BodyColor, false));
					TextViewLikes.Text = HZX.X(_video.Likes, GB.I[HNB.D(3162)], GB.I[HNB.D(3171)]);
				}

				// Only a VMVideo with a non-empty UploadDate shows a date.
				if (_video is VMVideo) {
					if (!string.IsNullOrEmpty(_video.UploadDate)) {
						var dateVisibility = TextViewDate.C(true, false);
						TextViewDate.Text = _video.UploadDate;
					}
				}
			}
		}

		private void ShowEmbeddedVideo(USVideo video)
		{
        	// The same height goes into the web view's R call and into the formatted page string.
        	int height = AndroidExtensions.Ios(250);
            DWWebView webView = new DWWebView(((QY) this).ERD);
            webView.G();
            DWWebView sizedWebView = webView.R(height);

			FrameLayout container = ((QY) this).ERD<FrameLayout>(2131427789);
			// Existing children get J() before the new web view is added, as in LoadItem's other
			// branch.
			container.ForEachChildRecursive(child => child.J());
			container.AddView(webView);
			webView.ERD(string.Format(HNB.D(78851), height, video.PlayerUrl), false);
        }

        [LGD(2131427750)]
        protected Android.Widget.TextView TextViewDuration { get; set; }

	    [LGD(2131427536)]
        protected Android.Widget.TextView TextViewTitle { get; set; }
        
        [LGD(2131427793)]
        protected DWImageView ImageViewLikeIcon { get; set; }
        
        [LGD(2131427794)]
        protected Android.Widget.TextView TextViewLikes { get; set; }
        
        [LGD(2131427717)]
        protected Android.Widget.TextView TextViewDate { get; set; }
        
        [LGD(2131427795)]
        protected Android.Widget.TextView TextViewViews { get; set; }
        
        [LGD(2131427766)]
        protected Android.Widget.TextView TextViewContent { get; set; }
        
        [LGD(2131427790)]
        protected DWImageView ImageViewThumbnail { get; set; }
        
        [LGD(2131427791)]
        protected DWImageView PlayIcon { get; set; }
        

		/// <summary>
		/// Does nothing without a video or a player URL.
		/// </summary>
		private void OnThumbnailClick(object sender, EventArgs e)
		{
			if (_video != null) {
				if (!string.IsNullOrEmpty(_video.PlayerUrl)) {
					var url = _video.PlayerUrl;
					// Only the URL is lowercased for this check. When GWX.X extracts an id, the
					// URL is rebuilt from a format string; otherwise the original URL is opened.
					if (url.ToLowerInvariant().Contains(HNB.D(79101))) {
						string youtubeId = string.Empty;
						if (GWX.X(_video.PlayerUrl, out youtubeId))
							url = string.Format(HNB.D(79116), youtubeId);
					}
					StartActivity(GOD.X(url));
				}
			}
		}

        protected override void EDD()
        {
            // The share button is shown and hooked up only when TDD is true.
            if (TDD) {
                var button = this.QRD<DWButton>(2131427729);
                button.Text = GB.I[HNB.D(25130)];
                button.Visibility = ViewStates.Visible;
                button.GHX += OnShareClick;
            }
        }

        /// <summary>
        /// Reads _video once, so the null check and the share call see the same object.
        /// </summary>
        internal override void IBD()
        {
            var video = _video;
            if (video != null)
               FQX.UEX.U.Share(video.Title, video.PreviewImageUrl, video.PlayerUrl);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            this.SA.SetBackgroundColor(ApplicationItem.Style.J[HNB.D(33908)]);
            TextViewTitle.C(ApplicationItem.Style, "TitleFontStyle");
            TextViewTitle.SetTextColor(ApplicationItem.Style.TitleColor);
            
            TextViewLikes.C(ApplicationItem.Style, "SubscriptFontStyle");
            TextViewLikes.SetTextColor(ApplicationItem.Style.SubscriptColor);
            
            TextViewDate.C(ApplicationItem.Style, "SubscriptFontStyle");
            TextViewDate.SetTextColor(ApplicationItem.Style.SubscriptColor);
            
            TextViewViews.C(ApplicationItem.Style, "SubscriptFontStyle");
			TextViewViews.SetTextColor(ApplicationItem.Style.SubscriptColor);

            TextViewContent.C(ApplicationItem.Style, "BodyFontStyle");
			TextViewContent.SetTextColor(ApplicationItem.Style.BodyColor);
        }

        public IList WXD => _videos;

        /// <summary>
        /// Falls back to the argument stored under the key that YXD writes and KXD reads.
        /// </summary>
        public object PXD => _video ?? YZX.X<RXD>(ApplicationItem, HNB.D(18699), null);

        /// <summary>
        /// Creates a sibling of the current item that carries the given object under the shared
        /// video key, ready for KXD.
        /// </summary>
        public HVX YXD(object item)
        {
            var result = ApplicationItem.CreateSibling();
            result.Arguments[HNB.D(18699)] = item;
            return result;
        }

        /// <summary>
        /// A null item is ignored. Otherwise the item becomes ApplicationItem, the video is reread
        /// from its arguments (possibly giving null), and the views are refilled.
        /// </summary>
        public void KXD(HVX item)
        {
            if (item != null) {
                ApplicationItem = item;
                _video = YZX.X<RXD>(item, HNB.D(18699), null);
                LoadItem();
            }
        }

        private void SetupThumbnail(DWImageView view)
        {
            view.ImageScaleType = DWImageView.PZ.D;
            view.Clickable = true;
            view.Click += OnThumbnailClick;
        }

        private void ReleaseThumbnail(DWImageView view)
        {
            view.Click -= OnThumbnailClick;
        }

		/// <summary>
		/// Prefers LargeImgUri and falls back to PreviewImageUrl; the value is both assigned to the
		/// view and returned.
		/// </summary>
		private string LoadThumbnail(DWImageView view) => view.ImageUrl = (_video.LargeImgUri ?? _video.PreviewImageUrl);

		private ClickableString CreateClickableString(URLSpan span) => new ClickableString(span.URL, OpenLink);

		private void OpenLink(string url)
		{
			// Reuses an existing KIX child, so repeated link taps share one controller, and
			// creates one only if none exists.
			var childController = ApplicationItem.Children.FirstOrDefault(e => e.ControllerType == typeof(KIX));
			if (childController == null)
				childController = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof(KIX), true);

			childController[HNB.D(20517)] = url;
			((QY) this).ERD(childController);
		}

		private void OnShareClick(object sender, EventArgs e) => IBD();
    }
}
