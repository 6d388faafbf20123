/*
 * Shows a list of tweets loaded by a TwitterListLoader taken from the fragment arguments, above a
 * header that shows the profile of the user of the first tweet. OnCreateCore builds the header and
 * reads the loader. OnStart subscribes to the loader's DataLoaded and DataFailed events and starts
 * a load, and OnStop unsubscribes. A successful load fills the list and posts ShowUserDetails to
 * the UI thread to fill the header labels, banner and follow button. A failed load that leaves the
 * list empty chooses the empty-state text from the HTTP status of the error.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Components.Views;
using Pelvedor.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Pelvedor
{
	/// <summary>
	/// Fragment that displays twitter list from one users.
	/// </summary>
	internal sealed class DetailTweetListFragment : ViewList<Tweet, LinearLayout, ListViewHolder>
	{
		/// <summary>
		/// Read from the "WidgetSettings" argument in OnCreateCore; when it is null, OnStart shows
		/// the sample-data empty state and RefreshFragment falls back to the base refresh.
		/// </summary>
		TwitterListLoader twitterLoader;

		/// <summary>
		/// Inflated once in GetHeaderView and added to the recycler view; FindHeaderViews and
		/// ShowUserDetails look up their child views inside it.
		/// </summary>
		View header;
		TextView labelName;
		TextView labelReference;
		TextView labelFollowers;
		TextView labelFollowersText;

		TextView labelTweets;
		TextView labelTweetsText;

		LinearLayout twitterStatistics;
		Button followButton;
		/// <summary>
		/// Keeps the current follow handler so ShowUserDetails can detach it before attaching a new
		/// one; without it every load would add another handler and one click would open the follow
		/// page several times.
		/// </summary>
		EventHandler followButtonClick;

		/// <summary>
		/// Created on the first item click and reused afterwards; later clicks only replace its
		/// arguments.
		/// </summary>
		ApplicationItem tweetDetailItem;
		/// <summary>
		/// Second page of the header pager, which holds the user's description as HTML.
		/// </summary>
		LabelWidget description;

		/// <summary>
		/// Banner image, moved out of the inflated layout into the pager frame by GetHeaderView.
		/// </summary>
		DWImageView twitterBackground;

		#region ContructorAndClicks
		public DetailTweetListFragment() : base(2130903118, 2131493001, 2130903176, 2130903069, 2131492999)
		{
			// Each tweet's list image is its user's profile image URL, or an empty string when the
			// tweet has no user.
			GetImage = t => t.User != null ? t.User.ProfileImageUrl : string.Empty;
		}

		/// <summary>
		/// Constructor used by the Xamarin runtime to wrap an existing Java instance; GetImage is
		/// not assigned on this path.
		/// </summary>
		public DetailTweetListFragment(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{

		}

		protected override void OnCreateCore()
		{
			base.OnCreateCore();

			// An empty or whitespace-only search term opens the configuration page, but creation
			// still goes on to add the header and read the loader.
			if (String.IsNullOrEmpty(this["NewsSearchterm"].Trim()))
			{
				OnShowConfigPage("NewsListItem", true);
			}

			RecyclerView.AddHeaderView(GetHeaderView());

			// The loader is read after the header is added, so OnStart always finds the header
			// views ready.
			twitterLoader = Arguments.Get<TwitterListLoader>("WidgetSettings", ApplicationItem);
		}

		public override void OnStart()
		{
			base.OnStart();
			// Without a loader no events are subscribed and no load starts; only the sample-data
			// empty state is shown.
			if (twitterLoader == null)
			{
				EmptyState = Translations.Strings["SampleData"];
				InitializeEmptyView();
				return;
			}

			InitializeEmptyView();
			// Subscribing here and unsubscribing in OnStop keeps the handlers paired, so a stopped
			// fragment gets no callbacks and repeated start/stop cycles add no duplicate handlers.
			twitterLoader.DataLoaded += TwitterLoader_DataLoaded;
			twitterLoader.DataFailed += TwitterLoader_DataFailed;
			ShowLoading();
			ShowRefreshIndicator();
			// The first load passes false, while RefreshFragment passes true.
			twitterLoader.LoadData(false);
		}

		public override void OnStop()
		{
			base.OnStop();
			if (twitterLoader != null)
			{
				twitterLoader.DataLoaded -= TwitterLoader_DataLoaded;
				twitterLoader.DataFailed -= TwitterLoader_DataFailed;
			}
		}

		public override void OnDestroyView()
		{
			// Click handlers are removed from the follow button before the base tears down the
			// views, so the handler set in ShowUserDetails is dropped along with the view.
			AndroidExtensions.NotDestroyed(followButton, button => button.RemoveEventHandlers("Click"));
			base.OnDestroyView();
		}

		public override void RefreshFragment()
		{
			if (twitterLoader != null)
			{
				// With a loader, a refresh reloads through it and skips the base refresh entirely.
				twitterLoader.LoadData(true);
				return;
			}
			base.RefreshFragment();
		}

		/// <summary>
		/// Order matters: the list is updated before loading is hidden, and the header update is
		/// posted so it runs later on the UI thread and reads the newly loaded Tweets.
		/// </summary>
		private void TwitterLoader_DataLoaded(DataLoader loader)
		{
			HideRefreshIndicator();
			UpdateDataList(twitterLoader.Data);
			HideLoading();
			EmptyState = Translations.Strings["oops, it seems we have exceeded the daily quota for Twitter"];
			UiThread.Post(ShowUserDetails);
		}

		/// <summary>
		/// When nothing was loaded before, an empty list is set so the view has data to show. An
		/// error message is chosen only while the list is still empty, so tweets already shown stay
		/// without error text.
		/// </summary>
		private void TwitterLoader_DataFailed(DataLoader loader, object error, LoadFailureReason reason)
		{
			HideRefreshIndicator();
			if (Tweets == null)
			{
				UpdateDataList(new List<Tweet>());
			}
			HideLoading();

			if (DataList == null || DataList.Count == 0)
			{
				// Status mapping: 401 gives the "correct username" message, 404 the "entered
				// correctly" message and 400 the quota message. Other statuses leave EmptyState
				// unchanged. A WebException with no response also gives the quota message.
				var webException = error as WebException;
				if (webException != null)
				{
					if (webException.Response != null)
					{
						if (((HttpWebResponse)webException.Response).StatusCode == HttpStatusCode.Unauthorized)
						{
							EmptyState = string.Format(Translations.Strings["Could not find the user {0} on Twitter. Is your profile under the correct username?"], twitterLoader.Username);
						}
						else if (((HttpWebResponse)webException.Response).StatusCode == HttpStatusCode.NotFound)
						{
							EmptyState = string.Format(Translations.Strings["Could not find the user {0} on Twitter. Have you entered the username correctly?"], twitterLoader.Username);
						}
						else if (((HttpWebResponse)webException.Response).StatusCode == HttpStatusCode.BadRequest)
						{
							EmptyState = Translations.Strings["oops, it seems we have exceeded the daily quota for Twitter"];

							var toast = Toast.MakeText(this.Activity, string.Format("Try back tomorrow."), ToastLength.Long);
						}
					}
					else
					{
						EmptyState = Translations.Strings["oops, it seems we have exceeded the daily quota for Twitter"];
					}
				}
				else if (!AndroidExtensions.IsDisposed(this))
				{
					string message = error == null ? "null" : (error as Exception).ToString();
					OnShowConfigPage(string.Format("Loading tweets failed: {0} ({1})", message, false));
				}
			}
		}

		#endregion

		/// <summary>
		/// Hiding the indicator here keeps it from staying visible while the fragment is inactive;
		/// both deactivation and activation mark the fragment dirty.
		/// </summary>
		internal override void OnDeactivated()
		{
			base.OnDeactivated();
			HideRefreshIndicator();
			IsDirty = true;
		}

		internal override void OnActivated()
		{
			base.OnActivated();
			IsDirty = true;
		}

		/// <summary>
		/// DataList seen as tweets; it can be null before the first update, which is why DataFailed
		/// checks it.
		/// </summary>
		private IList<Tweet> Tweets
		{
			get { return DataList; }
		}

		/// <summary>
		/// The clicked tweet is stored under "TwitterList" and the whole list, cast to IFeedItem,
		/// under "Tweets" before the item is attached and opened. Holders with no tweet are
		/// ignored.
		/// </summary>
		protected override void OnItemClicked(ListViewHolder holder)
		{
			if (tweetDetailItem == null)
			{
				tweetDetailItem = ApplicationItem.LoadWidget("TwitterList", typeof(TweetFragment), true, null, null);
			}

			var tweet = holder.DataObject;
			if (tweet != null)
			{
				tweetDetailItem.Arguments["TwitterList"] = tweet;
				tweetDetailItem.Arguments["Tweets"] = Tweets.Select(t => (IFeedItem)t).ToList();
				ItemContext.Attach(tweetDetailItem, tweet);
				NavigateTo(tweetDetailItem, true);
			}
		}

		protected override void OnLoadViewHolder(int position, ListViewHolder view, Tweet dataObject)
		{
			base.OnLoadViewHolder(position, view, dataObject);

			var firstName = dataObject.User?.Name ?? string.Empty;
			// The screen name is shown with an "@" in front, for example "@name".
			var surname = "@" + dataObject.User?.ScreenName ?? string.Empty;

			view.PrepareView(firstName, surname, dataObject.Text, dataObject.TimeStamp.GetRelativeTime(), dataObject);
		}

		/// <summary>
		/// Inflates the header and finds its views. It then inserts a 155 dp frame as the first
		/// child of the statistics frame's parent, moves the banner into that frame, and overlays a
		/// two-page pager (statistics frame, then description) with a page indicator at the bottom
		/// centre.
		/// </summary>
		private View GetHeaderView()
		{
			header = InflateView(2130903175, ContentContainer);
			FindHeaderViews();

			var statisticsFrame = header.FindViewById<FrameLayout>(2131493309);
			var pagerFrame = new FrameLayout(Context);
			// Full width; 155 is converted from dp to pixels so the height is the same across
			// screen densities.
			pagerFrame.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, AndroidExtensions.ToPixels(155));
			AndroidExtensions.GetParent(statisticsFrame).AddView(pagerFrame, 0);

			twitterBackground.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			twitterBackground.SetScaleType(ImageView.ScaleType.CenterCrop);
			pagerFrame.AddView(AndroidExtensions.RemoveFromParent(twitterBackground));

			description = new LabelWidget(Context) { TextSize = 15f, Gravity = GravityFlags.Center };
			AndroidExtensions.MatchParent(description, true, true);
			description.ApplyTheme(ApplicationItem.Theme, "LargeBody");
			AndroidExtensions.SetFocusable(description, false);
			// A black tint with alpha 70 out of 255 darkens the banner behind the description
			// text.
			description.SetBackgroundColor(new Color(0, 0, 0, 70));

			var pager = new HeaderPager(Context);
			AndroidExtensions.MatchParent(pager, true, true);
			pagerFrame.AddView(pager);
			pager.Adapter = new ViewsPagerAdapter(new List<View> { statisticsFrame, description });

			var indicator = new CirclePageIndicator(Context);
			indicator.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Bottom | GravityFlags.CenterHorizontal };
			indicator.SetViewPager(pager);
			AndroidExtensions.SetRoundedBackground(indicator, new Color(0, 0, 0, 50), 12f);
			AndroidExtensions.SetPaddingInDp(indicator, 10);
			pagerFrame.AddView(indicator);

			return header;
		}

		private void FindHeaderViews()
		{
			// Lookups and theming run only while labelName is null or disposed, so a second call
			// with live views does nothing.
			if (AndroidExtensions.IsNullOrDisposed(labelName))
			{
				twitterBackground = header.FindViewById<DWImageView>(2131493310);
				labelName = header.FindViewById<TextView>(2131493312);
				labelReference = header.FindViewById<TextView>(2131493300);
				twitterStatistics = header.FindViewById<LinearLayout>(2131493308);
				followButton = header.FindViewById<Button>(2131493317);
				AndroidExtensions.SetTextOrHide(followButton, Translations.Strings["Follow"], false);
				labelTweets = header.FindViewById<TextView>(2131493313);
				labelFollowers = header.FindViewById<TextView>(2131493315);
				labelTweetsText = header.FindViewById<TextView>(2131493314);
				AndroidExtensions.SetTextOrHide(labelTweetsText, Translations.Strings["Tweets"], false);
				labelFollowersText = header.FindViewById<TextView>(2131493316);
				AndroidExtensions.SetTextOrHide(labelFollowersText, Translations.Strings["Followers"], false);
				// Called last because ApplyTheme uses every header field assigned above.
				ApplyTheme();
			}
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();
			// Skipped while closing or before labelName is found. Name and reference use
			// TitleColor, and the counters and their captions use SubscriptColor.
			if (IsClosing) return;
			if (!ActivityExtensions.IsDestroyed(labelName) && labelName != null)
			{
				labelName.ApplyTheme(ApplicationItem.Theme, "ItemTitle");
				labelName.SetTextColor(ApplicationItem.Theme.TitleColor);
				labelReference.ApplyTheme(ApplicationItem.Theme, "LargeBody");
				labelReference.SetTextColor(ApplicationItem.Theme.TitleColor);
				labelTweets.ApplyTheme(ApplicationItem.Theme, "LargeBody");
				labelTweets.SetTextColor(ApplicationItem.Theme.SubscriptColor);
				labelTweetsText.ApplyTheme(ApplicationItem.Theme, TypefaceStyle.Bold, "ItemTitle");
				labelTweetsText.SetTextColor(ApplicationItem.Theme.SubscriptColor);
				labelFollowers.ApplyTheme(ApplicationItem.Theme, "LargeBody");
				labelFollowers.SetTextColor(ApplicationItem.Theme.SubscriptColor);
				labelFollowersText.ApplyTheme(ApplicationItem.Theme, TypefaceStyle.Bold, "ItemTitle");
				labelFollowersText.SetTextColor(ApplicationItem.Theme.SubscriptColor);
				twitterStatistics.SetBackgroundColor(ApplicationItem.Theme.CachedThemeValues["item_color"]);
				followButton.SetBackgroundDrawable(new ColorDrawable(ThemeHelper.GetColorFromSeed(ApplicationItem, "primarycolor")));
				followButton.SetTextColor(ApplicationItem.Theme.CachedThemeValues["contrast_color"]);
			}
		}

		private void ShowUserDetails()
		{
			if (IsClosing) return;
			// An empty list leaves the header as it was; otherwise the header shows the
			// OriginalUser of the first tweet.
			if (Tweets.Count > 0)
			{
				var user = Tweets.FirstOrDefault().OriginalUser;

				var profileImage = header.FindViewById<DWImageView>(2131493311);
				profileImage.SetScaleType(ImageView.ScaleType.CenterCrop);
				profileImage.ImageUrl = user.ProfileImageUrl;

				labelName.Text = user.Name;
				labelReference.Text = string.Format("@{0}", user.ScreenName);
				labelTweets.Text = user.NumberOfTweets.ToString();
				labelFollowers.Text = user.NumberOfFollowers.ToString();

				if (!string.IsNullOrEmpty(user.ProfileBannerURL))
				{
					// The 1500x500 size suffix is appended to the banner URL. With a banner, name
					// and reference turn white to stand out on the image; without one, their
					// shadows are cleared.
					twitterBackground.ImageUrl = user.ProfileBannerURL + "/1500x500";
					labelName.SetTextColor(Color.White);
					labelReference.SetTextColor(Color.White);
				}
				else
				{
					labelName.SetShadowLayer(0f, 0f, 0f, Color.Transparent);
					labelReference.SetShadowLayer(0f, 0f, 0f, Color.Transparent);
				}

				twitterStatistics.Visibility = ViewStates.Visible;
				description.HtmlText = user.Description;
				// The description is white over a banner and uses the theme's body color
				// otherwise, matching the name labels above.
				description.SetTextColor(string.IsNullOrEmpty(user.ProfileBannerURL) ? CurrentTheme.BodyColor : Color.White);

				if (followButtonClick != null)
				{
					followButton.Click -= followButtonClick;
				}
				// The handler captures this load's user, so a click opens the follow page with
				// that user's screen name as the screen_name query value.
				followButtonClick = (s, e) =>
				{
					StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(string.Format("https://twitter.com/intent/follow?screen_name={0}", user.ScreenName))));
				};
				followButton.Click += followButtonClick;
				followButton.Enabled = true;
			}
		}

		/// <summary>
		/// Pager adapter over a fixed list of existing views. Each page key is the view itself, so
		/// IsViewFromObject compares the view with the key, InstantiateItem adds the view at index
		/// 0 of the container, and DestroyItem removes it again. Views are reused, never recreated.
		/// </summary>
		private sealed class ViewsPagerAdapter : global::Android.Support.V4.View.PagerAdapter
		{
			internal ViewsPagerAdapter(IList<View> views)
			{
				Views = views;
			}

			public ViewsPagerAdapter(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
			{
			}

			internal IList<View> Views { get; private set; }

			public override int Count
			{
				get { return Views.Count; }
			}

			public override bool IsViewFromObject(View view, Java.Lang.Object @object)
			{
				return @object == view;
			}

			public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
			{
				return AndroidExtensions.AddTo(Views[position], container, 0);
			}

			public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
			{
				container.RemoveView(@object as View);
			}
		}

		/// <summary>
		/// Pager that leaves the decision to intercept a touch to AndroidExtensions.InterceptSwipe.
		/// </summary>
		private sealed class HeaderPager : StackedViewPager
		{
			public HeaderPager(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
			{
			}

			public HeaderPager(Context context) : base(context)
			{
			}

			public override bool OnInterceptTouchEvent(MotionEvent ev)
			{
				return AndroidExtensions.InterceptSwipe(this, ev);
			}
		}
	}
}
