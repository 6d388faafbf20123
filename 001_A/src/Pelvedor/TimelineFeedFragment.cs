/*
 * Shows a Twitter timeline as a list, with a profile header built above the rows. InitializeView
 * adds the header and creates the home-tweet data source. OnAppearing subscribes to the source's
 * Loaded and LoadingFailed events and starts a load, and OnDisappearing removes those
 * subscriptions. A successful load fills the list and then, on the main thread, fills the header
 * from the first tweet's original user; a failure turns HTTP status codes into localized messages.
 * Tapping a row opens a detail page that carries the tapped tweet and every feed item as gallery
 * images.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor.Components.Views;
using Pelvedor.Controls;

// ReSharper disable once CheckNamespace
namespace Pelvedor
{
	internal sealed class TimelineFeedFragment : BaseFeedFragment<Tweet, LinearLayout, TweetViewHolder>
	{
		/// <summary>
		/// Stays null when the factory returns nothing; OnAppearing, OnDisappearing and RefreshList
		/// all check for that before using it.
		/// </summary>
		private HomeTweetFeedId _homeTweet;
		private TextView _textViewPersonName;
		private TextView _textViewUsername;
		private TextView _textViewNumberTweets;
		private TextView _textViewFollowersNumber;
		private TextView _textViewFollowersText;
		private TextView _textViewFollowingText;
		private LinearLayout _linearLayoutFollowers;
		private Button _buttonFollow;
		/// <summary>
		/// Built on the first tap and then reused, so its Arguments are overwritten by each later
		/// tap rather than rebuilt.
		/// </summary>
		private PageConfiguration _feedData;
		private ViewGroup rootView;
		private RichTextView _textViewTweetProfileDescription;
		private Pelvedor.DWImageView _homeImageView;
		/// <summary>
		/// Kept so SetTweeterData can detach the previous click handler before attaching a new one;
		/// without it each successful load would add another handler and one tap would start
		/// several activities.
		/// </summary>
		private EventHandler _followClickHandler;

		public TimelineFeedFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		/// <summary>
		/// Here we specify the template views
		/// </summary>
		public TimelineFeedFragment() : base(2130903118, 2131427447, 2130903168, 2130903069, 2131427445)
		{
			// updates the images to be show
            GetImage = (x) => x.User == null ? string.Empty : x.User.ProfileImageUrl;
        }

		/// <summary>
		/// Implemented virtual method that initializes the view
		/// </summary>
		protected override void InitializeView()
		{
            base.InitializeView();
			// When the profile-description argument is empty or only whitespace, Log is called
			// with the HasFeedDescription key.
			if (string.IsNullOrEmpty(this[TimelineFeedFragmentId.ProfileDescriptionArgument].Trim()))
				Log(TimelineFeedFragmentId.HasFeedDescription, true);

			// Header() also assigns rootView, which SetTweeterData later searches for the author
			// image view.
			FeedListView.AddHeaderView(Header());
			_homeTweet = DataSourceFactory.Create<HomeTweetFeedId>(TimelineFeedFragmentId.TwitterDataSource, ApplicationItem, 1);
		}

		/// <summary>
		/// Called when feed view is pushed to foreground
		/// </summary>
		public override void OnAppearing()
		{
			base.OnAppearing();

			// if the tennent config is missing
			if (_homeTweet == null)
			{
				// With no data source there is nothing to subscribe to, so the method returns
				// after showing the configuration error; this matches the null check in
				// OnDisappearing.
				FeedErrorMessage = LocalizationSource.Messages[TimelineFeedFragmentId.FeedErrorConfiguration];
				UpdateListView();
				return;
			}
			else
			{
				UpdateListView();
			}

			// Handlers are attached on every appearance and detached in OnDisappearing; without
			// that pairing, each return to the feed would add another subscription and one load
			// would run the handlers several times.
			_homeTweet.Loaded += FeedLoadedHandler;
			_homeTweet.LoadingFailed += FeedFailedHandler;

			StartLoadingIndicator();
			UpdateEmptyView();

			// RefreshList calls the same Load with true instead of false.
			_homeTweet.Load(false);
		}

		public override void OnDisappearing()
		{
			base.OnDisappearing();
			if (_homeTweet != null)
			{
				_homeTweet.Loaded -= FeedLoadedHandler;
				_homeTweet.LoadingFailed -= FeedFailedHandler;
			}
		}

		public override void OnDestroyView()
		{
			AndroidExtensions.NotDestroyed(_buttonFollow, button => Utils.RemoveEventHandlers(button, ""));
			base.OnDestroyView();
		}

		/// <summary>
		/// Triggered when tweet feed is loaded
		/// </summary>
		/// <param name="feedResult"></param>
		private void FeedLoadedHandler(FeedResultEventArgs feedResult)
		{
			StopLoadingIndicator();
			// Items are replaced and the list is notified before the message is set, so the
			// no-tweets text only shows if the loaded list is empty.
			SetItems(_homeTweet.Tweets);
			NotifyItemsChanged();
			FeedErrorMessage = LocalizationSource.Messages[TimelineFeedFragmentId.NoTweetsMessage];
			// Posted to the main thread because SetTweeterData writes to header views; it returns
			// early when there are no items.
			MainThread.BeginInvoke(SetTweeterData);
		}

		/// <summary>
		/// Triggered when tweet feed failed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="error"></param>
		/// <param name="wexception"></param>
		private void FeedFailedHandler(FeedResultEventArgs sender, object error, DWException wexception)
		{
			StopLoadingIndicator();
			// Guarantees a non-null list so the count check below and the list view can run after
			// a failure.
			if (FeedItems == null)
				SetItems(new List<Tweet>());
			NotifyItemsChanged();
			// Messages are chosen only when nothing is shown, so tweets from an earlier load stay
			// visible after a failed refresh.
			if (Items == null || Items.Count == 0)
			{
				var webException = error as WebException;
                if (webException != null)
                {
                    if (webException.Response != null)
                    {
                        // 401 and 404 format their messages with the data source's Username, 400
                        // uses the no-tweets text, and any other status leaves FeedErrorMessage as
                        // it was.
                        if ((int)(webException.Response as HttpWebResponse).StatusCode == 401)
                        {
                           // there's a twitter error
                            FeedErrorMessage = string.Format(
                                LocalizationSource.Messages[TimelineFeedFragmentId.ErrorUnauthorised],
                                _homeTweet.Username);
                        }
                        else if ((int)(webException.Response as HttpWebResponse).StatusCode == 404)
                        {
                           // there's a twitter error
                            FeedErrorMessage = string.Format(
                                LocalizationSource.Messages[TimelineFeedFragmentId.ErrorNotFound],
                                _homeTweet.Username);
                        }
                        else if ((int)(webException.Response as HttpWebResponse).StatusCode == 400)
                        {
                           // there's a twitter error
                            FeedErrorMessage = LocalizationSource.Messages[TimelineFeedFragmentId.NoTweetsMessage];
                            var exception = LoggedException.Create("error 400");
                        }
                    }
                    else
                    {
                        // general error, failed to load tweets, check internet connection and try again
                        FeedErrorMessage = LocalizationSource.Messages[TimelineFeedFragmentId.NoTweetsMessage];
                    }
                }
                else
                {
                    // For errors that are not WebExceptions no FeedErrorMessage is set; the error
                    // is only logged, and only while the fragment is still alive.
                    if (!this.IsDestroyed())
                    {
                        // Uses the exception's ToString, or fixed text when no error object was
                        // passed.
                        var message = error == null ? "Error message not specified." : (error as Exception).ToString();
                        Log(string.Format("Unable to open your Twitter feed. Error details: {0}. This error has been logged for immediate attention so please try again later.", message, false));
                    }
				}
			}
		}

		/// <summary>
		/// Public accessor to refresh the list
		/// </summary>
		public override void RefreshList()
		{
            // With a data source, results come back through FeedLoadedHandler or
            // FeedFailedHandler, and only while they are subscribed; without one, the base refresh
            // runs.
            if(_homeTweet != null)
            {
                _homeTweet.Load(true);
                return;
            }
			else
			{
				base.RefreshList();
			}
		}

		/// <summary>
		/// Triggered when the user is off screen
		/// </summary>
		internal override void ItemPause()
		{
			base.ItemPause();
			StopLoadingIndicator();

			// Initialising is set to true on pause as well as on resume.
			Initialising = true;
		}

		/// <summary>
		/// Triggered when the user reaches the feed again
		/// </summary>
		internal override void ItemResume()
		{
			base.ItemResume();

			Initialising = true;
		}

		/// <summary>
		/// Fills a list row with the tweet
		/// </summary>
		/// <param name="position"></param>
		/// <param name="viewHolder"></param>
		/// <param name="dataObject"></param>
		protected override void UpdateViewHolder(int position, TweetViewHolder viewHolder, Tweet dataObject)
		{
			base.UpdateViewHolder(position, viewHolder, dataObject);
			// A missing user or a null name gives an empty string; a missing screen name therefore
			// shows as a bare "@".
			var name = dataObject.User != null ? dataObject.User.Name ?? string.Empty : string.Empty;
			var screenName = dataObject.User != null ? dataObject.User.ScreenName ?? string.Empty : string.Empty;
			viewHolder.Bind(name, "@" + screenName, dataObject.Text, Utils.ToRelativeTime(dataObject.TimeStamp), dataObject);
		}
				
		/// <summary>
		/// Handles the feed if it's tapped
		/// </summary>
		/// <param name="viewHolder"></param>
		protected override void HandleOnItemTapped(TweetViewHolder viewHolder)
		{
			if (_feedData == null)
			{
				// Targets TweetFragment and is created only once per fragment instance.
				_feedData = ApplicationItem.FromPageConfigurationSource(TimelineFeedFragmentId.NextPageToShowWhenSingleTap, typeof(TweetFragment), true, null, null);
			}

			// if the tappedObject is not null
			var tappedObject = viewHolder.DataObject;
		    if (tappedObject != null)
			{
				_feedData.Arguments[TimelineFeedFragmentId.TweetArgument] = tappedObject;
					// and set the images to be shown in the detail
				_feedData.Arguments[PhotoGalleryFragmentId.ItemsArgument] = this.FeedItems.Select(i => (IImageDAO)i).ToList();
				var page = Builder.BuildPage(_feedData,tappedObject);

				this.DisplayPage(_feedData, true );
			}
		}

		IList<Tweet> FeedItems => Items;

		View Header()
		{
			// makeViews looks views up inside rootView, so the inflation must come first.
			rootView = InflateView(2130903167, (ViewGroup)ListView);
            makeViews();

		    // This inflated block becomes the first pager page further down, so it is moved out of
		    // its inflated place.
		    var imageContainer = rootView.FindViewById<FrameLayout>(2131427748);

			// set up banner image
			var imageLayoutContainer = new FrameLayout(this.Context);
			imageLayoutContainer.LayoutParameters = new LinearLayout.LayoutParams(
				ViewGroup.LayoutParams.MatchParent, AndroidExtensions.Ios(155));

			// The banner container is inserted at index 0 of imageContainer's parent, ahead of the
			// other children there.
			imageContainer.GetParent().AddView(imageLayoutContainer, 0);

			_homeImageView.LayoutParameters = new FrameLayout.LayoutParams(
						ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			_homeImageView.SetScaleType(ImageView.ScaleType.CenterCrop);

			// The banner image is detached from its inflated parent and fills the banner container
			// behind the pager added next.
			imageLayoutContainer.AddView(this._homeImageView.RemoveFromParent());

			// Set up viewpager
			{
				_textViewTweetProfileDescription = new RichTextView(this.Context)
				{
					TextSize = 15,
					Gravity = GravityFlags.Center
				};
				_textViewTweetProfileDescription.MatchParent(true, true);

				_textViewTweetProfileDescription.ApplyFont(ApplicationItem.Theme, "");
				_textViewTweetProfileDescription.SetAutoResize(false);

				// Semi-transparent black (alpha 70 of 255) behind the description, so the text
				// stays readable over the banner.
				_textViewTweetProfileDescription.SetBackgroundColor(new Color(0, 0, 0, 70));

				var stack = new ViewPagerWithEvents(this.Context);
				stack.MatchParent(true, true);
				imageLayoutContainer.AddView(stack);

				// Page order is fixed: the profile block is page 0 and the description is page 1.
				var views = new List<View>();
				views.Add(imageContainer);
				views.Add(_textViewTweetProfileDescription);

				stack.Adapter = new TweetProfileViewAdapter(views);

				var indicator = new CirclePageIndicator(this.Context);
				indicator.LayoutParameters = new FrameLayout.LayoutParams(
								ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
				{
					Gravity = GravityFlags.Bottom | GravityFlags.CenterHorizontal
				};
				// The indicator is added after the pager, so the FrameLayout draws it on top, at
				// the bottom centre of the banner.
				indicator.SetViewPager(stack);
				indicator.SetRoundedBackground(new Color(0, 0, 0, 50),12);

				indicator.SetPadding(10);
				imageLayoutContainer.AddView(indicator);
			}

			return rootView;
		}

		void makeViews()
		{
			// Lookups run only when AndroidExtensions.IsDestroyed reports the cached name view as
			// destroyed; otherwise the existing references are kept and not themed again.
			if(AndroidExtensions.IsDestroyed(_textViewPersonName))
			{
				_homeImageView = rootView.FindViewById<DWImageView>(2131427749);
				_textViewPersonName = rootView.FindViewById<TextView>(2131427751);
				_textViewUsername = rootView.FindViewById<TextView>(2131427739);
				_linearLayoutFollowers = rootView.FindViewById<LinearLayout>(2131427747);
				_buttonFollow = rootView.FindViewById<Button>(2131427756);
				_buttonFollow.SetText(LocalizationSource.Messages["followButton"], false);
				_textViewNumberTweets = rootView.FindViewById<TextView>(2131427752);
				_textViewFollowersNumber = rootView.FindViewById<TextView>(2131427754);
				_textViewFollowersText = rootView.FindViewById<TextView>(2131427753);
				_textViewFollowersText.SetText(LocalizationSource.Messages["followers"], false);
				_textViewFollowingText = rootView.FindViewById<TextView>(2131427755);
				_textViewFollowingText.SetText(LocalizationSource.Messages["following"], false);
				// Called after the lookups so the newly found views get fonts and colours;
				// ApplyTheme skips styling while the name view is disposed or null.
				ApplyTheme();
			}
		}

		void SetTweeterData()
		{
			if (Destroyed) return;
			// Guards against a load with no tweets, so FirstOrDefault below always finds an item.
			if (this.FeedItems.Count <= 0) return;

			var tweetThreadAuthor = this.FeedItems.FirstOrDefault()?.OriginalUser;
			var imageView = this.rootView.FindViewById<DWImageView>(2131427750);
			imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
			imageView.ImageUrl = tweetThreadAuthor.ProfileImageUrl;

			_textViewPersonName.Text = tweetThreadAuthor.Name;
			this._textViewUsername.Text = string.Format("@{0}", tweetThreadAuthor.ScreenName);
			this._textViewNumberTweets.Text = tweetThreadAuthor.NumberOfTweets.ToString();
			this._textViewFollowersNumber.Text = tweetThreadAuthor.NumberOfFollowers.ToString();
			if (!string.IsNullOrEmpty(tweetThreadAuthor.ProfileBannerURL))
			{
				// The banner URL gets the "/mobile_retina" suffix appended; with a banner the name
				// and handle turn white, and without one their shadows are cleared.
				this._homeImageView.ImageUrl =
				tweetThreadAuthor.ProfileBannerURL + "/mobile_retina";
				_textViewPersonName.SetTextColor(global::Android.Graphics.Color.White);
				_textViewUsername.SetTextColor(global::Android.Graphics.Color.White);
			}
			else
			{
				_textViewPersonName.SetShadowLayer(0, 0, 0, global::Android.Graphics.Color.Transparent);
				_textViewUsername.SetShadowLayer(0, 0, 0, global::Android.Graphics.Color.Transparent);
			}
			this._linearLayoutFollowers.Visibility = ViewStates.Visible;

			// The description is white on a banner and uses the theme body colour otherwise,
			// matching the name colours chosen above.
			this._textViewTweetProfileDescription.RTD = tweetThreadAuthor.Description;
			this._textViewTweetProfileDescription.SetTextColor
				(string.IsNullOrEmpty(tweetThreadAuthor.ProfileBannerURL) ?
				 Theme.BodyColor : global::Android.Graphics.Color.White);

			if (_followClickHandler != null)
				this._buttonFollow.Click -= _followClickHandler;
			// The lambda captures the author from this load, so the button opens the profile of
			// the current first tweet's original user through an ACTION_VIEW intent.
			_followClickHandler = (sender, e) =>
			{
				StartActivity(
					new Intent(Intent.ActionView,
					global::Android.Net.Uri.Parse(string.Format("http://twitter.com/#!/{0}", tweetThreadAuthor.ScreenName)))
				);
			};
			this._buttonFollow.Click += _followClickHandler;
			// The follow button is enabled only here, after author data has been filled.
			_buttonFollow.Enabled = true;
		}

		class ViewPagerWithEvents : StackedViewPager
		{
			public ViewPagerWithEvents(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			public ViewPagerWithEvents(Context context) : base(context)
			{
			}

			public override bool OnInterceptTouchEvent(MotionEvent ev)
			{
				// Touch interception is decided by AutoCanInterceptTouch instead of the base
				// pager's default.
				return this.AutoCanInterceptTouch(ev);
			}
		}

		class TweetProfileViewAdapter : PagerAdapter
		{
			/// <summary>
			/// The same two View instances are handed out each time a page is created; the adapter
			/// never inflates new views.
			/// </summary>
			internal IList<View> Views { get; private set; }

			internal TweetProfileViewAdapter(IList<View> views)
			{
				this.Views = views;
			}

			public TweetProfileViewAdapter(IntPtr ptr, global::Android.Runtime.JniHandleOwnership x) : base(ptr,x)
			{
			}

			public override int Count => this.Views.Count;

			public override bool IsViewFromObject(View view, Java.Lang.Object @object)
			{
				// Pages are matched by reference, which works because InstantiateItem's result is
				// the key passed back here.
				return @object == view;
			}

			public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
			{
				// Whatever AddTo returns becomes the page key that IsViewFromObject compares and
				// DestroyItem removes from the container.
				return this.Views[position].AddTo(container, 0);
			}

			public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
			{
				container.RemoveView(@object as View);
			}
		}

		/// <summary>
		/// Updates the themeable elements
		/// </summary>
		public override void ApplyTheme()
		{
			// Called from makeViews after the lookups as well as by theme changes, so it must
			// tolerate views that are not yet found.
			base.ApplyTheme();
			// stop execution if the fragment is being destroyed
			// to prevent errors
			if (Destroyed) return;
			// if the textviewpersonname is not destroyed
			// this guarantees the view is still in existence
			// this is to prevent applying styling to an existing deleted view which in turn causes a crash
			if (!JniHelper.IsDisposed(this._textViewPersonName) && this._textViewPersonName != null)
			{
				// assign the fonts and colors from the theme to the design
				this._textViewPersonName.ApplyFont(ApplicationItem.Theme, "");
				this._textViewPersonName.SetTextColor(ApplicationItem.Theme.TitleColor);
				this._textViewUsername.ApplyFont(ApplicationItem.Theme, "");
				this._textViewUsername.SetTextColor(ApplicationItem.Theme.TitleColor);
				this._textViewNumberTweets.ApplyFont(ApplicationItem.Theme, "");
				this._textViewNumberTweets.SetTextColor(ApplicationItem.Theme.SubscriptColor);
				this._textViewFollowersText.ApplyFont(ApplicationItem.Theme, TypefaceStyle.Bold, "");
				this._textViewFollowersText.SetTextColor(ApplicationItem.Theme.SubscriptColor);
				this._textViewFollowersNumber.ApplyFont(ApplicationItem.Theme, "");
				this._textViewFollowersNumber.SetTextColor(ApplicationItem.Theme.SubscriptColor);
				this._textViewFollowingText.ApplyFont(ApplicationItem.Theme, TypefaceStyle.Bold, "");
				this._textViewFollowingText.SetTextColor(ApplicationItem.Theme.SubscriptColor);

				// The followers strip and the follow button take colours from the "cSEC" and
				// "cSECtxt" theme entries, and the button background comes from GetColorSafe with
				// "c10".
				this._linearLayoutFollowers.SetBackgroundColor(ApplicationItem.Theme.ColorDictionary["cSEC"]);
                _buttonFollow.SetBackgroundDrawable(new global::Android.Graphics.Drawables.ColorDrawable(this.ApplicationItem.GetColorSafe(("c10"))));
				this._buttonFollow.SetTextColor(ApplicationItem.Theme.ColorDictionary["cSECtxt"]);
			}
		}
	}
}
