using Pelvedor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;

namespace A
{
    /// <summary>
    /// JSON-Downloader, der vor dem Abruf die Anmeldung prüft
    /// </summary>
    internal sealed class AuthorizedJsonDownloader<T> : PagedJsonDownloader<T, string>
    {
        public AuthorizedJsonDownloader(JsonRequest request, CacheSpec<string, string> cacheSpec, KeyKeeper auth) : base(request, cacheSpec, null, null, null)
        {
            Auth = auth;
        }

        public KeyKeeper Auth
        {
            get;
            set;
        }

        private void OnAuthorized()
        {
        }

        /// <summary>
        /// When already authorized, this downloads at once. Otherwise a non-forced call first
        /// serves an existing cache entry. Authorization is still attempted, and on success
        /// base.Download runs again, so data can arrive twice. A failed authorization raises
        /// nothing here.
        /// </summary>
        public override void Download(bool force = false)
        {
            if (Auth.IsAuthorized())
            {
                OnAuthorized();
                base.Download(force);
                return;
            }

            if (!force)
            {
                // A timestamp above DateTime.MinValue is taken as an existing cache entry for this
                // request.
                if (Cache.GetTimestamp(Request) > DateTime.MinValue)
                {
                    base.Download(force);
                }
            }

            Auth.Authorize((success) =>
            {
                if (success)
                {
                    OnAuthorized();
                    base.Download(force);
                }
            });
        }

        protected override void OnDataReceived(object data, BaseRequest request)
        {
            base.OnDataReceived(data, request);
        }
    }

    /// <summary>
    /// Registered under two names; Current looks the source up only by "FotoInstagramDataSource",
    /// 4.
    /// </summary>
    [Preserve(AllMembers = true)]
    [XamlData("FotoInstagramDataSource", 4, "Instagram")]
	[XamlData("Foto2", 4 )]
    sealed class InstagramDataSource : JsonDataSource<BaseDownloader>, IInstagramDataSource
    {
        private KeyKeeper auth;

        public CacheSpec<string, string> MediaCache;

        public CacheSpec<string, string> AuthCache;

        private bool isNumericId;

        /// <summary>
        /// Both caches share the same settings. AuthCache holds name/tag queries; MediaCache holds
        /// numeric-id feeds and user lookups.
        /// </summary>
        public InstagramDataSource()
        {
            auth = new KeyKeeper();

            MediaCache = new CacheSpec<string, string>(25, "ins_a", string.Empty, (stream) =>
            {
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }, new TimeSpan(1, 0, 0), 8);

            AuthCache = new CacheSpec<string, string>(25, "twitter_auth", string.Empty, (stream) =>
            {
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }, new TimeSpan(1, 0, 0), 8);
        }

        public static InstagramDataSource Current
        {
            get
            {
                // Null if the registry holds no InstagramDataSource under that key, and
                // CurrentAuth then throws.
                return DataSourceRegistry.Find<BaseDownloader>("FotoInstagramDataSource", 4) as InstagramDataSource;
            }
        }

        public static KeyKeeper CurrentAuth
        {
            get { return Current.auth; }
        }

        public string RequestUrlWrapper
        {
            // Formatting a URL with this leaves it unchanged.
            get { return "{0}"; }
        }

        public string InstagramUserToFind
        {
            get;
            private set;
        }
        
        /// <summary>
        /// format parameter = Instagram-UserId; s.
        /// http://instagram.com/developer/endpoints/users/
        /// </summary>
        public string BaseGetUserInfoUrl
        {
            get { return "https://api.instagram.com/v1/users/{0}?access_token={1}"; }
        }
        /// <summary>
        /// format-Parameter - Instagram-UserId - s. https://instagram.com/developer/endpoints/users/#
        /// </summary>
        public string BaseGetUserFeedUrl
        {
            get { return "https://api.instagram.com/v1/users/{0}/media/recent/?access_token={1}"; }
        }

        /// <summary>
        /// Datenabruf über clientId der App
        /// </summary>
        public string InsBaseUrlLast
        {
            get { return "https://api.instagram.com/v1/tags/{0}/media/recent?client_id=YOUR_INSTAGRAM_CLIENT_ID&min_timestamp={1}=&distinct"; }
        }

        public string InstagramLikePath
        {
            get { return "https://api.instagram.com/v1/media/{0}/likes?access_token={1}"; }
        }

