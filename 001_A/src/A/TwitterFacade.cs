/*
 * Loads one user's tweets on a background thread, parses the returned JSON into Tweet objects and
 * reports the outcome through FeedSuccess or FeedError. The signing credentials start from static
 * defaults, and a root widget can override them in pairs. CombinerFeedFacade owns one
 * TwitterFacade per user name. It waits until none of them is loading, merges their tweets, can
 * filter them by search terms, and sorts them by D descending before it raises its own events.
 * Within each TwitterFacade, _content is read and written under _lockObj, and the _loading flag
 * both blocks overlapping refreshes and tells the combiner when a feed has finished.
 */
using System;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;
using Newtonsoft.Json;

namespace A
{
    [BK(AllMembers = true)]
    internal sealed class TwitterFacade : OAL<string>
        , IFeed
    {
        /// <summary>
        /// These four values are defaults only; GetOAuthTokens replaces them when the root widget
        /// supplies both values of a pair.
        /// </summary>
        internal static readonly string ConsumerKey = OJK.N(75268);
        internal static readonly string ConsumerSecret = OJK.N(75313);
        internal static readonly string AccessToken = OJK.N(75398);
        internal static readonly string AccessTokenSecret = OJK.N(75499);
        internal static readonly string Setting1 = OJK.N(75586);
        internal static readonly string Setting2 = OJK.N(75663);
        internal static readonly string Setting3 = OJK.N(75750);
        internal static readonly string Setting4 = OJK.N(75829);
        internal static readonly string ApiRoot = OJK.N(75914);
        internal static readonly string Setting5 = OJK.N(75971);
        /// <summary>
        /// Static initializers run in declaration order, so ApiRoot must stay above these three
        /// lines or they would be formatted with a null root.
        /// </summary>
        internal static readonly string ApiBase = string.Format(OJK.N(76026), ApiRoot);
        internal static readonly string ApiEndpoint1 = string.Format(OJK.N(76087), ApiRoot);
        internal static readonly string ApiEndpoint2 = string.Format(OJK.N(76140), ApiRoot);

        /// <summary>
        /// Request is built once here, so later changes to Username do not change the URL that
        /// Refresh fetches.
        /// </summary>
        public TwitterFacade(string username, int take = 40)
        {
            this._lockObj = new object();
            this._loading = false;
            Username = username;
            Request = GetBuilder(take);
        }

        public static OAuthTokens GetOAuthTokens()
        {
            var value = new OAuthTokens()
            {
                AccessToken = AccessToken,
                AccessTokenSecret = AccessTokenSecret,
                ConsumerKey = ConsumerKey,
                ConsumerSecret = ConsumerSecret
            };
            GPL rootWidget = null;
            // Any failure while walking the visual tree is swallowed and leaves rootWidget null,
            // which keeps the default tokens.
            try
            {
                rootWidget = UBL.MitaDex.QN.VisualRoot.Children
                    .FirstOrDefault(w => w.Widget == ASL.J);
            }
            catch { }
            if (rootWidget != null)
            {
                // A pair is replaced only when both values are non-empty; for example, a set
                // access token with an empty secret keeps both defaults.
                if (!String.IsNullOrEmpty(rootWidget[OJK.N(74917)]))
                {
                    if (!String.IsNullOrEmpty(rootWidget[OJK.N(74954)]))
                    {
                        value.AccessToken = rootWidget[OJK.N(74917)].Trim();
                        value.AccessTokenSecret = rootWidget[OJK.N(74954)].Trim();
                    }
                }
            }
            if (rootWidget != null)
            {
                if (!String.IsNullOrEmpty(rootWidget[OJK.N(75003)]))
                {
                    if (!String.IsNullOrEmpty(rootWidget[OJK.N(75040)]))
                    {
                        value.ConsumerKey = rootWidget[OJK.N(75003)].Trim();
                        value.ConsumerSecret = rootWidget[OJK.N(75040)].Trim();
                    }
                }
            }
            return value;
        }

        private NetworkRequest GetBuilder(int take = 40)
        {
            // The username, passed through NDL.R, fills the first placeholder and take fills the
            // second, so the defaults ask for 40 items, or 25 from the combiner.
            string url = string.Format(ApiBase + OJK.N(75089), NDL.R(Username), take);
            TwitterWebRequestBuilder twitterRequestBuilder = new TwitterWebRequestBuilder(new Uri(url), HTTPVerb.GET, GetOAuthTokens(), "");
            HttpWebRequest twitterRequest = twitterRequestBuilder.PrepareRequest();
            // The signed request's credentials and headers are copied into the NetworkRequest, and
            // its second argument joins the username's hash code with fixed text.
            NetworkRequest request = new NetworkRequest(url, Username.GetHashCode() + OJK.N(74816), OJK.N(75235),
                                       twitterRequest.Credentials as NetworkCredential,
                                       twitterRequest.Headers);
            return request;
        }

        #region IFeed Region
        public string Username
        {
            get { return this._username; }
            set { this._username = value; }
        }

        public NetworkRequest Request
        {
            get { return this._request; }
            private set { this._request = value; }
        }

        public List<Tweet> Load
        {
            get
            {
                // Refresh only starts a thread, so the first read returns null, and later reads
                // return the list once a load has stored it.
                lock (this._lockObj)
                {
                    if (this._content == null)
                    {
                        this.Refresh(false);
                    }
                }
                lock (this._lockObj)
                {
                    return this._content;
                }
            }
        }

        public List<VKL> GetItems()
        {
            // Every call builds a new list by casting each Tweet to VKL.
            return Load.Cast<VKL>().ToList();
        }

        public bool IsLoading
        {
            get { return _loading; }
        }

        public List<Tweet> LoadedTweets
        {
            get { lock (this._lockObj) { return this._content; } }
        }

        public event IFeedSuccessHandler FeedSuccess;

        public event IFeedErrorHandler FeedError;

        private string _username;
        private List<Tweet> _content;
        private object _lockObj;
        private bool _loading;
        private NetworkRequest _request;
        #endregion

        #region Public Methods
        public void WaitForLoad()
        {
            // Blocks the caller: it sleeps 600 ms, then polls every 50 ms until _loading clears or
            // 30 seconds have passed since the start.
            Refresh(true);
            DateTime start = DateTime.Now;
            Thread.Sleep(600);
            while ((DateTime.Now < start.AddSeconds(30)) && (this._loading == true))
            {
                Thread.Sleep(50);
            }
        }

        public void Refresh(bool force = false)
        {
            var async = new Action(() =>
            {
                // The worker thread hands the username hash, the prepared request, this feed, the
                // force flag and a failure callback to FZ.IC.W, then parses the string that comes
                // back.
                LoadFromJson(FZ.IC
                    .W(
                        Username.GetHashCode().ToString(),
                        Request,
                        this,
                        force,
                        new RAL(OnRequestFailed)));
            });
            // While a load is running, further calls are dropped, even forced ones.
            if (this._loading)
            {
                return;
            }
            // The flag is set before the thread starts, so a second call made right after sees the
            // load in progress.
            this._loading = true;
            new Thread(async.Invoke).Start();
        }

        private void LoadFromJson(string json)
        {
            // Null or empty text raises no event and leaves _loading unchanged.
            if (!String.IsNullOrEmpty(json))
            {
                var loadedTweets = JsonConvert.DeserializeObject<List<Tweet>>(json);
                if (loadedTweets != null)
                {
                    lock (this._lockObj)
                    {
                        // The list is swapped under the lock, so LoadedTweets and Load return
                        // either the old list or the new one.
                        this._content = loadedTweets;
                    }

                    if (FeedSuccess != null)
                    {
                        // _loading is cleared before the event fires, so a handler such as
                        // CombineFeeds already sees this feed as idle.
                        this._loading = false;
                        FeedSuccess.Invoke(this);
                    }
                }
                else
                {
                    if (FeedError != null)
                    {
                        this._loading = false;
                        FeedError.Invoke(this, null, Request);
                    }
                }
            }
        }

        public void AddJson(string json)
        {
            this._loading = false;
            // The given JSON goes through FZ.IC.W with CompleteFeedError as its failure callback
            // before it is parsed.
            LoadFromJson(FZ.IC.W(json, new WAL(CompleteFeedError)));
        }

        private void CompleteFeedError(object data)
        {
            if (FeedError != null)
            {
                FeedError.Invoke(this, data, null);
            }
        }

        private void OnRequestFailed(object data, CAL request)
        {
            // The flag is cleared first, so the feed can be refreshed again after a failure.
            this._loading = false;
            YK.V(OJK.N(562824), new object[] { request.Url, data });
            if (FeedError != null)
            {
                FeedError.Invoke(this, data, request);
            }
        }
        #endregion
    }

