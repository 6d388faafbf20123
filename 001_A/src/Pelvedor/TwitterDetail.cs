/*
 * Shows one tweet in detail: avatar, names, linked text, date and an embedded video or a photo
 * grid, plus reply, retweet and share buttons. OnCreate reads the "Tweet" and "Tweets" arguments,
 * and OnViewCreated wires the click handlers and calls BindData to fill the views and the media
 * area. UpdateFromApplicationItem rebinds when next or previous paging switches tweets, and
 * CleanMedia tears down the old media views before each rebind and on dispose. ApplyTheme colors
 * the text and gives the top, middle and bottom areas backgrounds that together form one rounded
 * card.
 */
using System;
using System.Collections.Generic;

using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Support.V4.App;

using Object = Java.Lang.Object;
using System.Linq;
using System.Web;
using Pelvedor.Helpers;
using Pelvedor.UI;
using Pelvedor.Components.Views;
using Android.Support.V4.Widget;
using Android.Support.V4.View;

namespace Pelvedor
{
	[AMLayout(Resource.Layout.twitterdetail)]
	[AMRootID(Resource.Id.pageContainerList)]
	class TwitterDetail : DataWidgetBase<ITweet>, IAMNextPrevious
		, IAMUpdateable
	{
		/// <summary>
		/// The tweet on screen; UpdateFromApplicationItem replaces it while paging.
		/// </summary>
		ITweet _curTweet;
		/// <summary>
		/// The list passed in as "Tweets" by the timeline, exposed through CurrentCollection for
		/// next and previous paging.
		/// </summary>
		List<ITweet> _tweets;

		/// <summary>
		/// Outline stroke width, in pixels, for CustomDrawable.
		/// </summary>
		static int WIDTH = 2;
		/// <summary>
		/// Fills its rounded shape with the alternating cell background and outlines it in the text
		/// color at 20% alpha; the corner radii array sets which corners are rounded.
		/// </summary>
		class CustomDrawable : ShapeDrawable
		{
			Paint fillpaint, strokepaint;
			public CustomDrawable(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
			public CustomDrawable(Style style, float[] radi) : base (new RoundRectShape (radi, null, null))
			{
				// Both paints start as copies of the drawable's own paint before taking their
				// color and style.
				fillpaint = new Paint (Paint);
				fillpaint.Color = style.ColorWithFallback ("CellAlternatingBackgroundColor", Color.Transparent);
				strokepaint = new Paint (Paint);
				strokepaint.SetStyle (global::Android.Graphics.Paint.Style.Stroke);
				strokepaint.StrokeWidth = WIDTH;
				strokepaint.Color = ColorUtil.FromAlpha(style.ColorWithFallback ("TextColor", Color.Transparent), .2f);
			}
			protected override void OnDraw(global::Android.Graphics.Drawables.Shapes.Shape shape, Canvas canvas, Paint paint)
			{				
				// The fill is drawn before the stroke so the outline stays on top; the paint
				// argument is not used.
				shape.Draw (canvas, fillpaint);
				shape.Draw (canvas, strokepaint);
			}
		}
		[AMLayoutID(Resource.Id.linTopArea)]
		protected LinearLayout linTop { get; set; }
		[AMLayoutID(Resource.Id.linMiddleArea)]
		protected LinearLayout linMiddle { get; set; }
		[AMLayoutID(Resource.Id.linBottomArea)]
		protected LinearLayout linBottom { get; set; }
		
		[AMLayoutID(Resource.Id.linPager)]
		protected LinearLayout linPager { get; set; }

		[AMLayoutID(Resource.Id.ivImage)]
		protected DWImageView ivImage { get; set; }
		[AMLayoutID(Resource.Id.ivReply)]
		protected DWImageView ivReply { get; set; }
		[AMLayoutID(Resource.Id.ivRetweet)]
		protected DWImageView ivRetweet { get; set; }
		[AMLayoutID(Resource.Id.ivShare)]
		protected DWImageView ivShare { get; set; }
		[AMLayoutID(Resource.Id.tvScreenname)]
		protected TextView tvScreenname { get; set; }
		[AMLayoutID(Resource.Id.tvUsername)]
		protected TextView tvUsername { get; set; }
		[AMLayoutID(Resource.Id.tvContent)]
		protected TextView tvContent { get; set; }
		[AMLayoutID(Resource.Id.tvDate)]
		protected TextView tvDate { get; set; }

		public TwitterDetail ()
		{
		}
		public TwitterDetail (IntPtr ptr, JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// Without an ApplicationItem there are no arguments, so both fields stay null and
			// BindData later returns early.
			if (ApplicationItem == null)
				return;

			_curTweet = ApplicationItem.GetArgument<ITweet> ("Tweet", null);
			_tweets = ApplicationItem.GetArgument<List<ITweet>> ("Tweets", null);
		}
		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);

			if (ApplicationItem == null)
				return;

			// Tapping the top area opens the author's profile page.
			linTop.Click += DisplayUser;

			// Wiring is done under the cleanup lock so it cannot interleave with unwiring during
			// disposal; it pairs with the unwiring in OnDestroyView.
			lock (cleanupLock)
			{
				WireCustomEvents ();
			}

			ivReply.Color = ApplicationItem.Style.IconColor;
			ivRetweet.Color = ApplicationItem.Style.IconColor;
			ivShare.Color = ApplicationItem.Style.IconColor;

			BindData ();
		}