        /// <summary>
        /// With check=true a GET reads the like state; with false a POST sets the like. The method
        /// returns false without a request when not authorized, and for any status other than 200.
        /// WebExceptions are logged and give false; other exceptions propagate.
        /// </summary>
        public bool VerifyIfLikeIsSet(string mediaId, bool check)
        {
            if (!auth.IsAuthorized())
            {
                return false;
            }

            string fullyQualifiedInstagramUrl = string.Format(RequestUrlWrapper, string.Format(InstagramLikePath, mediaId, auth.Token));
            WebRequest request = WebRequest.Create(fullyQualifiedInstagramUrl);
            request.Headers.Set("X-Ins-CID", "132");
            request.Method = check ? "GET" : "POST"; //get hint is liked, post like

            try
            {
                var response = (HttpWebResponse)request.GetResponse();
                return (int)response.StatusCode == 200; //ok
            }
            catch (WebException webEx)
            {

                if (webEx.Response != null)
                {
                    StreamReader errReader = new StreamReader(webEx.Response.GetResponseStream());
                    Log.Debug("error: {0}", errReader.ReadToEnd());
                }
                Log.Info("error in instalash .Like request on mediaId {0}, web exception: {1}", mediaId, webEx);
                return false;
            }
        }

        /// <summary>
        /// public query für Instagram-UserId-Abfrage. Actionbased und kein  Fotoabruf!
        /// </summary>
        /// <param name="instagramUser">searchString</param>
        /// <param name="action">delegate with response objects</param>
        /// <returns></returns>
        public BaseDownloader QueryForUserSearch(string instagramUser, Action<InstagramUserSearchRootObject, string> action)
        {
            // Empty input reports the Forbidden text synchronously and returns null. No downloader
            // is created.
            if (string.IsNullOrEmpty(instagramUser))
            {
                action(null, ErrorMessages.Texts["Forbidden"]);
                return null;
            }

            string instagramUrl = string.Format("https://api.instagram.com/v1/users/search?q={0}&access_token={1}", instagramUser, auth.Token);

            var downloader = new AuthorizedJsonDownloader<InstagramUserSearchRootObject>(new JsonRequest(instagramUrl, instagramUrl.GetHashCode().ToString(), "18.20")
            , MediaCache, auth);

            // On failure the callback gets (null, null), unlike invalid input, which carries a
            // message; callers must handle null data with a null message.
            downloader.ExceptionThrown += delegate
            {
                action(null, null);
            };

            downloader.DataAvailable += delegate
            {
                action((InstagramUserSearchRootObject)downloader.DataObject, null);
            };

            // A non-forced download may answer first from the cache and again after authorization,
            // so the callback may run twice.
            downloader.Download(false);

            return downloader;
        }

        /// <summary>
        /// get userinfo from instagram, etc user-id, user-avatar, user-name, etc.
        /// </summary>
        /// <param name="userId">user id, user search via QueryForUserSearch </param>
        /// <param name="action">delegate</param>
        /// <returns></returns>
        public BaseDownloader QueryForUserInfo(string userId, Action<InstagramUserSelfRootObject, string> action)
        {
            // Same contract as QueryForUserSearch: empty input reports Forbidden at once and
            // returns null.
            if (string.IsNullOrEmpty(userId))
            {
                action(null, ErrorMessages.Texts["Forbidden"]);
                return null;
            }

            string instagramUrl = string.Format("https://api.instagram.com/v1/users/{0}?access_token={1}", userId, auth.Token);

            var downloader = new AuthorizedJsonDownloader<InstagramUserSelfRootObject>(new JsonRequest(instagramUrl, instagramUrl.GetHashCode().ToString(), "18.20")
            , MediaCache, auth);

            downloader.ExceptionThrown += delegate
            {
                action(null, null);
            };

            downloader.DataAvailable += delegate
            {
                action((InstagramUserSelfRootObject)downloader.DataObject, null);
            };

            downloader.Download(false);

            return downloader;
        }

        public string QueryForFavourite(string mediaId, string userId)
        {
            // Returns the raw response body, or null for invalid input or any failure.
            if (!auth.Valid || string.IsNullOrEmpty(mediaId) || string.IsNullOrEmpty(userId))
            {
                return null;
            }

            string fullyQualifiedInstagramUrl = string.Format("https://api.instagram.com/v1/media/{0}/likes?access_token={1}&user={2}", mediaId, auth.Token, HttpUtility.UrlEncode(userId));
            WebRequest request = WebRequest.Create(fullyQualifiedInstagramUrl);
            request.Method = "GET";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Headers.Set("X-Ins-CID", "132");

            try
            {
                StreamReader reader = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream());

                return reader.ReadToEnd();
            }
            catch (Exception e)
            {
                Log.Info("error in instalash .QueryForFavourite request, exception: {0}", e);

                if (e is WebException && (e as WebException).Response != null)
                {
                    StreamReader errReader = new StreamReader((e as WebException).Response.GetResponseStream());
                    Log.Debug("{0}", errReader.ReadToEnd());
                }
                return null;
            }
        }

