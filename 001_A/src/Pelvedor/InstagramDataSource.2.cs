/*
 * Exposes Instagram as a photo data source and also defines NewsItem, which turns an RSS item
 * element into list content. InstagramDataSource builds Instagram API URLs with the token held in
 * its credentials object. Liking, unliking and posting comments are sent synchronously through
 * WebRequest. User searches run asynchronously through CachedAsyncMethod and report back through a
 * callback. For tag searches the base class calls ParseSearchingResultFromSearchRegex, which first
 * parses the text into the shared InstagramUserToFind and isSelfSearch fields. It then picks the
 * media request and cache from that flag and sets up paging. Because those fields are per-instance
 * state, each new search overwrites the previous one.
 */
using Pelvedor;
using Pelvedor.Logging.Interfaces;
using Pelvedor.Logging.Structs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Xml.Linq;
namespace Pelvedor
{
    [DataSource("Foto2", 4)]
    [Preserve(AllMembers = true)]
    [DataSource("FotoInstagramDataSource", 4, "Instagram")]
    internal sealed class InstagramDataSource : SingletonDataSource<IAsyncMethod>, IFotoDataSource
    {
        /// <summary>
        /// Builds the two string caches the same way: 25 entries, a one-hour lifetime, an empty
        /// file path and a converter that reads the body as text. They differ only in cache name
        /// and converter delegate.
        /// </summary>
        public InstagramDataSource()
            : base()
        {
            this.clientCredentials = new InstagrsyroRaCredentials();
            int cacheSize = 25;
            string cacheName = "instagram.searchusers";
            string fileCacheFileSearchPath = string.Empty;
            this.SearchInstagramUserAsyncCache = new CachedAsyncMethod<string, string>(cacheSize, cacheName, fileCacheFileSearchPath, Convert, new TimeSpan(1, 0, 0), 8, null);
            int cacheSizeForDetail = 25;
            string cacheNameForDetail = "instagram.users";
            string fileCacheFileSearchPathForDetail = string.Empty;
            this.SearchInstagramUserDetailAsyncCache = new CachedAsyncMethod<string, string>(cacheSizeForDetail, cacheNameForDetail, fileCacheFileSearchPathForDetail, ConvertDetail, new TimeSpan(1, 0, 0), 8, null);
        }

        /// <summary>
        /// Resolved through DataSourceManager on every access. The `as` cast yields null if the
        /// registered source is another type, and then ClientCredentials would throw a
        /// NullReferenceException.
        /// </summary>
        public static InstagramDataSource Instance
        {
            get
            {
                return DataSourceManager.GetDataSource<IAsyncMethod>("Instagram", 4) as InstagramDataSource;
            }
        }

        public static InstagrsyroRaCredentials ClientCredentials
        {
            get
            {
                return Instance.clientCredentials;
            }
        }

        /// <summary>
        /// Written by ParseSearchingResultFromSearchRegex for each search and read again by
        /// getSearchForUserIdResultRequest to build its cache key.
        /// </summary>
        public string InstagramUserToFind { get; private set; }

        public string SearchInstagramEndpoint
        {
            get
            {
                return "https://api.instagram.com/v1/users/search?q=";
            }
        }

        public string SearchInstagramDetailEndpoint
        {
            get
            {
                return "https://api.instagram.com/v1/users/search?q=";
            }
        }

        /// <summary>
        /// Placeholder {0} is the media id and {1} is the access token. BasetagIsLiked uses it for
        /// both adding and removing a like.
        /// </summary>
        public string VoteFormat
        {
            get
            {
                return "https://api.instagram.com/v1/media/{0}/likes?access_token={1}";
            }
        }

        /// <summary>
        /// Placeholder {0} is a numeric user id and {1} the token. It is used when the search text
        /// is all digits.
        /// </summary>
        public string SearchInstagramFormat
        {
            get
            {
                return "https://api.instagram.com/v1/users/{0}/media/recent/?access_token={1}";
            }
        }

