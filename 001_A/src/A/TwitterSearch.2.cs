/*
 * Fetches tweets for a search phrase or for a user's timeline through signed requests, parses the
 * returned JSON and reports through the VFJ and SFJ events. Each class builds one
 * Pelvedor.NetworkRequest in its constructor, signed with the tokens from GetOAuthTokens, and keys
 * its data by the hash code of the phrase or username. EM passes that request to HTJ.JS.Q or
 * ZTJ.JS.Q and hands the returned string to a parse method, which stores the result under _lock
 * and fires VFJ; failure callbacks fire SFJ. GKT parses data looked up by key instead. The search
 * fetch runs on the calling thread and the timeline fetch on a new thread, while PDT waits until
 * _isLoading clears or 30 seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Threading;
using System.Web;
using System.Net;

namespace A
{
    //streamed object from twitter API
    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class TwitterStatus
    {
        public string created_at { get; set; }
        public long id { get; set; }
        public string id_str { get; set; }
        public string text { get; set; }
        public string source { get; set; }
        public bool truncated { get; set; }
        public string in_reply_to_status_id_str { get; set; }
        public string in_reply_to_user_id_str { get; set; }
        public string in_reply_to_screen_name { get; set; }
        public Pelvedor.User user { get; set; }
        public long retweet_count { get; set; }
        public Pelvedor.RetweetedEntities entities { get; set; }
        public bool retweeted { get; set; }
    }

    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class TwitterSearch : QYJ<string>, MYJ
    {
        public event NYJ VFJ;
        public event KYJ SFJ;

        private Pelvedor.TwitterHashObject _hashObject;
        /// <summary>
        /// Guards _hashObject. ParseResults can take it inside HashObject's lock on the same
        /// thread, because Monitor locks are reentrant.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Set by EM, and cleared when parsing ends or the request fails; PDT polls it.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Signs the search URL with the tokens from GetOAuthTokens, then copies the credentials
        /// and headers into an Pelvedor.NetworkRequest. The signature covers this exact URL, so SearchPhrase and
        /// ResultsPerPage must be final before this call.
        /// </summary>
        private void CreateRequest() {
            Pelvedor.OAuthTokens tokens = TwitterTimeline.GetOAuthTokens();
            string url = string.Format(string.Concat(TwitterTimeline.SearchUrl, BWU.J(213263)), SearchPhrase, ResultsPerPage);
            Pelvedor.TwitterWebRequestBuilder builder = new Pelvedor.TwitterWebRequestBuilder(new Uri(url), Pelvedor.HTTPVerb.GET, tokens, "");
            HttpWebRequest webRequest = builder.PrepareRequest();
            // The second argument is the phrase's hash code plus a suffix; EM passes the same hash
            // code, without the suffix, as its first argument.
            Request = new Pelvedor.NetworkRequest(
                url,
                string.Concat( SearchPhrase.GetHashCode().ToString(), "-twitter-REST-api-url" ),
                "Twitter API Search Webservice",
                webRequest.Credentials as NetworkCredential,
                webRequest.Headers
                );
        }

        public TwitterSearch( string searchText, int resultsPerPage = 40 )
        {
            // Removes BWU.J(140838) from the text, trims commas from both ends, replaces
            // BWU.J(133813) with BWU.J(213380) and URL-encodes the result; a null searchText
            // throws on Replace.
            string phrase = searchText.Replace(BWU.J(140838), string.Empty).Trim(new char[]{ ',' });
            SearchPhrase = HttpUtility.UrlEncode(phrase.Replace(BWU.J(133813), BWU.J(213380)));
            _isLoading = false;

            ResultsPerPage = resultsPerPage;
            CreateRequest();
        }

        public string SearchPhrase { get; private set; }

        public int ResultsPerPage { get; private set; }
        public Pelvedor.NetworkRequest Request { get; private set; }

        public Pelvedor.TwitterHashObject HashObject
        {
            get 
            {
                // When nothing is loaded, EM runs inside the lock, so the fetch and parse happen
                // on this thread while other readers wait. The second lock returns whatever was
                // stored, which is still null after empty JSON or a failed request.
                lock (_lock)
                {
                    if (_hashObject == null) 
                    {
                        EM();
                    }
                }
                lock (_lock)
                {
                    return _hashObject;
                }
            }
        }

        public List<ZYJ> ONT() => HashObject.Results.Cast<ZYJ>().ToList();
        

        /// <summary>
        /// The forced EM has already finished here; the loop then polls every 50 ms until
        /// _isLoading is false or 30 seconds after start have passed.
        /// </summary>
        public void PDT() {
            EM(true);
            DateTime start = DateTime.Now;
            Thread.Sleep(600);
            while( DateTime.Now < start.AddSeconds(30) && _isLoading) {
                Thread.Sleep(50);
            }
        }

        public void EM(bool forceRefresh = false)
        {
            PET trace = PET.JJ(( "TwitterSearch.RefreshData ({0})"), forceRefresh );
            _isLoading = true;
            // The hash-code key, the request, this object, forceRefresh and OnRequestFailed go to
            // HTJ.JS.Q, and its returned string is parsed on this thread.
            ParseResults(HTJ.JS.Q(SearchPhrase.GetHashCode().ToString(), Request, this, forceRefresh, new ULJ(OnRequestFailed)));
        }

        private void ParseResults(string json) {
            // Empty JSON stores nothing and fires no event. A null deserialization result does the
            // same here, while the timeline class fires SFJ in that case.
            if(!string.IsNullOrEmpty(json)) {
                Pelvedor.TwitterHashObject result;
                result = JsonConvert.DeserializeObject<Pelvedor.TwitterHashObject>(json);
                if(result != null) {
                    lock (_lock)
                    {
                        _hashObject = result;
                    }
                    if (VFJ != null) 
                    {
                        // The loading flag is cleared before VFJ fires.
                        _isLoading = false;
                        VFJ( this );
                    }
                }
            }
            // Reached on every path that does not throw, so the flag is false after parsing even
            // with no VFJ subscriber.
            _isLoading = false;
        }

        /// <summary>
        /// The flag is cleared before the lookup by key, and failures go to OnCacheFailed, which
        /// passes null as the errors argument.
        /// </summary>
        public void GKT(string key)
        {
            PET trace = PET.JJ(BWU.J(213351));
            _isLoading = false;
            ParseResults(HTJ.JS.Q(key, new CLJ(OnCacheFailed)));
        }

        private void OnRequestFailed(object response, SSJ errors)
        {
            _isLoading = false;
            if (SFJ != null)
            {
                SFJ(this, response, errors);
            }
        }

        private void OnCacheFailed(object response)
        {            
            if (SFJ != null)
            {
                SFJ(this, response, null);
            }
        }

    }

    //twitter timeline Api call.
    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class TwitterTimeline : QYJ<string>, MYJ
    {
        /// <summary>
        /// Stays null until a background parse stores a list; Tweets, ONT and LoadedTweets read it
        /// under _lock.
        /// </summary>
        private List<Pelvedor.Tweet> _tweets;
        private object _lock = new object();
        /// <summary>
        /// Read and set by EM on the calling thread, and cleared by the background thread, without
        /// _lock.
        /// </summary>
        private bool _isLoading;

        public TwitterTimeline( string username, int numberOfTweets = 40 )
        {
            _isLoading = false;
            Username = username;
            // Username is set first because CreateRequest builds both the URL and the cache key
            // from it.
            Request = CreateRequest(numberOfTweets);
        }

        /// <summary>
        /// Defaults that GetOAuthTokens keeps when no matching layout supplies a complete
        /// replacement pair.
        /// </summary>
        internal static readonly string DefaultConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
        internal static readonly string DefaultConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
        internal static readonly string DefaultAccessToken = "YOUR_TWITTER_ACCESS_TOKEN";
        internal static readonly string DefaultAccessTokenSecret = "YOUR_TWITTER_ACCESS_TOKEN_SECRET";
        internal static readonly string ConsumerKeyParameter = "oauth_consumer_key";
        internal static readonly string ConsumerSecretParameter = "oauth_consumer_secret";
        internal static readonly string TokenParameter = "oauth_token";
        internal static readonly string TokenSecretParameter = "oauth_token_secret";
        internal static readonly string ApiBaseUrl = "https://api.twitter.com/1.1";
        internal static readonly string UserTimelinePath = "/statuses/user_timeline.json";
        /// <summary>
        /// Static fields initialize in declaration order, so ApiBaseUrl is already set here; moving
        /// it below these lines would make the URLs start with an empty base.
        /// </summary>
        internal static readonly string UserTimelineUrl = string.Format( "{0}/statuses/user_timeline.json", ApiBaseUrl );
        internal static readonly string TweetSearchUrl = string.Format( "{0}/search/tweets.json",ApiBaseUrl);
        internal static readonly string SearchUrl = string.Format("{0}/search.json", ApiBaseUrl);

        /// <summary>
        /// Starts from the defaults and overrides them pair by pair from the first root child whose
        /// Widget equals NZT.U.
        /// </summary>
        public static Pelvedor.OAuthTokens GetOAuthTokens() {
            Pelvedor.OAuthTokens tokens = new Pelvedor.OAuthTokens() {
                AccessToken = TwitterTimeline.DefaultAccessToken,
                AccessTokenSecret = TwitterTimeline.DefaultAccessTokenSecret,
                ConsumerKey = TwitterTimeline.DefaultConsumerKey,
                ConsumerSecret = TwitterTimeline.DefaultConsumerSecret
            };
            
            XGT appKeys = null;
            try {
                // Any exception while walking the visual tree leaves appKeys null, so the defaults
                // are returned.
                appKeys = MRT.MitaDex.UT.VisualRoot.Children.FirstOrDefault(layout => layout.Widget == NZT.U);
            }catch {
            }

            if (appKeys != null)
            {
                // A pair replaces the defaults only when both values are non-empty, and the values
                // are trimmed. An access token with an empty secret keeps both defaults.
                if (!string.IsNullOrEmpty(appKeys[BWU.J(213397)]))
                {
                    if (!string.IsNullOrEmpty(appKeys[BWU.J(213434)]))
                    {
                        tokens.AccessToken = appKeys[BWU.J(213397)].Trim();
                        tokens.AccessTokenSecret = appKeys[BWU.J(213434)].Trim();
                    }
                }
            }

            // The consumer pair is checked on its own, so one pair can come from the layout while
            // the other keeps its defaults.
            if (appKeys != null)
            {
                if (!string.IsNullOrEmpty(appKeys["Consumer_key"]))
                {
                    if (!string.IsNullOrEmpty(appKeys["Consumer_secret"]))
                    {
                        tokens.ConsumerKey = appKeys["Consumer_key"].Trim();
                        tokens.ConsumerSecret = appKeys["Consumer_secret"].Trim();
                    }
                }
            }
            return tokens;
        }

        private Pelvedor.NetworkRequest CreateRequest(int numberOfTweets = 40)
        {
            // Username is escaped through EscapeTwitterUsername before it goes into the URL that is signed.
            string url = string.Format(UserTimelineUrl + "?screen_name={0}&count={1}", Pelvedor.TwitterExtensions.EscapeTwitterUsername(Username), numberOfTweets);

            Pelvedor.TwitterWebRequestBuilder builder = new Pelvedor.TwitterWebRequestBuilder( new Uri(url), Pelvedor.HTTPVerb.GET, GetOAuthTokens(), "" );
            HttpWebRequest webRequest = builder.PrepareRequest();

            // The cache key is the hash code of Username plus a suffix; EM passes the hash code
            // alone.
            return new Pelvedor.NetworkRequest(
                url,
                Username.GetHashCode().ToString() + "-twitter-REST-api-url", 
                "Twitter User Timeline Webservice",
                webRequest.Credentials as NetworkCredential, 
                webRequest.Headers
                );
        }

        public string Username{get;set;}
        public Pelvedor.NetworkRequest Request{get;private set;}

        /// <summary>
        /// EM only starts a thread, so a read can still return null right after EM is called inside
        /// the lock. LoadedTweets reads without starting a load.
        /// </summary>
        public List<Pelvedor.Tweet> Tweets
        {
            get {
                lock(_lock) {
                    if(_tweets == null) {
                        EM();
                    }
                }
                lock(_lock) {
                    return _tweets;
                }
            }
        }

        /// <summary>
        /// A null list becomes an empty one, so this never returns null.
        /// </summary>
        public List<ZYJ> ONT() => Tweets?.Cast<ZYJ>().ToList() ?? new List<ZYJ>();        

        public bool IsLoading {
            get {
                return _isLoading;
            }
        }

        public List<Pelvedor.Tweet> LoadedTweets
        {
            get {                
                lock(_lock) {
                    return _tweets;
                }
            }
        }

        public event NYJ VFJ;
        public event KYJ SFJ;

        /// <summary>
        /// EM returns as soon as its thread starts, so this loop waits on the background parse. It
        /// gives up 30 seconds after start whether or not loading finished; if a load was already
        /// running, EM(true) is dropped and the loop waits for that load.
        /// </summary>
        public void PDT() {
            EM(true);
            DateTime start = DateTime.Now;
            Thread.Sleep(600);
            while( DateTime.Now < start.AddSeconds(30) && _isLoading) {
                Thread.Sleep(50);
            }
        }

        public void EM(bool forceRefresh = false ) {
            // A call during a running load is dropped, forceRefresh included.
            if (_isLoading)
                return;
            _isLoading = true;            
            new Thread(() => {
                // The fetch, the parsing and both events run on this new thread, so VFJ and SFJ
                // handlers are not called on the caller's thread.
                ParseTweets(ZTJ.JS.Q(Username.GetHashCode().ToString(), Request, this, forceRefresh, new ULJ(Background_error)));                
            }).Start();
        }

        private void Background_error(object response, SSJ errors)
        {
            _isLoading = false;
            PET trace = PET.JJ("TwitterTimeline.Background_error errors.Url[{0}] RepricatResponseString[{1}] errors.Exception[{2}]", errors.Url, response );
            if (SFJ != null)
            {
                SFJ(this, response, errors);
            }
        }

        private void ParseTweets(string json)
        {
            // Empty JSON raises no event.
            if (!string.IsNullOrEmpty(json))
            {
                List<Pelvedor.Tweet> result;
                result = JsonConvert.DeserializeObject<List<Pelvedor.Tweet>>(json);
                if (result != null)
                {
                    lock (_lock)
                    {
                        _tweets = result;
                    }
                    if (VFJ != null)
                    {
                        // As in the search class, the flag is cleared before VFJ fires.
                        _isLoading = false;
                        VFJ(this);
                        // Returns here because the flag was already cleared before VFJ.
                        return;
                    }
                }
                else {
                    // A null deserialization result fires SFJ with null as the response and
                    // Request as the last argument. Without a subscriber, the flag is cleared
                    // after this branch.
                    if (SFJ != null)
                    {
                        _isLoading = false;
                        SFJ(this, null, Request);
                    }
                }
            }
            _isLoading = false;
        }

        /// <summary>
        /// Clearing the flag first lets a later EM start even if a load was running.
        /// </summary>
        public void GKT(string key)
        {
            _isLoading = false;
            ParseTweets(ZTJ.JS.Q(key, new CLJ(OnCacheFailed)));
        }

        /// <summary>
        /// Passes null as the errors argument, unlike Background_error.
        /// </summary>
        private void OnCacheFailed(object response)
        {
            if (SFJ != null)
            {
                SFJ(this, response, null);
            }
        }
    }
}
