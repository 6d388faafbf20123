/*
 * Fetches Instagram media for an item and also runs synchronous and asynchronous account calls.
 * TVI first calls YVI, which sets the Number field through GetQueryString. That flag then chooses
 * a user-id request on InstagramRequestQueue or a user-name request on InstagramUserRequestQueue.
 * The queues and tokenProvider belong to the instance returned by TheOne, which
 * InstagramCommentsDataSource and QueuedRequestHandler also use through the static members. Failed
 * synchronous calls log the URL with the token masked by HideToken.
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
	[RCU ("Foto2", 4)]
	[RCU ("FotoInstagramDataSource", 4, "Instagram")]
	[PNU (AllMembers = true)]
	sealed class InstagramDataSource : GIU<WJI>, INetworkRequest
	{
		ZRB tokenProvider = new ZRB ();
		public const int DefaultImagesCountPerRequest = 25;
		/// <summary>
		/// The decoder delegate reads each downloaded stream to its end as one string, and the
		/// stream is disposed with its reader.
		/// </summary>
		public UrlCache<string, string> InstagramRequestQueue = new UrlCache<string, string> (DefaultImagesCountPerRequest, WEB.U (568347), String.Empty,
			delegate(MemoryStream stream) {
				using (var reader = new StreamReader (stream)) {
					return reader.ReadToEnd ();
				}
			},
			TimeSpan.FromHours (1), 8, null);
		
		public UrlCache<string, string> InstagramUserRequestQueue = new UrlCache<string, string> (DefaultImagesCountPerRequest, WEB.U (568376), String.Empty,
			delegate(MemoryStream stream) {
				using (var reader = new StreamReader (stream)) {
					return reader.ReadToEnd ();
				}
			},
			TimeSpan.FromHours (1), 8, null);
		
		public InstagramDataSource ()
		{
		}
		
		/// <summary>
		/// Resolves the registered instance through FCU.N. The as-cast yields null when that object
		/// is not an InstagramDataSource.
		/// </summary>
		public static InstagramDataSource TheOne {
			get {
				return FCU.N<WJI> (WEB.U (207522), 4) as InstagramDataSource;
			}
		}
		
		public static ZRB TokenProvider {
			get {
				return TheOne.tokenProvider;
			}
		}
		
		public string Uri {
			get {
				return WEB.U (567213);
			}
		}

		public string InstagramUserToFind {
			get;
			private set;
		}
		
		public string CheckUserUrl {
			get {
				return WEB.U (567278);
			}
		}
		
		public string AddItemUrl {
			get {
				return WEB.U (567349);
			}
		}
		
		public string FollowUser {
			get {
				return WEB.U (567430);
			}
		}
		
		public string UserInfoUrl {
			get {
				return WEB.U (567495);
			}
		}
		
		/// <summary>
		/// Replaces every occurrence of the current token with "***" before a URL is logged. A null
		/// URL or an empty token returns the input unchanged.
		/// </summary>
		string HideToken (string url)
		{
			var token = tokenProvider.Token;
			if (url == null || String.IsNullOrEmpty (token)) {
				return url;
			}
			return url.Replace (token, "***");
		}
		
		/// <summary>
		/// Returns true only for an HTTP 200 answer, and the method depends on follow. It returns
		/// false at once when tokenProvider.Y() fails. Any WebException is logged, with the
		/// response body when there is one, and also yields false.
		/// </summary>
		public bool FollowInstagramUser (string Id, bool follow)
		{
			if (!tokenProvider.Y ()) {
				return false;
			}
			
			var uri = String.Format (Uri, String.Format (FollowUser, Id, tokenProvider.Token));
			
			var webRequest = WebRequest.Create (uri);
			webRequest.Headers.Set (WEB.U (506321), WEB.U (567572));
			webRequest.Method = follow ? WEB.U (505824) : WEB.U (567601);
			
			try {
				
				var response = (HttpWebResponse)webRequest.GetResponse ();
				
				using (response) {
					return (int)response.StatusCode == 200;
				}
				
			} catch (WebException webException) {
				
				if (webException.Response != null) {
					var reader = new StreamReader (webException.Response.GetResponseStream ());
					ZWI.UU (WEB.U (567614), new object[] { reader.ReadToEnd () });
				}
				
				ZWI.C (WEB.U (567665), new object[] { Id, HideToken (uri), webException });
				
				return false;
			}			
		}
		
		/// <summary>
		/// Returns a started request. The BXU handler passes request.DataObject to the callback,
		/// and the RXU handler passes a fixed message instead. An empty name reports an HGI.R text
		/// at once and returns null without a request.
		/// </summary>
		public WJI LookUpInstagramUser (string instagramUserName, Action<InstagramUserSearchRootObject, string> callBack)
		{
			if (String.IsNullOrEmpty (instagramUserName)) {
				callBack (null, HGI.R [WEB.U (288476)]);
				return null;
			}
				
			var url = String.Format (WEB.U (567720), instagramUserName, tokenProvider.Token);
			
			var request = new InstagramRequest<InstagramUserSearchRootObject> (new NetworkRequest(url, url.GetHashCode ().ToString (), WEB.U (567850), null, null), this.InstagramRequestQueue, this.tokenProvider);
			
			request.RXU += result =>
				callBack (null, WEB.U (598844));
			request.BXU += ()=> 
				callBack ((InstagramUserSearchRootObject)request.DataObject, null);
			
			request.AY (false);
			
			return request;
		}

		/// <summary>
		/// Same flow as LookUpInstagramUser. The token argument fills the first URL slot and the
		/// provider's token fills the second.
		/// </summary>
		public WJI LookUpSelfInstagramUser (string token, Action<InstagramUserSelfRootObject, string> callBack)
		{
			if (String.IsNullOrEmpty (token)) {
				callBack (null, HGI.R [WEB.U (280471)]);
				return null;
			}

			var url = String.Format (WEB.U (567879), token, tokenProvider.Token);

			var request = new InstagramRequest<InstagramUserSelfRootObject> (new NetworkRequest(url, url.GetHashCode ().ToString (), WEB.U (567850), null, null), this.InstagramRequestQueue, this.tokenProvider);

			request.RXU += result =>
				callBack (null, WEB.U (598844));
			request.BXU += ()=> 
				callBack ((InstagramUserSelfRootObject)request.DataObject, null);

			request.AY (false);

			return request;
		}

		/// <summary>
		/// Posts and returns the response text. It returns null when tokenProvider.Z is false, when
		/// either argument is empty, or on any exception, after logging the masked URL and any
		/// error body.
		/// </summary>
		public string GetDataByUrl (string Url, string Token)
		{
			if (!tokenProvider.Z || String.IsNullOrEmpty (Url) || String.IsNullOrEmpty (Token)) {
				return null;
			}
				
			var url = String.Format (WEB.U (567992), Url, tokenProvider.Token, HttpUtility.UrlEncode (Token));

			var webRequest = WebRequest.Create (url);
			webRequest.Method = WEB.U (505824);
			webRequest.ContentType = WEB.U (568138);
			webRequest.Headers.Set (WEB.U (506321), WEB.U (568201));

			try {
				
				var response = (HttpWebResponse)webRequest.GetResponse ();
				
				var stream = new StreamReader (response.GetResponseStream ());
				var responseResult = stream.ReadToEnd ();
				
				return responseResult;
				
			} catch (Exception ex) {
				
				ZWI.C (WEB.U (568230), new object[] { HideToken (url), ex });
				
				if (ex is WebException && (ex as WebException).Response != null) {
					var reader = new StreamReader ((ex as WebException).Response.GetResponseStream ());
					ZWI.UU (WEB.U (568311), new object[] { reader.ReadToEnd () });
				}
				
				return null;
			}				
		}

		NetworkRequest RequestForUserId (string userId)
		{
			if (String.IsNullOrEmpty (userId)) {
				return null;
			}
			
			var url = String.Format (Uri, String.Format (AddItemUrl, userId, tokenProvider.Token));
			
			// The id string comes from InstagramUserToFind. TVI sets that property to the same
			// value just before calling.
			var uniqueID = String.Concat (InstagramUserToFind, WEB.U (568334));
			
			return new NetworkRequest(url, uniqueID.GetHashCode ().ToString (), "", null, null);
		}
		
		NetworkRequest RequestForUserName (string userName)
		{
			if (String.IsNullOrEmpty (userName)) {
				return null;
			}
			
			var url = String.Format (Uri, String.Format (UserInfoUrl, userName, tokenProvider.Token));
			
			var uniqueID = String.Concat (userName, WEB.U (568334));
			
			return new NetworkRequest(url, uniqueID.GetHashCode ().ToString (), "", null, null);
		}
		
		/// <summary>
		/// Written as a side effect of YVI and read by TVI right after, so YVI must run first.
		/// </summary>
		bool Number;

		protected override string YVI (ApplicationItem query)
		{
			return GetQueryString (query, out Number);
		}

		/// <summary>
		/// Strips every occurrence of one marker string from the query property. It sets number
		/// when all remaining characters are digits: "12345" gives true, and "ab12" gives false. A
		/// missing or empty value gives an empty name with false.
		/// </summary>
		string GetQueryString (ApplicationItem query, out bool number)
		{
			var name = String.Empty;

			number = false;

			if (!String.IsNullOrEmpty (name = (query [WEB.U (192562)] ?? String.Empty).Replace (WEB.U (82372), String.Empty))) {

				number = System.Linq.Enumerable.Count (name.Where (delegate (char c) {
					return Char.IsDigit (c);
				})) == name.Length;
			}
		
			return name ;
		}

		protected override WJI TVI (ApplicationItem query)
		{
			InstagramUserToFind = YVI (query);
			// With count 20, HasNextPage needs more than 10 items on the current page: 11 keeps
			// paging and 10 stops.
			var count = 20;
			InstagramRequest<InstagramMediaRootObject> result;
			if (Number) {
				result = new InstagramRequest<InstagramMediaRootObject> (RequestForUserId (InstagramUserToFind), this.InstagramRequestQueue, this.tokenProvider);
			} else {
				result = new InstagramRequest<InstagramMediaRootObject> (RequestForUserName (InstagramUserToFind), InstagramUserRequestQueue, this.tokenProvider);
			}

			result.HasNextPage = delegate(InstagramMediaRootObject data, NetworkRequest currentRequest) {
				return data != null && data.pagination != null && !String.IsNullOrEmpty (data.pagination.next_url) && data.data != null
				&& data.data.Count > count / 2;
			};
			
			result.GetNextPage = delegate(InstagramMediaRootObject data, NetworkRequest currentRequest) {
				return currentRequest.J (data.pagination.next_url);
			};

			// A null page parses to an empty list instead of failing.
			result.ParseDataAsListHandler = delegate(Type itemType, InstagramMediaRootObject data) {
				if (data != null) {
					return data.N ();
				}
				return new List<InstagramMediaRootObject> ();
			};

			return result;
		}
		
		public NetworkRequest Request {
			get;
			set;
		}

		/// <summary>
		/// Calls the wrapped handler, for each input key, with the value that GetData returns from
		/// the registered instance's InstagramRequestQueue. A null handler is rejected in the
		/// constructor.
		/// </summary>
		internal sealed class QueuedRequestHandler : PSU<string>
		{
			ResultHandler handler;

			public QueuedRequestHandler (ResultHandler handler)
			{
				if (handler == null) {
					throw new ArgumentNullException ();
				}
				this.handler = handler;
			}

			public void AKI (string input)
			{
				handler (InstagramDataSource.TheOne.InstagramRequestQueue.GetData (input, null));
			}

			internal delegate void ResultHandler (string input);
		}
	}
}
