/*
 * Two Android screens live here: a timeline of one Twitter user's tweets and a detail view for one
 * video. UserTimeline gets a Twitter data manager when it is wired. It subscribes to that
 * manager's completion and failure events while shown, and removes them when hidden. A completed
 * update binds the tweets and fills a swipeable header from the first tweet's user.
 * VDDetailActivity reads a video and its list from its application item, then binds either an
 * embedded web player or a tappable thumbnail. It supports sharing and next/previous paging by
 * swapping in sibling application items that carry a "video" argument.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MitaDex;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Support.V4.View;
using Android.Graphics;
using Pelvedor.Helpers;
using Pelvedor.UI;

namespace Pelvedor
{
	class UserTimeline : BaseList<Tweet, LinearLayout, TweetViewHolder>
	{
		public UserTimeline(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		/// <summary>
		/// The base receives the list, row, loading and message layout ids. GetImage gives each row
		/// the author's profile image URL, or an empty string when the tweet has no User.
		/// </summary>
		public UserTimeline() : base (Resource.Layout.ListLayout, Resource.Id.LinMaster, Resource.Layout.ListItemTweet, Resource.Layout.LinLoading, Resource.Id.TextMessage)
		{
			this.GetImage = (Tweet item) =>
			{
				return item.User != null ? item.User.ProfileImageUrl : string.Empty;
			};
		}

		/// <summary>
		/// An empty or whitespace-only "user" value is reported through HandleError before anything
		/// else is set up. The header is added here, once per wiring, and the data source may come
		/// back null; OnShow handles that case.
		/// </summary>
		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			if (string.IsNullOrEmpty (this ["user"].Trim ()))
				HandleError ("Invalid value for the User property.", true);
			this.ListView.AddHeaderView(CreateHeader());

			this.twdatasource = DataConnectors.GetDataSource<TwitterDataUserManager> ("Twitter", this.ApplicationItem, 1);
		}

		/// <summary>
		/// Handlers are attached on every show and detached in OnHide, so each show/hide cycle
		/// leaves exactly one subscription. Update(false) is the non-forced load; its result
		/// arrives through Setup or DataManagerUpdateFailed.
		/// </summary>
		public override void OnShow ()
		{
			base.OnShow ();
			if (this.twdatasource == null)
			{
				this.EmptyText = L.S ["No Twitter account."];
				this.ShowEmptyView ();
			}
			else
			{
				this.ShowEmptyView ();

				this.twdatasource.OnUpdateCompleted += this.Setup;
				this.twdatasource.OnUpdateFailed += this.DataManagerUpdateFailed;

				this.DataTaskStarted ();
				this.ShowBusyView ();
				this.twdatasource.Update (false);
			}
		}

		public override void OnHide ()
		{
			base.OnHide ();
			if (this.twdatasource != null)
			{
				this.twdatasource.OnUpdateCompleted -= this.Setup;
				this.twdatasource.OnUpdateFailed -= this.DataManagerUpdateFailed;
			}
		}

		/// <summary>
		/// The profile button's events are unwired before the base tears the view down, but only if
		/// the button still exists.
		/// </summary>
		public override void OnDestroyView ()
		{
			this.btnProfile.NotDestroyed (b => b.UnwireEvents (""));
			base.OnDestroyView ();
		}

		/// <summary>
		/// Created lazily on the first tap and reused for every later tap, so all taps open the
		/// same child item.
		/// </summary>
		ApplicationItem ChildAppItem;

		/// <summary>
		/// The tapped tweet and the whole current list, cast to ITweet, are passed to the detail
		/// child so it can page through the same tweets. A row with no data object does nothing.
		/// </summary>
		protected override void ItemClick(TweetViewHolder view)
		{
			if (this.ChildAppItem == null)
			{
				this.ChildAppItem = this.ApplicationItem.CreateChild("Tweet", typeof(TwitterDetail), true, null, null);
			}

			var item = view.DataObject;

			if (item != null)
			{
				this.ChildAppItem.Arguments["Tweet"] = item;
				this.ChildAppItem.Arguments["Tweets"] = this.DataSource.Select(tweet => tweet as ITweet).ToList();
				this.ChildAppItem.SetSelectedObject(item);
				this.ShowChild(this.ChildAppItem);
			}
		}

		BaseView header;
		DWLabel description;
		DWImageView backgroundImage;

		private IList<Tweet> DataSource
		{
			get { return Data; }
		}

		/// <summary>
		/// Builds the header. RegisterHeaderViews must run first because it assigns backgroundImage
		/// and the text fields used below. A new frame, 155.Ios() tall, is inserted at index 0
		/// beside the inflated info container. It holds the banner image, a two-page pager with the
		/// info container and the description label, and a page indicator on top.
		/// </summary>
		private View CreateHeader ()
		{
			this.header = InflateLayout (Resource.Layout.ListHeaderUserTimeline, listview);
			RegisterHeaderViews ();
			var container = this.header.FindViewById<FrameLayout> (Resource.Id.ImgContainer);
			// -1 and -2 are Android's MATCH_PARENT and WRAP_CONTENT layout sizes.
			var imgcontainer = new FrameLayout (this.Context) { LayoutParameters = new LinearLayout.LayoutParams (-1, 155.Ios ()) };
			container.GetParent ().AddView (imgcontainer, 0);
			this.backgroundImage.LayoutParameters = new FrameLayout.LayoutParams (-1, -1);
			this.backgroundImage.SetScaleType (ImageView.ScaleType.CenterCrop);
			// The image is detached from its inflated parent first, since a view can have only one
			// parent.
			imgcontainer.AddView (this.backgroundImage.RemoveFromParent ());
			this.description = new DWLabel (this.Context) { TextSize = 15, Gravity = GravityFlags.Center };
			this.description.MatchParent (true, true);
			this.description.SetFont (this.ApplicationItem.Style);
			this.description.DestroyBackground ();
			// Alpha 70 of 255 gives a dark translucent layer behind the description text over the
			// banner.
			this.description.SetBackgroundColor(new global::Android.Graphics.Color(0, 0, 0, 70));

			var pager = new HeaderViewPager(this.Context);
			pager.MatchParent (true, true);
			imgcontainer.AddView (pager);
			pager.Adapter = new ViewsAdapter (new List<View> { container, this.description });

			var indicator = new Controls.CirclePageIndicator (this.Context);
			indicator.LayoutParameters = new FrameLayout.LayoutParams (-2, -2) { Gravity = GravityFlags.CenterHorizontal | GravityFlags.Bottom };
			indicator.SetViewPager (pager);
			indicator.SetRoundedBackground (new global::Android.Graphics.Color (0, 0, 0, 50), 12f);
			indicator.SetPadding (10);
			imgcontainer.AddView (indicator);

			return header;
		}

		/// <summary>
		/// Pages are fixed views rather than fragments. InstantiateItem's return value is compared
		/// by reference in IsViewFromObject, so it must be the page view itself.
		/// </summary>
		class ViewsAdapter : PagerAdapter
		{
			internal ViewsAdapter (IList<View> views)
			{
				this.Views = views;
			}

			public ViewsAdapter(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			internal IList<View> Views
			{
				get;
				private set;
			}

			public override int Count
			{
				get
				{
					return this.Views.Count;
				}
			}

			public override bool IsViewFromObject (View view, Java.Lang.Object @object)
			{
				return @object == view;
			}

			public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
			{
				return this.Views [position].AddTo (container, 0);
			}

			/// <summary>
			/// Only detaches the view, so the same instance can be added again when the user swipes
			/// back.
			/// </summary>
			public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object)
			{
				container.RemoveView (@object as View);
			}
		}

		class HeaderViewPager : Pelvedor.Components.Views.StackedViewPager
		{
			public HeaderViewPager(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			public HeaderViewPager (Context context) : base (context)
			{
			}

			/// <summary>
			/// Touch interception goes to the base's OnInterceptTouchEventUsuallyOverrided instead
			/// of a logic of its own.
			/// </summary>
			public override bool OnInterceptTouchEvent (MotionEvent ev)
			{
				return this.OnInterceptTouchEventUsuallyOverrided (ev);
			}
		}

		/// <summary>
		/// The lookup runs when tvScreenname counts as destroyed. Every header field is found again
		/// from header, the labels get localized text, and ApplyTheme styles the new views.
		/// </summary>
		void RegisterHeaderViews()
		{
			if (tvScreenname.IsDestroyed ()) {
				backgroundImage = header.FindViewById<DWImageView> (Resource.Id.ImgHeader);
				tvScreenname = header.FindViewById<TextView> (Resource.Id.TextViewScreenName);
				tvUsername = header.FindViewById<TextView> (Resource.Id.TextViewUserName);
				linUserInfo = header.FindViewById<LinearLayout> (Resource.Id.LinUserNameInfo);
				btnProfile = header.FindViewById<Button> (Resource.Id.BtnProfile);
				btnProfile.SetNormalText (L.S ["Profile"], false);
				tvTweetCount = header.FindViewById<TextView> (Resource.Id.TextViewTweetCount);
				tvFollowCount = header.FindViewById<TextView> (Resource.Id.TextViewFollowCount);
				tvTweetLabel = header.FindViewById<TextView> (Resource.Id.TextViewTweetLabel);
				tvTweetLabel.SetNormalText (L.S ["Tweets"], false);
				tvFollowLabel = header.FindViewById<TextView> (Resource.Id.TextViewFollowLabel);
				tvFollowLabel.SetNormalText (L.S ["Followers"], false);
				this.ApplyTheme ();
			}
		}

		private TwitterDataUserManager twdatasource;
		private TextView tvScreenname;
		private TextView tvUsername;
		private TextView tvTweetCount;
		private TextView tvFollowCount;
		private TextView tvTweetLabel;
		private TextView tvFollowLabel;
		private LinearLayout linUserInfo;
		private Button btnProfile;
		/// <summary>
		/// Holds the current profile-button handler so Setup can remove it before adding a closure
		/// over the newly loaded user.
		/// </summary>
		private EventHandler profileClick;

		/// <summary>
		/// Runs when the data manager finishes. The timeline is bound first, then the header update
		/// is queued with UIManager.Execute and skipped if the screen was disposed meanwhile. The
		/// profile comes from the first tweet's OriginalUser. With zero tweets the header keeps its
		/// previous contents and no profile handler is attached.
		/// </summary>
		void Setup(ITwitterDataSource sender)
		{
			this.HideBusyView ();
			this.SetDataSource (this.twdatasource.TimeLine);
			this.DataTaskCompleted ();
			this.EmptyText = L.S ["There are no tweets."];
			UIManager.Execute(() => {
				if(this.disposed) {
					return;
				}
				if (this.DataSource.Count > 0) {
					var user = this.DataSource.FirstOrDefault ().OriginalUser;
					var img = header.FindViewById<DWImageView> (Resource.Id.UserImageViewHeader);
					img.SetScaleType (ImageView.ScaleType.CenterCrop);;
					img.ImageUrl = user.ProfileImageUrl;
					this.tvScreenname.Text = user.Name;
					// For a ScreenName of "abc" the handle label reads "@abc".
					this.tvUsername.Text = string.Format ("@{0}", user.ScreenName);
					this.tvTweetCount.Text = user.NumberOfTweets.ToString ();
					this.tvFollowCount.Text = user.NumberOfFollowers.ToString ();
					// With a banner, the "/mobile_retina" variant is loaded and names turn white
					// over it. Without one, the text shadows are cleared instead.
					if (!string.IsNullOrEmpty (user.ProfileBannerURL)) {
						this.backgroundImage.ImageUrl = user.ProfileBannerURL + "/mobile_retina";
						this.tvScreenname.SetTextColor (global::Android.Graphics.Color.White);
						this.tvUsername.SetTextColor (global::Android.Graphics.Color.White);
					} else {
						this.tvScreenname.SetShadowLayer (0, 0, 0, global::Android.Graphics.Color.Transparent);
						this.tvUsername.SetShadowLayer (0, 0, 0, global::Android.Graphics.Color.Transparent);
					}
					this.linUserInfo.Visibility = ViewStates.Visible;
					this.description.Text = user.Description;
					this.description.SetTextColor(string.IsNullOrEmpty (user.ProfileBannerURL) ? this.Theme.BodyColor : Color.White);
					// Without this removal, each completed update would add another handler, and
					// one tap would launch several browser intents.
					if (this.profileClick != null) {
						this.btnProfile.Click -= this.profileClick;
					}
					this.profileClick = (s, o) => {
						this.StartActivity (new Intent (Intent.ActionView, global::Android.Net.Uri.Parse (string.Format ("http://twitter.com/{0}", user.ScreenName))));
					};
					this.btnProfile.Click += this.profileClick;
					this.btnProfile.Enabled = true;
				}
			});
		}

		/// <summary>
		/// The busy view is hidden and the task completed in every case. Messages are chosen only
		/// when no tweets are shown. HTTP 401 gives a permission message, 404 a missing-account
		/// message and 400 the no-tweets text plus a trace. Other status codes leave EmptyText
		/// unchanged. A WebException without a response gives the no-tweets text. Any other failure
		/// goes to HandleError unless the screen is disposed.
		/// </summary>
		private void DataManagerUpdateFailed (ITwitterDataSource sender, object exceptionObject, IDataRequest request)
		{
			this.HideBusyView ();
			if (this.DataSource == null) {
				this.SetDataSource (new List<Tweet> ());
			}
			this.DataTaskCompleted ();
			if (this.Data == null || this.Data.Count == 0) {
				var webException = exceptionObject as WebException;
				if (webException != null) {
					if (webException.Response != null) {
						if ((webException.Response as HttpWebResponse).StatusCode == System.Net.HttpStatusCode.Unauthorized) {
							this.EmptyText = string.Format (L.S ["No permission to read tweets from the account @{0}."], this.twdatasource.Username);
						} else if ((webException.Response as HttpWebResponse).StatusCode == System.Net.HttpStatusCode.NotFound) {
							this.EmptyText = string.Format (L.S ["No account found for user {0}."], this.twdatasource.Username);
						} else if ((webException.Response as HttpWebResponse).StatusCode == System.Net.HttpStatusCode.BadRequest) {
							this.EmptyText = L.S ["There are no tweets."];
							Log.Trace("Twitter request limit is op");
						}
					} else {
						this.EmptyText = L.S ["There are no tweets."];
					}
				} else if (!this.IsDisposed ()) {
					var exceptionMessage = exceptionObject == null ? "Unknown exception" : (exceptionObject as Exception).ToString ();

					this.HandleError(string.Format ("Updating user twitter failed: {0}", exceptionMessage, false));
				}
			}
		}

		/// <summary>
		/// A pull-to-refresh forces Update(true). Results come back through the handlers attached
		/// in OnShow, so a refresh while hidden updates no list.
		/// </summary>
		public override void RefreshData ()
		{
			if (this.twdatasource != null) {
				this.twdatasource.Update (true);
			} else {
				base.RefreshData ();
			}
		}

		/// <summary>
		/// Both completion paths turn pull-to-refresh back on; only the success path also hides the
		/// busy view.
		/// </summary>
		internal override void HandleDataTaskCompleted()
		{
			base.HandleDataTaskCompleted();
			HideBusyView();
			this.PullToRefreshEnabled = true;
		}

		internal override void HandleDataTaskFailed()
		{
			base.HandleDataTaskFailed();
			this.PullToRefreshEnabled = true;
		}

		/// <summary>
		/// A tweet without a User gets an empty name and the bare handle "@".
		/// </summary>
		protected override void DrawCell(int position, TweetViewHolder view, Tweet item)
		{
			base.DrawCell(position, view, item);
			view.SetData ((item.User != null ? item.User.Name ?? string.Empty : string.Empty), ("@" + (item.User != null ? item.User.ScreenName ?? string.Empty : string.Empty)), item.Text, item.TimeStamp.ParseTwitterDate (), item);
		}

		/// <summary>
		/// The header fields exist only after RegisterHeaderViews. Checking tvScreenname stands for
		/// all of them, since they are assigned together.
		/// </summary>
		public override void ApplyTheme()
		{
			base.ApplyTheme ();

			if (this.disposed) {
				return;
			}

			if (!MemoryUtils.IsDisposed (this.tvScreenname) && this.tvScreenname != null) {
				this.tvScreenname.SetFont (this.ApplicationItem.Style);
				this.tvScreenname.SetTextColor (this.ApplicationItem.Style.TitleColor);
				this.tvUsername.SetFont (this.ApplicationItem.Style);
				this.tvUsername.SetTextColor (this.ApplicationItem.Style.TitleColor);
				this.tvTweetCount.SetFont (this.ApplicationItem.Style);
				this.tvTweetCount.SetTextColor (this.ApplicationItem.Style.SubscriptColor);
				this.tvTweetLabel.SetFont (this.ApplicationItem.Style, TypefaceStyle.Bold);
				this.tvTweetLabel.SetTextColor (this.ApplicationItem.Style.SubscriptColor);
				this.tvFollowCount.SetFont (this.ApplicationItem.Style);
				this.tvFollowCount.SetTextColor (this.ApplicationItem.Style.SubscriptColor);
				this.tvFollowLabel.SetFont (this.ApplicationItem.Style, TypefaceStyle.Bold);
				this.tvFollowLabel.SetTextColor (this.ApplicationItem.Style.SubscriptColor);
				this.linUserInfo.SetBackgroundColor(this.ApplicationItem.Style.Colors["CellAlternatingBackgroundColor"]);
				this.btnProfile.SetBackgroundDrawable(new ColorDrawable(ColorUtil.Color(this.ApplicationItem, "ControlBackgroundColor")));
				this.btnProfile.SetTextColor(this.ApplicationItem.Style.Colors["ControlTextColor"]);
			}
		}
	}

	/// <summary>
	/// Each view property carries the layout id it is bound to.
	/// </summary>
	class VDDetailActivity : DataWidgetBase<LinearLayout>, IAMNextPrevious, IAMUpdateable
	{
		[AMLayoutIDAttribute(Resource.Id.DurationTextView)]
		protected TextView TextViewDuration { get; set; }

		[AMLayoutIDAttribute(Resource.Id.TitleTextView)]
		protected TextView TextViewTitle { get; set; }

		[AMLayoutIDAttribute(Resource.Id.ImageViewLikeIcon)]
		protected DWImageView ImageViewLikeIcon { get; set; }

		[AMLayoutIDAttribute(Resource.Id.LikeCountTextView)]
		protected TextView TextViewLikes { get; set; }

		[AMLayoutIDAttribute(Resource.Id.DateTextView)]
		protected TextView TextViewDate { get; set; }

		[AMLayoutIDAttribute(Resource.Id.ViewCountTextView)]
		protected TextView TextViewViews { get; set; }

		[AMLayoutIDAttribute(Resource.Id.DescriptionTextView)]
		protected TextView TextViewContent { get; set; }

		[AMLayoutIDAttribute(Resource.Id.PreviewImgHolderImageView)]
		protected DWImageView ImageViewThumbnail { get; set; }

		[AMLayoutIDAttribute(Resource.Id.TouchToStartFlurryButton)]
		protected DWImageView PlayIcon { get; set; }

		/// <summary>
		/// False when the application item fails validation. Otherwise the property value is
		/// parsed, and a null or empty value counts as "true".
		/// </summary>
		internal override bool IsSharingEnabled
		{
			get
			{
				if (!this.ValidateApplicationItem())
					return false;
				return MitaDex.Global.DBBool(this [IsSharingEnabledProperty, "Share"].OrWhenNullOrEmpty("true"));
			}
		}

		/// <summary>
		/// video is the item shown, videos the list used for next/previous paging, and
		/// wiredShareButton the button that already has a Share handler.
		/// </summary>
		IVideo video;
		List<IVideo> videos;
		DWButton wiredShareButton;

		public VDDetailActivity () : base (Resource.Layout.VideoDetails, Resource.Id.LinMaster)
		{
		}

		public VDDetailActivity (IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base (ptr, ownership)
		{

		}

		/// <summary>
		/// Description links become tappable web URLs, and a thumbnail tap starts playback. The
		/// play icon stays hidden until BindData decides whether the item is embeddable.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize ();

			this.TextViewContent.NotDestroyed (tv => tv.AutoLinkMask = global::Android.Text.Util.MatchOptions.WebUrls);

			this.ImageViewThumbnail.NotDestroyed (img => {
				img.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
				img.Clickable = true;
				img.Click += this.StartPlayback;
			});

			this.PlayIcon.NotDestroyed (i => i.Visibility = ViewStates.Gone);
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			VDHelper.ReadDetailArguments (this.ApplicationItem, out video, out videos);
		}

		protected override void OnWidgetStart ()
		{
			base.OnWidgetStart();
			this.BindData ();
			this.SetupShareButtonInternal ();
		}

		/// <summary>
		/// Pairs with the start mark in BindData, so each viewing session records a stop when the
		/// screen pauses.
		/// </summary>
		public override void OnPause ()
		{
			base.OnPause ();
			if (this.video != null) {
				Analytics.Mark (Analytics.ActionGroups.Youtube, Analytics.Actions.ViewVideoStop, AppData.CurrentItem.ServerId, video.Title, video.Title);
			}
		}

		public override void OnDestroyView()
		{
			this.ImageViewThumbnail.NotDisposed (i => i.Click -= this.StartPlayback);
			base.OnDestroyView ();
		}

		/// <summary>
		/// Ustream items are embedded as a web player and the play icon stays hidden. Other items
		/// first destroy any web view left in the preview frame, for example from a previous
		/// Ustream item after paging. They then show the play icon over the thumbnail, preferring
		/// LargeImgUri over PreviewImageUrl.
		/// </summary>
		private void BindData()
		{
			if (this.video != null) {
				Analytics.Mark (Analytics.ActionGroups.Youtube, Analytics.Actions.ViewVideoStart, AppData.CurrentItem.ServerId, video.Title, video.Title);
				if (video is USVideo) {
					this.PlayIcon.NotDestroyed (i => i.Visibility = ViewStates.Gone);
					this.EmbedUstream (video as USVideo);
				} else {
					this.FindViewById<FrameLayout> (Resource.Id.PreviewImgFrameLayout).ForEachChildRecursive<DWWebView> (c => c.Destroy ());
					this.PlayIcon.NotDestroyed (i => {
						i.Visibility = ViewStates.Visible;
						i.FadeIn ();
					});
					this.ImageViewThumbnail.NotDestroyed (i => i.ImageUrl = this.video.LargeImgUri ?? this.video.PreviewImageUrl);
				}

				this.TextViewTitle.SetHtmlText (video.Title, true);
				// Newlines become <br /> because the text is rendered as HTML, which would
				// otherwise collapse them.
				this.TextViewContent.SetHtmlText (this.video.Description.OrWhenNullOrEmpty(string.Empty).Replace (global::System.Environment.NewLine, "<br />"), true);
				// "view" is used only when Views is exactly 1; 0 and 2+ use "views".
				this.TextViewViews.SetNormalText (string.Format ("{0} {1}", video.FormattedViews (), video.Views == 1 ? L.S ["view"] : L.S ["views"]), false);
				this.TextViewDuration.SetVisible (video.Duration.HasValue);
				this.ImageViewLikeIcon.SetVisible (this.video.Likes > 0, true);
				this.TextViewLikes.SetVisible (this.video.Likes > 0, true);
				this.TextViewDate.SetVisible (false);

				// This must run after SetHtmlText because it rewrites the spans that call
				// produced. Each URL span is replaced by one that opens the link inside the app.
				// An existing WebViewActivity child is reused; otherwise one is created with this
				// item's caption. The URL is passed as "__url".
				var spannableText = HelperClick.ReplaceSpans(this.TextViewContent.TextFormatted as SpannableString ?? new SpannableString(this.TextViewContent.TextFormatted), span =>
					new ClickableString(span.URL, url =>
				{
					var controller = this.ApplicationItem.Children.FirstOrDefault(i => i.ControllerType == typeof(WebViewActivity));
					if (controller == null) {
						controller = this.ApplicationItem.CreateChild(this.ApplicationItem.Caption, typeof(WebViewActivity));
					}
					controller["__url"] = url;
					this.StartActivity(controller);
				}));
				this.TextViewContent.TextFormatted = spannableText;

				if (video.Duration.HasValue) {
					// Hours fold into the minutes: 3725 seconds gives TotalMinutes 62.08, cast to
					// 62, and seconds "05", so "62:05".
					TextViewDuration.Text = string.Format ("{0}:{1}", (int)video.Duration.Value.TotalMinutes, video.Duration.Value.ToString ("ss"));
				}

				if (this.video.Likes > 0) {
					ImageViewLikeIcon.SetImageDrawable (ImageUtils.GetResourceDrawable (Resource.Drawable.thumbs_up).SetColor (this.ApplicationItem.Style.BodyColor));
					TextViewLikes.Text = this.video.Likes.Display (L.S ["like"], L.S ["likes"]);
				}

				// The upload date appears only for VMVideo with a non-empty date; otherwise it
				// stays hidden from the earlier SetVisible(false).
				if (this.video is VMVideo) {
					if (!String.IsNullOrEmpty (this.video.UploadDate)) {
						TextViewDate.SetVisible (true);
						TextViewDate.Text = this.video.UploadDate;
					}
				}
			}
		}

		/// <summary>
		/// Everything in the preview frame is destroyed before the web view is added, so paging
		/// between items never stacks players. The iframe uses the same 250.Ios() height as the web
		/// view.
		/// </summary>
		void EmbedUstream(USVideo video)
		{
			var height = 250.Ios ();

			var player = new DWWebView (this.Context);
			player.MatchParentWidth ();
			player.SetHeight (height);
			var playerContainer = (ViewGroup)this.FindViewById<FrameLayout> (Resource.Id.PreviewImgFrameLayout);
			playerContainer.ForEachChildRecursive (c => c.Destroy ());
			playerContainer.AddView (player);
			player.LoadHtml (string.Format ("<iframe width='100%' height='{0}' src='{1}' scrolling='no' frameborder='0' style='border:0px none transparent;' ></ iframe >", height, video.PlayerUrl), false);
		}

		private void StartPlayback (object sender, EventArgs e)
		{
			if (this.video != null && !string.IsNullOrEmpty(this.video.PlayerUrl)) {
				var url = this.video.PlayerUrl;
				if (url.ToLowerInvariant().Contains("youtube"))
				{
					var videoId = string.Empty;
					if (SharedUtil.GetVideoIDFromYoutubeUrl(this.video.PlayerUrl, out videoId))
						url = string.Format("http://www.youtube.com/embed/{0}", videoId);
				}

				StartActivity(IntentHelper.CreateURLIntent(url));
			}
		}

		/// <summary>
		/// When sharing is disabled the button is left untouched, so it keeps whatever visibility
		/// the layout gives it.
		/// </summary>
		protected override void SetupShareButtonInternal ()
		{
			if (this.IsSharingEnabled) {
				var btnShare = this.FindView<DWButton> (Resource.Id.BtnShare);
				btnShare.Text = L.S ["Share"];
				btnShare.Visibility = ViewStates.Visible;
				// The handler is added once per button instance, so a later widget start adds no
				// second Share subscription.
				if (btnShare != this.wiredShareButton) {
					btnShare.OnClick += (s, e_) => this.Share ();
					this.wiredShareButton = btnShare;
				}
			}
		}

		/// <summary>
		/// Reads this.video at tap time, so after paging it shares the item now shown. Nothing
		/// happens when there is no video.
		/// </summary>
		internal override void Share ()
		{
			var currentItem = this.video;
			if (currentItem != null)
			{
				AppData.Services.IShareService.Share(currentItem.Title, currentItem.PreviewImageUrl, currentItem.PlayerUrl);
			}
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme ();

			this.rootview.SetBackgroundColor (this.ApplicationItem.Style.Colors["CellAlternatingBackgroundColor"]);
			this.TextViewTitle.SetFont (this.ApplicationItem.Style);
			this.TextViewTitle.SetTextColor (this.ApplicationItem.Style.TitleColor);
			this.TextViewLikes.SetFont (this.ApplicationItem.Style);
			this.TextViewLikes.SetTextColor (this.ApplicationItem.Style.SubscriptColor);
			this.TextViewDate.SetFont (this.ApplicationItem.Style);
			this.TextViewDate.SetTextColor (this.ApplicationItem.Style.SubscriptColor);
			this.TextViewViews.SetFont (this.ApplicationItem.Style);
			this.TextViewViews.SetTextColor (this.ApplicationItem.Style.SubscriptColor);
			this.TextViewContent.SetFont (this.ApplicationItem.Style);
			this.TextViewContent.SetTextColor (this.ApplicationItem.Style.BodyColor);
		}

		#region IAMNextPrevious

		public System.Collections.IList CurrentCollection
		{
			get {
				return this.videos;
			}
		}

		/// <summary>
		/// Falls back to the "video" argument when the field has not been set yet.
		/// </summary>
		public object CurrentItem
		{
			get {
				return this.video ?? this.ApplicationItem.GetArgument<IVideo>("video");
			}
		}

		/// <summary>
		/// Pairs with UpdateFromApplicationItem, which reads the same "video" key from the sibling.
		/// </summary>
		public ApplicationItem MakeSiblingApplicationItem (object newCurrentItem)
		{
			var newItem = this.ApplicationItem.CreateSibling ();
			newItem.Arguments ["video"] = newCurrentItem;
			return newItem;
		}

		/// <summary>
		/// A null item is ignored. Otherwise the item and video are swapped and BindData runs
		/// again, which also records a new analytics start for the new video.
		/// </summary>
		public void UpdateFromApplicationItem (ApplicationItem newItem)
		{
			if (newItem != null)
			{
				this.ApplicationItem = newItem;
				this.video = newItem.GetArgument<IVideo>("video");
				this.BindData();
			}
		}

		#endregion
	}
}
