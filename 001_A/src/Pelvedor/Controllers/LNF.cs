/*
 * Lists tweets from the data source registered as "twitter_datasource" under a profile header. JF
 * checks the bearer token, adds the header to the list and looks up the source. PF subscribes the
 * load and failure handlers and then starts a load, BF unsubscribes them, and RC forces a reload.
 * After a load the list is filled and ShowProfile is posted to fill the header from the first
 * tweet's user. Failures become messages chosen by HTTP status, and tapping a cell passes the
 * tweet and the whole list to a child item.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Pelvedor.Components;
using Pelvedor.Components.Services;
using Pelvedor.Components.Views;
using Pelvedor.Components.Controllers;
using Pelvedor.Controllers;
using Pelvedor;
namespace Pelvedor.Controllers
{
	internal sealed partial class LNF:IN<Tweet,LinearLayout,XW>
	{
		/// <summary>
		/// Null when PWF.D finds no source. PF then shows ErrorNoData without subscribing, and RC
		/// falls back to the base.
		/// </summary>
		UYF dataSource;
		TextView nameText;
		TextView screenNameText;
		TextView tweetCountText;
		TextView followerCountText;
		TextView tweetCountLabel;
		TextView followerCountLabel;
		LinearLayout counterLayout;
		Button followButton;
		/// <summary>
		/// Created on the first cell tap and reused for every later tap.
		/// </summary>
		JAF childItem;
		OA profileHeader;
		NX descriptionText;
		DWImageView bannerImage;
		/// <summary>
		/// Static delegates that are each created on first use and then shared by all instances.
		/// </summary>
		static Func<Tweet,String> profileImageSelector;
		static Action<Button> clearButtonAction;
		static Func<Tweet,GYF> feedItemSelector;
		public LNF(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer):base(handle, transfer)
		{
		}
		/// <summary>
		/// Points GetImage at the cached profile-image selector.
		/// </summary>
		public LNF():base(2130903116,2131427434,2130903166,2130903067,2131427432)
		{
			if(LNF.profileImageSelector==null){
				profileImageSelector=new Func<Tweet, string>(LNF.GetProfileImageUrl);
			}
			this.GetImage=LNF.profileImageSelector;
		}
		protected override void JF()
		{
			base.JF();
			// A blank token only reports "errors.missing_auth_credentials" through ZL; setup still
			// continues afterwards.
			if(String.IsNullOrEmpty(this["bearerToken"].Trim())){
				this.ZL("errors.missing_auth_credentials", new object[] {
					true
				});
			}
			((IN<Tweet,LinearLayout,XW>)this).RS.AddHeaderView(this.RS());
			this.dataSource = PWF.D<UYF>("twitter_datasource", this.ApplicationItem, 1);
		}
		/// <summary>
		/// Subscribes both handlers before OZ(false) starts the load, so a load that finishes early
		/// is not missed.
		/// </summary>
		public override void PF()
		{
			base.PF();
			if(this.dataSource==null){
				((UN<Tweet>)this).RS = BEL.D["ErrorNoData"];
				this.FZ();
				return;
			}
			this.FZ();
			this.dataSource.BR+=new BYF(this.OnTweetsLoaded);
			this.dataSource.ER+=new EYF(this.OnTweetsFailed);
			this.EC();
			this.DZ();
			this.dataSource.OZ(false);
		}
		public override void BF()
		{
			base.BF();
			if(this.dataSource!=null){
				// A new delegate with the same target and method compares equal, so these -= calls
				// remove the handlers added in PF.
				this.dataSource.BR-=new BYF(this.OnTweetsLoaded);
				this.dataSource.ER-=new EYF(this.OnTweetsFailed);
			}
		}
		public override void OnDestroyView()
		{
			Button next=this.followButton;
			if(LNF.clearButtonAction==null){
				clearButtonAction=new Action<Button>(LNF.ClearButtonText);
			}
			// Clears the follow button's text through the cached ClearButtonText before the base
			// destroys the view.
			next.NotDestroyed<Button>(LNF.clearButtonAction);
			base.OnDestroyView();
		}
		/// <summary>
		/// Cells without a tweet are ignored. Otherwise "ChildItem" receives the tweet and "Tweets"
		/// receives the whole list as GYF items, then KL opens the child.
		/// </summary>
		protected override void JZ(XW cell)
		{
			if(this.childItem==null){
				this.childItem = this.ApplicationItem.G("ChildItem", typeof(QYF), true, null, null);
			}
			Tweet tweet = cell.DataObject;
			if(tweet!=null){
				this.childItem.Arguments["ChildItem"]=tweet;
				Dictionary<String,Object> arguments = this.childItem.Arguments;
				string key = "Tweets";
				IList<Tweet> tweets = this.Tweets;
				if(LNF.feedItemSelector==null){
					feedItemSelector=new Func<Tweet, GYF>(LNF.ToFeedItem);
				}
				// ToFeedItem returns the tweet itself, so this only relies on Tweet converting to
				// GYF.
				arguments[key]=tweets.Select<Tweet,GYF>(LNF.feedItemSelector).ToList<GYF>();
				JAF target =ALF.D(this.childItem,tweet);
				this.KL(this.childItem,true);
			}
		}
		IList<Tweet> Tweets{
			get{
				return ((UN<Tweet>)this).RS;
			}
		}
		void BindProfileHeader()
		{
			if(this.nameText.jkm()){
				this.bannerImage = this.profileHeader.FindViewById<DWImageView>(2131427734);
				this.nameText = this.profileHeader.FindViewById<TextView>(2131427736);
				this.screenNameText = this.profileHeader.FindViewById<TextView>(2131427724);
				this.counterLayout=this.profileHeader.FindViewById<LinearLayout>(2131427732);
				this.followButton = this.profileHeader.FindViewById<Button>(2131427741);
				TextView key = this.followButton.jkq(BEL.D["FollowsTwitterText"],false);
				this.tweetCountText = this.profileHeader.FindViewById<TextView>(2131427737);
				this.followerCountText=this.profileHeader.FindViewById<TextView>(2131427739);
				this.tweetCountLabel = this.profileHeader.FindViewById<TextView>(2131427738);
				TextView key2 = this.tweetCountLabel.jkq(BEL.D["Tweets"],false);
				this.followerCountLabel = this.profileHeader.FindViewById<TextView>(2131427740);
				TextView key3 = this.followerCountLabel.jkq(BEL.D["Followers"],false);
				this.ApplyTheme();
			}
		}
		/// <summary>
		/// Fills the list from the source's results between QC and KC. The header is filled later
		/// through OE.C, once the list holds the tweets that ShowProfile reads.
		/// </summary>
		void OnTweetsLoaded(KYF source)
		{
			this.QC ();
			this.OC(this.dataSource.RS);
			this.KC ();
			((UN<Tweet>)this).RS = BEL.D["ErrorNoData"];
			OE.C(new Action(this.ShowProfile));
		}
		/// <summary>
		/// An empty list replaces a null one so later count checks work. A message is chosen only
		/// when no tweets are shown. A 401 or 404 response gets text formatted with the source's
		/// username, and a 400 gets ErrorNoData plus an IIL alert. Other statuses leave the message
		/// as it was, a WebException without a response gets ErrorNoData, and any other error goes
		/// to ZL as "Unknown error (...)".
		/// </summary>
		void OnTweetsFailed(KYF source, Object error, NTF status)
		{
			this.QC ();
			if (this.Tweets == null)
			{
				OC(new List<Tweet>());
			}
			this.KC();
			if(((UN<Tweet>)this).RS==null||((UN<Tweet>)this).RS.Count==0){
				WebException webError = error as WebException;
				if (webError!=null){
					if (webError.Response!=null){
						if ((webError.Response as HttpWebResponse).StatusCode==HttpStatusCode.Unauthorized){
							((UN<Tweet>)this).RS = string.Format(BEL.D["ErrorNoResultsTextUnauthorized"], this.dataSource.Username);
						}
						else if ((webError.Response as HttpWebResponse).StatusCode==HttpStatusCode.NotFound)
						{
							((UN<Tweet>)this).RS = string.Format(BEL.D["ErrorNoResultsTextNotFound"], this.dataSource.Username);
						}
						else if ((webError.Response as HttpWebResponse).StatusCode==HttpStatusCode.BadRequest)
						{
							((UN<Tweet>)this).RS = BEL.D["ErrorNoData"];
							IIL alert = IIL.G("alert_request_parameter_invalid__", new object[0]);
						}
					}
					else
						((UN<Tweet>)this).RS = BEL.D["ErrorNoData"];
				}
				else
					this.ZL(string.Format("Unknown error ({0})", (error as Exception).ToString() ?? string.Empty), new object[]
				        {
						false
					});
			}
		}
		/// <summary>
		/// Asks the source for a forced reload with OZ(true), or defers to the base when there is
		/// no source.
		/// </summary>
		public override void RC()
		{
			if(this.dataSource!=null)
				this.dataSource.OZ(true);
			else
				base.RC();
		}
		internal override void YC()
		{
			// Unlike NC, YC also calls QC before setting base.RS to true.
			base.YC();
			QC();
			base.RS=true;
		}
		internal override void NC()
		{
			base.NC();
			base.RS=true;
		}
		protected override void SZ(Int32 position, XW cell, Tweet tweet)
		{
			base.SZ(position, cell, tweet);
			XW target=cell;
			string name=((tweet.User!=null) ? (tweet.User.Name ?? string.Empty): string.Empty);
			string prefix="@";
			string screenName=((tweet.User!=null) ? (tweet.User.ScreenName ?? string.Empty) : string.Empty);
			target.RS(name,prefix+screenName,tweet.Text,tweet.TimeStamp.C(),(GYF)tweet);
		}
		public override void ApplyTheme()
		{
			base.ApplyTheme();
			// When yg is set, only the base theme runs.
			if(this.yg){
				return;
			}
			// Header views are styled only when nameText exists and RGF.D rejects it. The follow
			// button takes its background from "TintColor" and its text colour from
			// "HighlightsColor".
			if(!RGF.D(this.nameText) && this.nameText!=null)
			{
				this.nameText.D( this.ApplicationItem.R, "");
				this.nameText.SetTextColor(this.ApplicationItem.R.TitleColor);
				this.screenNameText.D( this.ApplicationItem.R, "");
				this.screenNameText.SetTextColor(this.ApplicationItem.R.TitleColor);
				this.tweetCountText.D( this.ApplicationItem.R, "");
				this.tweetCountText.SetTextColor(this.ApplicationItem.R.SubscriptColor);
				this.tweetCountLabel.D( this.ApplicationItem.R, TypefaceStyle.Bold, "");
				this.tweetCountLabel.SetTextColor(this.ApplicationItem.R.SubscriptColor);
				this.followerCountText.D( this.ApplicationItem.R, "");
				this.followerCountText.SetTextColor(this.ApplicationItem.R.SubscriptColor);
				this.followerCountLabel.D( this.ApplicationItem.R, TypefaceStyle.Bold, "");
				this.followerCountLabel.SetTextColor(this.ApplicationItem.R.SubscriptColor);
				this.counterLayout.SetBackgroundColor(this.ApplicationItem.R.D["ThinBrdColor"]);
				this.followButton.SetBackgroundDrawable(new ColorDrawable(DZF.D(this.ApplicationItem, "TintColor")));
				this.followButton.SetTextColor(this.ApplicationItem.R.D["HighlightsColor"]);
			}
		}
		/// <summary>
		/// Returns empty for a tweet without a user. ProfileImageUrl itself may still be null.
		/// </summary>
		private static string GetProfileImageUrl(Tweet tweet)
		{
			if(tweet.User==null)
				return string.Empty;
			return tweet.User.ProfileImageUrl;
		}
		private static void ClearButtonText(Button button)
		{
			CKL.D(button, "");
		}
		private static GYF ToFeedItem(Tweet tweet)
		{
			return tweet;
		}
		/// <summary>
		/// Reads only the first tweet's OriginalUser. With a banner, the image URL gets "/web"
		/// appended and the name text turns white. Without one, the text shadows are removed and
		/// the description uses the body colour. The follow button is enabled only here, and its
		/// handler opens the user's profile page built from the screen name.
		/// </summary>
		private void ShowProfile()
		{
			if(this.yg){
				return;
			}
			if (this.Tweets.Count>0)
			{
				User user=this.Tweets.FirstOrDefault<Tweet>().OriginalUser;
				DWImageView imgProfile = this.profileHeader.FindViewById<DWImageView>(2131427735);
				imgProfile.SetScaleType(ImageView.ScaleType.CenterCrop);
				imgProfile.ImageUrl=user.ProfileImageUrl;
				this.nameText.Text=user.Name;
				this.screenNameText.Text=string.Format("@{0}", user.ScreenName);
				this.tweetCountText.Text=user.NumberOfTweets.ToString();
				this.followerCountText.Text=user.NumberOfFollowers.ToString();
				if(!String.IsNullOrEmpty(user.ProfileBannerURL)){
					this.bannerImage.ImageUrl=String.Concat(user.ProfileBannerURL,"/web");
					this.nameText.SetTextColor(Color.White);
					this.screenNameText.SetTextColor(Color.White);
				}else{
					this.nameText.SetShadowLayer(0f,0f,0f,Color.Transparent );
					this.screenNameText.SetShadowLayer(0f,0f,0f,Color.Transparent );
				}
				this.counterLayout.Visibility=ViewStates.Visible;
				this.descriptionText.ZR=user.Description;
				this.descriptionText.SetTextColor(String.IsNullOrEmpty(user.ProfileBannerURL)?((PS)this).RS.BodyColor:Color.White);
				this.followButton.Click+=(s,e)=>{
					StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(string.Format("http://twitter.com/{0}",user.ScreenName))));
				};
				this.followButton.Enabled=true;
			}
		}
		/// <summary>
		/// Pager adapter over a fixed list of views. InstantiateItem adds the view at index 0 of
		/// the container and returns it, so IsViewFromObject can compare references. DestroyItem
		/// removes that same view.
		/// </summary>
		sealed class AYF : PagerAdapter
		{
			IList<View> views;
			
			internal AYF(IList<View> views)
			{
				this.Views = views;
			}

			public AYF(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			internal IList<View> Views
			{
				get
				{
					return this.views;
				}
				private set
				{
					this.views = value;
				}
			}
			public override int Count
			{
				get
				{
					return Views.Count;
				}
			}
			public override bool IsViewFromObject(View view, Java.Lang.Object @object)
			{
				return @object==view;
			}
			public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
			{
				return Views[position].AddTo(container, 0);
			}
			public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
			{
				container.RemoveView(@object as View);
			}
		}
		sealed class DNF:StackedViewPager
		{
			public DNF(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer):base(handle, transfer)
			{
			}
			public DNF(Context context):base(context)
			{
			}
			/// <summary>
			/// The intercept decision is left entirely to D(ev).
			/// </summary>
			public override bool OnInterceptTouchEvent(MotionEvent ev)
			{
				return this.D(ev);
			}
		}
	}
}
