/*
 * Shows one feed item as a tweet card. OnCreate pulls the item and the item list from the page
 * item's arguments. OnViewCreated wires the click handlers and icon colors, then LoadTweet fills
 * the header, the linkified text, the date, and either a video web view or a photo grid in
 * linPager. ApplyTheme sets the text colors and the three panel backgrounds that make up the card.
 * ShowDetail swaps in a new page item and reloads the same views, so LoadMedia clears linPager
 * before adding media; handlers added on view creation are removed in OnDestroyView and Dispose.
 */
using Android.Support.V4.App;
using Pelvedor.Widgets.Photos;
namespace Pelvedor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;

    using global::Android.App;
    using global::Android.Content;
    using global::Android.Graphics;
    using global::Android.Graphics.Drawables;
    using global::Android.Net;
    using global::Android.OS;
    using global::Android.Runtime;
    using global::Android.Text;
    using global::Android.Text.Method;
    using global::Android.Views;
    using global::Android.Widget;

    using Pelvedor.Components.Views;

    [RootView(2131493001)]
    [Fragment(Resource.Layout.fragment_view_tweet)]
    internal sealed class TweetFragment : BasePageFragment<FeedItem>, IListFragment, IDetailFragment
    {
        /// <summary>
        /// Tweet being shown. It is set from the "item" argument in OnCreate and replaced by
        /// ShowDetail, and it stays null when there is no page item, which makes LoadTweet return
        /// without changes.
        /// </summary>
        private FeedItem item;
        /// <summary>
        /// Feed items from the "items" argument, exposed through Items; this class only stores
        /// them.
        /// </summary>
        private List<FeedItem> items;

        public TweetFragment()
        {
        }

        public TweetFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [XmlLayout(Resource.Id.linTop)]
        protected LinearLayout linTop { get; set; }

        [XmlLayout(Resource.Id.linMiddle)]
        protected LinearLayout linMiddle { get; set; }

        [XmlLayout(Resource.Id.linBottom)]
        protected LinearLayout linBottom { get; set; }

        [XmlLayout(Resource.Id.linPager)]
        protected LinearLayout linPager { get; set; }

        [XmlLayout(Resource.Id.ivImage)]
        protected DWImageView ivImage { get; set; }

        [XmlLayout(Resource.Id.ivReply)]
        protected DWImageView ivReply { get; set; }

        [XmlLayout(Resource.Id.ivRetweet)]
        protected DWImageView ivRetweet { get; set; }

        [XmlLayout(Resource.Id.ivShare)]
        protected DWImageView ivShare { get; set; }

        [XmlLayout(Resource.Id.tvScreenname)]
        protected TextView tvScreenname { get; set; }

        [XmlLayout(Resource.Id.tvUsername)]
        protected TextView tvUsername { get; set; }

        [XmlLayout(Resource.Id.tvContent)]
        protected TextView tvContent { get; set; }

        [XmlLayout(Resource.Id.tvDate)]
        protected TextView tvDate { get; set; }

        public IList Items
        {
            get { return this.items; }
        }

        public object CurrentItem
        {
            // Prefers the field, so after ShowDetail it reflects the new tweet; otherwise it reads
            // the "item" argument of the current page item.
            get { return this.item ?? this.ApplicationItem.Get<FeedItem>("item", null); }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without a page item both fields stay null, and LoadTweet later returns without
            // touching the views.
            if (ApplicationItem == null)
            {
                return;
            }

            item = ApplicationItem.Get<FeedItem>("item", null);
            items = ApplicationItem.Get<List<FeedItem>>("items", null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            this.linTop.Click += this.OpenLink;
            // A missing page style falls back to a Style built from null, so the icon colors below
            // still get values.
            var style = this.ApplicationItem.Style ?? new Style(null);
            this.ivReply.Color = style.IconColor;
            this.ivRetweet.Color = style.IconColor;
            this.ivShare.Color = style.IconColor;
            lock (this.thread)
            {
                // Click handlers for the three action icons; OnDestroyView removes them again.
                this.RegisterEvents();
            }
            // Runs last, after the handlers and colors are set, and fills the views from the
            // current item.
            this.LoadTweet();
        }

        private void OpenLink(object sender, EventArgs e)
        {
            // Only tweets carry a user, so a tap on the header panel does nothing for other feed
            // items; for a tweet it opens the author's profile by screen name.
            if (item is Tweet tweet)
            {
                Navigation.Open("https://twitter.com/" + tweet.User.ScreenName, null, true, true, true, false, false, true, null, false);
            }
        }

        public override void OnDestroyView()
        {
            // Handlers come off before the base tears the view down, while the icon views can
            // still be checked.
            this.UnregisterEvents();
            base.OnDestroyView();
        }

        /// <summary>
        /// Background for one card panel: a rounded rectangle filled with the style's
        /// BackgroundColor and outlined with its LineColor after ColorHelper.WithAlpha with 0.2.
        /// The radii follow RoundRectShape's eight values, x and y for the top-left, top-right,
        /// bottom-right and bottom-left corners.
        /// </summary>
        private sealed class BorderDrawable : ShapeDrawable
        {
            private Paint fillPaint;

            private Paint strokePaint;

            /// <summary>
            /// Outline width in pixels, shared by all instances.
            /// </summary>
            private static int strokeWidth = 2;

            public BorderDrawable(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public BorderDrawable(Style style, float[] radii) : base(new global::Android.Graphics.Drawables.Shapes.RoundRectShape(radii, null, null))
            {
                // Both paints start as copies of the drawable's own paint and keep its settings
                // before their color and style are changed.
                this.fillPaint = new Paint(this.Paint);
                this.fillPaint.Color = style.GetColor("BackgroundColor", global::Android.Graphics.Color.Transparent);
                this.strokePaint = new Paint(this.Paint);
                this.strokePaint.SetStyle(global::Android.Graphics.Paint.Style.Stroke);
                this.strokePaint.StrokeWidth = strokeWidth;
                this.strokePaint.Color = ColorHelper.WithAlpha(style.GetColor("LineColor", global::Android.Graphics.Color.Transparent), 0.2f);
            }

            protected override void OnDraw(global::Android.Graphics.Drawables.Shapes.Shape shape, global::Android.Graphics.Canvas canvas, global::Android.Graphics.Paint paint)
            {
                // Fill first, then stroke, so the outline sits on top of the background; the paint
                // argument is not used.
                shape.Draw(canvas, fillPaint);
                shape.Draw(canvas, strokePaint);
            }
        }

        private void RegisterEvents()
        {
            this.ivReply.Click += this.ivReply_Click;
            this.ivRetweet.Click += this.ivRetweet_Click;
            this.ivShare.Click += this.ivShare_Click;
        }

        private void UnregisterEvents()
        {
            // Each icon is checked on its own, so a destroyed view is skipped without blocking the
            // others.
            if (!this.ivReply.IsDestroyed())
            {
                this.ivReply.Click -= this.ivReply_Click;
            }

            if (!this.ivRetweet.IsDestroyed())
            {
                this.ivRetweet.Click -= this.ivRetweet_Click;
            }

            if (!this.ivShare.IsDestroyed())
            {
                this.ivShare.Click -= this.ivShare_Click;
            }
        }

        private void OpenUrl(string url)
        {
            // Hands the string to other apps as plain text through a send intent carrying it in
            // EXTRA_TEXT.
            var intent = new Intent(Intent.ActionSend);
            var intentData = intent.SetType("text/plain");
            var intentExtra = intent.PutExtra(Intent.ExtraText, url);
            this.StartActivity(intent);
        }

        private void LoadTweet()
        {
            // Also returns when the fragment is destroyed, since ShowDetail can call this at any
            // time.
            if (item == null || this.IsDestroyed())
            {
                return;
            }

            if (item is Tweet tweet)
            {
                this.ivImage.ImageUrl = tweet.User.ProfileImageUrl;
                this.tvScreenname.SetText(tweet.User.Name, TextView.BufferType.Normal);
                this.tvUsername.SetText($"@{tweet.User.ScreenName}", TextView.BufferType.Normal);
                // The content is parsed as HTML, so LinkMovementMethod is needed for the generated
                // links to react to taps.
                this.tvContent.SetText(GetFormattedContent(tweet) as ISpanned, TextView.BufferType.Spannable);
                this.tvContent.MovementMethod = LinkMovementMethod.Instance;
                this.tvDate.SetText(TextHelper.FormatDate(tweet.TimeStamp), TextView.BufferType.Normal);

                // Media loads after the text and replaces whatever linPager held for the previous
                // tweet.
                this.LoadMedia(tweet);
            }
        }

        private static ISpanned GetFormattedContent(Tweet tweet)
        {
            // Rewrites tweet.Text in place, replacing each photo's short URL with its display URL.
            // The change stays on the tweet object, so later reads of Text, such as sharing, see
            // the rewritten text.
            if (tweet.Photos is List<ExtendedMediaEntity> photos)
            {
                foreach (var photo in photos)
                {
                    tweet.Text = tweet.Text.Replace(photo.URL, photo.DisplayUrl);
                }
            }

            // The text is linkified into HTML, its entities are decoded, and the result is parsed
            // into spans for the TextView.
            return Html.FromHtml(HttpUtility.HtmlDecode(TextHelper.LinkifyHtml(tweet.Text)));
        }

        private void LoadMedia(Tweet tweet)
        {
            // Cleared even when the tweet has no media, so a tweet shown through ShowDetail does
            // not keep the previous tweet's media.
            this.ClearMedia();

            // Nothing is added unless the extended entities carry at least one media entry.
            if (tweet.ExtendedEntities == null)
            {
                return;
            }

            if (tweet.ExtendedEntities.media == null)
            {
                return;
            }

            if (tweet.ExtendedEntities.media.Count <= 0)
            {
                return;
            }

            var tweetVideos = tweet.Videos;
            var tweetPhotos = tweet.Photos;
            // Video takes precedence: only the first video is embedded in a web view and the
            // method returns, so photos of the same tweet are not shown.
            if (tweetVideos is List<ExtendedMediaEntity> videos)
            {
                if (videos.Count > 0)
                {
                    var video = videos.FirstOrDefault();
                    var webView = new DWWebView(this.Context);
                    webView.LoadHtml(GetHtmlForVideo(video), false);
                    this.linPager.AddView(webView);
                    return;
                }
            }

            if (tweetPhotos is List<ExtendedMediaEntity> photos)
            {
                if (photos.Count > 0)
                {
                    // One photo fills the width; two or more share a two-column grid, so three
                    // photos give two rows.
                    var numColumns = photos.Count == 1 ? 1 : 2;
                    var gridView = new AdvancedGridView(this.Context);
                    gridView.SetScrollable(true, true);
                    gridView.SetNumColumns(numColumns);
                    // Cells come from GetMediaView, and the bind step sets each image URL to the
                    // media URL with a jpg format query appended.
                    gridView.Adapter = new GenericAdapter<ExtendedMediaEntity>(photos, this.GetMediaView, (index, convertView, item) =>
                        {
                            (convertView as DWImageView).ImageUrl = item.MediaUrl + "?format=jpg";
                        })
                    { Columns = numColumns, View = gridView };
                    // A 5 dip gap between cells, converted to pixels by AndroidExtensions.Dip.
                    gridView.SetHorizontalSpacing(AndroidExtensions.Dip(5, null));
                    gridView.SetVerticalSpacing(AndroidExtensions.Dip(5, null));
                    this.linPager.AddView(gridView);
                }
            }
        }

        private void ClearMedia()
        {
            // Returns early when the layout is not bound, so Dispose and LoadMedia can call this
            // at any point.
            if (this.linPager.IsNull())
            {
                return;
            }

            // Each child is released; list view children first get their adapter disposed.
            this.linPager.NotDestroyed(linPager => linPager.ForEachChild(child =>
            {
                (child as AbsListView).NotDestroyed(listView => listView.Adapter.Dispose());
                child.Release();
            }));
        }

        /// <summary>
        /// Creates one grid cell for the photo adapter; the index is not used.
        /// </summary>
        private View GetMediaView(int index)
        {
            var imageView = new DWImageView(this.Context);
            imageView.ImageScaleType = DWImageView.ScaleType.FitCenter;
            // The handler is kept in a variable so that OnDispose can detach the same delegate.
            EventHandler clickHandler = (sender, e) => this.OpenImage(imageView);
            imageView.OnDispose += () => { imageView.Click -= clickHandler; };
            // After an image loads, its parent is asked to lay out again so the cell follows the
            // picture's size.
            imageView.OnLoadingComplete += (sender, e) => imageView.GetParent().NotDestroyed(parent => parent.RequestLayout());
            imageView.Click += clickHandler;
            // Looks up the list view child of linPager, if any, so it can be sized for the images.
            var gridView = this.linPager.NotDestroyed(linPager => linPager.IfChildIsInstanceOf<AbsListView>());

            if (!gridView.IsNull())
            {
                // With up to two photos the grid is a single row, so its height grows to the
                // tallest loaded image: a height of 200 and an image measuring 320 gives 320.
                // Larger sets expand the grid to its whole content instead.
                if (gridView.Adapter.Count <= 2)
                {
                    imageView.OnLoadingComplete += (sender, e) => this.linPager.NotDestroyed(linPager => gridView.NotDestroyed(listView => listView.SetHeight(Math.Max(listView.Height, imageView.MeasuredHeight))));
                }
                else
                {
                    gridView.ExpandToContent();
                }
            }
            return imageView;
        }

        private void OpenImage(DWImageView imageView)
        {
            // Captured once, so the callback below removes the child from the same page item even
            // if ShowDetail replaces ApplicationItem in the meantime.
            var applicationItem = this.ApplicationItem;
            if (applicationItem == null)
            {
                return;
            }

            // A temporary child page item for the photo viewer that carries the tapped image's
            // URL; the callback given to Navigation.Open removes it from the parent's children.
            var imageItem = applicationItem.CreateChild(string.Empty, typeof(PhotoFragment), Array.Empty<KeyValuePair<string, string>>());
            imageItem["url"] = imageView.ImageUrl;
            Navigation.Open(imageItem, fragment => applicationItem.Children.Remove(imageItem));
        }

        private string GetHtmlForVideo(ExtendedMediaEntity video)
        {
            // No video gives an empty page.
            if (video == null)
            {
                return string.Empty;
            }

            var url = video.ExpandedUrl;
            if (!string.IsNullOrEmpty(url))
            {
                // Links containing "youtu" are embedded through the YouTube iframe player, and an
                // unrecognized id gives an empty page. An empty URL falls through to the video
                // variants.
                if (url.Contains("youtu"))
                {
                    if (!YouTubeHelper.TryGetVideoId(url, out string videoId))
                    {
                        return string.Empty;
                    }

                    var template = @"<html style=""height:100%;""><script type=""text/javascript"">function onYouTubeIframeAPIReady(){player=new YT.Player(
                    'player',{height:'{height}',width:'{width}',videoId:'{videoId}'})}</script><iframe id='player' type='text/html' width='{width}' height='{height}' src='https" +
                "://www.youtube.com/embed/{videoId}?enablejsapi=1&origin=https://www.youtube.com' frameborder='0'></iframe></html>";
                    // Placeholders are filled by plain string substitution, with the sizes taken
                    // from the Ios extension.
                    return template.Replace("{videoId}", videoId).Replace("{height}", 150.Ios().ToString()).Replace("{width}", 280.Ios().ToString());
                }
            }

            var html = string.Empty;
            // One source element per variant, with URL and content type HTML-encoded, so the
            // player can choose a format it supports.
            foreach (var variant in video.VideoInfo.Variants)
            {
                html += $@"<source src=""{HttpUtility.HtmlEncode(variant.Url)}"" type=""{HttpUtility.HtmlEncode(variant.ContentType)}""/>";
            }

            // The media URL serves as the poster image shown before playback.
            return $@"<html style=""height:100%;""><video width=""{300.Ios()}"" height=""{250.Ios()}"" controls poster=""{HttpUtility.HtmlEncode(video.MediaUrl)}"">" + html + "</video></html>";
        }

        private void ivShare_Click(object sender, EventArgs e)
        {
            // When the current item is not a tweet, the localized templates are used unformatted.
            // For a tweet, the title takes the screen name and the text takes the tweet text and
            // timestamp.
            var title = Localization.Strings["Share"];
            var text = Localization.Strings["TwitterShare"];
            if (this.CurrentItem is Tweet tweet)
            {
                title = string.Format(title, tweet.User.ScreenName);
                // The timestamp uses day-month-year with a 12-hour hh field, so a time of 14:05:09
                // prints as 02:05:09.
                text = string.Format(text, tweet.Text, tweet.TimeStamp.ToString("dd-MM-yyyy hh:mm:ss"));
            }

            var share_intent = ShareHelper.CreateShareIntent(string.Format("{0}\n{1}", title, text), Localization.Strings["Share"]);
            // A null intent from ShareHelper is skipped.
            if (share_intent is { })
            {
                this.StartActivity(share_intent);
            }
        }

        private void ivRetweet_Click(object sender, EventArgs e)
        {
            // Builds a status link from the screen name and the tweet's Text and hands it to
            // OpenUrl; other feed items do nothing.
            if (this.CurrentItem is Tweet tweet)
            {
                this.OpenUrl(string.Format("https://twitter.com/{0}/status/{1}", tweet.User.ScreenName, tweet.Text));
                return;
            }
        }

        private void ivReply_Click(object sender, EventArgs e)
        {
            // Sends "@" plus the screen name as plain text through OpenUrl.
            if (this.CurrentItem is Tweet tweet)
            {
                this.OpenUrl(string.Format("@{0}", tweet.User.ScreenName));
                return;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Managed cleanup only: the header click handler is detached if linTop is not
            // disposed, and the media adapters and child views are released.
            if (disposing)
            {
                this.linTop.NotDisposed(this.UnregisterLinkClick);
                this.ClearMedia();
            }

            base.Dispose(disposing);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            // Without a page item the views keep their layout colors.
            if (ApplicationItem == null)
            {
                return;
            }

            var style = ApplicationItem.Style ?? new Style(null);
            this.tvScreenname.NotDestroyed(tvScreenname => tvScreenname.SetTextColor(style.TitleColor));
            this.tvUsername.NotDestroyed(tvUsername => tvUsername.SetTextColor(style.SubTitleColor));
            this.tvContent.NotDestroyed(tvContent => tvContent.SetTextColor(style.BodyColor));
            this.tvContent.NotDestroyed(tvContent => tvContent.SetLinkTextColor(style.LinkColor));
            this.tvDate.NotDestroyed(tvDate => tvDate.SetTextColor(style.SubscriptColor));
            // The top panel rounds its upper corners, the middle one is square and the bottom one
            // rounds its lower corners, so the three stack into one card with a 12-pixel corner
            // radius.
            this.linTop.NotDestroyed(linTop => linTop.SetBackgroundDrawable(new BorderDrawable(style, new float[] { 12, 12, 12, 12, 0, 0, 0, 0 })));
            this.linMiddle.NotDestroyed(linMiddle => linMiddle.SetBackgroundDrawable(new BorderDrawable(style, new float[] { 0, 0, 0, 0, 0, 0, 0, 0 })));
            this.linBottom.NotDestroyed(linBottom => linBottom.SetBackgroundDrawable(new BorderDrawable(style, new float[] { 0, 0, 0, 0, 12, 12, 12, 12 })));
        }

        public PageItem CreateDetail(object detailItem)
        {
            // The clone keeps the current page settings and changes only the "item" argument,
            // which ShowDetail then reads back.
            var detail = this.ApplicationItem.Clone();
            detail.Arguments["item"] = detailItem;
            return detail;
        }

        public void ShowDetail(PageItem detail)
        {
            // A null detail leaves the current tweet on screen.
            if (detail != null)
            {
                this.ApplicationItem = detail;
                this.item = detail.Get<FeedItem>("item", null);
                this.LoadTweet();
            }
        }

        private void UnregisterLinkClick(LinearLayout layout)
        {
            // Matches the OpenLink subscription made in OnViewCreated.
            layout.Click -= this.OpenLink;
        }
    }
}
