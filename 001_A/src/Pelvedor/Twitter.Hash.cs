/*
 * Searches for tweets that match comma-separated hashtags and holds the latest result set. The
 * constructor encodes the phrase and prepares one signed request. Update passes that request to
 * the shared search-result cache, keyed by the phrase's hash code, and parses any text returned at
 * once. The manager registers itself as the cache's listener, so data that arrives later reaches
 * UrlDataUpdated and goes through the same Parse. Parse swaps hashlist under hashlistlock and
 * raises OnUpdateCompleted.
 */
namespace Pelvedor
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Web;
	using System.Net;
	using Foundation;

	[Serializable]
	[DataContract()]
	[Preserve(AllMembers = true)]
	class TwitterHashObject
	{
		[DataMember(Name = "statuses")]
		[Preserve]
		public List<Tweet> Results { get; set; }
		public SearchMetadata search_metadata { get; set; }
	}

    [Preserve(AllMembers = true)]
    class TwitterDataHashtagManager : IUrlDataUpdated<string>, ITwitterDataSource
	{
		private TwitterHashObject hashlist;
		private object hashlistlock = new object ();
		private bool isupdating;

		public TwitterDataHashtagManager (string hashtag, int resultsPerPage = 40)
		{
			// Spaces are stripped and commas become "%20OR%20", so "a, b" searches for a OR b.
			// Leading and trailing commas are trimmed first so no empty term is joined in.
			// Each term is URL-encoded on its own so the separator is kept as it is.
			SearchPhrase = string.Join ("%20OR%20", hashtag.Replace (" ", string.Empty).Trim (',').Split (',').Select (t => HttpUtility.UrlEncode (t)));
			isupdating = false;
            ResultsPerPage = resultsPerPage;
			SetupUserAuthorizedNetworkRequest ();
		}

		void SetupUserAuthorizedNetworkRequest () {
			OAuthTokens tokens = TwitterDataUserManager.TwitterTokens ();
			string url = string.Format (TwitterDataUserManager.TWITTER_SEARCH + "?q={0}&count={1}", SearchPhrase, ResultsPerPage);
			var theBuilder = new TwitterWebRequestBuilder (new Uri (url), HTTPVerb.GET, tokens, "");	
			var request = theBuilder.PrepareRequest ();

			// The cache file name and the key used in Update both come from the phrase's hash
			// code, so one phrase maps to one cached entry.
			Request = new NetworkRequest (url, SearchPhrase.GetHashCode ().ToString () + ".data", "twitter/search", (request.Credentials as NetworkCredential), request.Headers);
		}

		public string SearchPhrase { get; private set; }

        public int ResultsPerPage { get; private set; }

		public NetworkRequest Request { get; private set; }

		/// <summary>
		/// A missing result set triggers a non-forced Update on the caller's thread. Parse can take
		/// hashlistlock again inside this lock because C# locks are re-entrant.
		/// </summary>
		public TwitterHashObject Hashlist {
			get {
				lock (hashlistlock) {
					if (hashlist == null) {
						Update (false);
					}
				}

				lock (hashlistlock) {
					return hashlist;
				}
			}
		}

        public List<ITweet> Tweets()
        {
            return Hashlist?.Results.Cast<ITweet>().ToList() ?? new List<ITweet>();
        }

        public event DidUpdateEventHandler OnUpdateCompleted;
		public event DidUpdateFailedEventHandler OnUpdateFailed;

		/// <summary>
		/// Refreshs the data.
		/// Starts an update and waits for the data to be updated
		/// </summary>
		public void RefreshData () {
			Update (true);
			var start = DateTime.Now;
			// After a 600 ms pause the loop polls every 50 ms and gives up 30 seconds after start,
			// so a reply that lands at 2 s returns within about 50 ms of it.
			System.Threading.Thread.Sleep (600);

			while (DateTime.Now < start.AddSeconds (30) && isupdating) {
				System.Threading.Thread.Sleep (50);
			}
		}

		public void Update (bool forceUpdate = false)
		{
			Log.Trace ("upadwte", forceUpdate);

			// Set before the request so that RefreshData sees it. The error handler, a successful
			// Parse or UrlDataUpdated clears it.
			isupdating = true;
			Parse (TwitterSearchResultDataConnector.cache.RequestData (SearchPhrase.GetHashCode ().ToString (), Request, this, 
				onErrorHandler: delegate(object ex, IDataRequest request) {
					isupdating = false;

					if (OnUpdateFailed != null) OnUpdateFailed(this, ex, request);			
				},
				forceUpdate: forceUpdate));
		}

		void Parse (string input)
		{
			if (!string.IsNullOrEmpty (input)) {
				TwitterHashObject l;
				try {
					l = Newtonsoft.Json.JsonConvert.DeserializeObject<TwitterHashObject>(input);
				} catch (Newtonsoft.Json.JsonException) {
					// Malformed JSON leaves hashlist unchanged and raises neither event.
					l = null;
				}
				if (l != null) {
					lock (hashlistlock) {
						hashlist = l;
					}

					isupdating = false;
					if (OnUpdateCompleted != null) {
						OnUpdateCompleted (this);
					}
				}
			}
		}

		public void UrlDataUpdated (string id)
		{
			Log.Trace ("UrlDataUpdated");

			isupdating = false;
			Parse (TwitterSearchResultDataConnector.cache.GetData (id, 
				delegate(object ex) {
					if (OnUpdateFailed != null) OnUpdateFailed(this, ex, null);
				}));
		}
	}
}
