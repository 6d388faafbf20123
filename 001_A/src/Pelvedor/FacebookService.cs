/*
 * Provides Facebook data from the Graph service. KUJ builds a paged wall-feed request and GetUser
 * fetches one user, and both share the string response cache and the VB authentication created in
 * the constructor. BuildGraphUrl can leave a token placeholder that FacebookRequest later
 * replaces.
 */
using A;

namespace Pelvedor
{
  using FacebookModel;
  using System;
  using System.Collections.Generic;
  using System.IO;

  [TU(AllMembers=true), SJ("Facebook", 0, "facebook", null, false, null)]
  internal sealed class FacebookService : OYD<ACD>
  {
    public YYD<string, string> ResponseCache;
    private VB authentication;

    public FacebookService()
    {
      this.authentication = new VB();
      // Cached responses are stored as strings, read whole from the stream, with a five-minute
      // TimeSpan.
      YYD<string, string> cache = new YYD<string, string>(0x19, KNU.D(0x1F7C8), string.Empty, (delegate (MemoryStream str) {
        using (StreamReader reader = new StreamReader(str))
        {
          return reader.ReadToEnd();
        }
      }), new TimeSpan(0, 5, 0), 8, null);
      this.ResponseCache = cache;
    }

    public static FacebookService Instance
    {
      get
      {
        // The as cast gives null when the registered service is not a FacebookService.
        return FYD.V<ACD>(KNU.D(0xF670), 0) as FacebookService;
      }
    }

    public static VB Authentication
    {
      get
      {
        return Instance.authentication;
      }
    }

    protected override string HUJ(ApplicationItem node)
    {
      return node[KNU.D(0x1F49C)] ?? string.Empty;
    }

    private string BuildFeedUrl(string userId, int limit, string after, bool includeToken)
    {
      // Only userId reaches the path, and the token stays a placeholder.
      return this.BuildGraphUrl(string.Format(KNU.D(0x1F4AB), userId), false);
    }

    protected override ACD KUJ(ApplicationItem node)
    {
      // A node with an empty value under the key HUJ also returns gets no request.
      if (string.IsNullOrEmpty(node[KNU.D(0x1F49C)]))
      {
        return null;
      }
      int num = 20;
      string userId = node[KNU.D(0x3035)];
      string url = this.BuildFeedUrl(userId, num, null, false);
      string nextPageRequestUrl = KNU.D(0x1F5FF) + userId;
      return new FacebookRequest<RootObject<WallMessage>>(new OXD(url, nextPageRequestUrl, KNU.D(0x1F60A), null, null), this.ResponseCache, this.authentication) { 
        // A missing data list becomes an empty list, so the parser never passes null on.
        ParseDataAsListHandler = delegate (Type t, RootObject<WallMessage> data) {
          if (data.data == null)
          {
            return new List<WallMessage>();
          }
          return data.data ?? new List<WallMessage>();
        },
        HasNextPage = (obj, request) => ((obj != null) && ((obj.paging != null) && !string.IsNullOrEmpty(obj.paging.next))),
        GetNextPage = (obj, request) => (((obj != null) && (obj.paging != null)) ? request.T(obj.paging.next) : null)
      };
    }

    /// <summary>
    /// Fills a four-part format with the API version, the path, a separator, and either the real
    /// token or the placeholder. The separator is KNU.D(0x299D) unless the path already contains
    /// it, in which case KNU.D(0x1F150) is used.
    /// </summary>
    public string BuildGraphUrl(string path, bool withAccessToken = false)
    {
      string format = KNU.D(0x1F627);
      object[] args = new object[4];
      args[0] = FacebookHelper.GetCurrentApiVersion();
      args[1] = path;
      args[2] = !path.Contains(KNU.D(0x299D)) ? KNU.D(0x299D) : KNU.D(0x1F150);
      args[3] = withAccessToken ? this.authentication.Q : KNU.D(0x1F444);
      return string.Format(format, args);
    }

    public string BuildObjectUrl(string id)
    {
      string encodedId = NAD.J(id);
      // When VB.Y is set, the URL goes through BuildGraphUrl with the real token plus a suffix.
      // Otherwise it uses a plain version-and-id format with no token.
      if (this.authentication.Y)
      {
        return this.BuildGraphUrl(string.Format(KNU.D(0x1F692), encodedId), true) + KNU.D(0x1F6A9);
      }
      return string.Format(KNU.D(0x1F6C0), FacebookHelper.GetCurrentApiVersion(), encodedId);
    }

    public ACD GetUser(string id, Action<FacebookModel.User, string> callback)
    {
      string url = this.BuildGraphUrl(id + KNU.D(0x1F713), false);
      // An empty id reports a message through the callback and returns null without sending any
      // request.
      if (string.IsNullOrEmpty(id))
      {
        callback(null, XU.U[KNU.D(0x1F784)]);
        return null;
      }
      FacebookRequest<FacebookModel.User> request = new FacebookRequest<FacebookModel.User>(new OXD(url, url.GetHashCode().ToString(), KNU.D(0x1F7AD), null, null), this.ResponseCache, this.authentication);
      // On success the callback gets the parsed user and a null message. On failure it gets null
      // and the message VB.aiw derives from the error.
      request.VUD += delegate {
        callback((FacebookModel.User)request.DataObject, null);
      };
      request.PJD += delegate (object error) {
        callback(null, VB.aiw(error));
      };
      request.KX(false);
      return request;
    }
  }
}
