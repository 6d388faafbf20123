/*
 * A photo data source for the Instagram API that also offers calls to like media, search users,
 * look up a user and send a POST request. RKN reads the configured user, strips '#' and checks
 * whether the rest is all digits. Numeric values use the user media endpoint with MediaCache, and
 * other values use the user endpoint with UserCache. SearchUsers and GetUser start YVL loads that
 * report through a callback, while SetLike and SendLocationRequest make blocking WebRequests.
 * Instance looks up the object registered as FotoInstagramDataSource, and DVL reads MediaCache
 * entries through it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using Pelvedor;

namespace A
{
    [ON("Foto2", 4), ON("FotoInstagramDataSource", 4, "Instagram"), DK(AllMembers = true)]
    internal sealed class WVL : YPL<TCL>, MGL
    {
        /// <summary>
        /// Each instance has its own authenticator. The static InstagramAuthenticator returns the
        /// one held by Instance, which is not necessarily this object's.
        /// </summary>
        private KNN authenticator;
        public NPL<string, string> MediaCache;
        public NPL<string, string> UserCache;
        private bool isNumericUser;
        /// <summary>
        /// Set from the configuration in RKN; CreateMediaRequest uses it for its cache key.
        /// </summary>
        private string instagramUserToFind;
        private NetworkRequest request;

        public WVL()
        {
            this.authenticator = new KNN();
            // Both caches are built with identical arguments, including the same name
            // "AMInstagram", and use ReadToEnd to turn a stored stream into a string.
            this.MediaCache = new NPL<string, string>(25, "AMInstagram", string.Empty, ReadToEnd, new TimeSpan(1, 0, 0), 8, null);
            this.UserCache = new NPL<string, string>(25, "AMInstagram", string.Empty, ReadToEnd, new TimeSpan(1, 0, 0), 8, null);
        }
        private static string ReadToEnd(MemoryStream stream)
        {
            // Disposing the reader also disposes the stream passed in, so the caller cannot read
            // it again.
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
        public static WVL Instance
        {
            get
            {
                // The as cast gives null when the object found is not a WVL.
                return SPL.Q<TCL>("FotoInstagramDataSource", 4) as WVL;
            }
        }
        public static KNN InstagramAuthenticator
        {
            get
            {
                return Instance.authenticator;
            }
        }
        public string ApiUrlFormat
        {
            get
            {
                // The only placeholder is the access token.
                return "https://api.instagram.com/v1/users/self/media/recent/?access_token={0}";
            }
        }
        public string InstagramUserToFind
        {
            get
            {
                return this.instagramUserToFind;
            }
            private set
            {
                this.instagramUserToFind = value;
            }
        }
        public string UserSearchUrlFormat
        {
            get
            {
                // Placeholder 0 is the search query and placeholder 1 is the access token.
                return "https://api.instagram.com/v1/users/search?q={0}&access_token={1}";
            }
        }
        public string UserMediaUrlFormat
        {
            get
            {
                // Placeholder 0 is the numeric user id and placeholder 1 is the token.
                return "https://api.instagram.com/v1/users/{0}/media/recent?access_token={1}";
            }
        }
        public string MediaLikesUrlFormat
        {
            get
            {
                // Placeholder 0 is the media id and placeholder 1 is the token.
                return "https://api.instagram.com/v1/media/{0}/likes?access_token={1}";
            }
        }
        public string UserUrlFormat
        {
            get
            {
                return "https://api.instagram.com/v1/users/{0}/?access_token={1}";
            }
        }
        public bool SetLike(string mediaId, bool like)
        {
            // When authenticator.C() returns false, no request is made and false is returned.
            if (!this.authenticator.C())
            {
                return false;
            }
            string url = string.Format(this.MediaLikesUrlFormat, mediaId, this.authenticator.Token);
            WebRequest webRequest = WebRequest.Create(url);
            webRequest.Headers.Set("Pragma", "no-cache");
            // POST adds a like and DELETE removes one, both on the same likes URL.
            webRequest.Method = (like ? "POST" : "DELETE");
            try
            {
                // Only status 200 counts as success. Error statuses arrive as a WebException,
                // handled below.
                return ((HttpWebResponse)webRequest.GetResponse()).StatusCode == HttpStatusCode.OK;
            }
            catch (WebException ex)
            {
                // When the server sent a body with the error, that body is read and passed to
                // YK.V.
                if (ex.Response != null)
                {
                    StreamReader streamReader = new StreamReader(ex.Response.GetResponseStream());
                    YK.V("Instagram Error Info: {0}", new object[]
                    {
                        streamReader.ReadToEnd()
                    });
                }
                YK.U("Could not like current Instagram-Image with id: {0}. Url: {1}. Exception Message: {2}", new object[]
                {
                    mediaId,
                    string.Format(this.MediaLikesUrlFormat, mediaId, "***"),
                    ex
                });
                return false;
            }
        }
        public TCL SearchUsers(string query, Action<InstagramUserSearchRootObject, string> callback)
        {
            if (string.IsNullOrEmpty(query))
            {
                // An empty query calls the callback at once with a null result and returns no data
                // source.
                callback(null, AK.J["Argument_null"]);
                return null;
            }
            string url = string.Format("https://api.instagram.com/v1/users/search?q={0}&access_token={1}", query, this.authenticator.Token);
            // The cache key is the hash of the full URL, token included, and the entry goes into
            // MediaCache.
            YVL<InstagramUserSearchRootObject> yVL = new YVL<InstagramUserSearchRootObject>(new NetworkRequest(url, url.GetHashCode().ToString(), "AMInstagram", null, null), this.MediaCache, this.authenticator);
            // The handlers are attached before QP runs, so a result delivered during that call
            // still reaches the callback. QKL sends a fixed "LoadingErrorUnknown" text, and VNL
            // sends DataObject with a null message.
            yVL.QKL += delegate(object sender)
            {
                callback(null, "LoadingErrorUnknown");
            };
            yVL.VNL += delegate
            {
                callback(yVL.DataObject, null);
            };
            yVL.QP(false);
            return yVL;
        }
        public TCL GetUser(string userId, Action<InstagramUserSelfRootObject, string> callback)
        {
            if (string.IsNullOrEmpty(userId))
            {
                // GetUser follows the same pattern as SearchUsers, with the user endpoint in place
                // of search.
                callback(null, AK.J["ArgumentExcetpion"]);
                return null;
            }
            string url = string.Format("https://api.instagram.com/v1/users/{0}/?access_token={1}", userId, this.authenticator.Token);
            YVL<InstagramUserSelfRootObject> yVL = new YVL<InstagramUserSelfRootObject>(new NetworkRequest(url, url.GetHashCode().ToString(), "AMInstagram", null, null), this.MediaCache, this.authenticator);
            yVL.QKL += delegate(object sender)
            {
                callback(null, "LoadingErrorUnknown");
            };
            yVL.VNL += delegate
            {
                callback(yVL.DataObject, null);
            };
            yVL.QP(false);
            return yVL;
        }
        public string SendLocationRequest(string id, string value)
        {
            // Returns null without a request when authenticator.D is false or either argument is
            // empty.
            if (!this.authenticator.D || string.IsNullOrEmpty(id) || string.IsNullOrEmpty(value))
            {
                return null;
            }
            string text = string.Format("https://api.instagram.com/v1/users/search?q={0}&access_token={1}", id, this.authenticator.Token, HttpUtility.UrlEncode(value));
            WebRequest webRequest = WebRequest.Create(text);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/x-www-form-urlencoded";
            webRequest.Headers.Set("Pragma", "no-cache");
            try
            {
                // The whole response body is returned as text. Any exception is caught, and null
                // is returned after it has been reported.
                return new StreamReader(((HttpWebResponse)webRequest.GetResponse()).GetResponseStream()).ReadToEnd();
            }
            catch (Exception ex)
            {
                YK.U("Instagram-Location-Request failed. Request: {0}. Exception: {1}", new object[]
                {
                    string.Format("https://api.instagram.com/v1/users/search?q={0}&access_token={1}", id, "***", HttpUtility.UrlEncode(value)),
                    ex
                });
                // For a WebException with a response, the response body is also read and passed to
                // YK.V.
                if (ex is WebException && (ex as WebException).Response != null)
                {
                    StreamReader streamReader = new StreamReader((ex as WebException).Response.GetResponseStream());
                    YK.V("Instagram Error Info: {0}", new object[]
                    {
                        streamReader.ReadToEnd()
                    });
                }
            }
            return null;
        }
        private NetworkRequest CreateMediaRequest(string userId)
        {
            if (string.IsNullOrEmpty(userId))
            {
                return null;
            }
            string text = string.Format(this.UserMediaUrlFormat, userId, this.authenticator.Token);
            // The cache key comes from InstagramUserToFind rather than the userId argument, so RKN
            // sets that property before calling this. For example, "12345" becomes the hash of
            // "12345_DIN".
            string text2 = this.InstagramUserToFind + "_DIN";
            return new NetworkRequest(text, text2.GetHashCode().ToString(), "", null, null);
        }
        private NetworkRequest CreateUserRequest(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return null;
            }
            string text = string.Format(this.UserUrlFormat, userName, this.authenticator.Token);
            // The key is the hash of the user name plus "_DIN". For example, "nasa" hashes
            // "nasa_DIN".
            string text2 = userName + "_DIN";
            return new NetworkRequest(text, text2.GetHashCode().ToString(), "", null, null);
        }
        protected override string CKN(GPL configuration)
        {
            // As a side effect, CKN sets isNumericUser, which the branch in RKN depends on.
            return this.GetInstagramUser(configuration, out this.isNumericUser);
        }
        private string GetInstagramUser(GPL configuration, out bool isNumeric)
        {
            string text = string.Empty;
            isNumeric = false;
            string text2 = configuration["FotoInstagramDataProvider_InstagramUser"];
            // Every '#' is removed. For example, "#12345" becomes "12345" (numeric), and "#nasa"
            // becomes "nasa" (not numeric).
            text = text2.Replace("#", string.Empty);
            if (!string.IsNullOrEmpty(text))
            {
                int num = (from c in text
                           where char.IsDigit(c)
                           select c).Count<char>();
                int length = text.Length;
                // The value is numeric only when every character is a digit; an empty value stays
                // non-numeric.
                isNumeric = (num == length);
            }
            return text;
        }
        protected override TCL RKN(GPL configuration)
        {
            // CKN is called here, not GetInstagramUser directly, so that isNumericUser is
            // refreshed before the branch below.
            this.InstagramUserToFind = this.CKN(configuration);
            int num = 20;
            YVL<InstagramMediaRootObject> yVL;
            if (!isNumericUser)
            {
                yVL = new YVL<InstagramMediaRootObject>(CreateUserRequest(this.InstagramUserToFind), UserCache, authenticator);
            }
            else
            {
                yVL = new YVL<InstagramMediaRootObject>(CreateMediaRequest(this.InstagramUserToFind), MediaCache, authenticator);
            }
            // Paging continues only while a next_url exists and the page holds more than num / 2 =
            // 10 items. For example, a page with 11 items leads to another page, and one with 10
            // items stops.
            yVL.HasNextPage = ((InstagramMediaRootObject media, NetworkRequest pageRequest) => media != null && media.pagination != null && !string.IsNullOrEmpty(media.pagination.next_url) && media.data != null && media.data.Count > num / 2);
            // The next page is built from the current request and the next_url returned by the
            // API.
            yVL.GetNextPage = ((InstagramMediaRootObject media, NetworkRequest pageRequest) => pageRequest.Z(media.pagination.next_url));
            // A null response gives an empty list instead of null.
            yVL.ParseDataAsListHandler = (Type type, InstagramMediaRootObject media) =>
            {
                if (media != null)
                {
                    return media.Q();
                }
                return new List<InstagramMediaRootObject>();
            };
            return yVL;
        }
        public NetworkRequest Request
        {
            get
            {
                return this.request;
            }
            set
            {
                this.request = value;
            }
        }
        /// <summary>
        /// Passes cached media text for a key to a callback, reading from the MediaCache of
        /// Instance rather than of any particular WVL.
        /// </summary>
        internal sealed class DVL : OAL<string>
        {
            private SVL callback;
            public DVL(SVL callback)
            {
                // A null callback is rejected at construction, so WFN can call it without a check.
                if (callback == null)
                {
                    throw new ArgumentNullException();
                }
                this.callback = callback;
            }
            public void WFN(string key)
            {
                callback(Instance.MediaCache.W(key, null));
            }
            internal delegate void SVL(string input);
        }
    }
}
