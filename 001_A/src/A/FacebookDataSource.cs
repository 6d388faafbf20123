/*
 * Central Facebook source that owns the session and the DataCache, which the comments, events and
 * photos sources reach through Instance, and that builds the graph URLs they use. TZY builds feed
 * requests that page through wall messages with the static handlers below. URLs built without a
 * token carry a fixed placeholder, which FacebookRequest swaps for the session's R value just
 * before loading. Because of this, cache keys computed from the URL do not depend on the token.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace A
{
	[EPO(AllMembers = true)]
	[EFO("Facebook", 0, "facebook")]
	internal sealed class FacebookDataSource : SYO<YKY>
	{
		private JYO session;
		public DFO<string, string> DataCache;
		private static DFO<string, string>.OFO readStreamHandler;
		private static EKY<FacebookModel.RootObject<FacebookModel.WallMessage>, string, string>.RKY parseHandler;
		private static BKY<FacebookModel.RootObject<FacebookModel.WallMessage>, string>.CKY hasNextPageHandler;
		private static BKY<FacebookModel.RootObject<FacebookModel.WallMessage>, string>.UKY nextPageHandler;
		public FacebookDataSource()
		{
			// The cache gets size 25, a fixed format, an empty argument, ReadStream to turn a
			// MemoryStream into text, a five-minute TimeSpan and 8.
			this.session = new JYO();
			int size = 25;
			string format = SWQ.Y(497521);
			string argument = string.Empty;
			DFO<string, string>.OFO handler;
			if ((handler = FacebookDataSource.readStreamHandler) == null)
			{
				handler = (FacebookDataSource.readStreamHandler = new DFO<string, string>.OFO(FacebookDataSource.ReadStream));
			}
			this.DataCache = new DFO<string, string>(size, format, argument, handler, new TimeSpan(0, 5, 0), 8, null);
		}
		public static FacebookDataSource Instance
		{
			get
			{
				// Looks up the registered source by key and casts with as, so the result is null
				// if that entry is missing or of another type, and Session then throws.
				return (SLO.O<YKY>(SWQ.Y(174550), 0) as FacebookDataSource);
			}
		}
		public static JYO Session
		{
			get
			{
				return FacebookDataSource.Instance.session;
			}
		}
		protected override string AZY(HPY settings)
		{
			string text;
			if ((text = settings[SWQ.Y(192158)]) == null)
			{
				text = string.Empty;
			}
			return text;
		}
		private string BuildFeedUrl(string objectId, int limit, string cursor, bool force)
		{
			return this.BuildGraphUrl(string.Format(SWQ.Y(496765), objectId), false);
		}
		protected override YKY TZY(HPY settings)
		{
			// Returns null when this setting is empty, so no request is made.
			if (string.IsNullOrEmpty(settings[SWQ.Y(192158)]))
			{
				return null;
			}
			int limit = 20;
			string objectId = settings[SWQ.Y(106777)];
			string url = this.BuildFeedUrl(objectId, limit, null, false);
			// Unlike the other sources, the cache key is a fixed prefix plus the object id, not a
			// hash of the URL.
			string cacheKey = SWQ.Y(497105) + objectId;
			return new FacebookRequest<FacebookModel.RootObject<FacebookModel.WallMessage>>(new UIO(url, cacheKey, SWQ.Y(497116), null, null), this.DataCache, this.session)
			{
				// Each handler is created on first use through ?? and then reused by all later
				// feed requests.
				ParseDataAsListHandler = (FacebookDataSource.parseHandler ?? (FacebookDataSource.parseHandler = new EKY<FacebookModel.RootObject<FacebookModel.WallMessage>, string, string>.RKY(FacebookDataSource.ParseWallMessages))),
				HasNextPage = (FacebookDataSource.hasNextPageHandler ?? (FacebookDataSource.hasNextPageHandler = new BKY<FacebookModel.RootObject<FacebookModel.WallMessage>, string>.CKY(FacebookDataSource.HasMorePages))),
				GetNextPage = (FacebookDataSource.nextPageHandler ?? (FacebookDataSource.nextPageHandler = new BKY<FacebookModel.RootObject<FacebookModel.WallMessage>, string>.UKY(FacebookDataSource.GetNextPageRequest)))
			};
		}
		public string BuildGraphUrl(string path, bool withToken = false)
		{
			string format = SWQ.Y(497145);
			object[] array = new object[4];
			array[0] = Pelvedor.FacebookHelper.GetCurrentApiVersion();
			array[1] = path;
			string separator;
			// The separator slot holds the primary separator string unless the path already
			// contains it; in that case the alternate string is used.
			if (path.Contains(SWQ.Y(235428)))
			{
				separator = SWQ.Y(135138);
			}
			else
			{
				separator = SWQ.Y(235428);
			}
			array[2] = separator;
			// With withToken, the session's R value goes straight into the URL; otherwise the slot
			// gets the placeholder that FacebookRequest.InsertAccessToken replaces later.
			array[3] = (withToken ? this.session.R : SWQ.Y(496677));
			return string.Format(format, array);
		}
		public string BuildObjectUrl(string objectId)
		{
			// When session.G is true, the URL goes through BuildGraphUrl with the token and gets a
			// suffix; otherwise it is formatted from the API version and the converted id alone,
			// with no token.
			string text = IWY.V(objectId);
			if (this.session.G)
			{
				return this.BuildGraphUrl(string.Format(SWQ.Y(497252), text), true) + SWQ.Y(497275);
			}
			return string.Format(SWQ.Y(497298), Pelvedor.FacebookHelper.GetCurrentApiVersion(), text);
		}
		public YKY LoadUser(string userId, Action<FacebookModel.User, string> callback)
		{
			// The URL is built before the id check but is only used when userId is non-empty.
			string url = this.BuildGraphUrl(userId + SWQ.Y(497381), false);
			if (string.IsNullOrEmpty(userId))
			{
				// An empty id reports the DDY.J message through the callback at once, before
				// returning null, so in this case the callback runs synchronously.
				callback(null, DDY.J[SWQ.Y(279675)]);
				return null;
			}
			FacebookRequest<FacebookModel.User> request = new FacebookRequest<FacebookModel.User>(new UIO(url, url.GetHashCode().ToString(), SWQ.Y(497494), null, null), this.DataCache, this.session);
			// Both handlers are attached before CG starts the load, so a result raised during CG
			// itself still reaches the callback.
			request.PIO += new TEY(delegate(object error)
			{
				callback(null, JYO.aao(error));
			});
			request.LBO += new AKY(delegate
			{
				callback((FacebookModel.User)request.DataObject, null);
			});
			request.CG(false);
			return request;
		}
		private static string ReadStream(MemoryStream stream)
		{
			// Disposing the StreamReader also disposes the MemoryStream it reads.
			using (StreamReader reader = new StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}
		private static object ParseWallMessages(Type type, FacebookModel.RootObject<FacebookModel.WallMessage> root)
		{
			if (root.data == null)
			{
				return new List<FacebookModel.WallMessage>();
			}
			return root.data ?? new List<FacebookModel.WallMessage>();
		}
		private static bool HasMorePages(FacebookModel.RootObject<FacebookModel.WallMessage> root, UIO request)
		{
			return root != null && root.paging != null && !string.IsNullOrEmpty(root.paging.next);
		}
		private static UIO GetNextPageRequest(FacebookModel.RootObject<FacebookModel.WallMessage> root, UIO request)
		{
			// Returns null when root or its paging is missing.
			if (root != null && root.paging != null)
			{
				return request.R(root.paging.next);
			}
			return null;
		}
	}
}