        private JsonRequest RequestInstagramForMediaSelf(string instagramUser)
        {
            if (string.IsNullOrEmpty(instagramUser))
            {
                return null;
            }

            string url = string.Format(RequestUrlWrapper, string.Format(BaseGetUserFeedUrl, instagramUser, auth.Token));

            // The prefetch id uses InstagramUserToFind, which GetItemDownloader sets to this same
            // value just before the call.
            var req = new JsonRequest(url, string.Concat(InstagramUserToFind, "int2222").GetHashCode().ToString(), "");

            return req;
        }

        private JsonRequest RequestInstagramForMedia(string instagramUser)
        {
            if (string.IsNullOrEmpty(instagramUser))
            {
                return null;
            }

            string url = string.Format(RequestUrlWrapper, string.Format(InsBaseUrlLast, instagramUser, auth.Token));

            // Same id scheme as the feed request. The two cannot collide because only non-numeric
            // text reaches this path.
            var req = new JsonRequest(url, string.Concat(instagramUser, "int2222").GetHashCode().ToString(), "");

            return req;
        }
        protected override string GetBindingString(DataItem Binding)
        {
            // Side effect: this sets isNumericId, which GetItemDownloader reads right after.
            return ParseIdOrUsername(Binding, out isNumericId);
        }

        /// <summary>
        /// erkennt, ob eine reine Ziffernfolge (ID) oder ein Name angegeben ist
        /// </summary>
        /// <param name="Binding"></param>
        /// <returns></returns>
        private string ParseIdOrUsername(DataItem Binding, out bool idfound)
        {
            string instagramUsername = string.Empty;
            idfound = false;

            // Every '@' is removed, so "@name" becomes "name".
            var idOrUsername = (Binding["CalendarId"] ?? string.Empty)
                    .Replace("@", string.Empty);

            instagramUsername = idOrUsername;

            if (!string.IsNullOrEmpty(idOrUsername))
            {
                var numCount = idOrUsername.Where(a => Char.IsDigit(a));
                var count = numCount.Count();
                var length = idOrUsername.Length;

                // Digits only means an id: "12345" is true, "12a45" false, and empty stays false.
                // Char.IsDigit also accepts non-ASCII decimal digits.
                idfound = count == length;
            }

            return instagramUsername;
        }

        protected override BaseDownloader GetItemDownloader(DataItem Binding)
        {
            // Must run before isNumericId is read below.
            InstagramUserToFind = GetBindingString(Binding);

            // Paging continues only while a page holds more than 20 / 2 = 10 items; a page of
            // exactly 10 ends it.
            int bindingInt = 20;

            AuthorizedJsonDownloader<InstagramMediaRootObject> d;

            if (!isNumericId)
            {
                d = new AuthorizedJsonDownloader<InstagramMediaRootObject>(RequestInstagramForMedia(InstagramUserToFind), AuthCache, auth);
            }
            else
            {
                d = new AuthorizedJsonDownloader<InstagramMediaRootObject>(RequestInstagramForMediaSelf(InstagramUserToFind), MediaCache, auth);
            }

            d.HasNextPage = (_, __) =>
            {
                // Pagination, next_url and data must all be present before a next page is
                // requested.
                return _ != null && _.pagination != null &&
                                            !string.IsNullOrEmpty(_.pagination.next_url) &&
                                            _.data != null && _.data.Count > bindingInt / 2;
            };

            d.GetNextPage = (_, httpRequest) => httpRequest.WithUrl(_.pagination.next_url);

            // A null parsed object yields an empty list rather than null.
            d.ParseDataAsListHandler = (baseType, _) => _ != null ? _.AsItemList() : new List<InstagramMediaRootObject>();

            return d;
        }

        public JsonRequest Request
        {
            get;
            set;
        }

        /// <summary>
        /// Reads the MediaCache of the registered source (Current), not of any particular instance.
        /// A null callback is rejected at construction.
        /// </summary>
        internal sealed class CachedValueReceiver : IValueReceiver<string>
        {
            private CachedValueReceiver.ValueCallback callback;

            public CachedValueReceiver(CachedValueReceiver.ValueCallback callback)
            {
                if (callback == null)
                {
                    throw new ArgumentNullException();
                }
                this.callback = callback;
            }

            public void Receive(string key)
            {
                callback(InstagramDataSource.Current.MediaCache.Read(key, null));
            }

            internal delegate void ValueCallback(string input);
        }
    }
}
