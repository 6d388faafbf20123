/*
 * Turns a DPI item into a paged JSON feed of Pelvedor.VMVideo entries. HZK reads the item's URL
 * field and chooses between a collection URL and a single-video URL. CreateFeed wraps that URL in
 * a GGI that shares the static feedCache. RAK builds the request source with an Authorization
 * header made from vimeoAuthorizationTokenKey. The GGI is given ParseJson, ToVideoList,
 * HasMorePages and GetNextPageSource as its handlers, with paging.next supplying the next page.
 */
namespace A {
	using Newtonsoft.Json;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;

    [WZ(AllMembers = true)]
    [RK("VideoNew", 2, "Vimeo")]
    internal sealed class KIK : SPI<BGI>
    {
        private readonly string vimeoAuthorizationTokenKey = MBZ.I(187527);
        private readonly string vimeoApiBaseUrl = MBZ.I(187592);

        /// <summary>
        /// Static, so every feed built by every KIK instance shares this one cache. The TimeSpan
        /// argument is 30 minutes.
        /// </summary>
        private static readonly EPI<string, string> feedCache =
            new EPI<string, string>(10, MBZ.I(187138), string.Empty, new EPI<string, string>.JNI(ZNI.Q),
                                    new TimeSpan(0, 30, 0), 8, null);

        /// <summary>
        /// The request name is the URL's hash code text plus a suffix, so the same URL gives the
        /// same name within one process. Only the Authorization header is added.
        /// </summary>
        internal SNI RAK(string a)
        {
            return new SNI(a, string.Format(a.GetHashCode().ToString() + MBZ.I(107798), new object[0]),
                           MBZ.I(187138), (NetworkCredential) null,
                           new WebHeaderCollection { { HttpRequestHeader.Authorization, string.Format(MBZ.I(187117), vimeoAuthorizationTokenKey) } });
        }

        /// <summary>
        /// The identifier is the text after the last '/', or the whole value when there is no '/'.
        /// For "a/b/123" that is "123". It is returned at once only when the URL contains the
        /// marker; otherwise the DUI.Q pair wins when non-empty, with DUI.Q of the third field and
        /// that segment as the last choice.
        /// </summary>
        protected override String YZK(DPI item)
        {
            String uuid = string.Empty;
            if ((!string.IsNullOrEmpty(item[MBZ.I(29993)])))
            {
                uuid = item[MBZ.I(29993)].Substring(item[MBZ.I(29993)].LastIndexOf('/') + 1);
                if ((item[MBZ.I(29993)].Contains(MBZ.I(187163))))
                {
                    return uuid;
                }

            }

            if ((!string.IsNullOrEmpty(DUI.Q(item[MBZ.I(47584)], item[MBZ.I(187208)]))))
            {
                return DUI.Q(item[MBZ.I(47584)], item[MBZ.I(187208)]);
            }

            return DUI.Q(item[MBZ.I(64543)], uuid);
        }

        protected override BGI HZK(DPI item)
        {
            String u = item[MBZ.I(29993)];
            String eq = DUI.Q(item[MBZ.I(47584)], item[MBZ.I(187208)]);
            String c = item[MBZ.I(187225)];
            // The collection test runs on the full URL in lower case, before u is cut down to its
            // last segment.
            Boolean w = !string.IsNullOrEmpty(u) && u.ToLowerInvariant().Contains(MBZ.I(187250));
            if ((!string.IsNullOrEmpty(u)))
            {
                u = item[MBZ.I(29993)].Substring(item[MBZ.I(29993)].LastIndexOf('/') + 1);
            }

            if (w)
            {
                return CreateFeed(BuildCollectionUrl(u), FeedKind.Collection);
            }

            // A non-empty value in the field read into c suppresses the video feed, so null is
            // returned.
            return string.IsNullOrEmpty(c) ? CreateFeed(BuildVideoUrl(DUI.Q(eq, u)), FeedKind.Video) : null;
        }

        /// <summary>
        /// Both kinds get identical handlers and differ only in the URL passed in. A value outside
        /// the enum gives null.
        /// </summary>
        private BGI CreateFeed(String data, FeedKind mode)
        {
            switch (mode)
            {
                case FeedKind.Video:
                    return new GGI<Pelvedor.VimeoRootObject, String>(RAK(data), feedCache, null, null, source => source.Url.GetHashCode().ToString())
                    {
                        HasNextPage = HasMorePages,
                        GetNextPage = GetNextPageSource,
                        ParseHandler = ParseJson,
                        ParseDataAsListHandler = ToVideoList
                    };
                case FeedKind.Collection:
                    return new GGI<Pelvedor.VimeoRootObject, String>(RAK(data), feedCache, null, null, source => source.Url.GetHashCode().ToString())
                    {
                        HasNextPage = HasMorePages,
                        GetNextPage = GetNextPageSource,
                        ParseHandler = ParseJson,
                        ParseDataAsListHandler = ToVideoList
                    };
            }

            return null;
        }

        private String BuildCollectionUrl(String url)
        {
            return string.Format(MBZ.I(187289), vimeoApiBaseUrl, url);
        }

        private String BuildVideoUrl(String url)
        {
            return string.Format(MBZ.I(187412), vimeoApiBaseUrl, url);
        }

        /// <summary>
        /// Returns true only when the result, its paging object and a non-empty paging.next are all
        /// present.
        /// </summary>
        private Boolean HasMorePages(Pelvedor.VimeoRootObject Result, SNI Source)
        {
            if ((Result == null))
            {
                return false;
            }

            if ((Result.paging == null))
            {
                return false;
            }

            if ((string.IsNullOrEmpty(Result.paging.next)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Result.paging.next is read without checks. HasMorePages returns true only when all of
        /// these are non-null.
        /// </summary>
        private SNI GetNextPageSource(Pelvedor.VimeoRootObject Result, SNI Source)
        {
            return Source.Y(string.Format(MBZ.I(99213), vimeoApiBaseUrl, Result.paging.next));
        }

        /// <summary>
        /// A deserialization failure is logged through CZ.V, and null is returned instead of the
        /// exception.
        /// </summary>
        private Pelvedor.VimeoRootObject ParseJson(String json, NGI Perf)
        {
            try
            {
                return JsonConvert.DeserializeObject<Pelvedor.VimeoRootObject>(json);
            }
            catch (Exception X)
            {
                CZ.V(X);
            }

            return null;
        }

        /// <summary>
        /// Never returns null: a missing result or data array gives an empty list.
        /// </summary>
        private List<BIK> ToVideoList(Type type, Pelvedor.VimeoRootObject Result)
        {
            if ((Result == null || Result.data == null))
            {
                return new List<BIK>();
            }

            return new List<BIK>(Result.data.Select<Pelvedor.VimeoObject, BIK>(video => new Pelvedor.VMVideo(video)));
        }

        private enum FeedKind
        {
            Video = 0,
            Collection = 1,
        }
    }
}
