using System;
using System.IO;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// The Graph API side of the Facebook widgets: builds Graph URLs, holds the response cache and
	/// the access (app or user token), and reads a user or page and its wall.
	/// </summary>
	[DataConnector("Facebook", 0, "facebook")]
	[Preserve(AllMembers = true)]
	internal class FacebookDataConnector : DataConnector<IDataSource>
	{
		const string GraphBase = "https://graph.facebook.com/{0}/{1}";

		static FacebookDataConnector instance;

		/// <summary>
		/// One connector for the app, made on first use.
		/// </summary>
		public static FacebookDataConnector Instance
		{
			get { return instance ?? (instance = new FacebookDataConnector()); }
		}

		public static FacebookAccess Access
		{
			get { return Instance.access; }
		}

		readonly FacebookAccess access = new FacebookAccess();

		/// <summary>
		/// Holds up to 25 responses for one hour; the response stream is read as plain text.
		/// </summary>
		public UrlCache<string, string> cache = new UrlCache<string, string>(25, "FacebookCache", string.Empty,
			stream => {
				using (var reader = new StreamReader(stream)) return reader.ReadToEnd();
			}, new TimeSpan(1, 0, 0), 8);

		/// <summary>
		/// The URL with access_token set to the token: added where it is missing, filled in where it
		/// is empty, replaced where it holds an earlier token.
		/// </summary>
		internal static string WithAccessToken(string url, string token)
		{
			if (string.IsNullOrEmpty(url))
				return url;
			const string key = "access_token=";
			int at = url.IndexOf(key, StringComparison.Ordinal);
			if (at < 0)
				return url + (url.Contains("?") ? "&" : "?") + key + Uri.EscapeDataString(token ?? string.Empty);
			int end = url.IndexOf('&', at);
			return url.Substring(0, at + key.Length) + Uri.EscapeDataString(token ?? string.Empty) + (end < 0 ? string.Empty : url.Substring(end));
		}

		/// <summary>
		/// The Graph URL of a path (with or without its own query) at the current API version. With
		/// withAccessToken the URL carries access_token, empty while there is no token yet (the data
		/// source fills it in before requesting); without it the data source adds it.
		/// </summary>
		public string GraphQuery(string query, bool withAccessToken = true)
		{
			var url = string.Format(GraphBase, FacebookHelper.GetCurrentApiVersion(), (query ?? string.Empty).TrimStart('/'));
			return withAccessToken ? WithAccessToken(url, access.HasAccessToken ? access.AccessToken : string.Empty) : url;
		}

		/// <summary>
		/// The large profile picture of a user or page.
		/// </summary>
		public string LargePictureUrl(string id)
		{
			return string.Format(GraphBase, FacebookHelper.GetCurrentApiVersion(), id + "/picture?type=large");
		}

		/// <summary>
		/// Reads a user or page (name, picture, cover, counts). onResult gets either the user or an
		/// error message; with an empty name it is called at once and null is returned.
		/// </summary>
		public IDataSource GetUserInfo(string user, Action<FacebookModel.User, string> onResult)
		{
			if (string.IsNullOrEmpty(user))
			{
				onResult(null, L.S["No Facebook account."]);
				return null;
			}

			var url = GraphQuery(user + "?fields=id,name,about,description,category,link,website,phone,fan_count,talking_about_count,cover,location", false);
			var ds = new FacebookDataSource<FacebookModel.User>(new NetworkRequest(url, url.GetHashCode().ToString(), "Facebook/user"), cache, access);
			ds.UpdateFailed += ex => { onResult(null, L.S["Could not load the Facebook account."]); };
			ds.UpdateCompleted += () => { onResult(ds.DataObject as FacebookModel.User, null); };
			ds.Update();
			return ds;
		}

		protected override string MakeKey(ApplicationItem properties)
		{
			return properties["account"] ?? string.Empty;
		}

		/// <summary>
		/// The wall of the item's "account": its posts, 25 a page, following paging.next.
		/// </summary>
		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			if (string.IsNullOrEmpty(properties["account"]))
				return null;

			var url = GraphQuery(properties["account"] + "/posts?fields=id,message,story,name,caption,description,picture,full_picture,link,source,type,object_id,created_time,from,comments.limit(1).summary(true),likes.limit(1).summary(true)&limit=25", false);
			var dataSource = new FacebookDataSource<FacebookModel.RootObject<FacebookModel.WallMessage>>(new NetworkRequest(url, url.GetHashCode().ToString(), "Facebook/posts"), cache, access);
			dataSource.HasNextPage = (rootObj, request) => rootObj != null && rootObj.paging != null && !string.IsNullOrEmpty(rootObj.paging.next);
			dataSource.GetNextPage = (rootObj, request) => request.MakeNextRequest(rootObj.paging.next);
			dataSource.ParseDataAsListHandler = (type, obj) => obj != null && obj.data != null ? obj.data : new System.Collections.Generic.List<FacebookModel.WallMessage>();
			return dataSource;
		}
	}
}
