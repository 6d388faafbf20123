/*
 * Connects Instagram feeds to the app's data-source framework: it turns a block's SearchPhrase
 * into either a user media request or a hashtag media request, wraps that in an
 * InstagramDataSource with paging rules, and also offers direct calls to like, comment and look up
 * users. MakeKey must run before the request builders, because it sets InstagramUserToFind and the
 * isUser flag they read. Every endpoint is formed from an endpoint pattern and the token of one
 * shared InstagramAccess. Feed responses are kept as raw strings in two UrlCache instances, one
 * for user feeds and one for hashtag feeds.
 */
using System;
using Foundation ;
using System.IO;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using Pelvedor.Dataconnectors ;
using Pelvedor.Dataconnectors.Instagram;
using System.Security.Cryptography;
using Android.Graphics;
using Android.Net;

namespace Pelvedor
{
	[DataConnector("Foto2", 4), DataConnector("FotoInstagramDataSource", 4, "Instagram"), Preserve(AllMembers = true)]
	internal class InstagramDataConnector: DataConnector<IDataSource>, INetworkRequest {
        /// <summary>
        /// Set as a side effect of MakeKey; MakeDataSource reads it right after that call to choose
        /// the user request or the hashtag request.
        /// </summary>
        private bool isUser = false;

		public static InstagramDataConnector Instance {
			// Finds the registered connector under the same name and version as the second
			// DataConnector attribute; the cast gives null if none is found.
			get { return DataConnectors.FindDataConnectorInstance<IDataSource>("FotoInstagramDataSource", 4) as InstagramDataConnector; }
		}
		
		public static InstagramAccess Access {
			get { return Instance.access; }
		}
		
		public string InstagramBaseFeed
		{
			// Each endpoint pattern below is formatted first and then placed in {0}; e.g.
			// HashTagEndPoint with tag "sunset" and token t gives the v1 path
			// tags/sunset/media/recent with access_token=t.
			get { return "https://api.instagram.com/v1/{0}"; }
		}
		
		public string InstagramUserToFind { get; private set; }

		public string UserSearchEndPoint {
			get { return "users/search?q={0}&access_token={1}"; }	
		}

		public string UserRecentMediaFeedEndPoint {
			get {
				return "users/{0}/media/recent/?access_token={1}";	//user_id of username
			}
		}

		public string UserGivesLikeEndPoint {
			get { return "media/{0}/likes?access_token={1}"; } //media_id
		}

		public string HashTagEndPoint {
			get { return "tags/{0}/media/recent?access_token={1}"; } // hashtag_name
		}



        #region Instagram action methods

        public bool InstagramLike(string obj_id, bool like)
        {
            // Returns false without any network call when no token is held.
            if (!access.HasAccessToken())
            {
                return false;
            }
            var endpoint = string.Format(InstagramBaseFeed, string.Format(UserGivesLikeEndPoint, obj_id, access.Token));
            WebRequest request = WebRequest.Create(endpoint);
            request.Headers.Set("scope","likes+comments"); 
            request.Method = "POST";
            // The same endpoint adds a like with POST and removes it with DELETE.
            if (!like) request.Method = "DELETE";

            try
            {
                // True only for status 200; exceptions other than WebException are not caught
                // here.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    return  (int)response.StatusCode == 200;
            }
            catch (WebException e)
            {
                if(e.Response != null) {
                    var reader = new StreamReader(e.Response.GetResponseStream ());
                    Log.Trace ("Error instagram like: {0}",reader.ReadToEnd());
                }
                // The token is replaced by *** so it does not reach the log.
                var loggedEndpoint = string.Format(InstagramBaseFeed, string.Format(UserGivesLikeEndPoint, obj_id, "***"));
                Log.Warning("kan niet liken {0} \n{1}\n{2}", obj_id, loggedEndpoint, e);
                return false;
            }
        }

