/*
 * Shows one user's timeline as a tappable list of tweets, with a header above it for the profile:
 * a banner, name, screen name, tweet and follower counts, a follow button, and a two-page pager.
 * ViewCreated adds the header and looks up a UserTimelineService. OnShown subscribes to that
 * service's loaded and failed events and starts a load, and OnHidden unsubscribes. Loaded results
 * replace the list items, and the header is then filled from the first tweet's original user.
 * Failures set the empty-list text from the HTTP status. Tapping a tweet opens TweetFragment with
 * that tweet and the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Controls;

namespace Pelvedor.Twitter
{
    /// <summary>
    /// A list fragment whose rows are Tweet items shown through UserTweetCellAdapter cells. Most
    /// header fields are filled only once tweets have arrived.
    /// </summary>
    internal sealed class UserFragment : ListApplicationItemFragment<Tweet, LinearLayout, UserTweetCellAdapter>
    {
        #region Members

        /// <summary>
        /// Set once in ViewCreated. Every later use checks it for null, so without a service the
        /// fragment falls back to the base list behaviour and shows a fixed empty text.
        /// </summary>
        UserTimelineService _userTimeline;
        /// <summary>
        /// Built on the first cell click and then reused. Its arguments are overwritten on each
        /// click.
        /// </summary>
        ApplicationAction _openTweetAction;
        /// <summary>
        /// Kept so UpdateHeader can detach the previous handler before attaching a new one. Without
        /// this, each timeline load would stack another handler, and one tap would start several
        /// activities.
        /// </summary>
        EventHandler _followClickHandler;
        #region Header View

        /// <summary>
        /// The header and its child views are looked up together in CreateHeaderViewImpl.
        /// ApplyTheme and UpdateHeader assume they are all assigned.
        /// </summary>
        ThemedLayout _headerView;
        TextView _usernameTextView;
        TextView _screenNameTextView;
        TextView _tweetsLabel;
        TextView _followersLabel;
        TextView _tweetsCountLabel;
        TextView _followersCountLabel;
        LinearLayout _headerInfoTable;
        Button _followButton;
        RichTextView _descriptionText;
        DWImageView _bannerImageView;
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// JNI constructor used when a managed wrapper is made for an existing Java object. It does
        /// not set GetImage.
        /// </summary>
        public UserFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// GetImage yields an empty string for a tweet with no User, rather than reading
        /// ProfileImageUrl from null.
        /// </summary>
        public UserFragment()
            : base(2130903118, 2131427447, 2130903168, 2130903069, 2131427445)
        {
            GetImage = (u) => u.User == null ? string.Empty : u.User.ProfileImageUrl;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Order matters here: the base setup comes first, then the argument check, then the
        /// header, and only then the service lookup.
        /// </summary>
        protected override void ViewCreated()
        {
            base.ViewCreated();

            // A missing or whitespace-only argument shows an error, but setup still goes on: the
            // header is added and the service lookup is still attempted.
            if (string.IsNullOrEmpty(this[StringResources.Get(135650)].Trim()))
            {
                ShowError(StringResources.Get(215692), true);
            }

            //IMPORTANT: the header must be added before the list gets its data
            this.ListView.AddHeaderView(CreateHeaderView());

            // Found by a resource key together with ApplicationItem. No events are attached yet;
            // that waits for OnShown.
            _userTimeline = ModelLocator.Find<UserTimelineService>(StringResources.Get(174663), ApplicationItem, 1);
        }

        /// <summary>
        /// Runs on every show. The subscriptions here are paired with the unsubscriptions in
        /// OnHidden, so handlers don't pile up over repeated show and hide cycles.
        /// </summary>
        public override void OnShown()
        {
            base.OnShown();
            if (_userTimeline == null)
            {
                EmptyText = Localization.Texts[StringResources.Get(215765)];
                PrepareList();
                return;
            }

            PrepareList();
            // Handlers are attached before Load is called, so a result raised during Load still
            // reaches them.
            _userTimeline.TimelineLoaded += OnTimelineLoaded;
            _userTimeline.TimelineFailed += OnTimelineFailed;
            ShowLoading();
            HideEmptyView();
            // Passes false, while Refresh passes true. Refresh is the only caller here that asks
            // for the true variant.
            _userTimeline.Load(false);
        }

        /// <summary>
        /// Detaches both timeline handlers. Loads that finish while the fragment is hidden then no
        /// longer touch its list or header.
        /// </summary>
        public override void OnHidden()
        {
            base.OnHidden();
            if (_userTimeline != null)
            {
                _userTimeline.TimelineLoaded -= OnTimelineLoaded;
                _userTimeline.TimelineFailed -= OnTimelineFailed;
            }
        }

        public override void OnDestroyView()
        {
            // Hands the follow button to Utils.ReleaseEvents only through
            // AndroidExtensions.NotDestroyed, and does so before the base class tears the view
            // down.
            AndroidExtensions.NotDestroyed(_followButton, b => Utils.ReleaseEvents(b, ""));
            base.OnDestroyView();
        }

        /// <summary>
        /// Opens the tapped tweet. A cell with no DataObject is ignored.
        /// </summary>
        protected override void OnCellClicked(UserTweetCellAdapter cell)
        {
            if (_openTweetAction == null)
            {
                // The same resource string both names this action and keys the tweet argument
                // below.
                _openTweetAction = ApplicationItem.CreateAction(StringResources.Get(214485), typeof(TweetFragment), true, null, null);
            }

            Tweet tweet = cell.DataObject;
            if (tweet != null)
            {
                _openTweetAction.Arguments[StringResources.Get(214485)] = tweet;

                //IMPORTANT TO PASS the list so the tweet screen can navigate through it
                _openTweetAction.Arguments[StringResources.Get(214496)] = Tweets.Select<Tweet, SocialItem>(t => t).ToList();
                // The action is prepared with the tweet only after both arguments are set.
                ApplicationActions.Prepare(_openTweetAction, tweet);
                Navigate(_openTweetAction, true);
            }
        }

        /// <summary>
        /// With a service, this asks it to reload with true. The results arrive through
        /// OnTimelineLoaded only while the fragment is shown and subscribed.
        /// </summary>
        public override void Refresh()
        {
            if (_userTimeline != null)
            {
                _userTimeline.Load(true);
                return;
            }

            base.Refresh();
        }

        /// <summary>
        /// Marks the fragment as loaded even when the load was cancelled, and hides the loading
        /// indicator.
        /// </summary>
        internal override void OnLoadCancelled()
        {
            base.OnLoadCancelled();
            HideLoading();
            base.IsLoaded = true;
        }

        internal override void OnLoadFinished()
        {
            base.OnLoadFinished();
            base.IsLoaded = true;
        }

        /// <summary>
        /// A tweet with no User gets an empty name and an empty screen name, and a null Name or
        /// ScreenName also becomes empty. For example, ScreenName "abc" is shown as the prefix
        /// resource followed by "abc".
        /// </summary>
        protected override void BindCell(int position, UserTweetCellAdapter cell, Tweet item)
        {
            base.BindCell(position, cell, item);

            string name = item.User != null ? item.User.Name ?? string.Empty : string.Empty;
            string screenNamePrefix = StringResources.Get(214735);
            string screenName = item.User != null ? item.User.ScreenName ?? string.Empty : string.Empty;

            cell.Bind(name, screenNamePrefix + screenName, item.Text, Utils.ToRelativeTime(item.TimeStamp), item);
        }

        /// <summary>
        /// Skipped once the view is destroyed. Only the username view is checked for disposal,
        /// because CreateHeaderViewImpl assigns all the header fields together.
        /// </summary>
        public override void ApplyTheme()
        {
            base.ApplyTheme();
            if (IsViewDestroyed)
                return;

            if (!JavaObjects.IsDisposed(_usernameTextView) && _usernameTextView != null)
            {
                AndroidExtensions.ApplyFont(_usernameTextView, ApplicationItem.Theme, "");
                _usernameTextView.SetTextColor(ApplicationItem.Theme.TitleColor);
                AndroidExtensions.ApplyFont(_screenNameTextView, ApplicationItem.Theme, "");
                _screenNameTextView.SetTextColor(ApplicationItem.Theme.TitleColor);
                AndroidExtensions.ApplyFont(_tweetsCountLabel, ApplicationItem.Theme, "");
                _tweetsCountLabel.SetTextColor(ApplicationItem.Theme.SubscriptColor);
                AndroidExtensions.ApplyFont(_tweetsLabel, ApplicationItem.Theme, TypefaceStyle.Bold, "");
                _tweetsLabel.SetTextColor(ApplicationItem.Theme.SubscriptColor);
                AndroidExtensions.ApplyFont(_followersCountLabel, ApplicationItem.Theme, "");
                _followersCountLabel.SetTextColor(ApplicationItem.Theme.SubscriptColor);
                AndroidExtensions.ApplyFont(_followersLabel, ApplicationItem.Theme, TypefaceStyle.Bold, "");
                _followersLabel.SetTextColor(ApplicationItem.Theme.SubscriptColor);
                // The info strip and the follow button take named colours from the theme, so a
                // theme without those keys affects only these lookups.
                _headerInfoTable.SetBackgroundColor(ApplicationItem.Theme.Colors[StringResources.Get(122941)]);
                _followButton.SetBackgroundDrawable(new ColorDrawable(ThemeColors.Get(ApplicationItem, StringResources.Get(102017))));
                _followButton.SetTextColor(ApplicationItem.Theme.Colors[StringResources.Get(83907)]);
            }
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Items under a tweet-specific name, with no copy made.
        /// </summary>
        IList<Tweet> Tweets
        {
            get { return Items; }
        }

        /// <summary>
        /// Inflates the header and inserts a FrameLayout at the top of the inner frame's parent.
        /// The banner, the pager and the page indicator are added to that frame in this order, so
        /// later children draw over earlier ones.
        /// </summary>
        View CreateHeaderView()
        {
            _headerView = Inflate(2130903167, ListContainer);
            CreateHeaderViewImpl();

            FrameLayout inner = _headerView.FindViewById<FrameLayout>(2131427748);
            FrameLayout frame = new FrameLayout(BaseContext);
            frame.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, AndroidExtensions.Ios(155));

            // Index 0 puts the new frame before the parent's other children.
            AndroidExtensions.GetParent(inner).AddView(frame, 0);

            _bannerImageView.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
            _bannerImageView.SetScaleType(ImageView.ScaleType.CenterCrop);
            // A view can have only one parent, so the banner is detached from the inflated layout
            // before it is added to the frame.
            frame.AddView(AndroidExtensions.RemoveFromParent(_bannerImageView));

            // The second pager page. Its text is set later in UpdateHeader from the user's
            // description.
            _descriptionText = new RichTextView(BaseContext)
            {
                TextSize = 15f,
                Gravity = GravityFlags.Center
            };
            AndroidExtensions.SetWrapped(_descriptionText, true, true);
            AndroidExtensions.ApplyFont(_descriptionText, ApplicationItem.Theme, "");
            AndroidExtensions.SetInteractive(_descriptionText, false);
            // Semi-transparent black (alpha 70 of 255) behind the description, so the text stays
            // readable over the banner.
            _descriptionText.SetBackgroundColor(new Color(0, 0, 0, 70));

            var headerPager = new StackedViewPager(BaseContext);
            AndroidExtensions.SetWrapped(headerPager, true, true);
            frame.AddView(headerPager);

            // Two fixed pages: the inflated inner frame and the description view.
            headerPager.Adapter = new ViewPagerAdapter(new List<View>
                {
                    inner,
                    _descriptionText,
                });

            var indicator = new CirclePageIndicator(BaseContext);

            indicator.LayoutParameters = new FrameLayout.LayoutParams(
                ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Bottom | GravityFlags.CenterHorizontal
            };

            indicator.SetViewPager(headerPager);
            // Alpha 50 with a corner radius of 12, so the dots sit on a faint rounded backdrop.
            AndroidExtensions.SetRoundedBackground(indicator, new Color(0, 0, 0, 50), 12f);
            AndroidExtensions.BottomPadding(indicator, 10);
            frame.AddView(indicator);
            return _headerView;
        }

        /// <summary>
        /// Guarded by the username view, so the lookups and the initial theming run again only if
        /// that view is null or disposed.
        /// </summary>
        void CreateHeaderViewImpl()
        {
            if (AndroidExtensions.IsNullOrDisposed(_usernameTextView))
            {
                _bannerImageView = _headerView.FindViewById<DWImageView>(2131427749);
                _usernameTextView = _headerView.FindViewById<TextView>(2131427751);
                _screenNameTextView = _headerView.FindViewById<TextView>(2131427739);
                _headerInfoTable = _headerView.FindViewById<LinearLayout>(2131427747);
                _followButton = _headerView.FindViewById<Button>(2131427756);
                // Button and label texts come from Localization at creation time. They are not
                // updated when the data loads.
                AndroidExtensions.WithText(_followButton, Localization.Texts[StringResources.Get(215804)], false);

                _tweetsCountLabel = _headerView.FindViewById<TextView>(2131427752);
                _followersCountLabel = _headerView.FindViewById<TextView>(2131427754);

                _tweetsLabel = _headerView.FindViewById<TextView>(2131427753);
                AndroidExtensions.WithText(_tweetsLabel, Localization.Texts[StringResources.Get(214496)], false);

                _followersLabel = _headerView.FindViewById<TextView>(2131427755);
                AndroidExtensions.WithText(_followersLabel, Localization.Texts[StringResources.Get(215819)], false);

                ApplyTheme();
            }
        }
        #region Events

        /// <summary>
        /// Replaces the items with the service's tweets. The empty text is set after the data, so
        /// it is seen only when the list is empty. UpdateHeader is posted as a later UI-thread
        /// task, which is why it rechecks IsViewDestroyed.
        /// </summary>
        void OnTimelineLoaded(TimelineRequest request)
        {
            HideLoading();
            SetItems(_userTimeline.Tweets);
            RefreshList();
            EmptyText = Localization.Texts[StringResources.Get(214509)];
            UiThread.Post(UpdateHeader);
        }

        /// <summary>
        /// Keeps any tweets already shown and sets an error text only when the list is empty.
        /// Statuses 401 and 404 put the username in the message, 400 shows the generic text and
        /// writes a log entry, and any other status leaves EmptyText unchanged.
        /// </summary>
        void OnTimelineFailed(TimelineRequest request, object error, RequestContext context)
        {
            HideLoading();
            if (Tweets == null)
            {
                // Ensures a non-null item list so RefreshList and the count check below have
                // something to work on.
                SetItems(new List<Tweet>());
            }

            RefreshList();

            if (Items == null || Items.Count == 0)
            {
                var webException = error as WebException;
                if (webException != null)
                {
                    if (webException.Response != null)
                    {
                        var response = webException.Response as HttpWebResponse;
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            EmptyText = string.Format(Localization.Texts[StringResources.Get(215838)], _userTimeline.Username);
                        }
                        else if (response.StatusCode == HttpStatusCode.NotFound)
                        {
                            EmptyText = string.Format(Localization.Texts[StringResources.Get(215941)], _userTimeline.Username);
                        }
                        else if (response.StatusCode == HttpStatusCode.BadRequest)
                        {
                            EmptyText = Localization.Texts[StringResources.Get(214509)];
                            ErrorLog.Create(StringResources.Get(216002), new object[0]);
                        }
                    }
                    else
                    {
                        // A WebException with no response gets the generic empty text.
                        EmptyText = Localization.Texts[StringResources.Get(214509)];
                    }
                }
                else if (!AndroidExtensions.IsReleased(this))
                {
                    // Errors other than WebException are reported through ShowError unless the
                    // fragment is released. A null error uses a fixed resource string instead of
                    // exception details.
                    string details = error == null ? StringResources.Get(216057) : (error as Exception).ToString();
                    ShowError(string.Format(StringResources.Get(216092), details, false));
                }
            }
        }
        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Fills the header from the first tweet's OriginalUser. It does nothing while the list is
        /// empty, so the header keeps its inflated defaults.
        /// </summary>
        void UpdateHeader()
        {
            if (IsViewDestroyed)
                return;

            if (Tweets.Count > 0)
            {
                DWImageView proImageView;
                User user = Tweets.FirstOrDefault().OriginalUser;

                proImageView = _headerView.FindViewById<DWImageView>(2131427750);

                proImageView.SetScaleType(ImageView.ScaleType.CenterCrop);
                proImageView.ImageUrl = user.ProfileImageUrl;
                _usernameTextView.Text = user.Name;
                _screenNameTextView.Text = string.Format(StringResources.Get(214738), user.ScreenName);
                _tweetsCountLabel.Text = user.NumberOfTweets.ToString();
                _followersCountLabel.Text = user.NumberOfFollowers.ToString();

                // With a banner, the name and screen name turn white over the image. Without one,
                // their text shadows are removed.
                if (!string.IsNullOrEmpty(user.ProfileBannerURL))
                {
                    _bannerImageView.ImageUrl = user.ProfileBannerURL + StringResources.Get(216159);
                    _usernameTextView.SetTextColor(Color.White);
                    _screenNameTextView.SetTextColor(Color.White);
                }
                else
                {
                    _usernameTextView.SetShadowLayer(0, 0, 0, Color.Transparent);
                    _screenNameTextView.SetShadowLayer(0, 0, 0, Color.Transparent);
                }

                _headerInfoTable.Visibility = ViewStates.Visible;

                _descriptionText.RichText = user.Description;
                // White text over the banner, otherwise the theme's body colour.
                _descriptionText.SetTextColor(string.IsNullOrEmpty(user.ProfileBannerURL) ? CurrentTheme.BodyColor : Color.White);

                // Removes the handler from the previous load so only one stays attached.
                if (_followClickHandler != null)
                    _followButton.Click -= _followClickHandler;

                // Captures this load's user, so a tap starts a view intent whose URI is built from
                // that user's screen name.
                _followClickHandler = (sender, e) =>
                {
                    Intent intent = new Intent(StringResources.Get(93199), global::Android.Net.Uri.Parse(string.Format(StringResources.Get(591543), user.ScreenName)));
                    StartActivity(intent);
                };
                _followButton.Click += _followClickHandler;
                _followButton.Enabled = true;
            }
        }

        #endregion
    }

    #region ViewPagers

    /// <summary>
    /// Serves a fixed list of views as pager pages, using each view as its own page key.
    /// </summary>
    sealed class ViewPagerAdapter : PagerAdapter
    {
        IList<View> _views;

        internal ViewPagerAdapter(IList<View> views)
            : base()
        {
            Views = views;
        }

        public ViewPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        #region Properties

        internal IList<View> Views
        {
            get
            {
                return _views;
            }
            private set
            {
                _views = value;
            }
        }

        /// <summary>
        /// The page count always matches the list given to the constructor.
        /// </summary>
        public override int Count
        {
            get { return Views.Count; }
        }
        #endregion

        #region Overrides

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return @object == view;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // IsViewFromObject matches by reference, so the object returned here must be the page
            // view itself for the pager to find it.
            return AndroidExtensions.AddTo(Views[position], container, 0);
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            // Removes the page view from the container. The view stays in Views, so it can be
            // added again when the page comes back.
            container.RemoveView(@object as View);
        }
        #endregion
    }

    /// <summary>
    /// Pager used in the header. It differs from its base only in handing touch interception to
    /// AndroidExtensions.
    /// </summary>
    sealed class StackedViewPager : Pelvedor.Components.Views.StackedViewPager
    {
        #region Construction

        public StackedViewPager(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Used by CreateHeaderView, which makes this pager in code rather than inflating it.
        /// </summary>
        public StackedViewPager(Context context)
            : base(context)
        {
        }
        #endregion

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Whether a touch is taken from the page children is decided by the shared helper, not
            // by the base pager.
            return AndroidExtensions.OnInterceptTouchEventUsuallyOverrided(this, ev);
        }
    }

    #endregion
}