    [BK(AllMembers = true)]
    internal sealed class CombinerFeedFacade : IFeed
    {
        /// <summary>
        /// An empty array turns filtering off, and every loaded tweet is kept.
        /// </summary>
        private string[] _searchTerms;
        private List<VKL> _posts;
        private List<TwitterFacade> _combinedFeeds;
        private IFeedSuccessHandler _feedSuccess;
        private IFeedErrorHandler _feedError;

        public CombinerFeedFacade(string[] userNames, string[] searchTerms, int take = 25)
        {
            _searchTerms = searchTerms;
            // Every child feed uses the same take, and both of its events go to CombineFeeds.
            _combinedFeeds = userNames.Select(t => new TwitterFacade(t, take)).ToList();
            foreach (var feed in _combinedFeeds)
            {
                feed.FeedSuccess += Feed_FeedSuccess;
                feed.FeedError += Feed_FeedError;
            }
        }

        public List<VKL> Load
        {
            get
            {
                if (_posts == null)
                {
                    Refresh(false);
                }

                return _posts;
            }
        }

        public List<VKL> GetItems()
        {
            return Load;
        }

        public void Feed_FeedSuccess(IFeed feed)
        {
            CombineFeeds(false, null, null);
        }

        public void Feed_FeedError(IFeed feed, object data, CAL request)
        {
            CombineFeeds(true, data, request);
        }

