using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Pelvedor.Components.Views;

namespace Pelvedor
{
    [Fragment(Resource.Layout.TweetFragment)]
    [FragmentRoot(Resource.Id.TweetRoot)]
    sealed class TweetFragment : PelvedorItemFragment<Tweet>, IListItemFragment, IThemeable
    {
        private Tweet _tweetItem;
        private List<Tweet> _tweetList;

        public TweetFragment()
        {
        }

        public TweetFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        [FindView(Resource.Id.linTop)]
        protected LinearLayout linTop { get; set; }

        [FindView(Resource.Id.linMiddle)]
        protected LinearLayout linMiddle { get; set; }

        [FindView(Resource.Id.linBottom)]
        protected LinearLayout linBottom { get; set; }

        [FindView(Resource.Id.linPager)]
        protected LinearLayout linPager { get; set; }

        [FindView(Resource.Id.ivImage)]
        protected DWImageView ivImage { get; set; }

        [FindView(Resource.Id.ivReply)]
        protected DWImageView ivReply { get; set; }

        [FindView(Resource.Id.ivRetweet)]
        protected DWImageView ivRetweet { get; set; }

        [FindView(Resource.Id.ivShare)]
        protected DWImageView ivShare { get; set; }

        [FindView(Resource.Id.tvScreenname)]
        protected TextView tvScreenname { get; set; }

        [FindView(Resource.Id.tvUsername)]
        protected TextView tvUsername { get; set; }

        [FindView(Resource.Id.tvContent)]
        protected TextView tvContent { get; set; }

        [FindView(Resource.Id.tvDate)]
        protected TextView tvDate { get; set; }

        public IList ListItems => _tweetList;

        /// <summary>
        /// Before OnCreate or SetFragmentArguments has stored the tweet, it is read straight from
        /// the arguments.
        /// </summary>
        public object ListItem => _tweetItem ?? ApplicationItem?.Arguments.GetObject<Tweet>("ListItem");

        public PelvedorApplicationItem FragmentArguments(object fragmentArguments)
        {
            var result = ApplicationItem.Clone();
            // The list item goes into the returned copy's arguments under the same "ListItem" key
            // that OnCreate and SetFragmentArguments read.
            result.Arguments["ListItem"] = fragmentArguments;
            return result;
        }

