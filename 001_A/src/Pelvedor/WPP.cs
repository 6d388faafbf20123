using A;

using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Registered under two names at the same level; both resolve to this one type.
	/// </summary>
	[NQH("Foto2", 4)]
	[NQH("FotoInstagramDataSource", 4, "Instagram")]
	[XMH(AllMembers = true)]
	internal sealed class InstagramDataSource : FUH<SVU>, DNU
	{
		RPP authentication;
		public FQH<string, string> Cache;
		public FQH<string, string> TagCache;
		bool isUserId;

		public InstagramDataSource()
		{
			authentication = new RPP();
			// Both caches hold 25 entries for one hour; user and tag results are kept apart so a
			// tag and a user id with the same text never share an entry.
			Cache = new FQH<string, string>(25, KFP.U(570319), string.Empty, ReadUserCache, new TimeSpan(1, 0, 0), 8, null);
			TagCache = new FQH<string, string>(25, KFP.U(570348), string.Empty, ReadTagCache, new TimeSpan(1, 0, 0), 8, null);
		}

		public static InstagramDataSource Instance
		{
			get { return PBH.H<SVU>(KFP.U(207066), 4) as InstagramDataSource; }
		}

		public static RPP Authentication
		{
			get { return Instance.authentication; }
		}

		public string ApiUrlFormat
		{
			get { return KFP.U(569185); }
		}

		public string InstagramUserToFind { get; private set; }

		public string UserUrlFormat
		{
			get { return KFP.U(569250); }
		}

		public string UserMediaUrlFormat
		{
			get { return KFP.U(569321); }
		}

		public string RelationshipUrlFormat
		{
			get { return KFP.U(569402); }
		}

		public string TagMediaUrlFormat
		{
			get { return KFP.U(569467); }
		}

		/// <summary>
		/// Returns false without any request when authentication check fails; any non-200 status or
		/// web error also yields false.
		/// </summary>
		public bool ChangeRelationship(string userId, bool follow)
		{
			if (!authentication.R())
				return false;

			// The relationship path is formatted first, then wrapped by the API base format, so
			// the token ends up inside the final URL.
			var url = string.Format(ApiUrlFormat, string.Format(RelationshipUrlFormat, userId, authentication.Token));
			var request = WebRequest.Create(url);
			request.Headers.Set(KFP.U(507622), KFP.U(569544));
			// The same endpoint serves follow and unfollow; only the HTTP method differs.
			request.Method = follow ? KFP.U(507125) : KFP.U(569573);
			try
			{
				var response = (HttpWebResponse)request.GetResponse();
				return (int)response.StatusCode == 200;
			}
			catch (WebException ex)
			{
				if (ex.Response != null)
				{
					var reader = new StreamReader(ex.Response.GetResponseStream());
					VLU.HH(KFP.U(569586), new object[] { reader.ReadToEnd() });
				}
				// The URL carries the access token, so it is masked before logging.
				VLU.Q(KFP.U(569637), new object[] { userId, MaskToken(url), ex });
				return false;
			}
		}

		public SVU SearchUsers(string query, Action<InstagramUserSearchRootObject, string> callback)
		{
			// Empty input is reported through the callback synchronously and no request object is
			// returned, so callers must handle a null result.
			if (string.IsNullOrEmpty(query))
			{
				callback(null, ODU.O[KFP.U(289659)]);
				return null;
			}

			var url = string.Format(KFP.U(569692), query, authentication.Token);
			// The cache key is the URL hash, so identical queries with the same token reuse a
			// cached response.
			var request = new NPP<InstagramUserSearchRootObject>(new XSH(url, url.GetHashCode().ToString(), KFP.U(569822), (NetworkCredential)null, (WebHeaderCollection)null), Cache, authentication);
			request.MSH += error => callback(null, KFP.U(600606));
			request.BWH += () => callback((InstagramUserSearchRootObject)request.DataObject, null);
			request.AR(false);
			return request;
		}

		public SVU GetUser(string userId, Action<InstagramUserSelfRootObject, string> callback)
		{
			if (string.IsNullOrEmpty(userId))
			{
				callback(null, ODU.O[KFP.U(281654)]);
				return null;
			}

			var url = string.Format(KFP.U(569851), userId, authentication.Token);
			var request = new NPP<InstagramUserSelfRootObject>(new XSH(url, url.GetHashCode().ToString(), KFP.U(569822), (NetworkCredential)null, (WebHeaderCollection)null), Cache, authentication);
			request.MSH += error => callback(null, KFP.U(600606));
			request.BWH += () => callback((InstagramUserSelfRootObject)request.DataObject, null);
			request.AR(false);
			return request;
		}

		public string PostComment(string mediaId, string text)
		{
			// Returns null when not signed in or when either argument is empty; on failure it also
			// returns null, never throwing.
			if (!authentication.Z || string.IsNullOrEmpty(mediaId) || string.IsNullOrEmpty(text))
				return null;

			// The comment text is URL-encoded because it travels in the query string, not a
			// request body.
			var url = string.Format(KFP.U(569964), mediaId, authentication.Token, System.Web.HttpUtility.UrlEncode(text));
			var request = WebRequest.Create(url);
			request.Method = KFP.U(507125);
			request.ContentType = KFP.U(570110);
			request.Headers.Set(KFP.U(507622), KFP.U(570173));
			try
			{
				var response = (HttpWebResponse)request.GetResponse();
				var reader = new StreamReader(response.GetResponseStream());
				return reader.ReadToEnd();
			}
			catch (Exception ex)
			{
				VLU.Q(KFP.U(570202), new object[] { MaskToken(url), ex });
				var webException = ex as WebException;
				if (webException != null && webException.Response != null)
				{
					var reader = new StreamReader(webException.Response.GetResponseStream());
					VLU.HH(KFP.U(570283), new object[] { reader.ReadToEnd() });
				}
				return null;
			}
		}

		XSH CreateUserMediaRequest(string userId)
		{
			if (string.IsNullOrEmpty(userId))
				return null;

			var url = string.Format(ApiUrlFormat, string.Format(UserMediaUrlFormat, userId, authentication.Token));
			// The key is built from InstagramUserToFind rather than the userId argument, so it
			// only matches when that property was set first, as TFU does.
			var cacheKey = string.Concat(InstagramUserToFind, KFP.U(570306));
			return new XSH(url, cacheKey.GetHashCode().ToString(), "", (NetworkCredential)null, (WebHeaderCollection)null);
		}

		XSH CreateTagMediaRequest(string tag)
		{
			if (string.IsNullOrEmpty(tag))
				return null;

			var url = string.Format(ApiUrlFormat, string.Format(TagMediaUrlFormat, tag, authentication.Token));
			var cacheKey = string.Concat(tag, KFP.U(570306));
			return new XSH(url, cacheKey.GetHashCode().ToString(), "", (NetworkCredential)null, (WebHeaderCollection)null);
		}

		protected override string DFU(DMU item)
		{
			return GetUserToFind(item, out isUserId);
		}

		string GetUserToFind(DMU item, out bool isNumeric)
		{
			string user = string.Empty;
			isNumeric = false;
			// Stripped of the removed character, a value made only of digits is treated as a user
			// id; anything else is treated as a tag.
			if (!string.IsNullOrEmpty(user = item[KFP.U(192052)].Replace(KFP.U(82591), string.Empty)))
			{
				// An empty string never reaches this check, so isNumeric stays false and the value
				// is used as a tag.
				isNumeric = user.Where(c => char.IsDigit(c)).Count() == user.Length;
			}
			return user;
		}

		/// <summary>
		/// DFU must run before the source is built, since it sets isUserId and InstagramUserToFind
		/// that the branch below reads.
		/// </summary>
		protected override SVU TFU(DMU item)
		{
			int pageSize = 20;
			InstagramUserToFind = DFU(item);
			var source = isUserId
				? new NPP<InstagramMediaRootObject>(CreateUserMediaRequest(InstagramUserToFind), Cache, authentication)
				: new NPP<InstagramMediaRootObject>(CreateTagMediaRequest(InstagramUserToFind), TagCache, authentication);

			// Paging continues only while a next URL exists and the last page returned more than
			// half of pageSize, e.g. more than 10 of 20 items.
			source.HasNextPage = (data, request) =>
				data != null
				&& data.pagination != null
				&& !string.IsNullOrEmpty(data.pagination.next_url)
				&& data.data != null
				&& data.data.Count > pageSize / 2;
			source.GetNextPage = (data, request) => request.N(data.pagination.next_url);
			source.ParseDataAsListHandler = (type, data) =>
			{
				if (data != null)
					return data.H();
				return new List<InstagramMediaRootObject>();
			};
			return source;
		}

		public XSH Request { get; set; }

		string MaskToken(string url)
		{
			var token = Convert.ToString(authentication.Token);
			if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(token))
				return url;
			// Every occurrence of the token is replaced, so a masked URL can be logged without
			// exposing it.
			return url.Replace(token, "***");
		}

		static string ReadUserCache(MemoryStream stream)
		{
			using (var reader = new StreamReader(stream))
				return reader.ReadToEnd();
		}

		static string ReadTagCache(MemoryStream stream)
		{
			using (var reader = new StreamReader(stream))
				return reader.ReadToEnd();
		}

		internal sealed class CacheReader : FKH<string>
		{
			ReadCallback callback;

			public CacheReader(ReadCallback callback)
			{
				if (callback == null)
					throw new ArgumentNullException();
				this.callback = callback;
			}

			public void VJU(string key)
			{
				// Always reads the user cache, never TagCache.
				callback(Instance.Cache.G(key, (BSH)null));
			}

			internal delegate void ReadCallback(string input);
		}
	}

    internal sealed class RssItem : PSU
    {
		public Guid Id { get; private set; }
		public string Name { get; private set; }
	    public string Image { get; private set; }
	    public string Description { get; private set; }
	    public DateTime? PublishDateTime { get; private set; }
	    public string Url { get; private set; }
		public string VideoTitle { get; private set; }


	    public RssItem(XElement data)
        {
			Id     = Guid.NewGuid();
			Name   = Xml(data, "title", "");
			Description = Xml(data, "description", "");

			// When the item has no description, the publisher inside the namespaced Credit element
			// is used instead.
			if (string.IsNullOrEmpty(Description))
			{
				XNamespace amNameSpace = KFP.U(570613);

				var elements = data.Elements(amNameSpace + "Credit");
				if (elements != null)
				{
					var publisherElement = elements.Elements().FirstOrDefault(e => e.Name.LocalName == "publisher");
					if (publisherElement != null)
					{
						Description = publisherElement.Value;
					}
				}
			}

	        var link = Xml(data, "link");
			Url = link != null ? VKU.U(link, "href", "") : string.Empty;
			 
			PublishDateTime = SPU.anf(Xml(data, "pubDate", ""));
			// A parse result of DateTime.MinValue means no usable date and is stored as null.
			if (PublishDateTime != null && PublishDateTime.Value == DateTime.MinValue)
			    PublishDateTime = null;
	    }

		string Xml(XElement e, string tag, string defaultValue = "")
		{
			var element = Xml(e, tag);
			return (element != null ? element.Value : defaultValue);
		}

		/// <summary>
		/// Matches by local name only, so namespaced elements such as a prefixed title are found
		/// too.
		/// </summary>
		XElement Xml(XElement e, string tag)
		{
			if (e == null || e.Elements().Count()==0)
				return null;
		    return e.Elements().FirstOrDefault(
				element => element.Name.LocalName == tag);
		}

		public Pelvedor.CMSListContent CreateContent(string requestChannelType)
		{
			var content = new Pelvedor.CMSListContent
			    {
			        Id = Id,
			        Name = Name,
			        ImageId = Image,
			        PublishDateTime = PublishDateTime,
			        Url = Url,
			        Description = Description,
			    };
		    content[KFP.U(85898)] = KFP.U(570604);
			return content;
		}
	}
}