        public void CombineFeeds(bool failed, object data, CAL request)
        {
            if (failed)
            {
                // The error data is cast to Exception to read its message.
                string exMsg = ((Exception)data).Message;

                if (exMsg == OJK.N(27117))
                {
                    YK.QL(OJK.N(76183), new object[0]);
                }
                else
                {
                    YK.G(string.Format(OJK.N(76250), exMsg), new object[0]);
                }
            }

            // Each child event leads here, but only the event that finds no child loading builds
            // the list. For example, with three feeds the first two successes return early and the
            // third merges all three.
            bool anyLoading = _combinedFeeds.FirstOrDefault(w => w.IsLoading) != null;

            if (anyLoading)
            {
                return;
            }

            // The list is rebuilt from every child's current tweets each time, not appended to.
            _posts = new List<VKL>();

            foreach (var combinedFeed in _combinedFeeds)
            {
                if (combinedFeed.LoadedTweets != null)
                {
                    IEnumerable<Tweet> tweets;
                    if (_searchTerms.Length > 0)
                    {
                        tweets = (combinedFeed.LoadedTweets).Where(StringComparison_);
                    }
                    else
                    {
                        var enumerable = combinedFeed.LoadedTweets;
                        tweets = enumerable;
                    }
                    if (tweets != null)
                    {
                        // Union drops items that VKL's default equality treats as the same, so a
                        // tweet seen in two feeds appears once.
                        _posts = _posts.Union(tweets.Cast<VKL>()).ToList();
                    }
                }
            }

            // A failure with no posts raises FeedError, while a failure that still leaves posts
            // from other feeds goes on to FeedSuccess with that partial list.
            if (failed)
            {
                if (_posts.Count == 0)
                {
                    if (_feedError != null)
                    {
                        _feedError.Invoke(this, data, request);
                    }
                    return;
                }
            }

            _posts = _posts.OrderByDescending(w => w.D).ToList();

            if (_feedSuccess != null)
            {
                _feedSuccess.Invoke(this);
            }
        }

        private bool StringComparison_(Tweet tweet)
        {
            if (String.IsNullOrEmpty(tweet.Text))
            {
                return false;
            }

            // A term matches when the text contains the term followed by a fixed suffix, compared
            // case-insensitively with invariant culture, and any one matching term keeps the
            // tweet.
            return (_searchTerms.FirstOrDefault(q => tweet.Text.IndexOf(q + OJK.N(3159), StringComparison.InvariantCultureIgnoreCase) >= 0) != null);
        }

        /// <summary>
        /// Handlers are kept in private fields so that CombineFeeds can invoke them directly.
        /// </summary>
        public event IFeedSuccessHandler FeedSuccess
        {
            add { this._feedSuccess += value; }
            remove { this._feedSuccess -= value; }
        }

        public event IFeedErrorHandler FeedError
        {
            add { this._feedError += value; }
            remove { this._feedError -= value; }
        }

        public void WaitForLoad()
        {
            // The children are waited on one after another, and each forces its own refresh, so
            // the total wait can reach about 30 seconds per feed.
            foreach (var combinedFeed in _combinedFeeds)
            {
                combinedFeed.WaitForLoad();
            }
        }

        public void Refresh(bool force = false)
        {
            foreach (var combinedFeed in _combinedFeeds)
            {
                // A child that is already loading ignores this call, and its running load still
                // ends in CombineFeeds.
                combinedFeed.Refresh(force);
            }
        }
    }
}