        public string SearchInstagramUserFormat
        {
            get
            {
                return "https://instagram.com/{0}/media/?max_id={1}";
            }
        }

        /// <summary>
        /// When `like` is true a POST adds the like, and when false a DELETE removes it. No request
        /// is sent if the credentials report no username. A failing status makes GetResponse throw
        /// a WebException, which is logged (including the error body when there is one) and turned
        /// into false.
        /// </summary>
        public bool BasetagIsLiked(string p_sMediaId, bool like)
        {
            if (!this.clientCredentials.HasUsername())
            {
                return false;
            }

            string url = string.Format(this.VoteFormat, p_sMediaId, this.clientCredentials.Token);
            WebRequest request = WebRequest.Create(url);
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = like ? WebRequestMethods.Http.Post : "DELETE";

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Only exactly 200 counts as success. For example, a 201 or 204 reply returns
                    // false even though it raises no exception.
                    return (int)response.StatusCode == 200;
                }
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    StreamReader sr = new StreamReader(e.Response.GetResponseStream());
                    DebugLog.This.WriteInfo("Error sending Instagram like to remote {0}", sr.ReadToEnd());
                }

                DebugLog.This.WriteWarn("Error sending Instagram like to remote for mediaId={0}: {1}", p_sMediaId, e);
                return false;
            }
        }

        /// <summary>
        /// An empty search text invokes the callback synchronously with a localized message and
        /// returns null, so callers must handle a null IAsyncMethod. Otherwise the text goes into
        /// the URL unencoded, and the cache key is the string hash of the full URL.
        /// </summary>
        public IAsyncMethod SearchSearchInstagramUser(string p_sSearchText, Action<InstagramUserSearchRootObject, string> callback)
        {
            if (string.IsNullOrEmpty(p_sSearchText))
            {
                callback(null, LanguageResources.Localized["StringCommunicationInstagramDataSourceProperties"]);
                return null;
            }

            string url = string.Format("https://api.instagram.com/v1/users/search?q={0}&access_token={1}", p_sSearchText, this.clientCredentials.Token);
            var result = new CachedAsyncMethod<InstagramUserSearchRootObject>(new CachedWebRequest(url, url.GetHashCode().ToString(), "application/x-www-form-urlencoded", null, null), this.SearchInstagramUserAsyncCache, this.clientCredentials);
            // The error argument is dropped, and the callback always receives the same fixed
            // English message.
            result.Failed += error =>
                {
                    callback(null, "Could not load Instagram data.");
                };

            // Both handlers are attached before Execute(false), so a result delivered while
            // Execute runs still reaches the callback.
            result.Completed += () =>
                {
                    callback(result.DataObject, null);
                };

            result.Execute(false);
            return result;
        }

        /// <summary>
        /// The text only guards against an empty call. The URL itself depends solely on the token,
        /// and the request shares SearchInstagramUserAsyncCache with the user search.
        /// </summary>
        public IAsyncMethod SearchSearchInstagramUserSelf(string p_sSearchText, Action<InstagramUserSelfRootObject, string> callback)
        {
            if (string.IsNullOrEmpty(p_sSearchText))
            {
                callback(null, LanguageResources.Localized["StringCommunicationInstagramUserDataSourceProperties"]);
                return null;
            }

            string url = string.Format("https://api.instagram.com/v1/users/self/?access_token={0}", this.clientCredentials.Token);
            var result = new CachedAsyncMethod<InstagramUserSelfRootObject>(new CachedWebRequest(url, url.GetHashCode().ToString(), "application/x-www-form-urlencoded", null, null), this.SearchInstagramUserAsyncCache, this.clientCredentials);
            result.Failed += error =>
            {
                callback(null, "Could not load Instagram data.");
            };

            result.Completed += () =>
            {
                callback(result.DataObject, null);
            };

            result.Execute(false);
            return result;
        }

        /// <summary>
        /// Posts the category as comment text, URL-encoded, and returns the raw response body. It
        /// returns null when not logged in, when either argument is empty, or when any exception
        /// occurs.
        /// </summary>
        public string Vote(string p_sMediaId, string p_sCategory)
        {
            if (!this.clientCredentials.IsLoggedIn || string.IsNullOrEmpty(p_sMediaId) || string.IsNullOrEmpty(p_sCategory))
            {
                return null;
            }

            string url = string.Format("https://api.instagram.com/v1/media/{0}/comments?access_token={1}&text={2}", p_sMediaId, this.clientCredentials.Token, HttpUtility.UrlEncode(p_sCategory));
            WebRequest request = WebRequest.Create(url);
            request.Method = WebRequestMethods.Http.Post;
            request.ContentType = "application/x-www-form-urlencoded";

            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream());
                string data = sr.ReadToEnd();
                return data;
            }
            catch (Exception e)
            {
                DebugLog.This.WriteWarn("error sending instagram vote to remote: {0}", e);
                // Only a WebException that carries a response has a body to log; other exceptions
                // get just the warning above.
                if (e is WebException && (e as WebException).Response != null)
                {
                    StreamReader sr = new StreamReader((e as WebException).Response.GetResponseStream());
                    DebugLog.This.WriteInfo("Error sending Vote to remote {0}", sr.ReadToEnd());
                }

                return null;
            }
        }

        /// <summary>
        /// Returns null for an empty id. The cache key is taken from InstagramUserToFind rather
        /// than the parameter. For example, "12345" gives the hash of "12345.media".
        /// </summary>
        private CachedWebRequest getSearchForUserIdResultRequest(string p_sUserId)
        {
            if (string.IsNullOrEmpty(p_sUserId))
            {
                return null;
            }

            string url = string.Format(this.SearchInstagramFormat, p_sUserId, this.clientCredentials.Token);
            string cacheKey = string.Concat(InstagramUserToFind, ".media");
            return new CachedWebRequest(url, cacheKey.GetHashCode().ToString(), "", null, null);
        }

        /// <summary>
        /// The key is the user name plus ".media", hashed. An empty content type is passed, unlike
        /// the user searches, which use form encoding.
        /// </summary>
        private CachedWebRequest getSearchForUserResultRequest(string p_sUserName)
        {
            if (string.IsNullOrEmpty(p_sUserName))
            {
                return null;
            }

            string url = string.Format(this.SearchInstagramUserFormat, p_sUserName, this.clientCredentials.Token);
            string cacheKey = string.Concat(p_sUserName, ".media");
            return new CachedWebRequest(url, cacheKey.GetHashCode().ToString(), "", null, null);
        }

        public CachedWebRequest Request { get; set; }

        private readonly InstagrsyroRaCredentials clientCredentials;
        public CachedAsyncMethod<string, string> SearchInstagramUserAsyncCache;
        public CachedAsyncMethod<string, string> SearchInstagramUserDetailAsyncCache;
        /// <summary>
        /// Set through the out parameter by the override below: true only when the search text is
        /// non-empty and made entirely of digits.
        /// </summary>
        private bool isSelfSearch;

        /// <summary>
        /// char.IsDigit accepts any Unicode decimal digit, not just ASCII 0 to 9.
        /// </summary>
        private static Func<char, bool> IsDigit = c =>
        {
            return char.IsDigit(c);
        };

        protected override string ParseSearchingTextParameterFromSearchRegex(SearchParameterList p_aResultRequestedSearchTagPartList)
        {
            return ParseSearchingTextParameterFromSearchRegex(p_aResultRequestedSearchTagPartList, out isSelfSearch);
        }

        /// <summary>
        /// Reads the "search" entry and strips every double quote. For example, "\"12345\"" becomes
        /// "12345" with the flag true, while "\"jane\"" becomes "jane" with the flag false. Text
        /// that is empty after stripping returns empty with the flag false.
        /// </summary>
        private string ParseSearchingTextParameterFromSearchRegex(SearchParameterList p_aResultRequestedSearchTagPartList, out bool areDigitsOnly)
        {
            string p_sSearchParameterString = string.Empty;
            areDigitsOnly = false;

            if (!string.IsNullOrEmpty(p_sSearchParameterString = p_aResultRequestedSearchTagPartList["search"].Replace("\"", string.Empty)))
            {
                // Compares the digit count with the length. For example, "12a" gives 2 against 3,
                // so the flag is false.
                areDigitsOnly = p_sSearchParameterString.Where(IsDigit).Count() == p_sSearchParameterString.Length;
            }

            return p_sSearchParameterString;
        }
        /// <summary>
        /// Clones the previous request with the page's next_url. It relies on HasNextPage having
        /// already checked that pagination and next_url exist.
        /// </summary>
        private static CachedWebRequest getResultRequest(InstagramMediaRootObject p_oResult, CachedWebRequest p_oPreviousResultRequest)
        {
            return p_oPreviousResultRequest.CloneAndChange(p_oResult.pagination.next_url);
        }

        /// <summary>
        /// The parse must run first because it sets both InstagramUserToFind and isSelfSearch.
        /// Digit-only text uses the user-id media endpoint with SearchInstagramUserAsyncCache;
        /// anything else uses the user-name endpoint with the detail cache. For empty text the
        /// builder returns null, and that null is passed on as the request.
        /// </summary>
        protected override IAsyncMethod ParseSearchingResultFromSearchRegex(SearchParameterList p_aResultRequestedSearchTagPartList)
        {
            InstagramUserToFind = ParseSearchingTextParameterFromSearchRegex(p_aResultRequestedSearchTagPartList);

			const int tileCount=20;

            var searchResult = isSelfSearch
                ? new CachedAsyncMethod<InstagramMediaRootObject>(this.getSearchForUserIdResultRequest(InstagramUserToFind), this.SearchInstagramUserAsyncCache, this.clientCredentials)
                : new CachedAsyncMethod<InstagramMediaRootObject>(this.getSearchForUserResultRequest(InstagramUserToFind), this.SearchInstagramUserDetailAsyncCache, this.clientCredentials);


			// Paging continues only when next_url is present and the page holds more than
			// tileCount/2 = 10 items. For example, a page of 10 items stops paging while 11
			// continues. The second argument is ignored.
			searchResult.HasNextPage = (x, y) => ((x != null) && (x.pagination != null) && (!string.IsNullOrEmpty(x.pagination.next_url)) && (x.data != null) && x.data.Count > tileCount/2);

			searchResult.GetNextPage = getResultRequest;
			// A null payload becomes an empty list, so consumers never receive null. The type
			// argument is ignored.
			searchResult.ParseDataAsListHandler = (type, p_oData) =>
			{
				return p_oData == null ? (object)new List<InstagramMediaRootObject>() : p_oData.ToList();
			};

            return searchResult;
        }

        /// <summary>
        /// StreamReader detects a byte-order mark, defaults to UTF-8, and disposes the memory
        /// stream when it is disposed. The stream therefore cannot be read again afterwards.
        /// </summary>
        private static string Convert(MemoryStream p_pInputStream)
        {
            using (StreamReader ouput = new StreamReader(p_pInputStream))
            {
                return ouput.ReadToEnd();
            }
        }

		/// <summary>
		/// Same body as Convert, passed as a separate delegate to the detail cache.
		/// </summary>
		private static string ConvertDetail(MemoryStream p_pInputStream)
		{
			using (StreamReader ouput = new StreamReader(p_pInputStream))
			{
				return ouput.ReadToEnd();
			}
		}

        /// <summary>
        /// Turns a received key into the cached string from the singleton's user search cache and
        /// hands it to the callback. A null callback is rejected at construction, so OnResult can
        /// call it without checking.
        /// </summary>
        internal sealed class CachedSearchResultsHandler : IResultsReceiver<string>
        {
            private readonly GetResultsCallback callback;

            public CachedSearchResultsHandler(GetResultsCallback callback)
            {
                if (callback == null)
                {
                    throw new ArgumentNullException();
                }

                this.callback = callback;
            }

            public void OnResult(string input)
            {
                this.callback(Instance.SearchInstagramUserAsyncCache.GetCachedValue(input, null));
            }

            internal delegate void GetResultsCallback(string input);
        }
	}

	/// <summary>
	/// Built from one RSS item element, with fields read once in the constructor and exposed
	/// read-only.
	/// </summary>
	internal sealed class NewsItem : AbstractListContent
	{
        private Guid id;
        private string name;
        private string image;
        private string description;
        private DateTime? publishDateTime;
        private string url;
        private string category;

		/// <summary>
		/// A fresh Guid is made for each construction, so two items built from the same XML get
		/// different ids.
		/// </summary>
		public NewsItem(XElement xml)
        {
            this.id = Guid.NewGuid();
            this.name = this.GetNodeValue(xml, "title", "");
            this.description = this.GetNodeValue(xml, "description", "");

            // When there is no description, the first child named "content" under the thumbnail
            // elements in the given namespace is used instead.
            if (string.IsNullOrEmpty(this.description))
            {
                var imageNode = xml.Elements(XNamespace.Get("http://search.yahoo.com/mrss/") + "thumbnail");

                if (imageNode != null)
                {
					var images = imageNode.Elements();
					var firstOrDefault = images.FirstOrDefault(t => t.Name.LocalName == "content");

                    if (firstOrDefault != null)
                    {
                        this.description = firstOrDefault.Value;
                    }
                }
            }

			var enclosureNode = this.GetNode(xml, "enclosure");
			// The URL comes from the enclosure element through Text.GetValueByKey and stays empty
			// when there is no enclosure.
			this.url = enclosureNode != null ? Text.GetValueByKey(enclosureNode, "url", "") : string.Empty;
			this.publishDateTime = this.GetNodeValue(xml, "pubDate", "").ParseDateTime();

            // A parse result equal to DateTime.MinValue is turned into null, so callers see no
            // date rather than year 1.
            if (this.publishDateTime.HasValue)
            {
                if (this.publishDateTime.Value == DateTime.MinValue)
                {
                    this.publishDateTime = null;
                }
            }
        }

        /// <summary>
        /// Returns the element's text, or the default when no matching child exists.
        /// </summary>
        private string GetNodeValue(XElement xml, string nodeName, string defaultValue = "")
        {
            var value = this.GetNode(xml, nodeName);
            return value != null ? value.Value : defaultValue;
        }

        /// <summary>
        /// Searches only direct children and matches on local name alone, so namespaced elements
        /// such as a prefixed title still match. A null element, or one with no children, yields
        /// null.
        /// </summary>
        private XElement GetNode(XElement xml, string nodeName)
        {
            if (xml == null)
            {
                return null;
            }

            if (xml.Elements().Count() == 0)
            {
                return null;
            }

            return xml.Elements().FirstOrDefault(t => t.Name.LocalName == nodeName);
        }

		/// <summary>
		/// Copies the parsed fields into a new CMSListContent and tags it with Type "news" through
		/// its indexer.
		/// </summary>
		public Pelvedor.CMSListContent ToListContent(string category)
		{
			var content = new Pelvedor.CMSListContent
			{
				Id = this.id,
				Name = this.name,
				ImageId = this.image,
				PublishDateTime = this.publishDateTime,
				Url = this.url,
				Description = this.description
			};
			content["Type"] = "news";
			return content;
		}
        public Guid Id
        {
            get
            {
                return id;
            }
        }

        public string Title
        {
            get
            {
                return name;
            }
        }

        public string Image
        {
            get
            {
                return image;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
        }

        public DateTime? PublishDateTime
        {
            get
            {
                return publishDateTime;
            }
        }

        public string Url
        {
            get
            {
                return url;
            }
        }

		public string RSSCategory
		{
			get
			{
				return category;
			}
		}
	}
}