		void DisplayUser (object sender, EventArgs e)
		{
			// Only a concrete Tweet carries User, so taps on other ITweet types do nothing.
			var t = (_curTweet as Tweet);
			if (t != null) {
				// open the url
				UIManager.OpenUrl("http://www.twitter.com/" + t.User.ScreenName);
			}
		}

		public override void OnDestroyView ()
		{
			// The handlers are removed before the base teardown releases the views.
			UnwireCustomEvents ();		
			base.OnDestroyView ();
		}

		void WireCustomEvents ()
		{
			ivReply.Click += HandleReplyClicked;
			ivRetweet.Click += HandleRetweetClicked;
			ivShare.Click += HandleShareClicked;
		}
		void UnwireCustomEvents ()
		{
			// Each guard skips a view that is already disposed, so unwiring never touches a
			// released Java object.
			if (!ivReply.IsDisposed ()) {
				ivReply.Click -= HandleReplyClicked;
			}
			if (!ivRetweet.IsDisposed ()) {
				ivRetweet.Click -= HandleRetweetClicked;
			}
			if (!ivShare.IsDisposed ()) {
				ivShare.Click -= HandleShareClicked;
			}
		}
		void ShareTwitter (string message)
		{
			// Sends plain text to any app that accepts ACTION_SEND; reply and retweet both use it.
			var shareIntent = new Intent (Intent.ActionSend);
			shareIntent.SetType ("text/plain");
			shareIntent.PutExtra (Intent.ExtraText, message);
			StartActivity (shareIntent);
		}

