/*
 * Shows a single tweet held in the application state: the author's avatar, names, formatted text
 * and relative time, plus a media area that holds either an embedded page for the first video or a
 * grid of photos. OnCreate reads the item and a paging list from the state's arguments.
 * OnViewCreated then wires the click handlers, tints the icons and calls SetItem. OnDestroyView,
 * Dispose and RemovePhotos undo that wiring and release the media views. GetApplicationState and
 * BindApplicationState let a caller clone the state for another item and rebind this view to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Components.Views;

namespace A
{
	[ViewContainer(2131427447)]
	[Layout(2130903166)]
	internal sealed partial class ViewModelTweet : ViewModel<object>, IListDataView, IApplicationStateView
	{
		/// <summary>
		/// Itembelirtmek icin kullanılıyor
		/// </summary>
		private object _item;
		/// <summary>
		/// Pagination icin liste tutuyor
		/// </summary>
		private List<object> _items;

		/// <summary>
		/// Parameterless constructor; _item and _items stay null until OnCreate or
		/// BindApplicationState fills them.
		/// </summary>
		public ViewModelTweet ()
		{
		}

		/// <summary>
		/// Constructor used when the runtime wraps an existing Java peer; the handle and ownership
		/// go straight to the base.
		/// </summary>
		public ViewModelTweet (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Header row. It is also the tap target that opens the author's profile, and ApplyTheme
		/// gives it top-rounded corners.
		/// </summary>
		[InjectView (2131427736)]
		protected LinearLayout linTop { get; set; }

		[InjectView (2131427740)]
		protected LinearLayout linMiddle { get; set; }

		[InjectView (2131427743)]
		protected LinearLayout linBottom { get; set; }

		/// <summary>
		/// Media container: LoadExtendedEntities clears it and adds one web view or one grid, and
		/// View1 searches it for that grid.
		/// </summary>
		[InjectView (2131427742)]
		protected LinearLayout linPager { get; set; }

		[InjectView (2131427606)]
		protected DWImageView ivImage { get; set; }

		[InjectView (2131427744)]
		protected DWImageView ivReply { get; set; }

		[InjectView (2131427745)]
		protected DWImageView ivRetweet { get; set; }

		[InjectView (2131427746)]
		protected DWImageView ivShare { get; set; }

		[InjectView (2131427738)]
		protected TextView tvScreenname { get; set; }

		[InjectView (2131427739)]
		protected TextView tvUsername { get; set; }

		[InjectView (2131427741)]
		protected TextView tvContent { get; set; }

		[InjectView (2131427693)]
		protected TextView tvDate { get; set; }

		/// <summary>
		/// With no state attached both fields stay null, so SetItem later returns without drawing
		/// anything.
		/// </summary>
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			//IF APP ITEM IS NULL WE ARE EXISTING
			if (ApplicationItem == null)
				return;

			//GETTING PARAMETERS FROM OUR APPSTATE
			_item = ApplicationItem.GetArgument<object> (Tags.SpecificKey, null);
			_items = ApplicationItem.GetArgument<List<object>> (Tags.ListKey, null);

		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			// This handler is not part of _Init, so _Deinit leaves it attached; it is detached in
			// Dispose instead.
			linTop.Click += P_UIFormatter_Click;
			// _Init subscribes the button handlers once per OnViewCreated. _Deinit in OnDestroyView
			// removes them, so both must stay paired.
			lock (_sync) {
				_Init ();
			}
			// The icon tint comes from the state's style; without a state the three icons keep
			// their default color.
			if (ApplicationItem != null) {
				ivReply.IconColor = ApplicationItem.Style.IconColor;
				ivRetweet.IconColor = ApplicationItem.Style.IconColor;
				ivShare.IconColor = ApplicationItem.Style.IconColor;
			}
			SetItem ();
		}

		/// <summary>
		/// Reads the field _item rather than DataItem, so it does nothing for non-Tweet items or
		/// before an item is set; the route opened is "@" plus the screen name.
		/// </summary>
		private void P_UIFormatter_Click (object sender, EventArgs e)
		{
			var tweet = _item as Tweet;
			if (tweet != null)
				Navigator.Open ("@" + tweet.User.ScreenName, null, true, true, true, false, false, true, null, false);
		}

		public override void OnDestroyView ()
		{
			_Deinit ();
			base.OnDestroyView ();
		}

		#region INIT-DEINIT

		private void _Init ()
		{
			ivReply.Click += P_ReplyAction_Click;
			ivRetweet.Click += P_RetweetAction_Click;
			ivShare.Click += P_ShareAction_Click;
		}

		/// <summary>
		/// Each detach is skipped when that view reports itself destroyed, so a torn-down view is
		/// not touched.
		/// </summary>
		private void _Deinit ()
		{
			if (!ivReply.IsDestroyed ())
				ivReply.Click -= P_ReplyAction_Click;

			if (!ivRetweet.IsDestroyed ())
				ivRetweet.Click -= P_RetweetAction_Click;

			if (!ivShare.IsDestroyed ())
				ivShare.Click -= P_ShareAction_Click;
		}
		#endregion

		#region Twitter Functions
		/// <summary>
		/// Starts an ActionView intent typed text/html that carries the text in ExtraText; if no
		/// activity handles it, ActivityNotFoundException is swallowed and the tap has no effect.
		/// </summary>
		private void ShareOnTwitter (string url)
		{
			// Create the Intent object.
			var browserIntent = new Intent (Intent.ActionView);

			// Set the MIME type for the data to be a Web file.
			var mimeIntent = browserIntent.SetType ("text/html");

			// Add the URL as an Intent extra to the Intent object.
			var intentExtra = browserIntent.PutExtra (Intent.ExtraText, url);

			// Transfer the Intent object to the operating system.
			try {
				StartActivity (browserIntent);
			} catch (ActivityNotFoundException) {
			}
		}
		#endregion

		#region UI Components

		/// <summary>
		/// Returns early when there is no item or this view model is destroyed. The Spannable
		/// buffer and LinkMovementMethod let the links built by FormatText respond to taps.
		/// </summary>
		private void SetItem ()
		{
			if (_item == null || this.IsDestroyed ())
				return;
			var tweet = _item as Tweet;

			if (tweet != null) {
				ivImage.ImageUrl = tweet.User.ProfileImageUrl;
				tvScreenname.SetText (tweet.User.Name, TextView.BufferType.Normal);
				tvUsername.SetText ("@" + tweet.User.ScreenName, TextView.BufferType.Normal);
				tvContent.SetText (FormatText (tweet), TextView.BufferType.Spannable);
				tvContent.MovementMethod = LinkMovementMethod.Instance;
				tvDate.SetText (tweet.TimeStamp.HowLongAgo (), TextView.BufferType.Normal);
				LoadExtendedEntities (tweet);
			}
		}

		/// <summary>
		/// Changes tweet.Text in place, swapping each photo's URL for its display URL, so a second
		/// call on the same tweet finds nothing left to replace. The text is then decoded with
		/// HtmlDecode before Html.FromHtml parses it.
		/// </summary>
		private static ISpanned FormatText (Tweet tweet)
		{
			if (tweet.Photos != null) {
				foreach (var photo in tweet.Photos) {
					tweet.Text = tweet.Text.Replace (photo.URL, photo.DisplayUrl);
				}
			}

			return Html.FromHtml (System.Web.HttpUtility.HtmlDecode (tweet.Text.BeautifyWithSpan ()));
		}

		//Load Photos And Video
		private void LoadExtendedEntities (Tweet tweet)
		{
			// Clears earlier media first, so rebinding to another tweet does not stack grids or
			// web views.
			RemovePhotos ();
			if (tweet.ExtendedEntities != null) {
				if (tweet.ExtendedEntities.media != null) {
					if (tweet.ExtendedEntities.media.Count > 0) {

						List<ExtendedMediaEntity> videos = tweet.Videos;
						List<ExtendedMediaEntity> photos = tweet.Photos;

						if (videos != null) {
							if (videos.Count > 0) {
								// Only the first video is shown, and the return skips photos, so a
								// tweet with both shows only the video.
								var video = videos.FirstOrDefault ();
								var _WebView = new DWWebView (ViewContext);
								_WebView.SetData (FormatWebUrl (video), false);
								linPager.AddView (_WebView);
								return;
							}
						}

						if (photos != null) {
							if (photos.Count > 0) {

								// One photo gets one column and more get two; for example, three
								// photos fill a two-column grid with two rows.
								int columnNumber = (photos.Count == 1 ? 1 : 2);

								var profileGrid = new AdvancedGridView (ViewContext);
								profileGrid.SetExpanded (true, true);
								profileGrid.SetNumColumns (columnNumber);

								// View1 creates each cell and BindImages sets its URL; the adapter
								// is also given the column count and the grid it serves.
								var grid = new GridList<ExtendedMediaEntity> (photos, View1, BindImages) { 
									Columns = columnNumber,
									GridView = profileGrid,
								};

								profileGrid.Adapter = grid;
								profileGrid.SetHorizontalSpacing (5.Dip (null));
								profileGrid.SetVerticalSpacing (5.Dip (null));

								linPager.AddView (profileGrid);
							}
						}
					}
				}
			}
		}

		#region Image Functions

		private void RemovePhotos ()
		{
			// Nothing is left to release once the container is destroyed.
			if (linPager.IsViewDestroyed ()) {
				return;
			}
			// A child that is not an AbsListView becomes null in the cast and is still handed to
			// NotDestroyed; every child, web view or grid, then gets Release.
			linPager.NotDestroyed (_linPager => {
				_linPager.ForEachChild (child => {
					(child as AbsListView).NotDestroyed (ReleaseListView);
					child.Release ();
				});
			});
		}

		/// <summary>
		/// A direct cast, so an adapter that does not implement IDisposable throws
		/// InvalidCastException here.
		/// </summary>
		private static void DisposeAdapter (IListAdapter adapter)
		{
			((IDisposable)adapter).Dispose ();
		}

		/// <summary>
		/// Builds one photo cell and does not use position. A tap creates a ViewModelPhoto child
		/// state carrying the cell's current URL, and the callback given to Navigator.Open removes
		/// that child from Children.
		/// </summary>
		private View View1 (int position)
		{
			AbsListView myImages = null;

			DWImageView imageView = null;
			// The handler captures the imageView variable, which is assigned below before any
			// click can fire.
			EventHandler MetinImageview_Click = (sender, e) => {
				var fragmentData = ApplicationItem;
				if (fragmentData == null)
				{
					return;
				}

				var args = fragmentData.CreateChild (string.Empty, typeof (ViewModelPhoto), new KeyValuePair<string, string>[0]);
				args["url"] = imageView.ImageUrl;
				Navigator.Open (args, x => fragmentData.Children.Remove (args));
			};

			imageView = new DWImageView (ViewContext) {
				ImageScaleType = DWImageView.ScaleType.FitCenter,
			};

			imageView.Click += MetinImageview_Click;
			// Detaching on dispose keeps the click handler from outliving the image view.
			imageView.OnDispose += () => imageView.Click -= MetinImageview_Click;
			// Once a bitmap loads, the parent is asked to lay out again, because the cell's size
			// now depends on the image.
			imageView.BitmapLoaded += (sender, args) => imageView.GetParent ().NotDestroyed (_parent => _parent.RequestLayout ());

			myImages = linPager.NotDestroyed (_linPager => FindGridView (_linPager));
			if (!myImages.IsViewDestroyed ()) {
				// With at most two photos, each loaded image raises the grid's measured height to
				// the larger of its Height and that image's MeasuredHeight; for example, a Height
				// of 0 and images of 180 then 240 end at 240. Larger grids switch to wrap content
				// instead.
				if (myImages.Adapter.Count <= 2) {
					EventHandler<DWImageView.WeAreDone> listener = (sender, args) => {
						linPager.NotDestroyed (_LinPager => 
							myImages.NotDestroyed (n => n.SetMeasuredHeight (Math.Max (n.Height, imageView.MeasuredHeight)))
						);
					};
					imageView.BitmapLoaded += listener;
				} else {
					myImages.SetWrapContent ();
				}
			}
			return imageView;
		}

		private void BindImages (int position, View view, ExtendedMediaEntity item)
		{
			var imageView = (view as DWImageView);
			// Requests the ":small" form of the media URL for grid cells.
			imageView.ImageUrl = item.MediaUrl + ":small";
		}

		/// <summary>
		/// Returns an empty string for a null item. A URL containing "youtube" with an extractable
		/// id fills the template's code, width and height placeholders; without an id the result is
		/// empty and no video tag is built.
		/// </summary>
		private string FormatWebUrl (ExtendedMediaEntity item)
		{
			if (item == null) {
				return string.Empty;
			}
			string providerUrl = item.ExpandedUrl;
			if (!string.IsNullOrEmpty (providerUrl)) {
				if (providerUrl.Contains ("youtube")) {
					string youtubeCode = string.Empty;
					if (Functions.TryGetYoutubeId (providerUrl, out youtubeCode)) {
						var url = FormatTemplate.youtubeEmbedTemplate;
						url = url.Replace ("####CODE####", youtubeCode);
						url = url.Replace ("####WIDTH####", 150.Ios ().ToString ());
						url = url.Replace ("####HEIGTH####", 280.Ios ().ToString ());
						return url;
					}
					return string.Empty;
				}
			}
			// One source tag is added per variant in list order, with the URL and type
			// attribute-encoded; MediaUrl becomes the poster.
			string videoInfoTags = string.Empty;
			foreach (VideoVariant tag in item.VideoInfo.Variants) {
				videoInfoTags += string.Format ("<source src=\"{0}\" type=\"{1}\">",
				                                System.Web.HttpUtility.HtmlAttributeEncode (tag.Url),
				                                System.Web.HttpUtility.HtmlAttributeEncode (tag.ContentType));
			}
			var all = string.Format ("<video style=\"display: block; margin: 0 auto;\" preload=\"auto\" width=\"{0}\" height=\"{1}\" poster=\"{2}\" webkit-playsinline autobuffer autoplay loop muted>" +
			                         "{3}</video>", 300.Ios (), 250.Ios (), System.Web.HttpUtility.HtmlAttributeEncode (item.MediaUrl), videoInfoTags);
				return all;
		}
		#endregion

		#region Button Onclicks

		/// <summary>
		/// The title template gets the screen name as {0}, and the body gets the text as {0} and
		/// the time in short "g" format as {1}; without a Tweet both templates go out unformatted,
		/// and a null intent starts nothing.
		/// </summary>
		private void P_ShareAction_Click (object sender, EventArgs e)
		{
			var commentText = Texts.Current [ResourceKeys.Share];
			var commentDescription = Texts.Current [ResourceKeys.CommentShare];

			var tweet = DataItem as Tweet;
			if (tweet != null) {
				commentText = string.Format (commentText, tweet.User.ScreenName);
				commentDescription = string.Format (commentDescription, tweet.Text, tweet.TimeStamp.ToString ("g"));
			}
			var intent = IntentFactory.OpenShareActionWith (string.Format ("{0}\n\n{1}", commentText, commentDescription), 
				                           Texts.Current [ResourceKeys.SharedVia]);

			if(intent != null)
				StartActivity (intent);
		}

		private void P_RetweetAction_Click (object sender, EventArgs e)
		{
			var tweet = DataItem as Tweet;
			if (tweet != null) {
				ShareOnTwitter (string.Format ("RT @{0} {1}", tweet.User.ScreenName, tweet.Text));
			}
		}

		private void P_ReplyAction_Click (object sender, EventArgs e)
		{
			var tweet = DataItem as Tweet;
			if (tweet != null) {
				ShareOnTwitter ("@" + tweet.User.ScreenName);
			}
		}

		#endregion

		#endregion
		/// <summary>
		/// Only managed disposal detaches the header click and releases the media children before
		/// the base runs.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				linTop.NotDisposed (_linTop => _linTop.Click -= P_UIFormatter_Click);
			 	RemovePhotos ();
			}
			base.Dispose (disposing);
		}

		public override void ApplyTheme ()
		{
			base.ApplyTheme ();
			if (ApplicationItem == null)
				return;
			// Falls back to a Style built from a null state when the state has none.
			var style = ApplicationItem.Style ?? new Style ((ApplicationState)null);
			tvScreenname.NotDestroyed (_tvScreenname => _tvScreenname.SetTextColor (style.TitleColor));
			tvUsername.NotDestroyed (_tvUsername => _tvUsername.SetTextColor (style.SubTitleColor));
			tvContent.NotDestroyed (_tvContent => _tvContent.SetTextColor (style.BodyColor));
			tvContent.NotDestroyed (_tvContent => _tvContent.SetLinkTextColor (style.LinkColor));
			tvDate.NotDestroyed (_tvDate => _tvDate.SetTextColor (style.SubscriptColor));
			// RoundRectShape takes x,y radius pairs for the top-left, top-right, bottom-right and
			// bottom-left corners. The top row rounds only its top corners, the middle none and
			// the bottom only its bottom corners, so the three rows form one card.
			linTop.NotDestroyed (_linTop => _linTop.SetBackgroundDrawable (new ShapeDrawable_ (style, new float [] { 12, 12, 12, 12, 0, 0, 0, 0 })));
			linMiddle.NotDestroyed (_linMiddle => _linMiddle.SetBackgroundDrawable (new ShapeDrawable_ (style, new float [8])));
			linBottom.NotDestroyed (_linBottom => _linBottom.SetBackgroundDrawable (new ShapeDrawable_ (style, new float [] { 0, 0, 0, 0, 12, 12, 12, 12 })));
		}

		/// <summary>
		/// Draws the rounded shape twice, first filled with the card background color and then
		/// stroked 2 wide in the border color passed through WithAlpha with 0.2; the paint handed
		/// to OnDraw is ignored.
		/// </summary>
		private sealed class ShapeDrawable_ : ShapeDrawable
		{
			public ShapeDrawable_(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}
			Paint _paint;
			Paint _borderPaint;
			private const int BORDER_WIDTH = 2;
			public ShapeDrawable_ (Style _style, float[] corners) : base (new RoundRectShape (corners, null, null))
			{
				_paint = new Paint (this.Paint);
				//Color
				_paint.Color = _style.Get("card.backgroundcolor", Color.Transparent);

				_borderPaint = new Paint (this.Paint);
				_borderPaint.SetStyle (Paint.Style.Stroke);
				_borderPaint.StrokeWidth = BORDER_WIDTH;
				//Color
				_borderPaint.Color = ColorFunctions.WithAlpha (_style.Get("card.bordercolor", Color.Transparent), 0.2f);
			}
			protected override void OnDraw (Shape shape, Canvas canvas, Paint paint)
			{
				shape.Draw (canvas, _paint);
				shape.Draw (canvas, _borderPaint);
			}
		}

		/// <summary>
		/// The paging list read in OnCreate, or null when none was given.
		/// </summary>
		public IList DataSource { get { return _items; } }

		/// <summary>
		/// Falls back to the state's argument while _item is unset.
		/// </summary>
		public object DataItem {
			get {
				var item = _item;
				if (item == null)
					item = ApplicationItem.GetArgument<object> (Tags.SpecificKey, null);
				return item;
			}
		}

		/// <summary>
		/// Clones the current state and stores the given item under the item key on the clone.
		/// </summary>
		public ApplicationState GetApplicationState (object item)
		{
			var currentApplicationItem = ApplicationItem.Clone ();
			currentApplicationItem.Arguments[Tags.SpecificKey] = item;
			return currentApplicationItem;
		}

		/// <summary>
		/// A null state is ignored. Otherwise the state is adopted, the item re-read and the view
		/// redrawn; icon colors and the theme are not reapplied here.
		/// </summary>
		public void BindApplicationState (ApplicationState state)
		{
			if (state != null) {
				ApplicationItem = state;
				_item = state.GetArgument<object> (Tags.SpecificKey, null);
				this.SetItem ();
			}
		}
	}
}
