/*
 * Shows the detail page for a single video item (CAU). OnCreate reads the item and its list from
 * ApplicationItem, and OnWidgetStart calls InitializeContent to fill the views and XUT to show the
 * hide button. A USVideo is played at once in an embedded web view; any other item shows a
 * thumbnail that opens PlayerUrl in an activity when tapped. The LE members let the page switch
 * items: PPT stores an item in a sibling context and SCT swaps in that context and redraws. When
 * _video is null, content setup, pause logging, the thumbnail click and sharing all do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Android.Text;
using Android.Text.Style;
using Android.Text.Util;
using MitaDex;

namespace A
{
	/// <summary>
	/// Represents a content detail page which plays back an Arbitrary Video.
	/// </summary>
	internal sealed class PVJ : MY<LinearLayout>, MJJ, LE
	{
		/// <summary>
		/// The item on show. APT, SCT and every handler read it, and SCT can replace it after
		/// creation.
		/// </summary>
		private CAU _video;
		/// <summary>
		/// The list the item belongs to. DPT exposes it, and SCT leaves it unchanged.
		/// </summary>
		private List<CAU> _videos;
		private TextView _textViewDuration;
		private TextView _textViewTitle;
		private DWImageView _imageViewLikeIcon;
		private TextView _textViewLikes;
		private TextView _textViewDate;
		private TextView _textViewViews;
		private TextView _textViewContent;
		private DWImageView _imageViewThumbnail;
		private DWImageView _playIcon;

		public PVJ()
			: base(2130903169, 2131427447)
		{
		}

		/// <summary>
		/// Essentially just forwards to the base constructor.
		/// </summary>
		/// <param name="handle">The Java object's handle</param>
		/// <param name="ownership">Object ownership</param>
		public PVJ(IntPtr handle, Android.Runtime.JniHandleOwnership ownership)
			: base(handle, ownership)
		{
		}

		/// <summary>
		/// Duration text view.
		/// </summary>
		[BWJ(2131427726)]
		protected TextView TextViewDuration
		{
			// The BWJ attribute carries the view id. In this class only the setter writes the
			// field, so the property stays null until something calls the setter.
			get
			{
				return _textViewDuration;
			}
			set
			{
				_textViewDuration = value;
			}
		}

		/// <summary>
		/// Title text view.
		/// </summary>
		[BWJ(2131427518)]
		protected TextView TextViewTitle
		{
			get
			{
				return _textViewTitle;
			}
			set
			{
				_textViewTitle = value;
			}
		}

		/// <summary>
		/// The likes icon.
		/// </summary>
		[BWJ(2131427768)]
		protected DWImageView ImageViewLikeIcon
		{
			get
			{
				return _imageViewLikeIcon;
			}
			set
			{
				_imageViewLikeIcon = value;
			}
		}
		
		/// <summary>
		/// The number of likes text view.
		/// </summary>
		[BWJ(2131427769)]
		protected TextView TextViewLikes
		{
			get
			{
				return _textViewLikes;
			}
			set
			{
				_textViewLikes = value;
			}
		}
		
		/// <summary>
		/// The upload date text view.
		/// </summary>
		[BWJ(2131427693)]
		protected TextView TextViewDate
		{
			get
			{
				return _textViewDate;
			}
			set
			{
				_textViewDate = value;
			}
		}
		
		/// <summary>
		/// The number of views text view.
		/// </summary>
		[BWJ(2131427770)]
		protected TextView TextViewViews
		{
			get
			{
				return _textViewViews;
			}
			set
			{
				_textViewViews = value;
			}
		}

		/// <summary>
		/// The content text view.
		/// </summary>
		[BWJ(2131427741)]
		protected TextView TextViewContent
		{
			get
			{
				return _textViewContent;
			}
			set
			{
				_textViewContent = value;
			}
		}

		/// <summary>
		/// The ImageView containing the video preview.
		/// </summary>
		[BWJ(2131427765)]
		protected DWImageView ImageViewThumbnail
		{
			get
			{
				return _imageViewThumbnail;
			}
			set
			{
				_imageViewThumbnail = value;
			}
		}
		
		/// <summary>
		/// The play icon displayed over the preview for the video.
		/// </summary>
		[BWJ(2131427766)]
		protected DWImageView PlayIcon
		{
			get
			{
				return _playIcon;
			}
			set
			{
				_playIcon = value;
			}
		}

		internal override bool IsSharingEnabled
		{
			get
			{
				// When MCT() is false, sharing is reported as off without reading the stored
				// value.
				if (!MCT())
					return false;
				// Reads this page's indexer with a two-key path. The first key is the one
				// ZVJ.CreateDetailContext writes through THT.J.
				var value = this[new string[] { BWU.J(104660), BWU.J(104693) }];
				return Global.DBBool(PHT.G(value, BWU.J(83096)));
			}
		}

		protected override void Initialize()
		{
			base.Initialize();
			
			var desc = AndroidExtensions.NotDestroyed<TextView, MatchOptions>(
				TextViewContent,
				x => 
				{
					// Turns web URLs in the text into URLSpans. InitializeContent later swaps
					// those spans for ClickableString spans.
					return x.AutoLinkMask = MatchOptions.WebUrls;
				});
			AndroidExtensions.NotDestroyed<DWImageView>(ImageViewThumbnail, iv => {
				iv.ImageScaleType = DWImageView.PB.J;
				iv.Clickable = true;
				// OnDestroyView removes this same handler. Keep the two in step, or a rebuilt view
				// gets the handler twice.
				iv.Click += VideoPreviewOnClick;
			});
			var playIconState = AndroidExtensions.NotDestroyed<DWImageView, ViewStates>(PlayIcon,
				d => d.Visibility = ViewStates.Gone
			);
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Fills both _video and _videos through out parameters.
			WAU.J(ApplicationItem, out _video, out _videos);
		}

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();
			InitializeContent();
			XUT();
		}

		public override void OnPause()
		{
			base.OnPause();
			if (_video != null)
			{
				// Makes the same WRT.DJ call as InitializeContent, but with YXT.H instead of
				// YXT.Z.
				WRT.DJ(
					WRT.EXT.J,
					WRT.YXT.H,
					MRT.WJ.DP,
					_video.Title,
					_video.Title,
					null,
					null);
			}
		}

		public override void OnDestroyView()
		{
			// Undoes the subscription made in Initialize, before the base tears the view down.
			AndroidExtensions.NotDisposed<DWImageView>(ImageViewThumbnail, iv => {
				iv.Click -= VideoPreviewOnClick;
			});
			base.OnDestroyView();
		}

		private void InitializeContent()
		{
			// With no item, the views keep the state Initialize left them in.
			if (_video == null)
				return;

			WRT.DJ(
				WRT.EXT.J,
				WRT.YXT.Z,
				MRT.WJ.DP,
				_video.Title,
				_video.Title,
				null,
				null);

			// A USVideo goes straight to the embedded player, so the thumbnail is not loaded and
			// the play icon stays hidden.
			if (_video is USVideo)
			{
				VideoPreviewOnClick(_video as USVideo);
			}
			else {
				AndroidExtensions.NotDestroyed<DWImageView>(PlayIcon, d =>
				{
					d.Visibility = ViewStates.Visible;
					var animator = AndroidExtensions.H(d, 400, null);
				});

				var url = AndroidExtensions.NotDestroyed<DWImageView, string>(
					ImageViewThumbnail,
					d => {
						// Prefers LargeImgUri and falls back to PreviewImageUrl, the same rule as
						// ZVJ.GetImageUrl.
						var imageUrl = _video.LargeImgUri ?? _video.PreviewImageUrl;
						d.ImageUrl = imageUrl;
						return imageUrl;
					}
				);
			}

			var title = TextViewTitle.N(_video.Title, true);
			var content = TextViewContent.N(
				PHT.G(_video.Description, string.Empty).Replace(
					System.Environment.NewLine, 
					BWU.J(134251)), 
				true);
			var views = TextViewViews.abh(
				string.Format(BWU.J(100822), 
				              _video.GetFormattedViews(), 
				              (_video.Views == 1 ? IZT.U[BWU.J(86509)] : IZT.U[BWU.J(216567)])), false);
			var duration = TextViewDuration.H(_video.Duration.HasValue, false);
			var imgLikes = ImageViewLikeIcon.H(_video.Likes > 0, true);
			var txtLikes = TextViewLikes.H(_video.Likes > 0, true);
			var allowDateVisibility = TextViewDate.H(false, false);
			// When the auto-link mask set in CCT finds a link, the view holds a SpannableString;
			// otherwise its text is wrapped in one. URL spans are then replaced so that taps go to
			// OpenLink and not to the system browser.
			SpannableString same = TextViewContent.TextFormatted as SpannableString ?? new SpannableString(TextViewContent.TextFormatted);
			var clickable = HelperClick.ReplaceSpans(same, (URLSpan s) =>
			{
				return new ClickableString(s.URL, OpenLink);
			});
			TextViewContent.TextFormatted = clickable;

			if (_video.Duration.HasValue)
			{
				// Minutes are truncated by the int cast. For example, 125 seconds gives
				// TotalMinutes 2.083, which becomes 2. The rest of the text comes from TimeSpan
				// formatting with a BWU.J format string.
				TextViewDuration.Text = string.Format(BWU.J(216578), (int)_video.Duration.Value.TotalMinutes, _video.Duration.Value.ToString(BWU.J(216593)));
			}
			if (_video.Likes > 0)
			{
				ImageViewLikeIcon.SetImageDrawable(TDJ.W(2130837641).H(ApplicationItem.DP.BodyColor, false));
				// PHT.G gets the count and two IZT.U labels to build the likes text.
				TextViewLikes.Text = PHT.G(_video.Likes,
				                           IZT.U[BWU.J(216598)],
				                           IZT.U[BWU.J(216607)]);
			}
			
			// The date text is set only for a VMVideo with a non-empty UploadDate.
			if (_video is VMVideo)
			{
				if (!string.IsNullOrEmpty(_video.UploadDate))
				{
					var allow = TextViewDate.H(true, false);
					TextViewDate.Text = _video.UploadDate;
				}
			}
		}
		
		/// <summary>
		/// Shows a web player for the specified video.
		/// </summary>
		private void VideoPreviewOnClick(USVideo video)
		{
			// The same height is used to size the web view and to build the player HTML, so the
			// two agree.
			var height = AndroidExtensions.Ios(250);
			var preview = new DWWebView(((PN)this).Context);
			preview.Q();
			var sized = preview.I(height);
			
			var viewGroup = this.FindViewById<FrameLayout>(2131427764);
			// Each existing descendant of the frame is passed to Y() before the new web view is
			// added.
			viewGroup.ForEachChildRecursive((View obj) => obj.Y());
			viewGroup.AddView(preview);
			
			preview.LoadHtml(string.Format(BWU.J(216618), height, video.PlayerUrl), false);
		}
		
		/// <summary>
		/// Opens the player URL of the video.
		/// </summary>
		private void VideoPreviewOnClick(object sender, EventArgs e)
		{
			if (_video != null)
			{
				if (!string.IsNullOrEmpty(_video.PlayerUrl))
				{
					var url = _video.PlayerUrl;
					// When the lowercased URL contains the BWU.J marker and RYT.G extracts a
					// value, the URL is rebuilt from another format string. If extraction fails,
					// the original URL is kept.
					if (url.ToLowerInvariant().Contains(BWU.J(216868)))
					{
						var youtubeUrl = string.Empty;
						if (RYT.G(_video.PlayerUrl, out youtubeUrl))
						{
							url = string.Format(BWU.J(216883), youtubeUrl);
						}
					}
					// CDJ.G turns the URL into what StartActivity receives.
					StartActivity(CDJ.G(url));
				}
			}
		}

		protected override void XUT()
		{
			//	Handle the hide button
			if (VUT)
			{
				var hide = VKT<DWButton>(2131427705);
				hide.Text = IZT.U[BWU.J(104693)];
				hide.Visibility = ViewStates.Visible;
				hide.QI += HideOnClick;
			}
		}

		/// <summary>
		/// Shares this instance.
		/// </summary>
		internal override void PCT()
		{
			//	Sanity check
			var media = _video;
			// A null item makes sharing a no-op. The share uses PreviewImageUrl, not LargeImgUri.
			if (media != null)
			{
				Pelvedor.AppData.Services.IShareService.Share(media.Title, media.PreviewImageUrl, media.PlayerUrl);
			}
		}

		/// <summary>
		/// Applies the theme.
		/// </summary>
		public override void ApplyTheme()
		{
			base.ApplyTheme();

			// The background colour comes from a named entry in the theme's colour table.
			TC.SetBackgroundColor(ApplicationItem.DP.H[BWU.J(123220)]);
			
			TextViewTitle.H(ApplicationItem.DP, "");
			// Title text uses TitleColor; likes, date and views use SubscriptColor; the
			// description uses BodyColor.
			TextViewTitle.SetTextColor(ApplicationItem.DP.TitleColor);
			TextViewLikes.H(ApplicationItem.DP, "");
			TextViewLikes.SetTextColor(ApplicationItem.DP.SubscriptColor);
			TextViewDate.H(ApplicationItem.DP, "");
			TextViewDate.SetTextColor(ApplicationItem.DP.SubscriptColor);
			TextViewViews.H(ApplicationItem.DP, "");
			TextViewViews.SetTextColor(ApplicationItem.DP.SubscriptColor);
			TextViewContent.H(ApplicationItem.DP, "");
			TextViewContent.SetTextColor(ApplicationItem.DP.BodyColor);
		}
		
		#region LE Members

		public System.Collections.IList DPT
		{
			get
			{
				// Null until OnCreate assigns _videos.
				return _videos; 
			}
		}
		
		public object APT
		{
			get {
				// Falls back to the item stored under the key that PPT writes and SCT reads.
				return _video ?? THT.G<CAU>(ApplicationItem, BWU.J(86804), null);
			}
		}
		
		public XGT PPT(object item)
		{
			// Each call creates a new sibling context, leaving the current one untouched.
			var ctx = ApplicationItem.CreateSibling();
			ctx.Arguments[BWU.J(86804)] = item;
			return ctx;
		}
		
		public void SCT(XGT context)
		{
			// A null context is ignored. Otherwise the page adopts the context, re-reads the item
			// from it and redraws; _videos is not refreshed.
			if (context != null)
			{
				ApplicationItem = context;
				_video = THT.G<CAU>(context, BWU.J(86804), null);
				InitializeContent();
			}
		}
		#endregion

		/// <summary>
		/// Opens a tapped link in the content.
		/// </summary>
		private void OpenLink(string url)
		{
			// Reuses an existing WebViewActivity child, so repeated taps do not keep adding
			// children.
			var child = ApplicationItem.Children.FirstOrDefault(x => x.ControllerType == typeof(global::Pelvedor.WebViewActivity));
			if (child == null)
			{
				child = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof(global::Pelvedor.WebViewActivity), true, null, new KeyValuePair<string, string>[0]);
			}
			// The URL is stored under a key on the child before YKT is called with it.
			child[BWU.J(93238)] = url;
			((PN)this).YKT(child);
		}

		private void HideOnClick(object sender, EventArgs e)
		{
			PCT();
		}
	}
}