		void BindData ()
		{
			if (_curTweet == null || this.IsDisposed ())
				return;

			var t = (_curTweet as Tweet);
			if (t != null) {
				ivImage.ImageUrl = t.User.ProfileImageUrl;
				tvScreenname.SetText (t.User.Name, TextView.BufferType.Normal);
				tvUsername.SetText ("@" + t.User.ScreenName, TextView.BufferType.Normal);

				// The Spannable buffer together with LinkMovementMethod makes the HTML links in
				// the text tappable.
				tvContent.SetText (FormatTweetText (t), TextView.BufferType.Spannable);
				tvContent.MovementMethod = LinkMovementMethod.Instance;

				tvDate.SetText (t.TimeStamp.ParseTwitterDate (), TextView.BufferType.Normal);

				ShowMediaEntities(t);
			}
		}
		/// <summary>
		/// Writes the display URLs back into tweet.Text before converting it, so share and retweet
		/// later send the replaced text too; the result is then parsed, its HTML entities decoded
		/// and the whole rendered as HTML.
		/// </summary>
		static ISpanned FormatTweetText(Tweet tweet)
		{
			// photos use a shortened code(tco) inside the text, we replace these with the display url
			var photos = tweet.Photos;
			if(photos != null)
			{
				foreach (var item in photos) {
					tweet.Text = tweet.Text.Replace(item.URL, item.DisplayUrl);
				}
			}

			return Html.FromHtml(HttpUtility.HtmlDecode(tweet.Text.ParseTweet()));
		}
		void ShowMediaEntities(Tweet tweet)
		{			
			// Old media is removed first, so rebinding for another tweet does not stack views in
			// the pager area.
			CleanMedia();
			if (tweet.ExtendedEntities != null && tweet.ExtendedEntities.media != null && tweet.ExtendedEntities.media.Count > 0) 
			{
				// A video takes precedence: only the first video is shown, and photos are shown
				// only when there is no video.
				var videos = tweet.Videos; // get videos first
				var photos = tweet.Photos;

				if(videos != null && videos.Count > 0) {
					var firstVideo = videos.FirstOrDefault();
					var web = new DWWebView (Context);
					web.LoadHtml (GetVideo(firstVideo), false);
					linPager.AddView (web);

				} else if(photos != null && photos.Count > 0) {
					// Example: a single photo gets one full-width column, while three photos get
					// two columns and so fill two rows.
					var columns = photos.Count == 1 ? 1 : 2;
					var photosGrid = new AdvancedGridView (Context);
					photosGrid.MatchParent ();
					photosGrid.SetNumColumns (columns);
					photosGrid.Adapter = new ObjectAdapter<ExtendedMediaEntity> (photos, CreatePhoto, BindPhoto) 
					{ 
						Columns = columns, 
						Container = photosGrid 
					};
					photosGrid.SetHorizontalSpacing (5.Dip());
					photosGrid.SetVerticalSpacing (5.Dip());
					linPager.AddView (photosGrid);
				}	
			}
		}
		void CleanMedia()
		{
			// Nothing is done once the pager area has been destroyed, for example when Dispose
			// runs after the view is gone.
			if (linPager.IsDestroyed())
				return;
			linPager.NotDestroyed(p =>
			{
				p.ForEachChild(c => 
					{
						(c as AbsListView).NotDestroyed(l=>
						{
							l.Adapter.NotNull (a => a.Dispose ());
						});
						c.Destroy();
					});
			});
		}
		/// <summary>
		/// Builds one photo cell for the grid adapter; tapping it opens a SinglePhotoView child
		/// with the image URL, and that child is removed from the item's children when the activity
		/// returns.
		/// </summary>
		View CreatePhoto(int position)
		{
			var img = new DWImageView (Context);
			img.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
			// hook click
			var OnClick = new EventHandler((s,e)=>
			{
				var item = ApplicationItem;
				if(item != null)
				{
					var child = item.CreateChild (string.Empty, typeof(SinglePhotoView));
					child["imageUrl"] = img.ImageUrl;
                    
					UIManager.StartActivity (child, _=> 
					{
						item.Children.Remove (child);
					});
				}
			});	
			// Removing the click handler on dispose drops the view's reference to the closure,
			// which captures this page.
			img.OnDispose += () =>
			{
				img.Click -= OnClick;
			};
			// AutoAdjustHeight changes the cell height once the image is measured, so the parent
			// is asked to lay out again.
			img.OnMeasured += (s, a) =>
			{
				img.GetParent().NotDestroyed(p=>
				{
					p.RequestLayout ();
				});						
			};
			img.Click += OnClick;
			var grid = linPager.NotDestroyed(l=>
				l.FindViewOfType<AbsListView>()
						);
			if (!grid.IsDestroyed ()) {
				// With at most two photos, which fit in one row, the grid grows to the tallest
				// measured image; with more, it takes the parent's height.
				if (grid.Adapter.Count <= 2) {
					img.OnMeasured += (s, a) =>
					{
						linPager.NotDestroyed(l=>grid.NotDestroyed(g=>
						{
							// Math.Max lets the height only grow: images measured at 200 and then
							// 150 leave the grid at 200.
							g.SetHeight(Math.Max(g.Height, img.MeasuredHeight));
						}));						
					};
				} 
				else
				{
					// aspect ratio is not fixed so images may be too big to fit => grid takes the parent's height
					grid.MatchParentHeight ();
				}
			}
			return img;
		}
		void BindPhoto(int position, View view, ExtendedMediaEntity entity)
		{
			// only medium = 600x600 or smaller is worth download
			// may cause out of memory when images are made bigger than texture max size
			(view as DWImageView).ImageUrl = entity.MediaUrl + ":medium";
		}
		/// <summary>
		/// Builds the HTML for the web view: links containing "youtu" become an iframe embed sized
		/// 280 by 150 through Ios(), and other videos become an HTML5 video with the media URL as
		/// poster. It returns an empty string for a null entity or when no video id can be read
		/// from the link.
		/// </summary>
		string GetVideo(ExtendedMediaEntity entity)
		{
			if(entity == null)
				return string.Empty;
			var url = entity.ExpandedUrl;
			if(!string.IsNullOrEmpty(url) && url.Contains("youtu"))
			{
				var videoId = string.Empty;
				if(SharedUtil.GetVideoIDFromYoutubeUrl(url, out videoId))
				{
					return @"<html><head><style type=""text/css"">body {background-color: transparent; color: white; }</style> </head><body style=""margin:0""><iframe scrolling=""no"" frameborder=""0"" height=""{hh}"" width=""{ww}"" src=""http://www.youtube.com/embed/{videoid}?showinfo=0""></iframe></body></html>".Replace("{videoid}", videoId).Replace("{hh}", 150.Ios ().ToString ()).Replace("{ww}", 280.Ios ().ToString ());
				}						
			}
			else
			{
				var sources = string.Empty;
				// Each variant becomes its own source element, and the HTML5 player uses the first
				// one it can play.
				foreach (var item in entity.VideoInfo.Variants) {
					sources += string.Format("<source src=\"{0}\" type=\"{1}\">", item.Url, item.ContentType);
				}
				return string.Format("<video width=\"{0}\" height=\"{1}\" poster=\"{2}\" controls>{3}</video>", 300.Ios (), 250.Ios (), entity.MediaUrl, sources);
			}

			return string.Empty;        
		}
		void HandleShareClicked (object sender, EventArgs e)
		{
			// These are localized templates; when the current item is not a Tweet they are sent
			// with their placeholders unfilled.
			var title = L.S["Tweet from {0}"];
			var body = L.S["{0}\n\n{1}"];

			var tweet = CurrentItem as Tweet;
			if(tweet != null)
			{
				title = string.Format (title, tweet.User.ScreenName);
				// The quoted characters keep the separators literal, giving year-month-day
				// followed by the 24-hour time with seconds.
				body = string.Format (body, tweet.Text, tweet.TimeStamp.ToString ("yyyy'-'MM'-'dd HH':'mm':'ss"));
			}
			var intent = IntentHelper.CreateShareIntent (string.Format ("{0}\n{1}", title, body),
				L.S ["Share Tweet"]);
			// No activity is started when the helper returns no intent.
			if (intent != null) {
				StartActivity(intent);
			}
		}
		void HandleRetweetClicked (object sender, EventArgs e)
		{
			var tweet = CurrentItem as Tweet;
			if (tweet != null) {
				// Retweet sends "RT @name" followed by the text, and reply sends only the mention.
				ShareTwitter ("RT @" + tweet.User.ScreenName + " " + tweet.Text);
			}
		}
		void HandleReplyClicked (object sender, EventArgs e)
		{
			var tweet = CurrentItem as Tweet;
			if (tweet != null) {
				ShareTwitter ("@" + tweet.User.ScreenName);

			}
		}
        
       
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				// Dispose removes the profile tap handler, if the view still exists, and tears
				// down the media views.
				linTop.NotDisposed (v => v.Click -= DisplayUser);
				CleanMedia ();
			}
			base.Dispose (disposing);
		}
		public override void ApplyTheme ()
		{
			base.ApplyTheme ();
            
			if (ApplicationItem == null)
				return;
			// A default Style is used when the item has none, so the theme calls below always get
			// colors.
			var style = ApplicationItem.Style ?? new Style(null);

			tvScreenname.NotDestroyed (v =>
				{
					v.SetTextColor (style.TitleColor);
				});

			tvUsername.NotDestroyed (v =>
				{
					v.SetTextColor (style.SubTitleColor);
				});
			tvContent.NotDestroyed (v => 
				{
					v.SetTextColor (style.BodyColor);
				});
			tvContent.NotDestroyed (v => 
				{
					v.SetLinkTextColor (style.LinkColor);
				});
			tvDate.NotDestroyed (v => 
				{
					v.SetTextColor (style.SubscriptColor);
				});
			// TOP
			linTop.NotDestroyed (v =>
				{
					// RoundRectShape takes an x and y radius for each corner, in the order
					// top-left, top-right, bottom-right and bottom-left. Here only the top corners
					// are rounded, the middle area is square and the bottom area rounds only its
					// bottom corners, so the three stacked areas form one card.
					v.SetBackgroundDrawable (new CustomDrawable (style, new float[8]{12f, 12f, 12f, 12f, 0f, 0f, 0f, 0f}));
				});
			// MIDDLE
			linMiddle.NotDestroyed (v =>
				{
					v.SetBackgroundDrawable (new CustomDrawable (style, new float[8]{ 0, 0, 0, 0, 0, 0, 0, 0 }));
				});
			// BOTTOM
			linBottom.NotDestroyed (v =>
				{
					v.SetBackgroundDrawable (new CustomDrawable (style, new float[8]{ 0, 0, 0, 0, 12f, 12f, 12f, 12f }));
				});
		}

		#region IAMNextPrevious implementation

		public System.Collections.IList CurrentCollection
		{

			get { return _tweets; }

		}

		public object CurrentItem
		{

			// Falls back to the "Tweet" argument when the field has not been set yet.
			get { return _curTweet ?? ApplicationItem.GetArgument<ITweet> ("Tweet", null); }

		}

		public ApplicationItem MakeSiblingApplicationItem(object newCurrentItem)
		{
			// The sibling carries only "Tweet", which UpdateFromApplicationItem reads when paging
			// moves to it.
			var newItem = ApplicationItem.CreateSibling ();
			newItem.Arguments ["Tweet"] = newCurrentItem;
			return newItem;

		}


		public void UpdateFromApplicationItem(ApplicationItem newItem)
		{
			// A null item is ignored; otherwise the page switches to the new item and rebinds,
			// while _tweets stays the same for further paging.
			if (newItem != null) {
				ApplicationItem = newItem;
				_curTweet = newItem.GetArgument<ITweet> ("Tweet", null);
				BindData ();
			} 
		}


		#endregion

		}

}