        public IDataSource FindUserInfo(string userName, Action<InstagramUserSearchRootObject, string> onResult)
        {
            if (string.IsNullOrEmpty(userName))
            {
                // An empty name is reported to onResult synchronously and no data source is made,
                // so the caller also gets null back.
                onResult(null, L.S["No username given for Instagram."]); 
                return null;
            }

            var userInfoEndPoint = string.Format(InstagramBaseFeed, string.Format(UserSearchEndPoint, userName, access.Token));
            // The cache key is the hash of the full endpoint text, so the same name and token map
            // to the same cached entry.
            var ds = new InstagramDataSource<InstagramUserSearchRootObject>(new NetworkRequest(userInfoEndPoint, userInfoEndPoint.GetHashCode().ToString(), "Instagram/user"), cache, access);
            ds.UpdateFailed += ex => { onResult(null, "Could not update InstagramUser"); };
            // Both handlers are attached before Update is called, so a completion raised during
            // that call still reaches onResult; success passes the parsed object with a null
            // message.
            ds.UpdateCompleted += () => { onResult(ds.TypedObject, null); };
            ds.Update();
            return ds;
        }

        public IDataSource GetUserInfo(string user, Action<InstagramUserSelfRootObject, string> onResult)
        {
            if (string.IsNullOrEmpty(user))
            {
                onResult(null, L.S["No Instagram account."]);
                return null;
            }

            // Builds the URL directly instead of from InstagramBaseFeed and an endpoint pattern.
            var userInfoEndPoint = string.Format("https://api.instagram.com/v1/users/{0}/?access_token={1}", user, access.Token);
            var ds = new InstagramDataSource<InstagramUserSelfRootObject>(new NetworkRequest(userInfoEndPoint, userInfoEndPoint.GetHashCode().ToString(), "Instagram/user"), cache, access);
            ds.UpdateFailed += ex => { onResult(null, "Could not update InstagramUser"); };
            ds.UpdateCompleted += () => { onResult(ds.TypedObject, null); };
            ds.Update();
            return ds;
        }


        public string PostCommentToInstagram(string mediaId, string message)
        {
            // Needs a logged-in account, a different check from the HasAccessToken used by
            // InstagramLike; any missing input gives null.
            if (!access.IsLoggedin || string.IsNullOrEmpty(mediaId) || string.IsNullOrEmpty(message))
            {
                return null;
            }
            // POST /media/{media-id}/comments 
            var endpoint = string.Format("https://api.instagram.com/v1/media/{0}/comments?access_token={1}&text={2}", mediaId, access.Token, System.Web.HttpUtility.UrlEncode(message));
            // The message travels URL-encoded in the query string, not in the request body.
            WebRequest request = WebRequest.Create(endpoint);
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            request.Headers.Set("scope","comments+likes");

           
            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // Returns the raw response body; any exception gives null after logging the path
                // without the token and, for a WebException with a response, that response's body.
                return new StreamReader(response.GetResponseStream ()).ReadToEnd();
            }
            catch (Exception ex)
            {
                var loggedEndpoint = string.Format("https://api.instagram.com/v1/media/{0}/comments", mediaId);
                Log.Warning("kon geen bericht posten\nrequest: {0}\n{1}", loggedEndpoint, ex);
                if(ex is WebException && (ex as WebException).Response != null) {
                    var reader = new StreamReader(((ex as WebException).Response.GetResponseStream()));
                    Log.Trace("Result: {0}", reader.ReadToEnd());
                }
                return null;
            }
        }

        #endregion

		private NetworkRequest CreateRequestForUserMedia(string userId) {
			if(string.IsNullOrEmpty(userId)) return null;
			var endpoint = string.Format(InstagramBaseFeed, string.Format(UserRecentMediaFeedEndPoint, userId, access.Token ));
			// The cache key comes from InstagramUserToFind rather than userId; MakeDataSource
			// passes that same value, so the two agree there.
			var key = InstagramUserToFind + "_media";
			return new NetworkRequest(endpoint, key.GetHashCode().ToString(), "");
		}
		
		private NetworkRequest CreateRequestForHashTagMedia(string tag) {
			if(string.IsNullOrEmpty(tag)) return null;
			var endpoint = string.Format(InstagramBaseFeed, string.Format(HashTagEndPoint, tag, access.Token));
			var key = tag + "_media";
			// Keying by tag makes repeated requests for one hashtag share a cache entry, e.g.
			// "sunset_media".
			return new NetworkRequest(endpoint, key.GetHashCode().ToString(), "");
		}