        public void SetFragmentArguments(PelvedorApplicationItem value)
        {
            if (null != value)
            {
                ApplicationItem = value;
                _tweetItem = value.Arguments.GetObject<Tweet>("ListItem");
                SetTweet();
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without an application item there are no arguments to read, and the button handlers
            // are not attached.
            if (null == ApplicationItem)
                return;
            _tweetItem = ApplicationItem.Arguments.GetObject<Tweet>("ListItem");
            _tweetList = ApplicationItem.Arguments.GetObject<List<Tweet>>("ListItems");
            lock (LockObject)
            {
                SubscribeEvents();
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            linTop.Click += mLinTop_Click;
            ivReply.Color = ApplicationItem.Style.IconColor;
            ivRetweet.Color = ApplicationItem.Style.IconColor;
            ivShare.Color = ApplicationItem.Style.IconColor;
            SetTweet();
        }

        void mLinTop_Click(object sender, System.EventArgs e)
        {
            var tweetItem = _tweetItem as Tweet;
            if (null != tweetItem)
            {
                var word = "@" + tweetItem.User.ScreenName;
                var result = XApplication.CheckDeepkLingLink(word, null);
            }
        }

        public override void OnDestroyView()
        {
            UnSubscribeEvents();
            base.OnDestroyView();
        }

        #region Subscription system

        void SubscribeEvents()
        {
            ivReply.Click += mBtnReply_Click;
            ivRetweet.Click += mBtnRetweet_Click;
            ivShare.Click += mBtnShare_Click;
        }

        void UnSubscribeEvents()
        {
            // Views already disposed are skipped when detaching handlers, so nothing is called on
            // a released view.
            if (!ivReply.IsDisposed())
                ivReply.Click -= mBtnReply_Click;
            if (!ivRetweet.IsDisposed())
                ivRetweet.Click -= mBtnRetweet_Click;

            if (!ivShare.IsDisposed())
                ivShare.Click -= mBtnShare_Click;
        }

        private void share(string texttoshare)
        {
            var sendIntent = new Intent(Intent.ActionSend);
            var type = sendIntent.SetType("text/plain");
            var putExtra = sendIntent.PutExtra(Intent.ExtraText, texttoshare);
            StartActivity(sendIntent);
        }

        /// <summary>
        /// Sets the tweet.
        /// </summary>
        private void SetTweet()
        {

            // SetTweet runs from both OnViewCreated and SetFragmentArguments; it does nothing
            // until there is a tweet and the fragment is alive.
            if ((null == _tweetItem) || this.IsDisposed()) return;
            var tweetItem = _tweetItem as Tweet;
            if (null != tweetItem)
            {
                ivImage.ImageUrl = tweetItem.User.ProfileImageUrl;
                tvScreenname.SetText(tweetItem.User.Name, TextView.BufferType.Normal);
                tvUsername.SetText($"@{tweetItem.User.ScreenName}", TextView.BufferType.Normal);
                tvContent.SetText(ExtendText(tweetItem), TextView.BufferType.Spannable);
                // Without a link movement method the spans from ExtendText render as links but do
                // not react to taps.
                tvContent.MovementMethod = LinkMovementMethod.Instance;
                tvDate.SetText(tweetItem.TimeStamp.DateAndTimeString(), TextView.BufferType.Normal);
                SetExtendedMedia(tweetItem);
            }
        }

        /// <summary>
        /// Extends the text to replace the link to the red photos write in tweetItem content.
        /// </summary>
        /// <returns>The text.</returns>
        /// <param name="tweetItem">Tweet item.</param>
        private static ISpanned ExtendText(Tweet tweetItem)
        {
            var photos = tweetItem.Photos;
            // Swaps each photo's raw URL for its display URL before the HTML is built. This writes
            // back into the tweet, so the stored text keeps the display form.
            if (null != photos)
                foreach (var p in photos)
                    tweetItem.Text = tweetItem.Text.Replace(p.URL, p.DisplayUrl);
            // Entities are decoded before Html.FromHtml, so encoded characters in the tweet text
            // are not shown as escape sequences.
            return Html.FromHtml(System.Web.HttpUtility.HtmlDecode(tweetItem.Text.GetLink()));
        }

        /// <summary>
        /// Sets the extended media.
        /// </summary>
        /// <param name="tweetItem">Tweet item.</param>
        void SetExtendedMedia(Tweet tweetItem)
        {
            // Empties the pager first, so binding a new tweet through SetFragmentArguments does
            // not stack a second grid or web view under the old one.
            mBtnRetweet_Click();
            if (null != tweetItem.ExtendedEntities)
                if (null != tweetItem.ExtendedEntities.media)
                    if (tweetItem.ExtendedEntities.media.Count > 0)
                    {
                        var videos = tweetItem.Videos;
                        var photos = tweetItem.Photos;
                        if ((null != videos) && (videos.Count > 0))
                        {
                            // Only the first video is shown, and the method returns so no photo
                            // grid is added alongside it.
                            var fp = videos.FirstOrDefault();
                            var wv = new DWWebView(Activity);
                            wv.LoadUrl(GetVideoUrl(fp));
                            linPager.AddView(wv);
                            return;
                        }
                        if ((null != photos) && (photos.Count > 0))
                        {
                            // A single photo fills one full-width column; any larger set uses two
                            // columns, so 3 photos give 2 columns and 2 rows.
                            var longitud = photos.Count == 1 ? 1 : 2;
                            var gv = new AdvancedGridView(Activity);
                            gv.MatchParent(true, true);
                            gv.SetNumColumns(longitud);
                            var adapter = new ListAdapter<ExtendedMediaEntity>(photos, CreateView, UpdateViewItem);
                            adapter.Columns = longitud;
                            adapter.ParentView = gv;
                            gv.Adapter = adapter;
                            gv.SetHorizontalSpacing(5.Dip());
                            gv.SetVerticalSpacing(5.Dip());
                            linPager.AddView(gv);
                        }
                    }
        }

        /// <summary>
        /// Mns the pager.
        /// </summary>
        void mBtnRetweet_Click()
        {
            // The pager can already be disposed when this runs from Dispose, so the children are
            // only touched while it is alive.
            if (linPager.IsDisposed())
                return;
            linPager.NotDestroyed(lp => {
                // Each child list view is disposed before it is detached, so its adapter views go
                // with it and do not outlive the tweet they showed.
                lp.ForEachChild(view => {
                    var gv = view as AbsListView;
                    gv.NotDestroyed(ListView => ListView.Dispose());
                    view.RemoveFromParent();
                });
            });
        }

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <returns>The view.</returns>
        /// <param name="position">Position.</param>
        View CreateView(int position)
        {
            var dwImageView = new DWImageView(Activity) { ImageScaleType = DWImageView.ScaleType.CropCenter };
            EventHandler handler = (s, e) =>
            {
                var app = ApplicationItem;
                if (null != app)
                {
                    var binaryPhotoFragment = app.AddChild(string.Empty, typeof(BinaryPhotoFragment));
                    binaryPhotoFragment[Pelvedor.Resources.Text.BPK_URL] = dwImageView.ImageUrl;
                    XApplication.Navigate(binaryPhotoFragment, fragment => app.Children.Remove(binaryPhotoFragment));
                }
            };
            // Unhooks the click handler when the image view is disposed, so the closure over
            // ApplicationItem is not kept alive by the view.
            dwImageView.OnDispose += delegate { dwImageView.Click -= handler; };
            // Loaded images change the measured size, so the parent is asked to lay out again once
            // the bitmap arrives.
            dwImageView.ImageChanged += (s, e) => dwImageView.GetParent().NotDestroyed(parent => parent.RequestLayout());
            dwImageView.Click += handler;
            // The grid is added to the pager before the adapter builds views, so the first child
            // is the grid holding this image view.
            var absList = linPager.NotDestroyed(lp => lp.GetChild(0)) as AbsListView;
            if (!absList.IsDisposed())
            {
                var adaptador = absList.Adapter;
                // With one or two photos there is a single row, so the grid grows to the tallest
                // loaded image, never shrinking below its current height. Larger sets are laid out
                // again instead.
                if (adaptador.Count <= 2)
                    dwImageView.ImageChanged += (s, e) => linPager.NotDestroyed(lp => absList.NotDestroyed(list => list.SetH(Math.Max(list.Height, dwImageView.MeasuredHeight))));
                else
                    absList.RefreshLayout();
            }
            return dwImageView;
        }

        /// <summary>
        /// Updates the view item.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="convertView">Convert view.</param>
        /// <param name="item">Item.</param>
        void UpdateViewItem(int position, View convertView, ExtendedMediaEntity item)
        {
            var dwImageView = convertView as DWImageView;

            // Requests the media as PNG at the 900x900 size instead of the default rendition.
            dwImageView.ImageUrl = item.MediaUrl + "?format=png&name=900x900";
        }

        /// <summary>
        /// Gets the video URL
        /// </summary>
        /// <returns>The video URL.</returns>
        /// <param name="eme">Eme.</param>
        string GetVideoUrl(ExtendedMediaEntity eme)
        {
            // A null entity yields an empty string, so the web view loads nothing.
            if (null == eme)
                return String.Empty;
            var expandedUrl = eme.ExpandedUrl;
            if (!String.IsNullOrEmpty(expandedUrl))
            {
                // Only URLs on this host go through the resolver; a failed resolve returns an
                // empty string rather than falling back to the video tag.
                if (expandedUrl.Contains("video.twimg.com"))
                {
                    var src = String.Empty;
                    if (VimeoResolver.TryGetSource(expandedUrl, out src))
                    {
                        var htmlVideo = "<iframe src=\"src=SRC?color=ff0179\" width=\"WIDTH\" height=\"HEIGHT\" frameborder=\"0\" webkitAllowFullScreen mozallowfullscreen allowFullScreen></iframe>";
                        // The template uses literal SRC, WIDTH and HEIGHT placeholders, which each
                        // Replace call fills in turn.
                        htmlVideo = htmlVideo.Replace("SRC", src);
                        htmlVideo = htmlVideo.Replace("WIDTH", 150.Ios().ToString());
                        htmlVideo = htmlVideo.Replace("HEIGHT", 280.Ios().ToString());
                        return htmlVideo;
                    }
                    return String.Empty;
                }
            }
            // One source element per variant lets the web view pick the first content type it can
            // play.
            var variants = String.Empty;
            foreach (var v in eme.VideoInfo.Variants)
                variants += $"<source src=\"{v.Url}\" type=\"{v.ContentType}\"></source>";
            var video = $"<video id=\"video\" width=\"{300.Ios()}\" height=\"{250.Ios()}\" poster=\"{eme.MediaUrl}\" controls><track kind=\"captions\"></track>{variants}</video>";
            return video;
        }

        /// <summary>
        /// Mns the share click.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void mBtnShare_Click(object sender, System.EventArgs e)
        {
            var title = XCT.DataStrings[XWords.ShareOnTwitter];
            var content = XCT.DataStrings[XWords.ShareOnTwitterContent];
            var tweet = ListItem as Tweet;
            if (null != tweet)
            {
                // The title format takes the screen name; the content format takes the text and
                // then the date formatted with TK_Date.
                title = string.Format(title, tweet.User.ScreenName);
                content = string.Format(content, tweet.Text, tweet.TimeStamp.ToString(Pelvedor.Resources.Text.TK_Date));
            }
            var shareIntent = string.Format("{0}\n{1}", title, content).ShareIntent(XCT.DataStrings[XWords.Comment]);
            // StartActivity runs only when a share intent was built.
            if (null != shareIntent)
                StartActivity(shareIntent);
        }

        /// <summary>
        /// Mns the retweet click.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void mBtnRetweet_Click(object sender, System.EventArgs e)
        {
            var tweet = ListItem as Tweet;
            if (null != tweet)
                share($"{tweet.User.ScreenName} {tweet.Text}");
        }

        /// <summary>
        /// Mns the reply click.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void mBtnReply_Click(object sender, System.EventArgs e)
        {
            var tweet = ListItem as Tweet;
            if (null != tweet)
                share($"@{tweet.User.ScreenName}");
        }

        #endregion

        /// <summary>
        /// When a Fragment is detached from his PageView remove the subscriptions and objects created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                linTop.NotDisposed(t => t.Click -= mLinTop_Click);
                // Clears the media views here too, so grids and web views created for this tweet
                // are released with the fragment.
                mBtnRetweet_Click();
            }
            base.Dispose(disposing);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            if (null == ApplicationItem)
                return;
            // A missing style falls back to a Style built from null, so the colour calls below
            // still get values.
            var style = ApplicationItem.Style ?? new Style(null);
            tvScreenname.NotDestroyed(t => t.SetTextColor(style.TitleColor));
            tvUsername.NotDestroyed(t => t.SetTextColor(style.SubTitleColor));
            tvContent.NotDestroyed(t => t.SetTextColor(style.BodyColor));
            tvContent.NotDestroyed(t => t.SetLinkTextColor(style.LinkColor));
            tvDate.NotDestroyed(t => t.SetTextColor(style.SubscriptColor));
            // The eight radii are x/y pairs for the top-left, top-right, bottom-right and
            // bottom-left corners. The top section rounds only its upper corners, the middle none,
            // and the bottom only its lower ones, so the three sections read as one card.
            linTop.NotDestroyed(t => t.Background = new DrawableStaticCornerShadow(style, new float[8] { 12f, 12f, 12f, 12f, 0f, 0f, 0f, 0f}));
            linMiddle.NotDestroyed(t => t.Background = new DrawableStaticCornerShadow(style, new float[8] { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f }));            
            linBottom.NotDestroyed(t => t.Background = new DrawableStaticCornerShadow(style, new float[8] { 0f, 0f, 0f, 0f, 12f, 12f, 12f, 12f }));
        }

