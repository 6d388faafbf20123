/*
 * Shows a list of tweets under a profile header. HA adds the header view and fetches the KGA feed
 * source, and QA subscribes to its loaded and failed events before starting a load with UF(false);
 * OA removes those subscriptions. OnFeedLoaded fills the list and schedules ShowProfile, which
 * fills the header from the first tweet's OriginalUser. OnFeedFailed picks a message from the HTTP
 * status when nothing is shown. Tapping a row in HF opens a reusable detail item that is given the
 * tapped tweet and the whole current list.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	internal sealed partial class TwitterFeedScreen : NC <Tweet, LinearLayout, TV>
	{
		/// <summary>
		/// Null when DataConnectors returns no source; QA and PI then fall back to a message or to
		/// base behaviour instead of loading.
		/// </summary>
		private KGA feed;

		private TextView nameText;

		private TextView screenNameText;

		private TextView tweetCountText;

		private TextView followerCountText;

		private TextView tweetsLabel;
		private TextView followersLabel;

		private LinearLayout profileLayout;

		private Button profileButton;

		/// <summary>
		/// Kept so ShowProfile can detach the previous delegate before attaching one for the newly
		/// loaded user.
		/// </summary>
		private EventHandler profileClickHandler;


		/// <summary>
		/// Created on the first row tap and reused for later taps, with only its Arguments
		/// replaced.
		/// </summary>
		private LMA detailItem;


		private NM headerView;

		private ZX descriptionText;

		private DWImageView bannerImage;

		public TwitterFeedScreen (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		public TwitterFeedScreen ()
			: base(2130903116, 2131427434, 2130903166, 2130903067, 2131427432)
		{
			// Used as the row image source; a tweet with no User yields an empty string rather
			// than throwing.
			GetImage = GetProfileImageUrl;
		}

		protected override void HA ()
		{
			base.HA ();

			// A value that is only whitespace counts as missing, so DE is called for it too.
			if (string.IsNullOrEmpty (base [UQI.Z(138788)].Trim ())) {
				DE (UQI.Z(211928), true);
			}

			((NC <Tweet, LinearLayout, TV>)this).WW.AddHeaderView (WW ());

			feed = DataConnectors.GetDataSource <KGA> (UQI.Z(173740), ApplicationItem, 1);
		}

		public override void QA ()
		{
			base.QA ();

			// With no feed source, only a message is set and no load is started.
			if (feed == null) {
				((XC <Tweet>)this).WW = PYE.Z [UQI.Z(212001)];
				AF ();
			} else {
				AF ();
				// Handlers are attached before UF(false) so the completion of this load reaches
				// them; OA detaches them when the screen leaves.
				feed.OP += new SGA (this.OnFeedLoaded);
				feed.YP += new PGA (OnFeedFailed);
				YI ();
				ZF (); 
				feed.UF (false);
			}
		}

		public override void OA ()
		{
			base.OA ();

			if (feed != null) {
				// A new delegate for the same method and target compares equal to the one added in
				// QA, so -= removes that handler.
				feed.OP -= new SGA (this.OnFeedLoaded);
				feed.YP -= new PGA (OnFeedFailed);
			}
		}

		public override void OnDestroyView ()
		{
			profileButton.NotDestroyed (new Action<Button> (ClearButton));

			base.OnDestroyView ();
		}

		protected override void HF (TV item)
		{
			if (detailItem == null) {
				detailItem = base.ApplicationItem.Q (UQI.Z(210721), typeof(MGA), true);
			}

			var tweet = item.DataObject;

			if (tweet != null) {
				detailItem.Arguments [UQI.Z(210721)] = tweet;
				// The detail item gets the full list converted through AsListItem, so it can reach
				// tweets other than the tapped one.
				detailItem.Arguments [UQI.Z(210732)] = Tweets.Select <Tweet, OGA> (AsListItem).ToList ();

				IIA.Z (detailItem, tweet);
				PE (detailItem, true);
			}
		}

		private IList <Tweet> Tweets {
			get {
				return ((XC <Tweet>)this).WW;
			}
		}

		private void BindHeaderViews ()
		{
			if (nameText.jlf ()) {
				bannerImage = headerView.FindViewById <DWImageView> (2131427734);
				nameText = headerView.FindViewById <TextView> (2131427736);
				screenNameText = headerView.FindViewById <TextView> (2131427724);
				profileLayout = headerView.FindViewById <LinearLayout> (2131427732);
				profileButton = headerView.FindViewById <Button> (2131427741);
				profileButton.jlj (PYE.Z [UQI.Z(212040)], false);
				tweetCountText = headerView.FindViewById <TextView> (2131427737);
				followerCountText = headerView.FindViewById <TextView> (2131427739);
				tweetsLabel = headerView.FindViewById <TextView> (2131427738);
				tweetsLabel.jlj (PYE.Z [UQI.Z(210732)], false);
				followersLabel = headerView.FindViewById <TextView> (2131427740);
				followersLabel.jlj (PYE.Z [UQI.Z(212055)], false);
				ApplyTheme ();
			}
		}

		/// <summary>
		/// The list is replaced between NI and SI, then ShowProfile is queued through GY.I rather
		/// than called directly.
		/// </summary>
		private void OnFeedLoaded (WGA source)
		{
			NI ();
			UI (this.feed.WW);
			SI ();
			((XC <Tweet>)this).WW = PYE.Z [UQI.Z(210745)];

			GY.I (ShowProfile);
		}

		/// <summary>
		/// The list is set to an empty one when null, so the Count check below and later reads of
		/// Tweets have a list. Messages are set only when no tweets are shown. Example: a 401
		/// response gives a message formatted with feed.Username; 404 gives a different formatted
		/// message; 400 gives the generic message and calls UXE.Q; other statuses change nothing. A
		/// WebException without a response gives the generic message, and any other error goes to
		/// DE with its text.
		/// </summary>
		private void OnFeedFailed (WGA source, object error, NTA state)
		{
			NI ();

			if (Tweets == null)
				UI (new List<Tweet> ());

			SI ();

			if (Tweets == null || Tweets.Count == 0) {
				var ex = error as WebException;
				if (ex != null) {
					if (ex.Response != null) {
						if ((ex.Response as HttpWebResponse).StatusCode == HttpStatusCode.Unauthorized) {
							((XC <Tweet>)this).WW = string.Format (PYE.Z [UQI.Z(212074)], this.feed.Username);

						} else if ((ex.Response as HttpWebResponse).StatusCode == HttpStatusCode.NotFound) {
							((XC <Tweet>)this).WW = string.Format (PYE.Z [UQI.Z(212177)], this.feed.Username);
						} else if ((ex.Response as HttpWebResponse).StatusCode == HttpStatusCode.BadRequest) {
							((XC <Tweet>)this).WW = PYE.Z [UQI.Z(210745)];
							UXE.Q (UQI.Z(212238));
						}
					} else {
						((XC <Tweet>)this).WW = PYE.Z [UQI.Z(210745)];
					}
				} else {
					DE (string.Format (UQI.Z(212293), (error as Exception).ToString ()), false);
				}
			}
		}

		/// <summary>
		/// With a feed, refresh calls UF(true) instead of the base refresh.
		/// </summary>
		public override void PI ()
		{
			if (this.feed != null)
				this.feed.UF (true);
			else
				base.PI ();
		}

		internal override void GI ()
		{
			base.GI ();
			NI ();

			base.WW = true;
		}

		internal override void CI ()
		{
			base.CI ();
			base.WW = true;
		}

		protected override void WF (int position, TV item, Tweet tweet)
		{
			base.WF (position, item, tweet);

			// A missing User or name becomes an empty string. Example: a tweet with User null gets
			// name "" and a second argument that is only the UQI.Z prefix.
			item.WW (tweet.User == null ? string.Empty : tweet.User.Name ?? string.Empty, (UQI.Z(210971) + (tweet.User == null ? string.Empty : tweet.User.ScreenName ?? string.Empty)), tweet.Text, QSE.I (tweet.TimeStamp), tweet);
		}

		public override void ApplyTheme ()
		{
			base.ApplyTheme ();

			if (yp)
				return;

			// Header styling runs only once nameText is bound, so calls before BindHeaderViews do
			// nothing here.
			if (!KDA.Z (nameText) && nameText != null) {

				nameText.Z (ApplicationItem.O);

				nameText.SetTextColor (ApplicationItem.O.TitleColor);

				screenNameText.Z (ApplicationItem.O);
				screenNameText.SetTextColor (ApplicationItem.O.TitleColor);

				tweetCountText.Z (ApplicationItem.O);
				tweetCountText.SetTextColor (ApplicationItem.O.SubscriptColor);

				tweetsLabel.Z (ApplicationItem.O, TypefaceStyle.Bold, "");
				tweetsLabel.SetTextColor (ApplicationItem.O.SubscriptColor);

				followerCountText.Z (ApplicationItem.O);
				followerCountText.SetTextColor (ApplicationItem.O.SubscriptColor);

				followersLabel.Z (ApplicationItem.O, TypefaceStyle.Bold, "");
				followersLabel.SetTextColor (ApplicationItem.O.SubscriptColor);
				profileLayout.SetBackgroundColor (ApplicationItem.O.Z [UQI.Z(126226)]);
				profileButton.SetBackgroundDrawable (new ColorDrawable (FFA.Z (ApplicationItem, UQI.Z(105411))));

				profileButton.SetTextColor (ApplicationItem.O.Z [UQI.Z(86840)]);
			}
		}

		/// <summary>
		/// Captures one user so the click opens an Intent whose URI is formatted from that user's
		/// ScreenName.
		/// </summary>
		private sealed class ProfileClickHandler
		{
			public User Profile;
			public TwitterFeedScreen Owner;
		
			public void OnClick (object sender, EventArgs e)
			{
				Owner.StartActivity (new Intent (UQI.Z(96397), global::Android.Net.Uri.Parse (string.Format (UQI.Z(588537), Profile.ScreenName))));
			}
		}

		private static string GetProfileImageUrl (Tweet tweet)
		{
			if (tweet.User == null)
				return string.Empty;
			return tweet.User.ProfileImageUrl;
		}

		private static void ClearButton (Button button)
		{
			QSE.Z (button, "");
		}

		/// <summary>
		/// Each page is one of the given views. IsViewFromObject compares by reference, so the
		/// object that InstantiateItem returns from AddTo must be the view itself for pages to
		/// match.
		/// </summary>
		private sealed class ProfilePagerAdapter : global::Android.Support.V4.View.PagerAdapter
		{
			private IList <View> views;

			internal ProfilePagerAdapter (IList <View> views)
			{
				Views = views;
			}

			public ProfilePagerAdapter (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
				: base(handle, transfer)
			{
			}

			internal IList <View> Views {
				get {
					return views;
				}
				private set {
					views = value;
				}
			}

			public override int Count {
				get {
					return Views.Count;
				}
			}

			public override bool IsViewFromObject (View view, Java.Lang.Object @object)
			{
				return @object == view;
			}

			public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
			{
				return Views [position].AddTo (container, 0);
			}

			public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object)
			{
				container.RemoveView (@object as View);
			}
		}

		private sealed class ProfileViewPager : Pelvedor.Components.Views.StackedViewPager
		{
			public ProfileViewPager (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
				: base(handle, transfer)
			{
			}

			public ProfileViewPager (global::Android.Content.Context context)
				: base(context)
			{
			}

			public override bool OnInterceptTouchEvent (MotionEvent ev)
			{
				return AndroidExtensions.Z (this, ev);
			}
		}

		/// <summary>
		/// Relies on Tweet converting implicitly to OGA, either as a subtype or through a
		/// conversion operator.
		/// </summary>
		private static OGA AsListItem (Tweet tweet)
		{
			return tweet;
		}

		private void ShowProfile ()
		{
			if (yp)
				return;

			// Nothing is shown while the list is empty; the header data come from the first
			// tweet's OriginalUser.
			if (Tweets.Count > 0) {

				var user = Tweets.FirstOrDefault ().OriginalUser;

				var avatar = headerView.FindViewById <DWImageView> (2131427735);
				avatar.SetScaleType (ImageView.ScaleType.CenterCrop);

				avatar.ImageUrl = user.ProfileImageUrl;

				nameText.Text = user.Name;
				screenNameText.Text = string.Format (UQI.Z(210974), user.ScreenName);
				tweetCountText.Text = user.NumberOfTweets.ToString ();
				followerCountText.Text = user.NumberOfFollowers.ToString ();


				// With a banner, name and screen name are drawn white over the image; without one,
				// their text shadows are cleared and their colours stay as ApplyTheme set them.
				if (!string.IsNullOrEmpty (user.ProfileBannerURL)) {
					bannerImage.ImageUrl = user.ProfileBannerURL + UQI.Z(212360);
					nameText.SetTextColor (Color.White);
					screenNameText.SetTextColor (Color.White);
				} else {
					nameText.SetShadowLayer (0, 0, 0, Color.Transparent);
					screenNameText.SetShadowLayer (0, 0, 0, Color.Transparent);
				}

				profileLayout.Visibility = ViewStates.Visible;

				descriptionText.FP = user.Description;
				// Follows the same banner rule: body colour without a banner, white over one.
				descriptionText.SetTextColor (string.IsNullOrEmpty (user.ProfileBannerURL) ? ((SW)this).WW.BodyColor : Color.White);

				// The previous handler is removed before a new one is added, so repeated loads keep
				// a single click handler on the button.
				if (profileClickHandler != null)
					profileButton.Click -= profileClickHandler;
				profileClickHandler = new ProfileClickHandler{ Owner = this, Profile = user }.OnClick;
				profileButton.Click += profileClickHandler;
				profileButton.Enabled = true;
			}
		}
	}
}
