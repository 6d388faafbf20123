/*
 * Loads a user's timeline into memory, using credentials built from defaults that application
 * settings can override. The constructor builds one signed request. Update starts a background
 * thread that asks the shared timeline cache for data keyed by the username's hash code and parses
 * any text returned. Data delivered later comes back through UrlDataUpdated into the same Parse,
 * which swaps timeline under timelinelock and raises OnUpdateCompleted or OnUpdateFailed.
 */
namespace Pelvedor
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Net;
	using Foundation;
	using Newtonsoft.Json;

    [Preserve(AllMembers = true)]
    class TwitterDataUserManager : IUrlDataUpdated<string>, ITwitterDataSource
	{
		internal static readonly string CONSUMER_KEY       = "YOUR_CONSUMER_KEY";
		internal static readonly string CONSUMER_SECRET    = "YOUR_CONSUMER_SECRET";
		internal static readonly string ACCESS_TOKEN       = "YOUR_ACCESS_TOKEN";
		internal static readonly string ACCESS_TOKEN_SECRET= "YOUR_ACCESS_TOKEN_SECRET";

		internal static readonly string  CALLBACK_URL      = "http://127.0.0.1/sign-in-with-twitter/";
		internal static readonly string  REQUESTTOKENURL   = "https://api.twitter.com/oauth/request_token";
		internal static readonly string  USERAUTHORIZATIONURL = "https://api.twitter.com/oauth/authorize";
		internal static readonly string  ACCESSTOKENURL    = "https://api.twitter.com/oauth/access_token";
		
		internal static readonly string TWITTER_BASE_API     = "https://api.twitter.com/1.1/";
		internal static readonly string TWITTER_SETTINGS_STRING = "social_twitter_account_v1_1";
		/// <summary>
		/// Static initializers run in textual order, so TWITTER_BASE_API is already set when these
		/// URLs are formatted.
		/// </summary>
		internal static readonly string TWITTER_TIMELINE_URL = string.Format("{0}statuses/user_timeline.json", TWITTER_BASE_API) ;
		internal static readonly string TWITTER_FRIENDS_URL  = string.Format("{0}friendships/create.json", TWITTER_BASE_API) ;
		internal static readonly string TWITTER_SEARCH       = string.Format("{0}search/tweets.json", TWITTER_BASE_API);

        /// <summary>
        /// Each pair of values is replaced only when both of its settings are non-empty, and the
        /// two pairs are checked independently. For example, an access token with an empty secret
        /// keeps both default access values. A failed settings lookup is ignored and the defaults
        /// stand.
        /// </summary>
        public static OAuthTokens TwitterTokens()
        {
            var tokens = new OAuthTokens
            {
                AccessToken = ACCESS_TOKEN,
                AccessTokenSecret = ACCESS_TOKEN_SECRET,
                ConsumerKey = CONSUMER_KEY,
                ConsumerSecret = CONSUMER_SECRET
            };

            ApplicationItem itm = null;
            try {
                itm = AppData.MitaDex.DreamApp.VisualRoot.Children.FirstOrDefault(item => item.Widget == Widget.Application);
            } catch {}
            if (itm != null && !String.IsNullOrEmpty(itm["TwitterAccessToken"]) && !String.IsNullOrEmpty(itm["TwitterAccessTokenSecret"]))
            {
                tokens.AccessToken = itm["TwitterAccessToken"].Trim();
                tokens.AccessTokenSecret = itm["TwitterAccessTokenSecret"].Trim();
            }

            if (itm != null && !String.IsNullOrEmpty(itm["TwitterConsumerKey"]) && !String.IsNullOrEmpty(itm["TwitterConsumerKeySecret"]))
            {
                tokens.ConsumerKey = itm["TwitterConsumerKey"].Trim();
                tokens.ConsumerSecret = itm["TwitterConsumerKeySecret"].Trim();
            }

            return tokens;
        }

        private NetworkRequest MakeRequest (int resultsPerPage = 40)
        {
            // Always asks for page 1 with entities and retweets included; resultsPerPage becomes
            // the count.
            var url = string.Format(TWITTER_TIMELINE_URL + "?screen_name={0}&include_entities=true&include_rts=true&page=1&count={1}", Username.EscapeTwitterUsername(), resultsPerPage);
            var twrb = new TwitterWebRequestBuilder(new Uri(url), HTTPVerb.GET, TwitterTokens(), "");
            var request = twrb.PrepareRequest();

            return new NetworkRequest(url, Username.GetHashCode().ToString() + ".data", "twitter/timeline", (request.Credentials as NetworkCredential), request.Headers);
        }

        private object timelinelock = new object ();

		public TwitterDataUserManager (string username, int resultsPerPage = 40)
		{
			isupdating = false;
            Username = username;
            Request = MakeRequest(resultsPerPage);
		}

		/// <summary>
		/// Request is built only in the constructor, so changing Username later does not change the
		/// URL that is requested, though Update's cache key does follow the new name.
		/// </summary>
		public string Username { get; set;}

        public NetworkRequest Request { get; private set; }

		List<Tweet> timeline;

		/// <summary>
		/// Update here only starts a thread, so the first read can still return null.
		/// TimeLineReference reads the field without triggering a load.
		/// </summary>
		public List<Tweet> TimeLine {
			get {
				lock (timelinelock) {
					if (timeline == null) {
						Update (false);
					}
				}

				lock (timelinelock) {
					return timeline;
				}
			}
		}

		public List<ITweet> Tweets()
		{
			return TimeLine?.Cast<ITweet>().ToList() ?? new List<ITweet>();
		}

		bool isupdating;

		public bool IsUpdateing {
			get { return isupdating; }
		}

		public List<Tweet> TimeLineReference {
			get {
				lock (timelinelock) {
					return timeline;
				}
			}
		}

		public event DidUpdateEventHandler OnUpdateCompleted;
		public event DidUpdateFailedEventHandler OnUpdateFailed;

		/// <summary>
		/// Refreshs the data.
		/// Starts an update thread and waits for the data to be updated
		/// </summary>
		public void RefreshData () {
			// If an update is already running, Update returns at once without queuing another, and
			// this call just waits on the running one for up to 30 seconds.
			Update (true);
			var start = DateTime.Now;
			System.Threading.Thread.Sleep (600);

			while (DateTime.Now < start.AddSeconds (30) && isupdating) {				
				System.Threading.Thread.Sleep (50);
			}
		}

		public void Update (bool forceUpdate = false)
		{
			if (isupdating) return;
			isupdating = true;

			// Parse and any events it raises run on this new thread, not on the caller's.
			new Thread (new ThreadStart (() => {
				Parse (TwitterUserTimeLineDataConnector.cache.RequestData (Username.GetHashCode().ToString(), Request, this, forceUpdate, 
                    onErrorHandler: delegate(object ex, IDataRequest request) 
                    {					
						isupdating = false;
						Log.Trace("Error updating Twittertimeline:\n{0}\n{1}", request.Url, ex);
						if (OnUpdateFailed != null) OnUpdateFailed(this, ex, request);
                    }
				));
			})).Start ();
		}

		void Parse (string input)
		{
			if (!string.IsNullOrEmpty (input)) {
				List<Tweet> l;
				try {
					l = JsonConvert.DeserializeObject<List<Tweet>>(input);
				} catch (JsonException ex) {
					isupdating = false;
					Log.Trace("Error parsing Twittertimeline:\n{0}", ex);
					if (OnUpdateFailed != null) OnUpdateFailed (this, ex, this.Request);
					return;
				}
				if (l != null) {
					lock (timelinelock) {
						timeline = l;
					}

					// With no handler attached, control falls through to the last line of Parse,
					// which still clears isupdating. Every path through Parse, including empty
					// input, ends with the flag false.
					if (OnUpdateCompleted != null) {
						isupdating = false;
						OnUpdateCompleted (this);
						return;
					}
				} else {
					// A body that deserializes to null, such as the literal null, counts as a
					// failure with no exception.
					if (OnUpdateFailed != null) {
						isupdating = false;
						OnUpdateFailed (this, null, this.Request);
					}
				}
			}
			isupdating = false;
		}

		public void UrlDataUpdated (string id)
		{
			isupdating = false;
			// Clears the flag before parsing. Read errors from the cache are reported with a null
			// request, unlike failures from Update.
			Parse (TwitterUserTimeLineDataConnector.cache.GetData (id, 
				delegate(object ex) {
					if (OnUpdateFailed != null) OnUpdateFailed(this, ex, null);
				}
			));
		}
	}
}