        sealed class DrawableStaticCornerShadow : ShapeDrawable
        {
            private Paint mStaticCornerFill;
            private Paint mStaticStrokeFill;
            public DrawableStaticCornerShadow(IntPtr handle, JniHandleOwnership transer) : base(handle, transer)
            { }
            public DrawableStaticCornerShadow(Style style, float[] radial) : base(new RoundRectShape(radial, null, null))
            {
                // Both paints start as copies of the drawable's own paint. Fill and border are
                // drawn separately in OnDraw, so the paint passed in is ignored.
                mStaticCornerFill = new Paint(Paint);
                mStaticCornerFill.Color = style.GetColor("InputFillColor", Color.Transparent);
                mStaticStrokeFill = new Paint(Paint);
                mStaticStrokeFill.SetStyle(Paint.Style.Stroke);
                mStaticStrokeFill.StrokeWidth = mStaticStrokeSize;
                // The border colour is drawn at 20% alpha; missing style keys give transparent
                // fill and border.
                mStaticStrokeFill.Color = style.GetColor("InputBorderColor", Color.Transparent).WithAlpha(.2f);
            }
            /// <summary>
            /// The border is 2 pixels wide for every section, so the seams between the sections
            /// line up.
            /// </summary>
            static int mStaticStrokeSize = 2;

            protected override void OnDraw(Shape shape, Canvas canvas, Paint paint)
            {
                shape.Draw(canvas, mStaticCornerFill);
                shape.Draw(canvas, mStaticStrokeFill);
            }
        }
    }

    /// <summary>
    /// Registers the preload for both the timeline and hashtag-list widget kinds, so their data
    /// starts loading before the fragment is shown.
    /// </summary>
    [RecycleWidget("Twitter", 10, "timeline")]
    [RecycleWidget("Twitter", 11, "Hashlist")]
    sealed class PreInitializeTweet
    {
        public static void PreInitializeWidget(PelvedorApplicationItem item)
        {
            if (null != item)
                Pelvedor.Connection.TwitterDataLoader.Preload(item);
        }
    }
}