		#region standard dataconnector methods
		protected override string MakeKey(ApplicationItem properties) {
			// Writes the isUser field through the out parameter, which MakeDataSource depends on.
			var key = MakeExtendedKey(properties, out isUser);
			return key;
		}

        private string MakeExtendedKey(ApplicationItem properties, out bool isUser)
        {
            var providerKey = string.Empty;
            isUser = false;
            // Hash signs are removed, so "#sunset" becomes "sunset".
            var searchPhrase = properties["SearchPhrase"].Replace("#", string.Empty);
            providerKey = searchPhrase;
            if (!string.IsNullOrEmpty(searchPhrase))
            {
                // Only a phrase made entirely of digits counts as a user id: "12345" gives true,
                // "sunset" or "user1" false; an empty phrase stays false and goes to the hashtag
                // path, whose builder then returns a null request.
                isUser = searchPhrase.Where(i => char.IsDigit(i)).Count() == providerKey.Length;
            }
            return providerKey;
        }

        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            InstagramUserToFind = MakeKey(properties);
            // Page size used only by the HasNextPage rule below.
            int aantalFotosPerPage = 20;
            var resultSet = isUser ? new InstagramDataSource<InstagramMediaRootObject>(CreateRequestForUserMedia(InstagramUserToFind), cache, access) : new InstagramDataSource<InstagramMediaRootObject>(CreateRequestForHashTagMedia(InstagramUserToFind), hashTagCache, access);
            
            // Als het aantal items kleiner als de helft is van het aantal per page, dan conclusie: geen extra pages
            resultSet.HasNextPage = (rootObj, request) =>
            {
                // Another page is fetched only when next_url is present and the current page holds
                // more than 10 items; a page of 8 items ends paging even with next_url set.
                return rootObj != null
                && rootObj.pagination != null
                && !string.IsNullOrEmpty(rootObj.pagination.next_url)
                && rootObj.data != null &&
                rootObj.data.Count > (aantalFotosPerPage / 2);
            };

            resultSet.GetNextPage = (rootObj, request) => {
                    // Uses the next_url from the response as the next request.
                    return request.MakeNextRequest(rootObj.pagination.next_url);
            };

            resultSet.ParseDataAsListHandler = (type, obj) => {
                if (obj != null)
                {
                    return obj.ToCMSItems();
                }
                else
                {
                    return new List<InstagramMediaRootObject>();
                }
            };

            return resultSet;
        }
        public NetworkRequest Request { get; set; }
        #endregion

        Pelvedor.Dataconnectors.Instagram.InstagramAccess access = new Pelvedor.Dataconnectors.Instagram.InstagramAccess();

		#region cache
        internal class InstagramParser : IUrlDataUpdated<string>
        {
            internal delegate void InstagramParserMethod(string input);
            InstagramParserMethod parseMethod;
            
            public InstagramParser(InstagramParserMethod parseMethod)
            {
                // A null delegate is rejected at construction, so UrlDataUpdated can call it
                // unchecked.
                if (parseMethod == null) throw new ArgumentNullException();
                this.parseMethod = parseMethod;
            }
            public void UrlDataUpdated(string id)
            {
                // Reads the string for id from the registered connector's user cache, not
                // hashTagCache, and passes it to the delegate.
                this.parseMethod(InstagramDataConnector.Instance.cache.GetData(id));
            }
        }
		/// <summary>
		/// Response streams are read to the end and cached as plain strings with a one-hour time
		/// span; hashTagCache below is set up the same way under its own name.
		/// </summary>
		public UrlCache<string, string> cache = new UrlCache<string, string>(25, "InstagramCache",  string.Empty, 
		                                                                     
			stream => {
				using (var reader = new StreamReader(stream)) return reader.ReadToEnd();
		}, new TimeSpan(1, 0, 0),8);
		
		public UrlCache<string, string> hashTagCache = new UrlCache<string, string>(25, "InstagramHashCache",  string.Empty, 
		                                                                             stream => {
				using (var reader = new StreamReader(stream)) return reader.ReadToEnd();
		}, new TimeSpan(1, 0, 0),8);
		#endregion
	}

}
